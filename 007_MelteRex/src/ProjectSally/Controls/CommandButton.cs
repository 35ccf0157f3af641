/*
 * Extends LongPressButton with styling properties only, adding no behaviour of its own; the
 * long-press handling is inherited. Every property is registered without metadata or callbacks.
 * Each one therefore defaults to its type's default: null for the element, brush and geometry, 0
 * for the doubles, an all-zero Thickness and false. Setting one changes nothing until a style or
 * template reads it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ProjectSally.Controls
{
    public class CommandButton : LongPressButton
    {
        /// <summary>
        /// Holds an element instance rather than a template, so one Icon element can be shown by
        /// only one button at a time.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon",
                typeof(FrameworkElement),
                typeof(CommandButton));
        /// <summary>
        /// All-zero by default, so an unset margin adds no space.
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin",
                typeof(Thickness),
                typeof(CommandButton));

        public FrameworkElement Icon
        {
            get { return (FrameworkElement)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        // Set from XAML for the menu-button look (path icon, text margins).
        public static readonly DependencyProperty ReadProperty =
            DependencyProperty.Register("Read", typeof(Thickness), typeof(CommandButton));

        public Thickness Read
        {
            get { return (Thickness)GetValue(ReadProperty); }
            set { SetValue(ReadProperty, value); }
        }

        /// <summary>
        /// Null by default, so unless a style supplies a brush nothing paints with it.
        /// </summary>
        public static readonly DependencyProperty PathColorProperty =
            DependencyProperty.Register("PathColor", typeof(Brush), typeof(CommandButton));

        public Brush PathColor
        {
            get { return (Brush)GetValue(PathColorProperty); }
            set { SetValue(PathColorProperty, value); }
        }

        public static readonly DependencyProperty PathGeometryProperty =
            DependencyProperty.Register("PathGeometry", typeof(Geometry), typeof(CommandButton));

        public Geometry PathGeometry
        {
            get { return (Geometry)GetValue(PathGeometryProperty); }
            set { SetValue(PathGeometryProperty, value); }
        }

        /// <summary>
        /// Defaults to 0 rather than NaN, so an unset value means zero size, not automatic size.
        /// </summary>
        public static readonly DependencyProperty PathHeightProperty =
            DependencyProperty.Register("PathHeight", typeof(double), typeof(CommandButton));

        public double PathHeight
        {
            get { return (double)GetValue(PathHeightProperty); }
            set { SetValue(PathHeightProperty, value); }
        }

        /// <summary>
        /// Same default as PathHeight: 0 unless set.
        /// </summary>
        public static readonly DependencyProperty PathWidthProperty =
            DependencyProperty.Register("PathWidth", typeof(double), typeof(CommandButton));

        public double PathWidth
        {
            get { return (double)GetValue(PathWidthProperty); }
            set { SetValue(PathWidthProperty, value); }
        }

        /// <summary>
        /// Plain double, separate from the Thickness properties.
        /// </summary>
        public static readonly DependencyProperty TextMarginLeftProperty =
            DependencyProperty.Register("TextMarginLeft", typeof(double), typeof(CommandButton));

        public double TextMarginLeft
        {
            get { return (double)GetValue(TextMarginLeftProperty); }
            set { SetValue(TextMarginLeftProperty, value); }
        }

        public static readonly DependencyProperty TextMarginRightProperty =
            DependencyProperty.Register("TextMarginRight", typeof(double), typeof(CommandButton));

        public double TextMarginRight
        {
            get { return (double)GetValue(TextMarginRightProperty); }
            set { SetValue(TextMarginRightProperty, value); }
        }

        /// <summary>
        /// A full Thickness, unlike the single-sided TextMargin doubles.
        /// </summary>
        public static readonly DependencyProperty SideMarginProperty =
            DependencyProperty.Register("SideMargin", typeof(Thickness), typeof(CommandButton));

        public Thickness SideMargin
        {
            get { return (Thickness)GetValue(SideMarginProperty); }
            set { SetValue(SideMarginProperty, value); }
        }

        /// <summary>
        /// False by default; it only carries a flag for styles to test.
        /// </summary>
        public static readonly DependencyProperty IsAffectedMenuButtonStyleProperty =
            DependencyProperty.Register("IsAffectedMenuButtonStyle", typeof(bool), typeof(CommandButton));

        public bool IsAffectedMenuButtonStyle
        {
            get { return (bool)GetValue(IsAffectedMenuButtonStyleProperty); }
            set { SetValue(IsAffectedMenuButtonStyleProperty, value); }
        }
    }
}
