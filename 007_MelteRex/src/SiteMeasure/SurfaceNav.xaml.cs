/*
 * Shows a navigation indicator whose three colors follow Type. The constructor makes the control
 * its own MainCanvas DataContext, so canvas bindings read NavKiri, NavMori and NavOK, each of
 * which returns its active color for one Type value and the inactive color otherwise. Setting Type
 * stores _type and raises PropertyChanged for those three names so the bindings refresh. The
 * colors are copied from SurfaceMeasureData's ARGB values on each read.
 */
using ObveDex.Mobile.App;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SiteMeasure
{
    /// <summary>
    /// SurfaceNav.xaml の相互作用ロジック
    /// </summary>
    public partial class SurfaceNav : Viewbox , INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for Type, starting at OK like TypeProperty's default.
        /// </summary>
        public SurfaceNavType _type = SurfaceNavType.OK;

        public SurfaceNav()
        {
            InitializeComponent();
            MainCanvas.DataContext = this;
        }

        /// <summary>
        /// Registered with default OK and two-way binding by default.
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type",
                                         typeof(SurfaceNavType),
                                         typeof(SurfaceNav),
                                         new FrameworkPropertyMetadata(SurfaceNavType.OK,
                                                                       FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public event PropertyChangedEventHandler PropertyChanged;

        public SurfaceNavType Type
        {
            get { return _type; }
            set
            {
                _type = value;

                // 関数型のBindingはPropertyChangedが効かないのでその対策
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NavKiri"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NavMori"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NavOK"));
            }
        }

        /// <summary>
        /// Builds a new Color from the A, R, G and B components on every get, so the result
        /// reflects SurfaceMeasureData at the moment of reading.
        /// </summary>
        public Color NavKiriColor
        {
            get
            {
                return Color.FromArgb(SurfaceMeasureData.NavKiriColor.A,SurfaceMeasureData.NavKiriColor.R, SurfaceMeasureData.NavKiriColor.G, SurfaceMeasureData.NavKiriColor.B);
            }
        }

        public Color NavMoriColor
        {
            get
            {
                return Color.FromArgb(SurfaceMeasureData.NavMoriColor.A, SurfaceMeasureData.NavMoriColor.R, SurfaceMeasureData.NavMoriColor.G, SurfaceMeasureData.NavMoriColor.B);
            }
        }

        public Color NavOKColor
        {
            get
            {
                return Color.FromArgb(SurfaceMeasureData.NavOKColor.A, SurfaceMeasureData.NavOKColor.R, SurfaceMeasureData.NavOKColor.G, SurfaceMeasureData.NavOKColor.B);
            }
        }

        public Color NavInactiveColor
        {
            get
            {
                return Color.FromArgb(SurfaceMeasureData.NavInactiveColor.A, SurfaceMeasureData.NavInactiveColor.R, SurfaceMeasureData.NavInactiveColor.G, SurfaceMeasureData.NavInactiveColor.B);
            }
        }

        /// <summary>
        /// Only KiriAppeal yields the Kiri color; Kiri itself, like every other value, shows
        /// inactive.
        /// </summary>
        public Color NavKiri
        {
            get
            {
                switch (Type)
                {
                    case SurfaceNavType.KiriAppeal:
                        return NavKiriColor;
                    case SurfaceNavType.Kiri:
                    case SurfaceNavType.Mori:
                    case SurfaceNavType.OK:
                    default:
                        return NavInactiveColor;
                }
            }
        }

        public Color NavMori
        {
            get
            {
                switch (Type)
                {
                    case SurfaceNavType.MoriAppeal:
                        return NavMoriColor;
                    case SurfaceNavType.Kiri:
                    case SurfaceNavType.Mori:
                    case SurfaceNavType.OK:
                    default:
                        return NavInactiveColor;
                }
            }
        }

        /// <summary>
        /// Example: Type MoriAppeal gives NavKiri inactive, NavMori the Mori color and NavOK
        /// inactive; only OK lights this one.
        /// </summary>
        public Color NavOK
        {
            get
            {
                switch (Type)
                {
                    case SurfaceNavType.OK:
                        return NavOKColor;

                    case SurfaceNavType.KiriAppeal:
                    case SurfaceNavType.Kiri:
                    case SurfaceNavType.Mori:
                    case SurfaceNavType.MoriAppeal:
                    default:
                        return NavInactiveColor;
                }
            }
        }
    }
}
