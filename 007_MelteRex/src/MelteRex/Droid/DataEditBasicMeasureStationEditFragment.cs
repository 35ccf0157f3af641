/*
 * Edits one station. The station ID from the parcelable data initializes the view, and the OK
 * button, captioned Record, awaits the view's DoWork. The screen is closed only when DoWork
 * returns true, and the same parcelable data is then handed back through Finish. The station list
 * reloads its rows in its own OnActivityResult.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{	
	/// <summary>
	/// Class that manage to the controller of the Station Edit
	/// </summary>
    public class DataEditBasicMeasureStationEditFragment : BaseFragment
    {
        #region Base method (Original -> Derived)

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditBasicMeasureStationEditView(dataCenter);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                // The view is fetched before the parcelable data, and if either is missing,
                // Initialize is not called.
                DataEditBasicMeasureStationEditView view = this.Instance as DataEditBasicMeasureStationEditView;
                this.ParcelableData = this.GetParcelableExtra();
                if ((null != this.ParcelableData) && (null != view))
                {
                    view.Initialize(this.ParcelableData.ID);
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
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region Callback fom Event Handler (Derived -> Drivered)

        protected async override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                DataEditBasicMeasureStationEditView view = this.Instance as DataEditBasicMeasureStationEditView;
                
                bool isOK = (null != view);
                if (isOK)
                {
                    // A false result, a missing view or an exception reported in the catch block
                    // all leave the screen open.
                    isOK = await view.DoWork();
                }
                
                if (isOK)
                {
                    // ParcelableData still holds the station ID read in OnGetParcelableData.
                    this.Finish(this.ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
