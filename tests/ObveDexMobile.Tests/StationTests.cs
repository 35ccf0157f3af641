using System;
using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class StationTests
    {
        [Fact]
        public void TargetCoordinateFromAnObservation()
        {
            var station = new Station();
            station.SetInstrumentCoordinate(new Coordinate((Distance)100.0, (Distance)200.0, (Distance)10.0));
            station.SetInstrumentHeight((Distance)1.5, (Distance)0.0, (Distance)0.0, HeightMeasurementType.TrueHeight);
            var raw = new TSRawData();
            // 30 m slope distance at a zenith angle of 80 degrees, bearing 45 degrees, target height 2 m.
            raw.SetData((Angle)(Math.PI / 4), (Angle)(80 * Math.PI / 180), (Distance)30.0, (Distance)2.0);

            Coordinate target = station.GetTargetCoordinate(raw);
            double hd = 30.0 * Math.Sin(80 * Math.PI / 180);
            Assert.Equal(100.0 + hd * Math.Cos(Math.PI / 4), (double)target.N, 9);
            Assert.Equal(200.0 + hd * Math.Sin(Math.PI / 4), (double)target.E, 9);
            Assert.Equal(10.0 + 1.5 + 30.0 * Math.Cos(80 * Math.PI / 180) - 2.0, (double)target.Z, 9);

            // The scale correction scales the horizontal distance; without a slope distance there is no target.
            station.CorrectionScale = true;
            station.MapScale = 0.9999;
            Assert.Equal(hd * 0.9999, (double)station.GetTargetHorizontalDistance(raw), 9);
            raw.SetSlopeDistance(Distance.DataEmpty);
            Assert.False(station.GetTargetCoordinate(raw).IsExist2D());
        }

        [Fact]
        public void ResectionLogTurnsTheChosenBacksightToTheBacksightAngle()
        {
            string path = Path.Combine(Path.GetTempPath(), $"resection_{Guid.NewGuid():N}.log");
            var dc = new DataCenter { LogWriter = LogWriter.Create(path) };
            var data = new StationResectionPointLogicData(dc, false);
            data.AngleBS = (Angle)0.0;
            foreach (var (name, haDeg, use) in new[] { ("A", 100.0, false), ("B", 10.0, true), ("C", 50.0, true) })
            {
                var ra = new ResectionArray { Checked = use };
                ra.Coord.PointName = name;
                ra.TSRawData.SetData((Angle)(haDeg * Math.PI / 180), (Angle)(Math.PI / 2), (Distance)10.0, (Distance)0.0);
                data.ResectionArray.Add(ra);
            }

            // C is the second checked point, so its index among the checked points is 1.
            int index = StationResectionPointResultsView.FindBSIndex(data.ResectionArray, "C");
            Assert.Equal(1, index);
            StationResectionPointResultsView.Log_Resection_XResc(data, "IP", "C", index, true);
            dc.LogWriter.Close();

            // After the rotation the backsight C reads the backsight angle, and B keeps its 40 degrees to C.
            Assert.Equal(0.0, (double)data.ResectionArray[2].TSRawData.HorizontalAngle, 9);
            Assert.Equal(320.0 * Math.PI / 180, (double)data.ResectionArray[1].TSRawData.HorizontalAngle, 9);
        }
    }
}
