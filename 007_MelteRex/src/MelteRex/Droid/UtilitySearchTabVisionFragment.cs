/*
 * Vision tab screen for the search utility, with two tabs: search first and joystick second. On
 * the first start after creation it selects tab 0, the search tab, and later starts leave the
 * current tab alone.
 */
namespace MelteRex.Droid
{
    using System;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　サーチ(LOCK)-Vision タブ画面 (クラス) 
    /// </summary>
    public class UtilitySearchTabVisionFragment : BaseTabVisionFragment
    {
        /// <summary>
        /// アクティビティの初回起動時の処理を実行します。
        /// </summary>
        /// <param name="savedInstanceState">アクティビティを再初期化させるのに必要なデータが格納されているオブジェクト</param>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // タブの設定
                var content1 = new TabContent(typeof(UtilitySearchFragment), UtilitySearchView.TabName);
                var content2 = new TabContent(typeof(UtilityJoystickFragment), UtilityJoystickView.TabName);
                // Index 0 is the search tab because it is added first.
                this.TabContentList.Add(content1);
                this.TabContentList.Add(content2);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Fragment の開始処理を実行します。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // _isFirst starts true and is cleared after the first selection, so later OnStart
                // calls do not force the search tab again.
                if (this._isFirst)
                {
                    this.CurrentTab = 0;
                    this._isFirst = false;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// サーチ 情報タブ（初期化中フラグ）
        /// </summary>
        private bool _isFirst = true;
    }
}
