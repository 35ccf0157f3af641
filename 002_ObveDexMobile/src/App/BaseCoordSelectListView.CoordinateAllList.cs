using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// The coordinate list entry of the coordinate selection lists. The rest of
    /// BaseCoordSelectListView lives in its own part.
    /// </summary>
    public abstract partial class BaseCoordSelectListView
    {
        /// <summary>
        /// 座標一覧の 1 行（座標と、その点種・データの出所・累加距離・チェック状態）
        /// </summary>
        public class CoordinateAllList
        {
            /// <summary>座標</summary>
            public DbCoordBase CoordBase { get; set; }

            /// <summary>座標の点種（PointTypeT のビット）</summary>
            public int PointType { get; set; }

            /// <summary>一覧上の点種（PointTypeT の値）</summary>
            public int PointTypeT { get; set; }

            /// <summary>データの出所</summary>
            public DataSource DataSource { get; set; }

            /// <summary>中心線上の累加距離（中心線上の点でない場合は DataEmpty）</summary>
            public Distance CumulativeDist { get; set; } = Distance.DataEmpty;

            /// <summary>チェック状態</summary>
            public bool Checked { get; set; }

            /// <summary>
            /// 点名（座標が無い場合は空）
            /// </summary>
            public override string ToString()
            {
                return (CoordBase != null && CoordBase.PointCtrl != null) ? CoordBase.PointCtrl.PointName : string.Empty;
            }
        }
    }
}
