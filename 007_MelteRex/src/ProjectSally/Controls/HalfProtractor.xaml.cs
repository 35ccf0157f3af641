/*
 * A semicircular angle picker. The Angle property, in radians, turns the black line and dot.
 * Pressing and dragging on the main ellipse shows a red line and dot that follow the pointer, with
 * the angle printed in hyphenated DMS form. Angle also picks the active half: above π the control
 * works in reverse and mirrors pointer angles as 2π minus the angle. Releasing the button clamps
 * the angle, passes it to Command and sets IsCompleted to false, which blocks new presses until
 * the owner sets IsCompleted back to true. Leaving the ellipse, or dragging out of the active
 * half, cancels a drag without running the command.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls;
using Logicross.Calc;

namespace ProjectSally.Controls
{
    /// <summary>
    /// HalfProtractor.xaml の相互作用ロジック。
    /// </summary>
    public partial class HalfProtractor : UserControl
    {
        /// <summary>
        /// マウス押下フラグ。
        /// </summary>
        bool _isMouseDown;

        /// <summary>
        /// 回り込みフラグ。
        /// </summary>
        bool _isReverse;
        /// <summary>
        /// 角度プロパティ。
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(HalfProtractor),
                                        new PropertyMetadata(0d, OnAnglePropertyChangedCallback));

        /// <summary>
        /// コマンドプロパティ。
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(HalfProtractor));

        /// <summary>
        /// 測定完了プロパティ。
        /// </summary>
        public static readonly DependencyProperty IsCompletedProperty =
            DependencyProperty.Register("IsCompleted", typeof(bool), typeof(HalfProtractor),
               new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsCompletedPropertyChangedCallback));

        /// <summary>
        /// 初期化。
        /// </summary>
        public HalfProtractor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 角度プロパティ。
        /// </summary>
        public double Angle
        {
            // Angle is in radians. The callback converts it to degrees for the rotate transforms,
            // and a value above π switches the control into its reverse half.
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// コマンドプロパティ。
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// 測定完了プロパティ。
        /// </summary>
        public bool IsCompleted
        {
            // IsCompleted defaults to true and binds two-way. True means a new press is accepted,
            // and MouseUp writes false back to the source after running Command.
            get { return (bool)GetValue(IsCompletedProperty); }
            set { SetValue(IsCompletedProperty, value); }
        }

        /// <summary>
        /// 角度プロパティ変更コールバック。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnAnglePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as HalfProtractor;
            if (self != null)
            {
                var str = (double)e.NewValue;
                // _isReverse is set only here, so the active half follows the last Angle value: up
                // to π uses the normal half, and anything greater uses the mirrored half.
                self._isReverse = str > Math.PI;

                if (!self._isReverse)
                {
                    self.lineRotate.Angle = AngUtil.RadToDeg(str);
                    self.ellipseRotate.Angle = AngUtil.RadToDeg(str);
                }
                else
                {
                    // In reverse the black marker turns the other way. The angle goes through
                    // AngUtil.Normalize, 2π is added and the magnitude is negated, so the rotate
                    // transforms get a negative, counter-clockwise angle.
                    str = -Math.Abs(AngUtil.Normalize(str) + Math.PI * 2);

                    self.lineRotate.Angle = AngUtil.RadToDeg(str);
                    self.ellipseRotate.Angle = AngUtil.RadToDeg(str);

                }
                // While a drag is in progress, or is waiting for IsCompleted, the red pointer
                // marker is left alone. Otherwise an outside Angle change clears any leftover red
                // marker and text.
                if (!self._isMouseDown)
                {
                    self.redLine.Visibility = Visibility.Collapsed;
                    self.redEllipse.Visibility = Visibility.Collapsed;
                    self.angleText.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// 測定完了プロパティ変更コールバック。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnIsCompletedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as HalfProtractor;
            if (self != null)
            {
                // _isMouseDown stays true after MouseUp, so a finished measurement is cleared
                // here. When the owner sets IsCompleted back to true, the red marker and text are
                // hidden and the drag ends. A change to false does nothing.
                if (self._isMouseDown)
                {
                    if ((bool)e.NewValue)
                    {
                        self.redLine.Visibility = Visibility.Collapsed;
                        self.redEllipse.Visibility = Visibility.Collapsed;
                        self.angleText.Text = string.Empty;
                        self._isMouseDown = false;
                    }
                }
            }
        }  

        /// <summary>
        /// マウス押下時のイベントハンドラ。
        /// </summary>
        private void MainEllipse_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses are ignored while IsCompleted is false, that is, between a release and the
            // owner setting it back to true.
            if (IsCompleted)
            {
                _isMouseDown = true;
                var ellipse = (Path)sender;
                var point = e.GetPosition(ellipse);

                // The pivot is at (width/2 - 20, height/2), which matches the line centre
                // (130,150) on the 300-pixel canvas. Atan2 is taken as (dx, dy) so that 0 points
                // straight up. The red marker is not inside the Angle rotation (that turns only
                // the black marker), so the pointer angle is used as it is.
                var rad = -Math.Atan2(ellipse.Width / 2 - 20 - point.X, ellipse.Height / 2 - point.Y);

                // Worked values for rad: a pointer straight above the pivot gives -Atan2(0,
                // positive) = 0, directly right gives -Atan2(negative, 0) = π/2, and directly left
                // gives -π/2. Angles therefore grow clockwise from up, within (-π, π]. In reverse
                // the shown angle is 2π minus rad, so -π/2 becomes 5π/2 before Normalize.
                var norm = _isReverse ? Math.PI * 2 - rad : rad;
                angleText.Text = AngUtil.RadToDmsHyphen(AngUtil.Normalize(norm));

                redLine.Visibility = Visibility.Visible;
                redEllipse.Visibility = Visibility.Visible;

                // The red transforms take the raw pointer angle in degrees, so π/2 gives 90 and
                // the red line points at the cursor in both halves.
                ellipseRotateTo.Angle = AngUtil.RadToDeg(rad);
                lineRotateTo.Angle = AngUtil.RadToDeg(rad);
            }
        }

        /// <summary>
        /// マウスアップ時のイベントハンドラ。
        /// </summary>
        private void MainEllipse_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Needs both a press begun on this control and IsCompleted still true. A release after
            // MouseLeave has cancelled the drag does nothing.
            if (_isMouseDown && IsCompleted)
            {
                var ellipse = (Path)sender;
                var point = e.GetPosition(ellipse);

                var rad = -Math.Atan2(ellipse.Width / 2 - 20 - point.X, ellipse.Height / 2 - point.Y);

                var norm = _isReverse ? Math.PI * 2 - rad : rad;
                angleText.Text = AngUtil.RadToDmsHyphen(AngUtil.Normalize(norm));

                // The value for Command is in the same terms as Angle: the raw pointer angle in
                // the normal half, or the mirrored, normalized angle in the reverse half.
                var value = _isReverse ? AngUtil.Normalize(Math.PI * 2 - rad) : rad;

                // The normal half has only an upper bound. A release at rad 3.0 is sent as 2.82,
                // while smaller angles, negative ones included, pass unchanged.
                if (!_isReverse && value > 2.82)
                {
                    value = 2.82;
                }

                // The reverse half has only a lower bound: any value under 4 is raised to 4.
                if (_isReverse && value < 4)
                {
                    value = 4;
                }

                // With no Command bound, or CanExecute false, the value is dropped, but
                // IsCompleted is still set to false below.
                if (Command != null && Command.CanExecute(value))
                {
                    Command.Execute(value);
                }

                // False flows back through the two-way binding and blocks further presses.
                // _isMouseDown stays true, so the red marker stays up until IsCompleted returns to
                // true.
                IsCompleted = false;
            }
        }

        /// <summary>
        /// マウスリーブ時のイベントハンドラ。
        /// </summary>
        private void MainEllipse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_isMouseDown && IsCompleted)
            {
                // Cancels the drag without running Command. MouseMove calls this with null
                // arguments, which this handler never reads.
                _isMouseDown = false;
                redLine.Visibility = Visibility.Collapsed;
                redEllipse.Visibility = Visibility.Collapsed;
                angleText.Text = string.Empty;
            }
        }

        /// <summary>
        /// マウス移動時のイベントハンドラ。
        /// </summary>
        private void MainEllipse_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown && IsCompleted)
            {
                var ellipse = (Path)sender;
                var point = e.GetPosition(ellipse);

                var rad = -Math.Atan2(ellipse.Width / 2 - 20 - point.X, ellipse.Height / 2 - point.Y);

                var norm = _isReverse ? Math.PI * 2 - rad : rad;
                angleText.Text = AngUtil.RadToDmsHyphen(AngUtil.Normalize(norm));

                ellipseRotateTo.Angle = AngUtil.RadToDeg(rad);
                lineRotateTo.Angle = AngUtil.RadToDeg(rad);

                // Uses the same mapping as MouseUp, so the range checks below test the value that
                // a release here would send.
                var value = _isReverse ? AngUtil.Normalize(Math.PI * 2 - rad) : rad;

                // Dragging out of the active half cancels. In the normal half, any pointer left of
                // the pivot gives a negative rad, for example -π/2, and ends the drag. The MouseUp
                // clamp is not applied while moving.
                if (!_isReverse == true && !(value >= 0.0 && value <= Math.PI))
                {
                    MainEllipse_MouseLeave(null, null);
                }

                // In the reverse half the drag ends when the mirrored, normalized angle falls
                // outside [π, 2π].
                if (_isReverse == true && !(value >= Math.PI && value <= Math.PI * 2))
                {
                    MainEllipse_MouseLeave(null, null);
                }
            }
        }


        /// <summary>
        /// UserControl_SizeChanged。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">SizeChangedEventArgs</param>
        private void UserControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // The viewbox is sized to the control's new size, so the drawing scales with it.
            viewbox.Width = e.NewSize.Width;
            viewbox.Height = e.NewSize.Height;
        }
    }
}
