/*
 * Runs the input screen for a benchmark station setup, where the user picks a benchmark point and
 * enters the instrument height. The three views built in Initialize feed the shared
 * StationBenchmarkLogicData through GetViewData. DoWork saves the entered values to their stack
 * and registry before validating them. Validation stops at the first failing check with a warning,
 * and only a full pass records whether the benchmark is a control or BM point.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace ObveDex.Mobile.App
{
    public class StationBenchmarkView : BaseReferencePositionView
    {
        private StationBenchmarkView() : base() { }

        /// <summary>
        /// The private constructor runs first, then the views are built before Data is stored. The
        /// control/BM flag is reset on every new screen, and the point search scope follows
        /// IsFormCtrl.
        /// </summary>
        public StationBenchmarkView(StationBenchmarkLogicData data) : this()
        {
            Initialize(data.DataCenter);
            Data = data;
            Data.IsUseControlAndBMPoint = StationCoordCheckTool.ControlAndBMPointType.Reset;
            SetSearchPointType(Data.IsFormCtrl);
        }

        /// <summary>
        /// View初期化
        /// </summary>
        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.StationSubMenu_Benchmark;
            LayoutType = LayoutType.Normal;

            // Views are added to ViewList in display order: benchmark point, instrument height,
            // then the height method view, which SetInstance binds to the height view.
            ViewCoordBM = new ViewSurveyCoordinate(dataCenter);
            ViewCoordBM.TextMain = Properties.Resources.StationDetail_BMPoint;                          // "BMポイント";
            ViewCoordBM.StackPath = StackTool.GetStackPath(dataCenter, @"Station\CoordBM");
            ViewList.Add(ViewCoordBM);

            // "器械高"
            ViewHeightInst = new ViewDistance();
            ViewHeightInst.TextMain = Properties.Resources.StationDetail_HeightInstrument;
            ViewHeightInst.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Unlike the benchmark point, the height stack path is built without the data center.
            ViewHeightInst.StackPath = StackTool.GetStackPath(null, @"Station\InstHieght");
            ViewList.Add(ViewHeightInst);
            // "器械高図"、"プリズム定数"、"中心高"取得 
            ViewHeightInstWay = new ViewInstrumentHeightWay();
            ViewHeightInstWay.SetInstance(ViewHeightInst, false);
            ViewList.Add(ViewHeightInstWay);
        }

        private void SetSearchPointType(bool mode)
        {
            // True limits the benchmark picker to control points; false allows all points.
            CoordSelectModule.Type type = mode ? CoordSelectModule.Type.Control : CoordSelectModule.Type.All;
            ViewCoordBM.SearchPointType = type;
        }

        private StationBenchmarkLogicData Data { get; set; }
        public ViewSurveyCoordinate ViewCoordBM { get; private set; }
        public ViewDistance ViewHeightInst { get; private set; }
        public ViewInstrumentHeightWay ViewHeightInstWay { get; private set; }

        /// <summary>
        /// 設置を実行
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DoWork()
        {
            StationBenchmarkLogicData data = Data;
            // The stack and registry are written before CheckViewData, so the entered values are
            // kept even when validation then fails.
            GetViewData(ref data);
            ViewCoordBM.WriteStack();
            ViewHeightInstWay.WriteReg();
            return await CheckViewData(data);
        }

        /// <summary>
        /// 画面から入力データを取得
        /// </summary>
        /// <param name="data"></param>
        private void GetViewData(ref StationBenchmarkLogicData data)
        {
            if (data != null)
            {
                // A null data object leaves everything untouched. Otherwise the selected point is
                // stored by reference, and the height data is copied into the existing object.
                data.CoordBenchmark = ViewCoordBM.Item;
                data.InstrumnetHeightData.Copy(ViewHeightInstWay.InstrumnetHeightData);
            }
        }

        /// <summary>
        /// 入力データをチェック
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static async Task<bool> CheckViewData(StationBenchmarkLogicData data)
        {
            if (data == null)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_DataEmptyReturnMenu);
                return false;
            }
            Distance height;

            height = data.InstrumnetHeightData.Height;
            // An empty instrument height is checked first, and the benchmark point itself comes
            // after it.
            if (height == Distance.DataEmpty)
            {
                // '器械高');
                MesBox.ShowWarning(Properties.Resources.StationMessage_InputInstHeight);
                return false;
            }
            // データ未入力設定
            if (data.CoordBenchmark == null || data.CoordBenchmark.IsEmpty())
            {
                // "測点を選択してください";
                MesBox.ShowWarning(Properties.Resources.StationMessage_SelectBMCoord);
                return false;
            }
            // A benchmark at the instrument's own plan position is refused. Only N and E are
            // compared, so a different Z does not help.
            if (RoundCalc.Equals2D(data.DataCenter.CurrentStation.InstrumentCoordinate, data.CoordBenchmark.Coordinate))
            {
                // "器械点と同一座標の為、設置できません";
                MesBox.ShowWarning(Properties.Resources.StationMessage_SameCoordBM);
                return false;
            }
            // The benchmark must carry an elevation, because the measurement step derives the
            // instrument elevation or height from its Z.
            if (data.CoordBenchmark.Coordinate.Z == Distance.DataEmpty)
            {
                // 高さ無しデータではNG
                MesBox.ShowWarning(Properties.Resources.StationMessage_NotHgtData_NotGo);
                return false;
            }
            // ベンチマーク名称が既知点名称にて使用していないか
            if (!StationControl.CanUseTheCoordinateForBenchMark(data.DataCenter, data.DataCenter.CurrentStation.StationID, data.CoordBenchmark))
            {
                MesBox.ShowWarning(Properties.Resources.StationMessage_NotUseBMSurveyCoord);
                return false;
            }
            // The check tool allows same-name points, and its control/BM classification is copied
            // into the data only when the check passes.
            bool isUseSameName = true;
            StationCoordCheckTool tool = new StationCoordCheckTool(isUseSameName);
            if (await tool.CheckCoordinate_ControlOrBMPoint(data.DataCenter, data.CoordBenchmark))
            {
                data.IsUseControlAndBMPoint = tool.IsUseControlAndBMPoint;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 初期化：器械高
        /// </summary>
        public override void OnInitialzeView()
        {
            StationBenchmarkLogicData data = Data;
            if (data != null)
            {
                // The instrument height is reloaded from the registry each time the view is
                // initialised, then handed to the height method view.
                data.InstrumnetHeightData.ReadReg();
                ViewHeightInstWay.InstrumnetHeightData = data.InstrumnetHeightData;
                if (data.CoordBenchmark.IsEmpty())
                {
                    // 入力されていない場合のみ初期化する
                    ViewCoordBM.Item = data.CoordBenchmark;
                }
            }
        }

        /// <summary>
        /// 入力データを取得
        /// </summary>
        public override void OnGetViewData()
        {
            StationBenchmarkLogicData data = Data;
            GetViewData(ref data);
        }

        /// <summary>
        ///　指定アイテムに対して、入力データをスタックに登録
        /// </summary>
        /// <param name="item"></param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the instrument height view takes stack items here; a selection on any other
            // view is ignored.
            if (SelItem == ViewHeightInst)
            {
                // 器械高（長さ）
                await ViewHeightInst.SetStackItem(item);
            }
        }
    }
}
