/*
 * Holds the shared base for cross-section road map fragments and the tab container of the road
 * data manager. The base passes selections and clicks on the drawing to a BaseXSecRoadMapView,
 * shows a popup menu at the clicked point and refreshes the toast on each timer tick. It can also
 * save and restore the cross-section zoom window through GlobalData. The tab container shows the
 * survey, result and map tabs in that order.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelteRex.Droid
{

    /// <summary>
    /// XSec Road Cad map.
    /// </summary>
    public abstract class BaseXSecRoadMapFragment : BaseSelectMapPrevNextFragment
    {
        protected override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);
                // The selection is wrapped in SelectEntityEventArgs for the view, and the toast is
                // refreshed right after so it matches the new selection.
                CadControl.SelectEntityEventArgs args = new CadControl.SelectEntityEventArgs(entList, me);
                BaseXSecRoadMapView view = (Instance as BaseXSecRoadMapView);

                if (view != null)
                {
                    view.SetCadControlEntitySelected(args);
                    view.ShowToastUpdate();
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnCadControlEntityClicked(List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);
                BaseXSecRoadMapView view = (Instance as BaseXSecRoadMapView);
                // The view decides whether to call back. The callback's sender is the click
                // position as a System.Drawing.Point, which is stored on the image view so the
                // popup menu opens at that point.
                view.OnCadControlEntitySelected(entList, me, (sender, e) =>
                {
                    CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, PopView);
                    System.Drawing.Point point = (System.Drawing.Point)sender;
                    CadControlImageView.SetClickPoint(point);
                    popupMenu.Show(SetPopupMenuClick(Instance.PopupMenu), CadControlImageView);
                });
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnCadControlTimer(object sender, EventArgs e)
        {
            try
            {
                base.OnCadControlTimer(sender, e);
                BaseXSecRoadMapView view = (Instance as BaseXSecRoadMapView);
                if (view != null)
                {
                    // Each timer tick lets the view show its toast.
                    view.ShowToast();
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// The range is kept in GlobalData.ZoomRangeXSection instead of a field, so the saved
        /// window outlives this fragment and is shared by every subclass.
        /// </summary>
        private Coordinate[] ZoomRange
        {
            get { return GlobalData.ZoomRangeXSection; }
            set { GlobalData.ZoomRangeXSection = value; }
        }

        protected void ZoomWindow()
        {
            CadControl cad = GetCadControl(CadControlImageView, CadControl.Type.XSection);

            // Nothing happens until a range has been saved; after that, the first two coordinates
            // are used as the window corners and the view is invalidated so it redraws.
            if (cad != null && ZoomRange != null)
            {
                cad.ZoomWindow(ZoomRange[0], ZoomRange[1]);
                Invalidate();
            }
        }

        protected void GetCurrentViewport()
        {
            CadControl cad = GetCadControl(CadControlImageView, CadControl.Type.XSection);

            if (cad != null)
            {
                // Saves the visible viewport so a later ZoomWindow call can restore it.
                ZoomRange = cad.GetCurrentViewport();
            }
        }
    }

    public class DataEditXSecRoadDataManagerTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                TabContent tabSurvey = new TabContent(typeof(DataEditXSecRoadDataManagerSurveyFragment), AppResources.CommonItem_XSectionMeasure);
                TabContent tabResult = new TabContent(typeof(DataEditXSecRoadDataManagerResultFragment), AppResources.CommonItem_XSectionResult);
                TabContent tabMap = new TabContent(typeof(DataEditXSecRoadDataManagerMapFragment), AppResources.CommonItem_XSectionMsrMap);
                TabContentList.Add(tabSurvey);
                TabContentList.Add(tabResult);
                TabContentList.Add(tabMap);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
