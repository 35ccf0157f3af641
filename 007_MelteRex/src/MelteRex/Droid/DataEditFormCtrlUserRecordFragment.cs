/*
 * Input tab for a user-entered measure point. It loads the point stored in
 * GlobalData.DataEditLogic.FormCtrlData and labels OK as Record. On OK it awaits the view's DoWork
 * and closes with FinishFragmentEx only on success.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlUserRecordFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var view = GlobalData.DataEditLogic.GetEditFormCtrlUserRecordView();
            // The Edit action of DataEditFormCtrlXSectionUserSelectFragment stores the chosen
            // row's point here before it starts the tab holding this fragment, so the view opens
            // on that point.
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

        protected async override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                DataEditFormCtrlUserRecordView view = Instance as DataEditFormCtrlUserRecordView;

                // If Instance is another type, DoWork is never called and the screen stays open.
                bool success = view != null;
                if (success)
                {
                    // A false result leaves the input screen open; exceptions after the await are
                    // still caught below.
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
