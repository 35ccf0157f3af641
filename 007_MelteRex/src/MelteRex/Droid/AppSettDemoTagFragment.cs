/*
 * Tab host for the demo settings. After base.OnCreate it registers two tabs: the demo view and the
 * form-control debug view. Each tab is captioned with its view class's TabName.
 */
using System;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// アプリケーション設定(デモ)タブビューコントローラークラス
    /// </summary>
    public class AppSettDemoTagFragment : BaseTabFragment
    {
        /// <summary>
        /// Activity 生成時イベント
        /// </summary>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // アプリケーション設定(デモ)
                var tabContent1 = new TabContent(typeof(AppSettDemoFragment), AppSettDemoView.TabName);

                // アプリケーション設定(フォーム制御デバッグ)
                var tabContent2 = new TabContent(typeof(AppSettFormCtrlDebugFragment), AppSettFormCtrlDebugView.TabName);

                // Entries are appended in Add order, demo first and debug second. If creating
                // either TabContent throws, neither is added, because both Adds come last.
                this.TabContentList.Add(tabContent1);
                this.TabContentList.Add(tabContent2);
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }
    }
}
