/*
 * Builds the data-exchange submenu shown in the main-menu layout. The constructor creates an empty
 * ViewList and sets the title and layout. OnInitialzeView then clears that list and refills it
 * through ListTool with four entries (export, import, sync and sync settings), each tagged with a
 * MenuItem value. CheckExport is a separate guard that shows a warning and refuses when the
 * limited package is active.
 */
using ObveDex.Mobile.Common;
using GARTEBEX.DataExchange.Models;
using System.Collections.Generic;
using System.Windows.Threading;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Data Exchange view
    /// </summary>
    public class DataExchangeSubMenuView : BaseView
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="DataExchangeSubMenuView"/> class.
        /// </summary>
        public DataExchangeSubMenuView()
        {
            // Initialize must run here, before OnInitialzeView, because AddMenuItem returns
            // without adding anything when ViewList is null.
            Initialize();
        }

        #endregion Constructors 

        #region Methods (3)  

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.MainMenu_Job_DataIO;
            LayoutType = LayoutType.MainMenu;
        }


        /// <summary>
        /// Fills the view with the data exchange menu items.
        /// </summary>
        public override void OnInitialzeView()
        {
            // A property cannot be passed by ref, so it is copied to a local first; the local
            // refers to the same list object, so entries added through it appear in ViewList.
            var target = this.ViewList;
            AddMenuItem(ref target);
        }

        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list == null) return;

            // Clearing first means that calling OnInitialzeView again rebuilds the menu instead of
            // appending a second set of entries.
            list.Clear(); 
           
            // The order of these calls is the order in which the entries are added to the list.
            ListTool.AddMenuItem(DrawableType.MainMenu_DataOut, Properties.Resources.DataExchangeSubMenu_Export, MenuItem.Export, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_DataIn, Properties.Resources.DataExchangeSubMenu_Import, MenuItem.Import, ref list);

            ListTool.AddMenuItem(DrawableType.MainMenu_DataIO, Properties.Resources.DataExchangeSubMenu_Sync, MenuItem.Sync, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_InitialSettings, Properties.Resources.DataExchangeSubMenu_SyncSettings, MenuItem.SyncSettings, ref list);
        }

        public bool CheckExport()
        {
            // Only the Limited package is refused, and a warning is shown before false is
            // returned; any other package returns true without a message.
            if (AppPackageTool.CheckPackage(AppPackage.Limited))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_LimitedVersionNotPossible);
                return false;
            }

            return true;
        }

        #endregion Methods 
        #region Definiotion (1)  

        /// <summary>
        /// Defines MenuItem
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// Export
            /// </summary>
            Export,
            /// <summary>
            /// Import
            /// </summary>
            Import,
            /// <summary>
            /// Sync
            /// </summary>
            Sync,
            /// <summary>
            /// Synchro is an alias with the same value as Sync (2), so either name matches the same
            /// item, and a switch cannot have separate cases for both.
            /// </summary>
            Synchro = Sync,
            /// <summary>
            /// Sync Settings
            /// </summary>
            SyncSettings,
            /// <summary>
            /// SyncSettings follows Synchro and so gets the value 3; Settings shares that value.
            /// </summary>
            Settings = SyncSettings,
        };
        #endregion
    }
}
