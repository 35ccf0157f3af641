/*
 * Holds the shared state that the sync views pass around: the SyncFiles list and the local and
 * remote path strings, all of which start out non-null. SyncTool builds the TCC remote folder path
 * from the work group and device ID. Its GetPathRoot returns its input unchanged, so every caller
 * receives the configured local root as it is.
 */
using GARTEBEX.DataExchange.Models;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class SynchroLogic
    {
        #region Constructors 


        public SynchroLogic()
        {
            LocalPath = string.Empty;
            RemotePath = string.Empty;
        }

        #endregion Constructors 


        // List for conflict files
        public List<SyncFileInfo> SyncFiles { get; set; } = new List<SyncFileInfo>();

        /// <summary>
        /// Both paths start as empty strings rather than null.
        /// </summary>
        public string LocalPath { get; set; }
        public string RemotePath { get; set; }
    }

    public static class SyncTool
    {
        private static readonly string _TCCDirectoryName = "/Brimeto SCS900 Data";

        /// <summary>
        /// A null prm gives an empty string. When the work group is null or empty, that segment is
        /// left out, so device "D" gives "/D/Brimeto SCS900 Data".
        /// </summary>
        public static string GetTCCRemotePath(SynchroPrmIO prm)
        {
            string remotePath = string.Empty;
            if (prm == null)
            {
                return remotePath;
            }

            var device = prm.TCCDeviceID;
            if (!string.IsNullOrEmpty(prm.TCCWorkGroup))
            {
                // Example: work group "W" and device "D" give "/W/D/Brimeto SCS900 Data".
                remotePath = "/" + prm.TCCWorkGroup + "/" + device + _TCCDirectoryName;
            }
            else
            {
                remotePath = "/" + device + _TCCDirectoryName;
            }

            return remotePath;
        }
        /// <summary>
        /// Returns inputPath unchanged, including null or empty input.
        /// </summary>
        public static string GetPathRoot( string inputPath )
        {
            return inputPath;
        }
    }
}
