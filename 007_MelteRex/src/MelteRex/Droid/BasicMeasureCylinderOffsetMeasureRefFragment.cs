/*
 * Takes the reference shot for both cylinder offset types. The view is built with the offset type
 * chosen in the sub menu. On OK, its measurement becomes TSRawData1 of the shared offset logic and
 * the selected raw data's slope distance is emptied. BasicMeasureCylinderSDFragment then opens, so
 * the slope distance step comes before the first cylinder shot.
 */
using System;
using Android.Content;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureCylinderOffsetMeasureRefFragment : BaseMeasureTSFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            BasicMeasureOffsetLogic.OffsetType type = GlobalData.BasicMeasureOffsetLogic.BasicMeasureOffsetType;

            return new ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasureRefView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, type);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasureRefView instance = this.Instance as ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasureRefView;
                if (instance != null)
                {
                    GlobalData.BasicMeasureOffsetLogic.TSRawData1.Copy(instance.TSRawData);

                    // This clears any distance left in the selected raw data from an earlier
                    // measurement before the following steps run.
                    GlobalData.SelectData.TSRawData.SetSlopeDistance(Distance.DataEmpty);

                    this.StartFragmentEx(typeof(MelteRex.Droid.BasicMeasureCylinderSDFragment), null);
                }
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }
    }
}
