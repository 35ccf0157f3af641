/*
 * Makes a remote web project usable as an IDevice for file sync. GetFiles walks the project's
 * folder tree breadth-first through ConnectWebService and yields remote file entries. ReadFile
 * downloads one file into a temp file and returns a stream over it, and WriteFile finds or creates
 * the parent folder chain before uploading. Each transfer starts an async web call and then blocks
 * on the event from a FileDownloaderUploaderHelper, which is kept in a field so Cancel can reach
 * it. PostCleanup closes the stream from ReadFile and deletes the temp file, and the constructor
 * requires a ConnectLoginContext, whose current project the upload path uses.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.Utilities;
using GARTEBEX.DataExchange.WebClient;

namespace GARTEBEX.DataExchange.Devices
{
    public class ConnectDevice : IDevice
    {
        /// <summary>
        /// One fixed temp path beside the executing assembly; every ReadFile on this instance
        /// downloads to this same file, and PostCleanup deletes it.
        /// </summary>
        readonly string _tempDownloadFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase), "tempFile.zzz");

        /// <summary>
        /// Variable to know if the iteration has been cancelled to stop returning positive enumerations
        /// </summary>
        private bool _cancelled;

        /// <summary>
        /// Context for the current logged-in user
        /// </summary>
        private LoginContext.ConnectLoginContext _context;

        /// <summary>
        /// Open file stream for reading a file
        /// </summary>
        private FileStream _readStream;

        /// <summary>
        /// Helpers of the latest download and upload, held so Cancel can reach a transfer that
        /// ReadFile or WriteFile is blocked on; Cancel nulls them afterwards.
        /// </summary>
        private FileDownloaderUploaderHelper<string> _downloadHelper;

        private FileDownloaderUploaderHelper<UploadSuccess> _uploadHelper;

        /// <summary>
        /// Project looked up by GetFiles; ValidatePath and GetOrCreateParentFolder read
        /// _context.CurrentProject instead.
        /// </summary>
        readonly string _projectID = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectDevice"/> class.
        /// </summary>
        public ConnectDevice(string projectid)
        {
            // The as-cast gives null both when nobody is logged in and when the context is of
            // another kind, and both cases end in the InvalidCastException below.
            _context = LoginContext.Instance.CurrentLoginContext as LoginContext.ConnectLoginContext;
            if (_context == null)
                throw new InvalidCastException("Login context is not a connect context or user is not logged in");

            _projectID = projectid;
        }

        /// <summary>
        /// Reads the given filestream
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public Stream ReadFile(SyncFileInfo file)
        {
            // A new service and helper per call; the helper also goes into _downloadHelper, so a
            // Cancel from another thread can stop it while this thread waits.
            var service = new ConnectWebService();

            var downloadHelper = _downloadHelper = new FileDownloaderUploaderHelper<string>(service, file.Size);
            // The event is taken before the download starts, and WaitOne blocks until it is set,
            // which makes the read synchronous for the caller.
            ManualResetEvent evt = downloadHelper.StartMonitoring();
            service.DownloadFileAsync(file.Identifier, _tempDownloadFile, downloadHelper.DownloadUploadCompleted);
            evt.WaitOne();
            WebClientResult<string> result = downloadHelper.Result;
            // A missing result and a failed one both become SyncException, carrying the service's
            // message when a result exists.
            if (result == null || !result.EndedInSuccess)
                throw new SyncException(result != null ? result.GetErrorMessage() : "Download failed");

            DataWebClientResult<string> res;
            // Only a DataWebClientResult carries the response MD5, which is written back onto the
            // caller's SyncFileInfo; otherwise MD5AsBase64 keeps its previous value.
            if (result is DataWebClientResult<string>)
            {
                res = result as DataWebClientResult<string>;
                file.MD5AsBase64 = res.ResponseMD5;
            }
            
            // The stream is kept in _readStream so PostCleanup can close it before deleting the
            // temp file; FileMode.Open throws if the download left no file.
            return _readStream = new FileStream(_tempDownloadFile, FileMode.Open);
        }

        /// <summary>
        /// Writes the given filestream, with the file specified in the format "path/folder/filename.ext" (relative to the current device's root path) to this devices' disk
        /// </summary>
        /// <param name="file"></param>
        public void WriteFile(SyncFileInfo file, Stream readStream)
        {
            // The parent folder is resolved first, creating missing levels, so the by-path check
            // in ValidatePath runs against folders that now exist; the upload targets that folder
            // by its id.
            FolderItem parentFolder = GetOrCreateParentFolder(file);
            ValidatePath(file);

            var nameValueCollection = new NameValueCollection();
            var url = new QueryString(LoginContext.Instance.BaseUrl, "files");
            url.AddValue("parentId", parentFolder.Identifier);

            var service = new ConnectWebService();

            var uploadHelper = _uploadHelper = new FileDownloaderUploaderHelper<UploadSuccess>(service, file.Size);
            ManualResetEvent evt = uploadHelper.StartMonitoring();
            // Blocks the same way as ReadFile: the upload of the caller's stream runs
            // asynchronously while this thread waits on the helper's event, then a failed result
            // becomes SyncException.
            service.UploadFileAsync(url.ToString(), file, nameValueCollection, "filename", uploadHelper.DownloadUploadCompleted, readStream: readStream);
            evt.WaitOne();

            ThrowOnWebClientError(uploadHelper.Result);
        }

        private void ValidatePath(SyncFileInfo file)
        {
            string path = file.RelativePath;
            if (path.EndsWith(file.FileName))
                path = path.Substring(0, path.Length - file.FileName.Length);
            path = path.Replace('\\', '/');
            if (path.EndsWith("/"))
                path = path.Substring(0, path.Length - 1);
            path = _context.CurrentProject.Name + "/" + path;

            var url = new QueryString(LoginContext.Instance.BaseUrl, "folders/by_path");
            url.AddValue("path", path);
            url.AddValue("projectId", _context.CurrentProject.Identifier);

            var service = new ConnectWebService();
            // Only success is checked: a failed lookup throws SyncException through
            // ThrowOnWebClientError.
            WebClientResult<System.Collections.Generic.List<FolderItem>> folderList = service.DownloadJson<System.Collections.Generic.List<FolderItem>>(url.ToString());
            ThrowOnWebClientError(folderList);
        }

        private FolderItem GetOrCreateParentFolder(SyncFileInfo file)
        {
            // Strips the file name and one trailing separator, then splits on the platform
            // separator; e.g. a\b\x.txt gives the parts a and b.
            string dir = file.RelativePath;
            if (dir.EndsWith(file.FileName))
                dir = dir.Substring(0, dir.Length - file.FileName.Length);
            string path = dir;
            if (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dir = dir.Substring(0, dir.Length - 1);
            string[] parts = dir.Split(Path.DirectorySeparatorChar);
            WebClientResult<System.Collections.Generic.List<FolderItem>> folderList = new ConnectWebService().GetFolderItems(_context.CurrentProject.RootFolderIdentifier);
            if (!folderList.EndedInSuccess)
                throw new SyncException("Failed to get rootfolder from project");

            // depth counts the leading non-empty parts that matched existing folders, and f holds
            // the deepest folder reached, starting at the project root.
            int depth = 0;
            bool found = false;
            FolderItem f = new FolderItem { Identifier = _context.CurrentProject.RootFolderIdentifier, Name = _context.CurrentProject.Name };
            foreach (string s in parts)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    found = false;

                    foreach (FolderItem item in folderList.Result)
                    {
                        // Names are compared case-insensitively with the invariant culture, and
                        // the first match in the listing wins.
                        if (string.Equals(item.Name, s, StringComparison.InvariantCultureIgnoreCase))
                        {
                            f = item;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        break;   //We won't find any more so exit loop. 

                    // After a match, that folder's children are fetched, so the next part is
                    // searched one level further down.
                    folderList = new ConnectWebService().GetFolderItems(f.Identifier);
                    ThrowOnWebClientError(folderList);
                    depth++;
                }
            }

            // When every part matched, or all parts are empty (a file at the project root), the
            // folder reached is returned and nothing is created.
            if (found || parts.All(string.IsNullOrEmpty))
                return f;  //Found lowest subfolder already

            //Create new folder from the depth onwards
            WebClientResult<UploadJsonResult<FolderItem>> lastResult = null;
            // Creation resumes at the first unmatched part, and each new folder becomes the parent
            // of the next: e.g. for parts a and b where only a exists, depth is 1 and one
            // CreateFolder call makes b under a.
            for (int i = depth; i < parts.Length; i++)
            {
                lastResult = new ConnectWebService().CreateFolder(new UploadFolder() { Name = parts[i], ParentId = f.Identifier });
                ThrowOnWebClientError(lastResult);
                f = lastResult.Result.Result;
            }

            return f;
        }

        /// <summary>
        /// Turns a failed web result into SyncException with the service's error text; a successful
        /// result passes through.
        /// </summary>
        private void ThrowOnWebClientError<T>(WebClientResult<T> result)
        {
            if (!result.EndedInSuccess)
                throw new SyncException(result.GetErrorMessage());
        }

        public void DeleteFile(SyncFileInfo file)
        {
        }

        public void PostCleanup(SyncFileInfo file, bool writeSuccess)
        {
            // Closing an already-disposed stream is tolerated, and _readStream is cleared either
            // way, so a later call has no stream to close.
            try
            {
                if (_readStream != null)
                {
                    _readStream.Close();
                    _readStream.Dispose();
                }
            }
            catch (ObjectDisposedException)
            {

            }
            _readStream = null;

            try
            {
                // Delete failures are swallowed, so cleanup after a failed or skipped download
                // does not throw.
                File.Delete(_tempDownloadFile);
            }
            catch (Exception)
            {

            }
        }

        public bool ValidateMD5(SyncFileInfo file)
        {
            return true;
        }

        public System.Collections.Generic.IEnumerable<SyncFileInfo> GetDirectories()
        {
            throw new NotSupportedException();
        }

        public System.Collections.Generic.IEnumerable<SyncFileInfo> GetFiles()
        {
            // An iterator: nothing here runs, including the GetProject call and its SyncException,
            // until the caller starts enumerating, and the work advances only as items are pulled.
            System.Collections.Generic.Queue<FolderItem> queue = new System.Collections.Generic.Queue<FolderItem>();

            var projWebResult = new ConnectWebService().GetProject(_projectID, TimeSpan.FromSeconds(15));
            
            if (!projWebResult.EndedInSuccess)
            {
                throw new SyncException(String.Format("TC GetFiles Proj failed: {0}", projWebResult.GetErrorMessage()));
            }
            
            // Breadth-first walk from the project root, whose RelativePath is empty; each queued
            // folder carries its parent's path joined with its own name.
            queue.Enqueue(new FolderItem() { Identifier = projWebResult.Result.RootFolderIdentifier, Name = projWebResult.Result.Name, RelativePath = "" });
            FolderItem folder = null;
            string parentPath = String.Empty;
            var fileList = new System.Collections.Generic.List<FolderItem>();
            // Only Cancel sets _cancelled, and nothing clears it, so after a Cancel this
            // instance's GetFiles yields nothing more.
            while (queue.Count > 0 && !_cancelled)
            {
                fileList.Clear();
                folder = queue.Dequeue();
                parentPath = folder.RelativePath;
                try
                {
                    var webResult = new ConnectWebService().GetFolderItems(folder.Identifier, TimeSpan.FromSeconds(15));
                    // A failed listing is logged and ends the whole walk, so the enumeration
                    // finishes early without raising an exception.
                    if (!webResult.EndedInSuccess)
                    {
                        Log.Error(string.Format("TC GetFiles: {0}", webResult.GetErrorMessage()));
                        break;
                    }

                    foreach (FolderItem tfolder in webResult.Result)
                    {
                        tfolder.RelativePath = parentPath;
                        if (tfolder != null)
                        {
                            if (tfolder.IsFolder)
                            {
                                // Subfolders get their full path before being queued; files keep
                                // parentPath, and their own name is added when the SyncFileInfo is
                                // built.
                                tfolder.RelativePath = Path.Combine(parentPath, tfolder.Name);
                                queue.Enqueue(tfolder);
                            }
                            else
                            {
                                fileList.Add(tfolder); //Replacement to yield return within the try catch
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }

                foreach (FolderItem f in fileList)
                {
                    if (_cancelled)
                        break;

                    // Remote entries get an empty MD5 and PhysicallyExists false, and they use
                    // ModifiedOn as both remote time and sync date; DateTime.Parse uses the
                    // current culture and throws FormatException on text it cannot read. E.g.
                    // f.txt inside folder A gets RelativePath A, then the separator, then f.txt,
                    // via Path.Combine.
                    yield return new SyncFileInfo()
                    {
                        FileName = f.Name,
                        IsRemoteFile = true,
                        MD5AsBase64 = String.Empty,
                        ModifiedOnRemote = DateTime.Parse(f.ModifiedOn),
                        PhysicallyExists = false,
                        RelativePath = Path.Combine(f.RelativePath, f.Name),
                        Size = f.Size,
                        SyncDate = DateTime.Parse(f.ModifiedOn),
                        Identifier = f.Identifier
                    };
                }
            }
        }

        public long FreeDiskSpace
        {
			// Reports unlimited space, so any free-space check against this device passes.
			get { return long.MaxValue; }
		}

        public void Cancel()
        {
            // Sets the flag that the GetFiles loops check, then cancels any in-flight transfer
            // helper; the fields are nulled, so a second Cancel finds no helper to cancel.
            _cancelled = true;
            if (_downloadHelper != null)
            {
                _downloadHelper.Cancel();
                _downloadHelper = null;
            }
            if (_uploadHelper != null)
            {
                _uploadHelper.Cancel();
                _uploadHelper = null;
            }
        }
    }
}
