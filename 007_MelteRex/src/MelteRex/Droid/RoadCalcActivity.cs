using System;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using StakeoutType = ObveDex.Mobile.Common.CoordinateControl.StakeoutType;

namespace MelteRex.Droid
{
	/// <summary>
	/// 計算メニュー：道路計算
	/// The road stakeout screens in their COGO form: the cross-section selection leads to
	/// CogoRoadSelectPointFragment for StakeoutType.CogoBuiv.
	/// </summary>
	public class RoadCalcActivity : BaseActivity
	{
		public override string ApplicationTitle
		{
			get { return AppResources.MainMenu_Cogo_RoadCalc; }
		}

		protected override void OnCreate( Bundle bundle )
		{
			try
			{
				base.OnCreate( bundle );

				GlobalData.StakeoutLogic = new StakeoutLogic( GlobalData.DataCenter );
				GlobalData.StakeoutRoadPointLogic = new StakeoutRoadPointLogic( GlobalData.DataCenter, StakeoutType.CogoBuiv );

				// 座標計算のクリア
				GlobalData.CogoLogic = new CogoLogic();

				//断面選択へ遷移
				StartFragment( bundle, typeof ( StakeoutRoadXSectionSelectTabFragment ) );
			}
			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
			}
		}
	}
}
