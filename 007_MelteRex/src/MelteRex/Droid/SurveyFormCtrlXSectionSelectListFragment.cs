/*
 * Provides the list tab for picking the cross-section to survey in the form-control flow. Creating
 * it also builds GlobalData.JobLogic.RoadPlanData from the shared logic's RoadPlanXSectionData;
 * the Detail and Map popup actions and the option menu depend on it. Tapping a section opens
 * SurveyFormCtrlInputFragment with that selection. Option commands rebuild the list and refresh
 * the menu. Resuming also rebuilds the list, so changes made on other screens appear.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;


namespace MelteRex.Droid
{
	public class SurveyFormCtrlXSectionSelectListFragment : BaseFormCtrlXSectionSelectListFragment
	{
  


        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {

            SurveyFormCtrlXSectionSelectListView instance = GlobalData.SurveyFormCtrlLogic.GetSurveyFormCtrlXSectionSelectListView();
            // RoadPlanData is replaced each time the view is created, and the popup handlers below
            // call SetupXSection on it, so it must be set here first.
            GlobalData.JobLogic.RoadPlanData = new RoadPlanData(dataCenter, GlobalData.SurveyFormCtrlLogic.RoadPlanXSectionData);
            return instance;
        }


        protected override void OnListView_ItemClickXSection(ParcelableData data)
        {
            try
            {
                // The tapped section's ParcelableData is passed unchanged to the input screen.
                StartFragmentEx(typeof(SurveyFormCtrlInputFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }   
        }


        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                SurveyFormCtrlXSectionSelectListView instance = Instance as SurveyFormCtrlXSectionSelectListView;
                // Station is only the initial value for the ref argument; the switch runs only
                // when GetMenuItem reports an item and the view exists.
                SurveyFormCtrlXSectionSelectListView.OptionMenuItem item = SurveyFormCtrlXSectionSelectListView.OptionMenuItem.Station;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    if (instance != null)
                    {
                        switch (item)
                        {
                            case SurveyFormCtrlXSectionSelectListView.OptionMenuItem.Station:
                                // Station opens road selection through the parent activities, not
                                // as a fragment.
                                ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
                                break;

                            // Sort, select-cross-section and show-all all go to SetupMeasured,
                            // followed by a full rebuild. Controls are reinitialized and the
                            // options menu invalidated so that item states match the new list.
                            case SurveyFormCtrlXSectionSelectListView.OptionMenuItem.Sort:
                            case SurveyFormCtrlXSectionSelectListView.OptionMenuItem.SelectXS:
                            case SurveyFormCtrlXSectionSelectListView.OptionMenuItem.ShowAll:
                                instance.SetupMeasured(item);
                                instance.OnInitialzeView();
                                ReinitializeControls(instance);
                                Activity.InvalidateOptionsMenu();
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

		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				base.OnPopupMenu_ItemClick(sender, e);
				SurveyFormCtrlXSectionSelectListView.PopupMenuItem item = SurveyFormCtrlXSectionSelectListView.PopupMenuItem.Detail;
				// Detail is only the initial value for the ref argument; nothing happens unless
				// GetMenuItem reports a popup item.
				if (SelectItemData.GetMenuItem(sender, ref item))
				{
					switch (item)
					{
						case SurveyFormCtrlXSectionSelectListView.PopupMenuItem.Detail:
							ItemMenuClick_Detail(this, EventArgs.Empty);
							break;
						case SurveyFormCtrlXSectionSelectListView.PopupMenuItem.Map:
							ItemMenuClick_Map(this, EventArgs.Empty);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

        /// <summary>
        /// The list and options menu are rebuilt on every resume, for example after returning from
        /// road selection or an input screen.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                SurveyFormCtrlXSectionSelectListView instance = Instance as SurveyFormCtrlXSectionSelectListView;
                if (instance != null)
                {
                    instance.OnInitialzeView();
                    Activity.InvalidateOptionsMenu();
                    ReinitializeControls(instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }


        /// <summary>
        /// Opens the detail tabs for the selected row. It prepares the cross-sections on
        /// RoadPlanData, then passes the row's position in ViewList as Index. It does nothing when
        /// no row is selected or no view exists.
        /// </summary>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                if (this.SelectData != null)
                {
                    if (Instance != null)
                    {
                        GlobalData.JobLogic.RoadPlanData.SetupXSection();
                        // The index is looked up in ViewList because that list may have been
                        // sorted or filtered through the option menu.
                        int index = GetSelectedIndex(this.SelectData, Instance.ViewList);
                        ParcelableData transData = new ParcelableData();
                        transData.Index = index;
                        StartFragmentEx(typeof(RoadPlanXSectionDetailTabFragment), transData);
                    }
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }
        /// <summary>
        /// Same steps as the Detail action, but it opens the cross-section map fragment with the
        /// selected index.
        /// </summary>
        private void ItemMenuClick_Map(object sender, EventArgs e)
        {
            try
            {
                if (this.SelectData != null)
                {
                    if (Instance != null)
                    {
                        GlobalData.JobLogic.RoadPlanData.SetupXSection();
                        int index = GetSelectedIndex(this.SelectData, Instance.ViewList);
                        ParcelableData transData = new ParcelableData();
                        transData.Index = index;
                        StartFragmentEx(typeof(RoadPlanXSectionMapFragment), transData);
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
