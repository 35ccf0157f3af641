// Stand-in for the Brimeto SSI SDK: joystick, servo, scanner and utility contracts.
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Interfaces.Files;
using Brimeto.Ssi.Interfaces.Scanner.Points;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Time;
using Brimeto.Ssi.Interfaces.Utilities.Types;

namespace Brimeto.Ssi.Interfaces.Joystick
{
    public enum JoystickTurnType { VariableDirection, PresetDirection }

    public enum TurningState { StoppedByUser, Starting, Moving, Stopping, Finished, Inactive, Stop, UnknownTurningState, Stopped, Disabled }

    public enum PresetDirection { Left, Right, Up, Down }

    public partial interface IJoystickTurn
    {
        JoystickTurnType TurnType { get; }

        /// <summary>Highest turning speed (radians per second).</summary>
        double MaximumSpeed { get; }
    }

    /// <summary>A turn with free horizontal and vertical speeds (radians per second).</summary>
    public partial interface IJoystickTurnVariableDirection : IJoystickTurn
    {
        double HorizontalSpeed { get; set; }
        double VerticalSpeed { get; set; }
    }

    /// <summary>A turn in one of the preset directions at a given speed.</summary>
    public partial interface IJoystickTurnPresetDirection : IJoystickTurn
    {
        PresetDirection Direction { get; set; }
        double Speed { get; set; }
    }

    public partial interface ISsiJoystick : ISsiInterface
    {
        TurningState TurningState { get; }
        IEnumerable<JoystickTurnType> ListSupportedTurnTypes();
        bool IsSupported(JoystickTurnType turnType);
        IJoystickTurn CreateTurn(JoystickTurnType turnType);
        void StartJoystick(IJoystickTurn turn);
        void StopJoystick();
    }
}

namespace Brimeto.Ssi.Interfaces.Servo
{
    public enum TurnToParameterType { Angle, Units }

    public enum TurnToFeatureType { Speed }

    public enum TurnToState { Turning, Done }

    public partial interface ITurnToParameter
    {
        TurnToParameterType Type { get; }
    }

    public partial interface ITurnToParameterAngle : ITurnToParameter
    {
        SphericalAngles Angles { get; set; }
    }

    public partial interface ITurnToFeature
    {
        TurnToFeatureType Type { get; }
    }

    /// <summary>What a turn-to is to do.</summary>
    public partial class TurnToSettings
    {
        public TurnToSettings(ITurnToParameter parameter)
        {
            Parameter = parameter;
        }

        public ITurnToParameter Parameter { get; }
    }

    public partial interface ISsiServo : ISsiInterface
    {
        TurnToState TurnToState { get; }
        IEnumerable<TurnToParameterType> ListSupportedTurnToParameterTypes();
        IEnumerable<TurnToFeatureType> ListSupportedTurnToFeatureTypes(TurnToParameterType turnToParameterType);
        ITurnToParameter CreateTurnToParameter(TurnToParameterType turnToParameterType);
        ITurnToFeature CreateTurnToFeature(TurnToFeatureType turnToFeatureType);
        void TurnTo(ITurnToParameter parameter);
        void TurnTo(TurnToSettings turnToSettings);
        void CancelTurnTo();
    }
}

namespace Brimeto.Ssi.Interfaces.Utilities.Time
{
    /// <summary>Elapsed, remaining and predicted total duration of an operation.</summary>
    public partial class TimeEstimate
    {
        public TimeEstimate(TimeSpan elapsedDuration, TimeSpan remainingDuration, TimeSpan predictedDuration)
        {
            ElapsedDuration = elapsedDuration;
            RemainingDuration = remainingDuration;
            PredictedDuration = predictedDuration;
        }

        public TimeSpan ElapsedDuration { get; }
        public TimeSpan RemainingDuration { get; }
        public TimeSpan PredictedDuration { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Utilities.Frame
{
    public partial interface IFrame
    {
        FrameType FrameType { get; }
    }

    public partial interface IFrameFull : IFrame
    {
    }

    public partial interface IFrameRectangular : IFrame
    {
        HaVaAngles UpperLeftCorner { get; }
        HaVaAngles LowerRightCorner { get; }

        /// <summary>Sets the rectangle from two opposite corners, given in any order.</summary>
        void SetOppositeCorners(HaVaAngles corner, HaVaAngles oppositeCorner);
    }
}

namespace Brimeto.Ssi.Interfaces.Scanner.Points
{
    public enum PointFormatType
    {
        /// <summary>Points with intensity and colour.</summary>
        PT_XYZI_BGR,
        /// <summary>Points with intensity only.</summary>
        PT_XYZI_I,
        Coordinates = PT_XYZI_BGR,
        Cartesian = PT_XYZI_I,
    }
}

namespace Brimeto.Ssi.Interfaces.Scanner
{
    public enum ResolutionType
    {
        PresetType,
        Spatial,
        IResolutionPreset = PresetType,
        /// <summary>The angle between neighbouring points (IResolutionAngular).</summary>
        Angular = 2,
    }

    public enum PresetType
    {
        Coarse,
        Standard,
        HighSpeed,
        SuperFine,
        CoarseOrHighSpeed = Coarse,
        Low = Standard,
        Medium = HighSpeed,
        High = SuperFine,
    }

    public enum ScanManageType
    {
        InternalStorage,
        Internal = InternalStorage,
    }

    public enum ScanState { None, Initialize, Scanning, Stopping, EstimatedTimeUpdate, Resuming, Panorama, Suspended, Cancelled, Started, Normal, Inactive }

    public partial interface IScanResolution : IEquatable<IScanResolution>
    {
        ResolutionType ResolutionType { get; }
    }

    public partial interface IResolutionPreset : IScanResolution
    {
        IEnumerable<PresetType> ListSupportedPresetTypes { get; }
        PresetType PresetType { get; set; }
        IEnumerable<int> ListSupportedSubLevel { get; }
        int SubLevel { get; set; }
    }

    public partial interface IResolutionSpatial : IScanResolution
    {
        double IntervalInMeter { get; set; }
    }

    public partial interface IScanManagement
    {
        ScanManageType ScanManageType { get; }
    }

    public partial interface IManagementInternalStorage : IScanManagement
    {
        string InstrumentFileFolder { get; set; }
        string NextScanName { get; set; }
    }

    public partial interface IScanEstimate
    {
        TimeEstimate TimeEstimate { get; }
        int PointsNumberScanned { get; }
        int PointsNumberRemaining { get; }
        int PointsNumberPredicted { get; }
    }

    public partial interface IScanParameter
    {
        IScanResolution Resolution { get; set; }
        IFrame Frame { get; set; }
        PointFormatType PointFormatType { get; set; }
        IScanManagement Manager { get; set; }
        IScanEstimate EstimateScan();
        IAsyncResult BeginEstimateScan(AsyncCallback callback, object state);
        IScanEstimate EndEstimateScan(IAsyncResult asyncResult);
        bool SaveParameter();
        IEnumerable<FrameType> ListAllFrameTypes();
        IEnumerable<PointFormatType> ListAllPointFormatTypes();
        IEnumerable<ResolutionType> ListAllScanResolutionTypes();
        IEnumerable<ScanManageType> ListSupportedScanManageTypes();
        IFrame CreateScanFrame(FrameType scanFrameType);
        IScanResolution CreateScanResolution(ResolutionType resolutionType);
        IScanManagement CreateScanManager(ScanManageType manageType);
    }

    public partial class ScanStatusUpdateEventArgs : EventArgs
    {
        public ScanStatusUpdateEventArgs(IScanEstimate estimate, double percentage)
        {
            Estimate = estimate;
            Percentage = percentage;
        }

        public IScanEstimate Estimate { get; }

        /// <summary>Progress from 0 to 1.</summary>
        public double Percentage { get; }
    }

    public partial class ScanFileEventArgs : EventArgs
    {
        public ScanFileEventArgs(IFileInfo file) { File = file; }
        public IFileInfo File { get; }
    }

    public partial interface ISsiScanner : ISsiInterface
    {
        event EventHandler<ScanStatusUpdateEventArgs> ScanStatusUpdate;
        event EventHandler<ScanFileEventArgs> ScanFileCreated;
        event EventHandler InstrumentMovedSinceLastScan;
        ScanState ScanningState { get; }
        IScanEstimate LatestScanEstimate { get; }
        IScanParameter CreateScanParameter();
        void StartScan(IScanParameter scanParameter);
        void StopScan();
        void SuspendScan();
        void ResumeScan();
    }
}
