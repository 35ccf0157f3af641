/*
 * Supplies the Detail tab of the record screens. Its view is built from the shared FormCtrlData.
 * It is re-initialized on every resume, so it reflects changes made on the neighbouring tab.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	public class SurveyFormCtrlRecordDetailFragment : BaseFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{

			SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;
			SurveyFormCtrlRecordDetailView instance = new SurveyFormCtrlRecordDetailView(setup.FormCtrlData);
			return instance;

		}


		public override void OnResume()
		{
            try
            {
                base.OnResume();

                SurveyFormCtrlRecordDetailView instance = this.Instance as SurveyFormCtrlRecordDetailView;
                if (instance != null)
                {
                    // The view and its controls are rebuilt on each resume, not once at creation,
                    // because the data may have changed while the tab was hidden.
                    instance.OnInitialzeView();
                    ReinitializeControls(instance);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
		}


	}
}
