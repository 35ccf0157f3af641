/*
 * Takes the reference shot of the angle offset. On OK, the view's measurement goes into TSRawData1
 * of the shared offset logic, and the slope distance of GlobalData.SelectData.TSRawData is set to
 * Distance.DataEmpty. BasicMeasureAngleOffsetMeasureFragment then opens for the second shot.
 */
using System;
using Android.Content;
using Android.Widget;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureAngleOffsetMeasureRefFragment : BaseMeasureTSFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return new ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureRefView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureRefView instance = this.Instance as ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureRefView;
                if (instance != null)
                {
                    GlobalData.BasicMeasureOffsetLogic.TSRawData1.Copy(instance.TSRawData);

                    // Emptying the distance here means the selected raw data carries no distance
                    // from an earlier measurement until the offset step replaces the whole record.
                    GlobalData.SelectData.TSRawData.SetSlopeDistance(Distance.DataEmpty);

                    this.StartFragment(typeof(MelteRex.Droid.BasicMeasureAngleOffsetMeasureFragment), null);
                }
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }
    }
}
