/*
 * Hosts the observation data menu: it supplies the screen title and, on creation, makes sure
 * GlobalData.DataEditLogic exists before starting DataEditSubMenuFragment.
 */
using System;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 観測データメニューActivity
    /// </summary>
    public class DataEditSubMenuActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションタイトル取得
        /// </summary>
        public override string ApplicationTitle
        {
            get
            {
                return AppResources.MainMenu_Job_ObservationData;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // A fresh start with no bundle always builds and initializes a new DataEditLogic;
                // a restore keeps the existing one unless it is null.
                if (bundle == null || GlobalData.DataEditLogic == null)
                {
                    GlobalData.DataEditLogic = new DataEditLogic(GlobalData.DataCenter);
                    GlobalData.DataEditLogic.Initialize();
                }

                this.StartFragment(bundle, typeof(DataEditSubMenuFragment));
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
