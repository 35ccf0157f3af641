using System;
using GARTEBEX.DataExchange.Models;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Outcome of one web call: the deserialized result, and either the error the server sent
    /// (WebError), a transport or parse failure (Error), or the cancel flag.
    /// </summary>
    public class WebClientResult<T>
    {
        public WebClientResult(T result, ErrorInfo webError, Exception error, bool canceled, bool invokeCallbackOnMainThread)
        {
            this.Result = result;
            this.WebError = webError;
            this.Error = error;
            this.Canceled = canceled;
            this.InvokeCallbackOnMainThread = invokeCallbackOnMainThread;
        }

        public T Result { get; private set; }

        /// <summary>
        /// The error body the server answered with; null when the server was not reached.
        /// </summary>
        public ErrorInfo WebError { get; private set; }

        public Exception Error { get; private set; }

        public bool Canceled { get; private set; }

        public bool InvokeCallbackOnMainThread { get; private set; }

        /// <summary>
        /// True only when the call was neither cancelled nor failed in any way.
        /// </summary>
        public bool EndedInSuccess
        {
            get { return !this.Canceled && this.Error == null && this.WebError == null; }
        }

        /// <summary>
        /// The text to show for a failed call; the server's message comes first, then its error
        /// id or code, then the exception. A successful call gives an empty string.
        /// </summary>
        public string GetErrorMessage()
        {
            if (this.WebError != null)
            {
                if (!string.IsNullOrEmpty(this.WebError.message))
                    return this.WebError.message;
                if (!string.IsNullOrEmpty(this.WebError.errorid))
                    return this.WebError.errorid;
                if (!string.IsNullOrEmpty(this.WebError.ErrorCode))
                    return this.WebError.ErrorCode;
            }

            if (this.Error != null)
                return this.Error.Message;

            if (this.Canceled)
                return "Canceled";

            return this.WebError != null ? "Web service error" : string.Empty;
        }
    }
}
