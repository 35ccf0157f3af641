/*
 * Shows a cross-section selection map whose view comes from GlobalData.SurveyFormCtrlLogic.
 * Picking a cross-section opens SurveyFormCtrlInputFragment with the pick's data. The ChangeRoad
 * menu item sets the view's ReDraw flag before opening RoadSelectActivity, and OnResume redraws
 * the cross-section control while that flag is set.
 */
using System;

namespace MelteRex.Droid
{
    public class SurveyFormCtrlXSectionSelectMapFragment : BaseRoadCadControlSelectXSectionMapFragment
    {
        // 対象画面Instance生成
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // The view is not built here but fetched from the shared logic object.
            return GlobalData.SurveyFormCtrlLogic.GetSurveyFormCtrlXSectionSelectMapView();
        }

        protected override void OnCadControl_SelectedXSection(ParcelableData data)
        {
            try
            {
                StartFragmentEx(typeof(SurveyFormCtrlInputFragment), data);
            }
            catch (Exception e)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                var view = Instance as ObveDex.Mobile.App.SurveyFormCtrlXSectionSelectMapView;
                // Redraws only after a flagged road change; a plain resume leaves the map as is.
                if (view != null && view.ReDraw)
                {
                    view.ReDrawXSectionCtrl();
                }
            }
            catch (Exception e)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
            }
        }

        // オプションメニュー選択
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                var menu = ObveDex.Mobile.Common.SelectItemData.GetMenuItem<ObveDex.Mobile.App.SurveyFormCtrlXSectionSelectMapView.OptionMenuItem>(sender);
                if (menu.ok)
                {
                    if (menu.menu == ObveDex.Mobile.App.SurveyFormCtrlXSectionSelectMapView.OptionMenuItem.ChangeRoad)
                    {
                        var view = Instance as ObveDex.Mobile.App.SurveyFormCtrlXSectionSelectMapView;
                        // Flags the redraw before leaving, so the OnResume after
                        // RoadSelectActivity picks it up.
                        if (view != null) view.ReDraw = true;

                        ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
                    }
                }
            }
            catch (Exception exception)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(exception);
            }
        }
    }
}
