/*
 * Settings screen controller that creates an AppSettBasicMeasureView and, on initialization, calls
 * the view's parameterless DoWork. Any exception is routed to the unexpected-error dialog.
 */
using System;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// アプリケーション設定(基本（測定）設定)ビューコントローラークラス
    /// </summary>
    public class AppSettBasicMeasureFragment : BaseInitSettFragment
    {
        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new AppSettBasicMeasureView();
        }

        /// <summary>
        /// ビュー初期化処理
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                var instance = Instance as AppSettBasicMeasureView;
                // A failed cast gives null, so initialization is skipped silently rather than
                // throwing.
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
