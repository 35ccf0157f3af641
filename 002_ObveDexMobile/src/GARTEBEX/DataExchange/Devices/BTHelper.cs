/*
 * Reads the local disk into SyncFileInfo lists for BTCommand's replies. One method lists the
 * immediate subfolders of a path; the other hands file listing to LocalDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GARTEBEX.DataExchange.Models;
using System.Windows.Forms;

namespace GARTEBEX.DataExchange.Devices
{
    public class BTHelper
    {
        /// <summary>
        /// Gets the directories directly under path.
        /// </summary>
        /// <param name="rootPath"></param>
        public static List<SyncFileInfo> GetLocalJobLists(String rootPath)
        {
            List<SyncFileInfo> jobFolders = new List<SyncFileInfo>();
            // A null, empty or missing path gives an empty list rather than an exception;
            // subfolders are not searched.
            if (!String.IsNullOrEmpty(rootPath) && Directory.Exists(rootPath))
            {
                DirectoryInfo di = new DirectoryInfo(rootPath);
                foreach (var item in di.GetDirectories())
                {
                    SyncFileInfo info = new SyncFileInfo();
                    info.FileName = item.Name;
                    // Last access time, not last write time, is what goes out as the folder's date
                    // in SendInfo.
                    info.ModifiedOnLocal = item.LastAccessTime;
                    info.IsDirectory = true;
                    info.IsRemoteFile = false;
                    jobFolders.Add(info);
                }
            }
            return jobFolders;
        }

        /// <summary>
        /// Gets file information from path.
        /// </summary>
        /// <param name="rootPath"></param>
        public static List<SyncFileInfo> GetLocalFiles(String rootPath)
        {
            List<SyncFileInfo> fileInfos = new List<SyncFileInfo>();
            // Only empty input is checked here; a missing folder is left to LocalDevice.
            if (String.IsNullOrEmpty(rootPath))
                return fileInfos;

            LocalDevice device = new LocalDevice(rootPath);
            fileInfos = device.GetFiles().ToList();
            return fileInfos;
        }
        
    }
}
