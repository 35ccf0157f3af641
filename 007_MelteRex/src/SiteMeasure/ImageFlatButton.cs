/*
 * Adds to FlatButton a Drawable dependency property that holds any FrameworkElement, defaults to
 * null and has no change callback, so showing it is left to whatever template or style binds it.
 */
using System.Windows;

namespace SiteMeasure
{
    /// <summary>
    /// ImageFlatButton.xaml の相互作用ロジック
    /// </summary>
    public class ImageFlatButton : FlatButton
    {
        public static readonly DependencyProperty DrawableProperty = 
            DependencyProperty.Register("Drawable", 
                                        typeof(FrameworkElement), 
                                        typeof(ImageFlatButton),                                        
                                        new FrameworkPropertyMetadata(null, null));

        public FrameworkElement Drawable
        {
            get { return (FrameworkElement)this.GetValue(DrawableProperty); }
            set { this.SetValue(DrawableProperty, value); }
        }
    }
}
