/*
 * Loads and saves the GNSS zone number and geoid name as two values under the Settings\Gnss key
 * through RegistryMgr; Read falls back to zone 0 and an empty geoid.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class GNSSPrmIO
    {
        private const string m_Key = @"Settings\Gnss";
        private const string m_RegZone = "Zone";
        private const string m_RegGeoid = "Geoid";
        public int Zone { get; set; }
        public string Geoid { get; set; }

        public void Read()
        {
            Zone = RegistryMgr.GetValue(m_Key, m_RegZone, DefaultValue.Zone);
            Geoid = RegistryMgr.GetValue(m_Key, m_RegGeoid, DefaultValue.Geoid);
        }

        public void Write()
        {
            RegistryMgr.SetValue(m_Key, m_RegZone, Zone);
            RegistryMgr.SetValue(m_Key, m_RegGeoid, Geoid);
        }

        /// <summary>
        /// These fallbacks are used only by Read; Write stores the current properties as they are.
        /// </summary>
        private class DefaultValue
        {
            public static readonly int Zone = 0;
            public static readonly string Geoid = string.Empty;
        }
    }
}
