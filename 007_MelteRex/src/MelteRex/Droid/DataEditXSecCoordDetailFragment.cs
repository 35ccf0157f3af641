/*
 * Detail screen for one cross-section coordinate, opened from the coordinate list with the row's
 * position index; its view is built over GlobalData.DataCenter rather than the DataCenter passed
 * in, and buttons become visible on start.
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
    public class DataEditXSecCoordDetailFragment : BaseDetailFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            DataEditXSecCoordDetailView view = new DataEditXSecCoordDetailView(GlobalData.DataCenter);
            return view;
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
