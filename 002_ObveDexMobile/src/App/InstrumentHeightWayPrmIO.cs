using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Instrument height way Prm IOclass
    /// </summary>
    public class InstrumentHeightWayPrmIO
    {
        /// <summary>
        /// This key has no Settings prefix and ends with a separator; it must stay exactly as it is
        /// to reach stored values.
        /// </summary>
        private const string RegKey = "InstrumentHeight\\";
        private const string RegHeightMeasurementTypeEnt = "HeightMeasurementType";

        /// <summary>
        /// Height measurement Type Property
        /// </summary>
        public HeightMeasurementType HeightMeasurementType
        {
            get;
            set;
        }

        /// <summary>
        /// Read Values from register
        /// </summary>
        public void Read()
        {
            // TrueHeight is used when nothing is stored.
            HeightMeasurementType = RegistryMgr.GetValue<HeightMeasurementType>(RegKey, RegHeightMeasurementTypeEnt, HeightMeasurementType.TrueHeight);
        }

        /// <summary>
        /// Write Values to register
        /// </summary>
        public void Write()
        {
            // The same TrueHeight default is passed here as in Read.
            RegistryMgr.SetValue<HeightMeasurementType>(RegKey, RegHeightMeasurementTypeEnt, this.HeightMeasurementType, HeightMeasurementType.TrueHeight);
        }

    }
}
