namespace DriverInfo;

static class ProductStrings
{
    /// <summary>
    /// Driver company name.
    /// </summary>
    internal const string CompanyName = "Brimeto Inc.";

    /// <summary>
    /// SDK name.
    /// </summary>
    internal const string SdkName = "Brimeto Precision SDK";

    /// <summary>
    /// Driver copyright information.
    /// </summary>
    internal const string CopyrightNotice = "Copyright (c) 2024, Brimeto Inc.";

    /// <summary>
    /// Driver version information.
    /// </summary>
    internal const string SdkVersion = "2024.1.28149.200";

    /// <summary>
    /// Driver build version.
    /// </summary>
    internal const string FileVersion = "2024.1.28149.200";
}
