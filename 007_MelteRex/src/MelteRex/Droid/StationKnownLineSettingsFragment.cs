/*
 * Known-line settings screen: saving runs the view's DoWork and then rereads the shared known-line
 * data, so the other known-line screens pick up the new settings.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	public class StationKnownLineSettingsFragment : BaseInitSettFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new AppSettKnownLineInstallView();
		}

		public override void OnDoWork()
		{
			try
			{
				if (Instance is AppSettKnownLineInstallView instance)
				{
					instance.DoWork();
					GlobalData.StationknownLineLogicData.Read();
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

	}
}
