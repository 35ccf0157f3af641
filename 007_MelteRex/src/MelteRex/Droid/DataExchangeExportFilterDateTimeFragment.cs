/*
 * Date-time tab of the export filter. Its view is built over the shared GlobalData.ExportFilter,
 * which DataExchangeExportFilterTabFragment creates and fills with defaults. A list tap toggles an
 * item's checked state and refreshes the screen, and OK finishes with result data whose ID is
 * 1024.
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
   * データ交換エクスポートフィルター_日時フラグメントクラス
  */
  public class DataExchangeExportFilterDateTimeFragment : BaseInitSettFragment {

    /**
     * インスタンスの作成
     * @param dataCenter データセンタ
    */
    protected override BaseView OnCreateInstance(DataCenter dataCenter) {
      DataExchangeExportFilterDateTimeView view = new DataExchangeExportFilterDateTimeView(dataCenter, GlobalData.ExportFilter);
      // The view's Invalidate delegate is extended so that the fragment redraws whenever the view
      // calls it; handlers already attached stay in place.
      view.Invalidate = view.Invalidate + (
        () => {
          this.Invalidate();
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
     * リストビュー項目クリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e) {
      try {
        // Nothing happens unless the tapped item is a ViewObject and Instance is the date-time
        // view. After the toggle, the controls are rebuilt from the view and the display is
        // updated with false.
        ViewObject viewObject = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
        DataExchangeExportFilterDateTimeView instance = Instance as DataExchangeExportFilterDateTimeView;

        if (viewObject != null && instance != null) {
          instance.ChangeCheckedState(viewObject);
          this.ReinitializeControls(Instance);
          this.UpdateDisplay(false);
        }
      } catch (Exception ex) {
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
        ParcelableData data = new ParcelableData();
        // The result carries only ID 1024; the chosen values stay in GlobalData.ExportFilter.
        data.ID = 1024;
        this.FinishEx(data);
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * ビュー毎入力中
    */
    public override void OnDoWork() {
      try {
        DataExchangeExportFilterDateTimeView instance = Instance as DataExchangeExportFilterDateTimeView;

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
