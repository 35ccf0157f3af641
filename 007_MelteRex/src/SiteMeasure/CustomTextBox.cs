/*
 * Wraps a TextBox so that a bound SelectItemData value is edited as formatted text and checked by
 * an InputDataEdit instance. On focus, the runtime type of SelectItemData.Data picks a DataType,
 * InputDataEdit is loaded with the value, range, unit and options, and the formatted text is shown
 * selected. On leaving, the text is parsed back through InputDataEdit. Accepted input is written
 * into SelectItemData and reported through InputTextChanged and Command, while rejected input
 * restores the text held at focus. CheckData runs the same commit on demand without raising either
 * notification.
 */
namespace SiteMeasure
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    public class CustomTextBox : TextBox
    {
        /// <summary>
        /// Set while the leave handler validates, so that a nested call to that handler returns at
        /// once instead of validating a second time.
        /// </summary>
        bool _isShowing = false;

        /// <summary>
        /// Wires both handlers on every instance. oldVal is shared by both lambdas and refreshed at
        /// each focus, so a rejected edit always falls back to the text from the latest focus.
        /// </summary>
        public CustomTextBox()
        {
            string oldVal = string.Empty;

            InputDataEdit = new InputDataEdit();

            GotFocus += (sender, e) =>
            {
                oldVal = this.Text;
                ComobBox_GotFocus(sender, e);
            };
            // The saved text is passed in place of the sender. LostFocus fires after focus has
            // already moved, so a rejected edit here only restores the text.
            LostFocus += (sender, e) => ComboBox_LostFocus(oldVal, e);

        }

        /// <summary>
        /// 多機能用Constructor
        /// </summary>
        /// <param name="isFocus"></param>
        public CustomTextBox(bool isFocus)
        {
            string oldVal = string.Empty;

            InputDataEdit = new InputDataEdit();

            if (isFocus)
            {
                GotFocus += (sender, e) =>
                {
                    oldVal = this.Text;
                    ComobBox_GotFocus(sender, e);
                };

                // PreviewLostKeyboardFocus fires before focus moves, so setting Handled on
                // rejected input keeps keyboard focus in this box.
                PreviewLostKeyboardFocus += (sender, e) => ComboBox_LostFocus(oldVal, e);
            }
        }

        public event System.EventHandler InputTextChanged;

        /// <summary>
        /// Does nothing when SelectItemData is null. If Data is null or of a type not listed here,
        /// Type keeps the value it held from the previous focus.
        /// </summary>
        private void ComobBox_GotFocus(object sender, System.EventArgs e)
        {
            try
            {
                if (SelectItemData != null)
                {
                    object val = SelectItemData.Data;
                    if (val != null)

                    {
                        if (val is Distance)
                        {
                            Type = DataType.Distance;

                            // Only distances get a default unit, and only when IsAddUnit is set
                            // and no UnitString is bound. The default is written to the property,
                            // so later focuses reuse it.
                            if (IsAddUnit && string.IsNullOrEmpty(UnitString))
                            {
                                UnitString = AppResources.GetUnitDistanceStr();
                            }
                        }
                        else if (val is Angle)
                        {
                            Type = DataType.Angle;
                        }
                        else if (val is Pressure)
                        {
                            Type = DataType.Pressure;
                        }
                        else if (val is Temperature)
                        {
                            Type = DataType.Temperature;
                        }
                        else if (val is int)
                        {
                            Type = DataType.Int;
                        }
                        else if (val is string)
                        {
                            Type = DataType.String;
                        }
                        else if (val is bool)
                        {
                            Type = DataType.Bool;
                        }
                    }

                    // Computed after any default distance unit has been filled in, so a defaulted
                    // unit counts as present.
                    bool isUnitStr = string.IsNullOrEmpty(UnitString) ? false : true;

                    InputDataEdit.AcceptEmpty = AcceptEmpty;
                    // Bool has no case, so InputDataEdit is not reloaded for it. String also
                    // receives Pattern and uses the SetData overload that takes no flag.
                    switch (Type)
                    {

                        case DataType.Angle:
                            InputDataEdit.SetData(val, Min, Max, typeof(Angle), isUnitStr, UnitString, false);
                            break;

                        case DataType.Distance:
                            // Only distances go through SetDataDistance, which is the only call
                            // that receives Round.
                            InputDataEdit.SetDataDistance(val, Min, Max, typeof(Distance), isUnitStr, UnitString, Round);
                            break;

                        case DataType.Pressure:
                            InputDataEdit.SetData(val, Min, Max, typeof(Pressure), isUnitStr, UnitString, false);
                            break;

                        case DataType.Temperature:
                            InputDataEdit.SetData(val, Min, Max, typeof(Temperature), isUnitStr, UnitString, false);
                            break;

                        case DataType.Int:
                            InputDataEdit.SetData(val, Min, Max, typeof(int), isUnitStr, UnitString, false);
                            break;

                        case DataType.String:
                            InputDataEdit.Paggern = Pattern;
                            InputDataEdit.SetData(val, Min, Max, typeof(string), UnitString, false);
                            break;
                    }

                    // Text is replaced (except for bool values) and selected after the focus event
                    // completes, so the mouse click that gave focus does not undo the selection.
                    Dispatcher.InvokeAsync(() =>
                    {
                        System.Threading.Tasks.Task.Delay(0);
                        if (Type != DataType.Bool)
                            Text = InputDataEdit.TextView;
                        SelectAll();

                    });
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions are shown through MesBox and are not passed on to the focus event.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// sender carries the text saved at focus. When InputDataEdit.GetData rejects Text, that
        /// text is restored and the method returns before InputTextChanged and Command are raised.
        /// </summary>
        private void ComboBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                string oldVal = sender as string;
                // A call that arrives while the flag is set, meaning one re-entered during GetData
                // below, clears the flag and does nothing else.
                if (_isShowing == true)
                {
                    _isShowing = false;
                    return;
                }

                switch (Type)
                {
                    case DataType.String:
                    case DataType.Int:
                    case DataType.Distance:
                    case DataType.Angle:
                    case DataType.Temperature:
                    case DataType.Pressure:
                        /* わざと２回通るような処理になっているので、フラグ化 */
                        _isShowing = true;
                        if (InputDataEdit.GetData(Text) == false)
                        {
                            e.Handled = true;

                            Text = oldVal;

                            /* わざと２回通るような処理になっているので、フラグ化 */
                            _isShowing = false;
                            return;
                        }

                        // Expects SelectItemData to be set. The parsed value and its formatted
                        // text are both stored, and the box then shows that same formatted text.
                        SelectItemData.Data = InputDataEdit.Data;
                        SelectItemData.Text = InputDataEdit.TextView;
                        Text = InputDataEdit.TextView;
                        break;

                    case DataType.Bool:
                        bool val;
                        // bool.TryParse accepts "true" or "false" in any letter case. Unparseable
                        // text leaves Data unchanged, and the notifications below still fire.
                        if (bool.TryParse(Text, out val))
                        {
                            SelectItemData.Data = val;
                        }
                        break;
                }

                /* わざと２回通るような処理になっているので、フラグ化 */
                _isShowing = false;

                // InputTextChanged receives the saved focus text as its sender, not this control;
                // Command receives the updated SelectItemData.
                InputTextChanged?.Invoke(sender, e);
                Command?.Execute(SelectItemData);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Copied into InputDataEdit at each focus, so a change takes effect at the next focus.
        /// </summary>
        public static readonly DependencyProperty AcceptEmptyProperty = DependencyProperty.Register("AcceptEmpty", typeof(bool), typeof(CustomTextBox));
        public bool AcceptEmpty
        {
            get { return (bool)GetValue(AcceptEmptyProperty); }
            set { SetValue(AcceptEmptyProperty, value); }
        }

        public static readonly DependencyProperty PatternProperty =
            DependencyProperty.Register("Pattern", typeof(string), typeof(CustomTextBox));
        public string Pattern
        {
            get { return (string)GetValue(PatternProperty); }
            set { SetValue(PatternProperty, value); }
        }

        /// <summary>
        /// Min and Max are untyped and are passed unchanged to InputDataEdit along with the type
        /// chosen at focus.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(object), typeof(CustomTextBox));
        public object Min
        {
            get { return GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(object), typeof(CustomTextBox));
        public object Max
        {
            get { return GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }



        /// <summary>
        /// DataProperty
        /// </summary>
        public static readonly DependencyProperty SelectItemDataProperty =
            DependencyProperty.Register("SelectItemData", typeof(SelectItemData), typeof(CustomTextBox));
        /// <summary>
        /// Both the source of the value, whose runtime type picks the DataType at focus, and the
        /// target of each committed value. While it is null, focus handling is skipped.
        /// </summary>
        public SelectItemData SelectItemData
        {
            get
            {
                return (SelectItemData)GetValue(SelectItemDataProperty);
            }
            set
            {
                SetValue(SelectItemDataProperty, value);
            }
        }

        /// <summary>
        /// Unit
        /// </summary>
        public static readonly DependencyProperty UnitStringProperty =
            DependencyProperty.Register("UnitString", typeof(string), typeof(CustomTextBox));
        public string UnitString
        {
            get
            {
                return (string)GetValue(UnitStringProperty);
            }
            set
            {
                SetValue(UnitStringProperty, value);
            }
        }

        public static readonly DependencyProperty IsAddUnitProperty =
            DependencyProperty.Register("IsAddUnit", typeof(bool), typeof(CustomTextBox));
        public bool IsAddUnit
        {
            get
            {
                return (bool)GetValue(IsAddUnitProperty);
            }
            set
            {
                SetValue(IsAddUnitProperty, value);
            }
        }

        /// <summary>
        /// Read only for distance values.
        /// </summary>
        public static readonly DependencyProperty RoundProperty = DependencyProperty.Register("Round", typeof(double), typeof(CustomTextBox));
        public double Round
        {
            get { return (double)GetValue(RoundProperty); }
            set { SetValue(RoundProperty, value); }
        }


        /// <summary>
        /// InputScopeName
        /// </summary>
        public static readonly DependencyProperty InputScopeNameProperty =
            DependencyProperty.Register("InputScopeName", typeof(InputScopeNameValue), typeof(CustomTextBox));
        public InputScopeNameValue InputScopeName
        {
            get
            {
                return (InputScopeNameValue)GetValue(InputScopeNameProperty);
            }
            set
            {
                SetValue(InputScopeNameProperty, value);
            }
        }


        /// <summary>
        /// Command
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CustomTextBox));
        /// <summary>
        /// Executed after each commit on leaving focus, with SelectItemData as its parameter.
        /// CheckData does not run it.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        private DataType Type { get; set; }
        /// <summary>
        /// InputDataEdit
        /// </summary>
        public InputDataEdit InputDataEdit { get; set; }

        /// <summary>
        /// OkClick
        /// </summary>
        /// <returns></returns>
        public bool CheckData()
        {
            // Performs the leave-focus commit without the re-entry flag or notifications, and
            // creates SelectItemData for the text and numeric types when it is missing. Type comes
            // from the last focus. Returns false only when InputDataEdit rejects Text, and true
            // otherwise, including after an exception has been reported.
            try
            {
                switch (Type)
                {
                    case DataType.String:
                    case DataType.Int:
                    case DataType.Distance:
                    case DataType.Angle:
                    case DataType.Temperature:
                    case DataType.Pressure:
                        if (InputDataEdit.GetData(Text) == false)
                        {
                            return false;
                        }

                        if (SelectItemData == null)
                            SelectItemData = new SelectItemData(null);

                        SelectItemData.Data = InputDataEdit.Data;
                        SelectItemData.Text = InputDataEdit.TextView;

                        Text = InputDataEdit.TextView;
                        break;

                    case DataType.Bool:
                        bool val;
                        if (bool.TryParse(Text, out val))
                        {
                            SelectItemData.Data = val;
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return true;
        }
    }
}
