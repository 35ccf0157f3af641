/*
 * Connects to one X-series instrument over TCP/IP and exposes its features, busy and storage
 * checks, and file listing and download to the driver layer. Connect sets the link, then checks
 * status, capabilities and a firmware feature. Only then does it build the interface objects, mark
 * the sensor Connected and start a long-running polling loop. Each pass of that loop refreshes
 * instrument status, detects link loss, reads the current task and passes the results to the
 * interface objects and events. Disconnect and CancelConnect stop the loop first, then cancel
 * pending turns and measurements and reset the tracked task, error and interface list. The loop
 * and RollBack write _lastTask and _lastError, and CheckSensorBusy and HandleSDCardError read
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Connection;
using Brimeto.Ssi.DriverCommon.Interfaces.Files;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Files;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Logger = Brimeto.Ssi.DriverCommon.Logger;
using InternalStorageException = Brimeto.Ssi.Interfaces.InternalStorageException;
using NotSupportedException = System.NotSupportedException;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.Image;
using FileInfo = Brimeto.Ssi.DriverCommon.Interfaces.Files.FileInfo;
using ImageInfo = Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data.ImageInfo;
using Brimeto.Ssi.Interfaces.Scanner;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    /// <summary>
    /// Sensor backed by a single XSeriesInstrument. Every feature object built in InitInterfaces
    /// receives this sensor, so feature calls route back through its checks and its Instrument.
    /// </summary>
    internal sealed class XSeriesSensorImpl : SensorBase
    {
        /// <summary>
        /// Default hosts and port, used only to pre-fill CreateConnectionParameter results; Connect
        /// uses whatever host and port the caller's settings carry.
        /// </summary>
        private const string IPWifi = "192.168.43.1";
        private const string IPUsb = "192.168.42.1";
        private const int Port = 34567;

        /// <summary>
        /// Filled by InitInterfaces and emptied by RollBack, so it is empty before the first
        /// Connect and after any disconnect. ListSupportedInterfaceTypes therefore returns nothing
        /// in those states.
        /// </summary>
        private readonly List<ISsiInterface> _interfaces;

        /// <summary>
        /// Typed references to the same objects held in _interfaces, so the polling loop can call
        /// them directly. They stay null until InitInterfaces runs with user rights, which is why
        /// the loop calls each one with ?..
        /// </summary>
        private SsiPower _ssiPower;
        private SsiScanner _ssiScanner;
        private SsiTargets _ssiTargets;
        private SsiInstrumentFiles _ssiInstrumentFiles;
        private SsiIdleAngles _ssiIdleAngles;
        private SsiServo _ssiServo;
        private SsiJoystick _ssiJoystick;
        private SsiFace _ssiFace;
        private SsiMeasurement _ssiMeasurement;
        private SsiTilt _ssiTilt;
        private SsiCalibration _ssiCalibration;
        private SsiTiltCompensator _ssiTiltCompensator;
        private SsiDiagnostics _ssiDiagnostics;
        private SsiVision _ssiVision;

        /// <summary>
        /// The running flag is set true by the loop itself and cleared by StopCmdThread. The event
        /// is signalled once the loop leaves its while, which lets StopCmdThread block until the
        /// last pass ends.
        /// </summary>
        private Task _cmdThread;
        private bool _cmdThreadRunning;
        private readonly AutoResetEvent _areCmdThreadTerminated;

        /// <summary>
        /// Scan or image task seen on the last task change, or null when none is active;
        /// CheckSensorBusy treats a non-null, unpaused task with a real id as busy.
        /// </summary>
        private ScanTaskInfo _lastTask;
        /// <summary>
        /// Last error code read from the instrument, kept so SD-card errors are reported only when
        /// the code changes.
        /// </summary>
        private ErrorType _lastError;
        /// <summary>
        /// Latch for the moved-since-last-scan report: cleared when a movement is reported and set
        /// again once the instrument no longer reports movement, so each movement episode is raised
        /// once.
        /// </summary>
        private bool _newMovementError;

        public XSeriesInstrument Instrument { get; }

        public event EventHandler<IdleAnglesEventArgs> IdleAnglesChanged;
        public event EventHandler<TiltChangedEventArgs> TiltChanged;

        public XSeriesSensorImpl(DriverBase xSeriesDriver)
        {
            _interfaces = new List<ISsiInterface>();

            _areCmdThreadTerminated = new AutoResetEvent(false);

            // The logger is keyed by the driver's license name; Instrument receives InfoLog so its
            // own messages go through this sensor's logging.
            Logger = new Logger(xSeriesDriver.LicenseName);

            // Starting true lets the first movement seen after construction be reported.
            _newMovementError = true;

            Instrument = new XSeriesInstrument(InfoLog);
        }

        protected override void Dispose(bool disposing)
        {
            //not required
        }

        /// <summary>
        /// The flag is only set inside CmdWorkThread, so the check here prevents a second loop only
        /// once the first one has begun running. LongRunning asks for a dedicated thread, because
        /// the loop blocks in waits for its whole life.
        /// </summary>
        private void StartCmdThread()
        {
            if (!_cmdThreadRunning)
            {
                _cmdThread = Task.Factory.StartNew(() => CmdWorkThread(), TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Clearing the flag lets the loop finish its current pass; WaitOne then blocks until the
        /// loop signals. That can take one full pass, including a one-second wait after a failed
        /// poll.
        /// </summary>
        private void StopCmdThread()
        {
            if (_cmdThreadRunning)
            {
                _cmdThreadRunning = false;
                _areCmdThreadTerminated.WaitOne();
            }
        }

        /// <summary>
        /// Polling loop that runs until StopCmdThread clears the flag. Each pass updates status and
        /// then fans the results out to targets, tilt, power, diagnostics, files and scanner, in
        /// that order.
        /// </summary>
        private void CmdWorkThread()
        {
            _cmdThreadRunning = true;
            // This event is never set, so each WaitOne on it acts as a plain sleep with the given
            // timeout.
            var ev = new ManualResetEvent(false);
            var disconnectCounter = 0;

            while (_cmdThreadRunning)
            {
                // While the instrument reports a busy state, each pass is throttled by an extra
                // 500 ms pause before polling.
                if (Instrument.CheckInstrumentBusyState())
                {
                    ev.WaitOne(500);
                }

                try
                {
                    // A failed status update while Connected only logs on the first consecutive
                    // failure. The second consecutive failure switches the state to LinkDown. For
                    // example, fail (log), wait 1 s, fail (LinkDown).
                    if (!Instrument.UpdateStatusInfo())
                    {
                        disconnectCounter++;
                        //firmware may need some time (!updateStatus() will be done every second if something went wrong)
                        if (ConnectionState == ConnectionState.Connected)
                        {
                            if (disconnectCounter == 1)
                            {
                                ErrorLog(Logger.GetMethodName(nameof(CmdWorkThread)), "LinkDown Start");
                            }
                            else
                            {
                                ConnectionState = ConnectionState.LinkDown;
                                ErrorLog(Logger.GetMethodName(nameof(CmdWorkThread)), "LinkDown Execute");
                            }
                        }

                        // Failed polls are retried once a second, and the rest of the pass is
                        // skipped so no stale status is passed on.
                        ev.WaitOne(1000);
                        continue;

                    }

                    // Any successful poll resets the failure count and restores Connected after a
                    // LinkDown.
                    disconnectCounter = 0;
                    if (ConnectionState == ConnectionState.LinkDown)
                    {
                        ConnectionState = ConnectionState.Connected;
                    }

                    TaskInfo taskInfo = null;
                    ScanTaskInfo scanTaskInfo = null;

                    // A negative task id means no task is active, so no task request is made.
                    if (Instrument.GetTaskId() >= 0)
                    {
                        taskInfo = Instrument.RequestCurrentTask();
                    }


                    bool diagnostic = false;
                    bool storage = false;

                    // The SD-card check runs every pass, not only during tasks. Its result tells
                    // the file interface whether SD-card error status flipped on this pass.
                    bool sdCardAccessed = HandleSDCardError();

                    if (taskInfo != null)
                    {
                        // Only scan and image tasks fetch the full scan-task record. Diagnostic,
                        // calibration-report and storage tasks yield just a running flag, and
                        // other types leave all three values unset.
                        switch (taskInfo.TaskType)
                        {
                            case TaskType.scan:
                            case TaskType.image:
                                scanTaskInfo = Instrument.RequestTask(taskInfo.Id);
                                break;
                            case TaskType.diagnostic:
                            case TaskType.calibrationReport:
                                diagnostic = taskInfo.State == InternalState.running;
                                break;

                            case TaskType.storageAction:
                                storage = taskInfo.State == InternalState.running;
                                break;
                        }
                    }

                    // Idle angles are published only when no scan or image task is active.
                    if (scanTaskInfo == null)
                    {
                        IdleAnglesChanged?.Invoke(this, new IdleAnglesEventArgs(Instrument.RequestIdleAngles()));
                    }

                    _ssiTargets?.HandleLaserChange(Instrument.GetLaserActive());

                    // Tilt is read only when someone is subscribed. TiltChanged is still raised
                    // with a null tilt when the tilt interface was not created.
                    if (TiltChanged != null)
                    {
                        LevelTilt tilt = _ssiTilt?.GetTilt();
                        TiltChanged(this, new TiltChangedEventArgs(tilt));
                    }

                    _ssiPower?.FireTSBatteryEvent(Instrument.GetBatteryLevel());

                    _ssiDiagnostics?.UpdateRunState(diagnostic);

                    _ssiInstrumentFiles?.UpdateRunState(storage, sdCardAccessed);

                    _ssiScanner?.HandleScanStateChange(scanTaskInfo);

                    // Compares the stored scan task with the current general task record. Because
                    // _lastTask is assigned scanTaskInfo, a non-scan task is stored as null, and
                    // HandleTaskChange gets the previous and the new scan task.
                    if (!Equals(_lastTask, taskInfo) || (_lastTask != null && taskInfo == null))
                    {
                        // Task has changed
                        var last = _lastTask;
                        _lastTask = scanTaskInfo;
                        _ssiScanner?.HandleTaskChange(last, scanTaskInfo);
                    }

                    // The movement error is raised once per movement: the latch is cleared on the
                    // first report and re-armed only after the flag clears.
                    if (Instrument.GetMovedSinceLastScan())
                    {
                        if (_newMovementError)
                        {
                            _newMovementError = false;
                            _ssiScanner?.FireInstrumentMovedSinceLastScanEvent();
                            OnErrorOccurred(new SensorErrorEventArgs(this, new MovementException(true)));
                        }
                    }
                    else
                    {
                        _newMovementError = true;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from a pass is logged, followed by a one-second pause, and the
                    // loop carries on. Only StopCmdThread ends it.
                    ErrorLog(Logger.GetMethodName(nameof(CmdWorkThread)), e, "");
                    ev.WaitOne(1000);
                }
            }

            // Releases StopCmdThread, which blocks on this event.
            _areCmdThreadTerminated.Set();
        }

        /// <summary>
        /// Classifies exactly four error codes as SD-card errors; every other code, including
        /// NoError, returns false.
        /// </summary>
        private bool IsSDCardError(ErrorType error)
        {
            switch (error)
            {
                case ErrorType.SDCardNotSupported:
                case ErrorType.SDCardMissing:
                case ErrorType.SDCardReadOnly:
                case ErrorType.SDCardFull:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Raises an error event when a changed code is an SD-card error. It returns true only when
        /// the code changed and its SD-card class flipped. Example: NoError to SDCardFull raises
        /// and returns true; SDCardFull to SDCardMissing raises and returns false; SDCardMissing to
        /// NoError returns true without raising; an unchanged code returns false.
        /// </summary>
        private bool HandleSDCardError()
        {
            ErrorType error = Instrument.GetLastError();
            bool isSDCardError = IsSDCardError(error);
            bool wasSDCardError = IsSDCardError(_lastError);
            if (_lastError == error)
            {
                return false;
            }

            if (isSDCardError)
            {
                OnErrorOccurred(new SensorErrorEventArgs(this, XSeriesInstrument.MapToSsiException(error)));
            }

            _lastError = error;
            return isSDCardError != wasSDCardError;
        }

        #region Connect + Disconnect


        /// <summary>
        /// Sensor properties and PPM correction are always available. Every other feature is added
        /// only when TestUserRights succeeds. GetInterface returns the first object of a matching
        /// type, so list order matters if one object implements several interfaces.
        /// </summary>
        private void InitInterfaces()
        {
            _interfaces.Clear();

            bool hasUserRights = TestUserRights();

            _interfaces.Add(new SsiSensorProperties(this, hasUserRights));
            _interfaces.Add(new SsiPpmCorrectionParameter());

            if (!hasUserRights)
            {
                return;
            }

            _interfaces.Add(new SsiWifiConfiguration(this));
            _ssiInstrumentFiles = new SsiInstrumentFiles(this);
            _interfaces.Add(_ssiInstrumentFiles);

            _ssiPower = new SsiPower(this);
            _interfaces.Add(_ssiPower);

            _ssiTargets = new SsiTargets(this);
            _interfaces.Add(_ssiTargets);

            _ssiScanner = new SsiScanner(this);
            _interfaces.Add(_ssiScanner);

            _ssiMeasurement = new SsiMeasurement(this);
            _interfaces.Add(_ssiMeasurement);

            _ssiVision = new SsiVision(this);
            _interfaces.Add(_ssiVision);

            _ssiIdleAngles = new SsiIdleAngles(this);
            _interfaces.Add(_ssiIdleAngles);

            _ssiTilt = new SsiTilt(this);
            _interfaces.Add(_ssiTilt);

            _ssiCalibration = new SsiCalibration(this);
            _interfaces.Add(_ssiCalibration);

            _ssiTiltCompensator = new SsiTiltCompensator(this);
            _interfaces.Add(_ssiTiltCompensator);

            _ssiServo = new SsiServo(this);
            _interfaces.Add(_ssiServo);

            _ssiJoystick = new SsiJoystick(this);
            _interfaces.Add(_ssiJoystick);

            _ssiFace = new SsiFace(this);
            _interfaces.Add(_ssiFace);

            _ssiDiagnostics = new SsiDiagnostics(this);
            _interfaces.Add(_ssiDiagnostics);
        }

        private T GetInterfaceInternal<T>() where T : ISsiInterface
        {
            // Returns the first list entry assignable to T, or the default (null) when none
            // matches.
            return _interfaces.OfType<T>().FirstOrDefault();
        }

        public override T GetInterface<T>()
        {
            // Throws NotConnectedException unless the state is Connected or Disconnecting, so no
            // interface is handed out while connecting or during LinkDown.
            CheckConnection();
            return GetInterfaceInternal<T>();
        }

        public override IEnumerable<InterfaceType> ListSupportedInterfaceTypes()
        {
            return _interfaces.Select(x => x.InterfaceType);
        }

        protected override Logger Logger { get; }

        /// <summary>
        /// Unwraps one level of AggregateException, keeping only its InnerException.
        /// NotSupportedException is turned into OperationNotSupportedException; every other
        /// exception is passed to the base unchanged.
        /// </summary>
        public void LogAndThrowException(string tag, Exception ex, string format, params object[] args)
        {
            if (ex is AggregateException)
            {
                ex = ex.InnerException;
            }

            if (ex is SsiException)
            {
                base.LogAndThrowException(tag, ex, format, args);
            }
            else if (ex is NotSupportedException)
            {
                base.LogAndThrowException(tag, new OperationNotSupportedException(ex.Message), format, args);
            }
            else
            {
                base.LogAndThrowException(tag, ex, format, args);
            }
        }

        public override IEnumerable<DisconnectMode> ListSupportedDisconnectModes()
        {
            yield return DisconnectMode.Normal;
        }

        /// <summary>
        /// TCPIP is the USB-side IP link and TCPIPWifi the wifi link; each has its own parameter
        /// type below.
        /// </summary>
        public override IEnumerable<ConnectionType> ListSupportedConnectionTypes()
        {
            yield return ConnectionType.TCPIP;
            yield return ConnectionType.TCPIPWifi;
        }

        /// <summary>
        /// Each connection type maps to exactly one parameter type; any other type yields an empty
        /// sequence.
        /// </summary>
        public override IEnumerable<ConnectionParameterType> ListSupportedConnectionParameterTypes(ConnectionType connectionType)
        {
            if (connectionType == ConnectionType.TCPIP)
            {
                yield return ConnectionParameterType.IPSettings;
            }
            else if (connectionType == ConnectionType.TCPIPWifi)
            {
                yield return ConnectionParameterType.WifiSettings;
            }
        }

        /// <summary>
        /// Pre-filled parameters: IPSettings gets the USB host and WifiSettings the wifi host, both
        /// with the shared port. Any other parameter type throws System.NotSupportedException.
        /// </summary>
        public override IConnectionParameter CreateConnectionParameter(ConnectionParameterType connectionParameterType)
        {
            switch (connectionParameterType)
            {
                case ConnectionParameterType.IPSettings:
                    return new ConnectionParameterIPSettings
                    {
                        Host = IPUsb,
                        Port = Port
                    };

                case ConnectionParameterType.WifiSettings:
                    return new ConnectionParameterWifiSettings
                    {
                        Host = IPWifi,
                        Port = Port
                    };

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Order matters: the link is set before the status probe, capabilities are read after a
        /// good probe, and interfaces are built before the state becomes Connected, so GetInterface
        /// works as soon as the state flips. The polling thread starts last.
        /// </summary>
        public override void Connect(ConnectionSettings connectionSettings)
        {
            string host;
            int port;

            if (connectionSettings == null)
            {
                throw new ArgumentNullException();
            }

            // Only Connected is rejected, so Connect can be called again from LinkDown,
            // Disconnected or Connecting.
            if (ConnectionState == ConnectionState.Connected)
            {
                throw new AlreadyConnectedException("Instrument is already connected.");
            }

            ConnectionState = ConnectionState.Connecting;

            switch (connectionSettings.ConnectionType)
            {
                case ConnectionType.TCPIP:
                    var ipParam = connectionSettings.GetParameter<IConnectionParameterIPSettings>();
                    host = ipParam.Host;
                    port = ipParam.Port;
                    break;
                case ConnectionType.TCPIPWifi:
                    var wifiParam = connectionSettings.GetParameter<IConnectionParameterWifiSettings>();
                    host = wifiParam.Host;
                    port = wifiParam.Port;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Instrument.SetLinkLayer(host, port);

            // Each failure below resets the state to Disconnected before raising a
            // ConnectionException, so a later Connect is not blocked.
            if (!Instrument.UpdateStatusInfo())
            {
                ConnectionState = ConnectionState.Disconnected;
                LogAndThrowException(Logger.GetMethodName(nameof(Connect)), new ConnectionException("Not Connected", 0), "");
                return;
            }

            if (!Instrument.InitCapabilities())
            {
                ConnectionState = ConnectionState.Disconnected;
                LogAndThrowException(Logger.GetMethodName(nameof(Connect)),
                    new ConnectionException("Capabilities not available", 0), "");
                return;
            }

            // Support for wifi password change serves as the minimum-firmware gate; without it the
            // connection is refused.
            if (!Instrument.Capabilities.IsWifiPasswordChangeSupported)
            {
                ConnectionState = ConnectionState.Disconnected;
                LogAndThrowException(Logger.GetMethodName(nameof(Connect)), new ConnectionException("Firmware is to old", 0), "");
                return;
            }

            InitInterfaces();
            ConnectionState = ConnectionState.Connected;
            StartCmdThread();
        }

        public override void CancelConnect()
        {
            // Same cleanup as Disconnect, but without passing through the Disconnecting state.
            RollBack(false);
        }

        public override void Disconnect()
        {
            Disconnect(DisconnectMode.Normal);
        }

        public override void Disconnect(DisconnectMode disconnectMode)
        {
            // The mode argument is ignored; every disconnect performs the same rollback.
            RollBack(true);
        }

        /// <summary>
        /// The loop is stopped first so it does not poll while state is torn down. Disconnecting
        /// keeps CheckConnection passing, so the servo and measurement cancels can still reach the
        /// instrument. Resetting _lastError to NoError makes a still-present SD-card error report
        /// again on the next connection.
        /// </summary>
        private void RollBack(bool disconnect)
        {
            StopCmdThread();
            if (disconnect)
            {
                ConnectionState = ConnectionState.Disconnecting;
            }

            _ssiServo?.CancelTurnTo();
            _ssiMeasurement?.CancelMeasure();

            _lastError = ErrorType.NoError;
            _lastTask = null;
            _interfaces?.Clear();
            Instrument.Cleanup();

            ConnectionState = ConnectionState.Disconnected;
        }

        #endregion
        #region exceptions and checks

        internal void CheckConnection()
        {
            // Disconnecting is allowed so cleanup calls made during RollBack pass this check.
            if (ConnectionState != ConnectionState.Connected && ConnectionState != ConnectionState.Disconnecting)
            {
                LogAndThrowException(Logger.GetMethodName(nameof(CheckConnection)), new NotConnectedException("No Connection"), "");
            }
        }

        /// <summary>
        /// Refreshes status first so the storage flags are current. forceWritable skips both the
        /// writable check and the free-space limit. Any failing condition is passed to
        /// InternalStorageException as its own flag.
        /// </summary>
        internal void CheckSDCard(bool forceWritable = false)
        {
            Instrument.UpdateStatusInfo();

            bool sdCardNotPresent = !Instrument.StorageIsPresent();
            bool sdCardNotWriteable = !(Instrument.StorageIsWritable() || forceWritable);
            bool fileSysError = Instrument.FileSystem() == FileSystem.notSupported ||
                                Instrument.FileSystem() == FileSystem.undefined;
            bool storageLimit;

            // Free-space floor of 128 MiB (134,217,728 bytes). For example, 100 MiB free without
            // forceWritable sets storageLimit and throws.
            const UInt64 MB128 = 128uL * 1024uL * 1024uL;
            storageLimit = !(forceWritable) && Instrument.SdCardFreeSpace() < MB128;

            if (sdCardNotPresent || sdCardNotWriteable || fileSysError || storageLimit)
            {
                var ex = new InternalStorageException(sdCardNotPresent, sdCardNotWriteable, fileSysError,
                    storageLimit);
                LogAndThrowException(Logger.GetMethodName(nameof(CheckSDCard)), ex, "");
            }
        }

        /// <summary>
        /// Two checks: first the tracked scan task, which counts as busy unless its id is -1 or it
        /// is paused, then the instrument's own busy state. setInstrumentBusy is forwarded
        /// unchanged to InstrumentIsBusy.
        /// </summary>
        public void CheckSensorBusy(bool setInstrumentBusy = false)
        {
            if (_lastTask != null)
            {
                if (_lastTask.Id != -1 && _lastTask.State != InternalState.paused)
                {
                    LogAndThrowException(Logger.GetMethodName(nameof(CheckSensorBusy)), new SensorBusyException(), "");
                }
            }

            if (Instrument.InstrumentIsBusy(setInstrumentBusy))
            {
                LogAndThrowException(Logger.GetMethodName(nameof(CheckSensorBusy)), new SensorBusyException(), "");
            }
        }

        public void ReleaseInstrumentBusy()
        {
            Instrument.ReleaseInstrumentBusy();
        }

        #endregion

        #region file helper methods
        /// <summary>
        /// Looks up the scan record for a task file and reads the panorama stored under that
        /// record's image id.
        /// </summary>
        private ImageInfo FindImageInfoFromTask(string scanRequestProjectName, string fileName)
        {
            ScanInfo scanInfo = FindScanInfoFromTask(scanRequestProjectName, fileName);
            return Instrument.ReadPanoramaFile(scanInfo.ImageId);
        }

        /// <summary>
        /// Drops the last dot and everything after it, then picks the last record whose scan file
        /// path contains "project/name". For example, project "P" and file "s12.a" search for
        /// "P/s12", which also matches longer names that contain that text.
        /// </summary>
        private ScanInfo FindScanInfoFromTask(string scanRequestProjectName, string fileName)
        {
            string scanFileName = fileName;
            int indexOfDot = scanFileName.LastIndexOf(".", StringComparison.Ordinal);
            if (indexOfDot != -1)
            {
                scanFileName = scanFileName.Substring(0, indexOfDot); //cut off the dot and the extension
            }

            return Instrument.ReadFileList().FindLast(si => si.Tzf.File.Contains(scanRequestProjectName + "/" + scanFileName));
        }

        internal PanoramaFileInfo XSeriesFileInfoFromImageInfo(ImageInfo panoramaFileInfo)
        {
            if (string.IsNullOrEmpty(panoramaFileInfo.File))
            {
                return null;
            }

            // The basic feature of the 360 camera serves only as a factory for the
            // capture-parameter objects built below.
            ICameraFeatureBasic interfaceFactory = _ssiVision.GetCamera(CameraInformation.Ladybug5_360).GetFeature<ICameraFeatureBasic>(CameraFeatureType.Basic);

            var captureParameters = new List<ICaptureParameter>();

            var isHdr = panoramaFileInfo.ColorMode == ColorMode.HDR;

            SplitFileAndPathName(panoramaFileInfo.File, out string fileName, out string filePath, out string fileExtension);

            // A file name that is not a number leaves correspondingScanId at 0, because TryParse
            // sets its out value to 0 on failure.
            int.TryParse(fileName, out var correspondingScanId);

            // Image counts of 15, 20 and 30 map to their mosaic layouts. Any other count keeps the
            // 15-picture layout, while NumberOfCaptures still reports the raw count.
            var overlap = NumberOfMosaicImages._6Pos_15Pics;
            var numberOfCaptures = panoramaFileInfo.ImageCount;
            switch (numberOfCaptures)
            {
                case 15:
                    overlap = NumberOfMosaicImages._6Pos_15Pics;
                    break;
                case 20:
                    overlap = NumberOfMosaicImages._8_Pos_20Pics;
                    break;
                case 30:
                    overlap = NumberOfMosaicImages._12_Pos_30Pics;
                    break;
            }

            var dynamicRange = (ICaptureParameterDynamicRange)interfaceFactory.CreateCaptureParameter(CaptureParameterType.DynamicRange);
            dynamicRange.DynamicRange = isHdr ? DynamicRange.HDR : DynamicRange.StandardDynamicRange;
            captureParameters.Add(dynamicRange);

            var mosaicOverlap = (ICaptureParameterPanoramaOverlap)interfaceFactory.CreateCaptureParameter(CaptureParameterType.Overlap);
            // The mosaic layout enum is converted back to the integer overlap key through the
            // reverse lookup of the mapping table.
            mosaicOverlap.Overlap = MappingTable<OverlapMap, int, NumberOfMosaicImages>.Map.MapValueToKey(overlap);
            captureParameters.Add(mosaicOverlap);

            var whiteBalance = (ICaptureParameterWhiteBalance)interfaceFactory.CreateCaptureParameter(CaptureParameterType.WhiteBalance);
            whiteBalance.WhiteBalanceType =
                MappingTable<WhiteBalanceMap, WhiteBalanceType, WhiteBalanceMode>.Map.MapValueToKey(panoramaFileInfo.WhiteBalanceMode);
            captureParameters.Add(whiteBalance);

            // The thumbnail lambda captures the panorama id and contacts the instrument only when
            // it is called, with the caller's index.
            return new PanoramaFileInfo
            {
                Path = filePath,
                Name = fileName + "." + fileExtension,
                Size = (uint)panoramaFileInfo.FileSize,
                PanoramaId = panoramaFileInfo.Id,
                CorrespondingScanId = correspondingScanId,
                NumberOfCaptures = numberOfCaptures,
                PanoramaParameter = captureParameters,
                ThumbnailFunction =
                    i => Instrument.RequestPanoramaThumbnail(panoramaFileInfo.Id, i)
            };
        }

        /// <summary>
        /// Scan files whose name contains an underscore are classified as area scans, all others
        /// as full-dome scans.
        /// </summary>
        internal ScanFileInfo XSeriesFileInfoFromScanInfo(ScanInfo instrFileInfo)
        {
            // Returns null for a missing record or an empty scan file path, so callers such as
            // ReadFileListInternal may add null entries.
            if (instrFileInfo == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(instrFileInfo.Tzf.File))
            {
                return null;
            }

            SplitFileAndPathName(instrFileInfo.Tzf.File, out string fileName, out string filePath, out string fileExtension);
            // Colour is on whenever the image colour mode is not OFF. The remaining numeric
            // arguments are fixed constants, because the record carries no values for them.
            IScanParameter scanParameters = _ssiScanner.CreateScanParameterInternal(
                filePath,
                instrFileInfo.ImageInfo.ColorMode != ColorMode.OFF,
                instrFileInfo.ScanMode,
                0,
                0,
                instrFileInfo.FastMode,
                -1d,
                0d,
                -1d,
                0d,
                fileName.Contains("_") ? ScanType.AreaScan : ScanType.FullDome);

            // Preview and thumbnail are fetched lazily by scan id when the functions are called.
            return new ScanFileInfo
            {
                Path = filePath,
                Name = fileName + "." + fileExtension,
                Size = (uint)instrFileInfo.Tzf.FileSize,
                ScanUuid = instrFileInfo.ScanUUID,
                InstrumentLeveled = instrFileInfo.LevelingStatus == LevelingStatus.ok,
                AtmosphereCorrectionInPPM = instrFileInfo.PPM,
                Locked = instrFileInfo.LockedScan,
                NumberOfPoints = instrFileInfo.Tzf.NumberOfPoints,
                ScanParameter =scanParameters,
                PreviewImageFunction = () => Instrument.RequestScanPreview(instrFileInfo.Id),
                ThumbnailFunction = () => Instrument.RequestScanThumbnail(instrFileInfo.Id)
            };
        }

        /// <summary>
        /// Splits at the last slash and then at the last dot of the name. Example: "a/b/c.d.e"
        /// gives path "a/b", name "c.d", extension "e". Without a slash the path is empty; without
        /// a dot the extension is empty.
        /// </summary>
        private static void SplitFileAndPathName(string fullPath, out string fileName, out string filePath, out string extension)
        {
            int i = fullPath.LastIndexOf("/", StringComparison.Ordinal);
            if (i == -1)
            {
                fileName = fullPath;
                filePath = "";
            }
            else
            {
                filePath = fullPath.Substring(0, i);
                fileName = fullPath.Substring(i + 1, fullPath.Length - i - 1);
            }

            extension = "";
            int j = fileName.LastIndexOf(".", StringComparison.Ordinal);
            if (j != -1)
            {
                extension = fileName.Substring(j + 1, fileName.Length - j - 1);
                fileName = fileName.Substring(0, j);
            }
        }

        public FileInfo CreateFileFromTask(ScanTaskInfo lastTask)
        {
            // TaskType is lifted to nullable by ?., so this effectively checks that lastTask is
            // not null. Types other than scan and image return null.
            if (lastTask?.TaskType != null)
            {
                switch (lastTask.TaskType)
                {
                    case TaskType.scan:
                        ScanInfo scanInfo = FindScanInfoFromTask(lastTask.ScanRequest.ProjectName, lastTask.File);
                        if (scanInfo != null)
                        {
                            // The colour mode from the scan request overrides the stored one
                            // before conversion, so the colour flag follows the request. A scan
                            // that cannot be found leads to a null result.
                            scanInfo.ImageInfo.ColorMode = lastTask.ScanRequest.ColorMode;
                        }
                        return XSeriesFileInfoFromScanInfo(scanInfo);

                    case TaskType.image:
                        ImageInfo panoramaFileInfo = FindImageInfoFromTask(lastTask.ScanRequest.ProjectName, lastTask.File);
                        return XSeriesFileInfoFromImageInfo(panoramaFileInfo);
                }
            }
            return null;
        }
        #endregion

        #region file methods

        internal IEnumerable<Info> InitialReadFileListInternal()
        {
            // Returns a copy of the file list, so callers can change it without affecting the list
            // the instrument returned.
            return new List<Info>(Instrument.ReadFileList());
        }

        /// <summary>
        /// With a null folder, returns only folders: projects from the project list, plus one
        /// folder for each scan path not already present, with file lists and byte sizes summed.
        /// With a folder, returns the scan files whose path equals the folder name exactly, each
        /// followed by its panorama when colour is on.
        /// </summary>
        internal IEnumerable<FileInfo> ReadFileListInternal(
            IFolderInfo currentFolder,
            // Can be nulled depending on the preconditions of task currently executing
            Action<int, IFileInfo> onReadFileListProgress)
        {
            var list = new List<FileInfo>();

            //Add Projects, when retrieve root folder
            if (currentFolder == null)
            {
                // Projects come first, so scans in a known project join that folder rather than
                // creating a new one.
                foreach (ProjectInfo projectInfo in Instrument.ReadProjectList())
                {
                    var folderInfo = new FolderInfo()
                    {
                        Name = projectInfo.ProjectName,
                        ProjectUuid = projectInfo.ProjectUUID,
                        NextProjectScanID = projectInfo.NextProjectScanID,
                        ProjectImageFunction = () => Instrument.RequestProjectImage(projectInfo.ProjectName),
                        FilesInside = new List<string>(),
                        Size = 0,
                        Path = string.Empty
                    };
                    list.Add(folderInfo);
                }
            }

            foreach (ScanInfo scanInfo in Instrument.ReadFileList())
            {
                SplitFileAndPathName(scanInfo.Tzf.File, out string fileName, out string filePath, out string extention);

                // sub-folder
                if (currentFolder != null)
                {
                    if (string.Compare(currentFolder.Name, filePath, StringComparison.Ordinal) == 0)
                    {
                        // Add a ScanFileInfo object
                        ScanFileInfo file = XSeriesFileInfoFromScanInfo(scanInfo);
                        list.Add(file);
                        // Files are reported as they are added; the first progress argument is
                        // always 0.
                        onReadFileListProgress?.Invoke(0, file);

                        // Add a PanoramaFileInfo object if present
                        ImageInfo panorama = scanInfo.ImageInfo;
                        if (panorama != null && panorama.ColorMode != ColorMode.OFF)
                        {
                            PanoramaFileInfo panoramaFileInfo = XSeriesFileInfoFromImageInfo(panorama);
                            if (panoramaFileInfo != null)
                            {
                                list.Add(panoramaFileInfo);
                                onReadFileListProgress?.Invoke(0, panoramaFileInfo);
                            }
                        }
                    }
                }

                // root folder / projects folder
                if (currentFolder == null)
                {
                    // SingleOrDefault throws InvalidOperationException if two entries share the
                    // same name.
                    FolderInfo folder = list.SingleOrDefault(f => string.Compare(f.Name, filePath, StringComparison.Ordinal) == 0)
                        as FolderInfo;

                    if (folder == null)
                    {
                        ProjectInfo projectInfo;
                        var newFolder = new FolderInfo
                        {
                            Name = filePath,
                            ProjectImageFunction = () => Instrument.RequestProjectImage(filePath),
                            FilesInside = new[] { scanInfo.Tzf.File },
                            Size = (uint)scanInfo.Tzf.FileSize
                        };

                        // Folder size adds the panorama bytes only when colour is on. Example: a
                        // 10-byte scan plus a 20-byte scan with a 5-byte panorama sum to 35.
                        if (scanInfo.ImageInfo.ColorMode != ColorMode.OFF)
                        {
                            newFolder.Size += (uint)scanInfo.ImageInfo.FileSize;
                            newFolder.FilesInside = newFolder.FilesInside.Concat(new[] { scanInfo.ImageInfo.File });
                        }

                        // Folders created from scan paths fetch their project record so the UUID
                        // and next scan id are filled like the listed projects.
                        projectInfo = Instrument.RequestProject(filePath);
                        newFolder.NextProjectScanID = projectInfo.NextProjectScanID;
                        newFolder.ProjectUuid = projectInfo.ProjectUUID;

                        list.Add(newFolder);
                    }
                    else
                    {
                        folder.FilesInside = folder.FilesInside.Concat(new[] { scanInfo.Tzf.File });
                        folder.Size += (uint)scanInfo.Tzf.FileSize;

                        if (scanInfo.ImageInfo.ColorMode != ColorMode.OFF)
                        {
                            folder.Size += (uint)scanInfo.ImageInfo.FileSize;
                            folder.FilesInside = folder.FilesInside.Concat(new[] { scanInfo.ImageInfo.File });
                        }
                    }
                }
            }

            // Folders are reported only after the loop, once their sizes and file lists are
            // complete.
            foreach (FileInfo file in list)
            {
                if (file is IFolderInfo folder)
                {
                    onReadFileListProgress?.Invoke(0, folder);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Two phases that poll every 500 ms: the first waits until the given task becomes current,
        /// the second until it stops being current. Both end early once the state leaves Connected,
        /// including LinkDown.
        /// </summary>
        public void WaitForTask(int taskInfoId)
        {
            while (taskInfoId != Instrument.GetTaskId() && ConnectionState == ConnectionState.Connected)
            {
                Task.Delay(500).Wait();
            }

            while (taskInfoId == Instrument.GetTaskId() && ConnectionState == ConnectionState.Connected)
            {
                Task.Delay(500).Wait();
            }
        }

        /// <summary>
        /// Does nothing unless the item is a folder. Otherwise downloads each project scan file to
        /// destFolderPath/name and then its panorama when colour is on, one file at a time. The
        /// cancellation token goes to every download.
        /// </summary>
        public void DownloadProject(string destFolderPath, IFileInfo srcFileInfo, CancellationToken token, Action<int, IFileInfo> onFileDownloadProgress)
        {
            if (!(srcFileInfo is IFolderInfo folderInfo))
            {
                return;
            }

            foreach (ProjectScanInfo scanInfo in Instrument.ReadProjectFileList(folderInfo.Name))
            {
                SplitFileAndPathName(scanInfo.Tzf.File, out string fileName, out string filePath, out string extension);
                var scanFile = new DriverCommon.Interfaces.Files.FileInfo
                {
                    Path = filePath,
                    Name = fileName + "." + extension,
                    Size = (uint)scanInfo.Tzf.FileSize
                };

                Instrument.DownloadFile(destFolderPath + "/" + scanFile.Name, scanFile.Path, scanFile.Name, scanFile.Size, token,
                    progress => { onFileDownloadProgress(progress, scanFile); });

                ImageInfo panoInfo = Instrument.ReadPanoramaFile(scanInfo.ImageId);

                if (panoInfo != null && panoInfo.ColorMode != ColorMode.OFF)
                {
                    SplitFileAndPathName(panoInfo.File, out fileName, out filePath, out extension);
                    var panoramaFile = new DriverCommon.Interfaces.Files.FileInfo
                    {
                        Path = filePath,
                        Name = fileName + "." + extension,
                        Size = (uint)panoInfo.FileSize
                    };

                    Instrument.DownloadFile(destFolderPath + "/" + panoramaFile.Name, panoramaFile.Path, panoramaFile.Name, panoramaFile.Size, token,
                        progress => { onFileDownloadProgress(progress, panoramaFile); });
                }
            }
        }

        #endregion
    }
}
