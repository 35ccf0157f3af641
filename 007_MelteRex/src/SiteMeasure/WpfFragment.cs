namespace SiteMeasure
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// WPFフラグメントクラス
    /// </summary>
    public abstract class WpfFragment : UserControl, IDroidWindow
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WpfFragment()
        {
            // Each instance gets a fresh 32-character hex id with no hyphens ("N" format), used as
            // the window id and in the debug name.
            Guid = System.Guid.NewGuid().ToString("N");
            Background = Brushes.White;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~WpfFragment()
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
            get;
            set;
        }

        /// <summary>
        /// Attribute
        /// </summary>
        public IParcelable Attribute
        {
            get;
            set;
        }

        /// <summary>
        /// オーバーフローメニュー
        /// </summary>
        public virtual IList<PopupMenuItem> OverflowMenus
        {
            get;
            set;
        }

        /// <summary>
        /// タブフラグメント
        /// </summary>
        public IDroidWindow Parent
        {
            set; get;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization after an explicit dispose keeps Dispose(false) from running
            // a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// (Dispose)
        /// </summary>
        protected virtual void Dispose(bool disposing)          { }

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
            // Only a fragment whose Parent is a WpfActivity can finish it; a tab parent or no
            // parent returns false.
            var activity = Parent as WpfActivity;
            if (activity == null)
            {
                return false;
            }
            return await Device.FinishActivity(activity, attribute);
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
        /// <param name="attribute">Attribute</param>
        async public Task<bool> FinishFragment(IParcelable attribute = null)
        {
            // A fragment hosted inside a tab finishes its tab container, not itself, so the whole
            // tabbed page leaves the stack.
            var fragment = (Parent is WpfTabFragment) ? (WpfFragment)Parent : this;
            bool isActivity;
            // When the fragment is the top one of its activity, the activity is finished instead,
            // and the attribute is not passed on.
            var activity = Device.IsTopFragment(fragment, out isActivity);
            if (isActivity)
            {
                return await Device.FinishActivity(activity, null);
            }
            return await Device.FinishFragment(fragment, attribute);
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
        public virtual void OnCreate()
        {
        }

        /// <summary>
        /// オーバーライド: [OnDestroy]
        /// </summary>
        /// <remarks>
        /// ライフサイクル対象外
        /// </remarks>
        public virtual void OnDestroy()
        {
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
        public virtual void OnStop()    { }

        /// <summary>
        /// オーバーライド: [OnStart]
        /// </summary>
        public virtual void OnStart()   { }

        /// <summary>
        /// オーバーライド: [OnResume]
        /// </summary>
        public virtual void OnResume()  { }

        /// <summary>
        /// オーバーライド: [OnResumed]
        /// </summary>
        public virtual void OnResumed()  { }
        #endregion

        /// <summary>
        /// デバッグ用のフラグメントの名称を取得する。
        /// </summary>
        /// <returns>デバッグ用のフラグメントの名称、。</returns>
        protected string GetDebugName()
        {
            if (System.String.IsNullOrEmpty(Title))
            {
                // Untitled fragments are identified by type name plus the per-instance id, e.g.
                // "MyFragment(3f2a...)".
                return GetType().Name + "(" + Guid + ")";
            }
            return Title;
        }

        /// <summary>
        /// OnCreateView処理
        /// </summary>
        /// <param name="activity">ParentActivity</param>
        /// <param name="parcelable">Attribute</param>
        /// <param name="requestCode">リクエストコード</param>
        public virtual void OnCreateView(WpfActivity activity, IParcelable parcelable, int requestCode)
        {
            // Attribute is always replaced, even with null.
            Attribute = parcelable;
            // A negative request code leaves the previous RequestCode in place.
            if (requestCode >= 0)
            {
                RequestCode = requestCode;
            }
        }

        /// <summary>
        /// ビュー生成後処理
        /// </summary>
        public virtual void OnCreateView2()
        {
        }

        /// <summary>
        /// OnActivityResult処理
        /// </summary>
        /// <remarks>
        /// 初回のOnStart()後に、ライフサイクルを実施。
        /// [OnCreate] => [OnStart] => [OnActivityResult] => [OnCreateView] => [OnResume] の順序を保証する。
        /// </remarks>
        public virtual void OnActivityResult()
        {
        }

        /// <summary>
        /// Fragment that receives this fragment's result, paired with TargetRequestCode.
        /// </summary>
        public WpfFragment TargetFragment
        {
            get;
            set;
        }

        public int RequestCode
        {
            get;
            private set;
        }

        public int TargetRequestCode
        {
            get;
            private set;
        }

        /// <summary>
        /// TargetRequestCode has a private setter, so this is the only way to set it from outside.
        /// </summary>
        public void SetTargetRequestCode(int requestCode)
        {
            TargetRequestCode = requestCode;
        }

        public virtual void OnHideOptionMenu()
        {
        }

        public virtual void InvalidateOptionsMenu()
        {
        }

        public bool IsActive
        {
            // Reports the device-wide active state, not anything specific to this fragment.
            get { return Device.GetIsActivate();}
        }
    }
}
