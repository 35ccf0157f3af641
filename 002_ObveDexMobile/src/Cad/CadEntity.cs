/*
 * Defines the drawable entities of the CAD view: an abstract CadEntity base that holds shared
 * attributes and the GetExtents contract, plus point, line, polyline, vertex and circle entities.
 * Each subclass sets its EntityType in its constructor and reports its world bounds from its own
 * coordinates. The internal integer fields and BulgeParameter properties are not set by these
 * constructors, except the point's integer location.
 */
using System.Drawing;

namespace ObveDex.Mobile.Cad
{
    public abstract class CadEntity
    {
        public enum EntityType
        {
            Point,
            Line,
            Polyline,
            Vertex,
            Circle,
            Clothoid,
            Text,
            Icon,
            Iamge
        }

        public enum LineStyle
        {
            /// <summary>
            /// BYLAYER is an alias of LayerDependence, both 0, so SOLID is 1 and the other values
            /// count up from there.
            /// </summary>
            LayerDependence, BYLAYER = LayerDependence, SOLID, BORDER, CENTER, DASHDOT, DASHED, DIVIDE, DOT, HIDDEN, PHANTOM, NONE
        };

        public enum SearchBound
        {
            BasePoint, OffsetPoint
        }

        /// <summary>
        /// Zero; used as the default ColorNumber and for the point entity's initial integer
        /// location.
        /// </summary>
        public const int LayerDependence = 0;

        public bool Vsible
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Defaults for every entity: colour number 0, layer "0", data handle -1, not integerized,
        /// and visible through Vsible's initializer.
        /// </summary>
        protected CadEntity()
		{
			ColorNumber = LayerDependence;
			Layer = "0";
			DataHandle = -1;
            Integerlized = false;
        }
        public int ColorNumber
        {
            get;
            set;
        }
        public bool Selected 
        {
            get;
            set; 
        }
        public int DataHandle 
        {
            get;
            set;
        }
        public string Layer
        {
            get;
            set;
        }
        public CadEntity.EntityType Type
        {
            get;
            internal set;
        }
        
        internal bool Integerlized
        {
            get;
            set;
        }
        /// <summary>
        /// Returns the entity's bounds in world E/N coordinates; a subclass may return null, as the
        /// polyline does, so callers must handle that.
        /// </summary>
        internal abstract Extents GetExtents();
    }

    public class CadPointEntity : CadEntity
    {
        public CadPointEntity(Common.Coordinate pt, string name, string fCode)
        {
            Location = pt;
            Name = name;
            NameOffset = new Point(12, -10);
            Type = EntityType.Point;
            // The integer location starts at (0, 0).
            IntLocation = new IntCoordinate(LayerDependence, LayerDependence);
            // A null fCode is stored as an empty string, so FCode is non-null right after
            // construction; the setter can still assign null later.
            var strFCode = fCode == null ? string.Empty : fCode;
            FCode = strFCode;
        }
        public Common.Coordinate Location
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public System.Windows.Media.Imaging.BitmapFrame Symbol
        {
            get;
            set;
        }
        public Point NameOffset
        {
            get;
            set;
        }
        public string FCode
        {
            get;
            set;
        }
        internal IntCoordinate IntLocation
        {
            get;
            set;
        }
        internal override Extents GetExtents()
        {
            // A point's extents are its single coordinate (E, N).
            return new Extents(Location.E, Location.N);
        }
    }
    public class CadLineEntity : CadEntity, ICadLine
    {
        internal IntCoordinate IntLocationStart;
        internal IntCoordinate IntLocationEnd;

        public CadLineEntity(Common.Coordinate ptStart, Common.Coordinate ptEnd)
        {
            LineStyle = LineStyle.LayerDependence;
            // Default width 2 with layer-dependent style; a Bulge of 0 marks a straight segment.
            LineWidth = 2;
            LocationStart = ptStart;
            LocationEnd = ptEnd;
            Type = EntityType.Line;
            Bulge = 0;
        }
        public Common.Coordinate LocationStart
        {
            get;
            set;
        }
        public Common.Coordinate LocationEnd
        {
            get;
            set;
        }
         public double Bulge
        {
            get;
            set;
        }
        public LineStyle LineStyle
        {
            get;
            set;
        }
        public int LineWidth
        {
            get;
            set;
        }
        public LineStyle GetLineStyle()
        {
            return LineStyle;
        }
        public int GetLineWidth()
        {
            return LineWidth;
        }

        internal BulgeParameter BulgeParameter
        {
            get;
            set;
        }

        internal override Extents GetExtents()
        {
            // A straight segment is bounded by its two endpoints; a nonzero Bulge makes it an arc,
            // whose bounds come from both endpoints and the bulge through
            // BulgeParameter.CalculateExtents.
            if (Bulge == 0)
            {
                return new Extents(LocationStart.E, LocationStart.N, LocationEnd.E, LocationEnd.N);
            }
            else
            {
                Extents ext = BulgeParameter.CalculateExtents(LocationStart, LocationEnd, Bulge);
                return ext;
            }
        }
    }
    public class CadPolylineEntity : CadEntity, ICadLine
    {
        public CadPolylineEntity()
        {
            LineStyle = LineStyle.LayerDependence;
            LineWidth = 2;
            Type = EntityType.Polyline;

        }
        public string Code
        {
            get;
            set;
        }
        public LineStyle LineStyle
        {
            get;
            set;
        }
        public int LineWidth
        {
            get;
            set;
        }
        public LineStyle GetLineStyle()
        {
            return LineStyle;
        }
        public int GetLineWidth()
        {
            return LineWidth;
        }

        internal override Extents GetExtents()
        {
            // A polyline reports no extents of its own, so this returns null.
            return null;
        }

    }
    public class CadVertexEntity : CadEntity
    {
        internal IntCoordinate IntLocation;
        /// <summary>
        /// Optional precomputed extents set through SetExtents; while null, the vertex reports only
        /// its own location.
        /// </summary>
        Extents m_Extents = null;
        public CadVertexEntity(Common.Coordinate pt)
        {
            Location = pt;
            Type = EntityType.Vertex;
            Bulge = 0;
            m_Extents = null;
        }
        public Common.Coordinate Location
        {
            get;
            set;
        }
        public double Bulge
        {
            get;
            set;
        }


        internal BulgeParameter BulgeParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the stored extents when SetExtents supplied some, otherwise point extents at the
        /// vertex location.
        /// </summary>
        internal override Extents GetExtents()
        {
            if (m_Extents == null)
            {
                return new Extents((double)Location.E, (double)Location.N);
            }
            else
            {
                return m_Extents;
            }
        }
        /// <summary>
        /// Passing null returns the vertex to point-only extents.
        /// </summary>
        internal void SetExtents(Extents ext)
        {
            m_Extents = ext;
        }
    }
    public class CadCircleEntity : CadEntity, ICadLine
    {
        public CadCircleEntity(Common.Coordinate pt, Common.Distance radius)
        {
            Location = pt;
            Radius = radius;
            Type = EntityType.Circle;
            LineStyle = LineStyle.LayerDependence;
            LineWidth = 2;
        }
        public Common.Coordinate Location
        {
            get;
            set;
        }
        public Common.Distance Radius
        {
            get;
            set;
        }
        public LineStyle LineStyle
        {
            get;
            set;
        }
        public int LineWidth
        {
            get;
            set;
        }
        public bool SameDrawSize
        {
            get;
            set;
        }
        public int FixedRadius
        {
            get;
            set;
        }

        public LineStyle GetLineStyle()
        {
            return LineStyle;
        }
        public int GetLineWidth()
        {
            return LineWidth;
        }
        internal override Extents GetExtents()
        {
            // An axis-aligned square around the centre: centre (100, 200) with radius 5 gives (95,
            // 195) to (105, 205).
            return new Extents(Location.E - Radius, Location.N - Radius, Location.E + Radius, Location.N + Radius);
        }

        /// <summary>
        /// These integer fields are not set by the constructor and start at their default values.
        /// </summary>
        internal IntCoordinate m_IntLocation;
        internal int m_IntRadius;
        internal int m_IntXMin;
        internal int m_IntYMin;
        internal int m_IntXMax;
        internal int m_IntYMax;

    }
}
