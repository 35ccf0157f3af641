/*
 * Sub menu screen for design data that lists three entries, center line, vertical and cross
 * section, each with its own icon and title.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>計算書サブメニュー。</summary>
    public class RoadPlanSubMenuView : BaseView
    {
        #region Create

        /// <summary>
        /// Private so the view can only be made through the internal constructor with a DataCenter.
        /// </summary>
        private RoadPlanSubMenuView()
        {
        }

        internal RoadPlanSubMenuView(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            // Initialize creates the empty row list that OnInitialzeView fills later, so it has to
            // run first.
            Initialize();
        }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.MainMenu_Job_DesignData;

            this.LayoutType = LayoutType.SubMenu;
        }

        #endregion

        private DataCenter DataCenter { get; set; }

        /// <summary>初期設定ビューを作成する。</summary>
        public override void OnInitialzeView()
        {
            // Copied to a local because a property cannot be passed by ref; both refer to the same
            // list, so the view's rows are filled in place.
            List<BaseViewObject> listView = ViewList;
            AddMenuItem(ref listView);
        }

        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                // Clearing first stops repeated initialization from duplicating the entries.
                list.Clear();

                // 中線
                ListTool.AddMenuItem(DrawableType.MainMenu_DesignCenterData, Properties.Resources.RoadPlanSubMenu_CenterLineData, MenuItem.CenterLineData, ref list);
                // 縦断
                ListTool.AddMenuItem(DrawableType.MainMenu_DesignVerticalData, Properties.Resources.RoadPlanSubMenu_VerticalData, MenuItem.VerticalData, ref list);
                // 横断
                ListTool.AddMenuItem(DrawableType.MainMenu_DesignXSectionData, Properties.Resources.RoadPlanSubMenu_XSectionData, MenuItem.XSectionData, ref list);
            }
        }

        /// <summary>表示メニュー。</summary>
        public enum MenuItem
        {
            /// <summary>
            /// Each alias has the value of the member above it: CenterLine 0, VerticalAlignment 1,
            /// SectionComponent 2.
            /// </summary>
            CenterLineData,	//!< 中線詳細。
            CenterLine = CenterLineData,
            VerticalData,	//!< 縦断詳細。
            VerticalAlignment = VerticalData,
            XSectionData,	//!< 横断詳細。
            SectionComponent = XSectionData,
        }
    }
}
