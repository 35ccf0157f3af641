/*
 * Base for cross-section map screens. It adds cross-section handling to the CAD selection, click
 * and timer events on top of the step-through base. Selections are passed to the cross-section
 * control and then to the view's toast message. The timer refreshes the toast. Clicks are handled
 * only by composed-point selection views.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

using AndroidForms = Android.Widget;

namespace MelteRex.Droid
{
    /// <summary>
    /// 横断図表示Fragment基底クラス(お手本)
    /// </summary>
    public abstract class BaseXSectionMapFragment : BaseSelectMapPrevNextFragment
    {
        #region protected override
        /// <summary>
        /// エンティティが選択された時
        /// </summary>
        protected override void OnCadControlEntitySelected(List<ObveDex.Mobile.Cad.CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);

                var detailViewObj = Instance as BaseDetailMapView;
                var arg = new CadControl.SelectEntityEventArgs(entList, me);
                // Selection info is passed on only when the image view, its cross-section control
                // and a detail view are all present.
                if (this.CadControlImageView != null && this.CadControlImageView.XSectionCadControl != null && detailViewObj != null)
                {
                    this.CadControlImageView.XSectionCadControl.SetSelectedItemInfo(arg);
                    detailViewObj.SelectedItemMessage = this.CadControlImageView.XSectionCadControl.SelectedItemMessage;
                    detailViewObj.ShowToastUpdate();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// タイマーイベント
        /// </summary>
        protected override void OnCadControlTimer(object sender, EventArgs e)
        {
            try
            {
                // Each timer tick refreshes the view's toast after the base handling.
                base.OnCadControlTimer(sender, e);
                var detailViewObj = Instance as BaseDetailMapView;
                if (detailViewObj != null)
                {
                    detailViewObj.ShowToast();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnCadControlEntityClicked(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);

                // Only composed-point selection views react to clicks, by recording the selection
                // and then redrawing.
                var viewObj = Instance as BaseXSectionCadControlSelectComposedPntMapView;
                if (viewObj != null)
                {
                    viewObj.OnSetEntitySelected(entList, me);
                    this.UpdateDisplay();
                    this.Invalidate();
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
