/*
 * Writes SIMA cross-section raw observations straight from the database, without a State chain.
 * CreateStringList builds the whole line list, and Export then sends it to a file or a serial
 * stream with progress running from 10 to 99. Each cross-section station gives one I01 line
 * followed by I02 lines for its points. Points without a raw record, a slope distance or a
 * vertical angle are left out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA横断(横断測量)の観測生データ出力コンテキスト
    /// </summary>
    /// <remarks>
    /// Same frame as the cross-section result (G00, Z00, I00, an I01 line per station, I99, G99),
    /// but the I02 lines carry each total-station observation as measured: point number (BS
    /// points as "BSn"), horizontal distance SD·sin(VA) and height difference SD·cos(VA), before
    /// the setup and centre reduction of XSecWidthCalc.
    /// </remarks>
    internal class SIMACrossRawContext : Context
    {
        private const int RESPONSE_TIMEOUT = 1000;

        public SIMACrossRawContext()
        {
            Initialize();
        }

        /// <summary>
        /// 取り込みは無い(出力専用)
        /// </summary>
        public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream) { throw new Exception("The method or operation is not implemented."); }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            // Missing prerequisites end the export silently, with nothing written.
            if (param == null || stream == null || param.DataCenter == null || param.DataCenter.DBConnection == null)
                return;

            StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
            ProgressReport(0, 10);

            List<string> stringLine = CreateStringList(param);

            ProgressReport(10, 99);
            double start = 10;
            // Each line advances progress by (99 - 10) / count; for example, 89 lines give 1.0 per
            // line, and an empty list uses 99.
            double delta = stringLine.Count == 0 ? 99 : (99 - start) / (double)stringLine.Count;

            // Stream types other than File and Serial get nothing written.
            switch (stream.Type)
            {
                case StreamType.File:
                    ExportFileMain(stream, stringLine, start, delta);
                    break;
                case StreamType.Serial:
                    ExportSerialMain(stream, stringLine, start, delta, RESPONSE_TIMEOUT);
                    break;
            }
        }

        private List<string> CreateStringList(DataExchangeParam param)
        {
            DataCenter dataCenter = param.DataCenter;
            DBConnection dbConnection = dataCenter.DBConnection;
            List<DbXMeasurePnts> stations = DbXMeasurePnts.GetXMeasurePntsListFromDB(dbConnection);
            // A null list fails with ERR_NODATA; an empty list still produces the
            // G00/Z00/I00/I99/G99 frame with no stations.
            if (stations == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }

            var stringList = new List<string>();
            SIMACrossRoadResultState.AddG00(param, ref stringList);
            SIMACrossRoadResultState.AddZ00(ref stringList);
            DbAlignment alg = (dataCenter.Horizontal != null) ? DbAlignment.SearchDB(dbConnection, dataCenter.Horizontal.HorizontalID) : null;
            // The I00 line carries the count 1 and the alignment name, or the job name when there
            // is no alignment.
            stringList.Add(string.Format(State.AddCRLF("I00,{0:d},{1:s}"), 1, (alg != null) ? alg.Name : dataCenter.JobInfo.JobName));

            var control = new XMeasureControl(dataCenter);
            foreach (DbXMeasurePnts station in stations)
            {
                CheckCancel();
                stringList.Add(string.Format(State.AddCRLF("I01,{0:s},{1:s},{2:s},{3:s}"),
                    station.Name,
                    State.ToStringOutput(station.CumulativeDist),
                    State.ToStringOutput(SIMACrossTool.GetCenterHeight(dbConnection, station, true)),
                    State.ToStringOutput(SIMACrossTool.GetCenterHeight(dbConnection, station, false))));

                List<XMeasurePnt> pnts = control.GetXMeasurePntListFromDB(station.XMeasurePntsID);
                if (pnts == null)
                {
                    continue;
                }
                // Both counters restart for each station, and backsights are numbered apart from
                // the other points.
                int number = 0;
                int bsNumber = 0;
                foreach (XMeasurePnt pnt in pnts)
                {
                    DbTSRawData raw = pnt.TSRawID.HasValue ? DbTSRawData.SearchDB(dbConnection, pnt.TSRawID.Value) : null;
                    // Skipped points take no number because the counters are only incremented
                    // after this check; for example, the sequence backsight, point, skipped point,
                    // point gives BS1, 1, 2.
                    if (raw == null || !raw.SD.HasValue || !raw.VA.HasValue)
                    {
                        continue;
                    }
                    string name = pnt.BackSight ? "BS" + (++bsNumber) : (++number).ToString();
                    // Math.Sin and Math.Cos take radians, and VA is treated as a zenith angle; for
                    // example, SD 10.000 with VA π/3 gives a horizontal distance of 8.660 and a
                    // height difference of 5.000, and a VA above π/2 gives a negative height
                    // difference.
                    double sd = (double)raw.SD;
                    double va = (double)raw.VA;
                    stringList.Add(string.Format(State.AddCRLF("I02,{0:s},{1:s},{2:s}"), name,
                        State.ToStringCoordOutput((Distance)(sd * Math.Sin(va))),
                        State.ToStringCoordOutput((Distance)(sd * Math.Cos(va)))));
                }
            }

            // The closing I99 and G99 lines are added even when no station produced any lines.
            stringList.Add(State.AddCRLF("I99"));
            stringList.Add(State.AddCRLF("G99"));
            return stringList;
        }
    }
}
