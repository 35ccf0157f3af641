/*
 * Presents a TCC file space as a sync device. Every operation goes through TCCWebService using the
 * file space id of the current TCC login. The constructor requires that login and makes the root
 * start with "/". GetFullTCCPath maps each SyncFileInfo.RelativePath to a forward-slash path under
 * that root. ReadFile downloads into one fixed temp file and blocks until the download finishes,
 * then opens that file. PostCleanup closes the stream and deletes the temp file, so each ReadFile
 * needs a PostCleanup before the next one. WriteFile makes sure the folder exists, uploads with
 * the file's MD5, then reads back the server's modified time into SyncDate. The file listing makes
 * one recursive request and flattens the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GARTEBEX.DataExchange;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.WebClient;
using GARTEBEX.DataExchange.Utilities;
using System.Collections.Specialized;
using UploadSuccess = GARTEBEX.DataExchange.Models.UploadSuccess;

namespace GARTEBEX.DataExchange.Devices
{
    public class TCCDevice : IDevice
    {
        /// <summary>
        /// Remote root folder. After the constructor it always starts with "/".
        /// </summary>
        private string _root = "/";

        /// <summary>
        /// A file named "_tempFile.zzz" next to the running assembly. The unescaped Uri fragment is
        /// added back because Uri.LocalPath drops any part after a '#' in the path. Every ReadFile
        /// uses this same file.
        /// </summary>
        private string _tempDownloadFile
        {
            get
            {
                Uri uri = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
                return System.IO.Path.Combine(Path.GetDirectoryName(uri.LocalPath + Uri.UnescapeDataString(uri.Fragment)), "_tempFile.zzz");
            }
        }

        /// <summary>
        /// Stream over the temp file returned by ReadFile. PostCleanup closes it.
        /// </summary>
        FileStream _readStream;

        /// <summary>
        /// Taken once in the constructor and used for every request's file space id.
        /// </summary>
        LoginContext.TCCLoginContext _currentContext;

        /// <summary>
        /// Both helpers are replaced on each ReadFile or WriteFile. Cancel uses only _readHelper.
        /// </summary>
        FileDownloaderUploaderHelper<string> _readHelper;
        FileDownloaderUploaderHelper<UploadSuccess> _writeHelper;

        public TCCDevice(string rootFolder)
        {
            // The 'as' cast gives null when the current login is not a TCC login, and that case
            // also throws below.
            this._currentContext = LoginContext.Instance.CurrentLoginContext as LoginContext.TCCLoginContext;

            if (LoginContext.Instance.IsLoggedIn == false || this._currentContext == null)
            {
                //we should never get here, since the user should be logged in in order to use TCC, and its context should exist
                //nevertheless, in the case that an application bug or any external factors cause the context to be deleted
                //we should be able to handle it and present an error message accodringly
                throw new InvalidOperationException("User is not logged in for TCC");
            }

            // For example, null or "" becomes "/", and "docs" becomes "/docs".
            if (string.IsNullOrEmpty(rootFolder))
            {
                rootFolder = "/";
            }

            if (rootFolder.StartsWith("/") == false)
            {
                rootFolder = "/" + rootFolder;
            }

            this._root = rootFolder;
        }

        /// <summary>
        /// Lists the folder. Any failed listing is taken to mean the folder is missing, and MkDir
        /// is called with force=true. If MkDir fails too, a SyncException stops the upload.
        /// </summary>
        private void ValidatePath(string path)
        {
            var ws = new TCCWebService();
            var qs = ws.CreateQueryStringBase("dir");
            qs.AddValue("filespaceid", this._currentContext.FileSpaceID);
            qs.AddValue("path", path);

            var res = ws.DownloadJson<FileEntries>(qs.ToString());

            if (res.EndedInSuccess == false)
            {
                Log.Debug(string.Format("Failed to get dir {0}. Creating now.", res.GetErrorMessage()));

                //if we failed to get the directory, we need to assume it does not exist and create it
                ws = new TCCWebService();
                qs = ws.CreateQueryStringBase("MkDir");
                qs.AddValue("path", path);
                qs.AddValue("force", true.ToString());
                qs.AddValue("filespaceid", this._currentContext.FileSpaceID);

                //data is not changing after this call, so we won't bother with md5 validation
                var response = ws.DownloadJson<GARTEBEX.DataExchange.Models.Success>(qs.ToString(), null);

                if (response.EndedInSuccess == false)
                {
                    //if we were not able to create the directory, there is no point continuing!
                    throw new SyncException(string.Format("Failed to create directory {0}", path));
                }
            }
        }

        private string GetFullTCCPath(SyncFileInfo file)
        {
            // Joins root and relative path, then turns the local separators into '/'. For example,
            // root "/" and "\a\b.txt" give "//\a\b.txt" and then "///a/b.txt". The first "//"
            // replace leaves "//a/b.txt", which is why the second replace is needed to reach
            // "/a/b.txt".
            var final = this._root + "/" + file.RelativePath;

            return final.Replace(Path.DirectorySeparatorChar.ToString() + Path.DirectorySeparatorChar.ToString(), "/")
                        .Replace(Path.DirectorySeparatorChar, '/')
                        .Replace("//", "/")
                        .Replace("//", "/");
        }

        /// <summary>
        /// Turns a Base64 hash into lowercase hex with no dashes. For example, bytes 0xAB 0x01 give
        /// "ab01". Convert.FromBase64String throws on null or bad Base64, so WriteFile needs
        /// MD5AsBase64 to be set.
        /// </summary>
        private string GetHexMD5FromBase64(string base64)
        {
            return BitConverter.ToString(Convert.FromBase64String(base64)).Replace("-", "").ToLower();
        }

        /// <summary>
        /// Flattens nested folder entries depth-first. Folders themselves are not added, and null
        /// or empty input gives an empty list.
        /// </summary>
        private List<SyncFileInfo> GetRecursizeFiles(FileEntry[] entries)
        {
            var results = new List<SyncFileInfo>();

            if (entries == null || entries.Length == 0)
            {
                return results;
            }

            foreach (var e in entries)
            {
                if (e.isFolder)
                {
                    results.AddRange(this.GetRecursizeFiles(e.entries));
                    continue;
                }

                // Marked as remote and not on disk. RelativePath is the server's entry name with
                // local separators.
                results.Add(new SyncFileInfo()
                {
                    FileName = this.GetFileName(e.FileName),
                    ModifiedOnRemote = e.Modified,
                    IsRemoteFile = true,
                    PhysicallyExists = false,
                    RelativePath = GetWindowsRelativePath(e.FileName),
                    Size = e.Size,
                    SyncDate = e.Modified
                });
            }

            return results;
        }

        /// <summary>
        /// For example, "/docs/a.txt" becomes "\docs\a.txt" when the separator is a backslash.
        /// </summary>
        private string GetWindowsRelativePath(string tccPath)
        {
            return tccPath.Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Returns the last path segment of an entry name, and throws when the name is empty.
        /// </summary>
        private string GetFileName(string entryName)
        {
            if (string.IsNullOrEmpty(entryName))
            {
                throw new InvalidOperationException("entry name cannot be empty");
            }

            var windows = this.GetWindowsRelativePath(entryName);

            if (string.IsNullOrEmpty(windows))
            {
                return entryName;
            }
                

            return Path.GetFileName(windows);
        }
        #region IDevice Members

        public Stream ReadFile(SyncFileInfo file)
        {
            var qs = new QueryString(LoginContext.Instance.BaseUrl, "getFile");
            qs.AddValue(TCCWebService._FileSpaceId, this._currentContext.FileSpaceID);

            qs.AddValue("path", this.GetFullTCCPath(file));

            var ws = new TCCWebService();

            // The helper is sized by file.Size. WaitOne below blocks on the handle from
            // StartMonitoring, so the asynchronous download is used synchronously, and Result is
            // read only after the wait.
            _readHelper = new FileDownloaderUploaderHelper<string>(ws, totalLength: file.Size);
            var handle = _readHelper.StartMonitoring();
            ws.DownloadFileAsync(qs, _tempDownloadFile, _readHelper.DownloadUploadCompleted, blockUI: false);

            handle.WaitOne();

            var result = _readHelper.Result;

            if (result == null || result.EndedInSuccess == false)
            {
                // Uses the server's error message when there is a result, otherwise a generic one.
                throw new SyncException(result != null ? result.GetErrorMessage() : "Failed to download file");
            }

            // The hash the server sent is stored on the file, where LocalDevice.ValidateMD5 can
            // compare it with the written copy.
            if (result is DataWebClientResult<string>)
            {
                var dwcr = result as DataWebClientResult<string>;
                file.MD5AsBase64 = dwcr.ResponseMD5;
            }
            // The stream is kept so that PostCleanup can close it before deleting the temp file.
            return _readStream = new FileStream(_tempDownloadFile, FileMode.Open);
        }

        public void WriteFile(SyncFileInfo file, Stream fileStream)
        {
            var path = GetFullTCCPath(file);

            var dir = path;

            // Cuts the file name off the path to get its folder. For example, "/docs/a/b.txt"
            // gives "/docs/a/".
            if (dir.EndsWith(file.FileName))
            {
                dir = path.Substring(0, path.Length - file.FileName.Length);
            }

            //try to validate the path first
            this.ValidatePath(dir);

            var qs = new QueryString(LoginContext.Instance.BaseUrl, "PutFile");

            var formContents = new NameValueCollection();

            formContents.Add("filespaceId", this._currentContext.FileSpaceID);
            formContents.Add("path", path);
            // With replace set to true, an existing remote file is overwritten. md5hash is sent as
            // lowercase hex.
            formContents.Add("replace", "true");
            formContents.Add("md5hash", this.GetHexMD5FromBase64(file.MD5AsBase64));

            var ws = new TCCWebService();

            _writeHelper = new FileDownloaderUploaderHelper<UploadSuccess>(ws, totalLength: file.Size);

            var handle = _writeHelper.StartMonitoring();

            // The upload is asynchronous, but the WaitOne below blocks until the helper is
            // signalled.
            ws.UploadFileAsync(qs.ToString(), file, formContents, "upfile", _writeHelper.DownloadUploadCompleted, blockUI: false, timeoutPeriod: null, fileStream: fileStream);

            handle.WaitOne();

            var result = _writeHelper.Result;
            if (result.EndedInSuccess == false)
            {
                throw new SyncException(result.GetErrorMessage());
            }


            // A non-recursive listing of the uploaded path. The modified time of its first entry
            // becomes SyncDate, which LocalDevice.PostCleanup stamps onto the local file for
            // uploads.
            var res = new TCCWebService().GetFiles(this._currentContext.FileSpaceID, path, false);

            if (res.EndedInSuccess == false)
            {
                throw new SyncException("Failed to get file status after upload of file");
            }

            var modifiedDate = res.Result.entries[0].Modified;

            file.SyncDate = modifiedDate;

        }

        public void DeleteFile(SyncFileInfo file)
        {
            var qs = new QueryString(LoginContext.Instance.BaseUrl, "del");

            qs.AddValue(TCCWebService._FileSpaceId, this._currentContext.FileSpaceID);
            qs.AddValue("path", this.GetFullTCCPath(file));

            //the output of delete file is not expected to change, so we won't use md5 checksums to validate
            var output = new TCCWebService().DownloadJson<Dictionary<string, string>>(qs.ToString(), TimeSpan.FromSeconds(15));

            if (output.EndedInSuccess == false)
            {
                throw new SyncException(string.Format("Failed to delete TCC file path: {0}.{1}Message: {2}", qs.ToString(), Environment.NewLine, output.GetErrorMessage()));
            }
        }

        /// <summary>
        /// Ignores both arguments. It closes the read stream and deletes the temp file, swallowing
        /// any errors. When nothing was read, only the delete is attempted, and File.Delete does
        /// not throw for a missing file.
        /// </summary>
        public void PostCleanup(SyncFileInfo file, bool writeSuccess)
        {
            //close the stream if open
            try
            {
                if (_readStream != null)
                {
                    _readStream.Close();
                    _readStream.Dispose();
                }
            }
            catch (ObjectDisposedException) { }
            _readStream = null;

            //delete the temp file
            try
            {
                File.Delete(_tempDownloadFile);
            }
            catch (Exception)
            {
            }
        }

        public long FreeDiskSpace
        {
            get
            {
                //I assume that since we don't know the free space on TCC, and I don't even know if TCC has that capability, I will
                //return a very large number
                return long.MaxValue;
            }
        }

        public bool ValidateMD5(SyncFileInfo file)
        {
            //disable md5 validation for TCC, as it will not be up to date until
            //some time after the sync process had completed
            return true;
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, the same format GetHexMD5FromBase64
        /// produces.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }
        #endregion

        /// <summary>
        /// Makes a recursive request but returns only the top-level folder entries. Folders nested
        /// inside them are not walked.
        /// </summary>
        public IEnumerable<SyncFileInfo> GetDirectories()
        {
            var results = new List<SyncFileInfo>();
            var res = new TCCWebService().GetFiles(this._currentContext.FileSpaceID, this._root, true);

            // A failed listing is logged and gives an empty list.
            if (res.EndedInSuccess == false)
            {
                Log.Error(string.Format("TCC Get Files failed: {0}", res.GetErrorMessage()));
                return results;
            }

            foreach (var e in res.Result.entries)
            {
                if (e.isFolder == false)
                {
                    continue;
                }

                results.Add(new SyncFileInfo()
                {
                    FileName = GetFileName(e.FileName),
                    ModifiedOnRemote = e.Modified,
                    IsDirectory = true,
                    IsRemoteFile = false,
                    PhysicallyExists = false,
                    RelativePath = GetWindowsRelativePath(e.FileName),
                    Size = e.Size,
                    SyncDate = e.Modified
                });
            }

            return results;
        }

        /// <summary>
        /// One recursive request. Top-level files and files nested in any folder are flattened into
        /// one list.
        /// </summary>
        public IEnumerable<SyncFileInfo> GetFiles()
        {
            List<SyncFileInfo> results = new List<SyncFileInfo>();

            var res = new TCCWebService().GetFiles(this._currentContext.FileSpaceID, this._root, true);

            // A failed listing is only logged, so the caller sees an empty remote space instead of
            // an error.
            if (res.EndedInSuccess == false)
            {
                Log.Error(string.Format("TCC Get Files failed: {0}", res.GetErrorMessage()));
                return results;
            }

            foreach (var e in res.Result.entries)
            {
                if (e.isFolder)
                {
                    results.AddRange(this.GetRecursizeFiles(e.entries));
                    continue;
                }

                results.Add(new SyncFileInfo()
                {
                    FileName = GetFileName(e.FileName),
                    ModifiedOnRemote = e.Modified,
                    IsRemoteFile = true,
                    PhysicallyExists = false,
                    RelativePath = GetWindowsRelativePath(e.FileName),
                    Size = e.Size,
                    SyncDate = e.Modified
                });
            }

            return results;
        }


        public void Cancel()
        {
            //_readHelper is used for copying from TCC to local and
            //_writeHelper is used for copying from local to TCC

            if (_readHelper != null)
            {
                _readHelper.Cancel();
            }
        }
    }
}
