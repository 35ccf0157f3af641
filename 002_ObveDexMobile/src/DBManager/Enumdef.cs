/*
 * Database codes for recorded functions, road design elements, survey setup, equipment,
 * form-control items and job metadata. Most enums number members from 0 in declaration order;
 * SchemaVersion and TkInputCode set explicit values, and some enums add alias names that share a
 * value.
 */
namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Type of recorded function
    /// </summary>
    public enum RecordedFunction
    {
        /// <summary>
        /// Undefined is 0, the value of an unset RecordedFunction.
        /// </summary>
        Undefined,
        BasicMeasure,
        FormControl,
        XSecCoordMeasure,
        ExistingMeasure,
        Stakeout,
        StakeoutRoad,
        StationSetup,
        XRadialMeasure,
        SurfaceMeasure,
        Other,
        RemoteRDM
    }

    /// <summary>
    /// Fill and cut variants are 0 to 5, Other is 6, and the combined Roadbed, Slope and Berm
    /// follow as 7, 8 and 9.
    /// </summary>
    public enum ComponentType
    {
        RoadbedFill,
        RoadbedCut,
        SlopeFill,
        SlopeCut,
        BermFill,
        BermCut,
        Other,
        Roadbed,
        Slope,
        Berm
    }

    public enum DataSource
    {
        Undefined,
        ManuallyInput,
        Upload,
        Design,
        AutomaticallyInput,
        Measure,
        Resection,
        Gnss
    }

    public enum DirectionType { CW, CCW }

    public enum EquipmentType
    {
        None,
        Class1,
        Class2,
        Class3,
        Class4,
        RTK_GNSS,
        TS
    }

    public enum FormCtrlItemType
    {
        Height,
        SlopeLength,
        Width,
        Length,
        Thickness,
        Depth,
        XSectArea,
        Area,
        TwoPoint,
        All,
        Nothing,
        Template
    }

    public enum FormCtrlItemUserType
    {
        Height,
        HeightComposedPnt,
        Width,
        SlopeLength,
        Depth,
        Unknown
    }

    public enum FormCtrlPntType
    {
        ShoulderToe,
        ToeShoulder,
        InnerOuter,
        LeftRight,
        TargetPnt,
        UpperLower,
        LowerUpper,
        None
    }

    public enum FormCtrlWorkType { RE_CutWork, RE_FillWork }

    /// <summary>
    /// Four distinct values with two names each: IPCoord and IPCoordinates 0, IPAngDist and
    /// IPAngles 1, BearingDist and InputElements 2, Element and InputElementsCoordinates 3.
    /// </summary>
    public enum HorizontalMethod { IPCoord, IPCoordinates = IPCoord, IPAngDist, IPAngles = IPAngDist, BearingDist, InputElements = BearingDist, Element, InputElementsCoordinates = Element }

    public enum IPType { Normal, Hairpin, Unknown }

    public enum InputStat
    {
        Unfixed,
        Fixed,
        CenterDone,
        ElementDone,
        Done,
        Undone
    }

    public enum LineElementType { StraightLine, CurveLine, ClothoidCurveLine }

    /// <summary>
    /// Unknown is 0, so an unset LocationType is Unknown; Left, Center and Right are 1 to 3.
    /// </summary>
    public enum LocationType { Unknown, Left, Center, Right }

    public enum MeasureTarget { Prism, DirectReflection, RefSheet, Unknown }

    public enum MessageType
    {
        ConfirmImportMsrPnts,
        CanNOTUseSchemaVersion4,
        ConfirmScaleFactor,
        Exception_DesignData,
        NotSupportedFormat,
        Failed
    }

    public enum RefType { Ref_2D, Ref_3D, Ref_BM }

    /// <summary>
    /// Values are explicit and not contiguous, so a cast from an int not listed here, such as 300,
    /// gives an unnamed SchemaVersion rather than an error.
    /// </summary>
    public enum SchemaVersion
    {
        Default = 0,
        Version200 = 200,
        Version400 = 400,
        Version410 = 410,
        VersionMAFF100 = 1000,
        VersionLandXML3D = 2000,
        VersionLandXML12 = 4000
    }

    public enum SetupWay
    {
        Undefined,
        Local,
        Known,
        Resection,
        BaseLine,
        Quick,
        BaseXYZ,
        Localized,
        Unlocalized
    }

    public enum SlopeType
    {
        Center,
        PercentWidth,
        RateHeight,
        WidthHeight,
        Width2D,
        WidthRate,
        None
    }

    public enum StationType { NO, SP, STA, Cumulative }

    public enum StructureType
    {
        Road,
        River,
        Pavior,
        PaviorRiver,
        LayingUnderground,
        Others
    }

    public enum TKStatus { Unsuccess, Success }

    /// <summary>
    /// Bits combine to say which readings were entered; SD | HA is 5, and 0 means none of them.
    /// </summary>
    [System.Flags]
    public enum TkInputCode
    {
        SD = 1,
        VA = 2,
        HA = 4
    }

    public enum TkPointType { Normal, Offset, Check }

    /// <summary>
    /// Trb aliases Traverse (0), so Brder is 1 and Radial 2.
    /// </summary>
    public enum TkSurveyType { Traverse, Trb = Traverse, Brder, Radial }

    public enum VerticalPviType { StartPoint, IntermediatePoint, EndPoint }

    public enum WeatherCode { Undefined, Fine, Cloudy, Rain, Snow }

    /// <summary>
    /// Undefined is 0; the wind scales run 1 to 5 from Calm to ModerateGale.
    /// </summary>
    public enum WindScale
    {
        Undefined,
        Calm,
        GentleBreeze,
        ModerateBreeze,
        FreshBreeze,
        ModerateGale
    }
}
