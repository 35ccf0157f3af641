using System.Xml;
using System.Linq;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Calculation
{
    /// <summary>
    /// Used to show the line facility.
    /// This class is cosidered as abstract class.
    /// </summary>
    public abstract class LineElement
    {
        /// <summary>
        /// tolerance error when searching a location.
        /// </summary>
        protected const double EquivalenceRangeOfSearch = 0.00005;

        /// <summary>
        /// shows the length of line
        /// </summary>
        protected Distance lengthField;

        /// <summary>
        /// Used to show the accumulating distance up to the start point of line.
        /// </summary>
        protected Distance cumulativeDistField;

        /// <summary>
        /// SHows the tangent line angle of the position on the line.
        /// </summary>
        protected Angle tangentLineAngleField;

        /// <summary>
        /// Make a line instance with empty values.
        /// </summary>
        public LineElement()
        {
            lengthField = Distance.DataEmpty;
            cumulativeDistField = Distance.DataEmpty;
            tangentLineAngleField = Angle.DataEmpty;
        }

        // Open interface from successor class. Read distance from XML.
        internal LineElement(XmlNode lineNode)
        {
            XmlAttribute xmlAt = lineNode.Attributes["Length"];
            // A missing Length attribute leaves the length empty, so it can be computed later by
            // CalcLineParameters.
            lengthField = (xmlAt == null) ? Distance.DataEmpty : Distance.Parse(xmlAt.Value);
            cumulativeDistField = Distance.DataEmpty;
            tangentLineAngleField = Angle.DataEmpty;
        }
        /// <summary>
        /// Calculate Line parameter. In this case, length property.
        /// </summary>
        /// <param name="startElementPoint">Start point of the Element</param>
        /// <param name="endElementPoint">End point of the Element</param>
        /// <param name="forceRecalcDist">True if force recalculate</param>
        public abstract void CalcLineParameters(Coordinate startElementPoint, Coordinate endElementPoint,
                                                bool forceRecalcDist);

        /// <summary>
        /// Calculate Line parameter. In this case, length property.
        /// This is used when inserting points to database.
        /// The line length is always recalculated.
        /// </summary>
        /// <param name="startElementPoint">Start point of the Element</param>
        /// <param name="endElementPoint">End point of the Element</param>
        public void CalcLineParameters(Coordinate startElementPoint, Coordinate endElementPoint)
        {
            CalcLineParameters(startElementPoint, endElementPoint, true);
        }

        /// <summary>
        /// Calculate angle of tangent line
        /// </summary>
        /// <param name="startElementPoint">Start point of the Element</param>
        /// <param name="endElementPoint">End point of the Element</param>
        /// <param name="li">line distance measured by length</param>
        /// <returns>tangent line angle</returns>
        public abstract Angle CalcTangentLineAngle(Coordinate startElementPoint, Coordinate endElementPoint,
                                                   Distance li);

        /// <summary>
        /// Length of line. Unit is meter.
        /// </summary>
        public Distance Length
        {
            get { return lengthField; }
            set { lengthField = value; }
        }

        /// <summary>
        /// Accumulated distance. Unit is meter.
        /// </summary>
        public Distance CumulativeDist
        {
            get { return cumulativeDistField; }
            set { cumulativeDistField = value; }
        }

        /// <summary>
        /// Tangent angle. Unit is angle format.
        /// </summary>
        public Angle TangentLineAngle
        {
            get { return tangentLineAngleField; }
            set
            {
                // Every assigned angle is normalized, so the getter never returns a raw input
                // value.
                tangentLineAngleField = Angle.Normalization(value);
            }
        }

        /// <summary>
        /// Search the point along the line.
        /// </summary>
        /// <param name="startPoint">start point</param>
        /// <param name="endPoint">end point</param>
        /// <param name="targetPoint">target point</param>
        /// <returns>position information along the line if targetPoint is found. Null if not found</returns>
        public abstract RoadPositionInfo SearchPoint(Coordinate startPoint, Coordinate endPoint,
                                                     Coordinate targetPoint);

        /// <summary>
        /// Obtains the type of the linear element.
        /// </summary>
        public abstract LineElementType LineType { get; }
    }
}
