/*
 * Drives an instrument's servos from on-screen joystick controls. Its commands start continuous
 * turns at a fast or slow speed, stop them, nudge the view by a fine step, turn to fixed or given
 * angles and run a prism search. Start and stop share one static single-slot semaphore, so each
 * waits for any start or stop already in progress across all instances. Joystick settings are read
 * again on every command, so a change to the reverse flag or the speed percentages applies at
 * once. Sensor events record the active target type and pass idle angles to MeasureData.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ProjectSally.Ssi;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ProjectSally.ViewModel
{
    public class JoystickViewModel : BaseViewModel
    {
        public DirectionPreset Up => DirectionPreset.Up;
        public DirectionPreset Right => DirectionPreset.Right;
        public DirectionPreset Down => DirectionPreset.Down;
        public DirectionPreset Left => DirectionPreset.Left;

        public SyncCommand<DirectionPreset> StartJoystickCommand { get; }
        public SyncCommand StopJoystickCommand { get; }
        public SyncCommand<DirectionPreset> StartJoystickSlowCommand { get; }
        public SyncCommand<DirectionPreset> FineMoveCommand { get; }
        public SyncCommand TurnHorizontalZeroCommand { get; }
        public SyncCommand TurnVerticalFrontCommand { get; }
        public SyncCommand SearchCommand { get; }
        public SyncCommand<double> ToHorizontalAngleCommand { get; }
        public SyncCommand<double> ToVerticalAngleCommand { get; }

        /// <summary>
        /// The angle commands' completion callbacks set this back to true; nothing in this class
        /// clears it.
        /// </summary>
        private bool _toAngleCompleted = true;
        public bool ToAngleCompleted
        {
            get { return _toAngleCompleted; }
            set { Set(ref _toAngleCompleted, value); }
        }

        private int _joystickSpeed = 3;
        public int JoystickSpeed { get => _joystickSpeed; set => Set(ref _joystickSpeed, value); }

        private bool _isPrism = true;
        private bool _isAutoLockOn = true;
        /// <summary>
        /// Static, with a count of one, so every instance queues start and stop calls through the
        /// same lock.
        /// </summary>
        public static SemaphoreSlim _lockObj = new SemaphoreSlim(1, 1);

        public JoystickViewModel()
        {
            StartJoystickCommand = new SyncCommand<DirectionPreset>(StartJoystick);
            StopJoystickCommand = new SyncCommand(StopJoystick);
            StartJoystickSlowCommand = new SyncCommand<DirectionPreset>(StartJoystickSlow);
            FineMoveCommand = new SyncCommand<DirectionPreset>(FineMove);
            TurnHorizontalZeroCommand = new SyncCommand(TurnHorizontalZero);
            TurnVerticalFrontCommand = new SyncCommand(TurnVerticalFront);
            SearchCommand = new SyncCommand(Search);
            ToHorizontalAngleCommand = new SyncCommand<double>(ToHorizontalAngle);
            ToVerticalAngleCommand = new SyncCommand<double>(ToVerticalAngle);

            // Events arrive through the FacadeTarget and FacadeIdleAngles overrides below; Dispose
            // removes the subscription.
            SubscribeSensorEvent(
                Ssi.SensorEventType.ActiveTarget,
                Ssi.SensorEventType.IdleAngle
            );
        }

        public override void Dispose()
        {
            UnsubscribeSensorEvent();
        }

        public void OnShown()
        {
            
        }
        protected override void FacadeTarget(ITarget e)
        {
            // The auto-lock flag is recomputed only for prism targets; any other target leaves it
            // at its last value.
            _isPrism = e is IPrismAdvancedTarget;
            if (_isPrism)
            {
                _isAutoLockOn = (e as IPrismAdvancedTarget).WorkingMode == WorkingMode.AutoLockOn;
            }
        }
        protected override void FacadeIdleAngles(Brimeto.Ssi.HaVaAngles e)
        {
            MeasureData.Set(e);
        }
        /// <summary>
        /// async void: exceptions here are not observed by the command; the lock is released
        /// in a finally block.
        /// </summary>
        private async void StartJoystick(DirectionPreset direction)
        {
            await _lockObj.WaitAsync();
            try
            {
            JoystickSettingPrmIO io = new JoystickSettingPrmIO();
            io.Read();

            // Reversal swaps only Left and Right; Up and Down pass through unchanged.
            if (io.IsReverse)
            {
                switch (direction)
                {
                    case DirectionPreset.Right:
                        direction = DirectionPreset.Left;
                        break;
                    case DirectionPreset.Left:
                        direction = DirectionPreset.Right;
                        break;
                }
            }
            // LargeAcceleration acts as a percentage of the maximum track speed: a maximum of 50
            // and a setting of 40 give 50*40/100 = 20.
            double speed = (Ssi.JoystickManager.TrackSpeedMaximum * io.LargeAcceleration) / 100;
            bool startJoysticCompleted = false;
            // When the start is accepted, the lock is held until the completion callback fires or
            // 501 one-millisecond delays pass. This means a stop that is already waiting runs only
            // after the start has settled. If the start is refused, the lock is released at once.
            if (Ssi.JoystickManager.StartJoystick(direction, speed, (exp) => { startJoysticCompleted = true; }))
            {
                int timeout = 0;
                while (!(startJoysticCompleted || timeout > 500))
                {
                    await Task.Delay(1);
                    timeout++;
                }
            }
            }
            finally
            {
                _lockObj.Release();
            }
        }

        /// <summary>
        /// Retries the stop until it reports success or the turn state reads Stopped, yielding
        /// between tries while holding the shared lock.
        /// </summary>
        private async void StopJoystick()
        {
            await _lockObj.WaitAsync();
            bool ret = false;
            while (!ret)
            {
                ret = Ssi.JoystickManager.StopJoystick(false);
                if (Ssi.JoystickManager.TurnState == TurningState.Stopped)
                {
                    break;
                }
                await Task.Delay(1);
            }
            _lockObj.Release();
        }

        private async void StartJoystickSlow(DirectionPreset direction)
        {
            await _lockObj.WaitAsync();
            try
            {
            JoystickSettingPrmIO io = new JoystickSettingPrmIO();
            io.Read();

            if (io.IsReverse)
            {
                switch (direction)
                {
                    case DirectionPreset.Right:
                        direction = DirectionPreset.Left;
                        break;
                    case DirectionPreset.Left:
                        direction = DirectionPreset.Right;
                        break;
                }
            }
            // Same as the fast start except that SmallAcceleration sets the percentage of the
            // maximum speed.
            double speed = (Ssi.JoystickManager.TrackSpeedMaximum * io.SmallAcceleration) / 100;
            bool startJoysticCompleted = false;
            if (Ssi.JoystickManager.StartJoystick(direction, speed, (exp) => { startJoysticCompleted = true; }))
            {
                int timeout = 0;
                while (!(startJoysticCompleted || timeout > 500))
                {
                    await Task.Delay(1);
                    timeout++;
                }
            }
            }
            finally
            {
                _lockObj.Release();
            }
        }

        /// <summary>
        /// Moves by one captured pixel's worth of angle: the field of view divided by the capture
        /// image size. For example, a width of 0.9 over 1000 pixels gives 0.0009 per step. Reversal
        /// negates only the horizontal step, and Up is a negative vertical step. This does not take
        /// the shared lock.
        /// </summary>
        private void FineMove(DirectionPreset direction)
        {
            double value_x = 0;
            double value_y = 0;
            double imagewidth = 0;
            double imageheight = 0;
            // Without a camera container, fixed field-of-view values are used so that a step can
            // still be computed.
            if (VisionManager.Container == null)
            {
                imagewidth = 0.928587001821799;
                imageheight = 0.718603212248933;
            }
            else
            {
                imagewidth = VisionManager.Container.HorizontalFieldOfView;
                imageheight = VisionManager.Container.VerticalFieldOfView;
            }
            JoystickSettingPrmIO io = new JoystickSettingPrmIO();
            io.Read();
            double zoomCorrect = (io.IsReverse ? -1 : 1);
            var ax = zoomCorrect * imagewidth / SiteMeasure.App.CaptureImageWidth;
            var ay = imageheight / SiteMeasure.App.CaptureImageHeight;

            switch (direction)
            {
                case DirectionPreset.Up:
                    value_y = -ay;
                    break;
                case DirectionPreset.Right:
                    value_x = ax;
                    break;
                case DirectionPreset.Down:
                    value_y = ay;
                    break;
                case DirectionPreset.Left:
                    value_x = -ax;
                    break;
                // Any other direction returns without moving.
                default:
                    return;
            }
            if (direction == DirectionPreset.Left || direction == DirectionPreset.Right)
            {
                ServoManager.MoveHorizontal(value_x);
            }
            else
            {
                ServoManager.MoveVertical(value_y);
            }
        }

        /// <summary>
        /// No completion callback is passed, so ToAngleCompleted is left unchanged.
        /// </summary>
        private void TurnHorizontalZero()
        {
            ServoManager.TurnToHorizontal(0, null);
        }

        private void TurnVerticalFront()
        {
            // Chooses the front-facing vertical angle for the current face. Without a camera
            // container the image is taken as not flipped, as FineMove assumes defaults, so the
            // turn still works.
            ServoManager.TurnToVertical((VisionManager.Container?.IsImageFlipped == true ? 270d : 90d).ToRadians(), null);
        }

        /// <summary>
        /// Runs the search tab's prism search (UtilitySearchView, with its saved ranges) on the
        /// instrument as the search screen runs it, and shows the tab's message or warning.
        /// </summary>
        private async void Search()
        {
            // The null-conditional read means a missing TSControl records live angles as off. Any
            // exception raised later in the try block is reported through MesBox.
            var tsControl = MelteRex.Droid.BaseApplication._globalData.TSControl;
            // The search turns live angles off when it ends; the joystick screen stays open and
            // keeps showing them, so the earlier setting is put back.
            bool angleUpdateEnabled = tsControl?.AngleUpdateEnabled ?? false;
            try
            {
                // Prism-lock events are off for the length of the search, as on the search screen.
                tsControl.SetEnablePrismLockedEvent(false, true, true);

                var view = new UtilitySearchView(tsControl);
                view.OnInitialzeView();
                bool res = await view.Search(true);
                await view.ShowMessage(res);
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
            finally
            {
                // These run even when the search throws, but only when a TSControl existed to
                // change.
                if (tsControl != null)
                {
                    tsControl.ClearEnablePrismLockedEvent();
                    tsControl.AngleUpdateEnabled = angleUpdateEnabled;
                }
            }
        }

        /// <summary>
        /// The angle goes to the servo unconverted, unlike TurnVerticalFront, which converts
        /// degrees with ToRadians. Callers must pass the unit the servo call expects.
        /// </summary>
        private void ToHorizontalAngle(double angle)
        {
            ServoManager.TurnToHorizontal(angle, () => ToAngleCompleted = true);
        }

        private void ToVerticalAngle(double angle)
        {
            ServoManager.TurnToVertical(angle, () => ToAngleCompleted = true);
        }
    }
}
