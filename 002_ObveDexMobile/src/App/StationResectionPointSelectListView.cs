/*
 * Builds the list tab of the resection point selection: a gray header row followed by one row per
 * known point in ResectionPointData.ResectionArray. Each row shows the point name, its coordinates
 * and the error distance from CalcErrorLength, with a check image reflecting Checked. Checked rows
 * whose error fails the DiffXY test from the saved station setup parameters are tinted pink. The
 * row list is kept in ViewResectionArray and reused across rebuilds.
 */
using System.Collections.Generic;
using System.Drawing;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class StationResectionPointSelectListView : BaseStationResectionPointView
    {
        public StationResectionPointSelectListView(StationResectionPointLogicData resectionPointData)
            : base(resectionPointData)
        {}

        public List<ViewObject> ViewResectionArray { get; private set; }

        public static string TabName
        {
            get
            {
                return Properties.Resources.CommonItem_List;
            }
        }
        public override bool ReinitializeListView()
        {
            base.ReinitializeListView();

            // ViewList is emptied first so repeated rebuilds do not stack up header and point
            // rows.
            ViewList.Clear();

            var viewStakeout = new ViewDetail();
            viewStakeout.TextMain = Properties.Resources.UtilityTransCoord_KnownPointList;
            viewStakeout.BackColor = Color.LightGray;
            viewStakeout.ViewControlSize = ViewControlSize.Small;
            ViewList.Add(viewStakeout);

            var list = ViewResectionArray;
            // The list goes in by ref so an existing instance is cleared and refilled rather than
            // replaced; when the data or its array is null the method returns false and only the
            // header row is shown.
            if (AddListResectionItem(ResectionPointData, ref list))
            {
                ViewResectionArray = list;
                ViewListAddRange(list);
            }

            return true;
        }

        private static bool AddListResectionItem(StationResectionPointLogicData resectionPointData, ref List<ViewObject> viewResectionArray)
        {
            if (viewResectionArray != null)
            {
                viewResectionArray.Clear();
            }
            else
            {
                viewResectionArray = new List<ViewObject>();
            }

            // StationSetupPrmIO.Readを使用するのは、座標差異表示の判定に画面上で利用している設定値存在が必須であるため
            if (resectionPointData != null && resectionPointData.ResectionArray != null)
            {
                var paramIO = new StationSetupPrmIO();
                // Read once before the loop because the pink tint of every checked row depends on
                // the DiffXY threshold from these saved settings.
                paramIO.Read();

                foreach (var resection in resectionPointData.ResectionArray)
                {
                    ViewObject vo = new ViewObject();

                    vo.ViewControlType = ViewControlType.ListView;
                    vo.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                    vo.SelectItemData = new SelectItemData(resection, resection.Coord.PointName);
                    vo.TextMain = resection.Coord.PointName;

                    string wk = ListTool.GetStringCoordinate(resection.Coord.Coordinate, new CoordinateResources());
                    var diff = BaseStationResectionPointView.CalcErrorLength(resectionPointData.Station, resection);
                    wk += string.Format("{0}:{1}",
                    Properties.Resources.MsrPageTitle_StakeoutDiff, AppResources.ToString(diff));

                    vo.TextSub = wk;
                    vo.Image = resection.Checked ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);

                    if (resection.Checked)
                    {
                        // Unchecked rows keep the default color whatever their error, and a
                        // checked row passing CheckDiffData keeps it too.
                        vo.BackColor = ListTool.CheckDiffData(diff, paramIO.DiffXY) ? vo.BackColor : Color.LightPink;
                    }

                    viewResectionArray.Add(vo);
                }
                return true;
            }
            return false;
        }

        public override void OnInitialzeView()
        {
            MapInfo.VisibleCadControl = false;
        }
    }
}
