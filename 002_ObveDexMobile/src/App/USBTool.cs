/*
 * Lists removable drives that are ready and checks whether a path lies on one of them.
 * FindUSDDrive builds DeviceInfo entries from the logical drives, and IsUSBMemoryPath compares the
 * first two characters of a path, ignoring case, with each entry's root.
 */
using System.Collections.Generic;
using System.IO;

namespace ObveDex.Mobile.App
{
    /// <summary>
    ///  Find USB device
    /// </summary>
    public class USBTool
    {
        /// <summary>
        /// Type of device.
        /// </summary>
        public enum DeviceType
        {
            MainDevice,  // Main unit
            USBMemory   // USB Memory
        }

        /// <summary>
        /// Device information.
        /// </summary>
        public class DeviceInfo
        {
            /// <summary>
            /// All three values are fixed at construction, since the setters are private.
            /// </summary>
            public DeviceInfo(DeviceType deviceType, string rootPath, string volumeLavel)
            {
                this.DeviceType = deviceType;
                this.RootPath = rootPath;
                this.VolumeLabel = volumeLavel;
            }

            /// <summary>
            /// Device type.
            /// </summary>
            public DeviceType DeviceType { get; private set; }

            /// <summary>
            /// Root path.
            /// </summary>
            public string RootPath { get; private set; }

            /// <summary>
            /// Volume label of disk device.
            /// </summary>
            public string VolumeLabel { get; private set; }
        }

        /// <summary>
        /// Returns null when no drive is removable, but an empty list when removable drives exist
        /// and none of them is ready.
        /// </summary>
        public static List<DeviceInfo> FindUSDDrive()
        {
            List<DeviceInfo> devInfoList = null;
            foreach (var retval in Directory.GetLogicalDrives())
            {
                // DriveInfo is given only the drive letter, for example "E" from "E:\".
                DriveInfo drive = new DriveInfo(retval.Substring(0, 1));
                if (drive.DriveType == DriveType.Removable)
                {
                    if (devInfoList == null)
                    {
                        devInfoList = new List<DeviceInfo>();
                    }

                    if (drive.IsReady)
                    {
                        // The root keeps the full string from GetLogicalDrives, such as "E:\", and
                        // every entry is tagged USBMemory.
                        devInfoList.Add(new DeviceInfo(DeviceType.USBMemory, retval, drive.VolumeLabel));
                    }
                }
            }

            return devInfoList;
        }


        /// <summary>
        /// Device detection.
        /// </summary>
        /// <param name="path">インポート または エクスポート パス</param>
        public static bool IsUSBMemoryPath(string path)
        {
            // A path shorter than two characters cannot hold a drive letter and colon, so it is
            // rejected before any drive scan.
            if (string.IsNullOrEmpty(path) || path.Length < 2)
            {
                return false;
            }

            List<DeviceInfo> devices = FindUSDDrive();
            if (devices == null)
            {
                return false;
            }

            // Matching uses only the drive letter and colon: "e:\data\job.xml" matches root "E:\"
            // because both become "E:".
            return devices.Find(input => input.RootPath.Substring(0, 2).ToUpper() == path.Substring(0, 2).ToUpper()) != null;
        }
    }
}
