/*
 * Edits one cross-section measuring pole. Its view works on
 * GlobalData.DataEditLogic.DataEditXSecionData and takes the point to edit from the ID in the
 * incoming parcelable data. OK saves through DoWork and closes the screen only when that succeeds.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using System;

namespace MelteRex.Droid
{
    public class DataEditXSecRoadDataEditPoleFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            DataEditXSecRoadDataEditPoleView view = new DataEditXSecRoadDataEditPoleView(dataCenter,
                GlobalData.DataEditLogic.DataEditXSecionData);
            return view;
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                ParcelableData = GetParcelableExtra();
                // The ID falls back to 0 when no parcelable data arrived, and the view then gets
                // EditPointID 0.
                int t_nCoordID = (ParcelableData != null) ? ParcelableData.ID : 0;

                DataEditXSecRoadDataEditPoleView view = (Instance as DataEditXSecRoadDataEditPoleView);
                if (view != null)
                {
                    // When the screen is opened from the survey list's Edit action, this ID is the
                    // value of GetXRadialMeasurePoleID().
                    view.EditPointID = t_nCoordID;
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // The OK button is shown after the base start logic has run.
                VisibleButtonOK = true;
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                DataEditXSecRoadDataEditPoleView view = (Instance as DataEditXSecRoadDataEditPoleView);
                if (view != null)
                {
                    // If DoWork returns false, the screen stays open.
                    if (view.DoWork()) FinishFragmentEx(null);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
