/*
 * Detail screen for one surface coordinate entry. It creates a DataEditSurfaceCoordDetailView,
 * hands it the surface ID taken from the incoming parcelable data, and turns on the detail buttons
 * once the fragment has started. Exceptions from either callback go to MesBox.ShowUnexpected
 * instead of escaping the lifecycle.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditSurfaceCoordDetailFragment : BaseDetailFragment
    {
        //--------------------------------------------------────
        // 基底メソッド
        //--------------------------------------------------------
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditSurfaceCoordDetailView(dataCenter);
        }
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 詳細画面の表示ボタン表示
                OnVisibleButton();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();
                ParcelableData = GetParcelableExtraEx();
                // When no parcelable data arrived, the surface ID falls back to 0; the view
                // receives it only if Instance really is the detail view.
                int surfaceID = ParcelableData != null ? ParcelableData.ID :0;
                DataEditSurfaceCoordDetailView view = Instance as DataEditSurfaceCoordDetailView;
                if (view != null)
                {
                    view.SurfaceID = surfaceID;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
