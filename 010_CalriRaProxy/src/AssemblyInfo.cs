namespace CalriRa.Proxy
{
  static internal class AssemblyInfo
  {
    internal const string Company = "Brimeto Inc.";
    internal const string ProductName = "Brimeto Precision SDK";
    internal const string CopyrightNotice = "Copyright (c) 2024, Brimeto Inc.";
    internal const string FileVersion = "2024.1.28149.200";
    internal const string AssemblyVersion = "2024.1.28149.200";
  }
}
