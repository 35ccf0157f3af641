/*
 * Wraps a text box that edits one value of a SelectItemData, with an optional popup list of fixed
 * choices and an optional unit suffix. The Text property and the inner text box mirror each other.
 * On load the unit is appended for display. When focus arrives the unit is stripped, the value's
 * type is read from SelectItemData.Data, and InputDataEdit is primed with Min, Max and the unit.
 * When keyboard focus leaves, InputDataEdit.GetData checks the text: a rejected entry keeps focus
 * and gets back the text from focus time, while an accepted one is written to SelectItemData and
 * announced through InputTextChanged.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SiteMeasure
{
    /// <summary>
    /// StackTextBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StackTextBox : UserControl
    {
        public StackTextBox()
        {
            InitializeComponent();
            // Copies every edit of the inner box into Text, and the Text callback copies it back;
            // the loop stops because a dependency property does not run its callback when set to
            // an equal value.
            textBox.TextChanged += (s, e) =>
            {
                Text = textBox.Text;
            };

            {
                // Captured by both the focus-gain and the focus-loss handlers, so it holds the
                // unit-free text seen when focus last arrived with SelectItemData set; a rejected
                // entry reverts to it.
                string oldVal = string.Empty;
                InputDataEdit = new InputDataEdit();

                // Loaded Event
                this.Loaded += (s, e) =>
                {
                    // Adds the unit only when it is not already there, so loading again does not
                    // double it: "12.5" with unit "m" becomes "12.5m", while "12.5m" stays as it
                    // is.
                    if (!string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(UnitString) && !Text.EndsWith(UnitString))
                    {
                        Text += UnitString;
                    }
                };

                // TextBox Lost Focus Event
                this.LostFocus += (object sender, RoutedEventArgs e) =>
                {
                    // Restores the resting look, with the inner border hidden and the outer one in
                    // the shadow colour, undoing the accent set when focus arrives.
                    rootBorder1.BorderBrush = Brushes.Transparent;
                    rootBorder2.BorderBrush = Application.Current.FindResource("primaryShadowColor") as Brush;
                };

                this.GotFocus += (object sender, RoutedEventArgs e) =>
                {
                    rootBorder1.BorderBrush = Application.Current.FindResource("accentColor") as Brush;
                    rootBorder2.BorderBrush = Application.Current.FindResource("accentColor") as Brush;
                    // Without SelectItemData nothing is primed, the unit stays on the text and
                    // oldVal keeps its earlier value.
                    if (SelectItemData != null)
                    {
                        object d = SelectItemData.Data;
                        if (d != null)
                        {
                            // Derives Type from the runtime type of the data; null data, or data
                            // matching none of these types, leaves Type as it was, so a value set
                            // from outside stays in force.
                            if (d is Distance)
                            {
                                Type = DataType.Distance;
                            }
                            else if (d is Angle)
                            {
                                Type = DataType.Angle;
                            }
                            else if (d is Pressure)
                            {
                                Type = DataType.Pressure;
                            }
                            else if (d is Temperature)
                            {
                                Type = DataType.Temperature;
                            }
                            else if (d is int)
                            {
                                Type = DataType.Int;
                            }
                            else if (d is string)
                            {
                                Type = DataType.String;
                            }
                            else if (d is bool)
                            {
                                Type = DataType.Bool;
                            }
                        }
                        // Bool has no case in this switch, so boolean entries are never primed and
                        // are checked only by TryParse when focus leaves.
                        bool setUnitStringFlag = !string.IsNullOrEmpty(UnitString);
                        switch (Type)
                        {
                            case DataType.Angle:
                                InputDataEdit.SetData(d, Min, Max, typeof(Angle), setUnitStringFlag, UnitString, false);
                                break;
                            case DataType.Distance:
                                // Distances go through SetDataDistance, the only call here that
                                // receives the Round setting.
                                InputDataEdit.SetDataDistance(d, Min, Max, typeof(Distance), setUnitStringFlag, UnitString, Round);
                                break;
                            case DataType.Pressure:
                                InputDataEdit.SetData(d, Min, Max, typeof(Pressure), setUnitStringFlag, UnitString, false);
                                break;
                            case DataType.Temperature:
                                InputDataEdit.SetData(d, Min, Max, typeof(Temperature), setUnitStringFlag, UnitString, false);
                                break;
                            case DataType.Int:
                                InputDataEdit.SetData(d, Min, Max, typeof(int), setUnitStringFlag, UnitString, false);
                                break;
                            case DataType.String:
                                InputDataEdit.SetData(d, Min, Max, typeof(string), UnitString, false);
                                break;
                        }

                        // Strips exactly UnitString.Length characters from the end, only when
                        // Text really ends with the unit. For example "12.5m" with unit "m"
                        // becomes "12.5", while "5" with unit "mm" is left as is.
                        if (!string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(UnitString) && Text.EndsWith(UnitString))
                        {
                            Text = Text.Substring(0, Text.Length - UnitString.Length);
                        }

                        // Stored after the unit is stripped, so a restore after a rejection shows
                        // the bare value the user started from.
                        oldVal = Text;
                    }
                };



                // PreviewLostKeyboardFocus = LostFocus + InputChangedValidControls
                this.PreviewLostKeyboardFocus += (object sender, KeyboardFocusChangedEventArgs e) =>
                {
                    // A set flag means the previous pass already ran validation and its warning
                    // caused this further focus loss; that one event is passed over and the flag
                    // cleared.
                    if (_isShowing)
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
                            // Raised before GetData, which may show a warning; the focus change
                            // that warning causes re-enters this handler and must be skipped.
                            _isShowing = true;
                            if (InputDataEdit.GetData(Text) == false)
                            {
                                // Handling the preview event cancels the focus change, so the user
                                // stays in the box with the earlier text restored.
                                e.Handled = true;
                                Text = oldVal;
                                // A rejection without a warning brings no follow-up focus loss,
                                // so the next edit must not be skipped.
                                _isShowing = Device.IsShowingMessageBox;
                                return;
                            }
                            else
                            {
                                // Writes the parsed value and its display text to the item, and
                                // shows that formatted text in the box, which may differ from what
                                // was typed.
                                SelectItemData.Data = InputDataEdit.Data;
                                SelectItemData.Text = InputDataEdit.TextView;
                                Text = InputDataEdit.TextView;
                            }
                            break;
                        case DataType.Bool:
                            bool flag;
                            // TryParse accepts "True" or "false" in any letter case; any other
                            // text leaves the stored value unchanged and is not reverted.
                            if (Boolean.TryParse(Text, out flag))
                            {
                                SelectItemData.Data = flag;
                            }
                            break;
                    }
                    // Reached on acceptance, for Bool, and for any Type not listed above, which
                    // passes through unchecked; listeners receive the focus-change arguments as
                    // plain EventArgs.
                    _isShowing = false;
                    InputTextChanged?.Invoke(sender, e);
                };
            }
        }


        #region Text
        /// <summary>
        /// Binds two-way by default, so a binding receives each change the inner box reports, as
        /// well as the unit added on load and removed when focus arrives.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(StackTextBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChangedCallback));

        /// <summary>
        /// Pushes changes made through Text, by code or by a binding, into the inner text box.
        /// </summary>
        private static void OnTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StackTextBox stackTextBox = d as StackTextBox;

            if (stackTextBox != null)
            {
                stackTextBox.textBox.Text = (string)e.NewValue;
            }
        }
        #endregion

        #region ItemsSource
        // 입력값을 강제하기 위한 Select Item
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(StackTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnItemsSourceChangedCallback));

        /// <summary>
        /// Rebuilds the popup list only when the ItemsSource property itself is replaced; adding to
        /// or removing from the same collection does not run this.
        /// </summary>
        private static void OnItemsSourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StackTextBox stackTextBox = d as StackTextBox;

            if (stackTextBox != null)
            {
                foreach (var item in stackTextBox.itemsStack.Children)
                {
                    var button = item as FlatButton;
                    if (button != null)
                    {
                        button.Click -= (sender2, e2) =>
                        {
                            var btn = sender2 as FlatButton;
                            if (btn != null)
                            {
                                stackTextBox.textBox.Text = btn.Content as string;
                                stackTextBox.textBox.CaretIndex = stackTextBox.textBox.Text.Length;
                                stackTextBox.toggleButton.IsChecked = false;
                            }
                        };
                    }
                }

                // Old buttons are discarded before new ones are built; a null ItemsSource leaves
                // the list empty.
                stackTextBox.itemsStack.Children.Clear();

                IEnumerable newValue = e.NewValue as IEnumerable;

                if (newValue != null)
                {
                    foreach (var item in newValue)
                    {
                        // Each item is shown by its ToString text. The buttons cannot take focus,
                        // so a click does not take keyboard focus from the text box and does not
                        // start validation.
                        FlatButton flatButton = new FlatButton()
                        {
                            Content = item.ToString(),
                            Style = Application.Current.FindResource("PopupMenuItemButtonStyle") as Style,
                            Focusable = false
                        };

                        flatButton.Click += (sender2, e2) =>
                        {
                            var btn = sender2 as FlatButton;
                            if (btn != null)
                            {
                                // Writing the inner box raises TextChanged, which carries the
                                // choice into Text; the caret then moves to the end and the toggle
                                // button is unchecked.
                                stackTextBox.textBox.Text = btn.Content as string;
                                stackTextBox.textBox.CaretIndex = stackTextBox.textBox.Text.Length;
                                stackTextBox.toggleButton.IsChecked = false;
                            }
                        };

                        stackTextBox.itemsStack.Children.Add(flatButton);
                    }
                }
            }
        }
        #endregion

        #region Min, Max, SelectItemData, UnitString, Round
        // 입력 값을 검사하기 위한 최대, 최소값
        public object Min
        {
            get { return GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        /// <summary>
        /// Min and Max accept values of any type and have no default; they reach InputDataEdit only
        /// when focus arrives, so a change made while editing applies from the next focus.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(object), typeof(StackTextBox));


        public object Max
        {
            get { return GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(object), typeof(StackTextBox));


        // Data를 업데이트 시키기 위한 SelectItemData
        public ObveDex.Mobile.Common.SelectItemData SelectItemData
        {
            get { return (ObveDex.Mobile.Common.SelectItemData)GetValue(SelectItemDataProperty); }
            set { SetValue(SelectItemDataProperty, value); }
        }

        public static readonly DependencyProperty SelectItemDataProperty =
            DependencyProperty.Register("SelectItemData", typeof(ObveDex.Mobile.Common.SelectItemData), typeof(StackTextBox));


        // Single Unit에 대한 string 값
        public string UnitString
        {
            get { return (string)GetValue(UnitStringProperty); }
            set { SetValue(UnitStringProperty, value); }
        }

        /// <summary>
        /// A null or empty unit turns the unit handling off: nothing is appended or stripped, and
        /// the flag passed to InputDataEdit is false.
        /// </summary>
        public static readonly DependencyProperty UnitStringProperty =
            DependencyProperty.Register("UnitString", typeof(string), typeof(StackTextBox));

        //반올림 여부
        public double Round
        {
            get { return (double)GetValue(RoundProperty); }
            set { SetValue(RoundProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to 0; it is read only for Distance data.
        /// </summary>
        public static readonly DependencyProperty RoundProperty =
            DependencyProperty.Register("Round", typeof(double), typeof(StackTextBox));
        #endregion

        #region etc..

        /// <summary>
        /// Set while validation may have shown a warning, telling the focus-loss handler to skip
        /// the next event once.
        /// </summary>
        private bool _isShowing = false;

        // 입력 여부를 검사하기 위한 DataEdit
        private InputDataEdit InputDataEdit { get; set; }

        // 타입 체크를 위한 DataType
        public DataType Type { get; set; }

        // InputTextChanged
        public event EventHandler InputTextChanged;
        #endregion


        /// <summary>
        /// Keeps the drop-down toggle square at the control's height: a control 40 high gets a 40
        /// by 40 button, whatever its width.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.toggleButton.Height = e.NewSize.Height;
            this.toggleButton.Width = e.NewSize.Height;
        }
    }
}
