/*
 * Handles manual connection. On start it disconnects any existing control and shows OK; when
 * launched with data it connects at once through the base flow. Pressing OK connects only after
 * the view accepts its input, and the options menu can disconnect. OnDoWork runs the view's DoWork
 * and reports success, and OnGetOrionInfo returns an empty parameter set.
 */
using System;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using TInitializeOrionInfo = ObveDex.Mobile.Communications.TSControl.TInitializeOrionInfo;

namespace MelteRex.Droid;

public class UtilityCommPrmTSManualFragment : BaseUtilityCommFragment
{
	protected override BaseView OnCreateInstance(DataCenter dataCenter)
	{
		return new UtilityCommPrmTSManualView(base.GlobalData.TSControl);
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
			if (TSControl != null)
			{
				TSControl.Disconnect();
			}
			VisibleButtonOK = true;
			if (ParcelableData != null)
			{
				// Launch data makes the screen connect straight away instead of waiting for OK.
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
			if (Instance is UtilityCommPrmTSManualView manualView && manualView.CheckInputData())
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
			UtilityCommPrmTSManualView.OptionMenuItem item = UtilityCommPrmTSManualView.OptionMenuItem.DisConnect;
			base.OnOptionsItemSelected(sender, e);
			if (SelectItemData.GetMenuItem(sender, ref item) && item == UtilityCommPrmTSManualView.OptionMenuItem.DisConnect)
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
	/// No flags are set, so a failed connect is reported using the USB branch of GetConnectionWay.
	/// </summary>
	protected override TInitializeOrionInfo OnGetOrionInfo()
	{
		return default(TInitializeOrionInfo);
	}

	/// <summary>
	/// Returns true whatever the view's DoWork does, so DoConnect always goes on to Connect.
	/// </summary>
	protected override async Task<bool> OnDoWork()
	{
		(Instance as UtilityCommPrmTSManualView).DoWork();
		await Task.Delay(1);
		return true;
	}
}
