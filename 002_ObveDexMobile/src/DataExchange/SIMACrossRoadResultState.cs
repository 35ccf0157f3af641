/*
 * Builds every line of a SIMA cross-section result file for the road cross-section survey in a
 * single ExportExecute call. ExportExecute reads all stations from the database and gathers each
 * station's poles through GetPoleList, keeping only poles with a width from the centre line. It
 * sorts those poles by width and takes the centre height from the pole nearest zero width through
 * GetCenterHeight. AddG00 and AddZ00 are public static helpers that append the shared header
 * lines.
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
    /// SIMA横断(道路横断観測)結果の出力状態
    /// </summary>
    /// <remarks>
    /// G00/Z00 header, one I00 block named after the alignment, an I01 line per road station
    /// (name, cumulative distance, centre height) and an I02 line per pole (number, width from
    /// the centre line, height), then I99 and G99.
    /// </remarks>
    internal class SIMACrossRoadResultState : State
    {
        /// <summary>
        /// 中心とみなす中心線からの幅の許容値
        /// </summary>
        private const double CENTER_TOLERANCE = 0.0005;

        public SIMACrossRoadResultState()
        {
        }

        public override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The whole file is returned in stringList in one call. The return value is null, so this
        /// state names no next state.
        /// </summary>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();

            // If any of the context, parameter, data centre or connection is missing, the list
            // stays empty and nothing is thrown.
            if (context != null && param != null && param.DataCenter != null && param.DataCenter.DBConnection != null)
            {
                DataCenter dataCenter = param.DataCenter;
                List<XRadialMeasurePnts> stations = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(dataCenter);
                // No first station, either from a null list or an empty one, is reported as no
                // data before any header is added.
                if (Util.Find(stations, 0) == null)
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
                }

                AddG00(param, ref stringList);
                AddZ00(ref stringList);

                DbAlignment alg = (dataCenter.Horizontal != null) ? DbAlignment.SearchDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID) : null;
                // The I00 name is the selected alignment's name, or the job name when there is no
                // horizontal alignment or no matching record.
                string name = (alg != null) ? alg.Name : dataCenter.JobInfo.JobName;
                stringList.Add(string.Format(AddCRLF("I00,{0:d},{1:s}"), 1, name));

                foreach (XRadialMeasurePnts station in stations)
                {
                    CheckCancel(context);

                    List<XRadialMeasurePole> poles = GetPoleList(dataCenter, station);
                    // Poles are sorted by width from the centre line, so I02 lines run from the
                    // most negative width to the most positive. For example, widths 3.0, -2.5 and
                    // 0.0 are written as -2.5, 0.0 and 3.0.
                    poles.Sort((lhs, rhs) => ((double)lhs.CLLength).CompareTo((double)rhs.CLLength));

                    // With no pole at the centre, the I01 centre height is written from
                    // Distance.DataEmpty.
                    Distance center = GetCenterHeight(poles);
                    stringList.Add(string.Format(AddCRLF("I01,{0:s},{1:s},{2:s}"),
                        station.Name, ToStringOutput(station.CumulativeDist), ToStringOutput(center)));

                    // Pole numbers restart at 1 for each station and follow the sorted order.
                    int number = 1;
                    foreach (XRadialMeasurePole pole in poles)
                    {
                        stringList.Add(string.Format(AddCRLF("I02,{0:d},{1:s},{2:s}"),
                            number++, ToStringCoordOutput(pole.CLLength), ToStringCoordOutput(pole.Height)));
                    }
                }

                stringList.Add(AddCRLF("I99"));
                stringList.Add(AddCRLF("G99"));
            }
            return null;
        }

        /// <summary>
        /// G00(ファイルヘッダ)行を追加する
        /// </summary>
        public static void AddG00(DataExchangeParam param, ref List<string> stringList)
        {
            stringList.Add(AddCRLF(string.Format("G00,04,{0:s}", param.Job.JobName)));
        }

        /// <summary>
        /// Z00(横断のコメント)行を追加する
        /// </summary>
        public static void AddZ00(ref List<string> stringList)
        {
            stringList.Add(AddCRLF("Z00,/横断/"));
        }

        /// <summary>
        /// 測点の全ポールを取得する
        /// </summary>
        private static List<XRadialMeasurePole> GetPoleList(DataCenter dataCenter, XRadialMeasurePnts station)
        {
            var poles = new List<XRadialMeasurePole>();
            List<XRadialMeasurePnt> pnts = XRadialMeasureControl.GetXRadialMeasurePntListFromDB(dataCenter, station.XRadialMeasurePntsID);
            if (pnts != null)
            {
                foreach (XRadialMeasurePnt pnt in pnts)
                {
                    List<XRadialMeasurePole> list = XRadialMeasureControl.GetXRadialMeasurePoleListFromDB(dataCenter, pnt.XRadialMeasurePntID);
                    if (list != null)
                    {
                        // Poles without a width are dropped here. This lets the sort and the
                        // centre search cast CLLength to double.
                        poles.AddRange(list.FindAll(input => input.CLLength.HasValue));
                    }
                }
            }
            return poles;
        }

        /// <summary>
        /// 中心線上(幅0)のポールの高さ。無ければDataEmpty
        /// </summary>
        private static Distance GetCenterHeight(List<XRadialMeasurePole> poles)
        {
            // A pole counts as the centre when its width is within 0.0005 either side of zero. For
            // example, -0.0003 matches but 0.0005 does not. The first match in sorted order wins.
            XRadialMeasurePole center = poles.Find(input => Math.Abs((double)input.CLLength) < CENTER_TOLERANCE);
            return (center != null) ? center.Height : Distance.DataEmpty;
        }
    }
}
