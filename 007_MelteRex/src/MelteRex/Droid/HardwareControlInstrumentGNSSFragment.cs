using ObveDex.Mobile.App;

namespace MelteRex.Droid {
    /// <summary>
    /// GNSS機器ツール（受信機情報）画面
    /// </summary>
    public class HardwareControlInstrumentGNSSFragment : BaseReferencePositionFragment {
        /// <summary>
        /// Receiver-info page, built around the shared GNSS control.
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter) {
            return new HardwareControlInstrumentGNSSView(GlobalData.GNSSControl);
        }
    } //End of class HardwareControlInstrumentGNSSFragment
} //End of namespace MelteRex.Droid
