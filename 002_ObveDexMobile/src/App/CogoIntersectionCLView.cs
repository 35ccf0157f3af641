/*
 * Screen for intersecting a line with a circle: the line runs through P1 and P2, and the circle
 * has centre P3 and radius R. Initialize builds three coordinate views and a radius view, and
 * OnInitialzeView preselects empty coordinates from their stacks and loads the saved radius.
 * DoWork copies the inputs into the shared CogoIntersectionLogic and saves the radius; it then
 * validates, writes the stacks and computes zero, one or two points into CoordCalcs. Stack picks
 * are forwarded only when the radius view is selected.
 */
#region Using Directives

using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 直線與圓交點
    /// </summary>
    public class CogoIntersectionCLView : BaseReferencePositionView
    {
        #region 輸入資料

        /// <summary>
        /// 輸入資料
        /// </summary>
        private CogoIntersectionLogic Data { get; set; }
        #endregion

        #region 建構子

        /// <summary>
        /// 初始化 CogoIntersectionCLView 類別的新執行個體
        /// </summary>
        /// <param name="data">輸入資料</param>
        public CogoIntersectionCLView(CogoIntersectionLogic data)
        {
            Data = data;
            // data must not be null, since its DataCenter is read immediately.
            Initialize(data.DataCenter);
        }

        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.CogoSubMenu_Intersection_CL;
            LayoutType = LayoutType.Normal;
            ViewCoordP1 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP1.TextMain = string.Format(Resources.CogoInterSection_Start_PX, 1);
            ViewCoordP1.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP1");
            ViewList.Add(ViewCoordP1);
            ViewCoordP2 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP2.TextMain = string.Format(Resources.CogoInterSection_End_PX, 2);
            ViewCoordP2.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP2");
            ViewList.Add(ViewCoordP2);
            ViewCoordP3 = new ViewSurveyCoordinate(dataCenter);
            // The centre caption reuses the circle-coordinate format with the number 3, matching
            // P3.
            ViewCoordP3.TextMain = string.Format(Resources.CogoInterSection_Circle_Coord_X, 3);
            ViewCoordP3.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP3");
            ViewList.Add(ViewCoordP3);
            ViewRadius1 = new ViewDistance();
            ViewRadius1.TextMain = Resources.CommonRoad_Radius;
            // The radius is accepted from 0 to 9999.99.
            ViewRadius1.Min = (Distance)0d;
            ViewRadius1.Max = (Distance)9999.99;
            ViewRadius1.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Uses the same stack path arguments and the same Radius1 setting as the first radius
            // in the two-circle view, so both screens share the saved value.
            ViewRadius1.StackPath = StackTool.GetStackPath(null, @"Cogo\Radius1");
            ViewList.Add(ViewRadius1);
        }
        #endregion

        #region 公用屬性

        /// <summary>
        /// 坐標資料 P1
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP1 { get; private set; }

        /// <summary>
        /// 坐標資料 P2
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP2 { get; private set; }

        /// <summary>
        /// 坐標資料 P3(圓心)
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP3 { get; private set; }

        /// <summary>
        /// 半徑 R(圓 半徑)
        /// </summary>
        public ViewDistance ViewRadius1 { get; private set; }

        /// <summary>
        /// 計算結果 
        /// </summary>
        public List<SurveyCoordinate> CoordCalcs { get; private set; }
        #endregion

        #region 公用方法

        /// <summary>
        /// 逐次點處理
        /// </summary>
        /// <returns>處理結果</returns>
        public bool DoWork()
        {
            // Returns true after valid input even if the line misses the circle; in that case a
            // warning appears and CoordCalcs stays empty. False means validation failed, and
            // nothing was written or computed.
            CogoIntersectionLogic data = Data;
            GetViewData(ref data);
            if (CheckInputData(data))
            {
                WriteStack();
                // A fresh list that copies the results, so it is not affected by later clears of
                // data.CoordCalcs.
                CoordCalcs = new List<SurveyCoordinate>();
                if (CalcCoordinate(ref data))
                    CoordCalcs.AddRange(data.CoordCalcs);
                else
                    MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 由觀測檢視輸入編輯視窗取得資料
        /// </summary>
        /// <param name="data">輸入資料</param>
        private void GetViewData(ref CogoIntersectionLogic data)
        {
            // 設定參數
            CogoIntersectPrmIO prm = new CogoIntersectPrmIO();
            // Read before Write matters here: only Radius1 is assigned, so Radius2 is written back
            // with the value just read rather than whatever an unread instance holds.
            prm.Read();

            // 取得資料
            if (data != null)
            {
                data.CoordP1.Copy(ViewCoordP1.Item);
                data.CoordP2.Copy(ViewCoordP2.Item);
                data.CoordP3.Copy(ViewCoordP3.Item);
                // The entered radius goes to Data and to the saved settings in one assignment.
                data.Radius1 = prm.Radius1 = ViewRadius1.Item;
                prm.Write();
            }
        }

        /// <summary>
        /// 檢查輸入資料
        /// </summary>
        /// <param name="data">輸入資料</param>
        /// <returns>true：有效，false：無效</returns>
        private static bool CheckInputData(CogoIntersectionLogic data)
        {
            if (data != null)
            {
                // All three points must be selected, and the line's two points must differ. The
                // centre may coincide with a line point, and the radius is not checked.
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                    return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP2))
                    return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP3))
                    return false;
                if (!ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2))
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 交迭點
        /// </summary>
        /// <param name="data">輸入資料</param>
        /// <returns>true：成功，false：失敗</returns>
        private static bool CalcCoordinate(ref CogoIntersectionLogic data)
        {
            Coordinate[] coord = new Coordinate[2];
            // The line runs from P1 to P2, and the circle is centred on P3 with the absolute
            // radius, so -5 behaves as 5.
            Line2D l = new Line2D(data.CoordP1.Coordinate, data.CoordP2.Coordinate);
            Circle2D c = new Circle2D(data.CoordP3.Coordinate, System.Math.Abs((double)data.Radius1));
            Common.Calculation.BasicCalc2D.Status ret = Common.Calculation.BasicCalc2D.GetIntersectLC(l, c, ref coord);
            // Results are cleared before the status checks, so any status other than one or two
            // crossing points returns false with data.CoordCalcs empty.
            data.CoordCalcs.Clear();
            if (ret == Common.Calculation.BasicCalc2D.Status.Cross1Point)
            {
                SurveyCoordinate i = new SurveyCoordinate(coord[0]);
                data.CoordCalcs.Add(i);
            }
            else if (ret == Common.Calculation.BasicCalc2D.Status.Cross2Point)
            {
                SurveyCoordinate i = new SurveyCoordinate(coord[0]);
                data.CoordCalcs.Add(i);
                SurveyCoordinate i2 = new SurveyCoordinate(coord[1]);
                data.CoordCalcs.Add(i2);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 寫入堆疊
        /// </summary>
        private void WriteStack()
        {
            ViewCoordP1.WriteStack();
            ViewCoordP2.WriteStack();
            ViewCoordP3.WriteStack();
            ViewRadius1.WriteStack();
            // After writing, the radius view re-reads its stack, while the coordinate views are
            // only written.
            ViewRadius1.ReadStack();
        }
        #endregion

        #region 覆寫

        /// <summary>
        /// 視窗初始化
        /// </summary>
        public override void OnInitialzeView()
        {
            // 設定參數
            CogoIntersectPrmIO prm = new CogoIntersectPrmIO();
            prm.Read();

            // 設定資料
            CogoIntersectionLogic data = Data;
            if (data != null)
            {
                // Empty inputs take the first stack entry, and filled inputs keep their value.
                if (data.CoordP1.IsEmpty())
                    ViewCoordP1.SelectFirstStackList();
                if (data.CoordP2.IsEmpty())
                    ViewCoordP2.SelectFirstStackList();
                if (data.CoordP3.IsEmpty())
                    ViewCoordP3.SelectFirstStackList();
                // The radius always comes from the settings, overriding Data.Radius1.
                ViewRadius1.Item = data.Radius1 = prm.Radius1;
            }
        }

        /// <summary>
        /// 由檢視畫面取得資料 
        /// </summary>
        public override void OnGetViewData()
        {
            CogoIntersectionLogic data = Data;
            // Copies the view values into Data and saves the radius, with no validation or
            // calculation.
            GetViewData(ref data);
        }

        /// <summary>
        /// 堆疊設定
        /// </summary>
        /// <param name="item">堆疊項目</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Stack picks are applied only when the radius view is selected.
            if (SelItem == ViewRadius1)
                await ViewRadius1.SetStackItem(item);
        }
        #endregion
    }
}
