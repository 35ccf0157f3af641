/*
 * Checks two-way file synchronisation between two folders under a temporary directory made for
 * each test. LocalDevice is the local side, and RemoteFolder wraps a second LocalDevice so that
 * its files report their write times as remote times. Put writes each file and pins its write
 * time, by default to _t0, so the chosen actions depend only on the times the test sets.
 * FileManager.GetSyncList is called first to decide an action per file, then Syncfiles carries the
 * actions out and returns a job list. The last two tests cover QueryString, WebClientResult
 * messages and the completion signal of FileDownloaderUploaderHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARTEBEX.DataExchange;
using GARTEBEX.DataExchange.Devices;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.WebClient;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder name, so no two tests share files; Dispose
        /// removes the folder again.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "synctest_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A fixed UTC instant used as the default write time; the other times in these tests are
        /// offsets from it.
        /// </summary>
        private readonly DateTime _t0 = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);

        public void Dispose()
        {
            // Errors are swallowed so cleanup cannot fail a test, for example when no file was
            // ever written and the folder does not exist.
            try { Directory.Delete(_dir, true); } catch { }
        }

        /// <summary>A folder seen as the remote side: its write times are the remote times.</summary>
        private class RemoteFolder : IDevice
        {
            private readonly LocalDevice _device;
            public RemoteFolder(string root) { _device = new LocalDevice(root); }
            public long FreeDiskSpace => _device.FreeDiskSpace;
            public Stream ReadFile(SyncFileInfo file) => _device.ReadFile(file);
            public void WriteFile(SyncFileInfo file, Stream readStream) => _device.WriteFile(file, readStream);
            public void Cancel() => _device.Cancel();
            public void DeleteFile(SyncFileInfo file) => _device.DeleteFile(file);
            /// <summary>
            /// Throws; these tests can only pass if the sync paths they use never call it.
            /// </summary>
            public IEnumerable<SyncFileInfo> GetDirectories() => throw new NotSupportedException();
            public void PostCleanup(SyncFileInfo file, bool writeSuccess) { }
            public bool ValidateMD5(SyncFileInfo file) => _device.ValidateMD5(file);
            /// <summary>
            /// Moves each file's local write time into ModifiedOnRemote, clears ModifiedOnLocal and
            /// marks the file as remote. ToList applies these changes once, when GetFiles is
            /// called, rather than each time the result is enumerated.
            /// </summary>
            public IEnumerable<SyncFileInfo> GetFiles() => _device.GetFiles().Select(f =>
            {
                f.ModifiedOnRemote = f.ModifiedOnLocal;
                f.ModifiedOnLocal = null;
                f.IsRemoteFile = true;
                return f;
            }).ToList();
        }

        /// <summary>
        /// Builds the path as _dir/root/rel, creates missing subfolders such as "sub", and sets the
        /// UTC write time. It returns the full path.
        /// </summary>
        private string Put(string root, string rel, string text, DateTime? time = null)
        {
            var path = Path.Combine(_dir, root, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            File.SetLastWriteTimeUtc(path, time ?? _t0);
            return path;
        }

        [Fact]
        public void SyncCopiesOneSidedFilesAndHandsBackConflicts()
        {
            Put("local", "a.csv", "local only");
            Put("local", "same.csv", "equal");
            Put("local", "conf.csv", "changed here");
            Put("remote", "same.csv", "equal");
            Put("remote", "conf.csv", "changed");
            Put("remote", Path.Combine("sub", "b.csv"), "remote only");
            var local = new LocalDevice(Path.Combine(_dir, "local"));
            var remote = new RemoteFolder(Path.Combine(_dir, "remote"));
            var mgt = new FileManager();

            // With no last-synced record (null), the expected result is as follows. A file on one
            // side only is copied toward the other side. same.csv, equal in content and time, gets
            // no entry at all. conf.csv, with different content at the same time, is a Conflict.
            // FileName holds only the name, so sub/b.csv appears as "b.csv". The list is sorted
            // before comparing, so its order does not matter.
            var list = mgt.GetSyncList(local, remote, null);
            Assert.Equal(new[] { "a.csv:Upload", "b.csv:Download", "conf.csv:Conflict" },
                list.Select(f => f.FileName + ":" + f.Action).OrderBy(s => s));

            // With IndividualPrompt, all three entries come back in jobs. The conflict keeps
            // Action Conflict and is not copied, so the local text stays "changed here", while the
            // two copied files come back with Action None.
            Assert.True(mgt.Syncfiles(local, remote, list, FileManager.ConflictResolution.IndividualPrompt, out var jobs));
            Assert.Equal("local only", File.ReadAllText(Path.Combine(_dir, "remote", "a.csv")));
            Assert.Equal("remote only", File.ReadAllText(Path.Combine(_dir, "local", "sub", "b.csv")));
            Assert.Equal("changed here", File.ReadAllText(Path.Combine(_dir, "local", "conf.csv")));
            Assert.Equal(3, jobs.Count);
            Assert.Equal(SyncAction.Conflict, jobs.Single(j => j.FileName == "conf.csv").Action);
            Assert.All(jobs.Where(j => j.FileName != "conf.csv"), j => Assert.Equal(SyncAction.None, j.Action));

            // Without a conflict rule the conflict is neither copied nor handed back.
            var again = mgt.GetSyncList(local, remote, null);
            // The sync list is rebuilt first because the previous Syncfiles call changed the
            // folders and the entries.
            Assert.True(mgt.Syncfiles(local, remote, again, FileManager.ConflictResolution.None, out jobs));
            Assert.DoesNotContain(jobs, j => j.FileName == "conf.csv");
        }

        [Fact]
        public void LastSyncedRecordDecidesDeletionsAndWhichSideWins()
        {
            Put("local", "gone_remote.csv", "x");
            Put("remote", "gone_local.csv", "y");
            Put("local", "edited.csv", "edited locally", _t0.AddHours(1));
            Put("remote", "edited.csv", "old");
            Put("local", "both.csv", "edited locally", _t0.AddHours(1));
            Put("remote", "both.csv", "edited remotely", _t0.AddHours(2));
            // The record says all four files were last synced at _t0 on both sides, with size 3.
            var last = new[] { "gone_remote.csv", "gone_local.csv", "edited.csv", "both.csv" }.Select(n => new SyncFileInfo
            {
                FileName = n, RelativePath = n, Size = 3, ModifiedOnLocal = _t0, ModifiedOnRemote = _t0
            }).ToList();

            // Against this record, gone_remote.csv exists only locally and gets DeletePcFile.
            // gone_local.csv exists only remotely and gets DeleteDeviceFile. edited.csv changed
            // locally after _t0 and gets Upload. both.csv changed on both sides and gets Conflict.
            var list = new FileManager().GetSyncList(new LocalDevice(Path.Combine(_dir, "local")), new RemoteFolder(Path.Combine(_dir, "remote")), last);

            var actions = list.ToDictionary(f => f.FileName, f => f.Action);
            Assert.Equal(SyncAction.DeletePcFile, actions["gone_remote.csv"]);
            Assert.Equal(SyncAction.DeleteDeviceFile, actions["gone_local.csv"]);
            Assert.Equal(SyncAction.Upload, actions["edited.csv"]);
            Assert.Equal(SyncAction.Conflict, actions["both.csv"]);
            // Every entry is marked as previously synced because each name appears in the record.
            Assert.All(list, f => Assert.True(f.WasPreviouslySyncd));
        }

        [Fact]
        public void QueryStringAndResultMessages()
        {
            // The path's leading slash is joined to the base's trailing slash without doubling it.
            var qs = new QueryString("http://127.0.0.1/api/", "/dir");
            qs.AddValue("path", "/Jobs/a b&c");
            qs.AddValue("force", null);
            // Values are percent-encoded ("/" to %2F, space to %20, "&" to %26), and a null value
            // gives an empty "force=".
            Assert.Equal("http://127.0.0.1/api/dir?path=%2FJobs%2Fa%20b%26c&force=", qs.ToString());

            Assert.True(new WebClientResult<int>(1, null, null, false, false).EndedInSuccess);
            // When both a server ErrorInfo and an exception are present, the message taken is the
            // errorid. The exception message is used only when there is no ErrorInfo, and the
            // canceled flag alone gives "Canceled".
            var server = new WebClientResult<int>(0, new ErrorInfo { errorid = "E7" }, new IOException("io"), false, false);
            Assert.False(server.EndedInSuccess);
            Assert.Equal("E7", server.GetErrorMessage());
            Assert.Equal("io", new WebClientResult<int>(0, null, new IOException("io"), false, false).GetErrorMessage());
            Assert.Equal("Canceled", new WebClientResult<int>(0, null, null, true, false).GetErrorMessage());
        }

        [Fact]
        public void HelperKeepsTheFirstOutcomeAndCancelReleasesTheWaiter()
        {
            // The test expects ProgressPercentage to read 100 once a result has arrived.
            var helper = new FileDownloaderUploaderHelper<string>(new TCCWebService(), 100);
            var done = helper.StartMonitoring();
            helper.DownloadUploadCompleted(new WebClientResult<string>("ok", null, null, false, false));
            // Cancel after completion must not replace the successful result. WaitOne(0) checks,
            // without blocking, that the handle is already set.
            helper.Cancel();
            Assert.True(done.WaitOne(0));
            Assert.True(helper.Result.EndedInSuccess);
            Assert.Equal(100, helper.ProgressPercentage);

            // A second StartMonitoring clears the previous Result; Cancel alone then sets the
            // handle and stores a canceled result.
            done = helper.StartMonitoring();
            Assert.Null(helper.Result);
            helper.Cancel();
            Assert.True(done.WaitOne(0));
            Assert.True(helper.Result.Canceled);
        }
    }
}
