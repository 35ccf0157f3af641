/*
 * Computes the foot of the perpendicular dropped from a third point onto the line through two
 * picked points. The constructor builds three coordinate pickers, each with its own stack path, so
 * every point keeps a separate recall history. OnInitialzeView preselects the first stacked entry
 * for any point that is still empty. DoWork copies the picker values into the shared
 * CogoIntersectionLogic and validates them. It then saves the three entries to their stacks and
 * calls BasicCalc2D.GetIntersectPT, storing the resulting plane coordinate in CoordCalc and as the
 * single entry of data.CoordCalcs.
 */
#region Using Directives

using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 垂線の足の計算（直線 P1-P2 へ点 P3 から下ろした垂線の足）
    /// </summary>
    public class CogoIntersectionLPView : BaseReferencePositionView
    {
        /// <summary>
        /// Shared calculation data: it holds the three input points that GetViewData fills and the
        /// result list that DoWork rewrites.
        /// </summary>
        private CogoIntersectionLogic Data { get; set; }

        public CogoIntersectionLPView(CogoIntersectionLogic data)
        {
            Data = data;
            DataCenter dataCenter = data.DataCenter;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.CogoSubMenu_Intersection_LP;
            LayoutType = LayoutType.Normal;
            ViewCoordP1 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP1.TextMain = string.Format(Resources.CogoInterSection_Start_PX, 1);
            // Stack paths differ per point (CoordP1, CoordP2, CoordP3 under Cogo), so recalling P1
            // never offers entries saved for P2 or P3.
            ViewCoordP1.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP1");
            ViewList.Add(ViewCoordP1);
            ViewCoordP2 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP2.TextMain = string.Format(Resources.CogoInterSection_End_PX, 2);
            ViewCoordP2.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP2");
            ViewList.Add(ViewCoordP2);
            ViewCoordP3 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP3.TextMain = string.Format(Resources.CogoInterSection_Perpendicular_X, 3);
            ViewCoordP3.StackPath = StackTool.GetStackPath(dataCenter, @"Cogo\CoordP3");
            ViewList.Add(ViewCoordP3);
        }

        public ViewSurveyCoordinate ViewCoordP1 { get; private set; }

        public ViewSurveyCoordinate ViewCoordP2 { get; private set; }

        public ViewSurveyCoordinate ViewCoordP3 { get; private set; }

        /// <summary>
        /// 計算した垂線の足（高さなし）
        /// </summary>
        public SurveyCoordinate CoordCalc { get; private set; }

        public bool DoWork()
        {
            CogoIntersectionLogic data = Data;
            GetViewData(data);
            // Stops on null data, on any point left unselected, or when P1 equals P2, because two
            // equal points define no line.
            if (!CheckInputData(data))
            {
                return false;
            }
            // Stacks are written only after validation passes, so rejected input is never saved
            // for recall.
            ViewCoordP1.WriteStack();
            ViewCoordP2.WriteStack();
            ViewCoordP3.WriteStack();
            // The result is reset before calculating, so a failed calculation leaves CoordCalc
            // blank and CoordCalcs empty rather than holding the previous foot.
            CoordCalc = new SurveyCoordinate();
            data.CoordCalcs.Clear();
            Coordinate foot = new Coordinate();
            var line = new Line2D(data.CoordP1.Coordinate, data.CoordP2.Coordinate);
            // Any status other than General counts as failure; the user gets a warning and nothing
            // is added to CoordCalcs.
            if (Common.Calculation.BasicCalc2D.GetIntersectPT(line, data.CoordP3.Coordinate, ref foot) != Common.Calculation.BasicCalc2D.Status.General)
            {
                MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
                return false;
            }
            // Height is set to DataEmpty because the foot is found in the plane only.
            CoordCalc = new SurveyCoordinate(foot.N, foot.E, Distance.DataEmpty);
            data.CoordCalcs.Add(CoordCalc);
            return true;
        }

        private void GetViewData(CogoIntersectionLogic data)
        {
            if (data != null)
            {
                data.CoordP1.Copy(ViewCoordP1.Item);
                data.CoordP2.Copy(ViewCoordP2.Item);
                data.CoordP3.Copy(ViewCoordP3.Item);
            }
        }

        /// <summary>
        /// Conditions are checked left to right and stop at the first failure, so the equality test
        /// runs only when all three points are selected.
        /// </summary>
        private static bool CheckInputData(CogoIntersectionLogic data)
        {
            return data != null &&
                ReferencePotionTool.CheckSelectCoord(data.CoordP1) &&
                ReferencePotionTool.CheckSelectCoord(data.CoordP2) &&
                ReferencePotionTool.CheckSelectCoord(data.CoordP3) &&
                ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2);
        }

        public override void OnInitialzeView()
        {
            CogoIntersectionLogic data = Data;
            if (data != null)
            {
                // Only empty points get the first stacked entry, so values already held in data
                // are not overwritten.
                if (data.CoordP1.IsEmpty())
                    ViewCoordP1.SelectFirstStackList();
                if (data.CoordP2.IsEmpty())
                    ViewCoordP2.SelectFirstStackList();
                if (data.CoordP3.IsEmpty())
                    ViewCoordP3.SelectFirstStackList();
            }
        }

        public override void OnGetViewData()
        {
            GetViewData(Data);
        }
    }
}
