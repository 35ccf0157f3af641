/*
 * Finishes a manually entered offset measurement. On OK, the view runs DoWork on its input. The
 * view's raw data and then this fragment's target height are written into
 * GlobalData.SelectData.TSRawData, and the save type sub menu opens.
 */
using System;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureOffsetManualMeasureFragment : ManualMeasureFragment
    {
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                ManualMeasureView instance = this.Instance as ManualMeasureView;
                if (instance != null)
                {
                    instance.DoWork();

                    GlobalData.SelectData.TSRawData.Copy(instance.TSRawData);

                    GlobalData.SelectData.TSRawData.SetTargetHeight(this.TargetHeight);

                    this.StartFragment(typeof(MelteRex.Droid.SurveyBasicMeasureSaveRawDataSaveTypeSubMenuFragment), null);
                }
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }

        }
    }
}
