using System;
using System.IO;

namespace GARTEBEX.DataExchange.Utilities
{
    public static class NativeMethods
    {
        /// <summary>
        /// Set the times on the specified file - this works around platform issues of using .NETCompact
        /// Normally, we shouldn't need this as we could just use "File.SetLastWriteTime", etc, but there
        /// is a bug in the compact framework which sometimes prevents these api's from working.
        /// </summary>
        /// <param name="path">The filename (with path).</param>
        /// <param name="create">When the file was created.</param>
        /// <param name="mod">When the file was last modified.</param>
        public static int SetFileTimes(string path, DateTime create, DateTime mod)
        {
            // int.MaxValue is returned in every case, so the result does not say whether the times
            // were set.
            int invalidhandlevalue = int.MaxValue;

            try
            {
                File.SetCreationTime(path, create);
                File.SetLastWriteTime(path, mod);
                // Access time is set to the modification time. Any failure is swallowed, and a
                // failure partway leaves the earlier times applied.
                File.SetLastAccessTime(path, mod);
            }
            catch
            {
            }

            return invalidhandlevalue;
        }
    }
}
