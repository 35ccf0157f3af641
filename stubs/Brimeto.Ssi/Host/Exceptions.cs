// Stand-in for the Brimeto SSI SDK: the exceptions of the Brimeto.Ssi namespace.
using System;

namespace Brimeto.Ssi
{
    /// <summary>Base of every SSI exception; carries an error code.</summary>
    public partial class SsiException : Exception
    {
        public SsiException() { }
        public SsiException(string message) : base(message) { }
        public SsiException(string message, int errorCode) : base(message) { ErrorCode = errorCode; }
        public SsiException(string message, Exception innerException) : base(message, innerException) { }

        public int ErrorCode { get; }
    }

    public partial class DriverException : SsiException
    {
        public DriverException(string message) : base(message) { }
        public DriverException(string message, Exception innerException) : base(message, innerException) { }
    }

    public partial class SensorException : SsiException
    {
        public SensorException(string message) : base(message) { }
    }

    public partial class SensorBusyException : SsiException
    {
        public SensorBusyException() : base("The sensor is busy.") { }
        public SensorBusyException(string message) : base(message) { }
    }

    public partial class OperationNotSupportedException : SsiException
    {
        public OperationNotSupportedException(string message) : base(message) { }
    }

    public partial class OperationTimeoutException : SsiException
    {
        public OperationTimeoutException(string message) : base(message) { }
    }

    public partial class OperationCanceledException : SsiException
    {
        public OperationCanceledException(string message) : base(message) { }
    }

    public partial class ScanErrorException : SsiException
    {
        public ScanErrorException(string message) : base(message) { }
        public ScanErrorException(string message, bool instrumentMoved) : base(message) { InstrumentMoved = instrumentMoved; }

        public bool InstrumentMoved { get; }
    }

    public partial class FileIOException : SsiException
    {
        public FileIOException() : base("File input/output failed.") { }
    }

    public partial class PowerException : SsiException
    {
        public PowerException(bool batteryLow) : base(batteryLow ? "The battery is low." : "Power failure.") { BatteryLow = batteryLow; }

        public bool BatteryLow { get; }
    }

    public partial class MovementException : SsiException
    {
        public MovementException(bool instrumentMoved) : base(instrumentMoved ? "The instrument was moved." : "Movement failure.") { InstrumentMoved = instrumentMoved; }

        public bool InstrumentMoved { get; }
    }

    public partial class NotConnectedException : SsiException
    {
        public NotConnectedException(string message) : base(message) { }
    }
}

namespace Brimeto.Ssi.Connection
{
    public partial class ConnectionException : SsiException
    {
        public ConnectionException(string message, int errorCode) : base(message, errorCode) { }
    }

    public partial class AlreadyConnectedException : SsiException
    {
        public AlreadyConnectedException(string message) : base(message) { }
    }

    public partial class AuthorizationException : SsiException
    {
        public AuthorizationException(string message) : base(message) { }
    }
}
