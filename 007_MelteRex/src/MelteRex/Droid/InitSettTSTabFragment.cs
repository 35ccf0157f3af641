/*
 * Builds the TS initial settings tab screen and its sub-screens. Seven tabs are registered in
 * order: horizontal angle, correction, coordinate, display, TS record, TS model and TS ranging.
 * Each sub-screen follows BaseInitSettFragment: OnCreateInstance makes the view, and OnDoWork
 * casts Instance to it and calls DoWork. The correction screen also has a startup mode, entered
 * when the fragment was started with parcelable extra data. In that mode it disables the back key
 * and shows an OK button; on OK it saves, closes itself and opens station setup. The ranging
 * screen rereads the global target settings after saving.
 */
namespace MelteRex.Droid
{
    using System;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　初期設定（TS） 画面 (クラス) 
    /// </summary>
    public class InitSettTSTabFragment : BaseTabFragment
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
                var tabContent1 = new TabContent(typeof(InitSettAngleTSFragment), InitSettAngleTSView.TabName);
                var tabContent2 = new TabContent(typeof(InitSettCorrectionTSFragment), InitSettCorrectionTSView.TabName);
                // The coordinate and display tabs reuse the fragments from the GNSS list; the
                // other five are TS-specific.
                var tabContent3 = new TabContent(typeof(InitSettCoordFragment), InitSettCoordView.TabName);
                var tabContent4 = new TabContent(typeof(InitSettDisplayFragment), InitSettDisplayView.TabName);
                // The TS record, model and ranging fragments pass true to views that the GNSS
                // fragments build with false.
                var tabContent5 = new TabContent(typeof(InitSettRecordTSFragment), InitSettRecordView.TabName);
                var tabContent6 = new TabContent(typeof(InitSettModelTSFragment), InitSettModelView.TabName);
                var tabContent7 = new TabContent(typeof(InitSettRangingTSFragment), InitSettRangingView.TabName);
                this.TabContentList.Add(tabContent1);
                this.TabContentList.Add(tabContent2);
                this.TabContentList.Add(tabContent3);
                this.TabContentList.Add(tabContent4);
                this.TabContentList.Add(tabContent5);
                this.TabContentList.Add(tabContent6);
                this.TabContentList.Add(tabContent7);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 初期設定　水平角　画面 (クラス) 
    /// </summary>
    public class InitSettAngleTSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The angle view is built without the shared data or the TS control.
            return new InitSettAngleTSView();
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // A null cast, when the view does not exist yet, skips the save without raising an
                // error.
                InitSettAngleTSView target = this.Instance as InitSettAngleTSView;
                if (target != null)
                {
                    target.DoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 初期設定　補正　画面 (クラス) 
    /// </summary>
    public class InitSettCorrectionTSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The correction view gets both the shared data and the global TS control object held
            // in GlobalData.
            return new InitSettCorrectionTSView(dataCenter, GlobalData.TSControl);
        }

        /// <summary>
        /// アプリ起動中フラグ
        /// </summary>
        private bool IsStartingApp { get; set; }

        /// <summary>
        /// Intent でネットワーク設定情報を受信し保存する処理
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                // The base handler runs first. A non-null result from GetParcelableExtra is what
                // switches this screen into startup mode.
                this.ParcelableData = this.GetParcelableExtra();
                if (this.ParcelableData != null)
                {
                    // 画面の戻るキー無効化
                    this.BackKeyMode = BackKeyType.None;
                    // OnStart reads this flag to show OK, and OnButtonOKClick reads it to decide
                    // whether to go on to station setup. Nothing in this class sets it back to
                    // false.
                    this.IsStartingApp = true;
                }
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

                // OK ボタン
                if (this.IsStartingApp)
                {
                    // Outside startup mode, this method leaves the OK button as the base class set
                    // it.
                    this.VisibleButtonOK = true;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                InitSettCorrectionTSView target = this.Instance as InitSettCorrectionTSView;
                if (target != null)
                {
                    target.DoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OK ボタンクリック時の処理（オーバーライド用）
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント データを格納しているクラス</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // Saves at once through OnDoWork; the base class calls OnDoWork again when the
                // fragment is destroyed.
                this.OnDoWork();
                if (this.IsStartingApp)
                {
                    // Fragment を閉じる
                    this.FinishModule(null);
                    // The module is closed first and station setup is then started from the parent
                    // activity. Outside startup mode, OK only saves.
                    this.ActivityParents.StartActivity(typeof(StationSetupActivity));
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

    }

    /// <summary>
    /// 初期設定　モデル　画面 (クラス) 
    /// </summary>
    public class InitSettModelTSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // true selects the TS form of the model view that the GNSS model fragment builds with
            // false.
            return new InitSettModelView(dataCenter, true);
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                InitSettModelView target = this.Instance as InitSettModelView;
                if (target != null)
                {
                    target.DoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 初期設定　測距　(TS) 画面 (クラス) 
    /// </summary>
    public class InitSettRangingTSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new InitSettRangingView(true);
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                InitSettRangingView target = this.Instance as InitSettRangingView;
                if (target != null)
                {
                    target.DoWork();
                    // Runs only after DoWork returns without throwing, and then
                    // GlobalData.TargetSetData is refreshed from TargetSetReg.ReadCurrent. If
                    // DoWork fails, the global copy is not reread.
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 初期設定　記録　(TS) 画面 (クラス) 
    /// </summary>
    public class InitSettRecordTSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // true selects the TS form of the record view shared with InitSettRecordGNSSFragment.
            return new InitSettRecordView(true);
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                InitSettRecordView target = this.Instance as InitSettRecordView;
                if (target != null)
                {
                    target.DoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
