using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Brimeto.TSC.Pointmatcher
{
    /// <summary>
    /// Provides the necessary list of architecture sub-directory names
    /// within the primary SDK directory where DLLs can be found.
    /// </summary>
    /// <remarks>
    /// <para><strong>This class is not intended to be called directly by
    /// SDK users or application code.</strong></para>
    /// <para><strong>This class is only used by generated code.</strong></para>
    /// </remarks>
    internal class DependencyManager
    {
        /// <summary>
        /// Determine the current architecture and OS and
        /// from it, what subdirectories can have additional DLLs.
        /// </summary>
        /// <remarks>
        /// <para>
        /// For Windows-Win32, the primary SDK directory will be searched first,
        /// followed by the 'x86' subdirectory.
        /// For Windows-x64, the primary SDK directory will be searched first,
        /// followed by the 'x64' subdirectory.
        /// For other OS like Linux, only the primary SDK directory will be searched.
        /// </para>
        /// <para>
        /// This method may call <code>Environment.SetEnvironmentVariable()</code>,
        /// appending a new value onto the existing 'PATH' environment variable.
        /// </para>
        /// </remarks>
        internal static void CheckAndSetDllSearchPath()
        {
            // Only Windows changes PATH. On other platforms the search path is left as it is.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                //Determine if 32-bit or 64-bit.
                bool bIs64BitArchitecture = IntPtr.Size == 8;

                // The architecture folder sits beside this assembly's file, so the path follows
                // wherever the SDK is deployed.
                string strRootDllPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(DependencyManager)).Location);
                string strEnvPathValue = Environment.GetEnvironmentVariable("Path");
                if (strRootDllPath != null)
                {
                    // A pointer size of 8 bytes means a 64-bit process. That process must load the
                    // x64 native libraries, and a 32-bit one the x86 libraries.
                    string strDllSubpath = bIs64BitArchitecture ? Path.Combine(strRootDllPath, "x64") : Path.Combine(strRootDllPath, "x86");
                    // The substring check keeps repeated calls from appending the same folder
                    // again. The change is made for this process only, so it must happen before
                    // any native type is first touched.
                    if (strEnvPathValue == null || !strEnvPathValue.Contains(strDllSubpath))
                        Environment.SetEnvironmentVariable("Path", strEnvPathValue + ";" + strDllSubpath, EnvironmentVariableTarget.Process);
                }
            }
        }
    }
}
