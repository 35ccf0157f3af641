/*
 * First tab of the traverse station editor. The view is built on GlobalData.SurveyTranverseLogic
 * and gets its station ID from the parcel data. This tab saves from its own OK button:
 * EditTraverseStation runs and the fragment closes only when DoWork(true) passes. Its OnDoWork
 * override does nothing.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureStationInfoFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditTraverseMeasureStationInfoView(GlobalData.SurveyTranverseLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = this.GetParcelableExtraEx();
                // StationID is assigned only when a parcel was received and Instance is this view
                // type.
                if(this.Instance is DataEditTraverseMeasureStationInfoView view && this.ParcelableData != null)
                {
                    view.StationID = this.ParcelableData.ID;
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

                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // DoWork(true) decides whether saving goes ahead; on false, EditTraverseStation is
                // not called and the tab stays open.
                if (Instance is DataEditTraverseMeasureStationInfoView view && view.DoWork(true))
                {
                    view.EditTraverseStation();
                    this.FinishFragmentEx();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Left empty; this tab saves through OnButtonOKClick instead.
        /// </summary>
        public override void OnDoWork()
        {
        }
    }
}
