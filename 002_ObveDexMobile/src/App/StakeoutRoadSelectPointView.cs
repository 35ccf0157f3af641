using System;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路の杭打ち点選択：中心からの幅（左が負）と左右・杭名・片勾配の換算
    /// </summary>
    public static class StakeoutRoadSelectPointView
    {
        /// <summary>
        /// 左右と幅から中心からの幅（右が正、左が負）
        /// </summary>
        public static Distance GetRealWidth(DataCenter dataCenter, RightLeft rightLeft, Distance width)
        {
            if (!width.HasValue)
            {
                return Distance.DataEmpty;
            }
            double value = Math.Abs((double)width);
            return (Distance)((rightLeft == RightLeft.Left) ? -value : value);
        }

        /// <summary>
        /// 中心からの幅（左が負）の左右
        /// </summary>
        public static RightLeft GetRealRightLeft(DataCenter dataCenter, Distance clLength)
        {
            return (clLength.HasValue && (double)clLength < 0.0) ? RightLeft.Left : RightLeft.Right;
        }

        /// <summary>
        /// 杭打ち点の点名：横断名に左右（L/R）と中心からの幅を付けたもの（中心は横断名のまま）
        /// </summary>
        public static string GetStkeoutPointName(DataCenter dataCenter, string xSectionName, Distance clLength)
        {
            string name = xSectionName ?? string.Empty;
            if (!clLength.HasValue || RoundCalc.RoundRoad(clLength) == 0.0)
            {
                return name;
            }
            string side = ((double)clLength < 0.0) ? "L" : "R";
            return name + side + RoundEx.ToStringRoad(Math.Abs((double)clLength), false);
        }

        /// <summary>
        /// 計画道路位置の中心からの幅（左が負）と片勾配（%、中心から点への下りが負）。求まらない値はそのままです。
        /// </summary>
        public static void CalcWidthSlope(StakeoutRoadPointLogic data, ref Distance width, ref Distance slope)
        {
            if (data == null || data.RoadPlan == null || !data.RoadPlan.OffsetDist.HasValue)
            {
                return;
            }
            width = data.RoadPlan.OffsetDist;
            double w = Math.Abs((double)width);
            Distance centerZ = data.RoadPlan.CenterCoord.Z;
            Distance pointZ = data.RoadPlan.OffsetCoord.Z;
            if (w > 0.0 && centerZ.HasValue && pointZ.HasValue)
            {
                slope = (Distance)(((double)pointZ - (double)centerZ) / w * 100.0);
            }
        }
    }
}
