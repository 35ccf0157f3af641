namespace ObveDex.Mobile.App.Properties {
    using System;

    internal partial class Resources {
        internal static System.String SurveyScan_DensityType {
            get {
                return ResourceManager.GetString("SurveyScan_DensityType", resourceCulture);
            }
        }
        internal static System.String SurveyScan_FrameType {
            get {
                return ResourceManager.GetString("SurveyScan_FrameType", resourceCulture);
            }
        }
        internal static System.String SurveyScan_Length {
            get {
                return ResourceManager.GetString("SurveyScan_Length", resourceCulture);
            }
        }
        internal static System.String SurveyScan_PanoramaType {
            get {
                return ResourceManager.GetString("SurveyScan_PanoramaType", resourceCulture);
            }
        }
        internal static System.String SurveyScan_TotalPoints {
            get {
                return ResourceManager.GetString("SurveyScan_TotalPoints", resourceCulture);
            }
        }
        internal static System.String SurveyScanDensityType_Coarse {
            get {
                return ResourceManager.GetString("SurveyScanDensityType_Coarse", resourceCulture);
            }
        }
        internal static System.String SurveyScanDensityType_Fine {
            get {
                return ResourceManager.GetString("SurveyScanDensityType_Fine", resourceCulture);
            }
        }
        internal static System.String SurveyScanDensityType_Standard {
            get {
                return ResourceManager.GetString("SurveyScanDensityType_Standard", resourceCulture);
            }
        }
        internal static System.String SurveyScanDensityType_Superfine {
            get {
                return ResourceManager.GetString("SurveyScanDensityType_Superfine", resourceCulture);
            }
        }
        internal static System.String SurveyScanFrameType_Dome {
            get {
                return ResourceManager.GetString("SurveyScanFrameType_Dome", resourceCulture);
            }
        }
        internal static System.String SurveyScanFrameType_FullDome {
            get {
                return ResourceManager.GetString("SurveyScanFrameType_FullDome", resourceCulture);
            }
        }
        internal static System.String SurveyScanFrameType_Polygonal {
            get {
                return ResourceManager.GetString("SurveyScanFrameType_Polygonal", resourceCulture);
            }
        }
        internal static System.String SurveyScanFrameType_Rectangular {
            get {
                return ResourceManager.GetString("SurveyScanFrameType_Rectangular", resourceCulture);
            }
        }
        internal static System.String SurveyScanFrameType_Ring {
            get {
                return ResourceManager.GetString("SurveyScanFrameType_Ring", resourceCulture);
            }
        }
        internal static System.String SurveyScanHelpMessage_CalcPointDistance {
            get {
                return ResourceManager.GetString("SurveyScanHelpMessage_CalcPointDistance", resourceCulture);
            }
        }
        internal static System.String SurveyScanHelpMessage_CalcScan {
            get {
                return ResourceManager.GetString("SurveyScanHelpMessage_CalcScan", resourceCulture);
            }
        }
        internal static System.String SurveyScanMenuItem_Delete {
            get {
                return ResourceManager.GetString("SurveyScanMenuItem_Delete", resourceCulture);
            }
        }
        internal static System.String SurveyScanMenuItem_DeleteAll {
            get {
                return ResourceManager.GetString("SurveyScanMenuItem_DeleteAll", resourceCulture);
            }
        }
        internal static System.String SurveyScanMenuItem_Reverse {
            get {
                return ResourceManager.GetString("SurveyScanMenuItem_Reverse", resourceCulture);
            }
        }
        internal static System.String SurveyScanMessage_CancelByTimeout {
            get {
                return ResourceManager.GetString("SurveyScanMessage_CancelByTimeout", resourceCulture);
            }
        }
        internal static System.String SurveyScanMessage_FailedCancel {
            get {
                return ResourceManager.GetString("SurveyScanMessage_FailedCancel", resourceCulture);
            }
        }
        internal static System.String SurveyScanMessage_FailedPanorama {
            get {
                return ResourceManager.GetString("SurveyScanMessage_FailedPanorama", resourceCulture);
            }
        }
        internal static System.String SurveyScanMessage_FailedScan {
            get {
                return ResourceManager.GetString("SurveyScanMessage_FailedScan", resourceCulture);
            }
        }
        internal static System.String SurveyScanMessage_NotSurported {
            get {
                return ResourceManager.GetString("SurveyScanMessage_NotSurported", resourceCulture);
            }
        }
        internal static System.String SurveyScanMessage_SaveData {
            get {
                return ResourceManager.GetString("SurveyScanMessage_SaveData", resourceCulture);
            }
        }
        internal static System.String SurveyScanMessage_SetScanRange {
            get {
                return ResourceManager.GetString("SurveyScanMessage_SetScanRange", resourceCulture);
            }
        }
        internal static System.String SurveyScanPanoramaType_None {
            get {
                return ResourceManager.GetString("SurveyScanPanoramaType_None", resourceCulture);
            }
        }
        internal static System.String SurveyScanPanoramaType_Telephoto {
            get {
                return ResourceManager.GetString("SurveyScanPanoramaType_Telephoto", resourceCulture);
            }
        }
        internal static System.String SurveyScanPanoramaType_WideAngle {
            get {
                return ResourceManager.GetString("SurveyScanPanoramaType_WideAngle", resourceCulture);
            }
        }
        internal static System.String SurveyScanProgress_DataPanorama {
            get {
                return ResourceManager.GetString("SurveyScanProgress_DataPanorama", resourceCulture);
            }
        }
        internal static System.String SurveyScanProgress_MessagePanorama {
            get {
                return ResourceManager.GetString("SurveyScanProgress_MessagePanorama", resourceCulture);
            }
        }
        internal static System.String SurveyScanProgress_MessageScan {
            get {
                return ResourceManager.GetString("SurveyScanProgress_MessageScan", resourceCulture);
            }
        }
        internal static System.String SurveyScanProgress_TitlePanorama {
            get {
                return ResourceManager.GetString("SurveyScanProgress_TitlePanorama", resourceCulture);
            }
        }
        internal static System.String SurveyScanProgress_TitleScan {
            get {
                return ResourceManager.GetString("SurveyScanProgress_TitleScan", resourceCulture);
            }
        }
        internal static System.String SurveyScanRange_Degree {
            get {
                return ResourceManager.GetString("SurveyScanRange_Degree", resourceCulture);
            }
        }
        internal static System.String SurveyScanRange_HelpMessage {
            get {
                return ResourceManager.GetString("SurveyScanRange_HelpMessage", resourceCulture);
            }
        }
        internal static System.String SurveyScanRange_Max {
            get {
                return ResourceManager.GetString("SurveyScanRange_Max", resourceCulture);
            }
        }
        internal static System.String SurveyScanRange_Min {
            get {
                return ResourceManager.GetString("SurveyScanRange_Min", resourceCulture);
            }
        }
        internal static System.String SurveyScanRange_Range {
            get {
                return ResourceManager.GetString("SurveyScanRange_Range", resourceCulture);
            }
        }
        internal static System.String SurveyScanRange_SetDegree {
            get {
                return ResourceManager.GetString("SurveyScanRange_SetDegree", resourceCulture);
            }
        }
        internal static System.String SurveyScanRange_Title {
            get {
                return ResourceManager.GetString("SurveyScanRange_Title", resourceCulture);
            }
        }
        internal static System.String SurveyScanSettings_CheckThumbnail {
            get {
                return ResourceManager.GetString("SurveyScanSettings_CheckThumbnail", resourceCulture);
            }
        }
        internal static System.String SurveyScanSettings_FixedExposure {
            get {
                return ResourceManager.GetString("SurveyScanSettings_FixedExposure", resourceCulture);
            }
        }
        internal static System.String SurveyScanSettings_FixedExposureAuto {
            get {
                return ResourceManager.GetString("SurveyScanSettings_FixedExposureAuto", resourceCulture);
            }
        }
        internal static System.String SurveyScanSettings_FixedExposureFixed {
            get {
                return ResourceManager.GetString("SurveyScanSettings_FixedExposureFixed", resourceCulture);
            }
        }
        internal static System.String SurveyScanSettings_PanoramaOverlap {
            get {
                return ResourceManager.GetString("SurveyScanSettings_PanoramaOverlap", resourceCulture);
            }
        }
        internal static System.String SurveyScanSettings_Title {
            get {
                return ResourceManager.GetString("SurveyScanSettings_Title", resourceCulture);
            }
        }
        internal static System.String SurveySurface_DispSettings {
            get {
                return ResourceManager.GetString("SurveySurface_DispSettings", resourceCulture);
            }
        }
        internal static System.String SurveySurface_HeightDiff {
            get {
                return ResourceManager.GetString("SurveySurface_HeightDiff", resourceCulture);
            }
        }
        internal static System.String SurveySurface_HeightMeasured {
            get {
                return ResourceManager.GetString("SurveySurface_HeightMeasured", resourceCulture);
            }
        }
        internal static System.String SurveySurface_HeightTheory {
            get {
                return ResourceManager.GetString("SurveySurface_HeightTheory", resourceCulture);
            }
        }
        internal static System.String SurveySurface_MeasuredPoint {
            get {
                return ResourceManager.GetString("SurveySurface_MeasuredPoint", resourceCulture);
            }
        }
        internal static System.String SurveySurface_ReadError_Common {
            get {
                return ResourceManager.GetString("SurveySurface_ReadError_Common", resourceCulture);
            }
        }
        internal static System.String SurveySurface_ReadError_ReachMaxNumber {
            get {
                return ResourceManager.GetString("SurveySurface_ReadError_ReachMaxNumber", resourceCulture);
            }
        }
        internal static System.String SurveySurface_Torerance {
            get {
                return ResourceManager.GetString("SurveySurface_Torerance", resourceCulture);
            }
        }
        internal static System.String SurveySurface_ToreranceMax {
            get {
                return ResourceManager.GetString("SurveySurface_ToreranceMax", resourceCulture);
            }
        }
        internal static System.String SurveySurface_ToreranceMin {
            get {
                return ResourceManager.GetString("SurveySurface_ToreranceMin", resourceCulture);
            }
        }
        internal static System.String SurveySurfaceSettings_Title {
            get {
                return ResourceManager.GetString("SurveySurfaceSettings_Title", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_Baikaku {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_Baikaku", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_Baikakusa {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_Baikakusa", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_CheckKodoJosu60 {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_CheckKodoJosu60", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_HKakusa {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_HKakusa", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_Kakusa {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_Kakusa", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_Kansokusa {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_Kansokusa", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_KoudoJosu {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_KoudoJosu", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_KoudoJosusa {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_KoudoJosusa", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_LevelSurvey {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_LevelSurvey", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_Limit {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_Limit", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_SdDokuteiNum {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_SdDokuteiNum", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_SdSetNum {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_SdSetNum", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_SetkanKakusa {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_SetkanKakusa", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_SetnaiKakusa {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_SetnaiKakusa", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_TkSurveyType {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_TkSurveyType", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_Traverse {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_Traverse", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_TraverseNumH {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_TraverseNumH", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_TraverseNumV {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_TraverseNumV", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseDetail_UseSD {
            get {
                return ResourceManager.GetString("SurveyTraverseDetail_UseSD", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMenuItem_AutoMsrStart {
            get {
                return ResourceManager.GetString("SurveyTraverseMenuItem_AutoMsrStart", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMenuItem_AutoMsrStop {
            get {
                return ResourceManager.GetString("SurveyTraverseMenuItem_AutoMsrStop", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMenuItem_Flip {
            get {
                return ResourceManager.GetString("SurveyTraverseMenuItem_Flip", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMenuItem_ToResults {
            get {
                return ResourceManager.GetString("SurveyTraverseMenuItem_ToResults", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMessage_BeginReMeasure {
            get {
                return ResourceManager.GetString("SurveyTraverseMessage_BeginReMeasure", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMessage_InputBSName {
            get {
                return ResourceManager.GetString("SurveyTraverseMessage_InputBSName", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMessage_InputStationName {
            get {
                return ResourceManager.GetString("SurveyTraverseMessage_InputStationName", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMessage_NoMoreCreateDirection {
            get {
                return ResourceManager.GetString("SurveyTraverseMessage_NoMoreCreateDirection", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMessage_NotAutoMeasure {
            get {
                return ResourceManager.GetString("SurveyTraverseMessage_NotAutoMeasure", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMessage_numHError {
            get {
                return ResourceManager.GetString("SurveyTraverseMessage_numHError", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseMessage_numVError {
            get {
                return ResourceManager.GetString("SurveyTraverseMessage_numVError", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseSdDokuteiNum_1 {
            get {
                return ResourceManager.GetString("SurveyTraverseSdDokuteiNum_1", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseSdDokuteiNum_2 {
            get {
                return ResourceManager.GetString("SurveyTraverseSdDokuteiNum_2", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseSdSetNum_1 {
            get {
                return ResourceManager.GetString("SurveyTraverseSdSetNum_1", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseSdSetNum_2 {
            get {
                return ResourceManager.GetString("SurveyTraverseSdSetNum_2", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseSettModel_User1 {
            get {
                return ResourceManager.GetString("SurveyTraverseSettModel_User1", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseSettModel_User2 {
            get {
                return ResourceManager.GetString("SurveyTraverseSettModel_User2", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTitle_AutoMsr {
            get {
                return ResourceManager.GetString("SurveyTraverseTitle_AutoMsr", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTitle_Face1 {
            get {
                return ResourceManager.GetString("SurveyTraverseTitle_Face1", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTitle_Face2 {
            get {
                return ResourceManager.GetString("SurveyTraverseTitle_Face2", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTitle_Results {
            get {
                return ResourceManager.GetString("SurveyTraverseTitle_Results", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTitle_ResultsDiff {
            get {
                return ResourceManager.GetString("SurveyTraverseTitle_ResultsDiff", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTitle_Settings {
            get {
                return ResourceManager.GetString("SurveyTraverseTitle_Settings", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTkSurveyType_Brder {
            get {
                return ResourceManager.GetString("SurveyTraverseTkSurveyType_Brder", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTkSurveyType_Radial {
            get {
                return ResourceManager.GetString("SurveyTraverseTkSurveyType_Radial", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTkSurveyType_Traverse {
            get {
                return ResourceManager.GetString("SurveyTraverseTkSurveyType_Traverse", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTraverse_NextTo {
            get {
                return ResourceManager.GetString("SurveyTraverseTraverse_NextTo", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTraverseNum_1 {
            get {
                return ResourceManager.GetString("SurveyTraverseTraverseNum_1", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTraverseNum_2 {
            get {
                return ResourceManager.GetString("SurveyTraverseTraverseNum_2", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTraverseNum_3 {
            get {
                return ResourceManager.GetString("SurveyTraverseTraverseNum_3", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTraverseNum_Count {
            get {
                return ResourceManager.GetString("SurveyTraverseTraverseNum_Count", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTraverseNum_CountReMsr {
            get {
                return ResourceManager.GetString("SurveyTraverseTraverseNum_CountReMsr", resourceCulture);
            }
        }
        internal static System.String SurveyTraverseTraverseNum_Half {
            get {
                return ResourceManager.GetString("SurveyTraverseTraverseNum_Half", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionSubMenuCoord_Help {
            get {
                return ResourceManager.GetString("SurveyXSectionSubMenuCoord_Help", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionSubMenuRoad_Help1 {
            get {
                return ResourceManager.GetString("SurveyXSectionSubMenuRoad_Help1", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionSubMenuRoad_Help2 {
            get {
                return ResourceManager.GetString("SurveyXSectionSubMenuRoad_Help2", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionSubMenuWidth_Help {
            get {
                return ResourceManager.GetString("SurveyXSectionSubMenuWidth_Help", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_BSType {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_BSType", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_Direction {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_Direction", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_DirectionBSLeft {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_DirectionBSLeft", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_DirectionBSRight {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_DirectionBSRight", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_DirectionInstrumentLeft {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_DirectionInstrumentLeft", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_DirectionInstrumentRight {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_DirectionInstrumentRight", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_HeightRefCoord {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_HeightRefCoord", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_HeightRefCoordType {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_HeightRefCoordType", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_HeightStakeBS {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_HeightStakeBS", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_HeightStakeInstrument {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_HeightStakeInstrument", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_InstPosition {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_InstPosition", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_InstPositionOther {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_InstPositionOther", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_InstPositionXSection {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_InstPositionXSection", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_MeasureSettings {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_MeasureSettings", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointType {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointType", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypeBenchMark {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypeBenchMark", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypeCenter {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypeCenter", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypeContinious {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypeContinious", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypePole {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypePole", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypePrev {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypePrev", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypeRegular {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypeRegular", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypeTP {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypeTP", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypeTurningPoint {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypeTurningPoint", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PointTypeWidth {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PointTypeWidth", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_PoleManage {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_PoleManage", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_StationChange {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_StationChange", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_StationNextXSection {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_StationNextXSection", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidth_TPSelect {
            get {
                return ResourceManager.GetString("SurveyXSectionWidth_TPSelect", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_DupulicateXSection {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_DupulicateXSection", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_EndSurvey {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_EndSurvey", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_EndSurveyCenter {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_EndSurveyCenter", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_EndSurveyStation {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_EndSurveyStation", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_NoMoreCreateTP {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_NoMoreCreateTP", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_NotDeleteBMPoint {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_NotDeleteBMPoint", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_NotDeleteBS {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_NotDeleteBS", resourceCulture);
            }
        }
        internal static System.String SurveyXSectionWidthMessage_NotDeleteRefPoint {
            get {
                return ResourceManager.GetString("SurveyXSectionWidthMessage_NotDeleteRefPoint", resourceCulture);
            }
        }
        internal static System.String SynchronizerDetail_Service {
            get {
                return ResourceManager.GetString("SynchronizerDetail_Service", resourceCulture);
            }
        }
        internal static System.String SynchronizerDetail_TCCDeviceName {
            get {
                return ResourceManager.GetString("SynchronizerDetail_TCCDeviceName", resourceCulture);
            }
        }
        internal static System.String SynchronizerDetail_TCCOrganization {
            get {
                return ResourceManager.GetString("SynchronizerDetail_TCCOrganization", resourceCulture);
            }
        }
        internal static System.String SynchronizerDetail_TCCWorkGroup {
            get {
                return ResourceManager.GetString("SynchronizerDetail_TCCWorkGroup", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_AlreadySynced {
            get {
                return ResourceManager.GetString("SynchronizerMessage_AlreadySynced", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_ConflictFile {
            get {
                return ResourceManager.GetString("SynchronizerMessage_ConflictFile", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_FaileSynchroFile {
            get {
                return ResourceManager.GetString("SynchronizerMessage_FaileSynchroFile", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_InvalidConnect {
            get {
                return ResourceManager.GetString("SynchronizerMessage_InvalidConnect", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_LoginFaile {
            get {
                return ResourceManager.GetString("SynchronizerMessage_LoginFaile", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_NoSynchroFile {
            get {
                return ResourceManager.GetString("SynchronizerMessage_NoSynchroFile", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_NotUseNetwork {
            get {
                return ResourceManager.GetString("SynchronizerMessage_NotUseNetwork", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_SelectSynchroFile {
            get {
                return ResourceManager.GetString("SynchronizerMessage_SelectSynchroFile", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_SelectSynchroJob {
            get {
                return ResourceManager.GetString("SynchronizerMessage_SelectSynchroJob", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_SynchroAlreadyThisFile {
            get {
                return ResourceManager.GetString("SynchronizerMessage_SynchroAlreadyThisFile", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_SynchroThisFile {
            get {
                return ResourceManager.GetString("SynchronizerMessage_SynchroThisFile", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_TCCInput {
            get {
                return ResourceManager.GetString("SynchronizerMessage_TCCInput", resourceCulture);
            }
        }
        internal static System.String SynchronizerMessage_WriteTCCDeviceID {
            get {
                return ResourceManager.GetString("SynchronizerMessage_WriteTCCDeviceID", resourceCulture);
            }
        }
        internal static System.String SynchronizerServiceType_Connect {
            get {
                return ResourceManager.GetString("SynchronizerServiceType_Connect", resourceCulture);
            }
        }
        internal static System.String SynchronizerServiceType_Device {
            get {
                return ResourceManager.GetString("SynchronizerServiceType_Device", resourceCulture);
            }
        }
        internal static System.String SynchronizerServiceType_TCC {
            get {
                return ResourceManager.GetString("SynchronizerServiceType_TCC", resourceCulture);
            }
        }
        internal static System.String SynchronizerSyncAction_Conflict {
            get {
                return ResourceManager.GetString("SynchronizerSyncAction_Conflict", resourceCulture);
            }
        }
        internal static System.String SynchronizerSyncAction_Local {
            get {
                return ResourceManager.GetString("SynchronizerSyncAction_Local", resourceCulture);
            }
        }
        internal static System.String SynchronizerSyncAction_Remote {
            get {
                return ResourceManager.GetString("SynchronizerSyncAction_Remote", resourceCulture);
            }
        }
        internal static System.String SynchronizerSyncAction_Sync {
            get {
                return ResourceManager.GetString("SynchronizerSyncAction_Sync", resourceCulture);
            }
        }
        internal static System.String SynchronizerTitle_Settings {
            get {
                return ResourceManager.GetString("SynchronizerTitle_Settings", resourceCulture);
            }
        }
        internal static System.IO.UnmanagedMemoryStream Tap {
            get {
                object obj = ResourceManager.GetObject("Tap", resourceCulture);
                return ((System.IO.UnmanagedMemoryStream)(obj));
            }
        }
        internal static System.String TargetSet_Accuracy {
            get {
                return ResourceManager.GetString("TargetSet_Accuracy", resourceCulture);
            }
        }
        internal static System.String TargetSet_AccuracyAccurate {
            get {
                return ResourceManager.GetString("TargetSet_AccuracyAccurate", resourceCulture);
            }
        }
        internal static System.String TargetSet_AccuracyCoarse {
            get {
                return ResourceManager.GetString("TargetSet_AccuracyCoarse", resourceCulture);
            }
        }
    }
}
