using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断(放射観測)のポール計算
    /// </summary>
    /// <remarks>
    /// The cross direction of a road station is its tangent azimuth turned by +90 degrees, as in
    /// XSectionControlEx; a positive width lies on the right of the centre line.
    /// </remarks>
    public static class XSecRoadCalc
    {
        /// <summary>
        /// 計測点からポールのオフセット(横断方向の幅、高さ)分ずらした座標を求める
        /// </summary>
        /// <param name="baseCoord">計測座標</param>
        /// <param name="tangentLineAngle">中心線の接線方向角</param>
        /// <param name="poleWidth">横断方向のオフセット(右が+)</param>
        /// <param name="poleHeight">高さのオフセット</param>
        /// <returns>ポール座標</returns>
        public static Coordinate CalcPoleCoord(Coordinate baseCoord, Angle tangentLineAngle, Distance poleWidth, Distance poleHeight)
        {
            double direction = (double)tangentLineAngle + Math.PI / 2;
            double width = poleWidth.HasValue ? (double)poleWidth : 0.0;
            double height = poleHeight.HasValue ? (double)poleHeight : 0.0;
            return new Coordinate((Distance)((double)baseCoord.N + Math.Cos(direction) * width),
                                  (Distance)((double)baseCoord.E + Math.Sin(direction) * width),
                                  baseCoord.Z.HasValue ? (Distance)((double)baseCoord.Z + height) : baseCoord.Z);
        }

        /// <summary>
        /// 中心点と接線方向から、点の中心線からの幅と横断からの離れを求める
        /// </summary>
        /// <param name="point">対象点</param>
        /// <param name="centerCoord">中心線上の点</param>
        /// <param name="tangentLineAngle">中心線の接線方向角</param>
        /// <param name="result">計算結果(FromCenterPointは中心線からの幅と同じ)</param>
        public static void Calc(Coordinate point, Coordinate centerCoord, Angle tangentLineAngle, out FromXSectionResult result)
        {
            result = new FromXSectionResult();
            double dn = (double)point.N - (double)centerCoord.N;
            double de = (double)point.E - (double)centerCoord.E;
            double along = (double)tangentLineAngle;
            // 接線方向の成分が横断からの離れ、直角(右+)方向の成分が中心線からの幅
            double fromXSection = dn * Math.Cos(along) + de * Math.Sin(along);
            double fromCenterLine = -dn * Math.Sin(along) + de * Math.Cos(along);
            result.FromXSection = (Distance)fromXSection;
            result.FromCenterLine = (Distance)fromCenterLine;
            result.FromCenterPoint = (Distance)fromCenterLine;
            result.ReflectPoint = new Coordinate()
            {
                N = (Distance)((double)point.N - Math.Cos(along) * fromXSection),
                E = (Distance)((double)point.E - Math.Sin(along) * fromXSection),
                Z = point.Z
            };
        }
    }
}
