/*
 * Shows the GNSS serial-port settings under the initial-settings base screen. OnDoWork forwards to
 * the view's DoWork, discards its result and shows any exception in a message box.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class HardwareControlGNSSSerialPrmFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new HardwareControlGNSSSerialPrmView();
        }

        public override void OnDoWork()
        {
            try
            {
                if (Instance is HardwareControlGNSSSerialPrmView instance)
                {
                    instance.DoWork();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
