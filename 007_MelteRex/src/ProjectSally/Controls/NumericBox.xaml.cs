/*
 * A numeric entry control that keeps a double Value in step with an inner textBox. Value changes
 * are written to the text by SetValueToTextboxTextNormalize, in a format set by DispMode and
 * Round. Typing and pasting are filtered as they happen, and the text is parsed back into Value
 * only on focus loss, with clamping to Minimum and Maximum or wrapping of DMS angles. NaN stands
 * for an empty box in both directions. A press held for 250 ms runs Command and raises
 * LongPressed, and the matching mouse-up is then marked handled.
 */
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Logicross.Calc;

namespace ProjectSally.Controls
{
    /// <summary>
    /// NumericBox.xaml の相互作用ロジック。
    /// </summary>
    public partial class NumericBox : UserControl
    {
        /// <summary>
        /// 値プロパティ。
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumericBox),
                                        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChangedCallback));

        /// <summary>
        /// 丸め桁プロパティ。
        /// </summary>
        public static readonly DependencyProperty RoundProperty =
            DependencyProperty.Register("Round", typeof(int), typeof(NumericBox),
                                        new PropertyMetadata(0, OnRoundPropertyChangedCallback));

        /// <summary>
        /// 最大値プロパティ。
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(NumericBox),
                                        new PropertyMetadata(Double.MaxValue));

        /// <summary>
        /// 最小値プロパティ。
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(NumericBox),
                                        new PropertyMetadata(Double.MinValue));

        /// <summary>
        /// 表示モードプロパティ。
        /// </summary>
        public static readonly DependencyProperty DispModeProperty =
            DependencyProperty.Register("DispMode", typeof(DispMode), typeof(NumericBox),
                                        new PropertyMetadata(DispMode.Numeric));

        /// <summary>
        /// 最大入力数プロパティ。
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(NumericBox),
                                        new FrameworkPropertyMetadata(255, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMaxLengthPropertyChangedCallback));

        /// <summary>
        /// 読み取り専用プロパティ。
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(NumericBox),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsReadOnlyPropertyChangedCallback));

        /// <summary>
        /// 入力必須プロパティ。
        /// </summary>
        public static readonly DependencyProperty IsNecessaryProperty =
            DependencyProperty.Register("IsNecessary", typeof(bool), typeof(NumericBox),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsNecessaryPropertyChangedCallback));

        /// <summary>
        /// KeyboardPlacementプロパティ。
        /// </summary>
        public static readonly DependencyProperty KeyboardPlacementProperty =
        DependencyProperty
        .Register("KeyboardPlacement",
                  typeof(PlacementMode),
                  typeof(NumericBox), new FrameworkPropertyMetadata(PlacementMode.Bottom, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnKeyboardPlacementPropertyChangedCallback));

        /// <summary>
        /// ロングプレスタイマー。
        /// </summary>
        private DispatcherTimer _longPressTimer;

        /// <summary>
        /// ロングプレス時のハンドル済みフラグ。
        /// </summary>
        private bool _handled;

        /// <summary>
        /// コマンドプロパティ。
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(NumericBox));

        /// <summary>
        /// コマンドパラメータプロパティ。
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(NumericBox));

        /// <summary>
        /// ロングプレス時に発生するイベント。
        /// </summary>
        public event EventHandler LongPressed;

        /// <summary>
        /// 初期化。
        /// </summary>
        public NumericBox()
        {
            this.InitializeComponent();
            textBox.IsEnableInputMethod = false;
            // Pasted text does not raise PreviewTextInput, so it is checked separately in OnPaste.
            DataObject.AddPastingHandler(textBox, this.OnPaste);
            // Value and Round still hold their defaults of 0 here, so the box starts as "0".
            // Values set later from markup reach the text through the property callbacks.
            textBox.Text = this.Value.ToString($"F{this.Round}");
            this.KeyDown += (s, e) =>
            {
                // Enter moves focus to the next control, which commits the text through the
                // lost-focus handlers.
                if (e.Key == Key.Return)
                {
                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            };
            this.PreviewMouseDown += this.NumericBox_PreviewMouseDown;
            this.PreviewMouseUp += this.NumericBox_PreviewMouseUp;
            // 250 ms is the hold time for a long press. The timer is started only in
            // NumericBox_PreviewMouseDown.
            this._longPressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
            this._longPressTimer.Tick += this.LongPressTimer_Tick;
        }

        /// <summary>
        /// 値プロパティ。
        /// </summary>
        public double Value
        {
            // NaN means no value: the callback shows an empty box, and committing empty or
            // unparseable text writes NaN.
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// 丸め桁プロパティ。
        /// </summary>
        public int Round
        {
            // Round is the number of decimals for both the F format and Math.Round. Math.Round
            // accepts only 0 to 15 digits and throws outside that range.
            get { return (int)GetValue(RoundProperty); }
            set { SetValue(RoundProperty, value); }
        }

        /// <summary>
        /// 最大値プロパティ。
        /// </summary>
        public double Maximum
        {
            // Maximum and Minimum are applied only when typed text is committed in modes other
            // than DmsAngle and HyphenDmsAngle. Values set in code are not clamped.
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// 最小値プロパティ。
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// 表示モードプロパティ。
        /// </summary>
        public DispMode DispMode
        {
            get { return (DispMode)GetValue(DispModeProperty); }
            set { SetValue(DispModeProperty, value); }
        }

        /// <summary>
        /// 最大入力数プロパティ。
        /// </summary>
        public int MaxLength
        {
            // Defaults to 255, and the callback copies it to textBox.MaxLength.
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// 読み取り専用プロパティ。
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// 入力必須プロパティ。
        /// </summary>
        public bool IsNecessary
        {
            get { return (bool)GetValue(IsNecessaryProperty); }
            set { SetValue(IsNecessaryProperty, value); }
        }

        /// <summary>
        /// KeyboardPlacementプロパティ。
        /// </summary>
        public PlacementMode KeyboardPlacement
        {
            get { return (PlacementMode)GetValue(KeyboardPlacementProperty); }
            set { SetValue(KeyboardPlacementProperty, value); }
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
        /// コマンドパラメータプロパティ。
        /// </summary>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// 値プロパティ変更コールバック。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thisBox = d as NumericBox;
            if (thisBox != null)
            {
                // A number is formatted for the current DispMode. NaN clears the text instead,
                // since F formatting would print "NaN".
                if (!Double.IsNaN((double)e.NewValue))
                {
                    thisBox.SetValueToTextboxTextNormalize((double)e.NewValue);
                }
                else
                {
                    thisBox.textBox.Text = "";
                }
            }
        }

        /// <summary>
        /// 丸め桁プロパティ変更コールバック。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnRoundPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thisBox = d as NumericBox;
            if (thisBox != null)
            {
                // Worked example: Value 1.2345 with Round 2 rounds to 1.23, which differs, so
                // Value is set and its own callback reformats. Value 1.5 with Round 2 is
                // unchanged, so no Value callback fires, and the text is reformatted here to
                // "1.50".
                double round = Math.Round(thisBox.Value, (int)e.NewValue);
                if (thisBox.Value == round)
                {
                    thisBox.SetValueToTextboxTextNormalize(round);
                }
                else
                {
                    thisBox.Value = round;
                }
            }
        }

        /// <summary>
        /// 最大入力数プロパティ変更コールバック。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnMaxLengthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thisBox = d as NumericBox;
            if (thisBox != null)
            {
                thisBox.textBox.MaxLength = (int)e.NewValue;
            }
        }

        /// <summary>
        /// 読み取り専用プロパティ変更コールバック。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnIsReadOnlyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thisBox = d as NumericBox;
            if (thisBox != null)
            {
                thisBox.textBox.IsReadOnly = (bool)e.NewValue;
            }
        }

        /// <summary>
        /// 入力必須プロパティ変更コールバック。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnIsNecessaryPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thisBox = d as NumericBox;
            if (thisBox != null)
            {
                thisBox.textBox.IsNecessary = (bool)e.NewValue;
            }
        }

        /// <summary>
        /// OnKeyboardPlacementPropertyChangedCallback 。
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>

        private static void OnKeyboardPlacementPropertyChangedCallback(DependencyObject d,
                                                             DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// テキストボックスのプレビューキーダウンイベントハンドラ。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventArgs</param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed before it reaches the text box.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// テキストボックスのプレビューテキスト入力イベントハンドラ。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TextCompositionEventArgs</param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //数値と'-'以外の場合はそもそも入力できない設定にしておく.
            if (e.Text != "0" && e.Text != "1" && e.Text != "2" && e.Text != "3" && e.Text != "4"
                && e.Text != "5" && e.Text != "6" && e.Text != "7" && e.Text != "8" && e.Text != "9"
                && e.Text != "-" && e.Text != ".")
            {
                // Rejects anything that is not exactly one digit, '-' or '.', so a multi-character
                // composition such as "12" is rejected whole. Digits pass with no further check.
                e.Handled = true;
            }

            if (e.Text == "-" || e.Text == ".")
            {
                // With Round 0 the value is an integer, so a decimal point is never accepted.
                if (e.Text == "."
                    && this.Round == 0)
                {
                    e.Handled = true;
                    return;
                }

                // Any exception while building or parsing the candidate, such as a caret index
                // past the text, is swallowed and the character is allowed.
                try
                {
                    // The candidate is the current text with the new character inserted at the
                    // caret. "12" with '-' at caret 1 becomes "1-2", fails TryParse and is
                    // rejected, while '-' at caret 0 gives "-12" and is allowed. A selection that
                    // typing would replace is not removed from the candidate.
                    string inputString = textBox.CurrentText.Insert(textBox.CaretIndex, e.Text);
                    double number = 0;

                    //今の文字列が-以外でdoubleに変換できなければinput禁止に
                    //-なら大丈夫
                    if (inputString != "-" && !double.TryParse(inputString, out number))
                    {
                        // A lone "-" is let through as the start of a negative number. TryParse
                        // uses the current culture, so '.' passes only where it parses as the
                        // decimal separator.
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// ロストフォーカス時のイベントハンドラ。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            // A read-only box never writes back to Value, so its text stays as formatted.
            if (this.IsReadOnly)
            {
                return;
            }
            if (!string.IsNullOrEmpty(this.textBox.CurrentText))
            {
                // GetValueFromTextboxText also accepts the three-part hyphen form. A lone "-"
                // returns NaN and is handled by the middle branch below.
                var newValue = this.GetValueFromTextboxText();
                if (!Double.IsNaN(newValue))
                {
                    var normalized = newValue;

                    if (this.DispMode == DispMode.DmsAngle)
                    {
                        // DMS angles are wrapped by converting to radians and subtracting 2π while
                        // above it. Exactly 2π and negative angles are left as they are. Both DMS
                        // modes wrap the same way.
                        var rad = AngUtil.DmsToRad(normalized);
                        while (rad > System.Math.PI * 2)
                        {
                            rad -= System.Math.PI * 2;
                        }
                        normalized = AngUtil.RadToDms(rad);
                    }
                    else if (this.DispMode == DispMode.HyphenDmsAngle)
                    {
                        var rad = AngUtil.DmsToRad(normalized);
                        while (rad > Math.PI * 2)
                        {
                            rad -= System.Math.PI * 2;
                        }
                        normalized = AngUtil.RadToDms(rad);
                    }
                    else
                    {
                        // Other modes clamp: with Minimum 0 and Maximum 10, 12 becomes 10 and -3
                        // becomes 0.
                        normalized = ((newValue <= Maximum) && (newValue >= Minimum)) ? newValue : (newValue > Maximum) ? Maximum : Minimum;

                    }

                    // The text is set before Value because assigning an unchanged Value raises no
                    // callback, and the typed text still needs reformatting.
                    this.SetValueToTextboxTextNormalize(normalized);
                    this.Value = normalized;
                }
                else if (this.textBox.CurrentText == "-")
                {
                    // A lone "-" keeps the old Value and only restores its text.
                    this.SetValueToTextboxTextNormalize(this.Value);
                }
                else
                {
                    // Text that does not parse, such as a pasted "1-2", sets Value to NaN.
                    this.Value = Double.NaN;
                }
            }
            else
            {
                // An empty box commits as NaN.
                this.Value = Double.NaN;
            }
        }

        /// <summary>
        /// キーボードロストフォーカス時のイベントハンドラ。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyboardFocusChangedEventArgs</param>
        private void UserControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Keyboard focus loss runs the same commit as LostFocus, so one focus change can
            // commit twice. The second pass reparses the text the first pass wrote.
            UserControl_LostFocus(this, new RoutedEventArgs());
        }

        //ペースト押下時のイベントハンドラ
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Only Unicode text is checked. If it does not parse as a double on its own, the paste
            // data is replaced with an empty string. The check ignores the existing text, the
            // caret, and the Round rule for '.'.
            if (e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                double d;
                string text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
                if (!double.TryParse(text, out d))
                {
                    DataObject data = new DataObject();
                    data.SetText("");
                    e.DataObject = data;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// テキストボックスに値を設定します。 
        /// </summary>
        /// <param name="value">値</param>
        private void SetValueToTextboxText(double value)
        {
            if (double.IsNaN(value))
            {
                this.textBox.Text = "";
            }
            else
            {
                // For example, Round 3 formats 1.5 as "1.500".
                this.textBox.Text = value.ToString($"F{this.Round}");
            }
        }

        /// <summary>
        /// テキストボックスに値を正規化して設定します。 
        /// </summary>
        /// <param name="value">値</param>
        private void SetValueToTextboxTextNormalize(double value)
        {
            // Numeric and DmsAngle print the raw number with Round decimals. The hyphen modes
            // format through AngUtil and ignore Round. A DispMode not listed here leaves the text
            // unchanged.
            switch (this.DispMode)
            {
                case DispMode.Numeric:
                case DispMode.DmsAngle:
                    {
                        this.SetValueToTextboxText(value);
                    }
                    break;
                case DispMode.HyphenAngle:
                    {
                        // HyphenAngle drops the sign and reduces degrees below 360: -30 shows as
                        // 30 and 370 as 10, before AngUtil.DegToDms converts them.
                        value = Math.Abs(value);
                        while (value >= 360)
                        {
                            value -= 360;
                        }
                        this.textBox.Text = AngUtil.DegToDms(value).ToString();
                    }
                    break;
                case DispMode.HyphenDmsAngle:
                    {
                        this.textBox.Text = AngUtil.DmsToDmsHyphen(value);
                    }
                    break;
            }
        }

        /// <summary>
        /// ロングプレスしたときにメニューストリップが出るようにする
        /// </summary>
        /// <param name="e">イベントパラメータ。</param>
        protected override void OnContextMenuOpening(System.Windows.Controls.ContextMenuEventArgs e)
        {
            // Opening a context menu, for example by right-clicking, counts as an immediate long
            // press: the timer stops, Command runs and LongPressed is raised.
            this.LongPressTimer_Tick(this, EventArgs.Empty);
        }

        /// <summary>
        /// プレビューマウスダウンイベントハンドラ。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void NumericBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // _handled is reset on every press, so only a long press completed during this press
            // affects its mouse-up.
            _handled = false;
            // The timer runs only when something would react to a long press: a bound Command or
            // at least one LongPressed handler.
            if (this.Command != null || LongPressed != null)
            {
                this._longPressTimer.Start();
            }
        }

        /// <summary>
        /// プレビューマウスアップイベントハンドラ。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void NumericBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.Command != null || LongPressed != null)
            {
                // Releasing before 250 ms stops the timer, so nothing fires and the mouse-up
                // continues normally. After a long press, _handled is true and the mouse-up is
                // marked handled, so later handlers for it are skipped.
                this._longPressTimer.Stop();
                e.Handled = _handled;
            }

        }

        /// <summary>
        /// ロングプレスタイマー時のイベントハンドラ。
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void LongPressTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick fire at most once per press.
            this._longPressTimer.Stop();
            this._handled = true;

            // The command runs with CommandParameter only if CanExecute allows it. LongPressed is
            // raised in either case, so both can fire for one press.
            if (this.Command != null
                && this.Command.CanExecute(this.CommandParameter))
            {
                this.Command?.Execute(this.CommandParameter);
            }

            this.LongPressed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// 選択しているテキストを全選択する。
        /// </summary>
        public void SelectAll()
        {
            Action action = new Action(this.textBox.SelectAll);
            // Queued on the dispatcher, so the selection happens after the current event handling
            // has returned rather than inside it.
            this.Dispatcher.BeginInvoke(action);
        }

        private void UserControl_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // An empty box stays empty on focus.
            if (this.textBox.Text == "")
            {
                return;
            }

            if (!this.IsReadOnly)
            {
                // An editable box shows Value as a plain F-formatted number while focused. In
                // HyphenDmsAngle, for example, a Value of 12.3045 with Round 4 appears as
                // "12.3045" rather than in hyphen form.
                this.textBox.Text = Double.IsNaN(this.Value) ? "" : this.Value.ToString($"F{this.Round}");
            }
        }

        /// <summary>
        /// テキストボックスから値を取得します。 
        /// </summary>
        /// <returns>値</returns>
        private double GetValueFromTextboxText()
        {
            if (!string.IsNullOrEmpty(textBox.CurrentText))
            {
                // A lone "-" is an incomplete entry, not zero.
                if (textBox.CurrentText.Equals("-"))
                {
                    return Double.NaN;
                }

                var currStr = textBox.CurrentText;
                var str = currStr.Split('-');
                // Exactly three hyphen-separated parts are joined as the first part, a decimal
                // point, then the other two, so "12-30-45" becomes "12.3045". A leading minus
                // gives an empty first part: "-5" splits in two and is parsed unchanged, while
                // "-12-30-45" has four parts and fails.
                if (str.Length == 3)
                {
                    currStr = str[0] + "." + str[1] + str[2];
                }

                double value;
                if (Double.TryParse(currStr, out value))
                {
                    return value;
                }
            }

            // Empty or unparseable text returns NaN, which the callers treat as no value.
            return Double.NaN;
        }

        public bool GetFocusState()
        {
            // Delegates to the inner text box.
            return this.textBox.GetFocusState();
        }
    }
}
