/*
 * Runs LongPressCommand with LongPressCommandParameter once when a mouse press lasts 250 ms. Any
 * mouse button counts, which differs from the left-only ArrowButton. The constructor hooks the
 * tunnelling down and up events and builds a one-shot timer. The shared _handled flag records
 * whether the tick fired. The release copies that flag into e.Handled, so the release that ends a
 * long press is reported as consumed to the rest of the routing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ProjectSally.Controls
{
    public class LongPressButton : Button
    {
        public static readonly DependencyProperty LongPressCommandProperty =
            DependencyProperty.Register("LongPressCommand",
                typeof(ICommand),
                typeof(LongPressButton));
        public static readonly DependencyProperty LongPressCommandParameterProperty =
            DependencyProperty.Register("LongPressCommandParameter",
                typeof(object),
                typeof(LongPressButton));

        public ICommand LongPressCommand
        {
            get { return (ICommand)GetValue(LongPressCommandProperty); }
            set { SetValue(LongPressCommandProperty, value); }
        }

        public object LongPressCommandParameter
        {
            get { return GetValue(LongPressCommandParameterProperty); }
            set { SetValue(LongPressCommandParameterProperty, value); }
        }

        /// <summary>
        /// One-shot timer: started by a press and stopped by the release or by its own first tick,
        /// so each press fires the command at most once.
        /// </summary>
        private DispatcherTimer _longPressTimer;
        /// <summary>
        /// True only after the tick fired for the current press; reset on every press.
        /// </summary>
        private bool _handled;

        public LongPressButton()
        {
            base.PreviewMouseDown += LongPressButton_PreviewMouseDown;
            base.PreviewMouseUp += LongPressButton_PreviewMouseUp;
            _longPressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
            _longPressTimer.Tick += LongPressTimer_Tick;
        }

        ~LongPressButton()
        {
            base.PreviewMouseDown -= LongPressButton_PreviewMouseDown;
            base.PreviewMouseUp -= LongPressButton_PreviewMouseUp;
        }

        private void LongPressButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _handled = false;
            // No button check here, so a right or middle press held long enough also fires the
            // command.
            if (LongPressCommand != null)
            {
                _longPressTimer.Start();
            }
        }

        private void LongPressButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (LongPressCommand != null)
            {
                _longPressTimer.Stop();
                // A short press leaves the flag false, so a click's release is marked unhandled.
                e.Handled = _handled;
            }
        }

        private void LongPressTimer_Tick(object sender, EventArgs e)
        {
            _longPressTimer.Stop();

            _handled = true;
            if (LongPressCommand != null && LongPressCommand.CanExecute(LongPressCommandParameter))
            {
                LongPressCommand?.Execute(LongPressCommandParameter);
            }
        }
    }
}
