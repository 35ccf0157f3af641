// Stand-in for the Brimeto SSI SDK: driver-side bases and helpers of the scanner, scan frames,
// instrument files and cameras.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Files;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Time;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Property;

namespace Brimeto.Ssi.DriverCommon.Interfaces.Scanner
{
    public abstract partial class SsiScannerBase : ISsiScanner
    {
        protected SsiScannerBase(ISensor sensor)
        {
            Sensor = sensor;
        }

        public event EventHandler<ScanStatusUpdateEventArgs> ScanStatusUpdate;
        public event EventHandler<ScanFileEventArgs> ScanFileCreated;
        public event EventHandler InstrumentMovedSinceLastScan;

        public InterfaceType InterfaceType => InterfaceTypes.Scanner;

        /// <summary>The sensor this scanner belongs to.</summary>
        protected ISensor Sensor { get; }

        public ScanState ScanningState { get; protected set; }

        public IScanEstimate LatestScanEstimate { get; protected set; }

        public abstract IScanParameter CreateScanParameter();
        public abstract void StartScan(IScanParameter scanParameter);
        public abstract void StopScan();
        public abstract void SuspendScan();
        public abstract void ResumeScan();

        protected void FireScanStatusUpdateEvent(IScanEstimate estimate, double percentage)
        {
            ScanStatusUpdate?.Invoke(this, new ScanStatusUpdateEventArgs(estimate, percentage));
        }

        protected void FireScanFileEvent(IFileInfo file)
        {
            ScanFileCreated?.Invoke(this, new ScanFileEventArgs(file));
        }

        protected void FireInstrumentMovedSinceLastScanEvent()
        {
            InstrumentMovedSinceLastScan?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Time and point counts of a scan.</summary>
    public partial class ScanEstimate : IScanEstimate
    {
        /// <summary>An estimate before the scan starts: nothing elapsed, nothing scanned yet.</summary>
        public ScanEstimate(TimeSpan predictedDuration, int pointsNumberPredicted)
            : this(new TimeEstimate(TimeSpan.Zero, predictedDuration, predictedDuration), 0, pointsNumberPredicted, pointsNumberPredicted)
        {
        }

        public ScanEstimate(TimeEstimate timeEstimate, int pointsNumberScanned, int pointsNumberRemaining, int pointsNumberPredicted)
        {
            TimeEstimate = timeEstimate;
            PointsNumberScanned = pointsNumberScanned;
            PointsNumberRemaining = pointsNumberRemaining;
            PointsNumberPredicted = pointsNumberPredicted;
        }

        public TimeEstimate TimeEstimate { get; }
        public int PointsNumberScanned { get; }
        public int PointsNumberRemaining { get; }
        public int PointsNumberPredicted { get; }
    }

    /// <summary>A resolution given as point spacing, within a minimum and maximum spacing (metres).</summary>
    public partial class ResolutionSpatial : IResolutionSpatial
    {
        private readonly double _minimumInterval;
        private readonly double _maximumInterval;
        private double _intervalInMeter;

        public ResolutionSpatial(double minimumInterval, double maximumInterval)
        {
            _minimumInterval = minimumInterval;
            _maximumInterval = maximumInterval;
            _intervalInMeter = minimumInterval;
        }

        public ResolutionType ResolutionType => ResolutionType.Spatial;

        /// <exception cref="ArgumentOutOfRangeException">The spacing is outside the allowed range.</exception>
        public double IntervalInMeter
        {
            get => _intervalInMeter;
            set
            {
                if (value < _minimumInterval || value > _maximumInterval)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, $"The interval must lie between {_minimumInterval} and {_maximumInterval} m.");
                }
                _intervalInMeter = value;
            }
        }

        public bool Equals(IScanResolution other)
        {
            return other is IResolutionSpatial spatial && spatial.IntervalInMeter.Equals(IntervalInMeter);
        }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Utilities.Frame
{
    /// <summary>The whole dome, between a lowest and highest vertical (zenith) angle.</summary>
    public partial class FrameFull : IFrameFull
    {
        public FrameFull(double verticalAngleMinimum, double verticalAngleMaximum)
        {
            VerticalAngleMinimum = verticalAngleMinimum;
            VerticalAngleMaximum = verticalAngleMaximum;
        }

        public FrameType FrameType => FrameType.Full;
        public double VerticalAngleMinimum { get; }
        public double VerticalAngleMaximum { get; }
    }

    /// <summary>
    /// An area between two horizontal angles (taken in the order given) and two vertical (zenith) angles,
    /// within a vertical range. It starts as the full circle over that range.
    /// </summary>
    public partial class FrameRectangular : IFrameRectangular
    {
        private readonly double _verticalAngleMinimum;
        private readonly double _verticalAngleMaximum;

        public FrameRectangular(double verticalAngleMinimum, double verticalAngleMaximum)
        {
            _verticalAngleMinimum = verticalAngleMinimum;
            _verticalAngleMaximum = verticalAngleMaximum;
            UpperLeftCorner = new HaVaAngles(0, verticalAngleMinimum);
            LowerRightCorner = new HaVaAngles(2 * Math.PI, verticalAngleMaximum);
        }

        public FrameType FrameType => FrameType.Rectangular;
        public HaVaAngles UpperLeftCorner { get; private set; }
        public HaVaAngles LowerRightCorner { get; private set; }

        /// <exception cref="ArgumentOutOfRangeException">A vertical angle is outside the frame's range.</exception>
        public void SetOppositeCorners(HaVaAngles corner, HaVaAngles oppositeCorner)
        {
            foreach (var va in new[] { corner.VerticalAngle, oppositeCorner.VerticalAngle })
            {
                if (va < _verticalAngleMinimum || va > _verticalAngleMaximum)
                {
                    throw new ArgumentOutOfRangeException(nameof(corner), va, "The vertical angle is outside the frame's range.");
                }
            }
            UpperLeftCorner = new HaVaAngles(corner.HorizontalAngle, Math.Min(corner.VerticalAngle, oppositeCorner.VerticalAngle));
            LowerRightCorner = new HaVaAngles(oppositeCorner.HorizontalAngle, Math.Max(corner.VerticalAngle, oppositeCorner.VerticalAngle));
        }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Files
{
    /// <summary>A file or folder on the instrument.</summary>
    public partial class FileInfo : IFileInfo
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public uint Size { get; set; }
        public virtual FileType Type => FileType.File;
    }

    /// <summary>A project folder.</summary>
    public partial class FolderInfo : FileInfo, IFolderInfo
    {
        public override FileType Type => FileType.Project;
        public Guid ProjectUuid { get; set; }
        public int NextProjectScanID { get; set; }
        public Func<Stream> ProjectImageFunction { get; set; }
        public IEnumerable<string> FilesInside { get; set; }
    }

    /// <summary>A scan.</summary>
    public partial class ScanFileInfo : FileInfo, IScanFileInfo
    {
        public override FileType Type => FileType.ScanFile;
        public Guid ScanUuid { get; set; }
        public bool InstrumentLeveled { get; set; }
        public int AtmosphereCorrectionInPPM { get; set; }
        public bool Locked { get; set; }
        public int NumberOfPoints { get; set; }
        public IScanParameter ScanParameter { get; set; }
        public Func<Stream> PreviewImageFunction { get; set; }
        public Func<Stream> ThumbnailFunction { get; set; }
    }

    /// <summary>A panorama taken with a scan.</summary>
    public partial class PanoramaFileInfo : FileInfo
    {
        public override FileType Type => FileType.Panorama;
        public int PanoramaId { get; set; }
        public int CorrespondingScanId { get; set; }
        public int NumberOfCaptures { get; set; }
        public IEnumerable<ICaptureParameter> PanoramaParameter { get; set; }
        public Func<int, Stream> ThumbnailFunction { get; set; }
    }

    public abstract partial class SsiInstrumentFilesBase : ISsiInstrumentFiles
    {
        public event EventHandler<FileProgressEventArgs> FileDownloadProgress;
        public event EventHandler<FileProgressEventArgs> ReadFileListProgress;
        public event EventHandler FileSystemChanged;

        public InterfaceType InterfaceType => InterfaceTypes.InstrumentFiles;

        public abstract FileSystemInformation FileSystemInformation { get; }
        public abstract IEnumerable<IFileInfo> ReadFileList();
        public abstract void DownloadFile(IFileInfo srcFileInfo, string destFolderPath);
        public abstract void CancelDownload(IFileInfo srcFileInfo);
        public abstract void UploadFile(string srcFile, IFileInfo destFileInfo);
        public abstract void CancelUpload();
        public abstract void CopyFile(IFileInfo srcFileInfo, IFileInfo destFileInfo);
        public abstract void CancelCopy();
        public abstract void Rename(IFileInfo srcFileInfo, string newName);
        public abstract void DeleteFile(IFileInfo srcFileInfo);
        public abstract void DeleteAllFiles();
        public abstract void CancelDeleteAllFiles();
        public abstract void StepInto(IFolderInfo folderInfo);
        public abstract void StepBack();
        public abstract IFolderInfo CurrentFolder();

        protected void OnFileDownloadProgress(int progress, IFileInfo file)
        {
            FileDownloadProgress?.Invoke(this, new FileProgressEventArgs(progress, file));
        }

        protected void OnReadFileListProgress(int progress, IFileInfo file)
        {
            ReadFileListProgress?.Invoke(this, new FileProgressEventArgs(progress, file));
        }

        protected void OnFileSystemChanged(EventArgs e)
        {
            FileSystemChanged?.Invoke(this, e);
        }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Vision.Camera
{
    /// <summary>A camera: its information, imaging properties and features.</summary>
    public abstract partial class CameraBase : ICamera
    {
        protected CameraBase(CameraInformation cameraInformation)
        {
            CameraInformation = cameraInformation;
        }

        public CameraInformation CameraInformation { get; }

        public abstract IEnumerable<IImagingProperty> Properties { get; }

        protected abstract IEnumerable<ICameraFeature> Features { get; }

        public T GetFeature<T>(CameraFeatureType featureType) where T : ICameraFeature
        {
            return Features.OfType<T>().FirstOrDefault(f => f.FeatureType == featureType);
        }
    }
}
