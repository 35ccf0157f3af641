/*
 * Shows the entries in GlobalData.IOErrorInfo.List. On OK it clears that list and finishes the
 * module.
 */
namespace MelteRex.Droid {
  using System;
  using System.Collections.Generic;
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
   * データ交換エラーフラグメントクラス
  */
  public class DataExchangeErrorFragment : BaseFragment {

    /**
     * インスタンスの作成
     * @param dataCenter データセンタ
    */
    protected override BaseView OnCreateInstance(DataCenter dataCenter) {
      return (new DataExchangeErrorView(GlobalData.IOErrorInfo.List));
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
        // The global error list is emptied before FinishModule, so the next error screen starts
        // with only the entries added after this one closes.
        GlobalData.IOErrorInfo.List.Clear();
        base.FinishModule();
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
