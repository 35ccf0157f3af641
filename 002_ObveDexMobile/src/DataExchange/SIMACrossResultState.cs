/*
 * Builds the line-based text export of cross-section results. The lines open with the G00 and Z00
 * header. Next comes one I00 line naming the alignment, or the job when no alignment is found.
 * Then, for each set of cross-section measurement points in the database, there is an I01 line
 * followed by one I02 line per computed result. The export closes with I99 and G99. Every line
 * gets its line ending from AddCRLF.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    internal class SIMACrossResultState : State
    {
        public SIMACrossResultState()
        {

        }

        #region State overrides
        public override System.Threading.Tasks.Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();

            // If the context, param, data center or connection is missing, no lines are written
            // and stringList stays empty.
            if (context != null && param != null && param.DataCenter != null && param.DataCenter.DBConnection != null)
            {
                DBConnection dbConnection = param.DataCenter.DBConnection;

                stringList = new List<string>();

                SIMACrossRoadResultState.AddG00(param, ref stringList);
                SIMACrossRoadResultState.AddZ00(ref stringList);

                // Only one I00 block is written, so its index is always 1.
                int indexnum = 1;

                DbAlignment alg = DbAlignment.SearchDB(param.DataCenter.DBConnection,param.DataCenter.Horizontal.HorizontalID);
                AddI00(param.DataCenter, alg, indexnum, ref stringList);

                List<DbXMeasurePnts> dbXMeasurePnts = DbXMeasurePnts.GetXMeasurePntsListFromDB(dbConnection);
                // A null list stops the export with ERR_NODATA. An empty list gives no I01 lines
                // but still writes the closing I99 and G99.
                if (dbXMeasurePnts == null)
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
                }
                foreach (DbXMeasurePnts xmeasurePnts in dbXMeasurePnts)
                {
                    
                    AddI01(dbConnection, xmeasurePnts, ref stringList);

                    List<XMsrResult> xmsrResults = null;

                    // The calculator and control are rebuilt for each point set from the same data
                    // center.
                    XSecWidthCalc xsecWidthCalc = new XSecWidthCalc(param.DataCenter);

                    XMeasureControl xmcontrol = new XMeasureControl(param.DataCenter);
                    XMeasurePnts xmp = xmcontrol.SearchDBXMeasurePnts(xmeasurePnts.XMeasurePntsID);
                    // When the point set cannot be loaded, xmsrResults stays null and the set gets
                    // its I01 line with no I02 lines.
                    if (xmp != null)
                    {
                        xmsrResults = xsecWidthCalc.CalcXSec(xmp);
                    }

                    if (xmsrResults != null)
                    {
                        foreach (XMsrResult result in xmsrResults)
                        {
                            AddI02(result, ref stringList);
                        }
                    }

                }

                stringList.Add(AddCRLF("I99"));
                stringList.Add(AddCRLF("G99"));
            }
            
            return null;
        }
        #endregion

        private static void AddI00(DataCenter dataCenter,DbAlignment alignment, int index, ref List<string> stringList)
        {
            string name = string.Empty;
            // For example, with no alignment and the job named "Road1", the line is "I00,1,Road1".
            if(alignment!=null)
            {
                name = alignment.Name;
            }
            else
            {
                name = dataCenter.JobInfo.JobName;
            }

            string stringLine = string.Format(AddCRLF("I00,{0:d},{1:s}"), index, name);
            stringList.Add(stringLine);
        }
        private static void AddI01(DBConnection dbConnection, DbXMeasurePnts xmeasurePnts, ref List<string> stringList)
        {
            // GetCenterHeight is called once with true and once with false; both results are
            // written as the last two fields.
            Distance distance = SIMACrossTool.GetCenterHeight(dbConnection, xmeasurePnts, true);
            Distance distance2 = SIMACrossTool.GetCenterHeight(dbConnection, xmeasurePnts, false);

            string stringLine = string.Format(AddCRLF("I01,{0:2},{1:s},{2:s},{3:s}"),
                xmeasurePnts.Name,
                ToStringOutput(xmeasurePnts.CumulativeDist),
                ToStringOutput(distance),
                ToStringOutput(distance2));
            stringList.Add(stringLine);
        }
        private static void AddI02(XMsrResult result, ref List<string> stringList)
        {
            // Length and height pass through ToStringCoordOutput, while the point name is written
            // as it stands.
            string stringLine = string.Format(AddCRLF("I02,{0:s},{1:s},{2:s}"),
                result.PointName,
                ToStringCoordOutput(result.Length),
                ToStringCoordOutput(result.Height));
            stringList.Add(stringLine);
        }
    }
}
