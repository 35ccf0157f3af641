/*
 * Tab host for the form settings. It always registers five tabs: limit 1, limit 2, slope length,
 * record and site. A sixth debug tab is added only when DebugPrmIO reports IsDebug after Read. The
 * record tab takes its caption from AppResources.CommonCaption_Record rather than from a view's
 * TabName.
 */
using System;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// アプリケーション設定（記事フォーム設定）ビューコントローラークラス
    /// </summary>
    public class AppSettFormCtrlFragment : BaseTabFragment
    {
        /// <summary>
        /// Activity 生成時イベント
        /// </summary>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // アプリケーション設定(制限値1)
                var tabContent1 = new TabContent(typeof(AppSettFormCtrlLimit1Fragment), AppSettFormCtrlLimit1View.TabName);

                // アプリケーション設定(制限値2)
                var tabContent2 = new TabContent(typeof(AppSettFormCtrlLimit2Fragment), AppSettFormCtrlLimit2View.TabName);

                // アプリケーション設定(斜距離)
                var tabContent3 = new TabContent(typeof(AppSettFormCtrlSlopeLengthFragment), AppSettFormCtrlSlopeLengthView.TabName);

                // アプリケーション設定(記録)
                var tabContent4 = new TabContent(typeof(AppSettFormCtrlRecordFragment), AppResources.CommonCaption_Record);

                // アプリケーション設定(サイト)
                var tabContent5 = new TabContent(typeof(AppSettFormCtrlSiteFragment), AppSettFormCtrlSiteView.TabName);

                // アプリケーション設定(フォーム制御デバッグ)
                TabContent tabContent6 = null;
                // The debug settings are read each time OnCreate runs. If Read throws, no tab is
                // added at all, because every Add comes after this point.
                var debugPrmIO = new DebugPrmIO();
                debugPrmIO.Read();
                // When IsDebug is false, tabContent6 stays null.
                if (debugPrmIO.IsDebug)
                {
                    tabContent6 = new TabContent(typeof(AppSettFormCtrlDebugFragment), AppSettFormCtrlDebugView.TabName);
                }

                this.TabContentList.Add(tabContent1);
                this.TabContentList.Add(tabContent2);
                this.TabContentList.Add(tabContent3);
                this.TabContentList.Add(tabContent4);
                this.TabContentList.Add(tabContent5);
                // This null check keeps a null entry out of TabContentList, which ends up with
                // five tabs or, in debug, six.
                if (tabContent6 != null)
                {
                    this.TabContentList.Add(tabContent6);
                }
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }
    }
}
