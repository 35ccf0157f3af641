/*
 * Runs a data import. The launching screen passes an import way as an int in the parcel, and that
 * value is cast onto the view. OK opens a progress dialog whose DoWork runs the view's import on a
 * worker thread. Errors gathered by the view are handed to an error screen through
 * GlobalData.IOErrorInfo. With no errors, a successful import finishes the module. A popup menu
 * lets the user pick the import folder, and the picker's result comes back through
 * OnActivityResult.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using System;

namespace MelteRex.Droid
{
    public class DataExchangeImportFragment : BaseFragment
    {
        /// <summary>
        /// Set when the folder menu item opens a picker. OnActivityResult passes results to it
        /// while it is not null.
        /// </summary>
        private FolderBrowserDialog _folderBrowser = null;

        #region Override method

        //-------------------------------------------------------------------------
        //  インスタンスの生成は各クラブで実装してください.
        //-------------------------------------------------------------------------
        protected override BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            //-------------------------------------------------------------------------
            //  当クラスのインスタンスを返す必要があります。
            //-------------------------------------------------------------------------
            var view = new ObveDex.Mobile.App.DataExchangeImportView(GlobalData.DataCenter);
            // Redraw requests raised by the view refresh the fragment.
            view.Invalidate += () =>
            {
                Invalidate();
            };
            return view;
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = this.GetParcelableExtraEx();
                var view = this.Instance as ObveDex.Mobile.App.DataExchangeImportView;
                if (this.ParcelableData != null && view != null)
                {
                    // A C# enum cast accepts any int, so the value is stored exactly as passed,
                    // even if it matches no Import_Way member.
                    view.ImportWay = (ObveDex.Mobile.App.DataExchangeImportView.Import_Way)this.ParcelableData.Int;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                this.VisibleButtonOK = true;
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
                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressCreating;
                // The import itself runs in DoWork once the dialog is shown.
                this.Progress.Show(DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // ダイアログが表示された段階で呼ばれる
        private async void DoWork()
        {
            try
            {
                ObveDex.Mobile.App.DataExchangeImportView dataExportView = this.Instance as ObveDex.Mobile.App.DataExchangeImportView;
                if (dataExportView != null)
                {
                    bool ret = false;
                    // The import runs on a thread-pool thread. ret is written inside the lambda
                    // and read only after the await has completed.
                    await System.Threading.Tasks.Task.Run(async () =>
                    {
                        ret = await dataExportView.DoWork();
                    });
                    this.Progress.Dismiss();
                    // The error list wins over the result. If the view listed any errors, the
                    // error screen opens even when ret is true, and the module does not finish.
                    if (dataExportView.ErrorInfoList != null && dataExportView.ErrorInfoList.Count > 0)
                    {
                        GlobalData.IOErrorInfo.List = dataExportView.ErrorInfoList;
                        this.StartFragment(typeof(DataExchangeErrorFragment));
                    }
                    else  
                    {
                        // A failed import with no listed errors, or a detached fragment, leaves
                        // the user on this screen.
                        if (this.Activity != null && ret)
                        {
                            this.Activity.RunOnUiThread(() => this.FinishModule());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Progress.Dismiss();
                // Failures during the import are shown as a warning with the exception message,
                // not as the unexpected-error box.
                MesBox.ShowWarning(ex.Message);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                CustomPopupMenu menu = new CustomPopupMenu(this.Activity, sender);
                menu.Show(this.SetPopupMenuClick(this.Instance.PopupMenu), false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(Object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                ObveDex.Mobile.App.DataExchangeImportView.PopupMenuItem popit = default(ObveDex.Mobile.App.DataExchangeImportView.PopupMenuItem);
                // The base handler runs for every item first. Only the folder item opens the
                // picker.
                if (SelectItemData.GetMenuItem(sender, ref popit) == true && popit == ObveDex.Mobile.App.DataExchangeImportView.PopupMenuItem.ExportFolder)
                {
                    this.ItemMenuClick_ExportFolder(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // エクスポートフォルダーの設定
        private void ItemMenuClick_ExportFolder(Object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as ObveDex.Mobile.App.DataExchangeImportView;
                if (view != null)
                {
                    _folderBrowser = new FolderBrowserDialog(this);
                    // The picker opens at the current import path. Once a folder is chosen, the
                    // view's import path is updated and the controls are rebuilt to show it.
                    _folderBrowser.ShowDialog(view.ImportPath, (string selectdPath) =>
                    {
                        view.SetImportPath(selectdPath);
                        this.ReinitializeControls(view);
                    });
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 遷移先から値を受け取る
        /// </summary>
        /// <param name="data"></param>
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);

                // Every returned result goes to the picker once one has been opened, whichever
                // screen sent it.
                if (_folderBrowser != null)
                {
                    _folderBrowser.OnActivityResult(data);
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
