/*
 * Builds the About screen, whose buttons run an app update check, a license refresh or password
 * re-check, and an upload of the device's error logs. The log upload first downloads a management
 * XML over HTTP and may take the FTP host and the notification URL template from it. It then zips
 * the existing error files, sends the zip by FTP with retries, and calls the notification URL with
 * the zip's name. The fields _URL, _CGI and _FTP are shared across these steps. Init must run
 * before any upload so that the registry defaults are in place.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using System.Windows.Media;
using System;
using System.IO;
using System.Threading.Tasks;
using Xml = System.Xml;
using AndroidForms = Android.Widget;
using System.IO.Compression;
using Android.Content;
using SiteMeasure;

namespace MelteRex.Droid
{
    public partial class AboutFragment : BaseCoreFragment
    {
        #region private member variables

        /// <summary>
        /// Holds the FTP session of the current attempt; DoFTP builds a new one per attempt and
        /// UploadFile sends through it.
        /// </summary>
        private FTP _FTP { get; set; }
        /// <summary>
        /// FTP host used by DoFTP; it starts as the registry value set in Init and is replaced only
        /// when SetFTPInfo finds both a URL and a CGI entry.
        /// </summary>
        private string _URL { get; set; }
        /// <summary>
        /// Format template with three placeholders that DoCGI fills; it is set the same way as
        /// _URL.
        /// </summary>
        private string _CGI { get; set; }

        /// <summary>
        /// Number of retries after the first failed FTP attempt, so the value 2 allows up to three
        /// attempts in DoLogUpload.
        /// </summary>
        private readonly int _RetryCount = 2;

        #endregion

        #region constracter

        /// <summary>
        /// Enables the OK, center, left and back buttons with update, license and log-upload
        /// captions, then runs Init so the upload targets have their defaults.
        /// </summary>
        public AboutFragment() : base()
        {
            InitializeComponent();

            InitialzeControls(ContentListTop, ContentList, ContentListButton);

            this.VisibleButtonBack = true;
            this.VisibleButtonCenter = true;
            this.VisibleButtonLeft = true;
            this.VisibleButtonOK = true;
            this.ButtonOKCaption = AboutView.CaptureUpdate;
            this.ButtonCenterCaption = AboutView.CaptureLicense;
            this.ButtonLeftCaption = AboutView.CaptureLogUpload;
            Init();
        }
        #endregion

        #region protected overrideメソッド
        /// <summary>
        /// The view is an AboutView bound to the shared package and TS control from GlobalData.
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AboutView(GlobalData.Package, GlobalData.TSControl);
        }

        /// <summary>
        /// Fills ContentList from the view and sets the logo image; it returns null instead of an
        /// inflated view.
        /// </summary>
        protected override Android.Views.View InitializeControls(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, BaseView input)
        {
            this.OnInitializeControls(input, this.ContentList, null);

            this.Image.Source = AppResources.GetImage(DrawableType.AboutLogo);
            return null;
        }

        /// <summary>
        /// When no license is held under feature-based authorization, the license refresh starts on
        /// its own, exactly as if the center button had been pressed.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            if (!AppPackageTool.IsLicensing())
            {
                if (AppPackageTool.AuthType == AuthType.Feature)
                {
                    // ライセンスが取得されていない場合
                    this.OnButtonCenterClick(this, null);
                }
            }
        }


        /// <summary>
        /// The progress dialog stays up until DoUpdate dismisses it in its finally block.
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            base.OnButtonOKClick(sender, e);

            this.Progress = new CustomProgressDialog(this.Activity);
            this.Progress.Message = "アップデート確認中...";
            this.Progress.Show(() => { DoUpdate(); });
        }


        /// <summary>
        /// The action depends on AuthType. Certification opens the password screen with a true
        /// flag, which that screen reads as "opened from options". Feature rebuilds the license
        /// behind a progress dialog.
        /// </summary>
        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            base.OnButtonCenterClick(sender, e);
            try
            {
                if (AppPackageTool.AuthType == AuthType.Certification)
                {
                    // パスワード認証の場合
                    StartFragment(typeof(AuthorizationCheckFragment), new ParcelableData(true), null);
                }
                else if (AppPackageTool.AuthType == AuthType.Feature)
                {
                    //ライセンス更新ボタンが押されたら
                    var viewObject = this.Instance as AboutView;
                    this.Progress = new CustomProgressDialog(this.Activity);
                    this.Progress.Message = AppResources.CommonMessage_UpdatingLicense;
                    this.Progress.Show(async () =>
                    {
                        // ライセンスの更新処理は時間がかかるため、別タスクで実行する。
                        // ライセンスの作成
                        (bool successed, bool isDisplayReboot, bool updated) = await viewObject.RebuildLicensing();
                        // メニューの再作成
                        Activity.RunOnUiThread(async () =>
                        {
                            // Controls are rebuilt from the view on the UI thread before the
                            // dialog closes. The restart prompt appears only when the rebuild both
                            // succeeded and changed the license; after OK the app waits 3000 ms
                            // and then closes.
                            this.ReinitializeControls(viewObject);
                            this.Progress.Dismiss();

                            if (successed && updated)
                            {
                                if (await MesBox.ShowOKAsync(BaseMainMenuView.MainMenuMessage_ChangeLicensingReboot))
                                {
                                    //3秒待つ
                                    await Task.Delay(3000);
                                    SiteMeasure.App.Close();
                                }
                            }
                        });
                    });
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            base.OnButtonLeftClick(sender, e);

            this.Progress = new CustomProgressDialog(this.Activity);
            this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
            this.Progress.Show(() => { DoLogUpload(); });
        }

        /// <summary>
        /// menuItem starts at 0 and is filled only when GetMenuItem recognises the sender; the
        /// Information item is the only one handled.
        /// </summary>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                AboutView.OptionMenuItem menuItem = 0;
                if (SelectItemData.GetMenuItem<AboutView.OptionMenuItem>(sender, ref menuItem))
                {
                    if (menuItem == AboutView.OptionMenuItem.Information)
                    {
                        // 情報Fragmentを表示する
                        AboutView.ShowInformation(GlobalData.TSControl);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region private メソッド
        /// <summary>
        /// Any failure of the update run is shown to the user, and the progress dialog is dismissed
        /// on both success and failure.
        /// </summary>
        private async void DoUpdate()
        {
            try
            {
                var obj = new Update();
                await obj.Exec();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                this.Progress.Dismiss();
            }
        }

        /// <summary>
        /// Resets the upload targets to the registry-backed defaults; SetFTPInfo may later override
        /// them.
        /// </summary>
        private void Init()
        {
            _URL = _BASEURL;
            _CGI = _BASECGIURL;
        }

        /// <summary>
        /// Runs the whole log upload: connectivity check, management XML, zip, FTP with retries,
        /// then the notification call. Each failure shows its own message and returns. The finally
        /// block removes the downloaded manage.xml, dismisses the progress dialog and clears its
        /// reference on every exit path.
        /// </summary>
        private async void DoLogUpload()
        {
            try
            {
                //インターネットに接続してない場合は都度メッセージ
                //インターネットに接続の確認
                if (!NetworkUtility.IsConnectedToInternet())
                {
                    await MesBox.ShowErrorAsync("インターネットに接続してください。");
                    return;
                }

                //管理ファイルを取得
                await this.SetFTPInfo();

                // An empty path means none of the error files existed or zipping threw.
                var path = MakeZip();
                if (string.IsNullOrEmpty(path))
                {
                    await MesBox.ShowErrorAsync("アップロードするログファイルが存在しません。");
                    return;
                }

                // Trace with _RetryCount 2: the first failure makes count 1, the second makes it
                // 2, and the third failure finds count == 2, deletes the zip and sets res false.
                // At most three DoFTP calls are made.
                var count = 0;
                var res = true;

                await Task.Run(() =>
                {
                    // Each DoFTP call opens a fresh connection. On success UploadFile has already
                    // deleted the local zip, so only the failure branch deletes it here.
                    while (!DoFTP(path))
                    {
                        if (count == _RetryCount)
                        {
                            DeleteFile(path);
                            res = false;
                            return;
                        }

                        count++;
                    }
                });

                if (!res)
                {
                    await MesBox.ShowErrorAsync("ログファイルのアップロードに失敗しました。もう一度お試しください。");
                    return;
                }

                // Only the file name is taken from path, so the call still works after UploadFile
                // has deleted the zip.
                await Task.Run(() => DoCGI(path));
                await MesBox.ShowOKAsync("ログファイルのアップロードが完了しました。");
                return;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                this.DeleteFile(_MANAGEFILE);
                this.Progress.Dismiss();
                this.Progress = null;
            }
        }

        /// <summary>
        /// Downloads the management XML with the auth credentials into _MANAGEFILE, then parses it.
        /// When the download or the parse fails, _URL and _CGI keep their current values.
        /// </summary>
        private async Task<bool> SetFTPInfo()
        {
            var res = false;
            await Task.Run(() => { res = NetworkUtility.MakeFileByHttpGetResponse(_MANAGEURL, _AUTHUSER, _AUTHPASS, true, _MANAGEFILE); });
            if (!res)
            {
                return false;
            }

            string URL = null;
            string CGI = null;

            // The assignment keeps the parse result as the return value, and both fields change
            // only together.
            if (res = XmlTool.GetSiteInfo(_MANAGEFILE, ref URL, ref CGI))
            {
                _URL = URL;
                _CGI = CGI;
            }

            return res;
        }
        /// <summary>
        /// Returns false for an empty path, a failed login or a missing "logfiles" directory;
        /// otherwise it returns the upload result. The connection uses the registry port and a
        /// 10000 ms timeout, and the finally block disconnects in every case.
        /// </summary>
        private bool DoFTP(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                if (_FTP != null)
                {
                    _FTP = null;
                }
                _FTP = new FTP(_URL);
                _FTP.Port = _PORT;
                _FTP.ConnectionTimeout = 10000;

                if (!_FTP.Connect(_USER, _PASS))
                {
                    return false;
                }

                if (!_FTP.ChangeDirectory("logfiles"))
                {
                    return false;
                }

                return this.UploadFile(path);
            }
            finally
            {
                _FTP.Disconnect();
            }
        }

        /// <summary>
        /// Sends a GET to the _CGI template filled with the program tag, the MAC address and the
        /// zip's file name.
        /// </summary>
        private bool DoCGI(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // Colons are stripped from the MAC address, so "AA:BB:CC:DD:EE:FF" becomes
            // "AABBCCDDEEFF" as the second argument.
            return NetworkUtility.HttpSendGetMethod(string.Format(_CGI, "MelteRex", Utility.GetMacAddress().Replace(":", ""), Path.GetFileName(path))
                    , _AUTHUSER, _AUTHPASS, true);
        }

        /// <summary>
        /// Returns false when the file is gone or when anything throws. The local zip is deleted
        /// only after SendFile reports success.
        /// </summary>
        private bool UploadFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }

                var res = false;
                using (var file = File.OpenRead(path))
                {
                    res = _FTP.SendFile(file, path);
                    file.Close();
                }

                if (res)
                {
                    this.DeleteFile(path);
                }

                return res;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Empty paths and missing files are ignored, so callers may call this without checking.
        /// </summary>
        private void DeleteFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

        }

        /// <summary>
        /// Builds "&lt;program&gt;_&lt;device&gt;_&lt;timestamp&gt;.zip" under AppPath and adds
        /// each error file that exists, stored under its bare file name. When none exists, the
        /// archive is deleted and an empty string is returned. Exceptions are shown and also give
        /// an empty string.
        /// </summary>
        private string MakeZip()
        {
            try
            {
                //送信先のプログラム名＋IMEI＋送信日時を作る
                var xpath = $"{Utility.GetProgramName()}_{Utility.GetDeviceNo()}_";
                // The timestamp comes out as yyyy_MMdd_HHmmss with zero padding, for example
                // 4-digit year, underscore, month and day, underscore, then hours, minutes and
                // seconds.
                var time = DateTime.Now;
                //送信日時を作る
                var sendTime = $"{time.Year.ToString("0000")}_{time.Month.ToString("00")}{time.Day.ToString("00")}_{time.Hour.ToString("00")}{time.Minute.ToString("00")}{time.Second.ToString("00")}";
                xpath += $"{sendTime}.zip"; //送信するFTPファイルを決める
                                            //送信したいログファイルを提示する
                xpath = Path.Combine(AppPath, xpath);

                //保存
                var res = false;
                // Update mode opens the archive if it exists or creates it otherwise.
                using (var zip = ZipFile.Open(xpath, ZipArchiveMode.Update))
                {
                    // One existing file is enough to keep the archive.
                    foreach (var path in _ErrorTextList)
                    {
                        // 一つでもログファイルがあればOK
                        if (File.Exists(path))
                        {
                            zip.CreateEntryFromFile(path, Path.GetFileName(path), CompressionLevel.Optimal);
                            res = true;
                        }
                    }
                }
                // ログファイルが一つも無いので破棄
                if (!res)
                {
                    DeleteFile(xpath);
                    return string.Empty;
                }

                return xpath;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return String.Empty;
            }
        }
        #endregion

        #region static private member variables

        /// <summary>
        /// These settings are read once from the Settings\Support registry key, and the third
        /// argument is the default used when the value is absent.
        /// </summary>
        private static readonly string _BASEURL = RegistryMgr.GetValue<string>(@"Settings\Support", "LogServer", "logs.example");
        private static readonly int _PORT = RegistryMgr.GetValue<int>(@"Settings\Support", "LogFTPPort", 10021);
        private static readonly string _USER = "<FTP_USER>";
        private static readonly string _PASS = "<FTP_PASSWORD>";

        private static readonly string _AUTHUSER = "<AUTH_USER>";
        private static readonly string _AUTHPASS = "<AUTH_PASSWORD>";

        /// <summary>
        /// The template's {0}, {1} and {2} receive the program tag, the MAC address and the zip
        /// file name in DoCGI.
        /// </summary>
        private static readonly string _BASECGIURL = RegistryMgr.GetValue<string>(@"Settings\Support", "LogCGIURL", "http://logs.example/cgi-bin3/sendmailx.cgi?TYPE={0}&SN={1}&NAME={2}");

        private static readonly string _MANAGEURL = RegistryMgr.GetValue<string>(@"Settings\Support", "LogManageURI", "http://logs.example/support/logfiles/manage.xml");
        /// <summary>
        /// Local copy of the management XML; DoLogUpload deletes it after each run.
        /// </summary>
        private static readonly string _MANAGEFILE = Path.Combine(ConstantData.AppDownloadPath, "manage.xml");


        private static readonly string AppPath = Path.Combine(ConstantData.AppDownloadPath, ConstantData.AppPath);
        /// <summary>
        /// Only these two files are collected into the upload zip.
        /// </summary>
        private static readonly string[] _ErrorTextList = { Path.Combine(AppPath, "error.txt"), Path.Combine(AppPath, "error1.txt") };
        #endregion

        internal class XmlTool
        {
            #region 管理XMLファイルから情報を取得する
            /// <summary>
            /// 管理XMLファイルから情報を取得する
            /// </summary>
            /// <param name="xmlFilePath">配置情報XMLファイルのパス</param>
            /// <returns>配置情報</returns>
            public static bool GetSiteInfo(string xmlFilePath, ref string url, ref string cgi)
            {
                // An empty path returns false without touching url or cgi. Otherwise both are
                // reset to null so that a failed parse cannot return earlier values.
                if (string.IsNullOrEmpty(xmlFilePath))
                {
                    return false;
                }

                url = null;
                cgi = null;

                try
                {
                    Xml.XmlDocument document = new Xml.XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched.
                    document.XmlResolver = null;
                    document.Load(xmlFilePath);

                    // Only Site elements under SiteInformation whose Protocol attribute is "FTP"
                    // are read. Non-empty URL and CGI children overwrite earlier ones, so the last
                    // matching site wins.
                    var nodes = document.SelectNodes("/SiteInformation/Site");
                    foreach (Xml.XmlNode siteNode in nodes)
                    {
                        var protocol = string.Empty;
                        if (siteNode.Attributes != null)
                        {
                            protocol = siteNode.Attributes["Protocol"].Value;
                            if (protocol != "FTP")
                            {
                                continue;
                            }


                            // サイトXMLをパースする
                            for (int i = 0; i < siteNode.ChildNodes.Count; i++)
                            {
                                Xml.XmlNode node = siteNode.ChildNodes[i];

                                switch (node.Name)
                                {
                                    //URL情報
                                    case "URL":
                                        if (string.IsNullOrEmpty(node.InnerText))
                                        {
                                            continue;
                                        }
                                        url = node.InnerText;
                                        continue;
                                    case "CGI":
                                        if (string.IsNullOrEmpty(node.InnerText))
                                        {
                                            continue;
                                        }
                                        cgi = node.InnerText;
                                        continue;
                                }
                            }

                        }
                    }
                }
                catch (Xml.XmlException)
                {
                    // Malformed XML counts as "no site info".
                    return false;
                }

                // Both values are required; a site with only one of them gives false.
                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(cgi))
                {
                    return false;
                }
                return true;
            }
            #endregion
        }
    }
}
