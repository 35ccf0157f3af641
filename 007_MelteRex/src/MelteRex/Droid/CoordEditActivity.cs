/*
 * Hosts coordinate editing: it supplies the title shown for the screen and, on creation, starts
 * CoordEditTabFragment with the saved bundle. Any exception during creation is shown in an
 * unexpected-error box instead of propagating.
 */
using System;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標編集Activity
    /// </summary>
    public class CoordEditActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションタイトル取得
        /// </summary>
        public override string ApplicationTitle
        {
            get
            {
                return AppResources.MainMenu_Job_Coordinate;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                this.StartFragment(bundle, typeof(CoordEditTabFragment));
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
