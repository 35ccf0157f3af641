/*
 * Supplies the record tab that follows control or stakeout measuring. Its view comes from the
 * shared logic. The Record button saves under the entered point name together with the
 * TargetDataList that the input screen collected.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;
	using static ObveDex.Mobile.App.FormCtrlRecord;

	public class SurveyFormCtrlRecordFragment : BaseFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{

			SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;
			SurveyFormCtrlRecordView instance = setup.GetSurveyFormCtrlRecordView();
			return instance;
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
				ButtonOKCaption = AppResources.CommonCaption_Record;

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
				SurveyFormCtrlRecordView instance = this.Instance as SurveyFormCtrlRecordView;
				if (instance != null)
				{
					// Records with the typed point name and the target list gathered by
					// SurveyFormCtrlInputFragment.
					AsyncData resultData = await instance.DoWork(instance.ViewPointName.Item, GlobalData.SurveyFormCtrlLogic.TargetDataList);
					if (resultData.Result == true)
					{
						// Returns to the input screen only when recording succeeded and produced
						// no ComposedPoint. Otherwise the user stays on this screen.
						if (resultData.ComposedPoint == null)
						{
							BackToFragmentEx(typeof(SurveyFormCtrlInputFragment), null);
						}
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
