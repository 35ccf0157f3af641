/*
 * Builds the survey input screen for form control. The top list holds the cross-section name, and
 * the selectable list holds the controlled item, the control points, the two-point reference point
 * and the set-up point, each with its own selection handler. The option menu depends on whether
 * the connected instrument is GNSS. CheckInputData validates a chosen target, fills the form
 * control data from the first composed point and runs the thickness check; only when it succeeds
 * are the item type and target kept. CheckStationSetup requires a station only for TS.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理 計測対象入力ビュー (測量画面)
    /// </summary>
    /// <remarks>
    /// The survey counterpart of DataEditFormCtrlInputView: the worker type comes from the
    /// logic (SetData), and the user picks the controlled item, the control points and the
    /// survey point on the cross section before measuring or staking out.
    /// </remarks>
    public class SurveyFormCtrlInputView : BaseFormCtrlInputView
    {
        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlInputView(DataCenter dataCenter, RoadPlanXSectionData data, FormCtrlData formCtrlData) :
            base(dataCenter, data, formCtrlData)
        {
            // All view objects are created first, so the configuration below works on existing
            // objects.
            ViewListTop = new List<BaseViewObject>();
            ViewXSectionName = new ViewDetail();
            ViewList = new List<BaseViewObject>();
            ViewCtlTarget = new View_CtlTarget();
            ViewCtlItems = new View_CtlItems();
            // Three of the rows share the View_CtlItems type and differ only in caption and
            // handler.
            ViewSvyPoint = new View_CtlItems();
            View2PtRefPoint = new View_CtlItems();

            // 測点名
            ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            ViewListTop.Add(ViewXSectionName);

            // 管理項目
            ViewCtlTarget.TextMain = Properties.Resources.SurveyFormCtrlInput_Target;
            ViewCtlTarget.SelectedChanged += ViewCtlTarget_SelectedChanged;
            // ViewList gets its rows in the order they are added: target, control points,
            // two-point reference, set-up point. View2PtRefPoint comes before ViewSvyPoint even
            // though it is created after it.
            ViewList.Add(ViewCtlTarget);

            // 管理点
            ViewCtlItems.TextMain = Properties.Resources.SurveyFormCtrlInput_CtlItems;
            ViewCtlItems.SelectedChanged += ViewCtlItems_SelectedChanged;
            ViewList.Add(ViewCtlItems);

            // 2点参照点
            View2PtRefPoint.TextMain = Properties.Resources.SurveyFormCtrlInput_2PtRef;
            View2PtRefPoint.SelectedChanged += View2PtRefPoint_SelectedChanged;
            ViewList.Add(View2PtRefPoint);

            // 丁張設置点
            ViewSvyPoint.TextMain = Properties.Resources.SurveyFormCtrlInput_SvyPoint;
            ViewSvyPoint.SelectedChanged += ViewSvyPoint_SelectedChanged;
            ViewList.Add(ViewSvyPoint);

            LayoutType = LayoutType.Setting;
        }

        /// <summary>
        /// ビュー初期化 (タイトルはSetDataで決まる断面種別による)
        /// </summary>
        public override void OnInitialzeView()
        {
            // The title is set before the base initialisation runs and follows the XSectionType
            // decided by SetData.
            ViewTitle = FormCtrlSetup.GetViewTitle(XSectionType);
            base.OnInitialzeView();
        }

        #region メニュー

        /// <summary>
        /// 《オプションメニュー項目》
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// 器械局設置
            /// </summary>
            Station,
            /// <summary>
            /// 前の測点
            /// </summary>
            PrevXS,
            /// <summary>
            /// 次の測点
            /// </summary>
            NextXS,
        }

        /// <summary>
        /// 《オプションメニュー》 (器械局設置はTS利用時のみ)
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on each read, so the menu follows the current instrument
                // style. With GNSS it holds two items (PrevXS, NextXS); with TS it holds three,
                // starting with Station.
                var items = new List<SelectItemData>();
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.MainMenu_StationSetup, OptionMenuItem.Station, ref items);
                }
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionPrev, OptionMenuItem.PrevXS, ref items);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionNext, OptionMenuItem.NextXS, ref items);
                return items;
            }
        }

        #endregion

        #region チェック

        /// <summary>
        /// 入力の妥当性チェック：選んだ管理点で計測データを設定し、厚さの条件を確かめる
        /// </summary>
        public async Task<FormCtrlSetup.AsyncData> CheckInputData(FormCtrlData data, FormCtrlSetup.TargetData targetData)
        {
            // The result wraps the incoming data, so every early return still carries it, with
            // Result set to false.
            var result = new FormCtrlSetup.AsyncData(data);
            if (data == null || targetData == null)
            {
                MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_SelectPoint);
                result.Result = false;
                return result;
            }
            // Only the composed point at index 0 is used for setting up. When none is found, the
            // same warning as for missing input is shown.
            ComposedPoint targetPoint = Util.Find(targetData.ComposedPointList, 0);
            if (targetPoint == null)
            {
                MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_SelectPoint);
                result.Result = false;
                return result;
            }
            // Because data is passed by ref, SetupBothData may replace the object. The thickness
            // check then gets the updated data and returns a new AsyncData, which replaces the
            // first result.
            FormCtrlSetup.SetupBothData(targetPoint, targetData, ref data, WorkerType);
            result = await FormCtrlSetup.CheckInputDataThickness(data, targetData.ComposedPointList);
            if (result.Result)
            {
                // On success, the flag is set on the view's FormCtrlData property, not on the data
                // parameter, and the current controlled item and target are stored. On failure the
                // item type and target keep their earlier values.
                FormCtrlData.DataSetFlag = true;
                ItemType = ViewCtlTarget.Item;
                TargetData = targetData;
            }
            return result;
        }

        /// <summary>
        /// 器械局設置チェック
        /// </summary>
        public async Task<bool> CheckStationSetup()
        {
            // Checks the station currently held by the data center.
            return await CheckStationSetupMain(this.DataCenter.CurrentStation);
        }

        /// <summary>
        /// 器械局設置チェック：GNSSは不要、TSは標高のある局設置が必要 (未設置はメッセージを出してfalse)
        /// </summary>
        public static async Task<bool> CheckStationSetupMain(Station station)
        {
            // GNSS needs no station setup, so true is returned without looking at the station,
            // even when it is null.
            if (ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                return true;
            }
            return await StationTools.CheckStationSetup(station, true);
        }

        #endregion
    }
}
