namespace TsGeocom.ProxyInfo
{
    /// <summary>
    /// Single source for the strings the driver reports about itself, so DriverInformation and
    /// other callers stay in step.
    /// </summary>
    internal static class ProductStrings
    {
        /// <summary>
        /// The company name.
        /// </summary>
        internal const string Vendor = @"Brimeto Inc.";

        /// <summary>
        /// The product name for this driver.
        /// </summary>
        internal const string SdkName = @"Brimeto Precision SDK";

        /// <summary>
        /// The legal copyright for this driver.
        /// </summary>
        internal const string CopyrightNotice = @"Copyright (c) 2024, Brimeto Inc.";

        /// <summary>
        /// The driver version number.
        /// This must be set to a unique version string for every released driver.
        /// The version string must be in the format YYYY.N.X[-Y] where:
        ///     YYYY is the year the driver is first released without change (eg. 2024).
        ///     N.X defines the driver version number, it can be a numeric string with up to 9 fields 
        ///     Y is an optional field for a custom suffix. All driver updates (since initial release) must
        ///     include a custom suffix so that it is obvious that this is not the original driver shipped.
        ///     Eg. 2024.0.144 (fw 12.30a sr5)
        ///         2024.0.145-SUFFIX(fw 12.30a sr6)
        ///     The example driver above was released in year 2024 and is the initial release with driver
        ///     version 0.144 and modified for firmware 12.30a sr5
        ///     Follow by driver version 0.145 and is the sr6 version supports the latest firmware
        ///      version 12.30a sr6.
        /// </summary>
        internal const string ProductVersion = @"2025.1.28484.68";

        /// <summary>
        /// The file version.
        /// Default value is same as driver version.
        /// </summary>
        internal const string FileVersion = @"2025.1.28484.68";
    }
}
