using System;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using TInitializeOrionInfo = ObveDex.Mobile.Communications.TSControl.TInitializeOrionInfo;

namespace MelteRex.Droid;

/// <summary>
/// Connection screen of the motorised instruments (Focus, S-Series, SPS, RTS): the link, its port
/// and the radio channel and ID.
/// </summary>
public class UtilityCommPrmTSMoterFragment : BaseUtilityCommFragment
{
	protected override BaseView OnCreateInstance(DataCenter dataCenter)
	{
		return new UtilityCommPrmTSMoterView(base.GlobalData.TSControl);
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

	/// <summary>
	/// Any current connection is dropped when the screen starts; with parcelable data the
	/// connection starts straight away.
	/// </summary>
	public override void OnStart()
	{
		try
		{
			base.OnStart();
			if (TSControl != null)
			{
				TSControl.Disconnect();
			}
			VisibleButtonOK = true;
			if (ParcelableData != null)
			{
				StartConnect();
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	protected override void OnButtonOKClick(object sender, EventArgs e)
	{
		try
		{
			if (Instance is UtilityCommPrmTSMoterView moterView && moterView.CheckInputData())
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
			UtilityCommPrmTSMoterView.OptionMenuItem item = UtilityCommPrmTSMoterView.OptionMenuItem.Disconnect;
			base.OnOptionsItemSelected(sender, e);
			if (SelectItemData.GetMenuItem(sender, ref item) && item == UtilityCommPrmTSMoterView.OptionMenuItem.Disconnect)
			{
				GlobalData.CommDisconnect();
			}
		}
		catch (Exception exception)
		{
			MesBox.ShowUnexpected(exception);
		}
	}

	/// <summary>
	/// The chosen link with its port: the internal radio on an internal port, the external radio
	/// and the Bluetooth serial link on an external (Bluetooth) port, both radios with their
	/// channel and ID. USB sets none: the connection settings have no USB link.
	/// </summary>
	protected override TInitializeOrionInfo OnGetOrionInfo()
	{
		TInitializeOrionInfo ret = default(TInitializeOrionInfo);
		UtilityCommPrmTSMoterView moterView = Instance as UtilityCommPrmTSMoterView;
		switch (moterView.ViewRadioType.Item)
		{
		case UtilityCommPrmTSMoterView.View_RadioType.RadioType.Radio:
			ret.bEnableRadio = true;
			ret.iRadioSerialPort = moterView.ViewInternalSerialPort.Item;
			ret.iRadioChannel = moterView.ViewChannel.Item;
			ret.iRadioAddress = moterView.ViewID.Item;
			break;
		case UtilityCommPrmTSMoterView.View_RadioType.RadioType.BluetoothRadio:
			ret.bEnableBTRadio = true;
			ret.iRadioSerialPort = moterView.ViewExternalSerialPort.Item;
			ret.iRadioChannel = moterView.ViewChannel.Item;
			ret.iRadioAddress = moterView.ViewID.Item;
			break;
		case UtilityCommPrmTSMoterView.View_RadioType.RadioType.BluetoothSerial:
			ret.bEnableSerial = true;
			ret.iRadioSerialPort = moterView.ViewExternalSerialPort.Item;
			break;
		}
		return ret;
	}

	/// <summary>
	/// The view's work runs synchronously, and the method always reports success, so a connection
	/// is always attempted.
	/// </summary>
	protected override async Task<bool> OnDoWork()
	{
		(Instance as UtilityCommPrmTSMoterView).DoWork();
		await Task.Delay(1);
		return true;
	}
}
