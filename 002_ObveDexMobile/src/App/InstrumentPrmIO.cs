/*
 * Keeps a total station's connection settings and the model, serial number and observer of the
 * last connected instrument, and moves them between properties and one registry key. The
 * constructor seeds every property from the nested DefaultValue class. Read replaces each property
 * from the registry, with the same entries as fallback. Write stores each property under the value
 * name it was read from. Each value-name constant is used by exactly one Read line and one Write
 * line, so a new setting needs a constant, a property, a default and both lines.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 器械情報データIO。接続するTSの通信設定（プロトコル、応答時間、EDM種別、機種など）と、
    /// 最後に接続した器械の型式・シリアル番号、観測者を保持します。
    /// 接続先の選択（機種構成）は UtilityCommSubMenuTSView.InstrumentPrmIO が持ちます。
    /// </summary>
    public class InstrumentPrmIO
    {
        #region 定数
        // レジストリキー
        private const string keyName = @"Settings\Instrument";

        /// <summary>
        /// These are value names under keyName. Renaming one makes Read miss any value stored under
        /// the old name and fall back to the default.
        /// </summary>
        private const string RegProtocol = "Protocol";
        private const string RegTimeout = "Timeout";
        private const string RegTypeEDM = "TypeEDM";
        private const string RegTypeTS = "TypeTS";
        private const string RegTurnToStakeout = "TurnToStakeout";
        private const string RegIsUseRemoteCatcher = "IsUseRemoteCatcher";
        private const string RegChecksum = "Checksum";
        private const string RegEndMark = "EndMark";
        private const string RegIsUseHACommand = "IsUseHACommand";
        private const string RegTypeJPGrade = "TypeJPGrade";
        private const string RegModelName = "ModelName";
        private const string RegSerialNo = "SerialNo";
        private const string RegObserver = "Observer";
        #endregion

        /// <summary>
        /// Bellerio のTS機種
        /// </summary>
        public enum TSType
        {
            /// <summary>
            /// Members are numbered 0 to 5 in declaration order, and TRINITY, numbered 0, is the
            /// default model.
            /// </summary>
            TRINITY = 0,
            Nivo2,
            Nivo5,
            NivoF,
            NivoZ,
            NST,
        }

        /// <summary>
        /// Gives a fresh instance the same values that Read yields for missing registry values, so
        /// callers can use it before Read or without it.
        /// </summary>
        public InstrumentPrmIO()
        {
            Protocol = DefaultValue.Protocol;
            Timeout = DefaultValue.Timeout;
            TypeEDM = DefaultValue.TypeEDM;
            TypeTS = DefaultValue.TypeTS;
            TurnToStakeout = DefaultValue.TurnToStakeout;
            IsUseRemoteCatcher = DefaultValue.IsUseRemoteCatcher;
            Checksum = DefaultValue.Checksum;
            EndMark = DefaultValue.EndMark;
            IsUseHACommand = DefaultValue.IsUseHACommand;
            TypeJPGrade = DefaultValue.TypeJPGrade;
            // All three text properties start as the shared empty string, not null, so callers can
            // use them without a null check until a caller assigns null.
            ModelName = DefaultValue.Text;
            SerialNo = DefaultValue.Text;
            Observer = DefaultValue.Text;
        }

        #region プロパティ
        /// <summary>
        /// 通信プロトコル
        /// </summary>
        public TSControl.TSProtocolType Protocol { get; set; }

        /// <summary>
        /// 応答時間 [ms]
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// EDM種別（Bellerio）
        /// </summary>
        public TSControl.EDMType TypeEDM { get; set; }

        /// <summary>
        /// TS機種（Bellerio）
        /// </summary>
        public TSType TypeTS { get; set; }

        /// <summary>
        /// 杭打ちで追い越し（ターン）を使うか
        /// </summary>
        public bool TurnToStakeout { get; set; }

        /// <summary>
        /// リモートキャッチャーからの測定指示を受けるか
        /// </summary>
        public bool IsUseRemoteCatcher { get; set; }

        /// <summary>
        /// チェックサムを使うか（0..使わない、0以外..使う）
        /// </summary>
        public int Checksum { get; set; }

        /// <summary>
        /// 終端記号
        /// </summary>
        public TSControl.TerminalType EndMark { get; set; }

        /// <summary>
        /// 水平角の送信コマンドを使うか
        /// </summary>
        public bool IsUseHACommand { get; set; }

        /// <summary>
        /// 器械の級（国内）
        /// </summary>
        public TSControl.JPGradeType TypeJPGrade { get; set; }

        /// <summary>
        /// 器械の型式
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 器械のシリアル番号
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// 観測者
        /// </summary>
        public string Observer { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// データを読み込む（from Registry）。値がないものは既定値になります。
        /// </summary>
        /// <returns>常に true（値がなくても既定値で埋まるため失敗しない）</returns>
        public bool Read()
        {
            // Each value is read with the type of its property, and a missing value yields the
            // matching DefaultValue entry. Nothing below checks the result, and the method returns
            // true on every path that completes.
            Protocol = RegistryMgr.GetValue<TSControl.TSProtocolType>(keyName, RegProtocol, DefaultValue.Protocol);
            Timeout = RegistryMgr.GetValue<int>(keyName, RegTimeout, DefaultValue.Timeout);
            TypeEDM = RegistryMgr.GetValue<TSControl.EDMType>(keyName, RegTypeEDM, DefaultValue.TypeEDM);
            // TSType is this class's own enum, unlike the other enum settings, which use TSControl
            // types.
            TypeTS = RegistryMgr.GetValue<TSType>(keyName, RegTypeTS, DefaultValue.TypeTS);
            TurnToStakeout = RegistryMgr.GetValue<bool>(keyName, RegTurnToStakeout, DefaultValue.TurnToStakeout);
            IsUseRemoteCatcher = RegistryMgr.GetValue<bool>(keyName, RegIsUseRemoteCatcher, DefaultValue.IsUseRemoteCatcher);
            // An int is read here, not a bool. Zero means no checksum, and any other number means
            // checksums are used.
            Checksum = RegistryMgr.GetValue<int>(keyName, RegChecksum, DefaultValue.Checksum);
            EndMark = RegistryMgr.GetValue<TSControl.TerminalType>(keyName, RegEndMark, DefaultValue.EndMark);
            IsUseHACommand = RegistryMgr.GetValue<bool>(keyName, RegIsUseHACommand, DefaultValue.IsUseHACommand);
            TypeJPGrade = RegistryMgr.GetValue<TSControl.JPGradeType>(keyName, RegTypeJPGrade, DefaultValue.TypeJPGrade);
            // The three strings share DefaultValue.Text as their fallback.
            ModelName = RegistryMgr.GetValue<string>(keyName, RegModelName, DefaultValue.Text);
            SerialNo = RegistryMgr.GetValue<string>(keyName, RegSerialNo, DefaultValue.Text);
            Observer = RegistryMgr.GetValue<string>(keyName, RegObserver, DefaultValue.Text);
            return true;
        }

        /// <summary>
        /// データを書き込む（to Registry）
        /// </summary>
        public void Write()
        {
            // Each property goes out with its DefaultValue entry, the same object that Read falls
            // back to. A change to a default therefore affects both directions at once.
            RegistryMgr.SetValue(keyName, RegProtocol, Protocol, DefaultValue.Protocol);
            RegistryMgr.SetValue(keyName, RegTimeout, Timeout, DefaultValue.Timeout);
            RegistryMgr.SetValue(keyName, RegTypeEDM, TypeEDM, DefaultValue.TypeEDM);
            RegistryMgr.SetValue(keyName, RegTypeTS, TypeTS, DefaultValue.TypeTS);
            RegistryMgr.SetValue(keyName, RegTurnToStakeout, TurnToStakeout, DefaultValue.TurnToStakeout);
            RegistryMgr.SetValue(keyName, RegIsUseRemoteCatcher, IsUseRemoteCatcher, DefaultValue.IsUseRemoteCatcher);
            RegistryMgr.SetValue(keyName, RegChecksum, Checksum, DefaultValue.Checksum);
            RegistryMgr.SetValue(keyName, RegEndMark, EndMark, DefaultValue.EndMark);
            RegistryMgr.SetValue(keyName, RegIsUseHACommand, IsUseHACommand, DefaultValue.IsUseHACommand);
            RegistryMgr.SetValue(keyName, RegTypeJPGrade, TypeJPGrade, DefaultValue.TypeJPGrade);
            // A null set by a caller is written as an empty string, so the value handed to
            // SetValue for these three is never null.
            RegistryMgr.SetValue(keyName, RegModelName, ModelName ?? string.Empty, DefaultValue.Text);
            RegistryMgr.SetValue(keyName, RegSerialNo, SerialNo ?? string.Empty, DefaultValue.Text);
            RegistryMgr.SetValue(keyName, RegObserver, Observer ?? string.Empty, DefaultValue.Text);
        }
        #endregion

        #region Class DefaultValue
        /// <summary>
        /// SiteMeasure の既定の接続器械（BrimetoSPS）はSシリーズのプロトコルで通信します。
        /// 応答時間は 5 秒です。
        /// </summary>
        private static class DefaultValue
        {
            /// <summary>
            /// These entries are shared by the constructor, Read and Write. Changing one here
            /// changes the initial value, the fallback for a missing value and the default passed
            /// on write.
            /// </summary>
            public static readonly TSControl.TSProtocolType Protocol = TSControl.TSProtocolType.BrimetoSSeries;
            /// <summary>
            /// The value is in milliseconds, matching the Timeout property, so 5000 is five
            /// seconds.
            /// </summary>
            public static readonly int Timeout = 5000;
            public static readonly TSControl.EDMType TypeEDM = TSControl.EDMType.NPL;
            public static readonly TSType TypeTS = TSType.TRINITY;
            public static readonly bool TurnToStakeout = false;
            public static readonly bool IsUseRemoteCatcher = false;
            /// <summary>
            /// A Checksum of zero means checksums are off by default.
            /// </summary>
            public static readonly int Checksum = 0;
            /// <summary>
            /// By default, lines end with CRLF.
            /// </summary>
            public static readonly TSControl.TerminalType EndMark = TSControl.TerminalType.CRLF;
            public static readonly bool IsUseHACommand = false;
            public static readonly TSControl.JPGradeType TypeJPGrade = TSControl.JPGradeType.None;
            /// <summary>
            /// One empty string serves as the default for the model name, the serial number and the
            /// observer.
            /// </summary>
            public static readonly string Text = string.Empty;
        }
        #endregion
    }
}
