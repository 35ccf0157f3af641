/*
 * Lists the known points of the coordinate transformation through the shared base view. On
 * initialization it only hides the map's CAD control.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標変換の既知点一覧
    /// </summary>
    public class CoordTransPointListView : BaseCoordTransPointView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CoordTransPointListView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        public override void OnInitialzeView()
        {
            MapInfo.VisibleCadControl = false;
        }
    }
}
