/*
 * List tab of the cross-section selection. It takes the survey list view from the shared edit
 * logic and installs a new RoadPlanData, built from DataEditLogic.RoadPlanXSectionData, into
 * JobLogic. Picking a cross section opens DataEditFormCtrlInputFragment with the parcel data. The
 * options menu either starts road selection or switches the measured-point display. The row popup
 * opens a detail or map screen. Both popup actions use the inherited SelectData and pass only the
 * row's index within Instance.ViewList.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlXSectionSelectListFragment : BaseFormCtrlXSectionSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            var view = GlobalData.DataEditLogic.GetSurveyFormCtrlXSectionSelectListView();
            // RoadPlanData is replaced each time the view is created, so JobLogic works on this
            // edit's cross-section data rather than on data left by an earlier screen.
            GlobalData.JobLogic.RoadPlanData = new RoadPlanData(dataCenter, GlobalData.DataEditLogic.RoadPlanXSectionData);
            return view;
        }

        protected override void OnListView_ItemClickXSection(ParcelableData data)
        {
            try
            {
                // The parcel data received from the base class is passed on unchanged.
                this.StartFragmentEx(typeof(DataEditFormCtrlInputFragment), data);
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

                SurveyFormCtrlXSectionSelectListView view = Instance as SurveyFormCtrlXSectionSelectListView;
                SurveyFormCtrlXSectionSelectListView.OptionMenuItem item = default(SurveyFormCtrlXSectionSelectListView.OptionMenuItem);
                // An option is acted on only when GetMenuItem resolves it and Instance is the
                // survey list view; base.OnOptionsItemSelected has already run in either case.
                if (SelectItemData.GetMenuItem(sender, ref item) && view != null)
                {
                    switch (item)
                    {
                        case SurveyFormCtrlXSectionSelectListView.OptionMenuItem.ROAD_SELECT:        // 路線選択
                            // Road selection runs in its own activity; on return, OnResume
                            // rebuilds the view, the menu and the controls.
                            this.ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
                            break;
                        case SurveyFormCtrlXSectionSelectListView.OptionMenuItem.MEASURED_ALL:       // 測点すべて
                        case SurveyFormCtrlXSectionSelectListView.OptionMenuItem.MEASURED_OFF:       // 測点表示なし
                            // Both display options take this path: the view stores the choice and
                            // rebuilds its list, and the controls are reloaded from it.
                            // InvalidateOptionsMenu then makes the activity rebuild its menu to
                            // match the new state.
                            view.SetupMeasured(item);
                            view.OnInitialzeView();
                            this.ReinitializeControls(view);

                            this.Activity.InvalidateOptionsMenu();
                            break;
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
                SurveyFormCtrlXSectionSelectListView.PopupMenuItem item = default(SurveyFormCtrlXSectionSelectListView.PopupMenuItem);
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case SurveyFormCtrlXSectionSelectListView.PopupMenuItem.DETAIL:
                            // The popup handlers ignore their arguments and read the row from
                            // SelectData.
                            this.ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case SurveyFormCtrlXSectionSelectListView.PopupMenuItem.MAP:
                            this.ItemMenuClick_Map(this, EventArgs.Empty);
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                SurveyFormCtrlXSectionSelectListView view = Instance as SurveyFormCtrlXSectionSelectListView;
                if (view != null)
                {
                    // The list is rebuilt on every resume, so it reflects changes made in road
                    // selection or in the detail or map screens.
                    view.OnInitialzeView();
                    this.Activity.InvalidateOptionsMenu();
                    this.ReinitializeControls(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                if (this.SelectData != null && this.Instance != null)
                {
                    // SetupXSection runs on the RoadPlanData installed in OnCreateInstance before
                    // the detail screen is opened with an index into it.
                    GlobalData.JobLogic.RoadPlanData.SetupXSection();

                    // GetSelectedIndex finds SelectData's position in Instance.ViewList; that
                    // index is the only value sent to the next screen.
                    int index = this.GetSelectedIndex(this.SelectData, this.Instance.ViewList);

                    ParcelableData data = new ParcelableData();
                    data.Index = index;

                    this.StartFragmentEx(typeof(RoadPlanXSectionDetailTabFragment), data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        private void ItemMenuClick_Map(object sender, EventArgs e)
        {
            try
            {
                if (this.SelectData != null && this.Instance != null)
                {
                    // Same preparation as the detail action; only the target,
                    // RoadPlanXSectionMapFragment, differs.
                    GlobalData.JobLogic.RoadPlanData.SetupXSection();

                    int index = this.GetSelectedIndex(this.SelectData, this.Instance.ViewList);

                    ParcelableData data = new ParcelableData();
                    data.Index = index;

                    this.StartFragmentEx(typeof(RoadPlanXSectionMapFragment), data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
