/*
 * Builds one driver manager with the SP80 driver assembly registered, then turns a DriverType
 * choice into the shared Sensor. InitDriver has to succeed before SetSesor can return true.
 */
using System;
using ObveDex.Mobile.Common;
using Brimeto.Ssi.DriverManagement;

namespace ObveDex.Mobile.Communications
{
    public class SensorManagerGNSS : SensorManagerCommon
    {
        static DriverManager _driverManager = null;


        public enum DriverType { NONE, SP80, Mock };

        public static bool InitDriver(EventHandler<Exception> handler)
        {
            // Create driver manager
            DriverManager driverManager = new DriverManager(_AppDetails);
            try
            {
                // Register drivers
                driverManager.RegisterDriverAssembly(AssemblyLoadFrom(@"Brimeto.Ssi.Driver.CarpoBased.Driver.SP80.Windows.dll"));

                // The field is set only after registration succeeds. A failed load therefore keeps
                // any manager stored by an earlier call, and the method still returns true in that
                // case.
                _driverManager = driverManager;
            }
            catch (Exception ex)
            {

                if (handler != null)
                    handler(null, ex);
            }
            return _driverManager != null;
        }

        public static bool SetSesor(DriverType type)
        {
            if (_driverManager != null)
            {
                string name = string.Empty;
                switch (type)
                {
                    case DriverType.SP80:
                        name = "SpectraPrecisionGNSS";
                        break;
                    case DriverType.Mock:
                        name = "BrimetoMockGnss";
                        break;
                    // NONE returns false and leaves Sensor untouched.
                    default:
                        return false;
                }
                // This replaces the shared Sensor, with null if no listed driver has this display
                // name.
                Sensor = CreateSensor(name, _driverManager);
                return Sensor != null;
            }
            return false;
        }
    }
}
