/*
 * Handles the input screen of the user form-control path, which has no cross-section. OK runs the
 * view's work step, insists on a station setup, and then opens the user measure screen, using the
 * TS or GNSS fragment type from the pair.
 */
namespace MelteRex.Droid
{
	using System;
	using System.Threading.Tasks;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using Android.Content;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	public class SurveyFormCtrlUserInputFragment : BaseFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;
			return setup.GetSurveyFormCtrlUserInputView();
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
				ButtonOKCaption = AppResources.CommonCaption_Survey;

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
				if (await CheckInputData() == true )
				{
					await StartFragmentMeaasureEx(typeof(SurveyFormCtrlUserMeasureTSFragment), typeof(SurveyFormCtrlUserMeasureGNSSFragment), false, true);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}



		/// <summary>
		/// Returns true only when the view exists and a station is set up. Without a station it
		/// opens StationSetupActivity with the Bool flag set and returns false, so measuring does
		/// not start.
		/// </summary>
		private async Task<bool> CheckInputData()
		{
			SurveyFormCtrlUserInputView instance = this.Instance as SurveyFormCtrlUserInputView;
			if (instance != null)
			{
				instance.DoWork();
				if (await instance.CheckStationSetup() == false)
				{
					ParcelableData transData = new ParcelableData();
					transData.Bool = true;
					Intent intentStation = new Intent(Context, typeof(StationSetupActivity));
					intentStation.PutExtra(typeof(ParcelableData).ToString(), transData);
					this.StartActivity(intentStation);
					return false;
				}
				return true;
			}

			return false ;
		}




	}
}
