using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    /// <summary>
    /// A road entered in the program, without a LandXML import: its vertical, cross-section, road
    /// stakeout and batter rail; and the division of a line by pitch.
    /// </summary>
    public class RoadsMadeInSiteMeasureTests
    {
        /// <summary>A new job in which road R1, stations every 20 m, starts at (1000, 2000) heading east.</summary>
        private static DataCenter NewJobWithRoadR1(out DBConnection db)
        {
            MesBox.IsTest = true;
            db = new DBConnection();
            Assert.True(db.Create(Path.Combine(Path.GetTempPath(), $"roadsmade_{Guid.NewGuid():N}.db"), DBConnection.DataBaseType.SQLight));
            var dc = new DataCenter { DBConnection = db };
            Assert.Equal(RoadManager.RoadNameCompareType.Success, RoadManager.Create(dc, "R1", (Distance)20.0, HorizontalMethod.BearingDist));
            Assert.True(new CenterLineTool(dc).AddStartPoint(null, new SurveyCoordinate(1000.0, 2000.0, Distance.DataEmpty, "BP"), (Distance)0.0, (Angle)(Math.PI / 2.0), Distance.DataEmpty));
            return dc;
        }

        [Fact]
        public async Task RoadEnteredInTheProgramIsStakedOutAndBatterRailed()
        {
            // A new road, stations every 20 m: a straight centre line from (1000, 2000) heading east for 100 m.
            var dc = NewJobWithRoadR1(out DBConnection db);
            var tool = new CenterLineTool(dc);
            var end = tool.CalcBearingData(null, -1, CenterLineTool.InputElementType.Line, (Angle)(Math.PI / 2.0), (Distance)100.0, (Distance)0.0, (Distance)0.0, (Distance)0.0);
            var endPoint = new SurveyCoordinate(end.CenterCoord) { PointName = RoadCenterLineInputBearingCoordView.ToStationName(dc, end.CumulativeDist) };
            Assert.True(tool.AddBearingData(null, CenterLineTool.InputElementType.Line, endPoint, Angle.DataEmpty, Distance.DataEmpty, (Distance)0.0, (Distance)0.0, (Distance)0.0));
            string no2 = RoadCenterLineInputBearingCoordView.ToStationName(dc, (Distance)40.0);

            // The section chosen by its station name, as the vertical and cross-section screens do
            // (their views need WPF): a road made in the program has no design section there yet, but
            // the chosen section gets its chainage, centre and direction, and a success, which the
            // user section by measurement (COGO › Road calc) needs to take it.
            Assert.True(BaseXSectionUserSelectView.CalcRoadPositionForDupulicate(dc, no2, null, out RoadPosition at));
            var chosen = new XSection();
            Assert.Equal(CalcResultStatus.Success, XSectionControlEx.CalcXSection(dc, at.CumulativeDist, chosen, dc.XSectType));
            Assert.Equal(40.0, (double)chosen.CumulativDist, 6);
            // Form control's user section by measurement still needs a section with points, so a shot
            // 2 m left of the centre line at 30 m isn't taken on this road yet (its record screen
            // lists the section's points).
            dc.CurrentStation.SetInstrumentCoordinate(new Coordinate(1000.0, 2030.0, 10.0));
            var shot = new TSRawData();
            shot.SetData((Angle)0.0, (Angle)(Math.PI / 2.0), (Distance)2.0, (Distance)0.0, new DateTime(2024, 5, 1));
            Assert.False(new FormCtrlView(new FormCtrlData(dc)).CalcFormCtrlUserXSection(shot));

            // One vertical point: height 12 at station No.2 (40 m).
            Assert.True(await VerticalTool.CheckInputData(dc, null, VerticalTool.InputElementType.Line, (Distance)0.0, (Distance)12.0, chosen.CumulativDist));
            Assert.True(VerticalTool.AddToDB(dc, null, VerticalTool.InputElementType.Line, (Distance)0.0, (Distance)12.0, chosen.CumulativDist));
            Assert.True(VerticalTool.CheckAndUpdate(dc));
            DbPVIPnt pvi = Assert.Single(dc.PVIPntList);
            Assert.Equal((40.0, 12.0), ((double)pvi.CumulativeDist, (double)pvi.PH));

            // One cross-section at No.2: the centre at 12, 3 m right at -2 %, then down 1:2 to 9 m right.
            foreach (var (width, height, code) in new[] { (0.0, 12.0, "CL"), (3.0, -0.06, "R1"), (9.0, -3.06, "R2") })
            {
                XSectionInputTool.SetPoint(chosen, XSectionInputTool.CreatePoint(chosen, (Distance)width, (Distance)height, code), -1, false);
            }
            Assert.True(XSectionInputTool.Save(dc, chosen));

            // Road stakeout 3 m right of the centre line at the section: east-heading road, so 3 m south,
            // at the section's centre height.
            var stakeout = new StakeoutRoadPointLogic(dc, CoordinateControl.StakeoutType.StakeoutRoad_Point);
            stakeout.SetupXSection();
            XSection section = RoadPlanXSectionData.GetXSection(dc, Assert.Single(stakeout.RoadPlanXSectionData.XSectionList));
            Assert.Equal(40.0, (double)section.CumulativDist, 6);
            SurveyCoordinate point = SurveyXSectionRoadSelectStakeoutPtView.CalcStakeoutPoint(dc, section, (Distance)3.0);
            Assert.Equal((997.0, 2040.0, 12.0), (Math.Round((double)point.Coordinate.N, 6), Math.Round((double)point.Coordinate.E, 6), (double)point.Coordinate.Z));
            // The section's R1 point lies on the same spot.
            ComposedPoint r1 = section.ComposedPoints.Single(p => p.Code == "R1");
            Assert.Equal((997.0, 2040.0), (Math.Round((double)r1.Coordinate.N, 6), Math.Round((double)r1.Coordinate.E, 6)));

            // Batter rail on the slope R1-R2 (on the section drawing north is the height, east the width):
            // a point 5 m right of the centre line at height 11 is width 5, where the slope is at 10.94.
            var batter = new BatterRailLogic(dc);
            batter.SetupXSection();
            batter.XSection = RoadPlanXSectionData.GetXSection(dc, batter.RoadPlanXSectionData.XSectionList[0]);
            batter.BatterRailSelectData.SelectedLine = new CadLineEntity(new Coordinate(11.94, 3.0), new Coordinate(8.94, 9.0));
            batter.BatterRailData.SetMeasuredCoordinate(new Coordinate(995.0, 2040.0, 11.0));
            Assert.True(batter.GetSectionPosition(batter.BatterRailData.MeasuredCoordinate.Coordinate, out double w, out double h));
            Assert.Equal((5.0, 11.0), (Math.Round(w, 6), h));
            BatterRailLogic.Result r = batter.CalcResult();
            Assert.Equal(0.06, r.HeightDifference, 6);
            // At height 11 the slope is at width 4.88.
            Assert.Equal(0.12, r.HorizontalDifference, 6);
            db.Close();
        }

        [Fact]
        public void RoadMadeInTheProgramIsDeletedFromTheRoadList()
        {
            var dc = NewJobWithRoadR1(out DBConnection db);
            DbAlignment r1 = Assert.Single(DbAlignment.GetAlignmentListFromDB(db));
            Assert.Equal(RoadManager.RoadNameCompareType.Success, RoadManager.Create(dc, "R2", (Distance)20.0, HorizontalMethod.BearingDist));

            // R1 deleted from the road list while R2 is open: R1, its plan and the section set made
            // with it are gone, R2 and its set stay.
            Assert.True(RoadManager.Delete(dc, r1));
            Assert.Equal("R2", Assert.Single(DbAlignment.GetAlignmentListFromDB(db)).Name);
            Assert.Null(DbHorizontal.SearchDB(db, r1.AlignmentID));
            Assert.Equal(dc.XSections.XSectionsID, Assert.Single(DbXSections.GetXSectionsListFromDB(db)).XSectionsID);
            db.Close();
        }

        [Fact]
        public void LineDividedByPitchNamesItsEndsAndExtensions()
        {
            // 50 m from (200, 300) to (230, 340) by a 15 m pitch: 3 parts, the last one 20 m long,
            // with 3 extension points on each side.
            var p1 = new Coordinate(200.0, 300.0);
            var p2 = new Coordinate(230.0, 340.0);
            Assert.Equal(CalcResult.OK, BasicCalc2D.CalcDivision(p1, p2, (Distance)15.0, out DivisionResult result));
            int divNum = (int)(p1.CalcHorizontalDistance(p2) / (Distance)15.0);
            var infos = StakeoutDivisionLineReferencePositionView.ConvertMain(result.DivisionPtArray.ToList(), divNum, true, "P1", "P2", true, 1);

            string inner = ObveDex.Mobile.App.Properties.Resources.StakeoutDivision_PointName;
            string outside = ObveDex.Mobile.App.Properties.Resources.StakeoutDivision_PointNameOutside;
            Assert.Equal(new[] { outside + ":-3", outside + ":-2", outside + ":-1", "P1", inner + ":+1", inner + ":+2", "P2", outside + ":+1", outside + ":+2", outside + ":+3" },
                infos.Select(i => i.TargetCoordinate.PointName));
            // Along the line a metre is (0.6, 0.8): the inner points at 15 and 30, the end itself, then 15 beyond it.
            Assert.Equal(new[] { (173.0, 264.0), (209.0, 312.0), (218.0, 324.0), (230.0, 340.0), (239.0, 352.0) },
                new[] { 0, 4, 5, 6, 7 }.Select(n => infos[n].TargetCoordinate.Coordinate).Select(c => (Math.Round((double)c.N, 6), Math.Round((double)c.E, 6))));
        }
    }
}
