/*
 * Screen for the crossing point of two lines: line A through P1 and P2, and line B through P3 and
 * P4. The constructor builds four coordinate input views, and OnInitialzeView fills any empty
 * input from the first stack entry. DoWork copies the inputs into the shared
 * CogoIntersectionLogic, checks them, writes them to the stacks and exposes a single computed
 * point as CoordCalc. No radius is entered, so the settings are only read, never written.
 */
#region Using Directives

using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 四點交點
    /// </summary>
    public class CogoIntersection4PView : BaseReferencePositionView
    {
        #region 輸入資料

        /// <summary>
        /// 輸入資料
        /// </summary>
        private CogoIntersectionLogic Data { get; set; }
        #endregion

        #region 建構子

        /// <summary>
        /// 初始化 CogoIntersection4PView 類別的新執行個體
        /// </summary>
        public CogoIntersection4PView(CogoIntersectionLogic data)
        {
            Data = data;
            // The constructor dereferences data, so data must not be null.
            Initialize(data.DataCenter);
        }

        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.CogoSubMenu_Intersection_4P;
            LayoutType = LayoutType.Normal;
            ViewCoordP1 = new ViewSurveyCoordinate(dataCenter);
            // Captions pair start and end labels with the numbers 1 to 4: P1 and P3 are start
            // points, and P2 and P4 are end points.
            ViewCoordP1.TextMain = string.Format(Resources.CogoInterSection_Start_PX, 1);
            ViewCoordP1.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP1");
            ViewList.Add(ViewCoordP1);
            ViewCoordP2 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP2.TextMain = string.Format(Resources.CogoInterSection_End_PX, 2);
            ViewCoordP2.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP2");
            ViewList.Add(ViewCoordP2);
            ViewCoordP3 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP3.TextMain = string.Format(Resources.CogoInterSection_Start_PX, 3);
            ViewCoordP3.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP3");
            ViewList.Add(ViewCoordP3);
            ViewCoordP4 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP4.TextMain = string.Format(Resources.CogoInterSection_End_PX, 4);
            ViewCoordP4.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP4");
            ViewList.Add(ViewCoordP4);
        }
        #endregion

        #region 公用屬性

        /// <summary>
        /// 坐標資料 P1(A 起始點)
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP1 { get; private set; }

        /// <summary>
        /// 坐標資料 P2(A 終點)
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP2 { get; private set; }

        /// <summary>
        /// 坐標資料 P3(B 起始點)
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP3 { get; private set; }

        /// <summary>
        /// 坐標資料 P4(B 終點)
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP4 { get; private set; }

        /// <summary>
        /// 計算結果 
        /// </summary>
        public SurveyCoordinate CoordCalc { get; private set; }
        #endregion

        #region 公用方法

        /// <summary>
        /// 逐次點處理
        /// </summary>
        /// <returns>處理結果</returns>
        public bool DoWork()
        {
            // Returns true once the four points are valid, whether or not the lines cross; a
            // failed calculation shows a warning and leaves CoordCalc as a fresh SurveyCoordinate.
            // False means invalid input, and nothing is written.
            CogoIntersectionLogic data = Data;
            GetViewData(ref data);
            if (CheckInputData(data))
            {
                ViewCoordP1.WriteStack();
                ViewCoordP2.WriteStack();
                ViewCoordP3.WriteStack();
                ViewCoordP4.WriteStack();
                // CoordCalc is reset before calculating, so a failed run does not leave the
                // previous point in it.
                CoordCalc = new SurveyCoordinate();
                // On success the point is looked up at index 0 of data.CoordCalcs, which
                // CalcCoordinate has just refilled with exactly one entry.
                if (CalcCoordinate(ref data))
                    CoordCalc = Util.Find(data.CoordCalcs, 0);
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
            // 取得資料
            if (data != null)
            {
                // Values are copied into the existing SurveyCoordinate objects held by Data rather
                // than replacing them.
                data.CoordP1.Copy(ViewCoordP1.Item);
                data.CoordP2.Copy(ViewCoordP2.Item);
                data.CoordP3.Copy(ViewCoordP3.Item);
                data.CoordP4.Copy(ViewCoordP4.Item);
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
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                    return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP2))
                    return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP3))
                    return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP4))
                    return false;
                // Each line needs two distinct points (P1 differs from P2, and P3 from P4); points
                // from different lines may coincide.
                if (!ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2))
                    return false;
                if (!ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP3, data.CoordP4))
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
            Coordinate coord = new Coordinate();
            // Only Status.Success counts; any other status returns false.
            if (Common.Calculation.BasicCalc2D.GetIntersect4p(data.CoordP1.Coordinate, data.CoordP2.Coordinate, data.CoordP3.Coordinate, data.CoordP4.Coordinate, ref coord) == Common.Calculation.BasicCalc2D.Status.Success)
            {
                // Results are cleared only on success, so after a failure data.CoordCalcs keeps
                // the previous run's contents; DoWork does not read them in that case.
                data.CoordCalcs.Clear();
                data.CoordCalcs.Add(new SurveyCoordinate(coord));
                return true;
            }
            return false;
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
                // Only empty inputs are filled from the first entry of their stack, so points
                // already in Data are kept.
                if (data.CoordP1.IsEmpty())
                    ViewCoordP1.SelectFirstStackList();
                if (data.CoordP2.IsEmpty())
                    ViewCoordP2.SelectFirstStackList();
                if (data.CoordP3.IsEmpty())
                    ViewCoordP3.SelectFirstStackList();
                if (data.CoordP4.IsEmpty())
                    ViewCoordP4.SelectFirstStackList();
            }
        }

        /// <summary>
        /// 由檢視畫面取得資料 
        /// </summary>
        public override void OnGetViewData()
        {
            CogoIntersectionLogic data = Data;
            // Copies the view values into Data without checking or calculating.
            GetViewData(ref data);
        }
        #endregion
    }
}
