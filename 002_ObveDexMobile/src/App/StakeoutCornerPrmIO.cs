/*
 * Keeps the corner stakeout settings in the registry under one fixed key: Read loads every
 * property with RegistryMgr.GetValue, and Write stores them back with RegistryMgr.SetValue. Each
 * property pairs with one value-name constant and one DefaultValue entry, which both calls pass. A
 * new instance holds the language defaults for each property type, not the DefaultValue entries,
 * until Read runs. Changes made to properties are not stored until Write is called. The settings
 * cover the corner and point definition, the cut-off line, the curve and stakeout division.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 逆打ち杭計算のパラメーターを保持するクラス
    /// </summary>
    class StakeoutCornerPrmIO
    {
        #region レジストリキー
        /// <summary>交点の定義</summary>
        private const string RegCornerType = "CornerType";
        /// <summary>カットオフラインの定義方法</summary>
        private const string RegLineStyle = "LineStyle";
        /// <summary>【カットオフラインの定義方法】任意距離</summary>
        private const string RegPointDistance1 = "PointDistance1";
        /// <summary>【カットオフラインの定義方法】任意距離</summary>
        private const string RegPointDistance2 = "PointDistance2";
        /// <summary>【カットオフラインの定義方法】カットオフラインの長さ</summary>
        private const string RegCutOffLength = "CutOffLength";
        /// <summary>【カットオフラインの定義方法】垂直距離</summary>
        private const string RegPerpendicularLength = "PerpendicularLength";
        /// <summary>曲線に接する逆打ち杭の有無</summary>
        private const string RegCurveStyle = "CurveStyle";
        /// <summary>逆打ち杭割り付け方法</summary>
        private const string RegDivisionWay = "DivisionWay";
        /// <summary>半径</summary>
        private const string RegRadius = "Radius";
        /// <summary>個数</summary>
        private const string RegCircleDivisionNum = "CircleDivisionNum";
        /// <summary>間隔</summary>
        private const string RegCircleDivisionPitch = "CircleDivisionPitch";
        /// <summary>交点・点列の定義</summary>
        private const string RegPointDefinition = "PointDefinition";
        #endregion

        #region プロパティ
        /// <summary>
        /// [屈折角法の設定]の[交点・曲線の有無]タブ[交点の定義]を取得または設定します。
        /// </summary>
        public StakeoutCornerLogic.CornerStyle CornerType { get; set; }
        /// <summary>
        /// カットオフラインの定義方法
        /// </summary>
        public CornerCutOffLineType LineStyle { get; set; }
        /// <summary>
        /// 任意距離
        /// </summary>
        public Distance PointDistance1 { get; set; }
        /// <summary>
        /// 任意距離
        /// </summary>
        public Distance PointDistance2 { get; set; }
        /// <summary>
        /// カットオフラインの長さ
        /// </summary>
        public Distance CutOffLength { get; set; }
        /// <summary>
        /// 垂直距離
        /// </summary>
        public Distance PerpendicularLength { get; set; }
        /// <summary>
        /// 曲線に接する逆打ち杭の有無
        /// </summary>
        public CornerCutOffCurveType CurveStyle { get; set; }
        /// <summary>
        /// 逆打ち杭割付け方法
        /// </summary>
        public BaseStakeoutDivisionLogic.Division_Way DivisionWay { get; set; }
        /// <summary>
        /// 半径
        /// </summary>
        public Distance Radius { get; set; }
        /// <summary>
        /// 個数
        /// </summary>
        public int CircleDivisionNum { get; set; }
        /// <summary>
        /// 間隔
        /// </summary>
        public Distance CircleDivisionPitch { get; set; }
        /// <summary>
        /// 交点・点列の定義
        /// </summary>
        public StakeoutCornerLogic.PointNumDefinition PointDefinition { get; set; }
        #endregion

        #region IO処理
        /// <summary>
        /// 設定読込をします。
        /// </summary>
        public void Read()
        {
            // Each read passes the matching DefaultValue entry as the third argument, and that
            // entry's type fixes the type of value read back.
            this.CornerType = RegistryMgr.GetValue(RegKeyName, RegCornerType, DefaultValue.CornerType);

            // Line style and the four distances belong to the cut-off line definition; by default
            // the style is PointDistance and each distance is 2.0.
            this.LineStyle = RegistryMgr.GetValue(RegKeyName, RegLineStyle, DefaultValue.LineStyle);
            this.PointDistance1 = RegistryMgr.GetValue(RegKeyName, RegPointDistance1, DefaultValue.PointDistance1);
            this.PointDistance2 = RegistryMgr.GetValue(RegKeyName, RegPointDistance2, DefaultValue.PointDistance2);
            this.CutOffLength = RegistryMgr.GetValue(RegKeyName, RegCutOffLength, DefaultValue.CutOffLength);
            this.PerpendicularLength = RegistryMgr.GetValue(RegKeyName, RegPerpendicularLength, DefaultValue.PerpendicularLength);

            // Curve style, division way, radius, count and pitch form the curve and division
            // group, defaulting to CutOffLength, Division, 2.0, 4 and 0.6.
            this.CurveStyle = RegistryMgr.GetValue(RegKeyName, RegCurveStyle, DefaultValue.CurveStyle);
            this.DivisionWay = RegistryMgr.GetValue(RegKeyName, RegDivisionWay, DefaultValue.DivisionWay);
            this.Radius = RegistryMgr.GetValue(RegKeyName, RegRadius, DefaultValue.Radius);
            this.CircleDivisionNum = RegistryMgr.GetValue(RegKeyName, RegCircleDivisionNum, DefaultValue.CircleDivisionNum);
            this.CircleDivisionPitch = RegistryMgr.GetValue(RegKeyName, RegCircleDivisionPitch, DefaultValue.CircleDivisionPitch);

            // Point definition defaults to Point3Definition, which
            // StakeoutCornerPointSelectMapView draws as three points with guide lines meeting at
            // P3.
            this.PointDefinition = RegistryMgr.GetValue(RegKeyName, RegPointDefinition, DefaultValue.PointDefinition);
        }

        /// <summary>
        /// 設定書込をします。
        /// </summary>
        public void Write()
        {
            // Write mirrors Read setting by setting, using the same names and passing each
            // DefaultValue entry after the current value, so all twelve settings go to one key.
            RegistryMgr.SetValue(RegKeyName, RegCornerType, this.CornerType, DefaultValue.CornerType);

            // The cut-off line group is written in the same order as it is read.
            RegistryMgr.SetValue(RegKeyName, RegLineStyle, this.LineStyle, DefaultValue.LineStyle);
            RegistryMgr.SetValue(RegKeyName, RegPointDistance1, this.PointDistance1, DefaultValue.PointDistance1);
            RegistryMgr.SetValue(RegKeyName, RegPointDistance2, this.PointDistance2, DefaultValue.PointDistance2);
            RegistryMgr.SetValue(RegKeyName, RegCutOffLength, this.CutOffLength, DefaultValue.CutOffLength);
            RegistryMgr.SetValue(RegKeyName, RegPerpendicularLength, this.PerpendicularLength, DefaultValue.PerpendicularLength);
            
            RegistryMgr.SetValue(RegKeyName, RegCurveStyle, this.CurveStyle, DefaultValue.CurveStyle);
            RegistryMgr.SetValue(RegKeyName, RegDivisionWay, this.DivisionWay, DefaultValue.DivisionWay);
            RegistryMgr.SetValue(RegKeyName, RegRadius, this.Radius, DefaultValue.Radius);
            RegistryMgr.SetValue(RegKeyName, RegCircleDivisionNum, this.CircleDivisionNum, DefaultValue.CircleDivisionNum);
            RegistryMgr.SetValue(RegKeyName, RegCircleDivisionPitch, this.CircleDivisionPitch, DefaultValue.CircleDivisionPitch);

            // PointDefinition, like every other setting, is written whether or not it changed
            // since Read.
            RegistryMgr.SetValue(RegKeyName, RegPointDefinition, this.PointDefinition, DefaultValue.PointDefinition);
        }
        #endregion

        #region 共通処理
        /// <summary>
        /// レジストリキー名を取得します。
        /// </summary>
        private static string RegKeyName
        {
            // Read and Write share this single key path, so changing it would leave values stored
            // under the old path unread.
            get { return @"App\StakeoutCorner"; }
        }

        #endregion

        /// <summary>
        /// デフォルト値のクラス
        /// </summary>
        private class DefaultValue
        {
            /// <summary>
            /// [交点・曲線の有無]タブ[交点の定義]
            /// </summary>
            public static readonly StakeoutCornerLogic.CornerStyle CornerType =
                StakeoutCornerLogic.CornerStyle.Line;

            /// <summary>
            /// カットオフラインの定義方法
            /// </summary>
            public static readonly CornerCutOffLineType LineStyle =
                CornerCutOffLineType.PointDistance;
            /// <summary>
            /// 任意距離
            /// </summary>
            public static readonly Distance PointDistance1 =
                (Distance)2.0;
            /// <summary>
            /// 任意距離
            /// </summary>
            public static readonly Distance PointDistance2 =
                (Distance)2.0;
            /// <summary>
            /// カットオフラインの長さ
            /// </summary>
            public static readonly Distance CutOffLength =
                (Distance)2.0;
            /// <summary>
            /// 垂直距離
            /// </summary>
            public static readonly Distance PerpendicularLength =
                (Distance)2.0;

            /// <summary>
            /// 曲線に接する逆打ち杭の有無
            /// </summary>
            public static readonly CornerCutOffCurveType CurveStyle =
                CornerCutOffCurveType.CutOffLength;

            /// <summary>
            /// 逆打ち杭割付け方法
            /// </summary>
            public static readonly BaseStakeoutDivisionLogic.Division_Way DivisionWay =
                BaseStakeoutDivisionLogic.Division_Way.Division;
            /// <summary>
            /// 半径
            /// </summary>
            public static readonly Distance Radius =
                (Distance)2.0;
            /// <summary>
            /// 個数
            /// </summary>
            public static readonly int CircleDivisionNum =
                4;
            /// <summary>
            /// 間隔
            /// </summary>
            public static readonly Distance CircleDivisionPitch =
                (Distance)0.6;

            /// <summary>
            /// 交点・点列の定義
            /// </summary>
            public static readonly StakeoutCornerLogic.PointNumDefinition PointDefinition =
                StakeoutCornerLogic.PointNumDefinition.Point3Definition;
        }
    }

}
