/*
 * Drives the settings page for a normal width point in the cross-section survey. It builds its
 * view from the shared SurveyXSectionEditLogic. Pressing OK runs the view's DoWork and then opens
 * the FS measurement fragment. Options-menu choices return to the cross-section manager, go back
 * for station setup after a confirmation, or open pole management. Closing the app asks
 * XSecData.EndXSection first and finishes the module only if that returns true.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthNormalPrmFragment : BaseReferencePositionFragment
	{
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			var view = GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthPointTypeNormalView();

			BackKeyMode = BackKeyType.None;

			return view;
		}

		protected override void OnGetParcelableData()
		{
			try
			{
				ParcelableData = GetParcelableExtraEx();
				if (ParcelableData != null)
				{
					// When the incoming data carries ID 255, the page does not wait for the user:
					// it runs the OK path at once, so DoWork runs and the FS fragment opens.
					if (ParcelableData.ID == 255)
					{
						OnButtonOKClick(this, EventArgs.Empty);
					}
				}
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();

				this.VisibleButtonOK = true;
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}

		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				if (Instance is SurveyXSectionWidthPointTypeNormalView view)
				{
					view.DoWork();

					// A fresh ParcelableData replaces the one read in OnGetParcelableData, so the
					// ID seen there is not passed on. Only Bool, set to false, is filled in for
					// the next fragment.
					ParcelableData = new ParcelableData();
					ParcelableData.Bool = false;
					this.StartFragmentEx(typeof(SurveyXSectionWidthMeasureFSFragment), ParcelableData);
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}

		protected override async void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				SurveyXSectionWidthPointTypeNormalView.OptionMenuItem result = default;
				if (Instance is SurveyXSectionWidthPointTypeNormalView && SelectItemData.GetMenuItem(sender, ref result))
				{
					switch (result)
					{
						case SurveyXSectionWidthPointTypeNormalView.OptionMenuItem.Return:
							// Only when NextXSecMain yields true does the page reset the measure
							// points, set the manage type to AddPoleData and go back to the
							// manager in full-screen mode. Here the display type is assigned after
							// BackToFragmentEx is called.
							if (await SurveyXSectionWidthPointTypeNormalView.NextXSecMain(GlobalData.SurveyXSectionEditLogic.XSecData))
							{
								GlobalData.SurveyXSectionEditLogic.XSecManageData.InitXMeasurePntsData();
								GlobalData.SurveyXSectionEditLogic.SetXSectionManageType(XSectionManageType.AddPoleData);
								this.BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment));
								GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.FullScreen;
							}
							break;
						case SurveyXSectionWidthPointTypeNormalView.OptionMenuItem.StationSetup:
							if (await MesBox.ShowQuestionAsync(AppResources.XSectionMessage_StationSetup))
							{
								this.BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment));
								GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.Normal;
							}
							break;
						case SurveyXSectionWidthPointTypeNormalView.OptionMenuItem.PoleLine:
							this.StartFragmentEx(typeof(SurveyXSectionWidthPoleManageFragment));
							break;
					}
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}

		protected async override void OnOptionsItemAppCloseSelected(object sender, EventArgs e)
		{
			try
			{
				if (await GlobalData.SurveyXSectionEditLogic.XSecData.EndXSection())
				{
					FinishModule();
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}
	}
}
