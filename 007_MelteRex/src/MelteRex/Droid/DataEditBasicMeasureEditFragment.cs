using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{	
	/// <summary>
	/// Class that manage to the controller of the Measurement Edit
	/// </summary>
    public class DataEditBasicMeasureEditFragment : BaseFragment
    {
        #region Base method (Original -> Derived)

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditBasicMeasureEditView(dataCenter);
        }

        /// <summary>
        /// The lists send ID as the basic measure point, Int as the station (TS list only),
        /// CoordID as the TS raw record and Index as the GNSS raw record (GNSS list only); an
        /// ID of 0 stands for "none".
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                DataEditBasicMeasureEditView view = this.Instance as DataEditBasicMeasureEditView;
                this.ParcelableData = this.GetParcelableExtra();
                if ((null != this.ParcelableData) && (null != view))
                {
                    view.Initialize(this.ParcelableData.Int, this.ParcelableData.ID, this.ParcelableData.CoordID, this.ParcelableData.Index);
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

        /// <summary>
        /// The screen closes only when DoWork reports success; on failure the form stays open
        /// with what the user entered.
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                DataEditBasicMeasureEditView view = this.Instance as DataEditBasicMeasureEditView;
                if ((null != view) && view.DoWork())
                {
                    // The incoming parcel is returned unchanged, so the list refreshes in
                    // OnActivityResult.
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
