namespace SiteMeasure
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// WPFアクティビティクラス
    /// </summary>
    public abstract class WpfActivity : UserControl, IDroidWindow
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WpfActivity()
        {
            // Each instance gets a fresh 32-character hex id with no hyphens ("N" format).
            Guid = System.Guid.NewGuid().ToString("N");
            Background = Brushes.White;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~WpfActivity()
        {
            // Finalizer path: passes false so overrides must not touch other managed objects here.
            Dispose(false);
        }

        #region IDroidWindow の実装

        /// <summary>
        /// ウィンドウID
        /// </summary>
        public string Guid { get; }

        /// <summary>
        /// ウィンドウタイトル
        /// </summary>
        public string Title
        {
            set; get;
        }

        /// <summary>
        /// Attribute
        /// </summary>
        public IParcelable Attribute
        {
            set; get;
        }

        /// <summary>
        /// オーバーフローメニュー
        /// </summary>
        public virtual IList<PopupMenuItem> OverflowMenus { set; get; }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit dispose keeps Dispose(false) from running
            // a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// アクティビティ開始
        /// </summary>
        /// <param name="activity">アクティビティ</param>
        /// <param name="attribute">Attribute</param>
        async public Task<bool> StartActivity(WpfActivity activity, IParcelable attribute = null)
        {
            return await Device.StartActivity(activity, attribute);
        }

        /// <summary>
        /// Activityの終了
        /// </summary>
        /// <param name="attribute">Attribute</param>
        async public Task<bool> FinishActivity(IParcelable attribute = null)
        {
            // Unlike the fragment version, this always finishes this activity itself.
            return await Device.FinishActivity(this, attribute);
        }

        /// <summary>
        /// Fragment開始
        /// </summary>
        /// <param name="fragment">Fragment</param>
        /// <param name="attribute">Attribute</param>
        async public Task<bool> StartFragment(WpfFragment fragment, IParcelable attribute = null)
        {
            return await Device.StartFragment(fragment, attribute);
        }

        /// <summary>
        /// Fragmentの終了
        /// </summary>
        /// <param name="fragment">Fragment</param>
        /// <param name="attribute">Attribute</param>
        async public Task<bool> FinishFragment(WpfFragment fragment, IParcelable attribute = null)
        {
            return await Device.FinishFragment(fragment, attribute);
        }

        /// <summary>
        /// Alertダイアログの表示
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        async public Task ShowAlertDialog(string message)
        {
            await Device.ShowAlertDialog(message);
        }

        /// <summary>
        /// Alertダイアログの表示
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        /// <param name="positiveText">PositiveButton.Text</param>
        async public Task ShowAlertDialog(string message, string positiveText)
        {
            await Device.ShowAlertDialog(message, positiveText);
        }

        /// <summary>
        /// Confirmダイアログの表示
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        async public Task<bool> ShowConfirmDialog(string message)
        {
            return await Device.ShowConfirmDialog(message);
        }

        /// <summary>
        /// Confirmダイアログの表示
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        /// <param name="positiveText">PositiveButton.Text</param>
        /// <param name="negativeText">NegativeButton.Text</param>
        async public Task<bool> ShowConfirmDialog(string message, string positiveText, string negativeText)
        {
            return await Device.ShowConfirmDialog(message, positiveText, negativeText);
        }

        /// <summary>
        /// Windowsのプログレス表示
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="cancelAction">cancelAction</param>
        public void ShowProgress(string message, Action cancelAction = null)
        {
            // The middle argument is always null from this wrapper.
            Device.ShowProgress(message, null, cancelAction);
        }

        /// <summary>
        /// Windowsのプログレスを閉じる
        /// </summary>
        public static void EndProgress()
        {
            Device.EndProgress();
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// オーバーライド: [OnInitialized]
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            // OnCreate runs before the base call, so subclasses see it before the Initialized
            // event fires.
            OnCreate();

            base.OnInitialized(e);
        }

        /// <summary>
        /// オーバーライド: [OnCreate]
        /// </summary>
        public virtual void OnCreate() { }

        /// <summary>
        /// オーバーライド: [OnDestroyA]
        /// </summary>
        /// <remarks>
        /// 従来のOnDestroyをよびだす
        /// </remarks>
        public virtual void OnDestroyA()
        {
            // Overrides of OnDestroyA that skip the base call also skip OnDestroy.
            OnDestroy();
        }

        /// <summary>
        /// オーバーライド: [OnPause]
        /// </summary>
        public virtual void OnPause() { }

        /// <summary>
        /// オーバーライド: [OnRestart]
        /// </summary>
        public virtual void OnRestart() { }

        /// <summary>
        /// オーバーライド: [OnStop]
        /// </summary>
        public virtual void OnStop() { }

        /// <summary>
        /// オーバーライド: [OnStart]
        /// </summary>
        public virtual void OnStart() { }

        /// <summary>
        /// オーバーライド: [OnResume]
        /// </summary>
        public virtual void OnResume() { }
        #endregion

        /// <summary>
        /// デバッグ用のアクティビティの名称を取得する。
        /// </summary>
        /// <returns>デバッグ用のアクティビティの名称、。</returns>
        protected string GetDebugName()
        {
            if (String.IsNullOrEmpty(Title))
            {
                // Untitled activities are identified by type name plus the per-instance id.
                return GetType().Name + "(" + Guid + ")";
            }
            return Title;
        }

        /// <summary>
        /// オーバーライド: [OnDestroy]
        /// </summary>
        protected virtual void OnDestroy()
        {
        }
    }
}
