/*
 * List screen of XSection management records in data editing. A row's index in Instance.ViewList
 * selects an XMeasurePnts from XSecManageData.ListPnts. That record is copied into shared
 * SurveyXSectionEditLogic or DataEditLogic data before the next fragment opens, so those screens
 * get their record from GlobalData and not from arguments. OnResume acts as a one-shot router: a
 * pending XSectionDisplayType opens its screen and is then reset to None. XSecManageData.Flag
 * decides whether the Add button appears and which screen a row tap leads to.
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
   * 横断測量（データ編集）の横断地形管理一覧フラグメントクラス
  */
  public class DataEditXSecWidthXSecManagerFragment : BaseFormCtrlXSectionSelectListFragment {

    /**
     * インスタンスの作成
     * @param dataCenter データセンタ
    */
    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter) {
      return GlobalData.SurveyXSectionEditLogic.GetDataEditXSecWidthXSecManagerView();
    }

    /**
     * 開始中
    */
    public override void OnStart() {
      try {
        base.OnStart();
        // The OK button shows, captioned Add, only while Flag is set; otherwise it is hidden.
        if(GlobalData.SurveyXSectionEditLogic.XSecManageData.Flag) {
          this.VisibleButtonOK = true;
          this.ButtonOKCaption = AppResources.CommonCaption_Add;
        }
        else {
          this.VisibleButtonOK = false;
        }
      }
      catch (Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * 再開中
    */
    public override void OnResume() {
      // Each resume checks the pending display type. ExecutionWDHAdd and Result set Bool,
      // ExecutionWDH also sets ID 255, and ManagerEdit opens the edit tab with no data. Any other
      // type opens nothing.
      base.OnResume();

      ParcelableData data = new ParcelableData();

      switch (GlobalData.SurveyXSectionEditLogic.XSectionDisplayType) {
      case SurveyXSectionEditLogic.SurveyXSectionDisplayType.ExecutionWDHAdd:
        data.Bool = true;
        this.StartFragmentEx(typeof(global::MelteRex.Droid.SurveyXSectionWidthFirstPrmTabFragment), data);
        break;
      case SurveyXSectionEditLogic.SurveyXSectionDisplayType.ExecutionWDH:
        data.Bool = true;
        data.ID = 255;
        this.StartFragmentEx(typeof(global::MelteRex.Droid.SurveyXSectionWidthNormalPrmTabFragment), data);
        break;
      case SurveyXSectionEditLogic.SurveyXSectionDisplayType.ManagerEdit:
        base.StartFragmentEx(typeof(global::MelteRex.Droid.DataEditXSecWidthXSecManagerEditTabFragment));
        break;
      case SurveyXSectionEditLogic.SurveyXSectionDisplayType.Result:
        data.Bool = true;
        this.StartFragmentEx(typeof(global::MelteRex.Droid.SurveyXSectionWidthStationBSTabFragment), data);
        break;
      }

      // The type is reset after the switch so that the same screen does not open again on the next
      // resume, for example when coming back from the screen that was just started.
      GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.None;
    }

    /**
     * リストビュー_項目メニュークリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    protected override void OnListView_ItemMenuClick(object sender, EventArgs e) {
      try {
        // The tapped row is stored in SelectData before the menu opens, because each menu handler
        // below works out its position from SelectData.
        this.SelectData = CustomFragmentAdapter.GetItem(this.ListView, sender);

        CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, sender);

        popupMenu.Show(this.SetPopupMenuClick(Instance.PopupMenu), false);
      }
      catch (Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
    /**
     * ポップアップメニュークリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    protected override void OnPopupMenu_ItemClick(object sender, EventArgs e) {
      try {
        // The base handler runs first. Menu values that are not listed fall through with no
        // action.
        base.OnPopupMenu_ItemClick(sender, e);
        DataEditXSecWidthXSecManagerView.PopupMenuItem m = default(DataEditXSecWidthXSecManagerView.PopupMenuItem);
        if (SelectItemData.GetMenuItem<DataEditXSecWidthXSecManagerView.PopupMenuItem>(sender, ref m)) {
          switch (m) {
            case DataEditXSecWidthXSecManagerView.PopupMenuItem.EditXSec:
              this.ItemMenuClick_EditXSec(this, System.EventArgs.Empty);
              break;
            case DataEditXSecWidthXSecManagerView.PopupMenuItem.Delete:
              this.ItemMenuClick_Delete(this, System.EventArgs.Empty);
              break;
            case DataEditXSecWidthXSecManagerView.PopupMenuItem.Map:
              this.ItemMenuClick_Map(this, System.EventArgs.Empty);
              break;
            case DataEditXSecWidthXSecManagerView.PopupMenuItem.EditHeight:
              this.ItemMenuClick_EditHeight(this, System.EventArgs.Empty);
              break;
          }
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * 選択データ横断地形編集クリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    private void ItemMenuClick_EditXSec(object sender, EventArgs e) {
      try {
        // The position is SelectData's index in ViewList and is used directly as the index into
        // ListPnts, so this relies on both lists having the same order. When Find returns null,
        // nothing happens.
        int position = this.GetSelectedIndex(this.SelectData, Instance.ViewList);
        XSecWidthManageData xSecMgrData = GlobalData.SurveyXSectionEditLogic.XSecManageData;

        // 選択データを横断管理データへ初期化
        XMeasurePnts t = Util.Find<XMeasurePnts>(xSecMgrData.ListPnts,  position);
        if(t != null) {
          xSecMgrData.XMeasurePnts = t;
          // The manage type is set before the edit tab opens, because that tab's OK handler
          // chooses where to go by manage type; Edit sends it back to this list.
          GlobalData.SurveyXSectionEditLogic.SetXSectionManageType(XSectionManageType.Edit);
          base.StartFragmentEx(typeof(global::MelteRex.Droid.DataEditXSecWidthXSecManagerEditTabFragment));
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * 選択データ設置高修正クリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    private void ItemMenuClick_EditHeight(object sender, EventArgs e) {
      try {
        int position = this.GetSelectedIndex(this.SelectData, Instance.ViewList);
        XSecWidthManageData xSecMgrData = GlobalData.SurveyXSectionEditLogic.XSecManageData;

        // 選択データを横断管理データへ初期化
        XMeasurePnts t = Util.Find<XMeasurePnts>(xSecMgrData.ListPnts,  position);
        if(t != null) {
          // Unlike EditXSec, this path leaves the manage type unchanged before the height screen
          // opens.
          xSecMgrData.XMeasurePnts = t;
          base.StartFragmentEx(typeof(global::MelteRex.Droid.DataEditXSecWidthDataEditHeightFragment));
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
    private async void ItemMenuClick_Delete(object sender, EventArgs e) {
      try {
        // The position is taken before the awaited delete. After a successful delete, the list is
        // rebuilt and the controls are refreshed from the view; when Delete returns false, the
        // list stays as it was.
        int position = this.GetSelectedIndex(this.SelectData, Instance.ViewList);

        DataEditXSecWidthXSecManagerView instance = Instance as DataEditXSecWidthXSecManagerView;

        if (instance != null && await instance.Delete(position)) {
          instance.ReInitializeListView();
          this.ReinitializeControls(instance);
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * 選択データマップクリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    private void ItemMenuClick_Map(object sender, EventArgs e) {
      try {
        // Clearing the shared range makes ZoomWindow in the map fragment do nothing until a
        // viewport is saved again, so a range saved earlier is not reapplied.
        GlobalData.ZoomRangeXSection = null;

        int position = this.GetSelectedIndex(this.SelectData, Instance.ViewList);
        ParcelableData data = new ParcelableData();
        data.Index = position;
        base.StartFragmentEx(typeof(global::MelteRex.Droid.DataEditXSecWidthXSecMapFragment), data);
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * リストビュー横断項目クリック
     * @param data データ
    */
    protected override void OnListView_ItemClickXSection(ParcelableData data) {
      GlobalData.ZoomRangeXSection = null;

      // Like the map item, a row tap clears the saved zoom range first and then looks up the same
      // row position.
      int position = this.GetSelectedIndex(this.SelectData, Instance.ViewList);

      XSecWidthManageData xSecMgrData = GlobalData.SurveyXSectionEditLogic.XSecManageData;

      // With Flag set, the record is loaded into XSecData for the survey flow. Index 0 of the
      // XMeasurePnt list read back from it decides the next screen.
      if (xSecMgrData.Flag) {
        // 横断管理データが一時保持領域にあれば任意工程偏心入力横断スタート画面に遷移
        XSecWidthData xSecData = GlobalData.SurveyXSectionEditLogic.XSecData;

        // 選択データを横断データへ初期化
        XMeasurePnts t = Util.Find<XMeasurePnts>(xSecMgrData.ListPnts, position);
        if (t != null) {
          xSecData.XMeasurePnts = t;

          // 設置高入力データ未入力？
          if (Util.Find<XMeasurePnt>(new XSecWidthEditParts(GlobalData.DataCenter).ReadXMeasurePnt(xSecData.XMeasurePnts), 0) == null) {
            // Reached when Find at index 0 gives null, for example when a record's XMeasurePnt
            // list is empty, so height entry comes before the station BS tab.
            this.StartFragmentEx(typeof(global::MelteRex.Droid.SurveyXSectionWidthStationHeightFragment));
          }
          else {
            this.StartFragmentEx(typeof(global::MelteRex.Droid.SurveyXSectionWidthStationBSTabFragment));
          }
        }
      }
      else if(GlobalData.DataEditLogic != null) {
        // 横断管理データの一時保持領域になければデータ編集横断地形画面に遷移
        XSecWidthEditData xSecEditData = GlobalData.DataEditLogic.XSecEditData;

        // This branch needs DataEditLogic; if it is null, the tap does nothing. The record goes
        // into XSecEditData, and the incoming data is passed on to the data manager tab.
        XMeasurePnts t = Util.Find<XMeasurePnts>(xSecMgrData.ListPnts, position);
        if (t != null) {
          xSecEditData.XMeasurePnts = t;
          this.StartFragmentEx(typeof(global::MelteRex.Droid.DataEditXSecWidthDataManagerTabFragment), data);
        }
      }
    }

    /**
     * OKボタンクリック
     * @param sender イベント送信元
     * @param e イベント引数
    */
    protected override void OnButtonOKClick(object sender, EventArgs e) {
      // The New type set here is what the edit tab's OK handler checks. That handler then copies
      // the points and finishes with ID 1024, which OnActivityResult below turns into the station
      // height screen.
      try {
        // 設置高入力可反映モードに切替
        GlobalData.SurveyXSectionEditLogic.SetXSectionManageType(XSectionManageType.New);

        // 横断管理データを新規作成
        GlobalData.SurveyXSectionEditLogic.XSecManageData.InitXMeasurePntsData();

        // 横断地形名設定画面へ移動
        base.StartFragmentEx(typeof(global::MelteRex.Droid.DataEditXSecWidthXSecManagerEditTabFragment));
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }

    /**
     * フラグメント再開
     * @param data バンドル
    */
    public override void OnActivityResult(ResultData data) {
      try {
        base.OnActivityResult(data);
        // Only an Ok result whose extra data has ID 1024 continues to the station height screen.
        // Any other result, or a result with no extra data, only gets the base handling.
        ParcelableData d = base.GetResultExtraEx(data);
        if(data.Result == Android.App.Result.Ok && d != null && d.ID == 1024) {
          base.StartFragmentEx(typeof(global::MelteRex.Droid.SurveyXSectionWidthStationHeightFragment));
        }
      }
      catch(Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
