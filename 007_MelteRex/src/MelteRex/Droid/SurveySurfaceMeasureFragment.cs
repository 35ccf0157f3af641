/*
 * Creates the surface survey view and wires its measure-and-record event to the OK-click handler.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
namespace MelteRex.Droid
{
    internal class SurveySurfaceMeasureFragment : BaseSurveySurfaceMeasureFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The shared surface data is replaced each time a view is created, and
            // SurveySurfaceActivity clears it on destroy.
            GlobalData.SurfaceMeasureData = new SurfaceMeasureData(dataCenter);
            var instance = new SurveySurfaceMeasureView(GlobalData.SurfaceMeasureData, dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
            instance.MeasureAndRecord += OnButtonOKClick;
            return instance;
        }
    }
}
