/*
 * Turns mouse and touch input on a transparent canvas into three commands: a tap, a swipe carrying
 * its displacement vector, and a pinch step of +1 or -1 that the mouse wheel also sends. A press
 * records the start point and captures the device, and a move marks the drag as moved past 20
 * units. The release then chooses between tap and swipe and clears the drag state. Manipulation
 * deltas accumulate a zoom value that fires at most one pinch per gesture. A 250 ms one-shot timer
 * started after each command blocks swipes and pinches meanwhile.
 */
using Logicross.Calc;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ProjectSally.Controls
{
    public class GestureCanvas : Canvas
    {
        public static readonly DependencyProperty TapCommandProperty =
            DependencyProperty.Register("TapCommand", typeof(ICommand), typeof(GestureCanvas), new PropertyMetadata(null));

        public static readonly DependencyProperty SwipeCommandProperty =
            DependencyProperty.Register("SwipeCommand", typeof(ICommand), typeof(GestureCanvas), new PropertyMetadata(null));

        public static readonly DependencyProperty PinchCommandProperty =
            DependencyProperty.Register("PinchCommand", typeof(ICommand), typeof(GestureCanvas), new PropertyMetadata(null));

        /// <summary>
        /// How far the accumulated zoom value must move from 1 to trigger a pinch: above 1.7 or
        /// below 0.3.
        /// </summary>
        private double _zoomThreashold = 0.7;

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public ICommand SwipeCommand
        {
            get { return (ICommand)GetValue(SwipeCommandProperty); }
            set { SetValue(SwipeCommandProperty, value); }
        }

        public ICommand PinchCommand
        {
            get { return (ICommand)GetValue(PinchCommandProperty); }
            set { SetValue(PinchCommandProperty, value); }
        }

        /// <summary>
        /// Set once the pointer has moved more than 20 units from _downPoint during the current
        /// drag; at release it selects a swipe instead of a tap.
        /// </summary>
        private bool _isMoved = false;

        private bool _inDrag = false;

        /// <summary>
        /// Set when a pinch threshold is crossed and cleared only on release; it blocks further
        /// pinches and the tap or swipe of that release.
        /// </summary>
        private bool _inManipulation = false;

        /// <summary>
        /// Ignores wheel events raised while a wheel-triggered pinch command is still executing.
        /// </summary>
        private bool _isWheeling = false;

        /// <summary>
        /// Running sum of 1 minus each uniform scale delta; it is reset to 1 only when a threshold
        /// is crossed, so partial pinches carry over into later gestures.
        /// </summary>
        private double _zoomIncrement = 1;

        /// <summary>
        /// Cooldown timer: the Tick handler stops it, so IsEnabled stays true for about 250 ms
        /// after each Start.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _gestureDisableTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background);

        private Logicross.Calc.Xyz _downPoint = null;

        public GestureCanvas() : base()
        {
            // A fully transparent brush rather than none, so empty canvas areas still receive hit
            // tests.
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            // Required for touch input to raise ManipulationStarting and ManipulationDelta here.
            IsManipulationEnabled = true;
            MouseDown += OnMouseDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            MouseWheel += OnMouseWheel;
            TouchDown += OnTouchDown;
            TouchMove += OnTouchMove;
            TouchUp += OnTouchUp;
            ManipulationStarting += OnManipulationStarting;
            ManipulationDelta += OnManipulationDelta;
            _gestureDisableTimer.Interval = TimeSpan.FromMilliseconds(250);
            _gestureDisableTimer.Tick += delegate (object s, EventArgs e) {
                _gestureDisableTimer.Stop();
            };
        }

        ~GestureCanvas()
        {
            MouseDown -= OnMouseDown;
            MouseMove -= OnMouseMove;
            MouseUp -= OnMouseUp;
            TouchDown -= OnTouchDown;
            TouchMove -= OnTouchMove;
            TouchUp -= OnTouchUp;
            ManipulationStarting -= OnManipulationStarting;
            ManipulationDelta -= OnManipulationDelta;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(this);
            Down(new Xyz(p.X, p.Y, 0));
            // Capture keeps move and up events coming here after the pointer leaves the canvas;
            // the move and up handlers ignore devices not captured by this control.
            CaptureMouse();
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            var p = e.GetTouchPoint(this).Position;
            Down(new Xyz(p.X, p.Y, 0));
            CaptureTouch(e.TouchDevice);
        }

        private void Down(Xyz point)
        {
            _downPoint = point;

            _inDrag = true;
            _isMoved = false;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.MouseDevice.Captured != this)
                return;
            var p = e.GetPosition(this);
            Move(new Xyz(p.X,p.Y,0));
        }

        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            if (e.TouchDevice.Captured != this)
                return;
            var p = e.GetTouchPoint(this).Position;
            Move(new Xyz(p.X, p.Y, 0));
        }

        private void Move(Xyz point)
        {
            if (!_inDrag)
                return;

            // Euclidean distance: a move from (0,0) to (15,15) is about 21.2, so the drag counts
            // as moved. Once set, the flag stays set until release.
            if (!_isMoved && Math.Sqrt(Math.Pow(_downPoint.X - point.X, 2) + Math.Pow(_downPoint.Y - point.Y, 2)) > 20)
            {
                _isMoved = true;
            }
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a release whose press was captured here is evaluated as a gesture.
            if (e.MouseDevice.Captured == this)
            {
                var p = e.GetPosition(this);
                Up(new Xyz(p.X, p.Y, 0));
            }
            ReleaseMouseCapture();
        }

        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            if (e.TouchDevice.Captured == this)
            {
                var p = e.GetTouchPoint(this).Position;
                Up(new Xyz(p.X, p.Y, 0));
            }
            ReleaseTouchCapture(e.TouchDevice);
        }

        private void Up(Xyz point)
        {
            if (_downPoint != null && !_inManipulation && _inDrag)
            {
                if (_isMoved)
                {
                    // The swipe vector is release minus press, so a drag to the right and down
                    // gives positive X and Y in canvas coordinates.
                    double x = point.X - _downPoint.X;
                    double y = point.Y - _downPoint.Y;
                    var v = new Xyz(x, y, 0);
                    if (!_gestureDisableTimer.IsEnabled && SwipeCommand != null && SwipeCommand.CanExecute(v))
                    {
                        SwipeCommand.Execute(v);
                        _gestureDisableTimer.Start();
                    }
                }
                else
                {
                    // Taps pass the release point and, unlike swipes, are not blocked by the
                    // cooldown timer, though they do start it.
                    if (TapCommand != null && TapCommand.CanExecute(point))
                    {
                        TapCommand.Execute(point);
                        _gestureDisableTimer.Start();
                    }
                }
            }
            // State is cleared on every release, including ignored ones, so the next press starts
            // fresh and a finished pinch re-enables taps and swipes.
            _inDrag = false;
            _isMoved = false;
            _inManipulation = false;
            _downPoint = null;
        }

        private void OnManipulationStarting(object sender, System.Windows.Input.ManipulationStartingEventArgs e)
        {
            // Makes manipulation deltas relative to this canvas.
            e.ManipulationContainer = this;
        }

        private void OnManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs e)
        {
            if (_inManipulation)
                return;
            Vector scale = e.DeltaManipulation.Scale;
            // Only deltas that scale both axes count, so translations or single-axis stretches are
            // ignored; none count while the cooldown runs.
            if (scale.X != 1.0 && scale.Y != 1.0 && !_gestureDisableTimer.IsEnabled)
            {
                // For a uniform scale k the vector length is k times root 2, so this adds 1 minus
                // k. Pinching in with k 0.2 adds 0.8, giving 1.8 above 1.7, and sends -1;
                // spreading with k 1.8 subtracts 0.8, giving 0.2 below 0.3, and sends +1.
                _zoomIncrement += 1.0 - e.DeltaManipulation.Scale.Length / Math.Sqrt(2);
                
                if(_zoomIncrement > (1 + _zoomThreashold))
                {
                    _zoomIncrement = 1;
                    if(PinchCommand != null && PinchCommand.CanExecute(-1))
                    {
                        PinchCommand.Execute(-1);
                        _gestureDisableTimer.Start();
                    }
                    // Set even when the command is null or refuses, so the rest of this gesture
                    // produces no further pinch.
                    _inManipulation = true;
                }
                else if(_zoomIncrement < (1-_zoomThreashold))
                {
                    _zoomIncrement = 1;
                    if (PinchCommand != null && PinchCommand.CanExecute(1))
                    {
                        PinchCommand.Execute(1);
                        _gestureDisableTimer.Start();
                    }
                    _inManipulation = true;
                }
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if(!_isWheeling)
            {
                _isWheeling = true;

                if (PinchCommand != null)
                {
                    // Any positive delta sends +1, while zero or a negative delta sends -1; the
                    // wheel is not gated by the cooldown timer.
                    if (PinchCommand.CanExecute(e.Delta > 0 ? 1 : -1))
                        PinchCommand.Execute(e.Delta > 0 ? 1 : -1);
                }

                _isWheeling = false;
            }
        }
    }
}
