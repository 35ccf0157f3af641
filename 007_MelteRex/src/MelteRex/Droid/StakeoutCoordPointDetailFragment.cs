/*
 * Reuses the coordinate edit detail screen with a stakeout point detail view built on
 * GlobalData.DataEditCoordDetailLogic.
 */
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    public class StakeoutCoordPointDetailFragment : CoordEditDetailFragment
    {
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCoordPointDetailView(GlobalData.DataEditCoordDetailLogic);
		}
	}
}
