/*
 * Holds state that both GNSS setting screens share: a call counter and one settings object that
 * both screens copy their values into. RecodeData acts only once the counter reaches 2. It then
 * resets the counter and raises LimitMinSVS to a floor chosen by the GALILEO and GLONASS flags,
 * writes it, and shows a message.
 */
using System;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    internal class CommonData
    {
        /// <summary>
        /// Incremented by each screen's TabCountUp and reset to 0 only inside RecodeData.
        /// </summary>
        public static int TabCount { get; internal set; }

        public static MeasureSettingGNSSPrmIO MeasureSetting { get; internal set; }

        public static async Task RecodeData()
        {
            // Below 2 nothing changes. At 2 or more the counter is reset before the null check, so
            // a null MeasureSetting still uses up the count.
            if (TabCount < 2)
                return;
            TabCount = 0;

            if (MeasureSetting == null)
                return;

            // Both systems are tested first because each single-system branch returns. For
            // example, both on with LimitMinSVS 5 gives 7, and GALILEO alone with 5 gives 6. A
            // value already at or above its floor is left unchanged, with no write and no message.
            if (MeasureSetting.SatelliteGALILEO && MeasureSetting.SatelliteGLONASS)
            {
                if (MeasureSetting.LimitMinSVS < 7)
                {
                    MeasureSetting.LimitMinSVS = 7;
                    MeasureSetting.WriteLimitMinSVS();
                    await MesBox.ShowOKAsync(Properties.Resources.MeasureSettingGNSS_UseGlonassAndGalileo);
                }
                return;
            }

            if (MeasureSetting.SatelliteGALILEO)
            {
                if (MeasureSetting.LimitMinSVS < 6)
                {
                    MeasureSetting.LimitMinSVS = 6;
                    MeasureSetting.WriteLimitMinSVS();
                    await MesBox.ShowOKAsync(Properties.Resources.MeasureSettingGNSS_UseGalileo);
                }
                return;
            }

            if (MeasureSetting.SatelliteGLONASS)
            {
                if (MeasureSetting.LimitMinSVS < 6)
                {
                    MeasureSetting.LimitMinSVS = 6;
                    MeasureSetting.WriteLimitMinSVS();
                    await MesBox.ShowOKAsync(Properties.Resources.MeasureSettingGNSS_UseGlonass);
                }
                return;
            }
        }
    }
}
