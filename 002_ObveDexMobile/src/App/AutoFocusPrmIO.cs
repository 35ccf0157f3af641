using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Auto Focus Prm IO class
    /// </summary>
    public class AutoFocusPrmIO
    {
        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoFocusPrmIO()
        {
            // Starts from the defaults so TraverseAF and StakeoutAF are both on before any Read.
            Clear();
        }

        /// <summary>
        /// Auto focus for move and center
        /// </summary>
        public bool TraverseAF { get; set; }

        /// <summary>
        /// Auto focus for stakeout point and track
        /// </summary>
        public bool StakeoutAF { get; set; }

        /// <summary>
        /// Read value from register
        /// </summary>
        public void Read()
        {
            // A missing registry value gives the default true rather than false.
            TraverseAF = RegistryMgr.GetValue<bool>(KeyReg, TraverseAFReg, DefaultValue.TraverseAF);
            StakeoutAF = RegistryMgr.GetValue<bool>(KeyReg, StakeoutAFReg, DefaultValue.StakeoutAF);
        }

        /// <summary>
        /// Write Value to register
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<bool>(KeyReg, TraverseAFReg, TraverseAF, DefaultValue.TraverseAF);
            RegistryMgr.SetValue<bool>(KeyReg, StakeoutAFReg, StakeoutAF, DefaultValue.StakeoutAF);
        }

        /// <summary>
        /// clear value
        /// </summary>
        public void Clear()
        {
            // Clear only resets the properties in memory; the registry is changed only by a later
            // Write.
            TraverseAF = DefaultValue.TraverseAF;
            StakeoutAF = DefaultValue.StakeoutAF;
        }

        #endregion

        #region Private Member Variables

        /// <summary>
        /// These names are the stored registry key and value names; changing them makes saved
        /// settings unreachable.
        /// </summary>
        readonly string KeyReg = "Settings\\AutoFocus";
        readonly string TraverseAFReg = "TraverseAF";
        readonly string StakeoutAFReg = "StakeoutAF";

        /// <summary>
        /// Default values
        /// </summary>
        static class DefaultValue
        {
            #region Public Properties

            /// <summary>
            /// Default value for Auto focus for move and center
            /// </summary>
            public static bool TraverseAF = true;

            /// <summary>
            /// Default value for Auto focus for stakeout point and track
            /// </summary>
            public static bool StakeoutAF = true;

            #endregion
        }

        #endregion
    }
}
