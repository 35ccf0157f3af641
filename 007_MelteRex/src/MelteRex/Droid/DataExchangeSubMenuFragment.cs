/*
 * Shows the data exchange submenu and sends each tapped entry to its screen: export, import, the
 * sync job list or sync settings. Export, sync and settings open only when the view's CheckExport
 * passes. Import opens without that check.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataExchangeSubMenuFragment : BaseFragment
    {
        #region Override method

        //-------------------------------------------------------------------------
        // インスタンスの生成は各クラスで実装してください。
        //-------------------------------------------------------------------------
        protected override BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            //--------------------------------------------------------------------
            // 当クラスのインスタンスを返す必要があります。
            //--------------------------------------------------------------------
            return new DataExchangeSubMenuView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                DataExchangeSubMenuView view = this.Instance as DataExchangeSubMenuView;
                // The row's SelectItemData.Data holds the MenuItem value. Rows that are not a
                // ViewDetail are ignored.
                ViewDetail item = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (item != null && this.Instance != null)
                {
                    // 遷移先の画面を取得
                    switch ((DataExchangeSubMenuView.MenuItem)item.SelectItemData.Data)
                    {
                        case DataExchangeSubMenuView.MenuItem.Export:
                            if (view.CheckExport())
                            {
                                this.StartFragment(typeof(DataExchangeExportFragment));
                            }
                            break;
                        case DataExchangeSubMenuView.MenuItem.Import:
                            this.StartFragment(typeof(DataExchangeImportFragment));
                            break;
                        case DataExchangeSubMenuView.MenuItem.Synchro:
                            if (view.CheckExport())
                            {
                                // A new SynchroLogic goes into GlobalData before the job list
                                // opens, because SynchroJobListFragment builds its view from
                                // GlobalData.SynchroSyncLogic. Each visit therefore starts with
                                // new sync state.
                                GlobalData.SynchroSyncLogic = new SynchroLogic();
                                this.StartFragment(typeof(SynchroJobListFragment));
                            }
                            break;
                        case DataExchangeSubMenuView.MenuItem.Settings:
                            if (view.CheckExport())
                            {
                                // Settings opens only when CheckExport passes, the same as export
                                // and sync.
                                this.StartFragment(typeof(SynchroSettingsFragment));
                            }
                            break;
                    }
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
