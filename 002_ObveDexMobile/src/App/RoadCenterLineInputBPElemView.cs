/*
 * Edits the start point of the horizontal road center line: a 2D survey coordinate and the
 * cumulative distance at that point. The constructor builds the two input views. OnInitialzeView
 * fills them from the first stored element point and from the horizontal's cumulative distance.
 * OnDoWork checks and stores the inputs through CenterLineTool, then recalculates the whole center
 * line. ElementPnt carries the stored start point (or null) from initialization to the save, and
 * each view's stack is written only when the save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Input BPElem Screen View Class
    /// </summary>
    public class RoadCenterLineInputBPElemView : BaseRoadCenterLineInputView
    {
        /// <summary>
        /// Private, so code outside the class must create the view through the DataCenter
        /// constructor.
        /// </summary>
        private RoadCenterLineInputBPElemView()
            : base()
        { }

        public RoadCenterLineInputBPElemView(DataCenter dataCenter)
            : base(dataCenter)
        {
            Initialize(dataCenter);
        }

        private void Initialize(DataCenter dataCenter)
        {
            // The order of the Add calls fixes the order of the views within ViewList.
            ViewList = new List<BaseViewObject>();

            ViewTitle = ViewHorizontalMethod.ToString(dataCenter);

            ViewCoordBP = new ViewSurveyCoordinate(dataCenter);
            ViewCoordBP.TextMain = Resources.RoadManagerRoad_StartPrimePoint;
            ViewCoordBP.Dimention = Dimention.Dimention_2D;
            // The coordinate's stack path is built with the DataCenter, unlike the cumulative
            // distance path below, which passes null.
            ViewCoordBP.StackPath = StackTool.GetStackPath(dataCenter, "RoadCenterLine\\CoordBP");
            ViewList.Add(ViewCoordBP);

            ViewCumulativeDist = new ViewDistance();
            ViewCumulativeDist.TextMain = Resources.CommonRoad_Cumulative;
            // The cumulative distance accepts -99999.99 to 999999.99, so a start point may have a
            // negative cumulative distance.
            ViewCumulativeDist.Min = (Distance)(-99999.99);
            ViewCumulativeDist.Max = (Distance)999999.99;
            ViewCumulativeDist.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewCumulativeDist.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\CumulativeDist");
            ViewList.Add(ViewCumulativeDist);
        }

        private DbElementPnt ElementPnt { get; set; }

        public ViewSurveyCoordinate ViewCoordBP { get; private set; }
        public ViewDistance ViewCumulativeDist { get; private set; }

        // ==============================
        //! @brief      Get View From DB
        // ==============================
        public override void OnGetViewData()
        {
            // Refreshes the cumulative view from a RoadPointName built on the current DataCenter;
            // the coordinate's TextData is passed to its ToString.
            RoadPointName roadPointName = new RoadPointName(DataCenter);
            roadPointName.ToString(ViewCoordBP.TextData);
            ViewCumulativeDist.Item = roadPointName.CumulativeDist;
        }

        public override void OnInitialzeView()
        {
            if (DataCenter != null)
            {
                List<DbGmElement> gmElemList = RoadPlanCenterLineGmElementData.GetGmElementList(DataCenter);
                List<DbElementPnt> elemPntList = RoadPlanCenterLineElementData.GetElementPntList(DataCenter, gmElemList);

                // Index 0 of the element point list is taken as the start point. ElementPnt is
                // cleared first, so a point from an earlier initialization is not kept when the
                // list has none.
                DbElementPnt elemPntBP = Util.Find(elemPntList, 0);
                this.ElementPnt = null;
                if (elemPntBP != null)
                {
                    this.ElementPnt = elemPntBP;
                    ViewCoordBP.Item = CoordinateControl.ConvertToSurveyCoordinate(elemPntBP);
                    // The cumulative distance comes from the horizontal, not from the element
                    // point.
                    ViewCumulativeDist.Item = DataCenter.Horizontal.CumulativeDist;
                }
            }
        }

        // ==============================
        //! @brief      Do Work
        // ==============================
        public override Task<bool> OnDoWork()
        {
            // The work runs synchronously, and the result is wrapped in an already completed task
            // to fit the async override.
            bool ret = RoadCenterLineInputBPElemView.DoWorkMain(this.DataCenter, this.ElementPnt, ViewCoordBP.Item, ViewCumulativeDist.Item);
            if (ret)
            {
                // Stacks are written only after a successful save, so rejected input stays out of
                // them.
                this.WriteStack();
            }

            var tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(ret);
            return tcs.Task;
        }

        /// <summary>
        /// The steps run in order and stop at the first failure. CheckStartPoint validates, and
        /// AddStartPoint stores the point with an empty angle and distance; editElemPnt is the
        /// stored start point or null. Only then is the whole center line recalculated.
        /// </summary>
        private static bool DoWorkMain(DataCenter dataCenter, DbElementPnt editElemPnt, SurveyCoordinate coordBP, Distance cumulativeDist)
        {
            CenterLineTool tool = new CenterLineTool(dataCenter);
            if (tool == null) return false;
            if (!tool.CheckStartPoint(coordBP, cumulativeDist)) return false;
            if (!tool.AddStartPoint(editElemPnt, coordBP, cumulativeDist, Angle.DataEmpty, Distance.DataEmpty)) return false;

            // Element mode recalculates with ElementCalc; every other horizontal method uses
            // BearingDistCalc.
            if (dataCenter.Horizontal.Method == HorizontalMethod.Element)
            {
                return ElementCalc.CalcCenterLine(tool);
            }
            else
            {
                return BearingDistCalc.CalcCenterLine(tool);
            }
        }

        private void WriteStack()
        {
            // Each view writes its stack before reading it back, so the views reload what was just
            // stored.
            this.ViewCoordBP.WriteStack();
            this.ViewCumulativeDist.WriteStack();

            this.ViewCoordBP.ReadStack();
            this.ViewCumulativeDist.ReadStack();
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the cumulative distance takes a stack selection; a selection made while the
            // coordinate view is selected is ignored.
            if (SelItem == ViewCumulativeDist)
            {
                await ViewCumulativeDist.SetStackItem(item);
            }
        }
    }
}
