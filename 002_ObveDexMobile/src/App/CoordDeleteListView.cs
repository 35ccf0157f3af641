namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;
    using System.Collections.Generic;
    using System.Drawing;
    using BaseViewObject = ObveDex.Mobile.Common.BaseViewObject;
    using ViewObject = ObveDex.Mobile.Common.ViewObject;

    /// <summary>
    /// Coordinate delete list view class. Inherits BaseDeleteCoordView.
    /// </summary>
    public class CoordDeleteListView : BaseDeleteCoordView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordDeleteListView" /> class.
        /// </summary>
        /// <param name="dataCenter">The data center.</param>
        public CoordDeleteListView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        /// <summary>
        /// Overrides CoordSelectBaseView@OnInitializeView. Initialize CadControl.
        /// </summary>
        public override void OnInitialzeView()
        {
            // The list view hides the map control; only the map view draws points.
            this.MapInfo.VisibleCadControl = false;
        }

        /// <summary>
        /// Convert DbCheckCoordinate to ViewObject and add ViewList
        /// </summary>
        /// <returns>OK is true</returns>
        public override bool ReinitializeListView()
        {
            this.ViewList.Clear();
            this.ViewListTop.Clear();
            List<DbCheckCoordinate> coords = this.CoordList;
            CoordinateResources resources = new CoordinateResources();

            // Convert DbCheckCoordinate to ViewObject and add ViewList
            foreach (DbCheckCoordinate coord in coords)
            {
                // A null entry still adds a null item, so ViewList positions stay aligned with
                // CoordList indexes.
                ViewObject viewObject = null;
                if (coord != null)
                {
                    viewObject = new ViewObject();
                    // Stores the coordinate as the item's data, which ChangeCheckedState later
                    // reads back to toggle the tick.
                    viewObject.SetData(coord, string.Empty);
                    viewObject.ImageItemMenu = this.ImageIconTool.ImageIconMore;
                    viewObject.TextMain = coord.PointCtrl.PointName;
                    Coordinate coordinate = new Coordinate(coord.tblCoordinateField.N, coord.tblCoordinateField.E, coord.tblCoordinateField.Z);
                    viewObject.TextSub = ListTool.GetStringCoordinate(coordinate, resources) + System.Environment.NewLine + BaseCoordSelectListView.GetStringPointType(coord);
                    viewObject.ViewControlType = ViewControlType.ListView;
                    // The icon mirrors IsChecked at rebuild time; later taps update it through
                    // UpdateViewItem instead of a full rebuild.
                    viewObject.Image = coord.IsChecked ? this.ImageIconTool.ImageIconCheckOn : this.ImageIconTool.ImageIconCheckOff;
                }

                this.ViewList.Add(viewObject);
            }

            return true;
        }

        /// <summary>
        /// Update specific item.
        /// </summary>
        /// <param name="item">Specific a view item</param>
        /// <param name="coord">The coordinate.</param>
        /// <returns>OK is true</returns>
        public override bool UpdateViewItem(ViewObject item, DbCheckCoordinate coord)
        {
            // Returns false without touching the item when either side is null, so callers can
            // tell nothing was redrawn.
            if (item == null || coord == null)
            {
                return false;
            }

            item.Image = coord.IsChecked ? this.ImageIconTool.ImageIconCheckOn : this.ImageIconTool.ImageIconCheckOff;
            return true;
        }
    }
}
