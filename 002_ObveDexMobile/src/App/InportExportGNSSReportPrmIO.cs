using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Inport Export GNSS Report class which provides functionality for inport export GNSS report for setup and config
    /// </summary>
    public class InportExportGNSSReportPrmIO
    {
        // レジストリキー
        private const string m_Key = "Settings\\IO\\GNSSReport";
        /// <summary>
        /// These are the stored value names under Settings\IO\GNSSReport; renaming one drops its
        /// saved setting.
        /// </summary>
        private const string m_RegIsShuboKibo = "IsShuboKibo";				// Remark
        private const string m_RegIsCoordExchange = "IsCoordExchange";		// Flag of is Coord of Exchange
        private const string m_RegIsDiff = "IsDiff";						// Flag of is diff
        private const string m_RegIsCoordList = "IsCoordList";				// Flag of is Coord List
        /// <summary>
        /// Flag of Is ShuboKibo Property
        /// </summary>
        public bool IsShuboKibo { get; set; }

        /// <summary>
        /// Flag of Is CoordE xchange Property
        /// </summary>
        public bool IsCoordExchange { get; set; }

        /// <summary>
        /// Flag of Is Diff Property
        /// </summary>
        public bool IsDiff { get; set; }

        /// <summary>
        /// Flag of Is CoordList Property
        /// </summary>
        public bool IsCoordList { get; set; }

        /// <summary>
        /// Read Method
        /// </summary>
        public void Read()
        {
            // Missing values fall back to the defaults: three options on and the coordinate list
            // off.
            IsShuboKibo = RegistryMgr.GetValue<bool>(m_Key, m_RegIsShuboKibo, DefaultValue.IsShuboKibo);
            IsCoordExchange = RegistryMgr.GetValue<bool>(m_Key, m_RegIsCoordExchange, DefaultValue.IsCoordExchange);
            IsDiff = RegistryMgr.GetValue<bool>(m_Key, m_RegIsDiff, DefaultValue.IsDiff);
            IsCoordList = RegistryMgr.GetValue<bool>(m_Key, m_RegIsCoordList, DefaultValue.IsCoordList);
        }

        /// <summary>
        /// Write Method
        /// </summary>
        public void Write()
        {
            // The flags are written under the same names that Read uses.
            RegistryMgr.SetValue<bool>(m_Key, m_RegIsShuboKibo, IsShuboKibo, DefaultValue.IsShuboKibo);
            RegistryMgr.SetValue<bool>(m_Key, m_RegIsCoordExchange, IsCoordExchange, DefaultValue.IsCoordExchange);
            RegistryMgr.SetValue<bool>(m_Key, m_RegIsDiff, IsDiff, DefaultValue.IsDiff);
            RegistryMgr.SetValue<bool>(m_Key, m_RegIsCoordList, IsCoordList, DefaultValue.IsCoordList);
        }

        #region Class DefaultValue
        private static class DefaultValue
        {
            /// <summary>
            /// IsCoordList is the only report option that is off by default.
            /// </summary>
            public static readonly bool IsShuboKibo = true;
            public static readonly bool IsCoordExchange = true;
            public static readonly bool IsDiff = true;
            public static readonly bool IsCoordList = false;
        }
        #endregion
    }
}
