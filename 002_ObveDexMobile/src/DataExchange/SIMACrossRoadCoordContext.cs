/*
 * Exports the measured pole positions of the road cross-section survey as a SIMA coordinate file.
 * Export checks its inputs, builds every line in memory with GetPoleCoordinateList and
 * SIMACoordState.GetA01BlockStringList, and then writes the lines to a file or a serial stream.
 * GetPoleCoordinateList walks stations, then their points, then their poles from the database. It
 * moves each pole's surveyed coordinate across the alignment when GetRoadPositionInfo finds a
 * position for the station's cumulative distance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA座標(道路横断観測のポール座標)出力コンテキスト
    /// </summary>
    /// <remarks>
    /// Writes G00, Z00, A00, one A01 per measured pole of every road station (named
    /// "station-n"; its observed coordinate moved by the pole offsets across the alignment) and A99, G99.
    /// </remarks>
    internal class SIMACrossRoadCoordContext : Context
    {
        private const int RESPONSE_TIMEOUT = 1000;

        public SIMACrossRoadCoordContext()
        {
            Initialize();
        }

        /// <summary>
        /// 取り込みは無い(出力専用)
        /// </summary>
        public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream) { throw new Exception("The method or operation is not implemented."); }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            // A missing parameter, stream or database connection writes nothing and raises no
            // error.
            if (param == null || stream == null || param.DataCenter == null || param.DataCenter.DBConnection == null)
                return;

            StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
            ProgressReport(0, 10);

            // All coordinates are collected before any line is written, so a cancel or a missing
            // pole never leaves a partly written file.
            List<DbCoordinate> coordinateList = GetPoleCoordinateList(param.DataCenter);
            // No pole with a surveyed coordinate means no A01 line, so a file holding only headers
            // is refused.
            if (coordinateList.Count == 0)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }
            var stringLine = new List<string>();
            stringLine.Add(State.AddCRLF(string.Format("G00,04,{0:s}", param.Job.JobName)));
            stringLine.Add(State.AddCRLF("Z00,/座標/"));
            stringLine.Add(State.AddCRLF("A00"));
            // The A01 block goes between A00 and A99 in coordinateList order, which is station
            // order and then pole order.
            SIMACoordState.GetA01BlockStringList(coordinateList, ref stringLine);
            stringLine.Add(State.AddCRLF("A99"));
            stringLine.Add(State.AddCRLF("G99"));

            ProgressReport(10, 99);
            double start = 10;
            // The write phase spreads progress from 10 to 99 evenly over the lines. For example,
            // 89 lines give a delta of (99 - 10) / 89 = 1.0 per line.
            double delta = (99 - start) / (double)stringLine.Count;

            // Any stream type other than File or Serial writes nothing.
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

        /// <summary>
        /// 全測点のポール座標
        /// </summary>
        private List<DbCoordinate> GetPoleCoordinateList(DataCenter dataCenter)
        {
            // An empty list is returned when there are no stations, and Export reports that as no
            // data.
            var list = new List<DbCoordinate>();
            List<XRadialMeasurePnts> stations = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(dataCenter);
            if (stations == null)
            {
                return list;
            }
            foreach (XRadialMeasurePnts station in stations)
            {
                // Cancellation is checked once per station, before that station's database reads.
                CheckCancel();
                // The counter spans all points of a station and advances only when a pole is
                // added. Skipped poles therefore leave no gap: a station "No.3" with three usable
                // poles yields "No.3-1", "No.3-2" and "No.3-3".
                int number = 0;
                // The road position is looked up once per station, because every pole of a station
                // shares its tangent angle.
                RoadPositionInfo roadPosition = GetRoadPositionInfo(dataCenter, station.CumulativeDist);
                List<XRadialMeasurePnt> pnts = XRadialMeasureControl.GetXRadialMeasurePntListFromDB(dataCenter, station.XRadialMeasurePntsID);
                if (pnts == null)
                {
                    continue;
                }
                foreach (XRadialMeasurePnt pnt in pnts)
                {
                    List<XRadialMeasurePole> poles = XRadialMeasureControl.GetXRadialMeasurePoleListFromDB(dataCenter, pnt.XRadialMeasurePntID);
                    if (poles == null)
                    {
                        continue;
                    }
                    foreach (XRadialMeasurePole pole in poles)
                    {
                        // The pole's coordinate is found from its total-station or GPS raw record,
                        // and a pole with neither is left out.
                        SurveyCoordinate sc = XRadialTool.SearchSurveyCoordinateFromRawID(dataCenter, pole.TSRawID, pole.GPSRawID);
                        if (sc == null)
                        {
                            continue;
                        }
                        // ポールのオフセットは測点の接線に直角な方向
                        Coordinate coord = (roadPosition != null)
                            ? XSecRoadCalc.CalcPoleCoord(sc.Coordinate, roadPosition.TangentLineAngle, pole.OffsetW, pole.OffsetH)
                            : sc.Coordinate;
                        list.Add(new DbCoordinate()
                        {
                            CoordValue = coord,
                            PointCtrl = { PointName = string.Format("{0}-{1}", station.Name, ++number) },
                        });
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 測点の中心線上の位置(線形が無ければnull)
        /// </summary>
        private static RoadPositionInfo GetRoadPositionInfo(DataCenter dataCenter, Distance cumulativeDist)
        {
            // A position needs both a coordinate control list and a cumulative distance. If either
            // is missing, poles fall back to their raw coordinates.
            if (dataCenter.CoordinateControlList != null && cumulativeDist.HasValue)
            {
                CoordinateControlList coordList = dataCenter.CoordinateControlList;
                // Vertical PVI points are passed only when a vertical alignment is selected
                // (VerticalID not 0).
                List<DbPVIPnt> pviList = (dataCenter.Vertical.VerticalID != 0) ? dataCenter.PVIPntList : null;
                // The offset argument is 0.0, so the position lies on the centre line at the
                // station's distance.
                return RoadCalculator.CalcCoordinate(cumulativeDist, 0.0, coordList.ListEM, coordList.ListGM, pviList, dataCenter.AlignmentValid);
            }
            return null;
        }
    }
}
