/*
 * Handles the step between the cylinder reference shot and the first cylinder shot. Its view is
 * built directly on the shared offset logic rather than on the data center. OK is shown on start.
 * The flow moves on to BasicMeasureCylinderOffsetMeasure1Fragment when the view's DoWork returns
 * true; a false result keeps this screen open.
 */
using System;
using Android.Content;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureCylinderSDFragment : BaseFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return new ObveDex.Mobile.App.BasicMeasureCylinderSDView(GlobalData.BasicMeasureOffsetLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                ObveDex.Mobile.App.BasicMeasureCylinderSDView instance = this.Instance as ObveDex.Mobile.App.BasicMeasureCylinderSDView;
                if (instance != null)
                {
                    if (instance.DoWork())
                    {
                        this.StartFragmentEx(typeof(MelteRex.Droid.BasicMeasureCylinderOffsetMeasure1Fragment), null);
                    }
                }
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }
    }
}
