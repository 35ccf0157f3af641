/*
 * Shows the observation-data submenu and opens the screen for the tapped item: point,
 * cross-section, FormControl, traverse, scan or surface data. Any exception while choosing is
 * shown in an unexpected-error box.
 */
using System;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditSubMenuView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var selectData = this.CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // Point is the fallback value; items outside the listed cases do nothing.
                var menuItem = DataEditSubMenuView.MenuItem.Point;
                if (SelectItemData.GetMenuItem(selectData, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case DataEditSubMenuView.MenuItem.Point:
                            // Point data opens a GNSS measurement list or a station list depending
                            // on ConnectInstrumnetStylePrmIO.IsGNSS.
                            if (ConnectInstrumnetStylePrmIO.IsGNSS)
                            {
                                this.StartFragment(typeof(DataEditBasicMeasureListGNSSFragment));
                            }
                            else
                            {
                                this.StartFragment(typeof(DataEditBasicMeasureStationListFragment));
                            }
                            break;
                        case DataEditSubMenuView.MenuItem.XSection:
                            this.StartFragment(typeof(DataEditXSectionSubMenuFragment));
                            break;
                        case DataEditSubMenuView.MenuItem.FormControl:
                            this.StartFragment(typeof(DataEditFormCtrlSubMenuFragment));
                            break;
                        case DataEditSubMenuView.MenuItem.Traverse:
                            this.StartFragment(typeof(DataEditTraverseMeasureStationListFragment));
                            break;
                        case DataEditSubMenuView.MenuItem.Scan:
                            // The scan viewer is started inside a progress dialog, and the same
                            // callback dismisses the dialog right after StartFragment returns.
                            Progress = new CustomProgressDialog(this.Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;

                            Progress.Show(() =>
                            {
                                this.StartFragment(typeof(SurveyScan3DViewrFragment));
                                Progress.Dismiss();
                            });

                            break;
                        case DataEditSubMenuView.MenuItem.Surface:
                            this.StartFragment(typeof(DataEditSurfaceListFragment));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
