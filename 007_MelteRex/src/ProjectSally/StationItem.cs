/*
 * Holds a station's name, a draw flag and a 3D position taken from a stored coordinate and raised
 * by a height.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace ProjectSally
{
    public class StationItem
    {
        public Point3D StationPosition { get; private set; }

        public string Name { get; set; }

        public bool ShouldDraw { get; set; } = true;

        public StationItem()
        {

        }
        public StationItem(DatabaseExtensions.DbCoordinateExt station, double height)
        {
            if (station != null)
            {
                // Stored Y becomes the position's X and stored X becomes its Y. Z is raised by
                // height, so Z=10 with height 1.5 gives 11.5. A null station leaves the position
                // at (0,0,0).
                this.StationPosition = new Point3D(station.Y, station.X, station.Z + height);
            }
        }
    }
}
