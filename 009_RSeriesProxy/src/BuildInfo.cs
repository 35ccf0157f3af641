using System;

namespace RSeriesProxy
{
  internal static class BuildInfo
  {
    internal const String Company = "Brimeto Inc.";
    internal const String Product = "Brimeto Precision SDK";
    internal const String Copyright = "Copyright (c) 2024, Brimeto Inc.";

    /// <summary>
    /// Version and FileVersion currently hold the same string.
    /// </summary>
    internal const String Version = "2025.1.28484.68";
    internal const String FileVersion = "2025.1.28484.68";
  }
}
