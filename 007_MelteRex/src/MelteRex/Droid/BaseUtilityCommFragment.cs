/*
 * Connects the app to an instrument for the communication settings screens, then routes the user
 * onward. StartConnect first tears down any existing TSControl. Under a progress dialog it then
 * runs the subclass's OnDoWork and, if that succeeds, builds and connects a new TSControl. On
 * success the normal path hooks connection-change events and moves to the next screen; on failure
 * it shows an error chosen from ConnectError or the connection route and disconnects. A separate
 * test-measure path reuses the same connect step, then treats TestStatus as a three-state cycle
 * driven by the left button and the distance-result event.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using SiteMeasure;
using TInitializeOrionInfo = ObveDex.Mobile.Communications.TSControl.TInitializeOrionInfo;
using MsrDistEventType = ObveDex.Mobile.Communications.MsrDistEventType;

namespace MelteRex.Droid;

public abstract class BaseUtilityCommFragment : BaseFragment
{
	/// <summary>
	/// States of the test-measure cycle: None is idle, MeasureStart means the next left click
	/// begins measuring, and Measureing means a measurement is running and the next left click
	/// stops it.
	/// </summary>
	private enum MsrTestStatus
	{
		None,
		MeasureStart,
		Measureing
	}

	/// <summary>
	/// Used only to pick the error text in EndModuleCommError, and derived from the connection
	/// flags by GetConnectionWay.
	/// </summary>
	private enum ConnectionWay
	{
		USB,
		Bluetooth,
		Serial,
		Radio,
		WiFi
	}

	/// <summary>
	/// Connection parameters from OnGetOrionInfo; set only on the non-data-recorder path of Connect
	/// and read later by EndModuleCommError to choose the message.
	/// </summary>
	protected TInitializeOrionInfo OrionInfo;

	/// <summary>
	/// Decides whether DoConnect hands the result to EndModule or to TestMeasureModule; OnResume
	/// resets it to false.
	/// </summary>
	private bool IsMsrTest { get; set; }

	private MsrTestStatus TestStatus { get; set; }

	/// <summary>
	/// Stored in GlobalData rather than in the fragment. It returns null while the fragment is
	/// detached or GlobalData is missing, and in that case the setter drops the value, so callers
	/// must null-check.
	/// </summary>
	protected ObveDex.Mobile.Communications.TSControl TSControl
	{
		get
		{
			if ((object)base.Activity != null && GlobalData != null && GlobalData != null)
			{
				return GlobalData.TSControl;
			}
			return null;
		}
		set
		{
			if ((object)base.Activity != null && GlobalData != null && GlobalData != null)
			{
				GlobalData.TSControl = value;
			}
		}
	}

	/// <summary>
	/// Returns the test cycle to idle each time the screen comes back, so the next left click
	/// starts from None.
	/// </summary>
	public override void OnResume()
	{
		try
		{
			base.OnResume();
			TestStatus = MsrTestStatus.None;
			IsMsrTest = false;
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	public override void OnPause()
	{
		try
		{
			base.OnPause();
			// Unhooks the result handler that TestMeasureStart added, so a paused screen stops
			// reacting to distance results.
			if (TSControl != null)
			{
				GlobalData.TSControl.MsrDistChanged -= OnEdmDataReceived;
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// Supplies the parameters passed to AutoConnect; Connect calls it only after OnDoWork has
	/// succeeded and only outside data-recorder mode.
	/// </summary>
	protected abstract TInitializeOrionInfo OnGetOrionInfo();

	/// <summary>
	/// Subclass preparation that runs before connecting; returning false dismisses the dialog and
	/// aborts the connect without a message.
	/// </summary>
	protected abstract Task<bool> OnDoWork();

	protected void StartConnect()
	{
		StartConnectMain(isMsrTest: false);
	}

	/// <summary>
	/// Drops any existing connection first: it unhooks GlobalData's handlers (both events in
	/// data-recorder mode), disconnects, and clears the shared references, so Connect always starts
	/// from a newly created TSControl.
	/// </summary>
	private void StartConnectMain(bool isMsrTest)
	{
		IsMsrTest = isMsrTest;
		BaseApplication globalData = GlobalData;
		ObveDex.Mobile.Communications.TSControl tSControl = TSControl;
		if (tSControl != null)
		{
			if (TSControl.IsDataRecorderMode)
			{
				tSControl.ConnectionChanged -= globalData.OnConnectionChanged;
				tSControl.BluetoothConnectionChanged -= globalData.OnConnectionChanged;
			}
			else
			{
				tSControl.ConnectionChanged -= globalData.OnConnectionChanged;
			}
			tSControl.Disconnect();
			TSControl = null;
			MesBox.TSControl = null;
		}
		Progress = new CustomProgressDialog(base.Activity);
		Progress.Message = AppResources.Communications_Connecting;
		Progress.Show(DoConnect);
	}

	/// <summary>
	/// Runs OnDoWork, then Connect, then dispatches the result to the UI thread, where it goes to
	/// EndModule or TestMeasureModule according to IsMsrTest. An IOException is swallowed silently,
	/// other exceptions are shown, and the finally block dismisses the dialog on every path.
	/// </summary>
	private async void DoConnect()
	{
		try
		{
			bool workRes = await OnDoWork();
			if (!workRes)
			{
				Progress.Dismiss();
				return;
			}
			bool connectRes = await Connect();
			base.Dispatcher.Invoke(delegate
			{
				Progress.Dismiss();
				if (!IsMsrTest)
				{
					EndModule(connectRes);
				}
				else
				{
					TestMeasureModule(connectRes);
				}
			});
		}
		catch (IOException)
		{
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
		finally
		{
			Progress.Dismiss();
		}
	}

	/// <summary>
	/// Creates a TSControl in GlobalData and connects it, using ConnectBT in data-recorder mode and
	/// AutoConnect with the subclass's OrionInfo otherwise. It returns false when GlobalData is
	/// null or creation yields null, and turns any exception into a shown message plus false.
	/// </summary>
	private async Task<bool> Connect()
	{
		bool ret = false;
		try
		{
			BaseApplication globalData = GlobalData;
			if (globalData == null)
			{
				return ret;
			}
			globalData.TSControl = ObveDex.Mobile.App.Utility.CreateTSContorol();
			if (globalData.TSControl != null)
			{
				if (TSControl.IsDataRecorderMode)
				{
					ret = await globalData.TSControl.ConnectBT(string.Empty, true, false);
				}
				else
				{
					OrionInfo = OnGetOrionInfo();
					ret = await globalData.TSControl.AutoConnect(OrionInfo);
				}
				// Publishes the new control to SiteMeasure.Device and updates the status-bar icon
				// with the result, whether or not the connect succeeded.
				SiteMeasure.Device.TSControl = GlobalData.TSControl;
				SiteMeasure.Device.StatusBarIcon(ret);
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
			ret = false;
		}
		return ret;
	}

	private void EndModule(bool res)
	{
		if (res)
		{
			EndModuleCommSuccess();
		}
		else
		{
			EndModuleCommError(false);
		}
	}

	/// <summary>
	/// In data-recorder mode it hooks the Bluetooth event. If the sync data matches, it then
	/// finishes the module (when hosted by UtilityCommSubMenuTSActivity) or opens
	/// InitSettCorrectionTSFragment; otherwise it opens the sync-data detail screen. Other modes
	/// reject an unsupported model, or else hook the connection event and send parameters under a
	/// new dialog.
	/// </summary>
	private void EndModuleCommSuccess()
	{
		ObveDex.Mobile.Communications.TSControl tSControl = TSControl;
		BaseApplication globalData = GlobalData;
		if (tSControl != null && globalData != null)
		{
			// A ConnectError of 6 still counts as a success here; it only adds the expiring-soon
			// warning before continuing.
			if (tSControl.ConnectError == 6)
			{
				MesBox.ShowWarning(AppResources.SubscriptionExpireSoon);
			}
			if (TSControl.IsDataRecorderMode)
			{
				tSControl.BluetoothConnectionChanged += globalData.OnConnectionChanged;
				ObveDex.Mobile.Common.Sound.Play(ObveDex.Mobile.Common.Sound.CommonSound.OK);
				if (ObveDex.Mobile.App.Utility.IsSameSyncData(tSControl.SyncData))
				{
					if (base.Activity.GetType().Equals(typeof(UtilityCommSubMenuTSActivity)))
					{
						FinishModule();
						return;
					}
					StartFragmentEx(typeof(InitSettCorrectionTSFragment), new ParcelableData());
				}
				else
				{
					StartFragmentEx(typeof(UtilityCommSyncDataDetailFragment));
				}
				return;
			}
			// The model check runs before any handler is attached, so a rejected model is
			// disconnected with nothing left hooked to this flow.
			if (!UtilityCommPrmTSMoterView.CheckConnectedTSModel(tSControl))
			{
				globalData.CommDisconnect();
				return;
			}
			tSControl.ConnectionChanged += globalData.OnConnectionChanged;
			base.Dispatcher.Invoke(delegate
			{
				Progress = new CustomProgressDialog(base.Activity);
				Progress.Message = AppResources.Communications_Connecting;
				Progress.Show(StartBubbleFragment);
			});
		}
	}

	/// <summary>
	/// SetParameter runs on a worker thread; only the icon, sound, dialog dismissal and navigation
	/// to UtilityBubbleFragment go back through the Dispatcher.
	/// </summary>
	private void StartBubbleFragment()
	{
		Task.Run(delegate
		{
			ObveDex.Mobile.App.Utility.SetParameter(TSControl);
			base.Dispatcher.Invoke(delegate
			{
				SiteMeasure.Device.StatusBarIcon(true);
				Progress.Dismiss();
				ObveDex.Mobile.Common.Sound.Play(ObveDex.Mobile.Common.Sound.CommonSound.OK);
				ParcelableData context2 = new ParcelableData(true);
				StartFragmentEx(typeof(UtilityBubbleFragment), context2);
			});
		});
	}

	/// <summary>
	/// On the UI thread it shows one error: ConnectError values 2, 5 and 4 have their own texts,
	/// and any other value falls back to data-recorder mode or the connection route. It then
	/// disconnects and clears the shared references. If TSControl or GlobalData is null, no message
	/// is shown. Both callers here pass false, so the module stays open.
	/// </summary>
	private void EndModuleCommError(bool mode)
	{
		if (base.Activity != null)
		{
			base.Activity.RunOnUiThread(async delegate
			{
				ObveDex.Mobile.Communications.TSControl tsControl = TSControl;
				BaseApplication globalData = GlobalData;
				if (tsControl != null && globalData != null)
				{
					switch (tsControl.ConnectError)
					{
					case 2:
						await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_ConnectFailCheckBattery);
						break;
					case 5:
						await MesBox.ShowErrorAsync(AppResources.SubscriptionExpired);
						break;
					case 4:
						await MesBox.ShowErrorAsync(AppResources.SubscriptionNotSupported);
						break;
					default:
						if (TSControl.IsDataRecorderMode)
						{
							await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_MeasureFail);
						}
						else
						{
							switch (GetConnectionWay(OrionInfo))
							{
							case ConnectionWay.USB:
								await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_MeasureFail);
								break;
							case ConnectionWay.Bluetooth:
								await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_MeasureFail);
								break;
							case ConnectionWay.Serial:
								await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_ConnectFailCheckCommPort);
								break;
							case ConnectionWay.Radio:
								await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_ConnectFailCheckChannelID);
								break;
							case ConnectionWay.WiFi:
								await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_MeasureFail);
								break;
							}
						}
						break;
					}
					tsControl.Disconnect();
					TSControl = null;
					MesBox.TSControl = null;
					if (mode)
					{
						FinishModule();
					}
				}
			});
		}
	}

	/// <summary>
	/// Flags are tested in order WiFi, Serial, Bluetooth (either BT flag), Radio, with USB as the
	/// fallback. For example, info with both bEnableWiFi and bEnableRadio set yields WiFi, and a
	/// default struct with no flags yields USB.
	/// </summary>
	private static ConnectionWay GetConnectionWay(TInitializeOrionInfo orionInfo)
	{
		if (orionInfo.bEnableWiFi)
		{
			return ConnectionWay.WiFi;
		}
		if (orionInfo.bEnableSerial)
		{
			return ConnectionWay.Serial;
		}
		if (orionInfo.bEnableBT || orionInfo.bEnableBTRadio)
		{
			return ConnectionWay.Bluetooth;
		}
		if (orionInfo.bEnableRadio)
		{
			return ConnectionWay.Radio;
		}
		return ConnectionWay.USB;
	}

	/// <summary>
	/// Goes into the test only when the connect succeeded and a control exists; otherwise it
	/// reports the error and stays on the screen.
	/// </summary>
	private void TestMeasureModule(bool res)
	{
		ObveDex.Mobile.Communications.TSControl tSControl = TSControl;
		if (res && tSControl != null)
		{
			TestMeasureStart();
		}
		else
		{
			EndModuleCommError(false);
		}
	}

	/// <summary>
	/// Binds the control to the activity's dispatcher, subscribes OnEdmDataReceived, and turns tilt
	/// and axis correction on with a normal target. If the user confirms, it sets MeasureStart and
	/// simulates a left click, which starts measuring and moves to Measureing.
	/// </summary>
	private void TestMeasureStart()
	{
		if (base.Activity != null)
		{
			base.Activity.RunOnUiThread(async delegate
			{
				TSControl.Activity = new ObveDex.Mobile.Communications.ActivityWPF(base.Activity.Dispatcher);
				TSControl.MsrDistChanged += OnEdmDataReceived;
				TSControl.CorrectionTilt = TSControl.CorrectionTiltValue.OnValue;
				TSControl.CorrectionAxis = TSControl.CorrectionValue.OnValue;
				TSControl.TargetType = TSControl.MsrTarget.Normal;
				ObveDex.Mobile.Common.Sound.Play(ObveDex.Mobile.Common.Sound.CommonSound.OK);
				if (await MesBox.ShowQuestionAsync(AppResources.CommuicationsMsg_CheckMeasure))
				{
					TestStatus = MsrTestStatus.MeasureStart;
					SetButtonStatus(TestStatus);
					OnButtonLeftClick(this, EventArgs.Empty);
				}
				else
				{
					TestStatus = MsrTestStatus.None;
				}
			});
		}
	}

	/// <summary>
	/// Without a control, a press in None connects in test mode. With a live control, the first
	/// press goes None to MeasureStart (Abort caption, OK disabled), starts measuring, and sets
	/// Measureing. The next press stops measuring and restores the button.
	/// </summary>
	protected override void OnButtonLeftClick(object sender, EventArgs e)
	{
		try
		{
			switch (TestStatus)
			{
			case MsrTestStatus.None:
				if (TSControl == null)
				{
					StartConnectMain(isMsrTest: true);
					break;
				}
				TestStatus = MsrTestStatus.MeasureStart;
				SetButtonStatus(TestStatus);
				TestMeasure();
				TestStatus = MsrTestStatus.Measureing;
				break;
			case MsrTestStatus.MeasureStart:
				TestMeasure();
				TestStatus = MsrTestStatus.Measureing;
				break;
			case MsrTestStatus.Measureing:
				TestStatus = MsrTestStatus.None;
				SetButtonStatus(TestStatus);
				ObveDex.Mobile.Communications.TSControl.MeasureStopDist();
				break;
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// A distance measurement already running is stopped before a new normal one is started.
	/// </summary>
	private void TestMeasure()
	{
		ObveDex.Mobile.Communications.TSControl tSControl = TSControl;
		if (tSControl != null)
		{
			if (tSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.Dist)
			{
				ObveDex.Mobile.Communications.TSControl.MeasureStopDist();
			}
			ObveDex.Mobile.Communications.TSControl.MeasureStartDist(TSControl.MsrMode.Normal, TSControl.MsrTarget.Normal, false);
		}
	}

	/// <summary>
	/// Reacts only to result events and ignores the others. On the UI thread it returns the cycle
	/// to None, restores the button, plays the success sound and toast, and stops the distance
	/// measurement if it is still running.
	/// </summary>
	private void OnEdmDataReceived(object sender, MsrDistEventArgs e)
	{
		try
		{
			if (base.Activity != null)
			{
				base.Activity.RunOnUiThread(delegate
				{
					if (e.EventType == MsrDistEventType.EventResult)
					{
						ObveDex.Mobile.Communications.TSControl tSControl = TSControl;
						if (tSControl != null)
						{
							TestStatus = MsrTestStatus.None;
							SetButtonStatus(TestStatus);
							ObveDex.Mobile.Common.Sound.Play(ObveDex.Mobile.Common.Sound.CommonSound.Success);
							MesBox.ShowToast(AppResources.CommunicationsMsg_MeasureSuccess);
							if (tSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.Dist)
							{
								ObveDex.Mobile.Communications.TSControl.MeasureStopDist();
							}
						}
					}
				});
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// MeasureStart shows Abort and disables OK; None and Measureing show the confirm caption and
	/// enable OK.
	/// </summary>
	private void SetButtonStatus(MsrTestStatus status)
	{
		switch (status)
		{
		case MsrTestStatus.MeasureStart:
			ButtonLeftCaption = AppResources.CommonCaption_Abort;
			EnabledButtonOK = false;
			break;
		case MsrTestStatus.None:
		case MsrTestStatus.Measureing:
			ButtonLeftCaption = AppResources.Communications_MsrConfirm;
			EnabledButtonOK = true;
			break;
		}
	}
}
