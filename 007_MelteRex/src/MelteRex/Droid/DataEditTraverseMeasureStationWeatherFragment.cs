/*
 * Weather tab of the traverse station editor. The view uses GlobalData.SurveyTranverseLogic and
 * takes its station ID from the parcel data. Like the operation tab, it does its work through the
 * OnDoWork override rather than an OK button.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureStationWeatherFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditTraverseMeasureStationWeatherView(GlobalData.SurveyTranverseLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = this.GetParcelableExtraEx();
                // StationID is assigned only when a parcel was received and Instance is the
                // weather view.
                if (this.Instance is DataEditTraverseMeasureStationWeatherView view && this.ParcelableData != null)
                {
                    view.StationID = this.ParcelableData.ID;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnDoWork()
        {
            try
            {
                if (this.Instance is DataEditTraverseMeasureStationWeatherView view)
                {
                    // DoWork's result is not used here; any exception is shown through
                    // MesBox.ShowUnexpected.
                    view.DoWork();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
