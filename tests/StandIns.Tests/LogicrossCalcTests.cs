using System;
using Logicross;
using Logicross.Calc;
using Logicross.TotalStation.Calc;
using Xunit;

namespace StandIns.Tests
{
    public class LogicrossCalcTests
    {
        [Fact]
        public void AnglesConvertBetweenRadiansDegreesAndPackedDms()
        {
            Assert.Equal(90.3, AngUtil.DegToDms(90.5), 9);
            Assert.Equal(Math.PI / 2 + Math.PI / 360, AngUtil.DmsToRad(90.3), 12);
            Assert.Equal("123-30-45", AngUtil.RadToDmsHyphen(AngUtil.DegToRad(123.5125)));
            Assert.Equal(3 * Math.PI / 2, AngUtil.Normalize(-Math.PI / 2), 12);
            Assert.Equal(3600, AngUtil.RadToSec(AngUtil.DegToRad(1.0)));
        }

        [Fact]
        public void RoundingKeepsTheDigitsInTheDirectionAsked()
        {
            Assert.Equal(1.3, RndUtil.Numeric(1.25, Digit.Decimal1, Rounding.Numeric), 12);
            Assert.Equal(-1.3, RndUtil.Numeric(-1.21, Digit.Decimal1, Rounding.UpDown), 12);
            Assert.Equal(1.2, RndUtil.Numeric(1.29, Digit.Decimal1, Rounding.DownUp), 12);
            Assert.Equal(12.346, RndUtil.Numeric(12.3456, Digit.F000, Rounding.Numeric), 12);
        }

        [Fact]
        public void SurveyGeometryUsesNorthingEastingAndZenithAngles()
        {
            // X north, Y east: a point 10 m south-east lies at 135 degrees.
            Assert.Equal(3 * Math.PI / 4, BasicCalc.DirectionAngle(new Xyz(0, 0, 0), new Xyz(-10, 10, 0)), 12);
            Assert.Equal(86.602540378, BasicCalc.HorizontalDistance(100, Math.PI / 3), 9);
            Assert.Equal(50, BasicCalc.VerticalDistance(100, Math.PI / 3), 9);
            var p = BasicCalc.CalcCoordinate(new Xyz(100, 200, 10), new Avd(Math.PI / 2, Math.PI / 2, 50));
            Assert.Equal((100.0, 250.0, 10.0), (Math.Round(p.X, 9), Math.Round(p.Y, 9), Math.Round(p.Z, 9)));

            string name = "keep";
            Assert.True(NameMaker.MakeIncrementName("P09", 1, ref name));
            Assert.Equal("P10", name);
            Assert.False(NameMaker.MakeIncrementName("BS", 1, ref name));
            Assert.Equal("P10", name);
        }

        [Fact]
        public void CorrectionsApplyOnlyWhileEnabled()
        {
            CorrectionCalc.RefractiveIndex = 269.36;
            CorrectionCalc.CarrierWaveLength = 78.09;
            CorrectionCalc.Temperature = 20;
            CorrectionCalc.Pressure = 1013;
            CorrectionCalc.Humidity = 0;
            CorrectionCalc.CurvatureRefraction = 0.14;
            CorrectionCalc.EnableWeather = false;
            CorrectionCalc.EnableCurvatureRefraction = false;
            Assert.Equal(1000, CorrectionCalc.WeatherToSD(1000));
            Assert.Equal(0, CorrectionCalc.CurvatureRefractionToVD(0, 1000, Math.PI / 2));

            // 269.36 - 78.09 * 1013 / 293.15 = -0.48537 ppm; with 60 % humidity +0.53932 more.
            CorrectionCalc.EnableWeather = true;
            Assert.Equal(-0.485369, CorrectionCalc.CalcPPM(), 6);
            Assert.Equal(999.999514631, CorrectionCalc.WeatherToSD(1000), 9);
            CorrectionCalc.Humidity = 60;
            Assert.Equal(0.053952, CorrectionCalc.CalcPPM(), 6);

            // 1 km level: the line of sight rises (1 - 0.14) * 1000^2 / (2 * 6370000) = 0.067504 m.
            CorrectionCalc.EnableCurvatureRefraction = true;
            Assert.Equal(0.067504, CorrectionCalc.CurvatureRefractionToVD(0, 1000, Math.PI / 2), 6);
            CorrectionCalc.EnableWeather = false;
            CorrectionCalc.EnableCurvatureRefraction = false;
        }
    }
}
