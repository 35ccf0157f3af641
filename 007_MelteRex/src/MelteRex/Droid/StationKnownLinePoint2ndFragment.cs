/*
 * Second reference point screen of the known-line setup, sharing the known-line data with the
 * other known-line screens. OK opens the second measurement screen when the view's asynchronous
 * DoWork returns true. The options menu's settings item opens the known-line settings screen.
 */
using System;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	public class StationKnownLinePoint2ndFragment : BaseReferencePositionFragment
	{

		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StationKnownLinePoint2ndView(GlobalData.StationknownLineLogicData);
		}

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
		/// As an async void handler, it relies on this try block to catch exceptions from the
		/// awaited DoWork.
		/// </summary>
		protected override async void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				if (Instance is StationKnownLinePoint2ndView instance && await instance.DoWork())
				{
					StartFragmentProgress(typeof(StationKnownLineMeasure2ndFragment));
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// Called when the item on the display of menu options is selected.
		/// </summary>
		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				var element = default(StationKnownLinePoint2ndView.OptionMenuItem);
				if (SelectItemData.GetMenuItem(sender, ref element))
				{
					if (element == StationKnownLinePoint2ndView.OptionMenuItem.SettingStationKnownLine2nd)
					{
						(Instance as StationKnownLinePoint2ndView).WriteToReg();
						StartFragment(typeof(StationKnownLineSettingsFragment));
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
