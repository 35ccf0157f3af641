/*
 * Lists the centre-line points, and when one is tapped, makes it the stakeout target and opens the
 * stakeout measurement screen.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	/// <summary>
	/// 道路杭打ち：センター配置（中心線の点を選んで杭打ちする）
	/// </summary>
	public class StakeoutRoadCSelectPointFragment : BaseCoordSelectListFragment
	{
		protected override BaseReferencePositionView OnCreateInstance( DataCenter dataCenter )
		{
			return new CoordSelectCenterLineListView( dataCenter );
		}

		/// <summary>
		/// 選んだ中心線の点を杭打ち点にして杭打ち測定へ
		/// </summary>
		protected override async void OnListView_ItemClick( object sender, Android.Widget.AdapterView.ItemClickEventArgs e )
		{
			try
			{
				// Each test short-circuits: a row that is not a ViewObject, yields no
				// SurveyCoordinate, or fails CheckSelectCoord against the current station leaves
				// the screen as it is.
				if ( CustomFragmentAdapter.GetItem( sender, e ) is ViewObject item &&
					GetSurveyCoordinate( item ) is SurveyCoordinate coord &&
					StakeoutTools.CheckSelectCoord( coord, GlobalData.DataCenter.CurrentStation ) )
				{
					GlobalData.StakeoutLogic.StakeoutInfo = new StakeoutInfo( coord, CoordinateControl.StakeoutType.StakeoutRoad_Point );
					// Both values are set before the await, so they are in place when the
					// measurement screen starts.
					GlobalData.StakeoutLogic.BackPageType = typeof( StakeoutRoadCSelectPointFragment );
					await StartFragmentMeaasureEx( typeof( StakeoutMeasureFragment ), typeof( StakeoutMeasureGNSSFragment ), true, false );
				}
			}
			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
			}
		}
	}
}
