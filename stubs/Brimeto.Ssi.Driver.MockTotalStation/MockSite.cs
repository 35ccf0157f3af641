// Stand-in for the SSI mock total-station driver: the simulated site the mock instrument stands on.
// Site coordinates are north, east and height in metres; the instrument's horizontal circle reads
// clockwise from its zero, which points at the azimuth Orientation. The instrument stands a little off
// level, as a real one does: its compensator reads that small tilt (TiltSighting, TiltTrunnion), while
// the circles read as a levelled instrument's, corrected for it.
using System;
using System.Collections.Generic;

namespace Brimeto.Ssi.Driver.MockTotalStation
{
    /// <summary>A prism on a pole at a surveyed point of the site.</summary>
    public class MockTarget
    {
        public MockTarget(string name, double north, double east, double height)
        {
            Name = name;
            North = north;
            East = east;
            Height = height;
        }

        public string Name { get; }
        public double North { get; }
        public double East { get; }
        public double Height { get; }
    }

    public enum MockSurface { None, Ground, Wall, Target }

    /// <summary>
    /// The site: a flat ground, one wall and four prisms around the station. Directions are
    /// face-1 instrument readings (radians): horizontal from the circle zero, vertical from the zenith.
    /// </summary>
    public class MockSite
    {
        public const double StationNorth = 1000.0;
        public const double StationEast = 500.0;
        public const double GroundHeight = 100.0;
        public const double InstrumentHeight = 1.5;

        /// <summary>
        /// How far (radians) the instrument's standing axis is off plumb, along the line of sight and
        /// across it: 25 and 15 arc-seconds, well inside the compensator's range.
        /// </summary>
        public const double TiltSighting = 25.0 / 3600.0 * Math.PI / 180.0;
        public const double TiltTrunnion = -15.0 / 3600.0 * Math.PI / 180.0;

        /// <summary>The azimuth (radians, clockwise from north) of the horizontal circle's zero.</summary>
        public const double Orientation = 0.4;

        /// <summary>The wall runs from (WallNorth, WallEastFrom) to (WallNorth, WallEastTo), from the ground up to WallTop.</summary>
        public const double WallNorth = 1040.0;
        public const double WallEastFrom = 470.0;
        public const double WallEastTo = 560.0;
        public const double WallTop = 106.0;

        public const double PrismRadius = 0.05;
        public const double MaximumRange = 300.0;

        public static readonly IReadOnlyList<MockTarget> Targets = new[]
        {
            new MockTarget("T1", 1030.0, 520.0, 101.2),
            new MockTarget("T2", 990.0, 540.0, 102.0),
            new MockTarget("T3", 975.0, 480.0, 100.8),
            new MockTarget("T4", 1012.0, 468.0, 103.5),
        };

        public static double StationHeight => GroundHeight + InstrumentHeight;

        public static double Normalize(double angle)
        {
            angle %= 2.0 * Math.PI;
            return angle < 0.0 ? angle + 2.0 * Math.PI : angle;
        }

        /// <summary>The face-1 direction from the instrument to a point.</summary>
        public static SphericalAngles DirectionTo(double north, double east, double height)
        {
            double dn = north - StationNorth, de = east - StationEast, dz = height - StationHeight;
            double hd = Math.Sqrt(dn * dn + de * de);
            return new SphericalAngles(Normalize(Math.Atan2(de, dn) - Orientation), Math.Atan2(hd, dz));
        }

        public static double SlopeDistanceTo(double north, double east, double height)
        {
            double dn = north - StationNorth, de = east - StationEast, dz = height - StationHeight;
            return Math.Sqrt(dn * dn + de * de + dz * dz);
        }

        /// <summary>The unit vector (north, east, up) of a face-1 direction.</summary>
        public static void Beam(double horizontalAngle, double verticalAngle, out double n, out double e, out double z)
        {
            double azimuth = horizontalAngle + Orientation;
            n = Math.Sin(verticalAngle) * Math.Cos(azimuth);
            e = Math.Sin(verticalAngle) * Math.Sin(azimuth);
            z = Math.Cos(verticalAngle);
        }

        /// <summary>The prism nearest to a direction, within an angular window (radians); null when none.</summary>
        public static MockTarget FindTarget(double horizontalAngle, double verticalAngle, double window)
        {
            MockTarget best = null;
            double bestAngle = window;
            Beam(horizontalAngle, verticalAngle, out double bn, out double be, out double bz);
            foreach (var target in Targets)
            {
                double dn = target.North - StationNorth, de = target.East - StationEast, dz = target.Height - StationHeight;
                double d = Math.Sqrt(dn * dn + de * de + dz * dz);
                double angle = Math.Acos(Math.Min(1.0, (dn * bn + de * be + dz * bz) / d));
                if (angle <= bestAngle)
                {
                    bestAngle = angle;
                    best = target;
                }
            }
            return best;
        }

        /// <summary>
        /// Follows the beam of a face-1 direction to the first surface it meets within range: the
        /// ground, the wall or a prism. Returns the slope distance, or NaN when it meets nothing.
        /// </summary>
        public static double Cast(double horizontalAngle, double verticalAngle, out MockSurface surface)
        {
            Beam(horizontalAngle, verticalAngle, out double bn, out double be, out double bz);
            double best = MaximumRange;
            surface = MockSurface.None;

            if (bz < 0.0)
            {
                double t = (GroundHeight - StationHeight) / bz;
                if (t < best)
                {
                    best = t;
                    surface = MockSurface.Ground;
                }
            }

            if (bn != 0.0)
            {
                double t = (WallNorth - StationNorth) / bn;
                double e = StationEast + t * be, z = StationHeight + t * bz;
                if (t > 0.0 && t < best && e >= WallEastFrom && e <= WallEastTo && z >= GroundHeight && z <= WallTop)
                {
                    best = t;
                    surface = MockSurface.Wall;
                }
            }

            foreach (var target in Targets)
            {
                double dn = target.North - StationNorth, de = target.East - StationEast, dz = target.Height - StationHeight;
                double along = dn * bn + de * be + dz * bz;
                double off2 = dn * dn + de * de + dz * dz - along * along;
                if (along > 0.0 && off2 <= PrismRadius * PrismRadius)
                {
                    double t = along - Math.Sqrt(PrismRadius * PrismRadius - off2);
                    if (t < best)
                    {
                        best = t;
                        surface = MockSurface.Target;
                    }
                }
            }
            return surface == MockSurface.None ? double.NaN : best;
        }
    }
}
