/*
 * Drives a scanning instrument through an XSeriesWebServiceConsumer and caches what it reads:
 * hardware info, status info, scan modes and the current task. It also keeps scan, imaging, tilt
 * and weather-correction settings locally, and ApplyScanConfiguration sends them all to the
 * instrument in one ScanConfigurationInfo. Most status queries (battery, storage, wifi, tilt,
 * laser, errors) answer from the cached StatusInfo, so they return defaults until UpdateStatusInfo
 * has succeeded. A single measurement is started and then polled once per second until a newer
 * measurement id appears, an instrument error is raised, the wait gives up or CancelMeasurement
 * sets the cancel flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using TiltState = Brimeto.Ssi.Interfaces.Tilt.TiltState;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    /// <summary>
    /// Holds one instrument connection plus the mirrored settings. Setters change the fields only;
    /// nothing reaches the device until ApplyScanConfiguration runs, either directly or through
    /// StartScan, SetImagingSettings or the MeasureTilt setter.
    /// </summary>
    internal class XSeriesInstrument
    {
        /// <summary>
        /// ApplyScanConfiguration falls back to this name, with a fresh GUID, whenever _projectName
        /// is empty. Cleanup leaves _projectName empty, so the next apply ends up here.
        /// </summary>
        private static readonly string DefaultProjectName = "ScanData";

        /// <summary>
        /// InstrumentIsBusy waits on this event for up to one second, and CheckInstrumentBusyState
        /// sets it to end that wait early.
        /// </summary>
        private readonly AutoResetEvent _busyActive = new AutoResetEvent(false); //!<Used to safely sleep ansyc function using OneGui
        private readonly XSeriesCapabilities _capabilities = new XSeriesCapabilities();
        private readonly InstrumentLimits _instrumentLimits; //!<Lower and upper limits for hz and v specified by instrument manual
        private readonly XSeriesWebServiceConsumer _webServiceConsumer; //!<connection to the instrument
        private bool _busyInstrument; //!<Used to distinguish oGui synchronism and device calls
        private bool _cancelMeasurement; //!<Used to cancel measurement
        private bool _doPanorama; //!<Used to control panorama picture color
        private bool _fastMode; //!<Used to scan reduced area
        private bool _hdr; //!<HDR Used to control panorama picture color
        private HardwareInfo _hardwareInfo; //!<Cached information
        /// <summary>
        /// Last known pointing angles. RequestIdleAngles refreshes them, and IsInstrumentOnFace1
        /// and ChangeFace read them without querying the instrument.
        /// </summary>
        private InstrumentData _instrumentData;
        /// <summary>
        /// Only RequestCurrentTask assigns this. Suspend, resume and stop do nothing while it is
        /// null.
        /// </summary>
        private TaskInfo _currentTask;

        /// <summary>
        /// A new GUID is generated when SetScanSetting sees a different project name or when
        /// ApplyScanConfiguration falls back to the default name. RequestScanParameter replaces it
        /// with the UUID the instrument reports.
        /// </summary>
        private Guid _projectGuid; //!UUID of active project

        private string _projectName = DefaultProjectName; //!<Name of the active project to scan in
        private int _ppm; //!< Act. Weather correction setting [ppm]

        private double _deltaHa; //!<See XSeriesWebServiceConsumer::GetScanConfigurationInfo
        private double _deltaVa; //!<See XSeriesWebServiceConsumer::GetScanConfigurationInfo
        private StatusInfo _statusInfo = null; //!<Cached information

        /// <summary>
        /// This lags _ppm until the next ApplyScanConfiguration copies _ppm into it.
        /// RequestScanParameter also overwrites it with the PPM read back from the device.
        /// </summary>
        private int                  _ppmInstrument;              //!< Weather correction setting of instrument [ppm]
        private List<ScanModesInfo> _scanModes;                  //!<Cached information
        private ScanMode            _scanMode            = ScanMode.STD_L1; //!<Mode to scan with
        private ScanType _scanType; //!<See XSeriesWebServiceConsumer::GetScanConfigurationInfo
        private double _startHa; //!<See XSeriesWebServiceConsumer::GetScanConfigurationInfo

        private double _startVa; //!<See XSeriesWebServiceConsumer::GetScanConfigurationInfo

        private NumberOfMosaicImages _numberOfImages;
        private WhiteBalanceMode _whiteBalance = WhiteBalanceMode.mode_1;
        private bool _measureTilt = true;
        private readonly Action<string, string, object[]> _debugLog;

        /// <summary>
        /// Vertical limits are in radians. Face 1 covers 0.0012 to π−0.000056 and face 2 covers
        /// π+0.000056 to 2π−0.0012, so a small band around 0, π and 2π is unreachable. TurnTo
        /// clamps to these values. The starting pointing of Ha 0 and Va π/2 matches the fallback in
        /// RequestIdleAngles.
        /// </summary>
        public XSeriesInstrument(Action<string, string, object[]> debugLog)
        {
            _debugLog = debugLog;
            _webServiceConsumer = new XSeriesWebServiceConsumer(debugLog);
            _instrumentLimits.PositionLimitVerticalAngleF1Min = 0.0012;
            _instrumentLimits.PositionLimitVerticalAngleF1Max = Math.PI - 0.000056;
            _instrumentLimits.PositionLimitVerticalAngleF2Min = Math.PI + 0.000056;
            _instrumentLimits.PositionLimitVerticalAngleF2Max = 2.0 * Math.PI - 0.0012;
            _ppm = 0;
            _ppmInstrument = 0;
            _instrumentData.Ha = 0.0;
            _instrumentData.Va = Math.PI / 2.0;
        }

        /// <summary>
        /// Returns false and leaves the capabilities untouched when hardware info cannot be read.
        /// On success the package version and model string set up the capabilities, and the same
        /// cached info later feeds GetFirmware, GetInstrumentName and GetSerialNumber.
        /// </summary>
        internal bool InitCapabilities()
        {
            _hardwareInfo = _webServiceConsumer.GetHardwareInfo();
            if (_hardwareInfo == null)
                return false;

            _capabilities.SetInstrument(_hardwareInfo.PackageVersion, _hardwareInfo.ModelString);
            return true;
        }

        /// <summary>
        /// Resets the cached info and settings to their defaults. _projectName becomes empty rather
        /// than the default, and _projectGuid, _ppmInstrument, the cached angles, the capabilities
        /// and ActiveFtpMode are not touched here.
        /// </summary>
        public void Cleanup()
        {
            _hardwareInfo = null;
            _statusInfo = null;
            _currentTask = null;
            _scanModes = null;
            _busyInstrument = false;
            _whiteBalance = WhiteBalanceMode.mode_1;
            _numberOfImages = NumberOfMosaicImages._6Pos_15Pics;
            _hdr = false;
            _measureTilt = true;
            _scanMode = ScanMode.STD_L1;
            _fastMode = false;
            _doPanorama = false;
            _projectName = "";
            _cancelMeasurement = false;
            _scanType = ScanType.FullDome;
            _ppm = 0;
        }

        public void SetLinkLayer(string host, int port)
        {
            _webServiceConsumer.SetLinkLayer(host, port);
        }

        /// <summary>
        /// Returns true while another caller holds the busy flag. With setInstrumentBusy, a free
        /// instrument is claimed and the call then blocks for up to 1000 ms or until
        /// CheckInstrumentBusyState signals. It returns false to mean the caller now holds the flag
        /// and must clear it with ReleaseInstrumentBusy. The Reset comes first so that an earlier
        /// leftover signal cannot end the wait at once.
        /// </summary>
        public bool InstrumentIsBusy(bool setInstrumentBusy = false)
        {
            if (_busyInstrument)
            {
                return true;
            }

            if (setInstrumentBusy)
            {
                _busyActive.Reset();
                _busyInstrument = true;
                _busyActive.WaitOne(1000);
            }

            return false;
        }

        public void ReleaseInstrumentBusy()
        {
            _busyInstrument = false;
        }

        /// <summary>
        /// Being an AutoResetEvent, the Set releases at most one waiting InstrumentIsBusy call.
        /// With no waiter, it stays signalled until the next Reset in InstrumentIsBusy.
        /// </summary>
        public bool CheckInstrumentBusyState()
        {
            _busyActive.Set();
            return _busyInstrument;
        }

        /// <summary>
        /// Loads the modes once and caches them. A null result is not cached, so the next call asks
        /// the instrument again.
        /// </summary>
        private void InitScanModes()
        {
            if (_scanModes == null)
            {
                _scanModes = _webServiceConsumer.GetScanModes();
            }
        }

        public List<ScanModesInfo> GetScanModes()
        {
            InitScanModes();
            return _scanModes;
        }

        /// <summary>
        /// Order matters here. AutoLeveling is first refreshed from the device so the configuration
        /// sent next does not overwrite it with a stale local value. The settings are then stored,
        /// pushed and the project created or looked up, and only then is the scan started with that
        /// same configuration object.
        /// </summary>
        public void StartScan(ScanMode scanMode, bool doPanorama, string projectName, bool fastMode, double startHa,
            double deltaHa, double startVa, double deltaVa, ScanType scanType)
        {
            UpdateCalibrationSetting();
            SetScanSetting(scanMode, doPanorama, projectName, fastMode, startHa, deltaHa, startVa, deltaVa, scanType);
            var scanConfiguration = ApplyScanConfiguration(true);
            _webServiceConsumer.StartScan(scanConfiguration);
        }

        public int GetInstrumentWeatherCorrection()
        {
            return _ppmInstrument;
        }

        /// <summary>
        /// Only stored; it takes effect on the next ApplyScanConfiguration.
        /// </summary>
        public void SetWeatherCorrection(int ppm)
        {
            _ppm = ppm;
            _debugLog("SetWeatherCorrection", "new value: {0}", new object[] { ppm });
        }

        /// <summary>
        /// A new project GUID is made only when the name changes, so repeated scans into the same
        /// name share one project. For example, two calls with "A" keep one GUID, and switching to
        /// "B" creates another.
        /// </summary>
        public void SetScanSetting(ScanMode scanMode, bool doPanorama, string projectName, bool fastMode, double startHa,
            double deltaHa, double startVa, double deltaVa, ScanType scanType)
        {
            _scanMode = scanMode;
            _doPanorama = doPanorama;
            if (string.Compare(_projectName, projectName, StringComparison.InvariantCulture) != 0)
            {
                _projectName = projectName;
                _projectGuid = Guid.NewGuid();
            }

            _fastMode = fastMode;

            _startHa = startHa;
            _deltaHa = deltaHa;
            _startVa = startVa;
            _deltaVa = deltaVa;

            _scanType = scanType;
        }
 
        /// <summary>
        /// Removes every character except word characters, whitespace and . , ; _ - ! $ § % &amp; (
        /// ) { } [ ]. For example, "Site/2:North" becomes "Site2North". Because of the 1.5 s match
        /// timeout, a pathological input yields an empty string instead of blocking.
        /// </summary>
        private static string CleanInput(string strIn)
        {
            // Replace invalid characters with empty strings.
            try
            {
                return Regex.Replace(strIn, @"[^\w\s\.,;_\-!\$§%&\(\){}\[\]]", "",
                    RegexOptions.None, TimeSpan.FromSeconds(1.5));
            }
            // If we timeout when replacing invalid characters, 
            // we should return Empty.
            catch (RegexMatchTimeoutException)
            {
                return String.Empty;
            }
        }



        /// <summary>
        /// Builds the configuration from the cached fields, sends it, and with
        /// includeProjectCreation also makes sure the project exists on the instrument. The created
        /// configuration is returned so StartScan can start with exactly what was sent.
        /// </summary>
        public ScanConfigurationInfo ApplyScanConfiguration(bool includeProjectCreation = false)
        {
            if (string.IsNullOrEmpty(_projectName))
            {
                _projectName = DefaultProjectName;
                _projectGuid = Guid.NewGuid();
            }

            // Translates the mosaic enum into a position count: 8 or 12 for those members, and 6
            // for the 6-position member or any other value.
            var colorNbPosition = 6;
            switch (_numberOfImages)
            {
                case NumberOfMosaicImages._8_Pos_20Pics:
                    colorNbPosition = 8;
                    break;
                case NumberOfMosaicImages._12_Pos_30Pics:
                    colorNbPosition = 12;
                    break;
                case NumberOfMosaicImages._6Pos_15Pics:
                default:
                    colorNbPosition = 6;
                    break;
            }

            // ColorMode is OFF whenever no panorama is requested, whatever _hdr holds. HDR is
            // chosen only when both a panorama and _hdr are set. LevelingMethod is always sent as
            // coarse.
            var scanConfiguration = new ScanConfigurationInfo
            {
                AutoLeveling = _measureTilt,
                ColorMode = _doPanorama
                    ? (_hdr ? ColorMode.HDR : ColorMode.ON)
                    : ColorMode.OFF,
                ColorNbPosition = colorNbPosition,
                ProjectName = _projectName,
                ProjectUUID = _projectGuid,
                ScanMode = _scanMode,
                WhiteBalanceMode = _whiteBalance,
                LevelingMethod = LevelingMethod.coarse,
                FastMode = _fastMode,
                StartHa = _startHa,
                DeltaHa = _deltaHa,
                StartVa = _startVa,
                DeltaVa = _deltaVa,
                ScanType = _scanType,
                PPM = _ppm
            };
            _webServiceConsumer.SetScanConfigurationInfo(scanConfiguration);
            // Recorded right after the send with no check of its outcome, so
            // GetInstrumentWeatherCorrection reports the value that was sent.
            _ppmInstrument = _ppm;
            // Only StartScan asks for project creation. Settings pushed by SetImagingSettings or
            // MeasureTilt never create a project.
            if (includeProjectCreation)
            {
                CreateProjectIfNeed(scanConfiguration);
            }

            return scanConfiguration;
        }

        /// <summary>
        /// Looks the project up by name and UUID. A missing project is created and numbering starts
        /// at scan 1; otherwise the instrument's NextProjectScanID is used. LastProjectName is set
        /// before the lookup, so it is updated even if the lookup or creation throws.
        /// </summary>
        private void CreateProjectIfNeed(ScanConfigurationInfo scanConfigurationInfo)
        {
            var projectInfo = new ProjectInfo
            {
                ProjectName = scanConfigurationInfo.ProjectName,
                ProjectUUID = scanConfigurationInfo.ProjectUUID
            };

            LastProjectName = projectInfo.ProjectName;

            var projectResult = _webServiceConsumer.GetProject(projectInfo);

            if (projectResult == null)
            {
                _webServiceConsumer.CreateNewProject(projectInfo);

                LastNextScanId = 1;
            }
            else
            {
                LastNextScanId = projectResult.NextProjectScanID;
            }
        }

        /// <summary>
        /// Set by CreateProjectIfNeed during StartScan, and LastNextScanId can also be set by
        /// callers.
        /// </summary>
        public string LastProjectName { get; private set; }
        public int LastNextScanId { get; set; }

        /// <summary>
        /// Needs a prior RequestCurrentTask; the same holds for ResumeScan and StopScan.
        /// </summary>
        public void SuspendScan()
        {
            if (_currentTask != null)
            {
                _webServiceConsumer.SuspendTask(_currentTask.Id);
            }
        }

        public void ResumeScan()
        {
            if (_currentTask != null)
            {
                _webServiceConsumer.ResumeTask(_currentTask.Id);
            }
        }

        public void StopScan()
        {
            if (_currentTask != null)
            {
                _webServiceConsumer.StopTask(_currentTask.Id);
            }
        }

        public ScanTaskInfo RequestTask(int id)
        {
            return _webServiceConsumer.GetScanTask(id);
        }

        public TaskInfo RequestCurrentTask()
        {
            _currentTask = _webServiceConsumer.GetCurrentTask();
            return _currentTask;
        }

        /// <summary>
        /// Reads the instrument's configuration for the given scan type and returns it field by
        /// field. It also updates _projectName with the cleaned name, _projectGuid and
        /// _ppmInstrument as side effects. With no configuration, the angles come back as −1 for
        /// the starts and 0 for the deltas, and a new GUID is generated. scanType selects the
        /// configuration and is then replaced by the type the instrument reports.
        /// </summary>
        public void RequestScanParameter(out string projectName, out bool doPanorama, out ScanMode scanMode,
            out int nextScanId, out int nextAreaScanId, out bool fastMode, out double startHa, out double deltaHa,
            out double startVa, out double deltaVa, out NumberOfMosaicImages numberOfImages,
            out WhiteBalanceMode whiteBalance,
            out bool hdr, ref ScanType scanType)
        {
            var scanConfiguration = _webServiceConsumer.GetScanConfigurationInfo(scanType);
            scanMode = scanConfiguration?.ScanMode ?? ScanMode.STD_L1;
            doPanorama = scanConfiguration?.ColorMode != ColorMode.OFF;
            var name = scanConfiguration?.ProjectName ?? "";
            _projectName = projectName = CleanInput(name);
            _projectGuid = scanConfiguration?.ProjectUUID ?? Guid.NewGuid();
            nextScanId = scanConfiguration?.NextProjectScanID ?? 0;
            nextAreaScanId = scanConfiguration?.NextProjectAreaScanID ?? 0;
            numberOfImages = NumberOfMosaicImages._6Pos_15Pics;
            hdr = false;
            // Only HDR turns hdr on. A missing configuration or any other mode leaves the false
            // set just above.
            switch (scanConfiguration?.ColorMode)
            {
                case ColorMode.OFF:
                case ColorMode.ON:
                    hdr = false;
                    break;
                case ColorMode.HDR:
                    hdr = true;
                    break;
            }

            // A position count other than 6, 8 or 12, or a missing configuration, keeps the
            // 6-position default set earlier.
            switch (scanConfiguration?.ColorNbPosition)
            {
                case 6:
                    numberOfImages = NumberOfMosaicImages._6Pos_15Pics;
                    break;
                case 8:
                    numberOfImages = NumberOfMosaicImages._8_Pos_20Pics;
                    break;
                case 12:
                    numberOfImages = NumberOfMosaicImages._12_Pos_30Pics;
                    break;
            }

            whiteBalance = scanConfiguration?.WhiteBalanceMode ?? WhiteBalanceMode.mode_1;
            fastMode = scanConfiguration?.FastMode ?? false;
            startHa = scanConfiguration?.StartHa ?? -1.0;
            deltaHa = scanConfiguration?.DeltaHa ?? 0.0;
            startVa = scanConfiguration?.StartVa ?? -1.0;
            deltaVa = scanConfiguration?.DeltaVa ?? 0.0;
            scanType = scanConfiguration?.ScanType ?? ScanType.FullDome;
            _ppmInstrument = scanConfiguration?.PPM ?? 0;
        }

        public Stream RequestScanThumbnail(int id)
        {
            return _webServiceConsumer.GetScanThumbnail(id);
        }

        public Stream RequestScanPreview(int id)
        {
            return _webServiceConsumer.GetScanPreview(id);
        }

        /// <summary>
        /// Stores the values and pushes the whole configuration at once, without project creation.
        /// </summary>
        public void SetImagingSettings(WhiteBalanceMode mode, NumberOfMosaicImages number, bool hdr)
        {
            _whiteBalance = mode;
            _numberOfImages = number;
            _hdr = hdr;
            ApplyScanConfiguration();
        }

        public void GetImagingSettings(out WhiteBalanceMode mode, out NumberOfMosaicImages number, out bool hdr)
        {
            mode = _whiteBalance;
            number = _numberOfImages;
            hdr = _hdr;
        }

        /// <summary>
        /// The base figure per mosaic size is tripled for HDR. For example, 8 positions with HDR
        /// gives 90 × 3 = 270. An unknown mosaic value gives 0.
        /// </summary>
        public int GetCurrentPanoramaTime()
        {
            var hdrFactor = _hdr ? 3 : 1;
            switch (_numberOfImages)
            {
                case NumberOfMosaicImages._6Pos_15Pics:
                    return 60 * hdrFactor;
                case NumberOfMosaicImages._8_Pos_20Pics:
                    return 90 * hdrFactor;
                case NumberOfMosaicImages._12_Pos_30Pics:
                    return 120 * hdrFactor;
            }

            return 0;
        }

        /// <summary>
        /// Only AutoLeveling is taken from the device. If the configuration cannot be read, the
        /// local _measureTilt is kept.
        /// </summary>
        public void UpdateCalibrationSetting()
        {
            var scanConfiguration = _webServiceConsumer.GetScanConfigurationInfo();
            if (scanConfiguration == null)
            {
                return;
            }

            _measureTilt = scanConfiguration.AutoLeveling;
        }

        /// <summary>
        /// Every read queries the instrument. Every write queries it, overrides the flag and pushes
        /// the full configuration.
        /// </summary>
        public bool MeasureTilt
        {
            get
            {
                UpdateCalibrationSetting();
                return _measureTilt;
            }
            set
            {
                UpdateCalibrationSetting();
                _measureTilt = value;
                ApplyScanConfiguration();
            }
        }

        /// <summary>
        /// Passing _scanType by ref lets the instrument's scan type replace it.
        /// RequestScanParameter has already set _projectName to the returned name, so
        /// SetScanSetting sees no change and keeps the instrument's project GUID instead of
        /// generating one.
        /// </summary>
        public void UpdateScanAndVisionParameter()
        {
            RequestScanParameter(
                out var projectName, out bool doPanorama, out ScanMode scanMode, out int nextScanId,
                out int nextAreaScanId,
                out bool fastMode, out double startHa, out double deltaHa, out double startVa,
                out double deltaVa,
                out NumberOfMosaicImages numberOfImages, out WhiteBalanceMode whiteBalance, out bool hdr,
                ref _scanType);

            _numberOfImages = numberOfImages;
            _whiteBalance = whiteBalance;
            _doPanorama = doPanorama;
            _hdr = hdr;

            SetScanSetting(scanMode, doPanorama, projectName, fastMode, startHa, deltaHa, startVa, deltaVa,
                _scanType);
        }

        public Stream RequestPanoramaThumbnail(int id, int i)
        {
            return _webServiceConsumer.GetPanoramaThumbnail(id, i);
        }

        public XSeriesCapabilities Capabilities => _capabilities;

        /// <summary>
        /// On failure the previous cache is kept and false is returned, so the getters below keep
        /// serving older data.
        /// </summary>
        public bool UpdateStatusInfo()
        {
            var statusInfo = _webServiceConsumer.GetStatusInfo();
            if (statusInfo == null)
            {
                return false;
            }

            _statusInfo = statusInfo;
            return true;
        }

        public int GetBatteryLevel()
        {
            return _statusInfo?.BatteryLevel ?? 0;
        }

        public int GetTaskId()
        {
            return _statusInfo?.CurrentTaskID ?? -1;
        }

        public ulong SdCardFreeSpace()
        {
            return (ulong)(_statusInfo?.StorageInfo?.AvailableSize ?? 0);
        }

        public ulong TotalSize()
        {
            return (ulong)(_statusInfo?.StorageInfo?.TotalSize ?? 0);
        }

        public FileSystem FileSystem()
        {
            return _statusInfo?.StorageInfo?.Filesystem ?? Data.FileSystem.undefined;
        }

        public bool StorageIsPresent()
        {
            return _statusInfo?.StorageInfo?.IsPresent ?? false;
        }

        /// <summary>
        /// Reports writable when no storage info is cached, because a missing IsReadOnly counts as
        /// false.
        /// </summary>
        public bool StorageIsWritable()
        {
            return !(_statusInfo?.StorageInfo?.IsReadOnly ?? false);
        }

        public string GetFirmware()
        {
            return _hardwareInfo?.PackageVersion?.ToString();
        }

        public string GetInstrumentName()
        {
            return _hardwareInfo?.InstrumentName;
        }

        public string GetSerialNumber()
        {
            return _hardwareInfo?.InstrumentSerialNumber;
        }

        public DateTime GetWarrantyDate()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// 54 degrees in radians, about 0.9425; StartJoystick divides by this.
        /// </summary>
        public double MaximumJoystickSpeed()
        {
            return Math.PI / 180 * 54;
        }

        /// <summary>
        /// Each speed is divided by twice the maximum. For example, a speed equal to
        /// MaximumJoystickSpeed sends 0.5, and ±1 is reached only at twice the maximum. No clamping
        /// is done.
        /// </summary>
        public void StartJoystick(double speedHa, double speedVa)
        {
            var speedNormalizedHa = speedHa / MaximumJoystickSpeed() / 2;
            var speedNormalizedVa = speedVa / MaximumJoystickSpeed() / 2;

            _webServiceConsumer.StartJoystick(speedNormalizedHa, speedNormalizedVa);
        }

        /// <summary>
        /// The face is chosen by which half va lies in: below π uses the face 1 limits, and π or
        /// above uses the face 2 limits. For example, va 0.0005 becomes 0.0012 and va exactly π
        /// becomes π+0.000056. Ha is passed on unchanged.
        /// </summary>
        public void TurnTo(double ha, double va)
        {
            if (va < Math.PI)
            {
                if (va < _instrumentLimits.PositionLimitVerticalAngleF1Min)
                {
                    va = _instrumentLimits.PositionLimitVerticalAngleF1Min;
                }
                if (va > _instrumentLimits.PositionLimitVerticalAngleF1Max)
                {
                    va = _instrumentLimits.PositionLimitVerticalAngleF1Max;
                }
            }
            else
            {

                if (va < _instrumentLimits.PositionLimitVerticalAngleF2Min)
                {
                    va = _instrumentLimits.PositionLimitVerticalAngleF2Min;
                }
                if (va > _instrumentLimits.PositionLimitVerticalAngleF2Max)
                {
                    va = _instrumentLimits.PositionLimitVerticalAngleF2Max;
                }
            }
            // The laser state comes from the cached status. If it was on, it is switched off
            // before the move and the flag is passed along with the move.
            var laserWasOn = GetLaserActive();

            if (laserWasOn)
                _webServiceConsumer.SetLaserActive(false);

            _webServiceConsumer.TurnTo(ha, va, laserWasOn);
        }

        public void StopServo()
        {
            _webServiceConsumer.StopServo();
        }

        public void SetLaserActive(bool active)
        {
            _webServiceConsumer.SetLaserActive(active);
        }

        /// <summary>
        /// Reflects the last UpdateStatusInfo, and returns false when no laser state is cached.
        /// </summary>
        public bool GetLaserActive()
        {
            var laserPointerState = _statusInfo?.LaserPointerState;
            if (laserPointerState == null)
                return false;
            return laserPointerState.LaserEnabled;
        }

        public List<ScanInfo> ReadFileList()
        {
            return _webServiceConsumer.ReadFileList();
        }

        /// <summary>
        /// Puts the project whose name matches the active project first and keeps the rest in the
        /// order returned. For example, with active "B" and [A, B, C], the result is [B, A, C]. The
        /// matching entry is removed from the list the consumer returned.
        /// </summary>
        public IEnumerable<ProjectInfo> ReadProjectList()
        {
            var allProjects = _webServiceConsumer.GetAllProjects();
            var fileFormatRequest = new List<ProjectInfo>();
            var defaultProject = allProjects.FirstOrDefault(p => p.ProjectName == _projectName);
            if (defaultProject != null)
            {
                fileFormatRequest.Add(defaultProject);
                allProjects.Remove(defaultProject);
            }

            fileFormatRequest.AddRange(allProjects);

            return fileFormatRequest;
        }

        public IList<ProjectScanInfo> ReadProjectFileList(string projectName)
        {
            return _webServiceConsumer.GetScans(projectName);
        }

        public ImageInfo ReadPanoramaFile(int imageId)
        {
            return _webServiceConsumer.ReadPanoramaFile(imageId);
        }

        /// <summary>
        /// The transfer mode comes from ActiveFtpMode and string escaping from the capabilities, so
        /// InitCapabilities should have run first for the escaping flag to match the instrument.
        /// </summary>
        public void DownloadFile(string destinationPath, string path, string file, uint size, CancellationToken token,
            Action<int> progressCallback)
        {
            _webServiceConsumer.GetFile(destinationPath, path, file, ActiveFtpMode, size, token, progressCallback,
                _capabilities.SupportsFTPStringEscaping);
        }

        public void DeleteScanFile(Guid uuid)
        {
            _webServiceConsumer.DeleteScanFile(uuid);
        }

        private void DeleteError(int id)
        {
            _webServiceConsumer.DeleteError(id);
        }

        public void EraseSdCardStorage()
        {
            _webServiceConsumer.RunStorageCommand(StorageRequestType.format);
        }

        public void RenameProject(string newName, Guid uuid)
        {
            newName = CleanInput(newName);
            _webServiceConsumer.RenameProject(newName, uuid);
        }

        public void DeleteProject(Guid uuid)
        {
            _webServiceConsumer.RemoveProject(uuid);
        }

        /// <summary>
        /// Uses the thumbnail of the first scan listed for the project, and returns Stream.Null
        /// when the project has no scans.
        /// </summary>
        public Stream RequestProjectImage(string projectName)
        {
            var scans = _webServiceConsumer.GetScans(projectName);
            if (scans.Count <= 0)
            {
                return Stream.Null;
            }

            return RequestScanThumbnail(scans[0].ImageId);
        }

        /// <summary>
        /// Looks up by name only; the UUID is left at its default.
        /// </summary>
        public ProjectInfo RequestProject(string projectName)
        {
            var project = new ProjectInfo
            {
                ProjectName = projectName
            };

            return _webServiceConsumer.GetProject(project);
        }

        // ReSharper disable once InconsistentNaming
        public bool ActiveFtpMode { get; set; }

        /// <summary>
        /// Reads from the cached status. With no cached wifi data, strings come back null, numbers
        /// 0, security open, band both and flags false.
        /// </summary>
        public void GetWifiInfo(out string ssid, out int channel, out int currentChannel, out string key,
            out bool isFactoryKey, out SecurityMode securityMode, out string regionCode, out WifiBand wifiBand,
            out bool indoorOnly, out bool useDf60,
            out bool useDf600)
        {
            var wifiInfo = _statusInfo?.WifiConfiguration;

            ssid = wifiInfo?.SSID;
            channel = wifiInfo?.Channel ?? 0;
            key = wifiInfo?.Key;
            securityMode = wifiInfo?.SecurityMode ?? SecurityMode.open;
            regionCode = wifiInfo?.RegionCode;
            wifiBand = wifiInfo?.WifiBand ?? WifiBand.both;
            indoorOnly = wifiInfo?.IndoorOnly ?? false;
            currentChannel = wifiInfo?.CurrentChannel ?? 0;
            useDf60 = wifiInfo?.UseDFS60s ?? false;
            useDf600 = wifiInfo?.UseDFS600s ?? false;
            isFactoryKey = wifiInfo?.IsFactoryKey ?? false;
        }

        /// <summary>
        /// CurrentChannel and IsFactoryKey are not set in the request.
        /// </summary>
        public void SetWifiInfo(string ssid, int channel, string key, SecurityMode securityMode, string regionCode,
            WifiBand wifiBand, bool indoorOnly,
            bool useDf60S, bool useDf600S)
        {
            var wifiInfo = new WifiInfo
            {
                Channel = channel,
                Key = key,
                SSID = ssid,
                SecurityMode = securityMode,
                RegionCode = regionCode,
                WifiBand = wifiBand,
                IndoorOnly = indoorOnly,
                UseDFS60s = useDf60S,
                UseDFS600s = useDf600S
            };

            _webServiceConsumer.SetWifiInfo(wifiInfo);
        }

        /// <summary>
        /// Returns null when either the info or its channel list is missing; otherwise a new list
        /// copied from the channel list.
        /// </summary>
        public List<WifiRestriction> RequestWifiRestrictions()
        {
            var wifiRestriction = _webServiceConsumer.GetWifiRestrictionInfos();
            if (wifiRestriction == null)
            {
                return null;
            }

            var restrictions = wifiRestriction.ChannelList;
            if (restrictions == null)
            {
                return null;
            }

            return restrictions.ToList();
        }

        /// <summary>
        /// Refreshes the cached angles that IsInstrumentOnFace1 and ChangeFace rely on. If pointing
        /// cannot be read, the cache is reset to Ha 0 and Va π/2 rather than kept.
        /// </summary>
        public SphericalAngles RequestIdleAngles()
        {
            var info = _webServiceConsumer.GetPointingInfo();
            if (info == null)
            {
                _instrumentData.Ha = 0.0;
                _instrumentData.Va = Math.PI / 2.0;
            }
            else
            {
                _instrumentData.Ha = info.HA;
                _instrumentData.Va = info.VA;
            }

            return new SphericalAngles(_instrumentData.Ha, _instrumentData.Va);
        }

        /// <summary>
        /// Face 1 when the whole number of π in Va is even. For example, Va 1.0 gives 0 (face 1),
        /// Va 4.0 gives 1 (face 2), and Va 7.0 gives 2 (face 1 again).
        /// </summary>
        public bool IsInstrumentOnFace1()
        {
            return ((int)(_instrumentData.Va / Math.PI)) % 2 == 0 ? true : false;
        }

        /// <summary>
        /// Uses the cached angles, so RequestIdleAngles should run first. Ha is moved by π without
        /// wrapping, and Va is mirrored to 2π−Va. For example, Ha 4.0 and Va 1.2 become Ha 7.14 and
        /// Va 5.08, and TurnTo then clamps Va to the face 2 limits if needed.
        /// </summary>
        public void ChangeFace()
        {
            var destinationHa = _instrumentData.Ha + Math.PI;
            var destinationVa = Math.PI * 2 - _instrumentData.Va;

            TurnTo(destinationHa, destinationVa);
        }

        //    Measuring
        public int Measure(double ha, double va, out MeasurementInfo measurementInfo)
        {
            measurementInfo = null;
            _cancelMeasurement = false;
            try
            {
                var lastMeasId = RequestLastMeasurementId();
                var measurementTaskRequest = _webServiceConsumer.StartMeasurement(new PointingInfo
                {
                    HA = ha,
                    VA = va
                });

                if (measurementTaskRequest == null)
                {
                    _debugLog("Failed to measure angles and distance.", "", null);
                    return 1001;
                }

                if (!WaitForMeasurement(lastMeasId, measurementTaskRequest.Id, out measurementInfo))
                {
                    // check if the cancellation is due to a user pressing cancel button
                    if (_cancelMeasurement)
                    {
                        return 3;
                    }

                    return 1002;
                }
            }
            finally
            {
                // Unless cancelled, the instrument is turned back to the requested angles after a
                // one-second pause. This also happens on failure or when an exception propagates.
                if (!_cancelMeasurement)
                {
                    Task.Delay(1000).Wait();
                    TurnTo(ha, va);
                }
            }

            return 0;
        }

        public void CancelMeasurement()
        {
            _cancelMeasurement = true;
        }

        private int RequestLastMeasurementId()
        {
            var measurementInfo = _webServiceConsumer.GetLastMeasurement();
            if (measurementInfo == null)
            {
                return (-1);
            }

            return (measurementInfo.Id);
        }

        /// <summary>
        /// Polls up to 200 times, about one second per pass. Each pass first raises any mapped
        /// instrument error, then honours cancel by stopping the task and waiting a second, and
        /// then checks for a newer measurement.
        /// </summary>
        private bool WaitForMeasurement(int lastMeasId, int taskId, out MeasurementInfo measurementInfo)
        {
            measurementInfo = null;
            var counter = 0;
            for (var i = 0; i < 200; i++)
            {
                var error = RequestLastErrorExceptionAndDelete();
                if (error != null)
                {
                    throw error;
                }

                if (_cancelMeasurement)
                {
                    //close task
                    _webServiceConsumer.StopTask(taskId);
                    Task.Delay(1000).Wait();
                    return false;
                }

                Task.Delay(1000).Wait();

                if (CheckMeasurement(lastMeasId, out measurementInfo))
                {
                    return true;
                }

                // The counter counts every pass where the instrument reports a different current
                // task, including a null status. The passes need not be consecutive, and the wait
                // gives up on the eleventh.
                var currentTaskId = _webServiceConsumer.GetStatusInfo()?.CurrentTaskID;
                if ((currentTaskId != taskId))
                {
                    counter++;
                }

                //10 seconds to start automatic measurement
                if (counter > 10)
                {
                    return false;
                }
            }

            return (false);
        }

        /// <summary>
        /// The id is compared with the one read before starting. When none existed, lastMeasId is
        /// −1, so any id from 0 upward counts as new.
        /// </summary>
        private bool CheckMeasurement(int lastMeasId, out MeasurementInfo measurementInfo)
        {
            measurementInfo = _webServiceConsumer.GetLastMeasurement();
            if (measurementInfo == null)
            {
                return false;
            }

            if (measurementInfo.Id > lastMeasId)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Reads the last entry of the cached error list and returns NoError when the list is
        /// missing or empty.
        /// </summary>
        public ErrorType GetLastError()
        {
            var error = _statusInfo?.ErrorList?.LastOrDefault();
            if (error == null)
            {
                return ErrorType.NoError;
            }

            return error.Type;
        }

        /// <summary>
        /// Fetches the current error list and maps only its last entry. Deletion is attempted only
        /// when the mapping yields an exception, always with id 0, and any failure of it is
        /// swallowed. Errors that map to null, such as NoError or MozaicDarkEnvironmentError, are
        /// neither raised nor deleted.
        /// </summary>
        public SsiException RequestLastErrorExceptionAndDelete()
        {
            var lastErrors = _webServiceConsumer.GetErrorInfo();
            var lastError = lastErrors?.LastOrDefault();

            if (lastError == null)
            {
                return null;
            }

            var resError = MapToSsiException(lastError.Type);

            if (resError == null)
            {
                return null;
            }

            try
            {
                DeleteError(0);
            }
            catch
            {
                // ignored
            }

            return resError;
        }

        /// <summary>
        /// NoError, MozaicDarkEnvironmentError and any value not listed map to null, which callers
        /// treat as no error to raise.
        /// </summary>
        public static SsiException MapToSsiException(ErrorType error)
        {
            switch (error)
            {
                case ErrorType.NoError:
                    return null;
                case ErrorType.UnknownError:
                    return new SsiException("An unknown error happens", 1);
                case ErrorType.LevelingError:
                    return new CompensatorCalibrationException(false, false,
                        false, 1);
                case ErrorType.LevelingOutOfRange:
                    return new SsiException("The scanner level is out of range", 1);
                case ErrorType.FieldCalibrationError:
                    return new CalibrationException("An error occurred while doing field calibration",
                        1);
                case ErrorType.NoDistance:
                    return new NoTargetException("No distance acquired during single shot");
                case ErrorType.MozaicError:
                    return new ScanErrorException("An error occurred while taking images");
                case ErrorType.ScanningError:
                    return new ScanErrorException("An error occurred while scanning");
                case ErrorType.InstrumentMovedDuringScan:
                    return new ScanErrorException("Instrument moved during scan", true);
                case ErrorType.InstrumentMovedDuringImage:
                    return new ScanErrorException("Instrument moved during taking images", true);
                case ErrorType.FileError:
                    return new FileIOException();
                case ErrorType.MozaicDarkEnvironmentError:
                    return null;
                case ErrorType.BatteryLow:
                    return new PowerException(true);
                case ErrorType.SDCardMissing:
                    return new Interfaces.InternalStorageException(true); //SSI_ADDITIONAL_INFO_STORAGE_NOT_PRESENT
                case ErrorType.SDCardNotSupported:
                    return new Interfaces.InternalStorageException(false, false,
                        true); //SSI_ADDITIONAL_INFO_STORAGE_FS_NOT_SUPPORTED
                case ErrorType.SDCardReadOnly:
                    return new Interfaces.InternalStorageException(false,
                        true); //SSI_ADDITIONAL_INFO_STORAGE_READ_ONLY
                case ErrorType.SDCardFull:
                    return new Interfaces.InternalStorageException(false, false, false,
                        true); //SSI_ADDITIONAL_INFO_STORAGE_FULL
                case ErrorType.InternalCommunicationError:
                    return new SsiException("Internal communication error", 0);
                case ErrorType.InstrumentInitializationError:
                    return new SsiException("Instrument initialization error", 0);
            }

            return null;
        }

        public bool GetMovedSinceLastScan()
        {
            return _statusInfo?.InstrumentMovedSinceLastScan ?? false;
        }

        /// <summary>
        /// Without cached leveling data, both tilts are NaN and the state is OutOfRange.
        /// </summary>
        public LevelTilt GetTilt()
        {
            var leveling = _statusInfo?.Leveling;
            var longitudinalTilt = leveling?.Trunnion ?? double.NaN;
            var crossHorizontalTilt = leveling?.Sighting ?? double.NaN;
            var tiltState = MapLevelState(leveling);

            return new LevelTilt(tiltState, longitudinalTilt, crossHorizontalTilt);
        }

        /// <summary>
        /// The tilt magnitude is the root of the summed squares, and only the warning status uses
        /// it, compared with 5° in radians (about 0.0873). For example, 0.06 and 0.08 give 0.1,
        /// which is Tilted, while 0.03 and 0.04 give 0.05, which is Centering.
        /// </summary>
        public TiltState MapLevelState(LevelingInfo levelingInfo)
        {
            if (levelingInfo == null)
                return TiltState.OutOfRange;

            var tilt = Math.Sqrt(levelingInfo.Trunnion * levelingInfo.Trunnion +
                                 levelingInfo.Sighting * levelingInfo.Sighting);
            switch (levelingInfo.LevelingStatus)
            {
                case LevelingStatus.none:
                    return TiltState.OutOfRange;
                case LevelingStatus.ok:
                    return TiltState.Okay;
                case LevelingStatus.warning:
                    return tilt > 5.0 * Math.PI / 180.0 ? TiltState.Tilted : TiltState.Centering;
                case LevelingStatus.error:
                    return TiltState.Error;
                default: return TiltState.OutOfRange;
            }
        }

        public TaskInfo CalibrateTilt()
        {
            return _webServiceConsumer.MeasureLevel();
        }

        public TaskInfo FieldCalibration()
        {
            // Runs with the current _scanMode, whichever scan settings were stored last.
            return _webServiceConsumer.FieldCalibration(_scanMode);
        }

        public void CancelTiltCalibration(int id)
        {
            _webServiceConsumer.StopTask(id);
        }

        /// <summary>
        /// False when no leveling info is cached.
        /// </summary>
        public bool GetCompensator()
        {
            return _statusInfo?.Leveling?.CompensatorStatus == Status.on;
        }

        public DiagnosticRequest RunDiagnostic()
        {
            return _webServiceConsumer.Diagnostic();
        }

        public string GetDiagnostic()
        {
            return _webServiceConsumer.GetDiagnostic();
        }

        public CalibrationReportRequest RunCalibrationReport()
        {
            return _webServiceConsumer.CalibrationReport();
        }

        public string RequestCalibrationReport()
        {
            return _webServiceConsumer.GetCalibrationReport();
        }

        /// <summary>
        /// Each character is cut to its low byte, so only characters up to U+00FF survive
        /// unchanged. For example, 'é' (U+00E9) becomes 0xE9 and '€' (U+20AC) becomes 0xAC. Null
        /// gives an empty array.
        /// </summary>
        public byte[] TransformToByteArray(string content)
        {
            if (content == null)
            {
                return new byte[0];
            }

            var tmp = new byte[content.Length];
            for (var i = 0; i < content.Length; i++)
            {
                tmp[i] = (byte)content[i];
            }

            return tmp;
        }

        /// <summary>
        /// Both flags are false when the lights cannot be read.
        /// </summary>
        public void RequestStatusLights(out bool levelingGuide, out bool statusLight)
        {
            var statusLights = _webServiceConsumer.GetStatusLights();

            levelingGuide = statusLights?.LevelGuideMode == Status.on;
            statusLight = statusLights?.StatusLightsMode == Status.on;
        }

        /// <summary>
        /// Always sends both lights together, so callers must supply the state of the one they do
        /// not mean to change.
        /// </summary>
        private void SetStatusLights(bool levelingGuide, bool statusLight)
        {
            var statusLights = new StatusLights
            {
                LevelGuideMode = levelingGuide ? Status.on : Status.off,
                StatusLightsMode = statusLight ? Status.on : Status.off
            };

            _webServiceConsumer.SetStatusLights(statusLights);
        }

        /// <summary>
        /// Reads the current leveling-guide state first so that only the status light changes. If
        /// the read fails, the guide is sent as off.
        /// </summary>
        public void SetStatusLightState(bool statusLight)
        {
            RequestStatusLights(out var levelingGuide, out var _);
            SetStatusLights(levelingGuide, statusLight);
        }

        /// <summary>
        /// Reads the current status-light state first so that only the leveling guide changes. If
        /// the read fails, the status light is sent as off.
        /// </summary>
        public void SetLevelingGuideState(bool levelingGuide)
        {
            RequestStatusLights(out var _, out var statusLight);
            SetStatusLights(levelingGuide, statusLight);
        }
    }
}
