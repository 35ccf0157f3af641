/*
 * Wraps RoadCalculator to turn alignment data (element points, geometry elements and the PVI
 * points of the vertical alignment) into OffsetHorzLine results. CalcCoordinate goes from a
 * cumulative distance and offset to coordinates, and CalcAsBuilt goes the other way, from a
 * coordinate to its foot on the alignment. Both return null when RoadCalculator finds no position
 * and otherwise adjust the Z of one point before returning.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// 平面線形（要素点・線形要素）と縦断線形（PVI）からの道路上の位置の計算
    /// </summary>
    public class RoadCalc
    {
        /// <summary>
        /// 平面線形からの離れ：累加距離、中心線からの離れ（右が正）、中心線上の点、離れた点、接線方向角
        /// </summary>
        public class OffsetHorzLine
        {
            /// <summary>
            /// Every value starts as DataEmpty or a new Coordinate, so an unset field reads as
            /// empty rather than null.
            /// </summary>
            public OffsetHorzLine()
            {
                CumulativeDist = Distance.DataEmpty;
                OffsetDist = Distance.DataEmpty;
                CenterCoord = new Coordinate();
                OffsetCoord = new Coordinate();
                TangentLineAngle = Angle.DataEmpty;
            }

            /// <summary>
            /// Maps RoadCalculator's names onto this class: Offset becomes OffsetDist and
            /// TargetCoord becomes OffsetCoord.
            /// </summary>
            public OffsetHorzLine(RoadPositionInfo info)
            {
                CumulativeDist = info.CumulativeDist;
                OffsetDist = info.Offset;
                CenterCoord = info.CenterCoord;
                OffsetCoord = info.TargetCoord;
                TangentLineAngle = info.TangentLineAngle;
            }

            public OffsetHorzLine(OffsetHorzLine src)
            {
                CumulativeDist = src.CumulativeDist;
                OffsetDist = src.OffsetDist;
                CenterCoord = src.CenterCoord;
                OffsetCoord = src.OffsetCoord;
                TangentLineAngle = src.TangentLineAngle;
            }

            /// <summary>累加距離</summary>
            public Distance CumulativeDist { get; set; }

            /// <summary>中心線からの離れ（右が正）</summary>
            public Distance OffsetDist { get; set; }

            /// <summary>中心線上の点（Z は計画高）</summary>
            public Coordinate CenterCoord { get; set; }

            /// <summary>中心線から離れた点</summary>
            public Coordinate OffsetCoord { get; set; }

            /// <summary>中心線上の点の接線方向角</summary>
            public Angle TangentLineAngle { get; set; }
        }

        /// <summary>
        /// 累加距離の中心線上の点と、そこから右へ offset 離れた点を求めます（線形の範囲外・無効なときは null）。
        /// 離れた点の Z は中心線の計画高です。
        /// </summary>
        public static OffsetHorzLine CalcCoordinate(Distance cumulativeDist, Distance offset, List<DbElementPnt> listEM,
                                                      List<DbGmElement> listGM, List<DbPVIPnt> listPVI, bool alignmentValid)
        {
            RoadPositionInfo info = RoadCalculator.CalcCoordinate(cumulativeDist, offset, listEM, listGM, listPVI, alignmentValid, false);
            if (info == null)
            {
                return null;
            }
            OffsetHorzLine result = new OffsetHorzLine(info);
            // The offset point keeps the target's N and E but takes the center point's Z, so
            // whatever height RoadCalculator put on the target is dropped.
            result.OffsetCoord = new Coordinate(info.TargetCoord.N, info.TargetCoord.E, info.CenterCoord.Z);
            return result;
        }

        /// <summary>
        /// 点から平面線形へ垂線を下ろした位置（累加距離 begin～end の範囲で最も近いもの）を求めます（無ければ null）。
        /// 中心線上の点の Z は計画高です。
        /// </summary>
        public static OffsetHorzLine CalcAsBuilt(Coordinate coord, Distance begin, Distance end, List<DbElementPnt> listEM,
                                                   List<DbGmElement> listGM, List<DbPVIPnt> listPVI, bool alignmentValid)
        {
            // SearchPoint gets no PVI list, so the height of the foot point is worked out next
            // from the cumulative distance it found.
            RoadPositionInfo info = RoadCalculator.SearchPoint(coord, begin, end, listEM, listGM, alignmentValid);
            if (info == null)
            {
                return null;
            }
            OffsetHorzLine result = new OffsetHorzLine(info);
            // With a null or empty PVI list the center Z is DataEmpty; OffsetCoord is left exactly
            // as RoadCalculator returned it.
            Distance z = (listPVI != null && listPVI.Count > 0) ? RoadCalculator.CalcElevation(info.CumulativeDist, listPVI, false) : Distance.DataEmpty;
            result.CenterCoord = new Coordinate(info.CenterCoord.N, info.CenterCoord.E, z);
            return result;
        }
    }
}
