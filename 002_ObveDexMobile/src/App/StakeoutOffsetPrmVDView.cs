/*
 * Builds the input screen for a stakeout offset and turns its values into a stake point. Initalize
 * creates the rows. The input-method row decides which of the width, slope, relative height and
 * slope ratio rows are visible. Two handlers keep the signs of relative height and slope ratio in
 * step. DoWork copies the rows into the shared Data object and a stored parameter set, checks
 * them, saves each numeric row's input history, and computes the point. OnInitialzeView fills the
 * rows from Data, showing the signed offset width as a right/left choice plus an unsigned width,
 * and GetViewData rebuilds the signed width from those two rows.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    // 法拡距離：【横断図プリズム　入力の表記ルールに準じる】
    public class StakeoutOffsetPrmVDView : BaseReferencePositionView
    {
        /// <summary>
        /// Logic object passed to the constructor: OnInitialzeView reads the rows' starting values
        /// from it, and GetViewData writes the edited values back into it.
        /// </summary>
        private BaseStakeoutOffsetLogic Data { get; set; }

        public StakeoutOffsetPrmVDView(BaseStakeoutOffsetLogic data)
        {
            Data = data;

            Initalize();
        }

        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            // 表示優先度設定
            LayoutType = LayoutType.Setting;

            ViewTitle = Properties.Resources.StakeoutOffset_VOffsetPrmTitle;

            // The input-method row is created first and its change event is wired to
            // typeSlectedChanged, so picking a method shows or hides the rows that method uses.
            ViewSelectWayHeight = new View_SelectWayHeight
            {
                TextMain = Properties.Resources.CommonDetail_InputMethod
            };
            ViewSelectWayHeight.SelectedChanged += typeSlectedChanged;
            ViewList.Add(ViewSelectWayHeight);

            // The right/left row is never hidden by typeSlectedChanged; it supplies the sign of
            // the offset width.
            ViewRightLeft = new ViewRightLeft
            {
                TextMain = Properties.Resources.StakeoutOffset_WidthRL
            };
            ViewList.Add(ViewRightLeft);

            // Width has a minimum of 0 because the side comes from ViewRightLeft; GetViewData
            // negates the width for Left.
            ViewWidth = new ViewDistance()
            {
                TextMain = Properties.Resources.SurveyLineOffset_OffsetWidth,
                Min = 0.0,
                Max = 9999.99,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"LineOffset\Width"),
            };
            ViewList.Add(ViewWidth);

            // Slope is entered in percent, limited to -100 to 100.
            ViewSlope = new ViewDistance()
            {
                TextMain = Properties.Resources.CommonRoad_Slope,
                Min = -100.0,
                Max = 100,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"LineOffset\Slope"),
                UnitString = "%",
            };
            ViewList.Add(ViewSlope);

            // The relative height's change handler adjusts the slope ratio's sign when the method
            // uses relative height.
            ViewDiffHeight = new ViewDistance()
            {
                TextMain = Properties.Resources.CommonRoad_RelativeHeight,
                Min = (Distance)(-999.99),
                Max = (Distance)(999.99),
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"LineOffset\DiffHeight"),
            };
            ViewDiffHeight.SelectedChanged += diffHeight_SelectedChanged;
            ViewList.Add(ViewDiffHeight);

            // The slope ratio is a plain ratio from -10 to 10 with no unit added, and its change
            // handler adjusts the relative height's sign.
            ViewSlopeRatio = new ViewDistance()
            {
                TextMain = Properties.Resources.CommonRoad_SlopeRatio,
                Min = (Distance)(-10.0),
                Max = (Distance)10.0,
                IsAddUnit = false,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"LineOffset\SlopeRatio"),
            };
            ViewSlopeRatio.SelectedChanged += slopeRatio_SelectedChanged;
            ViewList.Add(ViewSlopeRatio);
        }

        /// <summary>
        /// 入力タイプ用Changedイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void typeSlectedChanged(object sender, EventArgs e)
        {
            // Each case shows exactly the two value rows the method needs; a value not listed
            // here, such as W, leaves visibility as it was.
            switch (ViewSelectWayHeight.Item)
            {
                case RoadPlanXSectionInputPrmView.InputTypeT.W_VP: // 幅＋こう配
                    ViewWidth.Visible = true;
                    ViewDiffHeight.Visible = false;
                    ViewSlope.Visible = true;
                    ViewSlopeRatio.Visible = false;
                    break;

                case RoadPlanXSectionInputPrmView.InputTypeT.H_GD: // 比高ー勾配
                    ViewWidth.Visible = false;
                    ViewDiffHeight.Visible = true;
                    ViewSlope.Visible = false;
                    ViewSlopeRatio.Visible = true;
                    break;

                case RoadPlanXSectionInputPrmView.InputTypeT.W_H: // 幅＋比高
                    ViewWidth.Visible = true;
                    ViewDiffHeight.Visible = true;
                    ViewSlope.Visible = false;
                    ViewSlopeRatio.Visible = false;
                    break;

                case RoadPlanXSectionInputPrmView.InputTypeT.W_GD: // 幅＋勾配
                    ViewWidth.Visible = true;
                    ViewDiffHeight.Visible = false;
                    ViewSlope.Visible = false;
                    ViewSlopeRatio.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// 比高用Changedイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void diffHeight_SelectedChanged(object sender, EventArgs e)
        {
            double diff_searchSlopeRatio;

            var selType = ViewSelectWayHeight.Item;
            // Runs only for W_H and H_GD. The slope ratio takes the sign of the relative height,
            // and a height of 0 counts as positive. For example, a height of -1.5 and a ratio of
            // 2.0 make the ratio -2.0.
            if (selType == RoadPlanXSectionInputPrmView.InputTypeT.W_H ||
                selType == RoadPlanXSectionInputPrmView.InputTypeT.H_GD)
            {
                // 比高値の符号で勾配比を片寄せする
                diff_searchSlopeRatio = ((double)ViewDiffHeight.Item >= 0) ? Math.Abs((double)ViewSlopeRatio.Item) : -1 * Math.Abs((double)ViewSlopeRatio.Item);

                // The ratio is written only when its value would change, so a ratio that already
                // matches is not reassigned.
                if (ViewSlopeRatio.Item != diff_searchSlopeRatio)
                {
                    ViewSlopeRatio.Item = diff_searchSlopeRatio;
                }
            }
        }

        /// <summary>
        /// 勾配比用Changedイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void slopeRatio_SelectedChanged(object sender, EventArgs e)
        {
            double diff_searchDiffHeight;

            var selType = ViewSelectWayHeight.Item;
            // Runs only for W_GD and H_GD and mirrors diffHeight_SelectedChanged: the relative
            // height takes the sign of the slope ratio, and a ratio of 0 counts as positive. For
            // example, a ratio of -0.5 and a height of 3.0 make the height -3.0.
            if (selType == RoadPlanXSectionInputPrmView.InputTypeT.W_GD ||
                selType == RoadPlanXSectionInputPrmView.InputTypeT.H_GD)
            {
                // 勾配比の符号で比高値を片寄せする
                diff_searchDiffHeight = ((double)ViewSlopeRatio.Item >= 0) ? Math.Abs((double)ViewDiffHeight.Item) : -1 * Math.Abs((double)ViewDiffHeight.Item);

                if (ViewDiffHeight.Item != diff_searchDiffHeight)
                {
                    ViewDiffHeight.Item = diff_searchDiffHeight;
                }
            }
        }

        /// <summary>
        /// Row objects created once in Initalize; other code can read them but not replace them.
        /// </summary>
        public View_SelectWayHeight ViewSelectWayHeight { get; private set; }
        public ViewRightLeft ViewRightLeft { get; private set; }
        public ViewDistance ViewWidth { get; private set; }
        public ViewDistance ViewSlope { get; private set; }
        public ViewDistance ViewSlopeRatio { get; private set; }
        public ViewDistance ViewDiffHeight { get; private set; }

        /// <summary>昇降開始杭の杭つけ情報</summary>
        public StakeoutInfo StakeoutInfo { get; private set; }

        /// <summary>編集対象設計線計算処理</summary>
        public bool DoWork(bool flag)
        {
            // Order: copy the rows into Data, validate, save input history, then calculate.
            // History is saved only when validation passes. StakeoutInfo is replaced only when the
            // calculation succeeds, so after a failure it keeps its previous value. flag is passed
            // to Calc and decides whether the point is given a name.
            var copyData = Data;
            // 表示項目から詳細情報を取得する
            GetViewData(ref copyData);

            if (CheckInputData(copyData))
            {
                WriteStack();

                StakeoutInfo stakeoutInfo;

                if (Calc(copyData, flag, out stakeoutInfo))
                {
                    StakeoutInfo = stakeoutInfo;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ビューの値をデータに格納する
        /// </summary>
        /// <param name="data"></param>
        private void GetViewData(ref BaseStakeoutOffsetLogic data)
        {
            // The stored parameters are read first, so the later Write starts from the stored
            // values. Nothing is written when data is null.
            var prmIO = new StakeoutLineOffsetPrmIO();
            prmIO.Read();

            if (data != null)
            {
                prmIO.SelectWayHeight = data.SelectWayHeight = ViewSelectWayHeight.Item;
                // The signed width is +width for Right and -width for Left, so 3.5 with Left is
                // stored as -3.5. OnInitialzeView splits it back into a side and an absolute
                // width.
                prmIO.Width = data.OffsetWidth = (ViewRightLeft.Item == RightLeft.Right) ? ViewWidth.Item : ((-1) * ViewWidth.Item);
                prmIO.DiffHeight = data.DiffHeight = ViewDiffHeight.Item;
                prmIO.Slope = data.Slope = ViewSlope.Item;
                prmIO.SlopeRatio = data.SlopeRatio = ViewSlopeRatio.Item;
                prmIO.Write();
            }
        }

        /// <summary>
        /// Fails on a null data object; otherwise the shared cross-section check decides, using the
        /// method and all four values.
        /// </summary>
        private static bool CheckInputData(BaseStakeoutOffsetLogic data)
        {
            return data != null &&
                   RoadPlanXSectionInputPrmView.CheckInputDataMain(
                            data.SelectWayHeight,
                            data.OffsetWidth,
                            data.Slope,
                            data.SlopeRatio,
                            data.DiffHeight
                   );
        }

        /// <summary>
        /// 計算処理
        /// </summary>
        /// <param name="flag">座標格納フラグ</param>
        /// <returns></returns>
        private static bool Calc(BaseStakeoutOffsetLogic data, bool flag, out StakeoutInfo stakeoutInfo)
        {
            // stakeoutInfo stays null on every path that returns false.
            stakeoutInfo = null;

            if (data != null)
            {
                // 入力された値から、法拡距離と斜距離を計算する。
                Distance offsetDistance, slopeDistance;
                // Uses the chosen method and the four values to derive the offset distance and the
                // slope distance. If this step fails, the user gets a check-input warning and Calc
                // returns false.
                var status = RoadPlanXSectionInputPrmView.CalcComposedPntPrmMain(
                                                        data.SelectWayHeight,
                                                        data.OffsetWidth,
                                                        data.Slope,
                                                        data.SlopeRatio,
                                                        data.DiffHeight,
                                                        out offsetDistance,
                                                        out slopeDistance);
                if (!status)
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                    return false;
                }

                // 線形別法拡
                Coordinate resultCoor = default(Coordinate);
                // Computes the offset point along the alignment from data.OffsetLength, the signed
                // offset width and the slope distance, writing the result into resultCoor. Only
                // the General status counts as success.
                var s1 = StakeoutOffsetPrmView.CalcStakeOutOffset(ref data, data.OffsetLength, data.OffsetWidth, slopeDistance, ref resultCoor);
                switch (s1)
                {
                    case Common.Calculation.BasicCalc2D.Status.General:
                        // 杭芯点情報
                        var hearPoint = new SurveyCoordinate(resultCoor);
                        // When flag is true, the point is named from DefaultPointName, or the
                        // stakeout resource name if that is empty, and made unique within
                        // data.DataCenter. Otherwise the name is left empty.
                        if (flag)
                        {
                            var defaultPointName = !string.IsNullOrEmpty(data.DefaultPointName) ? data.DefaultPointName : Properties.Resources.CommonCoordType_SO;
                            hearPoint.PointName = StakeoutTools.GetUniquePointName(data.DataCenter, defaultPointName, CoordinateControl.StakeoutType.StakeoutOffset);
                        }
                        else
                        {
                            hearPoint.PointName = string.Empty;
                        }
                        stakeoutInfo = new StakeoutInfo(hearPoint, CoordinateControl.StakeoutType.StakeoutOffset);
                        return true;

                    // ErrorHearPin gets its own warning; every other status gets the generic
                    // calculation-failed warning. Both fall through to return false.
                    case Common.Calculation.BasicCalc2D.Status.ErrorHearPin:
                        MesBox.ShowWarning(Properties.Resources.StakeoutOffsetMessage_CurveResultsHearPinError);
                        break;

                    default:
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the current value of each of the four numeric rows to its history, then reloads
        /// each row's history. The method and right/left rows are not included.
        /// </summary>
        private void WriteStack()
        {
            ViewWidth.WriteStack();
            ViewSlope.WriteStack();
            ViewDiffHeight.WriteStack();
            ViewSlopeRatio.WriteStack();
            ViewWidth.ReadStack();
            ViewSlope.ReadStack();
            ViewDiffHeight.ReadStack();
            ViewSlopeRatio.ReadStack();
        }

        /// <summary>
        /// Loads the rows from Data. The sign of OffsetWidth sets the side, with 0 treated as
        /// Right, and its absolute value sets the width. Nothing changes when Data is null.
        /// </summary>
        public override void OnInitialzeView()
        {
            var data = Data;
            if (data != null)
            {
                ViewSelectWayHeight.Item = data.SelectWayHeight;
                ViewRightLeft.Item = ((double)data.OffsetWidth >= 0) ? RightLeft.Right : RightLeft.Left;
                ViewWidth.Item = Math.Abs((double)data.OffsetWidth);
                ViewSlope.Item = data.Slope;
                ViewSlopeRatio.Item = data.SlopeRatio;
                ViewDiffHeight.Item = data.DiffHeight;
            }
        }
        /// <summary>
        /// Copies and stores the row values just as DoWork does, but without validation, history
        /// saving or calculation.
        /// </summary>
        public override void OnGetViewData()
        {
            var copyData = Data;
            GetViewData(ref copyData);
        }

        /// <summary>
        /// Applies a picked history item to whichever numeric row is selected; any other selected
        /// row ignores it.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewWidth)
            {
                await ViewWidth.SetStackItem(item);
            }
            else if (SelItem == ViewSlope)
            {
                await ViewSlope.SetStackItem(item);
            }
            else if (SelItem == ViewDiffHeight)
            {
                await ViewDiffHeight.SetStackItem(item);
            }
            else if (SelItem == ViewSlopeRatio)
            {
                await ViewSlopeRatio.SetStackItem(item);
            }
        }

        /// <summary>
        /// 入力方式メンバ選択ビュー
        /// </summary>
        public class View_SelectWayHeight : RoadPlanXSectionInputPrmView.ViewXSectionInputTypeT
        {
            /// <summary>
            /// Replaces the inherited choices with four methods in this order: W_GD, W_H, W_VP,
            /// H_GD. W is not offered, although ToString can label it.
            /// </summary>
            public View_SelectWayHeight()
            {
                // 幅＋勾配
                // 幅＋比高
                // 幅＋こう配
                // 比高＋勾配
                StackList.Clear();
                StackList.Add(GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT.W_GD));
                StackList.Add(GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT.W_H));
                StackList.Add(GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT.W_VP));
                StackList.Add(GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT.H_GD));
            }

            private static SelectItemData GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT type)
            {
                return new SelectItemData(type, ToString(type));
            }

            /// <summary>
            /// Hides the inherited ToString with labels that join the two values each method uses.
            /// A type without a case falls back to the width-plus-slope label, the same as W_VP.
            /// </summary>
            public static new string ToString(RoadPlanXSectionInputPrmView.InputTypeT type)
            {
                switch (type)
                {
                    // 幅員＋こう配
                    case RoadPlanXSectionInputPrmView.InputTypeT.W_VP:
                        return AddString(Properties.Resources.CommonRoad_Width_FromCenterPoint,
                                         Properties.Resources.CommonRoad_Slope);
                    // 比高＋勾配
                    case RoadPlanXSectionInputPrmView.InputTypeT.H_GD:
                        return AddString(Properties.Resources.CommonRoad_RelativeHeight,
                                         Properties.Resources.CommonRoad_SlopeRatio);
                    // 幅＋比高
                    case RoadPlanXSectionInputPrmView.InputTypeT.W_H:
                        return AddString(Properties.Resources.CommonRoad_Width_FromCenterPoint,
                                         Properties.Resources.CommonRoad_RelativeHeight);
                    // 幅＋勾配
                    case RoadPlanXSectionInputPrmView.InputTypeT.W_GD:
                        return AddString(Properties.Resources.CommonRoad_Width_FromCenterPoint,
                                         Properties.Resources.CommonRoad_SlopeRatio);
                    // 幅
                    case RoadPlanXSectionInputPrmView.InputTypeT.W:
                        return Properties.Resources.CommonRoad_Width_FromCenterPoint;
                }
                return AddString(Properties.Resources.CommonRoad_Width_FromCenterPoint,
                                 Properties.Resources.CommonRoad_Slope);
            }
        }
    }
}
