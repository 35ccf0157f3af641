/*
 * Parameter step of corner stakeout, between the submenu and the reference position step. The view
 * works on the shared StakeoutCornerLogic; its events are attached on resume and detached on stop,
 * and its controls are reinitialized on each resume. OK calls the base handler, then the view's
 * DoWork, and moves on to StakeoutCornerReferencePositionFragment only when that returns true.
 */
namespace MelteRex.Droid
{
	using System;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ﾛｺ[慰fﾎJLoﾆｪﾂｨﾍｮﾈｵﾃｻｨdﾒｻﾈｰｨ
	/// </summary>
	public class StakeoutCornerPrmFragment : BaseReferencePositionFragment
	{
		/// <summary>
		/// View途
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCornerPrmView(GlobalData.StakeoutCornerLogic);
		}

		/// <summary>
		/// ｩ･ﾏｪﾚｻｻﾌｷｯﾍｼｨ
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();
				VisibleButtonOK = true;
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ﾍｼAﾜｳIﾕ嫗ｿﾇ､
		/// </summary>
		public override void OnResume()
		{
			try
			{
				base.OnResume();

				StakeoutCornerPrmView instance = (Instance as StakeoutCornerPrmView);
				if (instance != null)
				{
					// Events are attached before the controls are reinitialized; OnStop detaches
					// them with UnSetEvent.
					instance.SetEvent();
					ReinitializeControls(instance);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ï¾ï¾ï¾Ş°Ü‚ï½³ï½½ï£µï£¬è±†
		/// </summary>
		public override void OnStop()
		{
			try
			{
				base.OnStop();

				StakeoutCornerPrmView instance = (Instance as StakeoutCornerPrmView);
				if (instance != null)
				{
					// Detaching here pairs with the SetEvent in OnResume, so the view stops
					// getting events while the fragment is not visible.
					instance.UnSetEvent();
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// OKï¾Œï¾ï¾ï¾Ş¶ï¾ï¾†ï½²ï½¨ï¾„å°¯ï¾Jï½¸ ï¿¨ï½²ï¾ï¾„å¹Ÿï½»ï½°ï¾Œï¾„å‘å—¶ï½½
		/// </summary>
		/// <param name="sender">ï½²ï¾ï¾„ï½½ï¾˜ ï¯·|è°ï¯¹ï¾Œ ï¾‚x</param>
		/// <param name="e">ï½²ï¾ï¾ï¾ï½¸ï½ºï¾ï½³</param>
		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClick(sender, e);

				StakeoutCornerPrmView instance = (Instance as StakeoutCornerPrmView);
				// When DoWork returns false the user stays on the parameter screen.
				if ((instance != null) && (instance.DoWork()))
				{
					this.StartFragmentEx(typeof(StakeoutCornerReferencePositionFragment));
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}
}
