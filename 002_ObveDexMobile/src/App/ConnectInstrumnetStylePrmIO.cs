/*
 * Holds the instrument connection style and persists it as the InstrumentType value under the
 * Settings\Communication registry key through RegistryMgr. A new instance starts at TSMotor, and
 * Read passes TSMotor as the fallback to GetValue. Callers create an instance and call Read; after
 * changing ConnectInstrumnetStyle they call Write to store it. IsGNSS builds its own instance and
 * reads the registry again on every access.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 計測器接続方式を示す。TS,GNSS
    /// </summary>
    public class ConnectInstrumnetStylePrmIO
    {
        #region メンバー変数
        private const string keyName = @"Settings\Communication";
        private const string InstrumentTypeReg = "InstrumentType";
        #endregion

        #region メンバ変数(デフォルト)
        /// <summary>
        /// Keeps the fallback style in one place, shared by the parameterless constructor and Read.
        /// </summary>
        private class DefaultValue
        {
            public static readonly ConnectInstrumnetStyle ConnectInstrumnetStyle = ConnectInstrumnetStyle.TSMotor;
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConnectInstrumnetStylePrmIO()
        {
            ConnectInstrumnetStyle = DefaultValue.ConnectInstrumnetStyle;
        }

        /// <summary>
        /// コンストラクタ(計測器接続方式指定)
        /// </summary>
        public ConnectInstrumnetStylePrmIO(ConnectInstrumnetStyle style)
        {
            ConnectInstrumnetStyle = style;
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// 計測器接続方式
        /// </summary>
        public ConnectInstrumnetStyle ConnectInstrumnetStyle { get; set; }

        /// <summary>
        /// GNSS機能か示す
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public static bool IsGNSS
        {
            get
            {
                // The package check comes first. Without GNSSBasic the registry is not read at all
                // and the result is false whatever style is stored.
                if (AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
                {
                    var prm = new ConnectInstrumnetStylePrmIO();
                    prm.Read();
                    if (prm.ConnectInstrumnetStyle == ConnectInstrumnetStyle.GNSS)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// レジストリからロード
        /// </summary>
        public void Read()
        {
            ConnectInstrumnetStyle = RegistryMgr.GetValue<ConnectInstrumnetStyle>(keyName, InstrumentTypeReg,
                DefaultValue.ConnectInstrumnetStyle);
        }

        /// <summary>
        /// レジストリに保存
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<ConnectInstrumnetStyle>(keyName, InstrumentTypeReg, ConnectInstrumnetStyle);
        }
        #endregion
    }
}
