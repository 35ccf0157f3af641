/*
 * Serves as the entry menu of the form-control survey flow. Creating its view replaces
 * GlobalData.SurveyFormCtrlLogic with a fresh instance, so later screens work on new shared state
 * each time this menu is built. Each menu item only sets the logic's XSectionType and then opens
 * the worker-type screen, which routes on that type.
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

	public class SurveyFormCtrlSubMenuFragment : BaseFragment
	{
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(DataCenter dataCenter)
		{
			// Every screen further along reads this shared object, so it must exist before any of
			// them is created.
			GlobalData.SurveyFormCtrlLogic = new SurveyFormCtrlLogic(GlobalData.DataCenter);
			return new SurveyFormCtrlSubMenuView();
		}

		protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
            try
            {
				ObveDex.Mobile.Common.ViewDetail detail = CustomFragmentAdapter.GetItem(sender, e) as ObveDex.Mobile.Common.ViewDetail;
				if (detail != null)
				{
					if (Instance != null)
					{

						// The list item's Data is cast to the view's MenuItem; a different type
						// there would throw and be shown by the catch below.
						SurveyFormCtrlSubMenuView.MenuItem menuItem = (SurveyFormCtrlSubMenuView.MenuItem)detail.SelectItemData.Data;
						switch (menuItem)
						{
							case SurveyFormCtrlSubMenuView.MenuItem.SurveyFormCtrlIn:
								GlobalData.SurveyFormCtrlLogic.XSectionType = FormCtrlXSectionType.RoadPlan;
								StartFragment(typeof(SurveyFormCtrlWorkerTypeFragment), null);
								break;

							case SurveyFormCtrlSubMenuView.MenuItem.SurveyFormCtrlManual:
								GlobalData.SurveyFormCtrlLogic.XSectionType = FormCtrlXSectionType.CrossSection;
								StartFragment(typeof(SurveyFormCtrlWorkerTypeFragment), null);
								break;

							case SurveyFormCtrlSubMenuView.MenuItem.SurveyFormCtrlUser:
								// XSectionType None later makes SurveyFormCtrlWorkerTypeFragment
								// open the user-input screen instead of the cross-section
								// selection tabs.
								GlobalData.SurveyFormCtrlLogic.XSectionType = FormCtrlXSectionType.None;
								StartFragment(typeof(SurveyFormCtrlWorkerTypeFragment), null);
								break;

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
