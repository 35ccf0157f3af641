/*
 * A ToggleButton that only carries extra dependency properties for a style or control template to
 * read, covering an icon, a path icon with colour and size, text margins and two flags. None of
 * the properties is registered with metadata or a change callback, so each starts at its type's
 * default (null, 0.0, false or a zero Thickness), and nothing in this class reacts when one
 * changes. Whatever look they produce comes entirely from the XAML that binds to them.
 */
using System.Windows;
using System.Windows.Media;

namespace ProjectSally.Controls
{
    public class CommandToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        /// <summary>
        /// The empty constructor adds no behaviour; all toggling is the base ToggleButton's.
        /// </summary>
        public CommandToggleButton()
        {
        }

        /// <summary>
        /// Icon holds an element instance rather than a template, and a WPF element can have only
        /// one visual parent, so each button needs its own Icon element.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(FrameworkElement), typeof(CommandToggleButton));

        public FrameworkElement Icon
        {
            get { return (FrameworkElement)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// IconMargin defaults to a zero Thickness because no metadata is given.
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
           DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(CommandToggleButton));

        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        // Set from XAML for the menu-button look (path icon, text margins).
        public static readonly DependencyProperty ReadProperty =
            DependencyProperty.Register("Read", typeof(Thickness), typeof(CommandToggleButton));

        /// <summary>
        /// Read is a plain Thickness with a zero default, like IconMargin and SideMargin; this
        /// class never reads it.
        /// </summary>
        public Thickness Read
        {
            get { return (Thickness)GetValue(ReadProperty); }
            set { SetValue(ReadProperty, value); }
        }

        /// <summary>
        /// PathColor defaults to null, so a path filled from it stays unpainted until a brush is
        /// set.
        /// </summary>
        public static readonly DependencyProperty PathColorProperty =
            DependencyProperty.Register("PathColor", typeof(Brush), typeof(CommandToggleButton));

        public Brush PathColor
        {
            get { return (Brush)GetValue(PathColorProperty); }
            set { SetValue(PathColorProperty, value); }
        }

        /// <summary>
        /// PathGeometry defaults to null, which leaves a bound path with no shape.
        /// </summary>
        public static readonly DependencyProperty PathGeometryProperty =
            DependencyProperty.Register("PathGeometry", typeof(Geometry), typeof(CommandToggleButton));

        public Geometry PathGeometry
        {
            get { return (Geometry)GetValue(PathGeometryProperty); }
            set { SetValue(PathGeometryProperty, value); }
        }

        /// <summary>
        /// PathHeight and PathWidth default to 0.0, so a template that sizes its path from them
        /// shows nothing unless both are set.
        /// </summary>
        public static readonly DependencyProperty PathHeightProperty =
            DependencyProperty.Register("PathHeight", typeof(double), typeof(CommandToggleButton));

        public double PathHeight
        {
            get { return (double)GetValue(PathHeightProperty); }
            set { SetValue(PathHeightProperty, value); }
        }

        public static readonly DependencyProperty PathWidthProperty =
            DependencyProperty.Register("PathWidth", typeof(double), typeof(CommandToggleButton));

        public double PathWidth
        {
            get { return (double)GetValue(PathWidthProperty); }
            set { SetValue(PathWidthProperty, value); }
        }

        /// <summary>
        /// Text margins are two separate doubles rather than one Thickness, so a template must
        /// combine them itself, for example through a converter.
        /// </summary>
        public static readonly DependencyProperty TextMarginLeftProperty =
            DependencyProperty.Register("TextMarginLeft", typeof(double), typeof(CommandToggleButton));

        public double TextMarginLeft
        {
            get { return (double)GetValue(TextMarginLeftProperty); }
            set { SetValue(TextMarginLeftProperty, value); }
        }

        public static readonly DependencyProperty TextMarginRightProperty =
            DependencyProperty.Register("TextMarginRight", typeof(double), typeof(CommandToggleButton));

        public double TextMarginRight
        {
            get { return (double)GetValue(TextMarginRightProperty); }
            set { SetValue(TextMarginRightProperty, value); }
        }

        /// <summary>
        /// SideMargin, like the other Thickness properties, is only stored here; any layout effect
        /// depends on the template.
        /// </summary>
        public static readonly DependencyProperty SideMarginProperty =
            DependencyProperty.Register("SideMargin", typeof(Thickness), typeof(CommandToggleButton));

        public Thickness SideMargin
        {
            get { return (Thickness)GetValue(SideMarginProperty); }
            set { SetValue(SideMarginProperty, value); }
        }

        /// <summary>
        /// A plain flag that defaults to false; only a style trigger or binding that reads it gives
        /// it meaning.
        /// </summary>
        public static readonly DependencyProperty IsAffectedMenuButtonStyleProperty =
            DependencyProperty.Register("IsAffectedMenuButtonStyle", typeof(bool), typeof(CommandToggleButton));

        public bool IsAffectedMenuButtonStyle
        {
            get { return (bool)GetValue(IsAffectedMenuButtonStyleProperty); }
            set { SetValue(IsAffectedMenuButtonStyleProperty, value); }
        }

        /// <summary>
        /// Radio defaults to false and has no callback, so changing it alters nothing in the toggle
        /// logic inherited from ToggleButton.
        /// </summary>
        public static readonly DependencyProperty RadioProperty =
            DependencyProperty.Register("Radio", typeof(bool), typeof(CommandToggleButton));

        public bool Radio
        {
            get { return (bool)GetValue(RadioProperty); }
            set { SetValue(RadioProperty, value); }
        }
    }
}
