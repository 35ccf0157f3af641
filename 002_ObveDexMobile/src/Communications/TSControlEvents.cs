/*
 * Total-station control contract and its event types. Measurement-condition and correction changes
 * are described by [Flags] enums whose single bits can be OR-ed together, while distance
 * measurement progress uses MsrDistEventType, whose many alias names map onto ten distinct values.
 * UI requests and battery warnings have their own handler delegates.
 */
namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// Internal interface for angle, distance, correction and hardware-switch state read or set on
    /// the instrument, with events for angle, distance, battery, condition, correction and switch
    /// changes.
    /// </summary>
    internal interface ITSControl
    {
        event System.EventHandler AngleChanged;
        bool SetHAngle(Common.Angle ha);
        bool RotateHAngle(Common.Angle rotateAngle);
        bool AngleUpdateEnabled { get; set; }
        event MsrDistEventHandler MsrDistChanged;
        TSControl.TMeasureAngleData MeasureAngleData { get; }
        TSControl.TMeasureDistData MeasureDistData { get; }
        TSControl.TMeasureDistStatus MeasureDistStatus { get; }
        ObveDex.Mobile.Common.Distance PrismConst { get; set; }
        TSControl.MsrTarget TargetType { get; set; }
        int AverageCount { get; set; }

        event System.EventHandler BatteryChanged;

        event MsrConditionEventHandler MsrConditionChanged;
        event CorrConditionEventHandler CorrConditionChanged;

        TSControl.CorrectionTiltValue CorrectionTilt { get; set; }
        ObveDex.Mobile.Common.Temperature Temperature { get; set; }
        ObveDex.Mobile.Common.Pressure Pressure { get; set; }
        TSControl.CorrectionValue CorrectionAxis { get; set; }
        TSControl.CorrectionValue CorrectionMeteorological { get; set; }
        event System.EventHandler F2BacklightChanged;
        event System.EventHandler LumiguideChanged;
        event System.EventHandler ReticleChanged;
        event System.EventHandler LaserPointerChanged;
        event System.EventHandler LaserPlummetChanged;

        TSControl.HardwareSwitch F2Backlight { get; set; }
        TSControl.LumiguideSwitch Lumiguide { get; set; }
        TSControl.HardwareSwitch LaserPointer { get; set; }
        TSControl.LaserPlummetSwitch LaserPlummet { get; set; }
        TSControl.ReticleSwitch Reticle { get; set; }

        TSControl.TBatteryInfo BatteryInfo { get; }
        TSControl.TInstInformation InstInformation { get; }
    }

    [System.Flags]
    public enum MsrConditionEventType
    {
        AverageCountChanged = 0x0001
        ,
        TargetTypeChanged = 0x0002
        ,
        PrismConstChanged = 0x0004
        ,
        VAngle0DirectionChanged = 0x0008
        ,
        HAngleOffsetChanged = 0x0010
        ,
        InstCoordChanged = 0x0020
        ,
        HiChanged = 0x0040
        ,
        HtChanged = 0x0080
        ,
        UnitTempChanged = 0x0100
        ,
        UnitPressChanged = 0x0200
        ,
        UnitAngleChanged = 0x0400
        ,
        UnitDistChanged = 0x0800
        ,
        CoordSystemChanged = 0x1000
        ,
        CoordLabelChanged = 0x2000
    }

    /// <summary>
    /// Six single bits, 0x0001 to 0x0020; TiltIndex is another name for CorrectionTiltChanged
    /// (0x0001), not a seventh bit.
    /// </summary>
    [System.Flags]
    public enum CorrConditionEventType
    {
		CorrectionTiltChanged = 0x0001
        ,
		CorrectionCurveRefChanged = 0x0002
        ,
		CorrectionAxisChanged = 0x0004
        ,
		CorrectionMeteorologicalChanged = 0x0008
        ,
		TemperatureChanged = 0x0010
        ,
		PressureChanged = 0x0020
		, TiltIndex = CorrectionTiltChanged
    }

    /// <summary>
    /// Only ten distinct values: StartAccMsr 0, StartNormalMsr 1, StartTrackingMsr 2, GetDistData
    /// 3, GetAveDist 4, StopMsr 5, ResetMsr 6, TimeOutMsr 7, AutoMsrDistStart 8, Stopping 9. Every
    /// other name aliases one of these, so two names of one value cannot both be case labels in a
    /// switch.
    /// </summary>
    public enum MsrDistEventType
    {
        StartAccMsr
        ,
        StartAccurateMsr = StartAccMsr
        ,
        StartMsrAccurate = StartAccMsr
        ,
        StartNormalMsr
        ,
        StartMsrNormal = StartNormalMsr
        ,
        StartQuickMsr = StartNormalMsr
        ,
        StartTrackingMsr
        ,
        StartMsrContinuous = StartTrackingMsr
        ,
        GetDistData
        ,
        GetAveDist
        ,
        StopMsr
        ,
        ResetMsr
        ,
        TimeOutMsr
        , AutoMsrDistStart
        , Stopping
        ,
        /// <summary>
        /// StartMsr, MsrDistStart and StartMeasuring are 1, the same as StartNormalMsr and
        /// StartQuickMsr.
        /// </summary>
        StartMsr = StartNormalMsr
        , MsrDistStart = StartMsr
        , StartMeasuring = StartMsr
        ,
        /// <summary>
        /// KeepMsr and PreMsrDistStart are 2 (tracking); MsrDistComplete, EndOfRemoteMeasure,
        /// EventResult, Result and Success are 3 (GetDistData); Stopped, MeasureStopped and
        /// StopMeasured are 5 (StopMsr).
        /// </summary>
        KeepMsr = StartTrackingMsr
        , PreMsrDistStart = StartTrackingMsr
        , MsrDistComplete = GetDistData
        , EndOfRemoteMeasure = GetDistData
        , EventResult = GetDistData
        , Result = GetDistData
        , Success = GetDistData
        , Stopped = StopMsr
        , MeasureStopped = StopMsr
        , StopMeasured = StopMsr
    }

    /// <summary>
    /// Values 0 to 3 in declaration order.
    /// </summary>
    public enum UIRequestEventType
    {
        DispNext
        , DispDefault
        , DspStakeOut
        , SoundBuzzer
    }

    public delegate void MsrConditionEventHandler(object sender, MsrConditionEventArgs e);

    public delegate void CorrConditionEventHandler(object sender, CorrConditionEventArgs e);

    public delegate void MsrDistEventHandler(object sender, MsrDistEventArgs e);

    /// <summary>
    /// Event handler for the BatteryLevelWaning Event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e">the battery waning info</param>
    public delegate void BatteryLevelWaningEventHandler(object sender, BatteryWaningEventArgs e);
}
