/*
 * Shows a map on which coordinates are picked for deletion, with the OK button relabelled as the
 * delete command. On resume it rebuilds the view's list and arms a one-time zoom, and the next
 * paint restores the viewport kept in GlobalData.ZoomRange. Choosing an entity or finishing a
 * delete first saves the current viewport into GlobalData.ZoomRange, so the redraw that follows
 * keeps the user's position instead of resetting it. The delete runs inside a progress dialog that
 * DoWork dismisses and clears once the work ends, whether it succeeded or threw.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標削除地図フラグメント
    /// </summary>
    public class CoordDeleteMapFragment : BaseCoordSelectMapFragment
    {
        /// <summary>
        /// ズーム範囲を保持を行うか取得
        /// </summary>
        protected override bool SaveZoomRange
        {
            get
            {
                // Always false for this fragment; the viewport is carried through
                // GlobalData.ZoomRange by the methods below instead.
                return false;
            }
        }

        
        /// <summary>
        /// Set by OnResume and cleared by the first paint after it, so the stored zoom window is
        /// applied once per resume rather than on every repaint.
        /// </summary>
        private bool isDoZoom;

        
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Builds the view from the shared GlobalData.DataCenter.
            return new CoordDeleteMapView(GlobalData.DataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonMenuItem_Delete;
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Only when the instance is a CoordDeleteMapView are the list and controls rebuilt
                // and the zoom armed; otherwise the next paint will not zoom.
                var instance = this.Instance as CoordDeleteMapView;
                if (instance != null)
                {
                    instance.ReinitializeListView();
                    ReinitializeControls(this.Instance);
                    this.isDoZoom = true;
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnCadControlPaint(object sender, EventArgs e)
        {
            if (this.Activity != null)
            {
                // The base paint is posted to the UI thread, and the zoom check below runs on the
                // calling thread without waiting for it.
                this.Activity.RunOnUiThread(() =>
                {
                    base.OnCadControlPaint(sender, e);
                });
            }
            CoordDeleteMapView view = this.Instance as CoordDeleteMapView;
            CadControl cadControl = GetCadControl(CadControlImageView, view.CadControlType);

            if (view == null || cadControl == null)
            {
                return;
            }

            // Every paint after the first one that follows OnResume stops here.
            if (!this.isDoZoom)
            {
                return;
            }

            // Elements 0 and 1 of the stored range are passed to ZoomWindow; with no stored range
            // nothing is zoomed, but the flag is still cleared below.
            if (GlobalData.ZoomRange != null && this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    cadControl.ZoomWindow(GlobalData.ZoomRange[0], GlobalData.ZoomRange[1]);
                });
            }
            this.isDoZoom = false;
        }
        /// <summary>
        /// メニュー選択時の処理
        /// </summary>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // OnCacControlEntityClickedCallback is handed over as the callback, so a menu
                // choice ends in the viewport-saving refresh below.
                PopupMenuItemClick2(sender, e, OnCacControlEntityClickedCallback);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// CAD要素が選択されたときの処理
        /// </summary>
        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                var view = this.Instance as CoordDeleteMapView;
                if (view != null)
                {
                    CadControl cadControl = GetCadControl(CadControlImageView, view.CadControlType);
                    // The viewport is saved before the redraw so the refreshed map keeps the same
                    // position.
                    GlobalData.ZoomRange = cadControl.GetCurrentViewport();

                    ReinitializeControls(this.Instance);
                    UpdateDisplay(false);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(this.Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDeleting;
            
                // DoWork runs inside the dialog's Show callback and is itself responsible for
                // dismissing the dialog.
                Progress.Show(() =>
                {
                    this.DoWork();
                });

            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private async void DoWork()
        {
            try
            {
                var instance = this.Instance as CoordDeleteMapView;
                if (instance != null)
                {
                    // Only a successful delete refreshes the map; on false the dialog is just
                    // dismissed.
                    if (await instance.Delete())
                    {
                        if (this.Activity != null)
                        {
                            this.Activity.RunOnUiThread(() =>
                            {
                                CadControl cadControl = GetCadControl(CadControlImageView, instance.CadControlType);
                                // The viewport is saved before OnResume, which rebuilds the list
                                // and re-arms the zoom, so the next paint returns to the same view
                                // once the deleted items are gone.
                                GlobalData.ZoomRange = cadControl.GetCurrentViewport();
                                this.OnResume();
                                ReinitializeControls(this.Instance);
                                UpdateDisplay(false);
                            });
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
            finally
            {
                // Runs whether the delete succeeded, returned false or threw, closing the dialog
                // and clearing the shared Progress field.
                Progress.Dismiss();
                Progress = null;
            }
        }
    }
}
