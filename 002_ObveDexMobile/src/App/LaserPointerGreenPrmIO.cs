using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Provides functionality for LaserPointer Green Prm settings to Config File
    /// </summary>
    public class LaserPointerGreenPrmIO
    {
        #region --- Constant ---
        // レジストリキー
        private const string m_Key = "Settings\\LaserPointerGreen";
        /// <summary>
        /// These are the stored value names; changing one resets that setting to its default on the
        /// next Read.
        /// </summary>
        private const string m_RegFlashMode = "FlashMode";
        private const string m_RegOperationMode = "OperationMode";
        private const string m_RegGreenHighPowerLaserMode = "GreenHighPowerLaserMode";
        #endregion
        #region --- Public Methods ---
        /// <summary>
        /// Flag of Flash Mode Property
        /// </summary>
        public bool FlashMode { get; set;}

        /// <summary>
        /// Laser Pointer Operation Mode Property
        /// </summary>
        public LaserPointerOperationMode OperationMode { get; set; }

        /// <summary>
        /// Laser Pointer Operation Mode Real Property
        /// </summary>
        public LaserPointerOperationMode OperationModeReal
        {
            // Returns OperationMode unchanged.
            get
            {
                return OperationMode;
            }
        }

        /// <summary>
        /// Green High Power Laser Mode Property
        /// </summary>
        public GreenHighPowerLaserMode GreenHighPowerLaserMode { get; set; }
        #endregion

        #region --- Public Methods ---
        /// <summary>
        /// read from config file
        /// </summary>
        public void Read()
        {
            // When nothing is stored, flashing is off, the pointer is On and the high-power mode
            // is WindowCloseOn.
            FlashMode = RegistryMgr.GetValue<bool>(m_Key, m_RegFlashMode, DefaultValue.FlashMode);
            OperationMode = RegistryMgr.GetValue<LaserPointerOperationMode>(m_Key, m_RegOperationMode, DefaultValue.OperationMode);
            GreenHighPowerLaserMode = RegistryMgr.GetValue<GreenHighPowerLaserMode>(m_Key, m_RegGreenHighPowerLaserMode, DefaultValue.GreenHighPowerLaserMode);
        }

        /// <summary>
        /// write to config file
        /// </summary>
        public void Write()
        {
            // Each value is written under the same name that Read uses.
            RegistryMgr.SetValue<bool>(m_Key, m_RegFlashMode, FlashMode, DefaultValue.FlashMode);
            RegistryMgr.SetValue<LaserPointerOperationMode>(m_Key, m_RegOperationMode, OperationMode, DefaultValue.OperationMode);
            RegistryMgr.SetValue<GreenHighPowerLaserMode>(m_Key, m_RegGreenHighPowerLaserMode, GreenHighPowerLaserMode, DefaultValue.GreenHighPowerLaserMode);
        }
        #endregion
        #region --- Class DefaultValue ---
        /// <summary>
        /// DefaultValue class
        /// </summary>
        private static class DefaultValue
        {
            /// <summary>
            /// These are the fallbacks for Read and the defaults passed to Write.
            /// </summary>
            public static readonly bool FlashMode = false;
            public static readonly LaserPointerOperationMode OperationMode = LaserPointerOperationMode.On;
            public static readonly GreenHighPowerLaserMode GreenHighPowerLaserMode = GreenHighPowerLaserMode.WindowCloseOn;
        }
        #endregion
    }
}
