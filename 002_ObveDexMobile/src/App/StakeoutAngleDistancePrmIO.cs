/*
 * Loads and saves the last offset distance and height difference used for angle-distance stakeout.
 * Both live under one registry key, each under its own value name, and both reads and writes hand
 * RegistryMgr a default value.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    class StakeoutAngleDistancePrmIO
    {
        #region CONSTANST
        /// <summary>
        /// 規定値
        /// </summary>
        class DefaultValue
        {
            /// <summary>
            /// The default offset distance is 5, while the height difference defaults to empty.
            /// </summary>
            public static readonly Distance Length = 5;
            public static readonly Distance VerticalDiff = Distance.DataEmpty;
        }
        #endregion
        #region PROPERTY
        private static string RegKeyName { get { return "App\\StakeoutAngle"; } }

        private const string RegLength = "Length";

        private const string RegVerticalDiff = "VerticalDiff";

        public Distance Length { get; set; }

        public Distance VerticalDiff { get; set; }
        #endregion
        #region FUCTIONS
        public void Read()
        {
            Length = RegistryMgr.GetValue<Distance>(RegKeyName, RegLength, StakeoutAngleDistancePrmIO.DefaultValue.Length);
            VerticalDiff = RegistryMgr.GetValue<Distance>(RegKeyName, RegVerticalDiff, StakeoutAngleDistancePrmIO.DefaultValue.VerticalDiff);
        }

        public void Write()
        {
            // Write stores both properties as they stand, so a caller should Read first and change
            // only what it means to change, as DoWork does.
            RegistryMgr.SetValue<Distance>(RegKeyName, RegLength, Length, StakeoutAngleDistancePrmIO.DefaultValue.Length);
            RegistryMgr.SetValue<Distance>(RegKeyName, RegVerticalDiff, VerticalDiff, StakeoutAngleDistancePrmIO.DefaultValue.VerticalDiff);
        }
        #endregion
    }
}
