/*
 * Loads and saves the two coordinate-transformation tolerances in the registry under
 * Settings\TransCoord, passing defaults of 10 and 50 to each call.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class TransCoordPrmIO
    {
        private const string m_Key = @"Settings\TransCoord";
        private const string m_RegSDDiff = "SDDiff";
        /// <summary>
        /// HDiff is stored under the name HDDiff, so existing registry entries depend on this exact
        /// string.
        /// </summary>
        private const string m_RegHDDiff = "HDDiff";

        private class DefaultValue
        {
            public static readonly int SDDiff = 10;
            public static readonly int HDiff = 50;
        }

        public int SDDiff { get; set; }

        public int HDiff { get; set; }

        public void Read()
        {
            SDDiff = RegistryMgr.GetValue(m_Key, m_RegSDDiff, DefaultValue.SDDiff);
            HDiff = RegistryMgr.GetValue(m_Key, m_RegHDDiff, DefaultValue.HDiff);
        }

        public void Write()
        {
            RegistryMgr.SetValue(m_Key, m_RegSDDiff, SDDiff, DefaultValue.SDDiff);
            RegistryMgr.SetValue(m_Key, m_RegHDDiff, HDiff, DefaultValue.HDiff);
        }
    }
}
