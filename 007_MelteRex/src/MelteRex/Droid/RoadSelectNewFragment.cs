/*
 * Creates a new road from the entry form and reports success back to the road list. The OK button
 * is always shown. A successful Create finishes this fragment with ParcelableData.Int set to 1024,
 * the value that RoadSelectFragment's OnActivityResult checks before it reloads its list.
 */
using Android.Content.PM;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;

namespace MelteRex.Droid
{
    public class RoadSelectNewFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new RoadSelectNewView();
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try {
                base.OnButtonOKClick(sender, e);

                RoadSelectNewView view = this.Instance as RoadSelectNewView;
                if(view != null) {
                    // When Create returns false, the fragment stays open and no result is sent.
                    if (view.Create(GlobalData.DataCenter)) {
                        ParcelableData resultVal = new ParcelableData();
                        resultVal.Int = 1024;

                        this.Finish(resultVal);
                    }            
                }
            }catch(Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
