/*
 * Opens the site settings menu and sends each picked menu entry to its own settings fragment.
 * AppSettMainActivity starts AppSettMainFragment as its first screen, and its title comes from
 * AppResources. The fragment turns a clicked list row into an AppSettMainView.MenuItem value
 * through SelectItemData.GetMenuItem. A switch then picks the fragment type to start. Each handler
 * catches its own exceptions and reports them through MesBox.ShowUnexpected.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 現場設定 - MainActivity
    /// </summary>
    public class AppSettMainActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーション名称
        /// ※Overrideしてタイトルバーとします
        /// </summary>
        public override string ApplicationTitle => AppResources.MainMenu_Utility_AppSett;

        /// <summary>
        /// 作成時処理
        /// </summary>
        /// <param name="bundle">保存対象</param>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // base.OnCreate runs first, so the activity is set up before any fragment is
                // started on it.
                base.OnCreate(bundle);
                // AppSettMainFragment is the first screen, and the saved bundle is passed along
                // with it.
                StartFragment(bundle, typeof(AppSettMainFragment));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 現場設定 - フラグメント
    /// </summary>
    public class AppSettMainFragment : BaseFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettMainView();
        }

        /// <summary>
        /// アイテムクリック処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントオブジェクト</param>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // as gives null instead of throwing when the clicked item is not a ViewDetail, and
                // that null still goes on to GetMenuItem.
                var item = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // A ref argument must be definitely assigned, so Measbasic is the starting value.
                // The switch only runs when GetMenuItem returns true.
                var viewItem = AppSettMainView.MenuItem.Measbasic;
                if (SelectItemData.GetMenuItem(item, ref viewItem))
                {
                    switch (viewItem)
                    {
                        case AppSettMainView.MenuItem.Stakeout:
                            StartFragment(typeof(AppSettStakeoutFragment));
                            break;
                        case AppSettMainView.MenuItem.FormCtrl:
                            StartFragment(typeof(AppSettFormCtrlFragment));
                            break;
                        case AppSettMainView.MenuItem.Slope:
                            StartFragment(typeof(AppSettSlopeFragment));
                            break;
                        case AppSettMainView.MenuItem.XSection:
                            StartFragment(typeof(AppSettXSectionFragment));
                            break;
                        case AppSettMainView.MenuItem.InitStation:
                            StartFragment(typeof(AppSettStationFragment));
                            break;
                        case AppSettMainView.MenuItem.LockAndGo:
                            StartFragment(typeof(AppsettLockAndGoFragment));
                            break;
                        case AppSettMainView.MenuItem.Measbasic:
                            StartFragment( typeof(AppSettBasicMeasureSubMenuFragment));
                            break;
                        case AppSettMainView.MenuItem.ScannerSettings:
                            // Scanner settings and common survey settings open the Survey
                            // fragments rather than an AppSett one.
                            StartFragment(typeof(SurveyScanSettingsTabFragment));
                            break;
                        case AppSettMainView.MenuItem.SurveySurveyCommonSettings:
                            StartFragment(typeof(SurveySurveyCommonSettingsFragment));
                            break;
                        case AppSettMainView.MenuItem.AutoFocusSettings:
                            StartFragment(typeof(AppSettAutoFocusFragment));
                            break;
                        case AppSettMainView.MenuItem.DemoTagSettings:
                            StartFragment(typeof(AppSettDemoTagFragment));
                            break;
                        // Any menu value not listed leaves the current screen as it is.
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors from either the lookup or the navigation are reported here, so a failed
                // click does not end the activity.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
