/*
 * Turns a press held past 250 ms into a start command and the later release into an end command.
 * The press only counts if it uses the left mouse button and LongPressStartCommand is set. The
 * constructor subscribes to the tunnelling mouse-down and mouse-up events and builds a one-shot
 * timer. The timer's tick runs the start command, and the release stops the timer. The tick and
 * the release share the _handled flag, which tells the release whether the start command's step
 * was reached. Both commands receive the button's ordinary CommandParameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ProjectSally.Controls
{
    public class ArrowButton : Button
    {
        /// <summary>
        /// If this command is null, no press starts the timer and no release does anything extra,
        /// even when LongPressEndCommand is set.
        /// </summary>
        public static readonly DependencyProperty LongPressStartCommandProperty =
            DependencyProperty.Register("LongPressStartCommand",
                typeof(ICommand),
                typeof(ArrowButton));
        public static readonly DependencyProperty LongPressEndCommandProperty =
            DependencyProperty.Register("LongPressEndCommand",
                typeof(ICommand),
                typeof(ArrowButton));

        public ICommand LongPressStartCommand
        {
            get { return (ICommand)GetValue(LongPressStartCommandProperty); }
            set { SetValue(LongPressStartCommandProperty, value); }
        }

        public ICommand LongPressEndCommand
        {
            get { return (ICommand)GetValue(LongPressEndCommandProperty); }
            set { SetValue(LongPressEndCommandProperty, value); }
        }

        /// <summary>
        /// Started on a left press and stopped by the release or by its own first tick, so one
        /// press reaches the start command's step at most once.
        /// </summary>
        private DispatcherTimer _longPressTimer;
        /// <summary>
        /// Set by the tick so the release can tell a long press from a click; cleared at the start
        /// of every press.
        /// </summary>
        private bool _handled;

        public ArrowButton()
        {
            base.PreviewMouseDown += LongPressButton_PreviewMouseDown;
            base.PreviewMouseUp += LongPressButton_PreviewMouseUp;
            _longPressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
            _longPressTimer.Tick += LongPressTimer_Tick;
        }

        ~ArrowButton()
        {
            base.PreviewMouseDown -= LongPressButton_PreviewMouseDown;
            base.PreviewMouseUp -= LongPressButton_PreviewMouseUp;
        }

        private void LongPressButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Cleared before the button check, so a press of any mouse button discards a long
            // press left over from an earlier press.
            _handled = false;
            // Only the left button starts the timer; the button captures the mouse for it.
            if (LongPressStartCommand != null && e.ChangedButton == MouseButton.Left)
            {
                _longPressTimer.Start();
            }
        }

        private void LongPressButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (LongPressStartCommand != null)
            {
                _longPressTimer.Stop();
                // A short click never reaches the end command. The release is never marked
                // handled, so the base Button still sees it after a long press as well.
                if(_handled)
                {
                    if (LongPressEndCommand != null && LongPressEndCommand.CanExecute(CommandParameter))
                    {
                        LongPressEndCommand?.Execute(CommandParameter);
                    }
                }
            }
        }

        private void LongPressTimer_Tick(object sender, EventArgs e)
        {
            _longPressTimer.Stop();

            _handled = true;
            if (LongPressStartCommand != null && LongPressStartCommand.CanExecute(CommandParameter))
            {
                LongPressStartCommand?.Execute(CommandParameter);
            }
        }
    }
}
