/*
 * Result screen of the traverse calculation, built on the traverse logic and GlobalData.TSControl.
 * OnStart hides Back, takes the OK caption from the view, and shows re-measure only when the
 * view's IsReMeasure is set. OK disables itself and lets the view's DoWork choose the next page.
 * For the two 2R result pages it rotates through DoRotate and opens the 2R measurement. For the
 * Tro 2R page it returns to the check-settings tab and runs DoTurnToR in a background task behind
 * a progress dialog. A row tap or the popup's detail item opens the measurement-point detail
 * screen for that row.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック]道路計算結果
    /// </summary>
    public class SurveyTraverseResultFragment : BaseFragment
    {
        /// <summary>
        /// This is the row last tapped or long-pressed, and both detail paths read it. It is null
        /// when the row is not a ViewDetail, and then no detail screen opens.
        /// </summary>
        private ViewDetail SelectData { get; set; }

        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyTraverseResultView(GlobalData.SurveyTranverseLogic, GlobalData.TSControl);
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // 親クラス呼び出し
                base.OnStart();

                VisibleButtonBack = false;

                // OKボタン
                VisibleButtonOK = true;
                // OK is re-enabled on each start, because a press disables it and only a failed
                // DoRotate turns it back on.
                EnabledButtonOK = true;
                var viewModel = Instance as SurveyTraverseResultView;
                ButtonOKCaption = viewModel.ButtonOKCaption;


                // ボタン(左ボタン)
                VisibleButtonLeft = viewModel.IsReMeasure;
                ButtonLeftCaption = AppResources.CommonCaption_ReMeasure;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // 親クラス呼び出し
                base.OnButtonOKClick(sender, e);

                // OK stays disabled on every path except a failed DoRotate. This includes a DoWork
                // result that matches no case below.
                EnabledButtonOK = false;

                var viewModel = Instance as SurveyTraverseResultView;
                if (viewModel != null)
                {
                    var ret = viewModel.DoWork();
                    // Any page value other than the three cases leaves the switch with no
                    // navigation.
                    switch (ret)
                    {
                        case TraversePage.追随2R計算結果画面:
                        case TraversePage.自動測定2R結果画面:
                            {
                                // ビジュアル初期化
                                if (!viewModel.DoRotate())
                                {
                                    EnabledButtonOK = true;  // delayedできないので排他処理
                                    return;
                                }
                                // 2Rの測定へ
                                ParcelableData data = new ParcelableData();
                                data.Bool = true;
                                StartFragmentEx(typeof(SurveyTraverse2RLMeasureFragment), data);
                            }
                            break;
                        case TraversePage.自動測定Tro2R計算結果画面:
                            // The callback given to BackToFragmentEx creates the progress dialog
                            // and hands it DoTrunToR. DoTrunToR starts its own Task, so the
                            // instrument turn runs off the calling thread.
                            BackToFragmentEx(typeof(SurveyTraverseConformPrmTabFragment), () =>
                            {
                                this.Progress = new CustomProgressDialog(this.Activity);
                                // 測定中ダイアログ表示
                                this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                                // ダイアログ表示
                                this.Progress.Show(DoTrunToR);
                            });
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「再測」ボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                // 測定設定へ画面遷移
                base.StartFragmentEx(typeof(SurveyTraverseReMeeasureSettingsFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// リストアイテム選択時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント時の引数</param>
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                SelectData = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // A plain tap goes straight to the same handler as the popup's detail item,
                // without showing a menu.
                this.ItemMenuClick_DetailResults(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// リストアイテムのポップアップメニュークリック時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                SelectData = CustomFragmentAdapter.GetItem(ListView, sender) as ViewDetail;

                CustomPopupMenu menu = new CustomPopupMenu(this.Activity, sender);
                // The same PopupMenu list from the view is shown for every row. Which row was
                // pressed is known only through SelectData.
                menu.Show(SetPopupMenuClick(Instance.PopupMenu), false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュー アイテム クリック時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // 親クラス呼び出し
                base.OnPopupMenu_ItemClick(sender, e);

                // item starts at zero and is used only when GetMenuItem succeeds. DetailResults is
                // the only item handled.
                SurveyTraverseResultView.PopupMenuItem item = 0;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    if (item == SurveyTraverseResultView.PopupMenuItem.DetailResults)
                    {
                        // 計算結果詳細へ画面遷移
                        ItemMenuClick_DetailResults(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [計算結果詳細]メニュー クリック 時の処理(計測点詳細画面に遷移)
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_DetailResults(object sender, EventArgs e)
        {
            try
            {
                var viewModel = Instance as SurveyTraverseResultView;
                if (SelectData != null && viewModel != null)
                {
                    // The list index is offset by viewModel.Count, so the first Count rows give a
                    // negative index and open nothing. For example, with Count 3, list index 5
                    // opens detail index 2, while list index 2 gives -1 and is ignored.
                    int index = GetSelectedIndex(SelectData, Instance.ViewList);
                    ParcelableData data = new ParcelableData();
                    data.Index = index - viewModel.Count;
                    if(data.Index >= 0)
                    {
                        // The detail screen receives the current station's ID together with the
                        // offset index.
                        data.ID = viewModel.CurrentStation.StationID;
                        StartFragment(typeof(DataEditTraverseMeasurePointDetailFragment), data);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region メソッド(private)

        private void DoTrunToR()
        {
            // Task.Run moves the turn off the calling thread. The dismissal comes back through the
            // Dispatcher, and the null-conditional skips it when Progress is null.
            Task.Run(() =>
            {
                // DoTrunToRMain catches its own exceptions, so the dismissal after it still runs
                // when DoTurnToR throws.
                DoTrunToRMain();
                this.Dispatcher.Invoke(() =>
                {
                    this.Progress?.Dismiss();
                });
            });
        }

        private void DoTrunToRMain()
        {
            try
            {
                var viewModel = Instance as SurveyTraverseResultView;
                if (viewModel != null)
                {
                    viewModel.DoTurnToR();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

    }
}
