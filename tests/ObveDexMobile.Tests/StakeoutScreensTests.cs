using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    /// <summary>
    /// The logic behind the stakeout, COGO, road and coordinate screens.
    /// </summary>
    public class StakeoutScreensTests
    {
        private static DataCenter NewRoadJob(HorizontalMethod method)
        {
            var path = Path.Combine(Path.GetTempPath(), $"stakeoutscreens_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            var dataCenter = new DataCenter();
            dataCenter.DBConnection = db;
            var alignment = new DbAlignment { Name = "R1", Note = string.Empty };
            alignment.AddToDB(db);
            var horizontal = new DbHorizontal { HorizontalID = alignment.AlignmentID, Name = "R1", Method = method, Note = string.Empty };
            horizontal.IntervalMain = (Distance)20.0;
            horizontal.AddToDB(db);
            dataCenter.Horizontal = horizontal;
            return dataCenter;
        }

        private static CenterLineTool WithStartPoint(DataCenter dc, Angle tangent, Distance lengthToIP)
        {
            var tool = new CenterLineTool(dc);
            Assert.True(tool.AddStartPoint(null, new SurveyCoordinate(0, 0, Distance.DataEmpty, "BP"), (Distance)0.0, tangent, lengthToIP));
            return new CenterLineTool(dc);
        }

        private static void AssertNE(double n, double e, Coordinate c)
        {
            Assert.Equal(n, (double)c.N, 4);
            Assert.Equal(e, (double)c.E, 4);
        }

        [Fact]
        public void BatterRailGivesTheMeasuredPointAgainstTheChosenSlope()
        {
            // Section running east (the road north): the width is the east offset. The slope falls 1:2 from
            // (width 5, height 10) to (11, 7); the measured point is at width 8, height 9.
            var logic = new BatterRailLogic(null);
            logic.XSection = new XSection { CenterCoordinate = new Coordinate(0.0, 0.0, 0.0), DirectionAzimuth = (Angle)(Math.PI / 2.0) };
            // Chosen on the section drawing, end first: north is the height, east the width.
            logic.BatterRailSelectData.SelectedLine = new CadLineEntity(new Coordinate(7.0, 11.0), new Coordinate(10.0, 5.0));
            Assert.Null(logic.CalcResult());
            logic.BatterRailData.SetMeasuredCoordinate(new Coordinate(40.0, 8.0, 9.0));

            BatterRailLogic.Result r = logic.CalcResult();
            Assert.Equal(6.0, r.HorizontalWidth, 6);
            Assert.Equal(-3.0, r.VerticalHeight, 6);
            Assert.Equal(Math.Sqrt(45.0), r.SlopeLength, 6);
            Assert.Equal(-50.0, r.SlopeGradient, 6);
            Assert.Equal(2.0, r.SlopeGradientRatio, 6);
            // The slope is at 8.5 at width 8, so the point is 0.5 above it; at height 9 the slope
            // is at width 7, 1 short of the point.
            Assert.Equal(0.5, r.HeightDifference, 6);
            Assert.Equal(1.0, r.HorizontalDifference, 6);
            Assert.Equal(3.0 / Math.Sqrt(45.0), r.PerpendicularDifference, 6);
            Assert.Equal(21.0 / Math.Sqrt(45.0), r.MeasurePointSlopeLength, 6);
            Assert.Equal((-3.0, 1.0, 9.0), (Math.Round(r.HorizontalStartPoint, 9), r.HeightStartPoint, r.SeaLevel));
        }

        [Fact]
        public void CoordinateTransformationResidualsComeFromTheUsedPoints()
        {
            // Observed points shifted by (100, 200) and raised 1; the third known point is 0.03 off in E and 0.02 in Z.
            var data = new TransCoordData { Enable = true, Is3DCalc = true };
            data.CoordList = new List<TransCoord.KnownCoord>
            {
                new TransCoord.KnownCoord { Kwn = new SurveyCoordinate(new Coordinate(100.0, 200.0, 11.0)), Obs = new SurveyCoordinate(new Coordinate(0.0, 0.0, 10.0)) },
                new TransCoord.KnownCoord { Kwn = new SurveyCoordinate(new Coordinate(150.0, 200.0, 11.0)), Obs = new SurveyCoordinate(new Coordinate(50.0, 0.0, 10.0)) },
                new TransCoord.KnownCoord { Kwn = new SurveyCoordinate(new Coordinate(100.0, 250.03, 11.02)), Obs = new SurveyCoordinate(new Coordinate(0.0, 50.0, 10.0)), Use = TransCoord.UseList.H_Error_Only },
            };
            Assert.True(BaseCoordTransPointView.CalcMain(data));
            Assert.Equal(0.0, data.CoordList[0].SDDiff, 6);
            Assert.True(double.IsNaN(data.CoordList[2].SDDiff));
            // Height shift is the mean of (1, 1, 1.02); each residual is against it.
            Assert.Equal(-0.02 / 3.0, data.CoordList[0].HDiff, 6);
            Assert.Equal(0.04 / 3.0, data.CoordList[2].HDiff, 6);

            // A point left out has no residual; with no point for heights a 3D transformation fails.
            data.CoordList[1].Checked = false;
            data.CoordList[2].Use = TransCoord.UseList.SD_Error_Only;
            data.CoordList[0].Use = TransCoord.UseList.SD_Error_Only;
            Assert.False(BaseCoordTransPointView.CalcMain(data));
        }

        [Fact]
        public void CornerCutsGoOnBothLegsOrOnATangentArc()
        {
            // Corner at the origin, legs north and east (a right angle).
            var corner = new StakeoutCornerLogic(null);
            corner.PointDefinition = StakeoutCornerLogic.PointNumDefinition.Point3Definition;
            corner.CoordP1 = new SurveyCoordinate(10.0, 0.0, 0.0);
            corner.CoordP2 = new SurveyCoordinate(0.0, 0.0, 0.0);
            corner.CoordP3 = new SurveyCoordinate(0.0, 10.0, 0.0);

            corner.CornerType = StakeoutCornerLogic.CornerStyle.Line;
            corner.LineStyle = CornerCutOffLineType.PointDistance;
            corner.PointDistance1 = (Distance)3.0;
            corner.PointDistance2 = (Distance)4.0;
            List<StakeoutInfo> line = StakeoutCornerReferencePositionView.Calc(corner);
            Assert.Equal(2, line.Count);
            AssertNE(3.0, 0.0, line[0].TargetCoordinate.Coordinate);
            AssertNE(0.0, 4.0, line[1].TargetCoordinate.Coordinate);
            Assert.Equal(CoordinateControl.StakeoutType.StakeoutCornerCut_Line, line[0].StakeoutType);
            // A cut length of 3√2 takes 3 along each leg.
            corner.LineStyle = CornerCutOffLineType.CutOffLength;
            corner.CutOffLength = (Distance)(3.0 * Math.Sqrt(2.0));
            AssertNE(3.0, 0.0, StakeoutCornerReferencePositionView.Calc(corner)[0].TargetCoordinate.Coordinate);

            // Radius 5: tangent points 5 along each leg, centre (5, 5), middle point on the bisector.
            corner.CornerType = StakeoutCornerLogic.CornerStyle.Curve;
            corner.CurveStyle = CornerCutOffCurveType.Radius;
            corner.Radius = (Distance)5.0;
            corner.DivisionWay = BaseStakeoutDivisionLogic.Division_Way.Division;
            corner.CircleDivisionNum = 3;
            List<StakeoutInfo> arc = StakeoutCornerReferencePositionView.Calc(corner);
            Assert.Equal(3, arc.Count);
            AssertNE(5.0, 0.0, arc[0].TargetCoordinate.Coordinate);
            AssertNE(5.0 - 5.0 / Math.Sqrt(2.0), 5.0 - 5.0 / Math.Sqrt(2.0), arc[1].TargetCoordinate.Coordinate);
            AssertNE(0.0, 5.0, arc[2].TargetCoordinate.Coordinate);

            // Four points: the corner is where line P1-P2 meets line P3-P4.
            corner.PointDefinition = StakeoutCornerLogic.PointNumDefinition.Point4Definition;
            corner.CoordP1 = new SurveyCoordinate(20.0, 0.0, 0.0);
            corner.CoordP2 = new SurveyCoordinate(10.0, 0.0, 0.0);
            corner.CoordP3 = new SurveyCoordinate(0.0, 10.0, 0.0);
            corner.CoordP4 = new SurveyCoordinate(0.0, 20.0, 0.0);
            AssertNE(5.0, 0.0, StakeoutCornerReferencePositionView.Calc(corner)[0].TargetCoordinate.Coordinate);
            // Straight legs have no corner.
            corner.CoordP4 = new SurveyCoordinate(30.0, 0.0, 0.0);
            corner.CoordP3 = new SurveyCoordinate(25.0, 0.0, 0.0);
            Assert.Null(StakeoutCornerReferencePositionView.Calc(corner));
        }

        [Fact]
        public async System.Threading.Tasks.Task CentreLineFromIPCoordinatesGetsItsCurve()
        {
            DataCenter dc = NewRoadJob(HorizontalMethod.IPCoord);
            CenterLineTool tool = WithStartPoint(dc, Angle.DataEmpty, Distance.DataEmpty);
            Assert.True(await IPInputTool.SaveIP(tool, 0, 0, new Coordinate(100.0, 100.0), "IP2", (Distance)0.0, (Distance)0.0, (Distance)0.0));
            // IP1 goes in before IP2: north 100 with a radius 50 curve turning 90° right.
            int ip2 = DbPI.GetPIListFromDB(dc.DBConnection, dc.Horizontal.HorizontalID).Single().PI_ID;
            Assert.True(await IPInputTool.SaveIP(new CenterLineTool(dc), 0, ip2, new Coordinate(100.0, 0.0), "IP1", (Distance)50.0, (Distance)0.0, (Distance)0.0));

            tool = new CenterLineTool(dc);
            Assert.Equal(new[] { LineElementType.StraightLine, LineElementType.CurveLine, LineElementType.StraightLine },
                tool.GmElementList.Select(g => g.LineType));
            Assert.Equal(new[] { 50.0, Math.Round(25.0 * Math.PI, 6), 50.0 }, tool.GmElementList.Select(g => Math.Round((double)g.Length, 6)));
            AssertNE(50.0, 0.0, tool.ElementPntList[1].CoordValue);
            AssertNE(100.0, 50.0, tool.ElementPntList[2].CoordValue);
            AssertNE(100.0, 100.0, tool.ElementPntList[3].CoordValue);

            // Editing IP1 to a straight corner takes the curve out again.
            int ip1 = IPCalc.GetOrderedPIList(tool)[0].PI_ID;
            Assert.True(await IPInputTool.SaveIP(tool, ip1, 0, new Coordinate(100.0, 0.0), "IP1", (Distance)0.0, Distance.DataEmpty, Distance.DataEmpty));
            Assert.Equal(2, new CenterLineTool(dc).GmElementList.Count);
            dc.DBConnection.Close();
        }

        [Fact]
        public void CentreLineByIPAnglesTurnsFromTheIncomingDirection()
        {
            DataCenter dc = NewRoadJob(HorizontalMethod.IPAngDist);
            CenterLineTool tool = WithStartPoint(dc, (Angle)0.0, (Distance)100.0);
            var pis = new List<DbPI>();

            // From the start point: its bearing (north) turned 90° right, 50 long.
            Coordinate first = IPInputTool.PointFromAngle(tool, pis, 0, (Angle)(Math.PI / 2.0), (Distance)50.0);
            AssertNE(0.0, 50.0, first);
            Assert.Equal(Math.PI / 2.0, (double)tool.Horizontal.TangentAngle, 9);
            Assert.Equal(50.0, (double)tool.Horizontal.LengthToIP, 9);

            // From that IP: the leg came in eastward; turning 90° left heads north.
            pis.Add(new DbPI { CoordValue = first });
            Coordinate second = IPInputTool.PointFromAngle(tool, pis, 1, (Angle)(-Math.PI / 2.0), (Distance)30.0);
            AssertNE(30.0, 50.0, second);

            // Stored, then the first IP deleted: the start point now heads for the second, which stays put.
            Assert.True(IPInputTool.SaveIP(new CenterLineTool(dc), 0, 0, first, "IP1", (Distance)0.0, (Distance)0.0, (Distance)0.0).Result);
            Assert.True(IPInputTool.SaveIP(new CenterLineTool(dc), 0, 0, second, "IP2", (Distance)0.0, (Distance)0.0, (Distance)0.0).Result);
            tool = new CenterLineTool(dc);
            Assert.True(IPInputTool.DeleteIP(tool, IPCalc.GetOrderedPIList(tool)[0]).Result);
            tool = new CenterLineTool(dc);
            AssertNE(30.0, 50.0, Assert.Single(IPCalc.GetOrderedPIList(tool)).CoordValue);
            Assert.Equal(Math.Atan2(50.0, 30.0), (double)tool.Horizontal.TangentAngle, 9);
            dc.DBConnection.Close();
        }

        [Fact]
        public void CentreLineFromBearingsTakesEachElementFromItsNamedEnd()
        {
            // The bearing screen's views need WPF, so this runs what they call: the end from the
            // bearing and length, its name from its station (pitch 20), then the element stored by it.
            DataCenter dc = NewRoadJob(HorizontalMethod.BearingDist);
            dc.PointDspStyle = PointDspStyle.NO_AddDist;
            string prefix = dc.PointPrefixInfo.PrefixNO;
            WithStartPoint(dc, (Angle)(Math.PI / 2.0), Distance.DataEmpty);
            Assert.Equal(string.Empty, RoadCenterLineInputBearingCoordView.ToStationName(dc, Distance.DataEmpty));

            // From the origin 45 east, then a right curve of radius 50 turning 90° to the south.
            var elements = new[]
            {
                (CenterLineTool.InputElementType.Line, 45.0, 0.0, prefix + "2+5.000"),
                (CenterLineTool.InputElementType.CurveRight, 25.0 * Math.PI, 50.0, prefix + "6+3.540"),
            };
            foreach (var (type, length, r, name) in elements)
            {
                var tool = new CenterLineTool(dc);
                Assert.True(tool.CheckBearingAddData(type, (Distance)length, (Distance)r, (Distance)0.0, (Distance)0.0));
                var end = tool.CalcBearingData(null, -1, type, (Angle)(Math.PI / 2.0), (Distance)length, (Distance)r, (Distance)0.0, (Distance)0.0);
                var coord = new SurveyCoordinate(end.CenterCoord) { PointName = RoadCenterLineInputBearingCoordView.ToStationName(dc, end.CumulativeDist) };
                Assert.Equal(name, coord.PointName);
                Assert.True(tool.CheckElementAddData(null, type, coord, (Distance)r, (Distance)0.0, (Distance)0.0));
                Assert.True(tool.AddBearingData(null, type, coord, Angle.DataEmpty, Distance.DataEmpty, (Distance)r, (Distance)0.0, (Distance)0.0));
            }

            var line = new CenterLineTool(dc);
            Assert.Equal(new[] { LineElementType.StraightLine, LineElementType.CurveLine }, line.GmElementList.Select(g => g.LineType));
            AssertNE(0.0, 45.0, line.ElementPntList[1].CoordValue);
            AssertNE(-50.0, 95.0, line.ElementPntList[2].CoordValue);
            Assert.Equal(prefix + "6+3.540", line.ElementPntList[2].PointCtrl.PointName);
            dc.DBConnection.Close();
        }

        [Fact]
        public void CrossSectionPointsGoInByWidthAndAreStored()
        {
            // Centre at height 10; the section runs east (the road north), so the right side is east.
            var xSection = new XSection { Name = "No.1", CumulativDist = (Distance)20.0, CenterCoordinate = new Coordinate(0.0, 0.0, 10.0), DirectionAzimuth = (Angle)(Math.PI / 2.0) };
            xSection.ComposedPoints = new List<ComposedPoint> { XSectionInputTool.CreatePoint(xSection, (Distance)0.0, (Distance)10.0, "CL") };
            Assert.Equal(LocationType.Center, xSection.ComposedPoints[0].LocationType);

            // Width -6 at 1:2 gives a relative height of 3; width 4 at -2 % gives -0.08.
            Distance offset, height;
            Assert.True(RoadPlanXSectionInputPrmView.CalcComposedPntPrmMain(RoadPlanXSectionInputPrmView.InputTypeT.W_GD, (Distance)(-6.0), Distance.DataEmpty, (Distance)2.0, Distance.DataEmpty, out offset, out height));
            XSectionInputTool.SetPoint(xSection, XSectionInputTool.CreatePoint(xSection, offset, height, "L1"), -1, false);
            XSectionInputTool.SetPoint(xSection, XSectionInputTool.CreatePoint(xSection, (Distance)4.0, (Distance)(-0.08), "R1"), -1, false);
            Assert.Equal(new[] { "L1", "CL", "R1" }, xSection.ComposedPoints.Select(p => p.Code));
            ComposedPoint left = xSection.ComposedPoints[0];
            Assert.Equal((LocationType.Left, 13.0), (left.LocationType, (double)left.Height));
            AssertNE(0.0, -6.0, left.Coordinate);
            Assert.Equal(9.92, (double)xSection.ComposedPoints[2].Height, 6);

            // Editing replaces the point at its index; inserting goes before it.
            XSectionInputTool.SetPoint(xSection, XSectionInputTool.CreatePoint(xSection, (Distance)5.0, (Distance)(-0.1), "R1"), 2, true);
            XSectionInputTool.SetPoint(xSection, XSectionInputTool.CreatePoint(xSection, (Distance)(-3.0), (Distance)0.0, "L0"), 1, false);
            Assert.Equal(new[] { "L1", "L0", "CL", "R1" }, xSection.ComposedPoints.Select(p => p.Code));

            DataCenter dc = NewRoadJob(HorizontalMethod.Element);
            var xSections = new DbXSections { AlignmentID = dc.Horizontal.HorizontalID };
            xSections.AddToDB(dc.DBConnection);
            dc.XSections = new XSections(xSections);
            Assert.True(XSectionInputTool.Save(dc, xSection));
            Assert.NotEqual(0, xSection.BuildFormID);
            List<DbComposedPnt> stored = DbComposedPnt.GetComposedPntListFromDB(dc.DBConnection, xSection.BuildFormID);
            Assert.Equal(new[] { -6.0, -3.0, 0.0, 5.0 }, stored.Select(p => (double)p.CLOffset));
            Assert.Equal("No.1", DbXSection.SearchDB(dc.DBConnection, xSection.XSectionID).XSectionName);
            // Storing again replaces the points of the same build form.
            xSection.ComposedPoints.RemoveAt(1);
            Assert.True(XSectionInputTool.Save(dc, xSection));
            Assert.Equal(3, DbComposedPnt.GetComposedPntListFromDB(dc.DBConnection, xSection.BuildFormID).Count);
            dc.DBConnection.Close();
        }
    }
}
