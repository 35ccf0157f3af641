using System;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Progress of a download; the total is -1 when the server sent no content length.
    /// </summary>
    public class DownloadProgressChangedEventArgs : EventArgs
    {
        public DownloadProgressChangedEventArgs(long bytesReceived, long totalBytesToReceive)
        {
            this.BytesReceived = bytesReceived;
            this.TotalBytesToReceive = totalBytesToReceive;
        }

        public long BytesReceived { get; private set; }

        public long TotalBytesToReceive { get; private set; }
    }

    /// <summary>
    /// Progress of an upload, counted in bytes of the file written to the request.
    /// </summary>
    public class UploadProgressChangedEventArgs : EventArgs
    {
        public UploadProgressChangedEventArgs(long bytesSent, long totalBytesToSend)
        {
            this.BytesSent = bytesSent;
            this.TotalBytesToSend = totalBytesToSend;
        }

        public long BytesSent { get; private set; }

        public long TotalBytesToSend { get; private set; }
    }
}
