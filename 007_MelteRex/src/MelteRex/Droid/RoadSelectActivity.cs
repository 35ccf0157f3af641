/*
 * Hosts the road selection screen. Its title comes from AppResources.MainMenu_Job_RoadSelect, and
 * creation starts RoadSelectFragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路選択画面アクティビティクラス
    /// </summary>
    public class RoadSelectActivity : BaseActivity
    {
        #region "プロパティー"
        /// <summary>
        /// アプリケーションタイトル
        /// </summary>
        public override string ApplicationTitle
        {
            get
            {
                return AppResources.MainMenu_Job_RoadSelect;
            }
        }
        #endregion

        #region "オーバーライド メソッド"
        /// <summary>
        /// この活動が開始されたときに呼び出される
        /// </summary>
        /// <param name="bundle">アクティビティ情報</param>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // Runs after base.OnCreate and passes the incoming bundle on to StartFragment
                // together with the fragment type.
                StartFragment(bundle, typeof(RoadSelectFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
