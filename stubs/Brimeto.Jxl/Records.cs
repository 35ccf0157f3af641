// Stand-in for the Brimeto JobXML records: points, job settings, the coordinate system, total-station
// set-ups and measurements, and the camera, image, panorama and scan records of a job.
using System.Collections.Generic;
using Brimeto.Jxl.Types;

namespace Brimeto.Jxl
{
    public abstract class JXLPointRecord : JXLRecord
    {
        public string Name { get; set; }
    }

    public class JXLPointKeyinRecord : JXLPointRecord
    {
        public double Northing { get; set; } = double.NaN;
        public double Easting { get; set; } = double.NaN;
        public double Elevation { get; set; } = double.NaN;
    }

    public class JXLPointGridRecord : JXLPointRecord
    {
        public double Northing { get; set; } = double.NaN;
        public double Easting { get; set; } = double.NaN;
        public double Elevation { get; set; } = double.NaN;
    }

    public class JXLPointResectionRecord : JXLPointRecord
    {
        public double Northing { get; set; } = double.NaN;
        public double Easting { get; set; } = double.NaN;
        public double Elevation { get; set; } = double.NaN;
    }

    /// <summary>A point known only as a direction from its source point.</summary>
    public class JXLPointAzimuthOnlyRecord : JXLPointRecord
    {
        public JXLPointRecord SourcePoint { get; set; }
    }
}

namespace Brimeto.Jxl.Job
{
    public class JXLUnitsRecord : JXLRecord
    {
    }

    public class JXLFeatureCodingRecord : JXLRecord
    {
    }

    public class JXLCorrectionsRecord : JXLRecord
    {
        public bool ApplySeaLevelCorrection { get; set; }
        public DistanceDisplayType Distances { get; set; } = DistanceDisplayType.Grid;
    }

    public class JXLJobPropertiesRecord : JXLRecord
    {
    }

    public class JXLLinkedFilesRecord : JXLRecord
    {
        public List<string> Files { get; set; } = new List<string>();
    }

    public class JXLActiveMapFilesRecord : JXLRecord
    {
        public List<string> Files { get; set; } = new List<string>();
    }

    public class JXLTimeZoneRecord : JXLRecord
    {
        public double HoursToUTC { get; set; }
        public string Name { get; set; } = "";
    }
}

namespace Brimeto.Jxl.CoordinateSystem
{
    public class JXLEllipsoidRecord : JXLRecord
    {
    }

    public class JXLScaleOnlyProjectionRecord : JXLRecord
    {
        public double Scale { get; set; } = 1.0;
    }

    public class JXLNoDatumRecord : JXLRecord
    {
    }

    public class JXLHorizontalAdjustmentRecord : JXLRecord
    {
        public string Type { get; set; } = "NoAdjustment";
    }

    public class JXLVerticalAdjustmentRecord : JXLRecord
    {
        public string Type { get; set; } = "NoAdjustment";
    }

    public class JXLCoordinateSystemRecord : JXLRecord
    {
        public string SystemName { get; set; } = "";
        public string ZoneName { get; set; } = "";
        public string DatumName { get; set; } = "";
    }
}

namespace Brimeto.Jxl.TotalStation
{
    public class JXLTiltCompensatorStatusRecord : JXLRecord
    {
        public bool Enabled { get; set; }
    }

    public class JXLInstrumentRecord : JXLRecord
    {
        public string Type { get; set; } = "";
        public string Model { get; set; } = "";
        public string Serial { get; set; } = "";
        public string FirmwareVersion { get; set; } = "";
        public double RefractiveIndex { get; set; }
        public double CarrierWavelength { get; set; }
        public double HorizontalAnglePrecision { get; set; }
        public double VerticalAnglePrecision { get; set; }
        public double EDMPrecision { get; set; }
        public double EDMppm { get; set; }
        public double InstrumentAppliedHorizontalCollimation { get; set; }
        public double InstrumentAppliedVerticalCollimation { get; set; }
        public double TrunionAxisTiltCorrection { get; set; }
        public double InstrumentAppliedAutolockHorizontalCollimation { get; set; }
        public double InstrumentAppliedAutolockVerticalCollimation { get; set; }
        public double InstrumentAppliedEDMConstant { get; set; }
        public double AtmosphericCorrectionCoefficient { get; set; }
    }

    public class JXLAtmosphereRecord : JXLRecord
    {
        public double Pressure { get; set; }
        public double Temperature { get; set; }
        public double PPM { get; set; }
        public bool ApplyEarthCurvature { get; set; }
        public bool ApplyRefraction { get; set; }
        public double RefractionCoefficient { get; set; }
        public bool PressureReadFromInstrument { get; set; }
        public bool ApplyPPMToRawDistances { get; set; }
    }

    /// <summary>What every station set-up record has: its instrument, atmosphere, station and scale.</summary>
    public abstract class JXLStationRecord : JXLRecord
    {
        public JXLInstrumentRecord InstrumentRecord { get; set; }
        public JXLAtmosphereRecord AtmosphereRecord { get; set; }
        public string StationName { get; set; }
        public double StationHeight { get; set; }
        public int NumberOfMeasurements { get; set; }
        public int NumberOfPoints { get; set; }
        public bool FixScale { get; set; }
        public double ScaleFactor { get; set; } = 1.0;
    }

    public class JXLKnownStationRecord : JXLStationRecord
    {
        public double MeasuredHeight { get; set; }
        public HeightMeasurementType HeightMeasurement { get; set; }
    }

    public class JXLFreeStationSinglePointAdjustmentRecord : JXLStationRecord
    {
        public double MeasuredHeight { get; set; }
        public HeightMeasurementType HeightMeasurement { get; set; }
    }

    /// <summary>A station set up only to scan, without known coordinates.</summary>
    public class JXLScanStation : JXLStationRecord
    {
    }

    public class JXLOrientation
    {
        public double HorizontalCircleOrientatedFace1 { get; set; }
        public double OrientationOffset { get; set; }
        public double OrientationStdDev { get; set; }
    }

    public class JXLBackBearingRecord : JXLRecord
    {
        public string BacksightName { get; set; }
        public JXLOrientation Orientation { get; } = new JXLOrientation();
    }

    public class JXLTargetRecord : JXLRecord
    {
        public PrismType Type { get; set; }
        public double PrismConstant { get; set; }
        public double TargetHeight { get; set; }
    }

    public class JXLTotalStationMeasurementRecord : JXLRecord
    {
        public string Name { get; set; }
        public JXLTargetRecord Target { get; set; }
        public bool BackSight { get; set; }
        public double HA { get; set; } = double.NaN;
        public double VA { get; set; } = double.NaN;
        public double SD { get; set; } = double.NaN;
        public double Northing { get; set; } = double.NaN;
        public double Easting { get; set; } = double.NaN;
        public double Elevation { get; set; } = double.NaN;
    }

    /// <summary>The residuals of one measurement of a station set-up.</summary>
    public class JXLStationResidual
    {
        public JXLTotalStationMeasurementRecord Measurement { get; set; }
        public int Use { get; set; }
        public double HorizontalAngle { get; set; }
        public double VerticalAngle { get; set; }
        public double SlopeDistance { get; set; }
        public double Northing { get; set; }
        public double Easting { get; set; }
        public double Elevation { get; set; }
    }

    public class JXLStationResidualsRecord : JXLRecord
    {
        public List<JXLStationResidual> Residuals { get; } = new List<JXLStationResidual>();

        public void AddResdiuals(JXLTotalStationMeasurementRecord measurement, int use, double horizontalAngle, double verticalAngle,
            double slopeDistance, double northing, double easting, double elevation)
        {
            Residuals.Add(new JXLStationResidual
            {
                Measurement = measurement,
                Use = use,
                HorizontalAngle = horizontalAngle,
                VerticalAngle = verticalAngle,
                SlopeDistance = slopeDistance,
                Northing = northing,
                Easting = easting,
                Elevation = elevation,
            });
        }
    }
}

namespace Brimeto.Jxl.Vision
{
    public class JXLVector
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>A rotation as a bivector (XX, YY, ZZ).</summary>
    public class JXLBiVector
    {
        public double XX { get; set; }
        public double YY { get; set; }
        public double ZZ { get; set; }
    }

    public class JXLCameraDesignRecord : JXLRecord
    {
        public string Type { get; set; }
        public uint WidthPixel { get; set; }
        public uint HeightPixel { get; set; }
        public double PixelSize { get; set; }
        public LensModelType LensModel { get; set; }
        public double NominalFocalLength { get; set; }
    }

    public class JXLAngleSymmetricDistortion
    {
        public double Order3 { get; set; }
        public double Order5 { get; set; }
        public double Order7 { get; set; }
        public double Order9 { get; set; }
    }

    public class JXLAngleDecenteringDistortion
    {
        public double Column { get; set; }
        public double Row { get; set; }
    }

    public class JXLOptics
    {
        public double IdealAngularMagnification { get; set; } = 1.0;
        public JXLAngleSymmetricDistortion AngleSymmetricDistortion { get; } = new JXLAngleSymmetricDistortion();
        public JXLAngleDecenteringDistortion AngleDecenteringDistortion { get; } = new JXLAngleDecenteringDistortion();
    }

    public class JXLPerspectiveCenterPixels
    {
        public double PrincipalPointColumn { get; set; }
        public double PrincipalPointRow { get; set; }
        public double PrincipalDistance { get; set; }
    }

    public class JXLCameraGeometry
    {
        public JXLPerspectiveCenterPixels PerspectiveCenterPixels { get; } = new JXLPerspectiveCenterPixels();
        public JXLVector VectorOffset { get; } = new JXLVector();
        public JXLBiVector BiVectorAngle { get; } = new JXLBiVector();
    }

    public class JXLCameraRecord2 : JXLRecord
    {
        public JXLCameraDesignRecord CameraDesign { get; set; }
        public int CameraPosition { get; set; }
        public JXLOptics Optics { get; } = new JXLOptics();
        public JXLCameraGeometry Geometry { get; } = new JXLCameraGeometry();
    }

    /// <summary>What every image record has: its camera, files, size, crop and telescope pose.</summary>
    public abstract class JXLImageRecord : JXLRecord
    {
        public JXLCameraRecord2 Camera { get; set; }
        public string FileName { get; set; }
        public string FileNameModified { get; set; }
        public uint Width { get; set; }
        public uint Height { get; set; }
        public uint SourceX { get; set; }
        public uint SourceY { get; set; }
        public uint SourceWidth { get; set; }
        public uint SourceHeight { get; set; }
        public ImageType ImageType { get; set; }
        public bool Rotated180 { get; set; }
        public JXLVector TelescopeOffset { get; } = new JXLVector();
        public JXLBiVector TelescopeAngle { get; } = new JXLBiVector();
    }

    public class JXLImageFromPointRecord : JXLImageRecord
    {
        public JXLRecord PointRecord { get; set; }
    }

    public class JXLPanoramaRecord : JXLRecord
    {
        public ScanType FrameType { get; set; }
        public string ScanID { get; set; }
        public double AtDistance { get; set; }
        public string Overlap { get; set; }
        public string Resolution { get; set; }
        public bool FixedExposure { get; set; }
        public int NumberOfImages { get; set; }
    }

    public class JXLImageFromPanoramaRecord : JXLImageRecord
    {
        public JXLPanoramaRecord PanoramaItem { get; set; }
        public double HorizontalAngle { get; set; }
        public double VerticalAngle { get; set; }
    }

    public class JXLScanningRecord : JXLRecord
    {
        public ScanType ScanType { get; set; }
        public string FileName { get; set; }
        public int NumberOfPoints { get; set; }
        public double HorizontalStep { get; set; }
        public double VerticalStep { get; set; }
        public string Note { get; set; }
    }
}
