/*
 * Holds the cross section chosen for editing and gathers display rows for a section from the
 * radial measurement tables. GetXSecRoadDispData reads the survey stations at the section's
 * cumulative distance, then their points and each point's poles. It wraps every item that has a
 * coordinate in an XSecRoadDispData and orders all rows by offset from the centre line.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断測量データ編集のデータ
    /// </summary>
    /// <remarks>
    /// Keeps the section chosen for editing and reads the measured points and poles of a section.
    /// </remarks>
    public class DataEditXSecionData : BaseLogicData
    {
        public DataEditXSecionData(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        /// <summary>
        /// 選択した横断
        /// </summary>
        public XSecRoadData SelectedRoadData { get; set; }

        /// <summary>
        /// The as cast returns null for a null input or for another type.
        /// </summary>
        public static DataEditXSecionData GetInstance(BaseLogicData data)
        {
            return data as DataEditXSecionData;
        }

        /// <summary>
        /// 横断面の計測点と標尺を取得する
        /// </summary>
        /// <remarks>
        /// The points of the survey stations at the section's cumulative distance, each followed by
        /// its poles, sorted from left to right by offset from the centre line. A row whose
        /// observation has no coordinate is left out.
        /// </remarks>
        public static List<XSecRoadDispData> GetXSecRoadDispData(DataCenter dataCenter, XSection xSection)
        {
            // Missing arguments give null, whereas having no stations gives an empty list, so
            // callers can tell the two cases apart.
            if (dataCenter == null || xSection == null)
            {
                return null;
            }
            var result = new List<XSecRoadDispData>();
            List<XRadialMeasurePnts> stations = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(dataCenter);
            if (stations == null)
            {
                return result;
            }
            // Cumulative distances are matched with RoundCalc.Compare rather than ==, so values
            // that are equal after rounding belong to the same section.
            foreach (XRadialMeasurePnts station in stations.FindAll(input => RoundCalc.Compare(input.CumulativeDist, xSection.CumulativDist) == 0))
            {
                List<XRadialMeasurePnt> pnts = XRadialMeasureControl.GetXRadialMeasurePntListFromDB(dataCenter, station.XRadialMeasurePntsID);
                if (pnts == null)
                {
                    continue;
                }
                foreach (XRadialMeasurePnt pnt in pnts)
                {
                    SurveyCoordinate pntCoord = XRadialTool.SearchSurveyCoordinateFromRawID(dataCenter, pnt.TSRawID, pnt.GPSRawID);
                    if (pntCoord == null)
                    {
                        // A point without a coordinate is skipped together with all of its poles.
                        continue;
                    }
                    List<XRadialMeasurePole> poles = XRadialMeasureControl.GetXRadialMeasurePoleListFromDB(dataCenter, pnt.XRadialMeasurePntID);
                    var pntData = new XSecRoadDispData(pntCoord, xSection);
                    pntData.XRadialMeasurePnt = pnt;
                    // A point is marked reversed when its first pole lies to the left.
                    pntData.IsReverse = (poles != null) && IsLeft(poles[0]);
                    result.Add(pntData);
                    if (poles == null)
                    {
                        continue;
                    }
                    foreach (XRadialMeasurePole pole in poles)
                    {
                        SurveyCoordinate poleCoord = XRadialTool.SearchSurveyCoordinateFromRawID(dataCenter, pole.TSRawID, pole.GPSRawID);
                        if (poleCoord != null)
                        {
                            var poleData = new XSecRoadDispData(poleCoord, xSection);
                            poleData.XRadialMeasurePole = pole;
                            // Each pole gets its own IsReverse from the sign of its offset.
                            poleData.IsReverse = IsLeft(pole);
                            result.Add(poleData);
                        }
                    }
                }
            }
            // 左から右へ (同じ幅は計測順)
            var sorted = new List<XSecRoadDispData>(result.Count);
            // Each row is inserted after the last already-sorted row whose offset is less than or
            // equal to its own, so rows with equal offsets keep their measuring order. For
            // example, offsets -2 (a), 3, -2 (b) become -2 (a), -2 (b), 3. When no smaller offset
            // exists, the index is -1 and the row goes to position 0.
            foreach (XSecRoadDispData data in result)
            {
                double cl = (double)data.FromXSectionResult.FromCenterLine;
                int index = sorted.FindLastIndex(input => (double)input.FromXSectionResult.FromCenterLine <= cl);
                sorted.Insert(index + 1, data);
            }
            return sorted;
        }

        private static bool IsLeft(XRadialMeasurePole pole)
        {
            // Only a negative OffsetW counts as left; a missing or zero offset does not.
            return pole.OffsetW.HasValue && (double)pole.OffsetW < 0;
        }
    }
}
