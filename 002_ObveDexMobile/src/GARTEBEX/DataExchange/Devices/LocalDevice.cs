/*
 * Presents a folder on the local disk as a sync device. It lists the files under a root folder,
 * reads and writes them, deletes them and sets their file times. The constructor stores the root
 * and creates it on disk. CombineWithRoot joins each relative path from a SyncFileInfo to the root
 * and rejects any path that resolves outside it. WriteFile copies a stream in 4096-byte chunks and
 * checks a cancel flag between chunks; if the flag is set, it deletes the partial file. GetFiles
 * walks the tree breadth-first, builds a SyncFileInfo with an MD5 for each file and skips any file
 * that throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GARTEBEX.DataExchange;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.Utilities;

namespace GARTEBEX.DataExchange.Devices
{
    public class LocalDevice : IDevice
    {
        /// <summary>
        /// Root folder that every relative path is joined to. It is stored exactly as passed in.
        /// </summary>
        string _rootPath;

        public LocalDevice(string rootPath)
        {
            this._rootPath = rootPath;

            // An empty path combines to the root itself, so this creates the root and any missing
            // parent folders. A failure is logged and rethrown, which makes the constructor fail.
            MakeDirectory("");
        }

        private void MakeDirectory(string path)
        {
            string finalPath = string.Empty;

            // A path that already starts with the root text is used as is. WriteFile passes such
            // paths, because its folder comes from GetFullPath. Any other path is treated as
            // relative to the root. The prefix test is a plain, case-sensitive StartsWith.
            if (!path.StartsWith(this._rootPath))
            {
                finalPath = Path.Combine(this._rootPath, path);
            }
            else
            {
                finalPath = path;
            }

            try
            {
                // CreateDirectory returns the folder if it already exists, so calling this again
                // for an existing folder is not an error.
                if (Directory.CreateDirectory(finalPath) == null)
                {
                    throw new Exception(string.Format("Failed to create directory {0}", finalPath));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw ex;
            }
        }

        #region IDevice Members
        FileStream _stream;

        public System.IO.Stream ReadFile(SyncFileInfo file)
        {
            var relPath = file.RelativePath;

            // One leading separator is removed because Path.Combine discards the root when its
            // second argument is rooted. For example, "\a\b.txt" becomes "a\b.txt".
            if (relPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                relPath = relPath.Substring(1);
            }

            // Opened read-only with FileShare.Read, so other readers can still open the file while
            // it is being copied.
            return _stream = new FileStream(CombineWithRoot(relPath), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        private string CombineWithRoot(string relativePath)
        {
            // Both sides are resolved to full paths before comparing, so segments like ".." are
            // applied first.
            var combined = Path.Combine(this._rootPath, relativePath);
            // The root is normalised to end with exactly one separator, so "C:\sync" does not
            // match "C:\sync2\f.txt". An empty root resolves to the current directory.
            var rootFull = Path.GetFullPath(string.IsNullOrEmpty(this._rootPath) ? "." : this._rootPath)
                               .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            // The comparison ignores case. For example, root "C:\sync" with "..\other\f.txt"
            // resolves to "C:\other\f.txt", which does not start with "C:\sync\", so a
            // SyncException is thrown.
            if (!Path.GetFullPath(combined).StartsWith(rootFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new SyncException(string.Format("Path {0} is outside of {1}", relativePath, this._rootPath));
            }

            return combined;
        }

        /// <summary>
        /// Set only by Cancel and never reset. After Cancel, every later WriteFile on this instance
        /// copies nothing and deletes its target.
        /// </summary>
        private bool _cancelled;

        public void WriteFile(SyncFileInfo file, System.IO.Stream reader)
        {
            var finalPath = GetFullPath(file);

            // Cuts the file name off the full path to get its folder. For example,
            // "C:\sync\a\b.txt" with FileName "b.txt" gives "C:\sync\a\".
            var dir = finalPath.EndsWith(file.FileName) ? finalPath.Substring(0, finalPath.Length - file.FileName.Length) : finalPath;

            MakeDirectory(dir);

            // FileMode.Create overwrites any existing file at the target.
            using (FileStream fs = new FileStream(finalPath, FileMode.Create))
            {

                var buffer = new byte[4096];
                // The source is rewound, so it must be seekable. The copy starts from the
                // beginning no matter what was read from it before.
                reader.Position = 0;
                int count;

                // The cancel flag is checked before each read, so a cancel takes effect within one
                // 4096-byte chunk.
                while (_cancelled == false && (count = reader.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, count);
                }
            }

            // The partial file is deleted only after the using block has closed it.
            if (_cancelled)
            {
                DeleteFile(finalPath);
                return;
            }

            // Uses the remote modified time in UTC, or the current UTC time when no remote time is
            // known.
            var creationTime = file.ModifiedOnRemote.HasValue ? file.ModifiedOnRemote.Value.ToUniversalTime() : DateTime.UtcNow;


            // Any result other than int.MaxValue is logged as an error but does not fail the
            // write.
            if (NativeMethods.SetFileTimes(finalPath, creationTime, creationTime) != int.MaxValue)
            {
                Log.Error(string.Format("Error setting file date: {0}", file.FileName));
            }
        }

        public string GetFullPath(SyncFileInfo file)
        {
            var path = file.RelativePath;
            // Strips a leading backslash. CombineWithRoot then enforces that the result stays
            // under the root.
            if (path.StartsWith("\\"))
            {
                path = path.Substring(1);
            }

            return CombineWithRoot(path);
        }

        public void DeleteFile(SyncFileInfo file)
        {
            string path = GetFullPath(file);
            DeleteFile(path);
        }

        /// <summary>
        /// Takes a full path. File.Delete does not throw when the file is already gone.
        /// </summary>
        private void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public void PostCleanup(SyncFileInfo file, bool sucess)
        {
            // Any exception is swallowed, so a failure to set times never fails the sync item.
            try
            {
                var path = GetFullPath(file);

                // SyncDate here is the value TCCDevice.WriteFile sets from the server's modified
                // time after the upload.
                if (file.Action == SyncAction.Upload)
                {
                    //for uploads, we should change the modified date of the local file to the modified date of the remote file
                    NativeMethods.SetFileTimes(path, file.SyncDate.ToLocalTime(), file.SyncDate.ToLocalTime());
                }
                else if (file.Action == SyncAction.Download)
                {
                    //for downloads, we should change the modified date of the local file to the modified date of the remote file
                    if (file.ModifiedOnRemote.HasValue)
                    {
                        // A download with no remote time leaves the local file times unchanged.
                        var creationDate = file.ModifiedOnRemote.Value;
                        NativeMethods.SetFileTimes(path, creationDate.ToLocalTime(), creationDate.ToLocalTime());
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// This device has no separate folder listing; GetFiles already returns nested files.
        /// </summary>
        public IEnumerable<SyncFileInfo> GetDirectories()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An iterator: the walk runs lazily and starts again on each enumeration. Every file is
        /// fully read to compute its MD5.
        /// </summary>
        public IEnumerable<SyncFileInfo> GetFiles()
        {
            var results = new List<SyncFileInfo>();

            foreach (var f in this.GetFiles(this._rootPath))
            {
                SyncFileInfo fi = null;
                try
                {
                   
                    var info = new System.IO.FileInfo(f);
                    fi = new SyncFileInfo()
                    {
                        FileName = info.Name,
                        RelativePath = GetRelativePath(info.FullName, _rootPath),
                        Size = info.Length,
                        IsDirectory = false,
                        PhysicallyExists = info.Exists,
                        ModifiedOnLocal = info.LastWriteTime,
                        IsRemoteFile = false,
                        Root = this._rootPath,
                        SyncDate = info.CreationTime,
                        MD5AsBase64 = Utilities.Utilities.GetMD5AsBase64(info.FullName)
                    };
                }
                catch (Exception ex)
                {
                    // The failing file is logged and skipped, and the walk goes on with the next
                    // file.
                    Log.Error(string.Format("Failed to get file: {0}", f));
                    Log.Error(ex.Message, ex);
                }

                if (fi != null)
                    yield return fi;
            }
        }

        private static string GetRelativePath(string fullName, string rootPath)
        {
            // Removes the root text and one leading separator. For example, "C:\sync\a\b.txt" with
            // root "C:\sync" gives "a\b.txt".
            string path = fullName.Replace(rootPath, "");
            if (path.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path = path.Substring(1);
            }

            return path;
        }

        public long FreeDiskSpace
        {
            get
            {
                if (Directory.Exists(this._rootPath) == false)
                {
                    //we should never reach here, but if we do, it's okay to throw an error since the proper place for this
                    //would be to make all paths valid before sync
                    throw new SyncException(string.Format("Path: {0} doesn't exist. Cannot calculate free space", _rootPath));
                }

                // If the drive is not ready, the result is 0.
                var info = new System.IO.DriveInfo(this._rootPath);

                if (info.IsReady)
                {
                    return info.TotalFreeSpace;
                }

                return 0;
            }
        }

        public bool ValidateMD5(SyncFileInfo file)
        {
            // A file with no stored hash counts as valid.
            if (string.IsNullOrEmpty(file.MD5AsBase64))
            {
                return true;
            }

            var path = GetFullPath(file);
            // Hashes the file on disk again and compares the Base64 strings exactly.
            var md5 = Utilities.Utilities.GetMD5AsBase64(path);

            return file.MD5AsBase64 == md5;
        }


        #endregion

        /// <summary>
        /// Breadth-first walk using a queue. All subfolders of a folder are queued before its files
        /// are yielded. Any folder whose subfolders or files cannot be listed is skipped without a
        /// log entry.
        /// </summary>
        private IEnumerable<string> GetFiles(string rootDir)
        {
            Queue<string> queue = new Queue<string>();

            queue.Enqueue(rootDir);

            while (queue.Count > 0)
            {

                // The parameter is reused as the folder currently being listed.
                rootDir = queue.Dequeue();

                try
                {
                    foreach (string directory in Directory.GetDirectories(rootDir))
                    {
                        queue.Enqueue(directory);
                    }
                }
                catch (Exception)
                {
                }

                string[] files = null;

                try
                {
                    files = Directory.GetFiles(rootDir);
                }
                catch (Exception)
                {
                }

                if (files != null)
                {
                    for (var i = 0; i < files.Length; i++)
                    {
                        yield return files[i];
                    }
                }

                files = null;
            }
        }

        /// <summary>
        /// Sets the flag that the WriteFile copy loop checks.
        /// </summary>
        public void Cancel()
        {
            _cancelled = true;
        }
    }
}
