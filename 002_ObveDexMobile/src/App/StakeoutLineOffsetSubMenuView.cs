using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Secondary menu for stakeout (offset)
    /// </summary>
    public class StakeoutLineOffsetSubMenuView : BaseView
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public StakeoutLineOffsetSubMenuView()
        {
            Initialize();
        }
        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.MainMenu_Stakeout_Offset;
        }

        /// <summary>
        /// The processing at the time of initialization
        /// </summary>
        public override void OnInitialzeView()
        {
            //Menu
            var viewList = ViewList;
            // The menu is rebuilt each time the view is initialized, so IsGNSS is read again on
            // each display.
            AddMenuItem(ref viewList);
        }

        /// <summary>
        /// Add menu item
        /// </summary>
        /// <param name="list"></param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                // The list is cleared first so that initializing the view again does not add
                // duplicate items.
                list.Clear();

                // Only the measure icon depends on GNSS. The menu items themselves are the same in
                // both modes.
                DrawableType imageType = !ConnectInstrumnetStylePrmIO.IsGNSS ?
                    DrawableType.Measure : DrawableType.MeasureGNSS;

                //Survey
                ListTool.AddMenuItem<MenuItem>(imageType, Properties.Resources.CommonMenuItem_ReferencePointMeasure,
                    MenuItem.Survey, ref list);
                //Select
                ListTool.AddMenuItem<MenuItem>(DrawableType.CoordList, Properties.Resources.CommonMenuItem_ReferencePointCoordinate,
                    MenuItem.SelectFromDB, ref list);
            }
        }

        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// Select
            /// </summary>
            SelectFromDB,
            /// <summary>
            /// Survey
            /// </summary>
            Survey,
            LineOffset = Survey,
            XYOffset = SelectFromDB,
        }
    }
}
