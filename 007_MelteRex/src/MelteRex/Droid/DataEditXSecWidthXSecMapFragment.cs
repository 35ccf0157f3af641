/*
 * Map of one XSection management record. It builds the view with false as the last argument, where
 * the pole data map passes true, and shows the buttons on start. On each next-draw callback it
 * draws the element at the view's Index.
 */
namespace MelteRex.Droid {
  using System;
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
   * データ編集（横断地形）の横断幅マップフラグメントクラス
  */
  public class DataEditXSecWidthXSecMapFragment : BaseXSecWidthMapFragment {
    /**
     * インスタンスの作成
     * @param dataCenter データセンタ
    */
    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter) {
      return new DataEditXSecWidthXSecMapView(GlobalData.DataCenter, GlobalData.SurveyXSectionEditLogic.XSecManageData, false);
    }

    /**
     * 開始中
    */
    public override void OnStart() {
      try {
        base.OnStart();
        this.OnVisibleButton();
      }
      catch (Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * リビジョンマップ描画
     * @param cadControlImageView CADコントロール
    */
    protected override void OnCadControlDrawNext(CadControlImageView cadControlImageView) {
      try {
        DataEditXSecWidthXSecMapView instance = Instance as DataEditXSecWidthXSecMapView;
        XSectionCadControl xSecCadControl = cadControlImageView.XSectionCadControl;

        if (instance != null && xSecCadControl != null) {
          // DrawElement takes the control by ref and draws from GlobalData.DataCenter at
          // instance.Index, after which the controls are refreshed from the view. If either the
          // view or the XSection control is missing, nothing is drawn.
          instance.DrawElement(GlobalData.DataCenter, instance.Index, ref xSecCadControl);
          this.ReinitializeControls(instance);
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
