/*
 * Two WPF user controls live here: a dial that turns a pointer position into an angle for a
 * command, and a single-line editor built on a RichTextBox. On the dial, a press starts a pick,
 * moves redraw a red marker and a degree-minute-second readout, and release runs Command with the
 * radian value and sets IsCompleted to false. Further picks wait until IsCompleted is set true
 * again, which also clears the marker. The editor pushes Text into its document as one paragraph
 * and copies typed content back into Text only on focus loss. It enforces MaxLength and draws
 * state colours by rebuilding or recolouring the document's runs.
 */
using Logicross.Calc;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace ProjectSally.Controls
{
    public partial class Protractor : UserControl
    {
        #region --- Public Variables ---
        /// <summary>
        /// 角度
        /// </summary>
        public double Angle
        {
            // Setting this rotates the dial through OnAnglePropertyChangedCallback; the callback
            // fires only when the value actually changes, so reassigning the same angle does not
            // hide an idle marker.
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }
        /// <summary>
        /// TextBox變更後執行動作
        /// </summary>
        public ICommand Command
        {
            // Receives the raw radian value from MainEllipse_MouseUp, which checks CanExecute with
            // that same value before executing; a null command is skipped, but the pick still
            // completes.
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// 完成執行狀態
        /// </summary>
        public bool IsCompleted
        {
            // Acts as a gate for mouse interaction: while it is false, every mouse handler does
            // nothing. It defaults to true and binds two-way, so the false written on release
            // reaches the bound source, which must set it back to true to allow the next pick.
            get { return (bool)GetValue(IsCompletedProperty); }
            set { SetValue(IsCompletedProperty, value); }
        }

        /// <summary>
        /// 角度
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register(
                nameof(Angle),
                typeof(double),
                typeof(Protractor),
                new PropertyMetadata(
                    0.0,
                    new PropertyChangedCallback(OnAnglePropertyChangedCallback)
                    )
                );
        /// <summary>
        /// TextBox變更後執行動作
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                nameof(Command),
                typeof(ICommand),
                typeof(Protractor)
                );

        /// <summary>
        /// 完成執行狀態
        /// </summary>
        public static readonly DependencyProperty IsCompletedProperty =
            DependencyProperty.Register(
                nameof(IsCompleted),
                typeof(bool),
                typeof(Protractor),
                new FrameworkPropertyMetadata(
                    true,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnIsCompletedPropertyChangedCallback)
                    )
            );
        #endregion

        #region --- Private Variables ---
        /// <summary>
        /// True from a press on the dial until the pick is cancelled by leaving the dial or
        /// finished by IsCompleted returning to true; release does not clear it, so the marker
        /// stays up while the pick waits for completion.
        /// </summary>
        private bool _isMouseDown = false;
        #endregion

        #region --- Constructor ---
        public Protractor()
        {
            InitializeComponent();
        }
        #endregion

        #region --- Private Methods ---
        /// <summary>
        /// AnglePropertyChangedCallback
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnAnglePropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
            )
        {
            // The callback is static and shared by every instance, so the target is recovered from
            // d; a target that is not a Protractor is ignored.
            Protractor pThis = d as Protractor;
            if (pThis != null)
            {
                double angle = (double)e.NewValue;

                // Angle is in radians and is passed through RadToDeg here; the mouse handlers use
                // it as radians too, so both paths must agree on the unit before either is changed.
                pThis.lineRotate.Angle = AngUtil.RadToDeg(angle);
                // Both rotations get the same value so the line and ellipse parts of the dial stay
                // aligned.
                pThis.ellipseRotate.Angle = AngUtil.RadToDeg(angle);
                // When no pick is in progress, any leftover marker and readout are cleared because
                // they were placed against the old dial angle; during a pick they are kept.
                if (!pThis._isMouseDown)
                {
                    pThis.redLine.Visibility = Visibility.Hidden;
                    pThis.redEllipse.Visibility = Visibility.Hidden;
                    pThis.angleText.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// IsCompletedPropertyChangedCallback
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnIsCompletedPropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
            )
        {
            Protractor pThis = d as Protractor;
            if (pThis != null)
            {
                // Completion only tidies up a pick that was started; IsCompleted turning true with
                // no press pending, or turning false, changes nothing here.
                if ((pThis._isMouseDown) && ((bool)e.NewValue))
                {
                    pThis.redLine.Visibility = Visibility.Hidden;
                    pThis.redEllipse.Visibility = Visibility.Hidden;
                    pThis.angleText.Text = string.Empty;
                    // Clearing the flag here is what ends a pick after release, since
                    // MainEllipse_MouseUp leaves it set.
                    pThis._isMouseDown = false;
                }
            }
        }

        /// <summary>
        /// 按下後畫出紅線和角度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainEllipse_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses are ignored while a released pick is still waiting for IsCompleted to return
            // to true.
            if (IsCompleted == true)
            {
                _isMouseDown = true;

                Ellipse ellipse = (Ellipse)sender;
                System.Windows.Point p = e.GetPosition(ellipse);
                // Atan2(dx, dy) takes the horizontal offset first, so 0 means straight up from the
                // centre and the result grows counter-clockwise; the outer negation makes it grow
                // clockwise to match RotateTransform. Angle (radians) is subtracted, so the pick is
                // relative to the dial and the marker, drawn inside the dial's rotation, lies under
                // the pointer.
                double rad = -(Math.Atan2(ellipse.Width / 2 - p.X, ellipse.Height / 2 - p.Y) + Angle);

                // The readout shows the normalized angle, while the marker rotations below take
                // rad as computed.
                this.angleText.Text = AngUtil.RadToDmsHyphen(AngUtil.Normalize(rad));

                this.redLine.Visibility = Visibility.Visible;
                this.redEllipse.Visibility = Visibility.Visible;

                this.ellipseRotateTo.Angle = AngUtil.RadToDeg(rad);
                this.lineRotateTo.Angle = AngUtil.RadToDeg(rad);
            }
        }

        /// <summary>
        /// 抬起按鍵後進入command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainEllipse_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if ((_isMouseDown) && (IsCompleted == true))
            {
                // The sender is cast directly, so this handler must stay attached only to Ellipse
                // elements.
                Ellipse ellipse = (Ellipse)sender;
                System.Windows.Point p = e.GetPosition(ellipse);
                // Same formula as the press. For a 200 by 200 dial with Angle 0, a release at
                // (200, 100) gives Atan2(-100, 0) = -π/2, negated to π/2, which is 90 degrees
                // clockwise from the top; a release at (100, 0) gives Atan2(0, 100) = 0.
                double rad = -(Math.Atan2(ellipse.Width / 2 - p.X, ellipse.Height / 2 - p.Y) + Angle);

                this.angleText.Text = AngUtil.RadToDmsHyphen(AngUtil.Normalize(rad));

                // The command gets rad before Normalize, so its value can lie outside the range
                // shown in the readout; with Angle π, the release at (200, 100) above gives -(-π/2
                // + π) = -π/2.
                if ((Command != null) && (Command.CanExecute(rad)))
                {
                    Command.Execute(rad);
                }
                // Setting false locks out further mouse handling and, through the two-way binding,
                // tells the source the pick is done; the marker and readout stay visible until
                // IsCompleted is set back to true.
                IsCompleted = false;
            }
        }

        /// <summary>
        /// 滑鼠滑出清除畫布
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainEllipse_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving cancels only an active pick that has not been released; after release
            // IsCompleted is false, so leaving keeps the marker shown.
            if ((_isMouseDown == true) && (IsCompleted == true))
            {
                _isMouseDown = false;
                this.redLine.Visibility = Visibility.Hidden;
                this.redEllipse.Visibility = Visibility.Hidden;
                this.angleText.Text = string.Empty;
            }
        }

        /// <summary>
        /// 滑鼠滑動畫角度線
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainEllipse_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves without a prior press on the dial do nothing, so hovering never draws the
            // marker.
            if ((_isMouseDown) && (IsCompleted == true))
            {
                Ellipse ellipse = (Ellipse)sender;
                System.Windows.Point p = e.GetPosition(ellipse);
                double rad = -(Math.Atan2(ellipse.Width / 2 - p.X, ellipse.Height / 2 - p.Y) + Angle);

                this.angleText.Text = AngUtil.RadToDmsHyphen(AngUtil.Normalize(rad));

                this.ellipseRotateTo.Angle = AngUtil.RadToDeg(rad);
                this.lineRotateTo.Angle = AngUtil.RadToDeg(rad);
            }
        }

        /// <summary>
        /// 當UserControl寬度調整時，Viewbox的寬度高度也需要跟著調整
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The Viewbox is sized to the whole control, so the dial scales with the control.
            viewbox.Width = e.NewSize.Width;
            viewbox.Height = e.NewSize.Height;
        }
        #endregion
    }
}

namespace ProjectSally.Controls
{
    public partial class TextBoxEx : UserControl
    {
        #region --- Public Variables ---
        /// <summary>
        /// 是否啟用輸入法開關(預設為啟用)
        /// </summary>
        public bool IsEnableInputMethod
        {
            // This is a plain CLR property rather than a dependency property, so it cannot be a
            // binding target. The setter applies the choice to the inner RichTextBox at once,
            // including the preferred IME state.
            get { return _isEnableInputMethod; }
            set
            {
                _isEnableInputMethod = value;
                InputMethod.SetIsInputMethodEnabled(this.richTextBox, value);
                InputMethod.SetPreferredImeState(this.richTextBox, value ? InputMethodState.On : InputMethodState.Off);
            }
        }
        /// <summary>
        /// Starts true, but the setter does not run for this initial value, so the RichTextBox
        /// keeps its own IME settings until IsEnableInputMethod is assigned.
        /// </summary>
        private bool _isEnableInputMethod = true;

        /// <summary>
        /// 文字
        /// </summary>
        public string Text
        {
            // Holds the committed text, not the live content: edits reach it only through
            // UserControl_LostFocus, while assignments from outside rebuild the document.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// 最大長度
        /// </summary>
        public int MaxLength
        {
            // Checked before each typed input and applied to the existing document when it
            // changes; Text itself is not trimmed by either path until focus is lost.
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
        /// <summary>
        /// 唯讀屬性
        /// </summary>
        public bool IsReadOnly
        {
            // Forwarded to the RichTextBox by its callback, and it selects ReadOnlyBackground in
            // InternalUpdateBackground.
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        /// <summary>
        /// 必要欄位填寫
        /// </summary>
        public bool IsNecessary
        {
            // Only affects colour: it selects the yellow background and does not check whether the
            // text is empty.
            get { return (bool)GetValue(IsNecessaryProperty); }
            set { SetValue(IsNecessaryProperty, value); }
        }
        /// <summary>
        /// 文字對齊
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }
        /// <summary>
        /// 唯讀狀態時背景設定
        /// </summary>
        public System.Windows.Media.Brush ReadOnlyBackground
        {
            // Has no change callback, so a new brush shows only after the next background refresh,
            // such as a change of IsReadOnly, IsNecessary, IsEnabled or the selection.
            get { return (System.Windows.Media.Brush)GetValue(ReadOnlyBackgroundProperty); }
            set { SetValue(ReadOnlyBackgroundProperty, value); }
        }
        /// <summary>
        /// 游標位置
        /// </summary>
        public int CaretIndex
        {
            get
            {
                TextPointer start = this.richTextBox.Document.ContentStart;
                TextPointer end = this.richTextBox.CaretPosition;
                TextRange textRange = new TextRange(start, end);

                // Counts characters from the document start to the caret, including any paragraph
                // break sequences in between, so it can differ from a position in CurrentText,
                // which has those removed.
                return textRange.Text.Length;
            }
        }
        /// <summary>
        /// 目前文字
        /// </summary>
        public string CurrentText
        {
            get
            {
                TextPointer start = this.richTextBox.Document.ContentStart;
                TextPointer end = this.richTextBox.Document.ContentEnd;
                TextRange textRange = new TextRange(start, end);

                // Removes every Environment.NewLine sequence the range text contains at paragraph
                // breaks, so several paragraphs are joined into one string.
                return textRange.Text.Replace(Environment.NewLine, "");
            }
        }

        /// <summary>
        /// 文字
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(TextBoxEx),
                new FrameworkPropertyMetadata(
                    "",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnTextPropertyChangedCallback)
                    )
                );
        /// <summary>
        /// 最大長度
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register(
                nameof(MaxLength),
                typeof(int),
                typeof(TextBoxEx),
                new FrameworkPropertyMetadata(
                    255,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnMaxLengthPropertyChangedCallback)
                    )
                );
        /// <summary>
        /// 唯讀屬性
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(
                nameof(IsReadOnly),
                typeof(bool),
                typeof(TextBoxEx),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnIsReadOnlyPropertyChangedCallback)
                    )
                );
        /// <summary>
        /// 必要欄位填寫
        /// </summary>
        public static readonly DependencyProperty IsNecessaryProperty =
            DependencyProperty.Register(
                nameof(IsNecessary),
                typeof(bool),
                typeof(TextBoxEx),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnIsNecessaryPropertyChangedCallback)
                    )
                );
        /// <summary>
        /// 文字對齊
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register(
                nameof(TextAlignment),
                typeof(TextAlignment),
                typeof(TextBoxEx),
                new FrameworkPropertyMetadata(
                    TextAlignment.Left,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnTextAlignmentPropertyChangedCallback)
                    )
                );
        /// <summary>
        /// 唯讀狀態時背景設定
        /// </summary>
        public static readonly DependencyProperty ReadOnlyBackgroundProperty =
            DependencyProperty.Register(
                nameof(ReadOnlyBackground),
                typeof(System.Windows.Media.Brush),
                typeof(TextBoxEx),
                new FrameworkPropertyMetadata(
                    new SolidColorBrush(Color.FromArgb(0, 0, 0, 0))
                    )
                );
        #endregion

        #region --- Private Variables ---
        /// <summary>
        /// Created on keyboard focus when the IME is disabled, ticking every millisecond at
        /// Background priority to call HideTabTip repeatedly; stopped and dropped when keyboard
        /// focus is lost.
        /// </summary>
        private DispatcherTimer _tabtipTimer;
        #endregion

        #region --- Override Methods ---
        /// <summary>
        /// 當Property(字體大小;FontSize)被更動時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The name comparison forwards FontSize changes, inherited ones included, to the inner
            // RichTextBox; the base call still runs for every property.
            if (e.Property.Name == "FontSize")
            {
                this.richTextBox.FontSize = (double)e.NewValue;
            }
            base.OnPropertyChanged(e);
        }
        #endregion

        #region --- Public Methods ---
        /// <summary>
        /// SelectAll
        /// </summary>
        public void SelectAll()
        {
            this.richTextBox.SelectAll();
        }

        /// <summary>
        /// ClearSelect
        /// </summary>
        public void ClearSelect()
        {
            // Despite the name, this resets formatting for the whole document to black text on
            // white and then to the state background; it does not move the caret or collapse the
            // RichTextBox selection.
            this.ClearSelection();
        }

        public bool GetFocusState()
        {
            // IsFocused reports logical focus of the inner box, which can be true while keyboard
            // focus is elsewhere.
            return this.richTextBox.IsFocused;
        }
        #endregion

        #region --- Constructor ---
        public TextBoxEx()
        {
            InitializeComponent();

            // A fixed 5000-unit page keeps the content on one unwrapped line, and the same width
            // is later used as the scroll target for right alignment.
            this.richTextBox.Document.MaxPageWidth = 5000;
            this.richTextBox.Document.MinPageWidth = 0;
            this.richTextBox.Document.PageWidth = 5000;
            // Dropping text is disabled, so drag-and-drop cannot add content.
            this.richTextBox.AllowDrop = false;
            this.richTextBox.ContextMenu = null;//隱藏右鍵複製、貼上功能選項
            // Scroll runs once layout exists, so the initial alignment is reflected in the scroll
            // position.
            this.Loaded += (s, e) => { Scroll(); };
        }

        private static void OnTextPropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
            )
        {
            TextBoxEx pThis = d as TextBoxEx;
            if (pThis != null)
            {
                // Fires only when Text actually changes, so reassigning the same string neither
                // rebuilds the document nor resets formatting.
                pThis.InternalUpdateText();
            }
        }

        /// <summary>
        /// 更新Text
        /// </summary>
        private void InternalUpdateText()
        {
            // Clearing and re-adding one Paragraph discards all run-level colours, so selection
            // and state colours must be reapplied afterwards, as UserControl_LostFocus does with
            // ClearSelection.
            this.richTextBox.Document.Blocks.Clear();

            //添加新的文本內容
            this.richTextBox.Document.Blocks.Add(
                new Paragraph(new Run(this.Text))
                {
                    TextAlignment = this.TextAlignment
                });

            Scroll();
        }

        private static void OnMaxLengthPropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
            )
        {
            TextBoxEx pThis = d as TextBoxEx;
            if (pThis != null)
            {
                pThis.InternalUpdateMaxLength();
            }
        }

        /// <summary>
        /// 限制長度
        /// </summary>
        private void InternalUpdateMaxLength()
        {
            TextRange textRange = new TextRange(
                this.richTextBox.Document.ContentStart,
                this.richTextBox.Document.ContentEnd);
            // The length is measured with newlines removed, matching how Text and CurrentText
            // count.
            string newString = textRange.Text.Replace(Environment.NewLine, "");
            // For example, MaxLength 5 and content "abcdefg" (7) rebuilds the paragraph as
            // "abcde". Content of exactly 5 is also rebuilt, unchanged, which still resets run
            // formatting.
            if (newString.Length >= this.MaxLength)
            {
                this.richTextBox.Document.Blocks.Clear();

                //添加新的文本內容
                this.richTextBox.Document.Blocks.Add(
                    new Paragraph(new Run(newString.Substring(0, this.MaxLength)))
                    {
                        TextAlignment = this.TextAlignment
                    });
            }
        }

        private static void OnIsReadOnlyPropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
            )
        {
            TextBoxEx pThis = d as TextBoxEx;
            if (pThis != null)
            {
                // The inner box gets the new read-only state and the background is recomputed,
                // since read-only selects ReadOnlyBackground.
                pThis.richTextBox.IsReadOnly = (bool)e.NewValue;
                pThis.InternalUpdateBackground();
            }
        }

        private static void OnIsNecessaryPropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
            )
        {
            TextBoxEx pThis = d as TextBoxEx;
            if (pThis != null)
            {
                pThis.InternalUpdateBackground();
            }
        }

        /// <summary>
        /// 更新背景
        /// </summary>
        private void InternalUpdateBackground()
        {
            // Precedence, from lowest: white, then yellow for IsNecessary, then ReadOnlyBackground
            // when enabled and read-only, then grey whenever disabled. For example, enabled,
            // necessary and read-only gives ReadOnlyBackground, which is transparent by default.
            System.Windows.Media.Brush src = System.Windows.Media.Brushes.White;//預設背景設定為白色
            if (IsNecessary)//必要的欄位
            {
                src = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xC5));//背景設定為黃色
            }
            if (this.IsEnabled)
            {
                if (IsReadOnly)//唯讀狀態不可以輸入資料時
                {
                    src = ReadOnlyBackground;
                }
            }
            else//不啟用狀態
            {
                src = new SolidColorBrush(Color.FromArgb(0xFF, 0xC5, 0xC5, 0xC5));//背景設定為灰色
            }
            // The brush goes on both the box and every run, because run-level backgrounds set by
            // the selection methods would otherwise cover the box colour.
            this.richTextBox.Background = src;
            TextRange textRange = new TextRange(this.richTextBox.Document.ContentStart, this.richTextBox.Document.ContentEnd);
            textRange.ApplyPropertyValue(TextElement.BackgroundProperty, src);
        }

        private static void OnTextAlignmentPropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
            )
        {
            TextBoxEx pThis = d as TextBoxEx;
            if (pThis != null)
            {
                pThis.InternalUpdateTextAlignment();
            }
        }

        /// <summary>
        /// 更新Text對齊方向
        /// </summary>
        private void InternalUpdateTextAlignment()
        {
            // Only Right maps to right content alignment; Left, Center and Justify all use left.
            this.richTextBox.HorizontalContentAlignment = this.TextAlignment == System.Windows.TextAlignment.Right ? System.Windows.HorizontalAlignment.Right : System.Windows.HorizontalAlignment.Left;
            this.richTextBox.Document.TextAlignment = this.TextAlignment;
            Scroll();
        }

        /// <summary>
        /// 滾動控制
        /// </summary>
        private void Scroll()
        {
            //内容靠右顯示時滚动到最右侧
            if (this.TextAlignment == System.Windows.TextAlignment.Right)
            {
                // An offset of the full page width scrolls as far right as the content allows.
                this.richTextBox.ScrollToHorizontalOffset(this.richTextBox.Document.PageWidth);
            }
            else//預設=內容靠左顯示時滚动到最左侧
            {
                this.richTextBox.ScrollToHome();
            }
        }

        /// <summary>
        /// 失去焦點後
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            TextRange textRange = new TextRange(
                this.richTextBox.Document.ContentStart,
                this.richTextBox.Document.ContentEnd);
            // Paragraph breaks are removed before committing, keeping Text on one line.
            string newString = textRange.Text.Replace(Environment.NewLine, "");
            // Writing Text rebuilds the document through OnTextPropertyChangedCallback only when
            // the content differs, and the two-way binding pushes the edit to the source.
            this.Text = newString;
            // ClearSelection runs after the possible rebuild so the new runs get the state
            // colours.
            ClearSelection();
            Scroll();
        }

        /// <summary>
        /// 選擇區域變更後
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // A non-empty selection is highlighted; collapsing it resets the colours of the whole
            // document.
            if (!this.richTextBox.Selection.IsEmpty)
            {
                ChangeSelection();
            }
            else
            {
                ClearSelection();
            }
        }

        /// <summary>
        /// 選擇文字後，文字反白
        /// </summary>
        private void ChangeSelection()
        {
            // Highlighting is skipped when the text cannot be edited, so selections there leave
            // the state colours in place.
            if ((!IsReadOnly) && (this.IsEnabled))
            {
                TextRange textRange = new TextRange(
                    this.richTextBox.Selection.Start,
                    this.richTextBox.Selection.End);
                textRange.ApplyPropertyValue(TextElement.ForegroundProperty, System.Windows.Media.Brushes.White);
                textRange.ApplyPropertyValue(TextElement.BackgroundProperty, System.Windows.Media.Brushes.Blue);
            }
        }

        /// <summary>
        /// 清除文字反白
        /// </summary>
        private void ClearSelection()
        {
            TextRange textRange = new TextRange(
                this.richTextBox.Document.ContentStart,
                this.richTextBox.Document.ContentEnd);
            // Runs are first painted black on white, and then InternalUpdateBackground overwrites
            // the background with the state colour; the foreground stays black.
            textRange.ApplyPropertyValue(TextElement.ForegroundProperty, System.Windows.Media.Brushes.Black);
            textRange.ApplyPropertyValue(TextElement.BackgroundProperty, System.Windows.Media.Brushes.White);
            InternalUpdateBackground();
        }

        /// <summary>
        /// 偵測輸入文字是否已到上限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //取得目前文字，並將換行符號移除
            TextRange textRange = new TextRange(
                this.richTextBox.Document.ContentStart,
                this.richTextBox.Document.ContentEnd);
            string currentText = textRange.Text.Replace(Environment.NewLine, "");

            //取得反白文字
            textRange = new TextRange(
                richTextBox.Selection.Start,
                richTextBox.Selection.End);
            // The selection is subtracted because typing replaces it. With MaxLength 5 and content
            // "abcde", nothing selected gives 5 - 0 = 5, so the input is cancelled; with "bc"
            // selected, 5 - 2 = 3, so the character may replace the selection.
            string selectionText = textRange.Text;

            //取得輸入文章長度
            if ((currentText.Length - selectionText.Length) >= this.MaxLength)
            {
                //取消輸入
                e.Handled = true;

                // After cancelling, the document is trimmed to MaxLength in case it already
                // exceeds it.
                InternalUpdateMaxLength();
            }
        }

        /// <summary>
        /// 判斷是否啟用後，背景會變化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Entering or leaving the disabled state switches between grey and the normal state
            // colour.
            InternalUpdateBackground();
        }

        /// <summary>
        /// 取得焦點後，依IsEnableInputMethod控制虛擬鍵盤
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // With the IME disabled, HideTabTip is called now and again on every timer tick until
            // keyboard focus leaves.
            if (!IsEnableInputMethod)
            {
                // 隐藏虚拟键盘
                HideTabTip();
                _tabtipTimer = new DispatcherTimer(DispatcherPriority.Background)
                {
                    Interval = TimeSpan.FromMilliseconds(1),
                };
                _tabtipTimer.Tick += (s, args) => { HideTabTip(); };
                _tabtipTimer.Start();
            }
            else
            {
                // 显示虚拟键盘
                ShowTabTip();
            }
        }

        /// <summary>
        /// 離開焦點後
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Losing keyboard focus commits the text the same way as losing logical focus, by
            // calling that handler directly.
            this.UserControl_LostFocus(this, new RoutedEventArgs());

            // The timer exists only if focus arrived with the IME disabled, hence the null check.
            if (_tabtipTimer != null)
            {
                _tabtipTimer.Stop();
                _tabtipTimer = null;
            }
            HideTabTip();
        }

        /// <summary>
        /// 隱藏虛擬鍵盤
        /// </summary>
        private void HideTabTip()
        {
        }

        /// <summary>
        /// 顯示虛擬鍵盤
        /// </summary>
        private void ShowTabTip()
        {
        }

        /// <summary>
        /// 取得焦點後的動作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (IsEnableInputMethod)
            {
                // InputMethod.Current belongs to the thread, so the IME state set here applies to
                // whatever receives input next, not only to this control.
                InputMethod.Current.ImeState = InputMethodState.On;
                ShowTabTip();
            }
            else
            {
                InputMethod.Current.ImeState = InputMethodState.Off;
                HideTabTip();
            }
        }
        #endregion
    }
}
