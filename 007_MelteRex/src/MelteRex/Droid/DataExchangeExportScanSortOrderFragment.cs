/*
 * Sort-order page inside the export sort tabs. On OK it runs the base handling, then under a
 * progress dialog sets IsRecode on the parent tab fragment and closes itself. OnDoWork writes the
 * view's parameters only while that flag is set, so the flag is what joins the OK press to the
 * write. The view's Invalidate event is forwarded to the fragment's Invalidate.
 */
#region

using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

#endregion

namespace MelteRex.Droid
{
    public class DataExchangeExportScanSortOrderFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var view = new DataExchangeExportScanSortOrderView();
            // A lambda, so the fragment's Invalidate runs each time the view raises the event.
            view.Invalidate += () => Invalidate();
            return view;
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
                Progress.Show(DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The dialog is dismissed on both the success path and the failure path. If the parent is
        /// not a BaseTabFragment, the flag stays unset and OnDoWork writes nothing.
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
        /// The flag lives on the shared parent, which the sort-type page also sets. An OK on either
        /// page therefore makes both pages write their parameters here.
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
                        var view = Instance as DataExchangeExportScanSortOrderView;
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
