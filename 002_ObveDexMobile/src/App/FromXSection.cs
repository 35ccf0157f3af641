/*
 * Places a measured point relative to a cross section in the N/E plane. Calculate takes the
 * section's center coordinate P and its direction azimuth, draws two one-unit helper lines through
 * P, and uses the three-point cross-product sum to get the point's signed distance from each line.
 * From these it derives the distance from the center composed point and the point's projection
 * onto the section line. All four values are returned in a FromXSectionResult.
 */
using ObveDex.Mobile.Common;
using System;

namespace ObveDex.Mobile.App
{
    public static class FromXSection
    {
        public static FromXSectionResult Calculate(XSection baseXSeciton, Coordinate measurePoint)
        {
            FromXSectionResult result = new FromXSectionResult();

            // 外積の公式	計算値
            //   P × Q	※１
            //   Q × R	
            //   R × P	
            //   (P × Q)＋(Q × R)＋(R × P)
            Func<double, double, double, double, double, double, double> OuterproductCalc = delegate (double P_N, double P_E, double Q_N, double Q_E, double R_N, double R_E)
            {
                // Gives P×Q + Q×R + R×P, which is twice the signed area of triangle PQR. Each Q
                // below lies exactly one unit from P, so the value equals R's signed perpendicular
                // distance from line PQ.
                return -R_E * (P_N - Q_N) - P_E * (Q_N - R_N) - Q_E * (R_N - P_N);
            };


            double tmpP_N = (double)baseXSeciton.CenterCoordinate.N;
            double tmpP_E = (double)baseXSeciton.CenterCoordinate.E;
            double tmpR_N = (double)measurePoint.N;
            double tmpR_E = (double)measurePoint.E;
            // The angle is used in radians, as Math.Sin and Math.Cos expect, and is the azimuth
            // turned back a quarter turn.
            Angle angle = baseXSeciton.DirectionAzimuth - (Angle)(Math.PI / 2);
            // Q = P + (sin, −cos) points opposite the azimuth. Example: with azimuth 0, P at the
            // origin and R one unit east, FromXSection is −1; with R one unit north, it is 0.
            double tmpQ_N = tmpP_N + Math.Sin((double)angle);
            double tmpQ_E = tmpP_E - Math.Cos((double)angle);
            result.FromXSection = (Distance)OuterproductCalc(tmpP_N, tmpP_E, tmpQ_N, tmpQ_E, tmpR_N, tmpR_E);

            // This Q lies a quarter turn from the azimuth, so the second distance is measured
            // along the azimuth. With azimuth 0 and R one unit north of P, FromCenterLine is +1.
            tmpQ_N = tmpP_N + Math.Cos((double)angle);
            tmpQ_E = tmpP_E + Math.Sin((double)angle);
            //外積の公式計算結果
            result.FromCenterLine = (Distance)OuterproductCalc(tmpP_N, tmpP_E, tmpQ_N, tmpQ_E, tmpR_N, tmpR_E);

            result.FromCenterPoint = result.FromCenterLine - baseXSeciton.CenterComposedPoint.CLLength;

            //反射点の座標計算
            result.ReflectPoint = new Coordinate()
            {
                N = measurePoint.N - (Distance)Math.Cos((double)angle) * result.FromXSection,
                E = measurePoint.E - (Distance)Math.Sin((double)angle) * result.FromXSection,
                Z = measurePoint.Z
            };

            return result;
        }
    }

    /// <summary>
    /// Plain value holder filled by Calculate; as a struct it is copied on assignment.
    /// </summary>
    public struct FromXSectionResult
    {
        private Distance m_FromXSection;
        private Distance m_FromCenterLine;
        private Distance m_FromCenterPoint;
        private Coordinate m_ReflectPoint;

        public Distance FromXSection { get => m_FromXSection; set => m_FromXSection = value; }
        public Distance FromCenterLine { get => m_FromCenterLine; set => m_FromCenterLine = value; }
        public Distance FromCenterPoint { get => m_FromCenterPoint; set => m_FromCenterPoint = value; }
        public Coordinate ReflectPoint { get => m_ReflectPoint; set => m_ReflectPoint = value; }


    }
}
