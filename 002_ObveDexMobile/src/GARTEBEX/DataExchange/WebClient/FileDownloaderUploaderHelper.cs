using System;
using System.Threading;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Turns an asynchronous file download or upload of a WebServiceBase into a blocking one: the
    /// caller takes the event from StartMonitoring, starts the transfer with
    /// DownloadUploadCompleted as its callback and waits on the event; Result then holds the
    /// outcome. Progress events of the service are followed in ProgressPercentage.
    /// </summary>
    public class FileDownloaderUploaderHelper<T>
    {
        private readonly WebServiceBase _service;
        private readonly long _totalLength;
        private readonly object _lock = new object();
        private ManualResetEvent _completed;

        /// <param name="totalLength">Size of the file, used for progress when the transfer reports no total.</param>
        public FileDownloaderUploaderHelper(WebServiceBase service, long totalLength)
        {
            _service = service;
            _totalLength = totalLength;
            _service.DownloadProgressChanged += (sender, e) => UpdateProgress(e.BytesReceived, e.TotalBytesToReceive);
            _service.UploadProgressChanged += (sender, e) => UpdateProgress(e.BytesSent, e.TotalBytesToSend);
        }

        /// <summary>
        /// Null until the transfer has completed or been cancelled.
        /// </summary>
        public WebClientResult<T> Result { get; private set; }

        public int ProgressPercentage { get; private set; }

        /// <summary>
        /// Resets the helper for a new transfer and returns the event set on its completion.
        /// </summary>
        public ManualResetEvent StartMonitoring()
        {
            lock (_lock)
            {
                this.Result = null;
                this.ProgressPercentage = 0;
                _completed = new ManualResetEvent(false);
                return _completed;
            }
        }

        /// <summary>
        /// Callback for the service; only the first outcome of a transfer is kept.
        /// </summary>
        public void DownloadUploadCompleted(WebClientResult<T> result)
        {
            Complete(result);
        }

        /// <summary>
        /// Stops the transfer. If the service's worker does not report back (it can be aborted
        /// without calling its callback), a cancelled result is set so a waiting caller returns.
        /// </summary>
        public void Cancel()
        {
            _service.CancelAsync();
            Complete(new WebClientResult<T>(default(T), null, null, true, false));
        }

        private void Complete(WebClientResult<T> result)
        {
            lock (_lock)
            {
                if (_completed == null || _completed.WaitOne(0))
                    return;

                this.Result = result;
                this.ProgressPercentage = result != null && result.EndedInSuccess ? 100 : this.ProgressPercentage;
                _completed.Set();
            }
        }

        private void UpdateProgress(long done, long total)
        {
            if (total <= 0)
                total = _totalLength;

            if (total > 0)
                this.ProgressPercentage = (int)Math.Min(100, done * 100 / total);
        }
    }
}
