/*
 * Demo settings controller. Clicking DemoLicense opens UtilityDemoFragment, but only after the
 * awaited total station connection check returns true. OnDoWork initializes the AppSettDemoView.
 * The click handler is async void, so the try also covers failures that occur after the await.
 */
using System;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using Android.Widget;
using AdapterView = Android.Widget.AdapterView;

namespace MelteRex.Droid
{
    /// <summary>
    /// アプリケーション設定デモビューコントローラークラス
    /// </summary>
    public class AppSettDemoFragment : BaseInitSettFragment
    {
        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new AppSettDemoView();
        }

        /// <summary>
        /// 選択
        /// </summary>
        protected override async void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try 
            {
                var selectedItem = (CustomFragmentAdapter.GetItem(sender, e) as ViewDetail);

                // This is the starting value for the ref argument. It matters only if GetMenuItem
                // succeeds.
                var viewEnum = AppSettDemoView.MenuItem.DemoLicense;
                // When GetMenuItem returns false, the click is ignored.
                if (SelectItemData.GetMenuItem(selectedItem, ref viewEnum))
                {
                    switch (viewEnum)
                    {
                        // デモデータ選択画面
                        case AppSettDemoView.MenuItem.DemoLicense:
                            // トータルステーション接続確認
                            if (await this.GlobalData.CheckConnectedTS())
                            {
                                // Reached only when CheckConnectedTS returns true; on false the
                                // click ends without navigating. It uses StartFragmentEx, not
                                // StartFragment.
                                this.StartFragmentEx(typeof(UtilityDemoFragment));
                            }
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
        /// ビュー初期化処理
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                var instance = Instance as AppSettDemoView;
                // A null cast result means the view is not an AppSettDemoView, and initialization
                // is skipped.
                if (instance != null)
                {
                    // ビューの初期化
                    instance.DoWork();
                }
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }
    }
}
