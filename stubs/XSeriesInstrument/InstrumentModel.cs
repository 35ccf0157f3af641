// Stand-in for the X-Series scanning total station: the state the instrument keeps (pointing,
// leveling, battery, storage with projects, scans and files, scan configuration, Wi-Fi) and the
// tasks it runs. A task goes from initializing through running to idle; scans run faster than on
// the real instrument by the speed factor.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Newtonsoft.Json;

namespace XSeriesInstrumentStandIn
{
    /// <summary>Refusal of a request; the service answers with the status code and the message.</summary>
    internal sealed class InstrumentRefusal : Exception
    {
        public InstrumentRefusal(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }

    internal sealed class InstrumentTask
    {
        public int Id;
        public TaskType Type;
        public InternalState State = InternalState.initializing;
        public DateTime PhaseStart;
        public double RunSeconds;
        public double RunDone;
        public double Percentage;
        public string File;
        public ScanConfigurationInfo ScanRequest;
        public DateTime CreationTime;
        public Action Complete;
    }

    internal sealed class InstrumentModel
    {
        private const double InitializingSeconds = 1.0;
        private const double LevelingRange = 5.0 * Math.PI / 180.0;
        private const double MaxSpeed = Math.PI / 180 * 54; // rad/s
        private const long TotalStorage = 32L * 1024 * 1024 * 1024;

        private readonly double _speed;
        private readonly Dictionary<int, InstrumentTask> _tasks = new Dictionary<int, InstrumentTask>();
        private readonly List<ErrorInfo> _errors = new List<ErrorInfo>();
        private readonly List<ProjectInfo> _projects = new List<ProjectInfo>();
        private readonly Dictionary<Guid, int> _nextAreaScanIds = new Dictionary<Guid, int>();
        private readonly List<ScanInfo> _scans = new List<ScanInfo>();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly Dictionary<ScanType, ScanConfigurationInfo> _configurations = new Dictionary<ScanType, ScanConfigurationInfo>();
        private readonly StatusLights _statusLights = new StatusLights { LevelGuideMode = Status.on, StatusLightsMode = Status.on };
        private readonly LevelingInfo _leveling = new LevelingInfo
        {
            CompensatorStatus = Status.on, LevelingStatus = LevelingStatus.ok, Sighting = 0.0002, Trunnion = -0.0001
        };

        private InstrumentTask _current;
        private int _nextTaskId = 1, _nextProjectId = 1, _nextScanId = 1, _nextImageId = 1, _nextMeasurementId = 1;
        private ScanType _activeScanType = ScanType.FullDome;
        private MeasurementInfo _lastMeasurement;
        private string _diagnostic, _calibrationReport;
        private DateTime? _fieldCalibrationTime;
        private double _ha, _va = Math.PI / 2, _hSpeed, _vSpeed;
        private DateTime _motionStart = DateTime.UtcNow;
        private bool _laser, _storagePresent = true;
        private WifiInfo _wifi;

        public InstrumentModel(string model, string packageVersion, double speed)
        {
            _speed = speed;
            Hardware = new HardwareInfo
            {
                BrandString = "Brimeto",
                ModelString = "Brimeto " + model,
                InstrumentName = model + " stand-in",
                InstrumentSerialNumber = model.Substring(1) + "012345",
                InstrumentCompleteSerialNumber = "SN-" + model + "-012345",
                InstrumentModelNumber = model + "-100",
                ProductionNumber = "P-2024-001",
                ScanHeadID = "SH-77",
                PackageVersion = new Version(packageVersion),
                FirmwareVersion = new Version(packageVersion)
            };
            _wifi = new WifiInfo
            {
                SSID = model + "-012345", Channel = 6, CurrentChannel = 6, Key = "brimeto-" + model, IsFactoryKey = true,
                RegionCode = "DE", SecurityMode = SecurityMode.wpa2_psk, WifiBand = WifiBand.both
            };
            ScanModes = new List<ScanModesInfo>
            {
                Mode(ScanMode.STD_L0, 5000000, 0.012, 70),
                Mode(ScanMode.STD_L1, 20000000, 0.006, 180),
                Mode(ScanMode.STD_L2, 80000000, 0.003, 420),
                Mode(ScanMode.STD_L3, 320000000, 0.0015, 1020),
                Mode(ScanMode.HS_L1, 10000000, 0.009, 90),
                Mode(ScanMode.HS_L2, 40000000, 0.0045, 210),
                Mode(ScanMode.HS_L3, 160000000, 0.0022, 510),
                Mode(ScanMode.HS_L4, 640000000, 0.0011, 1500)
            };
            if (model == "X9")
            {
                ScanModes.Add(Mode(ScanMode.HSP_L1, 60000000, 0.004, 300));
                ScanModes.Add(Mode(ScanMode.HSP_L2, 240000000, 0.002, 720));
            }
        }

        public object Lock { get; } = new object();
        public HardwareInfo Hardware { get; }
        public List<ScanModesInfo> ScanModes { get; }
        /// <summary>
        /// The level stays at 87 unless something sets it; nothing in this stub drains it, whereas
        /// a real battery runs down with use.
        /// </summary>
        public int BatteryLevel { get; set; } = 87;

        private static ScanModesInfo Mode(ScanMode mode, long points, double spacing, long seconds)
        {
            return new ScanModesInfo
            {
                ScanMode = mode, NbPoints = points, Spacing = spacing, ScanTime = seconds, EdmFrequency = 500000,
                AreaScanTime = new AreaScanTime { AcquisitionTime = seconds / 2, ConstantTime = 20 }
            };
        }

        #region tasks

        /// <summary>Moves the current task on to the state it has reached by now.</summary>
        public void Tick()
        {
            var now = DateTime.UtcNow;
            while (_current != null)
            {
                var task = _current;
                if (task.State == InternalState.initializing && (now - task.PhaseStart).TotalSeconds >= InitializingSeconds)
                {
                    task.State = InternalState.running;
                    task.PhaseStart = task.PhaseStart.AddSeconds(InitializingSeconds);
                }

                if (task.State != InternalState.running)
                {
                    return;
                }

                var done = task.RunDone + (now - task.PhaseStart).TotalSeconds;
                if (done < task.RunSeconds)
                {
                    task.Percentage = done / task.RunSeconds;
                    return;
                }

                task.Percentage = 1;
                task.State = InternalState.idle;
                _current = null;
                task.Complete?.Invoke();
            }
        }

        private InstrumentTask StartTask(TaskType type, double runSeconds, Action complete, ScanConfigurationInfo request = null, string file = null)
        {
            if (_current != null)
            {
                throw new InstrumentRefusal(409, "Task " + _current.Id + " (" + _current.Type + ") is running.");
            }

            var task = new InstrumentTask
            {
                Id = _nextTaskId++, Type = type, RunSeconds = runSeconds, Complete = complete, ScanRequest = request,
                File = file, PhaseStart = DateTime.UtcNow, CreationTime = DateTime.UtcNow
            };
            _tasks[task.Id] = task;
            _current = task;
            return task;
        }

        public int CurrentTaskId => _current?.Id ?? -1;

        public ScanTaskInfo TaskInfo(int id)
        {
            if (!_tasks.TryGetValue(id, out var task))
            {
                return null;
            }

            return new ScanTaskInfo
            {
                Id = task.Id, State = task.State, TaskType = task.Type, File = task.File, Percentage = task.Percentage,
                ScanRequest = task.ScanRequest
            };
        }

        public void SuspendTask(int id)
        {
            var task = RunningTask(id);
            if (task.Type != TaskType.scan || task.State != InternalState.running)
            {
                throw new InstrumentRefusal(409, "Only a running scan can be suspended.");
            }

            task.RunDone += (DateTime.UtcNow - task.PhaseStart).TotalSeconds;
            task.State = InternalState.paused;
        }

        public void ResumeTask(int id)
        {
            var task = RunningTask(id);
            if (task.State != InternalState.paused)
            {
                throw new InstrumentRefusal(409, "The task is not paused.");
            }

            task.PhaseStart = DateTime.UtcNow;
            task.State = InternalState.running;
        }

        /// <summary>A stopped task ends without its result.</summary>
        public void StopTask(int id)
        {
            var task = RunningTask(id);
            task.State = InternalState.idle;
            _current = null;
        }

        private InstrumentTask RunningTask(int id)
        {
            if (_current == null || _current.Id != id)
            {
                throw new InstrumentRefusal(404, "Task " + id + " is not running.");
            }

            return _current;
        }

        private void AddError(ErrorType type, string description)
        {
            _errors.Add(new ErrorInfo { Type = type, Description = description, ErrorLevel = "error" });
        }

        public List<ErrorInfo> Errors => _errors.ToList();

        public void DeleteError(int index)
        {
            if (index < 0 || index >= _errors.Count)
            {
                throw new InstrumentRefusal(404, "No error " + index + ".");
            }

            _errors.RemoveAt(index);
        }

        #endregion

        #region status, pointing, leveling

        public StatusInfo StatusInfo()
        {
            return new StatusInfo
            {
                BatteryLevel = BatteryLevel,
                CurrentTaskID = CurrentTaskId,
                ErrorList = _errors.ToArray(),
                InstrumentMovedSinceLastScan = false,
                LaserPointerState = new LaserInfo { LaserEnabled = _laser },
                Leveling = Copy(_leveling),
                StorageInfo = Storage(),
                WifiConfiguration = Copy(_wifi)
            };
        }

        private HardwareStorageInfo Storage()
        {
            var used = _files.Values.Sum(f => (long)f.Length);
            return new HardwareStorageInfo
            {
                IsPresent = _storagePresent,
                IsReadOnly = false,
                Filesystem = _storagePresent ? FileSystem.exFAT : FileSystem.undefined,
                TotalSize = _storagePresent ? TotalStorage : 0,
                AvailableSize = _storagePresent ? TotalStorage - used : 0
            };
        }

        /// <summary>Taking the card out raises the card error; putting it back clears it.</summary>
        public void SetStoragePresent(bool present)
        {
            _storagePresent = present;
            _errors.RemoveAll(e => e.Type == ErrorType.SDCardMissing);
            if (!present)
            {
                AddError(ErrorType.SDCardMissing, "No SD card present.");
            }
        }

        private void CheckStorage()
        {
            if (!_storagePresent)
            {
                throw new InstrumentRefusal(409, "No SD card present.");
            }
        }

        /// <summary>Moving the instrument changes its tilt; it counts as levelled again after a leveling task.</summary>
        public void SetTilt(double trunnion, double sighting)
        {
            _leveling.Trunnion = trunnion;
            _leveling.Sighting = sighting;
            _leveling.LevelingStatus = LevelingStatus.warning;
            _leveling.CompensatorStatus = Status.off;
        }

        public PointingInfo Pointing()
        {
            var seconds = (DateTime.UtcNow - _motionStart).TotalSeconds;
            _motionStart = DateTime.UtcNow;
            _ha = Normalize(_ha + _hSpeed * seconds);
            _va = Math.Max(0.0012, Math.Min(2 * Math.PI - 0.0012, _va + _vSpeed * seconds));
            return new PointingInfo { HA = _ha, VA = _va, LaserEnabled = _laser };
        }

        private static double Normalize(double angle)
        {
            angle %= 2 * Math.PI;
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        /// <summary>The instrument is there at once; a laser that was on before the turn comes back on.</summary>
        public void TurnTo(PointingInfo target)
        {
            StopServo();
            _ha = Normalize(target.HA);
            _va = target.VA;
            _laser = target.LaserEnabled;
        }

        public void StopServo()
        {
            Pointing();
            _hSpeed = _vSpeed = 0;
        }

        /// <summary>Speeds come normalised to twice the maximum speed.</summary>
        public void Joystick(JoystickMoveRequest request)
        {
            if (request.MotionType != MotionType.speed)
            {
                throw new InstrumentRefusal(400, "Only speed motion is supported.");
            }

            Pointing();
            _hSpeed = request.HSpeed * 2 * MaxSpeed;
            _vSpeed = request.VSpeed * 2 * MaxSpeed;
        }

        public void SetLaser(bool enabled)
        {
            _laser = enabled;
        }

        public StatusLights StatusLights => Copy(_statusLights);

        public void SetStatusLights(StatusLights lights)
        {
            _statusLights.LevelGuideMode = lights.LevelGuideMode;
            _statusLights.StatusLightsMode = lights.StatusLightsMode;
        }

        #endregion

        #region measurement, calibration, diagnostic

        /// <summary>
        /// Turns to the direction and measures; a ray into the sky records NoDistance instead of a
        /// measurement.
        /// </summary>
        public MeasurementTaskRequest StartMeasurement(PointingInfo direction)
        {
            var task = StartTask(TaskType.singleMeasurement, 1.5, () =>
            {
                var distance = Scene.Distance(direction.HA, direction.VA);
                if (double.IsNaN(distance))
                {
                    AddError(ErrorType.NoDistance, "No distance acquired during single shot.");
                    return;
                }

                _lastMeasurement = new MeasurementInfo
                {
                    Id = _nextMeasurementId++, HA = direction.HA, VA = direction.VA, Distance = distance,
                    Leveling = Copy(_leveling), Luminance = Scene.Intensity(distance)
                };
            });
            TurnTo(new PointingInfo { HA = direction.HA, VA = direction.VA, LaserEnabled = _laser });
            return new MeasurementTaskRequest { Id = task.Id, MeasurementRequest = direction, State = task.State, Type = task.Type };
        }

        public MeasurementInfo LastMeasurement => _lastMeasurement;

        /// <summary>Levels the instrument when its tilt is within the compensator range.</summary>
        public TaskInfo Level()
        {
            var task = StartTask(TaskType.leveling, 2, () =>
            {
                if (Math.Sqrt(_leveling.Trunnion * _leveling.Trunnion + _leveling.Sighting * _leveling.Sighting) > LevelingRange)
                {
                    _leveling.LevelingStatus = LevelingStatus.error;
                    AddError(ErrorType.LevelingOutOfRange, "The scanner level is out of range.");
                    return;
                }

                _leveling.LevelingStatus = LevelingStatus.ok;
                _leveling.CompensatorStatus = Status.on;
            });
            return TaskInfo(task.Id);
        }

        public TaskInfo FieldCalibration(ScanMode scanMode)
        {
            var task = StartTask(TaskType.fieldCalibration, 2, () =>
            {
                if (_leveling.LevelingStatus != LevelingStatus.ok)
                {
                    AddError(ErrorType.FieldCalibrationError, "Field calibration needs a levelled instrument.");
                    return;
                }

                _fieldCalibrationTime = DateTime.UtcNow;
            });
            return TaskInfo(task.Id);
        }

        public DiagnosticRequest Diagnostic()
        {
            var task = StartTask(TaskType.diagnostic, 2.5, () => _diagnostic = JsonConvert.SerializeObject(Report("diagnostic")));
            return new DiagnosticRequest { Id = task.Id, State = task.State, TaskType = task.Type, CreationTime = task.CreationTime };
        }

        public CalibrationReportRequest CalibrationReport()
        {
            var task = StartTask(TaskType.calibrationReport, 2.5, () => _calibrationReport = JsonConvert.SerializeObject(Report("calibration")));
            return new CalibrationReportRequest { Id = task.Id, State = task.State, TaskType = task.Type, CreationTime = task.CreationTime };
        }

        public string DiagnosticText => _diagnostic;
        public string CalibrationReportText => _calibrationReport;

        private Diagnostic Report(string subsystem)
        {
            var tilt = Math.Sqrt(_leveling.Trunnion * _leveling.Trunnion + _leveling.Sighting * _leveling.Sighting);
            var storage = Storage();
            Diagnostic Test(string key, string name, bool ok, object value) => new Diagnostic
            {
                Subsystem = subsystem, TestKey = key, TestName = name, TestStatus = ok ? "passed" : "failed",
                LevelID = ok ? "0" : "2", Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
            };
            return new Diagnostic
            {
                Subsystem = subsystem, TestKey = subsystem, TestName = Hardware.ModelString + " " + subsystem,
                AddInfo = Hardware.InstrumentSerialNumber + " " + Hardware.PackageVersion,
                TestStatus = "done",
                Content = new[]
                {
                    Test("battery", "Battery level", BatteryLevel > 10, BatteryLevel),
                    Test("storage", "SD card free space", storage.IsPresent, storage.AvailableSize),
                    Test("tilt", "Tilt [rad]", tilt <= LevelingRange, tilt),
                    Test("compensator", "Compensator", _leveling.CompensatorStatus == Status.on, _leveling.CompensatorStatus),
                    Test("fieldCalibration", "Last field calibration", _fieldCalibrationTime != null, _fieldCalibrationTime?.ToString("o") ?? "never")
                }
            };
        }

        #endregion

        #region scan configuration, scans, projects, files

        /// <summary>
        /// The configuration kept for the scan type (the active one for unknown), with the next scan
        /// ids of its project.
        /// </summary>
        public ScanConfigurationInfo Configuration(ScanType scanType)
        {
            if (scanType == ScanType.unknown)
            {
                scanType = _activeScanType;
            }

            if (!_configurations.TryGetValue(scanType, out var stored))
            {
                stored = new ScanConfigurationInfo
                {
                    AutoLeveling = true, ColorMode = ColorMode.OFF, ColorNbPosition = 6, ProjectName = "ScanData",
                    ProjectUUID = Guid.NewGuid(), ScanMode = ScanMode.STD_L1, WhiteBalanceMode = WhiteBalanceMode.mode_1,
                    LevelingMethod = LevelingMethod.coarse, ScanType = scanType, StartHa = -1, StartVa = -1
                };
                _configurations[scanType] = stored;
            }

            var configuration = Copy(stored);
            var project = Project(configuration.ProjectName);
            configuration.NextProjectScanID = project?.NextProjectScanID ?? 1;
            configuration.NextProjectAreaScanID = scanType == ScanType.AreaScan
                ? (project != null && _nextAreaScanIds.TryGetValue(project.ProjectUUID, out var area) ? area : 1)
                : 0;
            return configuration;
        }

        public void SetConfiguration(ScanConfigurationInfo configuration)
        {
            CheckConfiguration(configuration);
            _activeScanType = configuration.ScanType;
            _configurations[configuration.ScanType] = Copy(configuration);
        }

        private void CheckConfiguration(ScanConfigurationInfo configuration)
        {
            if (configuration.ScanType == ScanType.unknown)
            {
                configuration.ScanType = ScanType.FullDome;
            }

            if (ScanModes.All(m => m.ScanMode != configuration.ScanMode))
            {
                throw new InstrumentRefusal(400, "Scan mode " + configuration.ScanMode + " is not available.");
            }

            if (configuration.ScanType == ScanType.AreaScan && Hardware.PackageVersion < new Version(2, 5, 0, 0))
            {
                throw new InstrumentRefusal(400, "Area scans need firmware 2.5.0.0.");
            }
        }

        /// <summary>
        /// Scans the configured frame into the project; a colour scan is followed by the panorama
        /// task. The finished scan appears in the file list and advances the project's scan id.
        /// </summary>
        public ScanTaskInfo StartScan(ScanConfigurationInfo request)
        {
            CheckConfiguration(request);
            CheckStorage();
            var project = Project(request.ProjectName) ?? CreateProject(new ProjectInfo { ProjectName = request.ProjectName, ProjectUUID = request.ProjectUUID });
            var mode = ScanModes.First(m => m.ScanMode == request.ScanMode);
            var area = request.ScanType == ScanType.AreaScan;
            _nextAreaScanIds.TryGetValue(project.ProjectUUID, out var areaId);
            var name = area ? project.NextProjectScanID + "_" + Math.Max(1, areaId) : project.NextProjectScanID.ToString();
            var seconds = request.FastMode ? 70 : area ? mode.AreaScanTime.ConstantTime + mode.AreaScanTime.AcquisitionTime * request.DeltaHa / Math.PI : mode.ScanTime;
            var task = StartTask(TaskType.scan, seconds / _speed, () => FinishScan(request, project, mode, name), request, name + ".tzf");
            return TaskInfo(task.Id);
        }

        private void FinishScan(ScanConfigurationInfo request, ProjectInfo project, ScanModesInfo mode, string name)
        {
            var area = request.ScanType == ScanType.AreaScan;
            var startHa = area ? request.StartHa : 0;
            var deltaHa = area ? request.DeltaHa : 2 * Math.PI;
            var startVa = area ? request.StartVa : 0.0012;
            var deltaVa = area ? request.DeltaVa : Math.PI - 0.0012;
            // The point file holds one point in 10,000 of the mode's count, spread over the frame.
            var rows = Math.Max(4, (int)(Math.Sqrt(mode.NbPoints / 20000.0) * deltaVa / Math.PI));
            var columns = Math.Max(4, (int)(2 * Math.Sqrt(mode.NbPoints / 20000.0) * deltaHa / (2 * Math.PI)));
            var (content, points) = Scene.Scan(startHa, deltaHa, startVa, deltaVa, rows, columns);
            var tzf = project.ProjectName + "/" + name + ".tzf";
            _files[tzf] = content;
            var color = request.ColorMode == ColorMode.ON || request.ColorMode == ColorMode.HDR;
            var id = _nextScanId++;
            var scan = new ScanInfo
            {
                Id = id, ScanUUID = Guid.NewGuid(), ScanMode = request.ScanMode, FastMode = request.FastMode,
                PPM = request.PPM, LevelingStatus = _leveling.LevelingStatus, TzfId = id,
                Tzf = new ScanInfo.TzfInfo { Id = id, File = tzf, FileSize = (ulong)content.Length, NumberOfPoints = points },
                ImageId = color ? _nextImageId++ : 0,
                ImageInfo = new ImageInfo { ColorMode = color ? request.ColorMode : ColorMode.OFF }
            };
            _scans.Add(scan);
            if (area)
            {
                _nextAreaScanIds[project.ProjectUUID] = Math.Max(1, _nextAreaScanIds.GetValueOrDefault(project.ProjectUUID)) + 1;
            }
            else
            {
                project.NextProjectScanID++;
                _nextAreaScanIds[project.ProjectUUID] = 1;
            }

            if (!color)
            {
                return;
            }

            var images = request.ColorNbPosition == 12 ? 30 : request.ColorNbPosition == 8 ? 20 : 15;
            var seconds = images * 4 * (request.ColorMode == ColorMode.HDR ? 3 : 1);
            StartTask(TaskType.image, seconds / _speed, () =>
            {
                var file = project.ProjectName + "/" + name + ".bmp";
                _files[file] = Scene.Panorama(256, 128);
                scan.ImageInfo = new ImageInfo
                {
                    Id = scan.ImageId, ColorMode = request.ColorMode, File = file, FileSize = (ulong)_files[file].Length,
                    ImageCount = images, WhiteBalanceMode = request.WhiteBalanceMode
                };
            }, request, name + ".bmp");
        }

        public List<ScanInfo> Scans(string projectName = null)
        {
            return _scans.Where(s => projectName == null || s.Tzf.File.StartsWith(projectName + "/", StringComparison.Ordinal)).ToList();
        }

        public ImageInfo Image(int id)
        {
            return _scans.FirstOrDefault(s => s.ImageId == id && id > 0 && s.ImageInfo.File != null)?.ImageInfo;
        }

        public byte[] Picture(int id, int width)
        {
            if (_scans.All(s => s.Id != id && s.ImageId != id))
            {
                throw new InstrumentRefusal(404, "No scan or image " + id + ".");
            }

            return Scene.Panorama(width, width / 2);
        }

        public void DeleteScan(Guid uuid)
        {
            CheckStorage();
            var scan = _scans.FirstOrDefault(s => s.ScanUUID == uuid) ?? throw new InstrumentRefusal(404, "No scan " + uuid + ".");
            if (scan.LockedScan)
            {
                throw new InstrumentRefusal(409, "The scan is locked.");
            }

            _scans.Remove(scan);
            _files.Remove(scan.Tzf.File);
            if (scan.ImageInfo.File != null)
            {
                _files.Remove(scan.ImageInfo.File);
            }
        }

        public List<ProjectInfo> Projects => _projects.Select(Copy).ToList();

        public ProjectInfo Project(string name)
        {
            return _projects.FirstOrDefault(p => p.ProjectName == name);
        }

        public ProjectInfo CreateProject(ProjectInfo project)
        {
            CheckStorage();
            if (string.IsNullOrEmpty(project.ProjectName) || Project(project.ProjectName) != null)
            {
                throw new InstrumentRefusal(409, "Project '" + project.ProjectName + "' exists or has no name.");
            }

            var created = new ProjectInfo
            {
                Id = _nextProjectId++, ProjectName = project.ProjectName, NextProjectScanID = 1,
                ProjectUUID = project.ProjectUUID == Guid.Empty ? Guid.NewGuid() : project.ProjectUUID
            };
            _projects.Add(created);
            return created;
        }

        /// <summary>Renames the project and moves its files to the new folder.</summary>
        public void RenameProject(Guid uuid, string newName)
        {
            CheckStorage();
            var project = _projects.FirstOrDefault(p => p.ProjectUUID == uuid) ?? throw new InstrumentRefusal(404, "No project " + uuid + ".");
            if (string.IsNullOrEmpty(newName) || Project(newName) != null)
            {
                throw new InstrumentRefusal(409, "Project '" + newName + "' exists or has no name.");
            }

            string Move(string file)
            {
                if (file == null || !file.StartsWith(project.ProjectName + "/", StringComparison.Ordinal))
                {
                    return file;
                }

                var moved = newName + file.Substring(project.ProjectName.Length);
                _files[moved] = _files[file];
                _files.Remove(file);
                return moved;
            }

            foreach (var scan in _scans)
            {
                scan.Tzf.File = Move(scan.Tzf.File);
                scan.ImageInfo.File = Move(scan.ImageInfo.File);
            }

            project.ProjectName = newName;
        }

        public void RemoveProject(Guid uuid)
        {
            CheckStorage();
            var project = _projects.FirstOrDefault(p => p.ProjectUUID == uuid) ?? throw new InstrumentRefusal(404, "No project " + uuid + ".");
            foreach (var scan in Scans(project.ProjectName))
            {
                _scans.Remove(scan);
            }

            foreach (var file in _files.Keys.Where(f => f.StartsWith(project.ProjectName + "/", StringComparison.Ordinal)).ToList())
            {
                _files.Remove(file);
            }

            _projects.Remove(project);
        }

        public byte[] File(string path)
        {
            CheckStorage();
            return _files.TryGetValue(path, out var content) ? content : throw new InstrumentRefusal(404, "No file " + path + ".");
        }

        /// <summary>Formatting the card removes every project, scan and file.</summary>
        public StorageRequestInfo Storage(StorageRequest request)
        {
            CheckStorage();
            if (request.RequestType != StorageRequestType.format)
            {
                throw new InstrumentRefusal(400, "Storage request " + request.RequestType + " is not supported.");
            }

            var task = StartTask(TaskType.storageAction, 2.5, () =>
            {
                _projects.Clear();
                _scans.Clear();
                _files.Clear();
                _nextAreaScanIds.Clear();
            });
            return new StorageRequestInfo { Id = task.Id, State = task.State.ToString(), Type = task.Type.ToString(), StorageRequest = request };
        }

        #endregion

        #region wifi

        /// <summary>
        /// Channels of the region: 2.4 GHz 1-13 (1-11 in the US), 5 GHz 36-48, and the radar (DFS)
        /// channels 52-64 (60 s channel check) and 100-140 (600 s for 120-128); 5 GHz up to 64 is
        /// indoor only.
        /// </summary>
        public string RegionCode => _wifi.RegionCode;

        public WifiRestrictionInfo Restrictions(string regionCode)
        {
            var channels = Enumerable.Range(1, regionCode == "US" ? 11 : 13).Select(c => new WifiRestriction { Channel = c, Frequency = 2407 + 5 * c })
                .Concat(new[] { 36, 40, 44, 48, 52, 56, 60, 64, 100, 104, 108, 112, 116, 120, 124, 128, 132, 136, 140 }
                    .Select(c => new WifiRestriction
                    {
                        Channel = c, Frequency = 5000 + 5 * c, IndoorOnly = c <= 64, DfsRequired = c >= 52,
                        DfsTime = c >= 120 && c <= 128 ? 600 : c >= 52 ? 60 : 0
                    }));
            return new WifiRestrictionInfo { RegionCode = regionCode, ChannelList = channels.ToArray() };
        }

        /// <summary>
        /// Takes new settings: the channel must be one of the new region (0 picks one within the
        /// band), a WPA2 key has at least 8 characters, and a radar channel needs the matching DFS
        /// option.
        /// </summary>
        public void SetWifi(WifiInfo wifi)
        {
            var restriction = Restrictions(wifi.RegionCode).ChannelList.FirstOrDefault(c => c.Channel == wifi.Channel);
            if (wifi.Channel != 0 && restriction == null)
            {
                throw new InstrumentRefusal(400, "Channel " + wifi.Channel + " is not allowed.");
            }

            if (restriction != null && restriction.DfsRequired && !(restriction.DfsTime == 600 ? wifi.UseDFS600s : wifi.UseDFS60s))
            {
                throw new InstrumentRefusal(400, "Channel " + wifi.Channel + " needs the DFS option.");
            }

            if (wifi.SecurityMode == SecurityMode.wpa2_psk && (wifi.Key ?? "").Length < 8)
            {
                throw new InstrumentRefusal(400, "A WPA2 key has at least 8 characters.");
            }

            var keyChanged = wifi.Key != _wifi.Key;
            var factoryKey = _wifi.IsFactoryKey;
            _wifi = Copy(wifi);
            _wifi.CurrentChannel = wifi.Channel != 0 ? wifi.Channel : wifi.WifiBand == WifiBand.only_5_GHz ? 36 : 6;
            _wifi.IsFactoryKey = !keyChanged && factoryKey;
            _wifi.WifiBand ??= WifiBand.both;
        }

        #endregion

        private static T Copy<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }
    }
}
