/*
 * Holds the debug settings and loads and stores them under the registry key Settings\Debug. The
 * constructor sets every property from DefaultValue. Read replaces each one with the stored value,
 * falling back to the same default, and Write stores each one. Read must therefore be called to
 * see stored values. Each setting uses the same value name and the same default in the
 * constructor, Read and Write.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// デバッグ設定の入出力クラスです。
    /// 通信方法、局設置方法、出来形管理のリミット解除、単独測位メニューの表示を保持します。
    /// </summary>
    public class DebugPrmIO
    {
        #region 定数
        // レジストリキー
        private const string keyName = @"Settings\Debug";

        /// <summary>
        /// Read and Write use these same name constants, so a value is found only under the name it
        /// was written with.
        /// </summary>
        private const string RegCommWay = "CommWay";
        private const string RegStationSetupWay = "StationSetupWay";
        private const string RegIsDebug = "IsDebug";
        private const string RegIsAlonePositioning = "IsAlonePositioning";
        private const string RegStationCoordType = "StationCoordType";
        private const string RegOverRangeXSection = "OverRangeXSection";
        private const string RegOverRangeThickness = "OverRangeThickness";
        private const string RegOverRangeStationMsrMaxLength = "OverRangeStationMsrMaxLength";
        private const string RegStationMsrMaxLength = "StationMsrMaxLength";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 既定値で初期化します。
        /// </summary>
        public DebugPrmIO()
        {
            // These are the same defaults Read falls back to, so a new object holds the values
            // Read gives when nothing is stored.
            CommWay = DefaultValue.CommWay;
            StationSetupWay = DefaultValue.StationSetupWay;
            IsDebug = DefaultValue.IsDebug;
            IsAlonePositioning = DefaultValue.IsAlonePositioning;
            // All four DebugWay settings share one default, DefaultValue.Limit.
            StationCoordType = DefaultValue.Limit;
            OverRangeXSection = DefaultValue.Limit;
            OverRangeThickness = DefaultValue.Limit;
            OverRangeStationMsrMaxLength = DefaultValue.Limit;
            StationMsrMaxLength = DefaultValue.StationMsrMaxLength;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 器械との通信方法（Same..接続した器械と同じ）
        /// </summary>
        public CommWay CommWay { get; set; }

        /// <summary>
        /// 局設置方法
        /// </summary>
        public StationSetupWay StationSetupWay { get; set; }

        /// <summary>
        /// デバッグ機能（出来形デバッグタブ、器械未接続時の計算）を使うか
        /// </summary>
        public bool IsDebug { get; set; }

        /// <summary>
        /// GNSS座標のメニューに単独測位を出すか
        /// </summary>
        public bool IsAlonePositioning { get; set; }

        /// <summary>
        /// 測点座標類型（Release..制限あり、Debug..制限なし）
        /// </summary>
        public DebugWay StationCoordType { get; set; }

        /// <summary>
        /// 平面交差リミット（Release..制限あり、Debug..制限なし）
        /// </summary>
        public DebugWay OverRangeXSection { get; set; }

        /// <summary>
        /// 縦断方向リミット（Release..制限あり、Debug..制限なし）
        /// </summary>
        public DebugWay OverRangeThickness { get; set; }

        /// <summary>
        /// 測点設置最大距離の判定方法（Release..制限あり、Debug..手入力の最大距離）
        /// </summary>
        public DebugWay OverRangeStationMsrMaxLength { get; set; }

        /// <summary>
        /// 測点設置最大距離 [m]
        /// </summary>
        public Distance StationMsrMaxLength { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// 設定を読み込みます。値がなければ既定値になります。
        /// </summary>
        public void Read()
        {
            // Every property is overwritten, so any value set before Read is replaced.
            CommWay = RegistryMgr.GetValue<CommWay>(keyName, RegCommWay, DefaultValue.CommWay);
            StationSetupWay = RegistryMgr.GetValue<StationSetupWay>(keyName, RegStationSetupWay, DefaultValue.StationSetupWay);
            IsDebug = RegistryMgr.GetValue<bool>(keyName, RegIsDebug, DefaultValue.IsDebug);
            IsAlonePositioning = RegistryMgr.GetValue<bool>(keyName, RegIsAlonePositioning, DefaultValue.IsAlonePositioning);
            StationCoordType = RegistryMgr.GetValue<DebugWay>(keyName, RegStationCoordType, DefaultValue.Limit);
            OverRangeXSection = RegistryMgr.GetValue<DebugWay>(keyName, RegOverRangeXSection, DefaultValue.Limit);
            OverRangeThickness = RegistryMgr.GetValue<DebugWay>(keyName, RegOverRangeThickness, DefaultValue.Limit);
            OverRangeStationMsrMaxLength = RegistryMgr.GetValue<DebugWay>(keyName, RegOverRangeStationMsrMaxLength, DefaultValue.Limit);
            // The maximum distance is read through the same generic GetValue as the enums and
            // flags, with 150 m as the fallback.
            StationMsrMaxLength = RegistryMgr.GetValue<Distance>(keyName, RegStationMsrMaxLength, DefaultValue.StationMsrMaxLength);
        }

        /// <summary>
        /// 設定を書き込みます。
        /// </summary>
        public void Write()
        {
            // Write stores every property, passing along the same default that Read uses for that
            // value name.
            RegistryMgr.SetValue(keyName, RegCommWay, CommWay, DefaultValue.CommWay);
            RegistryMgr.SetValue(keyName, RegStationSetupWay, StationSetupWay, DefaultValue.StationSetupWay);
            RegistryMgr.SetValue(keyName, RegIsDebug, IsDebug, DefaultValue.IsDebug);
            RegistryMgr.SetValue(keyName, RegIsAlonePositioning, IsAlonePositioning, DefaultValue.IsAlonePositioning);
            RegistryMgr.SetValue(keyName, RegStationCoordType, StationCoordType, DefaultValue.Limit);
            RegistryMgr.SetValue(keyName, RegOverRangeXSection, OverRangeXSection, DefaultValue.Limit);
            RegistryMgr.SetValue(keyName, RegOverRangeThickness, OverRangeThickness, DefaultValue.Limit);
            RegistryMgr.SetValue(keyName, RegOverRangeStationMsrMaxLength, OverRangeStationMsrMaxLength, DefaultValue.Limit);
            RegistryMgr.SetValue(keyName, RegStationMsrMaxLength, StationMsrMaxLength, DefaultValue.StationMsrMaxLength);
        }
        #endregion

        #region Class DefaultValue
        /// <summary>
        /// 製品の動作（器械と同じ通信、通常の局設置、制限あり）が既定です。
        /// </summary>
        private static class DefaultValue
        {
            public static readonly CommWay CommWay = CommWay.Same;
            public static readonly StationSetupWay StationSetupWay = StationSetupWay.Normal;
            public static readonly bool IsDebug = false;
            public static readonly bool IsAlonePositioning = false;
            /// <summary>
            /// Release is the restricted setting according to the property comments, so the limits
            /// stay on unless a stored value says otherwise.
            /// </summary>
            public static readonly DebugWay Limit = DebugWay.Release;
            // 器械点と後視点の最大距離 150m（GNSS杭打ちの局設置と同じ値）
            public static readonly Distance StationMsrMaxLength = (Distance)150.0;
        }
        #endregion
    }
}
