/*
 * Starts the corner stakeout flow: on creation it replaces both the shared StakeoutCornerLogic and
 * StakeoutLogic and opens the corner submenu. On destroy it clears GlobalData.ZoomRangeLocal, the
 * map viewport that the corner map fragment saves on pause and reapplies on resume, so a later
 * session starts without a stored viewport.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ï¾‚ï¾ Ûâ›ï¾Xï¿¢ï½½ï¼®
	/// </summary>
	public class StakeoutCornerActivity : BaseActivity
	{
		/// <summary>
		/// ï¾šï½£ï¾˜ï¾„å·¼ï½¨ï½¸è°ï»Ÿï½¨ï¾“ï¾Œï¾ƒ
		/// </summary>
		public override string ApplicationTitle
		{
			get
			{
				return AppResources.MainMenu_Stakeout_Corner;
			}
		}
		
		/// <summary>
		/// ï½¾ïï¾Ø€ï½»ï½¯ï¾Œï¿½ç€½
		/// </summary>
		/// <param name="bundle">å·¼ï½¨ï½¸è°ï»Ÿï½¨ï¾“ï¾Œï¾ƒï¯·è¢²è¢²è¢²è¢²è¢²è¢²ï¯·</param>
		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);

				GlobalData.StakeoutCornerLogic = new StakeoutCornerLogic(GlobalData.DataCenter);
				GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);

				this.StartFragment(bundle, typeof(StakeoutCornerSubMenuFragment));

			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ï§ï¾Šï·ƒï½½ï¾ï¾•ï½¶ï½¬ï½¾å‘å—¶ï½½
		/// </summary>
		protected override void OnDestroy()
		{
			try
			{
				GlobalData.ZoomRangeLocal = null;
				base.OnDestroy();
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}
}
