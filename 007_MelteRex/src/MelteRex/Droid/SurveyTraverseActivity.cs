/*
 * Hosts the traverse survey screens. On creation it builds the TraverseData that every traverse
 * fragment reads from GlobalData.SurveyTranverseLogic, using the selected raw data at
 * JPGradeType.Grade1. It then forces angle updates on and opens the parameter-check tab fragment.
 * On destroy it clears the force flag again.
 */
using System;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Communications.TSControl;

namespace MelteRex.Droid
{
    /// <summary>
    /// 観測
    /// </summary>
    public class SurveyTraverseActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションタイトルの取得
        /// </summary>
        public override string ApplicationTitle
        {
            get { return AppResources.MainMenu_Survey_Tsuikai; }
        }

        /// <summary>
        /// OnCreateのオーバーライド
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // This must run before StartFragment, because each traverse fragment's
                // OnCreateInstance reads this shared logic object.
                GlobalData.SurveyTranverseLogic = new TraverseData(GlobalData.DataCenter, GlobalData.SelectData.TraverseTSRawData, JPGradeType.Grade1);
                // The static force flag is set for the whole life of this activity and paired with
                // the reset in OnDestroy.
                TSControl.AngleUpdateEnabledForce = true;
                this.StartFragment(bundle, typeof(SurveyTraverseConformPrmTabFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                // The flag is cleared after the base teardown, so fragments shut down by
                // base.OnDestroy still see it set.
                TSControl.AngleUpdateEnabledForce = false;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
