/*
 * Map tab of the cross-section selection. Choosing a cross section on the CAD control opens
 * DataEditFormCtrlInputFragment with its parcel data. The view's ReDraw flag ties two handlers
 * together: the road-select option sets it before starting RoadSelectActivity, and OnResume
 * redraws the cross-section control only while it is set.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlXSectionSelectMapFragment : BaseRoadCadControlSelectXSectionMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Unlike the list tab, creating this view does not replace JobLogic's RoadPlanData.
            SurveyFormCtrlXSectionSelectMapView view = GlobalData.DataEditLogic.GetSurveyFormCtrlXSectionSelectMapView();

            return view;
        }

        protected override void OnCadControl_SelectedXSection(ParcelableData data)
        {
            try
            {
                this.StartFragmentEx(typeof(DataEditFormCtrlInputFragment), data);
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
                // Resumes with ReDraw false, such as coming back from the input fragment, skip the
                // redraw.
                if (Instance is SurveyFormCtrlXSectionSelectMapView view && view.ReDraw)
                {
                    view.ReDrawXSectionCtrl();
                }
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

                SurveyFormCtrlXSectionSelectMapView.OptionMenuItem item = default(SurveyFormCtrlXSectionSelectMapView.OptionMenuItem);
                // Options that GetMenuItem cannot resolve, or that are not road selection, do
                // nothing after the base handling.
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case SurveyFormCtrlXSectionSelectMapView.OptionMenuItem.ROAD_SELECT:        // 路線選択

                            if (Instance is SurveyFormCtrlXSectionSelectMapView view)
                            {
                                // The flag is set before the activity starts so that OnResume,
                                // which runs when the user returns, redraws for a road that may
                                // have changed.
                                view.ReDraw = true;
                            }
                            this.ActivityParents.StartActivityModule(typeof(RoadSelectActivity));

                            break;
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
