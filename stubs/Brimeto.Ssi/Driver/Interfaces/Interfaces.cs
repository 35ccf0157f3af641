// Stand-in for the Brimeto SSI SDK: common sensor-interface contracts (Brimeto.Ssi.Interfaces).
using System;
using System.Collections.Generic;

namespace Brimeto.Ssi.Interfaces
{
    public enum StreamingState { Inactive, Active, Stopping, Error, Off = Inactive, Stopped = Inactive, On = Active, Started = Active, Streaming = Active, Unknown }

    /// <summary>The instrument's internal storage cannot serve the request.</summary>
    public partial class InternalStorageException : SsiException
    {
        public InternalStorageException(bool notPresent, bool readOnly = false, bool fileSystemNotSupported = false, bool full = false)
            : base(Describe(notPresent, readOnly, fileSystemNotSupported, full))
        {
            NotPresent = notPresent;
            ReadOnly = readOnly;
            FileSystemNotSupported = fileSystemNotSupported;
            Full = full;
        }

        public bool NotPresent { get; }
        public bool ReadOnly { get; }
        public bool FileSystemNotSupported { get; }
        public bool Full { get; }

        private static string Describe(bool notPresent, bool readOnly, bool fileSystemNotSupported, bool full)
        {
            if (notPresent) return "The internal storage is not present.";
            if (readOnly) return "The internal storage is read-only.";
            if (fileSystemNotSupported) return "The file system of the internal storage is not supported.";
            if (full) return "The internal storage is full.";
            return "The internal storage failed.";
        }
    }

    /// <summary>A name holds characters that are not allowed; the message lists them.</summary>
    public partial class InvalidCharacterException : SsiException
    {
        public InvalidCharacterException(string invalidCharacters)
            : base("Invalid characters: " + invalidCharacters)
        {
            InvalidCharacters = invalidCharacters;
        }

        public string InvalidCharacters { get; }
    }

    public partial interface ISsiPpmCorrectionParameter : ISsiInterface
    {
        double RefractiveIndex { get; }
        double CarrierWaveLength { get; }
    }

    /// <summary>The interface-type tokens of the interfaces the SDK defines.</summary>
    public static partial class InterfaceTypes
    {
        public static readonly InterfaceType SensorProperties = new InterfaceType("SensorProperties");
        public static readonly InterfaceType PpmCorrectionParameter = new InterfaceType("PpmCorrectionParameter");
        public static readonly InterfaceType InstrumentFiles = new InterfaceType("InstrumentFiles");
        public static readonly InterfaceType Targets = new InterfaceType("Targets");
        public static readonly InterfaceType Scanner = new InterfaceType("Scanner");
        public static readonly InterfaceType Measurement = new InterfaceType("Measurement");
        public static readonly InterfaceType IdleAngles = new InterfaceType("IdleAngles");
        public static readonly InterfaceType Tilt = new InterfaceType("Tilt");
        public static readonly InterfaceType TiltCompensator = new InterfaceType("TiltCompensator");
        public static readonly InterfaceType Calibration = new InterfaceType("Calibration");
        public static readonly InterfaceType Servo = new InterfaceType("Servo");
        public static readonly InterfaceType Joystick = new InterfaceType("Joystick");
        public static readonly InterfaceType Face = new InterfaceType("Face");
        public static readonly InterfaceType Diagnostics = new InterfaceType("Diagnostics");
    }
}

namespace Brimeto.Ssi.Interfaces.SensorProperties
{
    public partial interface ISensorProperty
    {
        object Value { get; }
    }

    public partial interface ISsiSensorProperties : ISsiInterface
    {
    }

    /// <summary>A sensor property holding a value of type T.</summary>
    public abstract partial class SensorProperty<T> : ISensorProperty
    {
        public T Value { get; set; }

        object ISensorProperty.Value => Value;
    }

    public partial class SensorFirmwareProperty : SensorProperty<string> { }
    public partial class SensorNameProperty : SensorProperty<string> { }
    public partial class SensorSerialNumberProperty : SensorProperty<string> { }
    public partial class SensorFirmwareWarrantyDateProperty : SensorProperty<DateTime> { }
    public partial class FirmwareUpdateRecommendedProperty : SensorProperty<bool> { }
    public partial class SensorLicensedProperty : SensorProperty<bool> { }
}

namespace Brimeto.Ssi.Interfaces.Diagnostics
{
    public partial interface ISsiDiagnostics : ISsiInterface
    {
        byte[] SendGetCommand(uint id, byte[] command, uint responseId);
        void SendSetCommand(uint id, byte[] command, uint responseId);
    }
}
