using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using GARTEBEX.DataExchange.Models;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Calls of the Connect service (projects, folders and files addressed by identifier).
    /// Requests go to the address of the current login and carry its token as a bearer token.
    /// </summary>
    public class ConnectWebService : WebServiceBase
    {
        protected override void AddSessionAuthorization(WebRequest request)
        {
            var context = LoginContext.Instance.CurrentLoginContext as LoginContext.ConnectLoginContext;
            if (context != null && !string.IsNullOrEmpty(context.Token))
            {
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + context.Token;
            }
        }

        private static string GetUrl(string path)
        {
            return new QueryString(LoginContext.Instance.BaseUrl, path).ToString();
        }

        public WebClientResult<T> DownloadJson<T>(string queryPath)
        {
            return DownloadJson<T>(queryPath, null);
        }

        public WebClientResult<Project> GetProject(string projectId, TimeSpan? timeout)
        {
            return DownloadJson<Project>(GetUrl("projects/" + Uri.EscapeDataString(projectId)), timeout);
        }

        /// <summary>
        /// The folders and files directly inside a folder.
        /// </summary>
        public WebClientResult<List<FolderItem>> GetFolderItems(string folderId, TimeSpan? timeout = null)
        {
            return DownloadJson<List<FolderItem>>(GetUrl("folders/" + Uri.EscapeDataString(folderId) + "/items"), timeout);
        }

        public WebClientResult<UploadJsonResult<FolderItem>> CreateFolder(UploadFolder folder)
        {
            return UploadJson<FolderItem, UploadFolder>(GetUrl("folders"), folder, null);
        }

        /// <summary>
        /// Downloads the file with the given identifier into filePath on a worker thread.
        /// </summary>
        public void DownloadFileAsync(string fileId, string filePath, Action<WebClientResult<string>> callback)
        {
            DownloadFileAsync<string>(GetUrl("files/" + Uri.EscapeDataString(fileId) + "/download"), filePath, callback, false, null);
        }

        public new void UploadFileAsync(string queryPath, SyncFileInfo file, NameValueCollection arguments, string fileKeyName, Action<WebClientResult<UploadSuccess>> callback, bool callbackOnMainThread = false, TimeSpan? timeout = null, Stream readStream = null)
        {
            base.UploadFileAsync(queryPath, file, arguments, fileKeyName, callback, callbackOnMainThread, timeout, readStream);
        }
    }
}
