/*
 * Shows the detail of one coordinate from the delete list. Its view is built over
 * GlobalData.DataEditCoordDetailLogic, which the list fragment fills before starting this one. The
 * row index passed in the parcelable data chooses which entry is shown.
 */
using ObveDex.Mobile.App;
using System;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class CoordDeleteDetailFragment : BaseDetailFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordDeleteDetailView(GlobalData.DataEditCoordDetailLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                //Parcelable data (Index)
                this.ParcelableData = this.GetParcelableExtra();
                if (null != this.ParcelableData)
                {
                    CoordDeleteDetailView view = this.Instance as CoordDeleteDetailView;
                    if (null != view)
                    {
                        // The index comes from FindIndex in the list fragment, so it can be -1
                        // when no row matched.
                        view.SelectedIndex = this.ParcelableData.Index;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region Start Event
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                OnVisibleButton();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
