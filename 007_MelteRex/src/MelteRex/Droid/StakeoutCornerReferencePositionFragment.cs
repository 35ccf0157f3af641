/*
 * Reference position step of corner stakeout. The view uses the shared StakeoutCornerLogic and has
 * its events attached on resume and detached on stop. OK shows a progress dialog whose work runs
 * the view's DoWork and, when it succeeds, opens the corner point selection tabs with this
 * fragment's ParcelableData. The option menu can open the station setup activity.
 */
namespace MelteRex.Droid
{
	using System;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// å·èOèÚçÇL
	/// </summary>
	public class StakeoutCornerReferencePositionFragment : BaseReferencePositionFragment
	{
		/// <summary>
		/// ä»èÛâªÇ™Æ¯ÛñÇñÊ¸
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCornerReferencePositionView(GlobalData.StakeoutCornerLogic);
		}

		/// <summary>
		/// ï¾ï¿½é›†å¥†ï½»ï½³ï½¸ï½ºå†Ÿåª¸ï½ºE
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
		/// å¥œæ…¥ï½£å‹Ÿä¿“ã‚”ï¿½ã¯¨ï½³ï½½ï£µï£¬è±†
		/// </summary>
		public override void OnResume()
		{
			try
			{
				base.OnResume();

				StakeoutCornerReferencePositionView instance = (Instance as StakeoutCornerReferencePositionView);
				if (instance != null)
				{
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
		/// å¥œæ…¥ï½£â–½æ¥¤ã‚”ï¿½ã¯¨ï½³ï½½ï£µï£¬è±†
		/// </summary>
		public override void OnStop()
		{
			try
			{
				base.OnStop();

				StakeoutCornerReferencePositionView instance = (Instance as StakeoutCornerReferencePositionView);
				if (instance != null)
				{
					instance.UnSetEvent();
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ãƒœã‚¿ãƒ³oKãŒãš¼ã‚Œãšœãã€ autoã‚ªãƒ¼ãƒ«ã‚’å‘¼ã¼ãš¼ã‚Œãšœã
		/// </summary>
		/// <param name="sender">a˜|å‘¼ëè°å‘¼è„å§‹</param>
		/// <param name="e">Event</param>
		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClick(sender, e);

				this.Progress = new CustomProgressDialog(this.Activity);
				// This screen uses the creating message, not the doing message that the coordinate
				// fragments show.
				this.Progress.Message = AppResources.CommonMessage_ProgressCreating;
				this.Progress.Show(DoWork);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ãƒœã‚¿ãƒ³å–šãç†å‘¼è¼
		/// </summary>
		private void DoWork()
		{
			try
			{
				StakeoutCornerReferencePositionView instance = (Instance as StakeoutCornerReferencePositionView);
				if (instance != null)
				{
					// The result is kept and the dialog dismissed before any navigation, so the
					// dialog closes whether or not the next fragment opens.
					bool ret = instance.DoWork();
					this.Progress.Dismiss();

					if (ret)
					{
						this.StartFragmentEx(typeof(StakeoutCornerPointSelectTabFragment), this.ParcelableData);
					}
				}
			}
			catch (Exception ex)
			{
				// The catch dismisses the dialog too, because an exception skips the dismiss in
				// the try block.
				this.Progress.Dismiss();
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// æ§¢ä»è™ãæµç¢³å‘¼è¼
		/// </summary>
		/// <param name="sender">ëå§‹ ä»è¼ë™ãè¹æ……è™å†Ÿå†ãå‘å—¶ãè¼</param>
		/// <param name="e">Event</param>
		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				StakeoutCornerReferencePositionView instance = Instance as StakeoutCornerReferencePositionView;

				base.OnOptionsItemSelected(sender, e);

				// Only StationSetup is acted on, and it starts StationSetupActivity through the
				// parent activity instead of opening a fragment in this one.
				StakeoutCornerReferencePositionView.OptionMenuItem menuItem = StakeoutCornerReferencePositionView.OptionMenuItem.StationSetup;
				if (SelectItemData.GetMenuItem(sender, ref menuItem))
				{
					if (menuItem == StakeoutCornerReferencePositionView.OptionMenuItem.StationSetup)
					{
						ActivityParents.StartActivityModule(typeof(StationSetupActivity));
						return;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}
}
