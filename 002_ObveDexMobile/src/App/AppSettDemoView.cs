/*
 * Builds a settings page with a Demo menu entry and one toggle, and keeps that toggle in step with
 * DebugPrmIO. OnInitialzeView copies the stored IsAlonePositioning flag into the toggle, and
 * DoWork reads the store, replaces only that flag and writes it back.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class AppSettDemoView : BaseView
    {
        #region Constructor

        public AppSettDemoView()
        {
            Initialize();
		}

        #endregion Constructor

        #region Initialize

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.AppSettDemo_Title;
            LayoutType = LayoutType.Setting;

            // A property cannot be passed by ref in C#, so the list goes through a local that
            // refers to the same list object as ViewList.
            List<BaseViewObject> viewList = ViewList;
            ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_JobManager, Resources.AppSettDemo_Demo, MenuItem.Demo, ref viewList);

            ViewIsAlonePositioning = new ViewBool();
            ViewIsAlonePositioning.TextMain = Resources.AppSettDemo_GNSSNewCoordAlonePositioning;
            ViewList.Add(ViewIsAlonePositioning);
        }

        public ViewBool ViewIsAlonePositioning { get; private set; }

        public static string TabName { get { return Resources.AppSettDemo_Title; } }

        #endregion Initialize

        #region Override

        public override void OnInitialzeView()
        {
            var prm = new DebugPrmIO();
            prm.Read();
            ViewIsAlonePositioning.Item = prm.IsAlonePositioning;
        }

        /// <summary>
        /// 作業の開始
        /// </summary>
        public void DoWork()
        {
            var prm = new DebugPrmIO();
            prm.Read();
            prm.IsAlonePositioning = ViewIsAlonePositioning.Item;
            prm.Write();
        }

        #endregion Override

        /// <summary>
        /// Demo and DemoLicense share the value 0, so both names identify the single menu entry
        /// added in Initialize.
        /// </summary>
        public enum MenuItem : int
        {
            Demo,
            DemoLicense = Demo,
        }
    }
}
