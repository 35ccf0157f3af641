/*
 * Supplies the center-line variant of the coordinate selection list by creating a
 * CoordSelectCenterLineListView; all other behaviour comes from BaseCoordSelectListFragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class CoordSelectCenterLineListFragment : BaseCoordSelectListFragment
    {
        #region --- Private Functions ---

        /// <summary>
        /// OnCreateInstance.
        /// </summary>
        /// <returns></returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectCenterLineListView(dataCenter);
        }
            #endregion
        }
}
