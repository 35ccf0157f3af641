// Stand-in for the X-Series scanning total station: the surroundings it measures. The instrument
// stands in an open yard (flat ground, walls around it, open sky), so a ray either hits the ground
// or a wall, or leaves through the sky with no distance.
using System;
using System.IO;
using System.Text;

namespace XSeriesInstrumentStandIn
{
    internal static class Scene
    {
        private const double InstrumentHeight = 1.5; // above the ground [m]
        private const double WallHeight = 4.0; // above the ground [m]
        private const double MinX = -12.0, MaxX = 18.0, MinY = -8.0, MaxY = 12.0; // walls around the instrument [m]

        /// <summary>
        /// Slope distance along ha (from north, clockwise) and va (zenith angle; face 2 above pi);
        /// NaN when the ray leaves through the sky.
        /// </summary>
        public static double Distance(double ha, double va)
        {
            var dx = Math.Sin(va) * Math.Sin(ha);
            var dy = Math.Sin(va) * Math.Cos(ha);
            var dz = Math.Cos(va);
            var best = double.PositiveInfinity;
            if (dz < -1e-9)
            {
                best = -InstrumentHeight / dz;
            }

            foreach (var (d, limit) in new[] { (dx, MinX), (dx, MaxX), (dy, MinY), (dy, MaxY) })
            {
                if (Math.Abs(d) < 1e-9 || Math.Sign(d) != Math.Sign(limit))
                {
                    continue;
                }

                var t = limit / d;
                var z = t * dz;
                if (t < best && z >= -InstrumentHeight && z <= WallHeight - InstrumentHeight)
                {
                    best = t;
                }
            }

            return double.IsInfinity(best) ? double.NaN : best;
        }

        /// <summary>
        /// Reflected intensity 0..255: strong close by, fading with distance.
        /// </summary>
        public static int Intensity(double distance)
        {
            return (int)Math.Max(0, Math.Min(255, 255 - distance * 8));
        }

        /// <summary>
        /// A point file for a scan of the given frame: one "x y z intensity" line per point on a
        /// rows x columns grid; sky directions give no point. Returns the text and the point count.
        /// </summary>
        public static (byte[] Content, int Points) Scan(double startHa, double deltaHa, double startVa, double deltaVa, int rows, int columns)
        {
            var text = new StringBuilder();
            var points = 0;
            for (var r = 0; r < rows; r++)
            {
                for (var c = 0; c < columns; c++)
                {
                    var ha = startHa + deltaHa * c / columns;
                    var va = startVa + deltaVa * (r + 0.5) / rows;
                    var distance = Distance(ha, va);
                    if (double.IsNaN(distance))
                    {
                        continue;
                    }

                    text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:F3} {1:F3} {2:F3} {3}\n",
                        distance * Math.Sin(va) * Math.Sin(ha), distance * Math.Sin(va) * Math.Cos(ha),
                        distance * Math.Cos(va), Intensity(distance));
                    points++;
                }
            }

            return (Encoding.ASCII.GetBytes(text.ToString()), points);
        }

        /// <summary>
        /// A grey 360-degree panorama of the surroundings as a 24-bit BMP (near is bright, sky is
        /// blue).
        /// </summary>
        public static byte[] Panorama(int width, int height)
        {
            var rowSize = (width * 3 + 3) & ~3;
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(54 + rowSize * height);
                writer.Write(0);
                writer.Write(54);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                writer.Write((short)24);
                writer.Write(0);
                writer.Write(rowSize * height);
                writer.Write(2835);
                writer.Write(2835);
                writer.Write(0);
                writer.Write(0);
                // BMP rows run bottom-up: the first row written looks down (va near pi).
                for (var y = 0; y < height; y++)
                {
                    var va = Math.PI * (height - y - 0.5) / height;
                    for (var x = 0; x < width; x++)
                    {
                        var distance = Distance(2 * Math.PI * x / width, va);
                        if (double.IsNaN(distance))
                        {
                            writer.Write(new byte[] { 235, 206, 135 });
                        }
                        else
                        {
                            var grey = (byte)Intensity(distance);
                            writer.Write(new[] { grey, grey, grey });
                        }
                    }

                    writer.Write(new byte[rowSize - width * 3]);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
