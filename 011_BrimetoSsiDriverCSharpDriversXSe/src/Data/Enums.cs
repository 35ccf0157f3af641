/*
 * Enumerations for instrument, task, scan, color and Wi-Fi settings. Where a Data property carries
 * StringEnumConverter, the member name itself is the JSON text read and written, so renaming or
 * recasing such a member changes what is exchanged. Most enums start at 0 with an unknown member,
 * and an unassigned field or a key missing from the JSON leaves that 0 value in place.
 */
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal enum ColorAutoExpoMode
    {
        unknown = 0,
        off = 1,
        indoor = 2,
        outdoor = 3,
    }

    internal enum ColorMode
    {
        unknown = 0,
        OFF = 1,
        ON = 2,
        HDR = 3,
    }

    /// <summary>
    /// Here 0 is NoError, so a default or missing value reads as no error rather than as an unknown
    /// one.
    /// </summary>
    internal enum ErrorType
    {
        NoError = 0,
        UnknownError = 1,
        LevelingError = 2,
        LevelingOutOfRange = 3,
        FieldCalibrationError = 4,
        ScanningError = 5,
        NoDistance = 6,
        MozaicError = 7,
        MozaicDarkEnvironmentError = 8,
        SDCardMissing = 9,
        SDCardNotSupported = 10,
        SDCardReadOnly = 11,
        SDCardFull = 12,
        FileError = 13,
        InstrumentMovedDuringScan = 14,
        InstrumentMovedDuringImage = 15,
        BatteryLow = 16,
        InternalCommunicationError = 17,
        InstrumentInitializationError = 18,
    }

    internal enum FileSystem
    {
        unknown = 0,
        undefined = 1,
        FAT32 = 2,
        exFAT = 3,
        notSupported = 4,
    }

    internal enum InstrumentType
    {
        Unknown = 0,
        BrimetoX7 = 1,
        BrimetoX9 = 2,
    }

    internal enum InternalState
    {
        unknown = 0,
        idle = 1,
        running = 2,
        paused = 3,
        initializing = 4,
    }

    internal enum LevelingMethod
    {
        unknown = 0,
        full = 1,
        coarse = 2,
    }

    internal enum LevelingStatus
    {
        unknown = 0,
        none = 1,
        ok = 2,
        warning = 3,
        error = 4,
    }

    internal enum MotionType
    {
        unknown = 0,
        speed = 1,
        delta = 2,
    }

    /// <summary>
    /// This enum has no unknown member, so a default value of 0 is _6Pos_15Pics rather than an
    /// unset marker.
    /// </summary>
    internal enum NumberOfMosaicImages
    {
        _6Pos_15Pics = 0,
        _8_Pos_20Pics = 1,
        _12_Pos_30Pics = 2,
    }

    /// <summary>
    /// ScanInfo, ScanModeInfo and ScanModesInfo exchange this by name, so strings such as "HS_L1"
    /// or "STD_L0" must match these members exactly.
    /// </summary>
    internal enum ScanMode
    {
        unknown = 0,
        HS_L1 = 1,
        HS_L2 = 2,
        HS_L3 = 3,
        HS_L4 = 4,
        STD_L0 = 5,
        STD_L1 = 6,
        STD_L2 = 7,
        STD_L3 = 8,
        HSP_L1 = 9,
        HSP_L2 = 10,
        HSP_L3 = 11,
        HSP_L4 = 12,
    }

    internal enum ScanType
    {
        unknown = 0,
        FullDome = 1,
        AreaScan = 2,
    }

    internal enum SecurityMode
    {
        unknown = 0,
        open = 1,
        wpa2_psk = 2,
    }

    internal enum Status
    {
        unknown = 0,
        on = 1,
        off = 2,
    }

    internal enum StorageRequestType
    {
        unknown = 0,
        check = 1,
        erase = 2,
        format = 3,
    }

    /// <summary>
    /// TaskInfo reads this by name from the "type" key, so the camel case names here are the
    /// strings that are matched.
    /// </summary>
    internal enum TaskType
    {
        unknown = 0,
        scan = 1,
        profile = 2,
        image = 3,
        diagnostic = 4,
        singleMeasurement = 5,
        storageAction = 6,
        leveling = 7,
        fieldCalibration = 8,
        calibrationReport = 9,
        firmwareUpdate = 10,
        wifiConfiguration = 11,
    }

    internal enum WhiteBalanceMode
    {
        unknown = 0,
        mode_1 = 1,
        mode_2 = 2,
        mode_3 = 3,
        mode_4 = 4,
        mode_5 = 5,
    }

    /// <summary>
    /// WifiInfo writes this by member name, so the zero member is written with the spelling it has
    /// here.
    /// </summary>
    internal enum WifiBand
    {
        unknwon = 0,
        both = 1,
        only_2_4_GHz = 2,
        only_5_GHz = 3,
    }
}
