/*
 * Collects a centerline's beginning point as a 2D survey coordinate, a cumulative distance, and
 * the angle and length from that point to the first intersection point, then builds the centerline
 * from them. OnInitialzeView fills the fields from the first stored element point and from the
 * horizontal alignment held in DataCenter. OnDoWork checks and adds the start point through
 * CenterLineTool, awaits IPCalc.CalcCenterLine and then stores the result in the database. The
 * field values go to their input stacks only when that whole chain succeeds, and OnSetStackItems
 * lets a picked stack entry refill the selected field.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class RoadCenterLineInputBPAngleView : BaseRoadCenterLineInputView
    {
        RoadCenterLineInputBPAngleView()
            : base()
        {}

        public RoadCenterLineInputBPAngleView(DataCenter dataCenter)
            : base( dataCenter )
        {
            Initialize( dataCenter );
        }

        void Initialize( DataCenter dataCenter )
        {
            // Fields are added to ViewList in display order: coordinate, cumulative distance,
            // angle, then length.
            ViewList = new List<BaseViewObject>();

            ViewTitle = ViewHorizontalMethod.ToString(dataCenter);

            {
                ViewCoordBP = new ViewSurveyCoordinate( dataCenter );

                ViewCoordBP.TextMain = Properties.Resources.RoadManagerRoad_StartPrimePoint;
                ViewCoordBP.Dimention = Dimention.Dimention_2D;

                // Only the coordinate's stack path is resolved with the data center; the other
                // fields pass null.
                ViewCoordBP.StackPath = StackTool.GetStackPath(dataCenter, "RoadCenterLine\\CoordBP");

                ViewList.Add( ViewCoordBP );
            }

            {
                ViewCumulativeDist = new ViewDistance();

                ViewCumulativeDist.TextMain = Properties.Resources.CommonRoad_Cumulative;
                // The cumulative distance may be negative, from -99999.99 up to 999999.99.
                ViewCumulativeDist.Min = (Distance)(-99999.99);
                ViewCumulativeDist.Max = (Distance)999999.99;
                ViewCumulativeDist.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewCumulativeDist.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\CumulativeDist");

                ViewList.Add( ViewCumulativeDist );
            }

            {
                ViewAngle = new ViewAngle();

                ViewAngle.TextMain = Properties.Resources.RoadManagerRoad_BPtoIPAngle;
                ViewAngle.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewAngle.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\BPIPAngle");

                ViewList.Add( ViewAngle );
            }

            {
                ViewDistance = new ViewDistance();

                ViewDistance.TextMain = Properties.Resources.RoadManagerRoad_BPtoIPLength;
                // The range rejects zero, so the BP-to-IP length must lie between 0.001 and
                // 9999.99.
                ViewDistance.Min = (Distance)0.001;
                ViewDistance.Max = (Distance)9999.99;
                ViewDistance.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewDistance.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\IPLength");

                ViewList.Add( ViewDistance );
            }
        }

        #region Calc

        /// <summary>
        /// First stored element point, or null when there is none; it is passed to AddStartPoint as
        /// the element point being edited.
        /// </summary>
        DbElementPnt ElementPnt { get; set; }

        public ViewSurveyCoordinate ViewCoordBP      { get; private set; }
        public ViewDistance         ViewCumulativeDist { get; private set; }
        public ViewAngle            ViewAngle          { get; private set; }
        public ViewDistance         ViewDistance       { get; private set; }

        /// <summary>
        /// The coordinate field's text is given to RoadPointName, and the cumulative distance it
        /// exposes replaces the cumulative field's value.
        /// </summary>
        public override void OnGetViewData()
        {
            RoadPointName roadPointName = new RoadPointName(DataCenter);
            roadPointName.ToString(ViewCoordBP.TextData);
            ViewCumulativeDist.Item = roadPointName.CumulativeDist;
        }

        public override void OnInitialzeView()
        {
            // 先頭の配置情報を取得する。
            if( this.DataCenter != null ) {
                List<DbGmElement> gmList = RoadPlanCenterLineGmElementData.GetGmElementList( this.DataCenter );
                List<DbElementPnt> elemPntList = RoadPlanCenterLineElementData.GetElementPntList( this.DataCenter, gmList );
                DbElementPnt elemPnt = Util.Find<DbElementPnt>( elemPntList, 0 );

                // Angle and length are cleared before the null check, so they read zero when no
                // element point exists, while the coordinate and cumulative distance keep whatever
                // they held.
                ElementPnt = null;
                ViewAngle.Item = (Angle)0d;
                ViewDistance.Item = (Distance)0d;

                if ( elemPnt != null ) {
                    ElementPnt = elemPnt;
                    ViewCoordBP.Item = CoordinateControl.ConvertToSurveyCoordinate(elemPnt);
                    ViewCumulativeDist.Item = this.DataCenter.Horizontal.CumulativeDist;
                    ViewAngle.Item = this.DataCenter.Horizontal.TangentAngle;
                    ViewDistance.Item = this.DataCenter.Horizontal.LengthToIP;
                    
                }
            }
        }

        public override async Task<bool> OnDoWork()
        {
            // Field values are read at the moment of the call and handed to the static worker.
            bool done = await DoWorkMain(
                DataCenter,
                ElementPnt,
                ViewCoordBP.Item,
                ViewCumulativeDist.Item,
                ViewAngle.Item,
                ViewDistance.Item );

            // Stacks are updated only after the centerline was built and stored; a failed run
            // leaves them untouched.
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
            Distance                cumulativeDist,
            Angle                   angle,
            Distance                distance )
        {
            // Each step runs only if the one before it passed: check the start point, add it,
            // calculate the centerline, then store it; the first failure returns false.
            CenterLineTool tool = new CenterLineTool( dataCenter );
            if( tool != null &&
                tool.CheckStartPoint( coordBP, cumulativeDist ) &&
                tool.AddStartPoint( editElemPnt, coordBP, cumulativeDist, angle, distance ) )
            {
                if( await IPCalc.CalcCenterLine( tool ) )
                {
                    return IPCalc.CreateDataAddToDB( tool );
                }
            }

            return false;
        }

        /// <summary>
        /// Each field writes its current value to its stack, and all the writes come before any
        /// field reads its stack back.
        /// </summary>
        void WriteStack()
        {
            ViewCoordBP.WriteStack();
            ViewCumulativeDist.WriteStack();
            ViewDistance.WriteStack();
            ViewAngle.WriteStack();

            ViewCoordBP.ReadStack();
            ViewCumulativeDist.ReadStack();
            ViewDistance.ReadStack();
            ViewAngle.ReadStack();
        }

        #endregion
        /// <summary>
        /// A picked stack item goes to whichever field is selected; the coordinate has no branch
        /// here, so a selection on it changes nothing.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if ( SelItem == ViewCumulativeDist ) {
                await ViewCumulativeDist.SetStackItem(item);
            } else if ( SelItem == ViewAngle ) {
                await ViewAngle.SetStackItem(item);
            } else if ( SelItem == ViewDistance ) {
                await ViewDistance.SetStackItem(item);
            }
        }
    }
}
