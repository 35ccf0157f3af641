using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class TSRawDataTests
    {
        [Fact]
        public void CalcTSRawDataInvertsTheTargetFromTheInstrument()
        {
            // Target 3 m north, 4 m east and, with both heights 1.5 m, 2 m above the instrument point.
            var inst = new Coordinate((Distance)100.0, (Distance)200.0, (Distance)10.0);
            var target = new Coordinate((Distance)103.0, (Distance)204.0, (Distance)12.0);
            TSRawData raw = TSRawData.CalcTSRawData(inst, (Distance)1.5, target, (Distance)1.5, false);

            Assert.Equal(Math.Atan2(4.0, 3.0), (double)raw.HorizontalAngle, 12);
            Assert.Equal(Math.Sqrt(29.0), (double)raw.SlopeDistance, 12);
            Assert.Equal(Math.Atan2(5.0, 2.0), (double)raw.VerticalAngle, 12);
            Assert.Equal(5.0, (double)raw.HorizontalDistance, 12);
            Assert.Equal(1.5, (double)raw.TargetHeight, 12);

            // Face two reads the opposite direction and the zenith angle mirrored about 180 degrees.
            TSRawData face2 = TSRawData.CalcTSRawData(inst, (Distance)1.5, target, (Distance)1.5, true);
            Assert.Equal(Math.Atan2(4.0, 3.0) + Math.PI, (double)face2.HorizontalAngle, 12);
            Assert.Equal(2 * Math.PI - Math.Atan2(5.0, 2.0), (double)face2.VerticalAngle, 12);

            // Without heights the line of sight is horizontal; without 2D coordinates nothing is observed.
            TSRawData flat = TSRawData.CalcTSRawData(new Coordinate((Distance)0.0, (Distance)0.0), (Distance)1.5, target, (Distance)1.5, false);
            Assert.Equal(Math.PI / 2, (double)flat.VerticalAngle, 12);
            Assert.True(TSRawData.CalcTSRawData(new Coordinate(), (Distance)1.5, target, (Distance)1.5, false).IsEmpty);
        }
    }
}
