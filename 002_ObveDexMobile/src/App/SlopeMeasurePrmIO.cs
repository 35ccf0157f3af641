/*
 * Holds the slope measurement settings (an added point name, where to add it, whether to record
 * coordinates, and the measurement way) and reads or writes them under a single registry key. The
 * constructor and Read both start from the same DefaultValue entries, so a value that was never
 * written reads as its default. Write passes the matching default to RegistryMgr.SetValue together
 * with each value.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 法面観測設定の入出力クラスです。追加点名、その付け方、座標記録、観測方法を保持します。
    /// </summary>
    public class SlopeMeasurePrmIO
    {
        #region 定数
        // レジストリキー
        private const string keyName = @"Settings\SlopeMeasure";
        private const string RegAddString = "AddString";
        private const string RegAddPosition = "AddPosition";
        private const string RegSaveCoordinate = "SaveCoordinate";
        private const string RegMsrWay = "MsrWay";
        #endregion

        /// <summary>
        /// 追加点名を付ける位置
        /// </summary>
        public enum Position
        {
            /// <summary>付けない</summary>
            None = 0,
            /// <summary>接頭</summary>
            Head,
        }

        public SlopeMeasurePrmIO()
        {
            AddString = DefaultValue.AddString;
            AddPosition = DefaultValue.AddPosition;
            SaveCoordinate = DefaultValue.SaveCoordinate;
            MsrWay = DefaultValue.MsrWay;
        }

        /// <summary>
        /// 追加点名
        /// </summary>
        public string AddString { get; set; }

        /// <summary>
        /// 追加方法
        /// </summary>
        public Position AddPosition { get; set; }

        /// <summary>
        /// 座標を記録するか
        /// </summary>
        public bool SaveCoordinate { get; set; }

        /// <summary>
        /// 観測方法（1回/連続）
        /// </summary>
        public MeasureWay MsrWay { get; set; }

        public void Read()
        {
            AddString = RegistryMgr.GetValue<string>(keyName, RegAddString, DefaultValue.AddString);
            AddPosition = RegistryMgr.GetValue<Position>(keyName, RegAddPosition, DefaultValue.AddPosition);
            SaveCoordinate = RegistryMgr.GetValue<bool>(keyName, RegSaveCoordinate, DefaultValue.SaveCoordinate);
            MsrWay = RegistryMgr.GetValue<MeasureWay>(keyName, RegMsrWay, DefaultValue.MsrWay);
        }

        public void Write()
        {
            // A null name is written as empty, which is also the default.
            RegistryMgr.SetValue(keyName, RegAddString, AddString ?? string.Empty, DefaultValue.AddString);
            RegistryMgr.SetValue(keyName, RegAddPosition, AddPosition, DefaultValue.AddPosition);
            RegistryMgr.SetValue(keyName, RegSaveCoordinate, SaveCoordinate, DefaultValue.SaveCoordinate);
            RegistryMgr.SetValue(keyName, RegMsrWay, MsrWay, DefaultValue.MsrWay);
        }

        /// <summary>
        /// This single set of defaults is shared by the constructor, Read and Write, so changing
        /// one entry here changes all three together.
        /// </summary>
        private static class DefaultValue
        {
            public static readonly string AddString = string.Empty;
            public static readonly Position AddPosition = Position.None;
            /// <summary>
            /// Recording coordinates defaults to on; the other settings default to an empty name,
            /// no added name, and a single measurement.
            /// </summary>
            public static readonly bool SaveCoordinate = true;
            public static readonly MeasureWay MsrWay = MeasureWay.Single;
        }
    }
}
