/*
 * Row types for scan station data, where each property tagged with DbColumn declares a column, its
 * storage type and NOT NULL. Rows refer to each other by integer id. Details, scan data, shots,
 * resections and collects carry ScanStationId; panorama rows carry ScanDataId; resection
 * measurements carry ScanResectionId; and PointId, InstCoordId and BSCoordId refer to coordinates.
 * DbScanStation reads its details row to correct the stored height, and DbCameraImage holds the
 * calibration columns shared by panorama images and shots.
 */
namespace ProjectSally.DatabaseExtensions
{
    using Logicross.Database;
    using Brimeto.Jxl.Types;

    /// <summary>
    /// One instrument setup: its position, height and backsight, and the instrument's model, serial
    /// and firmware. The height type and the compensator flag are kept in a separate
    /// DbScanStationDetails row, found through this row's Id.
    /// </summary>
    public class DbScanStation : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Instrument coord id
        public int InstCoordId { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Instrument height
        public double Hi { get; set; }

        /// <summary>
        /// The backsight values and the instrument identity have private setters, so in this code
        /// only the constructor assigns them.
        /// </summary>
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Backsight coord id
        public int BSCoordId { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Backsight angle
        public double BSAngle { get; private set; }
        
        /// <summary>
        /// Chains to the full constructor with zero ids, height and angle and fixed identity
        /// strings, so the property initializers below are overwritten with the same values.
        /// </summary>
        public DbScanStation()
            : this(0, 0, 0, 0, "SX10", "00000000", "S1.86.2")
        {
        }

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)] // Model
        public string Model { get; private set; } = "SX10";

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)] // Serial number
        public string Serial { get; private set; } = "00000000";

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)] // Firmware version
        public string Firmware { get; private set; } = "S1.86.2";

        public DbScanStation(int instCoordId, double hi, int bsCoordId, double bsAngle, string model, string serial, string firmware)
        {
            this.InstCoordId = instCoordId;
            this.Hi = hi;
            this.BSCoordId = bsCoordId;
            this.BSAngle = bsAngle;
            this.Model = model;
            this.Serial = serial;
            this.Firmware = firmware;
        }
        /// <summary>
        /// Returns Hi as stored unless a details row for this station has HeightType BottomNotch,
        /// in which case Hi goes through CalcTrueHeight; a missing details row keeps Hi. Each call
        /// runs a database query.
        /// </summary>
        public double GetTrueHeight()
        {
            double hi = this.Hi;
            // The same first-match lookup on ScanStationId equal to this Id also appears in
            // IsBottomNotch and IsEnabledCompensator, so a change to the query has to be made in
            // all three.
            var details = Database.SelectFirst<DbScanStationDetails>(WhereSelector.Gen("ScanStationId", this.Id, Comparison.Equals));
            // BottomNotch is the only height type that triggers the correction; any other value
            // keeps Hi.
            if (details != null && details.HeightType == HeightMeasurementType.BottomNotch)
            {
                hi = CalcTrueHeight(hi);
            }
            return hi;
        }
        
        /// <summary>
        /// A station without a details row reports false, which matches GetTrueHeight returning Hi
        /// unchanged in that case.
        /// </summary>
        public bool IsBottomNotch()
        {
            var details = Database.SelectFirst<DbScanStationDetails>(WhereSelector.Gen("ScanStationId", this.Id, Comparison.Equals));
            if (details == null)
                return false;
            return details.HeightType == HeightMeasurementType.BottomNotch;
        }

        /// <summary>
        /// Returns false when no details row exists, and the stored flag otherwise.
        /// </summary>
        public bool IsEnabledCompensator()
        {
            var details = Database.SelectFirst<DbScanStationDetails>(WhereSelector.Gen("ScanStationId", this.Id, Comparison.Equals));
            if (details == null)
                return false;
            return details.IsEnableCompensator;
        }

        /// <summary>
        /// Treats height as the hypotenuse of a right triangle with a fixed leg of 0.1398, takes
        /// the other leg and adds 0.13803. Example: 1.5 gives sqrt(2.25 − 0.01954) + 0.13803 ≈
        /// 1.6315. A height below 0.1398 makes the root argument negative, and the result is NaN.
        /// </summary>
        public static double CalcTrueHeight(double height)
        {
            double edm2 = System.Math.Pow(height, 2);
            double inst2 = System.Math.Pow(0.1398, 2);
            return System.Math.Sqrt(edm2 - inst2) + 0.13803;
        }
        /// <summary>
        /// Inverts CalcTrueHeight: it subtracts 0.13803, then takes the hypotenuse with the same
        /// 0.1398 leg. Example: 1.6315 gives sqrt(1.49347² + 0.1398²) ≈ 1.5. Inputs below 0.13803
        /// lose their sign in the square, so they have no matching CalcTrueHeight input.
        /// </summary>
        public static double CalcNotchHeight(double height)
        {
            double inst2 = System.Math.Pow((height - 0.13803), 2);
            double edm2 = System.Math.Pow(0.1398, 2);
            return System.Math.Sqrt(inst2 +  edm2);
        }




    }

    /// <summary>
    /// Per-station settings kept apart from DbScanStation and joined through ScanStationId; the
    /// station's height and compensator methods read the first matching row.
    /// </summary>
    public class DbScanStationDetails : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanStationId { get; private set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool IsEnableCompensator { get; private set; } = true;

        /// <summary>
        /// A Number column holding the enum value; only BottomNotch switches GetTrueHeight to the
        /// corrected height.
        /// </summary>
        [DbColumn(Column = DbColumn.Number, IsNotNull = true)]
        public HeightMeasurementType HeightType { get; set; }

        /// <summary>
        /// Defaults to an EDM height and an enabled compensator; the constructor overwrites the
        /// true initializer of IsEnableCompensator.
        /// </summary>
        public DbScanStationDetails()
            : this(0, HeightMeasurementType.EDM, true)
        {
        }
        public DbScanStationDetails(int scanStationId, HeightMeasurementType heightType, bool compe)
        {
            this.ScanStationId = scanStationId;
            this.HeightType = heightType;
            this.IsEnableCompensator = compe;
        }
    }
    /// <summary>
    /// One scan taken from a station, joined by ScanStationId, with its acquisition settings and
    /// FileName; panorama images point back to it through DbPanoramaData.ScanDataId.
    /// </summary>
    public class DbScanData : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanStationId { get; private set; }

        /// <summary>
        /// ScanColor, ScanVisible, FileName, ScanDate and ProgramVersion have public setters,
        /// unlike the acquisition settings; ScanColor is text, and its default is four
        /// comma-separated zeros.
        /// </summary>
        [DbColumn(Column = DbColumn.Text, IsNotNull = true)]
        public string ScanColor { get; set; } = "0,0,0,0";

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int DataCount { get; private set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int FrameType { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Density { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double AtDistance { get; private set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int Overlap { get; private set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool FixedExposure { get; private set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool ScanVisible { get; set; } = true;

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)]
        public string PanoramaCamera { get; private set; }

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)]
        public string FileName { get; set; }

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)]
        public string ScanDate { get; set; } = "Unknown";

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)]
        public string ProgramVersion { get; set; } = "Old";

        /// <summary>
        /// The parameterless defaults are station 0, frame type 0, density 0.001, one data item,
        /// distance 100, overlap 10, no fixed exposure, and empty camera and file names.
        /// </summary>
        public DbScanData()
            : this(0, 0, 0.001, 1, 100.0, 10, false, "", "")
        {
        }
        /// <summary>
        /// The argument order density, dataCount, atDistance differs from the column order.
        /// ScanColor, ScanVisible, ScanDate and ProgramVersion are not parameters, so each
        /// constructed row keeps their initializers until a caller sets them.
        /// </summary>
        public DbScanData(int stationId, int frameType, double density, int dataCount, double atDistance, int overlap, bool fixExposure, string camera, string fileName)
        {
            this.ScanStationId = stationId;
            this.FrameType = frameType;
            this.Density = density;
            this.DataCount = dataCount;
            this.AtDistance = atDistance;
            this.Overlap = overlap;
            this.FixedExposure = fixExposure;
            this.PanoramaCamera = camera;
            this.FileName = fileName;
        }
    }

    /// <summary>
    /// A job point: number, name and coordinates (X northing, Y easting, Z height). An unknown
    /// value holds 1e-37 and a deleted point -1e-37 (see DoubleExtensions).
    /// </summary>
    public class DbCoordinateExt : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Point number
        public int No { get; set; }

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)] // Point name
        public string Name { get; set; } = "";

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double X { get; set; } = 1e-37;

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Y { get; set; } = 1e-37;

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Z { get; set; } = 1e-37;

        /// <summary>水平有効: X and Y are known and not deleted.</summary>
        public bool IsValid
        {
            // X and Y are tested separately, so a single unknown or deleted value is enough to
            // make the point invalid.
            get { return !X.IsEmpty() && !Y.IsEmpty() && !X.IsDeleted() && !Y.IsDeleted(); }
        }

        /// <summary>標高有効: valid horizontally and Z is known and not deleted.</summary>
        public bool IsValid3D
        {
            get { return IsValid && !Z.IsEmpty() && !Z.IsDeleted(); }
        }

        /// <summary>
        /// Both of these constructors leave X, Y and Z at 1e-37, so IsValid and IsValid3D stay
        /// false until coordinates are assigned.
        /// </summary>
        public DbCoordinateExt()
        {
        }

        public DbCoordinateExt(int no)
        {
            this.No = no;
        }

        /// <summary>
        /// No stays 0 and Name stays empty.
        /// </summary>
        public DbCoordinateExt(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public DbCoordinateExt(int no, string name, double x, double y, double z)
            : this(x, y, z)
        {
            this.No = no;
            this.Name = name;
        }

        /// <summary>The point with the given height added to Z.</summary>
        public Logicross.Calc.Xyz GetPoint(double height = 0)
        {
            // X and Y are copied as they are, and no validity check is made, so an unknown Z of
            // 1e-37 gives a point at roughly the given height. Example: Z 12.5 with height 1.6
            // gives Z 14.1.
            return new Logicross.Calc.Xyz(this.X, this.Y, this.Z + height);
        }
    }

    /// <summary>
    /// The calibration of the camera an image was taken with, as the JobXML camera record takes it.
    /// A value of 0 means unknown; the export then uses the camera's constants.
    /// </summary>
    public abstract class DbCameraImage : DbTableBase
    {
        /// <summary>
        /// These columns are shared by DbPanoramaData and DbScanShot; because the type is abstract,
        /// rows of it exist only as one of those subclasses.
        /// </summary>
        [DbColumn(Column = DbColumn.Text, IsNotNull = true)]
        public string FileName { get; set; } = "";

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int Width { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int Height { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double PixelSize { get; set; }

        /// <summary>
        /// The source size and offset are stored as given; no relation to Width and Height is
        /// enforced here.
        /// </summary>
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int SourceWidth { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int SourceHeight { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int SourceX { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int SourceY { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double AngularMagnification { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Order3 { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Order5 { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Order7 { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Order9 { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double OrderColumn { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double OrderRow { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double PrincipalDistance { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double PrincipalColumn { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double PrincipalRow { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Camera position to telescope
        public double VectorOffsetX { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double VectorOffsetY { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double VectorOffsetZ { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Camera rotation to telescope
        public double VectorAngleX { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double VectorAngleY { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double VectorAngleZ { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Telescope position to instrument
        public double TeleOffsetX { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double TeleOffsetY { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double TeleOffsetZ { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Telescope rotation to instrument
        public double XX { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double YY { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double ZZ { get; set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool IsFlip { get; set; }
    }

    /// <summary>One panorama image taken with a scan.</summary>
    public class DbPanoramaData : DbCameraImage
    {
        /// <summary>
        /// ScanDataId joins the image to its DbScanData row.
        /// </summary>
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanDataId { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int CameraId { get; set; }

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)] // Lens type name of the camera
        public string LensModel { get; set; } = "";

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Angles of the image centre
        public double HorizontalAngle { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double VerticalAngle { get; set; }

        /// <summary>
        /// Leaves every column at its default: 0 or false, with an empty FileName and LensModel.
        /// </summary>
        public DbPanoramaData()
        {
        }

        /// <summary>
        /// Sets every column in one call. The argument order follows the base-class columns, except
        /// that ScanDataId comes first, CameraId and LensModel follow the file name, and the two
        /// image-centre angles come before IsFlip.
        /// </summary>
        public DbPanoramaData(int scanDataId, string fileName, int cameraId, string lensModel, int width, int height, double pixelSize,
            int sourceWidth, int sourceHeight, int sourceX, int sourceY,
            double angularMagnification, double order3, double order5, double order7, double order9, double orderColumn, double orderRow,
            double principalDistance, double principalColumn, double principalRow,
            double vectorOffsetX, double vectorOffsetY, double vectorOffsetZ, double vectorAngleX, double vectorAngleY, double vectorAngleZ,
            double teleOffsetX, double teleOffsetY, double teleOffsetZ, double xx, double yy, double zz,
            double horizontalAngle, double verticalAngle, bool isFlip)
        {
            this.ScanDataId = scanDataId;
            this.FileName = fileName;
            this.CameraId = cameraId;
            this.LensModel = lensModel;
            this.Width = width;
            this.Height = height;
            this.PixelSize = pixelSize;
            this.SourceWidth = sourceWidth;
            this.SourceHeight = sourceHeight;
            this.SourceX = sourceX;
            this.SourceY = sourceY;
            this.AngularMagnification = angularMagnification;
            this.Order3 = order3;
            this.Order5 = order5;
            this.Order7 = order7;
            this.Order9 = order9;
            this.OrderColumn = orderColumn;
            this.OrderRow = orderRow;
            this.PrincipalDistance = principalDistance;
            this.PrincipalColumn = principalColumn;
            this.PrincipalRow = principalRow;
            this.VectorOffsetX = vectorOffsetX;
            this.VectorOffsetY = vectorOffsetY;
            this.VectorOffsetZ = vectorOffsetZ;
            this.VectorAngleX = vectorAngleX;
            this.VectorAngleY = vectorAngleY;
            this.VectorAngleZ = vectorAngleZ;
            this.TeleOffsetX = teleOffsetX;
            this.TeleOffsetY = teleOffsetY;
            this.TeleOffsetZ = teleOffsetZ;
            this.XX = xx;
            this.YY = yy;
            this.ZZ = zz;
            this.HorizontalAngle = horizontalAngle;
            this.VerticalAngle = verticalAngle;
            this.IsFlip = isFlip;
        }

        /// <summary>
        /// Takes every value of a recaptured image; the row keeps its own Id.
        /// </summary>
        public void Update(DbPanoramaData data)
        {
            // Because typeof(DbPanoramaData) is fixed, the list includes the inherited
            // DbCameraImage columns but no property that a subclass adds.
            foreach (var property in typeof(DbPanoramaData).GetProperties())
            {
                // Only writable properties tagged with DbColumnAttribute are copied, with
                // inherited attributes included, so a newly tagged column joins the copy without
                // any change here, while untagged properties keep their values.
                if (property.Name != nameof(Id) && property.CanWrite && property.GetCustomAttributes(typeof(DbColumnAttribute), true).Length > 0)
                {
                    property.SetValue(this, property.GetValue(data));
                }
            }
        }
    }

    /// <summary>An image taken at a station setup, resection or collect measurement.</summary>
    public class DbScanShot : DbCameraImage
    {
        /// <summary>
        /// Joined to the station by ScanStationId and to the measured coordinate by PointId; the
        /// class has no constructor of its own, so each column starts at its default and is set
        /// through the public setters.
        /// </summary>
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanStationId { get; set; }

        [DbColumn(Column = DbColumn.Number, IsNotNull = true)]
        public ShotType ShotType { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Measured coord id
        public int PointId { get; set; }

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)] // Camera name
        public string Camera { get; set; } = "";
    }

    /// <summary>A station set up by resection.</summary>
    public class DbScanResection : DbTableBase
    {
        /// <summary>
        /// ScanStationId and PointId have private setters and are assigned only by the constructor
        /// here, while InstrumentHeight stays settable.
        /// </summary>
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanStationId { get; private set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Instrument coord id
        public int PointId { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double InstrumentHeight { get; set; }

        /// <summary>
        /// Leaves both ids and the height at 0.
        /// </summary>
        public DbScanResection()
        {
        }

        public DbScanResection(int scanStationId, int pointId, double instrumentHeight)
        {
            this.ScanStationId = scanStationId;
            this.PointId = pointId;
            this.InstrumentHeight = instrumentHeight;
        }
    }

    /// <summary>One known point measured for a resection.</summary>
    public class DbScanResectionMeasurement : DbTableBase
    {
        /// <summary>
        /// ScanResectionId joins the measurement to its DbScanResection row; every column has a
        /// private setter, so in this code only the constructor fills them.
        /// </summary>
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanResectionId { get; private set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Known coord id
        public int PointId { get; private set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool IsPrismTarget { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double PrismConstant { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double HorizontalAngle { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double VerticalAngle { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double SlopeDistance { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double TargetHeight { get; private set; }

        public DbScanResectionMeasurement()
        {
        }

        /// <summary>
        /// The arguments follow the column order, so each positional value lands in the column at
        /// the same position.
        /// </summary>
        public DbScanResectionMeasurement(int scanResectionId, int pointId, bool isPrismTarget, double prismConstant,
            double horizontalAngle, double verticalAngle, double slopeDistance, double targetHeight)
        {
            this.ScanResectionId = scanResectionId;
            this.PointId = pointId;
            this.IsPrismTarget = isPrismTarget;
            this.PrismConstant = prismConstant;
            this.HorizontalAngle = horizontalAngle;
            this.VerticalAngle = verticalAngle;
            this.SlopeDistance = slopeDistance;
            this.TargetHeight = targetHeight;
        }
    }

    /// <summary>A point measured from a scan station.</summary>
    public class DbScanCollect : DbTableBase
    {
        /// <summary>
        /// Carries the same measurement columns as DbScanResectionMeasurement, but is joined to the
        /// station directly and has public setters and no constructor, so its values are assigned
        /// after creation.
        /// </summary>
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanStationId { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Measured coord id
        public int PointId { get; set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool IsPrismTarget { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // mm
        public double PrismConstant { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double HorizontalAngle { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double VerticalAngle { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double SlopeDistance { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double TargetHeight { get; set; }
    }
}
