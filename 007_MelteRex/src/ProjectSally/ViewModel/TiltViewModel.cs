/*
 * Drives a tilt screen. It moves a level bubble from tilt readings, shows frames from a fixed
 * camera, reports whether tilt is in range and switches the compensator. Tilt values go through
 * BubbleTools, which the owner assigns, to produce a main bubble point, two one-axis points and
 * the angle text. Layout sizes come from application resources read once when the class is first
 * used. Requests toggle TiltManager.IgnoreTilt, and OnStart and OnStop start and stop tilt
 * streaming.
 */
using ProjectSally.Ssi;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.Image;

namespace ProjectSally.ViewModel
{
    public class TiltViewModel : BaseViewModel
    {
        public string Sighting => GetTiltValueStr(true);
        public string Trunnion => GetTiltValueStr(false);

        /// <summary>
        /// The main bubble starts centered on both axes; each one-axis bubble starts at 0 on the
        /// axis it doesn't move along.
        /// </summary>
        private Point _bubblePosition = new Point(BubbleCenter, BubbleCenter);
        private Point _bubblePositionSighting = new Point(0, BubbleHorzVertCenter);
        private Point _bubblePositionTrunnion = new Point(BubbleHorzVertCenter, 0);


        /// <summary>
        /// Half a degree in radians, about 0.008727.
        /// </summary>
        public const double Threshold = 0.5 * Math.PI / 180;

        /// <summary>
        /// These values are read from Application.Current.Resources when the type initializes; a
        /// missing or non-double entry makes the cast throw, and the class cannot be used.
        /// </summary>
        private static readonly double BubbleCenter = (double)Application.Current.Resources["TiltBubbleCenter"];
        private static readonly double BubbleHorzVertCenter = (double)Application.Current.Resources["TiltBubbleHorzVertCenter"];
        /// <summary>
        /// Angle per pixel of the inner ellipse radius: a radius of 50 gives 0.008727/50, about
        /// 0.000175.
        /// </summary>
        private static readonly double PerPixel = (Threshold) / (

            (double
            )
            Application.Current.Resources["TiltInnerEllipseRadius"]
            );

        private static readonly double BubbleMaximum = BubbleCenter;
        private static readonly double TiltBubbleHorzVertFix = (double)Application.Current.Resources["TiltBubbleHorzVertFix"];

        private CameraInformation _savedCameraInformation;

        private bool _isVisibleBubble;
        public bool IsVisibleBubble
        {
            get { return _isVisibleBubble; }
            set
            {
                Set(ref _isVisibleBubble, value);
            }
        }

        private Stream _captureImage;
        /// <summary>
        /// The setter also notifies IsEnableCapture, which is true only while a stream is held.
        /// </summary>
        public Stream CaptureImage
        {
            get { return _captureImage; }
            set
            {
                Set(ref _captureImage, value);
                RaisePropertyChanged(nameof(IsEnableCapture));
            }
        }

        public bool IsEnableCapture
        {
            get => (CaptureImage != null);
        }

        public Point BubblePosition
        {
            get { return _bubblePosition; }
            set { Set(ref _bubblePosition, value); }
        }
        public Point BubblePositionSighting { get => _bubblePositionSighting; set => Set(ref _bubblePositionSighting, value); }
        public Point BubblePositionTrunnion { get => _bubblePositionTrunnion; set => Set(ref _bubblePositionTrunnion, value); }

        private bool _isRange;
        public bool IsRange
        {
            get { return _isRange; }
            set { Set(ref _isRange, value); }
        }
        private bool _isShowVideo = true;
        public bool IsShowVideo
        {
            get { return _isShowVideo; }
            set { Set(ref _isShowVideo, value); }
        }

        private bool _enableCompensator = true;
        public bool EnableCompensator
        {
            get { return _enableCompensator; }
            // ChangeCompensatorState runs after every assignment, so the instrument is told the
            // state even when the value is set again unchanged.
            set
            {
                Set(ref _enableCompensator, value);
                ChangeCompensatorState();
            }
        }
        private bool _isShowBubble = true;
        public bool IsShowBubble
        {
            // The bubble shows only when it is both requested and visible.
            get { return _isShowBubble && _isVisibleBubble; }
            set
            {
                Set(ref _isShowBubble, value);
            }
        }
        public ObveDex.Mobile.App.BubbleTools BubbleTools { get; set; }
        public TiltViewModel()
        {
            IsVisibleBubble = true;
            SubscribeSensorEvent(
                Ssi.SensorEventType.ScanComplete,
                Ssi.SensorEventType.VideoCapture,
                Ssi.SensorEventType.TiltState,
                Ssi.SensorEventType.TiltValue
            );
            // This subscription lets Response below receive requests.
            SubscribeResponse();
        }

        public override void Dispose()
        {
            UnsubscribeSensorEvent();
        }

        protected override void FacadeVideoCapture(IImageCapture e)
        {
            // Frames are kept only from the fixed camera; any other camera clears the image, which
            // also disables capture.
            if (VisionManager.CurrentCameraInformation == CameraInformation.Fixed)
            {
                CaptureImage = e.Stream;
            }
            else
            {
                CaptureImage = null;
            }
        }
        protected override void FacadeTiltState(TiltState e)
        {
            IsRange = e == TiltState.InRange;
        }
        protected override void FacadeTiltValue(TiltValue e)
        {
            // Readings are dropped until BubbleTools is assigned.
            if (e == null || BubbleTools == null)
                return;

            ObveDex.Mobile.Communications.TSControl.TMeasureTiltData o_TiltData = new ObveDex.Mobile.Communications.TSControl.TMeasureTiltData();
            // Sighting fills the Y angle and Trunnion the X angle of the tilt data passed to
            // BubbleTools.
            o_TiltData.Y = (ObveDex.Mobile.Common.Angle)e.Sighting;
            o_TiltData.X = (ObveDex.Mobile.Common.Angle)e.Trunnion;

            BubbleTools.TiltData = o_TiltData;

            BubbleTools.GetMain();
            BubbleTools.GetSub();

            BubblePosition = BubbleTools.GetMain();
            // The sighting bubble stays at a fixed x and moves along y; the trunnion bubble stays
            // at a fixed y and moves along x.
            BubblePositionSighting = new Point(TiltBubbleHorzVertFix, BubbleTools.GetSub().Y);
            BubblePositionTrunnion = new Point(BubbleTools.GetSub().X, TiltBubbleHorzVertFix);
            // Sighting and Trunnion are computed properties, so their changes are raised by hand
            // after each reading.
            RaisePropertyChanged(nameof(Sighting));
            RaisePropertyChanged(nameof(Trunnion));
        }

        /// <summary>
        /// True gives the Sighting text from TiltStringX and false the Trunnion text from
        /// TiltStringY; an empty string is returned until BubbleTools is set.
        /// </summary>
        private string GetTiltValueStr(bool mode)
        {
            if (BubbleTools != null)
            {
                if (mode) return BubbleTools.TiltStringX();
                else return BubbleTools.TiltStringY();
            }
            return string.Empty;
        }
        protected override void Response(RequestType req, object parameter)
        {
            // Any other request type is ignored.
            if (req == RequestType.IgnoreTiltOn)
            {
                TiltManager.IgnoreTilt = true;
            }
            else if (req == RequestType.IgnoreTiltOff)
            {
                TiltManager.IgnoreTilt = false;
            }
        }
        public async Task OnStart()
        {
            await TiltManager.StartStreaming();
            // The image is cleared after streaming starts, so capture stays disabled until a
            // fixed-camera frame arrives.
            CaptureImage = null;
        }

        public async Task OnStop()
        {
            await TiltManager.StopStreaming();
        }

        private void ChangeCompensatorState()
        {
            if (EnableCompensator)
            {
                TiltManager.EnableCompensator();
            }
            else
            {
                TiltManager.DisableCompensator();
            }
        }
    }
}
