/*
 * Saves WiFi settings when the user leaves: Back runs the view's DoWork on a worker thread under a
 * progress dialog, then returns to the UI thread to close the fragment.
 */
using System;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid;

public class UtilityCommPrmWiFiFragment : BaseFragment
{
	protected override BaseView OnCreateInstance(DataCenter dataCenter)
	{
		return new UtilityCommPrmWiFiView(base.GlobalData.TSControl);
	}

	protected override void OnButtonBackClick(object sender, EventArgs e)
	{
		try
		{
			Progress = new CustomProgressDialog(base.Activity);
			Progress.Message = AppResources.CommonMessage_ProgressDoing;
			Progress.Show(DoWork);
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// An exception from DoWork keeps the fragment open and shows the error; otherwise the fragment
	/// closes, and a true result adds the power-off warning.
	/// </summary>
	private void DoWork()
	{
		try
		{
			Task.Run(async delegate
			{
				bool ret;
				try
				{
					ret = await (Instance as UtilityCommPrmWiFiView).DoWork();
				}
				catch (Exception exception)
				{
					base.Dispatcher.Invoke(delegate
					{
						Progress.Dismiss();
						MesBox.ShowUnexpected(exception);
					});
					return;
				}
				base.Dispatcher.Invoke(delegate
				{
					Progress.Dismiss();
					FinishFragmentEx();
					if (ret)
					{
						MesBox.ShowWarning(UtilityCommPrmWiFiView.CommunicationsWiFiMessage_PowerOff);
					}
				});
			});
		}
		catch (Exception exception)
		{
			Progress.Dismiss();
			MesBox.ShowUnexpected(exception);
		}
	}
}
