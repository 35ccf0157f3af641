namespace ObveDex.Mobile.App.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder というツールが ResGen
    // または Visual Studio のようなツールを使用して .resx ファイルから自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    internal partial class Resources {

        internal static string JobManagerPointDspStyle_NO_AddDist {
            get {
                return ResourceManager.GetString("JobManagerPointDspStyle_NO_AddDist", resourceCulture);
            }
        }
        
        internal static string JobManagerPointDspStyle_SP_CumulativeDist {
            get {
                return ResourceManager.GetString("JobManagerPointDspStyle_SP_CumulativeDist", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_BC {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_BC", resourceCulture);
            }
        }

        internal static string JobManagerPointPrefix_EC {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_EC", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_IP {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_IP", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_KA {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_KA", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_KE {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_KE", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_NO {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_NO", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_SP {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_SP", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_Title {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_Title", resourceCulture);
            }
        }
        
        internal static string JobManagerPointPrefix_Type {
            get {
                return ResourceManager.GetString("JobManagerPointPrefix_Type", resourceCulture);
            }
        }
        
        internal static string JobManagerTitle_Create {
            get {
                return ResourceManager.GetString("JobManagerTitle_Create", resourceCulture);
            }
        }
        
        internal static string JobManagerTitle_Detail {
            get {
                return ResourceManager.GetString("JobManagerTitle_Detail", resourceCulture);
            }
        }
        
        internal static string JobManagerTitle_Edit {
            get {
                return ResourceManager.GetString("JobManagerTitle_Edit", resourceCulture);
            }
        }
        
        internal static string JobManagerTitle_Select {
            get {
                return ResourceManager.GetString("JobManagerTitle_Select", resourceCulture);
            }
        }
        
        internal static string JobManagerViewTitle_NewJobName {
            get {
                return ResourceManager.GetString("JobManagerViewTitle_NewJobName", resourceCulture);
            }
        }
        
        internal static string JobManagerViewTitle_XmlFile {
            get {
                return ResourceManager.GetString("JobManagerViewTitle_XmlFile", resourceCulture);
            }
        }
        
        internal static string JobNotSelect {
            get {
                return ResourceManager.GetString("JobNotSelect", resourceCulture);
            }
        }
        
        internal static string JobRestorationMessage_Completed {
            get {
                return ResourceManager.GetString("JobRestorationMessage_Completed", resourceCulture);
            }
        }
        
        internal static string JobRestorationMessage_FileNotFound {
            get {
                return ResourceManager.GetString("JobRestorationMessage_FileNotFound", resourceCulture);
            }
        }
        
        internal static string JobRestorationMessage_Over24H {
            get {
                return ResourceManager.GetString("JobRestorationMessage_Over24H", resourceCulture);
            }
        }
        
        internal static string JobRestorationMessage_Restoration {
            get {
                return ResourceManager.GetString("JobRestorationMessage_Restoration", resourceCulture);
            }
        }
        
        internal static string JobRestorationTitle {
            get {
                return ResourceManager.GetString("JobRestorationTitle", resourceCulture);
            }
        }
        
        internal static string JoyStick_ErrorMessageSpeedBelow {
            get {
                return ResourceManager.GetString("JoyStick_ErrorMessageSpeedBelow", resourceCulture);
            }
        }
        
        internal static string JoyStick_ErrorMessageSpeedFaster {
            get {
                return ResourceManager.GetString("JoyStick_ErrorMessageSpeedFaster", resourceCulture);
            }
        }
        
        internal static string JoyStick_InitTurn {
            get {
                return ResourceManager.GetString("JoyStick_InitTurn", resourceCulture);
            }
        }
        
        internal static string JoyStick_RotationCCW {
            get {
                return ResourceManager.GetString("JoyStick_RotationCCW", resourceCulture);
            }
        }
        
        internal static string JoyStick_SpeedFast {
            get {
                return ResourceManager.GetString("JoyStick_SpeedFast", resourceCulture);
            }
        }
        
        internal static string JoyStick_SpeedSlow {
            get {
                return ResourceManager.GetString("JoyStick_SpeedSlow", resourceCulture);
            }
        }
        
        internal static string ListView_Left {
            get {
                return ResourceManager.GetString("ListView_Left", resourceCulture);
            }
        }
        
        internal static string ListView_Right {
            get {
                return ResourceManager.GetString("ListView_Right", resourceCulture);
            }
        }
        
        internal static string LogClassAll {
            get {
                return ResourceManager.GetString("LogClassAll", resourceCulture);
            }
        }
        
        internal static string LogFamilyAll {
            get {
                return ResourceManager.GetString("LogFamilyAll", resourceCulture);
            }
        }
        
        internal static string LogNothig {
            get {
                return ResourceManager.GetString("LogNothig", resourceCulture);
            }
        }
        
        internal static string LogSettings_Category {
            get {
                return ResourceManager.GetString("LogSettings_Category", resourceCulture);
            }
        }
        
        internal static string LogSettings_CategoryCogo {
            get {
                return ResourceManager.GetString("LogSettings_CategoryCogo", resourceCulture);
            }
        }
        
        internal static string LogSettings_CategoryMeasure {
            get {
                return ResourceManager.GetString("LogSettings_CategoryMeasure", resourceCulture);
            }
        }
        
        internal static string LogSettings_CategoryStakeout {
            get {
                return ResourceManager.GetString("LogSettings_CategoryStakeout", resourceCulture);
            }
        }
        
        internal static string LogSettings_Item {
            get {
                return ResourceManager.GetString("LogSettings_Item", resourceCulture);
            }
        }
        
        internal static string LogSettings_Span {
            get {
                return ResourceManager.GetString("LogSettings_Span", resourceCulture);
            }
        }
        
        internal static string LogSettings_SpanAll {
            get {
                return ResourceManager.GetString("LogSettings_SpanAll", resourceCulture);
            }
        }
        
        internal static string LogSettings_SpanToday {
            get {
                return ResourceManager.GetString("LogSettings_SpanToday", resourceCulture);
            }
        }
        
        internal static string LogSettings_SpanWeek {
            get {
                return ResourceManager.GetString("LogSettings_SpanWeek", resourceCulture);
            }
        }
        
        internal static string LogUpdateMessage_Completed {
            get {
                return ResourceManager.GetString("LogUpdateMessage_Completed", resourceCulture);
            }
        }
        
        internal static string LogUpdateMessage_Failed {
            get {
                return ResourceManager.GetString("LogUpdateMessage_Failed", resourceCulture);
            }
        }
        
        internal static string LogUpdateMessage_FileNotFound {
            get {
                return ResourceManager.GetString("LogUpdateMessage_FileNotFound", resourceCulture);
            }
        }
        
        internal static string MainMenu_Cogo {
            get {
                return ResourceManager.GetString("MainMenu_Cogo", resourceCulture);
            }
        }
        
        internal static string MainMenu_Cogo_AngDist {
            get {
                return ResourceManager.GetString("MainMenu_Cogo_AngDist", resourceCulture);
            }
        }
        
        internal static string MainMenu_Cogo_Area {
            get {
                return ResourceManager.GetString("MainMenu_Cogo_Area", resourceCulture);
            }
        }
        
        internal static string MainMenu_Cogo_Division {
            get {
                return ResourceManager.GetString("MainMenu_Cogo_Division", resourceCulture);
            }
        }
        
        internal static string MainMenu_Cogo_Intersection {
            get {
                return ResourceManager.GetString("MainMenu_Cogo_Intersection", resourceCulture);
            }
        }
        
        internal static string MainMenu_Cogo_Offset {
            get {
                return ResourceManager.GetString("MainMenu_Cogo_Offset", resourceCulture);
            }
        }
        
        internal static string MainMenu_Cogo_RoadCalc {
            get {
                return ResourceManager.GetString("MainMenu_Cogo_RoadCalc", resourceCulture);
            }
        }
        
        internal static string MainMenu_GNSSCalibration {
            get {
                return ResourceManager.GetString("MainMenu_GNSSCalibration", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job {
            get {
                return ResourceManager.GetString("MainMenu_Job", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_BgiManager {
            get {
                return ResourceManager.GetString("MainMenu_Job_BgiManager", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_Coordinate {
            get {
                return ResourceManager.GetString("MainMenu_Job_Coordinate", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_DataIO {
            get {
                return ResourceManager.GetString("MainMenu_Job_DataIO", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_DesignData {
            get {
                return ResourceManager.GetString("MainMenu_Job_DesignData", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_JobSelect {
            get {
                return ResourceManager.GetString("MainMenu_Job_JobSelect", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_Log {
            get {
                return ResourceManager.GetString("MainMenu_Job_Log", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_ObservationData {
            get {
                return ResourceManager.GetString("MainMenu_Job_ObservationData", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_RoadSelect {
            get {
                return ResourceManager.GetString("MainMenu_Job_RoadSelect", resourceCulture);
            }
        }
        
        internal static string MainMenu_Job_SurfaceSelect {
            get {
                return ResourceManager.GetString("MainMenu_Job_SurfaceSelect", resourceCulture);
            }
        }
        
        internal static string MainMenu_MenuItemDisconnect {
            get {
                return ResourceManager.GetString("MainMenu_MenuItemDisconnect", resourceCulture);
            }
        }
        
        internal static string MainMenu_MenuItemProgramInfo {
            get {
                return ResourceManager.GetString("MainMenu_MenuItemProgramInfo", resourceCulture);
            }
        }
        
        internal static string MainMenu_MenuItemRestart {
            get {
                return ResourceManager.GetString("MainMenu_MenuItemRestart", resourceCulture);
            }
        }
        
        internal static string MainMenu_MenuItemShutdown {
            get {
                return ResourceManager.GetString("MainMenu_MenuItemShutdown", resourceCulture);
            }
        }
        
        internal static string MainMenu_MenuItemVersion {
            get {
                return ResourceManager.GetString("MainMenu_MenuItemVersion", resourceCulture);
            }
        }
        
        internal static string MainMenu_Scan {
            get {
                return ResourceManager.GetString("MainMenu_Scan", resourceCulture);
            }
        }
        
        internal static string MainMenu_Scan_Normal {
            get {
                return ResourceManager.GetString("MainMenu_Scan_Normal", resourceCulture);
            }
        }
        
        internal static string MainMenu_Scan_Road {
            get {
                return ResourceManager.GetString("MainMenu_Scan_Road", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout_AngDist {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout_AngDist", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout_BatterRail {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout_BatterRail", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout_Coord {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout_Coord", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout_Corner {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout_Corner", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout_Division {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout_Division", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout_Offset {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout_Offset", resourceCulture);
            }
        }
        
        internal static string MainMenu_Stakeout_Road {
            get {
                return ResourceManager.GetString("MainMenu_Stakeout_Road", resourceCulture);
            }
        }
        
        internal static string MainMenu_StationSetup {
            get {
                return ResourceManager.GetString("MainMenu_StationSetup", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey {
            get {
                return ResourceManager.GetString("MainMenu_Survey", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_AsBuilt {
            get {
                return ResourceManager.GetString("MainMenu_Survey_AsBuilt", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_Basic {
            get {
                return ResourceManager.GetString("MainMenu_Survey_Basic", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_FormCtrl {
            get {
                return ResourceManager.GetString("MainMenu_Survey_FormCtrl", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_Offset {
            get {
                return ResourceManager.GetString("MainMenu_Survey_Offset", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_Remote {
            get {
                return ResourceManager.GetString("MainMenu_Survey_Remote", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_Slope {
            get {
                return ResourceManager.GetString("MainMenu_Survey_Slope", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_Surface {
            get {
                return ResourceManager.GetString("MainMenu_Survey_Surface", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_Tsuikai {
            get {
                return ResourceManager.GetString("MainMenu_Survey_Tsuikai", resourceCulture);
            }
        }
        
        internal static string MainMenu_Survey_XSection {
            get {
                return ResourceManager.GetString("MainMenu_Survey_XSection", resourceCulture);
            }
        }
        
        internal static string MainMenu_Title {
            get {
                return ResourceManager.GetString("MainMenu_Title", resourceCulture);
            }
        }
        
        internal static string MainMenu_TransferCoord {
            get {
                return ResourceManager.GetString("MainMenu_TransferCoord", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility {
            get {
                return ResourceManager.GetString("MainMenu_Utility", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_AppSett {
            get {
                return ResourceManager.GetString("MainMenu_Utility_AppSett", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_ChangeInstrument {
            get {
                return ResourceManager.GetString("MainMenu_Utility_ChangeInstrument", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_CommSett {
            get {
                return ResourceManager.GetString("MainMenu_Utility_CommSett", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_HardSett {
            get {
                return ResourceManager.GetString("MainMenu_Utility_HardSett", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_HardSettGNSS {
            get {
                return ResourceManager.GetString("MainMenu_Utility_HardSettGNSS", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_InitSett {
            get {
                return ResourceManager.GetString("MainMenu_Utility_InitSett", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_RegCode {
            get {
                return ResourceManager.GetString("MainMenu_Utility_RegCode", resourceCulture);
            }
        }
        
        internal static string MainMenu_Utility_RegString {
            get {
                return ResourceManager.GetString("MainMenu_Utility_RegString", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_ChangeActivateCodeReboot {
            get {
                return ResourceManager.GetString("MainMenuMessage_ChangeActivateCodeReboot", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_ChangeLicensingReboot {
            get {
                return ResourceManager.GetString("MainMenuMessage_ChangeLicensingReboot", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_ChangePassCodeReboot {
            get {
                return ResourceManager.GetString("MainMenuMessage_ChangePassCodeReboot", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_Disconnect {
            get {
                return ResourceManager.GetString("MainMenuMessage_Disconnect", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_EndAplication {
            get {
                return ResourceManager.GetString("MainMenuMessage_EndAplication", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_Restart {
            get {
                return ResourceManager.GetString("MainMenuMessage_Restart", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_SelectJob {
            get {
                return ResourceManager.GetString("MainMenuMessage_SelectJob", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_SelectRoad {
            get {
                return ResourceManager.GetString("MainMenuMessage_SelectRoad", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_SelectStationSetup {
            get {
                return ResourceManager.GetString("MainMenuMessage_SelectStationSetup", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_SelectStationSetup3D {
            get {
                return ResourceManager.GetString("MainMenuMessage_SelectStationSetup3D", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_SelectSurface {
            get {
                return ResourceManager.GetString("MainMenuMessage_SelectSurface", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_SetCoordTrans {
            get {
                return ResourceManager.GetString("MainMenuMessage_SetCoordTrans", resourceCulture);
            }
        }
        
        internal static string MainMenuMessage_Shutdown {
            get {
                return ResourceManager.GetString("MainMenuMessage_Shutdown", resourceCulture);
            }
        }
        
        internal static string MeasureMenuItem_DisplayItem {
            get {
                return ResourceManager.GetString("MeasureMenuItem_DisplayItem", resourceCulture);
            }
        }
        
        internal static string MeasureMenuItem_StartAngleUpdate {
            get {
                return ResourceManager.GetString("MeasureMenuItem_StartAngleUpdate", resourceCulture);
            }
        }
        
        internal static string MeasureMenuItem_StartPreMeasure {
            get {
                return ResourceManager.GetString("MeasureMenuItem_StartPreMeasure", resourceCulture);
            }
        }
        
        internal static string MeasureMenuItem_StopAngleUpdate {
            get {
                return ResourceManager.GetString("MeasureMenuItem_StopAngleUpdate", resourceCulture);
            }
        }
        
        internal static string MeasureSettingGNSS_UseGalileo {
            get {
                return ResourceManager.GetString("MeasureSettingGNSS_UseGalileo", resourceCulture);
            }
        }
        
        internal static string MeasureSettingGNSS_UseGlonass {
            get {
                return ResourceManager.GetString("MeasureSettingGNSS_UseGlonass", resourceCulture);
            }
        }
        
        internal static string MeasureSettingGNSS_UseGlonassAndGalileo {
            get {
                return ResourceManager.GetString("MeasureSettingGNSS_UseGlonassAndGalileo", resourceCulture);
            }
        }
        
        internal static string Menu_Survey_RemoteRDM {
            get {
                return ResourceManager.GetString("Menu_Survey_RemoteRDM", resourceCulture);
            }
        }
        
        internal static string Menu_Survey_RemoteRDM_Continu {
            get {
                return ResourceManager.GetString("Menu_Survey_RemoteRDM_Continu", resourceCulture);
            }
        }
        
        internal static string Menu_Survey_RemoteREM {
            get {
                return ResourceManager.GetString("Menu_Survey_RemoteREM", resourceCulture);
            }
        }
        
        internal static string Menu_Survey_XSection_Coord {
            get {
                return ResourceManager.GetString("Menu_Survey_XSection_Coord", resourceCulture);
            }
        }
        
        internal static string Menu_Survey_XSection_Road {
            get {
                return ResourceManager.GetString("Menu_Survey_XSection_Road", resourceCulture);
            }
        }
        
        internal static string Menu_Survey_XSection_WL {
            get {
                return ResourceManager.GetString("Menu_Survey_XSection_WL", resourceCulture);
            }
        }
        
        internal static string MessageIPCalcCurveOverlapError {
            get {
                return ResourceManager.GetString("MessageIPCalcCurveOverlapError", resourceCulture);
            }
        }
        
        internal static string MessageIPCalcCurveOverlapErrorExit {
            get {
                return ResourceManager.GetString("MessageIPCalcCurveOverlapErrorExit", resourceCulture);
            }
        }
        
        internal static string MessageIPCalcHairpinConvexClothoidError {
            get {
                return ResourceManager.GetString("MessageIPCalcHairpinConvexClothoidError", resourceCulture);
            }
        }
        
        internal static string MessageIPCalcOverlapError {
            get {
                return ResourceManager.GetString("MessageIPCalcOverlapError", resourceCulture);
            }
        }
        
        internal static string MessageIPCalcOverlapErrorExit {
            get {
                return ResourceManager.GetString("MessageIPCalcOverlapErrorExit", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_2PtAngle {
            get {
                return ResourceManager.GetString("MsrPageTitle_2PtAngle", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_2PtDistance {
            get {
                return ResourceManager.GetString("MsrPageTitle_2PtDistance", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_Coord {
            get {
                return ResourceManager.GetString("MsrPageTitle_Coord", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_DiffCoord {
            get {
                return ResourceManager.GetString("MsrPageTitle_DiffCoord", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_Distance {
            get {
                return ResourceManager.GetString("MsrPageTitle_Distance", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_FormCtrlDiff {
            get {
                return ResourceManager.GetString("MsrPageTitle_FormCtrlDiff", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_GNSSDetail {
            get {
                return ResourceManager.GetString("MsrPageTitle_GNSSDetail", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_GNSSWide {
            get {
                return ResourceManager.GetString("MsrPageTitle_GNSSWide", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_LatLon {
            get {
                return ResourceManager.GetString("MsrPageTitle_LatLon", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_Offset {
            get {
                return ResourceManager.GetString("MsrPageTitle_Offset", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_Precision {
            get {
                return ResourceManager.GetString("MsrPageTitle_Precision", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_Raw {
            get {
                return ResourceManager.GetString("MsrPageTitle_Raw", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_Road {
            get {
                return ResourceManager.GetString("MsrPageTitle_Road", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_Slope {
            get {
                return ResourceManager.GetString("MsrPageTitle_Slope", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_StakeoutDiff {
            get {
                return ResourceManager.GetString("MsrPageTitle_StakeoutDiff", resourceCulture);
            }
        }
        
        internal static string MsrPageTitle_StakeoutHA {
            get {
                return ResourceManager.GetString("MsrPageTitle_StakeoutHA", resourceCulture);
            }
        }
        
        internal static string ObservationMessage {
            get {
                return ResourceManager.GetString("ObservationMessage", resourceCulture);
            }
        }
        
        internal static string ObservationPoint {
            get {
                return ResourceManager.GetString("ObservationPoint", resourceCulture);
            }
        }
        
        internal static string Offset_HeightCalc {
            get {
                return ResourceManager.GetString("Offset_HeightCalc", resourceCulture);
            }
        }
        
        internal static string Offset_HeightConst {
            get {
                return ResourceManager.GetString("Offset_HeightConst", resourceCulture);
            }
        }
        
        internal static string OverrangeString {
            get {
                return ResourceManager.GetString("OverrangeString", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream pi {
            get {
                return ResourceManager.GetStream("pi", resourceCulture);
            }
        }

        internal static System.IO.UnmanagedMemoryStream Pic {
            get {
                return ResourceManager.GetStream("Pic", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream piron {
            get {
                return ResourceManager.GetStream("piron", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream rec {
            get {
                return ResourceManager.GetStream("rec", resourceCulture);
            }
        }
        
        internal static string RoadManagerBrake_After {
            get {
                return ResourceManager.GetString("RoadManagerBrake_After", resourceCulture);
            }
        }
        
        internal static string RoadManagerBrake_Before {
            get {
                return ResourceManager.GetString("RoadManagerBrake_Before", resourceCulture);
            }
        }
        
        internal static string RoadManagerBrake_Offset {
            get {
                return ResourceManager.GetString("RoadManagerBrake_Offset", resourceCulture);
            }
        }
        
        internal static string RoadManagerBrake_Point {
            get {
                return ResourceManager.GetString("RoadManagerBrake_Point", resourceCulture);
            }
        }
        
        internal static string RoadManagerBrakeMessage_CannotCreateBrakePoint {
            get {
                return ResourceManager.GetString("RoadManagerBrakeMessage_CannotCreateBrakePoint", resourceCulture);
            }
        }
        
        internal static string RoadManagerBrakeMessage_InputBrakeAfterPoint {
            get {
                return ResourceManager.GetString("RoadManagerBrakeMessage_InputBrakeAfterPoint", resourceCulture);
            }
        }
        
        internal static string RoadManagerCenterLine_Element {
            get {
                return ResourceManager.GetString("RoadManagerCenterLine_Element", resourceCulture);
            }
        }
        
        internal static string RoadManagerCenterLine_Input {
            get {
                return ResourceManager.GetString("RoadManagerCenterLine_Input", resourceCulture);
            }
        }
        
        internal static string RoadManagerCenterLine_Plus {
            get {
                return ResourceManager.GetString("RoadManagerCenterLine_Plus", resourceCulture);
            }
        }
        
        internal static string RoadManagerCenterLine_Prime {
            get {
                return ResourceManager.GetString("RoadManagerCenterLine_Prime", resourceCulture);
            }
        }
        
        internal static string RoadManagerCenterLine_Title {
            get {
                return ResourceManager.GetString("RoadManagerCenterLine_Title", resourceCulture);
            }
        }
        
        internal static string RoadManagerCreate_Title {
            get {
                return ResourceManager.GetString("RoadManagerCreate_Title", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_CumulativeDist {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_CumulativeDist", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_EndAddDist {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_EndAddDist", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_EndStationNO {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_EndStationNO", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_InputMethodAngleDistance {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_InputMethodAngleDistance", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_InputMethodElement {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_InputMethodElement", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_InputMethodIPAD {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_InputMethodIPAD", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_InputMethodIPCD {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_InputMethodIPCD", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_Length {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_Length", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_Method {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_Method", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_Name {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_Name", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_Pitch {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_Pitch", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_PitchIntervalSub {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_PitchIntervalSub", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_StartAddDist {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_StartAddDist", resourceCulture);
            }
        }
        
        internal static string RoadManagerHorizontal_StartStationNO {
            get {
                return ResourceManager.GetString("RoadManagerHorizontal_StartStationNO", resourceCulture);
            }
        }
        
        internal static string RoadManagerMap_All {
            get {
                return ResourceManager.GetString("RoadManagerMap_All", resourceCulture);
            }
        }
        
        internal static string RoadManagerMap_Item {
            get {
                return ResourceManager.GetString("RoadManagerMap_Item", resourceCulture);
            }
        }
        
        internal static string RoadManagerMap_Vertical {
            get {
                return ResourceManager.GetString("RoadManagerMap_Vertical", resourceCulture);
            }
        }
        
        internal static string RoadManagerMap_XSection {
            get {
                return ResourceManager.GetString("RoadManagerMap_XSection", resourceCulture);
            }
        }
        
        internal static string RoadManagerMessage_InputRoadName {
            get {
                return ResourceManager.GetString("RoadManagerMessage_InputRoadName", resourceCulture);
            }
        }
        
        internal static string RoadManagerMessage_OverRoadLength {
            get {
                return ResourceManager.GetString("RoadManagerMessage_OverRoadLength", resourceCulture);
            }
        }
        
        internal static string RoadManagerMessage_Progress {
            get {
                return ResourceManager.GetString("RoadManagerMessage_Progress", resourceCulture);
            }
        }
        
        internal static string RoadManagerMessage_SameRoadName {
            get {
                return ResourceManager.GetString("RoadManagerMessage_SameRoadName", resourceCulture);
            }
        }
        
        internal static string RoadManagerRoad_A1 {
            get {
                return ResourceManager.GetString("RoadManagerRoad_A1", resourceCulture);
            }
        }
        
        internal static string RoadManagerRoad_A2 {
            get {
                return ResourceManager.GetString("RoadManagerRoad_A2", resourceCulture);
            }
        }
        
        internal static string RoadManagerRoad_BPtoIPAngle {
            get {
                return ResourceManager.GetString("RoadManagerRoad_BPtoIPAngle", resourceCulture);
            }
        }
    }
}
