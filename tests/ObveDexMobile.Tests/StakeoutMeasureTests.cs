using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class StakeoutMeasureTests
    {
        private static TSRawData Shot(double sd)
        {
            var raw = new TSRawData();
            raw.SetData((Angle)0.0, (Angle)(Math.PI / 2), (Distance)sd, (Distance)0.0, new DateTime(2024, 5, 1));
            return raw;
        }

        [Fact]
        public void StakeoutMeasurementBecomesTheResultUnderTheStakeName()
        {
            MesBox.IsTest = true;
            var dc = new DataCenter();
            dc.CurrentStation.SetInstrumentCoordinate(new Coordinate(100.0, 200.0, 10.0));
            var info = new StakeoutInfo(new SurveyCoordinate(new Coordinate(112.0, 200.0, 10.0)) { PointName = "SO1" });
            TSRawData raw = Shot(12.0);

            Assert.True(StakeoutMeasureGNSSView.SetMeasured(dc, info, raw));
            Assert.Equal("SO1", info.MeasureCoordinate.PointName);
            Coordinate expected = dc.GetTargetCoordinate(raw, false);
            Assert.Equal((double)expected.N, (double)info.MeasureCoordinate.Coordinate.N, 6);
            Assert.Equal((double)expected.E, (double)info.MeasureCoordinate.Coordinate.E, 6);
            // The result keeps a copy, so clearing the screen's data later leaves it intact.
            Assert.NotSame(raw, info.RawData);
            raw.Empty();
            Assert.True(StakeoutTools.IsMeasured(info.RawData));

            // Without a measurement nothing is taken.
            var untouched = new StakeoutInfo(new SurveyCoordinate(new Coordinate(1.0, 1.0, 1.0)));
            Assert.False(StakeoutMeasureGNSSView.SetMeasured(dc, untouched, new TSRawData()));
            Assert.Null(untouched.RawData);
        }

        [Fact]
        public void StakeoutArrowsFollowTheGuidanceDirection()
        {
            // Instrument at the origin, prism 10 m north; the stake is 1 m east of the prism and 1 m nearer the instrument.
            var calc = new CalcStakeDiffTS();
            calc.Calc(new Coordinate(10.0, 0.0, 0.0), new Coordinate(0.0, 0.0, 0.0), new Coordinate(9.0, 1.0, 0.0));

            // Seen from the instrument the prism goes right and back (toward the instrument).
            var fromTS = BaseStakeoutMeasureTSView.GetStakeoutDiff(calc.Width, calc.Length, (Distance)0.2, false);
            Assert.Equal(1.0, (double)fromTS.RightLeft, 6);
            Assert.Equal(-1.0, (double)fromTS.FrontBack, 6);
            Assert.Equal(0.2, (double)fromTS.UpDown, 6);
            // The rod holder faces the instrument, so the same move is left and forward.
            var fromPrism = BaseStakeoutMeasureTSView.GetStakeoutDiff(calc.Width, calc.Length, (Distance)0.2, true);
            Assert.Equal(-1.0, (double)fromPrism.RightLeft, 6);
            Assert.Equal(1.0, (double)fromPrism.FrontBack, 6);

            // Prism on the instrument: no direction can be given.
            calc.Calc(new Coordinate(0.0, 0.0, 0.0), new Coordinate(0.0, 0.0, 0.0), new Coordinate(9.0, 1.0, 0.0));
            Assert.False(BaseStakeoutMeasureTSView.GetStakeoutDiff(calc.Width, calc.Length, (Distance)0.2, false).RightLeft.HasValue);
        }

        [Fact]
        public void RoadReferencePlacesTheShotOnTheRoadAndNeedsAMeasurementAndARoad()
        {
            MesBox.IsTest = true;
            var dc = new DataCenter();
            dc.CurrentStation.SetInstrumentCoordinate(new Coordinate(100.0, 200.0, 10.0));
            var data = new StakeoutRoadPointLogic(dc, CoordinateControl.StakeoutType.StakeoutCoord);

            Assert.False(SurveyRoadRefMeasureGNSSView.CalcRoadRef(dc, data, new TSRawData()));
            // A measured point with no road selected has no position on it.
            Assert.False(SurveyRoadRefMeasureGNSSView.CalcRoadRef(dc, data, Shot(12.0)));
            Assert.Null(data.StakeoutInfo);
            Assert.Null(data.RoadMeasure);

            // A straight road running north from the origin: the shot lands 52 m along it, 5 m to the right.
            dc.CoordinateControlList.ListEM = new List<DbElementPnt>
            {
                new DbElementPnt { ElementPntID = 1, CoordValue = new Coordinate(0.0, 0.0, 0.0) },
                new DbElementPnt { ElementPntID = 2, CoordValue = new Coordinate(100.0, 0.0, 0.0) },
            };
            dc.CoordinateControlList.ListGM = new List<DbGmElement>
            {
                new DbGmElement { LineType = LineElementType.StraightLine, StartPntID = 1, EndPntID = 2, CumulativeDist = (Distance)0.0 },
            };
            dc.Horizontal.CumulativeDist = (Distance)0.0;
            dc.Horizontal.Length = (Distance)100.0;
            dc.CurrentStation.SetInstrumentCoordinate(new Coordinate(40.0, 5.0, 10.0));
            TSRawData raw = Shot(12.0);
            Assert.True(SurveyRoadRefMeasureGNSSView.CalcRoadRef(dc, data, raw));
            Assert.Equal(52.0, (double)data.RoadMeasure.CumulativeDist, 3);
            Assert.Equal(5.0, (double)data.RoadMeasure.OffsetDist, 3);
            Assert.Equal(52.0, (double)data.StakeoutInfo.MeasureCoordinate.Coordinate.N, 3);
            // The plan point is the design position at the same chainage and offset.
            Assert.Equal(52.0, (double)data.RoadPlan.OffsetCoord.N, 3);
            Assert.Equal(5.0, (double)data.StakeoutInfo.TargetCoordinate.Coordinate.E, 3);
            Assert.Equal(data.RoadMeasure.Name, data.StakeoutInfo.MeasureCoordinate.PointName);
            Assert.NotSame(raw, data.StakeoutInfo.RawData);
        }

        [Fact]
        public void BatterRailPointIsNamedAfterItsStake()
        {
            // The measured batter-rail point is named after its stake; Clear keeps the stake.
            var data = new BatterRailData { StakeoutCoordinate = new SurveyCoordinate(new Coordinate(5.0, 6.0, 7.0)) { PointName = "BR1" } };
            data.SetMeasuredCoordinate(new Coordinate(5.01, 6.0, 7.0));
            Assert.Equal("BR1", data.MeasuredCoordinate.PointName);
            data.Clear();
            Assert.False(data.MeasuredCoordinate.IsExist2D());
            Assert.Equal("BR1", data.StakeoutCoordinate.PointName);
        }
    }
}
