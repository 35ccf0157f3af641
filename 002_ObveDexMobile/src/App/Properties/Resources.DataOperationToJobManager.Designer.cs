namespace ObveDex.Mobile.App.Properties {
    internal partial class Resources {
        
        internal static string DataOperationCoordinate_ClassNone {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_ClassNone", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_ClassSimplifiedBenchmark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_ClassSimplifiedBenchmark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Grade1BenchMark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Grade1BenchMark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Grade1Trypod {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Grade1Trypod", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Grade2BenchMark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Grade2BenchMark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Grade2Trypod {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Grade2Trypod", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Grade3BenchMark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Grade3BenchMark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Grade3Trypod {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Grade3Trypod", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Grade4Trypod {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Grade4Trypod", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_CoordOverRange {
            get {
                return ResourceManager.GetString("DataOperationMessage_CoordOverRange", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_DeleteInputData {
            get {
                return ResourceManager.GetString("DataOperationMessage_DeleteInputData", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_FailRecordSameName {
            get {
                return ResourceManager.GetString("DataOperationMessage_FailRecordSameName", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_FailRecordSameNameUpperLower {
            get {
                return ResourceManager.GetString("DataOperationMessage_FailRecordSameNameUpperLower", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_InputCoordWhenControlPt {
            get {
                return ResourceManager.GetString("DataOperationMessage_InputCoordWhenControlPt", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NoChangeBM {
            get {
                return ResourceManager.GetString("DataOperationMessage_NoChangeBM", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NoChangeControl {
            get {
                return ResourceManager.GetString("DataOperationMessage_NoChangeControl", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NoDeletableData {
            get {
                return ResourceManager.GetString("DataOperationMessage_NoDeletableData", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NoRecordNoHeight {
            get {
                return ResourceManager.GetString("DataOperationMessage_NoRecordNoHeight", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NotPermitDesignData {
            get {
                return ResourceManager.GetString("DataOperationMessage_NotPermitDesignData", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NotPermitEditDesignData {
            get {
                return ResourceManager.GetString("DataOperationMessage_NotPermitEditDesignData", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NotPermitEditRoadData {
            get {
                return ResourceManager.GetString("DataOperationMessage_NotPermitEditRoadData", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NotPermitRoadData {
            get {
                return ResourceManager.GetString("DataOperationMessage_NotPermitRoadData", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_NotPermitTransData {
            get {
                return ResourceManager.GetString("DataOperationMessage_NotPermitTransData", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_OverWriteSameCoordinate {
            get {
                return ResourceManager.GetString("DataOperationMessage_OverWriteSameCoordinate", resourceCulture);
            }
        }
        
        internal static string DataOperationMessage_UseInOtherMeasure {
            get {
                return ResourceManager.GetString("DataOperationMessage_UseInOtherMeasure", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_End {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_End", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_FromA {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_FromA", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_FromZ {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_FromZ", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_New {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_New", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_Old {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_Old", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_Order {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_Order", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_PointName {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_PointName", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrder_Start {
            get {
                return ResourceManager.GetString("DataOperationSortOrder_Start", resourceCulture);
            }
        }
        
        internal static string DataOperationSortOrderRecord {
            get {
                return ResourceManager.GetString("DataOperationSortOrderRecord", resourceCulture);
            }
        }
        
        internal static string DataOperationSortTab_Attribute {
            get {
                return ResourceManager.GetString("DataOperationSortTab_Attribute", resourceCulture);
            }
        }
        
        internal static string DataOperationSortTab_Order {
            get {
                return ResourceManager.GetString("DataOperationSortTab_Order", resourceCulture);
            }
        }
        
        internal static string DataOperationSortTab_Type {
            get {
                return ResourceManager.GetString("DataOperationSortTab_Type", resourceCulture);
            }
        }
        
        internal static string DataOperationSortType_CurrentPosition {
            get {
                return ResourceManager.GetString("DataOperationSortType_CurrentPosition", resourceCulture);
            }
        }
        
        internal static string DataOperationSortType_HelpMessage {
            get {
                return ResourceManager.GetString("DataOperationSortType_HelpMessage", resourceCulture);
            }
        }
        
        internal static string DataOperationSortType_SearchRange {
            get {
                return ResourceManager.GetString("DataOperationSortType_SearchRange", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorAddToDB {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorAddToDB", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorCalcRoad {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorCalcRoad", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorDeleteToDB {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorDeleteToDB", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorInput {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorInput", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorSameCoordValue {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorSameCoordValue", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorSameName {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorSameName", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorUndefined {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorUndefined", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_ErrorUpdateToDB {
            get {
                return ResourceManager.GetString("DCExceptionMessage_ErrorUpdateToDB", resourceCulture);
            }
        }
        
        internal static string DCExceptionMessage_UserAbort {
            get {
                return ResourceManager.GetString("DCExceptionMessage_UserAbort", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Decision {
            get {
                return ResourceManager.GetStream("Decision", resourceCulture);
            }
        }
        
        internal static string ElementNameClothoid {
            get {
                return ResourceManager.GetString("ElementNameClothoid", resourceCulture);
            }
        }
        
        internal static string ElementNameCurve {
            get {
                return ResourceManager.GetString("ElementNameCurve", resourceCulture);
            }
        }
        
        internal static string ElementNameLine {
            get {
                return ResourceManager.GetString("ElementNameLine", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream end {
            get {
                return ResourceManager.GetStream("end", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream epo {
            get {
                return ResourceManager.GetStream("epo", resourceCulture);
            }
        }
        
        internal static string ErrMes_HAData {
            get {
                return ResourceManager.GetString("ErrMes_HAData", resourceCulture);
            }
        }
        
        internal static string ERRROR_PARAMETER {
            get {
                return ResourceManager.GetString("ERRROR_PARAMETER", resourceCulture);
            }
        }
        
        internal static System.IO.UnmanagedMemoryStream Fail {
            get {
                return ResourceManager.GetStream("Fail", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_CalcScaleFactor {
            get {
                return ResourceManager.GetString("FormCtrlSettings_CalcScaleFactor", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_ItemLimit {
            get {
                return ResourceManager.GetString("FormCtrlSettings_ItemLimit", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_ItemNoLimit {
            get {
                return ResourceManager.GetString("FormCtrlSettings_ItemNoLimit", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffCL {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffCL", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffCross {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffCross", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffDepth {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffDepth", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffDepthMax {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffDepthMax", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffDepthMin {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffDepthMin", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffHeight {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffHeight", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffHeightMax {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffHeightMax", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffHeightMin {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffHeightMin", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffThickness {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffThickness", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffThicknessMax {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffThicknessMax", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffThicknessMin {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffThicknessMin", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffWidth {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffWidth", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffWidthMax {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffWidthMax", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitDiffWidthMin {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitDiffWidthMin", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitSlopeLess {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitSlopeLess", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitSlopeLessCut {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitSlopeLessCut", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitSlopeLessFill {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitSlopeLessFill", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitSlopeOver {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitSlopeOver", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitSlopeOverCut {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitSlopeOverCut", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitSlopeOverFill {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitSlopeOverFill", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_LimitThinHorizontal {
            get {
                return ResourceManager.GetString("FormCtrlSettings_LimitThinHorizontal", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_PointName {
            get {
                return ResourceManager.GetString("FormCtrlSettings_PointName", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_PointNameWay {
            get {
                return ResourceManager.GetString("FormCtrlSettings_PointNameWay", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_PointNameWayHead {
            get {
                return ResourceManager.GetString("FormCtrlSettings_PointNameWayHead", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_PointNameWayNone {
            get {
                return ResourceManager.GetString("FormCtrlSettings_PointNameWayNone", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_PointNameWayTail {
            get {
                return ResourceManager.GetString("FormCtrlSettings_PointNameWayTail", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_StationSetup {
            get {
                return ResourceManager.GetString("FormCtrlSettings_StationSetup", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_StationSetupMaxLength {
            get {
                return ResourceManager.GetString("FormCtrlSettings_StationSetupMaxLength", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_StationSetupMaxLengthWay {
            get {
                return ResourceManager.GetString("FormCtrlSettings_StationSetupMaxLengthWay", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_Tab1 {
            get {
                return ResourceManager.GetString("FormCtrlSettings_Tab1", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_Tab2 {
            get {
                return ResourceManager.GetString("FormCtrlSettings_Tab2", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_Tab3 {
            get {
                return ResourceManager.GetString("FormCtrlSettings_Tab3", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_TabDebug {
            get {
                return ResourceManager.GetString("FormCtrlSettings_TabDebug", resourceCulture);
            }
        }
        
        internal static string FormCtrlSettings_TabJob {
            get {
                return ResourceManager.GetString("FormCtrlSettings_TabJob", resourceCulture);
            }
        }
        
        internal static string FormCtrlView_Check {
            get {
                return ResourceManager.GetString("FormCtrlView_Check", resourceCulture);
            }
        }
        
        internal static string FormCtrlView_DiffPlan {
            get {
                return ResourceManager.GetString("FormCtrlView_DiffPlan", resourceCulture);
            }
        }
        
        internal static string FormCtrlView_DiffRecord {
            get {
                return ResourceManager.GetString("FormCtrlView_DiffRecord", resourceCulture);
            }
        }
        
        internal static string FormCtrlView_DistanceDiff {
            get {
                return ResourceManager.GetString("FormCtrlView_DistanceDiff", resourceCulture);
            }
        }
        
        internal static string FormCtrlView_Measure {
            get {
                return ResourceManager.GetString("FormCtrlView_Measure", resourceCulture);
            }
        }
        
        internal static string FormCtrlView_Plan {
            get {
                return ResourceManager.GetString("FormCtrlView_Plan", resourceCulture);
            }
        }
        
        internal static string FormCtrlView_Record {
            get {
                return ResourceManager.GetString("FormCtrlView_Record", resourceCulture);
            }
        }
        
        internal static string GNSS_MeasureSetting {
            get {
                return ResourceManager.GetString("GNSS_MeasureSetting", resourceCulture);
            }
        }
        
        internal static string GNSSBubbleLimit_Error {
            get {
                return ResourceManager.GetString("GNSSBubbleLimit_Error", resourceCulture);
            }
        }
        
        internal static string GNSSPoleWait {
            get {
                return ResourceManager.GetString("GNSSPoleWait", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_CoordReceive {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_CoordReceive", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_CorrDataNone {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_CorrDataNone", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_CorrDataReceive {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_CorrDataReceive", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_DataNotSynced {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_DataNotSynced", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_InvalidSearchSatellite {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_InvalidSearchSatellite", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_LessThan4SVs {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_LessThan4SVs", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_LessThan5SVs {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_LessThan5SVs", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_NotEnoughL2 {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_NotEnoughL2", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_NotEnoughSatellite {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_NotEnoughSatellite", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_NotEnoughSatelliteData {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_NotEnoughSatelliteData", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_OutOfDeviation {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_OutOfDeviation", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_OutOfPdop {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_OutOfPdop", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverMessage_RadioLinkDown {
            get {
                return ResourceManager.GetString("GNSSRtkRoverMessage_RadioLinkDown", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverRtkType_RTK {
            get {
                return ResourceManager.GetString("GNSSRtkRoverRtkType_RTK", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverRtkType_VRS {
            get {
                return ResourceManager.GetString("GNSSRtkRoverRtkType_VRS", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverSolutionType_Autonomous {
            get {
                return ResourceManager.GetString("GNSSRtkRoverSolutionType_Autonomous", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverSolutionType_Error {
            get {
                return ResourceManager.GetString("GNSSRtkRoverSolutionType_Error", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverSolutionType_Fix {
            get {
                return ResourceManager.GetString("GNSSRtkRoverSolutionType_Fix", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverSolutionType_Float {
            get {
                return ResourceManager.GetString("GNSSRtkRoverSolutionType_Float", resourceCulture);
            }
        }
        
        internal static string GNSSRtkRoverSolutionType_None {
            get {
                return ResourceManager.GetString("GNSSRtkRoverSolutionType_None", resourceCulture);
            }
        }
        
        internal static string HASetupMessage_ClearStationSetup {
            get {
                return ResourceManager.GetString("HASetupMessage_ClearStationSetup", resourceCulture);
            }
        }
        
        internal static string HASetupTitle {
            get {
                return ResourceManager.GetString("HASetupTitle", resourceCulture);
            }
        }
        
        internal static string HASetupTitle_HA0 {
            get {
                return ResourceManager.GetString("HASetupTitle_HA0", resourceCulture);
            }
        }
        
        internal static string HASetupTitle_HAInput {
            get {
                return ResourceManager.GetString("HASetupTitle_HAInput", resourceCulture);
            }
        }
        
        internal static string InstrumentHeight_Way {
            get {
                return ResourceManager.GetString("InstrumentHeight_Way", resourceCulture);
            }
        }
        
        internal static string InstrumentHeight_WayBottomNotch {
            get {
                return ResourceManager.GetString("InstrumentHeight_WayBottomNotch", resourceCulture);
            }
        }
        
        internal static string InstrumentHeight_WayTrueHeight {
            get {
                return ResourceManager.GetString("InstrumentHeight_WayTrueHeight", resourceCulture);
            }
        }
        
        internal static string Items_Ave {
            get {
                return ResourceManager.GetString("Items_Ave", resourceCulture);
            }
        }
        
        internal static string Items_AZ {
            get {
                return ResourceManager.GetString("Items_AZ", resourceCulture);
            }
        }
        
        internal static string Items_Continuance {
            get {
                return ResourceManager.GetString("Items_Continuance", resourceCulture);
            }
        }
        
        internal static string Items_dHA {
            get {
                return ResourceManager.GetString("Items_dHA", resourceCulture);
            }
        }
        
        internal static string Items_HA {
            get {
                return ResourceManager.GetString("Items_HA", resourceCulture);
            }
        }
        
        internal static string Items_HD {
            get {
                return ResourceManager.GetString("Items_HD", resourceCulture);
            }
        }
        
        internal static string Items_HL {
            get {
                return ResourceManager.GetString("Items_HL", resourceCulture);
            }
        }
        
        internal static string Items_Lat {
            get {
                return ResourceManager.GetString("Items_Lat", resourceCulture);
            }
        }
        
        internal static string Items_Lon {
            get {
                return ResourceManager.GetString("Items_Lon", resourceCulture);
            }
        }
        
        internal static string Items_Radiation {
            get {
                return ResourceManager.GetString("Items_Radiation", resourceCulture);
            }
        }
        
        internal static string Items_rGD {
            get {
                return ResourceManager.GetString("Items_rGD", resourceCulture);
            }
        }
        
        internal static string Items_rHA {
            get {
                return ResourceManager.GetString("Items_rHA", resourceCulture);
            }
        }
        
        internal static string Items_rHD {
            get {
                return ResourceManager.GetString("Items_rHD", resourceCulture);
            }
        }
        
        internal static string Items_rSD {
            get {
                return ResourceManager.GetString("Items_rSD", resourceCulture);
            }
        }
        
        internal static string Items_rVD {
            get {
                return ResourceManager.GetString("Items_rVD", resourceCulture);
            }
        }
        
        internal static string Items_rVP {
            get {
                return ResourceManager.GetString("Items_rVP", resourceCulture);
            }
        }
        
        internal static string Items_SD {
            get {
                return ResourceManager.GetString("Items_SD", resourceCulture);
            }
        }
        
        internal static string Items_SD1 {
            get {
                return ResourceManager.GetString("Items_SD1", resourceCulture);
            }
        }
        
        internal static string Items_SD2 {
            get {
                return ResourceManager.GetString("Items_SD2", resourceCulture);
            }
        }
        
        internal static string Items_StakeoutFrontBack {
            get {
                return ResourceManager.GetString("Items_StakeoutFrontBack", resourceCulture);
            }
        }
        
        internal static string Items_StakeoutRightLeft {
            get {
                return ResourceManager.GetString("Items_StakeoutRightLeft", resourceCulture);
            }
        }
        
        internal static string Items_StakeoutUpDown {
            get {
                return ResourceManager.GetString("Items_StakeoutUpDown", resourceCulture);
            }
        }
        
        internal static string Items_VA {
            get {
                return ResourceManager.GetString("Items_VA", resourceCulture);
            }
        }
        
        internal static string Items_VD {
            get {
                return ResourceManager.GetString("Items_VD", resourceCulture);
            }
        }
        
        internal static string Items_VP {
            get {
                return ResourceManager.GetString("Items_VP", resourceCulture);
            }
        }
        
        internal static string Items_WgsHgt {
            get {
                return ResourceManager.GetString("Items_WgsHgt", resourceCulture);
            }
        }
        
        internal static string JobManagerDetail_CRCorrection {
            get {
                return ResourceManager.GetString("JobManagerDetail_CRCorrection", resourceCulture);
            }
        }
        
        internal static string JobManagerDetail_JobName {
            get {
                return ResourceManager.GetString("JobManagerDetail_JobName", resourceCulture);
            }
        }
        
        internal static string JobManagerDetail_JobType {
            get {
                return ResourceManager.GetString("JobManagerDetail_JobType", resourceCulture);
            }
        }
        
        internal static string JobManagerDetail_MapScale {
            get {
                return ResourceManager.GetString("JobManagerDetail_MapScale", resourceCulture);
            }
        }
        
        internal static string JobManagerDetail_ProjectionCorrection {
            get {
                return ResourceManager.GetString("JobManagerDetail_ProjectionCorrection", resourceCulture);
            }
        }
        
        internal static string JobManagerDetail_SchemaVersion {
            get {
                return ResourceManager.GetString("JobManagerDetail_SchemaVersion", resourceCulture);
            }
        }
        
        internal static string JobManagerJobType_Normal {
            get {
                return ResourceManager.GetString("JobManagerJobType_Normal", resourceCulture);
            }
        }
        
        internal static string JobManagerJobType_TSForm {
            get {
                return ResourceManager.GetString("JobManagerJobType_TSForm", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_AlreadyJobChange {
            get {
                return ResourceManager.GetString("JobManagerMessage_AlreadyJobChange", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_AlreadyJobExist {
            get {
                return ResourceManager.GetString("JobManagerMessage_AlreadyJobExist", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_CanNOTImportSchemaVer4 {
            get {
                return ResourceManager.GetString("JobManagerMessage_CanNOTImportSchemaVer4", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_ConfirmImportMsrPntCoord {
            get {
                return ResourceManager.GetString("JobManagerMessage_ConfirmImportMsrPntCoord", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_DifferCurrentAndControl {
            get {
                return ResourceManager.GetString("JobManagerMessage_DifferCurrentAndControl", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_ExceptionDesignData {
            get {
                return ResourceManager.GetString("JobManagerMessage_ExceptionDesignData", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_FailChangeJobName {
            get {
                return ResourceManager.GetString("JobManagerMessage_FailChangeJobName", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_FaildCreateJob {
            get {
                return ResourceManager.GetString("JobManagerMessage_FaildCreateJob", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_LogRepair {
            get {
                return ResourceManager.GetString("JobManagerMessage_LogRepair", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_MissingXmlItem {
            get {
                return ResourceManager.GetString("JobManagerMessage_MissingXmlItem", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_NotPermitChangeNameOfSelectJob {
            get {
                return ResourceManager.GetString("JobManagerMessage_NotPermitChangeNameOfSelectJob", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_NotPermitDeleteOfSelectJob {
            get {
                return ResourceManager.GetString("JobManagerMessage_NotPermitDeleteOfSelectJob", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_NotPermitSelectControlJob {
            get {
                return ResourceManager.GetString("JobManagerMessage_NotPermitSelectControlJob", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_NotPermitSetControlOfSelectJob {
            get {
                return ResourceManager.GetString("JobManagerMessage_NotPermitSetControlOfSelectJob", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_ScaleCorrFailCalc {
            get {
                return ResourceManager.GetString("JobManagerMessage_ScaleCorrFailCalc", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_ScaleCorrOtherOne {
            get {
                return ResourceManager.GetString("JobManagerMessage_ScaleCorrOtherOne", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_ScaleCorrOverRange {
            get {
                return ResourceManager.GetString("JobManagerMessage_ScaleCorrOverRange", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_SetControlJob {
            get {
                return ResourceManager.GetString("JobManagerMessage_SetControlJob", resourceCulture);
            }
        }
        
        internal static string JobManagerMessage_StopControlJob {
            get {
                return ResourceManager.GetString("JobManagerMessage_StopControlJob", resourceCulture);
            }
        }
        
        internal static string JobManagerPointDspStyle_CumulativeDist {
            get {
                return ResourceManager.GetString("JobManagerPointDspStyle_CumulativeDist", resourceCulture);
            }
        }
    }
}
