using System;
using System.Windows.Forms;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// WPF 対応Activity
    /// </summary>
    public class ActivityWPF 
    {
        /// <summary>
        /// WPF GUI thread必要
        /// </summary>
        /// <remarks>
        ///  プライベートメンバー <see cref="_Dispatcher" /> で保存される。
        /// </remarks>
        /// <param name="input">WPF async　メソッド用</param>
        public ActivityWPF(System.Windows.Threading.Dispatcher input)
        {
            this._Dispatcher = input;
        }

        /// <summary>
        /// UIイベントを起こすに使用するメソッド
        /// </summary>
        /// <param name="action">実行するUIイベント</param>
        public void RunOnUiThread(Action action)
        {
            // A null dispatcher or a null action is ignored without error.
            if (this._Dispatcher != null && action != null)
            {
                // BeginInvoke queues the action and returns at once. Exceptions surface on the UI
                // thread, not on the caller.
                this._Dispatcher.BeginInvoke(action, new object[0]);
            }
        }

        /// <summary>
        /// WPF async　メソッド
        /// </summary>
        private System.Windows.Threading.Dispatcher _Dispatcher;
    }
}
