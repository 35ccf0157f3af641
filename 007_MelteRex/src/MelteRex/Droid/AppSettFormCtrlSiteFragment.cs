/*
 * Settings screen controller for the form-control site settings. It creates an
 * AppSettFormCtrlSiteView and runs its DoWork on initialization, reporting any exception in the
 * error dialog.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// アプリケーション設定（記事・フォーム設定  サイト）ビューコントローラークラス
    /// </summary>
    public class AppSettFormCtrlSiteFragment : BaseInitSettFragment
    {
        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new AppSettFormCtrlSiteView();
        }

        /// <summary>
        /// ビュー初期化処理
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                var instance = Instance as AppSettFormCtrlSiteView;
                // A null cast result skips initialization silently.
                if (instance != null)
                {
                    // ビューの初期化
                    instance.DoWork();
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
