/*
 * Handles the worker-type screen that every sub-menu choice reaches. Its view is built from the
 * XSectionType chosen in the sub-menu. OK copies the resulting WorkInfo into the shared
 * FormCtrlData, then branches on that type.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using static ObveDex.Mobile.App.FormCtrlSetup;
	using ObveDex.Mobile.Common;

	public class SurveyFormCtrlWorkerTypeFragment : BaseFragment
	{
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(DataCenter dataCenter)
		{
			// The view is built from the global DataCenter, not the dataCenter argument.
			return new SurveyFormCtrlWorkerTypeView(GlobalData.DataCenter, GlobalData.SurveyFormCtrlLogic.XSectionType);
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();
				VisibleButtonOK = true;
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}

		protected override async void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				SurveyFormCtrlWorkerTypeView instance = this.Instance as SurveyFormCtrlWorkerTypeView;
				if (instance!=null)
				{
					// DoWork is awaited first so that WorkInfo holds the user's choice before it
					// is copied.
					await instance.DoWork();
					GlobalData.SurveyFormCtrlLogic.FormCtrlData.WorkInfo = instance.WorkInfo;
					// XSectionType None, set by the sub-menu's user item, goes to the free input
					// screen. The road-plan and cross-section types go to the cross-section
					// selection tabs.
					if (GlobalData.SurveyFormCtrlLogic.XSectionType == FormCtrlXSectionType.None)
					{
						StartFragment(typeof(SurveyFormCtrlUserInputFragment), null);
					}
					else
					{
						StartFragment(typeof(SurveyFormCtrlXSectionSelectTabFragment), null);
					}
				}
				
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}






	}
}
