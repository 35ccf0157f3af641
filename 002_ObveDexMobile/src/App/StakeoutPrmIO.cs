/*
 * Keeps the stakeout settings and moves them to and from the settings store under one key through
 * RegistryMgr. The settings are dimension, horizontal and vertical tolerances, approach sound and
 * its range, guidance direction, and whether to record the point. A new instance already holds the
 * defaults, Read replaces every property from the store, and Write stores every property back.
 * StakeoutTools.GetStakeoutStatus reads Dimention and both tolerances from an instance of this
 * class.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち設定の入出力クラスです。次元、許容誤差、接近音とその範囲、誘導方向、記録の有無を保持します。
    /// </summary>
    public class StakeoutPrmIO
    {
        #region 定数
        // レジストリキー
        private const string keyName = @"Settings\Stakeout";
        /// <summary>
        /// Read and Write address the same value names under keyName, so changing one of these
        /// strings stops Read from finding what an earlier Write stored under the old name.
        /// </summary>
        private const string RegDimention = "Dimention";
        private const string RegToleranceXY = "ToleranceXY";
        private const string RegToleranceZ = "ToleranceZ";
        private const string RegUseNearSound = "UseNearSound";
        private const string RegNearRange = "NearRange";
        private const string RegNaviDirection = "NaviDirection";
        private const string RegSaveCoordinate = "SaveCoordinate";
        #endregion

        public StakeoutPrmIO()
        {
            // Because it starts from the defaults, an instance that is never Read still carries
            // usable values, for example 0.020 m tolerances in 3D.
            Dimention = DefaultValue.Dimention;
            ToleranceXY = DefaultValue.ToleranceXY;
            ToleranceZ = DefaultValue.ToleranceZ;
            UseNearSound = DefaultValue.UseNearSound;
            NearRange = DefaultValue.NearRange;
            NaviDirection = DefaultValue.NaviDirection;
            SaveCoordinate = DefaultValue.SaveCoordinate;
        }

        #region プロパティ
        /// <summary>
        /// 次元（2D/3D）
        /// </summary>
        public Dimention Dimention { get; set; }

        /// <summary>
        /// 水平方向の許容誤差 [m]
        /// </summary>
        public Distance ToleranceXY { get; set; }

        /// <summary>
        /// 鉛直方向の許容誤差 [m]
        /// </summary>
        public Distance ToleranceZ { get; set; }

        /// <summary>
        /// 接近したときに音で知らせるか
        /// </summary>
        public bool UseNearSound { get; set; }

        /// <summary>
        /// 接近音を鳴らす範囲 [m]
        /// </summary>
        public Distance NearRange { get; set; }

        /// <summary>
        /// 誘導方向（false..TSからプリズム、true..プリズムからTS）
        /// </summary>
        public bool NaviDirection { get; set; }

        /// <summary>
        /// 杭打ち点を記録するか
        /// </summary>
        public bool SaveCoordinate { get; set; }
        #endregion

        #region メソッド
        public void Read()
        {
            // Each GetValue call is given the matching default, so a value that is not in the
            // store comes back as that default.
            Dimention = RegistryMgr.GetValue<Dimention>(keyName, RegDimention, DefaultValue.Dimention);
            ToleranceXY = RegistryMgr.GetValue<Distance>(keyName, RegToleranceXY, DefaultValue.ToleranceXY);
            ToleranceZ = RegistryMgr.GetValue<Distance>(keyName, RegToleranceZ, DefaultValue.ToleranceZ);
            UseNearSound = RegistryMgr.GetValue<bool>(keyName, RegUseNearSound, DefaultValue.UseNearSound);
            NearRange = RegistryMgr.GetValue<Distance>(keyName, RegNearRange, DefaultValue.NearRange);
            NaviDirection = RegistryMgr.GetValue<bool>(keyName, RegNaviDirection, DefaultValue.NaviDirection);
            SaveCoordinate = RegistryMgr.GetValue<bool>(keyName, RegSaveCoordinate, DefaultValue.SaveCoordinate);
        }

        public void Write()
        {
            // Each value is written together with its default, using the same names and order as
            // Read.
            RegistryMgr.SetValue(keyName, RegDimention, Dimention, DefaultValue.Dimention);
            RegistryMgr.SetValue(keyName, RegToleranceXY, ToleranceXY, DefaultValue.ToleranceXY);
            RegistryMgr.SetValue(keyName, RegToleranceZ, ToleranceZ, DefaultValue.ToleranceZ);
            RegistryMgr.SetValue(keyName, RegUseNearSound, UseNearSound, DefaultValue.UseNearSound);
            RegistryMgr.SetValue(keyName, RegNearRange, NearRange, DefaultValue.NearRange);
            RegistryMgr.SetValue(keyName, RegNaviDirection, NaviDirection, DefaultValue.NaviDirection);
            RegistryMgr.SetValue(keyName, RegSaveCoordinate, SaveCoordinate, DefaultValue.SaveCoordinate);
        }
        #endregion

        #region Class DefaultValue
        /// <summary>
        /// This is the single source of defaults for the constructor, Read and Write: 3D, 0.020 m
        /// horizontally and vertically, approach sound on within 1.000 m, guidance from the TS to
        /// the prism, and recording on.
        /// </summary>
        private static class DefaultValue
        {
            public static readonly Dimention Dimention = Dimention.Dimention_3D;
            public static readonly Distance ToleranceXY = 0.020;
            public static readonly Distance ToleranceZ = 0.020;
            public static readonly bool UseNearSound = true;
            public static readonly Distance NearRange = 1.000;
            public static readonly bool NaviDirection = false;
            public static readonly bool SaveCoordinate = true;
        }
        #endregion
    }
}
