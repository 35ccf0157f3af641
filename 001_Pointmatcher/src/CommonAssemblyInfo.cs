using System;
using System.Reflection;
using System.Runtime.CompilerServices;

//
// Mark assembly as CLS-compliant
//
[assembly: CLSCompliant(true)]

[assembly: AssemblyCompany("Brimeto Inc.")]
[assembly: AssemblyProduct("Brimeto Precision SDK")]
[assembly: AssemblyCopyright("Copyright (c) 2024, Brimeto Inc.")]
internal static class CommonAssemblyInfo
{
    internal const string Company       = "Brimeto Inc.";
    internal const string Product       = "Brimeto Precision SDK";
    internal const string Copyright     = "Copyright (c) 2024, Brimeto Inc.";
    internal const string Version       = "2025.1.28484.68";
    internal const string FileVersion   = CommonAssemblyInfo.Version;
}
