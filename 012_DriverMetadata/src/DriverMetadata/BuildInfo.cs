namespace DriverMetadata
{
    /// <summary>
    /// Definition of driver common setup.
    /// </summary>
    internal static class BuildInfo
    {
        #region Definition

        /// <summary>
        /// The driver company.
        /// </summary>
        internal const string VendorName = "Brimeto Inc.";

        /// <summary>
        /// The SDK name.
        /// </summary>
        internal const string SdkName = "Brimeto Precision SDK";

        /// <summary>
        /// The driver copyright.
        /// </summary>
        internal const string CopyrightNotice = "Copyright (c) 2024, Brimeto Inc.";

        /// <summary>
        /// The driver version.
        /// </summary>
        internal const string ProductVersion = "2025.1.28484.68";

        /// <summary>
        /// The SDK version.
        /// </summary>
        internal const string SdkVersion = "2025.1.28484.68";

        #endregion
    }
}
