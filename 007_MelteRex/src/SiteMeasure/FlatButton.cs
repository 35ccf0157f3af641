/*
 * Extends Button with two dependency properties for a style or template to bind: a
 * PressedBackground brush that defaults to white and a CornerRadius that defaults to zero. Nothing
 * in this class reads either value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SiteMeasure 
{
    /// <summary>
    /// FlatButton.xaml の相互作用ロジック
    /// </summary>
    public class FlatButton : Button
    {
        public static readonly DependencyProperty PressedBackgroundProperty
            = DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(FlatButton),
                                          new FrameworkPropertyMetadata(Brushes.White));

        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }
        
        /// <summary>
        /// Registered on FlatButton, so subclasses such as ImageFlatButton inherit it. The
        /// CornerRadius(0) default gives square corners wherever a template binds it.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty
            = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(FlatButton),
                                          new FrameworkPropertyMetadata(new CornerRadius(0)));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
