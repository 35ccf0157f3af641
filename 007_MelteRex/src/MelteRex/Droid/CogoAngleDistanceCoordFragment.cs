/*
 * Input screen for the coordinate-offset branch of angle-distance; its view works on
 * GlobalData.CogoAngleDistanceLogic. Like the angle screen, it attaches view events in OnResume
 * and detaches them in OnStop. OK runs DoWork and, on success, moves on to
 * CogoAngleDistanceCoordOffsetPrmFragment, which hands the calculation to CogoLogic.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class CogoAngleDistanceCoordFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CogoAngleDistanceCoordView(GlobalData.CogoAngleDistanceLogic);
        }

        #region AndroidLifeCycle
        public override void OnStart() {
            try {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                var view = Instance as CogoAngleDistanceCoordView;
                if (view != null) {
                    // Kept paired with UnSetEvent in OnStop, since each resume attaches again.
                    view.SetEvent();
                    ReinitializeControls(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStop()
        {
            try
            {
                base.OnStop();
                var view = Instance as CogoAngleDistanceCoordView;
                if (view != null) {
                    view.UnSetEvent();
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        protected override void OnButtonOKClick(object sender, EventArgs e) {
            try {
                base.OnButtonOKClick(sender, e);
                var view = Instance as CogoAngleDistanceCoordView;
                // Unlike the angle screen, this step does not set the Cogo type. The next fragment
                // sets it along with the coordinate result.
                if (view != null && view.DoWork()) {
                    StartFragmentEx(typeof(CogoAngleDistanceCoordOffsetPrmFragment), (Action)null);
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
