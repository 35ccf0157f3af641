using System;
using System.IO;
using System.Linq;
using GARTEBEX.DataExchange;
using GARTEBEX.DataExchange.Devices;
using ObveDex.Mobile.App;
using Xunit;

namespace NetworkServices.Tests
{
    /// <summary>
    /// The job sync against the TCC stand-in, through the settings the program reads.
    /// </summary>
    public class TccSyncTests : IDisposable
    {
        private readonly Servers _servers = new Servers();
        /// <summary>
        /// Every file put is stamped with this UTC time, so a downloaded file's time can be
        /// compared exactly.
        /// </summary>
        private readonly DateTime _t0 = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);

        public TccSyncTests()
        {
            // The settings store is process-wide, so each test rewrites all of these; the assembly
            // runs tests one at a time to keep them apart.
            var prm = new SynchroPrmIO();
            prm.Service = SynchroPrmIO.ServiceType.TCC;
            prm.TCCDeviceID = Servers.TccUser;
            prm.TCCPassword = Servers.TccPassword;
            prm.TCCOrganization = Servers.TccOrganization;
            prm.TCCServerUrl = _servers.Tcc.BaseUrl;
            // Local jobs live under the temp root, the same folder as LocalJobs.
            prm.PathRootLocal = Path.Combine(_servers.Root, "local");
            prm.Write();
        }

        public void Dispose()
        {
            _servers.Dispose();
        }

        /// <summary>The job folder of the device in a file space of the stand-in.</summary>
        private string RemoteJobs(string fileSpace = "BrimetoSynchronizerData")
        {
            return Path.Combine(_servers.Root, "tcc", fileSpace, Servers.TccUser, "Brimeto SCS900 Data");
        }

        private string LocalJobs => Path.Combine(_servers.Root, "local");

        /// <summary>
        /// Creates missing folders, writes the text and stamps the file with _t0, returning the
        /// full path.
        /// </summary>
        private string Put(string folder, string rel, string text)
        {
            var path = Path.Combine(folder, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            File.SetLastWriteTimeUtc(path, _t0);
            return path;
        }

        private static SynchroSyncMain SyncOf(string job)
        {
            var prm = new SynchroPrmIO();
            prm.Read();
            // The remote job path is the configured TCC path joined with '/', not with
            // Path.Combine, as it names a remote folder.
            return new SynchroSyncMain(new SynchroLogic(), Path.Combine(prm.PathRootLocal, job), SyncTool.GetTCCRemotePath(prm) + "/" + job);
        }

        [Fact]
        public void DoWorkListsTheJobFoldersOfTheFileSpace()
        {
            Put(RemoteJobs(), Path.Combine("JobA", "a.csv"), "1,2,3");
            Put(RemoteJobs(), Path.Combine("JobB", "b.xml"), "<b/>");
            // Put in another file space, so it must not be listed.
            Put(RemoteJobs("OtherSpace"), Path.Combine("JobX", "x.csv"), "x");

            var job = new SynchroSyncJob();
            Assert.True(job.DoWork(), job.ErrorMessage);

            // The listing order is not fixed, so names are sorted before comparing.
            Assert.Equal(new[] { "JobA", "JobB" }, job.JobLists.Select(j => j.FileName).OrderBy(n => n));
            Assert.All(job.JobLists, j => Assert.True(j.IsDirectory));
        }

        [Fact]
        public void SyncUploadsALocalJobAndDownloadsARemoteOne()
        {
            Put(LocalJobs, Path.Combine("JobL", "points.csv"), "P1,100.000,200.000,10.000");
            Put(LocalJobs, Path.Combine("JobL", "road", "line.xml"), "<line/>");
            Put(RemoteJobs(), Path.Combine("JobR", "design.xml"), "<design version=\"2\"/>");
            // The listing must succeed first; the TCC session is held in process-wide state.
            Assert.True(new SynchroSyncJob().DoWork());

            var upload = SyncOf("JobL");
            // JobL exists only locally, including a nested folder, so its sync uploads both files.
            Assert.True(upload.DoWork(), upload.ErrorMessage);
            var download = SyncOf("JobR");
            // JobR exists only remotely, so its sync downloads it.
            Assert.True(download.DoWork(), download.ErrorMessage);

            Assert.Equal("P1,100.000,200.000,10.000", File.ReadAllText(Path.Combine(RemoteJobs(), "JobL", "points.csv")));
            Assert.Equal("<line/>", File.ReadAllText(Path.Combine(RemoteJobs(), "JobL", "road", "line.xml")));
            var downloaded = Path.Combine(LocalJobs, "JobR", "design.xml");
            Assert.Equal("<design version=\"2\"/>", File.ReadAllText(downloaded));
            // The download keeps the remote modification time rather than taking the time of the
            // download.
            Assert.Equal(_t0, File.GetLastWriteTimeUtc(downloaded));

            // Both sides now agree in size and time, so nothing is left to sync.
            var prm = new SynchroPrmIO();
            prm.Read();
            foreach (var name in new[] { "JobL", "JobR" })
            {
                // A job folder on each side is compared; an empty list means sizes and times agree
                // and nothing is left to copy.
                var left = new FileManager().GetSyncList(new LocalDevice(Path.Combine(LocalJobs, name)),
                    new TCCDevice(SyncTool.GetTCCRemotePath(prm) + "/" + name), null);
                Assert.Empty(left);
            }
        }

        [Fact]
        public void WrongPasswordOrNoAddressGivesTheLoginError()
        {
            var prm = new SynchroPrmIO();
            prm.Read();
            // The wrong password is written to the store, since the job reads settings from there,
            // not from this object.
            prm.TCCPassword = "wrong";
            prm.Write();

            var job = new SynchroSyncJob();
            Assert.False(job.DoWork());
            // The enum member is spelled LoginFaile; after the failure the singleton also reports
            // not logged in.
            Assert.Equal(LoginContext.ErrorCode.LoginFaile, LoginContext.Instance.Error);
            Assert.False(LoginContext.Instance.IsLoggedIn);
            Assert.NotEmpty(job.ErrorMessage);

            // The service has no built-in address: without the setting nothing is reached.
            prm.TCCPassword = Servers.TccPassword;
            // With an empty address the error is Unavailable, not a login failure, even with the
            // right password.
            prm.TCCServerUrl = string.Empty;
            prm.Write();
            Assert.False(new SynchroSyncJob().DoWork());
            Assert.Equal(LoginContext.ErrorCode.Unavailable, LoginContext.Instance.Error);
        }
    }
}
