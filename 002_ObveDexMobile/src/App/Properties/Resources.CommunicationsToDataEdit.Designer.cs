namespace ObveDex.Mobile.App.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        internal static string CommunicationsGNSSCompany_NipponGPSDataService {
            get {
                return ResourceManager.GetString("CommunicationsGNSSCompany_NipponGPSDataService", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSCompany_TerasatJapan {
            get {
                return ResourceManager.GetString("CommunicationsGNSSCompany_TerasatJapan", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSPrm_Port {
            get {
                return ResourceManager.GetString("CommunicationsGNSSPrm_Port", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSPrm_Type {
            get {
                return ResourceManager.GetString("CommunicationsGNSSPrm_Type", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSReferenceType {
            get {
                return ResourceManager.GetString("CommunicationsGNSSReferenceType", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSRTKComType_ExternalBluetooth {
            get {
                return ResourceManager.GetString("CommunicationsGNSSRTKComType_ExternalBluetooth", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSRTKComType_ExternalRadio {
            get {
                return ResourceManager.GetString("CommunicationsGNSSRTKComType_ExternalRadio", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSRTKComType_InternalBluetooth {
            get {
                return ResourceManager.GetString("CommunicationsGNSSRTKComType_InternalBluetooth", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSRTKComType_InternalRadio {
            get {
                return ResourceManager.GetString("CommunicationsGNSSRTKComType_InternalRadio", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSRTKComType_VRS {
            get {
                return ResourceManager.GetString("CommunicationsGNSSRTKComType_VRS", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSSettingsBase {
            get {
                return ResourceManager.GetString("CommunicationsGNSSSettingsBase", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSSettingsBase_Coordinate {
            get {
                return ResourceManager.GetString("CommunicationsGNSSSettingsBase_Coordinate", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSSettingsRover {
            get {
                return ResourceManager.GetString("CommunicationsGNSSSettingsRover", resourceCulture);
            }
        }
        
        internal static string CommunicationsHelpMessage_Bellerio {
            get {
                return ResourceManager.GetString("CommunicationsHelpMessage_Bellerio", resourceCulture);
            }
        }
        
        internal static string CommunicationsHelpMessage_Pentax2 {
            get {
                return ResourceManager.GetString("CommunicationsHelpMessage_Pentax2", resourceCulture);
            }
        }
        
        internal static string CommunicationsHelpMessage_Topcon {
            get {
                return ResourceManager.GetString("CommunicationsHelpMessage_Topcon", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_BattteryLowGNSS {
            get {
                return ResourceManager.GetString("CommunicationsMessage_BattteryLowGNSS", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_BattteryLowTS {
            get {
                return ResourceManager.GetString("CommunicationsMessage_BattteryLowTS", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_Bluetooth {
            get {
                return ResourceManager.GetString("CommunicationsMessage_Bluetooth", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_BTNone {
            get {
                return ResourceManager.GetString("CommunicationsMessage_BTNone", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_CannnotControl {
            get {
                return ResourceManager.GetString("CommunicationsMessage_CannnotControl", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_CheckMeasure {
            get {
                return ResourceManager.GetString("CommunicationsMessage_CheckMeasure", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_CommPort {
            get {
                return ResourceManager.GetString("CommunicationsMessage_CommPort", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectDevice {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectDevice", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectDeviceBluetooth {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectDeviceBluetooth", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectDeviceChannelID {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectDeviceChannelID", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectDeviceGNSS {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectDeviceGNSS", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectFail {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectFail", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectFailCheckBattery {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectFailCheckBattery", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectFailCheckChannelID {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectFailCheckChannelID", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectFailCheckCommPort {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectFailCheckCommPort", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectFailConnectAvailableNetwork {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectFailConnectAvailableNetwork", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectPowerChack {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectPowerChack", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ConnectSuccess {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ConnectSuccess", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_IsBluetoothPaireing {
            get {
                return ResourceManager.GetString("CommunicationsMessage_IsBluetoothPaireing", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_IsDisconnect {
            get {
                return ResourceManager.GetString("CommunicationsMessage_IsDisconnect", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_MeasureFail {
            get {
                return ResourceManager.GetString("CommunicationsMessage_MeasureFail", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_MeasureSuccess {
            get {
                return ResourceManager.GetString("CommunicationsMessage_MeasureSuccess", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_MoSupportModell {
            get {
                return ResourceManager.GetString("CommunicationsMessage_MoSupportModell", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_NoConnectionHistory {
            get {
                return ResourceManager.GetString("CommunicationsMessage_NoConnectionHistory", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_NoInternalRadio {
            get {
                return ResourceManager.GetString("CommunicationsMessage_NoInternalRadio", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ReConnectFail {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ReConnectFail", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ReConnecting {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ReConnecting", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_ReConnectSuccess {
            get {
                return ResourceManager.GetString("CommunicationsMessage_ReConnectSuccess", resourceCulture);
            }
        }
        
        internal static string CommunicationsMessage_SerialPortFail {
            get {
                return ResourceManager.GetString("CommunicationsMessage_SerialPortFail", resourceCulture);
            }
        }
        
        internal static string CommunicationsPrm_CheckSum {
            get {
                return ResourceManager.GetString("CommunicationsPrm_CheckSum", resourceCulture);
            }
        }
        
        internal static string CommunicationsPrm_Exist {
            get {
                return ResourceManager.GetString("CommunicationsPrm_Exist", resourceCulture);
            }
        }
        
        internal static string CommunicationsPrm_RemoteCatcher {
            get {
                return ResourceManager.GetString("CommunicationsPrm_RemoteCatcher", resourceCulture);
            }
        }
        
        internal static string CommunicationsRadioPrm_Channel {
            get {
                return ResourceManager.GetString("CommunicationsRadioPrm_Channel", resourceCulture);
            }
        }
        
        internal static string CommunicationsRadioPrm_ID {
            get {
                return ResourceManager.GetString("CommunicationsRadioPrm_ID", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial {
            get {
                return ResourceManager.GetString("CommunicationsSerial", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_Baudrate {
            get {
                return ResourceManager.GetString("CommunicationsSerial_Baudrate", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_DataBits {
            get {
                return ResourceManager.GetString("CommunicationsSerial_DataBits", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_Parity {
            get {
                return ResourceManager.GetString("CommunicationsSerial_Parity", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_ParityEven {
            get {
                return ResourceManager.GetString("CommunicationsSerial_ParityEven", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_ParityNone {
            get {
                return ResourceManager.GetString("CommunicationsSerial_ParityNone", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_ParityOdd {
            get {
                return ResourceManager.GetString("CommunicationsSerial_ParityOdd", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_Port {
            get {
                return ResourceManager.GetString("CommunicationsSerial_Port", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_PortExtraName {
            get {
                return ResourceManager.GetString("CommunicationsSerial_PortExtraName", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_PortName {
            get {
                return ResourceManager.GetString("CommunicationsSerial_PortName", resourceCulture);
            }
        }
        
        internal static string CommunicationsSerial_Stopbits {
            get {
                return ResourceManager.GetString("CommunicationsSerial_Stopbits", resourceCulture);
            }
        }
        
        internal static string CommunicationsSettings_Mock {
            get {
                return ResourceManager.GetString("CommunicationsSettings_Mock", resourceCulture);
            }
        }
        
        internal static string CommunicationsSettings_Radio {
            get {
                return ResourceManager.GetString("CommunicationsSettings_Radio", resourceCulture);
            }
        }
        
        internal static string CommunicationsSubMenu_Title {
            get {
                return ResourceManager.GetString("CommunicationsSubMenu_Title", resourceCulture);
            }
        }
        
        internal static string CommunicationsTerminalType_CR {
            get {
                return ResourceManager.GetString("CommunicationsTerminalType_CR", resourceCulture);
            }
        }
        
        internal static string CommunicationsTerminalType_CRLF {
            get {
                return ResourceManager.GetString("CommunicationsTerminalType_CRLF", resourceCulture);
            }
        }
        
        internal static string CommunicationsTerminalType_None {
            get {
                return ResourceManager.GetString("CommunicationsTerminalType_None", resourceCulture);
            }
        }
        
        internal static string CommunicationsTerminalType_NonForTopcon {
            get {
                return ResourceManager.GetString("CommunicationsTerminalType_NonForTopcon", resourceCulture);
            }
        }
        
        internal static string CommunicationsTerminalType_Title {
            get {
                return ResourceManager.GetString("CommunicationsTerminalType_Title", resourceCulture);
            }
        }
        
        internal static string CommunicationsTerminalType_TitleForTopcon {
            get {
                return ResourceManager.GetString("CommunicationsTerminalType_TitleForTopcon", resourceCulture);
            }
        }
        
        internal static string CommunicationsTimeout_Title {
            get {
                return ResourceManager.GetString("CommunicationsTimeout_Title", resourceCulture);
            }
        }
        
        internal static string CommunicationsTimeout_UnitString {
            get {
                return ResourceManager.GetString("CommunicationsTimeout_UnitString", resourceCulture);
            }
        }
        
        internal static string CommunicationsTurntoStakeout_Title {
            get {
                return ResourceManager.GetString("CommunicationsTurntoStakeout_Title", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_ChannelAutomatic {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_ChannelAutomatic", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_ChannelFrequency24 {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_ChannelFrequency24", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_ChannelFrequency5_Indoor {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_ChannelFrequency5_Indoor", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_ChannelFrequency5_Outdoor {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_ChannelFrequency5_Outdoor", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_ChannelType {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_ChannelType", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_Password {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_Password", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_PasswordConfirmation {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_PasswordConfirmation", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_PasswordInitialization {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_PasswordInitialization", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_Settings {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_Settings", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFi_Title {
            get {
                return ResourceManager.GetString("CommunicationsWiFi_Title", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFiMessage_PasswordInitialization {
            get {
                return ResourceManager.GetString("CommunicationsWiFiMessage_PasswordInitialization", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFiMessage_PasswordOK {
            get {
                return ResourceManager.GetString("CommunicationsWiFiMessage_PasswordOK", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFiMessage_PasswordToDefault {
            get {
                return ResourceManager.GetString("CommunicationsWiFiMessage_PasswordToDefault", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFiMessage_PasswordToFieldLink {
            get {
                return ResourceManager.GetString("CommunicationsWiFiMessage_PasswordToFieldLink", resourceCulture);
            }
        }
        
        internal static string CommunicationsWiFiMessage_PowerOff {
            get {
                return ResourceManager.GetString("CommunicationsWiFiMessage_PowerOff", resourceCulture);
            }
        }

        internal static string CompensatorCalibrationAskMessage_StartCalibration {
            get {
                return ResourceManager.GetString("CompensatorCalibrationAskMessage_StartCalibration", resourceCulture);
            }
        }
        
        internal static string CompensatorCalibrationErrorMessage_AngleSensorCalibrationLimitsExceeded {
            get {
                return ResourceManager.GetString("CompensatorCalibrationErrorMessage_AngleSensorCalibrationLimitsExceeded", resourceCulture);
            }
        }
        
        internal static string CompensatorCalibrationErrorMessage_AngleSensorError {
            get {
                return ResourceManager.GetString("CompensatorCalibrationErrorMessage_AngleSensorError", resourceCulture);
            }
        }
        
        internal static string CompensatorCalibrationErrorMessage_Failed {
            get {
                return ResourceManager.GetString("CompensatorCalibrationErrorMessage_Failed", resourceCulture);
            }
        }
        
        internal static string CompensatorCalibrationErrorMessage_IsTiltNotStable {
            get {
                return ResourceManager.GetString("CompensatorCalibrationErrorMessage_IsTiltNotStable", resourceCulture);
            }
        }
        
        internal static string CompensatorCalibrationErrorMessage_IsTiltOutOfRange {
            get {
                return ResourceManager.GetString("CompensatorCalibrationErrorMessage_IsTiltOutOfRange", resourceCulture);
            }
        }
        
        internal static string CompensatorCalibrationErrorMessage_ServoTurnFailed {
            get {
                return ResourceManager.GetString("CompensatorCalibrationErrorMessage_ServoTurnFailed", resourceCulture);
            }
        }
        
        internal static string CompensatorCalibrationErrorMessage_VibrationDetected {
            get {
                return ResourceManager.GetString("CompensatorCalibrationErrorMessage_VibrationDetected", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Connected {
            get {
                return ResourceManager.GetStream("Connected", resourceCulture);
            }
        }
        
        internal static string CoordInput {
            get {
                return ResourceManager.GetString("CoordInput", resourceCulture);
            }
        }
        
        internal static string CummunicationsSub_Help {
            get {
                return ResourceManager.GetString("CummunicationsSub_Help", resourceCulture);
            }
        }
        
        internal static string DataEdit_XSectRoadCLVerDiff {
            get {
                return ResourceManager.GetString("DataEdit_XSectRoadCLVerDiff", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsr_DataEdit {
            get {
                return ResourceManager.GetString("DataEditBasicMsr_DataEdit", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsr_DataList {
            get {
                return ResourceManager.GetString("DataEditBasicMsr_DataList", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsr_StationDetail {
            get {
                return ResourceManager.GetString("DataEditBasicMsr_StationDetail", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsr_StationEdit {
            get {
                return ResourceManager.GetString("DataEditBasicMsr_StationEdit", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsr_StationList {
            get {
                return ResourceManager.GetString("DataEditBasicMsr_StationList", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsrMenuItem_DeleteStation {
            get {
                return ResourceManager.GetString("DataEditBasicMsrMenuItem_DeleteStation", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsrMenuItem_DetailStation {
            get {
                return ResourceManager.GetString("DataEditBasicMsrMenuItem_DetailStation", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsrMenuItem_EditStation {
            get {
                return ResourceManager.GetString("DataEditBasicMsrMenuItem_EditStation", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsrMenuItem_ListSvData {
            get {
                return ResourceManager.GetString("DataEditBasicMsrMenuItem_ListSvData", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsrMessage_ChangeInstrumentHeight {
            get {
                return ResourceManager.GetString("DataEditBasicMsrMessage_ChangeInstrumentHeight", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsrMessage_FailDeleteUseOthers {
            get {
                return ResourceManager.GetString("DataEditBasicMsrMessage_FailDeleteUseOthers", resourceCulture);
            }
        }
        
        internal static string DataEditBasicMsrMessage_NotPermitDeleteCurrentStation {
            get {
                return ResourceManager.GetString("DataEditBasicMsrMessage_NotPermitDeleteCurrentStation", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Back {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Back", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Braket_AngleLeft {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Braket_AngleLeft", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Braket_AngleRight {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Braket_AngleRight", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Braket_CurveLeft {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Braket_CurveLeft", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Braket_CurveRight {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Braket_CurveRight", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Braket_Left {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Braket_Left", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Braket_Right {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Braket_Right", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_CtlItems_Other {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_CtlItems_Other", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_DateFormat {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_DateFormat", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Deep {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Deep", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_DiffCLLength {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_DiffCLLength", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_DiffHeight {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_DiffHeight", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_DiffXSection {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_DiffXSection", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Front {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Front", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Height {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Height", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Left {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Left", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Long {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Long", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Low {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Low", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Narrow {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Narrow", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Right {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Right", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Shallow {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Shallow", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Short {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Short", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Thick {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Thick", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Thin {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Thin", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Time {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Time", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_TimeFormat {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_TimeFormat", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_TimeStamp {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_TimeStamp", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_While {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_While", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrl_Wide {
            get {
                return ResourceManager.GetString("DataEditFormCtrl_Wide", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlBraket_CurveLeft {
            get {
                return ResourceManager.GetString("DataEditFormCtrlBraket_CurveLeft", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlBraket_CurveRight {
            get {
                return ResourceManager.GetString("DataEditFormCtrlBraket_CurveRight", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlLabel_Cnf {
            get {
                return ResourceManager.GetString("DataEditFormCtrlLabel_Cnf", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlLabel_XSectionLength {
            get {
                return ResourceManager.GetString("DataEditFormCtrlLabel_XSectionLength", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlLabelShowThickness {
            get {
                return ResourceManager.GetString("DataEditFormCtrlLabelShowThickness", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Code {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Code", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Column {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Column", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_ConfpntHeight {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_ConfpntHeight", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_CoordRecord {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_CoordRecord", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Data {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Data", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Date {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Date", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Depth {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Depth", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_DiffCumulativeDist {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_DiffCumulativeDist", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_DiffDepth {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_DiffDepth", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_DiffHD {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_DiffHD", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_DiffHeight {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_DiffHeight", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_DiffThickness {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_DiffThickness", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Height {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Height", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Length {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Length", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Measure {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Measure", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_MeasureData {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_MeasureData", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_MeasureDepth {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_MeasureDepth", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_MeasureSlope {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_MeasureSlope", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_MeasureWidth {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_MeasureWidth", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Plan {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Plan", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Record {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Record", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_Thickness {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_Thickness", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_UserpntHeight {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_UserpntHeight", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlList_XSectArea {
            get {
                return ResourceManager.GetString("DataEditFormCtrlList_XSectArea", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlListview_MeasureNotCompleted {
            get {
                return ResourceManager.GetString("DataEditFormCtrlListview_MeasureNotCompleted", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_ChoseMeasuredPoint {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_ChoseMeasuredPoint", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_InputCode {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_InputCode", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_InputName {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_InputName", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_NoCalcIntersect {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_NoCalcIntersect", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_NonTaikakuCalc {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_NonTaikakuCalc", resourceCulture);
            }
        }
    }
}
