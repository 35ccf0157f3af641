// Stand-in for the Brimeto SSI SDK: GNSS interfaces (RTK survey, corrections, satellites, positioning,
// antenna, electronic bubble, IMU, calibrations and observations), as SiteMeasure (002) calls them.
// No GNSS driver is in this repository, so these are the contracts a receiver's driver would fill.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.SensorProperties;

namespace Brimeto.Ssi.Interfaces.Gnss
{
    public enum PositionRate
    {
        HZ1,
        HZ5,
        HZ10,
        HZ20,
        Rate5Hz = HZ5,
        Rate10Hz = HZ10,
        Rate20Hz = HZ20,
    }

    public enum ObservationType
    {
        Coordinate,
        CorrectionAge,
        DilutionOfPrecision,
        ExtendedDilutionOfPrecision,
        GpsTime,
        GroundCoordinate,
        IMUAlignmentStatus,
        MotionState,
        Precision,
        Rms,
        RtkStatus,
        Satellites,
        SolutionType,
        Tilt,
        TiltPrecision,
        VCV,
        Velocity,
    }

    /// <summary>How an antenna height was measured.</summary>
    public enum MeasurementMethod
    {
        True,
    }

    /// <summary>A WGS-84 position: longitude and latitude in degrees, height in metres.</summary>
    public partial class Coordinates
    {
        public Coordinates(double longitude, double latitude, double height)
        {
            Longitude = longitude;
            Latitude = latitude;
            Height = height;
        }

        public double Longitude { get; }
        public double Latitude { get; }
        public double Height { get; }
    }

    /// <summary>When a receiver's tilt sensor was calibrated and how many days a calibration holds.</summary>
    public partial class CalibrationAgeInformation
    {
        public CalibrationAgeInformation(DateTime lastCalibration, int calibrationAgeLimit)
        {
            LastCalibration = lastCalibration;
            CalibrationAgeLimit = calibrationAgeLimit;
        }

        public DateTime LastCalibration { get; }
        public int CalibrationAgeLimit { get; }
    }

    public partial interface ICoordinateObservation : IObservation
    {
        Coordinates Coordinates { get; }
    }

    public partial interface IGroundCoordinateObservation : IObservation
    {
        Coordinates Coordinates { get; }
    }

    public partial interface IPrecisionObservation : IObservation
    {
        double HorizontalPrecision { get; }
        double VerticalPrecision { get; }
    }

    public partial interface IDilutionOfPrecisionObservation : IObservation
    {
        double PDOP { get; }
    }

    public partial interface IExtendedDilutionOfPrecisionObservation : IObservation
    {
        double PDOP { get; }
    }

    public partial interface IRmsObservation : IObservation
    {
        double Rms { get; }
    }

    public partial interface ISatellitesObservation : IObservation
    {
        int NumberOfSatellites { get; }
    }

    public partial interface ISolutionTypeObservation : IObservation
    {
        SolutionType SolutionType { get; }
    }

    public partial interface IRtkStatusObservation : IObservation
    {
        RTKErrorStatus RTKErrorStatus { get; }
    }

    public partial interface ICorrectionAgeObservation : IObservation
    {
        TimeSpan Age { get; }
    }

    public partial interface IGpsTimeObservation : IObservation
    {
        DateTime GpsTime { get; }

        /// <summary>Seconds GPS time runs ahead of UTC.</summary>
        double GpsUtcOffset { get; }
    }

    /// <summary>The variance-covariance matrix of a position.</summary>
    public partial interface IVCVObservation : IObservation
    {
        double VCVxx { get; }
        double VCVxy { get; }
        double VCVxz { get; }
        double VCVyy { get; }
        double VCVyz { get; }
        double VCVzz { get; }
    }

    public partial interface IIMUAlignmentStatusObservation : IObservation
    {
        int AlignmentStatus { get; }
    }

    public partial interface IVelocityObservation : IObservation
    {
        double Heading { get; }
        double Horizontal { get; }
        double Vertical { get; }
    }

    public partial interface IMotionStateObservation : IObservation
    {
        MotionState State { get; }
    }

    public partial interface ITiltObservation : IObservation
    {
        double Pitch { get; }
        double Roll { get; }
        double Yaw { get; }
    }

    public partial interface ITiltPrecisionObservation : IObservation
    {
        double PitchPrecision { get; }
        double RollPrecision { get; }
        double YawPrecision { get; }
    }
}

namespace Brimeto.Ssi
{
    public partial interface IObservationContainer
    {
        /// <summary>The observation of type T; the observation type names what is asked for.</summary>
        T GetObservation<T>(Brimeto.Ssi.Interfaces.Gnss.ObservationType observationType) where T : IObservation;
    }

    public partial class ObservationContainer
    {
        public T GetObservation<T>(Brimeto.Ssi.Interfaces.Gnss.ObservationType observationType) where T : IObservation
        {
            return GetObservation<T>();
        }
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.Rtk
{
    public enum CorrectionDataFormat
    {
        CMR,
        CMRplus,
        Cmr3x,
        Cmr3xBleMod,
        RTCM23,
        RTCM30,
        RTCM32,
        RTKLIB_RTCM30,
        Rtcm2,
        Rtcm2BleMod,
        Rtcm3,
        Rtcm3BleMod,
    }

    public enum CorrectionDataSourceType
    {
        BaseStationCmrRtcm,
        BluetoothBaseStationCmrRtcm,
        BluetoothBaseStationRposCmrRtcm,
        ExternalBaseStationCmrRtcm,
        Ntrip,
    }

    public enum LinkParameterType
    {
        Unknown,
        Bluetooth,
        ExternalRadio,
    }

    /// <summary>How corrections reach the receiver (radio, Bluetooth, internet).</summary>
    public partial interface ILinkParameter
    {
        LinkParameterType Type { get; }
    }

    public partial interface ILinkParameterExternalRadioSettings : ILinkParameter
    {
        int Port { get; set; }
        int BaudRate { get; set; }
        int DataBits { get; set; }
        int StopBits { get; set; }
        Parity Parity { get; set; }
    }

    /// <summary>Where corrections come from (a base station, an NTRIP caster, ...).</summary>
    public partial interface ICorrectionDataSource
    {
        CorrectionDataSourceType Type { get; }
    }

    public partial interface ICorrectionDataSourceNTRIPSettings : ICorrectionDataSource
    {
        CorrectionDataFormat DataFormat { get; set; }
        string MountPoint { get; set; }
        string User { get; set; }
        string Password { get; set; }
        string ServerAddress { get; set; }
        int ServerPort { get; set; }
    }

    public partial interface ICorrectionDataSourceBluetoothRoverSettings : ICorrectionDataSource
    {
        string BluetoothAddress { get; set; }
        CorrectionDataFormat DataFormat { get; set; }
        int BaseStationIndex { get; set; }
    }

    public partial interface ICorrectionDataSourceRadioRoverSettings : ICorrectionDataSource
    {
        CorrectionDataFormat DataFormat { get; set; }
        int BaseStationIndex { get; set; }
        IEnumerable<CorrectionDataFormat> ListSupportedCorrectionDataFormats();
    }

    /// <summary>A receiver working as base station: where it stands and what it sends.</summary>
    public partial interface ICorrectionDataSourceBaseSettings : ICorrectionDataSource
    {
        CorrectionDataFormat DataFormat { get; set; }
        int StationIndex { get; set; }
        Coordinates Coordinates { get; set; }
        string Name { get; set; }
        string Code { get; set; }
    }

    /// <summary>The link and the correction source an RTK survey runs with.</summary>
    public partial class SurveySettings
    {
        public SurveySettings(ILinkParameter linkParameter, ICorrectionDataSource correctionDataSource)
        {
            LinkParameter = linkParameter;
            CorrectionDataSource = correctionDataSource;
        }

        public ILinkParameter LinkParameter { get; }
        public ICorrectionDataSource CorrectionDataSource { get; }
    }

    /// <summary>A base station the rover hears.</summary>
    public partial class ReferenceStation
    {
        public ReferenceStation(int index, string name, Coordinates coordinates)
        {
            Index = index;
            Name = name;
            Coordinates = coordinates;
        }

        public int Index { get; }
        public string Name { get; }
        public Coordinates Coordinates { get; }
    }

    public partial class SurveyStateChangedEventArgs : EventArgs
    {
    }

    public partial class ReferenceStationUpdateEventArgs : EventArgs
    {
        public ReferenceStationUpdateEventArgs(ReferenceStation referenceStation)
        {
            ReferenceStation = referenceStation;
        }

        public ReferenceStation ReferenceStation { get; }
    }

    public partial interface ISsiRtkSurvey : ISsiInterface
    {
        event EventHandler<SurveyStateChangedEventArgs> SurveyStateChanged;
        event EventHandler<ReferenceStationUpdateEventArgs> ReferenceStationUpdated;

        ILinkParameter CreateLinkParameter(LinkParameterType linkParameterType);
        ICorrectionDataSource CreateCorrectionDataSource(CorrectionDataSourceType correctionDataSourceType);
        void StartSurvey(SurveySettings surveySettings);
        void EndSurvey();

        IAsyncResult BeginStartSurvey(SurveySettings surveySettings, AsyncCallback callback, object state)
            => SsiAsync.Begin(() => StartSurvey(surveySettings), callback, state);

        void EndStartSurvey(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginEndSurvey(AsyncCallback callback, object state) => SsiAsync.Begin(EndSurvey, callback, state);

        void EndEndSurvey(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.Satellites
{
    public enum SatelliteMaskParameterType
    {
        MinElevation,
        GPS,
        Glonass,
        Galileo,
        BeiDou,
        Qzss,
        SBAS,
        IRNSS,
        L2C,
        L5,
        QZSS = Qzss,
    }

    public enum SatelliteType
    {
        Gps,
        Glonass,
        Galileo,
        Beidou,
        Qzss,
        Sbas,
        GPS = Gps,
        GLN = Glonass,
        GAL = Galileo,
        BDS = Beidou,
        QZSS = Qzss,
    }

    /// <summary>One satellite the receiver sees: position in the sky (degrees) and signal strengths (dB-Hz).</summary>
    public partial interface ISatellite
    {
        SatelliteType SatelliteType { get; }
        int Number { get; }
        double Azimuth { get; }
        double Elevation { get; }
        bool Enabled { get; }
        bool Used { get; }
        double SNR1 { get; }
        double SNR2 { get; }
        double SNR2C { get; }
        double SNR5 { get; }
    }

    public partial class SatelliteUpdateEventArgs : EventArgs
    {
        public SatelliteUpdateEventArgs(IEnumerable<ISatellite> satellites)
        {
            Satellites = satellites;
        }

        public IEnumerable<ISatellite> Satellites { get; }
    }

    /// <summary>One setting of the satellite mask (elevation mask, a constellation or signal on or off).</summary>
    public partial interface ISatelliteMaskParameter
    {
        SatelliteMaskParameterType Type { get; }
    }

    public partial interface ISatelliteMaskParameterMinElevation : ISatelliteMaskParameter
    {
        double MinElevation { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackGPS : ISatelliteMaskParameter
    {
        bool TrackGPS { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackGlonass : ISatelliteMaskParameter
    {
        bool TrackGlonass { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackGalileo : ISatelliteMaskParameter
    {
        bool TrackGalileo { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackBeiDou : ISatelliteMaskParameter
    {
        bool TrackBeiDou { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackQZSS : ISatelliteMaskParameter
    {
        bool TrackQZSS { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackSBAS : ISatelliteMaskParameter
    {
        bool TrackSBAS { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackIRNSS : ISatelliteMaskParameter
    {
        bool TrackIRNSS { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackL2C : ISatelliteMaskParameter
    {
        bool TrackL2C { get; set; }
    }

    public partial interface ISatelliteMaskParameterTrackL5 : ISatelliteMaskParameter
    {
        bool TrackL5 { get; set; }
    }

    /// <summary>The satellite mask a receiver is told to use: the settings given, one per type.</summary>
    public partial class SatelliteMask
    {
        private readonly List<ISatelliteMaskParameter> _parameters;

        public SatelliteMask(IEnumerable<ISatelliteMaskParameter> parameters)
        {
            _parameters = parameters.ToList();
        }

        public IEnumerable<ISatelliteMaskParameter> Parameters => _parameters;

        /// <summary>The setting of the given type, or default when the mask leaves it out.</summary>
        public T GetParameter<T>() where T : ISatelliteMaskParameter
        {
            return _parameters.OfType<T>().FirstOrDefault();
        }
    }

    public partial interface ISsiSatellites : ISsiInterface
    {
        event EventHandler<SatelliteUpdateEventArgs> SatellitesUpdate;

        IEnumerable<SatelliteMaskParameterType> ListSupportedSatelliteMaskParameterTypes();
        ISatelliteMaskParameter CreateSatelliteMaskParameter(SatelliteMaskParameterType parameterType);
        void SetSatelliteMask(SatelliteMask satelliteMask);
        void StartSatelliteStreaming();
        void StopSatelliteStreaming();

        IAsyncResult BeginSetSatelliteMask(SatelliteMask satelliteMask, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => SetSatelliteMask(satelliteMask), callback, state);

        void EndSetSatelliteMask(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStartSatelliteStreaming(AsyncCallback callback, object state = null)
            => SsiAsync.Begin(StartSatelliteStreaming, callback, state);

        void EndStartSatelliteStreaming(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStopSatelliteStreaming(AsyncCallback callback, object state = null)
            => SsiAsync.Begin(StopSatelliteStreaming, callback, state);

        void EndStopSatelliteStreaming(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.Positioning
{
    public enum PositioningParameterType
    {
        MotionState,
        PositionRate,
    }

    public enum MotionState
    {
        Unknown,
    }

    public enum SolutionType
    {
        Unavailable,
        Autonomous,
        FixedWidelane,
        Fixed,
        GroundSense,
    }

    public enum RTKErrorStatus
    {
    }

    public partial interface IPositioningParameter
    {
        PositioningParameterType Type { get; }
    }

    public partial interface IPositioningParameterMotionState : IPositioningParameter
    {
        MotionState State { get; set; }
        IEnumerable<MotionState> ListSupportedMotionStates();
    }

    public partial interface IPositioningParameterRate : IPositioningParameter
    {
        PositionRate Rate { get; set; }
        IEnumerable<PositionRate> ListSupportedPositionRates();
    }

    /// <summary>The parameters positioning runs with, one per parameter type.</summary>
    public partial class PositioningSettings
    {
        private readonly List<IPositioningParameter> _parameters = new List<IPositioningParameter>();

        public IEnumerable<IPositioningParameter> Parameters => _parameters;

        /// <summary>Adds a parameter; one given before for the same type is replaced.</summary>
        public void Add(IPositioningParameter parameter)
        {
            _parameters.RemoveAll(p => p.Type == parameter.Type);
            _parameters.Add(parameter);
        }
    }

    public partial class PositioningObservationEventArgs : EventArgs
    {
        public PositioningObservationEventArgs(IObservationContainer observations)
        {
            Observations = observations;
        }

        public IObservationContainer Observations { get; }
    }

    public partial interface ISsiPositioning : ISsiInterface
    {
        event EventHandler<PositioningObservationEventArgs> NewPositioningObservations;
        event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;

        IPositioningParameter CreatePositioningParameter(PositioningParameterType parameterType);
        void StartPositioning(PositioningSettings positioningSettings);
        void StopPositioning();

        IAsyncResult BeginStartPositioning(PositioningSettings positioningSettings, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => StartPositioning(positioningSettings), callback, state);

        void EndStartPositioning(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStopPositioning(AsyncCallback callback, object state = null)
            => SsiAsync.Begin(StopPositioning, callback, state);

        void EndStopPositioning(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.Antenna
{
    public enum AntennaType
    {
        Internal,
        External,
    }

    /// <summary>An antenna height and how it was measured.</summary>
    public partial class AntennaHeightConfiguration
    {
        public AntennaHeightConfiguration(double height, MeasurementMethod measurementMethod)
        {
            Height = height;
            MeasurementMethod = measurementMethod;
        }

        public double Height { get; }
        public MeasurementMethod MeasurementMethod { get; }
    }

    public partial interface IAntenna
    {
        AntennaType AntennaType { get; }
        AntennaHeightConfiguration HeightConfiguration { get; set; }
    }

    public partial interface IAntennaInternal : IAntenna
    {
        int ID { get; }
    }

    public partial interface ISsiAntenna : ISsiInterface
    {
        IEnumerable<AntennaType> ListSupportedAntennaTypes();
        IAntenna GetAntenna(AntennaType antennaType);
        void SetAntenna(IAntenna antenna);

        bool IsSupported(AntennaType antennaType) => ListSupportedAntennaTypes().Contains(antennaType);
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble
{
    public partial class ElectronicBubbleStateChangedEventArgs : EventArgs
    {
    }

    public partial class TiltValuesChangedEventArgs : EventArgs
    {
    }

    public partial interface ISsiElectronicBubble : ISsiInterface
    {
        event EventHandler<ElectronicBubbleStateChangedEventArgs> ElectronicBubbleStateChanged;
        event EventHandler<TiltValuesChangedEventArgs> TiltValuesChanged;

        void StartStreamingTiltValues(PositionRate rate);
        void StopStreamingTiltValues();
        CalibrationAgeInformation GetCalibrationAgeInformation();

        /// <summary>Days a calibration holds: 0 for no limit, else 1 to 99.</summary>
        void SetCalibrationAgeLimit(int calibrationAgeLimit);

        IAsyncResult BeginStartStreamingTiltValues(PositionRate rate, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => StartStreamingTiltValues(rate), callback, state);

        void EndStartStreamingTiltValues(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStopStreamingTiltValues(AsyncCallback callback, object state = null)
            => SsiAsync.Begin(StopStreamingTiltValues, callback, state);

        void EndStopStreamingTiltValues(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.InertialNavigation
{
    public enum InertialNavigationMode
    {
        Unknown,
        Off,
        RTKTilt,
    }

    public partial class ImuStateChangedEventArgs : EventArgs
    {
    }

    public partial class ImuDataChangedEventArgs : EventArgs
    {
    }

    public partial interface ISsiInertialNavigation : ISsiInterface
    {
        event EventHandler<ImuStateChangedEventArgs> ImuStateChanged;
        event EventHandler<ImuDataChangedEventArgs> ImuDataChanged;

        InertialNavigationMode GetInertialNavigationMode();
        void SetInertialNavigationMode(InertialNavigationMode mode);
        void StartStreamingImuData();
        void StopStreamingImuData();

        IAsyncResult BeginStartStreamingImuData(AsyncCallback callback, object state = null)
            => SsiAsync.Begin(StartStreamingImuData, callback, state);

        void EndStartStreamingImuData(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStopStreamingImuData(AsyncCallback callback, object state = null)
            => SsiAsync.Begin(StopStreamingImuData, callback, state);

        void EndStopStreamingImuData(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.RtkInitialization
{
    public partial interface ISsiRtkInitialization : ISsiInterface
    {
        /// <summary>Drops the RTK solution so the receiver initializes again.</summary>
        void Reset();

        IAsyncResult BeginReset(AsyncCallback callback, object state = null) => SsiAsync.Begin(Reset, callback, state);

        void EndReset(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.SensorProperties
{
    public partial interface ISensorReceiverIdProperty : ISensorProperty<int>
    {
    }

    public static partial class SensorPropertyTypeGnss
    {
        public static readonly SensorPropertyType<ISensorReceiverIdProperty> ReceiverId = new SensorPropertyType<ISensorReceiverIdProperty>("ReceiverId");
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.Calibration
{
    /// <summary>The calibrations a GNSS receiver with an IMU offers.</summary>
    public static partial class CalibrationTypeGNSS
    {
        public static readonly CalibrationType MechanicalMisalignmentCalibration = new CalibrationType("MechanicalMisalignmentCalibration");
        public static readonly CalibrationType MechanicalMisalignmentCalibrationReset = new CalibrationType("MechanicalMisalignmentCalibrationReset");
        public static readonly CalibrationType BiasCalibration = new CalibrationType("BiasCalibration");
    }
}

namespace Brimeto.Ssi.Interfaces.Calibration
{
    public partial class CalibrationType
    {
        public static readonly CalibrationType TiltSensorCalibration = new CalibrationType("TiltSensorCalibration");
    }
}

namespace Brimeto.Ssi.Components.Core.Formats.Units
{
    /// <summary>Formats angles in the unit the SSI components are set to (degrees unless changed).</summary>
    public static partial class Angles
    {
        /// <summary>Whether angles are shown in degrees; false shows radians.</summary>
        public static bool InDegrees { get; set; } = true;

        /// <summary>Formats an angle given in radians.</summary>
        public static string Format(double radians)
        {
            return InDegrees
                ? (radians * 180.0 / Math.PI).ToString("0.0000") + "°"
                : radians.ToString("0.000000");
        }
    }
}

namespace Brimeto.Ssi
{
    /// <summary>
    /// The Begin/End pattern of the SDK over a blocking call: Begin runs it on the thread pool and calls
    /// back when it ends; End waits for it and throws what it threw.
    /// </summary>
    public static partial class SsiAsync
    {
        public static IAsyncResult Begin(Action action, AsyncCallback callback, object state)
        {
            return Begin<object>(() => { action(); return null; }, callback, state);
        }

        public static IAsyncResult Begin<T>(Func<T> function, AsyncCallback callback, object state)
        {
            var source = new TaskCompletionSource<T>(state);
            Task.Run(() =>
            {
                try
                {
                    source.SetResult(function());
                }
                catch (Exception ex)
                {
                    source.SetException(ex);
                }
                callback?.Invoke(source.Task);
            });
            return source.Task;
        }

        public static void End(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).GetAwaiter().GetResult();
        }

        public static T End<T>(IAsyncResult asyncResult)
        {
            return ((Task<T>)asyncResult).GetAwaiter().GetResult();
        }
    }
}
