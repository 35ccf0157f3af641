/*
 * Provides the normal-video version of the survey scan video tab. Its view is built from the
 * shared scan data, control and target set held in GlobalData.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using Android.Widget;
using Android.Runtime;
using Android.App;

namespace MelteRex.Droid {
    /// <summary>
    /// SurveyScan - Videoタブ
    /// </summary>
    public class SurveyScanNormalVideoFragment : BaseSurveyScanVideoFragment {
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            var view = new SurveyScanNromalVideoView(GlobalData.ScanData,
                                                     GlobalData.TSControl,
                                                     GlobalData.TargetSetData);
            // The view goes through the base class's SetCallback, and that result becomes the
            // fragment's instance.
            return SetCallback(view);
        }
    }
}
