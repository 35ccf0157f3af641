/*
 * Wraps a WPF Image so that a CAD view drawn by one of three CadControl kinds can be zoomed,
 * dragged and clicked with mouse or touch. Mouse, touch and manipulation handlers turn WPF input
 * into Windows Forms MouseEventArgs and forward it to whichever control CadType selects, while
 * State tracks which gesture is under way. A one-second timer starts on a press and stops on a
 * move or release, so TimerFunction runs on the UI thread only when a press is held still.
 * Repaints are throttled by _Invalidated, which is shared by the control's invalidate callback and
 * ImageControl_Paint. CadControlInitialize has to run before input or painting can reach a
 * control.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ObveDex.Mobile.Cad
{
    public class CadControlImageView
    {
        Image _ImageControl;
        /// <summary>
        /// Time of the last single-finger touch-down that started a press; DateTime.MinValue means
        /// none is pending, so the next tap cannot complete a double tap.
        /// </summary>
        private DateTime _dateTime = DateTime.MinValue;
        /// <summary>
        /// True when the image needs redrawing. It starts true so the first paint draws;
        /// ImageControl_Paint clears it, and the invalidate callback sets it again when it calls
        /// InvalidateVisual.
        /// </summary>
        bool _Invalidated = true;


        public CadControlImageView(Image imageControl)
        {
            // Elapsed is raised on a thread-pool thread 1000 ms after StartTimer; timer_Tick stops
            // the timer and moves the work to the UI thread.
            m_Timer = new System.Timers.Timer();
            m_Timer.Interval = 1000;
            m_Timer.Elapsed += new ElapsedEventHandler(timer_Tick);

            _ImageControl = imageControl;

            _ImageControl.MouseLeftButtonUp += new MouseButtonEventHandler(ImageControl_MouseLeftButtonUp);
            _ImageControl.MouseLeftButtonDown += new MouseButtonEventHandler(ImageControl_MouseLeftButtonDown);
            _ImageControl.MouseWheel += new MouseWheelEventHandler(ImageControl_MouseWheel);
            _ImageControl.MouseMove += new MouseEventHandler(ImageControl_MouseMove);
            _ImageControl.TouchDown += ImageControl_TouchDown;
            _ImageControl.TouchMove += ImageControl_TouchMove;
            _ImageControl.TouchUp += ImageControl_TouchUp;
            // Manipulation must be enabled for the pinch handlers below to receive
            // ManipulationStarting and ManipulationDelta.
            _ImageControl.IsManipulationEnabled = true;
            _ImageControl.ManipulationStarting += ImageControl_ManipulationStarting;
            _ImageControl.ManipulationDelta += ImageControl_ManipulationDelta;
            _ImageControl.ManipulationCompleted += ImageControl_ManipulationCompleted;
        }

            enum TuchState { None, Waiting, Draging, Checking, Zooming, Rotationg ,LButtonDown ,SigleTuch, SingleTuchDraging,MultiTuch ,MultiTuchZooming};
            /// <summary>
            /// Current gesture; move and release handlers read it to decide whether the event
            /// belongs to a press they started.
            /// </summary>
            TuchState State
            {
                get;
                set;
            }

        #region Mouse
            void ImageControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                try
                {
                    // A double click zooms to the full extent and sends no mouse-down to the
                    // control, so no drag or timer begins.
                    if (e.ClickCount == 2)
                    {
                        CadControl.ZoomExtent();
                    }
                    else
                    {
                        System.Windows.Forms.MouseEventArgs me = ConvertToMouseEventArgs(e);
                        // The press is recorded before forwarding so that a following MouseMove is
                        // accepted as a drag.
                        State = TuchState.LButtonDown;
                        StartTimer();
                        CadControl.OnMouseDown(me);
                    }
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }
            void ImageControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                try
                {
                    System.Windows.Forms.MouseEventArgs me = ConvertToMouseEventArgs(e);

                    State = TuchState.None;
                    CadControl.OnMouseUp(me);

                    // Stopping the timer after release keeps TimerFunction from firing for a press
                    // that has already ended.
                    KillTimer();
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            void ImageControl_MouseMove(object sender, MouseEventArgs e)
            {
                try
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        // Moves are forwarded only after this class's own left-button press; the
                        // first move switches to dragging and cancels the timer, so a drag never
                        // raises TimerFunction.
                        if (State == TuchState.LButtonDown || State == TuchState.Draging)
                        {
                            System.Windows.Forms.MouseEventArgs me = ConvertToMouseEventArgs(e);

                            State = TuchState.Draging;
                            KillTimer();

                            CadControl.OnMouseMove(me);
                        }
                    }
                    else
                    {
                        // Any move without the left button resets the gesture, so a stale press
                        // cannot later turn into a drag.
                        State = TuchState.None;
                    }
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            void ImageControl_MouseWheel(object sender, MouseWheelEventArgs e)
            {
                try
                {
                    // Integer division scales the wheel step: a delta of 120 gives ZoomIn(12),
                    // -120 gives ZoomOut(12) after Math.Abs, and deltas from -9 to 9 pass 0. A
                    // delta of exactly 0 zooms neither way.
                    if (e.Delta > 0)
                    {
                        CadControl.ZoomIn(Math.Abs(e.Delta / 10));
                    }
                    if (e.Delta < 0)
                    {
                        CadControl.ZoomOut(Math.Abs(e.Delta / 10));
                    }
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            /// <summary>
            /// Both mouse overloads report the left button at the position relative to the image,
            /// truncated to whole pixels, with a wheel delta of 0; this one keeps the click count.
            /// </summary>
            private System.Windows.Forms.MouseEventArgs ConvertToMouseEventArgs(MouseButtonEventArgs e)
            {
                var position = e.GetPosition(_ImageControl);
                return new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, e.ClickCount, (int)position.X, (int)position.Y, 0);
            }

            /// <summary>
            /// Plain move events carry no click count, so 1 is reported.
            /// </summary>
            private System.Windows.Forms.MouseEventArgs ConvertToMouseEventArgs(MouseEventArgs e)
            {
                var position = e.GetPosition(_ImageControl);
                return new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)position.X, (int)position.Y, 0);
            }
        #endregion

        #region Touch
            void ImageControl_TouchDown(object sender, TouchEventArgs e)
            {
                try
                {
                    // Only the first finger acts as a mouse press; any further touch-down while a
                    // gesture is active switches to multi-touch.
                    if (State == TuchState.None)
                    {
                        // Two first-finger downs under 500 ms apart form a double tap: downs at 0
                        // ms and 300 ms give 300 < 500, so the view zooms to extents and the
                        // stored time is cleared so a third tap starts fresh. The interval runs
                        // between downs, not from the previous release.
                        if (_dateTime != DateTime.MinValue)
                        {
                            TimeSpan ts = DateTime.Now - _dateTime;
                            if (500 > ts.TotalMilliseconds)
                            {
                                CadControl.ZoomExtent();
                                _dateTime = DateTime.MinValue;
                                return;
                            }
                        }
                        
                        System.Windows.Forms.MouseEventArgs me = ConvertToMouseEventArgs(e);

                        State = TuchState.SigleTuch;
                        StartTimer();
                        CadControl.OnMouseDown(me);
                        _dateTime = DateTime.Now;
                    }
                    else
                    {
                        if (State == TuchState.SingleTuchDraging)
                        {
                            // A second finger ends an ongoing single-finger drag on the control
                            // before pinching takes over.
                            CadControl.OnTuchUp();
                        }
                        // TouchUp does not clear MultiTuch; only ManipulationCompleted returns the
                        // state to None.
                        State = TuchState.MultiTuch;
                        KillTimer();
                    }

                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            void ImageControl_TouchMove(object sender, TouchEventArgs e)
            {
                try
                {
                    // Moves are forwarded only for a single-finger gesture; in the multi-touch
                    // states they are ignored and zooming comes from ManipulationDelta.
                    if (State == TuchState.SigleTuch || State == TuchState.SingleTuchDraging)
                    {
                        System.Windows.Forms.MouseEventArgs me = ConvertToMouseEventArgs(e);

                        State = TuchState.SingleTuchDraging;
                        KillTimer();
                        CadControl.OnMouseMove(me);
                    }
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            void ImageControl_TouchUp(object sender, TouchEventArgs e)
            {
                try
                {
                    if (State == TuchState.SigleTuch || State == TuchState.SingleTuchDraging)
                    {
                        System.Windows.Forms.MouseEventArgs me = ConvertToMouseEventArgs(e);
                        CadControl.OnMouseUp(me);
                        State = TuchState.None;

                        KillTimer();
                    }
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            /// <summary>
            /// Uses the touch point relative to the image, truncated to ints, and reports it as a
            /// single left click.
            /// </summary>
            private System.Windows.Forms.MouseEventArgs ConvertToMouseEventArgs(TouchEventArgs e)
            {
                var position = e.GetTouchPoint(_ImageControl);
                return new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)position.Position.X, (int)position.Position.Y, 0);
            }
        #endregion

        #region ManipulationDelta

            void ImageControl_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
            {
                try
                {
                    // Manipulation positions are computed relative to the image itself; marking
                    // the event handled stops it from routing further.
                    e.ManipulationContainer = _ImageControl;
                    e.Handled = true;
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            void ImageControl_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
            {
                try
                {
                    // Any nonzero expansion counts as a pinch. Each delta zooms by a fixed step of
                    // 3 however far the fingers moved: a scale of at least 1 zooms in, a smaller
                    // one zooms out.
                    if (e.DeltaManipulation.Expansion.Length > 0)
                    {
                        State = TuchState.MultiTuchZooming;
                        if (e.DeltaManipulation.Scale.X >= 1)
                        {
                            CadControl.ZoomIn(3);
                        }
                        else
                        {
                            CadControl.ZoomOut(3);
                        }
                    }
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }

            void ImageControl_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
            {
                try
                {
                    // The end of a manipulation is the only place that leaves the multi-touch
                    // states.
                    State = TuchState.None;
                }
                catch (Exception excp)
                {
                    MesBox.ShowUnexpected(excp);
                }
            }
        #endregion

        public RoadCadControl RoadCadControl { private set; get; }
        public VerticalCadControl VerticalCadControl { private set; get; }
        public XSectionCadControl XSectionCadControl { private set; get; }

        /// <summary>
        /// Resolves the active control from CadType; any type other than Vertical or XSection, Road
        /// included, maps to RoadCadControl, which stays null if it was never created.
        /// </summary>
        private CadControl CadControl
        {
            get
            {
                switch (this.CadType)
                {
                    case CadControl.Type.Vertical:
                        return this.VerticalCadControl;
                    case CadControl.Type.XSection:
                        return this.XSectionCadControl;
                    default:
                        return this.RoadCadControl;
                }
            }
        }

		/// <summary>
		/// Creates a new control of the given type and wires it up. Setting InvalidateCallback to
		/// null first leaves this redraw handler as its only one. EntitySelected and EntityClicked
		/// must be assigned before this call, because the forwarding binds to the delegate instance
		/// held at this moment and later reassignments of these fields do not reach the control.
		/// </summary>
		public void CadControlInitialize(CadControl.Type type)
		{
			this.CadType = type;
			SetCadControl(type);
			if (CadControl != null)
			{
				CadControl.InvalidateCallback = null;
				CadControl.InvalidateCallback += (sender, e) =>
				{
					// Only the first invalidation after a paint calls InvalidateVisual; further
					// requests are dropped until ImageControl_Paint clears the flag again.
					if (_Invalidated == false)
					{
						_ImageControl.InvalidateVisual();
						_Invalidated = true;
					}
				};
				CadControl.EntitySelected += EntitySelected.Invoke;
				CadControl.EntityClicked += EntityClicked.Invoke;
			}
		}

		public CadControl.EntitySelectedHandler EntitySelected;
		public CadControl.EntitySelectedHandler EntityClicked;

		private CadControl.Type CadType { set; get; }
		/// <summary>
		/// Only the requested control is created anew; the properties for the other types keep
		/// whatever instance they already had.
		/// </summary>
		private void SetCadControl(CadControl.Type type)
        {  
            switch (type)
            { 
                case CadControl.Type.Road:
                    RoadCadControl = new RoadCadControl();
                    break;
                case CadControl.Type.Vertical:
                    VerticalCadControl = new VerticalCadControl();
                    break;
                case CadControl.Type.XSection:
                    XSectionCadControl = new XSectionCadControl();
                    break;
            }
        }
        /// <summary>
        /// Draws only when a redraw is pending. Paint handlers run while _Invalidated is still
        /// true, so invalidations they cause are dropped; Painted handlers run after the flag is
        /// cleared, so invalidations there schedule another redraw. The flag is cleared even when
        /// OnPaint reports failure, so a failed paint is not retried until the next invalidation.
        /// </summary>
        public void ImageControl_Paint(DrawingContext dc)
        {
            try
            {
                if (CadControl != null && _Invalidated == true)
                {
                    var paintSuccessed = CadControl.OnPaint(_ImageControl);
                    if (paintSuccessed == true)
                    {
                        Paint?.Invoke(_ImageControl, EventArgs.Empty);
                    }
                    _Invalidated = false;
                    if (paintSuccessed == true)
                    {
                        Painted?.Invoke(_ImageControl, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        public System.EventHandler Paint;
        public System.EventHandler Painted;

        #region Label TimerEvent
        /// <summary>
        /// Stops the timer first so that each StartTimer raises TimerFunction at most once, then
        /// runs it synchronously on the image's dispatcher because Elapsed arrives on a thread-pool
        /// thread.
        /// </summary>
        void timer_Tick(object sender, ElapsedEventArgs e)
        {
            try
            {
                KillTimer();
                _ImageControl.Dispatcher.Invoke(() =>
                {
                    if (TimerFunction != null)
                    {
                        TimerFunction(this, EventArgs.Empty);
                    }
                });
            }
            catch (Exception excp)
            {
                MesBox.ShowUnexpected(excp);
            }
        }

        EventHandler TimerFunction;
        System.Timers.Timer m_Timer;
        #endregion

        /// <summary>
        /// Null clears the handler. A non-null function is added only when none is registered, so a
        /// second function is ignored until SetOnTimer(null) is called.
        /// </summary>
        public void SetOnTimer(EventHandler function)
        {
            if (function != null)
            {
                if (TimerFunction == null)
                {
                    TimerFunction += new EventHandler(function);
                }
            }
            else
            {
                TimerFunction = null;
            }
        }
        
        public Image ImageControl
        {
            get 
            {
                return _ImageControl;
            }
        }
        public void SetClickPoint(System.Drawing.Point point)
        {
            ClickPoint = new System.Drawing.Point(point.X, point.Y);
        }

        /// <summary>
        /// Stores a copy of the event's location, in the same coordinates the conversion helpers
        /// produce.
        /// </summary>
        public void SetClickPoint(System.Windows.Forms.MouseEventArgs me)
        {
            ClickPoint = new System.Drawing.Point(me.Location.X, me.Location.Y);
        }
        
        public System.Drawing.Point ClickPoint
        {
            get;
            private set;
        }

        public void StartPaint()
        {
        }
        public void StopPaint()
        {
        }

        /// <summary>
        /// Passes the image to the active control, so CadControlInitialize must have created one
        /// first.
        /// </summary>
        public void ReInitSize()
        {
            CadControl.ReInitSize(_ImageControl);
        }

        private void StartTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Start();
            }
        }
        private void KillTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
        }
    }
}
