/*
 * Plain data holder for one scan to overlay: a marker height, a 3D position and a
 * semicolon-separated list of data file names.
 */
using System.Windows.Media.Media3D;

namespace ProjectSally.Controls
{
    public class OverlayScanDataItem
    {
        public double Height { get; set; }
        public Point3D Position { get; set; }
        public string DataFile { get; set; }
    }
}
