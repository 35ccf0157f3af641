// Stand-in for the Brimeto SSI SDK: calibration contracts (Brimeto.Ssi.Interfaces.Calibration and
// Brimeto.Ssi.Interfaces.TotalStation.Calibration).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.Calibration;

namespace Brimeto.Ssi.Interfaces.Calibration
{
    /// <summary>Token naming a kind of calibration.</summary>
    public partial class CalibrationType : IEquatable<CalibrationType>
    {
        /// <summary>No calibration (none running).</summary>
        public static readonly CalibrationType None = new CalibrationType("None");

        public CalibrationType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool Equals(CalibrationType other) => other is not null && other.Name == Name;
        public override bool Equals(object obj) => Equals(obj as CalibrationType);
        public override int GetHashCode() => Name.GetHashCode();
        public override string ToString() => Name;
    }

    /// <summary>A calibration type whose container is of type T.</summary>
    public partial class CalibrationType<T> : CalibrationType where T : CalibrationContainer
    {
        public CalibrationType(string name) : base(name) { }
    }

    public enum CalibrationParameterType { ReportFilePath }

    public enum CalibrationRequirementType { }

    public enum CalibrationState { Running, Done, Canceled, Completed }

    public partial interface ICalibrationParameter
    {
        CalibrationParameterType Type { get; }
    }

    public partial interface ICalibrationParameterReportFilePath : ICalibrationParameter
    {
        string ReportFilePath { get; set; }
    }

    public partial interface ICalibrationRequirement
    {
        CalibrationRequirementType Type { get; }
    }

    public partial interface ICalibrationStep
    {
        string Name { get; }
    }

    public partial class CalibrationException : SsiException
    {
        public CalibrationException(string message, int errorCode) : base(message, errorCode) { }
    }

    public partial class CompensatorCalibrationException : CalibrationException
    {
        public CompensatorCalibrationException(bool outOfRange, bool instrumentMoved, bool timedOut, int errorCode)
            : base("The compensator calibration failed.", errorCode)
        {
            OutOfRange = outOfRange;
            InstrumentMoved = instrumentMoved;
            TimedOut = timedOut;
        }

        public bool OutOfRange { get; }
        public bool InstrumentMoved { get; }
        public bool TimedOut { get; }
    }

    /// <summary>One calibration a sensor offers: its parameters, requirements, steps and run.</summary>
    public abstract partial class CalibrationContainer
    {
        public abstract CalibrationType Type { get; }

        public abstract IEnumerable<CalibrationParameterType> ListSupportedParameterTypes();
        public abstract IEnumerable<CalibrationRequirementType> ListSupportedCalibrationRequirementTypes();
        public abstract ICalibrationRequirement GetCalibrationRequirement(CalibrationRequirementType type);
        public abstract ICalibrationRequirement GetCalibrationRequirement(CalibrationRequirementType type, IEnumerable<ICalibrationParameter> parameters);
        public abstract ICalibrationParameter CreateParameter(CalibrationParameterType type);
        public abstract void RunCalibrationBlocking(IEnumerable<ICalibrationParameter> parameters);
        public abstract void EndRunCalibration(IAsyncResult asyncResult);
        public abstract IEnumerable<ICalibrationStep> Steps { get; }

        /// <summary>Runs the calibration in the background; EndRunCalibration waits for it.</summary>
        public IAsyncResult BeginRunCalibration(IEnumerable<ICalibrationParameter> parameters, AsyncCallback callback, object state)
        {
            return DriverCommon.AsyncHelper.BeginMethod(() => RunCalibrationBlocking(parameters), callback, state);
        }
    }

    public partial interface ISsiCalibration : ISsiInterface
    {
        CalibrationType ActiveCalibrationType { get; }
        IEnumerable<CalibrationType> ListSupportedCalibrationTypes();
        CalibrationContainer GetCalibration(CalibrationType calibrationType);
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Calibration
{
    /// <summary>The calibration types of a total station.</summary>
    public static partial class CalibrationTypeTotalStation
    {
        public static readonly CalibrationType<CompensatorCalibration> Compensator = new CalibrationType<CompensatorCalibration>("Compensator");
        public static readonly CalibrationType<SystemDiagnosticReport> SystemDiagnosticReport = new CalibrationType<SystemDiagnosticReport>("SystemDiagnosticReport");
    }

    public abstract partial class CompensatorCalibration : CalibrationContainer
    {
        public override CalibrationType Type => CalibrationTypeTotalStation.Compensator;
    }

    public abstract partial class SystemDiagnosticReport : CalibrationContainer
    {
        public override CalibrationType Type => CalibrationTypeTotalStation.SystemDiagnosticReport;
    }
}
