using System;
using System.Xml;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Calculation
{
    /// <summary>
    /// Used to calculate coordination and other info to input data
    /// in case the point to input is on the Straight line.
    /// </summary>
    public class StraightLine : LineElement
    {
        /// <summary>
        /// Make instance of StraightLine.
        /// </summary>
        public StraightLine()
            : base()
        {
        }

        /// <summary>
        /// Used to read XML.
        /// </summary>
        /// <param name="lineNode">element of XML</param>
        public StraightLine(XmlNode lineNode)
            : base(lineNode)
        {
        }

        /// <summary>
        /// Calculate the line parameter(length) of Line
        /// </summary>
        /// <param name="startElementPoint">Start point of the element</param>
        /// <param name="endElementPoint">End point of the element</param>
        /// <param name="forceRecalcDist">True if force recalculate</param>
        public override void CalcLineParameters(Coordinate startElementPoint, Coordinate endElementPoint,
                                                bool forceRecalcDist)
        {
            // Without forcing, a length that is already set, such as one read from XML, is kept
            // even if it differs from the distance between the points.
            if (forceRecalcDist || !lengthField.HasValue)
            {
                lengthField = startElementPoint.CalcHorizontalDistance(endElementPoint);
            }
        }

        /// <summary>
        /// Calculate the tangent angle of the start point.
        /// </summary>
        /// <param name="startElementPoint">Start point of the element</param>
        /// <param name="endElementPoint">End point of the element</param>
        /// <param name="li">not used in SralightLine class</param>
        /// <returns>tangent line angle</returns>
        public override Angle CalcTangentLineAngle(Coordinate startElementPoint, Coordinate endElementPoint,
                                                   Distance li)
        {
            return startElementPoint.CalcDirectionAngle(endElementPoint);
        }

        /// <summary>
        /// The function searches a position on the line from the given target point.
        /// </summary>
        /// <param name="startPoint">start point</param>
        /// <param name="endPoint">edn point</param>
        /// <param name="targetPoint">Target point</param>
        /// <returns>Positional information on the line</returns>
        public override RoadPositionInfo SearchPoint(Coordinate startPoint, Coordinate endPoint,
                                                     Coordinate targetPoint)
        {
            // Both the cumulative distance and the length must be set before searching, otherwise
            // this throws InvalidOperationException.
            if (!(cumulativeDistField.HasValue && lengthField.HasValue))
            {
                throw new InvalidOperationException();
            }
            return SearchPoint(startPoint, endPoint, cumulativeDistField, lengthField, targetPoint);
        }

        /// <summary>
        /// The function searches a position on the line from the given target point.
        /// </summary>
        /// <param name="startPoint">start point</param>
        /// <param name="endPoint">edn point</param>
        /// <param name="cumulativeDist">the accumulated distance at the start point of the straight line</param>
        /// <param name="dist">the length of line</param>
        /// <param name="targetPoint">Target point</param>
        /// <returns>Positional information on the line</returns>
        public static RoadPositionInfo SearchPoint(Coordinate startPoint, Coordinate endPoint, Distance cumulativeDist,
                                                    Distance dist, Coordinate targetPoint)
        {
            RoadPositionInfo result = null;

            // Calculating the perpendicular foot coordinates
            Coordinate calcLinePt = new Coordinate(Distance.DataEmpty, Distance.DataEmpty);
            BasicCalc2D.GetIntersectPT(new Line2D(startPoint, endPoint),
                                       targetPoint, ref calcLinePt);

            // Determine the distance from the start and end points to the calculated line points.
            Distance distFromStartPt = startPoint.CalcHorizontalDistance(calcLinePt);
            var inLineFlag = false;
            // A foot within 0.00005 of either end snaps to that end and counts as on the segment.
            // This keeps points at the joints between elements from being lost to rounding.
            if (distFromStartPt < EquivalenceRangeOfSearch)
            {
                // Since it is the same as the start point, it is a calculation error.
                calcLinePt = startPoint;
                inLineFlag = true;
            }
            else
            {
                // Since it is the same as the end point, it is a calculation error.
                Distance distFromEndPt = endPoint.CalcHorizontalDistance(calcLinePt);
                if (distFromEndPt < EquivalenceRangeOfSearch)
                {
                    calcLinePt = endPoint;
                    inLineFlag = true;
                }
                else if (distFromStartPt <= dist && distFromEndPt <= dist)
                {
                    // The perpendicular foot lies between the start point and the end point.
                    inLineFlag = true;
                }
            }
            if (inLineFlag)
            {
                // Sign of the side of the line on which the target point lies.
                double minDist = Math.Sign((double)(startPoint.N * (endPoint.E - targetPoint.E) + endPoint.N * (targetPoint.E - startPoint.E) + targetPoint.N * (startPoint.E - endPoint.E)));
                // Chainage is the cumulative distance plus the distance along the segment to the
                // foot. The direction passed is the segment's own bearing from start to end.
                result = new RoadPositionInfo(cumulativeDist + distFromStartPt, minDist * calcLinePt.CalcHorizontalDistance(targetPoint), calcLinePt, targetPoint, startPoint.CalcDirectionAngle(endPoint));
            }

            // The result is null when the foot falls outside the segment.
            return result;
        }

        
        /// <summary>
        /// Obtains the type of the linear element.
        /// </summary>
        public override LineElementType LineType
        {
            get { return LineElementType.StraightLine; }
        }
    }
}
