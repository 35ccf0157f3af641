/*
 * Detail screen for traverse measurement data, whose view is built on the shared
 * GlobalData.SurveyTranverseLogic. After the base class reads the parcelable data, the ID it holds
 * is used to load the traverse measurement into the view. On start the detail buttons are turned
 * on.
 */
using Android.Content;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureDetailFragment : BaseDetailFragment
    {
        //--------------------------------------------------
        // 基底メソッド
        //--------------------------------------------------
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditTraverseMeasureDetailView(dataCenter, GlobalData.SurveyTranverseLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();
                ParcelableData = GetParcelableExtraEx();
                // With no parcelable data the ID is 0, and GetTraverseMeasureData is still called
                // with it as long as Instance is the expected view.
                int id = ParcelableData != null ? ParcelableData.ID : 0;
                DataEditTraverseMeasureDetailView view = Instance as DataEditTraverseMeasureDetailView;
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
