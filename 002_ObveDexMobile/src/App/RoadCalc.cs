/*
 * Wraps the road calculations in DBManager.RoadCalc with the selected road's alignment data held
 * by a DataCenter, and turns each OffsetHorzLine they return into a RoadPosition named after its
 * cumulative distance. CalcCoordinate goes from a cumulative distance and a right offset to a
 * point. The two CalcAsBuilt overloads go the other way, from a point to the foot of a
 * perpendicular on the horizontal alignment. The shorter CalcAsBuilt overload limits the search to
 * the whole horizontal alignment and hands off to the ranged one. A null DataCenter or missing
 * alignment data gives null instead of an exception.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 選択中の道路（DataCenter の平面線形・縦断線形）での位置の計算
    /// </summary>
    public static class RoadCalc
    {
        /// <summary>
        /// 累加距離の中心線上の点と右へ offset 離れた点（線形の範囲外・計算できないときは null）
        /// </summary>
        public static RoadPosition CalcCoordinate(DataCenter dataCenter, Distance cumulativeDist, Distance offset)
        {
            // The EM and GM lists both come from CoordinateControlList, so without it there is
            // nothing to calculate on.
            if (dataCenter == null || dataCenter.CoordinateControlList == null)
            {
                return null;
            }
            // The EM and GM lists, the PVI points and the AlignmentValid flag are passed through
            // unchanged; the geometry itself is computed by DBManager.RoadCalc.
            DBManager.RoadCalc.OffsetHorzLine info = DBManager.RoadCalc.CalcCoordinate(cumulativeDist, offset, dataCenter.CoordinateControlList.ListEM,
                                                                     dataCenter.CoordinateControlList.ListGM, dataCenter.PVIPntList,
                                                                     dataCenter.AlignmentValid);
            // The name is taken from info.CumulativeDist, the distance the calculation returned,
            // not from the requested cumulativeDist.
            return (info != null) ? new RoadPosition(info, RoadUtility.GetPointName(dataCenter, info.CumulativeDist)) : null;
        }

        /// <summary>
        /// 点から平面線形（始点～終点）へ垂線を下ろした位置（無ければ null）
        /// </summary>
        public static RoadPosition CalcAsBuilt(DataCenter dataCenter, Coordinate coord)
        {
            // Only Horizontal is checked here; the ranged overload checks CoordinateControlList
            // itself.
            if (dataCenter == null || dataCenter.Horizontal == null)
            {
                return null;
            }
            // The range runs from the alignment's start to start plus length; a start of 100 and a
            // length of 250 give 100 to 350.
            Distance start = dataCenter.Horizontal.CumulativeDist;
            Distance end = dataCenter.Horizontal.CumulativeDist + dataCenter.Horizontal.Length;
            return CalcAsBuilt(dataCenter, coord, start, end);
        }

        /// <summary>
        /// 点から平面線形へ垂線を下ろした位置のうち、累加距離が start～end で中心線に最も近いもの（無ければ null）
        /// </summary>
        public static RoadPosition CalcAsBuilt(DataCenter dataCenter, Coordinate coord, Distance start, Distance end)
        {
            if (dataCenter == null || dataCenter.CoordinateControlList == null)
            {
                return null;
            }
            DBManager.RoadCalc.OffsetHorzLine info = DBManager.RoadCalc.CalcAsBuilt(coord, start, end, dataCenter.CoordinateControlList.ListEM,
                                                                  dataCenter.CoordinateControlList.ListGM, dataCenter.PVIPntList,
                                                                  dataCenter.AlignmentValid);
            // As in CalcCoordinate, the point name follows the cumulative distance of the found
            // position.
            return (info != null) ? new RoadPosition(info, RoadUtility.GetPointName(dataCenter, info.CumulativeDist)) : null;
        }
    }
}
