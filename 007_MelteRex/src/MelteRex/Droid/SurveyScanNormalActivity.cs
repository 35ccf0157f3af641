/*
 * Portrait-only activity for normal scanning. On creation it replaces GlobalData.ScanData with a
 * new ScanData and its SurveyScanTools, then starts SurveyScanNormalVideoFragment. On destruction
 * it releases the scan parameter model and ends the overlay.
 */
using System;
using Android.OS;

namespace MelteRex.Droid
{
	[Android.App.Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateAlwaysHidden)]
	public class SurveyScanNormalActivity : BaseActivity
	{
		public override string ApplicationTitle
		{
			get { return ObveDex.Mobile.App.AppResources.MainMenu_Scan_Normal; }
		}

		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				// Called by the super
				base.OnCreate(bundle);

				// Create ScanData initial objects
				GlobalData.ScanData = new ObveDex.Mobile.App.ScanData(GlobalData.DataCenter);
				// The tools take the new ScanData, so that object must exist first. The fragment
				// starts afterwards so it sees both.
				GlobalData.ScanData.SurveyScanTools = new SurveyScanTools(GlobalData.TSControl, GlobalData.ScanData);

				// Start fragment
				this.StartFragment(bundle, typeof(SurveyScanNormalVideoFragment));
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnDestroy()
		{
			try
			{
				base.OnDestroy();
				// Runs after base.OnDestroy. Cleanup is skipped when the tools are missing or of
				// another type.
				var scanTools = GlobalData.ScanData.SurveyScanTools as SurveyScanTools;
				if (scanTools != null)
				{
					scanTools.UninitializeScanParameterModel();
					scanTools.OverlayEnd();
				}
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}
	}
}
