/*
 * Shows the as-built survey submenu and sends a tapped entry to its next screen. The cross-section
 * entry opens a road cross-section selection tab, and the stakeout entry opens a measurement
 * screen from a TS/GNSS fragment pair. Any exception is caught and shown through
 * MesBox.ShowUnexpected, so none escapes the async void handler.
 */
using System;

using Android.Widget;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class SurveyAsBuildSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyAsBuiltSubMenuView();
        }

        protected override async void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail viewDetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (viewDetail != null)
                {
                    // This default is only a starting value. GetMenuItem writes the resolved item
                    // through ref, and when it returns false nothing is opened.
                    SurveyAsBuiltSubMenuView.MenuItem menu = default;

                    if (SelectItemData.GetMenuItem(viewDetail, ref menu) )
                    {
                        switch (menu)
                        {
                            // Any menu item other than the two cases below does nothing.
                            default:
                                break;

                            case SurveyAsBuiltSubMenuView.MenuItem.Cross_section:
                                this.StartFragmentEx(typeof(StakeoutRoadXSectionSelectTabFragment));
                                break;

                            case SurveyAsBuiltSubMenuView.MenuItem.Satakeout:
                                await this.StartFragmentMeaasureEx(typeof(SurveyRoadRefMeasureTSFragment), typeof(SurveyRoadRefMeasureGNSSFragment), true);
                                break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
