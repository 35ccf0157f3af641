using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using Xunit;
using Status = ObveDex.Mobile.Common.Calculation.BasicCalc2D.Status;

namespace ObveDexMobile.Tests
{
    public class CalculationTests
    {
        private static double Deg(double degree) => degree * Math.PI / 180.0;

        private static void Near(Coordinate expected, Coordinate actual, int digits = 9)
        {
            Assert.Equal((double)expected.N, (double)actual.N, digits);
            Assert.Equal((double)expected.E, (double)actual.E, digits);
        }

        [Fact]
        public void AreaJobGivesPlanAreaPerimeterAndSurfaceArea()
        {
            // An L-shaped lot on a plane rising 1 m per 10 m northwards: the split must avoid the
            // notch, and the surface area is the plan area times sqrt(1.01).
            var lot = new List<SurveyCoordinate>();
            foreach (var (n, e) in new[] { (0.0, 0.0), (0.0, 20.0), (10.0, 20.0), (10.0, 10.0), (20.0, 10.0), (20.0, 0.0) })
            {
                lot.Add(new SurveyCoordinate(n, e, n / 10.0));
            }
            var data = new CogoCalcAreaData();
            Assert.True(data.Calc(lot));
            Assert.Equal(300.0, (double)data.Areas2D, 9);
            Assert.Equal(80.0, (double)data.Length, 9);
            Assert.Equal(300.0 * Math.Sqrt(1.01), (double)data.Areas3D, 9);
            Assert.Equal(3, data.TaiList.Count);
        }

        [Fact]
        public void TurnHAngleFoldsIntoPlusMinusPi()
        {
            Assert.Equal(Deg(-10), (double)BasicCalc2D.TurnHAngle(Deg(350)), 12);
            Assert.Equal(Deg(170), (double)BasicCalc2D.TurnHAngle(Deg(-190)), 12);
            Assert.False(BasicCalc2D.TurnHAngle(Angle.DataEmpty).HasValue);
        }

        [Fact]
        public void AngleDistanceBetweenPoints()
        {
            AngleDist ad;
            Assert.Equal(Status.Success, BasicCalc2D.GetAngleDistFromCoord(new Coordinate(0, 0, 10), new Coordinate(-3, -4, 22), out ad));
            Assert.Equal(Math.PI + Math.Atan2(4, 3), (double)ad.HaVal, 12);
            Assert.Equal(13.0, (double)ad.SdVal, 12);
            Assert.Equal(Math.Atan2(5, 12), (double)ad.VaVal, 12);   // zenith angle
            // Without heights only the plan values are set; the same plan position is an error.
            Assert.Equal(Status.Success, BasicCalc2D.GetAngleDistFromCoord(new Coordinate(0, 0), new Coordinate(0, 5), out ad));
            Assert.False(ad.VaVal.HasValue);
            Assert.Equal(Status.ErrorBadGeometry, BasicCalc2D.GetAngleDistFromCoord(new Coordinate(1, 1, 0), new Coordinate(1, 1, 5), out ad));

            RdmResult rdm;
            BasicCalc2D.CalcRdmMain(new Coordinate(0, 0, 0), new Coordinate(0, 20, -2), out rdm);
            Assert.Equal(-10.0, (double)rdm.rGd, 12);   // 1:-10
            Assert.Equal(-10.0, (double)rdm.rVp, 12);   // -10 %

            Angle dHa; Distance d12, d13;
            BasicCalc2D.GetAngleDistFromCoord(new Coordinate(0, 0), new Coordinate(10, 0), new Coordinate(0, -5), out dHa, out d12, out d13);
            Assert.Equal(Deg(270), (double)dHa, 12);
        }

        [Fact]
        public void CoordinatesFromDirectionAndOffsets()
        {
            Coordinate c;
            // dHA way: 90° right of P1→P2 (north), 10 m, 2 m up.
            BasicCalc2D.GetCoordFromAngDist(new Coordinate(0, 0, 5), new Coordinate(10, 0), new AngleDist(Deg(90), 0, 0, 10, 2), out c);
            Near(new Coordinate(0, 10), c);
            Assert.Equal(7.0, (double)c.Z, 12);

            // Line offset: 5 along P1→P2 and 2 to the right, on the grade from Z 10 to Z 20.
            Assert.Equal(Status.General, BasicCalc2D.GetCoordFromOffset(new Coordinate(0, 0, 10), new Coordinate(0, 10, 20), 5, 2, 1, out c));
            Near(new Coordinate(-2, 5), c);
            Assert.Equal(16.0, (double)c.Z, 12);
            Assert.Equal(ERROR_CODE.SUCCESS, BasicCalc2D.GetCoordFromOffset(new Coordinate(0, 0, 10), (Angle)Deg(90), 5, 0, 1, out c));
            Near(new Coordinate(0, 5), c);
            Assert.Equal(11.0, (double)c.Z, 12);

            // And back: a measured point gives length, width and height against the line.
            LineOffsetResult line;
            Assert.Equal(Status.OK, BasicCalc2D.CalcLineOffset(new Coordinate(0, 0, 10), new Coordinate(0, 10, 20), new Coordinate(-2, 5, 16), out line));
            Assert.Equal(5.0, (double)line.OffsetLength, 9);
            Assert.Equal(2.0, (double)line.OffsetWidth, 9);
            Assert.Equal(1.0, (double)line.OffsetHeight, 9);
        }

        [Fact]
        public void Intersections()
        {
            var c = new Coordinate();
            Assert.Equal(Status.Success, BasicCalc2D.GetIntersect4p(new Coordinate(0, 0), new Coordinate(10, 10), new Coordinate(0, 10), new Coordinate(10, 0), ref c));
            Near(new Coordinate(5, 5), c);
            Assert.Equal(Status.ErrorBadGeometry, BasicCalc2D.GetIntersect4p(new Coordinate(0, 0), new Coordinate(0, 10), new Coordinate(1, 0), new Coordinate(1, 10), ref c));
            Assert.Equal(RayAnalyse.IntersectResult3.Parallel,
                         BasicCalc2D.GetIntersect2L(new Line2D(new Coordinate(0, 0), new Coordinate(0, 10)), new Line2D(new Coordinate(1, 0), new Coordinate(1, 10)), ref c));

            BasicCalc2D.GetIntersectPT(new Line2D(new Coordinate(0, 0), new Coordinate(10, 10)), new Coordinate(0, 10), ref c);
            Near(new Coordinate(5, 5), c);

            var pts = new Coordinate[2];
            // Line E = 3 (south to north) through a circle of radius 5: the southern point first.
            Assert.Equal(Status.Cross2Point, BasicCalc2D.GetIntersectLC(new Line2D(new Coordinate(-10, 3), new Coordinate(10, 3)), new Circle2D(new Coordinate(0, 0), 5), ref pts));
            Near(new Coordinate(-4, 3), pts[0]);
            Near(new Coordinate(4, 3), pts[1]);
            Assert.Equal(Status.Cross1Point, BasicCalc2D.GetIntersectLC(new Line2D(new Coordinate(-10, 5), new Coordinate(10, 5)), new Circle2D(new Coordinate(0, 0), 5), ref pts));
            Assert.Equal(Status.ErrorBadGeometry, BasicCalc2D.GetIntersectLC(new Line2D(new Coordinate(-10, 6), new Coordinate(10, 6)), new Circle2D(new Coordinate(0, 0), 5), ref pts));

            // Circles 8 apart with radii 5: the point right of centre 1 → centre 2 first.
            Assert.Equal(Status.Cross2Point, BasicCalc2D.GetIntersectCC(new Circle2D(new Coordinate(0, 0), 5), new Circle2D(new Coordinate(8, 0), 5), ref pts));
            Near(new Coordinate(4, 3), pts[0]);
            Near(new Coordinate(4, -3), pts[1]);
            Assert.Equal(Status.ErrorBadGeometry, BasicCalc2D.GetIntersectCC(new Circle2D(new Coordinate(0, 0), 5), new Circle2D(new Coordinate(20, 0), 5), ref pts));
        }

        [Fact]
        public void DivisionLayouts()
        {
            DivisionResult r;
            // 3 parts of 30 m: 3 extension points on each side around the 4 points P1..P2.
            Assert.Equal(CalcResult.OK, BasicCalc2D.CalcDivision(new Coordinate(0, 0), new Coordinate(30, 0), 3, out r));
            Assert.Equal(10, r.DivisionPtArray.Length);
            Near(new Coordinate(-30, 0), r.DivisionPtArray[0]);
            Near(new Coordinate(0, 0), r.DivisionPtArray[3]);
            Near(new Coordinate(30, 0), r.DivisionPtArray[6]);
            // A 10 m pitch on 25 m: 2 parts as the equal division lays them out, 0, 10 and the end 25 (the last
            // part takes the remainder), with 2 extension points each side.
            Assert.Equal(CalcResult.OK, BasicCalc2D.CalcDivision(new Coordinate(0, 0), new Coordinate(25, 0), (Distance)10, out r));
            Assert.Equal(new[] { -20.0, -10, 0, 10, 25, 35, 45 }, Array.ConvertAll(r.DivisionPtArray, p => Math.Round((double)p.N, 9)));
            Assert.Equal(CalcResult.NG, BasicCalc2D.CalcDivision(new Coordinate(0, 0), new Coordinate(0, 0), 3, out r));

            // Circle division starts north of the centre and runs clockwise.
            Assert.Equal(Status.NormalEnd, BasicCalc2D.CalcCurveDivision(new Coordinate(0, 0), 10, 4, out r));
            Near(new Coordinate(0, 10), r.DivisionPtArray[1]);
            // A pitch longer than half the circumference leaves fewer than two points.
            Assert.Equal(Status.ErrorParameter, BasicCalc2D.CalcCurveDivision(new Coordinate(0, 0), 10, (Distance)32, out r));
        }

        [Fact]
        public void CurveOffsetDefinitionsAgree()
        {
            // A right-hand quarter circle of radius 10 from (0,0) heading north, ending at (10,10).
            var p1 = new Coordinate(0, 0, 0);
            var p2 = new Coordinate(10, 10, 10);
            CurveOffsetResult a, b, c, d;
            Assert.Equal(Status.General, BasicCalc2D.GetCoordFromCurveOffset(p1, p2, 10.0, Math.PI * 2.5, 2, 0, out a));
            Assert.Equal(Status.General, BasicCalc2D.GetCoordFromCurveOffset(p1, p2, (Angle)0, (Angle)Deg(90), Math.PI * 2.5, 2, 0, out b));
            Assert.Equal(Status.General, BasicCalc2D.GetCoordFromCurveOffset(p1, (Angle)0, (Angle)Deg(90), 10.0, Math.PI * 2.5, 2, 0, out c));
            Assert.Equal(Status.General, BasicCalc2D.GetCoordFromCurveOffset(p1, (Angle)0, 10.0, Math.PI * 5, Math.PI * 2.5, 2, 0, out d));
            // Half way along, 2 m right (towards the centre) lies on radius 8.
            var expected = new Coordinate(8 * Math.Sin(Deg(45)), 10 - 8 * Math.Cos(Deg(45)));
            foreach (var r in new[] { a, b, c, d })
            {
                Near(expected, r.CoordCalc);
                Near(new Coordinate(0, 10), r.CoordP0);
                Assert.Equal(10.0, (double)r.Radius, 9);
                Assert.Equal(Math.PI * 5, (double)r.ArcLength, 9);
            }
            Assert.Equal(5.0, (double)a.CoordCalc.Z, 9);   // on the grade from P1 to P2

            // Past the end the stake lies on the tangent, which is reported but not on the curve.
            Assert.Equal(Status.ErrorHearPin, BasicCalc2D.GetCoordFromCurveOffset(p1, p2, 10.0, Math.PI * 5 + 3, 0, 0, out a));
            Near(new Coordinate(10, 13), a.CoordCalc);
            Assert.Equal(Status.ErrorBadGeometry, BasicCalc2D.GetCoordFromCurveOffset(p1, p2, 5.0, 0, 0, 0, out a));

            // Measured point back to length and width along the curve.
            Assert.Equal(Status.OK, BasicCalc2D.CalcCurveOffset(p1, p2, 10.0, new Coordinate(expected.N, expected.E, 7), out a));
            Assert.Equal(Math.PI * 2.5, (double)a.OffsetLength, 9);
            Assert.Equal(2.0, (double)a.OffsetWidth, 9);
            Assert.Equal(2.0, (double)a.OffsetHeight, 9);
            Assert.Equal(Status.OK, BasicCalc2D.CalcCurveOffset(p1, p2, 10.0, new Coordinate(-4, 1), out a));
            Assert.Equal(-4.0, (double)a.OffsetLength, 9);   // before the start, on the tangent
            Assert.Equal(1.0, (double)a.OffsetWidth, 9);
        }

        private static PointInfo Observe(Coordinate station, double omega, Coordinate target, bool withDistance)
        {
            var pt = new PointInfo { coordinate = target };
            double bearing = Math.Atan2(target.E - station.E, target.N - station.N);
            double hd = station.CalcHorizontalDistance(target);
            double vd = target.Z - station.Z;
            pt.rawDataInfo.ha = Angle.Normalization(bearing - omega);
            pt.rawDataInfo.va = Math.Atan2(hd, vd);
            pt.rawDataInfo.sd = withDistance ? Math.Sqrt(hd * hd + vd * vd) : Distance.DataEmpty;
            pt.rawDataInfo.th = 0;
            return pt;
        }

        [Fact]
        public void ResectionFindsTheStation()
        {
            var station = new Coordinate(100, 200, 50);
            var known = new[] { new Coordinate(150, 210, 52), new Coordinate(120, 260, 48), new Coordinate(60, 230, 55) };
            // Three directions only: exact solution, no redundancy for a sigma.
            var angles = Array.ConvertAll(known, k => Observe(station, 0.3, k, false));
            ResectionResult r = StationPosition.CalcResection(angles, 0);
            Near(station, r.tsPos, 6);
            Assert.Equal(50.0, (double)r.tsPos.Z, 6);
            Assert.Equal(0.3, (double)r.deltaHA, 9);
            Assert.False(r.sigma.HasValue);

            // Two points with distances are enough and leave one redundant observation.
            var two = new[] { Observe(station, 0.3, known[0], true), Observe(station, 0.3, known[1], true) };
            r = StationPosition.CalcResection(two, 0);
            Near(station, r.tsPos, 6);
            Assert.Equal(0.0, two[0].resectionRegidual.hdGap, 6);
            Assert.True(r.sigma.HasValue);

            // Points on one circle with the station cannot fix it.
            var circle = new[] { new Coordinate(110, 200), new Coordinate(100, 210), new Coordinate(90, 200) };
            Assert.Throws<BaseException>(() => StationPosition.CalcResection(Array.ConvertAll(circle, k => Observe(new Coordinate(100, 190), 0, k, false)), 0));
        }

        [Fact]
        public void KnownLineUsesTheLineBearing()
        {
            var station = new Coordinate(10, 10, 5);
            var p1 = new Coordinate(20, 10, 6);
            var p2 = new Coordinate(20, 20, 6);
            var pts = new[] { Observe(station, 1.0, p1, true), Observe(station, 1.0, p2, true) };
            KnownLineResult r = StationPosition.CalcKnownLine(pts, Angle.DataEmpty, 0);
            Near(station, r.tsPos, 9);
            Assert.Equal(5.0, (double)r.tsPos.Z, 9);
            Assert.Equal(1.0, (double)r.deltaHA, 9);
            Assert.Equal(10.0, pts[0].rawDataInfo.hd, 9);
            // Only P1 and the given bearing of the line are needed.
            pts[1].coordinate = new Coordinate();
            Near(station, StationPosition.CalcKnownLine(pts, (Angle)Deg(90), 0).tsPos, 9);
        }

        [Fact]
        public void SelfCrossingPolygonAndTriangleArea()
        {
            Assert.True(BasicCalc3D.HaveACrossPnt(new[] { new Coordinate(0, 0), new Coordinate(10, 10), new Coordinate(10, 0), new Coordinate(0, 10) }));
            Assert.False(BasicCalc3D.HaveACrossPnt(new[] { new Coordinate(0, 0), new Coordinate(10, 0), new Coordinate(10, 10), new Coordinate(0, 10) }));
            Assert.Equal(50.0 * Math.Sqrt(2), (double)BasicCalc3D.GetTriangleArea3D(new[] { new Coordinate(0, 0, 0), new Coordinate(10, 0, 10), new Coordinate(0, 10, 0) }), 9);
        }

        [Fact]
        public void ClothoidPointAtRadius()
        {
            // A = 100, R = 100: L = 100 and τ = 0.5 (x = L(1 - τ²/10 + τ⁴/216 - ...), y = L(τ/3 - τ³/42 + ...)).
            Coordinate c = ClothoidCurveLine.CalcPolarCoordinate(100, 100);
            Assert.Equal(97.5288, (double)c.N, 4);
            Assert.Equal(16.3714, (double)c.E, 4);
        }

        [Fact]
        public void DoubleAngleAndObservationDifferenceAcrossZero()
        {
            // Two sets (face left, face right) on a target near 0°; the reduced directions are
            // 359°59'59.0", 0°00'01.0", 0°00'00.5" and 359°59'59.5" (0.1" units).
            int?[,] angles = { { 0, 12959990 }, { 6480000, 6480010 }, { 0, 5 }, { 6480000, 6479995 } };
            TsuikaiHResult result;
            Assert.Equal(TsuikaiStatus.General, CalcTsuikai.CalcTsuikaiH(angles, out result));
            Assert.Equal(1200, result.Baikaku[0, 0]);
            Assert.Equal(1200, result.Baikaku[1, 0]);
            Assert.Equal(0, result.BaikatuSa[0]);
            Assert.Equal(30, result.KansokuSa[0]);
        }
    }
}
