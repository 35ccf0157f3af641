/*
 * Option screen that shifts all composed points on one side of a cross section by a width and a
 * height at once. OnDoWork rebuilds the point list. Points on the chosen side are recreated from
 * their shifted width and their shifted height relative to the center, and other points are copied
 * as they are. The new list then replaces XSection.ComposedPoints.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面の入力：左または右の構成点（中心は除く）を、幅と高さでまとめてずらします。
    /// </summary>
    public class RoadPlanXSectionInputOffsetView : BaseRoadCenterLineInputView
    {
        public RoadPlanXSectionInputOffsetView(DataCenter dataCenter)
            : base(dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.RoadPlanXSection_TitleOffset;
            LayoutType = LayoutType.Setting;
            ViewPosition = new ViewRightLeft();
            ViewPosition.TextMain = Properties.Resources.RoadPlanXSection_InputPosition;
            // Starts at the right side with zero shifts, both limited to ±999.99, so confirming
            // without changes rebuilds the right-side points at the same width and relative
            // height.
            ViewPosition.Item = RightLeft.Right;
            ViewList.Add(ViewPosition);
            ViewWidth = new ViewDistance { TextMain = Properties.Resources.CommonRoad_Width_FromCenterPoint, Min = (Distance)(-999.99), Max = (Distance)999.99 };
            ViewWidth.Item = (Distance)0.0;
            ViewList.Add(ViewWidth);
            ViewHeight = new ViewDistance { TextMain = Properties.Resources.CommonRoad_RelativeHeight, Min = (Distance)(-999.99), Max = (Distance)999.99 };
            ViewHeight.Item = (Distance)0.0;
            ViewList.Add(ViewHeight);
        }

        /// <summary>ずらす横断面</summary>
        public XSection XSection { get; set; }

        public ViewRightLeft ViewPosition { get; private set; }
        public ViewDistance ViewWidth { get; private set; }
        public ViewDistance ViewHeight { get; private set; }

        public override void OnInitialzeView()
        {
        }

        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// 選んだ側の構成点を、中心から離れる向きに幅、上に高さだけずらします。
        /// </summary>
        public override Task<bool> OnDoWork()
        {
            // Both shift values must be entered; an empty field gives the warning and false.
            if (XSection == null || XSection.ComposedPoints == null || !ViewWidth.Item.HasValue || !ViewHeight.Item.HasValue)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                return Task.FromResult(false);
            }
            LocationType side = (ViewPosition.Item == RightLeft.Left) ? LocationType.Left : LocationType.Right;
            // Negative on the left so a positive width moves points away from the center on either
            // side: a left point at -3.0 with width 0.5 goes to -3.5, and a right point at 3.0
            // goes to 3.5.
            double sign = (side == LocationType.Left) ? -1.0 : 1.0;
            var points = new List<ComposedPoint>();
            foreach (ComposedPoint p in XSection.ComposedPoints)
            {
                // Points whose location is not the chosen side, such as the center, are kept as
                // the same objects.
                if (p.LocationType != side)
                {
                    points.Add(p);
                    continue;
                }
                // The center height comes from the original list, which is replaced only after the
                // loop, so every point uses the same center: center 10.0, point 9.2 and height
                // shift 0.3 give relative height -0.5.
                double relative = (double)p.Height - XSectionInputTool.GetCenterHeight(XSection);
                points.Add(XSectionInputTool.CreatePoint(XSection, (Distance)((double)p.CLLength + sign * (double)ViewWidth.Item),
                    (Distance)(relative + (double)ViewHeight.Item), p.Code));
            }
            XSection.ComposedPoints = points;
            return Task.FromResult(true);
        }
    }
}
