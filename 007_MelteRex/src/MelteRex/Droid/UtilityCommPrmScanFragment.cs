/*
 * Connects to an instrument found by scanning. On start it disconnects an offline control,
 * registers the discovery callback, and either retries the previous connection or starts
 * discovering. Tapping a device, pressing OK, or a successful retry leads into the base
 * StartConnect, which uses the scan view for OnDoWork and OnGetOrionInfo. Actions that connect,
 * open the password screen or close the app first wait for the view's search to stop.
 */
using System;
using System.Threading.Tasks;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using TInitializeOrionInfo = ObveDex.Mobile.Communications.TSControl.TInitializeOrionInfo;

namespace MelteRex.Droid;

public class UtilityCommPrmScanFragment : BaseUtilityCommFragment
{
	protected override BaseView OnCreateInstance(DataCenter dataCenter)
	{
		return new UtilityCommPrmScanView(base.GlobalData.TSControl, OnRadioTypeChanged);
	}

	protected override void OnGetParcelableData()
	{
		try
		{
			ParcelableData = GetParcelableExtraEx();
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	public override void OnStart()
	{
		try
		{
			base.OnStart();
			// Data passed from the launcher means the previous connection is retried; otherwise a
			// fresh discovery starts.
			if (ParcelableData != null)
			{
				Progress = new CustomProgressDialog(base.Activity);
				Progress.Message = AppResources.Communications_Connecting;
				Progress.Show(DoPrevConnect);
				return;
			}
			Progress = new CustomProgressDialog(base.Activity);
			Progress.Message = AppResources.Communications_Connecting;
			Progress.Show(DoNorma);
			// Radio needs no discovery result, so OK is offered at once; other types wait for
			// OnDiscoveryCompeted.
			if ((Instance as UtilityCommPrmScanView).ViewRadioType.Item == UtilityCommPrmScanView.View_RadioType.RadioType.Radio)
			{
				ChangeButtonOKStatus(true);
			}
		}
		catch (Exception exception)
		{
			Progress.Dismiss();
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// Creates the view's connection manager. If a control exists but is offline, it disconnects it
	/// and waits 5000 ms before returning. The discovery callback is registered before the view is
	/// returned.
	/// </summary>
	private async Task<UtilityCommPrmScanView> DoCommon()
	{
		UtilityCommPrmScanView scanView = Instance as UtilityCommPrmScanView;
		scanView.CreateConnectionManager(Context);
		if (TSControl != null && TSControl.ConnectionState == ObveDex.Mobile.Communications.TSControl.TConnectionState.Offline)
		{
			await GlobalData.CommDisconnectAsync();
			await Task.Delay(5000);
		}
		scanView.SetOnDiscoveryCompeted(OnDiscoveryCompeted);
		return scanView;
	}

	private async void DoNorma()
	{
		try
		{
			(await DoCommon()).StartDiscovering();
			Progress.Dismiss();
		}
		catch (Exception exception)
		{
			Progress.Dismiss();
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// Falls back to normal discovery when reconnecting to the previous device fails; on success
	/// StartConnect is posted to run after this callback instead of inline.
	/// </summary>
	private async void DoPrevConnect()
	{
		try
		{
			UtilityCommPrmScanView scanView = await DoCommon();
			if (scanView == null || !(await scanView.DoPrevConnect()))
			{
				scanView.StartDiscovering();
				Progress.Dismiss();
			}
			else
			{
				Progress.Dismiss();
				ObveDex.Mobile.Common.Util.PostHandler(StartConnect);
			}
		}
		catch (Exception exception)
		{
			Progress.Dismiss();
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// Stores the tapped device in the view, then connects only once the search has been stopped.
	/// </summary>
	protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
	{
		try
		{
			BaseViewObject data = CustomFragmentAdapter.GetItem(sender, e);
			(Instance as UtilityCommPrmScanView).SetData(data);
			WaitWiFiSearchAndDoWork(StartConnect);
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// Stops the view's timer, waits on WaitConnectionManagerSearchFinished with a limit of 10000,
	/// dismisses the dialog, and posts the callback to run afterwards.
	/// </summary>
	private void WaitWiFiSearchAndDoWork(Action callback)
	{
		Progress = new CustomProgressDialog(base.Activity);
		Progress.Message = AppResources.Communications_Connecting;
		Progress.Show(async delegate
		{
			UtilityCommPrmScanView scanView = Instance as UtilityCommPrmScanView;
			scanView.StopTimer();
			await scanView.WaitConnectionManagerSearchFinished(10000);
			Progress.Dismiss();
			ObveDex.Mobile.Common.Util.PostHandler(callback);
		});
	}

	protected override void OnButtonOKClick(object sender, EventArgs e)
	{
		try
		{
			if (Instance is UtilityCommPrmScanView scanView && scanView.CheckInputData())
			{
				StartConnect();
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	protected override void OnOptionsItemSelected(object sender, EventArgs e)
	{
		try
		{
			UtilityCommPrmScanView.OptionMenuItem item = UtilityCommPrmScanView.OptionMenuItem.DisConnect;
			base.OnOptionsItemSelected(sender, e);
			// GetMenuItem fills item by ref, and the switch runs only when it reports a match.
			if (SelectItemData.GetMenuItem(sender, ref item))
			{
				switch (item)
				{
				case UtilityCommPrmScanView.OptionMenuItem.DisConnect:
					GlobalData.CommDisconnect();
					break;
				case UtilityCommPrmScanView.OptionMenuItem.VirtualPassword:
					WaitWiFiSearchAndDoWork(delegate
					{
						StartFragment(typeof(UtilityCommPrmWiFiPasswordFragment));
					});
					break;
				}
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	protected override async void OnOptionsItemAppCloseSelected(object sender, EventArgs e)
	{
		try
		{
			if (await MesBox.ShowQuestionAsync(string.Format(AppResources.CommonMenu_ExitAsk, Activity.ApplicationTitle)))
			{
				WaitWiFiSearchAndDoWork(delegate
				{
					FinishModule();
				});
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// Discovery finished: offers OK according to radio type and rebuilds the controls so the
	/// results appear.
	/// </summary>
	private void OnDiscoveryCompeted(object sender, EventArgs e)
	{
		ChangeButtonOKStatus(enabled: true);
		ReinitializeControls(Instance);
	}

	/// <summary>
	/// Disables OK until discovery completes again, except for Radio, which
	/// ChangeButtonOKStatusMain always enables.
	/// </summary>
	private void OnRadioTypeChanged()
	{
		ChangeButtonOKStatus(enabled: false);
	}

	/// <summary>
	/// Goes through the Dispatcher so callers on any thread can update the buttons.
	/// </summary>
	private void ChangeButtonOKStatus(bool enabled)
	{
		base.Dispatcher.Invoke(delegate
		{
			ChangeButtonOKStatusMain(enabled);
		});
	}

	/// <summary>
	/// WIFI shows OK enabled as requested and hides the list. Radio shows OK always enabled and
	/// hides the list. Serial hides OK and shows the list, so a device is chosen by tapping.
	/// </summary>
	private void ChangeButtonOKStatusMain(bool enabled)
	{
		switch ((Instance as UtilityCommPrmScanView).ViewRadioType.Item)
		{
		case UtilityCommPrmScanView.View_RadioType.RadioType.WIFI:
			VisibleButtonOK = true;
			EnabledButtonOK = enabled;
			ListViewVisibility(visible: false);
			break;
		case UtilityCommPrmScanView.View_RadioType.RadioType.Radio:
			VisibleButtonOK = true;
			EnabledButtonOK = true;
			ListViewVisibility(visible: false);
			break;
		case UtilityCommPrmScanView.View_RadioType.RadioType.Serial:
			VisibleButtonOK = false;
			EnabledButtonOK = true;
			ListViewVisibility(visible: true);
			break;
		}
	}

	private void ListViewVisibility(bool visible)
	{
		if (ContentList != null)
		{
			ContentList.Visibility = (visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
		}
	}

	/// <summary>
	/// Radio fills the radio flag, port, channel and address. Serial and WIFI both fill the WiFi
	/// flag, address and port, so GetConnectionWay reports WiFi for either; any other type returns
	/// default, which maps to USB.
	/// </summary>
	protected override TInitializeOrionInfo OnGetOrionInfo()
	{
		TInitializeOrionInfo ret = default(TInitializeOrionInfo);
		UtilityCommPrmScanView scanView = Instance as UtilityCommPrmScanView;
		switch (scanView.ViewRadioType.Item)
		{
		case UtilityCommPrmScanView.View_RadioType.RadioType.Radio:
			ret.bEnableRadio = true;
			ret.iRadioSerialPort = scanView.ViewInternalSerialPort.Item;
			ret.iRadioChannel = scanView.ViewChannel.Item;
			ret.iRadioAddress = scanView.ViewID.Item;
			break;
		case UtilityCommPrmScanView.View_RadioType.RadioType.Serial:
		case UtilityCommPrmScanView.View_RadioType.RadioType.WIFI:
			ret.bEnableWiFi = true;
			ret.sWiFiAdress = scanView.ViewWiFiAdress.Item;
			ret.iPort = scanView.WiFiPort;
			break;
		}
		return ret;
	}

	/// <summary>
	/// Any exception from the view's DoWork becomes false, which makes DoConnect abort without a
	/// message.
	/// </summary>
	protected override async Task<bool> OnDoWork()
	{
		try
		{
			return await (Instance as UtilityCommPrmScanView).DoWork();
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Clears the timer, then waits on a worker thread for any search to end before disposing the
	/// connection manager, so teardown itself does not wait.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		UtilityCommPrmScanView scanView = Instance as UtilityCommPrmScanView;
		scanView.ClearTimer();
		Task.Run(async delegate
		{
			await scanView.WaitConnectionManagerSearchFinished(10000);
			scanView.DisposeConnectionManager();
		});
	}
}
