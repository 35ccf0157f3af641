/*
 * Settings screen controller that creates an AppSettAutoFocusView. On initialization it passes the
 * shared GlobalData.TSControl into the view's DoWork and then stores the view's TSControl back
 * into GlobalData. Any exception during this exchange is shown in the unexpected-error dialog
 * instead of propagating.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// アプリケーション設定(オートフォーカス)ビューコントローラークラス
    /// </summary>
    public class AppSettAutoFocusFragment : BaseInitSettFragment
    {
        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new AppSettAutoFocusView();
        }

        /// <summary>
        /// ビュー初期化処理
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // The as cast gives null when Instance is some other view type, and in that case
                // nothing is initialized.
                var instance = Instance as AppSettAutoFocusView;
                if (instance != null)
                {
                    // ビューの初期化
                    instance.DoWork(GlobalData.TSControl);
                    // The write-back comes after DoWork, so GlobalData.TSControl ends up holding
                    // whatever the view has after its initialization. It is skipped whenever the
                    // cast fails.
                    GlobalData.TSControl = instance.TSControl;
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
