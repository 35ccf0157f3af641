namespace ObveDex.Mobile.App.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索したりするなどのために使用します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集し、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    internal partial class Resources {
        
        internal static string CommonMenuItem_Deletes {
            get {
                return ResourceManager.GetString("CommonMenuItem_Deletes", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_Detail {
            get {
                return ResourceManager.GetString("CommonMenuItem_Detail", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_Edit {
            get {
                return ResourceManager.GetString("CommonMenuItem_Edit", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_ElementCoordSelect {
            get {
                return ResourceManager.GetString("CommonMenuItem_ElementCoordSelect", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_Exit {
            get {
                return ResourceManager.GetString("CommonMenuItem_Exit", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_ExitAsk {
            get {
                return ResourceManager.GetString("CommonMenuItem_ExitAsk", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_Help {
            get {
                return ResourceManager.GetString("CommonMenuItem_Help", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_InputNew {
            get {
                return ResourceManager.GetString("CommonMenuItem_InputNew", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_Insert {
            get {
                return ResourceManager.GetString("CommonMenuItem_Insert", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_JobRename {
            get {
                return ResourceManager.GetString("CommonMenuItem_JobRename", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_ListPoint {
            get {
                return ResourceManager.GetString("CommonMenuItem_ListPoint", resourceCulture);
            }
        }
        
        internal static string CommonmenuItem_MeasureXSection {
            get {
                return ResourceManager.GetString("CommonmenuItem_MeasureXSection", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_New {
            get {
                return ResourceManager.GetString("CommonMenuItem_New", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_ReferenceJob {
            get {
                return ResourceManager.GetString("CommonMenuItem_ReferenceJob", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_ReferencePointCoordinate {
            get {
                return ResourceManager.GetString("CommonMenuItem_ReferencePointCoordinate", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_ReferencePointMeasure {
            get {
                return ResourceManager.GetString("CommonMenuItem_ReferencePointMeasure", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_SinglePoint {
            get {
                return ResourceManager.GetString("CommonMenuItem_SinglePoint", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_Tracking {
            get {
                return ResourceManager.GetString("CommonMenuItem_Tracking", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_XSectionNext {
            get {
                return ResourceManager.GetString("CommonMenuItem_XSectionNext", resourceCulture);
            }
        }
        
        internal static string CommonMenuItem_XSectionPrev {
            get {
                return ResourceManager.GetString("CommonMenuItem_XSectionPrev", resourceCulture);
            }
        }
        
        internal static string CommonMessage_AlreadySamePoint {
            get {
                return ResourceManager.GetString("CommonMessage_AlreadySamePoint", resourceCulture);
            }
        }
        
        internal static string CommonMessage_BatteryEmpty {
            get {
                return ResourceManager.GetString("CommonMessage_BatteryEmpty", resourceCulture);
            }
        }
        
        internal static string CommonMessage_BatteryLow {
            get {
                return ResourceManager.GetString("CommonMessage_BatteryLow", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CalcPointOver100Points {
            get {
                return ResourceManager.GetString("CommonMessage_CalcPointOver100Points", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CalculationFailed {
            get {
                return ResourceManager.GetString("CommonMessage_CalculationFailed", resourceCulture);
            }
        }
        
        internal static string CommonMessage_Cancelling {
            get {
                return ResourceManager.GetString("CommonMessage_Cancelling", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CannotCalcXSection {
            get {
                return ResourceManager.GetString("CommonMessage_CannotCalcXSection", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CannotCalcXSectionBecauseOfBend {
            get {
                return ResourceManager.GetString("CommonMessage_CannotCalcXSectionBecauseOfBend", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CannotFindBuildForm {
            get {
                return ResourceManager.GetString("CommonMessage_CannotFindBuildForm", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CheckInputData {
            get {
                return ResourceManager.GetString("CommonMessage_CheckInputData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CumulativeBeforeBP {
            get {
                return ResourceManager.GetString("CommonMessage_CumulativeBeforeBP", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CumulativeOverEP {
            get {
                return ResourceManager.GetString("CommonMessage_CumulativeOverEP", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CumulativeOverRange {
            get {
                return ResourceManager.GetString("CommonMessage_CumulativeOverRange", resourceCulture);
            }
        }
        
        internal static string CommonMessage_CumulativeSamePoint {
            get {
                return ResourceManager.GetString("CommonMessage_CumulativeSamePoint", resourceCulture);
            }
        }
        
        internal static string CommonMessage_DataEmptyReturnMenu {
            get {
                return ResourceManager.GetString("CommonMessage_DataEmptyReturnMenu", resourceCulture);
            }
        }
        
        internal static string CommonMessage_DeleteConfirm {
            get {
                return ResourceManager.GetString("CommonMessage_DeleteConfirm", resourceCulture);
            }
        }
        
        internal static string CommonMessage_DeleteData {
            get {
                return ResourceManager.GetString("CommonMessage_DeleteData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_ExceptNumData {
            get {
                return ResourceManager.GetString("CommonMessage_ExceptNumData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_FailedCapture {
            get {
                return ResourceManager.GetString("CommonMessage_FailedCapture", resourceCulture);
            }
        }
        
        internal static string CommonMessage_FailedRecordCoord {
            get {
                return ResourceManager.GetString("CommonMessage_FailedRecordCoord", resourceCulture);
            }
        }
        
        internal static string CommonMessage_FailedRotate {
            get {
                return ResourceManager.GetString("CommonMessage_FailedRotate", resourceCulture);
            }
        }
        
        internal static string CommonMessage_FileNotFound {
            get {
                return ResourceManager.GetString("CommonMessage_FileNotFound", resourceCulture);
            }
        }
        
        internal static string CommonMessage_IncludeAtLeastOneNum {
            get {
                return ResourceManager.GetString("CommonMessage_IncludeAtLeastOneNum", resourceCulture);
            }
        }
        
        internal static string CommonMessage_IncludeAtLeastOneSymble {
            get {
                return ResourceManager.GetString("CommonMessage_IncludeAtLeastOneSymble", resourceCulture);
            }
        }
        
        internal static string CommonMessage_InputAngleData {
            get {
                return ResourceManager.GetString("CommonMessage_InputAngleData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_InputData {
            get {
                return ResourceManager.GetString("CommonMessage_InputData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_InputPointName {
            get {
                return ResourceManager.GetString("CommonMessage_InputPointName", resourceCulture);
            }
        }
        
        internal static string CommonMessage_InstBSSameName {
            get {
                return ResourceManager.GetString("CommonMessage_InstBSSameName", resourceCulture);
            }
        }
        
        internal static string CommonMessage_InstSameName {
            get {
                return ResourceManager.GetString("CommonMessage_InstSameName", resourceCulture);
            }
        }
        
        internal static string CommonMessage_InvalidInput {
            get {
                return ResourceManager.GetString("CommonMessage_InvalidInput", resourceCulture);
            }
        }
        
        internal static string CommonMessage_InvalidStringInput {
            get {
                return ResourceManager.GetString("CommonMessage_InvalidStringInput", resourceCulture);
            }
        }
        
        internal static string CommonMessage_LimitedVersionNotPossible {
            get {
                return ResourceManager.GetString("CommonMessage_LimitedVersionNotPossible", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NegaEnabelTop {
            get {
                return ResourceManager.GetString("CommonMessage_NegaEnabelTop", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NegaInputMultiTimes {
            get {
                return ResourceManager.GetString("CommonMessage_NegaInputMultiTimes", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NoAddDist {
            get {
                return ResourceManager.GetString("CommonMessage_NoAddDist", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NoMeasurePoint {
            get {
                return ResourceManager.GetString("CommonMessage_NoMeasurePoint", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NoNumber {
            get {
                return ResourceManager.GetString("CommonMessage_NoNumber", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NoReferencePoint {
            get {
                return ResourceManager.GetString("CommonMessage_NoReferencePoint", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NotCalc {
            get {
                return ResourceManager.GetString("CommonMessage_NotCalc", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NotCoordData {
            get {
                return ResourceManager.GetString("CommonMessage_NotCoordData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NotHgtData_NotGo {
            get {
                return ResourceManager.GetString("CommonMessage_NotHgtData_NotGo", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NotOpenJob {
            get {
                return ResourceManager.GetString("CommonMessage_NotOpenJob", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NotStartMeasureByCurrentFocusMode {
            get {
                return ResourceManager.GetString("CommonMessage_NotStartMeasureByCurrentFocusMode", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NotStartMeasureByTiltOver {
            get {
                return ResourceManager.GetString("CommonMessage_NotStartMeasureByTiltOver", resourceCulture);
            }
        }
        
        internal static string CommonMessage_NoXSectionData {
            get {
                return ResourceManager.GetString("CommonMessage_NoXSectionData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_Over {
            get {
                return ResourceManager.GetString("CommonMessage_Over", resourceCulture);
            }
        }
        
        internal static string CommonMessage_OverLength {
            get {
                return ResourceManager.GetString("CommonMessage_OverLength", resourceCulture);
            }
        }
        
        internal static string CommonMessage_OverPitch {
            get {
                return ResourceManager.GetString("CommonMessage_OverPitch", resourceCulture);
            }
        }
        
        internal static string CommonMessage_OverRange {
            get {
                return ResourceManager.GetString("CommonMessage_OverRange", resourceCulture);
            }
        }
        
        internal static string CommonMessage_OverRange2 {
            get {
                return ResourceManager.GetString("CommonMessage_OverRange2", resourceCulture);
            }
        }
        
        internal static string CommonMessage_PathNotFound {
            get {
                return ResourceManager.GetString("CommonMessage_PathNotFound", resourceCulture);
            }
        }
        
        internal static string CommonMessage_PeriodInputMultiTimes {
            get {
                return ResourceManager.GetString("CommonMessage_PeriodInputMultiTimes", resourceCulture);
            }
        }
        
        internal static string CommonMessage_PlusEnabelTop {
            get {
                return ResourceManager.GetString("CommonMessage_PlusEnabelTop", resourceCulture);
            }
        }
        
        internal static string CommonMessage_PlusInputMultiTimes {
            get {
                return ResourceManager.GetString("CommonMessage_PlusInputMultiTimes", resourceCulture);
            }
        }
        
        internal static string CommonMessage_ProgressAutoFocusing {
            get {
                return ResourceManager.GetString("CommonMessage_ProgressAutoFocusing", resourceCulture);
            }
        }
        
        internal static string CommonMessage_ProgressConnecting {
            get {
                return ResourceManager.GetString("CommonMessage_ProgressConnecting", resourceCulture);
            }
        }
        
        internal static string CommonMessage_ProgressCreating {
            get {
                return ResourceManager.GetString("CommonMessage_ProgressCreating", resourceCulture);
            }
        }
        
        internal static string CommonMessage_ProgressDeleting {
            get {
                return ResourceManager.GetString("CommonMessage_ProgressDeleting", resourceCulture);
            }
        }
        
        internal static string CommonMessage_ProgressDoing {
            get {
                return ResourceManager.GetString("CommonMessage_ProgressDoing", resourceCulture);
            }
        }
        
        internal static string CommonMessage_ProgressSearching {
            get {
                return ResourceManager.GetString("CommonMessage_ProgressSearching", resourceCulture);
            }
        }
        
        internal static string CommonMessage_RecordAngleData {
            get {
                return ResourceManager.GetString("CommonMessage_RecordAngleData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_RecordData {
            get {
                return ResourceManager.GetString("CommonMessage_RecordData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_RecordLog {
            get {
                return ResourceManager.GetString("CommonMessage_RecordLog", resourceCulture);
            }
        }
        
        internal static string CommonMessage_RecordRawData {
            get {
                return ResourceManager.GetString("CommonMessage_RecordRawData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_RotationFailed {
            get {
                return ResourceManager.GetString("CommonMessage_RotationFailed", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SaveLogOnly {
            get {
                return ResourceManager.GetString("CommonMessage_SaveLogOnly", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SelectBasePoint {
            get {
                return ResourceManager.GetString("CommonMessage_SelectBasePoint", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SelectData {
            get {
                return ResourceManager.GetString("CommonMessage_SelectData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SelectDeleteData {
            get {
                return ResourceManager.GetString("CommonMessage_SelectDeleteData", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SelectFolder {
            get {
                return ResourceManager.GetString("CommonMessage_SelectFolder", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SelectSurveyPoint {
            get {
                return ResourceManager.GetString("CommonMessage_SelectSurveyPoint", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SlantPerOver {
            get {
                return ResourceManager.GetString("CommonMessage_SlantPerOver", resourceCulture);
            }
        }
        
        internal static string CommonMessage_SlantPerUnder {
            get {
                return ResourceManager.GetString("CommonMessage_SlantPerUnder", resourceCulture);
            }
        }
        
        internal static string CommonMessage_Station3Dimention {
            get {
                return ResourceManager.GetString("CommonMessage_Station3Dimention", resourceCulture);
            }
        }
        
        internal static string CommonMessage_StationSetup {
            get {
                return ResourceManager.GetString("CommonMessage_StationSetup", resourceCulture);
            }
        }
        
        internal static string CommonMessage_StopMeasureByIDerror {
            get {
                return ResourceManager.GetString("CommonMessage_StopMeasureByIDerror", resourceCulture);
            }
        }
        
        internal static string CommonMessage_TwoByteInput {
            get {
                return ResourceManager.GetString("CommonMessage_TwoByteInput", resourceCulture);
            }
        }
        
        internal static string CommonMessage_Va0isAvairable {
            get {
                return ResourceManager.GetString("CommonMessage_Va0isAvairable", resourceCulture);
            }
        }
        
        internal static string CommonMessageCaption_Error {
            get {
                return ResourceManager.GetString("CommonMessageCaption_Error", resourceCulture);
            }
        }
        
        internal static string CommonMessageCaption_Question {
            get {
                return ResourceManager.GetString("CommonMessageCaption_Question", resourceCulture);
            }
        }
        
        internal static string CommonMessageCaption_Warning {
            get {
                return ResourceManager.GetString("CommonMessageCaption_Warning", resourceCulture);
            }
        }
        
        internal static string CommonPath_Read {
            get {
                return ResourceManager.GetString("CommonPath_Read", resourceCulture);
            }
        }
        
        internal static string CommonPath_Save {
            get {
                return ResourceManager.GetString("CommonPath_Save", resourceCulture);
            }
        }
        
        internal static string CommonRoad_CLDiffHeight {
            get {
                return ResourceManager.GetString("CommonRoad_CLDiffHeight", resourceCulture);
            }
        }
        
        internal static string CommonRoad_CLVD {
            get {
                return ResourceManager.GetString("CommonRoad_CLVD", resourceCulture);
            }
        }
        
        internal static string CommonRoad_CLWidth {
            get {
                return ResourceManager.GetString("CommonRoad_CLWidth", resourceCulture);
            }
        }
        
        internal static string CommonRoad_ComposedPioint {
            get {
                return ResourceManager.GetString("CommonRoad_ComposedPioint", resourceCulture);
            }
        }
        
        internal static string CommonRoad_Cumulative {
            get {
                return ResourceManager.GetString("CommonRoad_Cumulative", resourceCulture);
            }
        }
        
        internal static string CommonRoad_DiffCLLength {
            get {
                return ResourceManager.GetString("CommonRoad_DiffCLLength", resourceCulture);
            }
        }
        
        internal static string CommonRoad_DiffSlopeLength {
            get {
                return ResourceManager.GetString("CommonRoad_DiffSlopeLength", resourceCulture);
            }
        }
        
        internal static string CommonRoad_DiffVertical {
            get {
                return ResourceManager.GetString("CommonRoad_DiffVertical", resourceCulture);
            }
        }
        
        internal static string CommonRoad_DiffWidth {
            get {
                return ResourceManager.GetString("CommonRoad_DiffWidth", resourceCulture);
            }
        }
        
        internal static string CommonRoad_DiffWidth_FromCenterPoint {
            get {
                return ResourceManager.GetString("CommonRoad_DiffWidth_FromCenterPoint", resourceCulture);
            }
        }
        
        internal static string CommonRoad_DiffXSection {
            get {
                return ResourceManager.GetString("CommonRoad_DiffXSection", resourceCulture);
            }
        }
        
        internal static string CommonRoad_HD_XSectionItem {
            get {
                return ResourceManager.GetString("CommonRoad_HD_XSectionItem", resourceCulture);
            }
        }
        
        internal static string CommonRoad_HD_XSectionItemDirection {
            get {
                return ResourceManager.GetString("CommonRoad_HD_XSectionItemDirection", resourceCulture);
            }
        }
        
        internal static string CommonRoad_PointName {
            get {
                return ResourceManager.GetString("CommonRoad_PointName", resourceCulture);
            }
        }
        
        internal static string CommonRoad_Radius {
            get {
                return ResourceManager.GetString("CommonRoad_Radius", resourceCulture);
            }
        }
        
        internal static string CommonRoad_RelativeHeight {
            get {
                return ResourceManager.GetString("CommonRoad_RelativeHeight", resourceCulture);
            }
        }
        
        internal static string CommonRoad_Slope {
            get {
                return ResourceManager.GetString("CommonRoad_Slope", resourceCulture);
            }
        }
        
        internal static string CommonRoad_SlopeLength {
            get {
                return ResourceManager.GetString("CommonRoad_SlopeLength", resourceCulture);
            }
        }
        
        internal static string CommonRoad_SlopeRatio {
            get {
                return ResourceManager.GetString("CommonRoad_SlopeRatio", resourceCulture);
            }
        }
        
        internal static string CommonRoad_Width {
            get {
                return ResourceManager.GetString("CommonRoad_Width", resourceCulture);
            }
        }
        
        internal static string CommonRoad_Width_FromCenterPoint {
            get {
                return ResourceManager.GetString("CommonRoad_Width_FromCenterPoint", resourceCulture);
            }
        }
        
        internal static string CommonRoad_WidthCLOffsetDifff {
            get {
                return ResourceManager.GetString("CommonRoad_WidthCLOffsetDifff", resourceCulture);
            }
        }
        
        internal static string CommonRoad_XSectionName {
            get {
                return ResourceManager.GetString("CommonRoad_XSectionName", resourceCulture);
            }
        }
        
        internal static string CommonTitle_Measure {
            get {
                return ResourceManager.GetString("CommonTitle_Measure", resourceCulture);
            }
        }
        
        internal static string CommonTitle_MeasureOffset {
            get {
                return ResourceManager.GetString("CommonTitle_MeasureOffset", resourceCulture);
            }
        }
        
        internal static string CommonTitle_MeasureRef {
            get {
                return ResourceManager.GetString("CommonTitle_MeasureRef", resourceCulture);
            }
        }
        
        internal static string CommonTitle_MeasureResult {
            get {
                return ResourceManager.GetString("CommonTitle_MeasureResult", resourceCulture);
            }
        }
        
        internal static string CommonTitle_ReferencePosition {
            get {
                return ResourceManager.GetString("CommonTitle_ReferencePosition", resourceCulture);
            }
        }
        
        internal static string CommonTitle_ReMeasure {
            get {
                return ResourceManager.GetString("CommonTitle_ReMeasure", resourceCulture);
            }
        }
        
        internal static string CommonTitle_StakeoutMeasure {
            get {
                return ResourceManager.GetString("CommonTitle_StakeoutMeasure", resourceCulture);
            }
        }
        
        internal static string CommonTitle_StakeoutPointSelect {
            get {
                return ResourceManager.GetString("CommonTitle_StakeoutPointSelect", resourceCulture);
            }
        }
        
        internal static string Communications_BTFound {
            get {
                return ResourceManager.GetString("Communications_BTFound", resourceCulture);
            }
        }
        
        internal static string Communications_BTSelectTitle {
            get {
                return ResourceManager.GetString("Communications_BTSelectTitle", resourceCulture);
            }
        }
        
        internal static string Communications_Connecting {
            get {
                return ResourceManager.GetString("Communications_Connecting", resourceCulture);
            }
        }
        
        internal static string Communications_Device {
            get {
                return ResourceManager.GetString("Communications_Device", resourceCulture);
            }
        }
        
        internal static string Communications_HASetting {
            get {
                return ResourceManager.GetString("Communications_HASetting", resourceCulture);
            }
        }
        
        internal static string Communications_Measuring {
            get {
                return ResourceManager.GetString("Communications_Measuring", resourceCulture);
            }
        }
        
        internal static string Communications_MsrConfirm {
            get {
                return ResourceManager.GetString("Communications_MsrConfirm", resourceCulture);
            }
        }
        
        internal static string Communications_NotSend {
            get {
                return ResourceManager.GetString("Communications_NotSend", resourceCulture);
            }
        }
        
        internal static string Communications_PreBTSelect {
            get {
                return ResourceManager.GetString("Communications_PreBTSelect", resourceCulture);
            }
        }
        
        internal static string Communications_ReConnecting {
            get {
                return ResourceManager.GetString("Communications_ReConnecting", resourceCulture);
            }
        }
        
        internal static string Communications_Search {
            get {
                return ResourceManager.GetString("Communications_Search", resourceCulture);
            }
        }
        
        internal static string Communications_Send {
            get {
                return ResourceManager.GetString("Communications_Send", resourceCulture);
            }
        }
        
        internal static string Communications_Title {
            get {
                return ResourceManager.GetString("Communications_Title", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Focus35 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Focus35", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Focus50 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Focus50", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_LEICA1 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_LEICA1", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_LEICA2 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_LEICA2", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Bellerio {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Bellerio", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Bellerio_Nivo2 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Bellerio_Nivo2", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Bellerio_Nivo5 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Bellerio_Nivo5", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Bellerio_NivoF {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Bellerio_NivoF", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Bellerio_NivoZ {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Bellerio_NivoZ", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Bellerio_NST {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Bellerio_NST", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Bellerio_TRINITY {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Bellerio_TRINITY", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Pentax1 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Pentax1", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Pentax2 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Pentax2", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_RiSeries {
            get {
                return ResourceManager.GetString("CommunicationsBrand_RiSeries", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_RTSSeries {
            get {
                return ResourceManager.GetString("CommunicationsBrand_RTSSeries", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_Series {
            get {
                return ResourceManager.GetString("CommunicationsBrand_Series", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_SOKKIA {
            get {
                return ResourceManager.GetString("CommunicationsBrand_SOKKIA", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_SpectraSPSeries {
            get {
                return ResourceManager.GetString("CommunicationsBrand_SpectraSPSeries", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_SPS_X20 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_SPS_X20", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_SPS_X30 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_SPS_X30", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_SSeries {
            get {
                return ResourceManager.GetString("CommunicationsBrand_SSeries", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_SX10 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_SX10", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_TOPCON {
            get {
                return ResourceManager.GetString("CommunicationsBrand_TOPCON", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_BrimetoDA2 {
            get {
                return ResourceManager.GetString("CommunicationsBrand_BrimetoDA2", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_BrimetoR12i {
            get {
                return ResourceManager.GetString("CommunicationsBrand_BrimetoR12i", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_BrimetoR4s {
            get {
                return ResourceManager.GetString("CommunicationsBrand_BrimetoR4s", resourceCulture);
            }
        }
        
        internal static string CommunicationsBrand_BrimetoRSeries {
            get {
                return ResourceManager.GetString("CommunicationsBrand_BrimetoRSeries", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_Bluetooth {
            get {
                return ResourceManager.GetString("CommunicationsDevice_Bluetooth", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_BluetoothRadio {
            get {
                return ResourceManager.GetString("CommunicationsDevice_BluetoothRadio", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_CableSX {
            get {
                return ResourceManager.GetString("CommunicationsDevice_CableSX", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_ExternalRadio {
            get {
                return ResourceManager.GetString("CommunicationsDevice_ExternalRadio", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_HistoryGNSS {
            get {
                return ResourceManager.GetString("CommunicationsDevice_HistoryGNSS", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_HistoryTS {
            get {
                return ResourceManager.GetString("CommunicationsDevice_HistoryTS", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_InternalRadio {
            get {
                return ResourceManager.GetString("CommunicationsDevice_InternalRadio", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_Onbord {
            get {
                return ResourceManager.GetString("CommunicationsDevice_Onbord", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_OutputType {
            get {
                return ResourceManager.GetString("CommunicationsDevice_OutputType", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_Serial {
            get {
                return ResourceManager.GetString("CommunicationsDevice_Serial", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_SerialComm {
            get {
                return ResourceManager.GetString("CommunicationsDevice_SerialComm", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_TCPIP {
            get {
                return ResourceManager.GetString("CommunicationsDevice_TCPIP", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_USB {
            get {
                return ResourceManager.GetString("CommunicationsDevice_USB", resourceCulture);
            }
        }
        
        internal static string CommunicationsDevice_WiFi {
            get {
                return ResourceManager.GetString("CommunicationsDevice_WiFi", resourceCulture);
            }
        }
        
        internal static string CommunicationsEDMType_1 {
            get {
                return ResourceManager.GetString("CommunicationsEDMType_1", resourceCulture);
            }
        }
        
        internal static string CommunicationsEDMType_2 {
            get {
                return ResourceManager.GetString("CommunicationsEDMType_2", resourceCulture);
            }
        }
        
        internal static string CommunicationsEDMType_Other {
            get {
                return ResourceManager.GetString("CommunicationsEDMType_Other", resourceCulture);
            }
        }
        
        internal static string CommunicationsEDMType_Title {
            get {
                return ResourceManager.GetString("CommunicationsEDMType_Title", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSCompany {
            get {
                return ResourceManager.GetString("CommunicationsGNSSCompany", resourceCulture);
            }
        }
        
        internal static string CommunicationsGNSSCompany_Jenoba {
            get {
                return ResourceManager.GetString("CommunicationsGNSSCompany_Jenoba", resourceCulture);
            }
        }
    }
}
