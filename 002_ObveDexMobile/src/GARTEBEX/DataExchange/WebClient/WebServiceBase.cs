/*
 * Runs HTTP transfers through HttpWebRequest: JSON and raw-byte downloads, downloads straight to a
 * file, multipart file uploads and JSON posts, each offered as a blocking call and as a variant
 * that runs on a new thread and reports through a callback. Every public entry point first calls
 * TidyUp, stores the URL, timeout, file path and callback mode in instance fields, and then hands
 * off to a Worker method that builds the request with CreateRequest. Response bodies other than
 * downloads to a file are read into memory by DownloadBytes. Failures travel on two channels: a
 * server error body parsed by ReadExceptionStream into ErrorInfo, and any other exception kept in
 * _error. The Worker methods pack the payload, both error channels, the cancel flag and the
 * callback mode into a WebClientResult and pass it to DoCallback, while CancelAsync sets a flag
 * that the chunked loops check.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Collections.Specialized;
using System.Collections.Generic;
using GARTEBEX.DataExchange.Utilities;
using GARTEBEX.DataExchange.Models;
using Newtonsoft.Json;
using System.Linq;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Subclasses can add session authorization by overriding AddSessionAuthorization and can reach
    /// the protected fields and Worker methods. An instance holds the state of one operation at a
    /// time: starting a call runs TidyUp and overwrites the URL, flags and worker fields that a
    /// running worker still reads, so a new call belongs after the previous async call has called
    /// back or been cancelled.
    /// </summary>
    public class WebServiceBase
    {
        #region Certificate errors

        /// <summary>
        /// The certificate has expired. 
        /// </summary>
        protected const uint CertEXPIRED = 0x800B0101;

        /// <summary>
        /// The validity periods of the certification chain do not nest correctly. 
        /// </summary>
        protected const uint CertVALIDITYPERIODNESTING = 0x800B0102;

        /// <summary>
        /// An extension of type szOID_KEY_USAGE is present in a certificate that is not a CA certificate, and the KeyUsage extension is marked critical and does not assert the digitalSignature bit. 
        /// </summary>
        protected const uint CertROLE = 0x800B0103;

        /// <summary>
        /// A certificate path length constraint is violated. 
        /// </summary>
        protected const uint CertPATHLENCONST = 0x800B0104;

        /// <summary>
        /// The certificate contains an unsupported critical extension. 
        /// </summary>
        protected const uint CertCRITICAL = 0x800B0105;

        /// <summary>
        /// A certificate is being used for a purpose other than its stated purpose. The key usage or extended key usage extensions might list a set of purposes for which the certificate can be used. Any attempt to use a certificate in a manner outside its stated intents might represent an error on the part of the entity using the certificate or a deliberate attempt to evade security controls. 
        /// </summary>
        protected const uint CertPURPOSE = 0x800B0106;

        /// <summary>
        /// A parent of the current certificate is explicitly forbidden from issuing certificates of this type. 
        /// </summary>
        protected const uint CertISSUERCHAINING = 0x800B0107;

        /// <summary>
        /// A certificate is explicitly forbidden from being used for the current purpose. 
        /// </summary>
        protected const uint CertMALFORMED = 0x800B0108;

        /// <summary>
        /// These codes, like the ones above, are stored as uint because each is above int.MaxValue:
        /// the leading 0x8 sets the top bit, so 0x800B0109 would not fit in a signed int without an
        /// unchecked cast.
        /// </summary>
        protected const uint CertUNTRUSTEDROOT = 0x800B0109;
        protected const uint CertCHAINING = 0x800B010A;
        protected const uint CertREVOKED = 0x800B010C;
        protected const uint CertUNTRUSTEDTESTROOT = 0x800B010D;
        protected const uint CertREVOCATION_FAILURE = 0x800B010E;
        protected const uint CertCN_NO_MATCH = 0x800B010F;
        protected const uint CertWRONG_USAGE = 0x800B0110;
        protected const uint CertUNTRUSTEDCA = 0x800B0112;

        #endregion

        /// <summary>
        /// Static, so it is shared by every instance; while it is false, each constructor call sets
        /// the process-wide Expect100Continue setting again.
        /// </summary>
        private static bool IsInitialized = false;

        /// <summary>
        /// Progress events are raised directly on the thread doing the transfer, which is the
        /// worker thread for the Async methods; unlike callbacks they are never moved to the main
        /// thread, and they fire at most once per second through ShouldFireEvent.
        /// </summary>
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;
        public delegate void DownloadProgressChangedEventHandler(object sender, DownloadProgressChangedEventArgs e);

        /// <summary>
        /// Raised only by WorkerUploadFile, with the bytes written so far and file.Size as the
        /// total.
        /// </summary>
        public event UploadProgressChangedEventHandler UploadProgressChanged;
        public delegate void UploadProgressChangedEventHandler(object sender, UploadProgressChangedEventArgs e);

        /// <summary>
        /// Returns the collection of extra headers that is sent with each request made by this
        /// instance.
        /// </summary>
        public WebHeaderCollection RequestHeaders { get { return _extraRequestHeaders; } }

        /// <summary>
        /// Attached to every request built by CreateRequest when not null; a null value leaves the
        /// request's own credentials unset.
        /// </summary>
        public NetworkCredential Credentials { get; set; }

        /// <summary>
        /// Static fields are shared by every instance in the process, unlike the per-operation
        /// fields below.
        /// </summary>
        protected static string _authenticationCookie = null;
        protected static string _systemInfo = null;

        /// <summary>
        /// Set only by the Async methods; CancelAsync uses it to tell whether a background
        /// operation may be running, and TidyUp clears it.
        /// </summary>
        protected Thread _worker = null;
        /// <summary>
        /// Checked by every loop that reads or writes in chunks; once true, a loop stops after its
        /// current chunk and the result carries the canceled flag.
        /// </summary>
        protected bool _canceled = false;
        protected string _urlString;
        private string _filePath;
        /// <summary>
        /// Holds exceptions other than server error responses; ReadExceptionStream also stores a
        /// WebException here when it cannot produce an ErrorInfo. Results copy it, and TidyUp
        /// clears it at the start of the next call.
        /// </summary>
        protected Exception _error = null;
        protected object _sendObject;
        protected string _sendString;
        protected byte[] _response;
        /// <summary>
        /// Receives the text of a server error body in ReadExceptionStream; it is replaced by
        /// TidyUp and by ReadJsonString, so error text does not carry over between operations.
        /// </summary>
        protected StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// The blocking methods set it false and the Async ones take it from the caller; DoCallback
        /// uses it to pick the thread for the callback.
        /// </summary>
        protected bool _invokeCallbackOnMainThread = false;
        private WebHeaderCollection _extraRequestHeaders = new WebHeaderCollection();
        /// <summary>
        /// Measures the time since the last progress event; it is created per transfer and set to
        /// null afterwards, and ShouldFireEvent returns false while it is null.
        /// </summary>
        private Stopwatch _eventTimer;

        /// <summary>
        /// Zero means no timeout is set on the request, so HttpWebRequest keeps its default. TidyUp
        /// does not reset it, so a timeout passed once stays in force for later calls that pass
        /// null: after DownloadJson(url, 30 s), a DownloadJson(url, null) also uses 30000 ms.
        /// </summary>
        protected TimeSpan _timeout = TimeSpan.FromMilliseconds(0);

        /// <summary>
        /// Chunk sizes, in bytes for DownloadBytes and in characters for ReadExceptionStream; each
        /// read returns at most this many.
        /// </summary>
        protected int _bufferLength = 8096;
        protected int _charBufferLength = 4048;
        protected WebHeaderCollection _headers = new WebHeaderCollection();

        /// <summary>
        /// The status codes counted as success by IsGoodResponseCode: 200, 201, 202, 203, 204, 205
        /// and 206.
        /// </summary>
        protected static List<HttpStatusCode> _goodResponseCodes = new List<HttpStatusCode>()
        {
            HttpStatusCode.Created,
            HttpStatusCode.Accepted,
            HttpStatusCode.OK,
            HttpStatusCode.NoContent,
            HttpStatusCode.NonAuthoritativeInformation,
            HttpStatusCode.PartialContent,
            HttpStatusCode.ResetContent
        };


        public WebServiceBase()
        {
            if (!IsInitialized)
            {
                // Disabling Expect100Continue is process-wide: POST bodies are sent with the
                // headers instead of first waiting for a 100 Continue reply from the server.
                ServicePointManager.Expect100Continue = false;
            }
        }

        /// <summary>
        /// Override this to handle specific web product session authorization.
        /// </summary>
        protected virtual void AddSessionAuthorization(WebRequest request)
        {

        }

        /// <summary>
        /// Builds a request for _urlString with the settings shared by all operations; callers then
        /// change Method, KeepAlive or ContentType as needed. The timeout, session authorization
        /// and proxy are applied before the extra headers. HttpWebRequest.Create throws on a null
        /// or malformed URL, and the caller's catch block turns that into _error where the call
        /// sits inside a try.
        /// </summary>
        protected HttpWebRequest CreateRequest()
        {
            var r = (HttpWebRequest)HttpWebRequest.Create(_urlString);
            r.AllowAutoRedirect = true;
            // Each request closes its connection after the response unless a caller sets KeepAlive
            // back to true, as the upload methods do.
            r.KeepAlive = false;
            if (Credentials != null)
                r.Credentials = Credentials;

            // Only a positive timeout is applied; for example 30 s becomes 30000 ms, while zero
            // leaves the request default.
            if (_timeout.TotalMilliseconds > 0)
                r.Timeout = (int)_timeout.TotalMilliseconds;

            // Hook for subclasses; it runs before the extra headers are copied, so both sets of
            // headers end up on the request.
            AddSessionAuthorization(r);
            SetProxy(r);
            // Copies the extra headers onto each new request.
            foreach (var key in _extraRequestHeaders.AllKeys)
            {
                // WebHeaderCollection.Add on a request throws for restricted headers such as
                // Content-Type or Content-Length, which have to be set through the request
                // properties instead.
                r.Headers.Add(key, _extraRequestHeaders[key]);
            }

            return r;
        }

        protected void SetProxy(HttpWebRequest request)
        {
            // WebProduct baseClass does not have any settings.
        }

        /// <summary>
        /// Body of DownloadJson and DownloadJsonAsync, run on the caller's thread or a worker
        /// thread: fetches and deserializes the response through ReadJsonString, passes the result
        /// to DoCallback, then calls TidyUp. The returned item keeps its own copies of the error
        /// and cancel flags, so clearing the fields afterwards does not change it. Because TidyUp
        /// also sets _worker to null, a CancelAsync that is waiting on this thread stops waiting as
        /// soon as the call finishes.
        /// </summary>
        protected WebClientResult<T> WorkerDownloadJson<T>(Action<WebClientResult<T>> callback)
        {
            WebClientResult<T> item = null;

            if (!_canceled)
            {
                Log.WebVerbose(string.Format("Request string: {0}", _urlString));

                var r = CreateRequest();

                item = ReadJsonString<T>(r);
            }
            else
                item = new WebClientResult<T>(default(T), null, null, _canceled, _invokeCallbackOnMainThread);

            // Invoked for a canceled call too, so an async caller always hears back.
            DoCallback(callback, item);

            // A callback run synchronously above still sees this operation's fields; a callback
            // queued to the main thread may run after they are cleared.
            TidyUp();

            return item;
        }

        /// <summary>
        /// Same flow as WorkerDownloadJson, but returns the raw body bytes with the response
        /// Content-Type and Content-MD5 in a DataWebClientResult. When canceled before the request,
        /// the payload is an empty array and both strings stay empty.
        /// </summary>
        protected WebClientResult<byte[]> WorkerDownloadData(Action<WebClientResult<byte[]>> callback)
        {
            WebClientResult<byte[]> item = null;
            ErrorInfo webError = null;
            string contentType = string.Empty;
            string contentMD5 = string.Empty;
            byte[] response = new byte[0];

            if (!_canceled)
            {
                var r = CreateRequest();

                response = DownloadBytes(r, out webError, out contentType, out contentMD5);
            }

            // Built on failure too: DownloadBytes then returns an empty or partial array, and
            // webError or _error tells which failure happened.
            item = new DataWebClientResult<byte[]>(response, webError, _error, _canceled, _invokeCallbackOnMainThread, contentType, contentMD5);

            DoCallback(callback, item);

            TidyUp();

            return item;
        }

        /// <summary>
        /// Sends one file as multipart/form-data: one text part per argument, then a part holding
        /// the file bytes under fileNameKey, then the closing boundary. The bytes come from the
        /// given stream, which stays open for its owner, or else from file.FullPath. The reply is
        /// read by DownloadBytes and parsed as UploadSuccess; every exception thrown inside the try
        /// ends in _error, and unlike the download workers this one does not call TidyUp
        /// afterwards.
        /// </summary>
        protected WebClientResult<UploadSuccess> WorkerUploadFile(SyncFileInfo file, NameValueCollection arguments, string fileNameKey, Action<WebClientResult<UploadSuccess>> callback, System.IO.Stream stream)
        {
            WebClientResult<UploadSuccess> item = null;
            UploadSuccess success = null;
            ErrorInfo webError = null;

            _eventTimer = new Stopwatch();

            // Because of the amount of computing that has to 
            // happen for this method, we want to take advantage
            // of the performance gain of StringBuilder when
            // writing the log messages.
            StringBuilder logMessage = new StringBuilder();
            
            Log.WebVerbose(string.Format("Request string: {0}", _urlString));

            // A null or empty key falls back to the form field name filename.
            if (string.IsNullOrEmpty(fileNameKey))
                fileNameKey = "filename";

            // The boundary has to be absent from the content; appending the current tick count in
            // hex makes it differ from one upload to the next.
            try
            {
                // General docs on multipart form data:
                // http://www.w3.org/TR/html4/interact/forms.html#h-17.13.4.2

                string boundary = "----NtjvboUnDriES" + DateTime.Now.Ticks.ToString("x");

                // Format for multi-part messages
                string parameterFormat = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                var request = CreateRequest();
                // The boundary given here has to match the one written between parts; each part
                // delimiter in the body is CRLF, two dashes and the boundary.
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.Method = "POST";
                // Overrides the KeepAlive false set in CreateRequest for this upload.
                request.KeepAlive = true;
                // With write buffering, HttpWebRequest keeps the whole body in memory and sends it
                // when the response is requested, so memory use grows with the file size.
                request.AllowWriteStreamBuffering = true;
                // Headers and method cannot be changed once the request stream is open, so all
                // request settings come before this line.
                var output = request.GetRequestStream();

                // A null arguments collection throws here and ends in the catch with _error set.
                foreach (string key in arguments.Keys)
                {
                    // Each argument becomes a part made of CRLF, --boundary, CRLF, a
                    // Content-Disposition line with the key as name, a blank line and the value,
                    // all encoded as UTF-8.
                    var param = string.Format(parameterFormat, key, arguments[key]);
                    var paramData = Encoding.UTF8.GetBytes(param);
                    output.Write(paramData, 0, paramData.Length);
                    logMessage.Append(param);
                }

                string headerFormat = "\r\n--" + boundary + "\r\n"
                    + "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n"
                    + "Content-Type: {2}\r\n\r\n";

                // The file part names the field with fileNameKey, carries file.FileName as its
                // filename and takes the MIME type looked up from the file extension.
                string header = string.Format(headerFormat, fileNameKey, file.FileName, MimeTypeMap.GetMimeType(file.GetExtension()));
                var postHeader = Encoding.UTF8.GetBytes(header);
                output.Write(postHeader, 0, postHeader.Length);
                logMessage.Append(header);

                // and for all file uploads, read the file and copy it off to the stream
                int count = 0;
                // Files are copied 4096 bytes at a time, so cancellation and progress are checked
                // after each chunk.
                int chunk = 4096;
                byte[] binaryData = new byte[chunk];

                // Setup an event timer so that we can
                // Report progress for large files.
                _eventTimer.Start();

                // A caller-supplied stream is read from its current position and is not disposed
                // here; a file opened here uses FileShare.ReadWrite so other handles may keep
                // writing to it.
                var fs = stream == null ? new System.IO.FileStream(file.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite) : stream;

                while (!_canceled)
                {
                    int read = fs.Read(binaryData, 0, binaryData.Length);
                    if (read <= 0)
                        break; // file is done

                    output.Write(binaryData, 0, read);
                    count = count + read;

                    // At most one progress event per second; count is the bytes written so far and
                    // file.Size the total, so 5 MB into a 20 MB file reports 5242880 of 20971520.
                    if (ShouldFireEvent())
                    {
                        if (UploadProgressChanged != null)
                            UploadProgressChanged(this, new UploadProgressChangedEventArgs(count, file.Size));
                    }
                }

                // Only the stream this method opened is disposed.
                if (stream == null)
                    fs.Dispose();

                // A cancelled upload aborts the request so that no partial body is sent.
                if (_canceled)
                {
                    // The thrown WebException is caught below and stored in _error, so a cancelled
                    // upload reports both _canceled and an error.
                    request.Abort();
                    throw new WebException("The upload was cancelled.", WebExceptionStatus.RequestCanceled);
                }

                // Only a byte count goes into the log, not the file contents.
                logMessage.Append($"-----FILE: Wrote {count}bytes of file {file.FileName} to stream.----");
                        
                // remove the trailing boundary
                byte[] trailer = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
                // The closing delimiter ends with two dashes after the boundary, which marks the
                // last part.
                output.Write(trailer, 0, trailer.Length);
                logMessage.Append("\r\n--" + boundary + "--\r\n");

                Log.WebVerbose(logMessage.ToString());

                // Closing the request stream completes the body before DownloadBytes asks for the
                // response.
                output.Close();

                string contentType;
                string contentMD5;

                // A server error status comes back here in webError rather than as an exception.
                var response = DownloadBytes(request, out webError, out contentType, out contentMD5);
                if ((webError == null) && (_error == null) && !_canceled)
                {
                    // The reply is read as UTF-8 text.
                    var jsonString = Encoding.UTF8.GetString(response, 0, response.Length);

                    try
                    {
                        success = JsonConvert.DeserializeObject<UploadSuccess>(jsonString);
                    }
                    catch
                    {
                        // A reply that is not valid UploadSuccess JSON is kept verbatim in
                        // JsonStringRaw instead of failing the upload.
                        success = new UploadSuccess { JsonStringRaw = jsonString };
                    }
                }
            }
            catch (Exception e)
            {
                // Errors landing here include file access failures, stream writes, the cancel
                // exception and a null arguments collection.
                Log.Error(e.Message, e);
                _error = e;
            }

            // Clearing the stopwatch makes ShouldFireEvent return false until the next transfer
            // creates one.
            _eventTimer.Stop();
            _eventTimer = null;

            // success stays null unless the reply arrived with no error and no cancel.
            item = new WebClientResult<UploadSuccess>(success, webError, _error, _canceled, _invokeCallbackOnMainThread);

            DoCallback(callback, item);

            return item;
        }

        /// <summary>
        /// Streams the response body straight to _filePath instead of into memory, creating its
        /// directory first. The result's value is always default(T); only the error fields, the
        /// cancel flag, Content-Type and Content-MD5 carry information, and a cancel during the
        /// copy leaves the bytes written so far in the file.
        /// </summary>
        protected WebClientResult<T> WorkerDownloadFile<T>(Action<WebClientResult<T>> callback)
        {
            string contentMD5 = string.Empty;
            string contentType = string.Empty;
            ErrorInfo webError = null;

            if (!_canceled)
            {
                _eventTimer = new Stopwatch();

                try
                {
                    var request = CreateRequest();
                    // Repeats the CreateRequest default.
                    request.KeepAlive = false;

                    Log.WebVerbose(String.Format("File Download"));
                    Log.WebVerbose(String.Format("Address: {0}", request.Address.ToString()));

                    using (var webResponse = (HttpWebResponse)request.GetResponse())
                    {
                        contentType = webResponse.ContentType;
                        // Content-MD5 is read only when the server sends that header; otherwise it
                        // stays empty.
                        if (webResponse.Headers.AllKeys.Contains("Content-MD5"))
                        {
                            contentMD5 = webResponse.Headers["Content-MD5"];
                        }
                        // FileMode.Create replaces any existing file at the path from its first
                        // byte.
                        var fm = FileMode.Create;

                        // ContentLength is -1 when the server sends no length, and that value is
                        // passed on as the progress total.
                        var length = webResponse.ContentLength;
                        Log.WebVerbose(_filePath);
                        using (var stream = webResponse.GetResponseStream())
                        {
                            using (var reader = new BinaryReader(stream))
                            {
                                // Creates any missing folders on the path and does nothing for
                                // folders that already exist.
                                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));

                                using (var fs = new FileStream(_filePath, fm))
                                {
                                    using (var writer = new BinaryWriter(fs))
                                    {
                                        byte[] buffer = new byte[4096]; // 4k block
                                        int read;
                                        int total = 0;

                                        // Setup an event timer so that we can
                                        // Report progress for large files.
                                        _eventTimer.Start();

                                        // The cancel flag is checked before each 4 KB read, so a
                                        // cancel stops the copy within one chunk.
                                        while (!_canceled && (read = reader.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                            writer.Write(buffer, 0, read);
                                            total += read;

                                            if (ShouldFireEvent())
                                            {
                                                if (DownloadProgressChanged != null)
                                                    DownloadProgressChanged(this, new DownloadProgressChangedEventArgs(total, length));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (WebException webException)
                {
                    // An HTTP error status surfaces as a WebException; its body becomes webError,
                    // or the exception goes to _error when no body can be read.
                    webError = this.ReadExceptionStream(webException);
                }
                catch (Exception ex)
                {
                    _error = ex;
                }
            }

            // Null-conditional because _eventTimer is only created when the download was not
            // canceled.
            _eventTimer?.Stop();
            _eventTimer = null;

            if (_error != null)
            {
                Log.Error(_error.Message, _error);
            }

            var item = new DataWebClientResult<T>(default(T), webError, _error, _canceled, _invokeCallbackOnMainThread, contentType, contentMD5);

            DoCallback(callback, item);

            return item;
        }


        /// <summary>
        /// Sends the request and collects the whole response body in a MemoryStream, returning
        /// Content-Type and Content-MD5 through out parameters. On a WebException the server's
        /// error body becomes webError, and other exceptions go to _error, with an empty array
        /// returned in both cases. A cancel before the request returns an empty array without
        /// contacting the server, and a cancel during the read returns only the bytes received so
        /// far, so callers check _canceled before using the data.
        /// </summary>
        protected byte[] DownloadBytes(HttpWebRequest request, out ErrorInfo webError, out string contentType, out string contentMD5)
        {
            byte[] buffer = new byte[0];
            webError = null;
            contentType = string.Empty;
            contentMD5 = string.Empty;

            Log.WebVerbose(String.Format("Address: {0}", request.Address.ToString()));

            if (_canceled)
            {
                return buffer;
            }

            _eventTimer = new Stopwatch();
            try
            {
                using (var webResponse = (HttpWebResponse)request.GetResponse())
                {
                    var length = webResponse.ContentLength;
                    contentType = webResponse.ContentType;
                    if (webResponse.Headers.AllKeys.Contains("Content-MD5"))
                    {
                        contentMD5 = webResponse.Headers["Content-MD5"];
                    }
                    
                    using (var stream = webResponse.GetResponseStream())
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            int chunkLen;
                            long inbox = 0;

                            byte[] buff = new byte[_bufferLength];

                            // Each read returns at most _bufferLength bytes; inbox keeps the
                            // running total for progress, reported against ContentLength, which is
                            // -1 when unknown.
                            while (!_canceled && (chunkLen = stream.Read(buff, 0, _bufferLength)) > 0)
                            {
                                inbox += chunkLen;
                                memoryStream.Write(buff, 0, chunkLen);

                                if (ShouldFireEvent())
                                {
                                    if (DownloadProgressChanged != null)
                                        DownloadProgressChanged(this, new DownloadProgressChangedEventArgs(inbox, length));
                                }
                            }
                            memoryStream.Flush();
                            memoryStream.Position = 0;
                            buffer = memoryStream.ToArray();
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                webError = this.ReadExceptionStream(webException);
            }
            catch (Exception ex)
            {
                _error = ex;
            }
            // _error may have been set just above by ReadExceptionStream when the error response
            // had no readable body.
            if (_error != null)
            {
                Log.Error(_error.Message, _error);
            }
            return buffer;
        }

        /// <summary>
        /// Downloads the body through DownloadBytes and turns the UTF-8 text into T with Json.NET.
        /// On cancel, a transport failure or a server error it returns default(T) with the error
        /// fields, without parsing. A parse failure for any T other than string is logged and
        /// stored in _error.
        /// </summary>
        protected WebClientResult<T> ReadJsonString<T>(HttpWebRequest request)
        {
            // A fresh builder here means ReadExceptionStream starts from empty text for this
            // request.
            _stringBuilder = new StringBuilder();
            T result = default(T);
            ErrorInfo webError = null;
            string contentMd5 = string.Empty;
            string contentType = string.Empty;

            Log.WebVerbose($"Reading request of type {typeof(T).ToString()}.");

            if (_canceled)
                return new WebClientResult<T>(result, webError, _error, _canceled, _invokeCallbackOnMainThread);

            var buffer = DownloadBytes(request, out webError, out contentType, out contentMd5);

            if (_error != null || _canceled || webError != null)
            {
                return new WebClientResult<T>(result, webError, _error, _canceled, _invokeCallbackOnMainThread);
            }

            var encoding = Encoding.UTF8;

            try
            {
                var resString = encoding.GetString(buffer, 0, buffer.Length);

                // For string results, a JSON string literal is unwrapped, so a body of "abc" in
                // quotes gives abc; a body that is not JSON, such as plain abc, throws
                // JsonException and is returned unchanged.
                if (typeof(T) == typeof(string))
                {
                    try
                    {
                        result = JsonConvert.DeserializeObject<T>(resString);
                    }
                    catch (JsonException)
                    {
                        // The cast through object is needed because the compiler cannot convert
                        // string to an open T directly; it only runs when T is string.
                        result = (T)(object)resString;
                    }
                }
                else
                {
                    result = JsonConvert.DeserializeObject<T>(resString);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                _error = ex;
            }

            return new WebClientResult<T>(result, webError, _error, _canceled, _invokeCallbackOnMainThread);
        }

        /// <summary>
        /// Serializes json with Json.NET, posts it as application/json and reads the reply into
        /// UploadJsonResult: RawrJson gets the reply text and Result the reply parsed as T. A reply
        /// that is valid JSON but does not fit T throws JsonSerializationException, which is only
        /// logged and leaves Result at its default; malformed JSON throws JsonReaderException
        /// instead, which the outer catch stores in _error.
        /// </summary>
        protected WebClientResult<UploadJsonResult<T>> WorkerUploadJson<T, V>(V json, Action<WebClientResult<UploadJsonResult<T>>> callback)
        {
            ErrorInfo webError = null;
            string contentMD5 = string.Empty;
            string contentType = string.Empty;

            UploadJsonResult<T> result = new UploadJsonResult<T>();

            // The request is built before the cancel check, so it exists even for a canceled call,
            // but it is never sent.
            var request = CreateRequest();
            request.Method = "POST";
            request.KeepAlive = true;
            request.ContentType = "application/json";

            Log.WebVerbose(String.Format("Address: {0}", request.Address.ToString()));
            
            if (!_canceled)
            {
                _eventTimer = new Stopwatch();
                
                try
                {
                    var jsonString = JsonConvert.SerializeObject(json);
                    var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);

                    // Content-Length is the UTF-8 byte count, not the character count; a payload
                    // containing é counts that character as two bytes.
                    request.ContentLength = buffer.Length;

                    // Disposing the request stream finishes the body; DownloadBytes then asks for
                    // the response.
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(buffer, 0, buffer.Length);
                    }

                    var response = DownloadBytes(request, out webError, out contentType, out contentMD5);
                    if ((webError == null) && (_error == null) && !_canceled)
                    {
                        var json1 = Encoding.UTF8.GetString(response, 0, response.Length);
                        result.RawrJson = json1;

                        try
                        {
                            result.Result = JsonConvert.DeserializeObject<T>(json1);
                        }
                        catch (JsonSerializationException e)
                        {
                            Log.Error(e.Message, e);
                        }
                    }
                }
                catch (WebException webException)
                {
                    webError = this.ReadExceptionStream(webException);
                }
                catch (Exception ex)
                {
                    _error = ex;
                }

                if (_error != null)
                {
                    Log.Error(_error.Message, _error);
                }
            }

            // result is never null here: a canceled or failed call still returns the
            // UploadJsonResult created at the start.
            var item = new WebClientResult<UploadJsonResult<T>>(result, webError, _error, _canceled, _invokeCallbackOnMainThread);

            DoCallback(callback, item);

            return item;
        }

        /// <summary>
        /// Delivers a finished result to the caller's callback, if one is given. With
        /// _invokeCallbackOnMainThread set, the call is handed to
        /// MainThreadInvoker.Instance.BeginInvokeOnMainThread and runs outside any try in this
        /// method, so its exceptions are not logged here. Otherwise the callback runs on the
        /// current thread, and its exceptions are logged and swallowed so the worker still reaches
        /// its clean-up.
        /// </summary>
        protected void DoCallback<T>(Action<WebClientResult<T>> callBack, WebClientResult<T> callBackItem)
        {
            if (callBack == null)
                return;

            if (_invokeCallbackOnMainThread)
                MainThreadInvoker.Instance.BeginInvokeOnMainThread(() => {
                    callBack(callBackItem);
                });
            else
            {
                try
                {
                    callBack(callBackItem);
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message, ex);
                }
            }
        }

        #region Downloading and Uploading Files

        /// <summary>
        /// Blocking download to filePath: runs WorkerDownloadFile on the calling thread with no
        /// callback and returns its result. The contents end up on disk, and the returned value is
        /// default(T).
        /// </summary>
        public WebClientResult<T> DownloadFile<T>(string url, string filePath, TimeSpan? timeout)
        {
            // Clears the previous operation's fields before the new ones are set; it does not
            // touch _timeout, which the next lines change only when a value is given.
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _filePath = filePath;
            _urlString = url;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return WorkerDownloadFile<T>(null);
        }

        /// <summary>
        /// Same setup as DownloadFile, then runs WorkerDownloadFile on a new thread and returns at
        /// once; the result reaches the caller only through callback, and _worker lets CancelAsync
        /// find the thread.
        /// </summary>
        public void DownloadFileAsync<T>(string url, string filePath, Action<WebClientResult<T>> callback, bool callbackOnMainThread, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _filePath = filePath;
            _urlString = url;
            _invokeCallbackOnMainThread = callbackOnMainThread;
            _canceled = false;

            // A new Thread is a foreground thread by default, so a running transfer can keep the
            // process alive until it ends.
            _worker = new Thread(new ThreadStart(() =>
            {
                WorkerDownloadFile(callback);
            }));

            _worker.Start();
        }

        #endregion

        #region Downloading Json

        /// <summary>
        /// Blocking form of DownloadDataAsync; the body comes back in memory as a byte array.
        /// </summary>
        public WebClientResult<byte[]> DownloadData(string queryPath, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return WorkerDownloadData(null);
        }

        /// <summary>
        /// Returns as soon as the worker thread starts; the bytes arrive through callback.
        /// </summary>
        public void DownloadDataAsync(string queryPath, Action<WebClientResult<byte[]>> callback, bool callbackOnMainThread, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = callbackOnMainThread;
            _canceled = false;

            _worker = new Thread(new ThreadStart(() =>
            {
                WorkerDownloadData(callback);
            }));

            _worker.Start();
        }

        /// <summary>
        /// Blocking JSON download; the result holds default(T) when the request fails, is cancelled
        /// or cannot be parsed.
        /// </summary>
        public WebClientResult<T> DownloadJson<T>(string queryPath, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return WorkerDownloadJson<T>(null);
        }

        /// <summary>
        /// Worker-thread form of DownloadJson; with callbackOnMainThread true the callback is
        /// queued to the main thread, otherwise it runs on the worker thread.
        /// </summary>
        public void DownloadJsonAsync<T>(string queryPath, Action<WebClientResult<T>> callback, bool callbackOnMainThread, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = callbackOnMainThread;
            _canceled = false;

            _worker = new Thread(new ThreadStart(() =>
            {
                WorkerDownloadJson<T>(callback);
            }));

            _worker.Start();
        }

        #endregion

        #region Uploading Files

        /// <summary>
        /// The four blocking UploadFile overloads differ only in whether they pass a form field
        /// name, which falls back to filename when null, and a source stream, which replaces
        /// reading file.FullPath.
        /// </summary>
        public WebClientResult<UploadSuccess> UploadFile(string queryPath, SyncFileInfo file, NameValueCollection arguments, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return WorkerUploadFile(file, arguments, null, null, null);
        }

        public WebClientResult<UploadSuccess> UploadFile(string queryPath, SyncFileInfo file, NameValueCollection arguments, TimeSpan? timeout, System.IO.Stream stream)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return WorkerUploadFile(file, arguments, null, null, stream);
        }

        public WebClientResult<UploadSuccess> UploadFile(string queryPath, SyncFileInfo file, NameValueCollection arguments, string fileKeyName, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return WorkerUploadFile(file, arguments, fileKeyName, null, null);
        }

        /// <summary>
        /// Passes both the field name and the caller's stream; the stream is read but not disposed.
        /// </summary>
        public WebClientResult<UploadSuccess> UploadFile(string queryPath, SyncFileInfo file, NameValueCollection arguments, string fileKeyName, TimeSpan? timeout, System.IO.Stream stream)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return WorkerUploadFile(file, arguments, fileKeyName, null, stream);
        }

        /// <summary>
        /// Forwards with no field name and no stream, so the file is read from file.FullPath under
        /// the field name filename.
        /// </summary>
        public void UploadFileAsync(string queryPath, SyncFileInfo file, NameValueCollection arguments, Action<WebClientResult<UploadSuccess>> callback, bool callbackOnMainThread, TimeSpan? timeout)
        {
            this.UploadFileAsync(queryPath, file, arguments, null, callback, callbackOnMainThread, timeout, null);
        }

        /// <summary>
        /// Starts WorkerUploadFile on a new thread; the caller's stream has to stay open until the
        /// callback runs, since it is read on that thread.
        /// </summary>
        public void UploadFileAsync(string queryPath, SyncFileInfo file, NameValueCollection arguments, Action<WebClientResult<UploadSuccess>> callback, bool callbackOnMainThread, TimeSpan? timeout, System.IO.Stream stream)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = callbackOnMainThread;
            _canceled = false;

            _worker = new Thread(() => WorkerUploadFile(file, arguments, null, callback, stream));

            _worker.Start();
        }

        /// <summary>
        /// Forwards with no stream, so the file is read from file.FullPath.
        /// </summary>
        public void UploadFileAsync(string queryPath, SyncFileInfo file, NameValueCollection arguments, string fileKeyName, Action<WebClientResult<UploadSuccess>> callback, bool callbackOnMainThread, TimeSpan? timeout)
        {
            this.UploadFileAsync(queryPath, file, arguments, fileKeyName, callback, callbackOnMainThread, timeout, null);
        }

        /// <summary>
        /// Same as the overload without fileKeyName, but names the file part with fileKeyName.
        /// </summary>
        public void UploadFileAsync(string queryPath, SyncFileInfo file, NameValueCollection arguments, string fileKeyName, Action<WebClientResult<UploadSuccess>> callback, bool callbackOnMainThread, TimeSpan? timeout, System.IO.Stream stream)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = callbackOnMainThread;
            _canceled = false;

            _worker = new Thread(() => WorkerUploadFile(file, arguments, fileKeyName, callback, stream));

            _worker.Start();
        }

        #endregion

        #region Uploading Json

        /// <summary>
        /// Blocking JSON post: V is the type serialized into the request body, and T the type the
        /// reply is parsed into.
        /// </summary>
        public WebClientResult<UploadJsonResult<T>> UploadJson<T, V>(string queryPath, V json, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = false;
            _canceled = false;

            return this.WorkerUploadJson<T, V>(json, null);
        }

        /// <summary>
        /// Worker-thread form of UploadJson; the callback receives an UploadJsonResult even when
        /// the call fails.
        /// </summary>
        public void UploadJsonAsync<T, V>(string queryPath, V json, Action<WebClientResult<UploadJsonResult<T>>> callback, bool callbackOnMainThread, TimeSpan? timeout)
        {
            TidyUp();

            if (timeout.HasValue)
                _timeout = timeout.Value;

            _urlString = queryPath;
            _invokeCallbackOnMainThread = callbackOnMainThread;
            _canceled = false;

            _worker = new Thread(new ThreadStart(() =>
            {
                this.WorkerUploadJson<T, V>(json, callback);
            }));

            _worker.Start();
        }

        #endregion

        /// <summary>
        /// Returns false if the url cannot be opened within the timeout.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="timeout"></param>
        public bool CanOpen(string url, TimeSpan timeout)
        {
            // Checks reachability independently of the instance state: it uses neither
            // CreateRequest nor the extra headers, credentials or cancel flag.
            HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;
            // Redirects are not followed, so only the given URL is tested.
            request.AllowAutoRedirect = false;
            // The TimeSpan is converted to whole milliseconds, so 5 s becomes 5000.
            request.Timeout = (int)timeout.TotalMilliseconds;
            
            try
            {
                // Any exception counts as not reachable, including timeouts, name resolution
                // failures and HTTP error statuses, which GetResponse throws as WebException.
                using (request.GetResponse().GetResponseStream()) { }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Rate-limits progress events: returns true when more than 1000 ms have passed since the
        /// stopwatch was last restarted, and restarts it so the next true comes at least another
        /// second later. Returns false while no stopwatch exists or while it has not been started.
        /// </summary>
        protected bool ShouldFireEvent()
        {
            if ((_eventTimer != null) && (_eventTimer.ElapsedMilliseconds > 1000))
            {
                _eventTimer.Reset();
                _eventTimer.Start();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a WebException into ErrorInfo when it carries an HTTP response: the body is read
        /// as text into _stringBuilder, parsed as ErrorInfo JSON when the Content-Type is
        /// application/json, and otherwise wrapped as the message. When there is no response, the
        /// call was cancelled, or no ErrorInfo results, the original WebException is stored in
        /// _error, replacing any exception raised while reading, so each call ends with either a
        /// non-null return or _error set.
        /// </summary>
        protected ErrorInfo ReadExceptionStream(WebException webException)
        {
            ErrorInfo webError = null;

            Log.Error("Web exception", webException);

            try
            {
                HttpWebResponse response = webException.Response as HttpWebResponse;
                if ((response != null) && !_canceled)
                {
                    // The comparison covers the whole header, ignoring case, so a value with
                    // parameters such as application/json; charset=utf-8 is treated as text and
                    // becomes the message.
                    bool isJson = string.Equals(response.ContentType, "application/json", StringComparison.InvariantCultureIgnoreCase);

                    using (var stream = response.GetResponseStream())
                    {
                        Encoding encoding = Encoding.UTF8;
                        // StreamReader reads UTF-8 unless the body starts with a byte order mark.
                        using (var reader = new StreamReader(stream))
                        {
                            char[] chars = new char[_charBufferLength];
                            int read;

                            // Appends to the shared _stringBuilder, which TidyUp or ReadJsonString
                            // reset earlier in the same operation.
                            while (!_canceled && (read = reader.Read(chars, 0, _charBufferLength)) > 0)
                            {
                                _stringBuilder.Append(new string(chars, 0, read));
                            }

                            Log.WebVerbose("WebException response: " + _stringBuilder.ToString());

                            if (!_canceled && isJson)
                            {
                                // Deserializing the JSON literal null gives a null ErrorInfo,
                                // which sends the call to the _error fallback below.
                                webError = JsonConvert.DeserializeObject<ErrorInfo>(_stringBuilder.ToString());
                            }
                            else
                            {
                                webError = new ErrorInfo() { message = _stringBuilder.ToString() };
                            }
                        }
                    }
                }
                else
                {
                    // Reached when there is no HTTP response, such as a timeout or refused
                    // connection, and when the call was cancelled.
                    _error = webException;
                }
            }
            catch (Exception ex)
            {
                _error = ex;
            }

            if (webError == null)
                _error = webException;

            return webError;
        }

        /// <summary>
        /// True only for the listed codes: 200 OK or 204 No Content gives true, while 302 Found or
        /// 404 Not Found gives false.
        /// </summary>
        protected bool IsGoodResponseCode(HttpStatusCode code)
        {
            return _goodResponseCodes.Contains(code);
        }

        /// <summary>
        /// Resets per-operation state so the next call starts clean; _timeout, Credentials and the
        /// extra request headers survive. Setting _worker to null does not stop a running thread;
        /// it only hides that thread from CancelAsync.
        /// </summary>
        protected void TidyUp()
        {
            _urlString = null;
            _filePath = null;
            _stringBuilder = new StringBuilder();
            _error = null;
            _sendObject = null;
            _sendString = null;

            _worker = null;
            _canceled = false;
            _invokeCallbackOnMainThread = false;
        }

        /// <summary>
        /// Requests cancellation of a background operation started by an Async method and does
        /// nothing when no worker is recorded. The flag makes the transfer loops stop at their next
        /// chunk, after which the worker still builds a result with the canceled flag and calls
        /// back.
        /// </summary>
        public void CancelAsync()
        {
            if (_worker != null)
            {
                _canceled = true;
                // Waits up to 20 x 100 ms = 2 seconds for the worker to be cleared or to finish.
                for (int i = 0; i < 20; i++)
                {
                    // The null-conditional read is needed because the download workers call TidyUp
                    // when they finish, which sets _worker to null from their own thread.
                    if (!(_worker?.IsAlive ?? false))
                        break;
                    Thread.Sleep(100);
                }

                if (_worker?.IsAlive ?? false)
                {
                    try
                    {
                        // Thread.Abort can throw, for example on runtimes that do not support it;
                        // any such exception is ignored and TidyUp still resets the state.
                        _worker.Abort();
                    }
                    catch (Exception)
                    {
                    }
                    TidyUp();
                }
            }
        }
    }
}
