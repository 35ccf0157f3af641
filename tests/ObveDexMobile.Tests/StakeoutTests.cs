/*
 * Tests the stakeout logic behind the offset, status and list screens: line and curve offset
 * stakes run through StakeoutOffsetPrmView.CalcStakeOutOffset, the reset after the point-selection
 * mode changes, tolerance judgement and icon choice, the distance check against a set-up
 * instrument, logging of a COGO offset result, and the flags a point gets when ticked on the job's
 * stakeout list. The NorthLine and Stake helpers build one sloping line and stake on it, and
 * several tests share them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class StakeoutTests
    {
        /// <summary>
        /// Builds a line from P1 (0,0,10) to P2 (100,0,20): it runs north and climbs 10 over 100, a
        /// grade of 0.1, with the offset measured from the start point and the height following
        /// that grade.
        /// </summary>
        private static StakeoutLineOffsetLogic NorthLine(double length, double width)
        {
            var data = new StakeoutLineOffsetLogic(null);
            data.CoordP1 = new SurveyCoordinate(0, 0, 10);
            data.CoordP2 = new SurveyCoordinate(100, 0, 20);
            data.OffsetLength = length;
            data.OffsetWidth = width;
            data.P1HeightConst = false;
            data.ReferencePositionType = ReferencePositionType.StartPoint;
            return data;
        }

        /// <summary>
        /// Stakes with the logic's own length and width and Distance.Zero for the remaining
        /// argument, fails the test unless the status is General, and returns the computed
        /// coordinate.
        /// </summary>
        private static Coordinate Stake(BaseStakeoutOffsetLogic data)
        {
            var coord = new Coordinate();
            Assert.Equal(BasicCalc2D.Status.General,
                StakeoutOffsetPrmView.CalcStakeOutOffset(ref data, data.OffsetLength, data.OffsetWidth, Distance.Zero, ref coord));
            return coord;
        }

        private static void AssertCoord(double n, double e, double z, Coordinate c)
        {
            Assert.Equal(n, (double)c.N, 6);
            Assert.Equal(e, (double)c.E, 6);
            Assert.Equal(z, (double)c.Z, 6);
        }

        [Fact]
        public void LineOffsetStakeRunsFromTheChosenEndAndFollowsTheGrade()
        {
            // From P1 heading north: 10 along, 2 to the right (east), height on the P1-P2 grade.
            var data = NorthLine(10, 2);
            // 10 along the 0.1 grade adds 1 to P1's height: 10 + 1 = 11; the east offset of 2 is
            // the right side.
            AssertCoord(10, 2, 11, Stake(data));
            // The same point is also kept on LineOffsetResult.CoordCalc.
            Assert.Equal(10.0, (double)data.LineOffsetResult.CoordCalc.N, 6);

            // From P2 the length and side keep their meaning as seen from the start.
            data.ReferencePositionType = ReferencePositionType.EndPoint;
            // From P2 (100,0,20): north 100 + 10 = 110 and height 20 + 1 = 21.
            AssertCoord(110, 2, 21, Stake(data));

            // A level line keeps the origin's height.
            data.ReferencePositionType = ReferencePositionType.StartPoint;
            data.P1HeightConst = true;
            // With P1HeightConst the grade is ignored, so the height stays at P1's 10.
            AssertCoord(10, 2, 10, Stake(data));
        }

        [Fact]
        public void CurveOffsetStakeKeepsTheCurveResult()
        {
            var data = new StakeoutCurveOffsetLogic(null);
            data.CurvePrmWay = CurvePrmWay.StartFinish_Radius;
            data.CoordP1 = new SurveyCoordinate(0, 0, 5);
            data.CoordP2 = new SurveyCoordinate(10, 10, 5);
            // The chord from (0,0) to (10,10) is √200, so radius 10 gives a quarter circle.
            data.Radius = 10;
            data.OffsetLength = 0;
            data.OffsetWidth = 0;

            // Zero length and width put the stake on P1 itself.
            AssertCoord(0, 0, 5, Stake(data));
            // A quarter circle of radius 10 is 10 × π/2 = 5π long.
            Assert.Equal(System.Math.PI * 5, (double)data.CurveOffsetResult.ArcLength, 4);
            AssertCoord(10, 10, 5, data.CurveOffsetResult.CoordP2);
        }

        [Fact]
        public void ChangingHowPointsAreTakenClearsPointsAndResultsButKeepsTheInputs()
        {
            var data = NorthLine(10, 2);
            Stake(data);

            data.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.SelectFromDB;

            // After the switch both points and the computed point no longer have a 2D position,
            // while the offsets below are kept.
            Assert.False(data.CoordP1.IsExist2D());
            Assert.False(data.CoordP2.IsExist2D());
            Assert.False(data.LineOffsetResult.CoordCalc.IsExist2D());
            Assert.Equal(10.0, (double)data.OffsetLength, 6);
            Assert.Equal(2.0, (double)data.OffsetWidth, 6);
        }

        [Fact]
        public void StakeoutStatusJudgesTheToleranceAndPicksTheIcon()
        {
            // Tolerances: 0.02 for each horizontal component and 0.03 for height, the height
            // counting only in 3D.
            var prm = new StakeoutPrmIO { Dimention = Dimention.Dimention_3D, ToleranceXY = 0.02, ToleranceZ = 0.03 };
            var info = new StakeoutInfo(new SurveyCoordinate(100, 200, 30), CoordinateControl.StakeoutType.StakeoutOffset);

            // Not measured yet: no judgement, shown as not staked.
            Assert.Null(StakeoutTools.GetStakeoutStatus(info, prm));
            // GetIconOn(null) gives the same icon as GetIconOff.
            Assert.Equal(StakeoutTools.GetIconOff(), StakeoutTools.GetIconOn(null));

            var raw = new TSRawData();
            raw.SetData(0.2, System.Math.PI / 2, 50, 1.5);
            info.RawData = raw;
            info.MeasureCoordinate = new SurveyCoordinate(100.015, 199.99, 29.98);
            // Differences 0.015 N, 0.01 E and 0.02 Z are all inside their tolerances.
            Assert.True(StakeoutTools.GetStakeoutStatus(info, prm));
            Assert.Equal(DrawableType.PointGreen, StakeoutTools.GetIconOn(true));
            var diff = info.CalcDiffCoordinate();
            // The difference is design minus measured: 100 − 100.015 = −0.015, 200 − 199.99 =
            // 0.01, 30 − 29.98 = 0.02.
            AssertCoord(-0.015, 0.01, 0.02, diff);

            // Height outside the vertical tolerance counts only in 3D.
            info.MeasureCoordinate = new SurveyCoordinate(100.015, 199.99, 29.9);
            // Height is now 0.1 off, beyond 0.03; in 2D that no longer counts.
            Assert.False(StakeoutTools.GetStakeoutStatus(info, prm));
            Assert.Equal(DrawableType.PointRed, StakeoutTools.GetIconOn(false));
            prm.Dimention = Dimention.Dimention_2D;
            Assert.True(StakeoutTools.GetStakeoutStatus(info, prm));

            // Each horizontal component is held to the horizontal tolerance.
            info.MeasureCoordinate = new SurveyCoordinate(100, 200.021, 30);
            // E is 0.021 off, just past 0.02, while N and Z match.
            Assert.False(StakeoutTools.GetStakeoutStatus(info, prm));
        }

        [Fact]
        public void StakeoutPointMustHaveAPositionAwayFromTheInstrument()
        {
            MesBox.IsTest = true;
            var station = new Station();
            station.SetInstrumentCoordinate(new Coordinate(50, 50, 10));
            station.SetSetupDone(true);

            // An empty coordinate fails, and so does one 0.005 from the instrument even with a 2 m
            // height difference; 0.5 away passes.
            Assert.False(StakeoutTools.CheckSelectCoord(new SurveyCoordinate(), station));
            Assert.False(StakeoutTools.CheckSelectCoord(new SurveyCoordinate(50.005, 50, 12), station));
            Assert.True(StakeoutTools.CheckSelectCoord(new SurveyCoordinate(50.5, 50, 12), station));
            // Without a set-up station (GNSS) only the position is needed.
            Assert.True(StakeoutTools.CheckSelectCoord(new SurveyCoordinate(50.005, 50, 12), null));
        }

        [Fact]
        public void CogoOffsetResultIsLogged()
        {
            // COGO › Offset names a line or curve result StakeoutPrmRL (StakeoutPrmCF for cut/fill).
            var data = NorthLine(10, 2);
            Stake(data);
            var cogo = new CogoLogic();
            cogo.SetCoordCalc(new SurveyCoordinate(10, 2, 11) { PointName = "C1" }, CogoLogic.CogoType.StakeoutPrmRL);
            // The line offset data goes in CogoAllLogic's third argument, which the log write
            // reads for the offset values.
            var all = new CogoAllLogic(null, null, data, null, null);

            string path = Path.Combine(Path.GetTempPath(), $"cogooffset_{Guid.NewGuid():N}.log");
            var dc = new DataCenter { LogWriter = LogWriter.Create(path) };
            CogoSaveCoordTool.LogWrite(dc, cogo.CoordCalcList[0], cogo, all);
            dc.LogWriter.Close();
            // The log must hold a CogoOfsLen element.
            Assert.Contains("<CogoOfsLen", File.ReadAllText(path));
        }

        [Fact]
        public void PointJustPutOnTheStakeoutListIsNotStakedInTheJobsList()
        {
            var db = new DBConnection();
            Assert.True(db.Create(Path.Combine(Path.GetTempPath(), $"stakeoutlist_{Guid.NewGuid():N}.db"), DBConnection.DataBaseType.SQLight));
            var dc = new DataCenter { DBConnection = db };
            DbCoordinate point = CoordinateControl.AddToDB_Coordinate(dc, new SurveyCoordinate(100, 200, 30) { PointName = "S1" });
            // The job is open with an empty stakeout list; then the list's OK with S1 ticked.
            dc.CoordinateControlList.GetListCoordSOFromDB(db);
            Assert.True(StakeoutCoordPointSOSelectListView.DoWork(dc, new List<DbCheckCoordinate> { new DbCheckCoordinate(point) }, null));

            // The point detail (CoordDetailTool, its rows need WPF) reads the job's stakeout list: S1 ticked, not staked.
            CoordSOInfo so = dc.CoordinateControlList.ListCoordSO.Find(item => item.CoordID == point.CoordID);
            // The ticked point is marked Checked but not Measured.
            Assert.True(so.Checked && !so.Measured);
            db.Close();
        }
    }
}
