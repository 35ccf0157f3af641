/*
 * FTP client callbacks, each passing the FTP instance as source, plus the response struct and the
 * transfer, mode and server enums.
 */
namespace ObveDex.Mobile.Communications
{
    public delegate void FTPCommandHandler(FTP source, string CommandSent);

    public delegate void FTPConnectedHandler(FTP source);

    public delegate void FTPResponseHandler(FTP source, FTPResponse Response);

    public enum FTPFileType { File, Directory }

    /// <summary>
    /// Internal: visible only within this assembly.
    /// </summary>
    internal enum FTPMode { Passive, Active }

    public struct FTPResponse
    {
        public int ID;
        public string Text;
    }

    public enum FTPServerType { Unix, Windows, Unknown }

    public enum FTPTransferType { Binary, ASCII }
}
