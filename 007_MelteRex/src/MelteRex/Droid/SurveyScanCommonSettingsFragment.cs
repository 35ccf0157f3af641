/*
 * Scan settings screen: it builds a SurveyScanCommonSettingsView over the shared
 * GlobalData.ScanData and runs its DoWork on OnDoWork, showing any exception in the
 * unexpected-error box.
 */
using System;

namespace MelteRex.Droid
{
	public class SurveyScanCommonSettingsFragment : BaseInitSettFragment
	{
		// Interface function
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
		{
			return new ObveDex.Mobile.App.SurveyScanCommonSettingsView(GlobalData.ScanData);
		}

		public override void OnDoWork()
		{
			try
			{
				(this.Instance as ObveDex.Mobile.App.SurveyScanCommonSettingsView)?.DoWork();
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}
	}
}
