/*
 * Runs the element tab of the batter-rail selection: a cross-section map whose view comes from
 * GlobalData.BatterRailLogic and is seeded with the TS raw data held in GlobalData.SelectData. On
 * each resume the view's XSection is copied into the shared logic, the selected line is drawn when
 * there is one, and everything is recalculated and redrawn. A list tap saves the current map
 * viewport into GlobalData.ZoomRangeXSection and then calls OnResume again to refresh. The options
 * menu opens station setup or steps to the previous or next cross-section, copying the new
 * XSection into the logic before redrawing.
 */
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class BatterRailSelectElementFragment : BaseXSectionMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // SaveZoomRange stays false from here until OnResume completes a draw, where it is set
            // back to true.
            SaveZoomRange = false;
            var ret = GlobalData.BatterRailLogic.GetBatterRailSelectElementView();
            // TSRawData is emptied by BatterRailXSectionSelectFragment before these tabs open, but
            // the user cross-section flow passes it to SetupUserXSection. So what the view
            // receives here depends on which selection tab led to this screen.
            ret.SetMeasureUserXSection(GlobalData.SelectData.TSRawData);
            return ret;
        }
        #region AndroidLifeCycle
        public override void OnStart()
        {
            try {
                base.OnStart();

                VisibleButtonOK = true;
                VisibleButtonLeft = true;
                VisibleButtonCenter = true;

                ButtonOKCaption = AppResources.CommonCaption_Survey;
                ButtonLeftCaption = AppResources.CommonCaption_Stakeout;
                ButtonCenterCaption = AppResources.CommonCaption_Record;

                // Re-reads the CAD control detail parameters from the data center on each start,
                // after the buttons are configured.
                GlobalData.DataCenter.CadControlPrmIO.ReadDetail();
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                var view = Instance as BatterRailSelectElementView;
                var logic = GlobalData.BatterRailLogic;
                if ((view != null) && (logic != null)) {
                    // The view's cross-section is copied into the logic first, so the detail tab's
                    // CalcAll(logic.XSection) works on the same section.
                    logic.XSection = view.XSection;

                    // 描画要求
                    var cadControl = BaseSelectMapFragment.GetCadControl(CadControlImageView, view.CadControlType);
                    // The selected line is drawn only when selection data exists and a CAD control
                    // matches the view's type. If either is missing, CalcAll and the redraw below
                    // still run.
                    if ((logic.BatterRailSelectData != null) && (cadControl != null)) {
                        CadLineEntity line = logic.BatterRailSelectData.SelectedLine;
                        view.DrawBatterRailInfo(line);
                    }

                    view.CalcAll(view.XSection);
                    Invalidate();

                    // Set back to true only at the end of a resume that reached this point,
                    // matching the false set in OnCreateInstance.
                    SaveZoomRange = true;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var item = CustomFragmentAdapter.GetItem(sender, e);
                var view = Instance as BatterRailSelectElementView;
                if (item != null && view != null)
                {
                    view.SetResultItem(item);
                    view.SetBackColor(item);

                    var cadControl = BaseSelectMapFragment.GetCadControl(CadControlImageView, view.CadControlType);
                    if (cadControl != null) {
                        // The viewport is stored before OnResume redraws, so the zoom in effect at
                        // the tap is what GlobalData.ZoomRangeXSection holds afterwards.
                        GlobalData.ZoomRangeXSection = cadControl.GetCurrentViewport();
                    }
                    // Calls the lifecycle method directly to repeat its copy, draw, recalculate
                    // and redraw steps for the new selection.
                    OnResume();
                    UpdateDisplay(false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try {
                await StartFragmentMeaasureEx(typeof(BatterRailMeasureTSFragment), typeof(BatterRailMeasureGNSSFragment), true, true);
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try {
                // 設計点ストアクアウト
                StartFragmentEx(typeof(BatterRailSelectStakeoutPtFragment), (Action)null);
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try {
                var view = Instance as BatterRailSelectElementView;
                if (view != null) {
                    // Unlike the detail tab, the element view logs without being given the logic's
                    // XSection.
                    view.LogBatterRail();
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e) {
            try {
                var view = Instance as BatterRailSelectElementView;
                var logic = GlobalData.BatterRailLogic;
                base.OnOptionsItemSelected(sender, e);
                // menu starts as the enum's zero value and is acted on only when GetMenuItem
                // resolves a menu item from sender.
                BatterRailSelectElementView.OptionMenuItem menu = (BatterRailSelectElementView.OptionMenuItem)0;
                if (SelectItemData.GetMenuItem<BatterRailSelectElementView.OptionMenuItem>(sender, ref menu))
                {
                    switch (menu)
                    {
                        case BatterRailSelectElementView.OptionMenuItem.Station:
                            {
                                // 器械点設定
                                ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            }
                            break;

                        case BatterRailSelectElementView.OptionMenuItem.PrevSection:
                        {
                            // When GetPrevData or GetNextData returns false, the logic and the map
                            // stay as they were. When it returns true, the view's new XSection
                            // goes into the logic before the map is redrawn.
                            if (view.GetPrevData()) {
                                logic.XSection = view.XSection;
                                ReDrawXSection();
                            }
                            break;
                        }
                        case BatterRailSelectElementView.OptionMenuItem.NextSection:
                        {
                                if (view.GetNextData()) {
                                    logic.XSection = view.XSection;
                                    ReDrawXSection();
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// Used only after the view has moved to another cross-section. It redraws the base drawing
        /// on the XSectionCadControl, clears the view's selection data, then invalidates and
        /// refreshes the display.
        /// </summary>
        private void ReDrawXSection() {
            var view = Instance as BatterRailSelectElementView;
            view.OnCadControlDrawBase(CadControlImageView.XSectionCadControl as CadControl);
            view.ClearSelctData();
            Invalidate();
            UpdateDisplay(false);
        }

        #region meneu
        protected override void OnPopupMenuMap_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // The base popup handling runs before this fragment resolves the menu item.
                base.OnPopupMenuMap_ItemClick(sender, e);
                var view = Instance as BatterRailSelectElementView;
                if (CadControlImageView != null && view != null) {
                    var prmIO = GlobalData.DataCenter.CadControlPrmIO;
                    BaseDetailMapView.PopupMenuMapItem menu = (BaseDetailMapView.PopupMenuMapItem)0;
                    if (SelectItemData.GetMenuItem<BaseDetailMapView.PopupMenuMapItem>(sender, ref menu)) {
                        switch (menu)
                        {
                            case BaseDetailMapView.PopupMenuMapItem.Deselect:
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
        #endregion
    }
}
