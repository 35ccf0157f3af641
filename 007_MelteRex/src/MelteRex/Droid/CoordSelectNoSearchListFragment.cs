/*
 * Supplies a CoordSelectNoSearchListView to BaseCoordSelectListFragment; all other behaviour is
 * inherited.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// サーチ除きフラグメント一覧リスト
    /// </summary>
    public class CoordSelectNoSearchListFragment : BaseCoordSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectNoSearchListView(dataCenter);
        }
    }
}
