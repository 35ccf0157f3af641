/*
 * Checks the static helpers of BaseCoordSelectListView that build, filter, sort and label the
 * coordinate selection list from a CoordinateControlList, and checks that stakeout sort settings
 * written through SortItemData are the ones StakeoutCoordPointSelectListView reads back. Point<T>
 * builds any DbCoordBase kind with a name, code, type bits, data source and plan position at
 * height 0. Item is the list's row type, and Names reduces rows to point names so the order can be
 * compared.
 */
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;
using Item = ObveDex.Mobile.App.BaseCoordSelectListView.CoordinateAllList;
using Res = ObveDex.Mobile.App.Properties.Resources;

namespace ObveDexMobile.Tests
{
    public class ViewsTests
    {
        private static T Point<T>(int id, string name, string code, int pointType, DataSource source, double n, double e) where T : DbCoordBase, new()
        {
            var coord = new T();
            coord.CoordID = id;
            coord.PointCtrl = new DbPointNameControl { PointName = name, FCode = code };
            coord.PointType = pointType;
            coord.DataSource = source;
            coord.CoordValue = new Coordinate(n, e, 0.0);
            return coord;
        }

        private static string[] Names(List<Item> list) => list.Select(i => i.CoordBase.PointCtrl.PointName).ToArray();

        [Fact]
        public void CoordinateListTakesTheChosenPointKindsAndFilters()
        {
            // Two control points, one with the GNSS bit and a Gnss source. Two stakeout points,
            // one measured and one from GNSS. One element point with chainage 20.
            var listAll = new CoordinateControlList();
            listAll.ListCP = new List<DbControlPoint>
            {
                Point<DbControlPoint>(1, "K1", "A", PointTypeT.ControlPoint, DataSource.ManuallyInput, 0, 0),
                Point<DbControlPoint>(2, "G1", "A", PointTypeT.ControlPoint | PointTypeT.ControlPointGNSS, DataSource.Gnss, 5, 0),
            };
            listAll.ListSS = new List<DbCoordinate>
            {
                Point<DbCoordinate>(3, "s-1", "B", PointTypeT.StakeoutPoint, DataSource.Measure, 0, 50),
                Point<DbCoordinate>(4, "S-2", "b", PointTypeT.StakeoutPoint, DataSource.Gnss, 0, 3),
            };
            var element = Point<DbElementPnt>(5, "BP", string.Empty, PointTypeT.ElementPoint, DataSource.ManuallyInput, 0, 0);
            element._CumulativeDist = (Distance)20.0;
            listAll.ListEM = new List<DbElementPnt> { element };

            // All kinds: GNSS control points and stakeout points are split by their own switches.
            var sort = new SortItemData { UseCP_GNSS = false, UseSS = false };
            // With both switches off, G1 and the measured stakeout point s-1 are dropped, yet the
            // GNSS stakeout point S-2 stays, so UseSS does not cover it. The rows keep the order
            // control, stakeout, element.
            var list = BaseCoordSelectListView.CreateCoordinateAllList(listAll, CoordSelectModule.Type.AllPoint, sort);
            Assert.Equal(new[] { "K1", "S-2", "BP" }, Names(list));
            Assert.Equal(PointTypeT.StakeoutPoint, list[1].PointTypeT);
            // CumulativeDist is taken from the element point's _CumulativeDist and is empty for
            // the control point.
            Assert.Equal(20.0, (double)list[2].CumulativeDist, 6);
            Assert.False(list[0].CumulativeDist.HasValue);

            // Name and code match in part and ignore case; the range keeps points near the reference.
            sort = new SortItemData { PointName = "s-", Code = "B" };
            // "s-" matches both s-1 and S-2, and code "B" matches both "B" and "b"; the points
            // coded "A" are dropped.
            Assert.Equal(new[] { "s-1", "S-2" }, Names(BaseCoordSelectListView.CreateCoordinateAllList(listAll, CoordSelectModule.Type.AllPoint, sort)));
            sort = new SortItemData { UseSearchRange = true, SearchRange = (Distance)10.0, SearchRefCoord = new SurveyCoordinate(new Coordinate(0.0, 0.0, 0.0)) };
            // Against the origin with range 10, K1 (0 m), G1 (5 m), S-2 (3 m) and BP (0 m) stay,
            // and s-1 at 50 m is dropped.
            Assert.Equal(new[] { "K1", "G1", "S-2", "BP" }, Names(BaseCoordSelectListView.CreateCoordinateAllList(listAll, CoordSelectModule.Type.AllPoint, sort)));
        }

        [Fact]
        public void CoordinateListSortsByIdNameOrChainage()
        {
            Item Make(int id, string name, double chainage) => new Item
            {
                CoordBase = Point<DbCoordinate>(id, name, string.Empty, 0, DataSource.ManuallyInput, 0, 0),
                CumulativeDist = (Distance)chainage,
            };
            // A fresh list for each call, so every sort starts from the same order B, A, C.
            List<Item> Items() => new List<Item> { Make(2, "B", 30), Make(3, "A", 10), Make(1, "C", 20) };

            var sort = new SortItemData { SortType = Sort_Type.CoordID, SortOrder = Sort_Order.New };
            // New puts the highest CoordID first (A has 3, C has 1), and Old reverses this.
            Assert.Equal(new[] { "A", "B", "C" }, Names(BaseCoordSelectListView.SortCoordinateAllList(sort, CoordSelectModule.Type.AllPoint, Items())));
            sort.SortOrder = Sort_Order.Old;
            Assert.Equal(new[] { "C", "B", "A" }, Names(BaseCoordSelectListView.SortCoordinateAllList(sort, CoordSelectModule.Type.AllPoint, Items())));
            sort.SortType = Sort_Type.PointName;
            // Sorting by name gives A, B, C here even though SortOrder is still Old.
            Assert.Equal(new[] { "A", "B", "C" }, Names(BaseCoordSelectListView.SortCoordinateAllList(sort, CoordSelectModule.Type.AllPoint, Items())));
            // Points on the centre line always follow the chainage.
            Assert.Equal(new[] { "A", "C", "B" }, Names(BaseCoordSelectListView.SortCoordinateAllList(sort, CoordSelectModule.Type.CenterPoint, Items())));
        }

        [Fact]
        public void PointTypeTextFollowsTheMapLayers()
        {
            // Labels a single point built with only its type bits and data source varied.
            string Text(int pointType, DataSource source) => BaseCoordSelectListView.GetStringPointType(Point<DbCoordinate>(1, "P", string.Empty, pointType, source, 0, 0));

            Assert.Equal(Res.CommonCoordType_CP, Text(PointTypeT.ControlPoint, DataSource.ManuallyInput));
            Assert.Equal(Res.CommonCoordType_CP_GNSS, Text(PointTypeT.ControlPoint | PointTypeT.ControlPointGNSS, DataSource.Gnss));
            // For stakeout points the data source decides the label: Gnss gives SS_GNSS and
            // Measure gives SS.
            Assert.Equal(Res.CommonCoordType_SS_GNSS, Text(PointTypeT.StakeoutPoint, DataSource.Gnss));
            Assert.Equal(Res.CommonCoordType_SS, Text(PointTypeT.StakeoutPoint, DataSource.Measure));
            Assert.Equal(Res.CommonCoordType_BM, Text(PointTypeT.BenchMarkPoint, DataSource.ManuallyInput));
            // A point with the control bit among others counts as a control point, as on the map.
            Assert.Equal(Res.CommonCoordType_CC, Text(PointTypeT.ControlPoint | PointTypeT.MeasurePoint, DataSource.ManuallyInput));
            // A null point gives an empty label rather than an exception.
            Assert.Equal(string.Empty, BaseCoordSelectListView.GetStringPointType(null));
        }

        [Fact]
        public void StakeoutFilterChosenUnderTheStakeoutListsSortIsTheOneTheStakeoutListReads()
        {
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"views_{System.Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            // The sort settings are stored through RegistryMgr, so it is first bound to a fresh
            // SQLite database in the temp folder.
            RegistryMgr.Initialize(db, path);

            // The stakeout list tab opens with no parcel, so its Sort screen (the attribute view, a WPF view not built
            // here) reads and writes the settings of the list's default type, Fixed, as below.
            var sort = new SortItemData();
            sort.ReadSortAttribute(CoordSelectModule.Type.Fixed);
            sort.UseStakeoutType = Use_StakeoutType.StakeoutPointNotMeasured;
            sort.WriteSortAttribute(CoordSelectModule.Type.Fixed);
            // The value written under Type.Fixed is the one GetUseStakeoutType returns.
            Assert.Equal(Use_StakeoutType.StakeoutPointNotMeasured, StakeoutCoordPointSelectListView.GetUseStakeoutType());
        }
    }
}
