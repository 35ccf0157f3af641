/*
 * Sets up the 3D viewer screen for a survey scan from its generated layout, with only the content
 * list button passed to the control setup.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using Android.Widget;

namespace MelteRex.Droid {
    /// <summary>
    /// SurveyScan - 3Dビューア
    /// </summary>
    public partial class SurveyScan3DViewrFragment : BaseCoreFragment {

        public SurveyScan3DViewrFragment() {
            InitializeComponent();
            InitialzeControls(null, null, ContentListButton);
        }
        /// <summary>
        /// Returning null means no separate view instance is created; the content comes from
        /// InitializeComponent.
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            return null;
        }
    }
}
