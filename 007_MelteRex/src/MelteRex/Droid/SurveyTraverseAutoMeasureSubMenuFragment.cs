/*
 * Offers two automatic traverse options from a list. Both require the view's CheckTraverseNumH to
 * pass, and that check is false when no view exists. All calls the view's DoAutoAll and opens
 * SurveyTraverseAutoMeasureFragment, which runs the measuring loop itself. Half runs on a
 * background task under a progress dialog. It suppresses prism-locked events around the view's
 * DoAutoHalf and a 2 second wait, then dismisses the dialog and finishes the fragment. On a
 * failure it re-enables the events and shows the error instead.
 */
using System;
using System.Threading.Tasks;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 測定サブメニューの画面
    /// </summary>
    public class SurveyTraverseAutoMeasureSubMenuFragment : BaseFragment
    {
        /// <summary>
        /// OnCreateInstanceのオーバーライド
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyTraverseAutoMeasureSubMenuView(GlobalData.SurveyTranverseLogic, GlobalData.TSControl);
        }

        /// <summary>
        /// リスト上アイテムクリック
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var instance = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;

                if (instance != null)
                {
                    // All is only a starting value; the switch runs only when GetMenuItem resolves
                    // the clicked item.
                    var menuKey = SurveyTraverseAutoMeasureSubMenuView.MenuItem.All;
                    if (SelectItemData.GetMenuItem(instance, ref menuKey))
                    {
                        switch (menuKey)
                        {
                            case SurveyTraverseAutoMeasureSubMenuView.MenuItem.All:
                                if (CheckTraverseNumH() == false)
                                {
                                    return;
                                }

                                // ProgressではAutoの処理を実行しない
                                SurveyTraverseAutoMeasureSubMenuView internalView = this.Instance as SurveyTraverseAutoMeasureSubMenuView;
                                if (internalView != null)
                                {
                                    internalView.DoAutoAll();
                                }

                                // The auto-measure fragment opens even when the view cast fails
                                // and DoAutoAll is skipped.
                                base.StartFragment(typeof(SurveyTraverseAutoMeasureFragment));
                                break;

                            case SurveyTraverseAutoMeasureSubMenuView.MenuItem.Half:
                                if (CheckTraverseNumH() == false)
                                {
                                    return;
                                }

                                Progress = new CustomProgressDialog(this.Activity);
                                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                                Progress.Show(this.DoAutoHalf);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Returns false when Instance is not the sub-menu view, which blocks both menu actions.
        /// </summary>
        private bool CheckTraverseNumH()
        {
            SurveyTraverseAutoMeasureSubMenuView internalView = this.Instance as SurveyTraverseAutoMeasureSubMenuView;

            if (internalView != null)
            {
                return internalView.CheckTraverseNumH();
            }
            return false;
        }

        /// <summary>
        /// 半自動の処理
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private void DoAutoHalf()
        {
            try
            {
                // The inner catch handles DoAutoHalfMain failures inside the task and reports them
                // on the dispatcher. The outer catch only covers starting the task.
                Task.Run(async () =>
                {
                    try
                    {
                        await DoAutoHalfMain();
                    }
                    catch (Exception ex)
                    {
                        (this.Instance as SurveyTraverseAutoMeasureSubMenuView)?.SetEnablePrismLockedEvent(true);
                        this.Dispatcher.Invoke(() =>
                        {
                            Progress?.Dismiss();
                            MesBox.ShowUnexpected(ex);
                        });
                        return;
                    }

                    // On success, the dialog is dismissed and the fragment finished on the
                    // dispatcher thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        Progress?.Dismiss();
                        this.FinishFragmentEx();
                    });
                });
            }
            catch (Exception ex)
            {
                Progress?.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 半自動の処理
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private async Task DoAutoHalfMain()
        {
            SurveyTraverseAutoMeasureSubMenuView internalView = this.Instance as SurveyTraverseAutoMeasureSubMenuView;
            if (internalView != null)
            {
                internalView.SetEnablePrismLockedEvent(false);

                internalView.DoAutoHalf();

                // Prism-locked events stay suppressed for 2 seconds after DoAutoHalf returns,
                // before they are re-enabled.
                await Task.Delay(2000);
            }

            // If the view is missing, the null-conditional makes this a no-op.
            internalView?.SetEnablePrismLockedEvent(true);
        }
    }
}
