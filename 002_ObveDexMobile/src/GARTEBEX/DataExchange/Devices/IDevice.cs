using System.Collections.Generic;
using System.IO;
using GARTEBEX.DataExchange.Models;

namespace GARTEBEX.DataExchange.Devices
{
    /// <summary>
    /// Defines the behaviors of a device that can be synchronized.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets the available file system space on the device.
        /// </summary>
        long FreeDiskSpace { get; }

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <param name="file">The file to get.</param>
        /// <returns>A <see cref="Stream"/> containing the file.</returns>
        Stream ReadFile(SyncFileInfo file);

        /// <summary>
        /// Sends the file.
        /// </summary>
        /// <param name="file">The file to send.</param>
        /// <param name="readStream">A stream containing the file.</param>
        void WriteFile(SyncFileInfo file, Stream readStream);

        /// <summary>
        /// Cancels the current synchronization operation.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Deletes the file from the file system.
        /// </summary>
        /// <param name="file">The file to delete.</param>
        void DeleteFile(SyncFileInfo file);

        /// <summary>
        /// Gets the directories on the device.
        /// </summary>
        /// <returns>The directories on the device.</returns>
        IEnumerable<SyncFileInfo> GetDirectories();

        /// <summary>
        /// Gets the files on the device.
        /// </summary>
        /// <returns>The files on the device.</returns>
        IEnumerable<SyncFileInfo> GetFiles();

        /// <summary>
        /// Cleans up resources not automatically cleaned up on stream disposal.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="writeSuccess">indicates whether the write operation was successful.</param>
        void PostCleanup(SyncFileInfo file, bool writeSuccess);

        /// <summary>
        /// Validates the file by comparing the MD5 checksum.
        /// </summary>
        /// <param name="file">The file.</param>
        bool ValidateMD5(SyncFileInfo file);
    }
}
