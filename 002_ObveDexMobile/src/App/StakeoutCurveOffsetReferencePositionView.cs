/*
 * Collects the start point of the reference curve and, when the curve way needs it, the end point.
 * Depending on the data's SelectWayCoord, the points are entered as raw measurements or as chosen
 * coordinates. The constructor decides once which of the four view fields exist, and fields it
 * does not create stay null. Later methods re-test SelectWayCoord and CurvePrmWay on the data, so
 * both should stay as they were at construction for the matching fields to exist. DoWork reads the
 * fields into the shared StakeoutCurveOffsetLogic and validates them, turning measurements into
 * coordinates. It then runs the curve calculation with zero offsets to confirm the curve can be
 * built. CheckInputData does the same reading and validation without that calculation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 曲線オフセットの基準位置（曲線の始点・終点）の入力画面
    /// </summary>
    public class StakeoutCurveOffsetReferencePositionView : BaseReferencePositionView
    {
        /// <summary>
        /// 画面のデータ更新用の変数
        /// </summary>
        private StakeoutCurveOffsetLogic Data { get; set; }

        /// <summary>
        /// For initialization
        /// </summary>
        protected StakeoutCurveOffsetReferencePositionView()
        {
            // none
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">曲線オフセットのデータ</param>
        public StakeoutCurveOffsetReferencePositionView(StakeoutCurveOffsetLogic data)
        {
            // data must not be null here, since data.DataCenter is read, even though the other
            // methods test Data for null.
            Data = data;
            // 座標の取得方法と曲線の定義方法で、作る入力項目が決まります（作らない項目は null）。
            Initialize(data.DataCenter, data.SelectWayCoord, IsUseEndPoint(data.CurvePrmWay));
        }

        /// <summary>
        /// 画面構築
        /// </summary>
        private void Initialize(DataCenter dataCenter, BaseReferncePositionData.DefSelectWayCoord type, bool useEndPoint)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.CommonTitle_ReferencePosition;
            LayoutType = LayoutType.Normal;

            //Survey
            if (type == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                ViewStartPointMsr = new ViewRawData();
                ViewStartPointMsr.TextMain = Properties.Resources.CommonDetail_StartPoint;
                ViewList.Add(ViewStartPointMsr);
                if (useEndPoint)
                {
                    ViewEndPointMsr = new ViewRawData();
                    ViewEndPointMsr.TextMain = Properties.Resources.CommonDetail_EndPoint;
                    ViewList.Add(ViewEndPointMsr);
                }
            }
            //選択
            else
            {
                // Coordinate fields get history paths built with the data center, unlike the
                // fields of the parameter screen.
                ViewStartPointCoord = new ViewSurveyCoordinate(dataCenter);
                ViewStartPointCoord.TextMain = Properties.Resources.CommonDetail_StartPoint;
                ViewStartPointCoord.StackPath = StackTool.GetStackPath(dataCenter, @"CurveOffset\StartPoint");
                ViewList.Add(ViewStartPointCoord);
                if (useEndPoint)
                {
                    ViewEndPointCoord = new ViewSurveyCoordinate(dataCenter);
                    ViewEndPointCoord.TextMain = Properties.Resources.CommonDetail_EndPoint;
                    ViewEndPointCoord.StackPath = StackTool.GetStackPath(dataCenter, @"CurveOffset\EndPoint");
                    ViewList.Add(ViewEndPointCoord);
                }
            }
        }

        /// <summary>
        /// 始点の観測
        /// </summary>
        public ViewRawData ViewStartPointMsr { get; private set; }
        /// <summary>
        /// 終点の観測
        /// </summary>
        public ViewRawData ViewEndPointMsr { get; private set; }
        /// <summary>
        /// 始点の座標
        /// </summary>
        public ViewSurveyCoordinate ViewStartPointCoord { get; private set; }
        /// <summary>
        /// 終点の座標
        /// </summary>
        public ViewSurveyCoordinate ViewEndPointCoord { get; private set; }

        /// <summary>
        /// 曲線の定義に終点を使うか（始点・終点・半径、始点・終点・方向角）
        /// </summary>
        private static bool IsUseEndPoint(CurvePrmWay way)
        {
            // True for StartFinish_Radius and Finish_HA; for Radius_HA and Radius_Length only the
            // start point is asked for.
            return way == CurvePrmWay.StartFinish_Radius || way == CurvePrmWay.Finish_HA;
        }

        /// <summary>
        /// 処理。入力を検査し、基準の曲線が計算できることを確かめます。
        /// </summary>
        /// <returns>true:曲線が決まった</returns>
        public Task<bool> DoWork()
        {
            var data = this.Data;
            if (data == null)
            {
                return Task.FromResult(false);
            }
            // Writes the fields into the shared data before checking, so even a failed check
            // leaves the entered values stored.
            this.GetViewData(ref data);
            if (!this.CheckInputData(ref data))
            {
                return Task.FromResult(false);
            }

            // 延長・幅・高さ 0 で基準の曲線を計算します（結果は CurveOffsetResult に入ります）。
            BasicCalc2D.Status status = StakeoutOffsetPrmView.CalcStakeOutCurveOffsetMain(ref data, Distance.Zero, Distance.Zero, Distance.Zero);
            if (status != BasicCalc2D.Status.General)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return Task.FromResult(false);
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// 入力データを取得して検査する（確認の地図を開く前に使います）
        /// </summary>
        /// <returns>true:入力に問題なし</returns>
        public Task<bool> CheckInputData()
        {
            var data = this.Data;
            if (data == null)
            {
                return Task.FromResult(false);
            }
            // Has the same side effects as the check inside DoWork: measured coordinates may be
            // replaced, and in select mode history is written.
            this.GetViewData(ref data);
            return Task.FromResult(this.CheckInputData(ref data));
        }

        /// <summary>
        /// 画面データをセット
        /// </summary>
        private void GetViewData(ref StakeoutCurveOffsetLogic data)
        {
            if (data != null)
            {
                //Survey
                if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    data.RawDataP1 = ViewStartPointMsr.Item;
                    // The end fields are null-checked here instead of re-testing the curve way.
                    if (ViewEndPointMsr != null)
                    {
                        data.RawDataP2 = ViewEndPointMsr.Item;
                    }
                }
                else
                {
                    data.CoordP1 = ViewStartPointCoord.Item;
                    if (ViewEndPointCoord != null)
                    {
                        data.CoordP2 = ViewEndPointCoord.Item;
                    }
                }
            }
        }

        /// <summary>
        /// 入力データの検査。観測の場合は観測から始点・終点の座標を計算します。
        /// </summary>
        private bool CheckInputData(ref StakeoutCurveOffsetLogic data)
        {
            bool useEndPoint = IsUseEndPoint(data.CurvePrmWay);
            if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                // The start point is checked first, and the end point only when the way uses it;
                // the first failure returns false.
                if (!ReferencePotionTool.CheckMeasurePoint(data.RawDataP1)) return false;
                if (useEndPoint && !ReferencePotionTool.CheckMeasurePoint(data.RawDataP2)) return false;

                // 計算できない場合は前の座標を残します。
                SurveyCoordinate coordP1 = data.CoordP1;
                // The field label is passed along with the measurement. The return value only
                // decides whether coordP1 is taken and never fails the check.
                if (ReferencePotionTool.CalcMeasuredPointCoord(data.DataCenter, data.RawDataP1, this.ViewStartPointMsr.TextMain, ref coordP1))
                {
                    data.CoordP1 = coordP1;
                }
                if (useEndPoint)
                {
                    SurveyCoordinate coordP2 = data.CoordP2;
                    if (ReferencePotionTool.CalcMeasuredPointCoord(data.DataCenter, data.RawDataP2, this.ViewEndPointMsr.TextMain, ref coordP2))
                    {
                        data.CoordP2 = coordP2;
                    }
                }
            }
            else
            {
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1)) return false;
                if (useEndPoint && !ReferencePotionTool.CheckSelectCoord(data.CoordP2)) return false;
                //Writing for the next time
                ViewStartPointCoord.WriteStack();
                if (useEndPoint)
                {
                    ViewEndPointCoord.WriteStack();
                }
            }

            // Runs after both branches, so measured and chosen end points alike must differ from
            // the start point.
            if (useEndPoint && !ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2)) return false;

            return true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            var data = this.Data;
            if (data != null)
            {
                //Survey
                if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    ViewStartPointMsr.Item = data.RawDataP1;
                    if (ViewEndPointMsr != null)
                    {
                        ViewEndPointMsr.Item = data.RawDataP2;
                    }
                }
                //選択
                else
                {
                    ViewStartPointCoord.Item = data.CoordP1;
                    if (ViewEndPointCoord != null)
                    {
                        ViewEndPointCoord.Item = data.CoordP2;
                    }
                }
            }
        }

        /// <summary>
        /// 画面データを取得し記憶
        /// </summary>
        public override void OnGetViewData()
        {
            var data = this.Data;
            // Stores the fields without any validation or coordinate conversion.
            this.GetViewData(ref data);
        }

        #region OptionMenu
        /// <summary>
        /// オプションメニュー（TS の場合は器械点設定）
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on every read; under GNSS it comes back empty.
                List<SelectItemData> menuitems = new List<SelectItemData>();

                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_StationSetup
                        , OptionMenuItem.StationSetup, ref menuitems);
                }

                return menuitems;
            }
        }

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// 器械点設定
            /// </summary>
            StationSetup = 0,
            /// <summary>
            /// 基準の器械点の選択（器械点設定と同じ項目）
            /// </summary>
            SelectReferenceStation = StationSetup,
        }
        #endregion
    }
}
