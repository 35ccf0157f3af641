// Stand-in for the Brimeto SSI SDK: core types (interface provider, disconnect modes, serial/Bluetooth
// connection parameters, serial communicator, sensor properties, subscriptions), as SiteMeasure (002)
// calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Sil;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.SensorProperties;

namespace Brimeto.Ssi
{
    /// <summary>Gives the interfaces (scanner, tilt, ...) an object offers.</summary>
    public partial interface ISsiInterfaceProvider
    {
        T GetInterface<T>() where T : ISsiInterface;
    }

    public partial interface ISensor : ISsiInterfaceProvider
    {
        /// <summary>The settings of the current connection; null while not connected.</summary>
        ConnectionSettings ConnectionSettings { get; }
    }

    /// <summary>A horizontal and a vertical (zenith) angle in radians.</summary>
    public partial struct HaVaAngles
    {
        public HaVaAngles(double horizontalAngle, double verticalAngle)
        {
            HorizontalAngle = horizontalAngle;
            VerticalAngle = verticalAngle;
        }

        public double HorizontalAngle { get; }
        public double VerticalAngle { get; }
    }

    /// <summary>How a sensor ends a connection.</summary>
    public enum DisconnectMode
    {
        Normal,
        PreserveConnectionSettings,
        StopIfInstrumentSupportsIt,
        Continuous,
    }
}

namespace Brimeto.Ssi.DriverCommon
{
    public abstract partial class SensorBase
    {
        /// <summary>The settings of the current connection, kept by the driver when it connects.</summary>
        public ConnectionSettings ConnectionSettings { get; protected set; }
    }
}

namespace Brimeto.Ssi.Interfaces
{
    /// <summary>Parity of a serial link.</summary>
    public enum Parity
    {
        None,
        Odd,
        Even,
        Mark,
        Space,
    }

    public partial class StreamingStateChangedEventArgs : EventArgs
    {
        public StreamingStateChangedEventArgs(StreamingState streamingState)
        {
            StreamingState = streamingState;
        }

        public StreamingState StreamingState { get; }
    }
}

namespace Brimeto.Ssi.Connection
{
    public partial class ConnectionStateChangedEventArgs
    {
        public ConnectionStateChangedEventArgs(ISensor sensor, ConnectionState connectionState)
            : this(connectionState)
        {
            Sensor = sensor;
        }

        /// <summary>The sensor whose state changed; null when the source is not a sensor.</summary>
        public ISensor Sensor { get; }
    }

    public partial interface IConnectionParameterSerialSettings : IConnectionParameter
    {
        int Port { get; set; }
    }

    public partial interface IConnectionParameterRadioCommonSettings : IConnectionParameter
    {
        int Channel { get; set; }
        int NetworkId { get; set; }
    }

    /// <summary>What identifies the Bluetooth device of a connection.</summary>
    public partial interface IBluetoothParameter
    {
    }

    /// <summary>A Bluetooth device reached through a virtual COM port.</summary>
    public partial interface IBluetoothParameterComPort : IBluetoothParameter
    {
        int Port { get; }
    }

    public partial interface IBluetoothSettings
    {
        IBluetoothParameter CreateBluetoothParameter(int comPort);
    }

    public partial interface IConnectionParameterBluetoothSocketSettings : IConnectionParameter, IBluetoothSettings
    {
        IBluetoothParameter BluetoothParameter { get; set; }

        /// <summary>The communicator that carries the link; null lets the driver open its own.</summary>
        ISerialCommunicator Communicator { get; set; }
    }
}

namespace Brimeto.Sil
{
    /// <summary>Raw bytes a communicator received.</summary>
    public partial class MessageReceivedArgs : EventArgs
    {
        public MessageReceivedArgs(byte[] message, int length)
        {
            Message = message;
            Length = length;
        }

        public byte[] Message { get; }
        public int Length { get; }
    }

    /// <summary>An event (line state, break, ...) a communicator saw.</summary>
    public partial class EventReceivedArgs : EventArgs
    {
        public EventReceivedArgs(int eventId)
        {
            EventId = eventId;
        }

        public int EventId { get; }
    }

    /// <summary>A byte link the application hands to a driver (e.g. a serial port).</summary>
    public partial interface ISerialCommunicator
    {
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        EventHandler<MessageReceivedArgs> MessageReceived { get; set; }
        EventHandler<EventReceivedArgs> EventReceived { get; set; }
        ConnectionState ConnectionState { get; }

        bool Connect();
        bool CancelConnect();
        bool Disconnect();
        void PushMessage(byte[] message);
        void SetSerialParameter(int baudrate, int databit, int stopbit, char parity);
        void SetBreak(bool on);
        void SetDTR(bool on);
        void SetRTS(bool on);
    }
}

namespace Brimeto.Ssi.Interfaces.SensorProperties
{
    /// <summary>Names a sensor property; the generic form says which property interface it gives.</summary>
    public partial class SensorPropertyType : IEquatable<SensorPropertyType>
    {
        public static readonly SensorPropertyType<ISensorNameProperty> Name = new SensorPropertyType<ISensorNameProperty>("Name");
        public static readonly SensorPropertyType<ISensorModelProperty> Model = new SensorPropertyType<ISensorModelProperty>("Model");
        public static readonly SensorPropertyType<ISensorSerialNumberProperty> SerialNumber = new SensorPropertyType<ISensorSerialNumberProperty>("SerialNumber");
        public static readonly SensorPropertyType<ISensorFirmwareProperty> Firmware = new SensorPropertyType<ISensorFirmwareProperty>("Firmware");

        public SensorPropertyType(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }

        public bool Equals(SensorPropertyType other) => other is not null && other.PropertyName == PropertyName;
        public override bool Equals(object obj) => Equals(obj as SensorPropertyType);
        public override int GetHashCode() => PropertyName.GetHashCode();
        public override string ToString() => PropertyName;
    }

    public partial class SensorPropertyType<T> : SensorPropertyType where T : ISensorProperty
    {
        public SensorPropertyType(string propertyName) : base(propertyName) { }
    }

    public partial interface ISensorProperty<T> : ISensorProperty
    {
        new T Value { get; }
    }

    public partial interface ISensorNameProperty : ISensorProperty<string> { }
    public partial interface ISensorModelProperty : ISensorProperty<string> { }
    public partial interface ISensorSerialNumberProperty : ISensorProperty<string> { }
    public partial interface ISensorFirmwareProperty : ISensorProperty<string> { }

    public partial class SensorProperty<T> : ISensorProperty<T> { }
    public partial class SensorNameProperty : ISensorNameProperty { }
    public partial class SensorSerialNumberProperty : ISensorSerialNumberProperty { }
    public partial class SensorFirmwareProperty : ISensorFirmwareProperty { }

    public partial interface ISsiSensorProperties
    {
        /// <summary>The property of the given type, or null when the sensor does not have it.</summary>
        T GetProperty<T>(SensorPropertyType<T> propertyType) where T : class, ISensorProperty;
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.SensorProperties
{
    public abstract partial class SsiSensorPropertiesBase
    {
        public T GetProperty<T>(SensorPropertyType<T> propertyType) where T : class, ISensorProperty
        {
            return Properties.OfType<T>().FirstOrDefault();
        }
    }
}

namespace Brimeto.Ssi.Interfaces.Subscriptions
{
    public enum SubscriptionType
    {
    }

    /// <summary>A subscription (a paid feature) held by the instrument.</summary>
    public partial interface ISubscription
    {
        SubscriptionType SubscriptionType { get; }
        string Option { get; }
        DateTime Start { get; }
        DateTime End { get; }
    }

    public partial interface ISsiSubscriptions : ISsiInterface
    {
        IEnumerable<SubscriptionType> ListSupportedSubscriptionTypes();
        ISubscription GetSubscription(SubscriptionType subscriptionType);
    }
}
