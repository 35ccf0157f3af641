internal static class CommonAssemblyInfo
{
    internal const string Company = "Example Inc.";
    internal const string Product = "Example Precision SDK";
    internal const string Copyright = "Copyright (c) 2024, Example Inc.";
    internal const string Version = "2024.1.28149.200";
    internal const string FileVersion = "2024.1.28149.200";
}
