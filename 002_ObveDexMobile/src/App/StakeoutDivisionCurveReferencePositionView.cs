/*
 * Adds division settings to the curve offset input screen and turns the curve into a sequence of
 * stakeout points. Initialize appends the method, count and pitch views to the base class's
 * ViewList. DoWork first runs the base DoWork, then copies the start and end points from the curve
 * offset logic into Data, saves the view values and calls Calc. Calc gets the arc length from a
 * zero-offset curve calculation and repeats that calculation at growing offsets along the arc.
 * This collects the start, intermediate and end coordinates, which the line view's ConvertMain
 * turns into StakeoutInfo entries.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    using Calculation = ObveDex.Mobile.Common.Calculation;

    /// <summary>
    /// 基準点ビュー
    /// </summary>
    public class StakeoutDivisionCurveReferencePositionView : StakeoutCurveOffsetReferencePositionView
    {

        #region プロパティ
        /// <summary>
        /// Division logic object. Its StakeoutCurveOffsetLogic is passed to the base class, and
        /// Calc reads the curve geometry from it.
        /// </summary>
        private StakeoutDivisionCurveLogic Data { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected StakeoutDivisionCurveReferencePositionView() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public StakeoutDivisionCurveReferencePositionView(StakeoutDivisionCurveLogic data)
            : base(data.StakeoutCurveOffsetLogic)
        {
            // Initialize appends to ViewList without creating it, so it relies on the base
            // constructor having set the list up first.
            Data = data;
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // ビューを作成
            ViewDivisionWay = new StakeoutDivisionLineReferencePositionView.ViewPointNumDefinition();
            ViewDivisionWay.TextMain = Resources.StakeoutDivision_DivisionWay;
            ViewList.Add(ViewDivisionWay);

            // ビューを作成
            ViewDivisionNum = new ViewInt();
            ViewDivisionNum.TextMain = Resources.StakeoutDivision_DivisionNum;
            ViewDivisionNum.Min = 2;
            ViewDivisionNum.Max = 100;
            ViewDivisionNum.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Count history uses Division\CurveDivNum, which is separate from the circle view's
            // count path. The pitch path below is shared with the circle view.
            ViewDivisionNum.StackPath = StackTool.GetStackPath(null, @"Division\CurveDivNum");
            ViewList.Add(ViewDivisionNum);

            // ビューを作成
            ViewDivisionPitch = new ViewDistance();
            ViewDivisionPitch.TextMain = Resources.StakeoutDivision_DivisionPitch;
            ViewDivisionPitch.Min = 0.01;
            ViewDivisionPitch.Max = 999.99;
            ViewDivisionPitch.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewDivisionPitch.StackPath = StackTool.GetStackPath(null, @"Division\CurvePitch");
            ViewList.Add(ViewDivisionPitch);
        }

        /// <summary>
        /// ViewDivisionWayが変更された場合の制御
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void divisionWaySelectedChanged(object sender, System.EventArgs e)
        {
            try
            {
                divisionWay_CreateControl();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ViewDivisionWayの値に応じて、描画する
        /// </summary>
        private void divisionWay_CreateControl()
        {
            // Shows the count view for count-based division and the pitch view for pitch-based
            // division. Any other value changes nothing.
            switch (ViewDivisionWay.Item)
            {
                case BaseStakeoutDivisionLogic.Division_Way.Division:
                    ViewDivisionNum.Visible = true;
                    ViewDivisionPitch.Visible = false;
                    break;

                case BaseStakeoutDivisionLogic.Division_Way.Pitch:
                    ViewDivisionNum.Visible = false;
                    ViewDivisionPitch.Visible = true;
                    break;
            }
        }


        /// <summary>
        /// 区分方法のビュー
        /// </summary>
        public StakeoutDivisionLineReferencePositionView.ViewPointNumDefinition ViewDivisionWay { get; private set; }
        /// <summary>
        /// 分割数のビュー
        /// </summary>
        public ViewInt ViewDivisionNum { get; private set; }
        /// <summary>
        /// 分割ピッチのビュー
        /// </summary>
        public ViewDistance ViewDivisionPitch { get; set; }

        /// <summary>
        /// ビューを描画するときに呼ばれる処理
        /// ※ビューの値に設定する
        /// </summary>
        public override void OnInitialzeView()
        {
            // The base view fills the curve inputs first. The division views then receive Data's
            // values when Data is set.
            base.OnInitialzeView();
            var data = Data;
            if (data != null)
            {
                ViewDivisionNum.Item = data.DivisionNum;
                ViewDivisionPitch.Item = data.DivisionPitch;
                ViewDivisionWay.Item = data.DivisionWay;
            }
        }

        /// <summary>
        /// 描画されているビューを元に算出を行う
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DoWork(bool input)
        {
            // Nothing below runs unless the base curve calculation returns true.
            if (await DoWork())
            {
                var param = this.Data;

                // Start and end are taken from the curve offset logic, so Convert names the points
                // using the same coordinates the curve is computed from.
                param.CoordP1 = param.StakeoutCurveOffsetLogic.CoordP1;
                param.CoordP2 = param.StakeoutCurveOffsetLogic.CoordP2;
                // An unnamed end point gets the generic end-point name, because its PointName is
                // passed to ConvertMain.
                if (string.IsNullOrEmpty(param.CoordP2.PointName))
                {
                    param.CoordP2.PointName = Resources.CommonDetail_EndPoint;
                }

                GetViewData(ref param);
                WriteStack();
                // 計算実施　リスト表示は、CurveMenu側で行う
                return Calc(input);
            }
            return false;
        }

        /// <summary>
        /// ビューのデータを取得する
        /// </summary>
        /// <param name="data"></param>
        private void GetViewData(ref StakeoutDivisionCurveLogic data)
        {
            // Reads the stored parameters, overwrites the method, count and pitch, and writes them
            // back. The circle view writes the same CircleDivisionNum and CircleDivisionPitch
            // fields, so each screen's last values become the other's stored values too.
            StakeoutDivisionPrmIO prm = new StakeoutDivisionPrmIO();
            prm.Read();
            if (data != null)
            {
                prm.DivisionWay = Data.DivisionWay = ViewDivisionWay.Item;
                prm.CircleDivisionNum = Data.DivisionNum = ViewDivisionNum.Item;
                prm.CircleDivisionPitch = Data.DivisionPitch = ViewDivisionPitch.Item;
                prm.Write();
            }
        }

        /// <summary>
        /// 計算処理
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private bool Calc(bool input)
        {
            // divNum is filled by whichever calculation runs and is passed to Convert along with
            // the coordinates.
            var result = false;
            List<Coordinate> list = null;
            int divNum = 0;
            if (Data.DivisionWay == BaseStakeoutDivisionLogic.Division_Way.Division)
            {
                // 分割数で指定
                result = CalcCurveNum(ref divNum, ref list);
            }
            else
            {
                // ピッチで指定
                result = CalcCurvePitch(ref divNum, ref list);
            }

            // A failed calculation only shows a warning. result is then false, so false is
            // returned below.
            if (!result || list == null)
            {
                // 計算結果に問題がある場合、計算失敗のメッセージを表示する
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
            }
            else
            {
                // 計算成功
                List<StakeoutInfo> stakeoutInfos = Convert(divNum, list, input);
                if (stakeoutInfos != null)
                {
                    Data.StakeoutInfos = stakeoutInfos;

                    // StakeoutInfos is assigned before the limit check, so a result of more than
                    // 100 points stays on Data while false is returned.
                    if (stakeoutInfos.Count > 100)
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CalcPointOver100Points);
                        return false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 分割数での曲部分割計算を行う
        /// </summary>
        /// <param name="divNum"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool CalcCurveNum(ref int divNum, ref List<Coordinate> list)
        {
            StakeoutCurveOffsetLogic param = Data.StakeoutCurveOffsetLogic;
            divNum = Data.DivisionNum;
            // The zero-offset call fills CurveOffsetResult with the curve's start, end and arc
            // length. The pitch is the arc length divided by the count, so arc 30 with count 3
            // gives pitch 10.
            if (CalcStakeOutCurveOffsetMain(ref param, 0, 0, 0) ==
                Calculation.BasicCalc2D.Status.NormalEnd)
            {
                Distance pitch = param.CurveOffsetResult.ArcLength / divNum;
                return CalcDivisionCurveMain(param, divNum, pitch, ref list);
            }
            return false;
        }

        /// <summary>
        /// ピッチでの曲部分割計算を行う
        /// </summary>
        /// <param name="divNum"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool CalcCurvePitch(ref int divNum, ref List<Coordinate> list)
        {
            // Takes the pitch as entered, and the zero-offset call supplies the arc length from
            // which the count is derived.
            StakeoutCurveOffsetLogic param = Data.StakeoutCurveOffsetLogic;
            Distance pitch = Data.DivisionPitch;
            if (CalcStakeOutCurveOffsetMain(ref param, 0, 0, 0) ==
                Calculation.BasicCalc2D.Status.NormalEnd)
            {
                // The quotient is rounded up, less a small tolerance so that an exact multiple
                // does not repeat the end point. Example: arc 25, pitch 10 gives 3. If the pitch
                // is longer than the arc, this gives 1 and only the start and end points are
                // produced.
                divNum = (int)Math.Ceiling((double)(param.CurveOffsetResult.ArcLength / pitch) - 1.0E-9);
                return CalcDivisionCurveMain(param, divNum, pitch, ref list);
            }
            return false;
        }

        /// <summary>
        /// 分割計算を行う
        /// </summary>
        /// <param name="data">放射計算の計算ロジック</param>
        /// <param name="divNum">分割数</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="list">計算結果</param>
        /// <returns></returns>
        private static bool CalcDivisionCurveMain(StakeoutCurveOffsetLogic data, int divNum, Distance pitch, ref List<Coordinate> list)
        {
            // The start point comes from the zero-offset calculation the caller has just made.
            List<Coordinate> divisionResult = new List<Coordinate>();
            // 始点を格納する
            divisionResult.Add(data.CurveOffsetResult.CoordP1);

            // 途中の点を算出する
            Distance totalPitch = pitch;
            // The loop asks for divNum - 1 intermediate points at offsets pitch, 2·pitch and so
            // on. With arc 30 and pitch 10 the offsets are 10 and 20, which gives four points
            // together with the start and the end.
            for (int i = 0; i < divNum - 1; i++)
            {
                if (CalcStakeOutCurveOffsetMain(ref data, totalPitch, 0, 0) ==
                    Calculation.BasicCalc2D.Status.NormalEnd)
                {
                    // CoordCalc is the point at the current offset along the arc, set by the call
                    // just made.
                    divisionResult.Add(data.CurveOffsetResult.CoordCalc);
                    totalPitch += pitch;
                }
            }

            // 終点を格納する
            divisionResult.Add(data.CurveOffsetResult.CoordP2);

            // 結果のリスト表示
            list = divisionResult;
            // The end point is read from the last successful result. This method always returns
            // true, so only the earlier zero-offset calculation decides failure.
            return true;
        }

        /// <summary>
        /// 放射計算を行う処理
        /// </summary>
        /// <param name="data">放射計算の計算ロジック</param>
        /// <param name="offsetLength">オフセット（延長）</param>
        /// <param name="offsetWidth">オフセット（幅）</param>
        /// <param name="offsetHeight">オフセット（高さ）</param>
        /// <returns></returns>
        private static Calculation.BasicCalc2D.Status CalcStakeOutCurveOffsetMain(
            ref StakeoutCurveOffsetLogic data,
            Distance offsetLength, Distance offsetWidth, Distance offsetHeight)
        {
            // ErrorBadGeometry is returned when CurvePrmWay matches none of the four cases.
            var status = Calculation.BasicCalc2D.Status.ErrorBadGeometry;

            Calculation.CurveOffsetResult curveOffsetResult = null;
            // Each parameter way selects a GetCoordFromCurveOffset overload: start and end with
            // radius; start and end with two horizontal angles; start with two angles and radius;
            // or start with one angle, radius and arc length. Angles are passed through TurnHAngle
            // first.
            switch (data.CurvePrmWay)
            {
                case CurvePrmWay.StartFinish_Radius:
                    status = Calculation.BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate, data.CoordP2.Coordinate, (double)data.Radius,
                        offsetLength, offsetWidth, offsetHeight,
                        out curveOffsetResult);
                    break;

                case CurvePrmWay.Finish_HA:
                    status = Calculation.BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate, data.CoordP2.Coordinate,
                        Calculation.BasicCalc2D.TurnHAngle(data.HA1), Calculation.BasicCalc2D.TurnHAngle(data.HA2),
                        offsetLength, offsetWidth, offsetHeight,
                        out curveOffsetResult);
                    break;

                case CurvePrmWay.Radius_HA:
                    status = Calculation.BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate,
                        Calculation.BasicCalc2D.TurnHAngle(data.HA1), Calculation.BasicCalc2D.TurnHAngle(data.HA2),
                        (double)data.Radius, offsetLength, offsetWidth, offsetHeight,
                        out curveOffsetResult);
                    break;

                case CurvePrmWay.Radius_Length:
                    status = Calculation.BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate,
                        Calculation.BasicCalc2D.TurnHAngle(data.HA1),
                        (double)data.Radius, (double)data.ArcLength,
                        offsetLength, offsetWidth, offsetHeight,
                        out curveOffsetResult);
                    break;
            }

            // The stored result is replaced only on success. On failure CurveOffsetResult keeps
            // whatever result it held before.
            if (status == Calculation.BasicCalc2D.Status.NormalEnd && curveOffsetResult != null)
            {
                data.CurveOffsetResult = new Calculation.CurveOffsetResult(curveOffsetResult);
            }

            // 座標値を求める
            return status;
        }

        /// <summary>
        /// リスト座標を目標点に変換する
        /// </summary>
        /// <param name="list"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private List<StakeoutInfo> Convert(int divNum, List<Coordinate> list, bool mode)
        {
            // Group 1 is used when mode is true; otherwise the group number comes from the
            // coordinate control list, as in the circle view.
            int groupNo = 1;
            if (!mode)
            {
                // モードがメモリなら、最大番号＋１
                groupNo = StakeoutDivisionLineReferencePositionView.GetGroupNo(Data.DataCenter.CoordinateControlList.ListCC);
            }

            // The line view's ConvertMain builds and names the StakeoutInfo list from the
            // coordinates, divNum and the start and end point names.
            return
                StakeoutDivisionLineReferencePositionView.ConvertMain(list, divNum, false,
                Data.CoordP1.PointName, Data.CoordP2.PointName,
                mode, groupNo);
        }

        /// <summary>
        /// 記憶項目を保存する
        /// </summary>
        private void WriteStack()
        {
            // Saves the count and pitch into their histories, then reloads them so the next
            // selection list includes these values.
            ViewDivisionNum.WriteStack();
            ViewDivisionPitch.WriteStack();

            //計算クリック時の履歴取得
            ViewDivisionNum.ReadStack();
            ViewDivisionPitch.ReadStack();
        }

        /// <summary>
        /// イベントを設定する(ビューは作成する)
        /// </summary>
        public void SetEvent()
        {
            // Visibility is set from the current selection before the handler is attached. Pair
            // each call with UnSetEvent, because each call adds another subscription.
            if (ViewDivisionWay != null)
            {
                // 区分方法の制御を行う	
                divisionWay_CreateControl();
                ViewDivisionWay.SelectedChanged += divisionWaySelectedChanged;
            }
        }

        /// <summary>
        /// イベントを解除する
        /// </summary>
        public void UnSetEvent()
        {
            if (ViewDivisionWay != null)
            {
                ViewDivisionWay.SelectedChanged -= divisionWaySelectedChanged;
            }
        }

        /// <summary>
        /// 選択項目イベント
        /// </summary>
        /// <param name="item"></param>
        public async override Task OnSetStackItems(SelectItemData item)
        {
            // The chosen history item goes to the selected count or pitch view; any other
            // selection ignores it.
            if (SelItem == ViewDivisionNum)
            {
                await ViewDivisionNum.SetStackItem(item);
            }
            else if (SelItem == ViewDivisionPitch)
            {
                await ViewDivisionPitch.SetStackItem(item);
            }
        }
    }
}
