using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARTEBEX.DataExchange.Devices;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.Utilities;

namespace GARTEBEX.DataExchange
{
    /// <summary>
    /// Compares the files of a local and a remote device, decides what each file needs
    /// (SyncAction) and carries the copies and deletions out through the devices.
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// What Syncfiles does with files changed on both sides.
        /// </summary>
        public enum ConflictResolution
        {
            /// <summary>Conflicting files are left as they are and not handed back.</summary>
            None,
            /// <summary>Conflicting files are handed back, so the user decides for each one.</summary>
            IndividualPrompt
        }

        /// <summary>
        /// Write times this close count as equal; FAT volumes keep them to 2 seconds.
        /// </summary>
        private static readonly TimeSpan _timeTolerance = TimeSpan.FromSeconds(2);

        /// <summary>
        /// The directories of the device, or null when they cannot be listed.
        /// </summary>
        public List<SyncFileInfo> GetDirectories(IDevice device)
        {
            try
            {
                return device.GetDirectories().ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// The files that need an action, matched by relative path (case and separator ignored).
        /// A file on one side only is uploaded or downloaded, unless it is in lastSynced: then the
        /// other side deleted it since the last sync and it is deleted here too. A file on both
        /// sides with equal size and write time is skipped (left out of the list); otherwise, if
        /// lastSynced shows that only one side changed, that side's copy wins, else it is a
        /// conflict. lastSynced may be null. Returns null when a device cannot be listed.
        /// </summary>
        public List<SyncFileInfo> GetSyncList(IDevice local, IDevice remote, IEnumerable<SyncFileInfo> lastSynced)
        {
            List<SyncFileInfo> localFiles;
            Dictionary<string, SyncFileInfo> remoteFiles = new Dictionary<string, SyncFileInfo>();
            try
            {
                localFiles = local.GetFiles().ToList();
                foreach (var r in remote.GetFiles())
                {
                    remoteFiles[GetKey(r)] = r;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return null;
            }

            var previous = new Dictionary<string, SyncFileInfo>();
            if (lastSynced != null)
            {
                foreach (var p in lastSynced)
                {
                    previous[GetKey(p)] = p;
                }
            }

            var results = new List<SyncFileInfo>();
            foreach (var l in localFiles)
            {
                var key = GetKey(l);
                var item = l.Copy();
                SyncFileInfo p;
                item.WasPreviouslySyncd = previous.TryGetValue(key, out p);

                SyncFileInfo r;
                if (!remoteFiles.TryGetValue(key, out r))
                {
                    item.Action = item.WasPreviouslySyncd ? SyncAction.DeletePcFile : SyncAction.Upload;
                }
                else
                {
                    remoteFiles.Remove(key);
                    item.ModifiedOnRemote = r.ModifiedOnRemote;
                    item.Identifier = r.Identifier;
                    item.Action = Compare(l, r, p);
                }

                if (item.Action != SyncAction.Skip)
                    results.Add(item);
            }

            foreach (var r in remoteFiles)
            {
                var item = r.Value.Copy();
                item.WasPreviouslySyncd = previous.ContainsKey(r.Key);
                item.Action = item.WasPreviouslySyncd ? SyncAction.DeleteDeviceFile : SyncAction.Download;
                results.Add(item);
            }

            return results;
        }

        private static SyncAction Compare(SyncFileInfo local, SyncFileInfo remote, SyncFileInfo previous)
        {
            if (local.Size == remote.Size && IsSameTime(local.ModifiedOnLocal, remote.ModifiedOnRemote))
                return SyncAction.Skip;

            if (previous == null)
                return SyncAction.Conflict;

            bool localChanged = local.Size != previous.Size || !IsSameTime(local.ModifiedOnLocal, previous.ModifiedOnLocal);
            bool remoteChanged = remote.Size != previous.Size || !IsSameTime(remote.ModifiedOnRemote, previous.ModifiedOnRemote);

            if (localChanged && !remoteChanged)
                return SyncAction.Upload;
            if (remoteChanged && !localChanged)
                return SyncAction.Download;

            return SyncAction.Conflict;
        }

        private static bool IsSameTime(DateTime? a, DateTime? b)
        {
            if (!a.HasValue || !b.HasValue)
                return false;

            return (a.Value.ToUniversalTime() - b.Value.ToUniversalTime()).Duration() <= _timeTolerance;
        }

        private static string GetKey(SyncFileInfo file)
        {
            return (file.RelativePath ?? string.Empty).Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        /// <summary>
        /// Carries out the action of each file. Copied and deleted files are handed back in
        /// jobLists with Action None; conflicts are handed back (still Conflict) only with
        /// IndividualPrompt. A failed file keeps its action and makes the result false; the other
        /// files are still processed.
        /// </summary>
        public bool Syncfiles(IDevice local, IDevice remote, List<SyncFileInfo> files, ConflictResolution resolution, out List<SyncFileInfo> jobLists)
        {
            jobLists = new List<SyncFileInfo>();
            bool allDone = true;

            foreach (var file in files)
            {
                bool done;
                switch (file.Action)
                {
                    case SyncAction.Upload:
                        done = UploadFile(local, remote, file);
                        break;
                    case SyncAction.Download:
                        done = DownloadFile(local, remote, file);
                        break;
                    case SyncAction.DeletePcFile:
                        done = DeleteFile(local, file);
                        break;
                    case SyncAction.DeleteDeviceFile:
                        done = DeleteFile(remote, file);
                        break;
                    case SyncAction.DeleteBoth:
                        done = DeleteFile(local, file) & DeleteFile(remote, file);
                        break;
                    case SyncAction.Conflict:
                        if (resolution == ConflictResolution.IndividualPrompt)
                            jobLists.Add(file);
                        continue;
                    default:
                        continue;
                }

                if (done)
                    file.Action = SyncAction.None;
                else
                    allDone = false;

                jobLists.Add(file);
            }

            return allDone;
        }

        /// <summary>
        /// Copies the file from the remote device to the local one.
        /// </summary>
        public bool DownloadFile(IDevice local, IDevice remote, SyncFileInfo file)
        {
            file.Action = SyncAction.Download;
            return CopyFile(remote, local, file);
        }

        /// <summary>
        /// Copies the file from the local device to the remote one.
        /// </summary>
        public bool UploadFile(IDevice local, IDevice remote, SyncFileInfo file)
        {
            file.Action = SyncAction.Upload;
            return CopyFile(local, remote, file);
        }

        /// <summary>
        /// Reads from source and writes to target, then checks the MD5 on the target; a copy that
        /// fails the check is deleted from the target. Both devices are cleaned up afterwards
        /// (the read stream is closed first, so the cleanup can stamp and delete files).
        /// </summary>
        private static bool CopyFile(IDevice source, IDevice target, SyncFileInfo file)
        {
            bool success = false;
            try
            {
                if (target.FreeDiskSpace < file.Size)
                    throw new SyncException(string.Format("Not enough free space for {0}", file.FileName));

                using (Stream stream = source.ReadFile(file))
                {
                    target.WriteFile(file, stream);
                }

                success = target.ValidateMD5(file);
                if (!success)
                {
                    Log.Error(string.Format("MD5 check failed: {0}", file.RelativePath));
                    target.DeleteFile(file);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                success = false;
            }
            finally
            {
                PostCleanup(source, file, success);
                PostCleanup(target, file, success);
            }

            return success;
        }

        private static void PostCleanup(IDevice device, SyncFileInfo file, bool success)
        {
            try
            {
                device.PostCleanup(file, success);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        private static bool DeleteFile(IDevice device, SyncFileInfo file)
        {
            try
            {
                device.DeleteFile(file);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return false;
            }
        }
    }
}
