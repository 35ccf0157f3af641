/*
 * Shows a grid of colour swatches, four per row, and keeps the chosen colour in SelectedColor,
 * which binds two-way by default. The swatches come from Colors, or from the static ColorPalettes
 * when Colors is null. Each swatch's MouseDown handler writes its brush colour to SelectedColor.
 * Every dependency property goes through a static change callback to an instance method: setting
 * Colors rebuilds the grid and resets the selection, and setting SelectedColor repaints the Root
 * background, raises SelectedColorChanged and clears Root's checked state. A colour with alpha 0
 * stands for "no colour" and is painted with a grey checkerboard brush built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ProjectSally.Controls
{
    /// <summary>
    /// ColorSelector.xaml の相互作用ロジック
    /// </summary>
    public partial class ColorSelector : UserControl
    {
        /// <summary>
        /// Checkerboard brush used for both Root's background and NullColor's fill.
        /// Rectangle_MouseDown treats any DrawingBrush fill as the transparent "none" choice.
        /// </summary>
        DrawingBrush _noneBrush;
        /// <summary>
        /// Stays true until the first DefaultColor change callback runs, so only that first change
        /// is copied into SelectedColor.
        /// </summary>
        bool _isFirstSet = true;

        public ColorSelector()
        {
            // Must run first, because Root, NullColor and ColorStack come from the XAML and are
            // used below.
            InitializeComponent();

            // Viewport is in relative units by default, so 0.25 repeats the tile 4 times across
            // and 4 times down the painted area.
            _noneBrush = new DrawingBrush { TileMode = TileMode.Tile, Viewport = new Rect(0, 0, 0.25, 0.25) };

            var drawingGroup = new DrawingGroup();
            // Light grey square filling the whole unit tile as the base layer.
            var geometryDrawing_1 = new GeometryDrawing
            {
                Brush = new SolidColorBrush(Color.FromArgb(0xFF, 0xC5, 0xC5, 0xC5)),
                Geometry = new RectangleGeometry { Rect = new Rect(0, 0, 1, 1) }
            };

            drawingGroup.Children.Add(geometryDrawing_1);

            // Darker path covering the top-left and bottom-right quarters of the tile. Each tile
            // is therefore a 2x2 checker, and with 4x4 tiles the whole brush shows 8x8 squares.
            var geometryDrawing_2 = new GeometryDrawing
            {
                Brush = new SolidColorBrush(Color.FromArgb(0xFF, 0x84, 0x84, 0x84)),
                Geometry = Geometry.Parse("M 0,0 L0,0.5 0.5,0.5 0.5,1 1,1 1,0.5 0.5,0.5 0.5,0")
            };

            drawingGroup.Children.Add(geometryDrawing_2);

            _noneBrush.Drawing = drawingGroup;

            // Starts in the "none" look, matching SelectedColor's transparent default. The
            // SelectedColor callback does not run for the unchanged default, so nothing else would
            // set this.
            Root.Background = _noneBrush;
            NullColor.Fill = _noneBrush;

            // Colors is still null here, so the swatches come from ColorPalettes. The reset to
            // transparent inside does not change the default and fires no callback.
            InternalUpdateColors();
        }

        /// <summary>
        /// Colorsプロパティ更新時コールバック
        /// </summary>
        static void OnColorsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callbacks are static, as DependencyProperty.Register requires, so each one casts
            // the owner back to ColorSelector and forwards to the matching instance method.
            var selector = d as ColorSelector;
            if (selector != null) selector.InternalUpdateColors();
        }

        /// <summary>
        /// SelectedColorプロパティ更新時コールバック
        /// </summary>
        static void OnSelectedColorPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF calls this only when the stored value actually changes, so assigning the same
            // colour again neither repaints nor raises SelectedColorChanged.
            var selector = d as ColorSelector;
            if (selector != null) selector.InternalUpdateSelectedColor();
        }

        /// <summary>
        /// Forwards DefaultColor changes. WPF does not call it when DefaultColor is set to its
        /// transparent default, so such a set leaves _isFirstSet untouched.
        /// </summary>
        static void OnDefaultColorPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = d as ColorSelector;
            if (selector != null) selector.InternalUpdateDefaultColor();
        }

        /// <summary>
        /// Forwards UseNoneColor changes. Since the default is true, the first call comes when it
        /// is set to false.
        /// </summary>
        static void OnUseNoneColorPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = d as ColorSelector;
            if (selector != null) selector.InternalUpdateUseNoneColor();
        }

        /// <summary>
        /// Colorsプロパティ更新時内部処理
        /// </summary>
        void InternalUpdateColors()
        {
            // Rebuilds from scratch on every call: old swatches are discarded, and new ones get
            // fresh MouseDown handlers.
            ColorStack.Children.Clear();

            // A null Colors falls back to the shared static palette, and an empty list yields no
            // swatches.
            var colors = this.Colors ?? ColorPalettes;

            // Current row. Null means a new row must be started for the next swatch.
            StackPanel stackPanel = null;

            for (int index = 0; index < colors.Count; ++index)
            {
                if (stackPanel == null)
                {
                    stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
                }

                // Each swatch is a 32x32 rectangle holding its colour in a SolidColorBrush, which
                // Rectangle_MouseDown reads back.
                var rectangle = new Rectangle { Fill = new SolidColorBrush(colors[index]), Width = 32, Height = 32 };
                rectangle.MouseDown += Rectangle_MouseDown;

                stackPanel.Children.Add(rectangle);
                // A 4-wide spacer follows every swatch, and the trailing spacer of each row is
                // removed below.
                stackPanel.Children.Add(new Rectangle { Width = 4 });

                // Eight children means four swatches plus four spacers, so rows hold four colours.
                // For example, 10 colours give rows of 4, 4 and 2.
                if (stackPanel.Children.Count == 8)
                {
                    // Drops the row's trailing spacer, then adds the row followed by a 4-high
                    // vertical spacer.
                    stackPanel.Children.RemoveAt(7);
                    ColorStack.Children.Add(stackPanel);
                    ColorStack.Children.Add(new Rectangle { Height = 4 });

                    stackPanel = null;
                }
            }

            // A partial row is left over when the count is not a multiple of four. For 10 colours
            // it holds 2 swatches and 2 spacers, and its last spacer is removed the same way.
            if (stackPanel != null)
            {
                stackPanel.Children.RemoveAt(stackPanel.Children.Count - 1);
                ColorStack.Children.Add(stackPanel);
                ColorStack.Children.Add(new Rectangle { Height = 4 });
            }

            // Removes the vertical spacer after the last row, so for 10 colours ColorStack ends as
            // row, spacer, row, spacer, row. With no colours nothing was added and this removal is
            // skipped.
            if (ColorStack.Children.Count > 0)
            {
                ColorStack.Children.RemoveAt(ColorStack.Children.Count - 1);
            }

            // Every rebuild clears the selection to transparent, so a SelectedColor set before
            // Colors is lost. When the selection was already transparent, no callback runs.
            this.SelectedColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
        }

        /// <summary>
        /// SelectedColorプロパティ更新時内部処理
        /// </summary>
        void InternalUpdateSelectedColor()
        {
            // Looked up on each call so the membership test below sees the current list.
            var colors = (this.Colors ?? ColorPalettes);

            // Any alpha-0 colour, not just transparent black, shows the checkerboard.
            if (this.SelectedColor.A == 0)
            {
                Root.Background = _noneBrush;
            }
            else if (colors.Contains(this.SelectedColor))
            {
                // Colours with non-zero alpha are painted only when they appear in the active
                // list. A colour outside the list leaves the previous background in place, yet
                // SelectedColorChanged still fires below.
                Root.Background = new SolidColorBrush(this.SelectedColor);
            }

            // Raised after the background update on every effective change. This includes the
            // reset from InternalUpdateColors when the old colour was not transparent.
            this.SelectedColorChanged?.Invoke(this, new EventArgs());

            // Unchecks Root after every selection change, whether it came from a swatch click or
            // from code.
            Root.IsChecked = false;
        }

        void InternalUpdateDefaultColor()
        {
            // Only the first DefaultColor change reaches SelectedColor; later changes leave
            // SelectedColor alone.
            if (_isFirstSet)
            {
                this.SelectedColor = this.DefaultColor;
            }

            // Cleared after the first call whatever the outcome, so setting DefaultColor to red
            // and then blue selects red only.
            _isFirstSet = false;
        }

        void InternalUpdateUseNoneColor()
        {
            // Hides or shows the none swatch and its border together.
            NullColor.Visibility = this.UseNoneColor ? Visibility.Visible : Visibility.Collapsed;
            NullColorBorder.Visibility = this.UseNoneColor ? Visibility.Visible : Visibility.Collapsed;

            // Matches only ARGB 0,0,0,0, not every alpha-0 colour. When the none option is turned
            // off while nothing is chosen, the first colour of the active list is selected.
            if ((this.UseNoneColor == false) && (this.SelectedColor == Color.FromArgb(0x00, 0x00, 0x00, 0x00)))
            {
                // Falls back to ColorPalettes the same way the swatch grid does when Colors is
                // null.
                this.SelectedColor = (this.Colors == null) ? ColorPalettes[0] : this.Colors[0];
            }
        }

        /// <summary>
        /// 色選択時処理
        /// </summary>
        void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only Rectangle senders are handled; any other sender is ignored.
            var rect = sender as Rectangle;
            if (rect != null)
            {
                // A DrawingBrush fill marks the none swatch, which the constructor fills with
                // _noneBrush, and it maps to transparent.
                if (rect.Fill is DrawingBrush)
                {
                    this.SelectedColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
                }
                else
                {
                    // Otherwise the fill is the SolidColorBrush created in InternalUpdateColors,
                    // and its colour becomes the selection.
                    this.SelectedColor = (rect.Fill as SolidColorBrush).Color;
                }
            }
        }

        void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps Root 2 units smaller than the control in each direction; for example, a 40x24
            // control gives a 38x22 Root.
            Root.Width = e.NewSize.Width - 2;
            Root.Height = e.NewSize.Height - 2;
        }

        void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Shows DisabledElement only while the control is disabled.
            DisabledElement.Visibility = (this.IsEnabled == true) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 色リスト
        /// </summary>
        public static readonly DependencyProperty ColorsProperty = DependencyProperty.Register("Colors", typeof(IList<Color>), typeof(ColorSelector),
            new PropertyMetadata(null, OnColorsPropertyChangedCallback));

        /// <summary>
        /// Replacing the list rebuilds the swatches and resets the selection, but items added to or
        /// removed from the same list are not noticed. Null, the default, means ColorPalettes.
        /// </summary>
        public IList<Color> Colors
        {
            get { return (IList<Color>)GetValue(ColorsProperty); }
            set { SetValue(ColorsProperty, value); }
        }

        /// <summary>
        /// 選択色
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorSelector),
            new FrameworkPropertyMetadata(Color.FromArgb(0x00, 0x00, 0x00, 0x00), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorPropertyChangedCallback));

        /// <summary>
        /// Defaults to transparent, meaning no colour. It binds two-way by default, so swatch
        /// clicks flow back to a bound source.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Raised from InternalUpdateSelectedColor with empty EventArgs; handlers read
        /// SelectedColor for the new value.
        /// </summary>
        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// 初期値
        /// </summary>
        public static readonly DependencyProperty DefaultColorProperty = DependencyProperty.Register("DefaultColor", typeof(Color), typeof(ColorSelector),
            new FrameworkPropertyMetadata(Color.FromArgb(0x00, 0x00, 0x00, 0x00), OnDefaultColorPropertyChangedCallback));

        /// <summary>
        /// Seeds SelectedColor once, on its first change away from the transparent default.
        /// </summary>
        public Color DefaultColor
        {
            get { return (Color)GetValue(DefaultColorProperty); }
            set { SetValue(DefaultColorProperty, value); }
        }

        /// <summary>
        /// Noneカラーを使用するかどうか
        /// </summary>
        public static readonly DependencyProperty UseNoneColorProperty = DependencyProperty.Register("UseNoneColor", typeof(bool), typeof(ColorSelector),
            new PropertyMetadata(true, OnUseNoneColorPropertyChangedCallback));

        /// <summary>
        /// Defaults to true. Setting it to false hides the none swatch and, if the selection is
        /// exactly transparent, selects the first colour of the active list.
        /// </summary>
        public bool UseNoneColor
        {
            get { return (bool)GetValue(UseNoneColorProperty); }
            set { SetValue(UseNoneColorProperty, value); }
        }

        /// <summary>
        /// 色一覧
        /// </summary>
        public static readonly List<Color> ColorPalettes = new List<Color>
        {
            (Color)ColorConverter.ConvertFromString("#E60012"),
            (Color)ColorConverter.ConvertFromString("#F39800"),
            (Color)ColorConverter.ConvertFromString("#FFF100"),
            (Color)ColorConverter.ConvertFromString("#8FC31F"),
            (Color)ColorConverter.ConvertFromString("#009944"),
            (Color)ColorConverter.ConvertFromString("#009E96"),
            (Color)ColorConverter.ConvertFromString("#00A0E9"),
            (Color)ColorConverter.ConvertFromString("#0068B7"),
            (Color)ColorConverter.ConvertFromString("#1D2088"),
            (Color)ColorConverter.ConvertFromString("#920783"),
            (Color)ColorConverter.ConvertFromString("#E4007F"),
            (Color)ColorConverter.ConvertFromString("#E5004F"),
            (Color)ColorConverter.ConvertFromString("#EA5532"),
            (Color)ColorConverter.ConvertFromString("#F6AD3C"),
            (Color)ColorConverter.ConvertFromString("#FFF33F"),
            (Color)ColorConverter.ConvertFromString("#AACF52"),
            (Color)ColorConverter.ConvertFromString("#00A95F"),
            (Color)ColorConverter.ConvertFromString("#00ADA9"),
            (Color)ColorConverter.ConvertFromString("#00AFEC"),
            (Color)ColorConverter.ConvertFromString("#187FC4"),
            (Color)ColorConverter.ConvertFromString("#4D4398"),
            (Color)ColorConverter.ConvertFromString("#A64A97"),
            (Color)ColorConverter.ConvertFromString("#E85298"),
            (Color)ColorConverter.ConvertFromString("#E9546B"),
            (Color)ColorConverter.ConvertFromString("#D7000F"),
            (Color)ColorConverter.ConvertFromString("#E48E00"),
            (Color)ColorConverter.ConvertFromString("#F3E100"),
            (Color)ColorConverter.ConvertFromString("#86B81B"),
            (Color)ColorConverter.ConvertFromString("#009140"),
            (Color)ColorConverter.ConvertFromString("#00958D"),
            (Color)ColorConverter.ConvertFromString("#0097DB"),
            (Color)ColorConverter.ConvertFromString("#0062AC"),
            (Color)ColorConverter.ConvertFromString("#1B1C80"),
            (Color)ColorConverter.ConvertFromString("#8A017C"),
            (Color)ColorConverter.ConvertFromString("#D60077"),
            (Color)ColorConverter.ConvertFromString("#D7004A"),
            (Color)ColorConverter.ConvertFromString("#C7000B"),
            (Color)ColorConverter.ConvertFromString("#D28300"),
            (Color)ColorConverter.ConvertFromString("#DFD000"),
            (Color)ColorConverter.ConvertFromString("#7BAA17"),
            (Color)ColorConverter.ConvertFromString("#00873C"),
            (Color)ColorConverter.ConvertFromString("#008A83"),
            (Color)ColorConverter.ConvertFromString("#008DCB"),
            (Color)ColorConverter.ConvertFromString("#005AA0"),
            (Color)ColorConverter.ConvertFromString("#181878"),
            (Color)ColorConverter.ConvertFromString("#800073"),
            (Color)ColorConverter.ConvertFromString("#C6006F"),
            (Color)ColorConverter.ConvertFromString("#C70044"),
            (Color)ColorConverter.ConvertFromString("#EF845C"),
            (Color)ColorConverter.ConvertFromString("#F9C270"),
            (Color)ColorConverter.ConvertFromString("#FFF67F"),
            (Color)ColorConverter.ConvertFromString("#C1DB81"),
            (Color)ColorConverter.ConvertFromString("#69BD83"),
            (Color)ColorConverter.ConvertFromString("#61C1BE"),
            (Color)ColorConverter.ConvertFromString("#54C3F1"),
            (Color)ColorConverter.ConvertFromString("#6C9BD2"),
            (Color)ColorConverter.ConvertFromString("#796BAF"),
            (Color)ColorConverter.ConvertFromString("#BA79B1"),
            (Color)ColorConverter.ConvertFromString("#EE87B4"),
            (Color)ColorConverter.ConvertFromString("#EF858C"),
            (Color)ColorConverter.ConvertFromString("#DE6641"),
            (Color)ColorConverter.ConvertFromString("#E8AC51"),
            (Color)ColorConverter.ConvertFromString("#F2E55C"),
            (Color)ColorConverter.ConvertFromString("#AAC863"),
            (Color)ColorConverter.ConvertFromString("#39A869"),
            (Color)ColorConverter.ConvertFromString("#27ACA9"),
            (Color)ColorConverter.ConvertFromString("#00AEE0"),
            (Color)ColorConverter.ConvertFromString("#4784BF"),
            (Color)ColorConverter.ConvertFromString("#5D5099"),
            (Color)ColorConverter.ConvertFromString("#A55B9A"),
            (Color)ColorConverter.ConvertFromString("#DC669B"),
            (Color)ColorConverter.ConvertFromString("#DD6673"),
            (Color)ColorConverter.ConvertFromString("#CB4829"),
            (Color)ColorConverter.ConvertFromString("#D59533"),
            (Color)ColorConverter.ConvertFromString("#DFD238"),
            (Color)ColorConverter.ConvertFromString("#93B447"),
            (Color)ColorConverter.ConvertFromString("#009453"),
            (Color)ColorConverter.ConvertFromString("#009794"),
            (Color)ColorConverter.ConvertFromString("#0099CE"),
            (Color)ColorConverter.ConvertFromString("#136EAB"),
            (Color)ColorConverter.ConvertFromString("#423885"),
            (Color)ColorConverter.ConvertFromString("#903E84"),
            (Color)ColorConverter.ConvertFromString("#CA4684"),
            (Color)ColorConverter.ConvertFromString("#CA475C"),
            (Color)ColorConverter.ConvertFromString("#A40000"),
            (Color)ColorConverter.ConvertFromString("#AC6A00"),
            (Color)ColorConverter.ConvertFromString("#B7AA00"),
            (Color)ColorConverter.ConvertFromString("#638C0B"),
            (Color)ColorConverter.ConvertFromString("#007130"),
            (Color)ColorConverter.ConvertFromString("#00736D"),
            (Color)ColorConverter.ConvertFromString("#0075A9"),
            (Color)ColorConverter.ConvertFromString("#004986"),
            (Color)ColorConverter.ConvertFromString("#100964"),
            (Color)ColorConverter.ConvertFromString("#6A005F"),
            (Color)ColorConverter.ConvertFromString("#A4005B"),
            (Color)ColorConverter.ConvertFromString("#A40035"),
            (Color)ColorConverter.ConvertFromString("#F5B090"),
            (Color)ColorConverter.ConvertFromString("#FCD7A1"),
            (Color)ColorConverter.ConvertFromString("#FFF9B1"),
            (Color)ColorConverter.ConvertFromString("#D7E7AF"),
            (Color)ColorConverter.ConvertFromString("#A5D4AD"),
            (Color)ColorConverter.ConvertFromString("#A2D7D4"),
            (Color)ColorConverter.ConvertFromString("#9FD9F6"),
            (Color)ColorConverter.ConvertFromString("#A3BCE2"),
            (Color)ColorConverter.ConvertFromString("#A59ACA"),
            (Color)ColorConverter.ConvertFromString("#CFA7CD"),
            (Color)ColorConverter.ConvertFromString("#F4B4D0"),
            (Color)ColorConverter.ConvertFromString("#F5B2B2"),
            (Color)ColorConverter.ConvertFromString("#CF7250"),
            (Color)ColorConverter.ConvertFromString("#D7A861"),
            (Color)ColorConverter.ConvertFromString("#DED46E"),
            (Color)ColorConverter.ConvertFromString("#A7BE70"),
            (Color)ColorConverter.ConvertFromString("#5AA572"),
            (Color)ColorConverter.ConvertFromString("#53A8A6"),
            (Color)ColorConverter.ConvertFromString("#49AAD2"),
            (Color)ColorConverter.ConvertFromString("#5D87B7"),
            (Color)ColorConverter.ConvertFromString("#695C98"),
            (Color)ColorConverter.ConvertFromString("#A1689A"),
            (Color)ColorConverter.ConvertFromString("#CE749C"),
            (Color)ColorConverter.ConvertFromString("#CF737A"),
            (Color)ColorConverter.ConvertFromString("#A7381D"),
            (Color)ColorConverter.ConvertFromString("#AE7A26"),
            (Color)ColorConverter.ConvertFromString("#B6AC2B"),
            (Color)ColorConverter.ConvertFromString("#779438"),
            (Color)ColorConverter.ConvertFromString("#007B43"),
            (Color)ColorConverter.ConvertFromString("#007D7A"),
            (Color)ColorConverter.ConvertFromString("#007FAB"),
            (Color)ColorConverter.ConvertFromString("#055A8E"),
            (Color)ColorConverter.ConvertFromString("#352A6F"),
            (Color)ColorConverter.ConvertFromString("#772F6D"),
            (Color)ColorConverter.ConvertFromString("#A7366D"),
            (Color)ColorConverter.ConvertFromString("#A7374A"),
            (Color)ColorConverter.ConvertFromString("#7D0000"),
            (Color)ColorConverter.ConvertFromString("#834E00"),
            (Color)ColorConverter.ConvertFromString("#8A8000"),
            (Color)ColorConverter.ConvertFromString("#486A00"),
            (Color)ColorConverter.ConvertFromString("#00561F"),
            (Color)ColorConverter.ConvertFromString("#005752"),
            (Color)ColorConverter.ConvertFromString("#005982"),
            (Color)ColorConverter.ConvertFromString("#003567"),
            (Color)ColorConverter.ConvertFromString("#02004C"),
            (Color)ColorConverter.ConvertFromString("#500047"),
            (Color)ColorConverter.ConvertFromString("#7E0043"),
            (Color)ColorConverter.ConvertFromString("#7D0022"),
            (Color)ColorConverter.ConvertFromString("#FBDAC8"),
            (Color)ColorConverter.ConvertFromString("#FEECD2"),
            (Color)ColorConverter.ConvertFromString("#FFFCDB"),
            (Color)ColorConverter.ConvertFromString("#ECF4D9"),
            (Color)ColorConverter.ConvertFromString("#D5EAD8"),
            (Color)ColorConverter.ConvertFromString("#D4ECEA"),
            (Color)ColorConverter.ConvertFromString("#D3EDFB"),
            (Color)ColorConverter.ConvertFromString("#D3DEF1"),
            (Color)ColorConverter.ConvertFromString("#D2CCE6"),
            (Color)ColorConverter.ConvertFromString("#E7D5E8"),
            (Color)ColorConverter.ConvertFromString("#FADCE9"),
            (Color)ColorConverter.ConvertFromString("#FADBDA"),
            (Color)ColorConverter.ConvertFromString("#D4987E"),
            (Color)ColorConverter.ConvertFromString("#D9BA8C"),
            (Color)ColorConverter.ConvertFromString("#DED799"),
            (Color)ColorConverter.ConvertFromString("#B9C998"),
            (Color)ColorConverter.ConvertFromString("#8FB896"),
            (Color)ColorConverter.ConvertFromString("#8CBBB8"),
            (Color)ColorConverter.ConvertFromString("#89BCD6"),
            (Color)ColorConverter.ConvertFromString("#8DA3C4"),
            (Color)ColorConverter.ConvertFromString("#8F85AF"),
            (Color)ColorConverter.ConvertFromString("#B491B2"),
            (Color)ColorConverter.ConvertFromString("#D39CB5"),
            (Color)ColorConverter.ConvertFromString("#D49A9C"),
            (Color)ColorConverter.ConvertFromString("#BD6748"),
            (Color)ColorConverter.ConvertFromString("#C49958"),
            (Color)ColorConverter.ConvertFromString("#CAC264"),
            (Color)ColorConverter.ConvertFromString("#98AE66"),
            (Color)ColorConverter.ConvertFromString("#519768"),
            (Color)ColorConverter.ConvertFromString("#4A9A98"),
            (Color)ColorConverter.ConvertFromString("#419CC0"),
            (Color)ColorConverter.ConvertFromString("#547BA8"),
            (Color)ColorConverter.ConvertFromString("#60538C"),
            (Color)ColorConverter.ConvertFromString("#945E8D"),
            (Color)ColorConverter.ConvertFromString("#BC698F"),
            (Color)ColorConverter.ConvertFromString("#BD6970"),
            (Color)ColorConverter.ConvertFromString("#7F2509"),
            (Color)ColorConverter.ConvertFromString("#845A12"),
            (Color)ColorConverter.ConvertFromString("#8A8219"),
            (Color)ColorConverter.ConvertFromString("#587026"),
            (Color)ColorConverter.ConvertFromString("#005D30"),
            (Color)ColorConverter.ConvertFromString("#005F5D"),
            (Color)ColorConverter.ConvertFromString("#006083"),
            (Color)ColorConverter.ConvertFromString("#00426D"),
            (Color)ColorConverter.ConvertFromString("#241754"),
            (Color)ColorConverter.ConvertFromString("#5A1B52"),
            (Color)ColorConverter.ConvertFromString("#802151"),
            (Color)ColorConverter.ConvertFromString("#7F2334"),
            (Color)ColorConverter.ConvertFromString("#530000"),
            (Color)ColorConverter.ConvertFromString("#562E00"),
            (Color)ColorConverter.ConvertFromString("#5B5300"),
            (Color)ColorConverter.ConvertFromString("#2A4400"),
            (Color)ColorConverter.ConvertFromString("#003705"),
            (Color)ColorConverter.ConvertFromString("#003833"),
            (Color)ColorConverter.ConvertFromString("#003856"),
            (Color)ColorConverter.ConvertFromString("#001A43"),
            (Color)ColorConverter.ConvertFromString("#000030"),
            (Color)ColorConverter.ConvertFromString("#33002B"),
            (Color)ColorConverter.ConvertFromString("#550025"),
            (Color)ColorConverter.ConvertFromString("#540005"),
        };
    }
}
