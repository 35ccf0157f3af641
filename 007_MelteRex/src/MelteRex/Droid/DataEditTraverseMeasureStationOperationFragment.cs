/*
 * Operation tab of the traverse station editor. The view uses GlobalData.SurveyTranverseLogic and
 * takes its station ID from the parcel data. Its work is done through the OnDoWork override, and
 * it has no OK button handler of its own.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureStationOperationFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditTraverseMeasureStationOperationView(GlobalData.SurveyTranverseLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = this.GetParcelableExtraEx();
                // This is the same ID handoff the other station tabs use; without a parcel,
                // StationID is not assigned here.
                if (this.Instance is DataEditTraverseMeasureStationOperationView view && this.ParcelableData != null)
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
                if (this.Instance is DataEditTraverseMeasureStationOperationView view)
                {
                    // DoWork's return value is not used here; any exception is shown through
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
