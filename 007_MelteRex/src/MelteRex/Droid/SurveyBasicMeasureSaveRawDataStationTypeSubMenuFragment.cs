/*
 * A submenu where the user chooses which station a raw total-station measurement is saved against.
 * Last opens SurveyBasicSaveRawLastStationFragment and Dumy opens
 * SurveyBasicSaveRawDumyStationFragment. Both of those screens lead on to
 * SurveyBasicSaveRawDataFragment after their own OK step.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyBasicMeasureSaveRawDataStationTypeSubMenuFragment : BaseFragment
    {
        //##### メソッド(protected) #####

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyBasicMeasureSaveRawDataStationTypeSubMenuView();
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
                ViewDetail item = this.CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;

                // Dumy is only the starting value; the switch runs only when GetMenuItem returns
                // true, and then uses the mapped item.
                SurveyBasicMeasureSaveRawDataStationTypeSubMenuView.MenuItem menuItem = SurveyBasicMeasureSaveRawDataStationTypeSubMenuView.MenuItem.Dumy;

                if (SelectItemData.GetMenuItem<SurveyBasicMeasureSaveRawDataStationTypeSubMenuView.MenuItem>(item, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case SurveyBasicMeasureSaveRawDataStationTypeSubMenuView.MenuItem.Last:
                            this.StartFragment(typeof(SurveyBasicSaveRawLastStationFragment));
                            break;

                        case SurveyBasicMeasureSaveRawDataStationTypeSubMenuView.MenuItem.Dumy:
                            this.StartFragment(typeof(SurveyBasicSaveRawDumyStationFragment));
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
