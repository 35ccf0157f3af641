using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// RotationPrmIO class
    /// </summary>
    public class RotationPrmIO
    {
        /// <summary>
        /// These are the stored value names; the key below is spelled "Rotationp" and must stay as
        /// it is to find saved data.
        /// </summary>
        private const string RegIsVA = "IsVA";
        private const string RegIsHA = "IsHA";

        // レジストリキー
        private const string keyName = "Settings\\Rotationp";

        /// <summary>
        /// RotationPrmIO constructor
        /// </summary>
        public RotationPrmIO()
        {
            // Both flags start on, matching the defaults used by Read.
            IsVA = DefaultValue.IsVA;
            IsHA = DefaultValue.IsHA;
        }
        #region *** Public Methods ***
        /// <summary>
        /// Flag of Is VA
        /// </summary>
        public bool IsVA { get; set; }

        /// <summary>
        /// Flag of Is HA
        /// </summary>
        public bool IsHA { get; set; }

        /// <summary>
        /// Read value of RotationPrmIO
        /// </summary>
        public void Read()
        {
            // Each flag falls back to true when it is not in the registry.
            IsVA = RegistryMgr.GetValue<bool>(keyName, RegIsVA, DefaultValue.IsVA);
            IsHA = RegistryMgr.GetValue<bool>(keyName, RegIsHA, DefaultValue.IsHA);
        }

        /// <summary>
        /// Write value of RotationPrmIO
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<bool>(keyName, RegIsVA, IsVA, DefaultValue.IsVA);
            RegistryMgr.SetValue<bool>(keyName, RegIsHA, IsHA, DefaultValue.IsHA);
        }
        #endregion

        #region Class DefaultValue
        private class DefaultValue
        {
            /// <summary>
            /// Both rotation flags default to on.
            /// </summary>
            public static readonly bool IsHA = true;
            public static readonly bool IsVA = true;
        }
        #endregion
    }
}
