/*
 * Map screen for pole data in XSection data editing. It builds a DataEditXSecWidthXSecMapView over
 * the shared XSecManageData and handles the popup menu's Edit and Delete items. Delete saves the
 * viewport, asks the view to delete, and restores the viewport only when the delete reports
 * success. Edit packs values from the selected item into ParcelableData and opens
 * DataEditXSecWidthDataEditPoleFragment.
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
   * データ編集（横断地形）の横断幅（ポール情報）マップフラグメントクラス
  */
  public class DataEditXSecWidthDataManagerMapFragment : BaseXSecWidthMapFragment {

    /**
     * インスタンスの作成
     * @param dataCenter データセンタ
    */
    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter) {
      // This is the same view type that DataEditXSecWidthXSecMapFragment creates; that screen
      // passes false as the last argument and this one passes true.
      return new DataEditXSecWidthXSecMapView(GlobalData.DataCenter, GlobalData.SurveyXSectionEditLogic.XSecManageData, true);
    }

    /**
     * ポップアップメニュークリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    protected override void OnPopupMenu_ItemClick(object sender, System.EventArgs e) {
      try {
        BaseXSecWidthMapView.PopupMenuItem m = default(BaseXSecWidthMapView.PopupMenuItem);
        // When GetMenuItem returns false, no action is taken. Menu values other than Edit and
        // Delete are also ignored.
        if (SelectItemData.GetMenuItem<BaseXSecWidthMapView.PopupMenuItem>(sender, ref m)) {
          switch (m) {
          case BaseXSecWidthMapView.PopupMenuItem.Edit:
            this.ItemMenuClick_Edit(this, System.EventArgs.Empty);
            break;
          case BaseXSecWidthMapView.PopupMenuItem.Delete:
            this.ItemMenuClick_Delete(this, System.EventArgs.Empty);
            break;
          default:
            break;
          }
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * 選択データ削除クリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    private async void ItemMenuClick_Delete(object sender, System.EventArgs e) {
      try {
        DataEditXSecWidthXSecMapView instance = Instance as DataEditXSecWidthXSecMapView;

        if (instance != null) {
          // The viewport is captured before the awaited delete so that ZoomWindow can return the
          // map to the view the user had. When DeletePoleData returns false, the map is not
          // re-zoomed. Exceptions raised after the await are still caught by this try block.
          this.GetCurrentViewport();
          if (await instance.DeletePoleData()) {
            this.ZoomWindow();
          }
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * 選択データ編集クリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    private void ItemMenuClick_Edit(object sender, System.EventArgs e) {
      try {
        DataEditXSecWidthXSecMapView instance = Instance as DataEditXSecWidthXSecMapView;

        if (instance != null) {
          ParcelableData data = new ParcelableData();

          // Int carries the selected item's XSTapeOffsetID, ID its XMeasurePntID, Pressure the
          // view's XMeasurePntsID, and String the point name found by that same XSTapeOffsetID.
          data.Int = instance.SelectedData.XSTapeOffsetID;
          data.ID = instance.SelectedData.XMeasurePntID;
          data.Pressure = instance.XMeasurePntsID;
          data.String = instance.GetPointName(instance.SelectedData.XSTapeOffsetID);

          this.StartFragmentEx(typeof(global::MelteRex.Droid.DataEditXSecWidthDataEditPoleFragment), data);
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
