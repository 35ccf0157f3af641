/*
 * Builds the stakeout offset sub-menu with two entries, line offset and curve offset, each mapped
 * to a MenuItem value. The list is cleared and refilled on each OnInitialzeView, so it never holds
 * duplicate entries. The menu text is the same for either instrument type. Only the icons change,
 * with the GNSS variants used when the connected instrument is GNSS.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Secondary menu for stakeout
    /// </summary>
    public class StakeoutOffsetSubMenuView : BaseView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StakeoutOffsetSubMenuView()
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
        /// Initialize
        /// </summary>
        public override void OnInitialzeView()
        {
            //Menu
            var viewList = ViewList;
            // A local copy is needed because ViewList is a property and cannot be passed by ref.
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
                // Clearing first keeps repeated initialization from adding the entries twice.
                list.Clear();
                // Both branches add the same two MenuItem values in the same order. Only the icon
                // types differ between them.
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    //Line
                    ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyOffsetLine, Properties.Resources.StakeoutSubMenu_OffsetLine,
                        MenuItem.LineOffset, ref list);
                    //Curve
                    ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyOffsetArc, Properties.Resources.StakeoutSubMenu_OffsetCurve,
                        MenuItem.CurveOffset, ref list);

                }
                else
                {
                    //Line(GNSS)
                    ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyOffsetLineGNSS, Properties.Resources.StakeoutSubMenu_OffsetLine,
                        MenuItem.LineOffset, ref list);
                    //Curve(GNSS)
                    ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyOffsetArcGNSS, Properties.Resources.StakeoutSubMenu_OffsetCurve,
                        MenuItem.CurveOffset, ref list);

                }
            }
        }

        /// <summary>
        /// Menu item
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// line
            /// </summary>
            LineOffset,
            /// <summary>
            /// curve
            /// </summary>
            CurveOffset,
        }
    }
}
