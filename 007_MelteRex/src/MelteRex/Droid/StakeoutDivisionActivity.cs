using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標分割Activityクラスです
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        MainLauncher = false,
        ConfigurationChanges = ConfigChanges.Keyboard
            | ConfigChanges.KeyboardHidden
            | ConfigChanges.Orientation
#if (__ANDROID_26__)
            | ConfigChanges.ScreenLayout
#endif
    )]
    [Register("MelteRex.Droid.StakeoutDivisionActivity")]
    public class StakeoutDivisionActivity : BaseActivity
    {


        /// <summary>
        /// アプリケーションタイトルを取得する
        /// </summary>
        public override string ApplicationTitle
        {
            get { return AppResources.MainMenu_Stakeout_Division; }
        }

        /// <summary>
        /// Called when the activity is starting.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // 画面遷移を開始する
                this.StartFragment(bundle, typeof(StakeoutDivisionSubMenuFragment));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Perform any final cleanup before an activity is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                GlobalData.ZoomRangeLocal = null;

                base.OnDestroy();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
