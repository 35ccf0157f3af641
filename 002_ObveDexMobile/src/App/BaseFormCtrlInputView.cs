/*
 * Lets the user pick a measurement type, a measured position and an observation point for one
 * cross-section, and keeps those three pickers in step with icons drawn on a cross-section CAD
 * control. SetData stores the control, section type and worker type. GetData loads the section for
 * an index and calls InitialieCtlTarget, which builds a FormCtrlSetup, fills the type picker and
 * makes the first selections. Selection handlers then cascade: a type change refills the position
 * list, a position change refills the observation or reference list and draws point icons, and an
 * observation change draws the marker and, in TwoPoint mode, a line. CAD picks run the other way
 * through OnSetEntitySelected. SetupData copies the final choice into a FormCtrlData.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 法制管理（入力）：View
    /// </summary>
    public class BaseFormCtrlInputView : BaseDetailMapView
    {
        #region インスタンス

        /// <summary>
        /// 再描画
        /// </summary>
        public Action Invalidate;

        /// <summary>    
        /// CtlItemクリック処理イベント    
        /// </summary>    
        public EventHandler CtlItemClicked;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data"></param>
        public BaseFormCtrlInputView(DataCenter dataCenter, RoadPlanXSectionData data, FormCtrlData formCtrlData) : base(dataCenter, data, ObveDex.Mobile.Cad.CadControl.Type.XSection)
        {
            // Every drawing helper in this class uses this drawer. DrawXSection binds it to the
            // CAD control later. FormCtrlData must not be null, because SetData and
            // OnSetEntitySelected write its DataSetFlag without a check.
            FormCtrlCadDraw = new FormCtrlCadDraw();
            DataCenter = dataCenter;
            FormCtrlData = formCtrlData;
        }

        #endregion インスタンス

        #region View

        /// <summary>
        /// 出力表示：測点
        /// </summary>
        public ViewDetail ViewXSectionName { get; protected set; }

        /// <summary>
        /// 出力表示：計測対象
        /// </summary>
        public View_CtlTarget ViewCtlTarget { get; protected set; }

        /// <summary>
        /// 出力表示：計測位置
        /// </summary>
        public View_CtlItems ViewCtlItems { get; protected set; }

        /// <summary>
        /// 出力表示：観測点情報 
        /// </summary>
        public View_CtlItems ViewSvyPoint { get; protected set; }

        /// <summary>
        /// 出力表示：2点基準点 
        /// </summary>
        public View_CtlItems View2PtRefPoint { get; protected set; }

        /// <summary>
        /// 横断測点情報 
        /// </summary>
        public XSection XSection { get; set; }

        #endregion

        #region プロパティ

        /// <summary>
        /// 呼び出しデータ
        /// </summary>
        protected FormCtrlData FormCtrlData { get; set; }

        /// <summary>
        /// 法制管理設定
        /// </summary>
        protected FormCtrlSetup FormCtrlSetup { get; set; }

        /// <summary>
        /// 法制管理：CAD描画
        /// </summary>
        protected FormCtrlCadDraw FormCtrlCadDraw { get; set; }

        /// <summary>
        /// 法制管理：呼び出しコントロール
        /// </summary>
        protected FormCtrlControl FormCtrlControl { get; set; }

        /// <summary>
        /// 対象アイテム
        /// </summary>
        protected FormCtrlSetup.TargetData TargetData { get; set; }

        /// <summary>
        /// 呼び出し取り込みのTypeデータ
        /// </summary>
        protected FormCtrlItemType ItemType { get; set; }

        /// <summary>
        /// 同じオフセットの点をグループ分けしたリスト
        /// </summary>
        protected List<List<FormCtrlSetup.TargetData>> ItemsPntsList { get; set; }

        /// <summary>
        /// X切羽終点？
        /// </summary>
        public FormCtrlSetup.FormCtrlXSectionType XSectionType { get; protected set; }

        /// <summary>
        /// 工種ごとの数出来上がり計測の区分
        /// </summary>
        protected FormControlMeasurePoint.MeasureSectionType WorkerType { get; set; }
        #endregion

        #region ViewEvent
        /// <summary>
        /// View_CtlTarget on Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ViewCtlTarget_SelectedChanged(object sender, EventArgs e)
        {
            // An exception from the lookups or the view updates goes to MesBox.ShowUnexpected and
            // does not propagate to the control that raised the event.
            try
            {
                //外部機能から選択項目を取得
                View_CtlTarget me = sender as View_CtlTarget;
                // Only a View_CtlTarget sender is handled; any other sender is ignored without
                // effect.
                if (me != null)
                {
                    //選択された計測対象の取得
                    FormCtrlItemType formCtrlItemType = me.Item;

                    // Every TargetData of the newly chosen measurement type goes into a flat list.
                    // This list fills the position picker below.
                    List<FormCtrlSetup.TargetData> itemsPntsList = new List<FormCtrlSetup.TargetData>();
                    FormCtrlSetup.GetTargetDataList(formCtrlItemType, ref itemsPntsList);

                    //オフセット値の同じでグルーピングしたリスト取得
                    List<List<FormCtrlSetup.TargetData>> totalList = new List<List<FormCtrlSetup.TargetData>>();
                    // The same flat list is grouped by equal offset. ItemsPntsList keeps these
                    // groups so that DrawIconComposedPoint can draw the icons of the group the
                    // selected item belongs to.
                    FormCtrlSetup.GetTargetDatasList(itemsPntsList, ref totalList);

                    ItemsPntsList = totalList;

                    //コントロールのアイテムリストをセット
                    ViewCtlItems.AddRange(itemsPntsList);

                    // A default position is searched only when none has been picked yet or the
                    // last picked item belongs to another type. For example, if TargetData is a
                    // Width item and the type becomes Height, FindDefaultPoint chooses one; if the
                    // type did not change, the user's pick stays.
                    if (TargetData == null || TargetData.FormCtrlTarget.ControlItem != ViewCtlTarget.Item)
                    {
                        //既定で表示すべきポイントを検索
                        ViewCtlItems.Item = FormCtrlSetup.FindDefaultPoint(formCtrlItemType, itemsPntsList, XSection);
                    }

                    //コントロールの表示有無設定
                    SetVisible();

                    //CAD再描画
                    if (ViewCtlTarget.SelectItemData.IsSame == false)
                    {
                        // The CAD control is redrawn only when the picker reports that the
                        // selection changed. Invalidate is unset until the owner assigns it, hence
                        // the null-conditional call.
                        Invalidate?.Invoke();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// View_CtlItems on Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ViewCtlItems_SelectedChanged(object sender, EventArgs e)
        {
            // Exceptions are reported to the user in the same way as in the type handler.
            try
            {
                //外部機能から選択項目を取得
                View_CtlItems me = sender as View_CtlItems;
                // A null selection is ignored, so clearing the position list does not touch the
                // observation lists.
                if (me != null && me.Item != null)
                {
                    //オフセット値の同じのポイントを抜き出す
                    List<FormCtrlSetup.TargetData> itemsPntsList = new List<FormCtrlSetup.TargetData>();
                    // This collects every target of the current measurement type, not only the
                    // selected one. The All, Nothing and TwoPoint branches below feed this list
                    // into the observation or reference picker.
                    FormCtrlSetup.GetTargetDataList(ViewCtlTarget.Item, ref itemsPntsList);

                    //重複した座標リスト作成
                    List<FormCtrlSetup.TargetData> svyPntList = new List<FormCtrlSetup.TargetData>();
                    // This builds the point list of the selected position itself. Only the branch
                    // for single measurement types below uses it.
                    FormCtrlSetup.GetTargetDataList(me.Item, ref svyPntList);

                    // TargetData is updated before the checks below. Those checks therefore test
                    // whether the newly selected item belongs to the current measurement type.
                    TargetData = me.Item;

                    //アイコン：重複した点刺し座標があるかどうか
                    DrawIconComposedPoint(FormCtrlCadDraw, ItemsPntsList, me.Item);

                    // All, Nothing and TwoPoint fill the point lists from every target of the
                    // type. Any other type fills them only from the points of the selected
                    // position.
                    if (ViewCtlTarget.Item == FormCtrlItemType.All || ViewCtlTarget.Item == FormCtrlItemType.Nothing || ViewCtlTarget.Item == FormCtrlItemType.TwoPoint) //全て
                    {
                        if (ViewCtlTarget.Item == FormCtrlItemType.TwoPoint)
                        {
                            //観測点作成サークルリスト
                            View_CtlItems refPointView = View2PtRefPoint;
                            // In TwoPoint mode the reference list keeps only green (measured)
                            // points, per the mode flag.
                            SetViewSvyPointStackList(itemsPntsList, true, ref refPointView);

                            if (View2PtRefPoint.Item == null)
                            {
                                // When no reference is chosen after the refill, the first entry is
                                // taken, so a line can be drawn at once.
                                View2PtRefPoint.SelectFirstStackList();
                            }
                        }
                        else
                        {
                            //観測点作成サークルリスト
                            View_CtlItems svyPointView = ViewSvyPoint;
                            // svyFlag is true when the refilled list holds the same point IDs as
                            // before. A default observation point is then skipped, so the user's
                            // earlier choice stays selected.
                            bool svyFlag = SetViewSvyPointStackList(itemsPntsList, false, ref svyPointView);

                            //観測点にデータがあるかどうか
                            if (TargetData != null && TargetData.FormCtrlTarget.ControlItem == ViewCtlTarget.Item)
                            {
                                //存在フラグ判定
                                if (svyFlag == false)
                                {
                                    //リスト追加の場合はデフォルトポイント設定
                                    SetDefaultPoint(me.Item, itemsPntsList);
                                }
                            }
                            else
                            {
                                //観測点にデータがなければデフォルトポイント設定
                                SetDefaultPoint(me.Item, itemsPntsList);
                            }
                        }
                    }
                    else
                    {
                        // Single types show the selected position's own points, with icons set
                        // from their ImageID.
                        View_CtlItems svyPointView = ViewSvyPoint;
                        bool svyFlag = SetViewSvyPointStackList(svyPntList, ref svyPointView);

                        //uカスタムコード対策
                        if (TargetData != null && TargetData.FormCtrlTarget.ControlItem == ViewCtlTarget.Item)
                        {
                            //存在フラグ判定
                            if (svyFlag == false)
                            {
                                //リスト追加の場合はデフォルトポイント設定
                                SetDefaultPoint(me.Item, itemsPntsList);
                            }
                        }
                        else
                        {
                            // The selected item belongs to another type than the one shown, so the
                            // default observation point is always applied.
                            SetDefaultPoint(me.Item, itemsPntsList);
                        }
                    }

                    //コントロールの表示有無設定
                    SetVisible();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        /// <summary>
        /// Cad/IconEntityの描画
        /// </summary>
        /// <param name="formCtrlCadDraw"></param>
        /// <param name="itemsPntsList"></param>
        /// <returns></returns>
        private static bool DrawIconComposedPoint(FormCtrlCadDraw formCtrlCadDraw, List<List<FormCtrlSetup.TargetData>> itemsPntsList, FormCtrlSetup.TargetData targetData)
        {
            // This returns false without drawing when no drawer exists or no grouping has been
            // built yet. ItemsPntsList stays null until a measurement type has been selected once.
            if (formCtrlCadDraw != null && itemsPntsList != null)
            {
                //Cad/IconEntityの描画
                if (formCtrlCadDraw.DrawIconComposedPoint(itemsPntsList, targetData) == true)
                {
                    //完了
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 観測点リストの設定
        /// </summary>
        /// <param name="stackList"></param>
        /// <param name="mode">True:測定済み(緑)の点のみ</param>
        /// <param name="viewSvyPoint"></param>
        /// <returns>設定前と同じ内容の場合 => True</returns>
        private static bool SetViewSvyPointStackList(List<FormCtrlSetup.TargetData> stackList, bool mode, ref View_CtlItems viewSvyPoint)
        {
            // svyList stays null when stackList is empty. In that case the view's current list is
            // left untouched and false is returned.
            List<FormCtrlSetup.TargetData> svyList = null;

            if (stackList != null && viewSvyPoint != null)
            {
                foreach (FormCtrlSetup.TargetData item in stackList)
                {
                    if (svyList == null)
                    {
                        // The list is created on the first element, so an empty input is told
                        // apart from an input whose items were all filtered out.
                        svyList = new List<FormCtrlSetup.TargetData>();
                    }

                    if (mode == true)
                    {
                        // With mode true only FCtrlGreen items are kept. If none are green,
                        // svyList is empty but not null, and the view is cleared.
                        if (item.ImageID == DrawableType.FCtrlGreen)
                        {
                            svyList.Add(item);
                        }
                    }
                    else
                    {
                        svyList.Add(item);
                    }
                }

                if (svyList != null)
                {
                    // The comparison must run before Clear, since it reads the old contents of the
                    // view's StackList.
                    bool isSame = CompareStackList(svyList, viewSvyPoint.StackList);
                    viewSvyPoint.StackList.Clear();
                    viewSvyPoint.AddRange(svyList);
                    return isSame;
                }
            }

            return false;
        }

        /// <summary>
        /// 2つのリストが同じ座標IDの点を持つ場合 => True
        /// </summary>
        /// <param name="listA"></param>
        /// <param name="listB"></param>
        /// <returns></returns>
        private static bool CompareStackList(List<FormCtrlSetup.TargetData> listA, List<SelectItemData> listB)
        {
            // Two lists match when their counts are equal and each entry of listA finds an entry
            // in listB with the same first composed point ID, in any order. For example, IDs {3,7}
            // and {7,3} match. Every entry must have at least one composed point, and listB's Data
            // must be TargetData.
            if (listA != null && listB != null)
            {
                if (listA.Count != listB.Count)
                {
                    // A different count ends the test at once, before any IDs are looked at.
                    return false;
                }

                foreach (FormCtrlSetup.TargetData itemA in listA)
                {
                    SelectItemData found = listB.Find(input => (input.Data as FormCtrlSetup.TargetData).ComposedPointList[0].ComposedPntID == itemA.ComposedPointList[0].ComposedPntID);
                    if (found == null)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 観測点リストの設定
        /// </summary>
        /// <param name="itemsPntList"></param>
        /// <param name="viewSvyPoint"></param>
        /// <returns>設定前と同じ内容の場合 => True</returns>
        private static bool SetViewSvyPointStackList(List<FormCtrlSetup.TargetData> itemsPntList, ref View_CtlItems viewSvyPoint)
        {
            // Unlike the filtering overload, this one sets each item's Image from its ImageID
            // before adding it. An empty input still replaces the view list: if the old list was
            // also empty, the counts match and true is returned.
            if (itemsPntList != null && viewSvyPoint != null)
            {
                //アイコン画像の設定
                foreach (FormCtrlSetup.TargetData item in itemsPntList)
                {
                    item.Image = AppResources.GetImage(item.ImageID);
                }

                // The comparison runs before the old list is cleared, for the same reason as in
                // the other overload.
                bool isSame = CompareStackList(itemsPntList, viewSvyPoint.StackList);
                viewSvyPoint.StackList.Clear();
                viewSvyPoint.AddRange(itemsPntList);
                return isSame;
            }

            return false;
        }

        /// <summary>
        /// コントロールの表示有無設定
        /// </summary>
        private void SetVisible()
        {
            // TwoPoint mode hides the position picker and shows the reference and observation
            // pickers.
            if (ViewCtlTarget.Item == FormCtrlItemType.TwoPoint)
            {
                //2点表示
                ViewCtlItems.Visible = false;
                View2PtRefPoint.Visible = true;
                ViewSvyPoint.Visible = true;
            }
            else
            {
                ViewCtlItems.Visible = true;
                View2PtRefPoint.Visible = false;
                ViewSvyPoint.Visible = true;

                //ctlItemの有無を反映
                if (ViewCtlTarget.Item != FormCtrlItemType.All && ViewCtlTarget.Item != FormCtrlItemType.Nothing)
                {
                    ViewCtlItems.Visible = true;
                }
                else
                {
                    ViewCtlItems.Visible = false;
                }
            }
        }

        /// <summary>
        /// 座標ID取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static int GetComposedPntID(object data)
        {
            // This returns the ID of the first composed point, or -1 when the data is not a
            // TargetData or has no points. ShowToast uses it to match an icon's DataHandle.
            FormCtrlSetup.TargetData ctrlItem = data as FormCtrlSetup.TargetData;
            if (ctrlItem != null && ctrlItem.ComposedPointList != null)
            {
                ComposedPoint first = Util.Find(ctrlItem.ComposedPointList, 0);
                if (first != null)
                {
                    return first.ComposedPntID;
                }
            }

            return -1;
        }

        /// <summary>
        /// 測量未実施点にあたるPointData.DrawableType
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsUnmeasurePoint(object data)
        {
            FormCtrlSetup.TargetData targetData = data as FormCtrlSetup.TargetData;
            if (targetData != null)
            {
                // Yellow and red images count as not yet measured; every other ImageID returns
                // false.
                if (targetData.ImageID == DrawableType.FCtrlYellow ||
                    targetData.ImageID == DrawableType.FCtrlRed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// デフォルトポイント設定
        /// </summary>
        /// <param name="ctrItem"></param>
        /// <param name="itemsPntList"></param>
        private void SetDefaultPoint(FormCtrlSetup.TargetData ctrItem, List<FormCtrlSetup.TargetData> itemsPntList)
        {
            //検索関数
            FormCtrlSetup.FindData result = FormCtrlSetup.FindDefaultData(ViewCtlTarget.Item, ctrItem, itemsPntList);

            //変換
            if (result.Result == true)
            {
                // The observation selection changes only when the search succeeds and returns a
                // point. Otherwise the current choice stays.
                if (result.SvyPoint != null)
                {
                    ViewSvyPoint.Item = result.SvyPoint;
                }
            }
        }

        /// <summary>
        /// View_CtlItems on Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ViewSvyPoint_SelectedChanged(object sender, EventArgs e)
        {
            // Exceptions are shown through MesBox instead of reaching the picker.
            try
            {
                //外部機能から選択項目を取得
                View_CtlItems me = sender as View_CtlItems;

                //アイコン：観測点の青▼
                DrawIconSvyPoint(FormCtrlCadDraw, me, XSection, ViewCtlItems.Item);

                // In TwoPoint mode the line between reference and observation is redrawn each time
                // the observation changes.
                if (ViewCtlTarget.Item == FormCtrlItemType.TwoPoint)
                {
                    Draw2PointLineMain(FormCtrlCadDraw, View2PtRefPoint, ViewSvyPoint);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// アイコン：観測点（青▼）描画
        /// </summary>
        /// <param name="formCtrlCadDraw"></param>
        /// <param name="viewSvyPoint"></param>
        /// <param name="xSection"></param>
        /// <param name="ctlItem"></param>
        /// <returns></returns>
        private static bool DrawIconSvyPoint(FormCtrlCadDraw formCtrlCadDraw, View_CtlItems viewSvyPoint, XSection xSection, FormCtrlSetup.TargetData ctlItem)
        {
            // The marker is drawn at the first composed point of the selected observation. It
            // returns false when no observation is selected or the item has no points.
            if (viewSvyPoint != null && viewSvyPoint.Item != null && formCtrlCadDraw != null)
            {
                ComposedPoint cmp = Util.Find(viewSvyPoint.Item.ComposedPointList, 0);
                // For Thickness the marker point is replaced by CalcThicknessPnt's result, which
                // also uses the section and the selected position.
                if (cmp != null)
                {
                    //法制中心調整
                    if (viewSvyPoint.Item.FormCtrlTarget.ControlItem == FormCtrlItemType.Thickness)
                    {
                        //厚さだけは線で描画する
                        cmp = formCtrlCadDraw.CalcThicknessPnt(cmp, xSection, ctlItem);
                    }

                    //▼描画
                    formCtrlCadDraw.DrawIcon(DrawableType.Targetpo, cmp);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// View_CtlItems on Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void View2PtRefPoint_SelectedChanged(object sender, EventArgs e)
        {
            // A change of reference point redraws the observation marker and the line, so both
            // pickers keep the same drawing up to date.
            try
            {
                //ctlItemを使用する・・・エッジの中央値を参照するため
                DrawIconSvyPoint(FormCtrlCadDraw, ViewSvyPoint, XSection, ViewCtlItems.Item);

                // The line is drawn only in TwoPoint mode; in other modes only the marker is
                // redrawn.
                if (ViewCtlTarget.Item == FormCtrlItemType.TwoPoint)
                {
                    Draw2PointLineMain(FormCtrlCadDraw, View2PtRefPoint, ViewSvyPoint);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 2点を線で結ぶ処理
        /// </summary>
        /// <param name="formCtrlCadDraw"></param>
        /// <param name="view2PtRefPoint"></param>
        /// <param name="viewSvyPoint"></param>
        private static void Draw2PointLineMain(FormCtrlCadDraw formCtrlCadDraw, View_CtlItems view2PtRefPoint, View_CtlItems viewSvyPoint)
        {
            // One group of exactly two entries is built, reference first and observation second,
            // and handed to DrawIconComposedPoint2Point.
            if (formCtrlCadDraw != null && view2PtRefPoint != null && viewSvyPoint != null)
            {
                List<List<ObveDex.Mobile.App.FormCtrlSetup.TargetData>> itemsPntsList =
                    new List<List<ObveDex.Mobile.App.FormCtrlSetup.TargetData>>();

                List<ObveDex.Mobile.App.FormCtrlSetup.TargetData> pntPairList =
                    new List<ObveDex.Mobile.App.FormCtrlSetup.TargetData>();

                // Nothing is drawn unless both a reference and an observation are selected.
                if (view2PtRefPoint.Item != null && viewSvyPoint.Item != null)
                {
                    //白アイコンの２点を結ぶ線の作成
                    pntPairList.Add(view2PtRefPoint.Item);
                    pntPairList.Add(viewSvyPoint.Item);
                    // After this group is added, the FormCtrlTarget of the object held as
                    // ViewSvyPoint's selection is set to TwoPoint. Later ControlItem checks on
                    // that object therefore see TwoPoint.
                    itemsPntsList.Add(pntPairList);

                    //TargetDataにFormCtrlItemType.TwoPoint種別追加
                    viewSvyPoint.Item.FormCtrlTarget.ControlItem = FormCtrlItemType.TwoPoint;

                    //View_CtlItemsから選択された選択行のオフセットのリストを取得する処理
                        formCtrlCadDraw.DrawIconComposedPoint2Point(itemsPntsList, viewSvyPoint.Item);
                }
            }
        }
        #endregion

        #region Implements

        /// <summary>
        /// 測点情報取り込み処理
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // This returns true as soon as a section entry exists at index, even when viewList is
            // null or initialisation fails. In those cases XSection and the name field keep their
            // old values.
            RoadPlanXSectionData xData = RoadPlanXSectionData.GetInstance(data);
            if (xData != null)
            {
                // The section is looked up by index in XSectionFromControlList; if nothing is
                // found, false is returned.
                XSectionData selectedItem = Util.Find(xData.XSectionFromControlList, index);
                if (selectedItem != null)
                {
                    if (viewList != null)
                    {
                        XSection input = RoadPlanXSectionData.GetXSection(DataCenter, selectedItem);

                        // XSectionType and WorkerType come from SetData, so SetData has to run
                        // before the section is loaded.
                        if (InitialieCtlTarget(XSectionType, WorkerType, ref input) == true)
                        {
                            //断面情報(オーバーライド)
                            XSection = input;

                            //Viewへ反映
                            ViewXSectionName.TextData = input.Name;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 法制管理設定：全て
        /// </summary>
        private List<FormCtrlTarget> FormCtrlTargetAllList { get; set; }

        /// <summary>
        /// 呼び出しコントロールの初期化処理
        /// </summary>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        /// <param name="xSection"></param>
        /// <returns></returns>
        protected bool InitialieCtlTarget(FormCtrlSetup.FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, ref XSection xSection)
        {
            // This needs a DataCenter and a section; without them no setup is built and false is
            // returned.
            if (DataCenter != null && xSection != null)
            {
                //設定
                FormCtrlSetup = new FormCtrlSetup(DataCenter, this.FormCtrlControl, xSectionType, workerType);
                // The section is passed by ref, so the setup may replace it. Callers store the
                // returned instance as XSection.
                FormCtrlSetup.SetSelectedXSection(ref xSection);
                //計算済みリストを再利用
                FormCtrlSetup.FormCtrlTargetAllList = this.FormCtrlTargetAllList;

                //アイテムリストの取得
                List<FormCtrlSetup.ItemTypeData> itemList = new List<FormCtrlSetup.ItemTypeData>();
                FormCtrlSetup.GetFormCtrlItemTypeList(ref itemList);
                // The cached target list is handed to the new setup before GetFormCtrlItemTypeList
                // and read back after it. A list computed for one section is thus reused for the
                // next one; reversing these steps would lose the cache.
                this.FormCtrlTargetAllList = FormCtrlSetup.FormCtrlTargetAllList;

                //View_CtlTargetへ計測対象のリスト追加
                ViewCtlTarget.AddRange(itemList);

                // With only one measurement type available, the observation list is emptied before
                // the selection is made.
                if (ViewCtlTarget != null && ViewCtlTarget.StackList.Count == 1)
                {
                    if (ViewSvyPoint != null)
                    {
                        ViewSvyPoint.StackList.Clear();
                    }
                }

                //コントロール稼働時のデータ初期化
                if (IsDataSet == false)
                {
                    //委員会指示：先頭項目にを選択
                    ViewCtlTarget.SelectFirstStackList();
                }
                else
                {
                    //データがある場合
                    if (ViewCtlTarget.Item != ItemType)
                    {
                        //委員会指示：計測対象は、前回選択したものを計算して選択
                        ViewCtlTarget.Item = ItemType;
                    }
                }

                //アイテムリストの項目を変更
                List<FormCtrlSetup.TargetData> itemsPntsList = new List<FormCtrlSetup.TargetData>();
                // By this point the type picker holds either its first entry (nothing selected
                // yet) or ItemType. The points of that type feed the default search.
                this.FormCtrlSetup.GetTargetDataList(ViewCtlTarget.Item, ref itemsPntsList);

                //オフセットを複数保有するポイントが含まれている場合の先頭アイテムを返す(選択行のオフセットのリストを作成する際に必要。)
                FormCtrlSetup.FindData result = FormCtrlSetup.FindDefaultData(ViewCtlTarget.Item, ViewCtlItems.Item, itemsPntsList);
                // A found position takes priority over a found observation point. For example, a
                // result with both CtrlItem and SvyPoint only sets the position, whose change
                // handler then fills the observation list.
                if (result != null && result.Result == true)
                {
                    if (result.CtrlItem != null)
                    {
                        ViewCtlItems.Item = result.CtrlItem;
                    }
                    else if (result.SvyPoint != null)
                    {
                        ViewSvyPoint.Item = result.SvyPoint;
                    }
                } 

                // Success does not depend on whether a default was found.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 計測対象が設定されている場合 => True
        /// </summary>
        private bool IsDataSet
        {
            get
            {
                var topItem = ViewCtlTarget.SelectItemData;
                // The unboxing cast throws when the selected data is null or not a
                // FormCtrlItemType, and the catch turns that into false. A missing SelectItemData
                // also ends in the catch.
                try
                {
                    var tmp = (FormCtrlItemType)topItem.Data;
                    // ItemType が設定されている場合 処理不要
                    return true;

                }
                catch
                {
                    // ItemType が設定されていない場合 
                    return false;
                }
            }
        }

        /// <summary>
        /// 描画：切土平α
        /// </summary>
        /// <param name="cadControl"></param>
        /// <returns></returns>
        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            try
            {
                // Only cross-section CAD controls are drawn; any other control type is ignored.
                if (cadControl is XSectionCadControl)
                {
                    DrawXSection(DataCenter, Index, cadControl);
                    InitializeForAndroid();
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 描画：切土平α
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="index"></param>
        /// <param name="cadControl"></param>
        /// <returns></returns>
        private bool DrawXSection(DataCenter dataCenter, int index, CadControl cadControl)
        {
            XSection xSection = XSection;

            XSectionCadControl xsc = cadControl as XSectionCadControl;
            // The cast, the data center and a loaded section are all required. Before GetData has
            // set XSection, nothing is drawn and false is returned.
            if (dataCenter != null && cadControl != null && xSection != null && xsc != null)
            {
                //断面情報取り込み
                xsc.SetupData(XSection);

                //施工打合せ状態表示処理を外部で定義
                FormCtrlCadDraw.Initialize(cadControl, XSection);

                //マップ初期化後、選択アイテム再描画
                if (TargetData != null)
                {
                    //アイコンの描画
                    DrawIconComposedPoint(FormCtrlCadDraw, ItemsPntsList, TargetData);
                }

                // The section is loaded into the control before the drawer is bound to it. The
                // selected item's icons are drawn last, on top of the newly prepared map.
                return true;
            }

            return false;
        }


        /// <summary>
        /// Android向けの初期化処理
        /// </summary>
        private void InitializeForAndroid()
        {
        }

        #endregion Implements

        #region ICadControl

        /// <summary>
        /// 選択描画処理
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public override bool OnSetEntitySelected(CadEntity entity)
        {
            // The data flag is set as soon as any entity arrives, even if no position or
            // observation matches it.
            if (entity != null)
            {
                //Dataを設定したことを記憶
                FormCtrlData.DataSetFlag = true;

                if (entity.Type == CadEntity.EntityType.Icon)
                {
                    CadIconEntity ic = entity as CadIconEntity;
                    if (ic != null)
                    {
                        CadIconEntity pt = ic;

                        FormCtrlSetup.TargetData ctlItem = null;
                        FormCtrlSetup.TargetData svPnt = null;

                        // On a match both pickers are set. Each setter only selects an entry of
                        // its own list whose first composed point ID equals the given one;
                        // otherwise that picker stays as it was.
                        if (FindMapSelectedPoint(pt, out ctlItem, out svPnt) == true)
                        {
                            ViewCtlItems.Item = ctlItem;
                            ViewSvyPoint.Item = svPnt;

                            // The pick sound plays only when a match was applied.
                            Sound.Play(Sound.CommonSound.Pic);

                            return true;
                        }
                    }
                }
                else if (entity.Type == CadEntity.EntityType.Line)
                {
                    CadLineEntity lt = entity as CadLineEntity;
                    if (lt != null)
                    {
                        CadLineEntity pt = lt;

                        FormCtrlSetup.TargetData ctlItem = null;

                        // Lines are matched to positions by DataHandle; only the position picker
                        // changes.
                        if (FindMapSelectedLine(pt, out ctlItem) == true)
                        {
                            ViewCtlItems.Item = ctlItem;

                            Sound.Play(Sound.CommonSound.Pic);

                            return true;
                        }
                    }
                }
            }

            // False covers a null entity, entity types other than icon or line, and picks that
            // match nothing.
            return false;
        }

        /// <summary>
        /// CADを選択したら、ルール計測科目を自動で変更する。
        /// </summary>
        /// <param name="ic"></param>
        /// <param name="ctlItem"></param>
        /// <param name="svPnt"></param>
        /// <returns></returns>
        private bool FindMapSelectedPoint(CadIconEntity ic, out FormCtrlSetup.TargetData ctlItem, out FormCtrlSetup.TargetData svPnt)
        {
            // Only the entries of the position picker are searched, not those of the observation
            // picker.
            return FindMapSelectedPointMain(XSection, ViewCtlItems.StackList, ic, out ctlItem, out svPnt);
        }

        /// <summary>
        /// CADを選択したら、ルール計測科目を自動で変更する処理本体
        /// </summary>
        /// <param name="xSection"></param>
        /// <param name="stackList"></param>
        /// <param name="ic"></param>
        /// <param name="ctlItem"></param>
        /// <param name="svPnt"></param>
        /// <returns></returns>
        private static bool FindMapSelectedPointMain(XSection xSection, List<SelectItemData> stackList, CadIconEntity ic, out FormCtrlSetup.TargetData ctlItem, out FormCtrlSetup.TargetData svPnt)
        {
            // The outs start as null. On false, ctlItem may still hold the last entry examined, so
            // callers read the outs only when true is returned.
            ctlItem = null;
            svPnt = null;

            if (stackList != null && ic != null)
            {
                //BUGFIX:同一オフセットでの新増設の計測位置が表示されず白文字で計測位置が表示されない 対策2
                foreach (SelectItemData sid in stackList)
                {
                    // Entries whose Data is not a TargetData are skipped.
                    ctlItem = sid.Data as FormCtrlSetup.TargetData;
                    if (ctlItem != null && FindItemFormCoord(xSection, ctlItem, ic, out svPnt) == true)
                    {
                        // The first entry in list order that matches wins.
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 法制管理設定に座標リストが含まれている場合 => True
        /// </summary>
        /// <param name="xSection"></param>
        /// <param name="ctlItem"></param>
        /// <param name="ic"></param>
        /// <param name="svPnt"></param>
        /// <returns></returns>
        private static bool FindItemFormCoord(XSection xSection, FormCtrlSetup.TargetData ctlItem, CadIconEntity ic, out FormCtrlSetup.TargetData svPnt)
        {
            // A match needs two things: the point's map coordinate must equal the icon location
            // under RoundCalc.Equals, and the point's ComposedPntID must equal the icon's
            // DataHandle.
            svPnt = null;

            if (ctlItem != null && ctlItem.ComposedPointList != null)
            {
                // Each composed point of the item is tried in order, and the first one meeting
                // both conditions is used.
                foreach (ComposedPoint item in ctlItem.ComposedPointList)
                {
                    // 以下のクラスは値渡しにより渡すと、mouse コントロールの合わせ。
                    ComposedPoint dummy = new ComposedPoint(item);

                    // YかつXが番号が同じとき
                    if (RoundCalc.Equals(FormCtrlCadDraw.GetMapCoord(dummy, xSection), ic.Location) && (item.ComposedPntID == ic.DataHandle))
                    {
                        //観測点オブジェクトを追加
                        svPnt = new FormCtrlSetup.TargetData(ctlItem.FormCtrlTarget, dummy);
                        // The new observation entry takes the image data of its position, so it
                        // shows the same icon in the picker.
                        svPnt.Image = ctlItem.Image;
                        svPnt.ImageID = ctlItem.ImageID;

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// CADを選択したら、ルール計測科目を自動で変更する。
        /// </summary>
        /// <param name="lt"></param>
        /// <param name="ctlItem"></param>
        /// <returns></returns>
        private bool FindMapSelectedLine(CadLineEntity lt, out FormCtrlSetup.TargetData ctlItem)
        {
            return FindMapSelectedLineMain(ViewCtlItems.StackList, lt, out ctlItem);
        }

        /// <summary>
        /// CADを選択したら、ルール計測科目を自動で変更する。
        /// </summary>
        /// <param name="stackList"></param>
        /// <param name="lt"></param>
        /// <param name="ctlItem"></param>
        /// <returns></returns>
        private static bool FindMapSelectedLineMain(List<SelectItemData> stackList, CadLineEntity lt, out FormCtrlSetup.TargetData ctlItem)
        {
            ctlItem = null;

            if (stackList != null && lt != null)
            {
                foreach (SelectItemData sid in stackList)
                {
                    ctlItem = sid.Data as FormCtrlSetup.TargetData;

                    // A line's DataHandle is the target ID plus 1024. For example, target ID 5
                    // matches a line with handle 1029.
                    if (ctlItem != null && (ctlItem.FormCtrlTarget.FormCtrlTargetID + 1024) == lt.DataHandle)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 呼び出しイベントの登録
        /// </summary>
        /// <param name="formCtrlControl"></param>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        public void SetData(FormCtrlControl formCtrlControl, FormCtrlSetup.FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType)
        {
            // These values are read later by the parameterless InitialieCtlTarget and by GetData,
            // so this must run before them.
            this.XSectionType = xSectionType;
            this.WorkerType = workerType;
            // The data flag is reset here; OnSetEntitySelected sets it again when the user picks
            // on the map.
            this.FormCtrlControl = formCtrlControl;

            //データセットフラグ初期化
            FormCtrlData.DataSetFlag = false;
        }

        /// <summary>
        /// 呼び出しイベント処理
        /// </summary>
        public void SetData()
        {
            // This reuses the control stored in FormCtrlData and the section and worker types
            // already set.
            SetData(FormCtrlData.FormCtrlControl, XSectionType, WorkerType);
        }

        /// <summary>
        /// データを保存する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public FormCtrlData SetupData(FormCtrlData input)
        {
            // Without a selected observation point, input is returned as it was.
            if (input != null && ViewSvyPoint.Item != null)
            {
                //輪形センターの充填H計測前課題対応_20221212
                //出来形から持ち越しコードが設定されたデータを起点とする
                ComposedPoint svCmp = null;	// 観測点
                ComposedPoint refCmp = null;	// 基準点

                // 観測点
                ComposedPoint tmp = Util.Find(ViewSvyPoint.Item.ComposedPointList, 0);
                if (tmp != null)
                {
                    // The observation point is saved now, because tmp is reused below for the
                    // reference point.
                    svCmp = tmp;
                    input.XSection = this.XSection;

                    // The section and the type are written only when the observation has a point.
                    input.ItemType = ViewCtlTarget.Item;

                    // 基準点
                    if (input.ItemType == FormCtrlItemType.TwoPoint)
                    {
                        // In two-point mode the reference is the first point of the chosen
                        // reference item. Without a reference item there is no reference point.
                        tmp = View2PtRefPoint.Item != null ? Util.Find(View2PtRefPoint.Item.ComposedPointList, 0) : null;
                    }
                    else
                    {
                        // 縦断交点を検索する
                        // 観測点の逆オフセットのポイントを検索する
                        FindComposedPointRef(tmp, ViewCtlItems.Item.ComposedPointList, out tmp);
                    }

                    // Outside TwoPoint mode the reference is the selected position's other point.
                    // For example, position points [10, 11] with observation 10 give reference 11.
                    // A one-point position gives no reference, and a null refCmp is passed on.
                    if (tmp != null)
                    {
                        refCmp = tmp;
                    }

                    FormCtrlSetup.SetupData(svCmp, refCmp, ref input);
                }
            }
            return input;
        }

        /// <summary>
        /// 縦断交点を検索する
        /// </summary>
        /// <param name="cmp"></param>
        /// <param name="composedPointList"></param>
        /// <param name="itemRef"></param>
        /// <returns></returns>
        private static bool FindComposedPointRef(ComposedPoint cmp, List<ComposedPoint> composedPointList, out ComposedPoint itemRef)
        {

            // This needs at least two points. The result is the first point whose ID differs from
            // cmp's, so with three points the third is never chosen.
            if (cmp != null && composedPointList != null)
            {
                //観測点の逆オフセットのポイントを検索する
                if (composedPointList.Count >= 2)
                {
                    ComposedPoint first = composedPointList.Find(input => input.ComposedPntID != cmp.ComposedPntID);

                    //変換
                    if (first != null)
                    {
                        itemRef = first;
                        return true;
                    }
                }
            }

            // The out value is null whenever false is returned.
            itemRef = null;
            return false;
        }

        /// <summary>
        /// 呼び出しコントロールの初期化処理
        /// </summary>
        public void InitialieCtlTarget()
        {
            // A property cannot be passed by ref, so the section goes through a local. It is
            // written back only on success.
            XSection xSection = XSection;
            if (InitialieCtlTarget(this.XSectionType, this.WorkerType, ref xSection) == true)
            {
                XSection = xSection;
            }
        }
        #endregion

        #region ICadControl_追加分

        /// <summary>
        /// 図形が選択された時 => Implミを実装しているので不要
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="me"></param>
        /// <param name="func"></param>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
        }

        /// <summary>
        /// 全ての図形を削除する
        /// </summary>
        /// <param name="cadControl"></param>
        public override void OnDeleteLayer(CadControl cadControl)
        {
        }

        /// <summary>
        /// 必要な図形を検索する
        /// </summary>
        /// <param name="entList"></param>
        /// <returns></returns>
        public override List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
        {
            // Filtering of the entities is handled entirely by the drawer.
            return FormCtrlCadDraw.FindAllCadIconEntity(entList);
        }

        /// <summary>
        /// 図形を文字列リストに変換する
        /// </summary>
        /// <param name="cadIconList"></param>
        /// <returns></returns>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> cadIconList)
        {
            // Icons are resolved against the position picker's entries.
            return ConvertToSelectItemDatasMain(cadIconList, ViewCtlItems.StackList);
        }

        /// <summary>
        /// 図形を文字列リストに変換する
        /// </summary>
        /// <param name="cadIconList"></param>
        /// <param name="stackList"></param>
        /// <returns></returns>
        private static List<SelectItemData> ConvertToSelectItemDatasMain(List<CadEntity> cadIconList, List<SelectItemData> stackList)
        {
            // The result is never null. An icon without an image, or whose handle matches no
            // composed point, is left out. Each entry stores the icon entity as its data and the
            // point's Code as its text.
            List<SelectItemData> _List = new List<SelectItemData>();

            if (cadIconList != null)
            {
                foreach (CadEntity ent in cadIconList)
                {
                    CadIconEntity ic = ent as CadIconEntity;
                    if (ic != null && ic.Icon != null)
                    {
                        ComposedPoint cmp = FindComposedPnt(stackList, ic.DataHandle);
                        if (cmp != null)
                        {
                            SelectItemData c = new SelectItemData(ic, cmp.Code)
                            {
                                Image = ic.Icon
                            };
                            _List.Add(c);
                        }
                    }
                }
            }

            return _List;
        }

        /// <summary>
        /// 座標情報を検索する
        /// </summary>
        /// <param name="stackList"></param>
        /// <param name="dataHandle"></param>
        /// <returns></returns>
        private static ComposedPoint FindComposedPnt(List<SelectItemData> stackList, int dataHandle)
        {
            //BUGFIX:同一オフセットでの新増設の計測位置が表示されず白文字で計測位置が表示されない 対策1
            foreach (SelectItemData da in stackList)
            {
                // Entries are searched in list order and the first one holding the ID wins.
                // stackList must not be null, since it is enumerated without a check.
                ComposedPoint ret = FindComposedPntMain(da, dataHandle);
                if (ret != null)
                {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// 座標情報を検索しリストアップする
        /// </summary>
        /// <param name="selectItemData"></param>
        /// <param name="dataHandle"></param>
        /// <returns></returns>
        private static ComposedPoint FindComposedPntMain(SelectItemData selectItemData, int dataHandle)
        {
            if (selectItemData != null)
            {
                FormCtrlSetup.TargetData td = selectItemData.Data as FormCtrlSetup.TargetData;
                if (td != null)
                {
                    // Inside one entry, the point whose ComposedPntID equals the handle is
                    // returned, or null when there is none.
                    return td.ComposedPointList.Find(input => input.ComposedPntID == dataHandle);
                }
            }

            return null;
        }

        /// <summary>
        /// Toast表示
        /// </summary>
        public void ShowToast(List<CadEntity> entLiet)
        {
            // A message that is already set is shown again without repeating the lookup.
            if (!string.IsNullOrEmpty(SelectedItemMessage))
            {
                ShowToast();
                return;
            }

            // 遮蔽物アイコンは選択しない
            CadIconEntity pt = Util.Find(entLiet, 0) as CadIconEntity;
            // Only the first entity is considered, and only when it is an icon.
            if (pt != null)
            {
                // The icon's handle is matched against the first composed point ID of each
                // observation entry. Non-TargetData entries give -1.
                SelectItemData sid = ViewSvyPoint.StackList.Find(input => GetComposedPntID(input.Data) == pt.DataHandle);
                if (sid != null)
                {
                    if (FormCtrlCadDraw.XSectionCadControl.SetSelectedItemInfoPoint(sid.Text) == true)
                    {
                        // The message is stored so that later calls reuse it through the early
                        // branch above.
                        SelectedItemMessage = FormCtrlCadDraw.XSectionCadControl.SelectedItemMessage;
                        ShowToast();
                    }
                }
            }
        }
        #endregion ICadControl_追加

        #region 計測対象のViewObject

        /// <summary>
        /// Picker for measurement types. Each entry's Data holds a boxed FormCtrlItemType.
        /// </summary>
        public class View_CtlTarget : ViewObject
        {
            public View_CtlTarget()
            {
                // The control is shown as a selection list.
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Dataを取得/設定します
            /// </summary>
            public FormCtrlItemType Item
            {
                get
                {
                    // The unboxing cast throws when nothing is selected. IsDataSet relies on this.
                    return (FormCtrlItemType)SelectItemData.Data;
                }
                set
                {
                    // A value is stored together with its resource label.
                    SetData(value, ToString(value));
                }
            }

            protected override void OnStackListAdd<T>(T item)
            {
                // Only ItemTypeData items are added; any other type passed in is ignored.
                FormCtrlSetup.ItemTypeData itd = item as FormCtrlSetup.ItemTypeData;
                if (itd != null)
                {
                    // The entry keeps the item's image, its type as data and the localized label
                    // as text.
                    SelectItemData sid = new SelectItemData(itd.Image, itd.FormCtrlItemType, ToString(itd.FormCtrlItemType));
                    StackList.Add(sid);
                }
            }

            /// <summary>
            /// The object shows as the label of its current selection.
            /// </summary>
            public override String ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Maps each type to its resource label.
            /// </summary>
            private static string ToString(FormCtrlItemType formCtrlItemType)
            {
                switch (formCtrlItemType)
                {
                    case FormCtrlItemType.Area:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Area;
                    case FormCtrlItemType.Depth:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Depth;
                    case FormCtrlItemType.Height:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Height;
                    case FormCtrlItemType.Length:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Length;
                    case FormCtrlItemType.SlopeLength:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_SlopeLength;
                    case FormCtrlItemType.Thickness:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Thickness;
                    case FormCtrlItemType.TwoPoint:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_TwoPoint;
                    case FormCtrlItemType.Width:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Width;
                    case FormCtrlItemType.XSectArea:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_XSectArea;
                    // All, Nothing and any type not listed above get the All label.
                    default:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_All;
                }
            }
        }
        #endregion

        #region 計測位置のViewObject

        /// <summary>
        /// Picker for TargetData entries. It serves as the position, observation and reference
        /// picker.
        /// </summary>
        public class View_CtlItems : ViewObject
        {
            public View_CtlItems()
            {
                // This is the same selection-list style as the type picker.
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Dataを取得/設定します
            /// </summary>
            public FormCtrlSetup.TargetData Item
            {
                get
                {
                    // Null when nothing is selected or the data is not a TargetData.
                    return SelectItemData.Data as FormCtrlSetup.TargetData;
                }
                set
                {
                    // The value is matched to an entry by its first composed point ID, and the
                    // list's own instance is selected. For example, a value with first ID 42
                    // selects the entry whose first ID is 42; with no such entry the selection
                    // stays unchanged.
                    var tmp = FindInstance(StackList, value);
                    if (tmp != null)
                    {
                        SetData(tmp, ToString(tmp));
                    }
                }
            }

            /// <summary>
            /// 浅いコピーの同等性を比較する値を基に、指定した SelectItemData がリスト内のどこに現れるかを検索する
            /// </summary>
            /// <param name="stackList"></param>
            /// <param name="value"></param>
            /// <returns></returns>
            private static FormCtrlSetup.TargetData FindInstance(List<SelectItemData> stackList, FormCtrlSetup.TargetData value)
            {
                // A linear scan; the first match is returned, or null for a null list or value.
                if (stackList != null && value != null)
                {
                    for (int i = 0; i < stackList.Count; i++)
                    {
                        SelectItemData sid = Util.Find(stackList, i);
                        if (sid != null)
                        {
                            // The direct cast requires every entry to hold a TargetData with at
                            // least one composed point.
                            var tmp = (FormCtrlSetup.TargetData)sid.Data;

                            if (tmp.ComposedPointList[0].ComposedPntID == value.ComposedPointList[0].ComposedPntID)
                            {
                                return tmp;
                            }
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Only TargetData items are added, with their image and a label built from their point
            /// codes.
            /// </summary>
            protected override void OnStackListAdd<T>(T item)
            {
                var tmp = item as FormCtrlSetup.TargetData;
                if (tmp != null)
                {
                    SelectItemData sid = new SelectItemData(tmp.Image, tmp, ToString(tmp));
                    StackList.Add(sid);
                }
            }

            public override String ToString()
            {
                return SelectItemData.Text;
            }
            /// <summary>
            /// The label joins the first two point codes. For example, codes "P1" and "P2" give
            /// "P1～P2". One point gives its code alone, and no points give an empty string; a third
            /// point is never shown.
            /// </summary>
            private static string ToString(FormCtrlSetup.TargetData formCtrlTarget)
            {
                if (formCtrlTarget != null)
                {
                    ComposedPoint sp = Util.Find(formCtrlTarget.ComposedPointList, 0);
                    ComposedPoint ep = Util.Find(formCtrlTarget.ComposedPointList, 1);
                    if (sp != null && ep != null)
                    {
                        return String.Format("{0}～{1}", sp.Code, ep.Code);
                    }
                    else if (sp != null)
                    {
                        return sp.Code;
                    }
                }

                return string.Empty;
            }
        }

        #endregion
    }
}
