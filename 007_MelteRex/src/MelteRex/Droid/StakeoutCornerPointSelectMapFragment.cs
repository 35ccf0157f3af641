/*
 * Map tab for corner stakeout. The view is built with a setup flag that is the current station's
 * SetupDone for non-GNSS instruments and false for GNSS. A map entity tap is handled as an OK
 * press, which checks the chosen point and opens a measurement fragment the same way the list tab
 * does. The viewport is kept in GlobalData.ZoomRangeLocal, saved on pause and reapplied on resume,
 * and SaveZoomRange returns false.
 */
namespace MelteRex.Droid
{
	using System;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Cad;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ï¾‚ï¾ Ûâ›ï¾Xï¿¢ ï¿¨è¶¯ï¾Ÿï¯ · ï¾€SBFragment
	/// </summary>
	public class StakeoutCornerPointSelectMapFragment : BaseCoordSelectMapFragment
	{
		/// <summary>
		/// Viewï½µï½¸
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			this.ParcelableData = GetParcelableExtraEx();
			bool isSetup = false;
			// For GNSS instruments isSetup stays false and the station's setup state is never
			// read.
			if (!ConnectInstrumnetStylePrmIO.IsGNSS)
			{
				isSetup = dataCenter.CurrentStation.SetupDone;
			}
			
			return new StakeoutCornerPointSelectMapView(GlobalData.DataCenter, GlobalData.StakeoutCornerLogic, isSetup);
		}

		/// <summary>
		/// ã»·Uè±†ï½µå¾å”†
		/// </summary>
		protected override void OnCacControlEntityClickedCallback()
		{
			// An entity tap takes the same path as the OK button.
			OnButtonOKClick(this, EventArgs.Empty);
		}

		/// <summary>
		/// ãƒœã‚¿ãƒ³oKãŒãš¼ã‚Œãšœãã€ autoã‚ªãƒ¼ãƒ«ã‚’å‘¼ã¼ãš¼ã‚Œãšœã
		/// </summary>
		/// <param name="sender">a˜|å‘¼ëè°å‘¼è„å§‹</param>
		/// <param name="e">ï¾Œï½²ï¾ï½¸ï½ºï¾ï½³</param>
		protected override async void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				StakeoutCornerPointSelectMapView instance = Instance as StakeoutCornerPointSelectMapView;

				StakeoutInfo stakeoutInfo = null;
				if (instance != null)
				{
					stakeoutInfo = instance.StakeoutInfo;
				}
				// Nothing happens when the view has no StakeoutInfo or CheckSelectCoord rejects it
				// against the current station.
				if ((stakeoutInfo != null) && (StakeoutTools.CheckSelectCoord(stakeoutInfo.TargetCoordinate, this.GlobalData.DataCenter.CurrentStation)))
				{
					GlobalData.StakeoutLogic.StakeoutInfo = stakeoutInfo;
					GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutCornerPointSelectTabFragment);

					bool isGNSS = GlobalData.StakeoutCornerLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Wgs84;
					await StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), isGNSS, false);
				}
				
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// CADRg[ï¯·è…°
		/// </summary>
		protected override bool SaveZoomRange
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// ï¾ï¯¹ï½¶ï½¬ï½¾å§€ï½½ï½²å¸›æ±°
		/// </summary>
		public override void OnResume()
		{
			try
			{
				base.OnResume();

				var instance = Instance as StakeoutCornerPointSelectMapView;
				if (instance != null)
				{
					// The saved viewport is applied only when one exists; after the activity
					// clears it on destroy, the map keeps whatever zoom it already has.
					var cadControl = GetCadControl(this.CadControlImageView, instance.CadControlType);
					if ((cadControl != null) && (GlobalData.ZoomRangeLocal != null))
					{
						cadControl.ZoomWindow(GlobalData.ZoomRangeLocal);
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ï¾ï¾ï¾Ş°Ü‚ï½°Ü‡abè°…ï¾Œï¾„å§€ï½½ï½²å¸›æ±°
		/// </summary>
		public override void OnPause()
		{
			try
			{
				base.OnPause();

				var instance = Instance as StakeoutCornerPointSelectMapView;
				if (instance != null)
				{
					CadControl cadControl = GetCadControl(this.CadControlImageView, instance.CadControlType);
					if (cadControl != null)
					{
						// Stored after base.OnPause so the next OnResume of this tab can return
						// the map to the same view.
						GlobalData.ZoomRangeLocal = cadControl.GetCurrentViewport();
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
