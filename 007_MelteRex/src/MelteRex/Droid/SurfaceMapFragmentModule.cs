/*
 * Controls the map pane of the surface-measurement screen: it redraws a CAD view and keeps the
 * current target inside the visible window. OnRefresh reads the current viewport and queues the
 * base drawing and layer visibility through TimeLogger. It then shifts the viewport toward the
 * measured point or the instrument station and queues the zoom. OK clicks and EDM data both lead
 * to that same refresh. Entity clicks, timer ticks and popup selections pass through
 * BaseSelectMapFragment helpers and can end in a toast showing the selected point's colour. The
 * host sets Activity and PopView for the popups.
 */
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using SiteMeasure;
using DrawingPen = System.Drawing.Pen;

namespace MelteRex.Droid
{
    public class SurfaceMapFragmentModule : SelectMapFragmentModule
    {
        public BaseActivity Activity { get; set; }

        public object PopView { get; set; }

        public override void OnRefresh()
        {
            // Pans the window so that coord sits inside its inner band, keeping a margin of 10% of
            // the width on each side. With N running from 0 to 100, the margin is 10. A coord.N of
            // 95 lies past 90, giving a shift of 5, so N becomes 5 to 105. A coordinate already
            // inside the band gives a shift of 0. The array elements are changed in place.
            Action<Coordinate, Coordinate[]> Translate = (coord, range) =>
            {
                Distance _diffN = 0; Distance _diffE = 0;
                Distance _offsetN = (range[1].N - range[0].N) * 0.1;
                Distance _offsetE = (range[1].E - range[0].E) * 0.1;

                if (coord.N < (range[0].N + _offsetN)) { _diffN = coord.N - (range[0].N + _offsetN); }
                else if ((range[1].N - _offsetN) < coord.N) { _diffN = coord.N - (range[1].N - _offsetN); }
                if (coord.E < (range[0].E + _offsetE)) { _diffE = coord.E - (range[0].E + _offsetE); }
                else if ((range[1].E - _offsetE) < coord.E) { _diffE = coord.E - (range[1].E - _offsetE); }

                range[0].N += _diffN; range[0].E += _diffE;
                range[1].N += _diffN; range[1].E += _diffE;
            };

            try
            {
                var iBase = this.Instance as BaseMapViewModule;
                if (iBase != null)
                {
                    CadControl cadControl = GetCadControl(this.CadControlImageView, iBase.CadControlType);
                    if (cadControl != null)
                    {
                        // Initial zoom window
                        Coordinate[] zoomRange = cadControl.GetCurrentViewport();

                        ObveDex.Mobile.Common.TimeLogger.GetInstance().EnqueWithAction(
                                    "MapDrawBase",
                                    () => iBase.OnCadControlDrawBase(cadControl)
                                    );

                        ObveDex.Mobile.Common.TimeLogger.GetInstance().EnqueWithAction(
                            "MapVisibleLayer",
                            () => iBase.OnCadControlVisibleLayer(cadControl)
                            );

                        // Translate target coordinate.
                        var instance = this.Instance as SurveySurfaceMapViewModule;
                        if (instance != null)
                        {
                            // The measured point takes priority. The station coordinate is used
                            // only once setup is done. Otherwise the viewport stays unchanged.
                            var meas = instance.GetMeasuredPoint();
                            if (meas != null)
                            {
                                Translate(meas.Coordinate, zoomRange);
                            }
                            else if (this.GlobalData.DataCenter.CurrentStation.SetupDone)
                            {
                                // 機械点座標に移動
                                Translate(this.GlobalData.DataCenter.CurrentStation.InstrumentCoordinate, zoomRange);
                            }
                        }
                        // The zoom is queued only after Translate has adjusted zoomRange, so the
                        // zoom uses the shifted corners.
                        ObveDex.Mobile.Common.TimeLogger.GetInstance().EnqueWithAction(
                            "MapZoomWindow",
                            () =>
                            {
                                cadControl.OnTuchUp();
                                cadControl.ZoomWindow(zoomRange[0], zoomRange[1]);
                            }
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers in this class, OnRefresh rethrows after showing the
                // message, so the exception also reaches its caller.
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sender and args are ignored. A successful OK only triggers a redraw.
        /// </summary>
        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            this.OnRefresh();
        }

        /// <summary>
        /// Runs the same redraw for every distance reading, whatever the event args contain,
        /// including null.
        /// </summary>
        public override void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            this.OnRefresh();
        }

        /// <summary>
        /// After the base selection handling, the shared helper clears the selection data for the
        /// selected entities.
        /// </summary>
        protected override void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);
                this.ClearSelectData(entList);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnCadControlEntityClicked(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);
                // The callback shows the selected-point toast once the helper finishes the click.
                this.CadControlEntityClicked(entList, me, OnCacControlEntityClickedCallback);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnCadControlTimer(object sender, EventArgs e)
        {
            try
            {
                // The base timer handling runs first. The toast then shows the current selection
                // colour.
                base.OnCadControlTimer(sender, e);
                this.ShowToast();
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        protected virtual void OnCacControlEntityClickedCallback()
        {
            this.ShowToast();
        }

        /// <summary>
        /// The sender must be a SelectItemData, as produced by SetPopupMenuClick. Entities that are
        /// not CadPointEntity are ignored, and the toast appears only when the view accepts the
        /// selection.
        /// </summary>
        protected virtual void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            var entity = (sender as SelectItemData).Data as CadPointEntity;
            if (this.Instance is SurveySurfaceMapViewModule instance && entity != null)
            {
                if (instance.OnSetEntitySelected(entity))
                {
                    this.ShowToast();
                }
            }
        }

        protected void ClearSelectData(List<CadEntity> entList)
        {
            BaseSelectMapFragment.ClearSelectData(this.Instance, entList);
        }

        protected void CadControlEntityClicked(
            List<CadEntity> entList,
            System.Windows.Forms.MouseEventArgs me,
            Action callBack)
        {
            var instance = this.Instance;
            // The lambda runs when the helper passes it candidate entities. It records the click
            // point first, so the popup is placed where the user tapped, and then lists the
            // candidates with this module's click handler.
            BaseSelectMapFragment.CadControlEntityClicked(
                instance,
                entList,
                me,
                callBack,
                this.IsTimered,
                cadEntityList =>
                {
                    // モニタselect機能
                    var popupMenu = new CustomPopupMenu(Activity, PopView);
                    CadControlImageView.SetClickPoint(me);
                    popupMenu.Show(SetPopupMenuClick(instance.OnConvertToSelectItemDatas(cadEntityList)), this.CadControlImageView);
                }
            );
        }

        /// <summary>
        /// Copies each item's Text, Data and Image into a fresh SelectItemData wired to
        /// OnPopupMenu_ItemClick. The result is null for a null or empty list, never an empty list.
        /// </summary>
        protected List<SelectItemData> SetPopupMenuClick(List<SelectItemData> list)
        {
            List<SelectItemData> result = null;
            if (list != null)
            {

                foreach (var item in list)
                {
                    var selectItem = new SelectItemData(null);
                    selectItem.Text = item.Text;
                    selectItem.Data = item.Data;
                    selectItem.Image = item.Image;
                    selectItem.Click += OnPopupMenu_ItemClick;

                    if (result == null) result = new List<SelectItemData>();
                    result.Add(selectItem);
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing unless Instance is a SurveySurfaceMapViewModule. The toast colour comes
        /// from that module's selected point.
        /// </summary>
        protected void ShowToast()
        {
            if (this.Instance is SurveySurfaceMapViewModule instance)
            {
                instance.ShowToast(instance.GetSelectedPointColor());
            }
        }
    }
}
