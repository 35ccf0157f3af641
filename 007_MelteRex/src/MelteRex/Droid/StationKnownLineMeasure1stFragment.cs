/*
 * Shows the first known-line measurement screen, built on the shared total-station control, target
 * settings and known-line data. It moves on to the second point screen only when the view's DoWork
 * reports success, and any exception goes to the unexpected-error box.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
	public class StationKnownLineMeasure1stFragment : BaseMeasureTSFragment
	{

		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new StationKnownLineMeasure1stView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.StationknownLineLogicData);
		}

		protected override void OnButtonOKClicked(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClicked(sender, e);

				if (Instance is StationKnownLineMeasure1stView instance)
				{
					if (instance.DoWork())
					{
						StartFragment(typeof(StationKnownLinePoint2ndFragment));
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
