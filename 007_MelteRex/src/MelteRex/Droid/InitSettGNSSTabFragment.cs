/*
 * Builds the GNSS initial settings tab screen and the GNSS settings sub-screens. The tab fragment
 * registers four tabs in this order: coordinate, display, GNSS record and GNSS model. Each
 * sub-screen inherits from BaseInitSettFragment and creates its view in OnCreateInstance. In
 * OnDoWork it casts Instance back to that view and calls DoWork, and the base class triggers this
 * when the fragment is destroyed. The record, model and ranging views are shared with the TS
 * screens; they receive false here, while the TS fragments pass true.
 */
namespace MelteRex.Droid
{
    using System;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　初期設定（GNSS） 画面 (クラス) 
    /// </summary>
    public class InitSettGNSSTabFragment : BaseTabFragment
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
                var tabContent1 = new TabContent(typeof(InitSettCoordFragment), InitSettCoordView.TabName);
                // Coordinate and display reuse the same fragment classes as the TS tab list, while
                // record and model use GNSS-specific fragments over shared views.
                var tabContent2 = new TabContent(typeof(InitSettDisplayFragment), InitSettDisplayView.TabName);
                var tabContent3 = new TabContent(typeof(InitSettRecordGNSSFragment), InitSettRecordView.TabName);
                var tabContent4 = new TabContent(typeof(InitSettModelGNSSFragment), InitSettModelView.TabName);
                this.TabContentList.Add(tabContent1);
                this.TabContentList.Add(tabContent2);
                this.TabContentList.Add(tabContent3);
                this.TabContentList.Add(tabContent4);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// サブ画面　補正 画面   
    /// </summary>
    public class InitSettCorrectionGNSSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Unlike the coordinate and display screens, the correction view is handed the shared
            // data that the base fragment passes in.
            return new InitSettCorrectionGNSSView(dataCenter);
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // If the view was never created or is of another type, the cast gives null and the
                // settings are left unsaved.
                InitSettCorrectionGNSSView target = this.Instance as InitSettCorrectionGNSSView;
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
    /// 初期設定　記録　画面 (クラス) 
    /// </summary>
    public class InitSettRecordGNSSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // false selects the GNSS form of the shared record view; InitSettRecordTSFragment
            // passes true.
            return new InitSettRecordView(false);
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

    /// <summary>
    /// 初期設定　モデル　画面 (クラス) 
    /// </summary>
    public class InitSettModelGNSSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Gets the shared data and false, while InitSettModelTSFragment passes the same data
            // with true.
            return new InitSettModelView(dataCenter, false);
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
    /// 初期設定　測距　(GNSS) 画面 (クラス) 
    /// </summary>
    public class InitSettRangingGNSSFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Passes false here. The TS ranging fragment passes true and also rereads
            // GlobalData.TargetSetData after DoWork, which this one does not.
            return new InitSettRangingView(false);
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
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
