using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Xunit;

namespace NetworkServices.Tests
{
    /// <summary>
    /// The update check against the support stand-in, its address taken from the settings.
    /// </summary>
    public class UpdateCheckTests : IDisposable
    {
        private static readonly string _appData = Path.Combine(Path.GetTempPath(), "netsvc_appdata_" + Guid.NewGuid().ToString("N"));
        private readonly Servers _servers = new Servers();
        private readonly string _program = Path.GetFullPath(@".\SiteMeasure.exe");

        static UpdateCheckTests()
        {
            // The check keeps its files in the user's local application data; here, a temp folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _appData);
        }

        public UpdateCheckTests()
        {
            // The installed program's name and version are read from SiteMeasure.exe beside the
            // working folder; this test assembly plays that file.
            Directory.CreateDirectory(_appData);
            File.Copy(typeof(UpdateCheckTests).Assembly.Location, _program, true);
            RegistryMgr.SetValue<string>(@"Settings\Support", "ProgramInformationURI",
                _servers.Support.BaseUrl + "support/download/ProgramInformation.xml");
            MesBox.IsTest = true;
        }

        public void Dispose()
        {
            MesBox.IsTest = false;
            File.Delete(_program);
            _servers.Dispose();
            try { Directory.Delete(_appData, true); } catch { }
        }

        private string ServeProgramInformation(string version)
        {
            var info = FileVersionInfo.GetVersionInfo(_program);
            var path = Path.Combine(_servers.Root, "support", "support", "download", "ProgramInformation.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Format(
                "<ProgramInformation><Program Name=\"Other\" Series=\"Other\"><Version>99.0.0</Version></Program>" +
                "<Program Name=\"{0}\" Series=\"{0}\"><Version>{1}</Version><InstallerPath>https://127.0.0.1/setup.exe</InstallerPath></Program></ProgramInformation>",
                info.ProductName, version));
            return path;
        }

        [Fact]
        public async Task EqualVersionsFindNoUpdate()
        {
            var info = FileVersionInfo.GetVersionInfo(_program);
            var served = ServeProgramInformation(string.Format("{0}.{1}.{2}", info.FileMajorPart, info.FileMinorPart, info.FileBuildPart));

            // A newer version would be offered by a question, which needs a window.
            Assert.True(await new Update().Exec());

            var downloaded = Path.Combine(_appData, "SURVEYTECH\\SiteMeasure", "SurvProgramInformation.xml");
            Assert.Equal(File.ReadAllText(served), File.ReadAllText(downloaded));
        }

        [Fact]
        public async Task UnreachableServerEndsTheCheck()
        {
            RegistryMgr.SetValue<string>(@"Settings\Support", "ProgramInformationURI",
                "http://127.0.0.1:" + Servers.FreePort() + "/support/download/ProgramInformation.xml");

            Assert.False(await new Update().Exec());
        }
    }
}
