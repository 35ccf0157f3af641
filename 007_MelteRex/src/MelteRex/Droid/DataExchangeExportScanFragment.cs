/*
 * Export screen that lists scan data with check marks. It lets the user toggle single rows, check
 * or clear all rows, or open the sort tabs, and on OK it runs the export in the background under a
 * progress dialog. The view is built on the shared GlobalData.ScanExportData object, and DoWork
 * later reads the folder, file name and scan list from that same object, so the export uses
 * whatever that object holds when OK is pressed. The row list comes from
 * DataExchangeExportScanTools.ReadScanDataEditItems.
 */
#region

using Android.OS;
using Android.Views;
using Android.Widget;
using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using System;
using System.Threading.Tasks;

#endregion

namespace MelteRex.Droid
{
    public class DataExchangeExportScanFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var view = new DataExchangeExportScanView(GlobalData.ScanExportData);
            // Passes the reader as a delegate, not its result, so no database read happens here.
            view.SetFunction(DataExchangeExportScanTools.ReadScanDataEditItems);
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

        /// <summary>
        /// Taps on items that are not ViewObject, or made while Instance is another view type, are
        /// ignored.
        /// </summary>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var obj = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                var view = Instance as DataExchangeExportScanView;
                if (obj != null && view != null)
                {
                    view.ChangeCheckedState(obj);
                    ReinitializeControls(Instance);
                }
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
                // The view's DoWork acts as a gate: the progress dialog and export start only when
                // it returns true.
                if ((Instance as DataExchangeExportScanView).DoWork())
                {
                    Progress = new CustomProgressDialog(Activity);
                    Progress.Message = AppResources.CommonMessage_ProgressDoing;
                    Progress.Show(DoWork);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Runs the export off the UI thread, then closes the progress dialog and leaves the
        /// screen. An export that fails is shown as an error, and the screen closes after it.
        /// </summary>
        private async void DoWork()
        {
            // The three values are read before the background hop, so the task works on the
            // references taken at this point.
            var path = GlobalData.ScanExportData.FolderPath;
            var fileName = GlobalData.ScanExportData.FileName;
            var scanList = GlobalData.ScanExportData.ScanList;
            try
            {
                // 非同期メソッド
                await Task.Run(async () => await DataExchangeExportScanTools.OutputJxl(path, fileName, scanList));
            }
            catch (Exception ex)
            {
                // Raised through the dispatcher so that the message box runs on the UI thread. The
                // method then goes on to dismiss the dialog and close the screen.
                this.Dispatcher.Invoke(() => MesBox.ShowUnexpected(ex));
            }

            // ダイアログを閉じる
            Progress.Dismiss();

            this.Dispatcher.Invoke(() =>
            {
                // 元の画面に戻る
                FinishModule(null);
            });
        }

        /// <summary>
        /// key is passed by ref, and the switch acts only when GetMenuItem returns true. Menu items
        /// other than the three handled here do nothing.
        /// </summary>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                var view = Instance as DataExchangeExportScanView;
                var key = DataExchangeExportScanView.OptionMenuItem.CheckAll;
                if (SelectItemData.GetMenuItem(sender, ref key))
                {
                    switch (key)
                    {
                        case DataExchangeExportScanView.OptionMenuItem.CheckAll:
                            view.ChangeCheckAll(true);
                            break;

                        case DataExchangeExportScanView.OptionMenuItem.CheckAllClear:
                            view.ChangeCheckAll(false);
                            break;

                        case DataExchangeExportScanView.OptionMenuItem.Sort:
                            // Opens the tab host that holds the sort-type and sort-order pages.
                            StartFragmentEx(typeof(DataExchangeExportScanSortTabFragment));
                            break;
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
