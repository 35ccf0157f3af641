/*
 * Loads and saves the pitch and horizontal input method used when creating a road, under the
 * settings section Settings\RoadManagerCreate. It falls back to a pitch of 20.0 and IPCoord when
 * RegistryMgr supplies the default.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	internal class RoadSelectPrmIO
	{
		public Distance Pitch { get; set; }

		public HorizontalMethod HorizontalMethod { get; set; }

		public void Read()
		{
			this.Pitch = RegistryMgr.GetValue<Distance>("Settings\\RoadManagerCreate", "Pitch", RoadSelectPrmIO.DefaultValue.Pitch);
			this.HorizontalMethod = RegistryMgr.GetValue<HorizontalMethod>("Settings\\RoadManagerCreate", "HorizontalMethod", RoadSelectPrmIO.DefaultValue.HorizontalMethod);
		}

		public void Write()
		{
			RegistryMgr.SetValue<Distance>("Settings\\RoadManagerCreate", "Pitch", this.Pitch, RoadSelectPrmIO.DefaultValue.Pitch);
			RegistryMgr.SetValue<HorizontalMethod>("Settings\\RoadManagerCreate", "HorizontalMethod", this.HorizontalMethod, RoadSelectPrmIO.DefaultValue.HorizontalMethod);
		}

		/// <summary>
		/// Read and Write use the same defaults, so a value that was never saved reads back the
		/// same as the default that Write passes.
		/// </summary>
		private class DefaultValue
		{
			public static readonly Distance Pitch = 20.0;

			public static readonly HorizontalMethod HorizontalMethod = HorizontalMethod.IPCoord;
		}
	}
}
