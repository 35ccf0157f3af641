using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.StartupConfiguration;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Startup Mode Prm IO class
    /// </summary>
    public class StartupModePrmIO
    {
        // Registry key
        private const string m_Key = "Settings\\StartupMode";
        private const string m_RegStartupMode = "StartupMode";

        /// <summary>
        /// Startup Mode Property
        /// </summary>
        public StartupMode StartupMode { get; set; }

        /// <summary>
        /// Read register
        /// </summary>
        public void Read()
        {
            // Normal is used when no startup mode is stored.
            this.StartupMode = RegistryMgr.GetValue<StartupMode>(m_Key, m_RegStartupMode, DefaultValue.StartupMode);
        }

        /// <summary>
        /// Write register
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<StartupMode>(m_Key, m_RegStartupMode, this.StartupMode, DefaultValue.StartupMode);
        }

        /// <summary>
        /// Init Startup Configuration Values
        /// </summary>
        public void Initialize()
        {
            // Sets the default and saves it right away, so the registry holds Normal even if no
            // Write follows.
            this.StartupMode = DefaultValue.StartupMode;
            this.Write();
        }

        // Default value
        static class DefaultValue
        {
            /// <summary>
            /// Normal is both the fallback for Read and the value Initialize saves.
            /// </summary>
            public static readonly StartupMode StartupMode = StartupMode.Normal;
        }
    }
}
