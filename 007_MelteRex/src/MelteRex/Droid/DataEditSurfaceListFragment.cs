/*
 * Surface picker that opens the coordinate editor. It reuses SurfaceSelectFragment with a
 * DataEditSurfaceListView and hides the OK button. On a row tap it starts
 * DataEditSurfaceCoordTabFragment, carrying the tapped surface's SurfaceID as the parcelable ID.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

using static ObveDex.Mobile.App.SurfaceSelectView;

namespace MelteRex.Droid
{
    public class DataEditSurfaceListFragment : SurfaceSelectFragment
    {
        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        private View_SurfaceSelect SelectData { get; set; }

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditSurfaceListView(dataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OK is hidden after base.OnStart has run; tapping a row is what moves on from
                // this screen.
                VisibleButtonOK = false;
               
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                SurfaceSelectView view = Instance as SurfaceSelectView;
                SelectData = CustomFragmentAdapter.GetItem(sender, e) as View_SurfaceSelect;
                // Nothing starts unless the tapped item is a View_SurfaceSelect and Instance is a
                // SurfaceSelectView. Only SelectData's Surface.SurfaceID is sent on.
                if (SelectData != null && view != null)
                {
                    StartFragmentEx(typeof(DataEditSurfaceCoordTabFragment), 
                        new ParcelableData() { ID = SelectData.Surface.SurfaceID});
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
