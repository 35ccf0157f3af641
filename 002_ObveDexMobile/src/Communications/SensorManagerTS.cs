/*
 * Builds a driver manager with four driver assemblies, registered in a fixed order. It then maps a
 * DriverType to a driver display name and creates the shared Sensor from it. InitDriver must have
 * stored a manager before SetSesor returns true. SetSesor also records the chosen type in
 * Drivertype.
 */
using System;
using ObveDex.Mobile.Common;
using Brimeto.Ssi.DriverManagement;

namespace ObveDex.Mobile.Communications
{
    public class SensorManagerTS : SensorManagerCommon
    {
        static DriverManager _driverManager = null;

        public enum DriverType { NONE, FOCUS30, SSeries, XSeries, Mock, RiSeries };

        //Select type of driver to use
        public static DriverType Drivertype { get; set; }

        public static bool InitDriver(EventHandler<Exception> handler)
        {
            // Create driver manager
            DriverManager driverManager = new DriverManager(_AppDetails);
            try
            {
                // Register drivers
                if (IsLicensed(driverManager, GetFullPath(@"Brimeto.Ssi.Driver.MockTotalStation.Windows.dll")))
                {
                    driverManager.RegisterDriverAssembly(AssemblyLoadFrom(@"Brimeto.Ssi.Driver.MockTotalStation.Windows.dll"));
                }

                // For this and the next two drivers, a failed check returns false at once. The
                // partly built manager is discarded, the handler is not called, and any previously
                // stored manager stays.
                if (IsLicensed(driverManager, GetFullPath(@"Brimeto.Ssi.Driver.CarpoBased.Driver.SSeries.Windows.dll")))
                {
                    driverManager.RegisterDriverAssembly(AssemblyLoadFrom(@"Brimeto.Ssi.Driver.CarpoBased.Driver.SSeries.Windows.dll"));
                }
                else
                    return false;

                if (IsLicensed(driverManager, GetFullPath(@"Brimeto.Ssi.Driver.XNPSharp.SXSeries.Windows.dll")))
                {
                    driverManager.RegisterDriverAssembly(AssemblyLoadFrom(@"Brimeto.Ssi.Driver.XNPSharp.SXSeries.Windows.dll"));
                }
                else
                    return false;

                if (IsLicensed(driverManager, GetFullPath(@"Brimeto.Ssi.Driver.CarpoBased.Driver.BIMRobotic.Windows.dll")))
                {
                    driverManager.RegisterDriverAssembly(AssemblyLoadFrom(@"Brimeto.Ssi.Driver.CarpoBased.Driver.BIMRobotic.Windows.dll"));
                }
                else
                    return false;

                // This is reached only after all registrations complete without an exception.
                _driverManager = driverManager;
            }
            catch (Exception ex)
            {
                if (handler != null)
                    handler(null, ex);
            }
            // This is also true when this call failed but an earlier call had already stored a
            // manager.
            return _driverManager != null;
        }

        public static bool SetSesor(DriverType type)
        {
            if (_driverManager != null)
            {
                string name = string.Empty;
                switch (type)
                {
                    case DriverType.FOCUS30:
                        name = "Brimeto Focus 30 Proxy Driver";
                        // Drivertype is set before the sensor is created, so it holds the
                        // requested type even if CreateSensor returns null.
                        Drivertype = DriverType.FOCUS30;
                        break;
                    case DriverType.SSeries:
                        name = "Brimeto SSeries Proxy Driver";
                        Drivertype = DriverType.SSeries;
                        break;
                    case DriverType.XSeries:
                        name = "Brimeto SX-Series Driver";
                        Drivertype = DriverType.XSeries;
                        break;
                    case DriverType.Mock:
                        name = "Brimeto Mock Total Station";
                        Drivertype = DriverType.Mock;
                        break;
                    case DriverType.RiSeries:
                        name = "Brimeto BIMRobotic Proxy Driver";
                        Drivertype = DriverType.RiSeries;
                        break;
                    // NONE returns false without changing Drivertype or Sensor.
                    default:
                        return false;
                }
                // This overwrites the Sensor shared with the GNSS manager; null means no listed
                // driver matched the name.
                Sensor = CreateSensor(name, _driverManager);
                return Sensor != null;
            }
            return false;
        }
    }
}
