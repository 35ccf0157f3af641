/*
 * Holds the scan setup shared through one lazily created instance: the station (instrument point,
 * backsight point and instrument height), the scan-area outline as a list of Avd angle points, the
 * density and panorama camera choices, and the estimate state. Clicks on the camera image reach
 * Plot, which turns pixels into angles and adds them according to the frame type. Each edit of the
 * point list replaces AngleList with a copy and calls Estimate, whose worker thread sets
 * IsAreaReady. Setting either station point reruns Calc. AreaEdit snapshots the points for
 * CancelAreaEdit, and StartFreeScan must come before EndFreeScan for the station values to be
 * restored.
 */
using HelixToolkit.Wpf.SharpDX;
using Logicross.Calc;
using Logicross.Database;
using Logicross.TotalStation.Calc;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Ssi;
using ProjectSally.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Jxl.Types;
using Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Math = System.Math;

namespace ProjectSally.Model
{
    public class ScanParameterModel : BaseModel
    {
        #region Define

        /// <summary>
        /// Created on the first Instance() call and reused afterward; the constructor is private,
        /// so Instance() is the only way to obtain the model.
        /// </summary>
        private static ScanParameterModel _instance;

        /// <summary>
        /// True while the dome outline holds the fixed second point that Plot and Reverse append.
        /// Reverse flips it, and VisibleChange sets it false whenever FrameType or IsScanProgram is
        /// assigned.
        /// </summary>
        private bool _isReverseDome;
        /// <summary>
        /// Station values saved by StartFreeScan and put back by EndFreeScan; a full Clear nulls
        /// them.
        /// </summary>
        private DbCoordinateExt _tmpInstrumentPoint;
        private DbCoordinateExt _tmpBacksightPoint;
        private double _tmpInstrumentHeight;
        private DbScanStation _tmpStation;
        private bool _freeScanFlag;
        /// <summary>
        /// Ring range saved by AreaEdit when the frame type stays the same, and put back by
        /// Restore.
        /// </summary>
        private double _tmpRingRange;
        /// <summary>
        /// Increased by every Estimate call; a worker whose captured number no longer matches
        /// discards its result.
        /// </summary>
        private int _estimateGeneration;

        #endregion

        #region Property

        /// <summary>
        /// Each frame's outline is visible only for the selected FrameType and only once
        /// IsScanProgram is true, which Plot sets on the first click.
        /// </summary>
        public bool IsVisibleRectangularFrame => FrameType == FrameType.Rectangular && IsScanProgram;

        public bool IsVisiblePolygonalFrame => FrameType == FrameType.Polygonal && IsScanProgram;

        public bool IsVisibleRingFrame => FrameType == FrameType.Ring && IsScanProgram;

        public bool IsVisibleDomeFrame => FrameType == FrameType.Dome && IsScanProgram;

        public bool IsVisiblePlanarFrame => FrameType == FrameType.Planar && IsScanProgram;

        /// <summary>
        /// The Ready variants add IsAreaReady, which only the latest accepted Estimate run sets.
        /// Reverse checks these, so it acts only on an outline whose latest estimate succeeded.
        /// </summary>
        public bool IsRectangularReady => IsVisibleRectangularFrame && IsAreaReady;

        public bool IsPolygonalReady => IsVisiblePolygonalFrame && IsAreaReady;

        public bool IsRingReady => IsVisibleRingFrame && IsAreaReady;

        public bool IsDomeReady => IsVisibleDomeFrame && IsAreaReady;

        public bool IsPlanarReady => IsVisiblePlanarFrame && IsAreaReady;

        private bool _isScanProgram;
        public bool IsScanProgram
        {
            get => _isScanProgram;
            // Assigning, even the same value, runs VisibleChange, which also clears the dome
            // reverse flag.
            set
            {
                Set(ref _isScanProgram, value);
                VisibleChange();
            }
        }

        private bool _isAreaEdit;
        public bool IsAreaEdit
        {
            get => _isAreaEdit;
            set => Set(ref _isAreaEdit, value);
        }

        private bool _isAreaReady;
        public bool IsAreaReady
        {
            get => _isAreaReady;
            // Written from the Estimate worker thread; ReadyChange then raises the five per-frame
            // Ready properties.
            set
            {
                Set(ref _isAreaReady, value);
                ReadyChange();
            }
        }

        /// <summary>
        /// Frame type in force when AreaEdit started; Restore puts it back on cancel.
        /// </summary>
        private FrameType _tmpFrame = FrameType.Planar;
        private FrameType _frameType = FrameType.Planar;
        public FrameType FrameType
        {
            get => _frameType;
            set
            {
                Set(ref _frameType, value);
                VisibleChange();
            }
        }

        /// <summary>
        /// Ring span in whole degrees; SetRingRangeMode turns it into the second point's horizontal
        /// offset.
        /// </summary>
        private int _ringRangeMode = 360;
        public int RingRangeMode
        {
            get => _ringRangeMode;
            set => Set(ref _ringRangeMode, value);
        }

        private bool _isVisibleCrosshair = true;
        public bool IsVisibleCrosshair
        {
            get => _isVisibleCrosshair;
            set
            {
                Set(ref _isVisibleCrosshair, value);
                RaisePropertyChanged(nameof(IsVisibleCrosshair));
            }
        }

        private bool _isCoarse;
        /// <summary>
        /// The four density setters write the fields directly and clear the other three.
        /// DensityCheck then turns back on the flag just cleared if none is left, so one level
        /// always stays selected, and starts a new estimate. For example, assigning IsFine = false
        /// while Fine is chosen leaves all four false, and DensityCheck, called with the name
        /// IsFine, sets _isFine back to true.
        /// </summary>
        public bool IsCoarse
        {
            get => _isCoarse;
            set
            {
                _isCoarse = value;
                _isStandard = false;
                _isFine = false;
                _isSuperfine = false;
                DensityCheck();
            }
        }

        private bool _isStandard = true;
        public bool IsStandard
        {
            get => _isStandard;
            set
            {
                _isCoarse = false;
                _isStandard = value;
                _isFine = false;
                _isSuperfine = false;
                DensityCheck();
            }
        }

        private bool _isFine;
        public bool IsFine
        {
            get => _isFine;
            set
            {
                _isCoarse = false;
                _isStandard = false;
                _isFine = value;
                _isSuperfine = false;
                DensityCheck();
            }
        }

        private bool _isSuperfine;
        public bool IsSuperfine
        {
            get => _isSuperfine;
            set
            {
                _isCoarse = false;
                _isStandard = false;
                _isFine = false;
                _isSuperfine = value;
                DensityCheck();
            }
        }

        private bool _isNone;
        /// <summary>
        /// The camera setters follow the same pattern as the density ones: the other two flags are
        /// cleared, PanoramaCameraCheck keeps one selected, and Estimate reruns. IsNone makes
        /// Estimate skip the panorama part.
        /// </summary>
        public bool IsNone
        {
            get => _isNone;
            set
            {
                _isNone = value;
                _isWideAngle = false;
                _isTelephoto = false;
                PanoramaCameraCheck();
            }
        }

        private bool _isWideAngle = true;
        public bool IsWideAngle
        {
            get => _isWideAngle;
            set
            {
                _isNone = false;
                _isWideAngle = value;
                _isTelephoto = false;
                PanoramaCameraCheck();
            }
        }

        private bool _isTelephoto;
        public bool IsTelephoto
        {
            get => _isTelephoto;
            set
            {
                _isNone = false;
                _isWideAngle = false;
                _isTelephoto = value;
                PanoramaCameraCheck();
            }
        }

        /// <summary>
        /// Working point list and also the backing field of AngleList, so assigning AngleList
        /// replaces it. In-place edits, such as changing the second ring point's Ha, are followed
        /// by AngleList = new List&lt;Avd&gt;(_angleList) so that the bound list gets a new
        /// reference.
        /// </summary>
        private List<Avd> _angleList = new List<Avd>();
        /// <summary>
        /// Snapshot for CancelAreaEdit. AreaEdit builds it from fresh Avd objects so that later
        /// in-place Ha edits don't reach it, and Restore empties it after use.
        /// </summary>
        private List<Avd> _tmp = new List<Avd>();

        /// <summary>
        /// The setter is private; outside code changes the points through Plot, Undo, Reverse,
        /// AllDelete and the ring commands.
        /// </summary>
        public List<Avd> AngleList
        {
            get => _angleList;
            private set => Set(ref _angleList, value);
        }

        private double _distance = 100;
        public double Distance
        {
            get => _distance;
            set
            {
                // NaN input is ignored, so the last valid distance stays. Other values are rounded
                // to 3 decimals before the four spacing strings are refreshed.
                if (double.IsNaN(value)) return;
                Set(ref _distance, Math.Round(value, 3));
                RaisePropertyChanged(nameof(PointSpacing1));
                RaisePropertyChanged(nameof(PointSpacing2));
                RaisePropertyChanged(nameof(PointSpacing3));
                RaisePropertyChanged(nameof(PointSpacing4));
            }
        }

        /// <summary>
        /// NaN until Calc finds both station points; Calc sets it to 0 when either point is
        /// invalid.
        /// </summary>
        public double HorizontalDistance { get; private set; } = double.NaN;

        /// <summary>
        /// 水平距離の差（ポイント確認用）
        /// </summary>
        public double DiffHorizontalDistance { get; private set; } = double.NaN;

        /// <summary>
        /// 方向角（ポイント確認用）
        /// </summary>
        public double DirectionAngle { get; private set; } = double.NaN;

        /// <summary>
        /// Spacing = tan(density step) × Distance. With the default Distance of 100 and
        /// DENSITY_COARSE, tan(0.001) × 100 ≈ 0.1, which MeterFormat turns into "10.0 c", so the
        /// text reads "10.0 cm".
        /// </summary>
        public string PointSpacing1 => MeterFormat(System.Math.Tan(DENSITY_COARSE) * Distance) + "m";

        public string PointSpacing2 => MeterFormat(System.Math.Tan(DENSITY_STANDARD) * Distance) + "m";

        public string PointSpacing3 => MeterFormat(System.Math.Tan(DENSITY_FINE) * Distance) + "m";

        public string PointSpacing4 => MeterFormat(System.Math.Tan(DENSITY_SUPER_FINE) * Distance) + "m";

        private DbCoordinateExt _instrumentPoint;
        public DbCoordinateExt InstrumentPoint
        {
            get => _instrumentPoint;
            set
            {
                // Besides raising the coordinate strings, assigning reruns Calc, which also clears
                // any DiffHorizontalDistance left by DiffCalc.
                Set(ref _instrumentPoint, value);
                RaisePropertyChanged(nameof(InstrumentPointX));
                RaisePropertyChanged(nameof(InstrumentPointY));
                RaisePropertyChanged(nameof(InstrumentPointZ));
                Calc();
            }
        }

        /// <summary>
        /// Empty when there is no point, the coordinate is empty, or the point's Id is 0; otherwise
        /// the coordinate is shown with four decimals.
        /// </summary>
        public string InstrumentPointX =>
            InstrumentPoint != null && !InstrumentPoint.X.IsEmpty() && InstrumentPoint.Id != 0 ? InstrumentPoint.X.ToString("F4") : "";

        public string InstrumentPointY =>
            InstrumentPoint != null && !InstrumentPoint.Y.IsEmpty() && InstrumentPoint.Id != 0 ? InstrumentPoint.Y.ToString("F4") : "";

        public string InstrumentPointZ =>
            InstrumentPoint != null && !InstrumentPoint.Z.IsEmpty() && InstrumentPoint.Id != 0 ? InstrumentPoint.Z.ToString("F4") : "";

        private double _instrumentHeight;
        public double InstrumentHeight
        {
            get => _instrumentHeight;
            set
            {
                Set(ref _instrumentHeight, value);

                // With bottom notch measurement the height may not drop below 0.3. A smaller value
                // is stored and announced first, and then the setter reenters with 0.3 and takes
                // the else branch. For example, 0.1 becomes 0.3 and Calculate runs once, for 0.3.
                // Calc is not rerun here; recalculation is left to the Calculate callback.
                if (IsBottomNotch && InstrumentHeight < InstrumentHeightMinimum)
                {
                    InstrumentHeight = InstrumentHeightMinimum;
                }
                else
                {
                    RaisePropertyChanged(nameof(InstrumentTrueHeight));
                    Calculate?.Invoke();
                }
            }
        }

        public string InstrumentTrueHeight => string.Empty;

        /// <summary>
        /// Switching IsBottomNotch does not clamp the current height; the 0.3 floor applies on the
        /// next assignment of InstrumentHeight.
        /// </summary>
        public double InstrumentHeightMinimum => IsBottomNotch ? 0.3 : 0.0;

        /// <summary>
        /// Plain auto property with no change notification; ToTrueHeight and ToBottomNotch set it.
        /// </summary>
        public bool IsBottomNotch { get; set; }

        public bool IsTrueHeight => !IsBottomNotch;
        
        private DbCoordinateExt _backsightPoint;
        public DbCoordinateExt BacksightPoint
        {
            get => _backsightPoint;
            set
            {
                // Only the X and Y strings are raised for the backsight. As with InstrumentPoint,
                // assigning reruns Calc.
                Set(ref _backsightPoint, value);
                RaisePropertyChanged(nameof(BacksightPointX));
                RaisePropertyChanged(nameof(BacksightPointY));
                Calc();
            }
        }

        public List<DbCoordinateExt> ResectionPoints { get; set; }

        public string BacksightPointX =>
            BacksightPoint != null && !BacksightPoint.X.IsEmpty() && BacksightPoint.Id != 0 ? BacksightPoint.X.ToString("F4") : "";

        public string BacksightPointY =>
            BacksightPoint != null && !BacksightPoint.Y.IsEmpty() && BacksightPoint.Id != 0 ? BacksightPoint.Y.ToString("F4") : "";

        public string HorizontalDistanceStr
        {
            get
            {
                return double.IsNaN(HorizontalDistance) ? "" : HorizontalDistance.ToString("F3") + "m";
            }
        }

        public bool IsVisibleDiff => !double.IsNaN(DiffHorizontalDistance);

        public string DiffHorizontalDistanceStr
        {
            get
            {
                return double.IsNaN(DiffHorizontalDistance) ? "" : DiffHorizontalDistance.ToString("F3") + "m";
            }
        }

        public string DirectionAngleDms
        {
            get
            {
                return double.IsNaN(DirectionAngle) ? "" : AngUtil.RadToDmsHyphen(DirectionAngle);
            }
        }

        /// <summary>
        /// Stored in the form AngUtil.DegToDms returns; the RingRange setter converts it back to
        /// radians with DmsToRad. The default is 360.0.
        /// </summary>
        private double _ringRange = 360.0;

        private bool _isVisibleScanCount = true;
        private string _scanCount1 = string.Empty;
        private string _scanCount2 = string.Empty;
        private string _scanCount3 = string.Empty;
        private string _scanCount4 = string.Empty;
        private string _scanTime1 = string.Empty;
        private string _scanTime2 = string.Empty;
        private string _scanTime3 = string.Empty;
        private string _scanTime4 = string.Empty;

        /// <summary>
        /// Count and time texts are shown alternately, because IsVisibleScanTime is always the
        /// inverse of this flag.
        /// </summary>
        public bool IsVisibleScanCount
        {
            get => _isVisibleScanCount;
            set
            {
                Set(ref _isVisibleScanCount, value);
                RaisePropertyChanged(nameof(IsVisibleScanTime));
            }
        }

        public bool IsVisibleScanTime => !IsVisibleScanCount;

        private bool _isVisiblePanoramaCount = true;
        private string _panoramaCount1 = string.Empty;
        private string _panoramaCount2 = string.Empty;
        private string _panoramaTime1 = string.Empty;
        private string _panoramaTime2 = string.Empty;

        public bool IsVisiblePanoramaCount
        {
            get => _isVisiblePanoramaCount;
            set
            {
                Set(ref _isVisiblePanoramaCount, value);
                RaisePropertyChanged(nameof(IsVisiblePanoramaTime));
            }
        }

        public bool IsVisiblePanoramaTime => !IsVisiblePanoramaCount;

        public SyncCommand UndoCommand { get; }

        public SyncCommand AllDeleteCommand { get; }

        public SyncCommand ReverseCommand { get; }

        public SyncCommand<int> AreaEditCommand { get; }

        public SyncCommand CancelAreaEditCommand { get; }

        public SyncCommand FinishAreaEditCommand { get; }

        /// <summary>
        /// As wired in the constructor, TrueHeightCommand switches to bottom notch and
        /// BottomNotchCommand switches to true height.
        /// </summary>
        public SyncCommand TrueHeightCommand { get; }

        public SyncCommand BottomNotchCommand { get; }

        public SyncCommand Ring360Command { get; }

        public SyncCommand Ring270Command { get; }

        public SyncCommand Ring180Command { get; }

        public SyncCommand Ring90Command { get; }

        public double RingRange
        {
            get => _ringRange;
            set
            {
                Set(ref _ringRange, value);

                // With a complete ring (two points), the second point's Ha is moved to the first
                // point's Ha plus the range, and NaN counts as a full 360. Estimate then runs.
                // Callers such as ToRing90 adjust and estimate again, and the generation counter
                // drops the earlier run.
                if (_angleList.Count == 2)
                {
                    double range = double.IsNaN(_ringRange) ? 360.0 : _ringRange;
                    _angleList[1].Ha = AngUtil.Normalize(_angleList[0].Ha + AngUtil.DmsToRad(range));
                    AngleList = new List<Avd>(_angleList);
                    Estimate();
                }
            }
        }

        /// <summary>
        /// Callback supplied from outside and invoked after each accepted InstrumentHeight change.
        /// </summary>
        public Action Calculate { get; set; }

        /// <summary>
        /// Set by CreateStation, saved and restored around a free scan, and nulled by a full Clear.
        /// </summary>
        public DbScanStation Station { get; set; }
        /// <summary>
        /// Density levels as angular steps that halve from coarse to super fine. tan(step) ×
        /// Distance gives the point spacing, and GetDensityValue passes the chosen step to
        /// ScanManager.Estimate.
        /// </summary>
        public const double DENSITY_COARSE = 0.001;
        public const double DENSITY_STANDARD = 0.0005;
        public const double DENSITY_FINE = 0.00025;
        public const double DENSITY_SUPER_FINE = 0.000125;
        public double GetDensityValue()
        {
            // Checks the flags from coarse to super fine and returns the first one set; the coarse
            // fallback is reached only if none is set.
            if (IsCoarse) return DENSITY_COARSE;
            if (IsStandard) return DENSITY_STANDARD;
            if (IsFine) return DENSITY_FINE;
            if (IsSuperfine) return DENSITY_SUPER_FINE;
            return DENSITY_COARSE;
        }

        public CameraInformation GetPanoramaCamera()
        {
            // Wide-angle maps to CameraInformation3; None and telephoto both map to
            // CameraInformation2.
            if (IsWideAngle) return CameraInformation.CameraInformation3;
            return CameraInformation.CameraInformation2;
        }
        #endregion

        #region ctor

        private ScanParameterModel()
        {
            UndoCommand = new SyncCommand(Undo);
            AllDeleteCommand = new SyncCommand(AllDelete);
            ReverseCommand = new SyncCommand(Reverse);
            AreaEditCommand = new SyncCommand<int>(AreaEdit);
            CancelAreaEditCommand = new SyncCommand(CancelAreaEdit);
            FinishAreaEditCommand = new SyncCommand(FinishAreaEdit);
            TrueHeightCommand = new SyncCommand(ToBottomNotch);
            BottomNotchCommand = new SyncCommand(ToTrueHeight);
            Ring360Command = new SyncCommand(ToRing360);
            Ring270Command = new SyncCommand(ToRing270);
            Ring180Command = new SyncCommand(ToRing180);
            Ring90Command = new SyncCommand(ToRing90);

            // Clear resets the area state and starts an initial Estimate, so IsAreaReady and the
            // count strings are settled by the worker rather than left at the field defaults.
            Clear();
        }

        public static ScanParameterModel Instance()
        {
            if (_instance == null)
            {
                _instance = new ScanParameterModel();
            }

            return _instance;
        }

        #endregion

        #region method

        /// <summary>
        /// ステーション作成
        /// </summary>
        public void CreateStation()
        {
            // Nothing is written unless both points are set. DirectionAngle comes from the last
            // Calc, which gives 0 when either point is invalid.
            if (InstrumentPoint != null && BacksightPoint != null)
            {
                var station = new DbScanStation(InstrumentPoint.Id, InstrumentHeight, BacksightPoint.Id, DirectionAngle, Ssi.SensorManager.Model, Ssi.SensorManager.SerialNumber, Ssi.SensorManager.FwNumber);
                Database.Insert(station);

                Station = station;

                // Tilt cancel is recorded as false for an instrument point with Id 0 and is
                // otherwise taken from the compensator state. The details row uses Station.Id,
                // read after the station insert.
                bool tilt_cancel = InstrumentPoint.Id == 0 ? false : Ssi.TiltManager.IsEnabledCompensator;

                Database.Insert(new DbScanStationDetails(Station.Id, IsBottomNotch ? HeightMeasurementType.BottomNotch : HeightMeasurementType.Center, tilt_cancel));
            }
        }

        public void ToTrueHeight()
        {
            IsBottomNotch = false;
        }

        public void ToBottomNotch()
        {
            IsBottomNotch = true;
        }

        /// <summary>
        /// 画像座標を、機械座標に変換して格納
        /// </summary>
        /// <param name="point"></param>
        public void Plot(Xyz point)
        {
            var pSet = Ssi.VisionManager.Container;
            // 測距データがない場合、近い距離が計算できないので、適当に値を設定
            double dist = pSet.ImageSlopeDistance;
            // The range is clamped to 1–900: for example, 0 becomes 1.0 and 1500 becomes 900.0.
            if(dist < 1.0)
            {
                dist = 1.0;
            }
            if(dist > 900.0)
            {
                dist = 900.0;
            }

            // The field is written directly instead of through IsScanProgram, so VisibleChange
            // does not run; the visibility properties are raised by hand below.
            if (!_isScanProgram)
            {
                _isScanProgram = true;
                RaisePropertyChanged(nameof(IsScanProgram));
            }
            RaisePropertyChanged(nameof(IsVisibleRectangularFrame));
            RaisePropertyChanged(nameof(IsVisiblePolygonalFrame));
            RaisePropertyChanged(nameof(IsVisibleRingFrame));
            RaisePropertyChanged(nameof(IsVisibleDomeFrame));
            RaisePropertyChanged(nameof(IsVisiblePlanarFrame));

            // Pixel positions are divided by the capture image size, so PixelToAngles gets
            // fractions of the image (0 to 1 inside it).
            var angle = pSet.PixelToAngles(point.X / SiteMeasure.App.CaptureImageWidth, point.Y / SiteMeasure.App.CaptureImageHeight, dist);

            var avd = new Avd(angle.HorizontalAngle, angle.VerticalAngle, angle.SlopeDistance);
            // Two-point frames keep at most two points: a third click clears the list and starts
            // again with the new point.
            if (FrameType == FrameType.Rectangular || FrameType == FrameType.Ring || FrameType == FrameType.Planar)
            {
                if (_angleList.Count == 2)
                {
                    _angleList.Clear();
                }

                _angleList.Add(avd);
            }
            else if (FrameType == FrameType.Polygonal)
            {
                // Polygon points accumulate without limit; Estimate needs at least three.
                _angleList.Add(avd);
            }
            else if(FrameType == FrameType.Dome)
            {
                // A dome always becomes the clicked point plus a fixed second point, and the
                // reverse flag marks that the fixed point is present.
                _isReverseDome = true;
                _angleList.Clear();
                _angleList.Add(avd);
                _angleList.Add(new Avd(0, 2.6, 0));
            }

            // For a complete ring, SetRingRangeMode overwrites the second click's Ha from the
            // first point and RingRangeMode, then copies the list and estimates on its own.
            if (FrameType == FrameType.Ring && _angleList.Count == 2)
            {
                SetRingRangeMode(RingRangeMode);
            }
            else
            {
                AngleList = new List<Avd>(_angleList);
                Estimate();
            }
        }

        public void Restore()
        {
            // Order matters here. FrameType and RingRange are set first, and the RingRange setter
            // may move the second point of the list being replaced. AngleList then takes a copy of
            // the snapshot, and one Estimate runs.
            FrameType = _tmpFrame;
            RingRange = _tmpRingRange;
            AngleList = new List<Avd>(_tmp);

            Estimate();

            _tmp = new List<Avd>();
        }

        public void Undo()
        {
            // Undo on an empty list changes nothing but still reruns Estimate.
            if (_angleList.Count > 0)
            {
                _angleList.RemoveAt(_angleList.Count - 1);
                AngleList = new List<Avd>(_angleList);
            }

            Estimate();
        }

        public void Reverse()
        {
            // For a rectangle the two corners swap order.
            if(IsRectangularReady)
            {
                var list = new List<Avd>(_angleList);
                list.Reverse();
                AngleList = list;
                Estimate();
            }
            else if(IsDomeReady)
            {
                // For a dome, toggling off removes the fixed point at index 1 and toggling on
                // appends it again. After Plot the list is [clicked, fixed] with the flag true, so
                // the first Reverse leaves [clicked] and the next one restores two points.
                _isReverseDome = !_isReverseDome;

                var list = new List<Avd>(_angleList);

                if (_isReverseDome)
                {
                    list.Add(new Avd(0, 2.6, 0));
                    AngleList = list;
                }
                else
                {
                    list.RemoveAt(1);
                    AngleList = list;
                }
                Estimate();
            }
        }

        public void AllDelete()
        {
            // Frame type and the selected options stay; only the points are removed.
            AngleList = new List<Avd>();
            Estimate();
        }

        public void ToRing360()
        {
            // Setting RingRange already moves the second point. It is then set to the first
            // point's Ha directly, since a full turn ends where it starts.
            RingRange = AngUtil.DegToDms(360.0);

            if (_angleList.Count == 2)
            {
                _angleList[1].Ha = _angleList[0].Ha;
                AngleList = new List<Avd>(_angleList);
                Estimate();
            }
        }

        public void ToRing270()
        {
            RingRange = AngUtil.DegToDms(270.0);

            if (_angleList.Count == 2)
            {
                // Offsets are in radians: 3π/2 here, π in ToRing180 and π/2 in ToRing90, each
                // passed through AngUtil.Normalize.
                _angleList[1].Ha = AngUtil.Normalize(_angleList[0].Ha + Math.PI * 3 / 2);
                AngleList = new List<Avd>(_angleList);
                Estimate();
            }
        }

        public void ToRing180()
        {
            RingRange = AngUtil.DegToDms(180.0);

            if (_angleList.Count == 2)
            {
                _angleList[1].Ha = AngUtil.Normalize(_angleList[0].Ha + Math.PI);
                AngleList = new List<Avd>(_angleList);
                Estimate();
            }
        }

        public void ToRing90()
        {
            RingRange = AngUtil.DegToDms(90.0);

            if (_angleList.Count == 2)
            {
                _angleList[1].Ha = AngUtil.Normalize(_angleList[0].Ha + Math.PI / 2);
                AngleList = new List<Avd>(_angleList);
                Estimate();
            }
        }

        public void SetRingRangeMode(int range)
        {
            RingRangeMode = range;
            RingRange = AngUtil.DegToDms(RingRangeMode);

            if (_angleList.Count == 2)
            {
                // Multiples of 360 keep both points on the same Ha. Other modes add mode × π / 180
                // radians; for example, 270 gives 3π/2, the same as ToRing270.
                if (RingRangeMode % 360 == 0)
                {
                    _angleList[1].Ha = _angleList[0].Ha;
                }
                else
                {
                    _angleList[1].Ha = AngUtil.Normalize(_angleList[0].Ha + Math.PI * RingRangeMode / 180);
                }

                AngleList = new List<Avd>(_angleList);
                Estimate();
            }

        }

        public void DiffCalc(double hd)
        {
            // The difference starts as NaN and stays NaN when either distance is NaN. Otherwise it
            // is |hd − HorizontalDistance|; for example, hd 25.012 against 25.000 gives 0.012,
            // shown as "0.012m".
            DiffHorizontalDistance = double.NaN;

            if (!double.IsNaN(hd) && !double.IsNaN(HorizontalDistance))
            {
                DiffHorizontalDistance = Math.Abs(hd - HorizontalDistance);
            }
            RaisePropertyChanged(nameof(DiffHorizontalDistanceStr));
            RaisePropertyChanged(nameof(IsVisibleDiff));
        }

        public void StartFreeScan()
        {
            // Only the references are stored; EndFreeScan puts them back.
            _tmpInstrumentPoint = InstrumentPoint;
            _tmpBacksightPoint = BacksightPoint;
            _tmpInstrumentHeight = InstrumentHeight;
            _tmpStation = Station;

            _freeScanFlag = true;
        }

        public void EndFreeScan()
        {
            // Without a preceding StartFreeScan this returns without changing anything. A second
            // call also does nothing, because the flag has been cleared.
            if (!_freeScanFlag)
            {
                return;
            }

            _freeScanFlag = false;
            // Restoring through the setters reruns Calc and Calculate, and the same values are
            // then written back as the last instrument data.
            InstrumentPoint = _tmpInstrumentPoint;
            BacksightPoint = _tmpBacksightPoint;
            InstrumentHeight = _tmpInstrumentHeight;
            Station = _tmpStation;
            InstrumentDataModel.Instance().LastInstrumentPoint = _tmpInstrumentPoint;
            InstrumentDataModel.Instance().LastInstrumentHeight = _tmpInstrumentHeight;
            InstrumentDataModel.Instance().LastBacksightPoint = _tmpBacksightPoint;

        }

        public void Clear(bool isFullClear = false)
        {
            // Density, camera and bottom-notch choices are kept. FrameType goes back to Planar and
            // RingRangeMode to 360.
            AngleList = new List<Avd>();
            IsAreaReady = false;
            IsAreaEdit = false;
            FrameType = FrameType.Planar;
            RingRangeMode = 360;
            ScanCount1 = "";
            ScanCount2 = "";
            ScanCount3 = "";
            ScanCount4 = "";
            ScanTime1 = "";
            ScanTime2 = "";
            ScanTime3 = "";
            ScanTime4 = "";
            PanoramaCount1 = "";
            PanoramaCount2 = "";
            PanoramaTime1 = "";
            PanoramaTime2 = "";
            Estimate();
            DiffHorizontalDistance = double.NaN;
            RaisePropertyChanged(nameof(IsVisibleDiff));

            if (isFullClear)
            {
                // A full clear also drops the station and the free-scan snapshot. Setting the
                // points to null reruns Calc, which leaves the distance and angle NaN, and
                // InstrumentHeight 0.0 is raised to 0.3 if bottom notch is on.
                InstrumentPoint = null;
                InstrumentHeight = 0.0;
                BacksightPoint = null;
                Station = null;

                _tmpInstrumentPoint = null;
                _tmpBacksightPoint = null;
                _tmpInstrumentHeight = 0.0;
                _tmpStation = null;
            }
        }
        #endregion

        #region Estimate
        /// <summary>
        /// Display strings for scan and panorama counts and times; Clear and an unsuccessful
        /// Estimate blank them all.
        /// </summary>
        public string ScanCount1
        {
            get => _scanCount1;
            set => Set(ref _scanCount1, value);
        }
        public string ScanCount2
        {
            get => _scanCount2;
            set => Set(ref _scanCount2, value);
        }
        public string ScanCount3
        {
            get => _scanCount3;
            set => Set(ref _scanCount3, value);
        }
        public string ScanCount4
        {
            get => _scanCount4;
            set => Set(ref _scanCount4, value);
        }
        public string ScanTime1
        {
            get => _scanTime1;
            set => Set(ref _scanTime1, value);
        }
        public string ScanTime2
        {
            get => _scanTime2;
            set => Set(ref _scanTime2, value);
        }
        public string ScanTime3
        {
            get => _scanTime3;
            set => Set(ref _scanTime3, value);
        }
        public string ScanTime4
        {
            get => _scanTime4;
            set => Set(ref _scanTime4, value);
        }
        public string PanoramaCount1
        {
            get => _panoramaCount1;
            set => Set(ref _panoramaCount1, value);
        }
        public string PanoramaCount2
        {
            get => _panoramaCount2;
            set => Set(ref _panoramaCount2, value);
        }
        public string PanoramaTime1
        {
            get => _panoramaTime1;
            set => Set(ref _panoramaTime1, value);
        }
        public string PanoramaTime2
        {
            get => _panoramaTime2;
            set => Set(ref _panoramaTime2, value);
        }

        public void Estimate()
        {
            // The estimate runs on a worker thread on a copy of the points and frame type taken
            // when it starts, and a result from an older run is dropped; IsAreaReady, the count and
            // time strings and OnEstimated are all set from that thread.
            var frameType = FrameType;
            var angles = new List<Avd>(_angleList);
            // Interlocked.Increment gives each call a unique, increasing number even when calls
            // come from several threads.
            int generation = Interlocked.Increment(ref _estimateGeneration);
            Task.Run(() =>
            {
                int scanCount = 0;
                int panoramaCount = 0;

                TimeSpan scanTime = TimeSpan.FromSeconds(0);
                TimeSpan panoramaTime = TimeSpan.FromSeconds(0);

                bool flg = false;
                // Each frame has its own point count: rectangle and ring need exactly 2 points,
                // polygon at least 3, dome 1 or 2, and planar any count, even none. Otherwise flg
                // stays false and nothing is estimated.
                if (
                    (frameType == FrameType.Rectangular && angles.Count == 2) ||
                    (frameType == FrameType.Polygonal && angles.Count >= 3) ||
                    (frameType == FrameType.Ring && angles.Count == 2) ||
                    (frameType == FrameType.Dome && (angles.Count == 1 || angles.Count == 2)) ||
                     frameType == FrameType.Planar
                    )
                {
                    // GetDensityValue and IsNone read the current flags when the worker runs, not
                    // when Estimate was called. A zero scan count counts as failure even if
                    // ScanManager reports success.
                    flg = ScanManager.Estimate(frameType, angles, GetDensityValue(), out scanCount, out scanTime);

                    if (scanCount == 0)
                    {
                        flg = false;
                    }

                    if (flg && !IsNone)
                    {
                        // The panorama step runs only after a successful scan estimate and with a
                        // camera selected. Overlap and exposure come from the RegScan container,
                        // and the camera argument is fixed to CameraInformation3. For Planar the
                        // area is ready whatever the panorama result; other frames need a nonzero
                        // panorama count.
                        flg = VisionManager.Estimate(frameType, angles, ProjectManager.GetContainer<RegScan>().Overlap, ProjectManager.GetContainer<RegScan>().FixExposure,CameraInformation.CameraInformation3, out panoramaCount, out panoramaTime);

                        if (frameType == FrameType.Planar){
                            flg = true;
                        }
                        else if (panoramaCount == 0)
                        {
                            flg = false;
                        }
                    }
                }

                // Volatile.Read sees the newest generation. If another Estimate started meanwhile,
                // this run returns before touching any property; for example, run 5 finishing
                // after run 6 began is discarded.
                if (generation != Volatile.Read(ref _estimateGeneration))
                {
                    return;
                }

                IsAreaReady = flg;

                // OnEstimated fires after IsAreaReady is set but before the strings are blanked,
                // so when the area is not ready a handler still sees the previous strings.
                OnEstimated?.Invoke();

                if (IsAreaReady == false)
                {
                    ScanCount1 = "";
                    ScanCount2 = "";
                    ScanCount3 = "";
                    ScanCount4 = "";
                    ScanTime1 = "";
                    ScanTime2 = "";
                    ScanTime3 = "";
                    ScanTime4 = "";
                    PanoramaCount1 = "";
                    PanoramaCount2 = "";
                    PanoramaTime1 = "";
                    PanoramaTime2 = "";
                }
            });
        }

        /// <summary>
        /// Public callback field, invoked from the Estimate worker thread after each accepted run.
        /// </summary>
        public Action OnEstimated;

        #endregion

        #region Change

        private void VisibleChange()
        {
            // Besides raising the five visibility properties, this clears _isReverseDome whenever
            // FrameType or IsScanProgram is assigned.
            _isReverseDome = false;
            RaisePropertyChanged(nameof(IsVisibleRectangularFrame));
            RaisePropertyChanged(nameof(IsVisiblePolygonalFrame));
            RaisePropertyChanged(nameof(IsVisibleRingFrame));
            RaisePropertyChanged(nameof(IsVisibleDomeFrame));
            RaisePropertyChanged(nameof(IsVisiblePlanarFrame));
        }

        private void ReadyChange()
        {
            RaisePropertyChanged(nameof(IsRectangularReady));
            RaisePropertyChanged(nameof(IsPolygonalReady));
            RaisePropertyChanged(nameof(IsRingReady));
            RaisePropertyChanged(nameof(IsDomeReady));
            RaisePropertyChanged(nameof(IsPlanarReady));
        }

        private void DensityCheck([CallerMemberName] string prop = null)
        {
            // CallerMemberName supplies the calling property's name, for example "IsFine", which
            // picks the flag to turn back on when all four are false.
            if (!_isCoarse && !_isStandard && !_isFine && !_isSuperfine)
            {
                switch (prop)
                {
                    case nameof(IsCoarse):
                        _isCoarse = true;
                        break;
                    case nameof(IsStandard):
                        _isStandard = true;
                        break;
                    case nameof(IsFine):
                        _isFine = true;
                        break;
                    case nameof(IsSuperfine):
                        _isSuperfine = true;
                        break;
                }
            }

            RaisePropertyChanged(nameof(IsCoarse));
            RaisePropertyChanged(nameof(IsStandard));
            RaisePropertyChanged(nameof(IsFine));
            RaisePropertyChanged(nameof(IsSuperfine));

            Estimate();
        }

        private void PanoramaCameraCheck([CallerMemberName] string prop = null)
        {
            // Same rule for the panorama camera: if all three flags are false, the one named by
            // the calling setter is turned back on, and then Estimate reruns.
            if (!_isNone && !_isWideAngle && !_isTelephoto)
            {
                switch (prop)
                {
                    case nameof(IsNone):
                        _isNone = true;
                        break;
                    case nameof(IsWideAngle):
                        _isWideAngle = true;
                        break;
                    case nameof(IsTelephoto):
                        _isTelephoto = true;
                        break;
                }
            }

            RaisePropertyChanged(nameof(IsNone));
            RaisePropertyChanged(nameof(IsWideAngle));
            RaisePropertyChanged(nameof(IsTelephoto));

            Estimate();
        }

        #endregion

        #region AreaEdit

        private void AreaEdit(int frame)
        {
            _tmpFrame = FrameType;
            // Index mapping: 0 is rectangle, 1 polygon, 2 ring, 3 dome and 4 planar; any other
            // value selects FullDome.
            var ft = frame == 0 ? FrameType.Rectangular : frame == 1 ? FrameType.Polygonal : frame == 2 ? FrameType.Ring : frame == 3 ? FrameType.Dome : frame == 4 ? FrameType.Planar : FrameType.FullDome;

            // Editing the same frame keeps the points and snapshots them, with new Avd objects,
            // together with the ring range, so cancel can return to them. A different frame starts
            // empty: Clear runs, and then ToRing360 sets the ring range to 360.
            if (_tmpFrame == ft)
            {
                _tmp = new List<Avd>();
                _angleList.ForEach(x => _tmp.Add(new Avd(x.Ha, x.Va, x.Sd)));
                _tmpRingRange = RingRange;
            }
            else
            {
                Clear();
                ToRing360();
            }

            // FrameType is set last because Clear resets it to Planar.
            FrameType = ft;
            IsAreaEdit = true;
        }

        private void CancelAreaEdit()
        {
            // Cancel puts back the snapshot taken by AreaEdit, whereas FinishAreaEdit keeps the
            // edited points as they are.
            Restore();
            IsAreaEdit = false;
        }

        private void FinishAreaEdit()
        {
            IsAreaEdit = false;
        }
        #endregion

        #region 計算

        private void Calc()
        {
            // All three values restart as NaN, so a previous DiffCalc result is dropped whenever a
            // station point changes.
            DirectionAngle = double.NaN;
            HorizontalDistance = double.NaN;
            DiffHorizontalDistance = double.NaN;
            
            if (InstrumentPoint != null && BacksightPoint != null)
            {
                if (InstrumentPoint.IsValid && BacksightPoint.IsValid)
                {
                    // The instrument point is taken at InstrumentHeight and the backsight at
                    // height 0 before BasicCalc computes the direction angle and horizontal
                    // distance.
                    var p = InstrumentPoint.GetPoint(InstrumentHeight);
                    var b = BacksightPoint.GetPoint(0);

                    DirectionAngle = BasicCalc.DirectionAngle(p, b);
                    HorizontalDistance = BasicCalc.HorizontalDistance(p, b);
                }
                else
                {
                    // An invalid point gives 0 instead of NaN, so the strings show "0.000m" rather
                    // than staying blank.
                    DirectionAngle = 0;
                    HorizontalDistance = 0;
                }
            }
            RaisePropertyChanged(nameof(DirectionAngleDms));
            RaisePropertyChanged(nameof(HorizontalDistanceStr));
            RaisePropertyChanged(nameof(DiffHorizontalDistanceStr));
            RaisePropertyChanged(nameof(IsVisibleDiff));
        }

        #endregion

        #region Util

        /// <summary>
        /// Picks a unit by size and returns the number with a unit prefix; callers append "m".
        /// Below 0.01 it gives millimetres (" m" becomes "mm"), below 1 centimetres (" c" becomes
        /// "cm"), and otherwise metres. For example, 0.0005 gives "0.5 m", 0.05 gives "5.0 c", and
        /// 1.0 gives "1.0 ".
        /// </summary>
        private string MeterFormat(double value)
        {
            if (value * 1000 < 10)
            {
                return RndUtil.Numeric(value * 1000, Digit.Decimal1, Rounding.Numeric).ToString("F1") + " m";
            }
            if (value * 100 < 100)
            {
                return RndUtil.Numeric(value * 100, Digit.Decimal1, Rounding.Numeric).ToString("F1") + " c";
            }
            return RndUtil.Numeric(value, Digit.Decimal1, Rounding.Numeric).ToString("F1") + " ";
        }
        #endregion
    }
}
