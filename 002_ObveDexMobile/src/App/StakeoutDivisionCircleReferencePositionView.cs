/*
 * Builds and runs the input screen for dividing a circle into stakeout points. The constructor
 * fills ViewList with a centre-point view, then views for the radius, the division method, the
 * division count and the pitch. SelectWayCoord decides whether the centre-point view takes a
 * measurement or a design coordinate. OnInitialzeView copies the logic object's values into the
 * views, and GetViewData copies them back and saves them through StakeoutDivisionPrmIO. DoWork
 * runs GetViewData, CheckInputData, WriteStack and Calc in that order, and Calc stores the
 * resulting StakeoutInfo list on the logic object. SetEvent sets which of the count and pitch
 * views is visible and keeps it matched to the selected method.
 */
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
    public class StakeoutDivisionCircleReferencePositionView : BaseReferencePositionView
    {
        #region メソッド・プロパティ
        /// <summary>
        /// Logic object shared with the caller. Values read from the views are written into it, and
        /// the computed StakeoutInfos are stored on it.
        /// </summary>
        private StakeoutDivisionCircleLogic Data { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected StakeoutDivisionCircleReferencePositionView() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public StakeoutDivisionCircleReferencePositionView(StakeoutDivisionCircleLogic data)
        {
            // Data is assigned first. SelectWayCoord then decides which centre-point view
            // Initialize creates, so after this constructor only one of ViewPoint1Msr and
            // ViewPoint1Coord is set, and every later read checks the same flag.
            Data = data;
            Initialize(data.DataCenter, data.SelectWayCoord);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="type"></param>
        private void Initialize(DataCenter dataCenter, BaseReferncePositionData.DefSelectWayCoord type)
        {
            // ViewList is rebuilt here. The Add calls below put the entries in this order: centre
            // point, radius, division method, count, pitch.
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.StakeoutDivisionTitle;
            LayoutType = LayoutType.Normal;

            // Survey mode takes the centre from a measured value (ViewRawData) and sets no history
            // path. Any other mode takes a design coordinate, whose history path is built with
            // dataCenter.
            if (type == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                //ViewRawDataのビューを作成
                ViewPoint1Msr = new ViewRawData();
                ViewPoint1Msr.TextMain = Resources.StakeoutDivision_CircleCoord;
                ViewList.Add(ViewPoint1Msr);
            }
            else
            {
                //設計座標のビューを作成
                ViewPoint1Coord = new ViewSurveyCoordinate(dataCenter);
                ViewPoint1Coord.TextMain = Resources.StakeoutDivision_CircleCoord;
                ViewPoint1Coord.StackPath = StackTool.GetStackPath(dataCenter, @"Division\CenterPoint");
                ViewList.Add(ViewPoint1Coord);
            }
            //ビューを作成
            ViewRadius = new ViewDistance();
            ViewRadius.TextMain = Resources.CommonRoad_Radius;
            // The radius is limited to the range 0.01 to 999.99.
            ViewRadius.Min = 0.01;
            ViewRadius.Max = 999.99;
            ViewRadius.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The radius, count and pitch paths are where WriteStack saves values. OnSetStackItems
            // feeds selected entries back into these views.
            ViewRadius.StackPath = StackTool.GetStackPath(null, @"Division\Radius");
            ViewList.Add(ViewRadius);

            //ビューを作成
            ViewDivisionWay = new StakeoutDivisionLineReferencePositionView.ViewPointNumDefinition();
            // The method selector is the nested type from the line view. Its Item is a
            // BaseStakeoutDivisionLogic.Division_Way value, and divisionWay_CreateControl switches
            // on it.
            ViewDivisionWay.TextMain = Resources.StakeoutDivision_DivisionWay;
            ViewList.Add(ViewDivisionWay);

            //ビューを作成
            ViewDivisionNum = new ViewInt();
            ViewDivisionNum.TextMain = Resources.StakeoutDivision_DivisionNum;
            // The division count must be between 2 and 100.
            ViewDivisionNum.Min = 2;
            ViewDivisionNum.Max = 100;
            ViewDivisionNum.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewDivisionNum.StackPath = StackTool.GetStackPath(null, @"Division\CurveNum");
            ViewList.Add(ViewDivisionNum);

            //ビューを作成
            ViewDivisionPitch = new ViewDistance();
            ViewDivisionPitch.TextMain = Resources.StakeoutDivision_DivisionPitch;
            ViewDivisionPitch.Min = 0.01;
            ViewDivisionPitch.Max = 999.99;
            ViewDivisionPitch.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The pitch history path Division\CurvePitch is the same one the curve division view
            // uses, so the two screens share pitch history.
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
                // Any exception from the visibility update is shown in a message box, so it does
                // not escape the event handler.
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
            // Exactly one of the count and pitch views is shown. A value outside the two cases
            // leaves both visibilities unchanged.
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

        #region プロパティ
        /// <summary>
        /// 開始座標1のビュー（測定値）
        /// </summary>
        public ViewRawData ViewPoint1Msr { get; private set; }
        /// <summary>
        /// 開始座標1のビュー（直接入力）
        /// </summary>
        public ViewSurveyCoordinate ViewPoint1Coord { get; private set; }
        /// <summary>
        /// 区分方法のビュー
        /// </summary>
        public StakeoutDivisionLineReferencePositionView.ViewPointNumDefinition ViewDivisionWay { get; private set; }
        /// <summary>
        /// 半径
        /// </summary>
        public ViewDistance ViewRadius { get; private set; }
        /// <summary>
        /// 分割数のビュー
        /// </summary>
        public ViewInt ViewDivisionNum { get; private set; }
        /// <summary>
        /// 分割ピッチのビュー
        /// </summary>
        public ViewDistance ViewDivisionPitch { get; set; }
        #endregion

        /// <summary>
        /// 描画されているビューを元に算出を行う
        /// </summary>
        public bool DoWork(bool mode)
        {
            // param refers to the same object as Data, so the ref calls below both read and update
            // Data.
            var param = Data;
            GetViewData(ref param);
            if (CheckInputData(ref param))
            {
                // History is written only after the input passes validation, so rejected values
                // are not stored.
                WriteStack();
                return Calc(mode);
            }
            return false;
        }

        /// <summary>
        /// ビューのデータを取得する
        /// </summary>
        /// <param name="data"></param>
        private void GetViewData(ref StakeoutDivisionCircleLogic data)
        {
            // The stored parameters are read first. The four division values are then overwritten
            // and written back, so the prm object starts from the saved state.
            StakeoutDivisionPrmIO prm = new StakeoutDivisionPrmIO();
            prm.Read();
            if (data != null)
            {
                // Each chained assignment copies the view value into both the logic object and the
                // stored parameters. The count and pitch go into the CircleDivision fields, which
                // the curve view writes as well.
                prm.DivisionWay = Data.DivisionWay = ViewDivisionWay.Item;
                prm.CircleDivisionNum = Data.DivisionNum = ViewDivisionNum.Item;
                prm.CircleDivisionPitch = Data.DivisionPitch = ViewDivisionPitch.Item;
                prm.Radius = Data.Radius = ViewRadius.Item;

                prm.Write();

                // 座標値の設定
                if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    // Only the coordinate source that matches SelectWayCoord is read, because
                    // Initialize created only that view.
                    data.RawDataP1 = ViewPoint1Msr.Item;
                }
                else
                {
                    data.CoordP1 = ViewPoint1Coord.Item;
                }
            }
        }

        /// <summary>
        /// データのチェックと座標値の計算
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool CheckInputData(ref StakeoutDivisionCircleLogic data)
        {
            // 座標値の確認と計算
            if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                // In Survey mode the measurement must pass the check, and then a centre coordinate
                // is computed from it using the view's label. If that computation returns false,
                // CoordP1 keeps its previous value and the checks continue.
                if (!ReferencePotionTool.CheckMeasurePoint(data.RawDataP1))
                {
                    return false;
                }

                SurveyCoordinate coord = data.CoordP1;
                if (ReferencePotionTool.CalcMeasuredPointCoord(data.DataCenter, data.RawDataP1, ViewPoint1Msr.TextMain, ref coord))
                {
                    data.CoordP1 = coord;
                }
            }
            else
            {
                data.CoordP1 = ViewPoint1Coord.Item;
                // In design mode the coordinate is read again from the view, and the input is
                // rejected if the selected coordinate fails the check.
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                {
                    return false;
                }
            }
            // 分割ピッチの設定値が円周を超えた場合、処理を中止する
            if (data.DivisionWay == BaseStakeoutDivisionLogic.Division_Way.Pitch &&
                (2.0 * System.Math.PI) * data.Radius < (double)data.DivisionPitch)
            {
                // Pitch mode is rejected when the pitch is longer than the full circumference 2πr.
                // For example, radius 10 gives about 62.83, so a pitch of 70 stops here with the
                // over-pitch warning.
                MesBox.ShowWarning(Properties.Resources.CommonMessage_OverPitch);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 計算処理
        /// </summary>
        /// <returns></returns>
        private bool Calc(bool mode)
        {
            // The flag has three states because the pitch calculation returns null when the pitch
            // is too long. The count calculation only ever returns true or false.
            bool? calcResultFlg = false;

            List<Coordinate> list = null;
            if (Data.DivisionWay == BaseStakeoutDivisionLogic.Division_Way.Division)
            {
                // 分割数で指定の場合
                calcResultFlg = CalcCircleNum(ref list);
            }
            else
            {
                // ピッチで指定の場合
                calcResultFlg = CalcCirclePitch(ref list);
            }

            // null gives the over-pitch warning and returns false. false or a missing list gives
            // the calculation-failed warning and falls through to return false. true converts the
            // points and stores them.
            if (calcResultFlg == null)
            {
                //分割ピッチ・中心線長を超過する
                MesBox.ShowWarning(Properties.Resources.CommonMessage_OverPitch);
                return false;
            }
            else if (calcResultFlg == false || list == null)
            {
                // 計算結果に問題がある場合、計算失敗のメッセージを表示する
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
            }
            else
            {
                // 計算成功　入力データが変わっていること確認
                List<StakeoutInfo> stakeoutInfos = Convert(list, mode);
                if (stakeoutInfos != null)
                {
                    Data.StakeoutInfos = stakeoutInfos;

                    // StakeoutInfos has already been replaced before this limit check. A result of
                    // more than 100 points therefore stays on Data even though false is returned.
                    if (stakeoutInfos.Count > 100)
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CalcPointOver100Points);
                        return false;
                    }
                }
            }
            // Only a true flag counts as success; null and false both return false.
            return calcResultFlg == true;
        }

        /// <summary>
        /// 分割数での円分割計算を行う
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool CalcCircleNum(ref List<Coordinate> list)
        {
            // Uses the centre in CoordP1, which CheckInputData set, with the radius and count
            // copied from the views.
            return CalcDivisionCircleMain(Data.CoordP1.Coordinate, Data.Radius, Data.DivisionNum, ref list);
        }

        /// <summary>
        /// 円分割計算（分割点数）
        /// </summary>
        /// <param name="center">円（起点）の中心座標</param>
        /// <param name="radius">円の半径</param>
        /// <param name="divNum">分割点数</param>
        /// <param name="list">分割点の座標リスト</param>
        /// <returns></returns>
        private static bool CalcDivisionCircleMain(Coordinate center, Distance radius, int divNum, ref List<Coordinate> list)
        {
            // The result is accepted only on NormalEnd. Any other status leaves list untouched and
            // returns false.
            var result = new Common.Calculation.DivisionResult();
            if (Calculation.BasicCalc2D.CalcCurveDivision(center, radius, divNum, out result) ==
                    Calculation.BasicCalc2D.Status.NormalEnd)
            {
                GetDivisionResults(result, ref list);
                return true;
            }
            return false;
        }

        /// <summary>
        /// DivisionResultからリストを取得する
        /// </summary>
        /// <param name="divisionResult"></param>
        /// <param name="list"></param>
        private static void GetDivisionResults(Common.Calculation.DivisionResult divisionResult, ref List<Coordinate> list)
        {
            // list is replaced with a new list that holds the division points in the order of
            // DivisionPtArray.
            list = new List<Coordinate>();
            for (int i = 0; i < divisionResult.DivisionPtArray.Length; i++)
            {
                list.Add(divisionResult.DivisionPtArray[i]);
            }
        }

        /// <summary>
        /// ピッチでの円分割計算を行う
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool? CalcCirclePitch(ref List<Coordinate> list)
        {
            // Works like CalcCircleNum but passes the pitch, which selects the pitch overload of
            // CalcCurveDivision.
            return CalcDivisionCirclePitchMain(Data.CoordP1.Coordinate, Data.Radius, Data.DivisionPitch, ref list);
        }

        /// <summary>
        /// 円分割計算（ピッチ）
        /// </summary>
        /// <param name="center">円（起点）の中心座標</param>
        /// <param name="radius">円の半径</param>
        /// <param name="pitch">分割ピッチ</param>
        /// <param name="list">分割点の座標リスト</param>
        /// <returns>true:計算成功、false:計算失敗、null:分割ピッチ・中心線長を超過する</returns>
        private static bool? CalcDivisionCirclePitchMain(Coordinate center, Distance radius, Distance pitch, ref List<Coordinate> list)
        {
            var result = new Common.Calculation.DivisionResult();
            if (Calculation.BasicCalc2D.CalcCurveDivision(center, radius, pitch, out result) ==
                    Calculation.BasicCalc2D.Status.NormalEnd)
            {
                GetDivisionResults(result, ref list);
                return true;
            }

            // After a failed calculation, null marks a pitch longer than half the circumference
            // πr. For example, radius 10 gives about 31.42, so a pitch of 40 returns null, while a
            // shorter pitch returns false.
            if ((radius * System.Math.PI) < pitch)
            {
                //分割ピッチ・中心線長を超過する
                return null;
            }

            return false;
        }

        /// <summary>
        /// リスト座標を目標点に変換する
        /// </summary>
        /// <param name="list"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private List<StakeoutInfo> Convert(List<Coordinate> list, bool mode)
        {
            if (list != null)
            {
                // Group 1 is used when mode is true. Otherwise the group number is taken from the
                // coordinate control list.
                int groupNo = 1;
                if (!mode)
                {
                    // モードがメモリなら、最大番号＋１
                    groupNo = StakeoutDivisionLineReferencePositionView.GetGroupNo(Data.DataCenter.CoordinateControlList.ListCC);
                }

                List<StakeoutInfo> stakeoutInfos = new List<StakeoutInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    var coord = Util.Find(list, i);
                    StakeoutInfo stakeoutInfo = new StakeoutInfo(coord, CoordinateControl.StakeoutType.StakeoutDivision);
                    // The point name is built from the shared name resource, the group number and
                    // the index i + 1, so numbering starts at 1.
                    stakeoutInfo.TargetCoordinate.PointName = StakeoutDivisionLineReferencePositionView.GetPointName(
                            mode, Properties.Resources.StakeoutDivision_PointName, groupNo, i + 1);
                    // Every generated point starts out checked.
                    stakeoutInfo.Checked = true;
                    stakeoutInfos.Add(stakeoutInfo);
                }
                return stakeoutInfos;
            }
            // A null list returns null, and Calc then stores nothing.
            return null;
        }

        /// <summary>
        /// 記憶項目を保存する
        /// </summary>
        private void WriteStack()
        {
            // Each history-enabled view saves its current value and then reloads its history, so
            // the next selection list includes the value just used.
            ViewDivisionPitch.WriteStack();
            ViewRadius.WriteStack();
            ViewDivisionNum.WriteStack();
            ViewDivisionPitch.WriteStack();

            //計算クリック時の履歴取得
            ViewDivisionPitch.ReadStack();
            ViewRadius.ReadStack();
            ViewDivisionNum.ReadStack();
            ViewDivisionPitch.ReadStack();
        }

        /// <summary>
        /// ビューを描画するときに呼ばれる処理
        /// ※ビューの値に設定する
        /// </summary>
        public override void OnInitialzeView()
        {
            // Copies the logic object's values into the views. Nothing is set when Data is null,
            // as it is after the protected constructor.
            var data = Data;
            if (data != null)
            {
                ViewRadius.Item = data.Radius;
                ViewDivisionNum.Item = data.DivisionNum;
                ViewDivisionPitch.Item = data.DivisionPitch;
                ViewDivisionWay.Item = data.DivisionWay;

                // 座標値の設定
                if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    ViewPoint1Msr.Item = data.RawDataP1;
                }
                else
                {
                    ViewPoint1Coord.Item = data.CoordP1;
                }
            }
        }

        /// <summary>
        /// ビューのデータを取得する
        /// </summary>
        public override void OnGetViewData()
        {
            // Lets the base view ask for the current input. This also saves the division
            // parameters through GetViewData.
            var data = Data;
            GetViewData(ref data);
        }

        /// <summary>
        /// イベントを設定する(ビューは作成する)
        /// </summary>
        public void SetEvent()
        {
            // Visibility is set once from the current selection before the handler is attached, so
            // it is correct even if the selection never changes. Pair each call with UnSetEvent,
            // because every += adds another subscription.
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

        #region メニュー制御
        // ここから メニュー制御
        /// <summary>
        /// OptionMenuで設定した項目
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// SetupOpenSelect is an alias with the same value, 0, as Station.
            /// </summary>
            Station = 0,
            SetupOpenSelect = Station,
        }

        /// <summary>
        /// 選択項目データを追加する
        /// </summary>
        /// <param name="item"></param>
        public async override Task OnSetStackItems(SelectItemData item)
        {
            // The chosen history item goes to whichever of the three history-enabled views is
            // selected. Any other selection ignores it.
            if (SelItem == ViewDivisionPitch)
            {
                await ViewDivisionPitch.SetStackItem(item);
            }
            else if (SelItem == ViewRadius)
            {
                await ViewRadius.SetStackItem(item);
            }
            else if (SelItem == ViewDivisionNum)
            {
                await ViewDivisionNum.SetStackItem(item);
            }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on each read. The station setup entry is added only when the
                // instrument style is not GNSS; otherwise the list stays empty.
                var list = new List<SelectItemData>();
                // メインメニュー表示
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                    SelectItemData.AddMenuItem(Resources.MainMenu_StationSetup, OptionMenuItem.Station, ref list);
                return list;
            }
        }
        // ここまで メニュー制御

        #endregion


    }
}
