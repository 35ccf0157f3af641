/*
 * Converts between station names and cumulative distances along the selected road. GetPointName
 * turns a distance into a name through NumberPoint, which takes the brakes into account. The
 * reverse lookups first search for element and intermediate points with the given name.
 * GetNumberPointOnCenterLineDuplicate falls back to parsing the input as a station name and
 * mapping it with FindStationCumulativeDists. Because brakes restart station numbering, one name
 * can map to several positions. Distances closer than Tolerance count as equal.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路の測点名と累加距離の変換
    /// 測点名はブレーキ（測点の切れ目）ごとに数え直すので、ブレーキで測点が戻る道路では同じ測点名が複数の位置にあります。
    /// </summary>
    public static class RoadUtility
    {
        /// <summary>
        /// 同じ累加距離とみなす誤差
        /// </summary>
        private const double Tolerance = 1e-6;

        /// <summary>
        /// 累加距離の測点名（ブレーキを考慮した測点番号＋追加距離）
        /// </summary>
        public static string GetPointName(DataCenter dataCenter, Distance cumulativeDist)
        {
            if (dataCenter == null || dataCenter.Horizontal == null || !cumulativeDist.HasValue)
            {
                // Returns an empty name when no road is selected or the distance has no value.
                return string.Empty;
            }
            NumberPoint numberPoint = new NumberPoint(dataCenter.Horizontal, dataCenter.BrakeList);
            numberPoint.CalcStationNo(cumulativeDist);
            string prefix = (dataCenter.PointPrefixInfo != null) ? dataCenter.PointPrefixInfo.PrefixNO : string.Empty;
            return RoadPointName.ToString(numberPoint.StationNO, numberPoint.AddDist, dataCenter.Horizontal.IntervalMain, prefix,
                                          dataCenter.PointDspStyle);
        }

        /// <summary>
        /// 点名が中心線上の要素点・中間点の名前ならその位置の測点番号・追加距離（無ければ null）
        /// </summary>
        public static NumberPoint GetNumberPoint_FromDB(DataCenter dataCenter, string input)
        {
            if (dataCenter == null || dataCenter.Horizontal == null || string.IsNullOrEmpty(input))
            {
                return null;
            }
            List<Distance> list = FindPointCumulativeDists(dataCenter, input);
            if (list.Count == 0)
            {
                // Unlike GetNumberPointOnCenterLineDuplicate, this does not try to parse a station
                // name. When several points share the name, only the first distance is used, with
                // element points ahead of intermediate points.
                return null;
            }
            NumberPoint numberPoint = new NumberPoint(dataCenter.Horizontal, dataCenter.BrakeList);
            numberPoint.CalcStationNo(list[0]);
            return numberPoint;
        }

        /// <summary>
        /// 点名（要素点・中間点の名前、または測点名）の中心線上の位置をすべて求めます（無ければ空のリスト）。
        /// </summary>
        public static List<RoadPosition> GetNumberPointOnCenterLineDuplicate(DataCenter dataCenter, string centerName)
        {
            List<RoadPosition> result = new List<RoadPosition>();
            if (dataCenter == null || dataCenter.Horizontal == null || string.IsNullOrEmpty(centerName))
            {
                return result;
            }
            List<Distance> cumulativeDists = FindPointCumulativeDists(dataCenter, centerName);
            if (cumulativeDists.Count == 0)
            {
                // The station-name parse runs only when no element or intermediate point has this
                // name. A non-empty result from ToString is taken as a successful parse, and its
                // CumulativeDist is then mapped into each brake section.
                RoadPointName roadPointName = new RoadPointName(dataCenter);
                if (!string.IsNullOrEmpty(roadPointName.ToString(centerName)))
                {
                    cumulativeDists = FindStationCumulativeDists(dataCenter.Horizontal, dataCenter.BrakeList, roadPointName.CumulativeDist);
                }
            }
            foreach (Distance cumulativeDist in cumulativeDists)
            {
                // Each distance is turned into a centre-line coordinate with offset 0. Distances
                // that yield no position are dropped, so the result can be shorter than the
                // distance list.
                RoadPosition position = RoadCalc.CalcCoordinate(dataCenter, cumulativeDist, (Distance)0.0);
                if (position != null)
                {
                    position.Name = centerName;
                    result.Add(position);
                }
            }
            return result;
        }

        /// <summary>
        /// 測点の距離（測点番号 × 測点間隔 + 追加距離）になる累加距離を、始点とブレーキで区切った区間ごとに求めます。
        /// 区間の始まりの測点の距離から数えて、その区間（と道路の範囲）に入るものだけです。
        /// </summary>
        internal static List<Distance> FindStationCumulativeDists(DbHorizontal horizontal, List<DbBrake> brakeList, Distance stationDist)
        {
            List<Distance> result = new List<Distance>();
            if (horizontal == null || !stationDist.HasValue)
            {
                return result;
            }
            // A missing interval, start or length counts as 0. With a pitch of 0, only the added
            // distance sets a station's distance.
            double pitch = horizontal.IntervalMain.HasValue ? (double)horizontal.IntervalMain : 0.0;
            double roadStart = horizontal.CumulativeDist.HasValue ? (double)horizontal.CumulativeDist : 0.0;
            double roadEnd = roadStart + (horizontal.Length.HasValue ? (double)horizontal.Length : 0.0);

            List<DbBrake> brakes = new List<DbBrake>();
            if (brakeList != null)
            {
                brakes.AddRange(brakeList);
                // Brakes are sorted into a copy, so the caller's list keeps its order and each
                // section can end where the next one begins.
                brakes.Sort((x, y) => ((double)x.CumulativeDist).CompareTo((double)y.CumulativeDist));
            }
            // 区間の始まり：累加距離と測点の距離
            List<double> sectionStart = new List<double> { roadStart };
            // sectionValue[i] holds the station distance (station number × pitch + added distance)
            // at the start of section i.
            List<double> sectionValue = new List<double> { horizontal.StartStationNO * pitch + (double)horizontal.StartAddDist };
            foreach (DbBrake brake in brakes)
            {
                sectionStart.Add(brake.CumulativeDist);
                sectionValue.Add(brake.AfterStationNO * pitch + (double)brake.AfterAddDist);
            }
            for (int i = 0; i < sectionStart.Count; i++)
            {
                double end = (i + 1 < sectionStart.Count) ? sectionStart[i + 1] : roadEnd;
                // Example: pitch 20, road start 0, length 300, start at station 0 with added
                // distance 0, and a brake at 200 whose following station is 5 with added distance
                // 0, so its station distance is 100. Station 7 has station distance 140. Section 0
                // gives 0 + (140 − 0) = 140, which lies in [0, 200), so it is kept. Section 1
                // gives 200 + (140 − 100) = 240, which lies in [200, 300], so it is also kept.
                double cumulative = sectionStart[i] + ((double)stationDist - sectionValue[i]);
                bool lastSection = (i + 1 == sectionStart.Count);
                // Every section except the last is half-open, so a value exactly on a brake
                // belongs only to the later section; the last section includes the road end.
                if (cumulative >= sectionStart[i] - Tolerance &&
                    (lastSection ? cumulative <= end + Tolerance : cumulative < end - Tolerance))
                {
                    result.Add((Distance)cumulative);
                }
            }
            return result;
        }

        /// <summary>
        /// 名前が pointName の要素点・中間点の累加距離
        /// </summary>
        private static List<Distance> FindPointCumulativeDists(DataCenter dataCenter, string pointName)
        {
            List<Distance> result = new List<Distance>();
            CoordinateControlList list = dataCenter.CoordinateControlList;
            if (list == null)
            {
                return result;
            }
            if (list.ListEM != null)
            {
                foreach (DbElementPnt pnt in list.ListEM)
                {
                    // Names must match exactly, and points without a cumulative distance are
                    // skipped.
                    if (pnt.PointCtrl.PointName == pointName && pnt.CumulativeDist.HasValue)
                    {
                        AddDistinct(result, pnt.CumulativeDist);
                    }
                }
            }
            if (list.ListMid != null)
            {
                foreach (DbIntermediatePnt pnt in list.ListMid)
                {
                    if (pnt.PointCtrl.PointName == pointName && pnt.CumulativeDist.HasValue)
                    {
                        AddDistinct(result, pnt.CumulativeDist);
                    }
                }
            }
            return result;
        }

        private static void AddDistinct(List<Distance> list, Distance value)
        {
            // Comparing within Tolerance keeps a single entry when an element point and an
            // intermediate point sit at the same distance.
            if (!list.Exists(d => Math.Abs((double)d - (double)value) < Tolerance))
            {
                list.Add(value);
            }
        }
    }
}
