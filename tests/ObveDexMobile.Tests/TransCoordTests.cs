/*
 * Checks TransCoord against point pairs whose true rotation, scale, plan shift and height offset
 * are known, so recovered parameters can be compared with the constants. Points are loaded with
 * SetTransSetting before any Calc method runs. Points marked for one use only, or not checked,
 * must be left out of the other calculation, and too few points make the calculation fail. The
 * second test calls ClearTransSetting at the end to drop the settings it loaded.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class TransCoordTests
    {
        // Known = rotate the observed point by 30°, scale 1.0002, shift (1000, 2000), raise 1.5 m.
        private const double Rot = Math.PI / 6, Scale = 1.0002;

        /// <summary>
        /// Applies the known transformation to an observed point. For example, Pair(10, 20, 5)
        /// gives known N = 1.0002 × (8.6603 − 10) + 1000 ≈ 998.660, E = 1.0002 × (5 + 17.3205) +
        /// 2000 ≈ 2022.325 and Z = 6.5.
        /// </summary>
        private static TransCoord.KnownCoord Pair(double n, double e, double z)
        {
            double kn = Scale * (Math.Cos(Rot) * n - Math.Sin(Rot) * e) + 1000;
            double ke = Scale * (Math.Sin(Rot) * n + Math.Cos(Rot) * e) + 2000;
            return new TransCoord.KnownCoord
            {
                Kwn = new SurveyCoordinate(new Coordinate(kn, ke, z + 1.5)),
                Obs = new SurveyCoordinate(new Coordinate(n, e, z)),
            };
        }

        [Fact]
        public void HelmertRecoversRotationScaleAndShift()
        {
            TransCoord trans = TransCoord.GetInstance();
            var list = new List<TransCoord.KnownCoord> { Pair(10, 20, 5), Pair(150, -40, 7), Pair(-60, 90, 6) };
            Assert.True(trans.SetTransSetting(TransCoord.TransTypeHelmert, 1, list));
            // Three horizontal points are enough to recover the 30° rotation and the scale.
            Assert.True(trans.CalcParameterHelmert());
            Assert.Equal(Rot, trans.Rotation, 9);
            Assert.Equal(Scale, trans.Scale, 12);
            // The height offset of 1.5 m is found separately from the plan parameters.
            Assert.True(trans.CalcParamterOneShift());
            Assert.Equal(1.5, trans.OffsetZ, 12);

            TransCoord.KnownCoord check = Pair(33, 44, 10);
            // Z comes back as 10 + 1.5 = 11.5; plan values are compared to 6 decimals against the
            // same point built by Pair.
            double[] result = trans.CalcCoordHelmert(33, 44, 10);
            Assert.Equal((double)check.Kwn.Coordinate.N, result[0], 6);
            Assert.Equal((double)check.Kwn.Coordinate.E, result[1], 6);
            Assert.Equal(11.5, result[2], 9);
        }

        [Fact]
        public void PointsOutsideTheirUseAreLeftOut()
        {
            TransCoord trans = TransCoord.GetInstance();
            TransCoord.KnownCoord heightOnly = Pair(150, -40, 7);
            heightOnly.Use = TransCoord.UseList.H_Error_Only;
            TransCoord.KnownCoord notChecked = Pair(-60, 90, 6);
            notChecked.Checked = false;
            // One horizontal point is not enough for a Helmert transformation.
            Assert.False(trans.SetTransSetting(TransCoord.TransTypeHelmert, 0, new List<TransCoord.KnownCoord> { Pair(10, 20, 5), heightOnly, notChecked }));
            Assert.False(trans.CalcParameterHelmert());
            Assert.True(double.IsNaN(trans.Rotation));

            TransCoord.KnownCoord planOnly = Pair(10, 20, 5);
            planOnly.Use = TransCoord.UseList.SD_Error_Only;
            // The only point is marked SD_Error_Only, so it gives no height and
            // CalcParamterOneShift fails.
            trans.SetTransSetting(TransCoord.TransTypeHelmert, 1, new List<TransCoord.KnownCoord> { planOnly });
            Assert.False(trans.CalcParamterOneShift());
            trans.ClearTransSetting();
        }
    }
}
