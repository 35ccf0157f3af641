/*
 * Holds satellite selection options with constructor defaults: minimum angle 15.0, Glonass,
 * Galileo, L2C and Qzss on, L5 and BeiDou off.
 */
namespace ObveDex.Mobile.Communications
{
	public class GNSSSatelliteMask
	{
		public GNSSSatelliteMask()
		{
			MinimumAngle = (Common.Angle)15.0;
			Glonass = true;
			Galileo = true;
			L2C = true;
			L5 = false;
			Qzss = true;
            BeiDou = false;
		}

		public Common.Angle MinimumAngle { get; set; }

		public bool Glonass { get; set; }

		public bool Galileo { get; set; }

		public bool L2C { get; set; }

		public bool L5 { get; set; }

		public bool Qzss { get; set; }
        public bool BeiDou { get; set; }
    }
}
