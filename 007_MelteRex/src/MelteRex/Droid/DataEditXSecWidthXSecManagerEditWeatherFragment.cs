/*
 * Weather tab of the XSection manager edit screen. Its view is taken from SurveyXSectionEditLogic,
 * and OnDoWork forwards to that view's DoWork.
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
   * データ編集（横断地形）の横断管理編集気象フラグメントクラス
  */
  public class DataEditXSecWidthXSecManagerEditWeatherFragment : BaseInitSettFragment {

    /**
     * インスタンスの作成
     * @param dataCenter データセンタ
    */
    protected override BaseView OnCreateInstance(DataCenter dataCenter) {
      return (GlobalData.SurveyXSectionEditLogic.GetDataEditXSecWidthXSecManagerEditWeatherView());
    }

    /**
     * ビュー毎入力中
    */
    public override void OnDoWork() {
      try {
        // If Instance is not the weather view, the cast gives null and nothing is done.
        DataEditXSecWidthXSecManagerEditWeatherView instance = Instance as DataEditXSecWidthXSecManagerEditWeatherView;

        if (instance != null) {
          instance.DoWork();
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
