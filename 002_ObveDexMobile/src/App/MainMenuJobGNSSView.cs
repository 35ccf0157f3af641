/*
 * Builds the GNSS job menu as a list of seven icon entries, each tagged with the MenuItem value
 * that identifies the choice.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class MainMenuJobGNSSView : BaseMainMenuView
    {
        #region Public Member
        public enum MenuItem
        {
            Job_Select,
            Job_RoadSelect,
            Job_CoordinateData,
            Job_DesignData,
            Job_ObservationData,
            Job_DataIO,
            Job_Log,
        }

        /// <summary>
        /// The list is cleared first so repeated initialisation does not duplicate entries. It is
        /// passed by ref and assigned back to ViewList, so ViewList holds whatever list ListTool
        /// ends with. Entry order follows the MenuItem enum order.
        /// </summary>
        public override void OnInitialzeView()
        {
            var listView = ViewList;
            listView.Clear();
            ListTool.AddMenuItem(DrawableType.MainMenu_JobManager, Properties.Resources.MainMenu_Job_JobSelect, MenuItem.Job_Select, ref listView);
            ListTool.AddMenuItem(DrawableType.MainMenu_RoadManager, Properties.Resources.MainMenu_Job_RoadSelect, MenuItem.Job_RoadSelect, ref listView);
            ListTool.AddMenuItem(DrawableType.MainMenu_CoordinateData, Properties.Resources.MainMenu_Job_Coordinate, MenuItem.Job_CoordinateData, ref listView);
            ListTool.AddMenuItem(DrawableType.MainMenu_DesignData, Properties.Resources.MainMenu_Job_DesignData, MenuItem.Job_DesignData, ref listView);
            ListTool.AddMenuItem(DrawableType.ObservationGNSSData, Properties.Resources.MainMenu_Job_ObservationData, MenuItem.Job_ObservationData, ref listView);
            ListTool.AddMenuItem(DrawableType.MainMenu_DataIO, Properties.Resources.MainMenu_Job_DataIO, MenuItem.Job_DataIO, ref listView);
            ListTool.AddMenuItem(DrawableType.MainMenu_Log, Properties.Resources.MainMenu_Job_Log, MenuItem.Job_Log, ref listView);
            ViewList = listView;
        }
        #endregion Private Member
    }
}
