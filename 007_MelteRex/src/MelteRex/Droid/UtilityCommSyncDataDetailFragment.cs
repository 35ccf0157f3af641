/*
 * Sync data detail screen whose view works on GlobalData.TSControl. At start it shows OK and sets
 * the back-key mode to None; pressing OK ends the module through FinishModule.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

using MesBox = ObveDex.Mobile.Common.MesBox;

namespace MelteRex.Droid
{
    public class UtilityCommSyncDataDetailFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new UtilityCommSyncDataDetailView(GlobalData.TSControl);
        }
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                // The back-key mode is set after base.OnStart, so this value overrides whatever
                // the base start applied.
                BackKeyMode = BackKeyType.None;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // OK does not finish only this fragment; it calls FinishModule.
                FinishModule();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
