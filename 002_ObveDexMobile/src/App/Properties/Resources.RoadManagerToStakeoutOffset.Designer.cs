namespace ObveDex.Mobile.App.Properties {
    using System;
    
    
    internal partial class Resources {
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_BPtoIPLength {
            get {
                return ResourceManager.GetString("RoadManagerRoad_BPtoIPLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Clockwise {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Clockwise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Clothoid {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Clothoid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_ClothoidLength {
            get {
                return ResourceManager.GetString("RoadManagerRoad_ClothoidLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_ClothoidParameter {
            get {
                return ResourceManager.GetString("RoadManagerRoad_ClothoidParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_ClothoidParameterColon {
            get {
                return ResourceManager.GetString("RoadManagerRoad_ClothoidParameterColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Counterclockwise {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Counterclockwise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Curve {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Curve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_CurveLength {
            get {
                return ResourceManager.GetString("RoadManagerRoad_CurveLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_CurveType {
            get {
                return ResourceManager.GetString("RoadManagerRoad_CurveType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Direct {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Direct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Element {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Element", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_ElementName {
            get {
                return ResourceManager.GetString("RoadManagerRoad_ElementName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_ElemMap {
            get {
                return ResourceManager.GetString("RoadManagerRoad_ElemMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_EndPoint {
            get {
                return ResourceManager.GetString("RoadManagerRoad_EndPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_EndPointName {
            get {
                return ResourceManager.GetString("RoadManagerRoad_EndPointName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_EndPrimePoint {
            get {
                return ResourceManager.GetString("RoadManagerRoad_EndPrimePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_EndRadius {
            get {
                return ResourceManager.GetString("RoadManagerRoad_EndRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Hairpin {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Hairpin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_IA {
            get {
                return ResourceManager.GetString("RoadManagerRoad_IA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_IPLength {
            get {
                return ResourceManager.GetString("RoadManagerRoad_IPLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_IPName {
            get {
                return ResourceManager.GetString("RoadManagerRoad_IPName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Line {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_LineLength {
            get {
                return ResourceManager.GetString("RoadManagerRoad_LineLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Name {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_PrePrimePoint {
            get {
                return ResourceManager.GetString("RoadManagerRoad_PrePrimePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_RefIP {
            get {
                return ResourceManager.GetString("RoadManagerRoad_RefIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_SegmentLength {
            get {
                return ResourceManager.GetString("RoadManagerRoad_SegmentLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_StartPointName {
            get {
                return ResourceManager.GetString("RoadManagerRoad_StartPointName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_StartPrimePoint {
            get {
                return ResourceManager.GetString("RoadManagerRoad_StartPrimePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_StartRadius {
            get {
                return ResourceManager.GetString("RoadManagerRoad_StartRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_StartRadiusR1 {
            get {
                return ResourceManager.GetString("RoadManagerRoad_StartRadiusR1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_TangentAngle {
            get {
                return ResourceManager.GetString("RoadManagerRoad_TangentAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerRoad_Type {
            get {
                return ResourceManager.GetString("RoadManagerRoad_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerVertical_Type {
            get {
                return ResourceManager.GetString("RoadManagerVertical_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerVertical_VRate {
            get {
                return ResourceManager.GetString("RoadManagerVertical_VRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_BuildForm {
            get {
                return ResourceManager.GetString("RoadManagerXSection_BuildForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_CL {
            get {
                return ResourceManager.GetString("RoadManagerXSection_CL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_DirectionAngle {
            get {
                return ResourceManager.GetString("RoadManagerXSection_DirectionAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_DirectionAngleRefPtTitle {
            get {
                return ResourceManager.GetString("RoadManagerXSection_DirectionAngleRefPtTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_FH {
            get {
                return ResourceManager.GetString("RoadManagerXSection_FH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_Length {
            get {
                return ResourceManager.GetString("RoadManagerXSection_Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_Line {
            get {
                return ResourceManager.GetString("RoadManagerXSection_Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_Name {
            get {
                return ResourceManager.GetString("RoadManagerXSection_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_Select {
            get {
                return ResourceManager.GetString("RoadManagerXSection_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_XEditGroupBoxAdd {
            get {
                return ResourceManager.GetString("RoadManagerXSection_XEditGroupBoxAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_XEditGroupBoxEdit {
            get {
                return ResourceManager.GetString("RoadManagerXSection_XEditGroupBoxEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_XEditGroupBoxInsert {
            get {
                return ResourceManager.GetString("RoadManagerXSection_XEditGroupBoxInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadManagerXSection_XSectTypeName {
            get {
                return ResourceManager.GetString("RoadManagerXSection_XSectTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_AlreadyExistPlusSameCumulative {
            get {
                return ResourceManager.GetString("RoadPlanMessage_AlreadyExistPlusSameCumulative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_AlreadyExistPlusStake {
            get {
                return ResourceManager.GetString("RoadPlanMessage_AlreadyExistPlusStake", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotCalcEggClothoid {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotCalcEggClothoid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotCreatePlus {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotCreatePlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotCreatePlusNoCreateCenterLine {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotCreatePlusNoCreateCenterLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotDeleteBeginning {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotDeleteBeginning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotInsertBeginning {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotInsertBeginning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotSetPlusEnd {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotSetPlusEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotSetPlusReverseStartEnd {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotSetPlusReverseStartEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotSetPlusStart {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotSetPlusStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_CannotSetSameStartEnd {
            get {
                return ResourceManager.GetString("RoadPlanMessage_CannotSetSameStartEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_InputCumulative {
            get {
                return ResourceManager.GetString("RoadPlanMessage_InputCumulative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_InputCurveWhenHairpin {
            get {
                return ResourceManager.GetString("RoadPlanMessage_InputCurveWhenHairpin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_InvalidClothoidPrm {
            get {
                return ResourceManager.GetString("RoadPlanMessage_InvalidClothoidPrm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_InvalidRadius {
            get {
                return ResourceManager.GetString("RoadPlanMessage_InvalidRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_SelectEndPoint {
            get {
                return ResourceManager.GetString("RoadPlanMessage_SelectEndPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_SelectIPPoint {
            get {
                return ResourceManager.GetString("RoadPlanMessage_SelectIPPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanMessage_SelectStartPoint {
            get {
                return ResourceManager.GetString("RoadPlanMessage_SelectStartPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanSubMenu_CenterLineData {
            get {
                return ResourceManager.GetString("RoadPlanSubMenu_CenterLineData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanSubMenu_VerticalData {
            get {
                return ResourceManager.GetString("RoadPlanSubMenu_VerticalData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanSubMenu_XSectionData {
            get {
                return ResourceManager.GetString("RoadPlanSubMenu_XSectionData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVeirtical_Curve {
            get {
                return ResourceManager.GetString("RoadPlanVeirtical_Curve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_AddDist {
            get {
                return ResourceManager.GetString("RoadPlanVertical_AddDist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_CurveLength {
            get {
                return ResourceManager.GetString("RoadPlanVertical_CurveLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_Elevation {
            get {
                return ResourceManager.GetString("RoadPlanVertical_Elevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_FrontSlope {
            get {
                return ResourceManager.GetString("RoadPlanVertical_FrontSlope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_PointName {
            get {
                return ResourceManager.GetString("RoadPlanVertical_PointName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_Radius {
            get {
                return ResourceManager.GetString("RoadPlanVertical_Radius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_RearSlope {
            get {
                return ResourceManager.GetString("RoadPlanVertical_RearSlope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_StationNo {
            get {
                return ResourceManager.GetString("RoadPlanVertical_StationNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVertical_Title {
            get {
                return ResourceManager.GetString("RoadPlanVertical_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVerticalMessage_CrossNext {
            get {
                return ResourceManager.GetString("RoadPlanVerticalMessage_CrossNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVerticalMessage_CrossPrev {
            get {
                return ResourceManager.GetString("RoadPlanVerticalMessage_CrossPrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVerticalMessage_CrossPrevCurve {
            get {
                return ResourceManager.GetString("RoadPlanVerticalMessage_CrossPrevCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVerticalMessage_ExistCrossNext {
            get {
                return ResourceManager.GetString("RoadPlanVerticalMessage_ExistCrossNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVerticalMessage_ExistCrossPrev {
            get {
                return ResourceManager.GetString("RoadPlanVerticalMessage_ExistCrossPrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanVerticalMessage_NotPermitVerticalStartEndCurve {
            get {
                return ResourceManager.GetString("RoadPlanVerticalMessage_NotPermitVerticalStartEndCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_ConnectXSection {
            get {
                return ResourceManager.GetString("RoadPlanXSection_ConnectXSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_CopyXSection {
            get {
                return ResourceManager.GetString("RoadPlanXSection_CopyXSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_CopyXSectionName {
            get {
                return ResourceManager.GetString("RoadPlanXSection_CopyXSectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_InputPosition {
            get {
                return ResourceManager.GetString("RoadPlanXSection_InputPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_InputPositionLeft {
            get {
                return ResourceManager.GetString("RoadPlanXSection_InputPositionLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_InputPositionRight {
            get {
                return ResourceManager.GetString("RoadPlanXSection_InputPositionRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_MenuItemOffset {
            get {
                return ResourceManager.GetString("RoadPlanXSection_MenuItemOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_Title {
            get {
                return ResourceManager.GetString("RoadPlanXSection_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_TitleInput {
            get {
                return ResourceManager.GetString("RoadPlanXSection_TitleInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSection_TitleOffset {
            get {
                return ResourceManager.GetString("RoadPlanXSection_TitleOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSectionMessage_InputRefXSection {
            get {
                return ResourceManager.GetString("RoadPlanXSectionMessage_InputRefXSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSectionMessage_SameCumulativeDistExistsHere {
            get {
                return ResourceManager.GetString("RoadPlanXSectionMessage_SameCumulativeDistExistsHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSectionTab_DetailInfo {
            get {
                return ResourceManager.GetString("RoadPlanXSectionTab_DetailInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadPlanXSectionTab_Element {
            get {
                return ResourceManager.GetString("RoadPlanXSectionTab_Element", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadRef_Height {
            get {
                return ResourceManager.GetString("RoadRef_Height", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string RoadRef_Width {
            get {
                return ResourceManager.GetString("RoadRef_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsCorrection_Meteorological {
            get {
                return ResourceManager.GetString("SettingsCorrection_Meteorological", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsCorrection_Pressure {
            get {
                return ResourceManager.GetString("SettingsCorrection_Pressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsCorrection_Temperature {
            get {
                return ResourceManager.GetString("SettingsCorrection_Temperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsInstrument_Firmware {
            get {
                return ResourceManager.GetString("SettingsInstrument_Firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsInstrument_ModelName {
            get {
                return ResourceManager.GetString("SettingsInstrument_ModelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsInstrument_SerialNo {
            get {
                return ResourceManager.GetString("SettingsInstrument_SerialNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsObserver_Name {
            get {
                return ResourceManager.GetString("SettingsObserver_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWeatherCode {
            get {
                return ResourceManager.GetString("SettingsWeatherCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWeatherCode_Cloudy {
            get {
                return ResourceManager.GetString("SettingsWeatherCode_Cloudy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWeatherCode_Fine {
            get {
                return ResourceManager.GetString("SettingsWeatherCode_Fine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWeatherCode_Rain {
            get {
                return ResourceManager.GetString("SettingsWeatherCode_Rain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWeatherCode_Snow {
            get {
                return ResourceManager.GetString("SettingsWeatherCode_Snow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWeatherCode_Undefined {
            get {
                return ResourceManager.GetString("SettingsWeatherCode_Undefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWindCode {
            get {
                return ResourceManager.GetString("SettingsWindCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWindScale_Calm {
            get {
                return ResourceManager.GetString("SettingsWindScale_Calm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWindScale_FreshBreeze {
            get {
                return ResourceManager.GetString("SettingsWindScale_FreshBreeze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWindScale_GentleBreeze {
            get {
                return ResourceManager.GetString("SettingsWindScale_GentleBreeze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWindScale_ModerateBreeze {
            get {
                return ResourceManager.GetString("SettingsWindScale_ModerateBreeze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWindScale_ModerateGale {
            get {
                return ResourceManager.GetString("SettingsWindScale_ModerateGale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string SettingsWindScale_Undefined {
            get {
                return ResourceManager.GetString("SettingsWindScale_Undefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_chime {
            get {
                return ResourceManager.GetStream("SKY_chime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_cnt {
            get {
                return ResourceManager.GetStream("SKY_cnt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_end {
            get {
                return ResourceManager.GetStream("SKY_end", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_epo {
            get {
                return ResourceManager.GetStream("SKY_epo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_fix {
            get {
                return ResourceManager.GetStream("SKY_fix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_flt {
            get {
                return ResourceManager.GetStream("SKY_flt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_msg {
            get {
                return ResourceManager.GetStream("SKY_msg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_oul {
            get {
                return ResourceManager.GetStream("SKY_oul", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_pic {
            get {
                return ResourceManager.GetStream("SKY_pic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_rec {
            get {
                return ResourceManager.GetStream("SKY_rec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_stt {
            get {
                return ResourceManager.GetStream("SKY_stt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_tilterr {
            get {
                return ResourceManager.GetStream("SKY_tilterr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_tiltoff {
            get {
                return ResourceManager.GetStream("SKY_tiltoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream SKY_tilton {
            get {
                return ResourceManager.GetStream("SKY_tilton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream.
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream Spoken_losttarget {
            get {
                return ResourceManager.GetStream("Spoken_losttarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string Stakeout_Back {
            get {
                return ResourceManager.GetString("Stakeout_Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string Stakeout_Down {
            get {
                return ResourceManager.GetString("Stakeout_Down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string Stakeout_Front {
            get {
                return ResourceManager.GetString("Stakeout_Front", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string Stakeout_Left {
            get {
                return ResourceManager.GetString("Stakeout_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string Stakeout_Right {
            get {
                return ResourceManager.GetString("Stakeout_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string Stakeout_Up {
            get {
                return ResourceManager.GetString("Stakeout_Up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCoordListMenuItem_Delete {
            get {
                return ResourceManager.GetString("StakeoutCoordListMenuItem_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCoordListMenuItem_StakeoutList {
            get {
                return ResourceManager.GetString("StakeoutCoordListMenuItem_StakeoutList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCoordListMessage_DeleteItem {
            get {
                return ResourceManager.GetString("StakeoutCoordListMessage_DeleteItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCoordListMessage_DeleteMeasuredItem {
            get {
                return ResourceManager.GetString("StakeoutCoordListMessage_DeleteMeasuredItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCornaer_PointDistance {
            get {
                return ResourceManager.GetString("StakeoutCornaer_PointDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_CornerLength {
            get {
                return ResourceManager.GetString("StakeoutCorner_CornerLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_CornerLineCurveStyle {
            get {
                return ResourceManager.GetString("StakeoutCorner_CornerLineCurveStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_CornerType {
            get {
                return ResourceManager.GetString("StakeoutCorner_CornerType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Def3Point1 {
            get {
                return ResourceManager.GetString("StakeoutCorner_Def3Point1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Def3Point2 {
            get {
                return ResourceManager.GetString("StakeoutCorner_Def3Point2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Def3Point3 {
            get {
                return ResourceManager.GetString("StakeoutCorner_Def3Point3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Def4Point1 {
            get {
                return ResourceManager.GetString("StakeoutCorner_Def4Point1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Def4Point2 {
            get {
                return ResourceManager.GetString("StakeoutCorner_Def4Point2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Def4Point3 {
            get {
                return ResourceManager.GetString("StakeoutCorner_Def4Point3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Def4Point4 {
            get {
                return ResourceManager.GetString("StakeoutCorner_Def4Point4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_PerpendicularLength {
            get {
                return ResourceManager.GetString("StakeoutCorner_PerpendicularLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Point3Definition {
            get {
                return ResourceManager.GetString("StakeoutCorner_Point3Definition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_Point4Definition {
            get {
                return ResourceManager.GetString("StakeoutCorner_Point4Definition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_PointDefinition {
            get {
                return ResourceManager.GetString("StakeoutCorner_PointDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_PointDistance1 {
            get {
                return ResourceManager.GetString("StakeoutCorner_PointDistance1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_PointDistance2 {
            get {
                return ResourceManager.GetString("StakeoutCorner_PointDistance2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_PointName {
            get {
                return ResourceManager.GetString("StakeoutCorner_PointName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_PointNameEnd {
            get {
                return ResourceManager.GetString("StakeoutCorner_PointNameEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutCorner_PointNameStart {
            get {
                return ResourceManager.GetString("StakeoutCorner_PointNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivision_CircleCoord {
            get {
                return ResourceManager.GetString("StakeoutDivision_CircleCoord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivision_DivisionNum {
            get {
                return ResourceManager.GetString("StakeoutDivision_DivisionNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivision_DivisionPitch {
            get {
                return ResourceManager.GetString("StakeoutDivision_DivisionPitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivision_DivisionWay {
            get {
                return ResourceManager.GetString("StakeoutDivision_DivisionWay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivision_OutsidePoint {
            get {
                return ResourceManager.GetString("StakeoutDivision_OutsidePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivision_PointName {
            get {
                return ResourceManager.GetString("StakeoutDivision_PointName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivision_PointNameOutside {
            get {
                return ResourceManager.GetString("StakeoutDivision_PointNameOutside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutDivisionTitle {
            get {
                return ResourceManager.GetString("StakeoutDivisionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutMessage_SameInstCoord {
            get {
                return ResourceManager.GetString("StakeoutMessage_SameInstCoord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutMessage_ToleranceXYOver {
            get {
                return ResourceManager.GetString("StakeoutMessage_ToleranceXYOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutMessage_ToleranceXYZOver {
            get {
                return ResourceManager.GetString("StakeoutMessage_ToleranceXYZOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutMessage_ToleranceZOver {
            get {
                return ResourceManager.GetString("StakeoutMessage_ToleranceZOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutOffset_CurvePrmTitle {
            get {
                return ResourceManager.GetString("StakeoutOffset_CurvePrmTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutOffset_CurvePrmWay_Finish_HA {
            get {
                return ResourceManager.GetString("StakeoutOffset_CurvePrmWay_Finish_HA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutOffset_CurvePrmWay_Radius_HA {
            get {
                return ResourceManager.GetString("StakeoutOffset_CurvePrmWay_Radius_HA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutOffset_CurvePrmWay_Radius_Length {
            get {
                return ResourceManager.GetString("StakeoutOffset_CurvePrmWay_Radius_Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String.
        /// </summary>
        internal static string StakeoutOffset_CurvePrmWay_StartFinish_Radius {
            get {
                return ResourceManager.GetString("StakeoutOffset_CurvePrmWay_StartFinish_Radius", resourceCulture);
            }
        }
    }
}
