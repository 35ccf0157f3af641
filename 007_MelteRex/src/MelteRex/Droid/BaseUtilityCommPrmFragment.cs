/*
 * Base for parameter screens that reuse the connect flow but read nothing from their launching
 * intent.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using TInitializeOrionInfo = ObveDex.Mobile.Communications.TSControl.TInitializeOrionInfo;

namespace MelteRex.Droid;

public abstract class BaseUtilityCommPrmFragment : BaseUtilityCommFragment
{
	protected override void OnGetParcelableData()
	{
	}
}
