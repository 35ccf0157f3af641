namespace ObveDex.Mobile.App.Properties {
    internal partial class Resources {
        /// <summary>
        /// The lookup key must match the resx entry name character for character, because
        /// ResourceManager compares names case-sensitively by default. A mismatch does not throw;
        /// the property just returns null. resourceCulture is read on every get, so a change to it
        /// takes effect on the next access with no caching here. While it is null, the lookup uses
        /// the thread's CurrentUICulture and falls back to the neutral resources.
        /// </summary>
        internal static string StakeoutOffset_DiffHeightInput {
            get {
                // GetString throws InvalidOperationException if an entry with this name holds a
                // non-string value, so keep the resx entry typed as a string.
                return ResourceManager.GetString("StakeoutOffset_DiffHeightInput", resourceCulture);
            }
        }

        internal static string StakeoutOffset_HA_X {
            get {
                return ResourceManager.GetString("StakeoutOffset_HA_X", resourceCulture);
            }
        }

        internal static string StakeoutOffset_OffsetPrmTitle {
            get {
                return ResourceManager.GetString("StakeoutOffset_OffsetPrmTitle", resourceCulture);
            }
        }

        internal static string StakeoutOffset_P1HeightConst {
            get {
                return ResourceManager.GetString("StakeoutOffset_P1HeightConst", resourceCulture);
            }
        }

        internal static string StakeoutOffset_VOffsetPrmTitle {
            get {
                return ResourceManager.GetString("StakeoutOffset_VOffsetPrmTitle", resourceCulture);
            }
        }

        internal static string StakeoutOffset_WidthRL {
            get {
                return ResourceManager.GetString("StakeoutOffset_WidthRL", resourceCulture);
            }
        }

        internal static string StakeoutOffsetMessage_CurveHorizontal {
            get {
                return ResourceManager.GetString("StakeoutOffsetMessage_CurveHorizontal", resourceCulture);
            }
        }

        internal static string StakeoutOffsetMessage_CurveLongerThanRadius {
            get {
                return ResourceManager.GetString("StakeoutOffsetMessage_CurveLongerThanRadius", resourceCulture);
            }
        }

        internal static string StakeoutOffsetMessage_CurveMaxArcLength {
            get {
                return ResourceManager.GetString("StakeoutOffsetMessage_CurveMaxArcLength", resourceCulture);
            }
        }

        /// <summary>
        /// "HearPin" is part of the key as written and must not be respelled, or the lookup returns
        /// null.
        /// </summary>
        internal static string StakeoutOffsetMessage_CurveResultsHearPinError {
            get {
                return ResourceManager.GetString("StakeoutOffsetMessage_CurveResultsHearPinError", resourceCulture);
            }
        }

        internal static string StakeoutOffsetMessage_CurveResultsHearPinQuestion {
            get {
                return ResourceManager.GetString("StakeoutOffsetMessage_CurveResultsHearPinQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// The "120" is part of the key name only. Any limit the message describes is enforced by
        /// calling code, not by this accessor.
        /// </summary>
        internal static string StakeoutOffsetMessage_CurveResultsIHOver120 {
            get {
                return ResourceManager.GetString("StakeoutOffsetMessage_CurveResultsIHOver120", resourceCulture);
            }
        }

        internal static string StakeoutOffsetMessage_CurveResultsShiftPt2 {
            get {
                return ResourceManager.GetString("StakeoutOffsetMessage_CurveResultsShiftPt2", resourceCulture);
            }
        }

        internal static string StakeoutResult_DiffCoord {
            get {
                return ResourceManager.GetString("StakeoutResult_DiffCoord", resourceCulture);
            }
        }

        internal static string StakeoutResult_Title {
            get {
                return ResourceManager.GetString("StakeoutResult_Title", resourceCulture);
            }
        }

        internal static string StakeoutRoad_PointLeft {
            get {
                return ResourceManager.GetString("StakeoutRoad_PointLeft", resourceCulture);
            }
        }

        internal static string StakeoutRoad_PointRight {
            get {
                return ResourceManager.GetString("StakeoutRoad_PointRight", resourceCulture);
            }
        }

        internal static string StakeoutRoad_VPfromCenter {
            get {
                return ResourceManager.GetString("StakeoutRoad_VPfromCenter", resourceCulture);
            }
        }

        internal static string StakeoutSubMenu_DivisionCircle {
            get {
                return ResourceManager.GetString("StakeoutSubMenu_DivisionCircle", resourceCulture);
            }
        }

        internal static string StakeoutSubMenu_DivisionCurve {
            get {
                return ResourceManager.GetString("StakeoutSubMenu_DivisionCurve", resourceCulture);
            }
        }

        internal static string StakeoutSubMenu_DivisionLine {
            get {
                return ResourceManager.GetString("StakeoutSubMenu_DivisionLine", resourceCulture);
            }
        }

        internal static string StakeoutSubMenu_OffsetCurve {
            get {
                return ResourceManager.GetString("StakeoutSubMenu_OffsetCurve", resourceCulture);
            }
        }

        internal static string StakeoutSubMenu_OffsetLine {
            get {
                return ResourceManager.GetString("StakeoutSubMenu_OffsetLine", resourceCulture);
            }
        }

        internal static string StationDetail_BMMsrTitleMessage {
            get {
                return ResourceManager.GetString("StationDetail_BMMsrTitleMessage", resourceCulture);
            }
        }

        internal static string StationDetail_BMPoint {
            get {
                return ResourceManager.GetString("StationDetail_BMPoint", resourceCulture);
            }
        }

        internal static string StationDetail_BSAngle {
            get {
                return ResourceManager.GetString("StationDetail_BSAngle", resourceCulture);
            }
        }

        internal static string StationDetail_BSName {
            get {
                return ResourceManager.GetString("StationDetail_BSName", resourceCulture);
            }
        }

        internal static string StationDetail_BSPoint {
            get {
                return ResourceManager.GetString("StationDetail_BSPoint", resourceCulture);
            }
        }

        internal static string StationDetail_BSPointFirstPt {
            get {
                return ResourceManager.GetString("StationDetail_BSPointFirstPt", resourceCulture);
            }
        }

        internal static string StationDetail_BSPointLastPt {
            get {
                return ResourceManager.GetString("StationDetail_BSPointLastPt", resourceCulture);
            }
        }

        internal static string StationDetail_CoordBS {
            get {
                return ResourceManager.GetString("StationDetail_CoordBS", resourceCulture);
            }
        }

        internal static string StationDetail_CoordInstrument {
            get {
                return ResourceManager.GetString("StationDetail_CoordInstrument", resourceCulture);
            }
        }

        internal static string StationDetail_DeltaF1F2 {
            get {
                return ResourceManager.GetString("StationDetail_DeltaF1F2", resourceCulture);
            }
        }

        internal static string StationDetail_DiffHD {
            get {
                return ResourceManager.GetString("StationDetail_DiffHD", resourceCulture);
            }
        }

        internal static string StationDetail_DiffVD {
            get {
                return ResourceManager.GetString("StationDetail_DiffVD", resourceCulture);
            }
        }

        internal static string StationDetail_DiffXY {
            get {
                return ResourceManager.GetString("StationDetail_DiffXY", resourceCulture);
            }
        }

        internal static string StationDetail_DiffZ {
            get {
                return ResourceManager.GetString("StationDetail_DiffZ", resourceCulture);
            }
        }

        /// <summary>
        /// This key and StationDetail_ErrorHA below differ only by an underscore. They are separate
        /// entries, and each needs its own translation in every culture.
        /// </summary>
        internal static string StationDetail_Error_HA {
            get {
                return ResourceManager.GetString("StationDetail_Error_HA", resourceCulture);
            }
        }

        internal static string StationDetail_ErrorE {
            get {
                return ResourceManager.GetString("StationDetail_ErrorE", resourceCulture);
            }
        }

        /// <summary>
        /// This is separate from StationDetail_Error_HA above; editing one text leaves the other
        /// unchanged.
        /// </summary>
        internal static string StationDetail_ErrorHA {
            get {
                return ResourceManager.GetString("StationDetail_ErrorHA", resourceCulture);
            }
        }

        internal static string StationDetail_ErrorHD {
            get {
                return ResourceManager.GetString("StationDetail_ErrorHD", resourceCulture);
            }
        }

        internal static string StationDetail_ErrorN {
            get {
                return ResourceManager.GetString("StationDetail_ErrorN", resourceCulture);
            }
        }

        internal static string StationDetail_ErrorVD {
            get {
                return ResourceManager.GetString("StationDetail_ErrorVD", resourceCulture);
            }
        }

        internal static string StationDetail_ErrorX {
            get {
                return ResourceManager.GetString("StationDetail_ErrorX", resourceCulture);
            }
        }

        internal static string StationDetail_ErrorY {
            get {
                return ResourceManager.GetString("StationDetail_ErrorY", resourceCulture);
            }
        }

        internal static string StationDetail_ErrorZ {
            get {
                return ResourceManager.GetString("StationDetail_ErrorZ", resourceCulture);
            }
        }

        internal static string StationDetail_Height_HI {
            get {
                return ResourceManager.GetString("StationDetail_Height_HI", resourceCulture);
            }
        }

        internal static string StationDetail_HeightBSTarget {
            get {
                return ResourceManager.GetString("StationDetail_HeightBSTarget", resourceCulture);
            }
        }

        internal static string StationDetail_HeightInstrument {
            get {
                return ResourceManager.GetString("StationDetail_HeightInstrument", resourceCulture);
            }
        }

        internal static string StationDetail_ResectionPoint {
            get {
                return ResourceManager.GetString("StationDetail_ResectionPoint", resourceCulture);
            }
        }

        internal static string StationDetail_Sigma {
            get {
                return ResourceManager.GetString("StationDetail_Sigma", resourceCulture);
            }
        }

        internal static string StationDetail_StationName {
            get {
                return ResourceManager.GetString("StationDetail_StationName", resourceCulture);
            }
        }

        internal static string StationKnowLine_Type {
            get {
                return ResourceManager.GetString("StationKnowLine_Type", resourceCulture);
            }
        }

        internal static string StationKnowPointCalc_Type {
            get {
                return ResourceManager.GetString("StationKnowPointCalc_Type", resourceCulture);
            }
        }

        internal static string StationKnowPointWay_Coordinate {
            get {
                return ResourceManager.GetString("StationKnowPointWay_Coordinate", resourceCulture);
            }
        }

        internal static string StationKnowPointWay_Horizontal {
            get {
                return ResourceManager.GetString("StationKnowPointWay_Horizontal", resourceCulture);
            }
        }

        internal static string StationKnowPointWay_Type {
            get {
                return ResourceManager.GetString("StationKnowPointWay_Type", resourceCulture);
            }
        }

        /// <summary>
        /// The property name must stay identical to the key spelling, since callers and the resx
        /// both refer to it as written.
        /// </summary>
        internal static string StationMeesage_OverSlopeDistanceKnown {
            get {
                return ResourceManager.GetString("StationMeesage_OverSlopeDistanceKnown", resourceCulture);
            }
        }

        internal static string StationMessage_BSCheck {
            get {
                return ResourceManager.GetString("StationMessage_BSCheck", resourceCulture);
            }
        }

        internal static string StationMessage_CalcErrorOver {
            get {
                return ResourceManager.GetString("StationMessage_CalcErrorOver", resourceCulture);
            }
        }

        internal static string StationMessage_ChangeBSWayToCoordinate {
            get {
                return ResourceManager.GetString("StationMessage_ChangeBSWayToCoordinate", resourceCulture);
            }
        }

        internal static string StationMessage_Complete {
            get {
                return ResourceManager.GetString("StationMessage_Complete", resourceCulture);
            }
        }

        internal static string StationMessage_FailedBSAngle {
            get {
                return ResourceManager.GetString("StationMessage_FailedBSAngle", resourceCulture);
            }
        }

        internal static string StationMessage_FailedHASetting {
            get {
                return ResourceManager.GetString("StationMessage_FailedHASetting", resourceCulture);
            }
        }

        internal static string StationMessage_InputInstHeight {
            get {
                return ResourceManager.GetString("StationMessage_InputInstHeight", resourceCulture);
            }
        }

        internal static string StationMessage_MeasureFace1 {
            get {
                return ResourceManager.GetString("StationMessage_MeasureFace1", resourceCulture);
            }
        }

        internal static string StationMessage_MeasureFace2 {
            get {
                return ResourceManager.GetString("StationMessage_MeasureFace2", resourceCulture);
            }
        }

        internal static string StationMessage_NoMoreSelectCoord {
            get {
                return ResourceManager.GetString("StationMessage_NoMoreSelectCoord", resourceCulture);
            }
        }

        internal static string StationMessage_NotComplete {
            get {
                return ResourceManager.GetString("StationMessage_NotComplete", resourceCulture);
            }
        }

        /// <summary>
        /// This and StationMessage_NotHgtData_NotGo are two distinct texts for the same
        /// missing-height case. Callers choose between them, so both must exist in each language.
        /// </summary>
        internal static string StationMessage_NotHgtData_Go {
            get {
                return ResourceManager.GetString("StationMessage_NotHgtData_Go", resourceCulture);
            }
        }

        internal static string StationMessage_NotHgtData_NotGo {
            get {
                return ResourceManager.GetString("StationMessage_NotHgtData_NotGo", resourceCulture);
            }
        }

        internal static string StationMessage_NotPossible_FormCtrlMsr {
            get {
                return ResourceManager.GetString("StationMessage_NotPossible_FormCtrlMsr", resourceCulture);
            }
        }

        internal static string StationMessage_NotReceivedStationInfo {
            get {
                return ResourceManager.GetString("StationMessage_NotReceivedStationInfo", resourceCulture);
            }
        }

        internal static string StationMessage_NotStationSetup {
            get {
                return ResourceManager.GetString("StationMessage_NotStationSetup", resourceCulture);
            }
        }

        internal static string StationMessage_NotUseBMSurveyCoord {
            get {
                return ResourceManager.GetString("StationMessage_NotUseBMSurveyCoord", resourceCulture);
            }
        }

        internal static string StationMessage_OverRangeHi {
            get {
                return ResourceManager.GetString("StationMessage_OverRangeHi", resourceCulture);
            }
        }

        internal static string StationMessage_OverSlopeDistance {
            get {
                return ResourceManager.GetString("StationMessage_OverSlopeDistance", resourceCulture);
            }
        }

        internal static string StationMessage_ResectionOverInclusion {
            get {
                return ResourceManager.GetString("StationMessage_ResectionOverInclusion", resourceCulture);
            }
        }

        internal static string StationMessage_SameCoord {
            get {
                return ResourceManager.GetString("StationMessage_SameCoord", resourceCulture);
            }
        }

        internal static string StationMessage_SameCoordBM {
            get {
                return ResourceManager.GetString("StationMessage_SameCoordBM", resourceCulture);
            }
        }

        internal static string StationMessage_SelectBMCoord {
            get {
                return ResourceManager.GetString("StationMessage_SelectBMCoord", resourceCulture);
            }
        }

        internal static string StationMessage_SelectBSCoord {
            get {
                return ResourceManager.GetString("StationMessage_SelectBSCoord", resourceCulture);
            }
        }

        internal static string StationMessage_SelectHICoord {
            get {
                return ResourceManager.GetString("StationMessage_SelectHICoord", resourceCulture);
            }
        }

        internal static string StationMessage_SelectKnownCoord {
            get {
                return ResourceManager.GetString("StationMessage_SelectKnownCoord", resourceCulture);
            }
        }

        internal static string StationResection_HelpMessage {
            get {
                return ResourceManager.GetString("StationResection_HelpMessage", resourceCulture);
            }
        }

        /// <summary>
        /// Like StationSbuMenu_StationInfo, this key is spelled exactly as the resx entry name.
        /// Renaming the property alone keeps the lookup working, but changing the string breaks it.
        /// </summary>
        internal static string StationSbuMenu_BSCheck {
            get {
                return ResourceManager.GetString("StationSbuMenu_BSCheck", resourceCulture);
            }
        }

        internal static string StationSbuMenu_StationInfo {
            get {
                return ResourceManager.GetString("StationSbuMenu_StationInfo", resourceCulture);
            }
        }

        internal static string StationSetup_NotSetupDone {
            get {
                return ResourceManager.GetString("StationSetup_NotSetupDone", resourceCulture);
            }
        }

        internal static string StationSetup_SetupDone {
            get {
                return ResourceManager.GetString("StationSetup_SetupDone", resourceCulture);
            }
        }

        internal static string StationSubMenu_Benchmark {
            get {
                return ResourceManager.GetString("StationSubMenu_Benchmark", resourceCulture);
            }
        }

        internal static string StationSubMenu_KnowPoint {
            get {
                return ResourceManager.GetString("StationSubMenu_KnowPoint", resourceCulture);
            }
        }

        internal static string StationSubMenu_ReceiveFromTS {
            get {
                return ResourceManager.GetString("StationSubMenu_ReceiveFromTS", resourceCulture);
            }
        }

        internal static string StationSubMenu_Resection {
            get {
                return ResourceManager.GetString("StationSubMenu_Resection", resourceCulture);
            }
        }

        /// <summary>
        /// This is a distinct entry from StakeoutOffset_HA_X; sharing the "_X" suffix does not link
        /// the two lookups.
        /// </summary>
        internal static string StationSubMenu_X {
            get {
                return ResourceManager.GetString("StationSubMenu_X", resourceCulture);
            }
        }

        internal static string StationTitle_KnownPoint {
            get {
                return ResourceManager.GetString("StationTitle_KnownPoint", resourceCulture);
            }
        }

        internal static string StationTitle_Result {
            get {
                return ResourceManager.GetString("StationTitle_Result", resourceCulture);
            }
        }

        /// <summary>
        /// Each read returns a new UnmanagedMemoryStream over the embedded bytes, so the caller
        /// owns it and should dispose it. It starts at position 0, so a clip can be replayed by
        /// reading the property again. The result is null when no "stt" entry exists for the
        /// culture or any of its fallbacks.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream stt {
            get {
                return ResourceManager.GetStream("stt", resourceCulture);
            }
        }

        /// <summary>
        /// Only the label text comes from here. Any dates shown beside it are formatted by the
        /// caller, not by this lookup.
        /// </summary>
        internal static string Subscription_DateTimeEnd {
            get {
                return ResourceManager.GetString("Subscription_DateTimeEnd", resourceCulture);
            }
        }

        internal static string Subscription_DateTimeStart {
            get {
                return ResourceManager.GetString("Subscription_DateTimeStart", resourceCulture);
            }
        }

        internal static string Subscription_None {
            get {
                return ResourceManager.GetString("Subscription_None", resourceCulture);
            }
        }

        internal static string Subscription_Option {
            get {
                return ResourceManager.GetString("Subscription_Option", resourceCulture);
            }
        }

        internal static string Subscription_Type {
            get {
                return ResourceManager.GetString("Subscription_Type", resourceCulture);
            }
        }

        /// <summary>
        /// If the text holds composite-format placeholders, callers must pass matching arguments to
        /// string.Format. A missing argument raises FormatException at the call site, not here.
        /// </summary>
        internal static string SubscriptionMessage_Expired {
            get {
                return ResourceManager.GetString("SubscriptionMessage_Expired", resourceCulture);
            }
        }

        /// <summary>
        /// Any "{0}"-style slots in the translated text must be the same in every culture, because
        /// the calling code supplies the same arguments whatever the language.
        /// </summary>
        internal static string SubscriptionMessage_ExpireSoon {
            get {
                return ResourceManager.GetString("SubscriptionMessage_ExpireSoon", resourceCulture);
            }
        }

        internal static string SubscriptionMessage_NotSupported {
            get {
                return ResourceManager.GetString("SubscriptionMessage_NotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// Like stt, every get hands back a separate stream that the caller must dispose. The
        /// result is null when "Success" cannot be found. GetStream throws
        /// InvalidOperationException if the entry exists but is not a stream resource.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream Success {
            get {
                return ResourceManager.GetStream("Success", resourceCulture);
            }
        }

        internal static string SurfaceDetail_ElevMax {
            get {
                return ResourceManager.GetString("SurfaceDetail_ElevMax", resourceCulture);
            }
        }

        internal static string SurfaceDetail_ElevMin {
            get {
                return ResourceManager.GetString("SurfaceDetail_ElevMin", resourceCulture);
            }
        }

        internal static string SurfaceDetail_SurfaceName {
            get {
                return ResourceManager.GetString("SurfaceDetail_SurfaceName", resourceCulture);
            }
        }

        internal static string SurfaceDetail_SurfaceParentName {
            get {
                return ResourceManager.GetString("SurfaceDetail_SurfaceParentName", resourceCulture);
            }
        }

        /// <summary>
        /// The seven SurfaceType_* entries are read one by one. Adding a surface type needs a new
        /// resx entry and a new property here, because nothing enumerates them.
        /// </summary>
        internal static string SurfaceType_Excavation {
            get {
                return ResourceManager.GetString("SurfaceType_Excavation", resourceCulture);
            }
        }

        internal static string SurfaceType_ExistingGround {
            get {
                return ResourceManager.GetString("SurfaceType_ExistingGround", resourceCulture);
            }
        }

        internal static string SurfaceType_ExtraFill {
            get {
                return ResourceManager.GetString("SurfaceType_ExtraFill", resourceCulture);
            }
        }

        internal static string SurfaceType_FinishedGrade {
            get {
                return ResourceManager.GetString("SurfaceType_FinishedGrade", resourceCulture);
            }
        }

        internal static string SurfaceType_SoilLayer {
            get {
                return ResourceManager.GetString("SurfaceType_SoilLayer", resourceCulture);
            }
        }

        internal static string SurfaceType_SubBase {
            get {
                return ResourceManager.GetString("SurfaceType_SubBase", resourceCulture);
            }
        }

        internal static string SurfaceType_SubGrade {
            get {
                return ResourceManager.GetString("SurfaceType_SubGrade", resourceCulture);
            }
        }

        internal static string Survey_XSection_Road {
            get {
                return ResourceManager.GetString("Survey_XSection_Road", resourceCulture);
            }
        }

        internal static string SurveyAsBuiltSubMenu_RoadRef {
            get {
                return ResourceManager.GetString("SurveyAsBuiltSubMenu_RoadRef", resourceCulture);
            }
        }

        internal static string SurveyAsBuiltSubMenu_WidthStake {
            get {
                return ResourceManager.GetString("SurveyAsBuiltSubMenu_WidthStake", resourceCulture);
            }
        }

        internal static string SurveyCurveOffsetTitle {
            get {
                return ResourceManager.GetString("SurveyCurveOffsetTitle", resourceCulture);
            }
        }

        internal static string SurveyFormCtrl_CtrlXsectionSelect {
            get {
                return ResourceManager.GetString("SurveyFormCtrl_CtrlXsectionSelect", resourceCulture);
            }
        }

        internal static string SurveyFormCtrl_InspectorCheck {
            get {
                return ResourceManager.GetString("SurveyFormCtrl_InspectorCheck", resourceCulture);
            }
        }

        internal static string SurveyFormCtrl_User {
            get {
                return ResourceManager.GetString("SurveyFormCtrl_User", resourceCulture);
            }
        }

        /// <summary>
        /// Each SurveyFormCtrlFormCtrlItemType_* text is fetched separately. A missing translation
        /// for one item falls back to the neutral text, or gives null if the neutral file lacks it
        /// too.
        /// </summary>
        internal static string SurveyFormCtrlFormCtrlItemType_All {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_All", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_Area {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_Area", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_Depth {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_Depth", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_Height {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_Height", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_Length {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_Length", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_SlopeLength {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_SlopeLength", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_Thickness {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_Thickness", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_TwoPoint {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_TwoPoint", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_Width {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_Width", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlFormCtrlItemType_XSectArea {
            get {
                return ResourceManager.GetString("SurveyFormCtrlFormCtrlItemType_XSectArea", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_2PtRef {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_2PtRef", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_CalcWay {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_CalcWay", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_CtlItems {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_CtlItems", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_CtrlTarget {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_CtrlTarget", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_PointCode {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_PointCode", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_SvyPoint {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_SvyPoint", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_SvyType {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_SvyType", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_Target {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_Target", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_TargetScope {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_TargetScope", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_Worker {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_Worker", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_WorkerName {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_WorkerName", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_WorkerNote {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_WorkerNote", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_WorkerType {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_WorkerType", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_WorkerTypeHeaderInspector {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_WorkerTypeHeaderInspector", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlInput_WorkerTypeHeaderSurvey {
            get {
                return ResourceManager.GetString("SurveyFormCtrlInput_WorkerTypeHeaderSurvey", resourceCulture);
            }
        }

        /// <summary>
        /// The key keeps its spelling "DelataAngle"; the resx entry must use the identical name.
        /// </summary>
        internal static string SurveyFormCtrlMessage_DelataAngle {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_DelataAngle", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_DifferentXSectType {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_DifferentXSectType", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_DiffThicknessHD {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_DiffThicknessHD", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_DiffXSection {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_DiffXSection", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_Error_DBUnexpected {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_Error_DBUnexpected", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_InvalidParam {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_InvalidParam", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_InvalidTextCode {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_InvalidTextCode", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_IsUseExceptCPorBMPoint {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_IsUseExceptCPorBMPoint", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_NoMeasureData {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_NoMeasureData", resourceCulture);
            }
        }

        /// <summary>
        /// OverRange1 and OverRange2 are independent entries. If a caller joins them into one
        /// message, their order is set in calling code and not here.
        /// </summary>
        internal static string SurveyFormCtrlMessage_OverRange1 {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_OverRange1", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_OverRange2 {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_OverRange2", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_OverWrite {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_OverWrite", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_OverWriteCoord {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_OverWriteCoord", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_OverWriteEdit {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_OverWriteEdit", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_QualityInspection {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_QualityInspection", resourceCulture);
            }
        }

        /// <summary>
        /// The key keeps its spelling "Controled", and so does SurveyFormCtrlSectionType_Controled;
        /// both resx names must match exactly.
        /// </summary>
        internal static string SurveyFormCtrlMessage_SelectControledData {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_SelectControledData", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_SelectSurveyXSection {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_SelectSurveyXSection", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_StartNormalJob {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_StartNormalJob", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_UseInOtherFunc {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_UseInOtherFunc", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlMessage_UseInOtherMeasure {
            get {
                return ResourceManager.GetString("SurveyFormCtrlMessage_UseInOtherMeasure", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlSectionType_ByInspector {
            get {
                return ResourceManager.GetString("SurveyFormCtrlSectionType_ByInspector", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlSectionType_BySupervisor {
            get {
                return ResourceManager.GetString("SurveyFormCtrlSectionType_BySupervisor", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlSectionType_Controled {
            get {
                return ResourceManager.GetString("SurveyFormCtrlSectionType_Controled", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlSectionType_QualityInspection {
            get {
                return ResourceManager.GetString("SurveyFormCtrlSectionType_QualityInspection", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlXSection_Measured {
            get {
                return ResourceManager.GetString("SurveyFormCtrlXSection_Measured", resourceCulture);
            }
        }

        internal static string SurveyFormCtrlXSection_UnMeasured {
            get {
                return ResourceManager.GetString("SurveyFormCtrlXSection_UnMeasured", resourceCulture);
            }
        }

        internal static string SurveyLineOffset_OffsetLength {
            get {
                return ResourceManager.GetString("SurveyLineOffset_OffsetLength", resourceCulture);
            }
        }

        internal static string SurveyLineOffset_OffsetWidth {
            get {
                return ResourceManager.GetString("SurveyLineOffset_OffsetWidth", resourceCulture);
            }
        }

        internal static string SurveyLineOffsetTitle {
            get {
                return ResourceManager.GetString("SurveyLineOffsetTitle", resourceCulture);
            }
        }

        internal static string SurveyOffsetSubMenu_Curve {
            get {
                return ResourceManager.GetString("SurveyOffsetSubMenu_Curve", resourceCulture);
            }
        }

        internal static string SurveyOffsetSubMenu_Line {
            get {
                return ResourceManager.GetString("SurveyOffsetSubMenu_Line", resourceCulture);
            }
        }

        internal static string SurveyRemote_Height_Calc {
            get {
                return ResourceManager.GetString("SurveyRemote_Height_Calc", resourceCulture);
            }
        }

        internal static string SurveyRemote_Height_RefPoint {
            get {
                return ResourceManager.GetString("SurveyRemote_Height_RefPoint", resourceCulture);
            }
        }

        /// <summary>
        /// This label and SurveyScan_CalcDensityLR are separate entries with no shared formatting,
        /// so a change to one does not carry over to the other.
        /// </summary>
        internal static string SurveyScan_CalcDensityBF {
            get {
                return ResourceManager.GetString("SurveyScan_CalcDensityBF", resourceCulture);
            }
        }

        internal static string SurveyScan_CalcDensityLR {
            get {
                return ResourceManager.GetString("SurveyScan_CalcDensityLR", resourceCulture);
            }
        }
    }
}
