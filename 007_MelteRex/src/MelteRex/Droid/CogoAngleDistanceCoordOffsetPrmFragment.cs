/*
 * Offset-parameter step of the coordinate-offset flow. When DoWork succeeds, it passes the view's
 * CoordCalc to the shared CogoLogic as COORDINATE_OFFSET. It records
 * CogoAngleDistanceCoordFragment as the back page and opens the generic CogoResultTabFragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class CogoAngleDistanceCoordOffsetPrmFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CogoAngleDistanceCoordOffsetPrmView(GlobalData.CogoAngleDistanceLogic);
        }

        #region AndroidLifeCycle
        public override void OnStart() {
            try {
                base.OnStart();

                VisibleButtonOK = true;
            }
            catch(Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        protected override void OnButtonOKClick(object sender, EventArgs e) {
            try {
                base.OnButtonOKClick(sender, e);
                var view = Instance as CogoAngleDistanceCoordOffsetPrmView;
                if (view != null && view.DoWork()) {
                    // Both CogoLogic assignments run before StartFragmentEx, so the result and
                    // back page are already in place when the result tabs open.
                    GlobalData.CogoLogic.SetCoordCalc(view.CoordCalc, CogoLogic.CogoType.COORDINATE_OFFSET);
                    GlobalData.CogoLogic.BackPageType = typeof(CogoAngleDistanceCoordFragment);
                    StartFragmentEx(typeof(CogoResultTabFragment), (Action)null);
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
