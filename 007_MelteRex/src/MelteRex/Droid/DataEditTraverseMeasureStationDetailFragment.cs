/*
 * Detail screen for one traverse measurement station, opened from the station list with the row's
 * position index; buttons are made visible once the fragment has started.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureStationDetailFragment : BaseDetailFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Reads the TraverseData that the station list fragment stored in GlobalData when it
            // built its view.
            return new DataEditTraverseMeasureStationDetailView(dataCenter, GlobalData.SurveyTranverseLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                OnVisibleButton();
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
