/*
 * Code-behind for a 3D view that, after loading its XAML, points the dome, rectangle and ring
 * plots at the 3D viewer's viewport so they draw into it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ProjectSally.Controls;
using SharpDX;
using SharpDX.Direct3D11;
using Vector3 = SharpDX.Vector3;
using Color4 = SharpDX.Color;

namespace ProjectSally.View
{
    /// <summary>
    /// VisionView.xaml の相互作用ロジック
    /// </summary>
    public partial class VisionView : BaseView
    {
        public VisionView()
        {
            InitializeComponent();

            DomePlot.Viewport = Viewer3D.Viewport;
            RectanglePlot.Viewport = Viewer3D.Viewport;
            RingPlot.Viewport = Viewer3D.Viewport;
        }

        /// <summary>
        /// Cancels the viewer's pending width-and-height wait, and does nothing when Viewer3D is
        /// null.
        /// </summary>
        public void CancelViewer3DSizeWait()
        {
            Viewer3D?.CancelGetWidhHeightAsync();
        }
    }
}
