using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Logicross.Calc;
using static ObveDex.Mobile.App.UtilityCommSubMenuTSView;
using Brimeto.Ssi.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Focus;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Panorama;
using Brimeto.Ssi.Interfaces.Vision.Property;
using Brimeto.Ssi.Interfaces.Vision.Video;
using Brimeto.Sil.Interfaces;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.SensorProperties;

namespace ProjectSally.Ssi
{
    /// <summary>VisionManagerクラス</summary>
    public partial class VisionManager : ObveDex.Mobile.Communications.SensorManagerCommon
    {
        /// <summary>ズーム最大ステップ</summary>
        public static int MaxZoomLevel => DirectZoomMap.Count;

        /// <summary>ズーム最低ステップ</summary>
        public static readonly int MinZoomLevel = 1;

        /// <summary>Samsung DirectZoomMap_Default</summary>
        public static readonly Dictionary<int, Tuple<CameraInformation, int>> DirectZoomMap_Default = new Dictionary<int, Tuple<CameraInformation, int>>
        {
            [/* 1 */MinZoomLevel + 0] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 1),
            [/* 2 */MinZoomLevel + 1] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 2),
            [/* 3 */MinZoomLevel + 2] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 3),
            [/* 4 */MinZoomLevel + 3] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 4),
            [/* 5 */MinZoomLevel + 4] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 5),
            [/* 6 */MinZoomLevel + 5] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 6),
            [/* 7 */MinZoomLevel + 6] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 7),
            [/* 8 */MinZoomLevel + 7] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 8),
        };

        /// <summary>Samsung DirectZoomMap_Laser</summary>
        public static readonly Dictionary<int, Tuple<CameraInformation, int>> DirectZoomMap_Laser = new Dictionary<int, Tuple<CameraInformation, int>>
        {
            [/* 1 */MinZoomLevel + 0] = new Tuple<CameraInformation, int>(CameraInformation.Laser, 1),
            [/* 2 */MinZoomLevel + 1] = new Tuple<CameraInformation, int>(CameraInformation.Laser, 2),
            [/* 3 */MinZoomLevel + 2] = new Tuple<CameraInformation, int>(CameraInformation.Laser, 3),
            [/* 4 */MinZoomLevel + 3] = new Tuple<CameraInformation, int>(CameraInformation.Laser, 4),
            [/* 5 */MinZoomLevel + 4] = new Tuple<CameraInformation, int>(CameraInformation.Laser, 5),
            [/* 6 */MinZoomLevel + 5] = new Tuple<CameraInformation, int>(CameraInformation.Laser, 6),
        };

        /// <summary>カメラステータス</summary>
        private static readonly List<VisionFeatures> _visions = new List<VisionFeatures>();

        /// <summary>
        /// Last flip state sent as a Flip notification. It is null until the first frame, so the
        /// first video frame processed while the camera is not None always produces a Flip
        /// notification, whichever way the image is oriented.
        /// </summary>
        private static bool? _currentFlip = null;
        private static string _lastQueuedId = string.Empty;

        /// <summary>
        /// One slot shared by every VisionFeatures instance. OnVideoUpdate waits at most 10 ms for
        /// it, so a frame that arrives while another frame is still being turned into a container
        /// is dropped rather than queued.
        /// </summary>
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Four standard-camera steps with values 1 to 4. While this table is active, MaxZoomLevel
        /// is 4 and ChangeZoom accepts levels 1 to 4 only.
        /// </summary>
        public static readonly Dictionary<int, Tuple<CameraInformation, int>> DirectZoomMap_SSeries = new Dictionary<int, Tuple<CameraInformation, int>>
        {
            [/* 1 */MinZoomLevel + 0] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 1),
            [/* 2 */MinZoomLevel + 1] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 2),
            [/* 3 */MinZoomLevel + 2] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 3),
            [/* 4 */MinZoomLevel + 3] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 4)
        };
        /// <summary>
        /// Every value here is 100 or more, so ChangeZoom sends each of these levels down the focus
        /// path instead of restarting video. Level 1 (105) ends in SetFocus(5) and level 5 (200)
        /// ends in SetFocus(100).
        /// </summary>
        public static readonly Dictionary<int, Tuple<CameraInformation, int>> DirectZoomMap_RiSeries = new Dictionary<int, Tuple<CameraInformation, int>>
        {
            [/* 1 */MinZoomLevel + 0] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 105),
            [/* 2 */MinZoomLevel + 1] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 110),
            [/* 3 */MinZoomLevel + 2] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 120),
            [/* 4 */MinZoomLevel + 3] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 150),
            [/* 5 */MinZoomLevel + 4] = new Tuple<CameraInformation, int>(CameraInformation.Standard, 200),
        };

        /// <summary>
        /// Active level table. StartVideo and StartVideoEx replace it: the per-instrument table for
        /// the Standard camera, the Laser table for any other camera except None. MaxZoomLevel
        /// reads its count, e.g. 8 for the default table and 6 for Laser. ChangeZoom indexes it
        /// directly, so a level outside its keys throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<int, Tuple<CameraInformation, int>> DirectZoomMap { get; set; } = DirectZoomMap_Default;


        /// <summary>現在のカメラ</summary>
        public static CameraInformation CurrentCameraInformation { get; private set; } = CameraInformation.Standard;

        /// <summary>現在のズーム段数</summary>
        public static int CurrentZoomLevel { get; private set; } = MinZoomLevel;

        /// <summary>現在の輝度(標準カメラのみ)</summary>
        public static int CurrentBrightness { get; private set; } = 3;

        /// <summary>現在の鮮鋭度(標準カメラのみ)</summary>
        public static int CurrentSharpness { get; private set; } = 3;

        /// <summary>現在のフォーカスモード</summary>

        public static FocusMode CurrentFocusMode { get; private set; } = (FocusMode)(-1);

        /// <summary>現在のホワイトバランス(標準カメラのみ)</summary>
        public static WhiteBalanceType CurrentWhiteBalance { get; private set; } = WhiteBalanceType.AWB;

        /// <summary>現在の現在のフレームレート</summary>
        public static FrameRate CurrentFrameRate { get; private set; } = FrameRate.fps5;

        /// <summary>映像品質</summary>
        public static double VideoQuality { get; private set; } = 0.4;
        /// <summary>
        /// クライアント対象インサトゥルメント
        /// </summary>
        public static Instrument_Type InstrumentType { get; private set; } = Instrument_Type.SXSeries;

        /// <summary>視線長</summary>
        public static double SlopeLength { get; set; } = 0;

        /// <summary>
        /// Selects the zoom table in GetDirectZoomMap and the parameter set read by
        /// VideoImagePrmIO. SaveInstrumentType only ever assigns SSeries, SXSeries or RiSeries.
        /// </summary>
        public enum Instrument_Type
        {
            /// <summary>
            /// SeriesS
            /// </summary>
            SSeries = 0,
            /// <summary>
            /// SXSeries
            /// </summary>
            SXSeries = 1,
            /// <summary>
            /// BrimetoRi
            /// </summary>
            RiSeries = 2,
            /// <summary>
            /// Shares the value 2 with RiSeries, so at runtime the two names are the same value and
            /// every RiSeries case also matches this one.
            /// </summary>
            Brimeto = RiSeries,
            /// <summary>
            /// No case in GetDirectZoomMap names this value, so it gets the default eight-step
            /// table.
            /// </summary>
            ROBOTIC = 4,
        }

        /// <summary>ズーム段数をセットする</summary>
        public static void SetCurrentZoomLevel(int input)
        {
            // Only the stored level changes; nothing is sent to the camera. The value takes effect
            // through the next brightness, sharpness or white balance request and the VideoStatus
            // notifications, which all pass CurrentZoomLevel.
            CurrentZoomLevel = input;
        }

        /// <summary>カメラ映像</summary>
        public static ImageContainer Container { get; private set; }

        /// <summary>パノラマ状態</summary>
        public static PanoramaState PanoramaState { get; private set; }

        /// <summary>カメラが起動しているかどうか</summary>
        public static bool IsStreaming
        {
            get
            {
                // The list is read without the _visions lock, so an exception caused by a
                // concurrent change is swallowed here and the property reports false.
                try
                {
                    // Only the entry for CurrentCameraInformation counts, so another camera that
                    // is streaming does not make this true.
                    var target = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    if (target != null)
                    {
                        return target.IsStreaming;
                    }
                }
                catch (Exception ex)
                {
                }

                return false;
            }
        }

        /// <summary>カメラが解放中かどうか</summary>
        public static bool IsDisposing
        {
            // True while any wrapper is inside CancelPanorama(true), which runs during Dispose and
            // is the only place a wrapper's IsDisposing is set.
            get
            {
                foreach (var vision in _visions)
                {
                    if (vision.IsDisposing)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>カメラ機能の初期化をしつつ、接続が無ければ初期化しない</summary>
        public static bool Initialize(CameraInformation camInformation)
        {
            try
            {
                // A wrapper is created at most once per camera: only when none exists yet, Sensor
                // is set and the connection is Connected. An existing entry stays in the list
                // after the connection drops, until Dispose clears it.
                if (_visions.Count(x => x.CameraInformation == camInformation) == 0 
                    && Sensor != null
                    && Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Connected)
                {
                    var ssiVision = Sensor.GetInterface<ISsiVision>();
                    if (ssiVision != null)
                    {
                        // Stored brightness, sharpness, white balance and frame rate are reloaded
                        // only when a new wrapper is about to be created, so any values set since
                        // then by the Change methods are replaced at this point.
                        InitializeCurrentParameter();
                        _visions.Add(new VisionFeatures(ssiVision, camInformation));
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is shown and swallowed; the result below then depends only on
                // whether an entry already existed before the failure.
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);

            }

            // True when an entry exists for the camera, whether created now or earlier. Every
            // public operation uses this as its gate before looking the wrapper up, so a false
            // here means the sensor was not connected when the camera was first needed.
            return _visions.Count(x => x.CameraInformation == camInformation) != 0;
        }

        public static void InitializeCurrentParameter()
        {
            // Parameters are read for whatever InstrumentType holds at this moment, which is
            // SXSeries until SaveInstrumentType runs. Calling SaveInstrumentType before the first
            // Initialize makes the loaded values match the connected instrument.
            var videoPrmIO = new ObveDex.Mobile.Common.VideoImagePrmIO(InstrumentType);
            videoPrmIO.Read();
            CurrentBrightness = videoPrmIO.ConvertBrightnessType(videoPrmIO.Brightness);
            CurrentSharpness = videoPrmIO.ConvertSharpnessType(videoPrmIO.Sharpness);
            CurrentWhiteBalance = videoPrmIO.WhiteBalance;
            // The frame rate does not come from the video parameter store but from the instrument
            // connection style read in GetFrameRate.
            CurrentFrameRate = GetFrameRate();
        }

        private static FrameRate GetFrameRate()
        {
            var instPrm = new InstrumentPrmIO();
            instPrm.Read();
            // S and Ri over Bluetooth get 1 fps, SX and Ri get 5 fps, and any other connection
            // style falls through to 1 fps.
            switch (instPrm.ConnectInstrumnetStyle)
            {
                case ConnectionInstrumnetType.BrimetoS:
                    return FrameRate.fps1;
                case ConnectionInstrumnetType.BrimetoSX:
                    return FrameRate.fps5;
                case ConnectionInstrumnetType.BrimetoRi:
                    return FrameRate.fps5;
                case ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    return FrameRate.fps1;
            }
            return FrameRate.fps1;
        }
        /// <summary>ズーム段数に応じたカメラをセットする</summary>
        public static bool ChangeZoom(int zoomLevel, Action callback = null)
        {
            // Item2 values of 100 or more are handled as focus settings instead of zoom steps. For
            // example, Ri table level 3 gives 120, which goes to ChangeZoomByFocusMode and ends in
            // SetFocus(20); default table level 3 gives 3, which goes to ChangeZoomMain.
            int setting = DirectZoomMap[zoomLevel].Item2;
            if (setting >= 100)
            {
                return ChangeZoomByFocusMode(setting, callback);
            }
            else
            {
                return ChangeZoomMain(zoomLevel, callback);
            }
        }

        /// <summary>ズーム段数に応じたカメラをセットする</summary>
        private static bool ChangeZoomMain(int zoomLevel, Action callback = null)
        {
            try
            {
                // The lock serializes this with every other call that initializes, starts, changes
                // or stops video through the shared list.
                lock (_visions)
                {
                    // The table entry chooses the camera, so a level from the Laser table
                    // initializes and drives the Laser camera even if another camera is current.
                    var zoomCameraInformation = DirectZoomMap[zoomLevel].Item1;                    
                    if (!Initialize(zoomCameraInformation))
                    {
                        return false;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == zoomCameraInformation);
                    _visions.ForEach(x => x.UnsubscribeEvent());
                    if (currentVision != null)
                    {
                        // The device applies the change asynchronously. CurrentZoomLevel and the
                        // VideoStatus notification are updated only when the result is true, so a
                        // failed change leaves the previous level in place.
                        currentVision.StartVideo(zoomLevel, CurrentBrightness, CurrentSharpness, CurrentWhiteBalance, VideoQuality, CurrentFrameRate, result =>
                        {
                            if (result)
                            {
                                CurrentZoomLevel = zoomLevel;
                                SensorManager.Notify(SensorEventType.VideoStatus, new VideoStatus(CurrentZoomLevel, CurrentSharpness, CurrentBrightness, (int)CurrentWhiteBalance));
                            }
                        });
                        // True means the request was handed to the wrapper; whether the zoom took
                        // effect is only known inside the result callback.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
            finally
            {
                // The finally block runs the callback on every path, including failed
                // initialization and exceptions. It runs as this method returns, which can be
                // before the StartVideo result callback above has fired.
                if (callback != null)
                {
                    callback.Invoke();
                }
            }

            return false;
        }

        /// <summary>
        /// Needs a connected sensor; otherwise it returns false and the callback is not run. Focus
        /// mode is first switched to Lock, and only once that completes is the distance setting
        /// minus 100 applied and the caller's callback run. The method returns true as soon as the
        /// request is queued, because ChangeFocusMode does its work on a pool task.
        /// </summary>
        private static bool ChangeZoomByFocusMode(int setting, Action callback)
        {
            if (Sensor != null
                && Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Connected)
            {
                var current = Sensor.GetInterface<Brimeto.Ssi.Interfaces.TotalStation.Targets.ISsiTargets>().GetTarget()
                    as IPrismAdvancedTarget;
                if (current != null)
                {
                    var state = current.State;
                }

                ChangeFocusMode(FocusMode.Lock, () =>
                {
                    // For example, a table value of 150 becomes SetFocus(50) on the current
                    // camera, after the Lock mode change has completed.
                    SetFocus(setting - 100);
                    callback?.Invoke();
                });

                return true;
            }
            return false;
        }

        /// <summary>輝度変更(標準カメラのみ)</summary>
        public static bool ChangeBrightness(int brightness)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        return false;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    _visions.ForEach(x => x.UnsubscribeEvent());
                    if (currentVision != null)
                    {
                        // Only brightness differs from the stored values; zoom, sharpness, white
                        // balance, quality and frame rate are resent as they are.
                        // CurrentBrightness changes in the callback on success, so reads made
                        // while the request is pending still return the old value.
                        currentVision.StartVideo(CurrentZoomLevel, brightness, CurrentSharpness, CurrentWhiteBalance, VideoQuality, CurrentFrameRate, result =>
                        {
                            if (result)
                            {
                                CurrentBrightness = brightness;
                                SensorManager.Notify(SensorEventType.VideoStatus, new VideoStatus(CurrentZoomLevel, CurrentSharpness, CurrentBrightness, (int)CurrentWhiteBalance));
                            }
                        });
                        // As with zoom, true only reports that the request was issued.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        /// <summary>鮮鋭度変更(標準カメラのみ)</summary>
        public static bool ChangeSharpness(int sharpness)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        return false;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    _visions.ForEach(x => x.UnsubscribeEvent());
                    if (currentVision != null)
                    {
                        // Same pattern as ChangeBrightness, with sharpness as the only changed
                        // value; CurrentSharpness is replaced only when the device reports
                        // success.
                        currentVision.StartVideo(CurrentZoomLevel, CurrentBrightness, sharpness, CurrentWhiteBalance, VideoQuality, CurrentFrameRate, result =>
                        {
                            if (result)
                            {
                                CurrentSharpness = sharpness;
                                SensorManager.Notify(SensorEventType.VideoStatus, new VideoStatus(CurrentZoomLevel, CurrentSharpness, CurrentBrightness, (int)CurrentWhiteBalance));
                            }
                        });
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        /// <summary>ホワイトバランス変更(標準カメラのみ)</summary>
        public static bool ChangeWhiteBalance(WhiteBalanceType wb)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        return false;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    _visions.ForEach(x => x.UnsubscribeEvent());
                    if (currentVision != null)
                    {
                        // Same pattern again for white balance; the requested type is added to the
                        // parameter list only if the camera reports it as supported, and
                        // CurrentWhiteBalance changes only on a true result.
                        currentVision.StartVideo(CurrentZoomLevel, CurrentBrightness, CurrentSharpness, wb, VideoQuality, CurrentFrameRate, result =>
                        {
                            if (result)
                            {
                                CurrentWhiteBalance = wb;
                                SensorManager.Notify(SensorEventType.VideoStatus, new VideoStatus(CurrentZoomLevel, CurrentSharpness, CurrentBrightness, (int)CurrentWhiteBalance));
                            }
                        });
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static bool ChangeFocusMode(bool isFocusModeAuto, Action callback)
        {
            // True maps to FocusMode.Lock and false to FocusMode.Manual.
            return ChangeFocusMode(isFocusModeAuto ? FocusMode.Lock : FocusMode.Manual, callback);
        }

        public static bool ChangeFocusMode(FocusMode mode, Action callback)
        {
            // All work runs on the thread pool and the method returns true at once, whatever the
            // outcome. Completion is signalled only through callback.
            Task.Run(() =>
            {
                var isSetted = false;
                // For TargetTracking the prism target is first put into RangingPoint working mode.
                // isSetted records whether the mode actually changed, since SetTargetWorkingMode
                // returns false when the target already had that mode or no prism target exists.
                if (mode == FocusMode.TargetTracking)
                {
                    isSetted = SetTargetWorkingMode(WorkingMode.RangingPoint);
                }

                ChangeFocusModeMain(mode, () =>
                {
                    // Tracking is set afterwards only when this call itself switched the target to
                    // RangingPoint, so a target that was already in RangingPoint is left there.
                    if (isSetted)
                    {
                        isSetted = SetTargetWorkingMode(WorkingMode.Tracking);
                    }

                    callback?.Invoke();
                });
            });
            return true;
        }

        private static bool ChangeFocusModeMain(FocusMode mode, Action callback)
        {
            try
            {
                lock (_visions)
                {
                    // Every early exit still hands the callback to a pool task, so waiters such as
                    // ChangeFocusModeAsync and ChangeZoomByFocusMode receive a completion even
                    // when nothing was changed.
                    if (!Initialize(CurrentCameraInformation))
                    {
                        Task.Run(() => callback?.Invoke());
                        return false;
                    }

                    var vision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    if (vision != null)
                    {
                        // A camera without a focus feature cannot change focus mode, so the call
                        // ends here with false.
                        if (!vision.IssupoFocusMode())
                        {
                            Task.Run(() => callback?.Invoke());
                            return false;
                        }

                        var currentMode = vision.GetFocusMode();
                        // When the device already reports the requested mode no request is sent,
                        // and CurrentFocusMode is left as it was.
                        if (mode == currentMode)
                        {
                            Task.Run(() => callback?.Invoke());
                        }
                        else
                        {
                            vision.ChangeFocusMode(mode, () =>
                            {
                                // CurrentFocusMode is read back from the device after the change
                                // instead of being set to mode, so it reflects the mode the device
                                // ended up in.
                                CurrentFocusMode = vision.GetFocusMode();
                                Task.Run(() => callback?.Invoke());
                            });
                        }

                        return true;
                    }
                    else
                    {
                        Task.Run(() => callback?.Invoke());
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the callback runs directly on this thread, before the error is
                // shown.
                callback?.Invoke();
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }
        private static bool SetTargetWorkingMode(WorkingMode workingMode)
        {
            // Returns true only when it changes something: a targets interface exists, its current
            // target is an IPrismAdvancedTarget and that target had a different working mode.
            // SetTarget writes the modified target object back to the sensor.
            var ssiTarget = Sensor.GetInterface<Brimeto.Ssi.Interfaces.TotalStation.Targets.ISsiTargets>();
            if (ssiTarget != null)
            {
                var target = ssiTarget.GetTarget() as IPrismAdvancedTarget;
                if (target != null)
                {
                    if (target.WorkingMode != workingMode)
                    {
                       target.WorkingMode = workingMode;
                       ssiTarget.SetTarget(target);
                        return true;
                    }
                }
            }
            return false;
        }

        public async static Task ChangeFocusModeAsync(bool isFocusModeAuto)
        {
            // Does nothing unless the last recorded focus mode is TargetTracking; in any other
            // mode the task completes at once.
            if (CurrentFocusMode == FocusMode.TargetTracking)
            {
                var isSetted = false;
                ChangeFocusMode(isFocusModeAuto, () =>
                {
                    isSetted = true;
                });
                // Polls every 100 ms for up to 200 rounds, so it waits about 20 seconds at most.
                // It returns on completion or on timeout and does not report which of the two
                // happened.
                for (int i = 0; i < 200; i++)
                {
                    await Task.Delay(100);
                    if (isSetted)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>手動フォーカス可能か</summary>
        public static bool IsEnableFocus()
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        return false;
                    }

                    var vision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    if (vision != null)
                    {
                        // The wrapper's own focus check must pass before the zoom rule below is
                        // applied.
                        var enable = vision.IsEnableFocus();
                        if (!enable)
                        {
                            return false;
                        }

                        // On the standard camera manual focus also needs a zoom level above 4;
                        // with the default table that means levels 5 to 8, with the SSeries table
                        // it is never reached.
                        if (CurrentCameraInformation == CameraInformation.Standard)
                        {
                            enable = CurrentZoomLevel > 4;
                        }
                        return enable;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static bool IsSupportedFocus()
        {
            try
            {
                lock (_visions)
                {
                    // Checks the Telescope camera directly through the sensor interface instead of
                    // the _visions cache, so it answers before any Initialize call and regardless
                    // of CurrentCameraInformation.
                    if (Sensor == null)
                    {
                        return false;
                    }
                    var vision = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Vision.ISsiVision>();
                    if (vision != null)
                    {
                        if (!vision.HasCamera(CameraInformation.Telescope))
                        {
                            return false;
                        }
                        var camera = vision.GetCamera(CameraInformation.Telescope);
                        if (camera != null)
                        {
                            var feature = camera.GetFeature<ICameraFeatureFocus>(CameraFeatureType.Focus);

                            return feature != null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static bool IsSupportedImage()
        {
            try
            {
                var instName = GetInstrumentName();
                // Any instrument whose name contains "Brimeto Ri" reports no still image support,
                // whatever the camera offers.
                if (instName.Contains("Brimeto Ri"))
                {
                    return false;
                }

                // There is no Initialize call here, so the answer is false until the current
                // camera's wrapper exists; only that wrapper's image feature counts.
                var vision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                return vision?.IsSupportedImage ?? false;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        /// <summary>フォーカス</summary>
        public static bool SetFocus(double distance)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        return false;
                    }

                    var vision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    if (vision != null)
                    {
                        // The bool from SetFocusDistance is not examined; true here means the
                        // request reached a wrapper.
                        vision.SetFocusDistance(distance);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static bool SetFocusStep(int step)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        return false;
                    }

                    var vision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    if (vision != null)
                    {
                        // As with SetFocus, the stepper result is not examined and true only means
                        // a wrapper received the step.
                        vision.SetFocusStepper(step);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static ObveDex.Mobile.Common.Distance GetFocus()
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        return ObveDex.Mobile.Common.Distance.DataEmpty;
                    }

                    var vision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    if (vision != null)
                    {
                        // The device distance, a double, is turned into a Distance through the
                        // type's explicit conversion; DataEmpty stands for no wrapper or an
                        // exception.
                        return (ObveDex.Mobile.Common.Distance)vision.GetFocusDistance();
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return ObveDex.Mobile.Common.Distance.DataEmpty;
        }

        public static int GetFocusStep()
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(CurrentCameraInformation))
                    {
                        // 0 is returned both when no wrapper exists and after an exception, so
                        // callers cannot tell those cases from a real step of 0.
                        return 0;
                    }

                    var vision = _visions.FirstOrDefault(x => x.CameraInformation == CurrentCameraInformation);
                    if (vision != null)
                    {
                        return vision.GetFocusStepper();
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return 0;
        }

        /// <summary>カメラ映像を開始する</summary>
        public static bool StartVideo(CameraInformation cameraInformation, int zoomLevel, Action callback = null)
        {
            try
            {
                lock (_visions)
                {
                    // On failure the callback is queued on a pool task, so it never runs on the
                    // caller's thread in this case.
                    if (!Initialize(cameraInformation))
                    {
                        if (callback != null)
                        {
                            Task.Run(() => { callback.Invoke(); });
                        }
                        return false;
                    }

                    // None leaves the table unchanged. Standard uses
                    // GetDirectZoomMap(InstrumentType) and any other camera uses the Laser table.
                    // For example, RiSeries with the Standard camera selects the five-level Ri
                    // table and MaxZoomLevel becomes 5 at once, before the device has answered.
                    if (cameraInformation != CameraInformation.None)
                    {
                        var instrumentType = InstrumentType;
                        var dMap = GetDirectZoomMap(instrumentType);
                        DirectZoomMap = cameraInformation == CameraInformation.Standard ? dMap : DirectZoomMap_Laser;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == cameraInformation);
                    _visions.ForEach(x => x.UnsubscribeEvent());
                    if (currentVision != null)
                    {
                        // On success zoom and camera are stored and VideoStatus is sent. The
                        // finally block queues the caller's callback whether or not the start
                        // succeeded, and also after an exception inside the result handler.
                        currentVision.StartVideo(zoomLevel, CurrentBrightness, CurrentSharpness, CurrentWhiteBalance, VideoQuality, CurrentFrameRate, result =>
                        {
                            try
                            {
                                if (result)
                                {
                                    CurrentZoomLevel = zoomLevel;
                                    CurrentCameraInformation = cameraInformation;
                                    SensorManager.Notify(SensorEventType.VideoStatus, new VideoStatus(CurrentZoomLevel, CurrentSharpness, CurrentBrightness, (int)CurrentWhiteBalance));
                                }
                            }
                            catch (Exception ex)
                            {
                                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                            }
                            finally
                            {
                                if (callback != null)
                                {
                                    Task.Run(() => { callback.Invoke(); });
                                }
                            }
                        });
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
            // Reached after an exception or when no wrapper was found; here the callback runs
            // synchronously on the caller's thread, unlike the queued calls above.
            if (callback != null)
            {
                callback.Invoke();
            }

            return false;
        }

        private static Dictionary<int, Tuple<CameraInformation, int>> GetDirectZoomMap(Instrument_Type instrumentType)
        {
            // SSeries gets four steps, RiSeries and its alias the focus-value table, and SXSeries
            // or ROBOTIC the default eight steps.
            switch (instrumentType)
            {
                case Instrument_Type.SSeries:
                    return DirectZoomMap_SSeries;
                case Instrument_Type.RiSeries:
                    return DirectZoomMap_RiSeries;
            }
            return DirectZoomMap_Default;
        }

        public static bool StartVideoEx(CameraInformation cameraInformation, int zoomLevel, double videoquality, FrameRate frameRate, Action<bool> callback = null)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(cameraInformation))
                    {
                        if (callback != null)
                        {
                            Task.Run(() => { callback.Invoke(false); });
                        }
                        return false;
                    }

                    if (cameraInformation != CameraInformation.None)
                    {
                        var instrumentType = InstrumentType;
                        var map = GetDirectZoomMap(instrumentType);

                        DirectZoomMap = cameraInformation == CameraInformation.Standard ? map : DirectZoomMap_Laser;
                    }
                    // VideoQuality is stored before the start is attempted and stays changed even
                    // if the start fails; StartVideo and the Change methods reuse it afterwards.
                    VideoQuality = videoquality;

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == cameraInformation);
                    _visions.ForEach(x => x.UnsubscribeEvent());
                    if (currentVision != null)
                    {
                        // If the camera is already streaming nothing is sent: zoom, quality and
                        // frameRate are not applied to the stream, CurrentFrameRate is not
                        // changed, and callback(true) is queued.
                        if (currentVision.IsStreaming)
                        {
                            if (callback != null)
                            {
                                Task.Run(() => { callback.Invoke(true); });
                            }

                            return true;
                        }
                        else
                        {
                            // Unlike StartVideo, this always uses BeginStartVideo in the wrapper
                            // and takes the frame rate from the argument; CurrentFrameRate is
                            // updated only on success.
                            currentVision.StartVideoEx(zoomLevel, CurrentBrightness, CurrentSharpness, CurrentWhiteBalance, VideoQuality, frameRate, result =>
                            {
                                var ret = false;
                                try
                                {
                                    // ret is set before the state updates, so the callback still
                                    // receives the device result even if storing the state or
                                    // notifying throws.
                                    ret = result;
                                    if (result)
                                    {
                                        CurrentZoomLevel = zoomLevel;
                                        CurrentCameraInformation = cameraInformation;
                                        CurrentFrameRate = frameRate;
                                        SensorManager.Notify(SensorEventType.VideoStatus, new VideoStatus(CurrentZoomLevel, CurrentSharpness, CurrentBrightness, (int)CurrentWhiteBalance));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                                }
                                finally
                                {
                                    if (callback != null)
                                    {
                                        Task.Run(() => { callback.Invoke(ret); });
                                    }
                                }
                            });
                            return true;
                        }

                    }
                    else
                    {
                        callback?.Invoke(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
            if (callback != null)
            {
                callback.Invoke(false);
            }

            return false;
        }

        /// <summary>カメラを停止する</summary>
        public static bool StopVideo()
        {
            try
            {
                lock (_visions)
                {
                    // Each wrapper stops its stream only if it is streaming. The method returns
                    // true once the loop finishes, because the individual stop results are not
                    // checked.
                    foreach (var visionFeature in _visions)
                    {
                        visionFeature.StopVideo();
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        /// <summary>カメラを停止する</summary>
        public static bool StopVideo(CameraInformation cameraInformation)
        {
            var result = StopVideo();
            if (result)
            {
                // The camera is recorded only when the stop loop completed, so IsStreaming and the
                // current-camera methods then refer to this camera.
                CurrentCameraInformation = cameraInformation;
            }

            return result;
        }

        public static void SetCurrentCameraInformation(CameraInformation cameraInformation)
        {
            CurrentCameraInformation = cameraInformation;
        }

        /// <summary>ssi</summary>
        public static ISsiVision ISsiVision => Sensor.GetInterface<ISsiVision>();

        /// <summary>
        /// The SX test runs before the Ri test, so a name matching both maps to SXSeries. Any other
        /// name, and an empty name from a missing sensor or property, maps to SSeries.
        /// </summary>
        public static void SaveInstrumentType()
        {
            var instName = GetInstrumentName();
            if (!string.IsNullOrEmpty(instName))
            {
                if (instName.Contains("SX1"))
                {
                    InstrumentType = Instrument_Type.SXSeries;
                }
                else if (instName.Contains("Ri"))
                {
                    InstrumentType = Instrument_Type.RiSeries;
                }
                else
                {
                    InstrumentType = Instrument_Type.SSeries;
                }
            }
            else
            {
                InstrumentType = Instrument_Type.SSeries;
            }
        }

        private static string GetInstrumentName()
        {
            // Returns an empty string if the sensor, its properties interface or the name property
            // is missing; SaveInstrumentType treats that as SSeries.
            if (Sensor != null)
            {
                var properties = Sensor.GetInterface<ISsiSensorProperties>();
                if (properties != null)
                {
                    var property = properties.GetProperty<ISensorNameProperty>(SensorPropertyType.Name);
                    if (property != null)
                    {
                        return property.Value;
                    }
                }
            }

            return string.Empty;
        }
        /// <summary>ホワイトバランスの対応可否判定</summary>
        public static bool IsSupportedWhiteBalanceType(WhiteBalanceType whiteBalanceType)
        {
            // Always asks the Standard camera's wrapper, regardless of CurrentCameraInformation,
            // and answers false until that camera has been initialized.
            var current = _visions.FirstOrDefault(x => x.CameraInformation == CameraInformation.Standard);
            if (current == null)
            {
                return false;
            }
            return current.IsSupportedWhiteBalanceType(whiteBalanceType);
        }

        public static bool StartPanorama(FrameType frameType, IEnumerable<Avd> angles, int newOverlap, bool newExposure, CameraInformation camera, Action<bool> callback)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(camera))
                    {
                        return false;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == camera);
                    if (currentVision != null)
                    {
                        // Exceptions from building the frame, such as the
                        // ArgumentOutOfRangeException thrown for too wide a span, reach the catch
                        // below and are shown; the method then returns false.
                        return currentVision.StartPanorama(frameType, angles, newOverlap, newExposure, callback);
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static IFrame CreateFrame(FrameType frame, IEnumerable<Avd> angles, ICaptureParameterFrame param)
        {
            // Full ignores the angles entirely, and a frame type with no case here gives null,
            // which GetPanoramaCaptureParameter then stores as the frame.
            switch (frame)
            {
                case FrameType.Rectangular:
                    return CreateRectangularFrame(angles, param);
                case FrameType.Polygonal:
                    return CreatePolygonalFrame(angles, param);
                case FrameType.Ring:
                    // Ring and Dome may hand back a different frame type than asked for, depending
                    // on the points given.
                    return CreateRingFrame(angles, param);
                case FrameType.Dome:
                    return CreateDomeFrame(angles, param);
                case FrameType.Full:
                    return CreateFullFrame(param);
                case FrameType.Planar:
                    return CreatePlanarFrame(angles, param);
            }
            return null;
        }

        private static IFrame CreateRectangularFrame(IEnumerable<Avd> angles, ICaptureParameterFrame param)
        {
            // Fewer than two points give null. Only the first and last points become the opposite
            // corners; points in between are normalized but not used.
            if (angles.Count() < 2)
            {
                return null;
            }

            var frame = param.CreateFrame(FrameType.Rectangular) as IFrameRectangular;
            var array = new List<HaVaAngles>();

            foreach (var point in angles)
            {
                var angle = new HaVaAngles(point.Ha, point.Va);
                array.Add(NormalizeAngles(angle));
            }

            frame.SetOppositeCorners(new HaVaAngles(array.First().HorizontalAngle, array.First().VerticalAngle), new HaVaAngles(array.Last().HorizontalAngle, array.Last().VerticalAngle));
            // The span is checked after the frame has computed it from the corners, and a span
            // beyond 2π throws instead of returning a frame.
            if (frame.HorizontalSpan > Math.PI * 2.0)
            {
                throw new ArgumentOutOfRangeException("value", "Horizontal span is bigger than 2Pi");
            }

            return frame;
        }

        private static IFrame CreatePolygonalFrame(IEnumerable<Avd> angles, ICaptureParameterFrame param)
        {
            var frame = param.CreateFrame(FrameType.Polygonal) as IFramePolygonal;
            var array = new List<HaVaAngles>();

            foreach (var point in angles)
            {
                var angle = new HaVaAngles(point.Ha, point.Va);
                array.Add(NormalizeAngles(angle));
            }

            // 天底を跨ぐポリゴンでは、天底の前後のVertexを補う必要がある
            var list = CheckZentiCycle(array);

            // 鉛直角が天底を超えている点があるかチェック
            // ポリゴンの天頂・天底を跨ぐチェック
            foreach (var item in list)
            {
                // The 2.6 limit is applied after CheckZentiCycle, so inserted vertices are checked
                // too, and any vertex above it rejects the whole polygon.
                if (item.VerticalAngle > 2.6)
                {
                    throw new ArgumentOutOfRangeException("vertex", "At least one of the vertices vertical angle is greater than the maximal value.");
                }
            }

            // The span check happens only after the vertices have been assigned, since the frame
            // derives HorizontalSpan from them.
            frame.VertexList = list;
            if (frame.HorizontalSpan > Math.PI * 2.0)
            {
                throw new ArgumentOutOfRangeException("value", "Horizontal span is bigger than 2Pi");
            }

            return frame;
        }

        private static IFrame CreateRingFrame(IEnumerable<Avd> angles, ICaptureParameterFrame param)
        {
            if (angles.Count() < 2)
            {
                return null;
            }

            // Only the first and last points are used; both are normalized before their horizontal
            // angles are compared.
            var start = new HaVaAngles(angles.First().Ha, angles.First().Va);
            var stop = new HaVaAngles(angles.Last().Ha, angles.Last().Va);
            start = NormalizeAngles(start);
            stop = NormalizeAngles(stop);

            // 2点の水平角が一致している場合、レクタングルパノラマは通常の動作をしない
            // したがって、水平角が 2点共通である水平角を持つレクタングルフレームは、リングフレームへ変換される必要がある
            // 詳しくはレクタングルFOV動作を参照
            // これが原因で生じるバグは、 TSVN-789、TSVN-824、TSVN-899
            if (start.HorizontalAngle == stop.HorizontalAngle)
            {
                // For example, start (1.0, 0.5) and stop (1.0, 1.2) give a Ring from vertical 0.5
                // to 1.2, while stop (1.5, 1.2) would give a rectangle with those two corners.
                var frame = param.CreateFrame(FrameType.Ring) as IFrameRing;
                frame.StartVerticalAngle = start.VerticalAngle;
                frame.StopVerticalAngle = stop.VerticalAngle;
                return frame;
            }
            else
            {
                var frame = param.CreateFrame(FrameType.Rectangular) as IFrameRectangular;
                frame.SetOppositeCorners(start, stop);
                if (frame.HorizontalSpan > Math.PI * 2.0)
                {
                    throw new ArgumentOutOfRangeException("value", "Horizontal span is bigger than 2Pi");
                }

                return frame;
            }
        }
        private static IFrame CreateDomeFrame(IEnumerable<Avd> angles, ICaptureParameterFrame param)
        {
            // Two or more points give a Ring built from the first and last vertical angles, with
            // horizontal angles ignored. One point gives a Dome, and an empty sequence makes
            // First() throw InvalidOperationException.
            if (angles.Count() > 1)
            {
                var frame = param.CreateFrame(FrameType.Ring) as IFrameRing;
                var start = NormalizeAngles(new HaVaAngles(angles.First().Ha, angles.First().Va));
                frame.StartVerticalAngle = start.VerticalAngle;

                var end = NormalizeAngles(new HaVaAngles(angles.Last().Ha, angles.Last().Va));
                frame.StopVerticalAngle = end.VerticalAngle;
                return frame;
            }
            else
            {
                var frame = param.CreateFrame(FrameType.Dome) as IFrameDome;
                var vAngle = angles.First().Va;
                // The single-point dome skips NormalizeAngles; a vertical angle above the frame's
                // limit is mirrored instead, so 5.0 becomes 2π − 5.0 ≈ 1.2832.
                if (vAngle > frame.VerticalLimitMax)
                {
                    vAngle = Math.PI * 2 - vAngle;
                }
                frame.VerticalAngle = vAngle;
                return frame;
            }
        }

        /// <summary>天底、天頂を跨ぐポリゴンの対応</summary>
        private static IList<HaVaAngles> CheckZentiCycle(IList<HaVaAngles> angles)
        {
            // Treats the list as a closed polygon: each vertex is paired with the next, and the
            // last vertex with the first. An edge whose horizontal change is larger than π counts
            // as a crossing, and the indices of the last such edge are kept.
            var array = new List<HaVaAngles>();
            int count = angles.Count();

            int crossCount = 0;
            int crossIndex1 = 0;
            int crossIndex2 = 0;

            for (int i = 0; i < count; i++)
            {
                var start1 = angles[i];
                var stop1 = (i == (count - 1)) ? angles[0] : angles[i + 1];

                // 水平角の変化量
                var deltaAngle = start1.HorizontalAngle - stop1.HorizontalAngle;

                array.Add(start1);
                // For example, a vertex at 6.0 followed by one at 0.3 gives |5.7| > π, so that
                // edge is a crossing.
                if (Math.Abs(deltaAngle) > Math.PI)
                {
                    crossCount++;
                    crossIndex1 = i;
                    crossIndex2 = (i == (count - 1)) ? 0 : i + 1;
                }
            }

            // With no crossing, or with two or more, no vertices are inserted; FixZeroCrossing
            // unwraps the horizontal angles instead.
            if (crossCount != 1)
            {
                FixZeroCrossing(ref array);
                return array;
            }

            var a1HorizonalAngle = array[crossIndex1].HorizontalAngle;
            var a1VerticalAngle = array[crossIndex1].VerticalAngle;
            var a2HorizonalAngle = array[crossIndex2].HorizontalAngle;
            var a2VerticalAngle = array[crossIndex2].VerticalAngle;

            double ha1;
            double ha2;
            // ha1 and ha2 are multiples of 2π next to the crossing. For a1 = 6.0 and a2 = 0.3, a1
            // is larger, so ha1 = ceil(0.3 / 2π)·2π = 2π and ha2 = floor(0.3 / 2π)·2π = 0.
            if (a1HorizonalAngle > a2HorizonalAngle)
            {
                ha1 = Math.Ceiling(a2HorizonalAngle / (Math.PI * 2)) * (Math.PI * 2);
                ha2 = Math.Floor(a2HorizonalAngle / (Math.PI * 2)) * (Math.PI * 2);
            }
            else
            {
                ha1 = Math.Floor(a1HorizonalAngle / (Math.PI * 2)) * (Math.PI * 2);
                ha2 = Math.Ceiling(a1HorizonalAngle / (Math.PI * 2)) * (Math.PI * 2);
            }

            // The vertical angle at the seam is weighted by the two horizontal angles. For a1 =
            // 6.0 with vertical 1.0 and a2 = 0.3 with vertical 1.2: r1 = 6.0 / 6.3 ≈ 0.952 and r2
            // ≈ 0.048, so va ≈ 1.0095.
            var total = a1HorizonalAngle + a2HorizonalAngle;
            var r1 = a1HorizonalAngle / total;
            var r2 = a2HorizonalAngle / total;

            var va = a1VerticalAngle * r1 + a2VerticalAngle * r2;

            // Five vertices go in right after the first vertex of the crossing edge, in order.
            // Polygon (6.0,1.0), (0.3,1.2), (3.0,0.8) becomes (6.0,1.0), (2π,1.0095), (2π,0),
            // (π,0), (0,0), (0,1.0095), (0.3,1.2), (3.0,0.8).
            crossIndex1++;
            array.Insert(crossIndex1++, new HaVaAngles(ha1, va));
            array.Insert(crossIndex1++, new HaVaAngles(ha1, 0));

            // The middle point lies halfway between ha1 and ha2 at vertical 0; with 2π and 0 that
            // is π.
            array.Insert(crossIndex1++, new HaVaAngles(Math.Min(ha1, ha2) + Math.Abs(ha2 - ha1) / 2, 0));

            array.Insert(crossIndex1++, new HaVaAngles(ha2, 0));
            array.Insert(crossIndex1++, new HaVaAngles(ha2, va));

            return array;
        }

        /// <summary>0度、360度まわりで分割された角度を調整する</summary>
        private static void FixZeroCrossing(ref List<HaVaAngles> angles)
        {
            // First pass, forward: each horizontal angle is reduced modulo 4π and raised by 2π
            // when the next vertex lies more than π above it. For 6.0 then 0.2: 6.0 stays, and at
            // the wrap 0.2 sees 6.0 ahead and becomes 6.4832.
            int count = angles.Count();

            for (int i = 0; i < count; i++)
            {
                var start = angles[i];
                var stop = (i == (count - 1)) ? angles[0] : angles[i + 1];

                var startHa = start.HorizontalAngle % (Math.PI * 4);
                var deltaAngle = stop.HorizontalAngle % (Math.PI * 4) - startHa;

                var startDelta = 0.0d;
                if (deltaAngle > Math.PI)
                {
                    startDelta = Math.PI * 2;
                }
                angles[i] = new HaVaAngles(startHa + startDelta, start.VerticalAngle);
            }

            // Second pass, backward from the last vertex to index 1: the previous vertex is raised
            // by 2π when the current one lies more than π above it. In the example 6.4832 − 6.0 is
            // small, so the result stays (6.0, 6.4832).
            for (int i = (count - 1); i > 0; i--)
            {
                var start = angles[i];
                var stop = (i == (0)) ? angles[count - 1] : angles[i - 1];

                var stopHa = stop.HorizontalAngle % (Math.PI * 4);
                var endHa = start.HorizontalAngle % (Math.PI * 4);
                var deltaAngle = endHa - stopHa;

                var stopDelta = 0.0d;
                if (deltaAngle > Math.PI)
                {
                    stopDelta = Math.PI * 2;
                }
                angles[(i == (0)) ? count - 1 : i - 1] = new HaVaAngles(stopHa + stopDelta, stop.VerticalAngle);
            }
        }

        /// <summary>
        /// The four helpers split 0 to 2π into half-open quarters; a negative value or one of 2π or
        /// more belongs to none of them.
        /// </summary>
        private static bool IsInQuadrant1(double haAngle)
        {
            return ((haAngle >= 0) && (haAngle < (Math.PI / 2)));
        }

        private static bool IsInQuadrant2(double haAngle)
        {
            return ((haAngle >= (Math.PI / 2)) && (haAngle < Math.PI));
        }

        private static bool IsInQuadrant3(double haAngle)
        {
            return ((haAngle >= Math.PI) && (haAngle < (Math.PI * 1.5)));
        }

        private static bool IsInQuadrant4(double haAngle)
        {
            return ((haAngle >= (Math.PI * 1.5)) && (haAngle < (Math.PI * 2)));
        }

        /// <summary>0~360, 0~180に正規化</summary>
        private static HaVaAngles NormalizeAngles(HaVaAngles angle)
        {
            // Keeps the vertical angle in 0 to π by pointing the line of sight through the other
            // side: a vertical in [π, 2π) is mirrored and the horizontal turned by π. For example,
            // (0.5, 4.0) becomes (3.6416, 2.2832), and (4.0, 4.0) becomes (0.8584, 2.2832).
            var ha = angle.HorizontalAngle;
            var va = angle.VerticalAngle;
            // Negative horizontal angles are raised in steps of 2π, e.g. −1.0 becomes 5.2832.
            // Values of 2π or more are not reduced.
            while (ha < 0)
            {
                ha += Math.PI * 2;
            }

            if (IsInQuadrant3(va) || IsInQuadrant4(va))
            {
                if (IsInQuadrant1(ha) || IsInQuadrant2(ha))
                {
                    ha = ha + Math.PI;
                    va = Math.PI * 2 - va;
                }
                else if (IsInQuadrant3(ha) || IsInQuadrant4(ha))
                {
                    ha = ha - Math.PI;
                    va = Math.PI * 2 - va;
                }
                else
                {
                    // Reached only when the horizontal angle is 2π or more; since the vertical
                    // angle here is at least π, which is above 2.6, this branch throws.
                    if (va > 2.6)
                    {
                        throw new ArgumentOutOfRangeException("vertex", "At least one of the vertices vertical angle is greater than the maximal value.");
                    }
                }
            }
            return new HaVaAngles(ha, va);
        }

        public static bool CancelPanorama(CameraInformation camera)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(camera))
                    {
                        return false;
                    }

                    // PanoramaState is the static copy kept by OnPanoramaStateChanged, so a cancel
                    // is sent only while the last reported state is Busy.
                    if (PanoramaState == PanoramaState.Busy)
                    {
                        var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == camera);
                        if (currentVision != null)
                        {
                            return currentVision.CancelPanorama(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static bool Estimate(FrameType frameType, IEnumerable<Avd> angles, int newOverlap, bool newExposure, CameraInformation camera, out int count, out TimeSpan time)
        {
            // The outputs are preset, so every failing path reports 0 images and a zero duration.
            count = 0;
            time = TimeSpan.Zero;
            try
            {
                lock (_visions)
                {
                    if (!Initialize(camera))
                    {
                        return false;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == camera);
                    if (currentVision != null)
                    {
                        return currentVision.Estimate(frameType, angles, newOverlap, newExposure, out count, out time);
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        /// <summary>画像取得</summary>
        public static bool StartCapture(int maxWidth, CameraInformation camera, Action<ImageContainer> callback)
        {
            try
            {
                lock (_visions)
                {
                    if (!Initialize(camera))
                    {
                        // On failure the callback receives null on a pool task instead of an
                        // image.
                        Task.Run(() => callback?.Invoke(null));
                        return false;
                    }

                    var currentVision = _visions.FirstOrDefault(x => x.CameraInformation == camera);
                    if (currentVision != null)
                    {
                        currentVision.StartCapture(maxWidth, callback);
                        return true;
                    }
                    else
                    {
                        Task.Run(() => callback?.Invoke(null));
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        public static bool StartCapture(int maxWidth, Action<ImageContainer> callback)
        {
            // Captures with whichever camera is current at the time of the call.
            return StartCapture(maxWidth, CurrentCameraInformation, callback);
        }

        public static void Dispose()
        {
            // Runs without the _visions lock. Each wrapper cancels a busy panorama and stops its
            // video, then the list is emptied so the next Initialize builds fresh wrappers. Only
            // camera and zoom are reset; brightness, sharpness, white balance, focus mode and the
            // zoom table keep their values.
            foreach (var item in _visions)
            {
                item.Dispose();
            }
            _visions.Clear();

            CurrentCameraInformation = CameraInformation.Standard;
            CurrentZoomLevel = MinZoomLevel;
        }

        /// <summary>カメラ機能</summary>
        private class VisionFeatures
        {
            /// <summary>
            /// Each feature field is set only in the constructor and only when the camera has that
            /// feature; null means the feature is not supported, and the members below check for
            /// it.
            /// </summary>
            private ICameraFeatureVideo _featureVideo;
            private ICameraFeaturePanorama _featurePanorama;
            private ICameraFeatureFocus _featureFocus;
            private ICameraFeatureImage _featureImage;
            public CameraInformation CameraInformation { get; }
            /// <summary>
            /// True only while CancelPanorama(true) runs, which makes the static IsDisposing report
            /// true for that time.
            /// </summary>
            public bool IsDisposing { get; private set; }

            /// <summary>カメラが起動しているかどうか</summary>
            public bool IsStreaming => (_featureVideo != null && CurrentCameraInformation != CameraInformation.None && _featureVideo.VideoStreamingState == StreamingState.Streaming);

            /// <summary>
            /// The return value only reports that no exception occurred; the device outcome arrives
            /// through changedCallback.
            /// </summary>
            public bool StartVideo(int zoomLevel, int currentBrightness, int currentSharpness, WhiteBalanceType currentWhiteBalance, double videoquality, FrameRate currentFrameRate, Action<bool> changedCallback)
            {
                try
                {
                    if (_featureVideo != null)
                    {
                        var parameters = GetVideoParameters(zoomLevel, currentBrightness, currentSharpness, currentWhiteBalance, videoquality, currentFrameRate);
                        if (_featureVideo.VideoStreamingState == StreamingState.Streaming)
                        {
                            // A running stream has its parameters changed in place; on success
                            // this wrapper's camera becomes the current camera.
                            SensorDataVision.BeginChangeVideo(_featureVideo, parameters, result =>
                            {
                                if (result)
                                {
                                    CurrentCameraInformation = CameraInformation;
                                    SubscribeEvent();
                                }
                                changedCallback?.Invoke(result);
                            });
                        }
                        else if (_featureVideo.VideoStreamingState == StreamingState.Stopped)
                        {
                            SensorDataVision.BeginStartVideo(_featureVideo, parameters, result =>
                            {
                                if (result)
                                {
                                    SubscribeEvent();
                                }
                                changedCallback?.Invoke(result);
                            });
                        }
                        else
                        {
                            // Any state other than Streaming or Stopped gets an immediate false,
                            // without a request to the device.
                            changedCallback?.Invoke(false);
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }

                return false;
            }

            public bool StartVideoEx(int zoomLevel, int currentBrightness, int currentSharpness, WhiteBalanceType currentWhiteBalance, double videoquality, FrameRate currentFrameRate, Action<bool> changedCallback)
            {
                try
                {
                    if (_featureVideo != null)
                    {
                        var parameters = GetVideoParameters(zoomLevel, currentBrightness, currentSharpness, currentWhiteBalance, videoquality, currentFrameRate);
                        // Always issues a start, whatever the stream state; the static
                        // StartVideoEx returns earlier when the stream is already running.
                        SensorDataVision.BeginStartVideo(_featureVideo, parameters, result =>
                        {
                            if (result)
                            {
                                SubscribeEvent();
                            }
                            changedCallback?.Invoke(result);
                        });
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }

                return false;
            }

            public bool StopVideo(bool isDispose = false)
            {
                try
                {
                    if (_featureVideo != null)
                    {
                        // A stream that is not running is left alone, and true is still returned
                        // because the video feature exists.
                        if (_featureVideo.VideoStreamingState == StreamingState.Streaming)
                        {
                            UnsubscribeEvent();
                            if (SensorDataVision.StopVideo(_featureVideo))
                            {
                                // During disposal the streaming-state handler is removed only
                                // after a successful stop; otherwise it stays attached.
                                if (isDispose)
                                {
                                    // パノラマの開始時と停止時がほぼ同時なのでビジーでもイベントを引き剥がす
                                    _featureVideo.VideoStreamingStateChanged -= OnVideoStreamingStateChanged;
                                }
                            }
                        }
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }

                return false;
            }

            public bool IsEnableFocus()
            {
                return SensorDataVision.IsEnableFocus(_featureFocus);
            }

            public bool ChangeFocusMode(FocusMode focusMode, Action callback)
            {
                return SensorDataVision.SetFocusMode(_featureFocus, focusMode, callback);
            }

            public bool IssupoFocusMode()
            {
                return _featureFocus != null;
            }

            public FocusMode GetFocusMode()
            {
                return SensorDataVision.GetFocusMode();
            }

            public bool SetFocusDistance(double distance)
            {
                return SensorDataVision.FocusToDistance(_featureFocus, distance);
            }

            public bool SetFocusStepper(int stepper)
            {
                return SensorDataVision.SetFocusStepper(_featureFocus, stepper);
            }

            public double GetFocusDistance()
            {
                return SensorDataVision.GetCurrentFocusDistance(_featureFocus);
            }

            public int GetFocusStepper()
            {
                return SensorDataVision.GetFocusStepper(_featureFocus);
            }

            public bool StartCapture(int maxWidth, Action<ImageContainer> callback)
            {
                try
                {
                    if (_featureImage != null)
                    {
                        // Uses the static current brightness, sharpness and white balance,
                        // adjusted per camera in GetImageCaptureParameter.
                        var parameters = GetImageCaptureParameter(maxWidth, CameraInformation, CurrentBrightness, CurrentSharpness, CurrentWhiteBalance);

                        return SensorDataVision.BeginCaptureImage(_featureImage, parameters, callback);
                    }
                    else
                    {
                        // Without an image feature the callback receives null synchronously and
                        // the method returns false.
                        callback?.Invoke(null);
                    }
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }

                return false;
            }

            public bool StartPanorama(FrameType frameType, IEnumerable<Avd> angles, int newOverlap, bool newExposure, Action<bool> callback)
            {
                if (_featurePanorama != null)
                {
                    // Panorama handlers are attached just before the start and removed again in
                    // the completion callback, when the start request fails, or when a DataEmpty
                    // state arrives.
                    PanoramaInitialize();
                    // The panorama always uses brightness 0, sharpness 0 and AWB, whatever the
                    // current video settings are.
                    var parameters = GetPanoramaCaptureParameter(0, 0, WhiteBalanceType.AWB, frameType, angles, newOverlap, newExposure);

                    if (!SensorDataVision.BeginStartPanorama(_featurePanorama, parameters, result =>
                    {
                        PanoramaClear();
                        callback?.Invoke(result);
                    }))
                    {
                        PanoramaClear();
                    }
                }

                return false;
            }

            private void PanoramaInitialize()
            {
                if (_featurePanorama != null)
                {
                    _featurePanorama.PanoramaImage += OnPanoramaImage;
                    _featurePanorama.PanoramaStateChanged += OnPanoramaStateChanged;
                    _featurePanorama.PanoramaStatusUpdate += OnPanoramaStatusChanged;
                }
            }

            private void PanoramaClear()
            {
                if (_featurePanorama != null)
                {
                    _featurePanorama.PanoramaImage -= OnPanoramaImage;
                    _featurePanorama.PanoramaStateChanged -= OnPanoramaStateChanged;
                    _featurePanorama.PanoramaStatusUpdate -= OnPanoramaStatusChanged;
                }
            }

            public bool Estimate(FrameType frameType, IEnumerable<Avd> angles, int newOverlap, bool newExposure, out int count, out TimeSpan time)
            {
                count = 0;
                time = TimeSpan.Zero;
                if (_featurePanorama != null)
                {
                    // Estimation uses the current brightness and white balance, unlike
                    // StartPanorama, with sharpness fixed at 0.
                    var parameters = GetPanoramaCaptureParameter(CurrentBrightness, 0, CurrentWhiteBalance, frameType, angles, newOverlap, newExposure);

                    SensorDataVision.Estimate(_featurePanorama, parameters, out count, out time);
                    return true;
                }

                return false;
            }

            public bool CancelPanorama(bool isDispose = false)
            {
                // Only a busy panorama is cancelled; in any other state nothing happens.
                if (_featurePanorama != null && _featurePanorama.State == PanoramaState.Busy)
                {
                    if (isDispose)
                    {
                        IsDisposing = true;
                    }
                    try
                    {
                        SensorDataVision.StopPanorama(_featurePanorama);
                        return false;
                    }
                    catch
                    {
                        // エラーが発生した場合、
                        // Busy状態のままでStateChanged発生しないので手動でDataEmpty通知を送る
                        PanoramaClear();
                    }
                    finally
                    {
                        // A DataEmpty state is raised by hand when the device has not reached it,
                        // so PanoramaState and listeners leave Busy and the handlers are removed
                        // even when no event comes from the device.
                        if (_featurePanorama.State != PanoramaState.DataEmpty)
                        {
                            OnPanoramaStateChanged(null, new PanoramaStateChangedEventArgs(PanoramaState.DataEmpty));
                        }

                        if (isDispose)
                        {
                            IsDisposing = false;
                        }
                    }
                }

                return false;
            }

            /// <summary>カメラパラメータ一括設定</summary>
            public List<IVideoCaptureParameter> GetVideoParameters(int zoomStepInput, int brightnessInput, int sharpnessInput, WhiteBalanceType whiteBalanceInput, double videoquality, FrameRate frameRate)
            {
                // Each parameter is added only when the video feature supports it and the value is
                // acceptable; anything left out keeps the camera's own setting.
                var parameters = new List<IVideoCaptureParameter>();

                // Zoom
                var zoom = GetVideoCaptureParameter<ICaptureParameterVideoDigitalZoom>(CaptureParameterType.DigitalZoom);
                if (zoom != null)
                {
                    zoom.ZoomStep = zoomStepInput;
                    parameters.Add(zoom);
                }

                // Quarity
                var quarity = GetVideoCaptureParameter<ICaptureParameterVideoQuality>(CaptureParameterType.VideoQuality);
                if (quarity != null)
                {
                    quarity.Quality = videoquality;
                    parameters.Add(quarity);
                }

                // Resolution
                var resolution = GetVideoCaptureParameter<ICaptureParameterVideoResolution>(CaptureParameterType.VideoResolution);
                if (resolution != null)
                {                    
                    // A resolution is sent only when HD960x540 is offered; otherwise no resolution
                    // parameter is added at all.
                    var target = resolution.ListSupportedResolutions().ToList().Find(input => input == Resolution.HD960x540);
                    if (target != null)
                    {
                        resolution.Resolution = Resolution.HD960x540;
                        parameters.Add(resolution);
                    }

                }

                // Brightness
                var brightness = GetVideoCaptureParameter<ICaptureParameterBrightness>(CaptureParameterType.Brightness);
                if (brightness != null)
                {
                    // The brightness must lie within the camera's range, e.g. 3 with a range of 1
                    // to 5 is sent, while 7 is left out rather than clamped.
                    if (brightness.MinBrightness <= brightnessInput && brightnessInput <= brightness.MaxBrightness)
                    {
                        brightness.Brightness = brightnessInput;
                        parameters.Add(brightness);
                    }
                }

                // Sharpness
                var sharpness = GetVideoCaptureParameter<ICaptureParameterSharpness>(CaptureParameterType.Sharpness);
                if (sharpness != null)
                {
                    // Only the upper bound is checked for sharpness.
                    if (sharpnessInput <= sharpness.MaxSharpnessValue)
                    {
                        sharpness.SharpnessModifier = sharpnessInput;
                        parameters.Add(sharpness);
                    }
                }

                // WhiteBalance
                var whiteBalance = GetVideoCaptureParameter<ICaptureParameterWhiteBalance>(CaptureParameterType.WhiteBalance);
                if (whiteBalance != null)
                {
                    if (whiteBalance.IsSupported(whiteBalanceInput))
                    {
                        whiteBalance.WhiteBalanceType = whiteBalanceInput;
                        parameters.Add(whiteBalance);
                    }
                }

                var framerate = GetVideoCaptureParameter<ICaptureParameterFrameRateMaximum>(CaptureParameterType.VideoFrameRate);
                if (framerate != null)
                {
                    // The frame rate is sent only if the camera lists it as supported.
                    if (framerate.IsSupported(frameRate))
                    {
                        framerate.FrameRateMaximum = frameRate;
                        parameters.Add(framerate);
                    }
                }
                return parameters;
            }

            /// <summary>カメラパラメータ生成</summary>
            private T GetVideoCaptureParameter<T>(CaptureParameterType type) where T : class, ICaptureParameter
            {
                // Null is returned when there is no video feature, when the type is unsupported,
                // when creation throws, or when the created object is not a T.
                if (_featureVideo == null || _featureVideo.IsSupported(type) == false)
                {
                    return null;
                }

                try
                {
                    return _featureVideo.CreateCaptureParameter(type) as T;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>スチル画像カメラパラメータ一括設定</summary>
            public List<IImageCaptureParameter> GetImageCaptureParameter(int maxWidth, CameraInformation cameraInformation, int currentBrightness, int currentSharpness, WhiteBalanceType currentWhiteBalance)
            {
                var parameters = new List<IImageCaptureParameter>();

                // Brightness
                var brightness = GetImageCaptureParameter<ICaptureParameterBrightness>(CaptureParameterType.Brightness);
                if (brightness != null)
                {
                    // Standard and Laser use the supplied values; every other camera gets
                    // brightness 0, sharpness 0 and AWB.
                    brightness.Brightness = cameraInformation == CameraInformation.Standard || cameraInformation == CameraInformation.Laser ? currentBrightness : 0;
                    parameters.Add(brightness);
                }

                // Sharpness
                var sharpness = GetImageCaptureParameter<ICaptureParameterSharpness>(CaptureParameterType.Sharpness);
                if (sharpness != null)
                {
                    sharpness.SharpnessModifier = cameraInformation == CameraInformation.Standard || cameraInformation == CameraInformation.Laser ? currentSharpness : 0;
                    parameters.Add(sharpness);
                }

                // WhiteBalance
                var whiteBalance = GetImageCaptureParameter<ICaptureParameterWhiteBalance>(CaptureParameterType.WhiteBalance);
                if (whiteBalance != null)
                {
                    whiteBalance.WhiteBalanceType = cameraInformation == CameraInformation.Standard || cameraInformation == CameraInformation.Laser ? currentWhiteBalance : WhiteBalanceType.AWB;
                    parameters.Add(whiteBalance);
                }

                // Resolution（端末の標準カメラの画素数が4000x3000なので、対応可能な最大サイズにする）
                var resolution = GetImageCaptureParameter<ICaptureParameterImageResolution>(CaptureParameterType.ImageResolution);
                if (resolution != null)
                {
                    resolution.Resolution = FindMaxResolution(maxWidth, resolution.ListSupportedResolutions().ToList());
                    parameters.Add(resolution);
                }

                return parameters;
            }

            /// <summary>スチル画像カメラパラメータ生成</summary>
            private T GetImageCaptureParameter<T>(CaptureParameterType type) where T : class, ICaptureParameter
            {
                // Unlike the video variant there is no try/catch, so an exception from
                // CreateCaptureParameter reaches the catch in StartCapture.
                if (_featureImage == null || _featureImage.IsSupported(type) == false)
                {
                    return null;
                }

                _featureImage.ListSupportedCaptureParameterTypes();
                return _featureImage.CreateCaptureParameter(type) as T;
            }

            /// <summary>最大値を取得する</summary>
            private static Resolution FindMaxResolution(int maxWidth, List<Resolution> list)
            {
                // Picks the widest resolution not wider than maxWidth, or the widest overall when
                // maxWidth is 0 or less. With widths 1024, 1920 and 4000: maxWidth 2000 gives
                // 1920, maxWidth 0 gives 4000, and maxWidth 500 matches nothing, so XGA1024x768 is
                // returned.
                var maxResolution = Resolution.XGA1024x768;
                int maxResolutionWidth = 0;
                foreach (var item in list)
                {
                    if (maxWidth > 0)
                    {
                        // The strict comparison keeps the first of several entries with the same
                        // width.
                        if (maxResolutionWidth < item.Width && item.Width <= maxWidth)
                        {
                            maxResolution = item;
                            maxResolutionWidth = item.Width;
                        }
                    }
                    else
                    {
                        if (maxResolutionWidth < item.Width)
                        {
                            maxResolution = item;
                            maxResolutionWidth = item.Width;
                        }
                    }
                }

                return maxResolution;
            }

            /// <summary>パノラマカメラパラメータ一括設定</summary>
            public List<IPanoramicCaptureParameter> GetPanoramaCaptureParameter(int brightnessInput, int sharpnessInput, WhiteBalanceType whiteBalanceInput, FrameType frameType, IEnumerable<Avd> angles, int newOverlap, bool newExposure)
            {
                var parameters = new List<IPanoramicCaptureParameter>();

                // Brightness
                var brightness = GetPanoramaCaptureParameter<ICaptureParameterBrightness>(CaptureParameterType.Brightness);
                if (brightness != null)
                {
                    brightness.Brightness = brightnessInput;
                    parameters.Add(brightness);
                }

                // Sharpness
                var sharpness = GetPanoramaCaptureParameter<ICaptureParameterSharpness>(CaptureParameterType.Sharpness);
                if (sharpness != null)
                {
                    sharpness.SharpnessModifier = sharpnessInput;
                    parameters.Add(sharpness);
                }

                // WhiteBalance
                var whiteBalance = GetPanoramaCaptureParameter<ICaptureParameterWhiteBalance>(CaptureParameterType.WhiteBalance);
                if (whiteBalance != null)
                {
                    whiteBalance.WhiteBalanceType = whiteBalanceInput;
                    parameters.Add(whiteBalance);
                }

                // Frame
                var frame = GetPanoramaCaptureParameter<ICaptureParameterFrame>(CaptureParameterType.Frame);
                if (frame != null)
                {
                    // CreateFrame can return null or throw; an exception leaves this method and
                    // ends in the catch of VisionManager.StartPanorama or VisionManager.Estimate.
                    frame.Frame = VisionManager.CreateFrame(frameType, angles, frame);
                    parameters.Add(frame);
                }

                // Overlap
                var overlap = GetPanoramaCaptureParameter<ICaptureParameterPanoramaOverlap>(CaptureParameterType.PanoramaOverlap);
                if (overlap != null)
                {
                    overlap.Overlap = newOverlap;
                    parameters.Add(overlap);
                }

                // ExposureMode
                var exposure = GetPanoramaCaptureParameter<ICaptureParameterPanoramaExposureMode>(CaptureParameterType.PanoramaExposureMode);
                if (exposure != null)
                {
                    // True selects ExposureAfterPlanning, false selects Exposure.
                    exposure.ExposureMode = newExposure ? PanoramaExposureMode.ExposureAfterPlanning : PanoramaExposureMode.Exposure;
                    parameters.Add(exposure);
                }

                return parameters;
            }

            /// <summary>パノラマカメラパラメータ生成</summary>
            private T GetPanoramaCaptureParameter<T>(CaptureParameterType type) where T : class, ICaptureParameter
            {
                if (_featurePanorama == null || _featurePanorama.IsSupported(type) == false)
                {
                    return null;
                }

                return _featurePanorama.CreateCaptureParameter(type) as T;
            }

            private bool IsSupportedResolution(Resolution resolution)
            {
                var parameter = GetVideoCaptureParameter<ICaptureParameterVideoResolution>(CaptureParameterType.VideoResolution);
                if (parameter != null)
                {
                    return parameter.IsSupported(resolution);
                }
                return false;
            }

            /// <summary>
            /// Returns null rather than an empty list when the video feature has no resolution
            /// parameter.
            /// </summary>
            private IList<Resolution> ListSupportedResolutions()
            {
                var parameter = GetVideoCaptureParameter<ICaptureParameterVideoResolution>(CaptureParameterType.VideoResolution);
                if (parameter != null)
                {
                    return parameter.ListSupportedResolutions().ToList();
                }
                return null;
            }

            /// <summary>ホワイトバランスの対応可否判定</summary>
            public bool IsSupportedWhiteBalanceType(WhiteBalanceType whiteBalanceType)
            {
                var whiteBalance = GetVideoCaptureParameter<ICaptureParameterWhiteBalance>(CaptureParameterType.WhiteBalance);
                if (whiteBalance != null)
                {
                    return whiteBalance.IsSupported(whiteBalanceType);
                }
                return false;
            }

            public bool IsSupportedImage
            {
                get
                {
                    return _featureImage != null;
                }
            }

            /// <summary>
            /// GetCamera's result is used without a null check. Video and focus events are hooked
            /// here for the wrapper's lifetime, while panorama events are hooked only per run.
            /// </summary>
            public VisionFeatures(ISsiVision ssiVision, CameraInformation cameraInformation)
            {
                CameraInformation = cameraInformation;
                var camera = ssiVision.GetCamera(CameraInformation);
                if (camera.HasFeature(CameraFeatureType.Video))
                {
                    _featureVideo = camera.GetFeature<ICameraFeatureVideo>(CameraFeatureType.Video);
                    _featureVideo.VideoStreamingStateChanged += OnVideoStreamingStateChanged;
                    _featureVideo.VideoUpdate += OnVideoUpdate;
                }

                if (camera.HasFeature(CameraFeatureType.Panoramic))
                {
                    _featurePanorama = camera.GetFeature<ICameraFeaturePanorama>(CameraFeatureType.Panoramic);
                }

                if (camera.HasFeature(CameraFeatureType.Focus))
                {
                    _featureFocus = camera.GetFeature<ICameraFeatureFocus>(CameraFeatureType.Focus);
                    _featureFocus.FocusModeChanged += OnFocusModeChanged;
                    _featureFocus.FocusChanged += OnFocusChanged;
                }

                if (camera.HasFeature(CameraFeatureType.Image))
                {
                    _featureImage = camera.GetFeature<ICameraFeatureImage>(CameraFeatureType.Image);
                }
            }

            public void SubscribeEvent()
            {
            }

            public void UnsubscribeEvent()
            {
            }

            /// <summary>
            /// The panorama is cancelled before video is stopped. VideoUpdate and the focus
            /// handlers are detached here; the streaming-state handler is detached only inside
            /// StopVideo(true).
            /// </summary>
            public void Dispose()
            {
                CancelPanorama(true);
                StopVideo(true);
                if (_featureVideo != null)
                {
                    _featureVideo.VideoUpdate -= OnVideoUpdate;
                }

                if (_featureFocus != null)
                {
                    _featureFocus.FocusModeChanged -= OnFocusModeChanged;
                    _featureFocus.FocusChanged -= OnFocusChanged;
                }
            }

            private void OnVideoStreamingStateChanged(object sender, StreamingStateChangedEventArgs e)
            {
                // Whenever this camera starts streaming it becomes the current camera, even if the
                // start was requested through another path.
                if (e.StreamingState == StreamingState.Streaming)
                {
                    CurrentCameraInformation = CameraInformation;
                }
            }

            private async void OnVideoUpdate(object sender, VideoStreamingUpdateEventArgs e)
            {
                // Only frames whose capture type is VideoAndPanoramic are processed; any other
                // event is ignored.
                if (e == null || e.Image == null || e.Image.CaptureType != CaptureType.VideoAndPanoramic)
                {
                    return;
                }

                // Waits at most 10 ms on the shared semaphore; if it is still held, this frame is
                // skipped.
                if (await _semaphore.WaitAsync(10))
                {
                    try
                    {
                        var image = e.Image as IImageCapture;

                        // The slope distance comes from the image when it carries one, otherwise
                        // from the static SlopeLength.
                        double slope = double.NaN;
                        if (image.HasProperty<IImagePropertySlopeDistance>(ImagingPropertyType.SlopeDistance))
                        {
                            slope = image.GetProperty<IImagePropertySlopeDistance>(ImagingPropertyType.SlopeDistance).SlopeDistance;
                        }
                        else
                        {
                            slope = VisionManager.SlopeLength;
                        }

                        // The static Container is replaced with every processed frame, and
                        // listeners receive the raw image rather than the container.
                        VisionManager.Container = ImageContainer.Create(image, slope, Sensor);
                        SensorManager.Notify(SensorEventType.VideoCapture, image);
                        if (VisionManager.CurrentCameraInformation != CameraInformation.None)
                        {
                            // A Flip event goes out only when the flip state differs from the last
                            // one sent, e.g. once on the first frame and then only when it
                            // toggles.
                            if (_currentFlip != VisionManager.Container.IsImageFlipped)
                            {
                                _currentFlip = VisionManager.Container.IsImageFlipped;
                                SensorManager.Notify(SensorEventType.Flip, _currentFlip);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                    }
                    finally
                    {
                        _semaphore.Release();
                    }
                }
            }

            private void OnPanoramaImage(object sender, PanoramaUpdateEventArgs e)
            {
                try
                {
                    var image = e.Capture as IImagePropertyCapture;
                    // Stays NaN when the image has no slope property; there is no SlopeLength
                    // fallback here, unlike video frames.
                    double slope = double.NaN;
                    if (image.HasProperty<IImagePropertySlopeDistance>(ImagingPropertyType.SlopeDistance))
                    {
                        slope = image.GetProperty<IImagePropertySlopeDistance>(ImagingPropertyType.SlopeDistance).SlopeDistance;
                    }

                    var container = ImageContainer.Create((IImageCapture)image, slope, Sensor);
                    SensorManager.Notify(SensorEventType.PanoramaCapture, container);
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }
            }

            private void OnPanoramaStateChanged(object sender, PanoramaStateChangedEventArgs e)
            {
                try
                {
                    // Keeps the static state that CancelPanorama checks, and a DataEmpty state
                    // detaches the panorama handlers.
                    VisionManager.PanoramaState = e.State;
                    SensorManager.Notify(SensorEventType.PanoramaState, e.State);
                    if (e.State == PanoramaState.DataEmpty)
                    {
                        PanoramaClear();
                    }
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }
            }

            private void OnPanoramaStatusChanged(object sender, PanoramaStatusUpdateEventArgs e)
            {
                try
                {
                    SensorManager.Notify(SensorEventType.PanoramaProgress, new PanoramaProgress(e.Estimate));
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }
            }

            private void OnFocusModeChanged(object sender, FocusModeChangedEventArgs e)
            {
                try
                {
                    SensorManager.Notify(SensorEventType.FocusMode, e.Mode);
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }
            }

            private void OnFocusChanged(object sender, FocusChangedEventArgs e)
            {
                try
                {
                    SensorManager.Notify(SensorEventType.FocusDistance, e.FocusDistance);
                }
                catch (Exception ex)
                {
                    ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
                }
            }
        }
    }
}
