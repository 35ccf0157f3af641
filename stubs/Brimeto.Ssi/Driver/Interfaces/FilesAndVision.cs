// Stand-in for the Brimeto SSI SDK: instrument-file and vision (camera) contracts.
using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Image;

namespace Brimeto.Ssi.Interfaces.Files
{
    public enum FileType { Project, ScanFile, Panorama, File }

    [Flags]
    public enum FileSystemPermission { None = 0, Readable = 1, Writable = 2 }

    /// <summary>Space and permissions of the instrument's file system.</summary>
    public partial class FileSystemInformation
    {
        public ulong AvailableFreeSpace { get; set; }
        public ulong TotalSize { get; set; }
        public FileSystemPermission Permission { get; set; }
    }

    public partial interface IFileInfo
    {
        string Name { get; }
        string Path { get; }
        uint Size { get; }
        FileType Type { get; }
    }

    public partial interface IFolderInfo : IFileInfo
    {
        Guid ProjectUuid { get; }
    }

    public partial interface IScanFileInfo : IFileInfo
    {
        Guid ScanUuid { get; }
    }

    public partial class FileProgressEventArgs : EventArgs
    {
        public FileProgressEventArgs(int progress, IFileInfo file)
        {
            Progress = progress;
            File = file;
        }

        public int Progress { get; }
        public IFileInfo File { get; }
    }

    public partial interface ISsiInstrumentFiles : ISsiInterface
    {
        event EventHandler<FileProgressEventArgs> FileDownloadProgress;
        event EventHandler<FileProgressEventArgs> ReadFileListProgress;
        event EventHandler FileSystemChanged;
        FileSystemInformation FileSystemInformation { get; }
        IEnumerable<IFileInfo> ReadFileList();
        void DownloadFile(IFileInfo srcFileInfo, string destFolderPath);
        void CancelDownload(IFileInfo srcFileInfo);
        void UploadFile(string srcFile, IFileInfo destFileInfo);
        void CancelUpload();
        void CopyFile(IFileInfo srcFileInfo, IFileInfo destFileInfo);
        void CancelCopy();
        void Rename(IFileInfo srcFileInfo, string newName);
        void DeleteFile(IFileInfo srcFileInfo);
        void DeleteAllFiles();
        void CancelDeleteAllFiles();
        void StepInto(IFolderInfo folderInfo);
        void StepBack();
        IFolderInfo CurrentFolder();
    }
}

namespace Brimeto.Ssi.Interfaces.Vision
{
    public static partial class InterfaceTypeVision
    {
        public static readonly InterfaceType Vision = new InterfaceType("Vision");
    }

    public partial interface ISsiVision : ISsiInterface
    {
        IEnumerable<CameraInformation> ListAvailableCameras();
        bool HasCamera(CameraInformation cameraInformation);
        ICamera GetCamera(CameraInformation cameraId);
        Stream DecodeH264Frame(byte[] h264buffer, int width, int height);
        Stream DecodeH264Frame(byte[] h264buffer, int width, int height, out int decodeStatus);
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Camera
{
    public enum CameraInformation
    {
        Default,
        Ladybug5_360 = Default,
        CameraEye,
        CameraEyeZoomedAutomatic,
        Laser,
        None,
        SpatialImage,
        Standard,
        Telescope,
        // The camera positions SiteMeasure (007) selects.
        Wide,
        Primary,
        Tele,
        OverviewWide,
        Fixed,
        ExternalCamera,
        CameraInformation2,
        CameraInformation3,
    }

    public enum CameraFeatureType { Basic, Focus, Image, Panoramic, Video }

    public partial interface ICameraFeature
    {
        CameraFeatureType FeatureType { get; }
    }

    public partial interface ICameraFeatureBasic : ICameraFeature
    {
        bool IsSupported(CaptureParameterType captureParameterType);
        IEnumerable<CaptureParameterType> ListSupportedCaptureParameterTypes();
        ICaptureParameter CreateCaptureParameter(CaptureParameterType captureParameterType);
        void SetParameter(IEnumerable<ICaptureParameter> parameters);
    }

    public partial interface ICamera
    {
        CameraInformation CameraInformation { get; }
        IEnumerable<Property.IImagingProperty> Properties { get; }

        /// <summary>The camera's feature of the given type, or default when it has none.</summary>
        T GetFeature<T>(CameraFeatureType featureType) where T : ICameraFeature;
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.CaptureParameter
{
    public enum CaptureParameterType
    {
        WhiteBalance,
        Overlap,
        DynamicRange,
        Brightness,
        DigitalZoom,
        Frame,
        ImageResolution,
        PanoramaExposureMode,
        Sharpness,
        VideoFrameRate,
        VideoQuality,
        VideoResolution,
        CapturedSurface = WhiteBalance,
        Panorama_Overlap = Overlap,
        PanoramaOverlap = Overlap,
    }

    public enum DynamicRange
    {
        StandardDynamicRange,
        HDR,
        On = HDR,
    }

    public partial interface ICaptureParameter
    {
        CaptureParameterType Type { get; }
    }

    public partial interface ICaptureParameterWhiteBalance : ICaptureParameter
    {
        WhiteBalanceType WhiteBalanceType { get; set; }
    }

    public partial interface ICaptureParameterPanoramaOverlap : ICaptureParameter
    {
        int Overlap { get; set; }
    }

    public partial interface ICaptureParameterDynamicRange : ICaptureParameter
    {
        DynamicRange DynamicRange { get; set; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Image
{
    public enum WhiteBalanceType { Mode_Sun, Mode_Cloude, Mode_General, Mode_Sky, Mode_Grass, Daylight = Mode_Sun, Cloudy = Mode_Cloude, Automatic = Mode_General, AWB = Mode_General, LightBulb, AUTO = Mode_General, OUT_DOOR = Mode_Sun }
}

namespace Brimeto.Ssi.Interfaces.Vision.Property
{
    public partial interface IImagingProperty
    {
    }
}
