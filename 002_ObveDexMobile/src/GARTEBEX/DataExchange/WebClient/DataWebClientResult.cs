using System;
using GARTEBEX.DataExchange.Models;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Result of a data or file download; also keeps the content type and the Content-MD5 header
    /// (base64) the server sent, empty when it sent none.
    /// </summary>
    public class DataWebClientResult<T> : WebClientResult<T>
    {
        public DataWebClientResult(T result, ErrorInfo webError, Exception error, bool canceled, bool invokeCallbackOnMainThread, string contentType, string contentMD5)
            : base(result, webError, error, canceled, invokeCallbackOnMainThread)
        {
            this.ResponseContentType = contentType ?? string.Empty;
            this.ResponseMD5 = contentMD5 ?? string.Empty;
        }

        public string ResponseContentType { get; private set; }

        public string ResponseMD5 { get; private set; }
    }
}
