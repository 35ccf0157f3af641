/*
 * Road-based coordinate entry. It creates a CoordInputRoadView, shows the OK button after base
 * start-up, and closes the fragment only when the view's DoWork reports success. No extra is
 * returned on finishing.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Cad.CadControl;

namespace MelteRex.Droid
{
    public class CoordInputRoadFragment : BaseCoordInputFragment
    {
        /// <summary>
        /// OnCreateInstance.
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordInputRoadView(dataCenter);
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Set after base.OnStart, which sets the record caption in BaseCoordInputFragment.
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ButtonOKClick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var instance = this.Instance as CoordInputRoadView;
                // A false DoWork result keeps the screen open.
                if (instance != null && instance.DoWork())
                {
                    FinishFragment();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
