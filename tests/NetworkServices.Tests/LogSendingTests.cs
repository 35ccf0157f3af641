using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;
using Xunit;

namespace NetworkServices.Tests
{
    /// <summary>
    /// The log sending of the About screen, step by step as the screen does it, through
    /// NetworkUtility and FTP, against the support stand-in.
    /// </summary>
    public class LogSendingTests : IDisposable
    {
        private readonly Servers _servers = new Servers();

        public void Dispose()
        {
            _servers.Dispose();
        }

        [Fact]
        public void ManageFileLogUploadAndMailRequestReachTheSupportServer()
        {
            // The template's placeholders take type, serial number and zip name, filled by
            // string.Format at the end.
            var cgi = _servers.Support.BaseUrl + "cgi-bin3/sendmailx.cgi?TYPE={0}&SN={1}&NAME={2}";
            var manage = Path.Combine(_servers.Root, "support", "support", "logfiles", "manage.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(manage));
            // The ampersands are escaped so the XML stays well formed; the parsed CGI text must
            // equal the template again. An HTTP site comes first so the FTP one has to be chosen
            // by its Protocol attribute.
            File.WriteAllText(manage,
                "<SiteInformation><Site Protocol=\"HTTP\"><URL>www.other.example</URL><CGI>x</CGI></Site>" +
                "<Site Protocol=\"FTP\"><URL>127.0.0.1</URL><CGI>" + cgi.Replace("&", "&amp;") + "</CGI></Site></SiteInformation>");
            var manageUrl = _servers.Support.BaseUrl + "support/logfiles/manage.xml";
            var work = Path.Combine(_servers.Root, "app");
            var manageFile = Path.Combine(work, "manage.xml");

            // The manage file is behind basic authentication.
            Assert.False(NetworkUtility.MakeFileByHttpGetResponse(manageUrl, Servers.AuthUser, "wrong", true, manageFile));
            // A refused fetch leaves no partial file behind.
            Assert.False(File.Exists(manageFile));
            Assert.True(NetworkUtility.MakeFileByHttpGetResponse(manageUrl, Servers.AuthUser, Servers.AuthPassword, true, manageFile));

            // The FTP site of the manage file names the upload host and the mail CGI.
            var document = new XmlDocument();
            document.Load(manageFile);
            // Single throws unless exactly one site has the FTP protocol.
            var site = document.SelectNodes("/SiteInformation/Site").Cast<XmlNode>().Single(n => n.Attributes["Protocol"].Value == "FTP");
            var url = site["URL"].InnerText;
            var mailCgi = site["CGI"].InnerText;
            Assert.Equal(cgi, mailCgi);

            // The log files go zipped under a name of program, device and time.
            File.WriteAllText(Path.Combine(work, "error.txt"), "E001 instrument timeout");
            // The zip is named from program, device number and time stamp; Update mode creates the
            // file when it is missing.
            var zipPath = Path.Combine(work, "SiteMeasure_0001_2026_1213_101500.zip");
            // Leaving the using block closes the archive, which writes the complete zip to disk
            // before it is uploaded.
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Update))
            {
                zip.CreateEntryFromFile(Path.Combine(work, "error.txt"), "error.txt", CompressionLevel.Optimal);
            }

            var ftp = new FTP(url);
            ftp.Port = _servers.Support.FtpPort;
            ftp.ConnectionTimeout = 10000;
            try
            {
                // A separate client tries the wrong password so the one used for the upload keeps
                // a clean session.
                Assert.False(new FTP(url) { Port = _servers.Support.FtpPort, ConnectionTimeout = 10000 }.Connect(Servers.FtpUser, "wrong"));
                Assert.True(ftp.Connect(Servers.FtpUser, Servers.FtpPassword));
                Assert.True(ftp.ChangeDirectory("logfiles"));
                using (var file = File.OpenRead(zipPath))
                {
                    // The file arrives under its file name alone, as the path checked below
                    // expects.
                    Assert.True(ftp.SendFile(file, zipPath));
                }
            }
            finally
            {
                // Disconnect sits in finally so the FTP session is closed even when an assert
                // above fails.
                ftp.Disconnect();
            }

            var arrived = Path.Combine(_servers.Support.FtpRoot, "logfiles", Path.GetFileName(zipPath));
            Assert.Equal(File.ReadAllBytes(zipPath), File.ReadAllBytes(arrived));

            // The request carries basic authentication like the manage file fetch.
            Assert.True(NetworkUtility.HttpSendGetMethod(string.Format(mailCgi, "MelteRex", "000000000000", Path.GetFileName(zipPath)),
                Servers.AuthUser, Servers.AuthPassword, true));
            Assert.Equal(new[] { "/cgi-bin3/sendmailx.cgi?TYPE=MelteRex&SN=000000000000&NAME=" + Path.GetFileName(zipPath) },
                File.ReadAllLines(_servers.Support.MailLog));
        }
    }
}
