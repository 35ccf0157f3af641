/*
 * Builds the settings screen for a stakeout offset (length along the line, side, and perpendicular
 * width) and computes the stake point from it. OnInitialzeView fills the controls from the saved
 * StakeoutLineOffsetPrmIO and from the shared BaseStakeoutOffsetLogic. GetViewData writes them
 * back to both. DoWork then calls CalcStakeOutOffset, which picks the line or curve calculation
 * from DataType and stores the result on the logic object. That coordinate is then wrapped in a
 * StakeoutInfo. The width is held as one signed distance, where positive means right. The
 * 3D-height option is turned off when a needed point height is missing or the set-up station has
 * no height.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打座標計算パラメータの画面
    /// </summary>
    public class StakeoutOffsetPrmView : BaseReferencePositionView
    {
        /// <summary>
        /// データ取得用の変数
        /// </summary>
        private BaseStakeoutOffsetLogic Data { get; set; }

        /// <summary>
        /// 画面構築
        /// </summary>
        /// <param name="data"></param>
        public StakeoutOffsetPrmView(BaseStakeoutOffsetLogic data)
        {
            Data = data;
            // Only the controls are built here. Their values are filled in later, when the
            // framework calls OnInitialzeView.
            Initalize();
        }
        /// <summary>
        /// 画面構築
        /// </summary>
        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.StakeoutOffset_OffsetPrmTitle;

            ViewLength = new ViewDistance();
            ViewLength.TextMain = Properties.Resources.SurveyLineOffset_OffsetLength;
            ViewLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The length history is kept under a fixed key, with no data center passed in.
            ViewLength.StackPath = StackTool.GetStackPath(null,@"LineOffset\Length");
            ViewList.Add(ViewLength);

            ViewRightLeft = new ViewRightLeft();
            ViewRightLeft.TextMain = Properties.Resources.StakeoutOffset_WidthRL;
            ViewList.Add(ViewRightLeft);

            ViewWidth = new ViewDistance();
            ViewWidth.TextMain = Properties.Resources.SurveyLineOffset_OffsetWidth;
            // The width is entered as a magnitude only, from 0 to 9999.99. The sign comes from the
            // ViewRightLeft control that precedes it in the list.
            ViewWidth.Min = Distance.Zero;
            ViewWidth.Max = (Distance)9999.99;
            ViewWidth.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewWidth.StackPath = StackTool.GetStackPath(null,@"LineOffset\Width");
            ViewList.Add(ViewWidth);

            // When checked, this becomes Dimention_3D on the logic object; when unchecked,
            // Dimention_2D.
            ViewDimention = new ViewBool();
            ViewDimention.TextMain = Properties.Resources.StakeoutOffset_DiffHeightInput;
            ViewList.Add(ViewDimention);

            // When set, the second point's Z is replaced by the first point's Z before the
            // calculation (see the GetCoordP2 overloads).
            ViewP1HeightConst = new ViewBool();
            ViewP1HeightConst.TextMain = Properties.Resources.StakeoutOffset_P1HeightConst;
            ViewList.Add(ViewP1HeightConst);
        }

        /// <summary>
        /// 見通し距離
        /// </summary>
        public ViewDistance ViewLength { get; private set; }
        /// <summary>
        /// 直線から左右
        /// </summary>
        public ViewRightLeft ViewRightLeft { get; private set; }
        /// <summary>
        /// 直角距離
        /// </summary>
        public ViewDistance ViewWidth { get; private set; }
        /// <summary>
        /// 杭の高さ計算
        /// </summary>
        public ViewBool ViewDimention { get; private set; }
        /// <summary>
        /// 高さ一定
        /// </summary>
        public ViewBool ViewP1HeightConst { get; private set; }
        /// <summary>
        /// 杭の座標
        /// </summary>
        public StakeoutInfo StakeoutInfo { get; private set; }

        /// <summary>
        /// 処理
        /// </summary>
        public bool DoWork(bool flag)
        {
            //入力データをセット
            var data = this.Data;
            // A null logic object skips everything and falls through to return false.
            if (data != null)
            {
                //画面から入力データを取得
                this.GetViewData(ref data);

                //画面の入力データを記憶させる
                this.WriteStack();

                //計算
                Coordinate coord = new Coordinate();
                // The stake coordinate is filled only on a General result. The height offset
                // passed here is always zero.
                BasicCalc2D.Status result = CalcStakeOutOffset(ref data, data.OffsetLength, data.OffsetWidth, Distance.Zero, ref coord);
                switch (result)
                {
                    case BasicCalc2D.Status.General:
                        //杭の座標
                        SurveyCoordinate resCoord = new SurveyCoordinate(coord);
                        // When flag is set, the stake gets a name: DefaultPointName if it has one,
                        // otherwise the SO resource text. GetUniquePointName then makes that name
                        // unique for this stakeout type.
                        if (flag)
                        {
                            string pointName = !string.IsNullOrEmpty(data.DefaultPointName) ?
                                data.DefaultPointName : Properties.Resources.CommonCoordType_SO;
                            //ポイント名が重複していないか取る
                            resCoord.PointName = StakeoutTools.GetUniquePointName(data.DataCenter, pointName, CoordinateControl.StakeoutType.StakeoutOffset);
                        }
                        else
                        {
                            // Without the flag, the point is left unnamed.
                            resCoord.PointName = string.Empty;
                        }
                            
                        //杭に打つ情報をセット
                        this.StakeoutInfo = new StakeoutInfo(resCoord, CoordinateControl.StakeoutType.StakeoutOffset);

                        return true;
                    // ErrorHearPin means the curve calculation could not place the stake on the
                    // curve. CalcStakeOutCurveOffsetMain still stores the curve result in this
                    // case, but the stake is not accepted.
                    case BasicCalc2D.Status.ErrorHearPin:
                        //曲線計算:曲線上に杭が配置できないときのメッセージ
                        MesBox.ShowWarning(Properties.Resources.StakeoutOffsetMessage_CurveResultsHearPinError);
                        return false;
                    default:
                        //計算失敗
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                        // Any other non-General status, including ErrorBadGeometry for a curve
                        // mode not handled below, shows the generic calculation-failed warning.
                        return false;
                }
            }

            return false;
        }
        #region public override void OnGetViewData()
        /// <summary>
        /// 画面データを取得
        /// </summary>
        private void GetViewData(ref BaseStakeoutOffsetLogic data)
        {
            if (data != null)
            {
                //読み込み
                StakeoutLineOffsetPrmIO prm = new StakeoutLineOffsetPrmIO();
                // The saved parameters are loaded first, so fields not set below keep their stored
                // values when Write runs.
                prm.Read();

                //設定保存用
                prm.Length = data.OffsetLength = this.ViewLength.Item;
                // The signed width is built from the side and the magnitude. For example, Left
                // with 2.5 gives -2.5, and Right with 2.5 gives 2.5.
                prm.Width = data.OffsetWidth = this.ViewRightLeft.Item == RightLeft.Right ? 
                    this.ViewWidth.Item : Distance.MinusOne * this.ViewWidth.Item;
                // The checkbox maps to Dimention_3D when true and to Dimention_2D when false.
                prm.Dimention = data.Dimention = this.ViewDimention.Item ? Dimention.Dimention_3D : Dimention.Dimention_2D;
                prm.P1HeightConst = data.P1HeightConst = this.ViewP1HeightConst.Item;
                prm.Write();
            }
        }
        /// <summary>
        /// 画面情報を記憶させる
        /// </summary>
        private void WriteStack()
        {
            // The current length and width are pushed to their history stacks, then both stacks
            // are read back into their controls.
            this.ViewLength.WriteStack();
            this.ViewWidth.WriteStack();
            this.ViewLength.ReadStack();
            this.ViewWidth.ReadStack();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            var data = this.Data;
            if (data != null)
            {
                //読み込み
                StakeoutLineOffsetPrmIO prm = new StakeoutLineOffsetPrmIO();
                // The length is restored from the saved parameters. Width, dimension and
                // height-constant come from the logic object.
                prm.Read();

                var dataCenter = Data.DataCenter;
                this.ViewLength.Item = data.OffsetLength = prm.Length;
                // The signed width is split back into side and magnitude. For example, -2.5 gives
                // Left and 2.5. Zero counts as Right.
                this.ViewRightLeft.Item = (double)data.OffsetWidth >= 0 ?
                    RightLeft.Right : RightLeft.Left;
                this.ViewWidth.Item = (Distance)Math.Abs((double)data.OffsetWidth);
                // The checkbox is checked only when the logic object is set to Dimention_3D.
                ViewDimention.Item = (data.Dimention == Dimention.Dimention_3D) ? true : false;
                ViewP1HeightConst.Item = data.P1HeightConst;

                //測量5-5-7_杭打おくり、杭打で機械点のみ有りの場合３DにBOOLが設定されてしまう対応。
                var setupDemension = IsStationSetupDimention(dataCenter);
                //Ⅱ測量9-7_複数杭を杭打で配置するとき、B-P1設定とB-P2設定の立上り・下りが有りと無しでは計算機能として違うので
                //P1P2とも有りの場合だけ計算機能を使用可にして片方無しの場合は使用不可で3D計算で計算できるようにする
                if ((IsP1P2CoordZHasValue(data) == false) || 
                    setupDemension == false)
                {
                    // Unchecking and disabling both controls forces a 2D calculation. The early
                    // return skips the rest of initialization.
                    ViewDimention.Item = false;
                    ViewDimention.Enabled = false;
                    ViewP1HeightConst.Enabled = false;
                    return;
                }
            }
        }

        /// <summary>
        /// 杭打左右の計算でB-P1設定とB-P2設定の両方に設定高さ有無によって2次元扱いにする判定用として
        /// P1P2両方に設定高さが有る場合はtrue,どちらかに設定高さが無い場合を含めて片方無ならfalseを返します。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsP1P2CoordZHasValue(BaseStakeoutOffsetLogic data)
        {
            //L-L,C-L
            if (data.DataType == BaseStakeoutOffsetLogic.Data_Type.Line)
            {
                // A null point is skipped and does not count as missing a height. A point that
                // exists but has no Z makes the result false.
                if (data.CoordP1 != null) if (data.CoordP1.Coordinate.Z.HasValue == false) return false;
                if (data.CoordP2 != null) if (data.CoordP2.Coordinate.Z.HasValue == false) return false;
                // Line data passes when every point that exists has a Z. This includes the case
                // where both points are null.
                return true;// ok!
            }
            // Circle
            else if (data.DataType == BaseStakeoutOffsetLogic.Data_Type.Curve)
            {
                // Curve data is cast to StakeoutCurveOffsetLogic to read CurvePrmWay. Which points
                // must have a height depends on how the curve is defined.
                switch ((data as StakeoutCurveOffsetLogic).CurvePrmWay)
                {
                    //C-L
                    case CurvePrmWay.StartFinish_Radius:
                        // When the curve is defined by start, end and radius, both points need a
                        // height.
                        if (data.CoordP1 != null) if (data.CoordP1.Coordinate.Z.HasValue == false) return false;
                        if (data.CoordP2 != null) if (data.CoordP2.Coordinate.Z.HasValue == false) return false;
                        return true;// ok!
                    // These three curve definitions check only the first point's height.
                    case CurvePrmWay.Finish_HA:
                    case CurvePrmWay.Radius_HA:
                    case CurvePrmWay.Radius_Length:
                        if (data.CoordP1 != null) if (data.CoordP1.Coordinate.Z.HasValue == false) return false;
                        return true;// ok!
                }
            }
            // Any other data type, or any curve definition not listed, is treated as having no
            // usable height.
            return false;
        }
        /// <summary>
        /// 設置が機械点同様の杭打設定なので取得
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        private static bool? IsStationSetupDimention(DataCenter dataCenter)
        {
            // A missing data center, a missing station, or a station whose setup is not done gives
            // null, meaning unknown.
            if (dataCenter == null || dataCenter.CurrentStation == null || dataCenter.CurrentStation.SetupDone == false)
            {
                return null;
            }
            // Once the station is set up, the result is true when the instrument coordinate has a
            // Z and false when it does not.
            return dataCenter.CurrentStation.InstrumentCoordinate.Z.HasValue;
        }
        /// <summary>
        /// 画面データを取得し記憶
        /// </summary>
        public override void OnGetViewData()
        {
            var data = this.Data;
            this.GetViewData(ref data);
        }
        /// <summary>
        /// ファンクションボタンを押した際に処理
        /// </summary>
        /// <param name="item"></param>
        public override async System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // A history item picked from a function button is applied to whichever distance field
            // is selected. Other selections ignore it.
            if(this.SelItem == ViewLength)
            {
                await this.ViewLength.SetStackItem(item);
            }
            else if(this.SelItem == ViewWidth)
            {
                await this.ViewWidth.SetStackItem(item);
            }
        }
        #endregion //public override void OnGetViewData()

        #region internal static BasicCalc2D.Status CalcStakeOutOffset(ref BaseStakeoutOffsetLogic data, Distance offsetLength, Distance offsetWidth, Distance offsetHeight, ref Coordinate stakeoutCoordinate)
        /// <summary>
        /// 杭打オフセット計算
        /// </summary>
        internal static BasicCalc2D.Status CalcStakeOutOffset(ref BaseStakeoutOffsetLogic data, Distance offsetLength, Distance offsetWidth, Distance offsetHeight,
            ref Coordinate stakeoutCoordinate)
        {
            //calculation
            BasicCalc2D.Status result = BasicCalc2D.Status.General;
            //line
            if (data.DataType == BaseStakeoutOffsetLogic.Data_Type.Line)
            {
                var lData = data as StakeoutLineOffsetLogic;
                // The length and width used here are read from the line logic object.
                result = CalcStakeOutLineOffsetMain(ref lData, lData.OffsetLength, lData.OffsetWidth, offsetHeight);
                //stakeoutCoordinate
                if (result == BasicCalc2D.Status.General)
                {
                    // The result coordinate is copied out only on success. Otherwise the caller's
                    // coordinate is left unchanged.
                    stakeoutCoordinate = lData.LineOffsetResult.CoordCalc;
                }
            }
            //curve
            else if (data.DataType == BaseStakeoutOffsetLogic.Data_Type.Curve)
            {
                var cData = data as StakeoutCurveOffsetLogic;
                result = CalcStakeOutCurveOffsetMain(ref cData, cData.OffsetLength, cData.OffsetWidth, offsetHeight);
                //stakeoutCoordinate
                if (result == BasicCalc2D.Status.General)
                {
                    // The curve result's CoordCalc is copied out only on success. An ErrorHearPin
                    // result is stored on the logic object but not returned here.
                    stakeoutCoordinate = cData.CurveOffsetResult.CoordCalc;
                }
            }

            // Stays General when DataType is neither Line nor Curve, in which case the output
            // coordinate is left untouched.
            return result;
        }
        #endregion

        #region line offset
        /// <summary>
        /// 直線計算の計算メイン
        /// </summary>
        /// <param name="data"></param>
        private static BasicCalc2D.Status CalcStakeOutLineOffsetMain(ref StakeoutLineOffsetLogic data,
            Distance length, Distance width, Distance height)
        {
            //calc
            BasicCalc2D.Status result;
            Coordinate resCoord = new Coordinate();
            Coordinate coordP2 = new Coordinate();
            //Start,End
            GetCoordP2(data, ref coordP2);
            //Start-> End
            if (data.ReferencePositionType == ReferencePositionType.StartPoint)
            {
                // From the start point: the origin is CoordP1, and the offsets are applied with
                // their signs as given.
                result = BasicCalc2D.GetCoordFromOffset(data.CoordP1.Coordinate, coordP2, length, width, height, out resCoord);
            }
            //In the case of calculating from End, calculate back from End to Start
            else
            {
                // From the end point: the origin is CoordP2, the second point is the start point,
                // and the length and width signs are flipped. For example, a length of 10 and a
                // width of 2 are passed as -10 and -2.
                result = BasicCalc2D.GetCoordFromOffset(data.CoordP2.Coordinate, coordP2,
                    Distance.MinusOne * length,
                    Distance.MinusOne * width,
                    height, out resCoord);
            }
            //calc result bad
            if (result != BasicCalc2D.Status.General)
            {
                // On failure, LineOffsetResult is left as it was.
                return result;
            }
            //calc result
            data.LineOffsetResult = new LineOffsetResult();
            // A new result object is created for each successful run, so no earlier result is
            // shared.
            data.LineOffsetResult.CoordCalc = resCoord;

            return result;
        }
        /// <summary>
        /// 終点座標取得
        /// </summary>
        /// <param name="data"></param>
        /// <param name="coordP2"></param>
        private static void GetCoordP2(StakeoutLineOffsetLogic data, ref Coordinate coordP2)
        {
            Coordinate coordP1;
            //Start->End
            if (data.ReferencePositionType == ReferencePositionType.StartPoint)
            {
                // Start reference: the direction runs from CoordP1 to CoordP2.
                coordP1 = data.CoordP1.Coordinate;
                coordP2 = data.CoordP2.Coordinate;
            }
            //End->Start
            else
            {
                // End reference: the roles are swapped, and the start point becomes the second
                // point.
                coordP1 = data.CoordP2.Coordinate;
                coordP2 = data.CoordP1.Coordinate;
            }
            //The height of the start point is constantly
            if (data.P1HeightConst)
            {
                // Only Z is replaced, with the height of whichever point is first in this
                // direction. N and E of the second point stay as they were.
                coordP2 = new Coordinate(
                        (double)coordP2.N, (double)coordP2.E, (double)coordP1.Z);
            }
        }
        #endregion

        #region curve offset
        /// <summary>
        /// 曲線計算の計算メイン
        /// </summary>
        /// <param name="data"></param>
        internal static BasicCalc2D.Status CalcStakeOutCurveOffsetMain(ref StakeoutCurveOffsetLogic data,
            Distance offsetLength, Distance offsetWidth, Distance offsetHeight)
        {
            //calc
            BasicCalc2D.Status result = BasicCalc2D.Status.ErrorBadGeometry;
            // The status starts as ErrorBadGeometry, so a CurvePrmWay value not handled below
            // returns that status with no result stored.
            CurveOffsetResult curveOffsetResult = null; 
            Coordinate coordP2 = new Coordinate();
            switch (data.CurvePrmWay)
            {
                //B-P1 B-P2 B-R
                case CurvePrmWay.StartFinish_Radius:
                    //Start,End
                    GetCoordP2(data, ref coordP2);
                    // Start, end and radius: the curve passes through both points with the given
                    // radius.
                    result = BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate, coordP2, (double)data.Radius,
                        offsetLength, offsetWidth, offsetHeight, out curveOffsetResult);
                    break;
                //B-P1 B-P2 B-A1 B-A2
                case CurvePrmWay.Finish_HA:
                    //Start,End
                    GetCoordP2(data, ref coordP2);
                    // Start and end with two angles: each angle is passed through TurnHAngle
                    // before use.
                    result = BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate, coordP2, BasicCalc2D.TurnHAngle(data.HA1), BasicCalc2D.TurnHAngle(data.HA2),
                        offsetLength, offsetWidth, offsetHeight, out curveOffsetResult);
                    break;
                //B-P1 B-R
                case CurvePrmWay.Radius_HA:
                    // Start point with two angles and a radius: no second point is used.
                    result = BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate, BasicCalc2D.TurnHAngle(data.HA1), BasicCalc2D.TurnHAngle(data.HA2), (double)data.Radius,
                        offsetLength, offsetWidth, offsetHeight, out curveOffsetResult);
                    break;
                //B-P1 B-R B-L;
                case CurvePrmWay.Radius_Length:
                    // Start point with one angle, a radius and an arc length.
                    result = BasicCalc2D.GetCoordFromCurveOffset(data.CoordP1.Coordinate, BasicCalc2D.TurnHAngle(data.HA1), (double)data.Radius, (double)data.ArcLength,
                        offsetLength, offsetWidth, offsetHeight, out curveOffsetResult);
                    break;
            }
            //calc result
            if (result == BasicCalc2D.Status.General && curveOffsetResult != null)
            {
                // A copy of the calculated result is stored, so the logic object does not keep the
                // instance returned by the calculation.
                data.CurveOffsetResult = new CurveOffsetResult(curveOffsetResult);
            }
            //杭配置エラーとしては結果は正常であるので余分にチェックを対応の余裕を持たせて判定
            else if (result == BasicCalc2D.Status.ErrorHearPin && curveOffsetResult != null)
            {
                // The result is also stored on ErrorHearPin, because a curve result exists even
                // when the stake cannot be placed on the curve.
                data.CurveOffsetResult = new CurveOffsetResult(curveOffsetResult);
            }

            return result;
        }
        /// <summary>
        /// 終点座標を取得
        /// </summary>
        /// <param name="data"></param>
        /// <param name="coordP2"></param>
        private static void GetCoordP2(StakeoutCurveOffsetLogic data, ref Coordinate coordP2)
        {
            //The second point is CP. The second point is a fixed height to use the height of the first point.
            if (data.P1HeightConst)
            {
                // The second point keeps its N and E but takes the first point's Z. The direction
                // is always from CoordP1 here, whatever the reference position.
                coordP2 = new Coordinate(
                        (double)data.CoordP2.Coordinate.N, (double)data.CoordP2.Coordinate.E, (double)data.CoordP1.Coordinate.Z);
            }
            //その他
            else
            {
                coordP2 = data.CoordP2.Coordinate;
            }
        }
        #endregion

    }
}
