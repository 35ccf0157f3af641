/*
 * Shows the record screen for the measure point held in GlobalData.DataEditLogic.FormCtrlData and
 * relabels the OK button with the Record caption. On OK it awaits the view's DoWork and closes
 * with FinishFragmentEx only when that returns true.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlRecordFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var view = GlobalData.DataEditLogic.GetEditFormCtrlRecordView();
            // The view is filled from whatever FormControlMeasurePoint is stored in FormCtrlData
            // when the fragment is created.
            view.SetupData(GlobalData.DataEditLogic.FormCtrlData.FormControlMeasurePoint);

            return view;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected async override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                DataEditFormCtrlRecordView view = Instance as DataEditFormCtrlRecordView;

                // If Instance is not this view type, success stays false, DoWork is skipped and
                // the screen stays open.
                bool success = view != null;
                if (success)
                {
                    // This is an async void handler, but exceptions thrown after the await still
                    // land in the catch below.
                    success = await view.DoWork();
                }

                if (success)
                {
                    FinishFragmentEx();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
