namespace ProjectSally.DatabaseExtensions
{
    using Logicross.Database;
    using Brimeto.Jxl.Types;

    public class DbScanStation : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Instrument coord id
        public int InstCoordId { get; set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Instrument height
        public double Hi { get; set; }

        [DbColumn(Column = DbColumn.Int, IsNotNull = true)] // Backsight coord id
        public int BSCoordId { get; private set; }

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)] // Backsight angle
        public double BSAngle { get; private set; }
        
        /// <summary>
        /// The default constructor chains to the full constructor, so the initializers on Model,
        /// Serial and Firmware are overwritten by the same values passed here.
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
        /// Returns the stored Hi unchanged unless a details row exists and marks the height as
        /// bottom notch. In that case Hi is treated as a notch reading and corrected.
        /// </summary>
        public double GetTrueHeight()
        {
            double hi = this.Hi;
            // This looks up the first details row for this station by Id. If no row exists, Hi is
            // returned as is.
            var details = Database.SelectFirst<DbScanStationDetails>(WhereSelector.Gen("ScanStationId", this.Id, Comparison.Equals));
            if (details != null && details.HeightType == HeightMeasurementType.BottomNotch)
            {
                hi = CalcTrueHeight(hi);
            }
            return hi;
        }
        
        /// <summary>
        /// A station with no details row counts as not bottom notch.
        /// </summary>
        public bool IsBottomNotch()
        {
            var details = Database.SelectFirst<DbScanStationDetails>(WhereSelector.Gen("ScanStationId", this.Id, Comparison.Equals));
            if (details == null)
                return false;
            return details.HeightType == HeightMeasurementType.BottomNotch;
        }

        /// <summary>
        /// A station with no details row reports the compensator as off, even though a new details
        /// object defaults it to on.
        /// </summary>
        public bool IsEnabledCompensator()
        {
            var details = Database.SelectFirst<DbScanStationDetails>(WhereSelector.Gen("ScanStationId", this.Id, Comparison.Equals));
            if (details == null)
                return false;
            return details.IsEnableCompensator;
        }

        /// <summary>
        /// Converts a slant height to vertical height: sqrt(height^2 - 0.1398^2) + 0.13803. For
        /// example, 1.5 gives about 1.4935 + 0.13803 = 1.6315. Heights below 0.1398 make the root
        /// argument negative and return NaN.
        /// </summary>
        public static double CalcTrueHeight(double height)
        {
            double edm2 = System.Math.Pow(height, 2);
            double inst2 = System.Math.Pow(0.1398, 2);
            return System.Math.Sqrt(edm2 - inst2) + 0.13803;
        }
        /// <summary>
        /// This is the inverse of CalcTrueHeight, so CalcNotchHeight(CalcTrueHeight(h)) returns h
        /// for any h of at least 0.1398. For example, 1.6315 gives back about 1.5.
        /// </summary>
        public static double CalcNotchHeight(double height)
        {
            double inst2 = System.Math.Pow((height - 0.13803), 2);
            double edm2 = System.Math.Pow(0.1398, 2);
            return System.Math.Sqrt(inst2 +  edm2);
        }




    }

    public class DbScanStationDetails : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanStationId { get; private set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool IsEnableCompensator { get; private set; } = true;

        [DbColumn(Column = DbColumn.Number, IsNotNull = true)]
        public HeightMeasurementType HeightType { get; set; }

        /// <summary>
        /// New details default to EDM height with the compensator enabled.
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
    public class DbScanData : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int ScanStationId { get; private set; }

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
        /// These defaults give density 0.001, one data point, 100.0 at distance and overlap 10.
        /// Camera and file name are empty strings, not null, which keeps the not-null columns
        /// satisfied.
        /// </summary>
        public DbScanData()
            : this(0, 0, 0.001, 1, 100.0, 10, false, "", "")
        {
        }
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
}
