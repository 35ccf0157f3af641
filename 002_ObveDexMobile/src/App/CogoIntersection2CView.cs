/*
 * Screen for intersecting two circles, each given by a centre coordinate and a radius. Initialize
 * builds four input views in display order, and OnInitialzeView preselects stacked coordinates and
 * loads the saved radii. DoWork copies the inputs into the shared CogoIntersectionLogic and saves
 * the radii; it then validates the input, records it in the stacks and computes zero, one or two
 * intersection points into CoordCalcs. OnSetStackItems routes stack picks to whichever radius view
 * is selected.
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
    /// 雙圓交點（兩圓）
    /// </summary>
    public class CogoIntersection2CView : BaseReferencePositionView
    {
        #region 輸入資料

        /// <summary>
        /// 輸入資料
        /// </summary>
        private CogoIntersectionLogic Data { get; set; }
        #endregion

        #region 建構子

        /// <summary>
        /// 初始化 CogoIntersection2CView 類別的新執行個體
        /// </summary>
        /// <param name="data">輸入資料</param>
        public CogoIntersection2CView(CogoIntersectionLogic data)
        {
            // data must be non-null here because its DataCenter is read at once, although later
            // methods still check for null.
            Data = data;
            Initialize(data.DataCenter);
        }

        private void Initialize(DataCenter dataCenter)
        {
            // Items are added to ViewList in display order: centre 1, radius 1, centre 2, radius
            // 2.
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.CogoSubMenu_Intersection_2C;
            LayoutType = LayoutType.Normal;
            ViewCoordP1 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP1.TextMain = string.Format(Resources.CogoInterSection_Circle_Coord_X, 1);
            ViewCoordP1.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP1");
            ViewList.Add(ViewCoordP1);
            ViewRadius1 = new ViewDistance();
            ViewRadius1.TextMain = string.Format(Resources.CogoInterSection_Radius_X, 1);
            // Radius input is bounded to the range 0 through 9999.99.
            ViewRadius1.Min = (Distance)0d;
            ViewRadius1.Max = (Distance)9999.99;
            ViewRadius1.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Radius stacks are built without a DataCenter, unlike the coordinate stacks.
            ViewRadius1.StackPath = StackTool.GetStackPath(null, @"Cogo\Radius1");
            ViewList.Add(ViewRadius1);
            ViewCoordP2 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP2.TextMain = string.Format(Resources.CogoInterSection_Circle_Coord_X, 2);
            ViewCoordP2.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP2");
            ViewList.Add(ViewCoordP2);
            ViewRadius2 = new ViewDistance();
            ViewRadius2.TextMain = string.Format(Resources.CogoInterSection_Radius_X, 2);
            ViewRadius2.Min = (Distance)0d;
            ViewRadius2.Max = (Distance)9999.99;
            ViewRadius2.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewRadius2.StackPath = StackTool.GetStackPath(null, @"Cogo\Radius2");
            ViewList.Add(ViewRadius2);
        }
        #endregion

        #region 公用屬性

        /// <summary>
        /// 坐標資料 P1(圓 1 圓心)
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP1 { get; private set; }

        /// <summary>
        /// 半徑 R1(圓 1 半徑)
        /// </summary>
        public ViewDistance ViewRadius1 { get; private set; }

        /// <summary>
        /// 坐標資料 P2(圓 2 圓心)
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP2 { get; private set; }

        /// <summary>
        /// 半徑 R2(圓 2 半徑)
        /// </summary>
        public ViewDistance ViewRadius2 { get; private set; }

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
            // Returns true once input passes validation, even when the calculation fails; in that
            // case a warning is shown and CoordCalcs is left empty. False means invalid input,
            // with no stack writes and no calculation.
            CogoIntersectionLogic data = Data;
            GetViewData(ref data);
            if (CheckInputData(data))
            {
                WriteStack();
                // A new list is made on each run and filled by copying from data.CoordCalcs, so a
                // later run clearing data.CoordCalcs does not empty a list a caller already holds.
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
            // Reading first loads both stored radii into prm before they are overwritten with the
            // view values and written back.
            prm.Read();

            // 取得資料
            if (data != null)
            {
                data.CoordP1.Copy(ViewCoordP1.Item);
                data.CoordP2.Copy(ViewCoordP2.Item);
                // The chained assignment puts the radius entered in the view both into Data and
                // into the settings to be saved.
                data.Radius1 = prm.Radius1 = ViewRadius1.Item;
                data.Radius2 = prm.Radius2 = ViewRadius2.Item;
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
                // Both centres must be selected and distinct. The radii are not checked here.
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                    return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP2))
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
            // Math.Abs means a negative radius such as -5 is treated as 5.
            Circle2D c1 = new Circle2D(data.CoordP1.Coordinate, System.Math.Abs((double)data.Radius1));
            Circle2D c2 = new Circle2D(data.CoordP2.Coordinate, System.Math.Abs((double)data.Radius2));
            Coordinate[] coord = new Coordinate[2];
            // Room for two points is allocated; how many of them are valid depends on the returned
            // status.
            Common.Calculation.BasicCalc2D.Status ret = Common.Calculation.BasicCalc2D.GetIntersectCC(c1, c2, ref coord);
            // Results are cleared before the status is examined, so any status other than one or
            // two crossing points returns false with data.CoordCalcs empty.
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
            ViewRadius1.WriteStack();
            ViewRadius2.WriteStack();
            // The radius views re-read their stacks after the new values are written, while the
            // coordinate views are only written.
            ViewRadius1.ReadStack();
            ViewRadius2.ReadStack();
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
                // Only empty centres are filled from the first entry of their stack; coordinates
                // already in Data are kept.
                if (data.CoordP1.IsEmpty())
                    ViewCoordP1.SelectFirstStackList();
                if (data.CoordP2.IsEmpty())
                    ViewCoordP2.SelectFirstStackList();
                // Radii always come from the saved settings, replacing whatever Data held.
                ViewRadius1.Item = data.Radius1 = prm.Radius1;
                ViewRadius2.Item = data.Radius2 = prm.Radius2;
            }
        }

        /// <summary>
        /// 由檢視畫面取得資料 
        /// </summary>
        public override void OnGetViewData()
        {
            CogoIntersectionLogic data = Data;
            // Pulls the current view values into Data and saves the radii, without validation or
            // calculation.
            GetViewData(ref data);
        }

        /// <summary>
        /// 堆疊設定
        /// </summary>
        /// <param name="item">堆疊項目</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the radius views accept stack items here; a selection on either coordinate view
            // does nothing.
            if (SelItem == ViewRadius1)
                await ViewRadius1.SetStackItem(item);
            else if (SelItem == ViewRadius2)
                await ViewRadius2.SetStackItem(item);
        }
        #endregion
    }
}
