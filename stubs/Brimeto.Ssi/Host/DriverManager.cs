// Stand-in for the Brimeto SSI SDK host part: the driver manager that finds [SensorDriver] classes in
// driver assemblies, lists them and creates drivers, and the licence it hands to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Brimeto.Ssi.DriverManagement
{
    /// <summary>Who the host application is.</summary>
    public partial interface IIsvDetails
    {
        IIsvDetails IsvDetails { get; }
        string IsvName { get; }
        string ApplicationId { get; }
    }

    public partial class DriverManager
    {
        private readonly List<RegisteredDriver> _drivers = new List<RegisteredDriver>();
        private readonly HostApplicationLicense _license;

        public DriverManager(IIsvDetails isvDetails)
        {
            if (isvDetails == null)
            {
                throw new ArgumentNullException(nameof(isvDetails));
            }
            _license = new HostApplicationLicense(isvDetails.IsvDetails ?? isvDetails, this);
        }

        /// <summary>Registers every [SensorDriver] class of the assembly, public or not.</summary>
        public void RegisterDriverAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }
            if (_drivers.Any(d => d.DriverType.Assembly == assembly))
            {
                return;
            }

            foreach (var type in assembly.GetTypes())
            {
                var attribute = type.GetCustomAttribute<SensorDriverAttribute>();
                if (attribute == null)
                {
                    continue;
                }
                if (!(Activator.CreateInstance(attribute.DriverInformationType, nonPublic: true) is IDriverInformation information))
                {
                    throw new DriverException($"'{attribute.DriverInformationType.FullName}' of driver '{type.FullName}' is not an IDriverInformation.");
                }
                _drivers.Add(new RegisteredDriver(type, information));
            }
        }

        public IList<IDriverInformation> ListAvailableDrivers()
        {
            return _drivers.Select(d => d.Information).ToList();
        }

        /// <summary>Creates the driver through its non-public (IApplicationLicense) constructor.</summary>
        public ISensorDriver CreateDriver(IDriverInformation driverInformation)
        {
            var registered = _drivers.FirstOrDefault(d => d.Information == driverInformation)
                ?? _drivers.FirstOrDefault(d => driverInformation != null && d.Information.UniqueId == driverInformation.UniqueId);
            if (registered == null)
            {
                throw new DriverException($"Driver '{driverInformation?.DisplayName}' is not registered.");
            }
            return CreateDriver(registered);
        }

        /// <summary>
        /// The registered real (non-proxy) driver a proxy bridge wraps: its assembly carries the wrapped
        /// name, or the wrapped name is its product name "Brimeto.Ssi.Driver.&lt;LicenseName&gt;". Null when none.
        /// </summary>
        internal ISensorDriver CreateWrappedDriver(string wrappedDriverName)
        {
            var registered = _drivers
                .Where(d => !typeof(DriverProxy.ProxyDriverBridge).IsAssignableFrom(d.DriverType))
                .FirstOrDefault(d => d.DriverType.Assembly.GetName().Name == wrappedDriverName
                                     || "Brimeto.Ssi.Driver." + d.Information.LicenseName == wrappedDriverName);
            return registered == null ? null : CreateDriver(registered);
        }

        private ISensorDriver CreateDriver(RegisteredDriver registered)
        {
            var constructor = registered.DriverType.GetConstructor(
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                null, new[] { typeof(IApplicationLicense) }, null);
            if (constructor == null)
            {
                throw new DriverException($"Driver '{registered.DriverType.FullName}' has no (IApplicationLicense) constructor.");
            }
            try
            {
                return (ISensorDriver)constructor.Invoke(new object[] { _license });
            }
            catch (TargetInvocationException ex)
            {
                throw new DriverException($"Driver '{registered.Information.DisplayName}' could not be created.", ex.InnerException);
            }
        }

        private sealed class RegisteredDriver
        {
            public RegisteredDriver(Type driverType, IDriverInformation information)
            {
                DriverType = driverType;
                Information = information;
            }

            public Type DriverType { get; }
            public IDriverInformation Information { get; }
        }
    }

    /// <summary>
    /// The licence a DriverManager hands to its drivers. This stand-in holds no licence store, so it
    /// licenses nothing: drivers run with the rights they give an unlicensed application.
    /// </summary>
    internal sealed class HostApplicationLicense : IApplicationLicense
    {
        public HostApplicationLicense(IIsvDetails isvDetails, DriverManager manager)
        {
            IsvDetails = isvDetails;
            Manager = manager;
        }

        public IIsvDetails IsvDetails { get; }

        public DriverManager Manager { get; }

        public bool IsLicensed(string licenseName)
        {
            return false;
        }
    }
}
