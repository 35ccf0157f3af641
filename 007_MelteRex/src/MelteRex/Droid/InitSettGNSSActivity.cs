/*
 * Activity for the GNSS initial settings. It shows the common utility settings title and, after
 * the base activity setup, starts InitSettGNSSTabFragment, whose four tabs hold the coordinate,
 * display, record and model screens. Any exception during creation is shown through
 * MesBox.ShowUnexpected instead of escaping OnCreate.
 */
namespace MelteRex.Droid
{
    using System;
    using Android.OS;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    
    /// <summary>
    /// ユーティリティ　初期設定（GNSS）アクティビティ (クラス) 
    /// </summary>
	public class InitSettGNSSActivity : BaseActivity
    {
        /// <summary>
        /// タイトル文字列プロパティ
        /// </summary>
        public override string ApplicationTitle
        {
            get
            {
                return AppResources.MainMenu_Utility_InitSett;
            }
        }

        /// <summary>
        /// アクティビティの初回起動時の処理を実行します。
        /// </summary>
        /// <param name="bundle">アクティビティを再初期化させるのに必要なデータが格納されているオブジェクト</param>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                this.StartFragment(bundle, typeof(InitSettGNSSTabFragment));
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
