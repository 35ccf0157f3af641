/*
 * Cross-section submenu of data editing, where each tapped entry opens the coordinate tabs, the
 * cross-section manager list or the width manager.
 */
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditXSectionSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            DataEditXSectionSubMenuView view = new DataEditXSectionSubMenuView();
            return view;
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The tapped item is read as a ViewDetail; any other type gives null, which is
                // then passed on to GetMenuItem.
                ViewDetail detail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                DataEditXSectionSubMenuView.MenuItem item = DataEditXSectionSubMenuView.MenuItem.XSectionData;

                // This is only a starting value for the ref argument; when GetMenuItem returns
                // false, no screen opens.
                if (SelectItemData.GetMenuItem(detail, ref item))
                {
                    switch (item)
                    {
                        case DataEditXSectionSubMenuView.MenuItem.XSectionData:
                            StartFragmentEx(typeof(DataEditXSecCoordTabFragment));
                            break;
                        case DataEditXSectionSubMenuView.MenuItem.XSectionMng:
                            StartFragmentEx(typeof(DataEditXSecRoadXSecManagerListFragment));
                            break;
                        case DataEditXSectionSubMenuView.MenuItem.XSectionWidth:
                            // The width screen starts from a new SurveyXSectionEditLogic each
                            // time, which replaces the global one. It is set to DataEdit display,
                            // and XSecManageData.Flag is cleared before the fragment opens.
                            GlobalData.SurveyXSectionEditLogic = new SurveyXSectionEditLogic(GlobalData.DataCenter);
                            GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.DataEdit;
                            GlobalData.SurveyXSectionEditLogic.XSecManageData.Flag = false;
                            StartFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment));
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
