/*
 * Holds the shared state for a 3D overlay: the station, the measured coordinates and connection
 * lines moved into station-relative positions, the scan points, and the view settings, each raised
 * for binding through BaseModel's Set. Call SetStation first, because the coordinate and
 * connection methods subtract the station's Y, X, Z and instrument height from every point. When
 * no station is set, DrawCoordinateOverlay clears the overlays instead. Scan data is stored as
 * given, and the point size is read from the RegScan container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Logicross.Calc;
using ProjectSally.Controls;
using ProjectSally.DatabaseExtensions;
using Brimeto.Ssi;
using Brimeto.Sde;

namespace ProjectSally.Model
{
    /// <summary> オーバーレイ用データモデルクラス </summary>
    public class OverlayDataModel : BaseModel
    {
        /// <summary>
        /// Created on the first Instance() call and shared after that.
        /// </summary>
        private static OverlayDataModel _instance;

        private IEnumerable<DbCoordinateExt> _coordinates;
        private IEnumerable<ConnectionPoint> _connections;
        private DbCoordinateExt _stationPoint;
        private double _stationHeight;
        private IEnumerable<OverlayScanDataItem> _scanData;
        private double _fieldOfView;
        /// <summary>
        /// Starts as a new Avd instance, so the bindings never see null before the first
        /// assignment.
        /// </summary>
        private Avd _hava = new Avd();
        private bool _isVisibleViewport = true;

        public IEnumerable<DbCoordinateExt> Coordinates
        {
            get => _coordinates;
            private set
            {
                Set(ref _coordinates, value, nameof(Coordinates));
            }
        }

        public IEnumerable<ConnectionPoint> Connections
        {
            get => _connections;
            private set
            {
                Set(ref _connections, value, nameof(Connections));
            }
        }

        /// <summary> 測点 </summary>
        public DbCoordinateExt StationPoint
        {
            get => _stationPoint;
            private set
            {
                Set(ref _stationPoint, value, nameof(StationPoint));
                // ScanPosition is computed, so it is raised by hand whenever the station or its
                // height changes.
                RaisePropertyChanged(nameof(ScanPosition));
            }
        }

        /// <summary> 測点高さ </summary>
        public double StationHeight
        {
            get => _stationHeight;
            private set
            {
                Set(ref _stationHeight, value, nameof(StationHeight));
                RaisePropertyChanged(nameof(ScanPosition));
            }
        }

        /// <summary> 測点座標 </summary>
        public Point3D ScanPosition => StationPoint != null ? new Point3D(StationPoint.Y, StationPoint.X, StationPoint.Z + StationHeight) : new Point3D(0, 0, StationHeight);

        /// <summary> スキャンデータ </summary>
        public IEnumerable<OverlayScanDataItem> ScanData
        {
            get => _scanData;
            private set => Set(ref _scanData, value, nameof(ScanData));
        }

        /// <summary> 視野角 </summary>
        public double FieldOfView
        {
            get => _fieldOfView;
            set => Set(ref _fieldOfView, value, nameof(FieldOfView));
        }

        /// <summary> 水平角・鉛直角 </summary>
        public Avd HaVa
        {
            get => _hava;
            set => Set(ref _hava, value, nameof(HaVa));
        }

        /// <summary> 点サイズ </summary>
        public SdePointSize PointSize => ProjectManager.GetContainer<RegScan>().PointSize;

        /// <summary> ビューポートの表示状態 </summary>
        public bool IsVisibleViewport
        {
            get => _isVisibleViewport;
            set => Set(ref _isVisibleViewport, value, nameof(IsVisibleViewport));
        }
        private OverlayDataModel() { }

        public static OverlayDataModel Instance()
        {
            if (_instance == null)
            {
                _instance = new OverlayDataModel();
            }
            return _instance;
        }

        /// <summary> 測点をセットする </summary>
        public void SetStation(DbCoordinateExt stationPoint, double stationHeight)
        {
            StationPoint = stationPoint;
            StationHeight = stationHeight;
        }

        /// <summary> 座標オーバーレイを描画する </summary>
        public void DrawCoordinateOverlay(List<DbCoordinateExt> coordinates)
        {
            if (StationPoint != null && coordinates != null && coordinates.Any())
            {
                // The input is copied to an array before the loop, so the loop reads a snapshot of
                // the list.
                var arr = new DbCoordinateExt[coordinates.Count];
                coordinates.CopyTo(arr);
                List<DbCoordinateExt> newCoordinates = new List<DbCoordinateExt>();
                foreach (var coordinate in arr)
                {
                    // Skips the station itself (matched by Id) and any point without valid 3D
                    // values.
                    if (coordinate.Id != _stationPoint.Id && coordinate.IsValid3D)
                    {
                        // For a station at Y=100, X=200, Z=10 with height 1.5, a point at Y=110,
                        // X=195, Z=12 becomes (10, −5, 0.5).
                        newCoordinates.Add(new DbCoordinateExt(coordinate.No, coordinate.Name, coordinate.Y - _stationPoint.Y, coordinate.X - _stationPoint.X, coordinate.Z - _stationPoint.Z - StationHeight));
                    }
                }
                // Connections are left unchanged on this path; only the else branch clears them.
                Coordinates = newCoordinates;
            }
            else
            {
                Coordinates = null;
                Connections = null;
            }
        }

        public void AddConnectionOverlay(DbCoordinateExt point1, DbCoordinateExt point2)
        {
            // Replaces any existing connection with this single line instead of adding to it. It
            // uses the same station-relative shift and needs a station set first.
            Connections = new List<ConnectionPoint>() { new ConnectionPoint() { Point1 = new Xyz(point1.Y - _stationPoint.Y, point1.X - _stationPoint.X, point1.Z - _stationPoint.Z - StationHeight), Point2 = new Xyz(point2.Y - _stationPoint.Y, point2.X - _stationPoint.X, point2.Z - _stationPoint.Z - StationHeight) } };
        }

        public void ClearCoordinateOverlay()
        {
            Coordinates = null;
            Connections = null;
        }

        /// <summary> スキャンオーバーレイを描画する </summary>
        public void DrawScanOverlay(List<OverlayScanDataItem> scanData)
        {
            // PointSize is raised before the data is replaced, so the view reads the current size
            // from RegScan when the new points arrive.
            RaisePropertyChanged(nameof(PointSize));
            ScanData = scanData;
        }

        /// <summary> スキャンオーバーレイを消去する </summary>
        public void ClearScanOverlay()
        {
            ScanData = null;
        }
    }
}
