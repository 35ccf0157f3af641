/*
 * Drives the export screen. OK validates the input and then branches on the export format. The
 * export either runs at once under a progress dialog, or the flow moves to a log, filter or scan
 * screen. Filter screens come back through OnActivityResult. There, IDs 1024 and 1025 copy the
 * filter left in GlobalData into the view and then run the same DoWork. A result without parcel
 * data is passed to the folder picker if one was opened. DoWork finishes the whole module only
 * when the view reports success.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using System;

namespace MelteRex.Droid
{
    public class DataExchangeExportFragment : BaseFragment
    {
        /// <summary>
        /// Set when the export-folder menu item opens a picker, and kept so OnActivityResult can
        /// pass the picker's result to it. It stays null until then.
        /// </summary>
        private FolderBrowserDialog _folderBrowser = null;

        #region Override method

        //-------------------------------------------------------------------------
        // インスタンスの生成は各クラブで実装してください.
        //-------------------------------------------------------------------------
        protected override BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            //-------------------------------------------------------------------------
            // 当クラスのインスタンスを返す必要があります
            //-------------------------------------------------------------------------
            var view = new ObveDex.Mobile.App.DataExchangeExportView(GlobalData.DataCenter);
            // Redraw requests raised by the view refresh the fragment.
            view.Invalidate += () =>
            {
                Invalidate();
            };
            return view;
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

        /// <summary>
        /// This is an async void handler, so the try below is the only place that catches failures
        /// from the awaited check.
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as ObveDex.Mobile.App.DataExchangeExportView;
                // If the input check fails, nothing happens and the user stays on the screen to
                // correct it.
                if (await view.CheckInputData())
                {
                    switch (view.ViewExportFormat.Item)
                    {
                        // Adj does not export here. It opens LogFragment with Bool true and the
                        // file name joined to the view's extension: for example, "job1" and ".adj"
                        // give "job1.adj".
                        case ExportFormat.Adj:
                            ParcelableData tmpData = new ParcelableData();
                            tmpData.Bool = true;
                            tmpData.String = view.ViewExportFileName.Item + view.Extension;
                            this.StartFragment(typeof(LogFragment), tmpData);
                            break;
                        case ExportFormat.Dat:
                        case ExportFormat.Raw:
                        case ExportFormat.KOO:
                            {
                                // With filtering on, a new file name is set and the filter tabs
                                // open; the export runs later, when result ID 1024 arrives. With
                                // filtering off, the export starts now.
                                if (view.IsFilter)
                                {
                                    view.SetNewFileName();
                                    this.StartFragment(typeof(DataExchangeExportFilterTabFragment));
                                }
                                else
                                {
                                    this.Progress = new CustomProgressDialog(this.Activity);
                                    this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressCreating;
                                    this.Progress.Show(DoWork);
                                }
                            }
                            break;
                        // Moss always goes through the GNSS ledger filter screen. The export
                        // resumes when result ID 1025 arrives.
                        case ExportFormat.Moss:
                            {
                                view.SetNewFileName();
                                this.StartFragment(typeof(DataExchangeExportFilterGNSSLedgerFragment));
                            }
                            break;
                        case ExportFormat.Scan:
                            // A fresh ScanExportData replaces any earlier one, so the scan screen
                            // starts from this output path and file name.
                            GlobalData.ScanExportData = new ScanExportData();
                            GlobalData.ScanExportData.SetPath(view.OutputPath, view.ViewExportFileName.Item);

                            this.StartFragment(typeof(DataExchangeExportScanFragment));
                            break;
                        default:// JobExport
                            // Any format not listed above is exported straight away under a
                            // progress dialog.
                            this.Progress = new CustomProgressDialog(this.Activity);
                            this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressCreating;
                            this.Progress.Show(DoWork);
                            break;
                    }
                }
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
                ObveDex.Mobile.App.DataExchangeExportView tmpView = this.Instance as ObveDex.Mobile.App.DataExchangeExportView;
                if (tmpView != null)
                {
                    // On success, the progress dialog closes and the module finishes on the UI
                    // thread, but only if the fragment still has an Activity after the await. On
                    // failure, only the dialog closes and the user stays on this screen.
                    if (await tmpView.DoWork())
                    {
                        this.Progress.Dismiss();
                        if (Activity != null)
                        {
                            this.Activity.RunOnUiThread(() => this.FinishModule());
                        }
                    }
                    else
                    {
                        this.Progress.Dismiss();
                    }
                }
            }
            catch (Exception ex)
            {
                this.Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 遷移先に画面で終了した
        /// </summary>
        /// <param name="data"></param>
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);

                // Results sent with parcel data come from screens closed through FinishEx. A
                // result without parcel data is treated as the folder picker's.
                ParcelableData tmpPar = this.GetResultExtraEx(data);
                if (tmpPar != null)
                {
                    switch (tmpPar.ID)
                    {
                        // 抽出条件設定
                        case 1024:
                            (this.Instance as ObveDex.Mobile.App.DataExchangeExportView).ExportFilter = GlobalData.ExportFilter;
                            this.Progress = new CustomProgressDialog(this.Activity);
                            this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressCreating;
                            this.Progress.Show(DoWork);
                            break;

                        // Works like 1024, but copies the GNSS ledger filter.
                        case 1025:
                            (this.Instance as ObveDex.Mobile.App.DataExchangeExportView).ExportFilterGNSSLedger = GlobalData.ExportFilterGNSSLedger;
                            this.Progress = new CustomProgressDialog(this.Activity);
                            this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressCreating;
                            this.Progress.Show(DoWork);
                            break;
                    }
                }
                else if (_folderBrowser != null)
                {
                    _folderBrowser.OnActivityResult(data);
                }
            }
            catch (Exception exception)
            {
                // Progress can be null if the failure came before any dialog was created. Failures
                // here are shown as a warning with the exception message.
                if (this.Progress != null)
                {
                    this.Progress.Dismiss();
                }
                MesBox.ShowWarning(exception.Message);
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

                ObveDex.Mobile.App.DataExchangeExportView.PopupMenuItem popit = default(ObveDex.Mobile.App.DataExchangeExportView.PopupMenuItem);
                // The base handler runs for every item. Only the ExportFolder item gets extra
                // handling here.
                if (SelectItemData.GetMenuItem(sender, ref popit) == true && popit == ObveDex.Mobile.App.DataExchangeExportView.PopupMenuItem.ExportFolder)
                {
                    this.ItemMenuClick_ExportFolder(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
       
        private void ItemMenuClick_ExportFolder(Object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as ObveDex.Mobile.App.DataExchangeExportView;
                if (view != null)
                {
                    _folderBrowser = new FolderBrowserDialog(this);
                    // The callback runs once a folder is picked. It stores the path in the view
                    // and rebuilds the controls so the new path is shown.
                    _folderBrowser.ShowDialog(view.OutputPath, (string selectdPath) =>
                    {
                        view.SetOutputPath(selectdPath);
                        this.ReinitializeControls(view);
                    });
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
