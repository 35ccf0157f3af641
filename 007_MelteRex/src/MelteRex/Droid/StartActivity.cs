/*
 * Main entry activity. After base setup it connects the message boxes to the device's alert,
 * confirm and toast dialogs, prepares the assert file, and opens the main menu fragment.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// ｱﾌﾟﾘﾒｲﾝ画面クラス
    /// </summary>
    public class StartActivity : BaseActivity
    {
        /// <summary>
        /// Set on the first license exception so later ones show no message.
        /// </summary>
        private bool IsShowError;

        public override string ApplicationTitle => AppResources.CommonMenu_Application;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // MesBox is set up before the main menu fragment starts, so messages raised there
                // have dialogs to use.
                base.OnCreate(bundle);

                //  MessageBox初期化
                MesBox.Initialize(SiteMeasure.Device.ShowAlertDialog, SiteMeasure.Device.ShowConfirmDialog, SiteMeasure.Device.ShowToastDialog);
                Utility.InitAssertFile();

                StartFragment(bundle, typeof(MainMenuTSFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Shows the driver initialization error only the first time it is raised; later calls do
        /// nothing.
        /// </summary>
        private async void driverManager_LicenseException(object sender, Exception ex)
        {
            //エラーは一回のみ表示し、終了とする
            if (!IsShowError)
            {
                IsShowError = true;
                await MesBox.ShowErrorAsync("Brimeto Driverの初期化に失敗しました。");
            }
        }
    }
}
