using System.Linq;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Describes the action to take for a file during synchronization.
    /// </summary>
    public enum SyncAction
    {
        /// <summary>
        /// Indicates no action is set for synchronization.
        /// </summary>
        None,

        /// <summary>
        /// Indicates a file should be copied from the device to the PC.
        /// </summary>
        Download,

        /// <summary>
        /// Indicates a file should be copied from the PC to the device.
        /// </summary>
        Upload,

        /// <summary>
        /// Indicates the file should be deleted from the PC. The file was deleted from the device.
        /// </summary>
        DeletePcFile,

        /// <summary>
        /// Indicates the file should be deleted from the device. The file was deleted from the PC.
        /// </summary>
        DeleteDeviceFile,

        /// <summary>
        /// Indicates a conflict occurred synchronizing the file.
        /// </summary>
        Conflict,

        /// <summary>
        /// Indicates an error with the LastWriteTime property of the file.
        /// </summary>
        FileDateError,

        /// <summary>
        /// Indicates the file should be deleted from both the device and the PC.
        /// </summary>
        DeleteBoth,

        /// <summary>
        /// Indicates the file is the same on the device and the PC and needs no copy.
        /// </summary>
        Skip
    }
}
