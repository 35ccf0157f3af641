/*
 * Checks for a newer version of the running program and fetches its installer. Exec downloads the
 * server information XML to a folder under local application data. It then writes the running
 * program's name, version and serial number to a second local XML, and compares the two files'
 * three-part versions through GetProgramVersion and CompareProgVer. Only when the server version
 * is strictly newer and names an installer does it ask the user, download the installer over HTTPS
 * into a downloads folder chosen by the OS family found in the constructor, and open Explorer on
 * it. DownloadURI and DownloadPath hold the current download's source and target, and Exec
 * reassigns them between the two downloads.
 */
using System;

namespace ObveDex.Mobile.App
{
    using System.Xml;
    using System.IO;
    using System.Net;
    using Common;
    using System.Diagnostics;
    using Communications;
    using System.Threading.Tasks;

    public class Update
    {
        /// <summary>
        /// Applies Timeout, in milliseconds, to every request the client creates, so the default of
        /// 10000 gives each request ten seconds.
        /// </summary>
        private class WebClientWithTimeout : WebClient
        {
            public int Timeout { get; set; } = 10000;

            /// <summary>
            /// WebClient builds each request through this method, so the timeout also reaches
            /// DownloadFile, which has no timeout parameter of its own.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri uri)
            {
                var w = base.GetWebRequest(uri);
                w.Timeout = Timeout;
                return w;
            }
        }

        /// <summary>
        /// The OS family is set by the constructor. Unknown remains when neither branch matches,
        /// and it makes Exec stop before it downloads an installer.
        /// </summary>
        private enum OSver
        {
            WindowsXP,
            WindowsVista_7_8_10,
            Unknown
        }

        //バージョン管理する実行ファイル名
        private const string DefaultServProgURI = "https://www.surveytech.example/support/download/ProgramInformation.xml";
        //情報ファイルのアドレス(設定 Settings\Support の ProgramInformationURI、無ければ既定のアドレス)
        private static string ServProgURI { get { return RegistryMgr.GetValue<string>(@"Settings\Support", "ProgramInformationURI", DefaultServProgURI); } }
        /// <summary>
        /// Local name for the downloaded server file, so it never overwrites the
        /// ProgramInformation.xml that describes the installed program.
        /// </summary>
        private const string ServProgFile = "SurvProgramInformation.xml";
        /// <summary>
        /// Local information file that WriteVersionInfo rewrites on every check and that
        /// CheckProgramVersion reads as the installed side of the comparison.
        /// </summary>
        private static string CliProgPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SURVEYTECH\\SiteMeasure\\ProgramInformation.xml");

        /// <summary>
        /// Source and target of the current download: Exec first points them at the information
        /// file and later at the installer.
        /// </summary>
        private string m_DownloadURI;
        private string DownloadURI { get { return m_DownloadURI; } set { this.m_DownloadURI = value; } }

        private string m_DownloadPath = string.Empty;
        private string DownloadPath { get { return m_DownloadPath; } set { this.m_DownloadPath = value; } }

        private OSver m_OSVersion = OSver.Unknown;
        private OSver OSVersion { get { return m_OSVersion; } set { this.m_OSVersion = value; } }

        /// <summary>
        /// One Program entry read from an information XML. A field left null means its element was
        /// absent or empty, and installerPath is non-null only when an update is due.
        /// </summary>
        private struct ProgInfo
        {
            public string name;
            public string series;
            public string version;
            public string installerPath;
            public string releaseNote;
            public string serialNumber;
        }

        /// <summary>
        /// Major version 5 with minor 1 or more is grouped as XP. Major 6 or higher, which covers
        /// Vista and every later version, is grouped with Vista, and anything else stays Unknown.
        /// </summary>
        public Update()
        {
            OperatingSystem os = Environment.OSVersion;

            if(os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor >= 1)
            {
                // Windows XP 系
                OSVersion = OSver.WindowsXP;
            }
            else if (os.Platform == PlatformID.Win32NT && os.Version.Major >= 6 && os.Version.Minor >= 0)
            {
                // Vista, 7, 8 系
                OSVersion = OSver.WindowsVista_7_8_10;
            }

        }

        /// <summary>
        /// Returns false when the machine is offline, when a download fails, when the installer
        /// path is not an absolute HTTPS URI, or when the OS family is Unknown. It returns true
        /// otherwise, including when the user declines the update.
        /// </summary>
        public async Task<bool> Exec()
        {
            //インターネットに接続しているか
            if (!NetworkUtility.IsConnectedToInternet())
            {
                await MesBox.ShowErrorAsync("インターネットに接続してください。");
                return false;
            }

            //サーバ上の情報ファイルDL
            DownloadURI = ServProgURI;
            // The folder is created before the download because DownloadFile does not create
            // missing directories.
            DownloadPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SURVEYTECH\\SiteMeasure");
            if (!Directory.Exists(DownloadPath))
            {
                Directory.CreateDirectory(DownloadPath);
            }
            DownloadPath = Path.Combine(DownloadPath, ServProgFile);

            // ExecDownload returns -1 for any failure, such as a timeout or a file missing
            // afterwards, and 0 on success.
            if (await ExecDownload(DownloadURI, DownloadPath) == -1)
            {
                return false;
            }

            //サーバ上の情報からバージョンのチェック
            if (MakeProgInfoFile())
            {
                // The local information file has to be written first, because CheckProgramVersion
                // reads the installed name, series and version from it.
                ProgInfo serPInfo;
                //バージョンチェックを行って古ければ新しいバージョンをダウンロード
                serPInfo = CheckProgramVersion(DownloadPath);

                // A non-empty installerPath is the only sign that the server version is newer,
                // because CheckProgramVersion returns an empty ProgInfo in every other case.
                if (!string.IsNullOrEmpty(serPInfo.installerPath))
                {
                    if (await MesBox.ShowQuestionAsync(string.Format("新しいバージョン{0}が見つかりました。インストールしますか？", serPInfo.version)))
                    {
                        //アプリケーションファイルDL
                        DownloadURI = serPInfo.installerPath;
                        // Only an absolute https URI is accepted. An http, relative or malformed
                        // path ends the update with false before anything is downloaded.
                        if (!Uri.TryCreate(DownloadURI, UriKind.Absolute, out Uri installerUri) || installerUri.Scheme != Uri.UriSchemeHttps)
                        {
                            return false;
                        }
                        // The saved file takes the last path segment of the URI, so a path ending
                        // in /Setup.msi is saved as Setup.msi.
                        string fileName = Path.GetFileName(DownloadURI);

                        // Vista and later save to the downloads folder in the user profile, and XP
                        // saves under the documents folder.
                        if (this.OSVersion == OSver.WindowsVista_7_8_10)
                        {
                            //Vista, 7, 8, 10
                            DownloadPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "downloads");
                        }
                        else if (OSVersion == OSver.WindowsXP)
                        {
                            DownloadPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "downloads");
                        }
                        else
                        {
                            return false;
                        }

                        if (!Directory.Exists(DownloadPath))
                        {
                            Directory.CreateDirectory(DownloadPath);
                        }
                        DownloadPath = Path.Combine(DownloadPath, fileName);

                        if (await ExecDownload(DownloadURI, DownloadPath) == -1)
                        {
                            return false;
                        }
                        await MesBox.ShowOKAsync(string.Format("{0}のダウンロードが完了しました。OKを押すとフォルダが開きますので、プログラムを終了してインストールを行ってください。", Path.GetFileName(DownloadPath)));
                        // Explorer's /select switch opens the containing folder with the file
                        // highlighted. The path is quoted so that spaces in it survive.
                        Process.Start("EXPLORER.EXE", "/select,\"" + DownloadPath + "\"");
                    }
                }
                else
                {
                    await MesBox.ShowOKAsync("最新バージョンがインストールされています。");
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the blocking download on a thread-pool thread so the caller's UI thread keeps
        /// responding. It returns 0 on success, or -1 when an exception is thrown or the target
        /// file is missing afterwards.
        /// </summary>
        private async Task<int> ExecDownload(string downloadURI, string downloadPath)
        {
            int res = 0;
            await Task.Run(() => {
                try
                {
                    if (string.IsNullOrEmpty(downloadURI) || string.IsNullOrEmpty(downloadPath))
                    {
                        res = -1;
                    }

                    using (WebClientWithTimeout wc = new WebClientWithTimeout())
                    {
                        wc.DownloadFile(new Uri(DownloadURI), DownloadPath);
                    }

                    if (!File.Exists(DownloadPath))
                    {
                        res = -1;
                    }

                }
                catch
                {
                    // Every exception, such as a timeout or an HTTP error, becomes -1 instead of
                    // reaching Exec.
                    res = -1;
                }
                return;
            });
            return res;
        }

        /// <summary>
        /// プログラムバージョンチェック
        /// </summary>
        /// <param name="filePath">サーバのバージョンファイル名フルパス</param>
        /// <returns>ダウンロードプログラムパス 空文字はエラーもしくは最新</returns>
        private static ProgInfo CheckProgramVersion(string filePath)
        {
            ProgInfo cliPInfo;
            ProgInfo serPInfo;

            cliPInfo = new ProgInfo();
            serPInfo = new ProgInfo();

            // Each path that does not find a strictly newer server version returns an empty
            // ProgInfo, so callers test installerPath alone.
            if (string.IsNullOrEmpty(filePath))
            {
                return cliPInfo;
            }

            //ファイルから情報取得
            cliPInfo = GetProgramVersion(CliProgPath, null, null);

            //Nullチェック
            if (string.IsNullOrEmpty(cliPInfo.name) && string.IsNullOrEmpty(cliPInfo.series))
            {
                return serPInfo;
            }
            // The server file is searched for the entry whose Name and Series both equal the
            // installed ones. When no entry matches, version stays null and no update is offered.
            serPInfo = GetProgramVersion(filePath, cliPInfo.name, cliPInfo.series);

            //バージョンの存在する情報が対象なのでそれ以外はスルー
            if(!string.IsNullOrEmpty(serPInfo.version))
            {
                // Only the result 1 counts. For server 1.02.00 against installed 1.01.05, the
                // first parts tie at 1 and the second parts give 2 over 1, so the update is
                // offered; equal, older or malformed versions fall through to the empty result.
                if (!string.IsNullOrEmpty(cliPInfo.version))
                {
                    //例 1.00.00
                    if (CompareProgVer(serPInfo.version, cliPInfo.version) == 1)
                    {
                        //バージョンが更新されているならシリアル番号をセットして返却
                        serPInfo.serialNumber = cliPInfo.serialNumber;
                        return serPInfo;
                    }
                }
            }
            
            return new ProgInfo();
        }

        /// <summary>
        /// プログラムバージョンを取得
        /// </summary>
        /// <param name="filePath">XMLファイルパス</param>
        /// <param name="progName">プログラム名</param>
        /// <param name="progSeries">シリーズ名</param>
        /// <returns></returns>
        private static ProgInfo GetProgramVersion(string filePath, string progName, string progSeries)
        {
            ProgInfo res;

            res = new ProgInfo();

            //null or empty チェック 戻り値等はセットしない
            if (string.IsNullOrEmpty(filePath))
            {
                return res;
            }
            if (!File.Exists(filePath))
            {
                return res;
            }

            try
            {
                // With both a name and a series, the first Program element that matches both is
                // read. Without them, the first element is taken as it is, which is how the
                // single-entry local file is read.
                bool isSetValue = true;
                if (string.IsNullOrEmpty(progName) || string.IsNullOrEmpty(progSeries))
                {
                    isSetValue = false;
                }

                //xml読み込み
                XmlDocument xdt = new XmlDocument();
                // A null resolver stops Load from fetching external DTDs or entities that the file
                // refers to.
                xdt.XmlResolver = null;
                xdt.Load(filePath);

                XmlNodeList xnl = xdt.SelectNodes("/ProgramInformation/Program");

                foreach (XmlNode xn in xnl)
                {
                    if (xn.Attributes != null)
                    {
                        string sName = xn.Attributes["Name"].Value;
                        string sSeries = xn.Attributes["Series"].Value;

                        if (isSetValue)
                        {
                            if (sName != progName || sSeries != progSeries)
                            {
                                continue;
                            }
                            res.name = sName;
                            res.series = sSeries;

                        }
                        else
                        {
                            res.name = sName;
                            res.series = sSeries;
                        }

                        // Children are read in order, so a repeated element overwrites the earlier
                        // value. An empty element leaves its field unset, and its continue moves
                        // on to the next child just as break would.
                        for (int i = 0; i < xn.ChildNodes.Count; ++i)
                        {
                            XmlNode cn = xn.ChildNodes[i];
                            switch (cn.Name)
                            {
                                case "Version":
                                    if (string.IsNullOrEmpty(cn.InnerText))
                                    {
                                        continue;
                                    }
                                    res.version = cn.InnerText;
                                    break;
                                case "InstallerPath":
                                    if (string.IsNullOrEmpty(cn.InnerText))
                                    {
                                        continue;
                                    }
                                    res.installerPath = cn.InnerText;
                                    break;
                                case "ReleaseNote":
                                    if (string.IsNullOrEmpty(cn.InnerText))
                                    {
                                        continue;
                                    }
                                    res.releaseNote = cn.InnerText;
                                    break;
                                case "SerialNumber":
                                    if (!string.IsNullOrEmpty(cn.InnerText))
                                    {
                                        res.serialNumber = cn.InnerText;
                                    }
                                    break;
                            }
                        }
                        // Reading stops after the first accepted Program element, so later entries
                        // never override it.
                        break;
                    }
                }
            }
            catch (XmlException)
            {
            }
            // A malformed file lands in the empty catch above, and whatever fields were set before
            // the error are returned, which is usually none.
            return res;
        }

        /// <summary>
        /// Compares two versions of exactly three dot-separated integer parts, from left to right.
        /// It returns 1 when serVer is newer, 2 when cilVer is newer, 0 when they are equal, and -1
        /// when either is empty or has a different number of parts; for example, 2.00.00 against
        /// 1.99.99 returns 1 at the first part.
        /// </summary>
        private static int CompareProgVer(string serVer, string cilVer)
        {
            if (string.IsNullOrEmpty(serVer) || string.IsNullOrEmpty(cilVer))
            {
                return -1;
            }
            string[] serVerSplite = serVer.Split(new char[] { '.' });
            string[] cilVerSplite = cilVer.Split(new char[] { '.' });

            if (serVerSplite.Length != 3 || cilVerSplite.Length != 3)
            {
                return -1;
            }

            // Parts compare as numbers, so 1.10.00 is newer than 1.9.00, and 00 equals 0.
            for (int i = 0; i < serVerSplite.Length; ++i)
            {
                if (int.Parse(cilVerSplite[i]) > int.Parse(serVerSplite[i]))
                {
                    return 2;
                }
                else if (int.Parse(cilVerSplite[i]) < int.Parse(serVerSplite[i]))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// プログラムバージョン情報ファイル作成
        /// </summary>
        /// <returns>成功失敗</returns>
        private static bool MakeProgInfoFile()
        {
            // The file is rewritten on every check so that its version matches the program that is
            // currently running.
            return WriteVersionInfo(CliProgPath);
        }

        /// <summary>
        /// バージョン情報を記したファイルをXML形式で記述
        /// </summary>
        /// <param name="fullpath">バージョンファイル名フルパス</param>
        /// <returns>成功失敗</returns>
        private static bool WriteVersionInfo(string fullpath)
        {
            // Returns false only for an empty path. Otherwise it writes the file and returns true.
            if (string.IsNullOrEmpty(fullpath))
            {
                return false;
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // XmlWriter.Create replaces any existing file at the path. The result is a
            // ProgramInformation root with one Program element, in the shape GetProgramVersion
            // reads back.
            using (XmlWriter writer = XmlWriter.Create(fullpath, settings))
            {
                writer.WriteStartElement("ProgramInformation");
                writer.WriteStartElement("Program");

                // Name and Series both receive the program name, so the server file has to list
                // this program with that same value in both attributes to be matched.
                writer.WriteAttributeString("Name", Utility.GetProgramName());
                writer.WriteAttributeString("Series", Utility.GetProgramName());

                //バージョン情報
                string version = Utility.GetAppVersion(string.Empty);
                //バージョン記録
                WriteElement(writer, "Version", version);

                //シリアル番号記録
                WriteElement(writer, "SerialNumber", Utility.GetMacAddress());

                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.Flush();
            }
            return true;
        }

        /// <summary>
        /// 引数で渡された要素を書く
        /// </summary>
        /// <param name="writer">XMLライター</param>
        /// <param name="element">エレメント</param>
        /// <param name="value">値</param>
        /// <returns>成功/失敗</returns>
        private static bool WriteElement(XmlWriter writer, string element, string value)
        {
            // Returns false without writing anything when the writer or the element name is
            // missing. Otherwise it writes one element with value as its text.
            if (writer == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(element))
            {
                return false;
            }
            writer.WriteStartElement(element);
            writer.WriteValue(value);
            writer.WriteEndElement();

            return true;
        }
    }
}
