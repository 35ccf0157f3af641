/*
 * Builds a settings tab with four two-choice selectors and one distance entry for the maximum
 * station setup length, added to ViewList in display order. Each selector holds a DebugWay.Release
 * item labelled as limited and a DebugWay.Debug item labelled as unlimited. OnInitialzeView copies
 * the current values from a DebugPrmIO into the controls. It then runs the selection handler so
 * that the distance entry's enabled state matches the loaded choice. DoWork reads the stored
 * values again, replaces the five values this tab edits, writes them and then saves the distance
 * entry's input history. OnSetStackItems passes a picked history item to the distance entry when
 * that entry is the selected control.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// デバッグ設定タブ
    /// </summary>
    public class AppSettFormCtrlDebugView : BaseView
    {
        #region プロパティ

        /// <summary>
        /// 測点座標類型
        /// </summary>
        public ViewObject ViewStationCoordType { get; private set; }

        /// <summary>
        /// 平面交差リミット
        /// </summary>
        public ViewObject ViewOverRangeXSection { get; private set; }

        /// <summary>
        /// 縦断方向リミット
        /// </summary>
        public ViewObject ViewOverRangeThickness { get; private set; }

        /// <summary>
        /// 測点設置最大距離方法
        /// </summary>
        public ViewObject ViewOverRangeStationMsrLength { get; private set; }

        /// <summary>
        /// 測点設置最大距離 [m]
        /// </summary>
        public ViewDistance ViewMaxMeasureLength { get; private set; }

        /// <summary>
        /// タブ名称
        /// </summary>
        public static string TabName { get { return App.Properties.Resources.FormCtrlSettings_TabDebug; } }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        public AppSettFormCtrlDebugView()
        {
            // Only the control list is built here; no stored values are loaded until
            // OnInitialzeView is called.
            Initialize();
        }

        #endregion

        #region 初期化

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // A new list replaces any earlier one, and the order of the Add calls below is the
            // order the rows appear in.
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.AppSettTitle_FormCtrl;

            // Marks this view as a settings page for the shared BaseView layout handling.
            this.LayoutType = LayoutType.Setting;

            // 測点座標類型
            ViewStationCoordType = new ViewObject();
            ViewStationCoordType.ViewControlType = ViewControlType.Select;
            ViewStationCoordType.TextMain = Properties.Resources.FormCtrlSettings_StationSetup;
            ViewStationCoordType.IsGoneIcon = true;
            // DoWork and the change handler cast the selected item's Data back to DebugWay, so
            // every item added to these selectors must carry a DebugWay value.
            ViewStationCoordType.StackList.Add(new SelectItemData(DebugWay.Release, Properties.Resources.FormCtrlSettings_ItemLimit));
            ViewStationCoordType.StackList.Add(new SelectItemData(DebugWay.Debug, Properties.Resources.FormCtrlSettings_ItemNoLimit));
            this.ViewList.Add(ViewStationCoordType);

            // 平面交差リミット
            ViewOverRangeXSection = new ViewObject();
            ViewOverRangeXSection.ViewControlType = ViewControlType.Select;
            ViewOverRangeXSection.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffCross;
            ViewOverRangeXSection.IsGoneIcon = true;
            ViewOverRangeXSection.StackList.Add(new SelectItemData(DebugWay.Release, Properties.Resources.FormCtrlSettings_ItemLimit));
            ViewOverRangeXSection.StackList.Add(new SelectItemData(DebugWay.Debug, Properties.Resources.FormCtrlSettings_ItemNoLimit));
            this.ViewList.Add(ViewOverRangeXSection);

            // 縦断方向リミット
            ViewOverRangeThickness = new ViewObject();
            ViewOverRangeThickness.ViewControlType = ViewControlType.Select;
            ViewOverRangeThickness.TextMain = Properties.Resources.FormCtrlSettings_LimitThinHorizontal;
            ViewOverRangeThickness.IsGoneIcon = true;
            ViewOverRangeThickness.StackList.Add(new SelectItemData(DebugWay.Release, Properties.Resources.FormCtrlSettings_ItemLimit));
            ViewOverRangeThickness.StackList.Add(new SelectItemData(DebugWay.Debug, Properties.Resources.FormCtrlSettings_ItemNoLimit));
            this.ViewList.Add(ViewOverRangeThickness);

            ViewOverRangeStationMsrLength = new ViewObject();
            ViewOverRangeStationMsrLength.ViewControlType = ViewControlType.Select;
            ViewOverRangeStationMsrLength.TextMain = Properties.Resources.FormCtrlSettings_StationSetupMaxLengthWay;
            ViewOverRangeStationMsrLength.IsGoneIcon = true;
            ViewOverRangeStationMsrLength.StackList.Add(new SelectItemData(DebugWay.Release, Properties.Resources.FormCtrlSettings_ItemLimit));
            ViewOverRangeStationMsrLength.StackList.Add(new SelectItemData(DebugWay.Debug, Properties.Resources.FormCtrlSettings_ItemNoLimit));
            // Only this selector has a handler, because its choice decides whether
            // ViewMaxMeasureLength can be edited.
            ViewOverRangeStationMsrLength.SelectedChanged += OnOverRangeStationMsrLengthChanged;
            this.ViewList.Add(ViewOverRangeStationMsrLength);

            // 測点設置最大距離 [m]
            ViewMaxMeasureLength = new ViewDistance();
            ViewMaxMeasureLength.TextMain = Properties.Resources.FormCtrlSettings_StationSetupMaxLength;
            ViewMaxMeasureLength.IsGoneIcon = true;
            // Accepted range is 0 to 10000; unlike the limit page's entries, this one sets no
            // rounding or millimetre display.
            ViewMaxMeasureLength.Min = 0;           // 最小値
            ViewMaxMeasureLength.Max = 10000;        // 最大値
            ViewMaxMeasureLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // This path key is where WriteStack and ReadStack keep this entry's input history.
            ViewMaxMeasureLength.StackPath = StackTool.GetStackPath(null, "FormCtrlSettingsLimit\\StationSetupMaxLength");
            this.ViewList.Add(ViewMaxMeasureLength);
        }
        #endregion

        #region イベント

        /// <summary>
        /// 測点間隔判定方法選択時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOverRangeStationMsrLengthChanged(object sender, EventArgs e)
        {
            // The entry is enabled only for DebugWay.Debug, the item labelled as unlimited. For
            // example, choosing the Release item disables manual entry of the maximum length, and
            // choosing Debug enables it. The cast assumes the selected Data is a DebugWay.
            bool isEnabled = ((DebugWay)ViewOverRangeStationMsrLength.SelectItemData.Data == DebugWay.Debug) ? true : false;

            ViewMaxMeasureLength.Enabled = isEnabled;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// データ
        /// </summary>
        public override void OnInitialzeView()
        {
            // A new DebugPrmIO is created on every call, so the controls always show what Read
            // loads at that moment rather than values kept from an earlier visit.
            var io = new DebugPrmIO();
            // After the five values are copied, the handler is called directly so the enabled
            // state follows the loaded choice whether or not assigning Data raised
            // SelectedChanged.
            io.Read();
            
            // 測点座標類型
            ViewStationCoordType.SelectItemData.Data = io.StationCoordType;

            // 平面交差リミット
            ViewOverRangeXSection.SelectItemData.Data = io.OverRangeXSection;

            // 縦断方向リミット
            ViewOverRangeThickness.SelectItemData.Data = io.OverRangeThickness;

            // 測点設置最大距離方法
            ViewOverRangeStationMsrLength.SelectItemData.Data = io.OverRangeStationMsrMaxLength;

            // 測点設置最大距離
            ViewMaxMeasureLength.Item = io.StationMsrMaxLength;

            // 測点設置最大距離手入力可能かどうかのチェック情報によって有効状態を切り替える
            OnOverRangeStationMsrLengthChanged(this.ViewOverRangeStationMsrLength, EventArgs.Empty);
        }

        /// <summary>
        /// 設定書き込み処理
        /// </summary>
        public void DoWork()
        {
            // Read runs before the assignments so the object starts from the stored values and
            // only the five fields set below are replaced before Write.
            var io = new DebugPrmIO();

            // ファイルから読み込む
            io.Read();

            // 画面から設定値を受け取る
            // 測点座標類型
            io.StationCoordType = (DebugWay)ViewStationCoordType.SelectItemData.Data;

            // 平面交差リミット
            io.OverRangeXSection = (DebugWay)ViewOverRangeXSection.SelectItemData.Data;

            // 縦断方向リミット
            io.OverRangeThickness = (DebugWay)ViewOverRangeThickness.SelectItemData.Data;

            // 測点設置最大距離方法
            io.OverRangeStationMsrMaxLength = (DebugWay)ViewOverRangeStationMsrLength.SelectItemData.Data;

            // 測点設置最大距離
            io.StationMsrMaxLength = ViewMaxMeasureLength.Item;

            //ファイルに書き込みを行う
            io.Write();

            // 履歴保存処理
            this.WriteStack();
        }

        #region 履歴

        // 履歴保存処理
        private void WriteStack()
        {
            // 測点設置最大距離
            ViewMaxMeasureLength.WriteStack();
            // The history is loaded again right after it is written, so the entry's list of past
            // values includes the one just saved.
            ViewMaxMeasureLength.ReadStack();
        }
        #endregion

        /// <summary>
        /// フォーカスが外れた時、履歴を表示
        /// </summary>
        /// <param name="item"></param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            //---------------------------------------------------------
            // 測点設置最大距離
            if (SelItem == ViewMaxMeasureLength)
            {
                // Only the distance entry keeps history; while one of the selectors is selected,
                // the picked item is ignored.
                await ViewMaxMeasureLength.SetStackItem(item);
            }
        }
        #endregion
    }
}
