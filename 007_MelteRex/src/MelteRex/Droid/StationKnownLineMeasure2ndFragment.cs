/*
 * Shows the second known-line measurement screen, using the same shared total-station control,
 * target settings and known-line data. It opens the results screen only when the view's DoWork
 * succeeds, and exceptions go to the unexpected-error box.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	public class StationKnownLineMeasure2ndFragment : BaseMeasureTSFragment
	{

		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new StationKnownLineMeasure2ndView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.StationknownLineLogicData);
		}

		protected override void OnButtonOKClicked(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClicked(sender, e);

				if (Instance is StationKnownLineMeasure2ndView instance)
				{
					if (instance.DoWork())
					{
						StartFragment(typeof(StationKnownLineResultsFragment));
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
