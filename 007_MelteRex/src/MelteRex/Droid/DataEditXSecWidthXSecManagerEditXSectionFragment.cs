/*
 * XSection tab of the manager edit screen. It takes its view from SurveyXSectionEditLogic and
 * hooks the view's duplicate-coordinate callback to CalcUserXSection. On OK it continues only when
 * the view's DoWork returns true, and then picks the next screen from
 * XSecManageData.XSectionManageType.
 */
namespace MelteRex.Droid {
  using System;
  using Android.Content;
  using Android.OS;
  using Android.Runtime;
  using Android.Views;
  using Android.Widget;
  using SiteMeasure;
  using ObveDex.Mobile.App;
  using ObveDex.Mobile.Common;
  using ObveDex.Mobile.DataExchange;

  /**
   * データ編集（横断地形）の横断管理編集横断フラグメントクラス
  */
  public class DataEditXSecWidthXSecManagerEditXSectionFragment : BaseXSectionUserSelectFragment {

    /**
     * インスタンスの作成
     * @param dataCenter データセンタ
    */
    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter) {
      DataEditXSecWidthXSecManagerEditXSectionView view = GlobalData.SurveyXSectionEditLogic.GetDataEditXSecWidthXSecManagerEditXSectionView();
      // The lambda is added to whatever delegate the view already holds instead of replacing it,
      // so callbacks attached earlier still run.
      view.CoordSelectDupulicateCallBack = view.CoordSelectDupulicateCallBack + (
        () => {
          this.CalcUserXSection();
        });
      return view;
    }
    /**
     * 開始中
    */
    public override void OnStart() {
      try {
        base.OnStart();
        this.VisibleButtonOK = true;
      }
      catch (Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * OKボタンクリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    protected override void OnButtonOKClick(object sender, System.EventArgs e) {
      try {
        DataEditXSecWidthXSecManagerEditXSectionView instance = Instance as DataEditXSecWidthXSecManagerEditXSectionView;

        if (instance != null && instance.DoWork()) {
          // For New, the points are copied into XSecData and the fragment finishes with ID 1024,
          // the value that DataEditXSecWidthXSecManagerFragment.OnActivityResult tests for. For
          // Edit, control goes back to the manager list. For DoWork, the points are copied and the
          // station BS tab opens. Any other type does nothing.
          switch (GlobalData.SurveyXSectionEditLogic.XSecManageData.XSectionManageType) {
          case XSectionManageType.New:
            GlobalData.SurveyXSectionEditLogic.XSecData.XMeasurePnts = GlobalData.SurveyXSectionEditLogic.XSecManageData.XMeasurePnts;
            ParcelableData data = new ParcelableData();
            data.ID = 1024;
            FinishEx(data);
            break;
          case XSectionManageType.Edit:
            BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment), null);
            break;
          case XSectionManageType.DoWork:
            GlobalData.SurveyXSectionEditLogic.XSecData.XMeasurePnts = GlobalData.SurveyXSectionEditLogic.XSecManageData.XMeasurePnts;
            this.StartFragmentEx(typeof(global::MelteRex.Droid.SurveyXSectionWidthStationBSTabFragment));
            break;
          }
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * ビュー毎入力中
     * @param sender イベント送信元
     * @param e 引数
    */
    protected override void OnDoWork(object sender, System.EventArgs e) {
    }
  }
}
