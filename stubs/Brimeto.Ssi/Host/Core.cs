// Stand-in for the Brimeto SSI SDK: the core contracts shared by host and drivers
// (driver attribute, driver information, application licence, sensor and interface tokens).
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Connection;

namespace Brimeto.Ssi
{
    /// <summary>Marks a driver class; names the class that describes it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class SensorDriverAttribute : Attribute
    {
        public SensorDriverAttribute(Type driverInformationType)
        {
            DriverInformationType = driverInformationType;
        }

        public Type DriverInformationType { get; }
    }

    /// <summary>What a driver tells the host about itself.</summary>
    public partial interface IDriverInformation
    {
        Guid UniqueId { get; }
        string DisplayName { get; }
        string Version { get; }
        string Copyright { get; }
        string LicenseName { get; }
    }

    /// <summary>The licence the host hands to each driver it creates.</summary>
    public partial interface IApplicationLicense
    {
        /// <summary>True when the application holds a licence for the named driver licence.</summary>
        bool IsLicensed(string licenseName);
    }

    /// <summary>The host's view of a created driver.</summary>
    public partial interface ISensorDriver
    {
        IDriverInformation DriverInformation { get; }
        ISensor CreateSensor();
    }

    /// <summary>One interface a sensor offers (scanner, tilt, ...).</summary>
    public partial interface ISsiInterface
    {
        InterfaceType InterfaceType { get; }
    }

    /// <summary>Token naming a kind of sensor interface.</summary>
    public partial class InterfaceType : IEquatable<InterfaceType>
    {
        public InterfaceType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool Equals(InterfaceType other) => other is not null && other.Name == Name;
        public override bool Equals(object obj) => Equals(obj as InterfaceType);
        public override int GetHashCode() => Name.GetHashCode();
        public override string ToString() => Name;
    }

    /// <summary>A sensor created by a driver.</summary>
    public partial interface ISensor : IDisposable
    {
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        event EventHandler<SensorErrorEventArgs> ErrorOccurred;

        ConnectionState ConnectionState { get; }

        T GetInterface<T>() where T : ISsiInterface;
        IEnumerable<InterfaceType> ListSupportedInterfaceTypes();
        IEnumerable<ConnectionType> ListSupportedConnectionTypes();
        IEnumerable<ConnectionParameterType> ListSupportedConnectionParameterTypes(ConnectionType connectionType);
        IEnumerable<DisconnectMode> ListSupportedDisconnectModes();
        bool IsSupported(ConnectionType connectionType);
        bool IsSupported(DisconnectMode disconnectMode);
        IConnectionParameter CreateConnectionParameter(ConnectionParameterType parameterType);
        void Connect(ConnectionSettings settings);
        IAsyncResult BeginConnect(ConnectionSettings settings, AsyncCallback callback);
        void EndConnect(IAsyncResult asyncResult);
        void CancelConnect();
        void Disconnect();
        void Disconnect(DisconnectMode mode);
    }
}
