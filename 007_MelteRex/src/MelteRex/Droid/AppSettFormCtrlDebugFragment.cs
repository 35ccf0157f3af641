/*
 * Settings screen controller for the form-control debug view. It creates an
 * AppSettFormCtrlDebugView and calls its DoWork on initialization, showing any exception in the
 * error dialog.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// アプリケーション設定(記事フォーム設定デバッグ)ビューコントローラークラス
    /// </summary>
    public class AppSettFormCtrlDebugFragment : BaseInitSettFragment
    {
        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new AppSettFormCtrlDebugView();
        }

        /// <summary>
        /// ビュー初期化処理
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                var instance = Instance as AppSettFormCtrlDebugView;
                // A failed cast yields null and skips DoWork without an error.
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
