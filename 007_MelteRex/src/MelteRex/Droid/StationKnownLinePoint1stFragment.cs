/*
 * Starts the known-line setup with the first reference point screen, built on the shared
 * known-line data that the later measure and results screens also use. OK leads to the first
 * measurement screen when the view's asynchronous DoWork returns true, and the options menu opens
 * the known-line settings screen.
 */
using System;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	public class StationKnownLinePoint1stFragment : BaseReferencePositionFragment
	{

		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StationKnownLinePoint1stView(GlobalData.StationknownLineLogicData);
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();
				// Set after base.OnStart so that the OK button shows on this screen.
				VisibleButtonOK = true;
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// In this async void handler, an exception thrown after the await is still caught by this
		/// try block, since the await happens inside it.
		/// </summary>
		protected override async void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				if (Instance is StationKnownLinePoint1stView instance && await instance.DoWork())
				{
					StartFragmentProgress(typeof(StationKnownLineMeasure1stFragment));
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

				var element = default(StationKnownLinePoint1stView.OptionMenuItem);
				if (SelectItemData.GetMenuItem(sender, ref element))
				{
					if ( element == StationKnownLinePoint1stView.OptionMenuItem.SettingStationKnownLine )
					{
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
