/*
 * An immutable menu entry whose caption, image and command are set once in the constructor and
 * only read afterwards.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SiteMeasure
{
    public class PopupMenuItem
    {
        public PopupMenuItem(string caption, BitmapFrame image, ICommand action)
        {
            this.Caption = caption;
            this.Image   = image;
            this.Action  = action;
        }

        public string Caption { get; }

        public BitmapFrame Image { get; }

        public ICommand Action { get; }
    }
}
