namespace ObveDex.Mobile.App.Properties {
    internal partial class Resources {
        
        internal static string DataEditFormCtrlMessage_NotCoordData {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_NotCoordData", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_NotStart {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_NotStart", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_SameName {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_SameName", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlMessage_SelectPoint {
            get {
                return ResourceManager.GetString("DataEditFormCtrlMessage_SelectPoint", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlTitle_Control {
            get {
                return ResourceManager.GetString("DataEditFormCtrlTitle_Control", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlTitle_Detail {
            get {
                return ResourceManager.GetString("DataEditFormCtrlTitle_Detail", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlTitle_RecordCheck {
            get {
                return ResourceManager.GetString("DataEditFormCtrlTitle_RecordCheck", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlTitle_UserXSection {
            get {
                return ResourceManager.GetString("DataEditFormCtrlTitle_UserXSection", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlView_Areas2D {
            get {
                return ResourceManager.GetString("DataEditFormCtrlView_Areas2D", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlView_Areas3D {
            get {
                return ResourceManager.GetString("DataEditFormCtrlView_Areas3D", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlView_DiffLength {
            get {
                return ResourceManager.GetString("DataEditFormCtrlView_DiffLength", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlView_DiffPlan {
            get {
                return ResourceManager.GetString("DataEditFormCtrlView_DiffPlan", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlView_DiffRecord {
            get {
                return ResourceManager.GetString("DataEditFormCtrlView_DiffRecord", resourceCulture);
            }
        }
        
        internal static string DataEditFormCtrlView_Square {
            get {
                return ResourceManager.GetString("DataEditFormCtrlView_Square", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenu_BasicMeasure {
            get {
                return ResourceManager.GetString("DataEditSubMenu_BasicMeasure", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenu_FormControl {
            get {
                return ResourceManager.GetString("DataEditSubMenu_FormControl", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenu_Scanner {
            get {
                return ResourceManager.GetString("DataEditSubMenu_Scanner", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenu_Surface {
            get {
                return ResourceManager.GetString("DataEditSubMenu_Surface", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenu_Tsuikai {
            get {
                return ResourceManager.GetString("DataEditSubMenu_Tsuikai", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenu_XSection {
            get {
                return ResourceManager.GetString("DataEditSubMenu_XSection", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenuFormControl_ControlData {
            get {
                return ResourceManager.GetString("DataEditSubMenuFormControl_ControlData", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenuFormControl_RegionData {
            get {
                return ResourceManager.GetString("DataEditSubMenuFormControl_RegionData", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenuFormControl_UserData {
            get {
                return ResourceManager.GetString("DataEditSubMenuFormControl_UserData", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenuXSection_CoordData {
            get {
                return ResourceManager.GetString("DataEditSubMenuXSection_CoordData", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenuXSection_RoadData {
            get {
                return ResourceManager.GetString("DataEditSubMenuXSection_RoadData", resourceCulture);
            }
        }
        
        internal static string DataEditSubMenuXSection_WLData {
            get {
                return ResourceManager.GetString("DataEditSubMenuXSection_WLData", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_DetailHeightgrnd {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_DetailHeightgrnd", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_DetailHgtStake {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_DetailHgtStake", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_DetailPoleH {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_DetailPoleH", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_DetailPoleW {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_DetailPoleW", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_DetailStakeHeight {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_DetailStakeHeight", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_DetailStakeHeight2 {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_DetailStakeHeight2", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_EditHeightBM {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_EditHeightBM", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_EditHeightWidth {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_EditHeightWidth", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_EditHeigthCL {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_EditHeigthCL", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_EditLengthWidth {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_EditLengthWidth", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_MenuItemDrawing {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_MenuItemDrawing", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_MenuItemEditHeight {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_MenuItemEditHeight", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidth_MenuItemEditXSection {
            get {
                return ResourceManager.GetString("DataEditXSecWidth_MenuItemEditXSection", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidthTab_Other {
            get {
                return ResourceManager.GetString("DataEditXSecWidthTab_Other", resourceCulture);
            }
        }
        
        internal static string DataEditXSecWidthTab_Weather {
            get {
                return ResourceManager.GetString("DataEditXSecWidthTab_Weather", resourceCulture);
            }
        }
        
        internal static string DataExchange_IntermediatePoint {
            get {
                return ResourceManager.GetString("DataExchange_IntermediatePoint", resourceCulture);
            }
        }
        
        internal static string DataExchangeDeviceName_Main {
            get {
                return ResourceManager.GetString("DataExchangeDeviceName_Main", resourceCulture);
            }
        }
        
        internal static string DataExchangeDeviceName_USB {
            get {
                return ResourceManager.GetString("DataExchangeDeviceName_USB", resourceCulture);
            }
        }
        
        internal static string DataExchangeDevideName {
            get {
                return ResourceManager.GetString("DataExchangeDevideName", resourceCulture);
            }
        }
        
        internal static string DataExchangeErrorTitle {
            get {
                return ResourceManager.GetString("DataExchangeErrorTitle", resourceCulture);
            }
        }
        
        internal static string DataExchangeExport_Attribute {
            get {
                return ResourceManager.GetString("DataExchangeExport_Attribute", resourceCulture);
            }
        }
        
        internal static string DataExchangeExport_FileName {
            get {
                return ResourceManager.GetString("DataExchangeExport_FileName", resourceCulture);
            }
        }
        
        internal static string DataExchangeExport_Filter {
            get {
                return ResourceManager.GetString("DataExchangeExport_Filter", resourceCulture);
            }
        }
        
        internal static string DataExchangeExport_Format {
            get {
                return ResourceManager.GetString("DataExchangeExport_Format", resourceCulture);
            }
        }
        
        internal static string DataExchangeExport_SurfaceSelect {
            get {
                return ResourceManager.GetString("DataExchangeExport_SurfaceSelect", resourceCulture);
            }
        }
        
        internal static string DataExchangeExport_Type {
            get {
                return ResourceManager.GetString("DataExchangeExport_Type", resourceCulture);
            }
        }
        
        internal static string DataExchangeExportGNSS_CoordExchange {
            get {
                return ResourceManager.GetString("DataExchangeExportGNSS_CoordExchange", resourceCulture);
            }
        }
        
        internal static string DataExchangeExportGNSS_Diff {
            get {
                return ResourceManager.GetString("DataExchangeExportGNSS_Diff", resourceCulture);
            }
        }
        
        internal static string DataExchangeExportGNSS_SyuboKibo {
            get {
                return ResourceManager.GetString("DataExchangeExportGNSS_SyuboKibo", resourceCulture);
            }
        }
        
        internal static string DataExchangeExportGNSSTitle {
            get {
                return ResourceManager.GetString("DataExchangeExportGNSSTitle", resourceCulture);
            }
        }
        
        internal static string DataExchangeExportTitle {
            get {
                return ResourceManager.GetString("DataExchangeExportTitle", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_APACoordinate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_APACoordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_APARaw {
            get {
                return ResourceManager.GetString("DataExchangeFormat_APARaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_APATsuikai {
            get {
                return ResourceManager.GetString("DataExchangeFormat_APATsuikai", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_BgiBitmap {
            get {
                return ResourceManager.GetString("DataExchangeFormat_BgiBitmap", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_BgiDXF {
            get {
                return ResourceManager.GetString("DataExchangeFormat_BgiDXF", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_CSVCrossRoadCoordinate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_CSVCrossRoadCoordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_CVSCoordinate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_CVSCoordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_CVSCoordinateGNSS {
            get {
                return ResourceManager.GetString("DataExchangeFormat_CVSCoordinateGNSS", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_CVSSurface {
            get {
                return ResourceManager.GetString("DataExchangeFormat_CVSSurface", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_FormIntermediate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_FormIntermediate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_FormMeasure {
            get {
                return ResourceManager.GetString("DataExchangeFormat_FormMeasure", resourceCulture);
            }
        }
        
        internal static string DataExchangeformat_GNSSLedger {
            get {
                return ResourceManager.GetString("DataExchangeformat_GNSSLedger", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_GTFormControl {
            get {
                return ResourceManager.GetString("DataExchangeFormat_GTFormControl", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_GTRFormControl {
            get {
                return ResourceManager.GetString("DataExchangeFormat_GTRFormControl", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_LandXML {
            get {
                return ResourceManager.GetString("DataExchangeFormat_LandXML", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_LogHTML {
            get {
                return ResourceManager.GetString("DataExchangeFormat_LogHTML", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_BellerioRaw {
            get {
                return ResourceManager.GetString("DataExchangeFormat_BellerioRaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_RXLRoad {
            get {
                return ResourceManager.GetString("DataExchangeFormat_RXLRoad", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_Scan {
            get {
                return ResourceManager.GetString("DataExchangeFormat_Scan", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SDR2xCoordinate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SDR2xCoordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SDR2xRaw {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SDR2xRaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SDR33Coordinate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SDR33Coordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SDR33Raw {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SDR33Raw", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SIMACoordinate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SIMACoordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SIMACoordinateTSXMeasure {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SIMACoordinateTSXMeasure", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SIMARoad {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SIMARoad", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SIMARoadCoordinate {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SIMARoadCoordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SIMARoadResult {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SIMARoadResult", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SIMAXMeasureRaw {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SIMAXMeasureRaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeFormat_SIMAXMeasureResult {
            get {
                return ResourceManager.GetString("DataExchangeFormat_SIMAXMeasureResult", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_APACoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_APACoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_APARaw {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_APARaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_APATsuikai {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_APATsuikai", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_CSVCoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_CSVCoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_CSVCrossRoadCoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_CSVCrossRoadCoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_CSVSurface {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_CSVSurface", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_GNSSLedger {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_GNSSLedger", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_APACoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_APACoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_Bgi {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_Bgi", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_CSVCoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_CSVCoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_GTRRoad {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_GTRRoad", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_LandXML {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_LandXML", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_RXLRoad {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_RXLRoad", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_SIMACoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_SIMACoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Import_SIMARoad {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Import_SIMARoad", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_LogHTML {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_LogHTML", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_BellerioRaw {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_BellerioRaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_RXL {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_RXL", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_Scan {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_Scan", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SDR2xCoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SDR2xCoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SDR2xRaw {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SDR2xRaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SDR33Coord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SDR33Coord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SDR33Raw {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SDR33Raw", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SIMACoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SIMACoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SIMACoordXSecMeasure {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SIMACoordXSecMeasure", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SIMACrossRaw {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SIMACrossRaw", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SIMACrossResult {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SIMACrossResult", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SIMACrossRoadCoord {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SIMACrossRoadCoord", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SIMACrossRoadResult {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SIMACrossRoadResult", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_SIMARoad {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_SIMARoad", resourceCulture);
            }
        }
        
        internal static string DataExchangeHelpMessage_XSections {
            get {
                return ResourceManager.GetString("DataExchangeHelpMessage_XSections", resourceCulture);
            }
        }
        
        internal static string DataExchangeImport_FileName {
            get {
                return ResourceManager.GetString("DataExchangeImport_FileName", resourceCulture);
            }
        }
        
        internal static string DataExchangeImport_Format {
            get {
                return ResourceManager.GetString("DataExchangeImport_Format", resourceCulture);
            }
        }
        
        internal static string DataExchangeImport_SIMAPointName {
            get {
                return ResourceManager.GetString("DataExchangeImport_SIMAPointName", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_CannotCreateBrakePoint {
            get {
                return ResourceManager.GetString("DataExchangeMessage_CannotCreateBrakePoint", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_CodeLengthOver {
            get {
                return ResourceManager.GetString("DataExchangeMessage_CodeLengthOver", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_Export {
            get {
                return ResourceManager.GetString("DataExchangeMessage_Export", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ExportCreateData {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ExportCreateData", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ExportFaild {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ExportFaild", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ExportInvalidString {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ExportInvalidString", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ExportNoData {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ExportNoData", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_Format {
            get {
                return ResourceManager.GetString("DataExchangeMessage_Format", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_Import {
            get {
                return ResourceManager.GetString("DataExchangeMessage_Import", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ImportFaild {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ImportFaild", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ImportFailedNoEntities {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ImportFailedNoEntities", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ImportInvalidFormat {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ImportInvalidFormat", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_ImportNoData {
            get {
                return ResourceManager.GetString("DataExchangeMessage_ImportNoData", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_OutOfRange_Attribute {
            get {
                return ResourceManager.GetString("DataExchangeMessage_OutOfRange_Attribute", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_OutOfRange_Coordinate {
            get {
                return ResourceManager.GetString("DataExchangeMessage_OutOfRange_Coordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_OutOfRange_PointName {
            get {
                return ResourceManager.GetString("DataExchangeMessage_OutOfRange_PointName", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_Over3000Points {
            get {
                return ResourceManager.GetString("DataExchangeMessage_Over3000Points", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_OverWrite {
            get {
                return ResourceManager.GetString("DataExchangeMessage_OverWrite", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_OverWriteAll {
            get {
                return ResourceManager.GetString("DataExchangeMessage_OverWriteAll", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_OverWriteThisPoint {
            get {
                return ResourceManager.GetString("DataExchangeMessage_OverWriteThisPoint", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_PTNameLengthOver {
            get {
                return ResourceManager.GetString("DataExchangeMessage_PTNameLengthOver", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_RangeOver {
            get {
                return ResourceManager.GetString("DataExchangeMessage_RangeOver", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_RoadDataExist {
            get {
                return ResourceManager.GetString("DataExchangeMessage_RoadDataExist", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_SelectImportFile {
            get {
                return ResourceManager.GetString("DataExchangeMessage_SelectImportFile", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_SerialExportCommection {
            get {
                return ResourceManager.GetString("DataExchangeMessage_SerialExportCommection", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_SerialExportTimeout {
            get {
                return ResourceManager.GetString("DataExchangeMessage_SerialExportTimeout", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_SerialImportConnection {
            get {
                return ResourceManager.GetString("DataExchangeMessage_SerialImportConnection", resourceCulture);
            }
        }
        
        internal static string DataExchangeMessage_SerialImportTimeout {
            get {
                return ResourceManager.GetString("DataExchangeMessage_SerialImportTimeout", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_CENTER_LINE {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_CENTER_LINE", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_CLOTHOID {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_CLOTHOID", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_CURVE {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_CURVE", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_IP_LINE {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_IP_LINE", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_LINE {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_LINE", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_MAIN_LINE {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_MAIN_LINE", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_WIDTH_PALING_LINE_LEFT {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_WIDTH_PALING_LINE_LEFT", resourceCulture);
            }
        }
        
        internal static string DataExchangeSIMARoad_WIDTH_PALING_LINE_RIGHT {
            get {
                return ResourceManager.GetString("DataExchangeSIMARoad_WIDTH_PALING_LINE_RIGHT", resourceCulture);
            }
        }
        
        internal static string DataExchangeSubMenu_BackGroundManager {
            get {
                return ResourceManager.GetString("DataExchangeSubMenu_BackGroundManager", resourceCulture);
            }
        }
        
        internal static string DataExchangeSubMenu_Export {
            get {
                return ResourceManager.GetString("DataExchangeSubMenu_Export", resourceCulture);
            }
        }
        
        internal static string DataExchangeSubMenu_Import {
            get {
                return ResourceManager.GetString("DataExchangeSubMenu_Import", resourceCulture);
            }
        }
        
        internal static string DataExchangeSubMenu_Sync {
            get {
                return ResourceManager.GetString("DataExchangeSubMenu_Sync", resourceCulture);
            }
        }
        
        internal static string DataExchangeSubMenu_SyncSettings {
            get {
                return ResourceManager.GetString("DataExchangeSubMenu_SyncSettings", resourceCulture);
            }
        }
        
        internal static string DataExchangeType_Coordinate {
            get {
                return ResourceManager.GetString("DataExchangeType_Coordinate", resourceCulture);
            }
        }
        
        internal static string DataExchangeType_Log {
            get {
                return ResourceManager.GetString("DataExchangeType_Log", resourceCulture);
            }
        }
        
        internal static string DataExchangeType_RoadData {
            get {
                return ResourceManager.GetString("DataExchangeType_RoadData", resourceCulture);
            }
        }
        
        internal static string DataExchangeType_Scan {
            get {
                return ResourceManager.GetString("DataExchangeType_Scan", resourceCulture);
            }
        }
        
        internal static string DataExchangeType_Surface {
            get {
                return ResourceManager.GetString("DataExchangeType_Surface", resourceCulture);
            }
        }
        
        internal static string DataExchangeType_SurveyData {
            get {
                return ResourceManager.GetString("DataExchangeType_SurveyData", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class1BenchMark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class1BenchMark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class1ControlPoint {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class1ControlPoint", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class2BenchMark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class2BenchMark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class2ControlPoint {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class2ControlPoint", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class3BenchMark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class3BenchMark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class3ControlPoint {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class3ControlPoint", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class4BenchMark {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class4BenchMark", resourceCulture);
            }
        }
        
        internal static string DataOperationCoordinate_Class4ControlPoint {
            get {
                return ResourceManager.GetString("DataOperationCoordinate_Class4ControlPoint", resourceCulture);
            }
        }
    }
}
