/*
 * Defines two map fragments for the width survey, both built on the shared pole-manage view
 * without a skip button. The first-point variant hides the unit caption and the normal variant
 * shows it. Each reads the incoming ParcelableData and sets BackKeyMode to None when its Bool flag
 * is true. The normal variant also handles the options menu in the same way as the normal settings
 * page, and it closes the module only after EndXSection returns true.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// Map tab paired with the station BS setup in SurveyXSectionWidthStationBSTabFragment; it has
	/// no options-menu handling of its own.
	/// </summary>
	public class SurveyXSectionWidthFirstXSecMapFragment : BaseXSecWidthMapFragment
	{
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthPoleManageView(showSkipButton: false, showUnitCaption: false);
		}

		protected override void OnGetParcelableData()
		{
			try
			{
				ParcelableData parcelableData = GetParcelableExtraEx();
				// A null parcel or a false Bool leaves the back-key mode as the base class set it.
				if (parcelableData != null && parcelableData.Bool)
				{
					BackKeyMode = BackKeyType.None;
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
				OnVisibleButton();
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}
	}


	/// <summary>
	/// Map tab of the normal width point, paired with the settings tab in
	/// SurveyXSectionWidthNormalPrmTabFragment.
	/// </summary>
	public class SurveyXSectionWidthNormalXSecMapFragment : BaseXSecWidthMapFragment
	{
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthPoleManageView(showSkipButton: false, showUnitCaption: true);
		}

		protected override void OnGetParcelableData()
		{
			try
			{
				ParcelableData parcelableData = GetParcelableExtraEx();
				if (parcelableData != null && parcelableData.Bool)
				{
					BackKeyMode = BackKeyType.None;
				}
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}

		protected override async void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				SurveyXSectionWidthPoleManageView.OptionMenuItem result = default;
				if (Instance is SurveyXSectionWidthPoleManageView && SelectItemData.GetMenuItem(sender, ref result))
				{
					switch (result)
					{
						case SurveyXSectionWidthPoleManageView.OptionMenuItem.Return:
							// This check uses the static NextXSecMain from
							// SurveyXSectionWidthPointTypeNormalView, although this fragment's
							// instance is a pole-manage view, so both tabs share one rule for
							// moving on. On true, the display type is set to full screen before
							// navigating back to the manager.
							if (await SurveyXSectionWidthPointTypeNormalView.NextXSecMain(GlobalData.SurveyXSectionEditLogic.XSecData))
							{
								GlobalData.SurveyXSectionEditLogic.XSecManageData.InitXMeasurePntsData();
								GlobalData.SurveyXSectionEditLogic.SetXSectionManageType(XSectionManageType.AddPoleData);
								GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.FullScreen;
								this.BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment));
							}
							break;
						case SurveyXSectionWidthPoleManageView.OptionMenuItem.StationSetup:
							if (await MesBox.ShowQuestionAsync(AppResources.XSectionMessage_StationSetup))
							{
								GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.Normal;
								this.BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment));
							}
							break;
						case SurveyXSectionWidthPoleManageView.OptionMenuItem.PoleLine:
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
				// EndXSection is awaited first; if it returns false, the module stays open.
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
