/*
 * Export filter screen for GNSS ledger data. It puts a fresh Export_FilterGNSSLedger into
 * GlobalData and gives the same object to its view, then shows OK. On OK it lets the view do its
 * work and finishes with a result whose ID is 1025.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using static ObveDex.Mobile.DataExchange.DataExchangeParam;
using System;


namespace MelteRex.Droid
{
    public class DataExchangeExportFilterGNSSLedgerFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Each time the view instance is created, the global filter is replaced by a new
            // object, which the view then shares.
            GlobalData.ExportFilterGNSSLedger = new Export_FilterGNSSLedger();
            return new DataExchangeExportFilterGNSSLedgerView(dataCenter, GlobalData.ExportFilterGNSSLedger);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OKボタンを表示する。
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            //　1025：終了
            try
            {
                DataExchangeExportFilterGNSSLedgerView view = Instance as DataExchangeExportFilterGNSSLedgerView;
                if (view != null)
                {
                    view.DoWork();
                }

                // The result is sent back through FinishEx even when Instance is not the expected
                // view and DoWork was skipped.
                ParcelableData result = new ParcelableData();
                result.ID = 1025;
                FinishEx(result);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
