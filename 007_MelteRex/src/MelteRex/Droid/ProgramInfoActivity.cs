/*
 * Hosts the program-information screen: the activity sets its title and starts a fragment that
 * builds its layout from a ProgramAndroidInfoView.
 */
using Android.Content.PM;
using Android.OS;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// プログラム情報画面
    /// </summary>
    public class ProgramInfoActivity : BaseActivity
    {
        public override string ApplicationTitle => "プログラム情報";

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                StartFragment(bundle, typeof(ProgramInfoFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// プログラム情報画面用フラグメントクラス
    /// </summary>
    public class ProgramInfoFragment : BaseDependOnOSFragment
    {
        /// <summary>
        /// Created on the first OnCreateView and reused by later ones.
        /// </summary>
        private ProgramAndroidInfoView Instance { get; set; }

        /// <summary>
        /// Viewを生成する
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // When view creation throws, the error is shown and null is returned.
                if (Instance == null)
                {
                    Instance = new ProgramAndroidInfoView();
                }
                if (Instance != null)
                {
                    return InitializeControls(inflater, container, Instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return null;
        }
    }
}
