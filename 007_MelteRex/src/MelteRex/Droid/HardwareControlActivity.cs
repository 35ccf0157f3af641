/*
 * Hosts the hardware control screen. On creation it reads the stored connection-style parameter
 * and starts one of two fragments according to the instrument style. On resume and on pause it
 * sets the IsFinish flag of the hardware view, when one exists. Every lifecycle override passes
 * any exception to MesBox.ShowUnexpected instead of letting it escape.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using Resources = ObveDex.Mobile.App.AppResources;

namespace MelteRex.Droid
{
    /// <summary>
    /// Sample
    /// </summary>
    public class HardwareControlActivity : BaseActivity
    {
        /// <summary>
        /// Title. Override
        /// </summary>
        public override string ApplicationTitle
        {
            // The title shown for this activity comes from the utility hardware-settings menu
            // resource.
            get { return AppResources.MainMenu_Utility_HardSett; }
        }

        // Activity

        /// <summary>
        /// OnCreate. Override
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                ConnectInstrumnetStylePrmIO io = new ConnectInstrumnetStylePrmIO();
                // The switch below uses ConnectInstrumnetStyle as it stands after Read has run on
                // this new object.
                io.Read();

                // The ObveDex style starts the Bellerio fragment, and the four other listed styles
                // share the generic hardware fragment. A style not listed in any case starts no
                // fragment here.
                switch (io.ConnectInstrumnetStyle)
                {
                    case ConnectInstrumnetStyle.ObveDex:
                        this.StartFragment(bundle, typeof(HardwareControlBellerioFragment));
                        break;

                    case ConnectInstrumnetStyle.Brimeto:
                    case ConnectInstrumnetStyle.LS_WPF:
                    case ConnectInstrumnetStyle.BrimetoLSR:
                    case ConnectInstrumnetStyle.LaserScanner:
                        this.StartFragment(bundle, typeof(HardwareControlFragment));
                        break;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnResume. Override
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // HardwareView may be null, so IsFinish is set only when a view exists. Resume
                // sets it to true and pause sets it to false.
                if (this.HardwareView != null)
                {
                    this.HardwareView.IsFinish = true;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnPause. Override
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                if (this.HardwareView != null)
                {
                    this.HardwareView.IsFinish = false;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        #region Events

        /// <summary>
        /// OnBrimetoMenuClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnBrimetoMenuClick(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
