/*
 * Submenu controller for the basic measurement settings. A list click is turned into a MenuItem
 * value. The edit item sets GlobalData.IsMeasureEditable and opens MeasureItemSetTabFragment right
 * away. The basic-setting item creates a progress dialog and hands DoWork to it; DoWork opens
 * AppSettBasicMeasureFragment and then dismisses that same Progress instance, so the two steps
 * depend on the shared Progress property.
 */
using System;
using System.Threading.Tasks;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using Android.Widget;
using AdapterView = Android.Widget.AdapterView;

namespace MelteRex.Droid
{
    /// <summary>
    /// 基本（測定）設定サブメニュービューコントローラークラス
    /// </summary>
    public class AppSettBasicMeasureSubMenuFragment : BaseFragment
    {
        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new AppSettBasicMeasureSubMenuView();
        }

        /// <summary>
        /// 選択
        /// </summary>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try 
            {
                var selectedItem = (CustomFragmentAdapter.GetItem(sender, e) as ViewDetail);

                // This is only the starting value for the ref argument. The switch runs only when
                // GetMenuItem returns true; otherwise the click does nothing.
                var viewEnum = AppSettBasicMeasureSubMenuView.MenuItem.EditMeasureItem;
                if (SelectItemData.GetMenuItem(selectedItem, ref viewEnum))
                {
                    switch (viewEnum)
                    {
                        // 測定項目の編集
                        case AppSettBasicMeasureSubMenuView.MenuItem.EditMeasureItem:
                            // The flag is set before StartFragment, so it is already true when the
                            // edit screen is started.
                            GlobalData.IsMeasureEditable = true;
                            StartFragment(typeof(MeasureItemSetTabFragment));
                            break;
                        // 基本（測定）設定
                        case AppSettBasicMeasureSubMenuView.MenuItem.BasicSetting:
                            // 進捗ダイアログを表示してスレッド起動
                            Progress = new CustomProgressDialog(Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;
                            // Show receives DoWork, and DoWork is responsible for dismissing this
                            // dialog.
                            Progress.Show(DoWork);
                            break;
                        // else
                        default:
                            break;
                    }
                }
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        /// <summary>
        /// This is async void, so callers cannot observe its failures. Every exception is caught
        /// here, and the dialog is dismissed before the error is shown.
        /// </summary>
        private async void DoWork()
        {
            try
            {
                // StartFragment runs inside Task.Run on a thread-pool thread. The await resumes
                // only after it returns.
                await Task.Run(() =>
                {
                    //　基本（測定）設定
                    StartFragment(typeof(AppSettBasicMeasureFragment));
                });

                // Dismissal goes through Dispatcher.Invoke and happens only after the task has
                // finished.
                Dispatcher.Invoke(() =>
                {
                    // ダイアログを閉じる
                    Progress.Dismiss();
                });
            }
            catch (Exception Ex)
            {
                // ダイアログを閉じる
                Progress.Dismiss();

                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }
    }
}
