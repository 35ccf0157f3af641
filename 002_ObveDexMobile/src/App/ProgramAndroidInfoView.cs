/*
 * Builds a one-row program information screen for Android. The constructor sets the title and
 * layout and calls Initialize. Initialize reads the application version and combines it, in a
 * ProgramInfo, with fixed runtime and release strings and the sensor SDK version. It then shows
 * the labeled version and SDK text as a list row. OnInitialzeView is empty, so the row is built
 * only once, at construction.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Android用 プログラム情報画面
    /// </summary>
    public class ProgramAndroidInfoView : Common.BaseView
    {
        /// <summary>
        /// Fixed runtime string passed as the Android field of the current ProgramInfo.
        /// </summary>
        readonly string _AndroidVersion = "4.5.0.486";
        /// <summary>
        /// Fixed release text passed as the Release field of the current ProgramInfo.
        /// </summary>
        readonly string _ReleaseNow = "2017/12/21";
        /// <summary>
        /// Table of ProgramInfo entries, each given in constructor order: program version, Android
        /// runtime, SDK, release.
        /// </summary>
        readonly ProgramInfo[] _ProgramInfoList = new ProgramInfo[]{
            new ProgramInfo("1.0.0", "4.0.3.214", "2.0.22.10032", "2016/6/10"),
            new ProgramInfo("1.1.0", "4.0.3.214", "2.0.22.10032", "2016/9/21"),
            new ProgramInfo("1.2.0", "4.0.3.214", "2.0.22.10032", "2016/12/9"),
            new ProgramInfo("1.3.0", "4.1.2.18", "2.0.138.13020", "2017/1/27"),
            new ProgramInfo("1.4.0", "4.2.2.11", "2.0.138.13020", "2017/3/31"),
            new ProgramInfo("1.4.1", "4.2.2.11", "2.0.138.13020", "2017/4/28"),
            new ProgramInfo("1.5.0", "4.2.2.11", "2.0.179.14103", "2017/6/29"),
            new ProgramInfo("1.5.1", "4.2.2.11", "2.0.179.14103", "2017/8/4"),
            new ProgramInfo("1.5.2", "4.5.0.486", "2.0.185.14666", "2017/10/20"),
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgramAndroidInfoView()
        {
            ViewTitle = "プログラム情報";
            LayoutType = Common.LayoutType.Normal;
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // A new list replaces any previous ViewList, so the screen holds just the one row
            // added below.
            ViewList = new List<Common.BaseViewObject>();
            Common.ViewDetail viewDetail = null;

            string ver = string.Empty;
            string ver2 = string.Empty;
            // GetVersion fills both strings by reference; ver becomes the program version shown in
            // the row.
            Utility.GetVersion(ref ver, ref ver2);
            var now = new ProgramInfo(ver, _AndroidVersion, SensorManagerCommon.SDKVersion, _ReleaseNow);

            viewDetail = new Common.ViewDetail();
            viewDetail.TextMain = now.Version;
            // TextSub shows only the labeled SDK string; the Android and Release fields are not
            // displayed here.
            viewDetail.TextSub = string.Format("{0}", now.TPSDK);
            viewDetail.ViewControlType = Common.ViewControlType.ListView;
            ViewList.Add(viewDetail);
        }

        //************************************************************
        // オーバーライド
        //************************************************************
        public override void OnInitialzeView()
        { }

        /// <summary>
        /// Holds four version strings. Each setter stores the value with a fixed label prefix, so
        /// the getters return text ready for display.
        /// </summary>
        class ProgramInfo
        {
            public string Version
            {
                get { return _version; }
                // Example: setting "x" stores "Version:x", and setting a value that is already
                // labeled adds the prefix a second time.
                set { _version = "Version:" + value; }
            }
            public string Android
            {
                get { return _android; }
                set { _android = "Xamarin Android:" + value; }
            }
            public string TPSDK
            {
                get { return _tpsdk; }
                set { _tpsdk = "TPSDK:" + value; }
            }
            public string Release
            {
                get { return _release; }
                set { _release = "Release:" + value; }
            }

            string _version = string.Empty;
            string _android = string.Empty;
            string _tpsdk = string.Empty;
            string _release = string.Empty;

            public ProgramInfo(string ver, string android, string tpsdk, string release = "")
            {
                Version = ver;
                Android = android;
                TPSDK = tpsdk;
                Release = release;
            }
        }

    }  
}
