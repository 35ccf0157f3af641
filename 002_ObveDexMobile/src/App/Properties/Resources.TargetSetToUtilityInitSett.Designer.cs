namespace ObveDex.Mobile.App.Properties {
    using System;


    internal partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        internal static string TargetSet_AccuracyNormal {
            get {
                return ResourceManager.GetString("TargetSet_AccuracyNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Average  Count.
        /// </summary>
        internal static string TargetSet_AverageCount {
            get {
                return ResourceManager.GetString("TargetSet_AverageCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continous.
        /// </summary>
        internal static string TargetSet_Contious {
            get {
                return ResourceManager.GetString("TargetSet_Contious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HT.
        /// </summary>
        internal static string TargetSet_HT {
            get {
                return ResourceManager.GetString("TargetSet_HT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Lock.
        /// </summary>
        internal static string TargetSet_MsrAccurateAutoLockChange {
            get {
                return ResourceManager.GetString("TargetSet_MsrAccurateAutoLockChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prism Const..
        /// </summary>
        internal static string TargetSet_PrismConst {
            get {
                return ResourceManager.GetString("TargetSet_PrismConst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record type.
        /// </summary>
        internal static string TargetSet_RecordType {
            get {
                return ResourceManager.GetString("TargetSet_RecordType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check.
        /// </summary>
        internal static string TargetSet_RecordTypeCheck {
            get {
                return ResourceManager.GetString("TargetSet_RecordTypeCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GNSS.
        /// </summary>
        internal static string TargetSet_RecordTypeCheckGNSS {
            get {
                return ResourceManager.GetString("TargetSet_RecordTypeCheckGNSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual.
        /// </summary>
        internal static string TargetSet_RecordTypeManual {
            get {
                return ResourceManager.GetString("TargetSet_RecordTypeManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GNSS.
        /// </summary>
        internal static string TargetSet_RecordTypeManualGNSS {
            get {
                return ResourceManager.GetString("TargetSet_RecordTypeManualGNSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record.
        /// </summary>
        internal static string TargetSet_RecordTypeRecord {
            get {
                return ResourceManager.GetString("TargetSet_RecordTypeRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GNSS.
        /// </summary>
        internal static string TargetSet_RecordTypeRecordGNSS {
            get {
                return ResourceManager.GetString("TargetSet_RecordTypeRecordGNSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target.
        /// </summary>
        internal static string TargetSet_Target {
            get {
                return ResourceManager.GetString("TargetSet_Target", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target ID.
        /// </summary>
        internal static string TargetSet_TargetID {
            get {
                return ResourceManager.GetString("TargetSet_TargetID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cateye 360Deg.
        /// </summary>
        internal static string TargetSet_TargetTypeCateye360Degree {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeCateye360Degree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direct Reflection.
        /// </summary>
        internal static string TargetSet_TargetTypeDirectReflection {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeDirectReflection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine control.
        /// </summary>
        internal static string TargetSet_TargetTypeMachineControl {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeMachineControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MT1000.
        /// </summary>
        internal static string TargetSet_TargetTypeMT1000 {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeMT1000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prisom.
        /// </summary>
        internal static string TargetSet_TargetTypePrism {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypePrism", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prism 360.
        /// </summary>
        internal static string TargetSet_TargetTypePrism360 {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypePrism360", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prism 360Deg.
        /// </summary>
        internal static string TargetSet_TargetTypePrism360Degree {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypePrism360Degree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prism240ID.
        /// </summary>
        internal static string TargetSet_TargetTypePrism360ID {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypePrism360ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reflective Foil Sticker.
        /// </summary>
        internal static string TargetSet_TargetTypeReflectiveFoilSticker {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeReflectiveFoilSticker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reflector Sheet.
        /// </summary>
        internal static string TargetSet_TargetTypeRefSheet {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeRefSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 360 LED.
        /// </summary>
        internal static string TargetSet_TargetTypeT360LED {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeT360LED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 360SL LED.
        /// </summary>
        internal static string TargetSet_TargetTypeT360SL_LED {
            get {
                return ResourceManager.GetString("TargetSet_TargetTypeT360SL_LED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream tilt {
            get {
                object obj = ResourceManager.GetObject("tilt", resourceCulture);
                return ((System.IO.UnmanagedMemoryStream)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream tilterr {
            get {
                object obj = ResourceManager.GetObject("tilterr", resourceCulture);
                return ((System.IO.UnmanagedMemoryStream)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measurement Settings.
        /// </summary>
        internal static string TSMeasure_MeasureSetting {
            get {
                return ResourceManager.GetString("TSMeasure_MeasureSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only TotalStation Mode.
        /// </summary>
        internal static string TSPOSITION_NOTFOUND {
            get {
                return ResourceManager.GetString("TSPOSITION_NOTFOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cross-sectional measurement.
        /// </summary>
        internal static string UserXSectionMeasureTitle {
            get {
                return ResourceManager.GetString("UserXSectionMeasureTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Instrument vertical Bias will be calibrated. Please hit a target 30m to 40m away from the Instrument. Target should be at the same height as the Instrument. Also, place the Instrument telescope at the same height as the target..
        /// </summary>
        internal static string UtilityBiasCalibration_1 {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrating Instrument vertical Bias.
        /// </summary>
        internal static string UtilityBiasCalibration_2 {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument vertical Bias calibration completed.
        ///Distance between Instrument and target.
        ///&lt;&lt;SlopeDist&gt;&gt;m.
        ///Point the Instrument telescope directly at the target and confirm that [V.Angle] reads &lt;&lt;VAngle&gt;&gt;°. If not, aim the Instrument telescope directly at the target..
        /// </summary>
        internal static string UtilityBiasCalibration_3 {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument vertical Bias calibration failed.
        ///Instrument was unable to calibrate the vertical Bias for a variety of possible reasons. Retry the calibration from the beginning and try again, if necessary..
        /// </summary>
        internal static string UtilityBiasCalibration_4 {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request a delay timeout..
        /// </summary>
        internal static string UtilityBiasCalibration_5 {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switching instrument.
        /// </summary>
        internal static string UtilityBiasCalibration_6 {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to connectiong appropriately.
        /// </summary>
        internal static string UtilityBiasCalibration_7 {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrating Instrument vertical Bias....
        /// </summary>
        internal static string UtilityBiasCalibration_Progress {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_Progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical Bias.
        /// </summary>
        internal static string UtilityBiasCalibration_Title {
            get {
                return ResourceManager.GetString("UtilityBiasCalibration_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Press radio button top side.
        /// </summary>
        internal static string UtilityBluetoothSearchMessage_PressRadioButton {
            get {
                return ResourceManager.GetString("UtilityBluetoothSearchMessage_PressRadioButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compete.
        /// </summary>
        internal static string UtilityCalibration_Complete {
            get {
                return ResourceManager.GetString("UtilityCalibration_Complete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit.
        /// </summary>
        internal static string UtilityCalibration_End {
            get {
                return ResourceManager.GetString("UtilityCalibration_End", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration failed. Please, retry calibration from the beginning..
        /// </summary>
        internal static string UtilityCalibration_Failed {
            get {
                return ResourceManager.GetString("UtilityCalibration_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initializing.
        /// </summary>
        internal static string UtilityCalibration_Init {
            get {
                return ResourceManager.GetString("UtilityCalibration_Init", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        internal static string UtilityCalibration_Start {
            get {
                return ResourceManager.GetString("UtilityCalibration_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step. {0} / {1}.
        /// </summary>
        internal static string UtilityCalibration_Step {
            get {
                return ResourceManager.GetString("UtilityCalibration_Step", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hold the unit as shown below to measure the height of antenna (DG) .Align 
        ///orientation of the staff gauge to the arrow shown in the figure.
        ///Set the unit on a level surface and check if the bubble is brought 
        ///to the center with the circle on the carrier as the 
        ///guideline. Then, press the [Calibrate] button on the app screen to start 
        ///measurement.
        ///DG
        ///Aiming direction.
        ///It may take several seconds for full calibration.
        ///Aiming direction.
        ///Distance between the rear end of the horizontal bar on the antenna unit and the end 
        ///of the staff gauge in the aiming direction.
        ///DG = 205 mm is displayed as initial value..
        /// </summary>
        internal static string UtilityCalibrationMessage_Antenna {
            get {
                return ResourceManager.GetString("UtilityCalibrationMessage_Antenna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument Style.
        /// </summary>
        internal static string UtilityChangeInstrument_InstrumnetStyle {
            get {
                return ResourceManager.GetString("UtilityChangeInstrument_InstrumnetStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GNSS Receiver.
        /// </summary>
        internal static string UtilityChangeInstrument_TypeGNSS {
            get {
                return ResourceManager.GetString("UtilityChangeInstrument_TypeGNSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Station.
        /// </summary>
        internal static string UtilityChangeInstrument_TypeTS {
            get {
                return ResourceManager.GetString("UtilityChangeInstrument_TypeTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search target.
        /// </summary>
        internal static string UtilityCommPrm_RadioTarget {
            get {
                return ResourceManager.GetString("UtilityCommPrm_RadioTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rove Receiver Radio Type.
        /// </summary>
        internal static string UtilityCommPrm_RadioType {
            get {
                return ResourceManager.GetString("UtilityCommPrm_RadioType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search Receiver Radio Type.
        /// </summary>
        internal static string UtilityCommPrm_RoverReceiver {
            get {
                return ResourceManager.GetString("UtilityCommPrm_RoverReceiver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scaning..
        /// </summary>
        internal static string UtilityCommPrm_Scaning {
            get {
                return ResourceManager.GetString("UtilityCommPrm_Scaning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SX10 cable connected.
        /// </summary>
        internal static string UtilityCommPrm_SX10CableConnected {
            get {
                return ResourceManager.GetString("UtilityCommPrm_SX10CableConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WiFi Adress.
        /// </summary>
        internal static string UtilityCommPrm_WiFiAdress {
            get {
                return ResourceManager.GetString("UtilityCommPrm_WiFiAdress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Landscape.
        /// </summary>
        internal static string UtilityDisplay_ScreenOriantationLandscape {
            get {
                return ResourceManager.GetString("UtilityDisplay_ScreenOriantationLandscape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Potrait.
        /// </summary>
        internal static string UtilityDisplay_ScreenOriantationPortrait {
            get {
                return ResourceManager.GetString("UtilityDisplay_ScreenOriantationPortrait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Screen Oriantation.
        /// </summary>
        internal static string UtilityDisplay_ScreenOriantationWay {
            get {
                return ResourceManager.GetString("UtilityDisplay_ScreenOriantationWay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display.
        /// </summary>
        internal static string UtilityDisplay_Title {
            get {
                return ResourceManager.GetString("UtilityDisplay_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        internal static string UtilityDisplayMessage_Update {
            get {
                return ResourceManager.GetString("UtilityDisplayMessage_Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BeiDou.
        /// </summary>
        internal static string UtilityGNSSLimit_BeiDou {
            get {
                return ResourceManager.GetString("UtilityGNSSLimit_BeiDou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GALILEO (E5).
        /// </summary>
        internal static string UtilityGNSSLimit_GALILEO {
            get {
                return ResourceManager.GetString("UtilityGNSSLimit_GALILEO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GLONASS.
        /// </summary>
        internal static string UtilityGNSSLimit_GLONASS {
            get {
                return ResourceManager.GetString("UtilityGNSSLimit_GLONASS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPS L1 + L2.
        /// </summary>
        internal static string UtilityGNSSLimit_GPSL1L2 {
            get {
                return ResourceManager.GetString("UtilityGNSSLimit_GPSL1L2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPS L5.
        /// </summary>
        internal static string UtilityGNSSLimit_GPSL5 {
            get {
                return ResourceManager.GetString("UtilityGNSSLimit_GPSL5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QZSS.
        /// </summary>
        internal static string UtilityGNSSLimit_QZSS {
            get {
                return ResourceManager.GetString("UtilityGNSSLimit_QZSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video bubble full-screen display..
        /// </summary>
        internal static string UtilityHardwareBubble_Bubble {
            get {
                return ResourceManager.GetString("UtilityHardwareBubble_Bubble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-tilt correction calibration.
        /// </summary>
        internal static string UtilityHardwareBubble_Calibration {
            get {
                return ResourceManager.GetString("UtilityHardwareBubble_Calibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tilt Correction.
        /// </summary>
        internal static string UtilityHardwareBubble_TiltCorrection {
            get {
                return ResourceManager.GetString("UtilityHardwareBubble_TiltCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bubble (video).
        /// </summary>
        internal static string UtilityHardwareBubble_TitleVideo {
            get {
                return ResourceManager.GetString("UtilityHardwareBubble_TitleVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interval [h].
        /// </summary>
        internal static string UtilityHardwareCalibSettingBubble_Interval {
            get {
                return ResourceManager.GetString("UtilityHardwareCalibSettingBubble_Interval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Adjustment [d/m/H: M].
        /// </summary>
        internal static string UtilityHardwareCalibSettingBubble_LastAdjustment {
            get {
                return ResourceManager.GetString("UtilityHardwareCalibSettingBubble_LastAdjustment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bubble Setting.
        /// </summary>
        internal static string UtilityHardwareCalibSettingBubble_Title {
            get {
                return ResourceManager.GetString("UtilityHardwareCalibSettingBubble_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna Info.
        /// </summary>
        internal static string UtilityHardwareGNSS_AntennaInfo {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_AntennaInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrate IMU.
        /// </summary>
        internal static string UtilityHardwareGNSS_IMU {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_IMU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument Info.
        /// </summary>
        internal static string UtilityHardwareGNSS_InstrumentInfo {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_InstrumentInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Puls.
        /// </summary>
        internal static string UtilityHardwareGNSS_InstrumentInfoAbelableBase {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_InstrumentInfoAbelableBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Puls.
        /// </summary>
        internal static string UtilityHardwareGNSS_InstrumentInfoAbelableRover {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_InstrumentInfoAbelableRover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Puls.
        /// </summary>
        internal static string UtilityHardwareGNSS_InstrumentInfoAbelableSatellite {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_InstrumentInfoAbelableSatellite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Factory Reset.
        /// </summary>
        internal static string UtilityHardwareGNSS_Reset {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SkyPlot.
        /// </summary>
        internal static string UtilityHardwareGNSS_SkyPlot {
            get {
                return ResourceManager.GetString("UtilityHardwareGNSS_SkyPlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HA.
        /// </summary>
        internal static string UtilityHardwareSearch_HA {
            get {
                return ResourceManager.GetString("UtilityHardwareSearch_HA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VA.
        /// </summary>
        internal static string UtilityHardwareSearch_VA {
            get {
                return ResourceManager.GetString("UtilityHardwareSearch_VA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Short of non-prism. If you want to set the non- prism range to below 30 m, change the prism to another.
        ///Do you want to stop search?.
        /// </summary>
        internal static string UtilityHardwareSearchMessage_ChangeToPrism {
            get {
                return ResourceManager.GetString("UtilityHardwareSearchMessage_ChangeToPrism", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed automatic search target. Change search area..
        /// </summary>
        internal static string UtilityHardwareSearchMessage_Failed {
            get {
                return ResourceManager.GetString("UtilityHardwareSearchMessage_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed automatic search. Non-Prism faient. Do you want to stop search?.
        /// </summary>
        internal static string UtilityHardwareSearchMessage_FailedNonPrism {
            get {
                return ResourceManager.GetString("UtilityHardwareSearchMessage_FailedNonPrism", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Searching properly..
        /// </summary>
        internal static string UtilityHardwareSearchMessage_ProgressMessageFormat {
            get {
                return ResourceManager.GetString("UtilityHardwareSearchMessage_ProgressMessageFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Succeeded automatic search..
        /// </summary>
        internal static string UtilityHardwareSearchMessage_Succsess {
            get {
                return ResourceManager.GetString("UtilityHardwareSearchMessage_Succsess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External na.
        /// </summary>
        internal static string UtilityHardwareSettings_ExternalBattery {
            get {
                return ResourceManager.GetString("UtilityHardwareSettings_ExternalBattery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Focus.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_AutoFocus {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_AutoFocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Lock.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_Autolock {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_Autolock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Battery.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_Battery {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_Battery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Laser Pointer.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_LaserPointer {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_LaserPointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lumiguide.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_Lumiguide {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_Lumiguide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reticle Light.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_ReticleLight {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_ReticleLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Light Level1.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_ReticleLightLevel1 {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_ReticleLightLevel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Level2.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_ReticleLightLevel2 {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_ReticleLightLevel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Level3.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_ReticleLightLevel3 {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_ReticleLightLevel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_ReticleLightOff {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_ReticleLightOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Startup Mode.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_StartupMode {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_StartupMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status Light.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_StatusLight {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_StatusLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track Light.
        /// </summary>
        internal static string UtilityHardwareSettingsItem_TrackLight {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsItem_TrackLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-lock settings into the range of 5 - 60 seconds..
        /// </summary>
        internal static string UtilityHardwareSettingsMessage_AutoLock {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsMessage_AutoLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bubble is over-ranged..Tilt corrected damping.
        /// </summary>
        internal static string UtilityHardwareSettingsMessage_BubbleOverRange {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsMessage_BubbleOverRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When measuring with laser pointeer, turning OFF sounds in the settings menu changes located at illuminating laser pointer.
        ///If measure in darking area, you can setting located at LumiGuide.
        ///....
        /// </summary>
        internal static string UtilityHardwareSettingsMessage_LaserPointer {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsMessage_LaserPointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When Lock&amp;Go is ON, you can search targets and automatically start tracking etc by radio button of top.
        /// </summary>
        internal static string UtilityHardwareSettingsMessage_LockAndGo {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsMessage_LockAndGo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When having done non-prim measure, a prism cannot measure.
        ///When measuring with prism, change prism to normal and put the same height with the measured point.
        /// </summary>
        internal static string UtilityHardwareSettingsMessage_NonPri {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsMessage_NonPri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By the repeated execution of measurement of non-prism, it becomes impossible to be connected it.
        ///You need to recovery job data. Do you want to recovery job data?.
        /// </summary>
        internal static string UtilityHardwareSettingsMessage_RecoverJob {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsMessage_RecoverJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TrackingLight is OFF. If you would like to used auto-search in very bad measurement environment. Please turn-off this option..
        /// </summary>
        internal static string UtilityHardwareSettingsMessage_TrackLight {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingsMessage_TrackLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Level.
        /// </summary>
        internal static string UtilityHardwareSettingStartupMode_AutoLevel {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupMode_AutoLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Start.
        /// </summary>
        internal static string UtilityHardwareSettingStartupMode_AutoStart {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupMode_AutoStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine control.
        /// </summary>
        internal static string UtilityHardwareSettingStartupMode_MachineControl {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupMode_MachineControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monitoring.
        /// </summary>
        internal static string UtilityHardwareSettingStartupMode_Monitoring {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupMode_Monitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comm.Storage.
        /// </summary>
        internal static string UtilityHardwareSettingStartupMode_Network {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupMode_Network", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Survey.
        /// </summary>
        internal static string UtilityHardwareSettingStartupMode_Survey {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupMode_Survey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Startup Mode.
        /// </summary>
        internal static string UtilityHardwareSettingStartupMode_Title {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupMode_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Startup Mode Type.
        /// </summary>
        internal static string UtilityHardwareSettingStartupModeType {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStartupModeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status Light.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLight_Title {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLight_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fast.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightState_Fast {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightState_Fast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fast if Locked.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightState_FastIfLocked {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightState_FastIfLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightState_On {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightState_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On if Locked.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightState_OnIfLocked {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightState_OnIfLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On if Locked.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightState_OnIfUnLocked {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightState_OnIfUnLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slow.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightState_Slow {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightState_Slow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gree LED.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightType_GreenLED {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightType_GreenLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Red LED.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightType_RedLED {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightType_RedLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to White LED.
        /// </summary>
        internal static string UtilityHardwareSettingStatusLightType_WhiteLED {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingStatusLightType_WhiteLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bubble Settings.
        /// </summary>
        internal static string UtilityHardwareSettingSubMenu_Bubble {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingSubMenu_Bubble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JoyStick Settings.
        /// </summary>
        internal static string UtilityHardwareSettingSubMenu_JoyStick {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingSubMenu_JoyStick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock&amp;Go Settings.
        /// </summary>
        internal static string UtilityHardwareSettingSubMenu_LockAndGo {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingSubMenu_LockAndGo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search Settings.
        /// </summary>
        internal static string UtilityHardwareSettingSubMenu_Search {
            get {
                return ResourceManager.GetString("UtilityHardwareSettingSubMenu_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unaligned.
        /// </summary>
        internal static string UtilityIMUCalibration_Unaligned {
            get {
                return ResourceManager.GetString("UtilityIMUCalibration_Unaligned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maintain a 90 degree tilt angle Instrument body and lens.
        ///Ensure body is perpendicular to level surface and touching floor.
        ///IMU tilt calibration will be calibrated simultaneously with horizontal tilt calibration..
        /// </summary>
        internal static string UtilityIMUTiltSensorCalibration_1 {
            get {
                return ResourceManager.GetString("UtilityIMUTiltSensorCalibration_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrating IMU tilt mechanism..
        /// </summary>
        internal static string UtilityIMUTiltSensorCalibration_Coarse {
            get {
                return ResourceManager.GetString("UtilityIMUTiltSensorCalibration_Coarse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrating.
        /// </summary>
        internal static string UtilityIMUTiltSensorCalibration_Doing {
            get {
                return ResourceManager.GetString("UtilityIMUTiltSensorCalibration_Doing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrated. Ready for site work..
        /// </summary>
        internal static string UtilityIMUTiltSensorCalibration_Fine {
            get {
                return ResourceManager.GetString("UtilityIMUTiltSensorCalibration_Fine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IMU Tilt.
        /// </summary>
        internal static string UtilityIMUTiltSensorCalibration_Title {
            get {
                return ResourceManager.GetString("UtilityIMUTiltSensorCalibration_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string UtilityInitSettAngle_0DirectionHA {
            get {
                return ResourceManager.GetString("UtilityInitSettAngle_0DirectionHA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to North.
        /// </summary>
        internal static string UtilityInitSettAngle_0DirectionHA_North {
            get {
                return ResourceManager.GetString("UtilityInitSettAngle_0DirectionHA_North", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string UtilityInitSettAngle_0DirectionVA {
            get {
                return ResourceManager.GetString("UtilityInitSettAngle_0DirectionVA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal.
        /// </summary>
        internal static string UtilityInitSettAngle_0DirectionVA_Horizontal {
            get {
                return ResourceManager.GetString("UtilityInitSettAngle_0DirectionVA_Horizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top.
        /// </summary>
        internal static string UtilityInitSettAngle_0DirectionVA_Top {
            get {
                return ResourceManager.GetString("UtilityInitSettAngle_0DirectionVA_Top", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cordinate System.
        /// </summary>
        internal static string UtilityInitSettCoord_CoordSys {
            get {
                return ResourceManager.GetString("UtilityInitSettCoord_CoordSys", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XYZ(Math).
        /// </summary>
        internal static string UtilityInitSettCoord_CoordSysMathXYZ {
            get {
                return ResourceManager.GetString("UtilityInitSettCoord_CoordSysMathXYZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NEZ(Survey).
        /// </summary>
        internal static string UtilityInitSettCoord_CoordSysSurveyNEZ {
            get {
                return ResourceManager.GetString("UtilityInitSettCoord_CoordSysSurveyNEZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XYZ(Survey).
        /// </summary>
        internal static string UtilityInitSettCoord_CoordSysSurveyXYZ {
            get {
                return ResourceManager.GetString("UtilityInitSettCoord_CoordSysSurveyXYZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order.
        /// </summary>
        internal static string UtilityInitSettCoord_Order {
            get {
                return ResourceManager.GetString("UtilityInitSettCoord_Order", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (X,Y,Z).
        /// </summary>
        internal static string UtilityInitSettCoord_OrderXYZ {
            get {
                return ResourceManager.GetString("UtilityInitSettCoord_OrderXYZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Y,X,Z).
        /// </summary>
        internal static string UtilityInitSettCoord_OrderZXY {
            get {
                return ResourceManager.GetString("UtilityInitSettCoord_OrderZXY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle.
        /// </summary>
        internal static string UtilityInitSettDisplay_Angle {
            get {
                return ResourceManager.GetString("UtilityInitSettDisplay_Angle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distance.
        /// </summary>
        internal static string UtilityInitSettDisplay_Distance {
            get {
                return ResourceManager.GetString("UtilityInitSettDisplay_Distance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measurement way.
        /// </summary>
        internal static string UtilityInitSettMeasure_Way {
            get {
                return ResourceManager.GetString("UtilityInitSettMeasure_Way", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tracking (measurement time is short).
        /// </summary>
        internal static string UtilityInitSettMeasure_WayDebug {
            get {
                return ResourceManager.GetString("UtilityInitSettMeasure_WayDebug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tracking (long range).
        /// </summary>
        internal static string UtilityInitSettMeasure_WayRelease {
            get {
                return ResourceManager.GetString("UtilityInitSettMeasure_WayRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class 1.
        /// </summary>
        internal static string UtilityInitSettModel_JPGradeClass1 {
            get {
                return ResourceManager.GetString("UtilityInitSettModel_JPGradeClass1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class 2.
        /// </summary>
        internal static string UtilityInitSettModel_JPGradeClass2 {
            get {
                return ResourceManager.GetString("UtilityInitSettModel_JPGradeClass2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class 3.
        /// </summary>
        internal static string UtilityInitSettModel_JPGradeClass3 {
            get {
                return ResourceManager.GetString("UtilityInitSettModel_JPGradeClass3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class 4.
        /// </summary>
        internal static string UtilityInitSettModel_JPGradeClass4 {
            get {
                return ResourceManager.GetString("UtilityInitSettModel_JPGradeClass4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Regist.
        /// </summary>
        internal static string UtilityInitSettModel_Regist {
            get {
                return ResourceManager.GetString("UtilityInitSettModel_Regist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Code.
        /// </summary>
        internal static string UtilityInitSettRecord_DisplayCode {
            get {
                return ResourceManager.GetString("UtilityInitSettRecord_DisplayCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Guide Display.
        /// </summary>
        internal static string UtilityInitSettRecord_Guide {
            get {
                return ResourceManager.GetString("UtilityInitSettRecord_Guide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase Auto Record Number.
        /// </summary>
        internal static string UtilityInitSettRecord_PointIncrease {
            get {
                return ResourceManager.GetString("UtilityInitSettRecord_PointIncrease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FAST TRACK (Quick tracking only).
        /// </summary>
        internal static string UtilityInitSettStationSetup_WayDebug {
            get {
                return ResourceManager.GetString("UtilityInitSettStationSetup_WayDebug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RANGING AUTO. (Quick tracking and long range mode).
        /// </summary>
        internal static string UtilityInitSettStationSetup_WayRelease {
            get {
                return ResourceManager.GetString("UtilityInitSettStationSetup_WayRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle.
        /// </summary>
        internal static string UtilityInitSettTab_Angle {
            get {
                return ResourceManager.GetString("UtilityInitSettTab_Angle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coord.
        /// </summary>
        internal static string UtilityInitSettTab_Coord {
            get {
                return ResourceManager.GetString("UtilityInitSettTab_Coord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Corr.
        /// </summary>
        internal static string UtilityInitSettTab_Corr {
            get {
                return ResourceManager.GetString("UtilityInitSettTab_Corr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disp.
        /// </summary>
        internal static string UtilityInitSettTab_Disp {
            get {
                return ResourceManager.GetString("UtilityInitSettTab_Disp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model.
        /// </summary>
        internal static string UtilityInitSettTab_Model {
            get {
                return ResourceManager.GetString("UtilityInitSettTab_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ranging.
        /// </summary>
        internal static string UtilityInitSettTab_Ranging {
            get {
                return ResourceManager.GetString("UtilityInitSettTab_Ranging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record.
        /// </summary>
        internal static string UtilityInitSettTab_Record {
            get {
                return ResourceManager.GetString("UtilityInitSettTab_Record", resourceCulture);
            }
        }
    }
}
