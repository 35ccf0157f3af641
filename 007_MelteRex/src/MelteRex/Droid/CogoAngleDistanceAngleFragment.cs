/*
 * Input screen for the angle-distance calculation; its view works on
 * GlobalData.CogoAngleDistanceLogic. View events are attached in OnResume and detached in OnStop,
 * so each visible period has one attach and one detach. OK runs the view's DoWork. On success it
 * marks the shared CogoLogic as ANGLE_DISTANCE and opens CogoAngleDistanceAngleResultTabFragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class CogoAngleDistanceAngleFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CogoAngleDistanceAngleView(GlobalData.CogoAngleDistanceLogic);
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
                var view = Instance as CogoAngleDistanceAngleView;
                if (view != null) {
                    // Must stay paired with UnSetEvent in OnStop, because SetEvent runs again on
                    // each resume. ReinitializeControls follows so the controls reflect the view
                    // again.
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
                var view = Instance as CogoAngleDistanceAngleView;
                if (view != null) {
                    // Detaches what OnResume attached. If Instance is not this view type, nothing
                    // is detached.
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
                var view = Instance as CogoAngleDistanceAngleView;
                if (view != null && view.DoWork()) {
                    // Set only after DoWork succeeds. A false result leaves both the type and the
                    // current screen unchanged.
                    GlobalData.CogoLogic.CogoLogicType = CogoLogic.CogoType.ANGLE_DISTANCE;
                    StartFragmentEx(typeof(CogoAngleDistanceAngleResultTabFragment), (Action)null);
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
