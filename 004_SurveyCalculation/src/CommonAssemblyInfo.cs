using System.Runtime.CompilerServices;

internal static class CommonAssemblyInfo
{
  internal const string Company = "Brimeto Inc.";
  internal const string Product = "Brimeto Precision SDK";
  internal const string Copyright = "Copyright (c) 2024, Brimeto Inc.";
  internal const string Version = "2025.1.28484.68";
  internal const string FileVersion = "2025.1.28484.68";
}
