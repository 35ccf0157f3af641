/*
 * Collects only a centerline's beginning point, as a 2D survey coordinate plus a cumulative
 * distance, and builds the centerline from it. OnInitialzeView fills both fields from the first
 * stored element point and from DataCenter's horizontal alignment. OnDoWork passes them to
 * CenterLineTool with no angle or length, runs IPCalc.CalcCenterLine and stores the result. The
 * field values are saved to their stacks only when every one of those steps succeeds.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class RoadCenterLineInputBPCoordView : BaseRoadCenterLineInputView
    {
        RoadCenterLineInputBPCoordView()
            : base()
        {}

        public RoadCenterLineInputBPCoordView(DataCenter dataCenter)
            : base( dataCenter )
        {
            Initialize( dataCenter );
        }

        void Initialize( DataCenter dataCenter )
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = ViewHorizontalMethod.ToString(dataCenter);

            {
                ViewCoordBP = new ViewSurveyCoordinate( dataCenter );

                ViewCoordBP.TextMain = Properties.Resources.RoadManagerRoad_StartPrimePoint;
                ViewCoordBP.Dimention = Dimention.Dimention_2D;

                ViewCoordBP.StackPath = StackTool.GetStackPath(dataCenter, "RoadCenterLine\\CoordBP");

                ViewList.Add( ViewCoordBP );
            }

            {
                ViewCumulativeDist = new ViewDistance();

                ViewCumulativeDist.TextMain = Properties.Resources.CommonRoad_Cumulative;
                // The cumulative distance range allows negative values, from -99999.99 to
                // 999999.99.
                ViewCumulativeDist.Min = (Distance)(-99999.99);
                ViewCumulativeDist.Max = (Distance)999999.99;
                ViewCumulativeDist.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewCumulativeDist.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\CumulativeDist");

                ViewList.Add( ViewCumulativeDist );
            }
        }

        #region Calc

        /// <summary>
        /// First stored element point, or null; it is set again on each OnInitialzeView.
        /// </summary>
        DbElementPnt ElementPnt { get; set; }

        public ViewSurveyCoordinate ViewCoordBP      { get; private set; }
        public ViewDistance         ViewCumulativeDist { get; private set; }

        /// <summary>
        /// The coordinate field's text is given to RoadPointName, whose cumulative distance then
        /// replaces the cumulative field's value.
        /// </summary>
        public override void OnGetViewData() {
            RoadPointName roadPointName = new RoadPointName(DataCenter);
            roadPointName.ToString(ViewCoordBP.TextData);
            ViewCumulativeDist.Item = roadPointName.CumulativeDist;
        }

        public override void OnInitialzeView()
        {
            if( this.DataCenter != null ) {
                List<DbGmElement> gmList = RoadPlanCenterLineGmElementData.GetGmElementList( this.DataCenter );
                List<DbElementPnt> elemPntList = RoadPlanCenterLineElementData.GetElementPntList( this.DataCenter, gmList );
                DbElementPnt elemPnt = Util.Find<DbElementPnt>( elemPntList, 0 );

                // Only ElementPnt is reset here; when no element point exists, both fields keep
                // their earlier values.
                ElementPnt = null;
                if ( elemPnt != null ) {
                    ElementPnt = elemPnt;
                    ViewCoordBP.Item = CoordinateControl.ConvertToSurveyCoordinate(elemPnt);
                    ViewCumulativeDist.Item = this.DataCenter.Horizontal.CumulativeDist;
                }
            }
        }

        public override async Task<bool> OnDoWork()
        {
            bool done = await DoWorkMain(
                DataCenter,
                ElementPnt,
                ViewCoordBP.Item,
                ViewCumulativeDist.Item);
            // A failed check, add, calculation or store leaves the stacks unchanged.
            if( done )
            {
                WriteStack();
            }

            return done;
        }

        static async Task<bool> DoWorkMain(
            DataCenter              dataCenter,
            DbElementPnt            editElemPnt,
            SurveyCoordinate        coordBP,
            Distance                cumulativeDist)
        {
            // The start point is added with Angle.DataEmpty and Distance.DataEmpty, because this
            // view gathers no BP-to-IP angle or length; any failed step returns false.
            CenterLineTool tool = new CenterLineTool( dataCenter );
            if( tool != null &&
                tool.CheckStartPoint( coordBP, cumulativeDist ) &&
                tool.AddStartPoint( editElemPnt, coordBP, cumulativeDist, Angle.DataEmpty, Distance.DataEmpty ) )
            {
                if( await IPCalc.CalcCenterLine( tool ) )
                {
                    return IPCalc.CreateDataAddToDB( tool );
                }
            }

            return false;
        }

        /// <summary>
        /// Both fields write their values to their stacks first and then read them back.
        /// </summary>
        void WriteStack()
        {
            ViewCoordBP.WriteStack();
            ViewCumulativeDist.WriteStack();

            ViewCoordBP.ReadStack();
            ViewCumulativeDist.ReadStack();
        }

        #endregion
        /// <summary>
        /// Only the cumulative distance accepts stack items; a selection on the coordinate is
        /// ignored.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if ( SelItem == ViewCumulativeDist ) {
                await ViewCumulativeDist.SetStackItem(item);
            }
        }
    }
}
