using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using GARTEBEX.DataExchange.Models;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Calls of the TCC file service. Requests go to the address of the current login and carry
    /// its ticket as a cookie; commands are query strings such as "dir?filespaceid=..&path=..".
    /// </summary>
    public class TCCWebService : WebServiceBase
    {
        /// <summary>
        /// Query key of the file space a command works on.
        /// </summary>
        public const string _FileSpaceId = "filespaceid";

        private static readonly TimeSpan _listTimeout = TimeSpan.FromSeconds(30);

        protected override void AddSessionAuthorization(WebRequest request)
        {
            var context = LoginContext.Instance.CurrentLoginContext as LoginContext.TCCLoginContext;
            if (context != null && !string.IsNullOrEmpty(context.Ticket))
            {
                request.Headers[HttpRequestHeader.Cookie] = "ticket=" + context.Ticket;
            }
        }

        /// <summary>
        /// Address of a command under the service of the current login.
        /// </summary>
        public QueryString CreateQueryStringBase(string command)
        {
            return new QueryString(LoginContext.Instance.BaseUrl, command);
        }

        public WebClientResult<T> DownloadJson<T>(string queryPath)
        {
            return DownloadJson<T>(queryPath, null);
        }

        /// <summary>
        /// The file spaces visible to the signed-in user; All sends no filter.
        /// </summary>
        public WebClientResult<FileSpaces> GetFileSpaces(OrgFilterTCC filter)
        {
            var qs = CreateQueryStringBase("GetFileSpaces");
            if (filter != OrgFilterTCC.All)
            {
                qs.AddValue("filter", filter.ToString());
            }

            return DownloadJson<FileSpaces>(qs.ToString(), _listTimeout);
        }

        /// <summary>
        /// Lists a folder (or a single file) of a file space; with recursive, folder entries hold
        /// their own entries.
        /// </summary>
        public WebClientResult<FileEntries> GetFiles(string fileSpaceId, string path, bool recursive)
        {
            var qs = CreateQueryStringBase("dir");
            qs.AddValue(_FileSpaceId, fileSpaceId);
            qs.AddValue("path", path);
            qs.AddValue("recursive", recursive.ToString());

            return DownloadJson<FileEntries>(qs.ToString(), _listTimeout);
        }

        /// <summary>
        /// Downloads into filePath on a worker thread; with blockUI the callback runs on the UI
        /// thread, so a caller waiting on that thread for the callback must pass false.
        /// </summary>
        public void DownloadFileAsync(QueryString query, string filePath, Action<WebClientResult<string>> callback, bool blockUI)
        {
            DownloadFileAsync<string>(query.ToString(), filePath, callback, blockUI, null);
        }

        public new void UploadFileAsync(string queryPath, SyncFileInfo file, NameValueCollection arguments, string fileKeyName, Action<WebClientResult<UploadSuccess>> callback, bool blockUI, TimeSpan? timeoutPeriod, Stream fileStream)
        {
            base.UploadFileAsync(queryPath, file, arguments, fileKeyName, callback, blockUI, timeoutPeriod, fileStream);
        }
    }
}
