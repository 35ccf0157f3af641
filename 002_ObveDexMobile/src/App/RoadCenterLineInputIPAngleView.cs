/*
 * Replaces the base view's direct IP coordinates with a deflection angle at the previous vertex
 * and a distance from it. AddPointViews builds the name, angle and length fields. OnInitialzePoint
 * turns an existing IP back into an angle and a length relative to its previous vertex. GetPoint
 * turns the entered values forward into a coordinate through IPInputTool.PointFromAngle. Both
 * directions pick the previous vertex with GetPrevVertex from the base-class ID and Index. The
 * angle and length fields keep input history under their stack paths, saved by WriteStack and
 * picked from by OnSetStackItems.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// IP法（交角・距離）：前の点（始点または前の IP）での交角（右が正、前の直線の方向から）と
    /// 前の点からの距離で IP の位置を決めます。始点での方向は始点の方向角です。
    /// </summary>
    public class RoadCenterLineInputIPAngleView : RoadCenterLineInputIPCoordView
    {
        public RoadCenterLineInputIPAngleView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        protected override void AddPointViews(DataCenter dataCenter)
        {
            ViewIPName = new ViewString();
            ViewIPName.TextMain = Properties.Resources.RoadManagerRoad_IPName;
            ViewList.Add(ViewIPName);

            ViewIA = new ViewAngle();
            ViewIA.TextMain = Properties.Resources.RoadManagerRoad_IA;
            ViewIA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewIA.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\IPIA");
            ViewList.Add(ViewIA);

            ViewIPLength = new ViewDistance();
            ViewIPLength.TextMain = Properties.Resources.RoadManagerRoad_IPLength;
            // The range is enforced by the view; GetPoint still checks that the length is above
            // zero.
            ViewIPLength.Min = (Distance)0.001;
            ViewIPLength.Max = (Distance)99999.99;
            ViewIPLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewIPLength.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\IPLength");
            ViewList.Add(ViewIPLength);
        }

        public ViewString ViewIPName { get; private set; }
        public ViewAngle ViewIA { get; private set; }
        public ViewDistance ViewIPLength { get; private set; }

        /// <summary>
        /// IP の前の点の番号（始点が 0、IP は 1 から）
        /// </summary>
        private int GetPrevVertex(List<DbPI> list)
        {
            // Editing: the PI's own position in the list is, in vertex numbering, the vertex just
            // before it, because vertex 0 is the start point.
            if (Index < 0 && ID != 0)
            {
                return list.FindIndex(p => p.PI_ID == ID);
            }
            // When the ID is not found while inserting, or when appending (negative Index with ID
            // 0), the result is list.Count, the last vertex. With three IPs that is 3, the third
            // IP; with none it is 0, the start point.
            int before = (Index >= 0) ? list.FindIndex(p => p.PI_ID == ID) : -1;
            return (before < 0) ? list.Count : before;
        }

        protected override void OnInitialzePoint(CenterLineTool tool, DbPI pi)
        {
            Dictionary<int, IPCalc.IPCurve> curves;
            List<DbPI> list = IPInputTool.GetPIList(tool, out curves);
            List<Coordinate> vertices = IPInputTool.GetVertices(tool, list);
            int prev = GetPrevVertex(list);
            // An edited IP whose ID is not in the list leaves the fields empty.
            if (prev < 0)
            {
                return;
            }
            // The angle is the direction from the previous vertex to the IP minus the incoming
            // direction there. An incoming 30 and a direction of 75 give 45, normalized by
            // Angle.Normalization.
            double dir = vertices[prev].CalcDirectionAngle(pi.CoordValue);
            ViewIPName.Item = pi.PointCtrl.PointName;
            ViewIA.Item = Angle.Normalization((Angle)(dir - IPInputTool.GetIncomingDirection(tool, vertices, prev)));
            // The length is the horizontal distance, so height does not enter into it.
            ViewIPLength.Item = vertices[prev].CalcHorizontalDistance(pi.CoordValue);
        }

        protected override bool GetPoint(CenterLineTool tool, out Coordinate coord, out string name)
        {
            coord = new Coordinate();
            name = ViewIPName.Item;
            if (string.IsNullOrEmpty(name))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
                return false;
            }
            // A length of zero or less is refused here even if it gets past the view's Min.
            if (!ViewIA.Item.HasValue || !ViewIPLength.Item.HasValue || !(ViewIPLength.Item > 0.0))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }
            Dictionary<int, IPCalc.IPCurve> curves;
            // The PI list is read again at the time of the call, so the previous vertex reflects
            // the current road data.
            List<DbPI> list = IPInputTool.GetPIList(tool, out curves);
            coord = IPInputTool.PointFromAngle(tool, list, GetPrevVertex(list), ViewIA.Item, ViewIPLength.Item);
            return true;
        }

        protected override void WriteStack()
        {
            // The base class writes its own history first; the angle and length are added after
            // it.
            base.WriteStack();
            ViewIA.WriteStack();
            ViewIPLength.WriteStack();
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // The stack item goes to whichever of this view's fields is selected; any other
            // selection is left to the base view.
            if (SelItem == ViewIA) await ViewIA.SetStackItem(item);
            else if (SelItem == ViewIPLength) await ViewIPLength.SetStackItem(item);
            else await base.OnSetStackItems(item);
        }
    }
}
