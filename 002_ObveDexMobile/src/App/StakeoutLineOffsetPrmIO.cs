/*
 * Stores and restores the last straight-line stakeout offset settings as named values under one
 * key. The constructor assigns the same DefaultValue members that Read passes as fallbacks and
 * that Write passes alongside each value. The three stay in step only while each property uses the
 * same default member in all of them. The properties are plain holders, so callers decide when to
 * Read and when to Write.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ちおくり（直線）の前回設定値の入出力クラスです。
    /// 基準位置、おくり長さ、幅（左は負）、次元、P1の高さ固定、高さの入力方法と比高・勾配・法勾配を保持します。
    /// </summary>
    public class StakeoutLineOffsetPrmIO
    {
        #region 定数
        // レジストリキー
        private const string keyName = @"Settings\StakeoutLineOffset";
        /// <summary>
        /// Value names under keyName; renaming one means Read no longer finds what an earlier Write
        /// stored under the old name.
        /// </summary>
        private const string RegReferencePositionType = "ReferencePositionType";
        private const string RegLength = "Length";
        private const string RegWidth = "Width";
        private const string RegDimention = "Dimention";
        private const string RegP1HeightConst = "P1HeightConst";
        private const string RegSelectWayHeight = "SelectWayHeight";
        private const string RegDiffHeight = "DiffHeight";
        private const string RegSlope = "Slope";
        private const string RegSlopeRatio = "SlopeRatio";
        #endregion

        /// <summary>
        /// Length, width, height difference, slope and slope ratio all start at the shared Zero;
        /// the other properties take their own defaults.
        /// </summary>
        public StakeoutLineOffsetPrmIO()
        {
            ReferencePositionType = DefaultValue.ReferencePositionType;
            Length = DefaultValue.Zero;
            Width = DefaultValue.Zero;
            Dimention = DefaultValue.Dimention;
            P1HeightConst = DefaultValue.P1HeightConst;
            SelectWayHeight = DefaultValue.SelectWayHeight;
            DiffHeight = DefaultValue.Zero;
            Slope = DefaultValue.Zero;
            SlopeRatio = DefaultValue.Zero;
        }

        #region プロパティ
        /// <summary>基準位置（始点/終点）</summary>
        public ReferencePositionType ReferencePositionType { get; set; }
        /// <summary>おくり長さ</summary>
        public Distance Length { get; set; }
        /// <summary>幅（右は正、左は負）</summary>
        public Distance Width { get; set; }
        /// <summary>次元</summary>
        public Dimention Dimention { get; set; }
        /// <summary>P1の高さで一定にするか</summary>
        public bool P1HeightConst { get; set; }
        /// <summary>高さの入力方法</summary>
        public RoadPlanXSectionInputPrmView.InputTypeT SelectWayHeight { get; set; }
        /// <summary>比高</summary>
        public Distance DiffHeight { get; set; }
        /// <summary>勾配 [%]</summary>
        public Distance Slope { get; set; }
        /// <summary>法勾配</summary>
        public Distance SlopeRatio { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// Each property is read with its own type and the same default the constructor uses. A new
        /// property needs a name constant, a line here, a line in Write and a default.
        /// </summary>
        public void Read()
        {
            ReferencePositionType = RegistryMgr.GetValue<ReferencePositionType>(keyName, RegReferencePositionType, DefaultValue.ReferencePositionType);
            Length = RegistryMgr.GetValue<Distance>(keyName, RegLength, DefaultValue.Zero);
            Width = RegistryMgr.GetValue<Distance>(keyName, RegWidth, DefaultValue.Zero);
            Dimention = RegistryMgr.GetValue<Dimention>(keyName, RegDimention, DefaultValue.Dimention);
            P1HeightConst = RegistryMgr.GetValue<bool>(keyName, RegP1HeightConst, DefaultValue.P1HeightConst);
            SelectWayHeight = RegistryMgr.GetValue<RoadPlanXSectionInputPrmView.InputTypeT>(keyName, RegSelectWayHeight, DefaultValue.SelectWayHeight);
            DiffHeight = RegistryMgr.GetValue<Distance>(keyName, RegDiffHeight, DefaultValue.Zero);
            Slope = RegistryMgr.GetValue<Distance>(keyName, RegSlope, DefaultValue.Zero);
            SlopeRatio = RegistryMgr.GetValue<Distance>(keyName, RegSlopeRatio, DefaultValue.Zero);
        }

        /// <summary>
        /// Mirrors Read line for line; keep the two lists and their defaults in step so a written
        /// value reads back into the same property.
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue(keyName, RegReferencePositionType, ReferencePositionType, DefaultValue.ReferencePositionType);
            RegistryMgr.SetValue(keyName, RegLength, Length, DefaultValue.Zero);
            RegistryMgr.SetValue(keyName, RegWidth, Width, DefaultValue.Zero);
            RegistryMgr.SetValue(keyName, RegDimention, Dimention, DefaultValue.Dimention);
            RegistryMgr.SetValue(keyName, RegP1HeightConst, P1HeightConst, DefaultValue.P1HeightConst);
            RegistryMgr.SetValue(keyName, RegSelectWayHeight, SelectWayHeight, DefaultValue.SelectWayHeight);
            RegistryMgr.SetValue(keyName, RegDiffHeight, DiffHeight, DefaultValue.Zero);
            RegistryMgr.SetValue(keyName, RegSlope, Slope, DefaultValue.Zero);
            RegistryMgr.SetValue(keyName, RegSlopeRatio, SlopeRatio, DefaultValue.Zero);
        }
        #endregion

        #region Class DefaultValue
        /// <summary>
        /// 始点基準、おくりなし、2次元、高さは幅と勾配（画面の最初の選択肢）で入力します。
        /// </summary>
        private static class DefaultValue
        {
            public static readonly ReferencePositionType ReferencePositionType = ReferencePositionType.StartPoint;
            /// <summary>
            /// Used for Length, Width, DiffHeight, Slope and SlopeRatio, so changing it changes all
            /// five defaults.
            /// </summary>
            public static readonly Distance Zero = 0.0;
            public static readonly Dimention Dimention = Dimention.Dimention_2D;
            public static readonly bool P1HeightConst = false;
            public static readonly RoadPlanXSectionInputPrmView.InputTypeT SelectWayHeight = RoadPlanXSectionInputPrmView.InputTypeT.W_GD;
        }
        #endregion
    }
}
