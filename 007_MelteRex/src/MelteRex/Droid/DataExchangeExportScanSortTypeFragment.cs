/*
 * Sort-type page inside the export sort tabs, built the same way as the sort-order page. On OK it
 * runs the base handling, then under a progress dialog sets IsRecode on the parent tab fragment
 * and closes itself. OnDoWork writes the view's parameters only while that flag is set, and
 * because the sort-order page sets the same flag, an OK on either page leads both to write.
 */
#region

using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

#endregion

namespace MelteRex.Droid
{
    public class DataExchangeExportScanSortTypeFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Unlike the sort-order page, this view has no Invalidate forwarding.
            return new DataExchangeExportScanSortTypeView();
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // OKボタン
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // 進捗ダイアログ
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressCreating;
                // The dialog's Show takes DoWork as a delegate, so the close happens under the
                // progress dialog.
                Progress.Show(DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The dialog is dismissed on both the success path and the failure path. If the parent is
        /// not a BaseTabFragment, no flag is set.
        /// </summary>
        private void DoWork()
        {
            try
            {
                // 設定変更するか確認用
                if (ParentFragment != null)
                {
                    var parent = ParentFragment as BaseTabFragment;
                    if (parent != null)
                        parent.IsRecode = true;
                }

                // 終了処理も兼ねて
                FinishFragmentEx(null);

                // ダイアログを閉じる
                Progress.Dismiss();
            }
            catch (Exception ex)
            {
                // ダイアログを閉じる
                Progress.Dismiss();
                
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Writes only when a BaseTabFragment parent exists and its IsRecode flag is set. Leaving
        /// the tabs without OK on either page writes nothing.
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // バックグラウンドで書込するなら此処で書く
                if (ParentFragment != null)
                {
                    var parent = ParentFragment as BaseTabFragment;
                    if (parent != null && parent.IsRecode)
                    {
                        var view = Instance as DataExchangeExportScanSortTypeView;
                        if (view != null)
                        {
                            // 書き込む前にここで設定して
                            view.WriteParameter();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
