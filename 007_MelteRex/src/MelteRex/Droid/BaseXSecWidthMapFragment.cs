/*
 * Passes CAD entity selection, clicks and timer ticks from the map control to the view in Instance
 * when it is a BaseXSecWidthMapView. It also keeps the XSection viewport in
 * GlobalData.ZoomRangeXSection. A subclass calls GetCurrentViewport before a change and ZoomWindow
 * after it to bring the map back to the same view. Because the range is held in GlobalData and not
 * in the fragment, other screens reset it by setting GlobalData.ZoomRangeXSection to null.
 */
namespace MelteRex.Droid {
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;
  using Android.Content;
  using Android.OS;
  using Android.Runtime;
  using Android.Views;
  using Android.Widget;
  using SiteMeasure;
  using ObveDex.Mobile.App;
  using ObveDex.Mobile.Cad;
  using ObveDex.Mobile.Common;
  using ObveDex.Mobile.DataExchange;

  /**
  * 横断測量（横断地形（横断幅））で使用するマップクラス
  */
  public abstract class BaseXSecWidthMapFragment : BaseSelectMapPrevNextFragment {

    /**
     * CAD選択イベント
     * @param entList 選択されたCAD要素リスト
     * @param me マウスイベント情報
    */
    protected override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me) {
      // The base handler runs first. The view is updated only when Instance is a
      // BaseXSecWidthMapView and the image view has an XSection CAD control; otherwise the
      // selection changes nothing here.
      try {
        base.OnCadControlEntitySelected(entList, me);
        BaseXSecWidthMapView instance = Instance as BaseXSecWidthMapView;
        CadControl.SelectEntityEventArgs e = new CadControl.SelectEntityEventArgs(entList, me);

        if (instance != null && this.CadControlImageView != null && this.CadControlImageView.XSectionCadControl != null) {
          instance.SetSelectedItemInfo(e);
          instance.ShowToastUpdate();
        }
      }
      catch (Exception ex) {
        // An exception is shown through MesBox.ShowUnexpected and does not leave the CAD event
        // handler; the click and timer handlers below do the same.
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * CADクリックイベント
     * @param entList 選択されたCAD要素リスト
     * @param me マウスイベント情報
    */
    protected override void OnCadControlEntityClicked(List<CadEntity> entList, MouseEventArgs me) {
      try {
        // After the base handler, the view gets a callback. When the view invokes it, sender must
        // be a boxed System.Drawing.Point or the cast throws. That point is stored on the image
        // view, and then a popup of the view's PopupMenu items opens over it.
        base.OnCadControlEntityClicked(entList, me);
        (Instance as BaseXSecWidthMapView).OnCadControlEntitySelected(entList, me, (object sender, EventArgs e) => {
          CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, this.PopView);
          System.Drawing.Point p = (System.Drawing.Point)sender;

          this.CadControlImageView.SetClickPoint(p);
          popupMenu.Show(this.SetPopupMenuClick(Instance.PopupMenu), this.CadControlImageView, false);
        });
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * ズーム
    */
    protected void ZoomWindow() {
      // Reapplies the saved viewport, passing the first two saved coordinates to ZoomWindow and
      // redrawing. Nothing happens when no XSection CAD control is found or when the saved range
      // is null.
      CadControl cadControl = BaseSelectMapFragment.GetCadControl(this.CadControlImageView, CadControl.Type.XSection);

      if (cadControl != null && this.ZoomRange != null) {
        cadControl.ZoomWindow(ZoomRange[0], ZoomRange[1]);
        this.Invalidate();
      }
    }

    /**
     * プロパティ
     * ズーム範囲
     * @return ズーム範囲
    */
    private Coordinate[] ZoomRange {
      // Reads and writes GlobalData.ZoomRangeXSection directly, so every fragment using that field
      // shares the value; it is not kept per instance.
      get {
        return GlobalData.ZoomRangeXSection;
      }
      set {
        GlobalData.ZoomRangeXSection = value;
      }
    }

    /**
     * 現在のビューポートを取得
    */
    protected void GetCurrentViewport() {
      // Saves the control's current viewport into the shared range. If no XSection control is
      // found, the range saved before is kept.
      CadControl cadControl = BaseSelectMapFragment.GetCadControl(this.CadControlImageView, CadControl.Type.XSection);

      if (cadControl != null) {
        this.ZoomRange = cadControl.GetCurrentViewport();
      }
    }

    /**
     * 定時定間隔処理
     * @param sender イベント送信元
     * @param e イベント引数
    */
    protected override void OnCadControlTimer(object sender, System.EventArgs e) {
      // On each timer tick, after the base handling, the view is asked to show its toast if it is
      // a BaseXSecWidthMapView.
      try {
        base.OnCadControlTimer(sender, e);

        BaseXSecWidthMapView instance = Instance as BaseXSecWidthMapView;

        if (instance != null) {
          instance.ShowToast();
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
