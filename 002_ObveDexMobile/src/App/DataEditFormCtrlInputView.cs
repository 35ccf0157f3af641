/*
 * Builds the data-edit screen for one cross-section's form-control record: a header row with the
 * section name, then selectors for worker type, control target, control items, two-point reference
 * and survey point. Choosing a worker type maps it to a control or inspection section type,
 * reloads data through the base class and redraws the screen. Recorded measure points are found by
 * matching the ID of the selected survey point's first composed point. Deleting a Controled point
 * also gathers points with the same code from three other section types, then asks for
 * confirmation before deleting. Input checks fill the shared FormCtrlData and, only when the check
 * passes, store the chosen target and items on the base view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データエディット画面で使用するビュークラスです。
    /// </summary>
    public class DataEditFormCtrlInputView : BaseFormCtrlInputView
    {
        //===============================================================================
        // コンストラクタ
        //===============================================================================
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data"></param>
        /// <param name="formCtrlData"></param>
        public DataEditFormCtrlInputView(DataCenter dataCenter, RoadPlanXSectionData data, FormCtrlData formCtrlData) :
            base(dataCenter, data, formCtrlData)
        {
            // ビューの初期化
            Initialze();

            // 最上部
            // 測点名
            ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            // The section name goes into ViewListTop, the header list, while every selector below
            // goes into ViewList; both lists and all the views are created by Initialze, which is
            // why it runs first.
            ViewListTop.Add(ViewXSectionName);

            // 作業種別
            ViewWorkerType.TextMain = Properties.Resources.SurveyFormCtrlInput_SvyType;
            // The handler is attached before the default selection is made at the end of the
            // constructor.
            ViewWorkerType.SelectedChanged += ViewWorkerType_SelectedChanged;
            ViewList.Add(ViewWorkerType);

            // 管理項目
            ViewCtlTarget.TextMain = Properties.Resources.SurveyFormCtrlInput_Target;
            // The control target chosen here is later copied into ItemType by CheckInputData and
            // compared with the Template item by SetVisible.
            ViewCtlTarget.SelectedChanged += ViewCtlTarget_SelectedChanged;
            ViewList.Add(ViewCtlTarget);

            // 管理点
            ViewCtlItems.TextMain = Properties.Resources.SurveyFormCtrlInput_CtlItems;
            // The selected control item is passed to FormCtrlSetup.SetupBothData during input
            // checks and is stored as TargetData when the check passes.
            ViewCtlItems.SelectedChanged += ViewCtlItems_SelectedChanged;
            ViewList.Add(ViewCtlItems);

            // 2点参照点
            View2PtRefPoint.TextMain = Properties.Resources.SurveyFormCtrlInput_2PtRef;
            // This view uses the same View_CtlItems type as the control-items and survey-point
            // selectors, and SetVisible hides it together with them.
            View2PtRefPoint.SelectedChanged += View2PtRefPoint_SelectedChanged;
            ViewList.Add(View2PtRefPoint);

            // 丁張設置点
            ViewSvyPoint.TextMain = Properties.Resources.SurveyFormCtrlInput_SvyPoint;
            // Only the survey point row gets the 'more' icon; the first composed point of its item
            // is the key used to look up recorded measure points.
            ViewSvyPoint.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewSvyPoint.SelectedChanged += ViewSvyPoint_SelectedChanged;
            ViewList.Add(ViewSvyPoint);

            // デフォルトデータ
            ViewWorkerType.SelectFirstStackList();

            //【タイトル / レイアウト】を設定します。
            LayoutType = LayoutType.Setting;
            // Uses the Setting layout, while DataEditFormCtrlRecordView uses Normal; both views
            // use the same title resource.
            ViewTitle = Properties.Resources.DataEditSubMenu_FormControl;
        }

        //===============================================================================
        // ビューの初期化
        //===============================================================================
        /// <summary>
        /// ビューの初期化
        /// </summary>
        private void Initialze()
        {
            // Creates every view object that the constructor then configures; calling this again
            // later would replace the configured, event-wired views with fresh ones.
            ViewListTop = new List<BaseViewObject>();
            ViewXSectionName = new ViewDetail();

            ViewList = new List<BaseViewObject>();
            ViewWorkerType = new View_WorkerType();
            ViewCtlTarget = new View_CtlTarget();
            ViewCtlItems = new View_CtlItems();

            // The survey point and two-point reference views reuse View_CtlItems instead of having
            // types of their own.
            ViewSvyPoint = new View_CtlItems();
            View2PtRefPoint = new View_CtlItems();
        }

        //===============================================================================
        // プロパティ
        //===============================================================================
        /// <summary>
        /// 《作業種別ビュー》プロパティです。
        /// </summary>
        public View_WorkerType ViewWorkerType { get; protected set; }

        //===============================================================================
        // パブリックメソッド
        //===============================================================================
        /// <summary>
        /// ビューの見え方を制御します。
        /// </summary>
        public void SetVisible()
        {
            // ビューの見え方を制御する
            if (ViewCtlTarget.Item == FormCtrlItemType.Template && ViewSvyPoint.StackList.Count == 0)
            {
                // The three item selectors are hidden only when the target is Template and the
                // survey point list is empty; this method never sets Visible back to true.
                ViewCtlItems.Visible = false;
                View2PtRefPoint.Visible = false;
                ViewSvyPoint.Visible = false;
            }
        }

        /// <summary>
        /// データに対して妥当性チェックを行います。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pntList"></param>
        public async Task<FormCtrlSetup.AsyncData> CheckInputData(FormCtrlData data, List<ComposedPoint> pntList)
        {
            // The result starts out wrapping the incoming data, so a null data or a missing survey
            // point returns it without running the thickness check.
            var result = new FormCtrlSetup.AsyncData(data);
            if (data != null)
            {
                // Util.Find is called with index 0 on the survey point's composed points, and the
                // whole setup is skipped when it yields null.
                ComposedPoint targetPoint = Util.Find(ViewSvyPoint.Item.ComposedPointList, 0);
                if (targetPoint != null)
                {
                    // SetupBothData receives data by ref and fills it from the target point, the
                    // control item and the worker type before the check reads it.
                    FormCtrlSetup.SetupBothData(targetPoint, ViewCtlItems.Item, ref data, ViewWorkerType.Item);
                    // The check's result replaces the initial one, so the caller sees its verdict.
                    result = await FormCtrlSetup.CheckInputDataThickness(data, pntList, true);
                    if (result.Result)
                    {
                        // These three assignments run only when the check passes: they flag the
                        // base FormCtrlData as set and record the selections, so a failed check
                        // leaves the previous values in place.
                        FormCtrlData.DataSetFlag = true;
                        ItemType = ViewCtlTarget.Item;
                        TargetData = ViewCtlItems.Item;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 計測点を削除します。
        /// </summary>
        public async Task<bool> DeleteMsrPoint()
        {
            // データ取得
            FormControlMeasurePoint measurePoint = GetFormControlMeasurePointMain(
                FormCtrlControl, ViewWorkerType.Item, ViewSvyPoint.Item.ComposedPointList[0]);
            // The lookup reads ComposedPointList[0] directly; when no recorded point is found,
            // control falls through to the warning and false is returned.
            if (measurePoint != null)
            {
                // データ削除
                return await DeleteMsrPointMain(
                    DataCenter, XSection, ViewWorkerType.Item, measurePoint);
            }

            // Reached when no recorded point for the current worker type matches the selected
            // survey point.
            MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_ChoseMeasuredPoint);
            return false;
        }

        /// <summary>
        /// 計測点を削除します。
        /// ※データ削除
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="measureSectionType"></param>
        /// <param name="item"></param>
        private async static Task<bool> DeleteMsrPointMain(
            DataCenter dataCenter, XSection xSection,
            FormControlMeasurePoint.MeasureSectionType measureSectionType, FormControlMeasurePoint item)
        {
            // When dataCenter or item is null, nothing is deleted and false is returned.
            if (dataCenter != null && item != null)
            {
                // 削除対象の計測点を取得
                FormCtrlControl control = new FormCtrlControl(dataCenter);
                // The selected point is added first, so the confirmation names its code and it is
                // deleted first; related points are appended after it.
                var points = new List<FormControlMeasurePoint>();
                points.Add(item);
                // The list grows only when item.Type is Controled.
                GetDeletePointData(control, xSection, measureSectionType, item, ref points);

                // 確認メッセージ表示
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, item.TargetPointCode)))
                {
                    // データ削除
                    foreach (FormControlMeasurePoint point in points)
                    {
                        if (point != null)
                        {
                            control.DeleteFromDBRecordMeasurePoint(point);
                        }
                    }
                    // True means the user confirmed and each collected point was passed to
                    // DeleteFromDBRecordMeasurePoint; declining the question returns false.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 削除対象の計測点を取得
        /// ※種別が管理の場合、同じコードの検査の計測点も取得する
        /// </summary>
        /// <param name="formCtrlControl"></param>
        /// <param name="xSection"></param>
        /// <param name="measureSectionType"></param>
        /// <param name="item"></param>
        /// <param name="points"></param>
        private static void GetDeletePointData(
            FormCtrlControl formCtrlControl, XSection xSection,
            FormControlMeasurePoint.MeasureSectionType measureSectionType,
            FormControlMeasurePoint item, ref List<FormControlMeasurePoint> points)
        {
            // The test is on item.Type, not on the measureSectionType argument. For a Controled
            // item with code "A1", the list becomes the item plus the first ByInspector,
            // BySupervisor and Any point with code "A1", each one added only if it is found.
            if (item.Type == FormControlMeasurePoint.MeasureSectionType.Controled)
            {
                FindMsrPntsByType(
                    formCtrlControl, xSection,
                    FormControlMeasurePoint.MeasureSectionType.ByInspector,
                    item.TargetPointCode, ref points);

                FindMsrPntsByType(
                    formCtrlControl, xSection,
                    FormControlMeasurePoint.MeasureSectionType.BySupervisor,
                    item.TargetPointCode, ref points);

                FindMsrPntsByType(
                    formCtrlControl, xSection,
                    FormControlMeasurePoint.MeasureSectionType.Any,
                    item.TargetPointCode, ref points);
            }
        }

        /// <summary>
        /// 指定条件にマッチした計測点を追加
        /// </summary>
        /// <param name="formCtrlControl"></param>
        /// <param name="xSection"></param>
        /// <param name="type"></param>
        /// <param name="targetPointCode"></param>
        /// <param name="points"></param>
        private static void FindMsrPntsByType(
            FormCtrlControl formCtrlControl, XSection xSection,
            FormControlMeasurePoint.MeasureSectionType type, string targetPointCode,
            ref List<FormControlMeasurePoint> points)
        {
            // When the control or the section is null, nothing is added and points stays
            // unchanged.
            if (formCtrlControl != null && xSection != null)
            {
                // This call passes the cross-section together with the type, unlike the lookup in
                // GetFormControlMeasurePointMain.
                List<FormControlMeasurePoint> list = formCtrlControl.GetRecordMeasurePointList(type, xSection);
                if (list != null)
                {
                    // List.Find returns only the first match, using exact, case-sensitive string
                    // equality on TargetPointCode, so any later points with the same code are not
                    // added.
                    FormControlMeasurePoint measurePoint = list.Find(
                        input => input.TargetPointCode == targetPointCode);
                    if (measurePoint != null)
                    {
                        points.Add(measurePoint);
                    }
                }
            }
        }

        /// <summary>
        /// 《計測点（記録済み）》 を取得します。
        /// </summary>
        /// <returns></returns>
        public FormControlMeasurePoint GetFormControlMeasurePoint()
        {
            // Runs the same lookup as DeleteMsrPoint and returns the match; otherwise it shows the
            // ChoseMeasuredPoint warning and returns null, so callers must handle null.
            FormControlMeasurePoint formControlMeasurePoint = GetFormControlMeasurePointMain(
                FormCtrlControl, ViewWorkerType.Item, ViewSvyPoint.Item.ComposedPointList[0]);
            if (formControlMeasurePoint != null)
            {
                return formControlMeasurePoint;
            }
            MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_ChoseMeasuredPoint);
            return null;
        }

        /// <summary>
        /// アイテム（計測点）を取得します。
        /// ※GetFormControlMeasurePointの計測点を取得編
        /// </summary>
        /// <param name="formCtrlControl"></param>
        /// <param name="measureSectionType"></param>
        /// <param name="cmp"></param>
        private static FormControlMeasurePoint GetFormControlMeasurePointMain(
            FormCtrlControl formCtrlControl, FormControlMeasurePoint.MeasureSectionType measureSectionType, ComposedPoint cmp)
        {
            // This call passes no cross-section; a point matches when its TargetPointID equals the
            // composed point's ComposedPntID, and the first match wins.
            List<FormControlMeasurePoint> list = formCtrlControl.GetRecordMeasurePointList(measureSectionType);
            if (list != null)
            {
                return list.Find(
                    input => input.DbFormControlMeasurePnt.TargetPointID == cmp.ComposedPntID);
            }
            // A null list gives null, which both public callers turn into a warning.
            return null;
        }

        #region メニュー
        //===============================================================================
        // メニュー
        //===============================================================================
        /// <summary>
        /// 《メニュー（計測点項目）》プロパティです。
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// 前の測点
            /// </summary>
            Prev,
            /// <summary>
            /// 次の測点
            /// </summary>
            Next
        }

        /// <summary>
        /// 《ポップアップメニュー項目（計測点項目）》プロパティです。
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// データの詳細を表示
            /// </summary>
            Detail,

            /// <summary>
            /// データの編集
            /// </summary>
            Edit,

            /// <summary>
            /// データの削除
            /// </summary>
            Delete,
            View,
        }

        /// <summary>
        /// 《オプションメニュー（データエディット）》プロパティです。
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            // Builds a new list on every get, Prev then Next, passing each enum value together
            // with its caption.
            get
            {
                var items = new List<SelectItemData>();

                // 前の測点
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionPrev, OptionMenuItem.Prev, ref items);

                // 次の測点
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionNext, OptionMenuItem.Next, ref items);

                return items;
            }
        }

        /// <summary>
        /// 《ポップアップメニュー（データエディット）》プロパティです。
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // Builds a new list on every get, with Detail, Edit and Delete in that order.
                var items = new List<SelectItemData>();

                // データの詳細を表示
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref items);

                // データの編集
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref items);

                // データの削除
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref items);

                return items;
            }
        }

        #endregion

        //===============================================================================
        // イベント処理
        //===============================================================================
        /// <summary>
        /// 作業種別を変更時に実施するイベント処理です。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ViewWorkerType_SelectedChanged(object sender, EventArgs e)
        {
            // Any exception is caught and shown through MesBox.ShowUnexpected, so it does not
            // leave the event handler.
            try
            {
                // A sender that is not a View_WorkerType is ignored.
                View_WorkerType view = sender as View_WorkerType;
                if (view != null)
                {
                    // 同じをデータを設定した場合は何もしない
                    if (view.SelectItemData.IsSame)
                    {
                        // Selecting the same worker type again returns early, so no reload or
                        // redraw takes place.
                        return;
                    }

                    // データを保存し、計測点のセットアップを行う
                    WorkerType = view.Item;
                    // Controled and QualityInspection map to Control, and BySupervisor and
                    // ByInspector map to Inspect; any other type, such as ExtraFormControl, leaves
                    // XSectionType at its previous value.
                    switch (WorkerType)
                    {
                        case FormControlMeasurePoint.MeasureSectionType.Controled:
                        case FormControlMeasurePoint.MeasureSectionType.QualityInspection:
                            XSectionType = FormCtrlSetup.FormCtrlXSectionType.Control;
                            break;
                        case FormControlMeasurePoint.MeasureSectionType.BySupervisor:
                        case FormControlMeasurePoint.MeasureSectionType.ByInspector:
                            XSectionType = FormCtrlSetup.FormCtrlXSectionType.Inspect;
                            break;
                        default:
                            break;
                    }
                    // SetData runs only after XSectionType is settled, because it receives the new
                    // pair of section type and worker type.
                    SetData(FormCtrlControl, XSectionType, WorkerType);

                    // ビューのデフォルトデータを設定します。
                    if (XSection != null)
                    {
                        // A local copy is passed by ref and is written back to XSection only when
                        // InitialieCtlTarget returns true, so a failed initialisation keeps the
                        // old section.
                        XSection xSection = XSection;
                        if (InitialieCtlTarget(XSectionType, WorkerType, ref xSection))
                        {
                            XSection = xSection;
                        }
                    }
                    if (!view.SelectItemData.IsSame)
                    {
                        // The null-conditional call skips the redraw when nothing is attached to
                        // Invalidate.
                        Invalidate?.Invoke();
                    }
                }
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }

        /// <summary>
        /// 《作業種別セットビュー》
        /// </summary>
        public class View_WorkerType : ViewObject
        {
            /// <summary>
            /// パブリックコンストラクタ
            /// </summary>
            public View_WorkerType()
            {
                // 数値
                StackList.Add(GetSelectItemData(FormControlMeasurePoint.MeasureSectionType.Controled));
                // Adds the entries in display order Controled, QualityInspection, BySupervisor,
                // ByInspector, so the first entry is Controled.
                StackList.Add(GetSelectItemData(FormControlMeasurePoint.MeasureSectionType.QualityInspection));

                // 検査
                StackList.Add(GetSelectItemData(FormControlMeasurePoint.MeasureSectionType.BySupervisor));
                StackList.Add(GetSelectItemData(FormControlMeasurePoint.MeasureSectionType.ByInspector));

                // ビューのコントロールタイプ
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// 《選択メニューデータ》を返却します。
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            static SelectItemData GetSelectItemData(FormControlMeasurePoint.MeasureSectionType type)
            {
                // Each entry pairs the enum value, as its data, with the display text from
                // ToString(type).
                return new SelectItemData(type, ToString(type));
            }

            /// <summary>
            /// 《作業種別》プロパティです。
            /// </summary>
            public FormControlMeasurePoint.MeasureSectionType Item
            {
                get
                {
                    // Casts the selected entry's data back to the enum, which requires that data
                    // to be a MeasureSectionType.
                    return (FormControlMeasurePoint.MeasureSectionType)SelectItemData.Data;
                }
                // The setter goes through SetData with the matching text, so the label always
                // matches the value.
                set { SetData(value, ToString(value)); }
            }

            /// <summary>
            /// スタックリストにアイテムが追加された、追加された時のイベント処理です。
            /// </summary>
            /// <param name="item"></param>
            protected override void OnStackListAdd<T>(T item)
            {
                // The generic item is boxed to object for the null check and the cast; an item
                // that is not this enum makes the unboxing cast throw InvalidCastException.
                object data = item;
                if (data != null)
                {
                    var casted = (FormControlMeasurePoint.MeasureSectionType)data;
                    var itemData = new SelectItemData(data, ToString(casted));
                    StackList.Add(itemData);
                }
            }

            /// <summary>
            /// ビューのデータを文字列化して返却します。
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Returns the selected entry's text, not the type name.
                return SelectItemData.Text;
            }

            /// <summary>
            /// 作業種別を文字列化する
            /// </summary>
            /// <param name="sectionType"></param>
            /// <returns></returns>
            static string ToString(FormControlMeasurePoint.MeasureSectionType sectionType)
            {
                // Each label joins a header resource and a type resource: the Survey header for
                // Controled and QualityInspection, and the Inspector header for BySupervisor and
                // ByInspector.
                switch (sectionType)
                {
                    case FormControlMeasurePoint.MeasureSectionType.Controled:
                        return Properties.Resources.SurveyFormCtrlInput_WorkerTypeHeaderSurvey + Properties.Resources.SurveyFormCtrlSectionType_Controled;
                    case FormControlMeasurePoint.MeasureSectionType.QualityInspection:
                        return Properties.Resources.SurveyFormCtrlInput_WorkerTypeHeaderSurvey + Properties.Resources.SurveyFormCtrlSectionType_QualityInspection;
                    case FormControlMeasurePoint.MeasureSectionType.BySupervisor:
                        return Properties.Resources.SurveyFormCtrlInput_WorkerTypeHeaderInspector + Properties.Resources.SurveyFormCtrlSectionType_BySupervisor;
                    case FormControlMeasurePoint.MeasureSectionType.ByInspector:
                        return Properties.Resources.SurveyFormCtrlInput_WorkerTypeHeaderInspector + Properties.Resources.SurveyFormCtrlSectionType_ByInspector;
                    case FormControlMeasurePoint.MeasureSectionType.ExtraFormControl:
                        // ExtraFormControl gets an empty label.
                        return string.Empty;
                }
                // Any other value falls back to the Controled label.
                return Properties.Resources.SurveyFormCtrlInput_WorkerTypeHeaderSurvey + Properties.Resources.SurveyFormCtrlSectionType_Controled;
            }
        }
    }
}
