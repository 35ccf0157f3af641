/*
 * Builds the station setup page of the site settings as a tabbed fragment with three tabs. The
 * tabs are known point, resection and known line. Each tab is a BaseInitSettFragment subclass that
 * creates one install view and forwards OnDoWork to it. The tab caption comes from the TabName of
 * the same view class, so a page and its label share one source.
 */
using Android.OS;
using ObveDex.Mobile.Common;
using System;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 現場設定 - 器械点設定
    /// </summary>
    public class AppSettStationFragment : BaseTabFragment
    {
        /// <summary>
        /// 作成時処理
        /// </summary>
        /// <param name="savedInstanceState">保存対象</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The base OnCreate runs before TabContentList is filled.
                base.OnCreate(savedInstanceState);
                // Each TabContent pairs a fragment type with a caption. The caption is the TabName
                // of the view that this fragment creates.
                var version1 = new TabContent(typeof(AppSettStationKnownwnFragment)
                    , AppSettKnownInstallView.TabName);
                var version2 = new TabContent(typeof(AppSettStationResectionFragment)
                    , AppSettUserInstallView.TabName);
                var version3 = new TabContent(typeof(AppSettStationKnownLineFragment)
                   , AppSettKnownLineInstallView.TabName);
                // The tabs are appended in the order known, resection, known line, and reordering
                // these calls changes the list order.
                TabContentList.Add(version1);
                TabContentList.Add(version2);
                TabContentList.Add(version3);
            }
            catch (System.Exception ex)
            {
                // If a constructor throws partway, the tabs added before it stay in the list and
                // the error goes to MesBox.
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 設定 - 器械点設定(既知)フラグメント
    /// </summary>
    public class AppSettStationKnownwnFragment : BaseInitSettFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // AppSettKnownInstallView labels the first tab and also does this fragment's work.
            return new AppSettKnownInstallView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // The call is skipped when Instance is null or not the known-point view.
                if (Instance is AppSettKnownInstallView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 設定 - 器械点設定(後方交会法)フラグメント
    /// </summary>
    public class AppSettStationResectionFragment : BaseInitSettFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The resection fragment builds AppSettUserInstallView, the same view whose TabName
            // labels its tab.
            return new AppSettUserInstallView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // Any other Instance type, or null, skips DoWork.
                if (Instance is AppSettUserInstallView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 設定 - 器械点設定(Known Line)フラグメント
    /// </summary>
    public class AppSettStationKnownLineFragment : BaseInitSettFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // AppSettKnownLineInstallView provides both the third tab's caption and this
            // fragment's work.
            return new AppSettKnownLineInstallView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // DoWork runs only when Instance is the known-line view.
                if (Instance is AppSettKnownLineInstallView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                // Errors are reported through MesBox and are not thrown out of OnDoWork.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
