using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 累加距離から測点番号と追加距離を求める。
    /// 測点は平面線形の始点（始点の測点番号・追加距離）から測点間隔ごとに数え、
    /// ブレーキ（測点の切れ目）を過ぎた所ではブレーキ後の測点番号・追加距離から数え直します。
    /// </summary>
    public class NumberPoint
    {
        /// <summary>
        /// 追加距離が測点間隔と同じとみなす誤差 (m)
        /// </summary>
        private const double Tolerance = 1e-6;

        private readonly DbHorizontal horizontal;
        private readonly List<DbBrake> brakeList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="horizontal">平面線形</param>
        /// <param name="brakeList">ブレーキ（null の場合はブレーキなし）</param>
        public NumberPoint(DbHorizontal horizontal, List<DbBrake> brakeList)
        {
            this.horizontal = horizontal;
            // Sorting by cumulative distance is required by CalcStationNo. The last brake that
            // matches there must be the nearest one at or before the distance.
            this.brakeList = new List<DbBrake>();
            if (brakeList != null)
            {
                this.brakeList.AddRange(brakeList);
                // The list is copied before sorting, so the caller's list keeps its order.
                this.brakeList.Sort((x, y) => ((double)x.CumulativeDist).CompareTo((double)y.CumulativeDist));
            }
            this.CumulativeDist = Distance.DataEmpty;
            this.AddDist = Distance.DataEmpty;
        }

        /// <summary>測点番号</summary>
        public int StationNO { get; private set; }

        /// <summary>追加距離</summary>
        public Distance AddDist { get; private set; }

        /// <summary>計算した累加距離</summary>
        public Distance CumulativeDist { get; private set; }

        /// <summary>
        /// 累加距離の測点番号と追加距離を求める。
        /// 測点間隔が 0 以下の場合は、基準（始点または直前のブレーキ）の測点番号のまま追加距離だけを延ばします。
        /// </summary>
        /// <param name="cumulativeDist">累加距離</param>
        public void CalcStationNo(Distance cumulativeDist)
        {
            this.CumulativeDist = cumulativeDist;
            // The alignment start is the base unless a brake has been passed.
            double baseCumulative = (double)horizontal.CumulativeDist;
            int baseStation = horizontal.StartStationNO;
            double baseAdd = (double)horizontal.StartAddDist;
            foreach (DbBrake brake in brakeList)
            {
                // A brake up to Tolerance beyond the distance counts as passed. A distance exactly
                // at a brake therefore uses the numbering after the brake.
                if ((double)brake.CumulativeDist <= (double)cumulativeDist + Tolerance)
                {
                    baseCumulative = (double)brake.CumulativeDist;
                    baseStation = brake.AfterStationNO;
                    baseAdd = (double)brake.AfterAddDist;
                }
            }
            double pitch = (double)horizontal.IntervalMain;
            double offset = (double)cumulativeDist - baseCumulative;
            // A pitch of zero or less cannot divide the distance into stations.
            if (pitch <= 0.0)
            {
                this.StationNO = baseStation;
                this.AddDist = (Distance)(baseAdd + offset);
                return;
            }
            // Example: pitch 20, base station 3, base add 5 and offset 40 give a total of 105.
            // That is station 5 with an add of 5.
            double total = baseStation * pitch + baseAdd + offset;
            // Tolerance keeps rounding from dropping a station. A total of 99.9999995 on a 20 m
            // pitch becomes station 5, not station 4 with an add of 19.9999995.
            int station = (int)Math.Floor((total + Tolerance) / pitch);
            double add = total - station * pitch;
            // This removes the tiny negative remainder left by the tolerance above, such as
            // -0.0000005.
            if (Math.Abs(add) < Tolerance)
            {
                add = 0.0;
            }
            this.StationNO = station;
            this.AddDist = (Distance)add;
        }
    }
}
