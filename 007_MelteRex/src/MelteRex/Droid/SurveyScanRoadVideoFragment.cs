/*
 * Provides the road-video version of the survey scan video tab. Its view is built from the same
 * GlobalData scan data, control and target set as the normal version.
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
    public class SurveyScanRoadVideoFragment : BaseSurveyScanVideoFragment {
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            var view = new SurveyScanRoadVideoView(GlobalData.ScanData,
                                                   GlobalData.TSControl,
                                                   GlobalData.TargetSetData);
            // The base class's SetCallback handles the view before it is returned as the instance.
            return SetCallback(view);
        }
    }
}
