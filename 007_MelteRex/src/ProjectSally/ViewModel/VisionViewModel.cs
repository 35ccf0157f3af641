/*
 * Drives the live camera view of the instrument: it listens to sensor events, turns each video
 * frame into a displayable stream, and keeps the crosshair and overlay positions in step with the
 * image. Frames enter through FacadeVideoCapture and are decoded on a background task when no
 * decode is already running. They are optionally flipped, published as CaptureImage, and then
 * CalcCrosshair places the crosshair from the telescope beam position. Tap, swipe, zoom, turn and
 * joystick commands turn screen pixels or directions into angles or speeds through ImageContainer
 * and pass them to the servo, vision and joystick managers. A one-second timer started by the
 * one-pixel move blocks tap and swipe turning, and a static semaphore makes joystick start and
 * stop run one at a time.
 */
using Logicross.Calc;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Wrap;
using ProjectSally.Model;
using ProjectSally.Ssi;
using SiteMeasure;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.Focus;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Panorama;
using Application = System.Windows.Application;

namespace ProjectSally.ViewModel
{
    public class VisionViewModel : BaseViewModel
    {
        /// <summary>
        /// Default joystick size; JoystickSize and the four JoystickLeft/Top positions derived from
        /// it start from this value.
        /// </summary>
        private const double NormalJoystickSize = 48.0;
        /// <summary>
        /// Focus mode value for which FacadeFocusMode hides the crosshair; any other mode shows it.
        /// </summary>
        private const FocusMode CrosshairHiddenFocusMode = (FocusMode)2;
        /// <summary>
        /// Set by StartJoystick; the next OnePixelMove call clears it and returns without moving.
        /// </summary>
        private bool _isStarted = false;
        /// <summary>
        /// True while a one-pixel servo move is in flight, so further OnePixelMove calls are
        /// ignored; it is cleared by the servo completion callback, by a failed move start, or by
        /// StartJoystick.
        /// </summary>
        private bool _isOnePixelMoving = false;
        /// <summary>
        /// One-shot window: the constructor sets a one-second interval and the Tick handler stops
        /// the timer, so IsEnabled stays true for about one second after OnePixelMove starts it,
        /// and TapTurnTo and SwipeTurnTo ignore input while it does.
        /// </summary>
        private readonly DispatcherTimer _disableVisionMoveTimer = new DispatcherTimer(DispatcherPriority.Background);
        private Stream _captureImage = null;
        private double _CaptureImageWidth = App.CaptureImageWidth;
        private double _CaptureImageHeight = App.CaptureImageHeight;
        private Point _capturePosition = new Point(0.0, 0.0);
        /// <summary>
        /// Centres the crosshair box in the capture area by truncating before halving, so the
        /// division is integer. Example: with width 641 and CrosshairSize 48, (int)(593) / 2 gives
        /// 296.
        /// </summary>
        private Point _crosshairPosition = new Point((int)(App.CaptureImageWidth - (double)Application.Current.Resources["CrosshairSize"]) / 2, (int)(App.CaptureImageHeight - (double)Application.Current.Resources["CrosshairSize"]) / 2);
        private Point _viewerPosition = new Point(0.0, 0.0);
        private Point _pointPlotPosition= new Point(0.0, 0.0);
        private Point _rectanglePosition= new Point(0.0, 0.0);
        private Point _polygonalPosition = new Point(0.0, 0.0);
        private Point _ringPosition= new Point(0.0, 0.0);
        private Point _domePosition = new Point(0.0, 0.0);
        private double _joystickSize = NormalJoystickSize;
        private bool _isCrosshairFlip = false;
        private bool _isCrosshairLocked = false;
        private bool _isCrosshairPrism = true;
        private int _crosshairWeight = 2;
        private int _crosshairLength;
        private int _crosshairSize;
        private bool _crosshairVisible = true;
        private bool _isVisibleCapture = true;
        private bool _isEnableJoystick = true;
        private ImageContainer _imageContainer = null;
        private bool _isConnected = false;
        private bool _isEnable3D = false;
        /// <summary>
        /// Set while a background decode runs; frames that arrive in the meantime are dropped, not
        /// queued.
        /// </summary>
        private bool _DecodeStreamFlag = false;
        /// <summary>
        /// Holds the parameter of the last TakePhoto request; FacadeImageCapture clears it.
        /// </summary>
        private PhotoParameter _photoParam = null;
        ///<summary>テレスコープ（プラス）</summary>
        public int Plus => 0;
        ///<summary>テレスコープ（マイナス）</summary>
        public int Minus => 1;
        public ScanParameterModel Model => ScanParameterModel.Instance();
        public OverlayDataModel OverlayModel => OverlayDataModel.Instance();
        public Stream CaptureImage { get => _captureImage; set => Set(ref _captureImage, value); }
        public double CaptureImageWidth { get => _CaptureImageWidth; set => Set(ref _CaptureImageWidth, value); }
        public double CaptureImageHeight { get => _CaptureImageHeight; set => Set(ref _CaptureImageHeight, value); }
        public Point CapturePosition { get => _capturePosition; set => Set(ref _capturePosition, value); }
        public Point CrosshairPosition { get => _crosshairPosition; set => Set(ref _crosshairPosition, value); }
        public Point ViewerPosition { get => _viewerPosition; set => Set(ref _viewerPosition, value); }
        public Point PointPlotPosition { get => _pointPlotPosition; set => Set(ref _pointPlotPosition, value); }
        public Point RectanglePosition { get => _rectanglePosition; set => Set(ref _rectanglePosition, value); }
        public Point PolygonalPosition { get => _polygonalPosition; set => Set(ref _polygonalPosition, value); }
        public Point RingPosition { get => _ringPosition; set => Set(ref _ringPosition, value); }
        public Point DomePosition { get => _domePosition; set => Set(ref _domePosition, value); }
        /// <summary>
        /// The four joystick position properties have no backing fields and are computed from
        /// JoystickSize, so the setter raises their change notifications itself.
        /// </summary>
        public double JoystickSize { get => _joystickSize;
            set
            {
                Set(ref _joystickSize, value);
                RaisePropertyChanged("JoystickLeftHalf");
                RaisePropertyChanged("JoystickLeftFull");
                RaisePropertyChanged("JoystickTopHalf");
                RaisePropertyChanged("JoystickTopFull");
            }
        }
        /// <summary>
        /// Example: with a 640-pixel-wide capture and size 48, LeftHalf is (640 - 48) / 2 = 296 and
        /// LeftFull is 592, the centre and far-edge offsets of the joystick.
        /// </summary>
        public double JoystickLeftHalf { get => (App.CaptureImageWidth - JoystickSize) / 2; }
        public double JoystickLeftFull { get => App.CaptureImageWidth - JoystickSize; }
        public double JoystickTopHalf { get => (App.CaptureImageHeight - JoystickSize) / 2; }
        public double JoystickTopFull { get => App.CaptureImageHeight - JoystickSize; }
        public bool IsCrosshairFlip { get => _isCrosshairFlip; set => Set(ref _isCrosshairFlip, value); }
        public bool IsCrosshairLocked { get => _isCrosshairLocked; set => Set(ref _isCrosshairLocked, value); }
        public bool IsCrosshairPrism { get => _isCrosshairPrism; set => Set(ref _isCrosshairPrism, value); }
        public int CrosshairWeight { get => _crosshairWeight; set => Set(ref _crosshairWeight, value); }
        public int CrosshairLength { get => _crosshairLength; set => Set(ref _crosshairLength, value); }
        public int CrosshairSize { get => _crosshairSize; set => Set(ref _crosshairSize, value); }
        public bool CrosshairVisible { get => this._crosshairVisible; set => Set(ref this._crosshairVisible, value); }
        public bool IsVisibleCapture { get => _isVisibleCapture; set => Set(ref _isVisibleCapture, value); }
        public bool IsConnected { get => _isConnected; set => Set(ref _isConnected, value); }
        public ImageContainer ImageContainer { get => _imageContainer; set => Set(ref _imageContainer, value); }
        public bool IsEnableJoystick { get => _isEnableJoystick; set => Set(ref _isEnableJoystick, value); }
        public bool IsEnable3D { get => _isEnable3D; set => Set(ref _isEnable3D, value); }

        //コマンドリスト
        public SyncCommand<Xyz> TapTurnToCommand { get; }
        public SyncCommand<bool> TapCloseCommand { get; }
        public SyncCommand<Xyz> SwipeTurnToCommand { get; }
        public SyncCommand<int> ZoomScaleCommand { get; }
        /// <summary>
        /// Turn90度移送コマンド
        /// </summary>
        /// <returns></returns>
        public SyncCommand<int> Turn90Command { get; }
        /// <summary>
        /// Turn180度移送コマンド
        /// </summary>
        /// <returns></returns>
        public SyncCommand Turn180Command { get; }
        /// <summary>
        /// 正＝副逆転コマンド
        /// </summary>
        /// <returns></returns>
        public SyncCommand ChangeFaceCommand { get; }
        public SyncCommand<TurnTo> OnePixelMoveCommand { get; }
        public SyncCommand<TurnTo> StartJoystickCommand { get; }
        public SyncCommand StopJoystickCommand { get; }
        public SyncCommand CaptureCommand { get; }
        public SyncCommand<Xyz> PlotCommand { get; }
        public SyncCommand Show3DViewerCommand { get; }
        public SyncCommand HideVisionCommand { get; }
        public SyncCommand UtilityJoystick { get; }

        /// <summary>
        /// Builds every command, subscribes to connection, video, target and focus events, and
        /// registers request responses. It then prepares the move-blocking timer and reads the
        /// reticle settings.
        /// </summary>
        public VisionViewModel()
        {
            TapTurnToCommand = new SyncCommand<Xyz>(TapTurnTo);
            TapCloseCommand = new SyncCommand<bool>(TapClose);
            SwipeTurnToCommand = new SyncCommand<Xyz>(SwipeTurnTo);
            ZoomScaleCommand = new SyncCommand<int>(ZoomScale);
            Turn90Command = new SyncCommand<int>(Turn90);
            Turn180Command = new SyncCommand(Turn180);
            ChangeFaceCommand = new SyncCommand(ChangeFace);
            OnePixelMoveCommand = new SyncCommand<TurnTo>(OnePixelMove);
            StartJoystickCommand = new SyncCommand<TurnTo>(StartJoystick);
            StopJoystickCommand = new SyncCommand(StopJoystick);
            CaptureCommand = new SyncCommand(Capture);
            PlotCommand = new SyncCommand<Xyz>(Plot);
            Show3DViewerCommand = new SyncCommand(Show3DViewer);
            HideVisionCommand = new SyncCommand(HideVision);
            UtilityJoystick = new SyncCommand(StartFragmentUtilityJoystick);

            // センサーイベントをサブスクライブ
            SubscribeSensorEvent(
                SensorEventType.ConnectionStateChanged,
                SensorEventType.VideoCapture,
                SensorEventType.Target,
                SensorEventType.FocusMode
                );
            // 対応メソッドを登録
            SubscribeResponse();

            // ビジョン移動時間を制御するためのタイマー
            this._disableVisionMoveTimer.Interval = TimeSpan.FromSeconds(1);
            this._disableVisionMoveTimer.Tick += (s, e) =>
            {
                this._disableVisionMoveTimer.Stop();
            };

            // ビジョンが接続されていれば初期化
            if (SensorDataVision.IsConnected())
            {
                // すでに実行中の場合がなり得るため
                FacadeConnectionState(ConnectionState.Connected);
            }

            // InitializeCrosshierParameter later takes the crosshair width, length and circle size
            // from VideoReticlePrmIO's static values.
            var reticleIO = new VideoReticlePrmIO();
            reticleIO.Read();
        }

        /// <summary>
        /// ビジョンを停止させます。
        /// </summary>
        public override void Dispose()
        {
            // Removes the sensor subscriptions made by the constructor or by
            // SubscribeSensorEvent().
            UnsubscribeSensorEvent();
        }
        /// <summary>
        /// センサーの接続状態が報告されたときの動作です。
        /// </summary>
        /// <param name="e"></param>
        protected override void FacadeConnectionState(ConnectionState e)
        {
            // Any state other than Connected gives false, and the last frame is dropped so no old
            // image remains on screen.
            IsConnected = e.Equals(ConnectionState.Connected);
            CaptureImage = null;
        }
        /// <summary>
        /// Lock state is reset on every target event. Only an IPrismAdvancedTarget in the Found
        /// state whose WorkingMode is Lock or MaintainLock sets it again; any other target type
        /// also clears IsCrosshairPrism.
        /// </summary>
        protected override void FacadeTarget(Brimeto.Ssi.Interfaces.TotalStation.Targets.ITarget e)
        {
            IsCrosshairLocked = false;

            var targetLocked = e as IPrismAdvancedTarget;
            IsCrosshairPrism = targetLocked != null;
            if (targetLocked != null &&
                targetLocked.State == TargetState.Found)
            {
                if (targetLocked.WorkingMode == WorkingMode.Lock ||
                        targetLocked.WorkingMode == WorkingMode.MaintainLock)
                {
                    IsCrosshairLocked = true;
                }
            }
        }

        /// <summary>
        /// ビジョンからのコールバックです。
        /// </summary>
        /// <param name="e"></param>
        protected override void FacadeVideoCapture(Brimeto.Ssi.Interfaces.Vision.Image.IImageCapture e)
        {
            // Frames are used only when the active camera is not the external camera and neither a
            // panorama nor a scan is active; otherwise the displayed image is cleared.
            if (VisionManager.CurrentCameraInformation != CameraInformation.ExternalCamera
                && VisionManager.PanoramaState == PanoramaState.Inactive
                && ScanManager.ScanState == ScanState.Inactive)
            {
                // The container is fetched from VisionManager on every accepted frame, before
                // decoding, so the flip and angle conversions below use the current one.
                ImageContainer = VisionManager.Container;
                FacadeVideoCaptureMain(e);
            }
            else
            {
                CaptureImage = null;
            }
        }
        private void FacadeVideoCaptureMain(IImageCapture e)
        {
            if (!_DecodeStreamFlag)
            {
                _DecodeStreamFlag = true;

                // Decoding runs off the calling thread; the CaptureImage setter then raises its
                // change notification from the pool thread.
                Task.Run(() =>
                {
                    try
                    {
                        FacadeVideoCaptureCore(e);
                    }
                    finally
                    {
                        // Resetting in finally lets later frames through even when decoding or
                        // flipping throws; otherwise no frame would be shown again.
                        _DecodeStreamFlag = false;
                    }
                });
            }
        }

        private void FacadeVideoCaptureCore(IImageCapture e)
        {
            // Raw H.264 frames must first be decoded into a bitmap stream; every other format is
            // shown from e.Stream as it is. Either result is flipped when the container asks for
            // it.
            if (e.Format == ImageFormatType.H264RawFrame)
            {
                var toBitmap = DecodeH264Frame(e);
                if (ImageContainer.IsNeedImageFlip)
                {
                    CaptureImage = ImageContainer.FlipImage(toBitmap);
                }
                else
                {
                    CaptureImage = toBitmap;
                }
            }
            else if (ImageContainer.IsNeedImageFlip)
            {
                CaptureImage = ImageContainer.FlipImage(e.Stream);
            }
            else
            {
                CaptureImage = e.Stream;
            }

            // Overlay field of view and centre angles are refreshed on every frame while the frame
            // type is known. While it is Unknown, they are set only as long as FieldOfView is
            // still 0.0, which in practice means on the first usable frame.
            if ((ScanParameterModel.Instance().FrameType != Brimeto.Ssi.Interfaces.Utilities.Types.FrameType.Unknown) || OverlayModel.FieldOfView == 0.0)
            {
                if (ImageContainer != null)
                {
                    OverlayModel.FieldOfView = ImageContainer.VerticalFieldOfView.ToDegrees();
                    // Normalised coordinates (0.5, 0.5) give the angles at the image centre.
                    Spherical3DPoint center = ImageContainer.PixelToAngles(0.5, 0.5);
                    OverlayModel.HaVa = new Avd(center.HorizontalAngle, center.VerticalAngle);
                }
            }

            CalcCrosshair();
        }

        /// <summary>
        /// Copies the whole source stream into a buffer of its length and hands it to the vision
        /// decoder with the frame size. It returns null if reading or decoding throws, and always
        /// disposes e.Stream, so callers must not reuse that stream afterwards.
        /// </summary>
        private Stream DecodeH264Frame(IImageCapture e)
        {
            Stream image = null;
            Stream src = e.Stream;
            byte[] buffer = new byte[src.Length];
            try
            {
                src.Read(buffer, 0, buffer.Length);
                /// VisionManager.ISsiVision.DecodeH264Frame() は、
                /// Android向けによくみられるBGR24と比較してBGR32を返却している点に注意
                /// 今後、Android向けに提供する際にはBGR32からBGR24への変換が必要になりそう
                image = VisionManager.ISsiVision.DecodeH264Frame(buffer, e.Width, e.Height);
                buffer = null;
            }
            catch (Exception)
            {
            }
            finally
            {
                src?.Dispose();
            }
            return image;
        }

        /// <summary>
        /// フォーカスモードに応じてクロスヘアの表示を切り替えます。
        /// </summary>
        /// <param name="e"></param>
        protected override void FacadeFocusMode(FocusMode e)
        {
            // The shared Model flag is updated as well, so views bound to the scan parameter model
            // also hide the crosshair.
            CrosshairVisible = e != CrosshairHiddenFocusMode;
            Model.IsVisibleCrosshair = e != CrosshairHiddenFocusMode;
        }

        /// <summary>
        /// Ends a photo request: it clears the static PhotoTaking state, its result and the stored
        /// photo parameter.
        /// </summary>
        protected void FacadeImageCapture(ImageContainer e)
        {
            PhotoTakingResult = null;

            var info = VisionManager.CurrentCameraInformation;

            PhotoTaking = false;
            _photoParam = null;
        }

        /// <summary>
        /// キャプチャ上の位置に移動
        /// </summary>
        /// <param name="point"></param>
        private void TapTurnTo(Xyz point)
        {
            // No movement without a container, or within the one-second window after a one-pixel
            // move.
            if (ImageContainer == null ||
                _disableVisionMoveTimer.IsEnabled)
            {
                return;
            }
            // The tap pixel is normalised to 0–1 by the capture size. Example: a tap at (320, 240)
            // on a 640×480 capture gives (0.5, 0.5), the image centre, so the instrument turns to
            // where it already points.
            var target = ImageContainer.PixelToAngles(point.X / App.CaptureImageWidth, point.Y / App.CaptureImageHeight);
            ServoManager.TurnToAngles(target.HorizontalAngle, target.VerticalAngle);
        }

        private void TapClose(bool mode)
        {
            // mode is not used; the parent fragment, if there is one, is asked to change the
            // vision visibility.
            ParentFragment?.VisionVisibleChange();
        }

        #region "スワイプ追従移動"
        /// <summary>
        /// キャプチャ上で指定した位置に移動
        /// </summary>
        /// <param name="point"></param>
        private void SwipeTurnTo(Xyz point)
        {
            // Same guards as TapTurnTo.
            if (ImageContainer == null ||
                _disableVisionMoveTimer.IsEnabled)
            {
                return;
            }
            // The point is measured from the capture centre with its sign inverted. Example: on a
            // 640-pixel width, x = 0 gives (320 - 0) / 640 = 0.5, the centre, so no turn, while x
            // = 480 gives -0.25.
            var target = ImageContainer.PixelToAngles((App.CaptureImageWidth / 2 - point.X) / App.CaptureImageWidth, (App.CaptureImageHeight / 2 - point.Y) / App.CaptureImageHeight);
            ServoManager.TurnToAngles(target.HorizontalAngle, target.VerticalAngle);
        }
        #endregion

        #region "ズーム（望遠倍率）の調整"
        /// <summary>
        /// テレスコープ倍率を拡縮させます。
        /// </summary>
        /// <param name="io"></param>
        private void ZoomScale(int io)
        {
            // Minus raises the zoom level by one; Plus or any other value lowers it by one.
            // Example: at level 3, Minus gives 4, applied only if it is within MinZoomLevel and
            // MaxZoomLevel; an out-of-range result is ignored.
            int zoom = VisionManager.CurrentZoomLevel + (io == Minus ? +1 : -1);
            if (zoom >= VisionManager.MinZoomLevel && zoom <= VisionManager.MaxZoomLevel)
            {
                // The ZoomChange request is sent only when ChangeZoom reports success.
                if (VisionManager.ChangeZoom(zoom))
                {
                    /// アンドロイドからはビジョンへの処理がないので
                    /// ここでダミーのリクエスト応答を行う
                    Request<VisionToolsViewModel>(RequestType.ZoomChange, zoom);
                }
            }
        }

        #endregion

        #region "任意角度水平回転"
        /// <summary>
        /// 90度回転
        /// </summary>
        /// <param name="isPlus"></param>
        private void Turn90(int isPlus)
        {
            // The move is relative and in radians: Plus turns +π/2, and any other value turns
            // −π/2.
            if (isPlus == Plus)
            {
                ServoManager.MoveHorizontal(Math.PI / 2);
            }
            else
            {
                ServoManager.MoveHorizontal(-(Math.PI / 2));
            }
        }
        /// <summary>
        /// 180度回転
        /// </summary>
        private void Turn180()
        {
            // Turns half a revolution, π radians, relative to the current direction.
            ServoManager.MoveHorizontal(Math.PI);
        }
        #endregion

        #region "Skew面変更"
        private void ChangeFace()
        {
            ServoManager.ChangeFace();
        }

        #endregion

        #region "1pixelx10秒 移動"
        /// <summary>
        /// Steps the instrument by the angle one screen pixel covers. It starts or restarts the
        /// one-second timer that blocks tap and swipe turning.
        /// </summary>
        private void OnePixelMove(TurnTo to)
        {
            if (ImageContainer == null)
            {
                return;
            }

            // Swallows the first call after StartJoystick, so that call does not also step by a
            // pixel.
            if (_isStarted)
            {
                _isStarted = false;
                return;
            }
            if (_isOnePixelMoving)
            {
                return;
            }

            if (!_disableVisionMoveTimer.IsEnabled)
            {
                _disableVisionMoveTimer.Start();
            }
            else
            {
                // Stop then Start restarts the interval, so the block lasts a full second from
                // this call.
                _disableVisionMoveTimer.Stop();
                _disableVisionMoveTimer.Start();
            }
            _isOnePixelMoving = true;

            double horizontalDegree = 0.0, verticalDegree = 0.0;
            var horizontalFov = ImageContainer.HorizontalFieldOfView;
            var verticalFov = ImageContainer.VerticalFieldOfView;
            var flipped = ImageContainer.IsImageFlipped;
            // The angle per pixel is the field of view divided by the pixel count. Example: a
            // horizontal field of 0.64 over 640 pixels gives 0.001 per pixel.
            var toOnePixelHorizontalMove = horizontalFov / App.CaptureImageWidth;
            // On a flipped image the vertical sign is inverted, so screen Up still moves the
            // picture up.
            var toOnePixelVerticalMove = (flipped ? -1 : 1) * verticalFov / App.CaptureImageHeight;
            DirectionPreset direction;
            switch (to)
            {
                case TurnTo.Up:
                // Unknown TurnTo values fall through to Up.
                default:
                    /// 反転対応
                    verticalDegree = -toOnePixelVerticalMove;
                    direction = DirectionPreset.Up;
                    break;
                case TurnTo.Right:
                    horizontalDegree = toOnePixelHorizontalMove;
                    direction = DirectionPreset.Right;
                    break;
                case TurnTo.Down:
                    /// 反転対応
                    verticalDegree = toOnePixelVerticalMove;
                    direction = DirectionPreset.Down;
                    break;
                case TurnTo.Left:
                    horizontalDegree = -toOnePixelHorizontalMove;
                    direction = DirectionPreset.Left;
                    break;
            }

            if (direction == DirectionPreset.Left || direction == DirectionPreset.Right)
            {
                // The completion callback clears the in-flight flag. A false return clears it at
                // once, so later one-pixel moves are not blocked.
                if (!ServoManager.MoveHorizontal(horizontalDegree, () =>
                {
                    _isOnePixelMoving = false;
                }))
                {
                    _isOnePixelMoving = false;
                }
            }
            else if (direction == DirectionPreset.Up || direction == DirectionPreset.Down)
            {
                if (!ServoManager.MoveVertical(verticalDegree, () =>
                {
                    _isOnePixelMoving = false;
                }))
                {
                    _isOnePixelMoving = false;
                }
            }
        }
        #endregion

        #region "ジョイスティック"
        /// <summary>
        /// Static, so one semaphore is shared by every instance. Start and stop run one at a time,
        /// and a stop waits until a pending start has finished waiting for its callback.
        /// </summary>
        public static SemaphoreSlim _lockObj = new SemaphoreSlim(1, 1);

        /// <summary>
        /// nullは許容しないものとします。
        /// </summary>
        /// <param name="to"></param>
        private async void StartJoystick(TurnTo to)
        {
            if (ImageContainer == null)
            {
                return;
            }

            // Cancels any one-pixel gating and marks the joystick as started for OnePixelMove's
            // check.
            _isOnePixelMoving = false;
            _isStarted = true;

            DirectionPreset direction;
            switch (to)
            {
                case (TurnTo.Up):
                default:
                    direction = DirectionPreset.Up;
                    break;
                case (TurnTo.Right):
                    direction = DirectionPreset.Right;
                    break;
                case (TurnTo.Down):
                    direction = DirectionPreset.Down;
                    break;
                case (TurnTo.Left):
                    direction = DirectionPreset.Left;
                    break;
            }

            await _lockObj.WaitAsync();

            var startJoysticCompleted = false;
            // Speed falls by half for each zoom level above 1. Example: at zoom 1 it is
            // TrackSpeedMaximum / 4, and at zoom 3 it is TrackSpeedMaximum / 16.
            if (JoystickManager.StartJoystick(direction, JoystickManager.TrackSpeedMaximum / 4 / Math.Pow(2, VisionManager.CurrentZoomLevel - 1), (exp) =>
            {
                startJoysticCompleted = true;
            }))
            {
                // Waits for the start callback for up to about 1000 iterations of Task.Delay(1).
                // Timer resolution is coarser than 1 ms, so the real wait can be well over a
                // second.
                var timeout = 0;
                while (true)
                {
                    /// コールバックの利用と操作再開動作が競合するため
                    /// 強制的に動作を再開している。
                    /// 本来は処理の再開を待つような、実行から復帰までにコールバックを利用すべき。
                    /// 関数が大きいほど、引数が多いほど利用が煩雑になる。
                    /// 簡潔なふるまいで実装するように心掛ける。
                    /// Target Ver.1.0.00-2022/04/15
                    if (startJoysticCompleted || timeout > 1000)
                    {
                        break;
                    }
                    await Task.Delay(1);
                    timeout++;
                }
            }

            // Released whether or not the joystick started, so a following stop can proceed.
            _lockObj.Release();
        }
        /// <summary>
        /// Calls StopJoystick(false) again after each short delay until it returns true or
        /// TurnState reports Disabled. The loop has no timeout, so it holds the semaphore until one
        /// of these occurs.
        /// </summary>
        private async void StopJoystick()
        {
            await _lockObj.WaitAsync();

            var result = false;
            while (!result)
            {
                /// コールバックの利用と操作再開動作が競合するため
                /// 強制的に動作を再開している。
                /// 本来は処理の再開を待つような、実行から復帰までにコールバックを利用すべき。
                /// 関数が大きいほど、引数が多いほど利用が煩雑になる。
                /// 簡潔なふるまいで実装するように心掛ける。
                /// Target Ver.1.0.00-2022/04/15
                result = JoystickManager.StopJoystick(false);
                if (JoystickManager.TurnState == TurningState.Disabled)
                {
                    break;
                }
                await Task.Delay(1);
            }
            _lockObj.Release();
        }
        #endregion

        #region "ビジョンキャプチャ"

        /// <summary>
        /// キャプチャしている場合のみ、静止画を取得する。
        /// </summary>
        private void Capture()
        {
            // Opens the photo fragment only while the vision is connected; otherwise nothing
            // happens.
            if (SensorDataVision.IsConnected())
            {
                ParentFragment?.StartFragmentEx(typeof(MelteRex.Droid.MeasureVisionPhotoFragment));
            }
        }
        /// <summary>
        /// Static, so shared by every instance. It is set by a TakePhoto request and cleared,
        /// together with the result, in FacadeImageCapture.
        /// </summary>
        public static bool PhotoTaking { get; private set; } = false;
        public static PhotoResult PhotoTakingResult { get; private set; } = null;
        #endregion

        /// <summary>
        /// エリア編集中は点を追加し、それ以外はその位置に移動します。
        /// </summary>
        /// <param name="point"></param>
        private void Plot(Xyz point)
        {
            // During area editing the tap adds a point to the model instead of turning the
            // instrument.
            if (Model.IsAreaEdit)
            {
                Model.Plot(point);
                return;
            }
            TapTurnTo(point);
        }

        #region "Xyz据付測線座標"
        /// <summary>
        /// クロスヘアの再計算
        /// </summary>
        private void CalcCrosshair()
        {
            /// ImageContainer は DTSines ClientAdapter2で取得した最新の情報を参照しています。
            /// 参照先については撮影毎に更新されているため最新のものであることに注意してください。
            if (this.ImageContainer == null)
            {
                // Nothing to place without a container; the crosshair keeps its last position.
                return;
            }

            /// クロスヘアの表示を目標点と一致するように画面を反転させます。
            /// この操作を行わなかった場合、クロスヘアが画面と接する位置まで移動した際に測線と一致しなくなります。
            IsCrosshairFlip = ImageContainer.IsImageFlipped;

            // Re-reads the reticle settings on every frame, so changed reticle values appear
            // without resubscribing.
            InitializeCrosshierParameter();

            /// 緯度・経度。
            ImageContainer.GetTelescopeBeam(out var longitude, out var latitude);
            // The two beam values are fractions of the image size. NaN in either one leaves the
            // crosshair and all overlay positions as they were.
            if (!double.IsNaN(longitude) && !double.IsNaN(latitude))
            {
                double cw = (double)Application.Current.Resources["CrosshairSize"] / 2;
                // The position is the top-left of the crosshair box, so half its size is
                // subtracted and the result truncated. Example: a beam value of 0.5, a width of
                // 640 and a CrosshairSize of 48 give (int)(320 - 24) = 296.
                double left = (int)((longitude * App.CaptureImageWidth) - cw);
                double top = (int)((latitude * App.CaptureImageHeight) - cw);
                CrosshairPosition = new Point(left, top);

                // Each overlay is reset to the origin only when its data exists or its frame is
                // visible; hidden overlays keep their old positions.
                Point point = new Point(0.0, 0.0);
                CapturePosition = point;
                if (OverlayModel.Coordinates != null)
                {
                    PointPlotPosition = point;
                }
                if (ScanParameterModel.Instance().InstrumentPoint != null)
                {
                    ViewerPosition = point;
                }
                if (ScanParameterModel.Instance().IsVisibleRectangularFrame)
                {
                    RectanglePosition = point;
                }
                if (ScanParameterModel.Instance().IsVisiblePolygonalFrame)
                {
                    PolygonalPosition = point;
                }
                if (ScanParameterModel.Instance().IsVisibleRingFrame)
                {
                    RingPosition = point;
                }
                if (ScanParameterModel.Instance().IsVisibleDomeFrame)
                {
                    DomePosition = point;
                }
            }
        }
        #endregion

        /// <summary>
        /// ビジョンを表示します。
        /// </summary>
        private void ShowVision()
        {

        }

        /// <summary>
        /// ビジョンを非表示にします。
        /// </summary>
        private void HideVision()
        {
        }

        /// <summary>
        /// Opens the joystick utility fragment only while the vision is connected.
        /// </summary>
        private void StartFragmentUtilityJoystick()
        {
            if (SensorDataVision.IsConnected())
            {
                ParentFragment?.StartFragmentEx(typeof(MelteRex.Droid.UtilityJoystickTabVisionFragment));
            }
        }

        private async void Show3DViewer()
        {
            // The scan overlay is cleared first, then a 100 ms pause passes before the 3D fragment
            // opens, so that fragment does not start with the values set on the vision image.
            OverlayDataModel.Instance().ClearScanOverlay();
            /// vision画像に設定した値を3DViewに持ち越さないための待機
            await Task.Delay(100);
            ParentFragment?.StartFragmentEx(typeof(MelteRex.Droid.SurveyScan3DViewrFragment));
        }

        /// <summary>
        /// Handles requests from other view models; request types other than the three listed are
        /// ignored.
        /// </summary>
        protected override void Response(RequestType req, object parameter)
        {
            if (req == RequestType.TakePhoto)
            {
                /// 静止画を取得する。
                PhotoTaking = true;
                // Stored as null when the parameter is not a PhotoParameter. PhotoTaking is set
                // before Capture, so it stays true until FacadeImageCapture runs, even when
                // Capture does nothing because the vision is disconnected.
                _photoParam = parameter as PhotoParameter;
                Capture();
            }
            else if (req == RequestType.ShowVision)
            {
                ShowVision();
            }
            else if (req == RequestType.HideVision)
            {
                HideVision();
            }
        }
        /// <summary>
        /// センサーイベントを購読し、クロスヘアの値を取得します。
        /// </summary>
        public void SubscribeSensorEvent()
        {
            // Subscribes to the same four event types as the constructor and reloads the crosshair
            // parameters; it pairs with Dispose.
            SubscribeSensorEvent(
                SensorEventType.ConnectionStateChanged,
                SensorEventType.VideoCapture,
                SensorEventType.Target,
                SensorEventType.FocusMode
                );

            InitializeCrosshierParameter();
        }

        /// <summary>
        /// The casts truncate the reticle values toward zero; for example, a line width of 2.9
        /// becomes 2.
        /// </summary>
        private void InitializeCrosshierParameter()
        {
            CrosshairWeight = (int)VideoReticlePrmIO.StaticLineWidth;
            CrosshairLength = (int)VideoReticlePrmIO.StaticLineLength;
            CrosshairSize = (int)VideoReticlePrmIO.StaticCircleSize;
        }

        /// <summary>
        /// ターゲットオブジェクトの属性を画面のデータに反映させます
        /// </summary>
        public void SetTargetLockedPrism(bool isLocked, bool isPrism)
        {
            /// プリズム形状を取得できない指示をビジョンで発令した場合、取得できない可能性を検討
            IsCrosshairLocked = isPrism ? isLocked : false;
            // A non-prism target never shows as locked, whatever isLocked says.
            IsCrosshairPrism = isPrism;
        }
    }
    /// <summary>
    /// Payload of a TakePhoto request, held in _photoParam until FacadeImageCapture clears it.
    /// </summary>
    public class PhotoParameter
    {
        public int No;
        public string Name;
        public string Key;
        public double X;
        public double Y;
        public double Z;
        public bool IsPointSet;
    }
    /// <summary>
    /// Type of the static PhotoTakingResult.
    /// </summary>
    public class PhotoResult
    {
        public ImageContainer Container;
        public string File;
        public string Camera;
    }
}
