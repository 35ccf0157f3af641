/*
 * Shows whether the product is licensed and lets the user license it. On load and after each
 * attempt, SensorManagerTS.InitDriver(null) runs on a worker thread, a true result counts as
 * licensed, and the status text, colour and button state are posted back to the UI thread. A click
 * adds a product license for the application ID in VersionControl, downloads the license online,
 * and only then rechecks, so the recheck sees the new license.
 */
using Logicross;
using ObveDex.Mobile.Communications;
using System;
using System.Windows;
using System.Windows.Media;

namespace ProjectSally.View
{
    /// <summary>
    /// LicenseView.xaml の相互作用ロジック
    /// </summary>
    public partial class LicenseView : Window
    {
        // バージョン管理
        const string VersionControl = "<LICENSING_APPLICATION_ID>";

        public LicenseView()
        {
            InitializeComponent();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitDriver runs off the UI thread to keep the window responsive, so the labels are
            // updated through the Dispatcher, as WPF controls may only be touched by their owning
            // thread.
            await System.Threading.Tasks.Task.Run(() =>
            {
                var result = SensorManagerTS.InitDriver(null);

                // UIスレッドでアクセスする 
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LicenseInformation.Text = result ? "ライセンス認証済" : "ライセンス未認証";
                    LicenseInformation.Foreground = result ? Brushes.Lime : Brushes.Red;
                    // The button stays enabled only while unlicensed.
                    LicensingButton.IsEnabled = !result;
                }));
            });
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            LicenseInformation.Text = "ライセンス認証中...";
            LicenseInformation.Foreground = Brushes.Black;
            // Disabling the button first stops a second click from starting a parallel attempt
            // while this one runs.
            LicensingButton.IsEnabled = false;

            await System.Threading.Tasks.Task.Run(() =>
            {
                // 指定のメールアドレスでライセンスを追加
                try 
                { 
                    AddProductLicense(); 
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                // ライセンスをオンラインから更新
                try
                {
                    // Each step is logged on its own, so a failure while adding the license still
                    // lets the download and the recheck run.
                    LicenseOnline();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                var result = SensorManagerTS.InitDriver(null);

                // UIスレッドでアクセスする 
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LicenseInformation.Text = result ? "ライセンス認証済" : "ライセンス未認証";
                    LicenseInformation.Foreground = result ? Brushes.LimeGreen : Brushes.Red;
                    LicensingButton.IsEnabled = !result;
                }));
            });
        }

        // 指定したユーザー名でトライアル・ライセンスを追加し、ライセンスファイルを更新
        public void AddProductLicense()
        {
            try
            {
                Brimeto.Licensing.V1.ILicensing licensing = Brimeto.Licensing.LicensingFactory.CreateV1Licensing();

                licensing.AddProductLicense("license@vendor.example", "<LICENSING_PASSWORD>", VersionControl, licensing.SerialNumber.Serial);
            }
            catch (Exception ex) when (!ex.Message.Contains("Maximum number of allowed trials already used."))
            {
                throw;
            }
        }

        // ライセンスをオンラインから更新
        public void LicenseOnline()
        {
            Brimeto.Licensing.LicensingFactory.CreateV1Licensing().DownloadLicense();
        }
    }
}
