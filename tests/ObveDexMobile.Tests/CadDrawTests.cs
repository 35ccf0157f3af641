/*
 * Checks the CAD drawing helpers: the plan bounding area built from added points, and a clothoid's
 * offset at a length together with the length found back from that offset.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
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
            // CoordStart takes the smallest N and E of the points and CoordEnd the largest, so N
            // runs from -2 to 10 and E from -5 to 7; the Z of 100 plays no part.
            Assert.True(area.FindDrawArea());
            // Clear empties the point list only, and the area already found stays readable after
            // it.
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
            // The first find sets an area, so the later find with no points must unset it rather
            // than keep these old bounds.
            area.FindDrawArea();
            area.Clear();

            Assert.False(area.FindDrawArea());
            Assert.False(area.CoordStart.IsExist2D());
            Assert.False(area.CoordEnd.IsExist2D());
        }

        [Fact]
        public void ClothoidLengthAtTheMidpointOffsetEnds()
        {
            // A = 100 from the straight to R = 100 (length 100); the offset asked for is the one
            // at half the length, which the bisection meets exactly on its first step.
            var clothoid = new CadClothoidEntity(new Coordinate(0, 0), new Coordinate(97.5288, 16.3714), (Distance)0.0, (Distance)100.0, 100);
            // ClothoidPreCalc runs before any offset or length is asked for.
            clothoid.ClothoidPreCalc();
            double x = 0, y = 0;
            clothoid.ClothoidCalcOffset((double)clothoid.m_Length / 2, ref x, ref y);

            double len = 0, dx = 0, dy = 0;
            // Running on a task with a 10 s limit makes a search that never converges fail the
            // test instead of hanging it; 0.01 is the tolerance the returned dy is then checked
            // against.
            var task = System.Threading.Tasks.Task.Run(() => clothoid.ClothoidCalcLength(y, 0.01, ref len, ref dx, ref dy));
            Assert.True(task.Wait(System.TimeSpan.FromSeconds(10)));
            Assert.Equal(50.0, len, 1);
            Assert.InRange(dy, y - 0.01, y + 0.01);
        }
    }
}
