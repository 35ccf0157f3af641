using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class CadDrawTests
    {
        [Fact]
        public void FindDrawAreaBoundsThePlanPointsAndKeepsItAfterClear()
        {
            var area = new CadDrawFindArea();
            area.Clear();
            area.AddList(new Coordinate(10, -5));
            area.AddList(new Coordinate(-2, 7, 100));
            area.AddList(new Coordinate(4, 3));
            // A point without a plan position does not widen the area.
            area.AddList(new Coordinate());
            Assert.True(area.FindDrawArea());
            area.Clear();

            Assert.Equal(-2.0, (double)area.CoordStart.N, 12);
            Assert.Equal(-5.0, (double)area.CoordStart.E, 12);
            Assert.Equal(10.0, (double)area.CoordEnd.N, 12);
            Assert.Equal(7.0, (double)area.CoordEnd.E, 12);
        }

        [Fact]
        public void FindDrawAreaWithoutPointsLeavesTheAreaUnset()
        {
            var area = new CadDrawFindArea();
            area.AddList(new Coordinate(1, 1));
            area.FindDrawArea();
            area.Clear();

            Assert.False(area.FindDrawArea());
            Assert.False(area.CoordStart.IsExist2D());
            Assert.False(area.CoordEnd.IsExist2D());
        }
    }
}
