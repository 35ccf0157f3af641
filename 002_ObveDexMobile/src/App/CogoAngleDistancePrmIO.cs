/*
 * Keeps five settings for the angle-and-distance coordinate calculation (horizontal angle
 * reference, two angle offsets, a length offset and a height offset) and moves them between these
 * properties and the registry store under one key. Read fills every property from RegistryMgr and
 * passes the matching DefaultValue member with each lookup, and Write stores every property back
 * under the same value names. The constructor sets nothing, so the properties hold no stored
 * values until Read has been called.
 */
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Common;

    /// <summary>
    /// パラメータの読み書き
    /// </summary>
    internal class CogoAngleDistancePrmIO
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CogoAngleDistancePrmIO()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// 新座標計算時の水平角基準
        /// </summary>
        public AngleWay AngleWay { get; set; }

        /// <summary>
        /// 器械設置点の水平角補正
        /// </summary>
        public Angle OffsetHA { get; set; }

        /// <summary>
        /// 観測距離の水平角補正
        /// </summary>
        public Angle OffsetdHA { get; set; }

        /// <summary>
        /// 水平距離の距離補正
        /// </summary>
        public Distance OffsetLength { get; set; }

        /// <summary>
        /// 高低差の距離補正
        /// </summary>
        public Distance OffsetdHeight { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// レジストリキー名
        /// </summary>
        private static string RegKeyName
        {
            get
            {
                // Read and Write both use this one key path, so values written under a different
                // path would no longer be read back.
                return "App\\CogoAngleDistance";
            }
        }

        #endregion

        /// <summary>
        /// レジストリから読み込む
        /// </summary>
        public void Read()
        {
            // Each lookup pairs a value name constant with its DefaultValue member, so adding a
            // setting needs a property, a name, a default and a line in both Read and Write.
            AngleWay = RegistryMgr.GetValue(RegKeyName, RegAngleWay, DefaultValue.AngleWay);
            OffsetHA = RegistryMgr.GetValue(RegKeyName, RegOffsetHA, DefaultValue.OffsetHA);
            OffsetdHA = RegistryMgr.GetValue(RegKeyName, RegOffsetdHA, DefaultValue.OffsetdHA);
            OffsetLength = RegistryMgr.GetValue(RegKeyName, RegOffsetLength, DefaultValue.OffsetLength);
            OffsetdHeight = RegistryMgr.GetValue(RegKeyName, RegOffsetdHeight, DefaultValue.OffsetdHeight);
        }

        /// <summary>
        /// レジストリへ書き込む
        /// </summary>
        public void Write()
        {
            // Write hands RegistryMgr the default next to each current value, the same default
            // Read uses for that name.
            RegistryMgr.SetValue(RegKeyName, RegAngleWay, AngleWay, DefaultValue.AngleWay);
            RegistryMgr.SetValue(RegKeyName, RegOffsetHA, OffsetHA, DefaultValue.OffsetHA);
            RegistryMgr.SetValue(RegKeyName, RegOffsetdHA, OffsetdHA, DefaultValue.OffsetdHA);
            RegistryMgr.SetValue(RegKeyName, RegOffsetLength, OffsetLength, DefaultValue.OffsetLength);
            RegistryMgr.SetValue(RegKeyName, RegOffsetdHeight, OffsetdHeight, DefaultValue.OffsetdHeight);
        }

        #region レジストリ

        /// <summary>
        /// Value names under RegKeyName. Read and Write share these constants, so renaming one
        /// changes which stored entry both of them use.
        /// </summary>
        private const string RegAngleWay = "AngleWay";
        private const string RegOffsetHA = "OffsetHA";
        private const string RegOffsetdHA = "OffsetdHA";
        private const string RegOffsetLength = "OffsetLength";
        private const string RegOffsetdHeight = "OffsetdHeight";

        /// <summary>
        /// Defaults given to RegistryMgr: HA as the angle reference, zero for both angle offsets
        /// and 5 for the length offset.
        /// </summary>
        private class DefaultValue
        {
            public static readonly AngleWay AngleWay = AngleWay.HA;
            public static readonly Angle OffsetHA = (Angle)0d;
            public static readonly Angle OffsetdHA = (Angle)0d;
            public static readonly Distance OffsetLength = (Distance)5d;
            /// <summary>
            /// Unlike the other offsets, the height offset defaults to Distance.DataEmpty rather
            /// than a number.
            /// </summary>
            public static readonly Distance OffsetdHeight = Distance.DataEmpty;
        }

        #endregion
    }
}
