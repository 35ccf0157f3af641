/*
 * A menu that lets the user choose how a total-station raw measurement is saved. Survey leads to
 * station selection when a last station exists, and to the dummy station screen otherwise.
 * StationSetup goes back to the TS measuring screen and hands over a callback that starts the
 * station setup activity. Clicked list items are mapped to the view's MenuItem values through
 * SelectItemData.GetMenuItem.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyBasicMeasureSaveRawDataSaveTypeSubMenuFragment : BaseFragment
    {
        //##### メソッド(protected) #####

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView(this.GlobalData.DataCenter);
        }
        #region ●OnListView_ItemClick(オーバーライド)

        /***********************************************************************/
        /// <summary>
        /// ListViewでアイテムがクリックされたときのイベント
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベント情報がページに渡されます。</param>
        protected override void OnListView_ItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView view = this.Instance as SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView;
                ViewDetail item = this.CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;

                // menuItem starts at the enum default and is read only when GetMenuItem returns
                // true.
                SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView.MenuItem menuItem = default(SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView.MenuItem);

                if (SelectItemData.GetMenuItem<SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView.MenuItem>(item, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView.MenuItem.Survey:
                            // IsExsitLastStation decides the path: with a last station, the user
                            // chooses the station type on the next submenu; without one, the dummy
                            // station screen opens directly.
                            if (view.IsExsitLastStation)
                            {
                                this.StartFragment(typeof(SurveyBasicMeasureSaveRawDataStationTypeSubMenuFragment));
                            }
                            else
                            {
                                this.StartFragment(typeof(SurveyBasicSaveRawDumyStationFragment));
                            }
                            break;

                        case SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView.MenuItem.StationSetup:
                            // BackToFragment returns to SurveyBasicMeasureTSFragment and is given
                            // a callback that starts the StationSetupActivity module. When that
                            // callback runs is up to BackToFragment.
                            this.BackToFragment(typeof(SurveyBasicMeasureTSFragment), () => { this.ActivityParents.StartActivityModule(typeof(StationSetupActivity)); });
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
