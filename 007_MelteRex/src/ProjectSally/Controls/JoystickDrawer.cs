/*
 * Extends Button so that left mouse presses and releases, and touch presses and releases, each run
 * their own bound command with the button's CommandParameter. Each command's property-changed
 * callback attaches its static preview handler while the command is non-null. The handlers read
 * the command and parameter from the sender at event time. When a command runs, the event is
 * marked handled. A press, and also a touch release, then captures the device, while a mouse
 * release frees the mouse. DrawMode is stored with a default of Up and is not read by this code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ProjectSally.Controls
{
    /// <summary>
    /// Eight directions: the four sides and the four diagonals.
    /// </summary>
    public enum JoystickDrawMode
    {
        Up,
        Left,
        Right,
        Down,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight
    }

    public class JoystickDrawer : Button
    {
        /// <summary>
        /// Defaults to Up and has no property-changed callback, so changing it triggers nothing in
        /// this class.
        /// </summary>
        public static readonly DependencyProperty DrawModeProperty =
            DependencyProperty.Register("DrawMode", typeof(JoystickDrawMode), typeof(JoystickDrawer), new PropertyMetadata(JoystickDrawMode.Up));

        public static readonly DependencyProperty MouseDownCommandProperty =
            DependencyProperty.Register("MouseDownCommand", typeof(ICommand), typeof(JoystickDrawer), 
            new PropertyMetadata(null, OnMouseDownCommandPropertyChangedCallback));

        public static readonly DependencyProperty MouseUpCommandProperty =
            DependencyProperty.Register("MouseUpCommand", typeof(ICommand), typeof(JoystickDrawer),
            new PropertyMetadata(null, OnMouseUpCommandPropertyChangedCallback));

        public static readonly DependencyProperty TouchDownCommandProperty =
            DependencyProperty.Register("TouchDownCommand", typeof(ICommand), typeof(JoystickDrawer), 
            new PropertyMetadata(null, OnTouchDownCommandPropertyChangedCallback));

        public static readonly DependencyProperty TouchUpCommandProperty =
            DependencyProperty.Register("TouchUpCommand", typeof(ICommand), typeof(JoystickDrawer), 
            new PropertyMetadata(null, OnTouchUpCommandPropertyChangedCallback));


        public JoystickDrawMode DrawMode
        {
            get { return (JoystickDrawMode)GetValue(DrawModeProperty); }
            set { SetValue(DrawModeProperty, value); }
        }

        public ICommand MouseDownCommand
        {
            get { return (ICommand)GetValue(MouseDownCommandProperty); }
            set { SetValue(MouseDownCommandProperty, value); }
        }

        public ICommand MouseUpCommand
        {
            get { return (ICommand)GetValue(MouseUpCommandProperty); }
            set { SetValue(MouseUpCommandProperty, value); }
        }

        public ICommand TouchDownCommand
        {
            get { return (ICommand)GetValue(TouchDownCommandProperty); }
            set { SetValue(TouchDownCommandProperty, value); }
        }

        public ICommand TouchUpCommand
        {
            get { return (ICommand)GetValue(TouchUpCommandProperty); }
            set { SetValue(TouchUpCommandProperty, value); }
        }

        #region DependencyProperty Setters

        /// <summary>
        /// Removing before adding keeps a single subscription: removing a handler that was never
        /// attached does nothing, and replacing one command with another leaves one handler.
        /// </summary>
        private static void OnMouseDownCommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (JoystickDrawer)d;

            owner.PreviewMouseDown -= OnPreviewMouseDown;
            if (e.NewValue != null)
                owner.PreviewMouseDown += OnPreviewMouseDown;
        }

        private static void OnMouseUpCommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (JoystickDrawer)d;

            owner.PreviewMouseUp -= OnPreviewMouseUp;
            if (e.NewValue != null)
                owner.PreviewMouseUp += OnPreviewMouseUp;
        }

        /// <summary>
        /// The handlers are static and shared by every instance; the sender identifies which button
        /// raised the event.
        /// </summary>
        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var owner = sender as JoystickDrawer;
            if (owner == null)
                return;

            // The command and parameter are read at event time, so a rebound CommandParameter
            // applies from the next press.
            var command = owner.MouseDownCommand;
            var parameter = owner.CommandParameter;

            // Only the left button is processed. Other buttons are passed on to the user control.
            if (e.ChangedButton != MouseButton.Left)
                return;

            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
                // Marking the tunneling preview event handled also marks the following bubbling
                // MouseDown handled, so handlers that skip handled events do not see this press.
                e.Handled = true;
                // Capture routes the release here even if the pointer has left the button, so
                // MouseUpCommand can still run.
                owner.CaptureMouse();
            }
        }

        private static void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var owner = sender as JoystickDrawer;
            if (owner == null)
                return;

            var command = owner.MouseUpCommand;
            var parameter = owner.CommandParameter;

            // Only the left button is processed. Other buttons are passed on to the user control.
            if (e.ChangedButton != MouseButton.Left)
                return;

            // Runs the up command with the same parameter and releases the capture taken at press.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
                e.Handled = true;
                owner.ReleaseMouseCapture();
            }
        }

        private static void OnTouchUpCommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (JoystickDrawer)d;

            // Attaches the handler for a non-null command and detaches it when the command is set
            // to null.
            if (e.NewValue == null)
                owner.PreviewTouchUp -= OnPreviewTouchUp;
            else
                owner.PreviewTouchUp += OnPreviewTouchUp;
        }

        private static void OnTouchDownCommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (JoystickDrawer)d;

            if (e.NewValue == null)
                owner.PreviewTouchDown -= OnPreviewTouchDown;
            else
                owner.PreviewTouchDown += OnPreviewTouchDown;
        }

        private static void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            var owner = sender as JoystickDrawer;
            if (owner == null)
                return;

            var command = owner.TouchUpCommand;
            var parameter = owner.CommandParameter;

            // The release is marked handled only when the command accepts the parameter; otherwise
            // the event continues on to the Button.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
                e.Handled = true;
                owner.CaptureTouch(e.TouchDevice);
            }
        }

        private static void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            var owner = sender as JoystickDrawer;
            if (owner == null)
                return;

            var command = owner.TouchDownCommand;
            var parameter = owner.CommandParameter;

            // Capturing the touch device keeps later touch events from this finger routed to this
            // button.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
                e.Handled = true;
                owner.CaptureTouch(e.TouchDevice);
            }
        }
        #endregion

    }
}
