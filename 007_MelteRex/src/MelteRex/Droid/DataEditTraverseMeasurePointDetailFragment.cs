/*
 * Detail screen for a single traverse measurement point, opened from the results detail screen. It
 * builds its view on GlobalData.SurveyTranverseLogic and loads measure data for the ID in the
 * parcelable data after the base class has read it. At start it turns on the detail buttons.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasurePointDetailFragment : BaseDetailFragment
    {
        //--------------------------------------------------
        // 基底メソッド
        //--------------------------------------------------
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditTraverseMeasurePointDetailView(dataCenter, GlobalData.SurveyTranverseLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();
                ParcelableData = GetParcelableExtraEx();
                // Missing parcelable data gives ID 0, which is still passed to
                // GetTraverseMeasureData when Instance is the expected view.
                int id = ParcelableData != null ? ParcelableData.ID : 0;
                DataEditTraverseMeasurePointDetailView view = Instance as DataEditTraverseMeasurePointDetailView;
                if (view != null)
                {
                    view.GetTraverseMeasureData(id);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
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
    }
}
