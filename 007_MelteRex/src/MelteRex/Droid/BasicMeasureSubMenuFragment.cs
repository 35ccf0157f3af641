/*
 * Presents the offset method menu and starts each offset measurement. Building the view puts a new
 * BasicMeasureOffsetLogic into GlobalData; the following offset screens read and write this
 * object, so each run replaces the data of an earlier one. Picking an item sets the offset type on
 * that logic and opens the matching reference fragment.
 */
using System;
using Android.Content;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;


namespace MelteRex.Droid
{
    public class BasicMeasureSubMenuFragment : BaseFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // The logic is built on GlobalData.DataCenter, not on the dataCenter argument.
            GlobalData.BasicMeasureOffsetLogic = new BasicMeasureOffsetLogic(GlobalData.DataCenter);

            return new ObveDex.Mobile.App.BasicMeasureOffsetSubMenuView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ObveDex.Mobile.Common.ViewDetail viewDetail = this.CustomFragmentAdapter.GetItem(sender, e) as ObveDex.Mobile.Common.ViewDetail;

                // The item starts at zero and is used only when GetMenuItem reports success.
                // Otherwise the click does nothing.
                BasicMeasureOffsetSubMenuView.MenuItem item = 0;
                if (SelectItemData.GetMenuItem<BasicMeasureOffsetSubMenuView.MenuItem>(viewDetail, ref item))
                {
                    switch (item)
                    {
                        case BasicMeasureOffsetSubMenuView.MenuItem.AngleOffset:
                            GlobalData.BasicMeasureOffsetLogic.BasicMeasureOffsetType = BasicMeasureOffsetLogic.OffsetType.Angle;
                            this.StartFragment(typeof(MelteRex.Droid.BasicMeasureAngleOffsetMeasureRefFragment), null);
                            break;

                        case BasicMeasureOffsetSubMenuView.MenuItem.CylinderOffsetAuto:
                            // Both cylinder types open the same reference fragment. Later screens
                            // read the type set here to choose between the two-shot flow
                            // (CylinderTS) and the three-shot flow (CylinderSlope).
                            GlobalData.BasicMeasureOffsetLogic.BasicMeasureOffsetType = BasicMeasureOffsetLogic.OffsetType.CylinderTS;
                            this.StartFragment(typeof(MelteRex.Droid.BasicMeasureCylinderOffsetMeasureRefFragment), null);
                            break;

                        case BasicMeasureOffsetSubMenuView.MenuItem.CylinderOffsetSlope:
                            GlobalData.BasicMeasureOffsetLogic.BasicMeasureOffsetType = BasicMeasureOffsetLogic.OffsetType.CylinderSlope;
                            this.StartFragment(typeof(MelteRex.Droid.BasicMeasureCylinderOffsetMeasureRefFragment), null);
                            break;

                        default:
                            break;
                    }

                }
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }
    }
}
