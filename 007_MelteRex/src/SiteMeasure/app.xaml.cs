/*
 * Starts the application: it sizes captured images from the screen work area, then either runs a
 * licence-only mode or brings up the main window. With /Mode:License only the licence dialog is
 * shown. Otherwise the sensor driver must initialise and a single-instance mutex must be acquired
 * before Device is shown as the main window. A failure at either step shuts down through Close,
 * which releases the mutex only if it was acquired.
 */
namespace SiteMeasure
{
    using ProjectSally.Sde;
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using ObveDex.Mobile.App;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const string MutexName = "http://www.vendor.example/applications/sitemeasure";
        private static Mutex _mutex = new Mutex(false, MutexName);
        private static bool _hasHandle = false;
        public static string RootDir { get; set; } = "";

        public const string BuildExtension = "";

        /// <summary>
        /// ApplicaionCpontext
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 画像サイズ
            double ww = SystemParameters.WorkArea.Width / 2 - 64;
            // Half the work-area width minus 64, less 5%, with a 4:3 height. A 1920-wide work area
            // gives ww = 896, a width of 851.2 and a height of 638.4.
            CaptureImageWidth = ww - (ww * 0.05);
            CaptureImageHeight = CaptureImageWidth * 0.75;


            // 起動オプション
            bool isLicenseHandl = false;
            foreach (string arg in e.Args)
            {
                // Matched exactly and case-sensitively. This mode returns before the driver, the
                // mutex or the main window are touched.
                if (arg == "/Mode:License")
                {
                    isLicenseHandl = true;
                }
            }

            if (isLicenseHandl == true)
            {
                LicenseCheck();

                return;
            }

            // When the driver fails to start, a second, elevated copy is launched in licence mode
            // and this one closes; nothing is retried in this process.
            if (ObveDex.Mobile.Communications.SensorManagerTS.InitDriver(null) == false)
            {
                try
                {
                    // Relaunches this executable (SiteMeasure.exe; the assembly's location is its
                    // .dll) with the "runas" verb so the licence mode runs elevated; a refused
                    // elevation prompt throws and is swallowed.
                    ProcessStartInfo psi = new ProcessStartInfo(Environment.ProcessPath)
                    {
                        UseShellExecute = true,
                        Verb = "runas",
                        Arguments = "/Mode:License"
                    };
                    Process.Start(psi);
                }
                catch (Exception)
                {
                }

                App.Close();
                return;
            }

            try
            {
                // A zero timeout tests ownership without waiting. An abandoned mutex, left by a
                // process that ended while holding it, still counts as acquired.
                _hasHandle = _mutex.WaitOne(0, false);
            }
            catch (AbandonedMutexException)
            {
                _hasHandle = true;
            }

            if (_hasHandle == false)
            {
                MessageBox.Show("このアプリケーションは多重起動できません。", "エラー", MessageBoxButton.OK, MessageBoxImage.Hand);
                App.Close();
                return;
            }

            SdeManager.Init();

            var window = new Device();
            MainWindow = window;
            MainWindow.Show();
        }

        private void LicenseCheck()
        {
            ProjectSally.View.LicenseView license = new ProjectSally.View.LicenseView();
            license.ShowDialog();
        }

        public static double CaptureImageWidth { get; private set; }
        public static double CaptureImageHeight { get; private set; }

        public static void Close()
        {
            // Mutex ownership belongs to a thread, so Close must run on the startup thread that
            // acquired it.
            if (_hasHandle == true)
            {
                _mutex.ReleaseMutex();
                _mutex.Close();
            }

            Current.Shutdown();
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
        }
    }
}
