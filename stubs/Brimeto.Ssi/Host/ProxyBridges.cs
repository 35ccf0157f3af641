// Stand-in for the Brimeto SSI SDK proxy bridges: a proxy driver stands for a real driver named in its
// constructor; its sensor is the sensor of that real driver, as registered with the same DriverManager.
using System.Reflection;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.DriverManagement;

namespace Brimeto.Ssi.DriverProxy
{
    public abstract partial class ProxyDriverBridge : DriverBase
    {
        protected ProxyDriverBridge(IApplicationLicense applicationLicense, string wrappedDriverName)
            : base(applicationLicense)
        {
            WrappedDriverName = wrappedDriverName;
        }

        /// <summary>The name of the real driver this proxy stands for.</summary>
        public string WrappedDriverName { get; }

        /// <summary>The proxy describes itself through the class named in its [SensorDriver] attribute.</summary>
        protected override IDriverInformation CreateDriverInformation()
        {
            var attribute = GetType().GetCustomAttribute<SensorDriverAttribute>();
            if (attribute == null)
            {
                throw new DriverException($"Proxy driver '{GetType().FullName}' has no [SensorDriver] attribute.");
            }
            return (IDriverInformation)System.Activator.CreateInstance(attribute.DriverInformationType, nonPublic: true);
        }

        protected override ISensor CreateSensorInternal()
        {
            var manager = (ApplicationLicense as HostApplicationLicense)?.Manager;
            var wrapped = manager?.CreateWrappedDriver(WrappedDriverName);
            if (wrapped == null)
            {
                throw new DriverException($"Wrapped driver '{WrappedDriverName}' is not available.");
            }
            return wrapped.CreateSensor();
        }
    }
}

namespace Brimeto.Ssi.DriverProxy.TotalStation.Windows.Bridge
{
    /// <summary>The bridge of a total-station proxy driver.</summary>
    public abstract partial class ProxyTotalStationDriver : ProxyDriverBridge
    {
        protected ProxyTotalStationDriver(IApplicationLicense applicationLicense, string wrappedDriverName)
            : base(applicationLicense, wrappedDriverName)
        {
        }
    }
}

namespace Brimeto.Ssi.DriverProxy.Gnss.Windows.Bridge
{
    /// <summary>The bridge of a GNSS proxy driver.</summary>
    public abstract partial class ProxyGnssDriver : ProxyDriverBridge
    {
        protected ProxyGnssDriver(IApplicationLicense applicationLicense, string wrappedDriverName)
            : base(applicationLicense, wrappedDriverName)
        {
        }

        /// <summary>The coordinate transformations the driver offers; null for none.</summary>
        public virtual ITransformationFactory TransformationFactory => null;
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Gnss
{
    /// <summary>Creates coordinate transformations for a GNSS driver.</summary>
    public partial interface ITransformationFactory
    {
    }
}
