/*
 * Activity for the bubble level utility screen, titled with a fixed string, that hosts
 * UtilityBubbleFragment and shows any startup error instead of throwing it.
 */
using Android.Content.PM;
using Android.OS;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid {
    /// <summary>
    /// 気泡管画面
    /// </summary>
    public class UtilityBubbleActivity : BaseActivity {
        #region public var
        public override string ApplicationTitle {
            get { return "気泡管"; }
        }
        #endregion

        #region protected var
        protected override void OnCreate(Bundle bundle) {
            try {
                base.OnCreate(bundle);
                // Passes the saved state bundle on together with the fragment type.
                StartFragment(bundle, typeof(UtilityBubbleFragment));
            }
            catch (Exception exp) {
                MesBox.ShowUnexpected(exp);
            }
        }
        #endregion
    } //End of class UtilityBubbleActivity
} //End of namespace MelteRex.Droid
