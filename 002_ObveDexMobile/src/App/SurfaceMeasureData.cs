/*
 * Holds the saved measured points of one surface and provides the rules that classify a height
 * difference against the tolerances. Each constructor loads the points for a surface ID from the
 * database. The points are kept both as the raw DB records and as SurveyCoordinate values that
 * carry the point name and ID. The static helpers turn a difference and a min/max tolerance into a
 * navigation type, and turn that type into a display colour or a point icon.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 任意面の計測データと、データターゲット位置情報を定義したクラス
    /// </summary>
    public class SurfaceMeasureData : BaseLogicData
    {
        /// <summary>
         /// 現在のサーフェスの計測データで初期化を行う
         /// </summary>
         /// <param name="dataCenter">処理結果情報</param>
        public SurfaceMeasureData(DataCenter dataCenter) : base(dataCenter)
        {
            // This overload uses the surface currently held in DataCenter.SurfaceData.
            Clear();
            LoadDB(DataCenter.SurfaceData.SurfaceID);
        }

        /// <summary>
         /// SurfaceMeasureData初期化を行う
         /// <param name="dataCenter">DataCenter値</param>
         /// <param name="surfaceID">SurfaceID値</param>
        /// </summary>
        public SurfaceMeasureData(DataCenter dataCenter, int surfaceID) : base(dataCenter)
        {
            Clear();
            LoadDB(surfaceID);
        }

        #region プロパティ

        /// <summary>
        /// 上限許容差を超えている場合（切り）の表示色
        /// </summary>
        public static Color NavKiriColor => Color.LightPink;

        /// <summary>
        /// 下限許容差を下回っている場合（盛り）の表示色
        /// </summary>
        public static Color NavMoriColor => Color.LightBlue;

        /// <summary>
        /// 許容範囲内の場合の表示色
        /// </summary>
        public static Color NavOKColor => Color.LightGreen;

        /// <summary>
        /// 判定できない場合の表示色
        /// </summary>
        public static Color NavInactiveColor => Color.LightGray;

        #endregion

        /// <summary>
        /// 計測点の座標リスト
        /// </summary>
        public List<SurveyCoordinate> SurveyCoordList { get; set; } = new List<SurveyCoordinate>();

        /// <summary>
        /// 任意面の計測データ
        /// </summary>
        public List<DbSurfaceMeasurePnt> SurfaceMeasurePnts { get; set; } = new List<DbSurfaceMeasurePnt>();

        #region methods

        /// <summary>
        /// 保存されている任意面のデータをクリアし初期化を行う
        /// </summary>
        public void Clear()
        { }
        /// <summary>
        /// 引数で渡されるサーフェスIDを使用し計測データをDBから読み込む
        /// <param name="surfaceID">SurfaceID値</param>
        /// </summary>
        private void LoadDB(int surfaceID)
        {
            // Can return null. In that case both lists keep their initial empty values.
            var pnts = SurfaceMeasurePntControl.GetDB_SurfaceMeasurePnt(DataCenter, surfaceID);

            // The projection is lazy and is only evaluated by ToList below. points is null exactly
            // when pnts is null.
            var points = pnts?.Select(pnt => new SurveyCoordinate(pnt.CoordValue) { PointName = pnt.PointCtrl.PointName, CoordID = pnt.PointCtrl.PointID });

            if (pnts != null)
            {
                SurfaceMeasurePnts = pnts;
            }

            if (points != null)
            {
                // Each coordinate copies the point name and ID from the record's point control.
                SurveyCoordList = points.ToList();
            }
        }
        /// <summary>
        /// サーフェスからの差と許容差から、ナビゲーションの方向を求める
        /// <param name="diff">差</param>
        /// <param name="toreranceMin">最小距離</param>
        /// <param name="toreranceMax">最大距離</param>
        /// </summary>
        /// <returns>ナビーゲーションの値 </returns>

        public static SurfaceNavType GetNavType(Distance diff, Distance toreranceMin, Distance toreranceMax)
        {
            // Both bounds are inclusive. With min -0.05 and max 0.05, a diff of 0.05 gives OK,
            // 0.06 gives KIRI (cut, above the surface) and -0.07 gives MORI (fill, below it).
            if (diff != Distance.DataEmpty)
            {
                if (toreranceMin <= diff && diff <= toreranceMax)
                { return SurfaceNavType.OK; }
                else if (diff < toreranceMin)
                { return SurfaceNavType.MORI; }
                else if (toreranceMax < diff)
                { return SurfaceNavType.KIRI; }
            }

            // Reached when diff is DataEmpty, or when none of the three comparisons holds.
            return SurfaceNavType.UNKNOWN;
        }

        /// <summary>
        /// サーフェスからの差と許容差から、表示色を求める
        /// <param name="diff">差</param>
        /// <param name="toreranceMin">最小距離</param>
        /// <param name="toreranceMax">最大距離</param>
        /// </summary>
        /// <returns>ナビゲーションの色</returns>
        public static Color GetNavColor(Distance diff, Distance toreranceMin, Distance toreranceMax)
        {
            // Starts as the inactive colour, so UNKNOWN keeps gray.
            Color color = NavInactiveColor;

            // Uses the same classification as GetNavType, so colour and navigation state always
            // agree for the same inputs.
            switch (GetNavType(diff, toreranceMin, toreranceMax))
            {
                case SurfaceNavType.OK:
                    color = NavOKColor;
                    break;
                case SurfaceNavType.MORI:
                    color = NavMoriColor;
                    break;
                case SurfaceNavType.KIRI:
                    color = NavKiriColor;
                    break;
                default:
                    break;

            }

            return color;
        }
        /// <summary>
        /// ナビゲーションの値にあったアイコンを取得する
        /// <param name="surfaceNavType">ナビーゲーションの値</param>
        /// </summary>
        /// <returns>Drawableアイコン</returns>
        public static DrawableType GetIcon(SurfaceNavType surfaceNavType)
        {
            // Uses the same colours as GetNavColor: green for OK, blue for fill, red for cut and
            // gray otherwise.
            switch (surfaceNavType)
            {
                case SurfaceNavType.OK:
                    return DrawableType.PointGreen;
                case SurfaceNavType.MORI:
                    return DrawableType.PointBlue;
                case SurfaceNavType.KIRI:
                    return DrawableType.PointRed;
                case SurfaceNavType.UNKNOWN:
                default:
                    return DrawableType.PointGray;
            }
        }

        #endregion
    }
}
