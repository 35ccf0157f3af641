namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.App.Properties;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using BaseViewObject = ObveDex.Mobile.Common.BaseViewObject;
    using Label = ObveDex.Mobile.App.Properties.Resources;
    using ViewObject = ObveDex.Mobile.Common.ViewObject;

    /// <summary>
    /// Base class of coordinate delete view.
    /// </summary>
    public class BaseDeleteCoordView : BaseCoordSelectMapView
    {
        /// <summary>
        ///  Popup menu item.
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary> Menu item Detail.</summary>
            Detail,
            DetailCoordinate = Detail,
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDeleteCoordView" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public BaseDeleteCoordView(DataCenter data)
            : base(data)
        {
            // Initialize must run before ReinitializeListView, which uses ViewList and
            // ImageIconTool.
            this.Initialize();
            this.CoordList = data.CoordinateDeletelList;
            // This runs in the base constructor, before any derived constructor body, so overrides
            // see only state set here.
            this.ReinitializeListView();
        }

        /// <summary>
        /// Overrides CoordSelectBaseView@PopupMenu. Create Popup menu.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> items = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Label.CommonMenuItem_Detail, PopupMenuItem.Detail, ref items);

                return items;
            }
        }

        /// <summary>
        /// Overrides CoordSelectListView@OptionMenu. Create OptionMenu.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                return new List<SelectItemData>();
            }
        }

        /// <summary>
        /// Gets or sets base coordinate list.
        /// </summary>
        protected List<DbCheckCoordinate> CoordList { get; set; }

        /// <summary> Gets or sets ImageIconTool class.</summary>
        protected ImageIconTool ImageIconTool { get; set; }

        /// <summary>
        /// Delete check item.
        /// </summary>
        /// <returns>OK is true</returns>
        public async Task<bool> Delete()
        {
            // Snapshot of ticked entries taken before any deletion, so deleting does not change
            // what is iterated.
            List<DbCheckCoordinate> coords = CoordList.Where(x => x.IsChecked).ToList();

            // With nothing ticked the user is warned and no question is asked.
            if (coords.Count == 0)
            {
                MesBox.ShowWarning(Label.CommonMessage_SelectDeleteData);
                return false;
            }

            // The count in the question is the number of ticked entries, e.g. 3 ticked gives "3"
            // in the message.
            if (!await MesBox.ShowQuestionAsync(string.Format(Label.CommonMessage_DeleteData, coords.Count.ToString())))
            {
                return false;
            }

            // Each coordinate is deleted separately by CoordID; the result of each call is not
            // checked.
            foreach (DbCheckCoordinate coord in coords)
            {
                CoordinateControl.DeleteCoordinate(DataCenter, coord.CoordID);
            }

            // The list is replaced only when the reload succeeds; otherwise CoordList still holds
            // the deleted entries.
            if (DataCenter.SetDeleteCoordList())
            {
                this.CoordList = DataCenter.CoordinateDeletelList;
            }

            // Returns true once deletion ran, whatever the reload outcome; the caller redraws the
            // views.
            return true;
        }

        /// <summary>
        /// ReDraw base coordinate list item. Test method please inherit override.
        /// </summary>
        /// <returns>OK is true.</returns>
        public virtual bool ReinitializeListView()
        {
            return true;
        }

        /// <summary>
        /// Update specific item. Test method please inherit.
        /// </summary>
        /// <param name="item">Specific a view item</param>
        /// <param name="coord">Base Coordinate</param>
        /// <returns>OK is true</returns>
        public virtual bool UpdateViewItem(ViewObject item, DbCheckCoordinate coord)
        {
            return true;
        }

        /// <summary>
        /// Toggles a list item's tick and refreshes its icon; returns false when the item does not
        /// carry a coordinate.
        /// </summary>
        public bool ChangeCheckedState(ViewObject item)
        {
            if (item != null && CoordList != null)
            {
                DbCheckCoordinate coord = item.SelectItemData.Data as DbCheckCoordinate;

                if (coord != null)
                {
                    coord.IsChecked = !coord.IsChecked;
                    // The item's data is the same instance held in CoordList, so this repeats the
                    // toggle result; if CoordList lacks it, Find returns null and this throws.
                    CoordList.Find(input => input == coord).IsChecked = coord.IsChecked;
                    UpdateViewItem(item, coord);
                    return true; 
                }
            }

            return false;
        }

        /// <summary>
        /// Initialize for member variable.
        /// </summary>
        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewListTop = new List<BaseViewObject>();
            this.ImageIconTool = new ImageIconTool();
            // An empty colour leaves the top list background to the default.
            this.ViewListTopBackColor = Color.Empty;
            this.ViewTitle = ObveDex.Mobile.App.Properties.Resources.ViewTitle_DeleteCoord;
            this.LayoutType = LayoutType.Normal;
        }
    }
}
