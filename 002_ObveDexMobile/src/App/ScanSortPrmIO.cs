using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Scan Sort Prm IO class
    /// </summary>
    public class ScanSortPrmIO
    {
        /// <summary>
        /// Sort order enum
        /// </summary>
        public enum Sort_Order
        {
            /// <summary>
            /// The numeric values are stored in the registry, so existing members must keep their
            /// order.
            /// </summary>
            New = 0,
            Down = New,
            Old
        }

        /// <summary>
        /// Sort type enum
        /// </summary>
        public enum Sort_Type
        {
            /// <summary>
            /// These values are stored too; inserting a member before PointSize would change what
            /// saved data means.
            /// </summary>
            Date = 0,
            PointSize,
        }

        // Registry key
        private const string RegKey = "Settings\\ScanDataSort";

        private const string RegSortType = "SortType";
        private const string RegSortOrder = "SortOrder";

        /// <summary>
        /// One on/off flag for each scan density, all under the same key as the sort settings.
        /// </summary>
        private const string RegDensityTypeCoarse = "DensityTypeCoarse";
        private const string RegDensityTypeStandard = "DensityTypeStandard";
        private const string RegDensityTypeFine = "DensityTypeFine";
        private const string RegDensityTypeSuperfine = "DensityTypeSuperfine";

        // Default value
        private class DefaultValue
        {
            #region Members
            /// <summary>
            /// True is shared as the default for all four density flags.
            /// </summary>
            public static readonly Sort_Type SortType = Sort_Type.Date;
            public static readonly Sort_Order SortOrder = Sort_Order.New;
            public static readonly bool True = true;
            #endregion
        }

        /// <summary>
        /// Read sort type mode from config file
        /// </summary>
        public void ReadSortType()
        {
            // Despite the method name, this reads only the four density flags, each defaulting to
            // true; sort type and order are read by ReadSortOrder.
            DensityTypeCoarse = RegistryMgr.GetValue<bool>(RegKey, RegDensityTypeCoarse, DefaultValue.True);
            DensityTypeStandard = RegistryMgr.GetValue<bool>(RegKey, RegDensityTypeStandard, DefaultValue.True);
            DensityTypeFine = RegistryMgr.GetValue<bool>(RegKey, RegDensityTypeFine, DefaultValue.True);
            DensityTypeSuperfine = RegistryMgr.GetValue<bool>(RegKey, RegDensityTypeSuperfine, DefaultValue.True);
        }

        /// <summary>
        /// Read sort order mode from config file
        /// </summary>
        public void ReadSortOrder()
        {
            // Reads both the sort type and the sort order, defaulting to newest first by date.
            SortType = RegistryMgr.GetValue<Sort_Type>(RegKey, RegSortType, DefaultValue.SortType);
            SortOrder = RegistryMgr.GetValue<Sort_Order>(RegKey, RegSortOrder, DefaultValue.SortOrder);
        }

        /// <summary>
        /// Write sort type mode to config file
        /// </summary>
        public void WriteSortType()
        {
            // Writes only the density flags; WriteSortOrder writes the sort settings.
            RegistryMgr.SetValue(RegKey, RegDensityTypeCoarse, this.DensityTypeCoarse, DefaultValue.True);
            RegistryMgr.SetValue(RegKey, RegDensityTypeStandard, this.DensityTypeStandard, DefaultValue.True);
            RegistryMgr.SetValue(RegKey, RegDensityTypeFine, this.DensityTypeFine, DefaultValue.True);
            RegistryMgr.SetValue(RegKey, RegDensityTypeSuperfine, this.DensityTypeSuperfine, DefaultValue.True);
        }

        /// <summary>
        /// Write sort order mode to config file
        /// </summary>
        public void WriteSortOrder()
        {
            // Writes both sort values, matching what ReadSortOrder reads.
            RegistryMgr.SetValue(RegKey, RegSortType, this.SortType, DefaultValue.SortType);
            RegistryMgr.SetValue(RegKey, RegSortOrder, this.SortOrder, DefaultValue.SortOrder);

        }

        /// <summary>
        /// Clear register
        /// </summary>
        public static void Clear()
        {
            // Static, so it resets the registry only; existing instances keep their values until
            // they read again.
            RegistryMgr.SetValue(RegKey, RegSortType, DefaultValue.SortType, DefaultValue.SortType);
            RegistryMgr.SetValue(RegKey, RegSortOrder, DefaultValue.SortOrder, DefaultValue.SortOrder);
            RegistryMgr.SetValue(RegKey, RegDensityTypeCoarse, DefaultValue.True, DefaultValue.True);
            RegistryMgr.SetValue(RegKey, RegDensityTypeStandard, DefaultValue.True, DefaultValue.True);
            RegistryMgr.SetValue(RegKey, RegDensityTypeFine, DefaultValue.True, DefaultValue.True);
            RegistryMgr.SetValue(RegKey, RegDensityTypeSuperfine, DefaultValue.True, DefaultValue.True);
        }

        /// <summary>
        /// Sort order mode porperty
        /// </summary>
        public Sort_Order SortOrder { get; set; }

        /// <summary>
        /// Sort type mode porperty
        /// </summary>
        public Sort_Type SortType { get; set; }

        /// <summary>
        /// Flag of DensityTypeCoarse Property
        /// </summary>
        public bool DensityTypeCoarse { get; set; }

        /// <summary>
        /// Flag of DensityTypeStandard Property
        /// </summary>
        public bool DensityTypeStandard { get; set; }

        /// <summary>
        /// Flag of DensityTypeFine Property
        /// </summary>
        public bool DensityTypeFine { get; set; }

        /// <summary>
        /// Flag of DensityTypeSuperfine Property
        /// </summary>
        public bool DensityTypeSuperfine { get; set; }
    }
}
