/*
 * Models a clothoid curve between two points, using A² = R·L to relate each radius to its arc
 * length from the zero-curvature origin. ClothoidPreCalc is the entry point: it runs
 * CaclClothoidFactor, which orders the ends from flatter to sharper and finds the origin and the
 * axis bearing there. It then fills the series denominators and the start and end offsets.
 * ClothoidCalcOffset, ClothoidCalcLength and ClothodCalcRotation read that shared state, so they
 * depend on ClothoidPreCalc having run; positions are worked out in the origin's local frame and
 * rotated into world coordinates about m_Start.
 */
using System;
using System.Linq;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD Entity of CLOTHOID line
    /// </summary>
    public class CadClothoidEntity : CadEntity,ICadLine
    {
        #region default
        #endregion

        #region internal member variable
        internal Common.Distance m_Length;   // line length
        /// <summary>
        /// Signed radius at m_End; its sign selects the turning side in the series and in the angle
        /// math.
        /// </summary>
        internal double m_Radius;        // curveture radius(clockwise+)
        internal double m_Bearing;       // bearing angle
        internal IntCoordinate m_IntStartPos;    // image workspase coordinate
        internal IntCoordinate m_IntEndPos;
        /// <summary>
        /// m_Dx and m_Dy are the series offsets of m_End from m_Start in the origin's axis frame,
        /// set at the end of ClothoidPreCalc.
        /// </summary>
        internal double m_Dx, m_Dy;          // offset(workspace reference)

        /// <summary>
        /// Series denominators k·(R·L)^n filled by ClothoidPreCalc; R·L equals ±A², so they depend
        /// only on A and the turning side.
        /// </summary>
        internal double m_PreCalc6RL1;
        internal double m_PreCalc40RL2;
        internal double m_PreCalc336RL3;
        internal double m_PreCalc3456RL4;
        internal double m_PreCalc42240RL5;
        internal double m_PreCalc599040RL6;
        internal double m_PreCalc9676800RL7;
        internal double m_PreCalc175472640RL8;
        internal double m_PreCalc3530096640RL9;
        internal double m_PreCalc78033715200RL10;
        /// <summary>
        /// m_Origin is the point where curvature is zero; every series evaluation measures arc
        /// length from there.
        /// </summary>
        internal Common.Coordinate m_Origin;     // curve center
        /// <summary>
        /// Arc length from the origin to m_Start; zero when one end is straight.
        /// </summary>
        internal double m_OriginOffset;  // origin offset
        internal double m_OriginAngle;   // origin line angle
        internal Common.Coordinate m_Start;      // coordinate position(st)
        /// <summary>
        /// Local series position of m_Start, subtracted in ClothoidCalcOffsetMain so results are
        /// relative to m_Start.
        /// </summary>
        internal double m_StartOfsX, m_StartOfsY;// st offset
        internal Common.Coordinate m_End;      // coordinate position(ed)
        #endregion

        #region function
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ptS"></param>
        /// <param name="ptE"></param>
        /// <param name="startRadius"></param>
        /// <param name="endRadius"></param>
        /// <param name="paramA"></param>
        public CadClothoidEntity(Common.Coordinate ptS, Common.Coordinate ptE, Common.Distance startRadius, Common.Distance endRadius, double paramA)
        {
            StartLocation = ptS;
            EndLocation = ptE;
            // A radius of 0 marks a straight end; derived geometry is not computed until
            // ClothoidPreCalc runs.
            StartRadius = startRadius;
            EndRadius = endRadius;
            A = paramA;
            Type = EntityType.Clothoid;
            LineStyle = LineStyle.LayerDependence;  // default line style
            LineWidth = 2;                          // default line width
        }

        /// <summary>
        /// Get start coordinate
        /// </summary>
        public Common.Coordinate StartLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Get end coordinate
        /// </summary>
        public Common.Coordinate EndLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Get start radius
        /// </summary>
        public Common.Distance StartRadius
        {
            get;
            set;
        }

        /// <summary>
        /// Get end radius
        /// </summary>
        public Common.Distance EndRadius
        {
            get;
            set;
        }

        /// <summary>
        /// Clothoid parameter
        /// </summary>
        public double A
        {
            get;
            set;
        }

        /// <summary>
        /// Get line style
        /// </summary>
        public LineStyle LineStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Get line width
        /// </summary>
        public int LineWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Get line style
        /// </summary>
        /// <returns>Line style</returns>
        public LineStyle GetLineStyle()
        {
            return LineStyle;
        }

        /// <summary>
        /// Linewidth acquisition
        /// </summary>
        /// <returns>line width</returns>
        public int GetLineWidth()
        {
            return LineWidth;
        }

        /// <summary> 
        /// Clothoid actor calclation
        /// </summary>
        internal void CaclClothoidFactor()
        {
            double calcA = A * A;

            // Arc length from the origin to each end is A²/|R|, with 0 for a straight end.
            // Example: A = 100 with radii 400 and 200 gives 25 and 50, so the segment is 25 long.
            double calcLenE = EndRadius == (Common.Distance)0d ? 0 : calcA / Math.Abs((double)EndRadius);
            double calcLenB = StartRadius == (Common.Distance)0d ? 0 : calcA / Math.Abs((double)StartRadius);
            m_Length = (Common.Distance)Math.Abs(calcLenE - calcLenB);

            // straight line
            if (StartRadius == (Common.Distance)0d || EndRadius == (Common.Distance)0d)
            {
                // One end is straight, so that end is the origin itself and traversal starts
                // there; if it is the end point, the roles swap and the radius is negated, because
                // running the curve backwards flips its turning side.
                m_OriginOffset = 0d;
                if (StartRadius == (Common.Distance)0d)
                {
                    m_Origin = m_Start = StartLocation;
                    m_End = EndLocation;
                    m_Radius = (double)EndRadius;
                }
                else
                {
                    m_Origin = m_Start = EndLocation;
                    m_End = StartLocation;
                    m_Radius = (double)(StartRadius * (Common.Distance)(-1d));
                }
            }
            else
            {
                // curve center offset
                double maxR = Math.Max(Math.Abs((double)StartRadius), Math.Abs((double)EndRadius));
                // Arc length from the origin to the flatter end; with A = 100 and a larger radius
                // of 400 this is 25.
                m_OriginOffset = A * A / maxR;

                // In both branches the segment is walked from the flatter end to the sharper one;
                // when the end point is flatter, the ends swap and both radii are negated for the
                // same reason as above.
                if (Math.Abs((double)StartRadius) > Math.Abs((double)EndRadius))
                {
                    m_Origin = CalcOrigin(StartLocation, EndLocation, StartRadius, EndRadius);
                    m_Start = StartLocation;
                    m_End = EndLocation;
                    m_Radius = (double)EndRadius;
                }
                else
                {
                    m_Origin = CalcOrigin(EndLocation, StartLocation, EndRadius * (Common.Distance)(-1d), StartRadius * (Common.Distance)(-1d));
                    m_Start = EndLocation;
                    m_End = StartLocation;
                    m_Radius = (double)(StartRadius * (Common.Distance)(-1d));
                }
            }
            CalcAngle();
        }

        /// <summary>
        /// Origin coordinate calculation
        /// </summary>
        /// <param name="cs">coordinate st</param>
        /// <param name="ce">coordinate ed</param>
        /// <param name="rs">radius st</param>
        /// <param name="re">radius ed</param>
        /// <returns>origin coordinate</returns>
        private Common.Coordinate CalcOrigin(Common.Coordinate cs, Common.Coordinate ce, Common.Distance rs, Common.Distance re)
        {
            // A negative radius on either end mirrors both local positions by negating their N
            // component.
            double sign = (double)rs < 0d || (double)re < 0d ? -1 : 1;
            var coordS = CalcPolarCoordinate((Common.Distance)Math.Abs((double)rs));
            coordS.N *= (Common.Distance)sign;
            var coordE = CalcPolarCoordinate((Common.Distance)Math.Abs((double)re));
            coordE.N *= (Common.Distance)sign;

            // Treating (N, E) pairs as complex numbers, l and m give the rotation-and-scale that
            // carries the local chord onto the world chord (ce − cs). Applying it to the local
            // start position and subtracting from cs places the origin, local (0, 0), in world
            // coordinates.
            double ax = (double)(coordE.N - coordS.N);
            double ay = (double)(coordE.E - coordS.E);
            double bx = (double)(ce.N - cs.N);
            double by = (double)(ce.E - cs.E);
            double f = 1d / (ax * ax + ay * ay);
            double l = f * (ax * bx + ay * by);
            double m = f * (ay * bx - ax * by);
            return new Common.Coordinate((double)(cs.N - (Common.Distance)l * coordS.N - (Common.Distance)m * coordS.E),
                                  (double)(cs.E + (Common.Distance)m * coordS.N - (Common.Distance)l * coordS.E)
                                  );
        }

        /// <summary>
        /// Polar coordinates calculation
        /// </summary>
        /// <param name="radius">radius</param>
        /// <returns>polar coordinate</returns>
        private Common.Coordinate CalcPolarCoordinate(Common.Distance radius)
        {
            return Calculation.ClothoidCurveLine.CalcPolarCoordinate(radius, A);
        }

        /// <summary>
        ///  Angle calculation
        /// </summary>
        private void CalcAngle()
        {
            double calcA = A * A;
            double sign = m_Radius < 0d ? -1 : 1;
            // originDir is the world direction from the origin to m_End, and originAng the
            // direction of that point in the local frame; their difference, mirrored by the sign,
            // is the world bearing of the local axis.
            Common.Angle originDir = m_Origin.CalcDirectionAngle(m_End);
            Common.Coordinate originAngCoord = CalcPolarCoordinate((Common.Distance)Math.Abs(m_Radius));
            Common.Angle originAng = (Common.Angle)Math.Atan2((double)originAngCoord.E, (double)originAngCoord.N);

            // If the origin is not the start point
            if (m_OriginOffset != (double)0d)
            {
                // length here is A² / offset, the larger radius, so secHalfLen = offset / (2R) is
                // the tangent turn at m_Start. Example: offset 25 and R 400 give 0.03125 rad, and
                // m_Bearing becomes m_OriginAngle plus that angle times the sign.
                double length = calcA / m_OriginOffset;

                double secHalfLen = m_OriginOffset / (length * 2d) ;

                // bearing
                m_Bearing = (double)Common.Angle.Normalization(originDir - ((originAng - (Common.Angle)secHalfLen) * (Common.Angle)sign)); 

                // clothoid slope
                m_OriginAngle = (double)Common.Angle.Normalization(originDir - originAng * (Common.Angle)sign);
            }
            else
            {
                // slope/bearing wasure
                m_OriginAngle = m_Bearing = (double)Common.Angle.Normalization(originDir - originAng * (Common.Angle)sign);
            }
        }

        /// <summary>
        /// clothoid预计算
        /// </summary>
        internal void ClothoidPreCalc()
        {
            // The factor step sets m_Radius, m_Length and m_OriginOffset, which everything below
            // reads.
            this.CaclClothoidFactor();

            // l = R·L at the far end, which equals ±A² (A = 100 gives ±10000). Odd powers of a
            // negative l flip the dx series terms, mirroring the curve for the other turning side,
            // while the even-power dy terms are unchanged.
            double l = (double)((Common.Distance)m_Radius * (m_Length + (Common.Distance)m_OriginOffset));
            double times = l;

            // realization of speed by ignoring an error
            m_PreCalc6RL1 = 6f * times; times *= l;
            m_PreCalc40RL2 = 40f * times; times *= l;
            m_PreCalc336RL3 = 336f * times; times *= l;
            m_PreCalc3456RL4 = 3456f * times; times *= l;
            m_PreCalc42240RL5 = 42240f * times; times *= l;
            m_PreCalc599040RL6 = 599040f * times; times *= l;
            m_PreCalc9676800RL7 = 9676800f * times; times *= l;
            m_PreCalc175472640RL8 = 175472640f * times; times *= l;
            m_PreCalc3530096640RL9 = 3530096640f * times; times *= l;
            m_PreCalc78033715200RL10 = 78033715200f * times; times *= l;

            // calculate the offset of the beginning of origin
            m_StartOfsX = m_StartOfsY = 0;
            // The start offsets were zeroed first because ClothoidCalcOffsetMain subtracts them;
            // evaluating at length 0 then yields m_Start's own local position, stored so later
            // results are relative to m_Start.
            double x = 0, y = 0;
            ClothoidCalcOffset(0, ref x, ref y);
            m_StartOfsX = x;
            m_StartOfsY = y;

            // In the case of changing direction over 90 degrees
            if (Math.Abs((double)(((m_Length + (Common.Distance)m_OriginOffset) / (Common.Distance)(2f * Math.Abs(m_Radius))) -
                         ((Common.Distance)(m_OriginOffset / (2f * Math.Max(Math.Abs((double)StartRadius), Math.Abs((double)EndRadius))))))
                         ) > (Math.PI / 2.0d))
            {
                // The test compares the tangent angle L/(2R) at the far end with that at the near
                // end, and a turn above π/2 within the segment throws. Example: A = 100 from
                // straight to radius 50 gives length 200 and a 2 rad turn.
                throw new ArgumentException("Parameter error when change in direction > 90 degrees");
            }

            // calculation of offset at end point
            ClothoidCalcOffset((double)m_Length, ref m_Dx, ref m_Dy);
            m_End = ClothodCalcRotation(m_Dx, m_Dy);
        }

        /// <summary>
        /// calculation of offset at designated position 
        /// </summary>
        /// <param name="length">length from start</param>
        /// <param name="cdx">offset x</param>
        /// <param name="cdy">offset y</param>
        internal void ClothoidCalcOffset(double length, ref double cdx, ref double cdy)
        {
            // length is measured from m_Start; adding the offset measures it from the origin.
            // Outside 0 to the segment length the result is (0, 0).
            length += m_OriginOffset;

            if (length < 0 || length > (double)(m_Length + (Common.Distance)m_OriginOffset))
            {
                cdx = cdy = 0;
            }
            else
            {
                var coord = ClothoidCalcOffsetMain(length);
                cdx = (double)coord.N;
                cdy = (double)coord.E;
            }
        }

        /// <summary>
        /// Yoffset main calculator
        /// </summary>
        /// <param name="length">length</param>
        /// <returns>Yoffset</returns>
        private Common.Coordinate ClothoidCalcOffsetMain(double length)
        {
            double power2Length = length * length;
            double power3Length = power2Length * length;
            double power5Length = power3Length * power2Length;
            double power7Length = power5Length * power2Length;
            double power9Length = power7Length * power2Length;
            double power11Length = power9Length * power2Length;
            double power13Length = power11Length * power2Length;
            double power15Length = power13Length * power2Length;
            double power17Length = power15Length * power2Length;
            double power19Length = power17Length * power2Length;
            double power21Length = power19Length * power2Length;

            // Truncated series for the perpendicular offset (dx, powers 3, 7, 11…) and the
            // along-axis distance (dy, length minus powers 5, 9…) at arc length length from the
            // origin, each made relative to m_Start.
            var dx = power3Length / m_PreCalc6RL1 - power7Length / m_PreCalc336RL3
                    + power11Length / m_PreCalc42240RL5 - power15Length / m_PreCalc9676800RL7
                    + power19Length / m_PreCalc3530096640RL9 - m_StartOfsX;
            var dy = length - power5Length / m_PreCalc40RL2 + power9Length / m_PreCalc3456RL4
                    - power13Length / m_PreCalc599040RL6 + power17Length / m_PreCalc175472640RL8
                    - power21Length / m_PreCalc78033715200RL10 - m_StartOfsY;
            return new Common.Coordinate(dx, dy, (double)Common.Distance.DataEmpty);
        }

        /// <summary>
        /// Direction angle rotation processing
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        internal Common.Coordinate ClothodCalcRotation(double dx, double dy)
        {
            // Offsets become a distance and an angle from the dy axis, are rotated by
            // m_OriginAngle and added to m_Start; a zero offset skips Atan2 and returns m_Start.
            double length = (0 == dx * dx + dy * dy) ? 0 : Math.Sqrt(dx * dx + dy * dy);
            double dr = (length == 0) ? 0 : Math.Atan2(dx, dy);

            dr += m_OriginAngle; // angle + slope

            double cdx = (length * Math.Sin(dr));
            double cdy = (length * Math.Cos(dr));
            return new Common.Coordinate((double)(m_Start.N + (Common.Distance)cdy), (double)(m_Start.E + (Common.Distance)cdx));
        }

        /// <summary>
        /// 指定Y座標に相当する始点から曲線端に沿った距離を計算する
        /// </summary>
        /// <param name="startDy">ローカル座標系の始点からのY座標距離</param>
        /// <param name="tolerance">浮動小数のエラー公差（この公差より小さい誤差が発生すれば、近似と見なす）</param>
        /// <param name="len">始点から曲線端に沿って計算した距離</param>
        /// <param name="dx">曲線始点からローカル座標系への変換X値</param>
        /// <param name="dy">曲線始点からローカル座標系への変換Y値</param>
        /// <returns></returns>
        internal void ClothoidCalcLength(double startDy, double tolerance, ref double len, ref double dx, ref double dy)
        {
            // Bisects arc length between m_Start and m_End until the along-axis coordinate matches
            // startDy, clamping values beyond either end to that end; it relies on dy growing with
            // length.
            double minLength = 0 + m_OriginOffset;
            double minDy = 0;

            if (startDy < minDy)
            {   // below
                len = minLength - m_OriginOffset;
                dx = 0;
                dy = 0;
                return;
            }

            double maxLength = (double)(m_Length + (Common.Distance)m_OriginOffset);
            double maxDy = this.m_Dy;
            if (startDy > maxDy)
            {   // above
                len = maxLength - m_OriginOffset;
                dx = m_Dx;
                dy = m_Dy;
                return;
            }

            tolerance = Math.Max(tolerance, 0.01); // let an error exceed 1 cm

            double midLength = 0;                // centre ofboundary
            double midDy = 0;               // Y coordinate of distance from start
            Common.Coordinate coord = new Common.Coordinate(dx,dy);

            do
            {
                // Each pass halves the interval; a 25-long segment with tolerance 0.01 takes 12
                // passes (25 / 2^12 ≈ 0.006).
                midLength = (maxLength + minLength) / 2;
                coord = ClothoidCalcOffsetMain(midLength);
                midDy = (double)coord.E;
                if (midDy < startDy)
                {
                    minLength = midLength;
                    minDy = midDy;
                }
                else
                {
                    maxLength = midLength;
                    maxDy = midDy;
                }
            } while (maxLength - minLength > tolerance);

            // The result is the last midpoint, so it lies within tolerance of the matching length.
            len = midLength - m_OriginOffset;
            dx = (double)coord.N;
            dy = midDy;
        }

        /// <summary>
        /// Get "Extens" value of clothoid entity.
        /// </summary>
        /// <returns>"Extens"class</returns>
        internal override Extents GetExtents()
        {
            // The box spans only StartLocation and EndLocation.
            return new Extents((double)StartLocation.E, (double)StartLocation.N, (double)EndLocation.E, (double)EndLocation.N);
        }
        #endregion
    }
}
