/*
 * On Windows only, appends an x64 or x86 folder beside this assembly to the current process's
 * Path, so that lookups through Path can find files there. On other platforms it does nothing.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  using System;
  using System.IO;
  using System.Reflection;
  using System.Runtime.InteropServices;

  internal class DependencyManager
  {
    internal static void CheckAndSetDllSearchPath()
    {
      if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
      {
        // A pointer size of 8 bytes means a 64-bit process, which selects the x64 folder.
        var is64Bit = IntPtr.Size == 8;
        var currentAssemblyPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(DependencyManager)).Location);
        var path = Environment.GetEnvironmentVariable("Path");

        if (currentAssemblyPath != null)
        {
          string prefix = is64Bit ? "x64" : "x86";
          var brimetoSurveyCalculationLibraryPath = Path.Combine(currentAssemblyPath, prefix);

          // The substring check keeps repeated calls from appending the folder twice. A null Path
          // yields ";" followed by the folder, because concatenating null gives an empty string.
          if (path == null || !path.Contains(brimetoSurveyCalculationLibraryPath))
          {
            Environment.SetEnvironmentVariable("Path", path + ";" + brimetoSurveyCalculationLibraryPath, EnvironmentVariableTarget.Process);
          }
        }
      }
    }
  }
}
