/*
 * Computes the axis-aligned bounding box of a polyline arc segment given by two end points and a
 * bulge value. CalculateExtents turns the bulge into a signed included angle, derives the radius
 * and center, and starts the box from the two end points. It then widens the box to the circle's
 * western, southern, eastern or northern extreme for each of those compass bearings the arc sweeps
 * across.
 */
using System;
using System.Linq;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// 円弧ポリラインエンティティクラス
    /// </summary>
    internal class BulgeParameter
    {
        #region パブリック プロパティ

        /// <summary>
        /// 円弧中心座標
        /// </summary>
        public IntCoordinate Center { get; set; }
        /// <summary>
        /// 円弧の最小座標
        /// </summary>
        public IntCoordinate Min { get; set; }
        /// <summary>
        /// 円弧の最大座標
        /// </summary>
        public IntCoordinate Max { get; set; }
        /// <summary>
        /// 円弧の半径
        /// </summary>
        public double Radius { get; set; }
        /// <summary>
        /// 円弧の内角
        /// </summary>
        public double InternalAngle { get; set; }
        /// <summary>
        /// 円弧の始点から終点の方位角
        /// </summary>
        public double Bearing { get; set; }
        #endregion
        #region パブリック メソッド

        /// <summary>
        /// ポリライン形状の円弧線分データより、矩形範囲を返します。
        /// </summary>
        /// <param name="start">始点</param>
        /// <param name="end">終点</param>
        /// <param name="bulge">円弧を表すbulge値</param>
        /// <returns>矩形範囲</returns>
        public static Extents CalculateExtents(Common.Coordinate start, Common.Coordinate end, double bulge)
        {
            // The bulge is the tangent of a quarter of the included angle, so frad is that angle
            // in radians: bulge 1 gives π (a half circle), and a positive value turns clockwise in
            // the north-based bearings used below.
            double frad = (4.0) * Math.Atan(bulge);
            double dx = (double)(end.E - start.E);
            double dy = (double)(end.N - start.N);
            double baseLen = Math.Sqrt(dx * dx + dy * dy);

            // From chord/2 = r·sin(frad/2); dirAngle is the bearing from start to center, and
            // centerToEndBearing is the opposite bearing, from the center back to the start.
            // Example: chord 2 and frad π give radius 1.
            double radius = baseLen / 2d / Math.Sin(frad / 2d);
            //bairing
            double dirAngle = (baseLen == 0 ? 0 : Math.Atan2(dx, dy)) + ((Math.PI - frad) / 2d);
            //The bairing from the starting point of an arch to an end point extended 180 degrees later is made with the center into a bairing azimuth of arches.
            double centerToEndBearing = dirAngle + Math.PI;
            //Coordinates on calculating. When the center of radius is in the calling coordinate, change.
            if (0 > radius)
            {
                // A negative frad gives a negative radius: the sign is dropped, and the center
                // bearing is turned half a turn to put the center on the other side of the chord.
                // centerToEndBearing is turned back by the same amount, so it still points from
                // center to start.
                radius = -radius;
                dirAngle += Math.PI;
                centerToEndBearing -= Math.PI;
            }

            // East uses sin and north uses cos of the bearing. Example: start (0,0), end (2,0),
            // bulge 1 give dirAngle π/2 and center (1,0).
            CadCoordinate calculatedCenter = new CadCoordinate(
                                (double)(start.E + (Common.Distance)(radius * Math.Sin(dirAngle))),
                                (double)(start.N + (Common.Distance)(radius * Math.Cos(dirAngle))));
            CadCoordinate calculatedMin = new CadCoordinate(
                                Math.Min((double)start.E, (double)end.E),
                                Math.Min((double)start.N, (double)end.N));
            CadCoordinate calculatedMax = new CadCoordinate(
                                Math.Max((double)start.E, (double)end.E),
                                Math.Max((double)start.N, (double)end.N));

            // typical 4 search bearings of arch
            double searchE = calculatedCenter.X - radius;
            // searchE and searchN are the smallest X and Y the full circle reaches, and searchW
            // and searchS the largest; cases 0 to 3 of the switch assign them to Min.X, Min.Y,
            // Max.X and Max.Y.
            double searchN = calculatedCenter.Y - radius;
            double searchW = calculatedCenter.X + radius;
            double searchS = calculatedCenter.Y + radius;

            bool isClockwise = (frad > 0.0);
            double start4Rad = centerToEndBearing;
            double end4Rad = start4Rad + frad;
            
            double limit4Rad = Math.PI / 2d;
            for (int i = 0; i < 4; ++i)
            {
                // Each pass rotates both bearings another quarter turn and folds them into [0,
                // 2π). The arc crosses bearing 0 exactly when end and start swap order for its
                // direction, so passes test west, south, east and north. In the example the arc
                // runs clockwise from 3π/2 to 5π/2, passes 2 and 3 fire, and the result is Min
                // (0,0), Max (2,1).
                start4Rad = ((start4Rad + limit4Rad) % (2.0 * Math.PI) + 2.0 * Math.PI) % (2.0 * Math.PI);
                end4Rad = ((end4Rad + limit4Rad) % (2.0 * Math.PI) + 2.0 * Math.PI) % (2.0 * Math.PI);
                if ((isClockwise && end4Rad < start4Rad) || (!isClockwise && end4Rad > start4Rad))
                {
                    //例)Eエリア検索
                    //　　時計回りの時に終端角<始端角（折り返し状態）
                    //　　半時計回りの時に終端角>始端角（折り返し状態）
                    switch (i)
                    {
                        case 0:
                            calculatedMin.X = searchE;
                            break;
                        case 1:
                            calculatedMin.Y = searchN;
                            break;
                        case 2:
                            calculatedMax.X = searchW;
                            break;
                        case 3:
                            calculatedMax.Y = searchS;
                            break;
                    }
                }
            }

            return new Extents()
            {
                Min = calculatedMin,
                Max = calculatedMax
            };
        }

        #endregion
    }
}
