/*
 * Tab host for the export sort screen. It holds a sort-type page and a sort-order page, added in
 * that order, and each page sets the IsRecode flag inherited from BaseTabFragment when its OK is
 * pressed. Each resume selects tab 1.
 */
#region

using Android.OS;
using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

#endregion

namespace MelteRex.Droid
{
    public class DataExchangeExportScanSortTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var sortType = new TabContent(typeof(DataExchangeExportScanSortTypeFragment), DataExchangeExportScanSortTypeView.TabName);
                var sortOrder = new TabContent(typeof(DataExchangeExportScanSortOrderFragment), DataExchangeExportScanSortOrderView.TabName);
                // The add order fixes the tab positions that CurrentTab refers to.
                TabContentList.Add(sortType);
                TabContentList.Add(sortOrder);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Set after base.OnResume, so it wins over anything the base sets, and on every
                // resume it replaces the tab chosen before pausing.
                CurrentTab = 1;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
