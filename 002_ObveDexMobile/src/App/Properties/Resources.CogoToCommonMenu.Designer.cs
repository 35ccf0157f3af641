namespace ObveDex.Mobile.App.Properties
{
    internal partial class Resources
    {

        internal static string CogoAngDist_CoordPX
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_CoordPX", resourceCulture);
            }
        }

        internal static string CogoAngDist_Distance
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_Distance", resourceCulture);
            }
        }

        internal static string CogoAngDist_HdFromP1ToP2
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_HdFromP1ToP2", resourceCulture);
            }
        }

        internal static string CogoAngDist_HdFromP1ToP3
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_HdFromP1ToP3", resourceCulture);
            }
        }

        internal static string CogoAngDist_SdFromP1ToP2
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_SdFromP1ToP2", resourceCulture);
            }
        }

        internal static string CogoAngDist_VdFromP1
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_VdFromP1", resourceCulture);
            }
        }

        internal static string CogoAngDist_VdFromP1ToP2
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_VdFromP1ToP2", resourceCulture);
            }
        }

        internal static string CogoAngDist_WayCalcAngle
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_WayCalcAngle", resourceCulture);
            }
        }

        internal static string CogoAngDist_WayCalcCoord
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_WayCalcCoord", resourceCulture);
            }
        }

        internal static string CogoAngDist_WayCalcCoord_dHA
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_WayCalcCoord_dHA", resourceCulture);
            }
        }

        internal static string CogoAngDist_WayCalcCoord_HA
        {
            get
            {
                return ResourceManager.GetString("CogoAngDist_WayCalcCoord_HA", resourceCulture);
            }
        }

        internal static string CogoArea_SurroundLength
        {
            get
            {
                return ResourceManager.GetString("CogoArea_SurroundLength", resourceCulture);
            }
        }

        internal static string CogoAreaMessage_HaveCrossPbt
        {
            get
            {
                return ResourceManager.GetString("CogoAreaMessage_HaveCrossPbt", resourceCulture);
            }
        }

        internal static string CogoAreaMessage_SelectSurround
        {
            get
            {
                return ResourceManager.GetString("CogoAreaMessage_SelectSurround", resourceCulture);
            }
        }

        internal static string CogoInterSection_Circle_Coord_X
        {
            get
            {
                return ResourceManager.GetString("CogoInterSection_Circle_Coord_X", resourceCulture);
            }
        }

        internal static string CogoInterSection_End_PX
        {
            get
            {
                return ResourceManager.GetString("CogoInterSection_End_PX", resourceCulture);
            }
        }

        internal static string CogoInterSection_Perpendicular_X
        {
            get
            {
                return ResourceManager.GetString("CogoInterSection_Perpendicular_X", resourceCulture);
            }
        }

        internal static string CogoInterSection_Radius_X
        {
            get
            {
                return ResourceManager.GetString("CogoInterSection_Radius_X", resourceCulture);
            }
        }

        internal static string CogoInterSection_Start_PX
        {
            get
            {
                return ResourceManager.GetString("CogoInterSection_Start_PX", resourceCulture);
            }
        }

        internal static string CogoInterSection_Vertex_Coord_X
        {
            get
            {
                return ResourceManager.GetString("CogoInterSection_Vertex_Coord_X", resourceCulture);
            }
        }

        internal static string CogoSubMenu_AngDist_Angle
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_AngDist_Angle", resourceCulture);
            }
        }

        internal static string CogoSubMenu_AngDist_Coord
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_AngDist_Coord", resourceCulture);
            }
        }

        internal static string CogoSubMenu_DivisionCircle
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_DivisionCircle", resourceCulture);
            }
        }

        internal static string CogoSubMenu_DivisionCurve
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_DivisionCurve", resourceCulture);
            }
        }

        internal static string CogoSubMenu_DivisionLine
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_DivisionLine", resourceCulture);
            }
        }

        internal static string CogoSubMenu_Intersection_2C
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_Intersection_2C", resourceCulture);
            }
        }

        internal static string CogoSubMenu_Intersection_4P
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_Intersection_4P", resourceCulture);
            }
        }

        internal static string CogoSubMenu_Intersection_CL
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_Intersection_CL", resourceCulture);
            }
        }

        internal static string CogoSubMenu_Intersection_LP
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_Intersection_LP", resourceCulture);
            }
        }

        internal static string CogoSubMenu_Offset_Curve
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_Offset_Curve", resourceCulture);
            }
        }

        internal static string CogoSubMenu_Offset_Line
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_Offset_Line", resourceCulture);
            }
        }

        internal static string CogoSubMenu_RoadRef
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_RoadRef", resourceCulture);
            }
        }

        internal static string CogoSubMenu_WidthStake
        {
            get
            {
                return ResourceManager.GetString("CogoSubMenu_WidthStake", resourceCulture);
            }
        }

        internal static string Common_Bubble
        {
            get
            {
                return ResourceManager.GetString("Common_Bubble", resourceCulture);
            }
        }

        internal static string Common_Colon
        {
            get
            {
                return ResourceManager.GetString("Common_Colon", resourceCulture);
            }
        }

        internal static string Common_Dimention
        {
            get
            {
                return ResourceManager.GetString("Common_Dimention", resourceCulture);
            }
        }

        internal static string Common_IMU
        {
            get
            {
                return ResourceManager.GetString("Common_IMU", resourceCulture);
            }
        }

        internal static string Common_Normal
        {
            get
            {
                return ResourceManager.GetString("Common_Normal", resourceCulture);
            }
        }

        internal static string CommonAngle_BS
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_BS", resourceCulture);
            }
        }

        internal static string CommonAngle_CENtoBP
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_CENtoBP", resourceCulture);
            }
        }

        internal static string CommonAngle_dHA
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_dHA", resourceCulture);
            }
        }

        internal static string CommonAngle_ErrorHA
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_ErrorHA", resourceCulture);
            }
        }

        internal static string CommonAngle_HA
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_HA", resourceCulture);
            }
        }

        internal static string CommonAngle_Horizontal
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_Horizontal", resourceCulture);
            }
        }

        internal static string CommonAngle_IA
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_IA", resourceCulture);
            }
        }

        internal static string CommonAngle_VA
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_VA", resourceCulture);
            }
        }

        internal static string CommonAngle_Vertical
        {
            get
            {
                return ResourceManager.GetString("CommonAngle_Vertical", resourceCulture);
            }
        }

        internal static string CommonCaption_Abort
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Abort", resourceCulture);
            }
        }

        internal static string CommonCaption_Add
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Add", resourceCulture);
            }
        }

        internal static string CommonCaption_Back
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Back", resourceCulture);
            }
        }

        internal static string CommonCaption_BS
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_BS", resourceCulture);
            }
        }

        internal static string CommonCaption_ButtonNext
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_ButtonNext", resourceCulture);
            }
        }

        internal static string CommonCaption_ButtonPrev
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_ButtonPrev", resourceCulture);
            }
        }

        internal static string CommonCaption_Cancel
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Cancel", resourceCulture);
            }
        }

        internal static string CommonCaption_Capture
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Capture", resourceCulture);
            }
        }

        internal static string CommonCaption_CheckAllOFF
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_CheckAllOFF", resourceCulture);
            }
        }

        internal static string CommonCaption_CheckAllON
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_CheckAllON", resourceCulture);
            }
        }

        internal static string CommonCaption_Complete
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Complete", resourceCulture);
            }
        }

        internal static string CommonCaption_ConfirmationMap
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_ConfirmationMap", resourceCulture);
            }
        }

        internal static string CommonCaption_Instrument
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Instrument", resourceCulture);
            }
        }

        internal static string CommonCaption_Measure
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Measure", resourceCulture);
            }
        }

        internal static string CommonCaption_MeasureGNSS
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_MeasureGNSS", resourceCulture);
            }
        }

        internal static string CommonCaption_New
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_New", resourceCulture);
            }
        }

        internal static string CommonCaption_OK
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_OK", resourceCulture);
            }
        }

        internal static string CommonCaption_Recapture
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Recapture", resourceCulture);
            }
        }

        internal static string CommonCaption_Record
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Record", resourceCulture);
            }
        }

        internal static string CommonCaption_Record2
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Record2", resourceCulture);
            }
        }

        internal static string CommonCaption_Reset
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Reset", resourceCulture);
            }
        }

        internal static string CommonCaption_Results
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Results", resourceCulture);
            }
        }

        internal static string CommonCaption_Settings
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Settings", resourceCulture);
            }
        }

        internal static string CommonCaption_Sort
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Sort", resourceCulture);
            }
        }

        internal static string CommonCaption_Stakeout
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Stakeout", resourceCulture);
            }
        }

        internal static string CommonCaption_Start
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Start", resourceCulture);
            }
        }

        internal static string CommonCaption_Stop
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Stop", resourceCulture);
            }
        }

        internal static string CommonCaption_Survey
        {
            get
            {
                return ResourceManager.GetString("CommonCaption_Survey", resourceCulture);
            }
        }

        internal static string CommonCoordinate_dE
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_dE", resourceCulture);
            }
        }

        internal static string CommonCoordinate_dH
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_dH", resourceCulture);
            }
        }

        internal static string CommonCoordinate_dN
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_dN", resourceCulture);
            }
        }

        internal static string CommonCoordinate_dX
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_dX", resourceCulture);
            }
        }

        internal static string CommonCoordinate_dY
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_dY", resourceCulture);
            }
        }

        internal static string CommonCoordinate_dZ
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_dZ", resourceCulture);
            }
        }

        internal static string CommonCoordinate_E
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_E", resourceCulture);
            }
        }

        internal static string CommonCoordinate_H
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_H", resourceCulture);
            }
        }

        internal static string CommonCoordinate_N
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_N", resourceCulture);
            }
        }

        internal static string CommonCoordinate_X
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_X", resourceCulture);
            }
        }

        internal static string CommonCoordinate_Y
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_Y", resourceCulture);
            }
        }

        internal static string CommonCoordinate_Z
        {
            get
            {
                return ResourceManager.GetString("CommonCoordinate_Z", resourceCulture);
            }
        }

        internal static string CommonCoordType
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType", resourceCulture);
            }
        }

        internal static string CommonCoordType_BM
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_BM", resourceCulture);
            }
        }

        internal static string CommonCoordType_CC
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_CC", resourceCulture);
            }
        }

        internal static string CommonCoordType_CP
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_CP", resourceCulture);
            }
        }

        internal static string CommonCoordType_CP_DesignData
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_CP_DesignData", resourceCulture);
            }
        }

        internal static string CommonCoordType_CP_GNSS
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_CP_GNSS", resourceCulture);
            }
        }

        internal static string CommonCoordType_EM
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_EM", resourceCulture);
            }
        }

        internal static string CommonCoordType_SO
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_SO", resourceCulture);
            }
        }

        internal static string CommonCoordType_SS
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_SS", resourceCulture);
            }
        }

        internal static string CommonCoordType_SS_GNSS
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_SS_GNSS", resourceCulture);
            }
        }

        internal static string CommonCoordType_SS_TS
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_SS_TS", resourceCulture);
            }
        }

        internal static string CommonCoordType_StakeoutList
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_StakeoutList", resourceCulture);
            }
        }

        internal static string CommonCoordType_UDF
        {
            get
            {
                return ResourceManager.GetString("CommonCoordType_UDF", resourceCulture);
            }
        }

        internal static string CommonDateTime_Create
        {
            get
            {
                return ResourceManager.GetString("CommonDateTime_Create", resourceCulture);
            }
        }

        internal static string CommonDateTime_Update
        {
            get
            {
                return ResourceManager.GetString("CommonDateTime_Update", resourceCulture);
            }
        }

        internal static string CommonDetail_AddPointName
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_AddPointName", resourceCulture);
            }
        }

        internal static string CommonDetail_All
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_All", resourceCulture);
            }
        }

        internal static string CommonDetail_Attribute
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Attribute", resourceCulture);
            }
        }

        internal static string CommonDetail_Build
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Build", resourceCulture);
            }
        }

        internal static string CommonDetail_ByMeasureMsred
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_ByMeasureMsred", resourceCulture);
            }
        }

        internal static string CommonDetail_ByMeasureUnMsr
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_ByMeasureUnMsr", resourceCulture);
            }
        }

        internal static string CommonDetail_CalcResult
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_CalcResult", resourceCulture);
            }
        }

        internal static string CommonDetail_CenterCoord
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_CenterCoord", resourceCulture);
            }
        }

        internal static string CommonDetail_CenterHeight
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_CenterHeight", resourceCulture);
            }
        }

        internal static string Commondetail_Class
        {
            get
            {
                return ResourceManager.GetString("Commondetail_Class", resourceCulture);
            }
        }

        internal static string CommonDetail_CoordinateSystemNo
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_CoordinateSystemNo", resourceCulture);
            }
        }

        internal static string CommonDetail_Day
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Day", resourceCulture);
            }
        }

        internal static string CommonDetail_DegreetUnit
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_DegreetUnit", resourceCulture);
            }
        }

        internal static string CommonDetail_Elevation
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Elevation", resourceCulture);
            }
        }

        internal static string CommonDetail_EndPoint
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_EndPoint", resourceCulture);
            }
        }

        internal static string CommonDetail_Firm
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Firm", resourceCulture);
            }
        }

        internal static string CommonDetail_GeoidCorrect
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_GeoidCorrect", resourceCulture);
            }
        }

        internal static string CommonDetail_Initialze
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Initialze", resourceCulture);
            }
        }

        internal static string CommonDetail_InputMethod
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_InputMethod", resourceCulture);
            }
        }

        internal static string CommonDetail_InstrumentInfo
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_InstrumentInfo", resourceCulture);
            }
        }

        internal static string CommonDetail_LessThanUnit
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_LessThanUnit", resourceCulture);
            }
        }

        internal static string CommonDetail_MeasureCoord
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_MeasureCoord", resourceCulture);
            }
        }

        internal static string CommonDetail_MeasureDate
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_MeasureDate", resourceCulture);
            }
        }

        internal static string CommonDetail_MeasurePointName
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_MeasurePointName", resourceCulture);
            }
        }

        internal static string CommonDetail_MeasureTime
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_MeasureTime", resourceCulture);
            }
        }

        internal static string CommonDetail_MeasureWay
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_MeasureWay", resourceCulture);
            }
        }

        internal static string CommonDetail_MeasureWayContinious
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_MeasureWayContinious", resourceCulture);
            }
        }

        internal static string CommonDetail_MeasureWayNormal
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_MeasureWayNormal", resourceCulture);
            }
        }

        internal static string CommonDetail_NoRecord
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_NoRecord", resourceCulture);
            }
        }

        internal static string CommonDetail_Note
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Note", resourceCulture);
            }
        }

        internal static string CommonDetail_OFF
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_OFF", resourceCulture);
            }
        }

        internal static string CommonDetail_ON
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_ON", resourceCulture);
            }
        }

        internal static string CommonDetail_Password
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Password", resourceCulture);
            }
        }

        internal static string CommonDetail_PlanCoord
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_PlanCoord", resourceCulture);
            }
        }

        internal static string CommonDetail_PointFirst
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_PointFirst", resourceCulture);
            }
        }

        internal static string CommonDetail_PointName
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_PointName", resourceCulture);
            }
        }

        internal static string CommonDetail_PointSecond
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_PointSecond", resourceCulture);
            }
        }

        internal static string CommonDetail_PrismConst
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_PrismConst", resourceCulture);
            }
        }

        internal static string CommonDetail_PrismConstUnit
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_PrismConstUnit", resourceCulture);
            }
        }

        internal static string CommonDetail_Range
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Range", resourceCulture);
            }
        }

        internal static string CommonDetail_Record
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Record", resourceCulture);
            }
        }

        internal static string CommonDetail_SelectedCoord
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_SelectedCoord", resourceCulture);
            }
        }

        internal static string CommonDetail_StakeoutCompleted
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_StakeoutCompleted", resourceCulture);
            }
        }

        internal static string CommonDetail_StakeoutPointAll
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_StakeoutPointAll", resourceCulture);
            }
        }

        internal static string CommonDetail_StakeoutPointMeasured
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_StakeoutPointMeasured", resourceCulture);
            }
        }

        internal static string CommonDetail_StakeoutPointNotMeasured
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_StakeoutPointNotMeasured", resourceCulture);
            }
        }

        internal static string CommonDetail_StakeoutUnComplet
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_StakeoutUnComplet", resourceCulture);
            }
        }

        internal static string CommonDetail_StartPoint
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_StartPoint", resourceCulture);
            }
        }

        internal static string CommonDetail_TargetCoord
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_TargetCoord", resourceCulture);
            }
        }

        internal static string CommonDetail_UserID
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_UserID", resourceCulture);
            }
        }

        internal static string CommonDetail_UserName
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_UserName", resourceCulture);
            }
        }

        internal static string CommonDetail_UserXSectionName
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_UserXSectionName", resourceCulture);
            }
        }

        internal static string CommonDetail_ValueCalc
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_ValueCalc", resourceCulture);
            }
        }

        internal static string CommonDetail_ValueInput
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_ValueInput", resourceCulture);
            }
        }

        internal static string CommonDetail_Version
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_Version", resourceCulture);
            }
        }

        internal static string CommonDetail_XSectionName
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_XSectionName", resourceCulture);
            }
        }

        internal static string CommonDetail_XSectionSpanSettings
        {
            get
            {
                return ResourceManager.GetString("CommonDetail_XSectionSpanSettings", resourceCulture);
            }
        }

        internal static string CommonDetailTimeRemaining_Hours
        {
            get
            {
                return ResourceManager.GetString("CommonDetailTimeRemaining_Hours", resourceCulture);
            }
        }

        internal static string CommonDetailTimeRemaining_Minutes
        {
            get
            {
                return ResourceManager.GetString("CommonDetailTimeRemaining_Minutes", resourceCulture);
            }
        }

        internal static string CommonDetailTimeRemaining_Seconds
        {
            get
            {
                return ResourceManager.GetString("CommonDetailTimeRemaining_Seconds", resourceCulture);
            }
        }

        internal static string CommonDistance_HD
        {
            get
            {
                return ResourceManager.GetString("CommonDistance_HD", resourceCulture);
            }
        }

        internal static string CommonDistance_SD
        {
            get
            {
                return ResourceManager.GetString("CommonDistance_SD", resourceCulture);
            }
        }

        internal static string CommonExpand_Sqlite
        {
            get
            {
                return ResourceManager.GetString("CommonExpand_Sqlite", resourceCulture);
            }
        }

        internal static string CommonGNSS_AntennaHeight
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_AntennaHeight", resourceCulture);
            }
        }

        internal static string CommonGNSS_AntennaOffset
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_AntennaOffset", resourceCulture);
            }
        }

        internal static string CommonGNSS_AntennaTotalHeight
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_AntennaTotalHeight", resourceCulture);
            }
        }

        internal static string CommonGNSS_AntennaType
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_AntennaType", resourceCulture);
            }
        }

        internal static string CommonGNSS_DelayCorr
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_DelayCorr", resourceCulture);
            }
        }

        internal static string CommonGNSS_HDOP
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_HDOP", resourceCulture);
            }
        }

        internal static string CommonGNSS_HorizontalPrecision
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_HorizontalPrecision", resourceCulture);
            }
        }

        internal static string CommonGNSS_MinSVs
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_MinSVs", resourceCulture);
            }
        }

        internal static string CommonGNSS_PDOP
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_PDOP", resourceCulture);
            }
        }

        internal static string CommonGNSS_SolutionTypeDifferential
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_SolutionTypeDifferential", resourceCulture);
            }
        }

        internal static string CommonGNSS_SolutionTypeFixed
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_SolutionTypeFixed", resourceCulture);
            }
        }

        internal static string CommonGNSS_SolutionTypeFloat
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_SolutionTypeFloat", resourceCulture);
            }
        }

        internal static string CommonGNSS_SVs
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_SVs", resourceCulture);
            }
        }

        internal static string CommonGNSS_TypeGNSS
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_TypeGNSS", resourceCulture);
            }
        }

        internal static string CommonGNSS_TypeRTK
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_TypeRTK", resourceCulture);
            }
        }

        internal static string CommonGNSS_VDOP
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_VDOP", resourceCulture);
            }
        }

        internal static string CommonGNSS_VerticalMask
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_VerticalMask", resourceCulture);
            }
        }

        internal static string CommonGNSS_VerticalPrecision
        {
            get
            {
                return ResourceManager.GetString("CommonGNSS_VerticalPrecision", resourceCulture);
            }
        }

        internal static string CommonGNSSMessage_RtkReset
        {
            get
            {
                return ResourceManager.GetString("CommonGNSSMessage_RtkReset", resourceCulture);
            }
        }

        internal static string CommonGNSSMessage_RtkResetDone
        {
            get
            {
                return ResourceManager.GetString("CommonGNSSMessage_RtkResetDone", resourceCulture);
            }
        }

        internal static string CommonHeight_Target
        {
            get
            {
                return ResourceManager.GetString("CommonHeight_Target", resourceCulture);
            }
        }

        internal static string CommonItem_Detail
        {
            get
            {
                return ResourceManager.GetString("CommonItem_Detail", resourceCulture);
            }
        }

        internal static string CommonItem_Input
        {
            get
            {
                return ResourceManager.GetString("CommonItem_Input", resourceCulture);
            }
        }

        internal static string CommonItem_KnownPointSelect
        {
            get
            {
                return ResourceManager.GetString("CommonItem_KnownPointSelect", resourceCulture);
            }
        }

        internal static string CommonItem_List
        {
            get
            {
                return ResourceManager.GetString("CommonItem_List", resourceCulture);
            }
        }

        internal static string CommonItem_Map
        {
            get
            {
                return ResourceManager.GetString("CommonItem_Map", resourceCulture);
            }
        }

        internal static string CommonItem_Select
        {
            get
            {
                return ResourceManager.GetString("CommonItem_Select", resourceCulture);
            }
        }

        internal static string CommonItem_XSection
        {
            get
            {
                return ResourceManager.GetString("CommonItem_XSection", resourceCulture);
            }
        }

        internal static string CommonItem_XSectionMsrMap
        {
            get
            {
                return ResourceManager.GetString("CommonItem_XSectionMsrMap", resourceCulture);
            }
        }

        internal static string CommonItem_XSectionResult
        {
            get
            {
                return ResourceManager.GetString("CommonItem_XSectionResult", resourceCulture);
            }
        }

        internal static string CommonItem_XSectionUser
        {
            get
            {
                return ResourceManager.GetString("CommonItem_XSectionUser", resourceCulture);
            }
        }

        internal static string CommonMenuItem_Add
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_Add", resourceCulture);
            }
        }

        internal static string CommonMenuItem_AlonePositioning
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_AlonePositioning", resourceCulture);
            }
        }

        internal static string CommonMenuItem_Application
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_Application", resourceCulture);
            }
        }

        internal static string CommonMenuItem_Application_LanriDor
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_Application_LanriDor", resourceCulture);
            }
        }

        internal static string CommonMenuItem_Backup
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_Backup", resourceCulture);
            }
        }

        internal static string CommonMenuItem_CoordSelect
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_CoordSelect", resourceCulture);
            }
        }

        internal static string CommonMenuItem_CoordSelectControlJob
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_CoordSelectControlJob", resourceCulture);
            }
        }

        internal static string CommonMenuItem_Delete
        {
            get
            {
                return ResourceManager.GetString("CommonMenuItem_Delete", resourceCulture);
            }
        }
    }
}
