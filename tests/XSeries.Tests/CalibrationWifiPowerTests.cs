/*
 * Checks the calibration, Wi-Fi configuration and power interfaces against a Rig. The Rig joins a
 * connected sensor to an instrument object whose tilt and battery level the tests set directly.
 * Changes made on the instrument reach the sensor later, so the tests check them through
 * Rig.WaitUntil.
 */
using System;
using System.IO;
using System.Linq;
using Brimeto.Ssi;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;
using Brimeto.Ssi.DriverCommon.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Power;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation.Calibration;
using Brimeto.Ssi.Interfaces.WifiConfiguration;
using Xunit;

namespace XSeries.Tests
{
    public class CalibrationWifiPowerTests
    {
        [Fact]
        public void Calibration_CompensatorLevelsTheInstrument_AndTheReportIsWritten()
        {
            using var rig = new Rig();
            var calibration = new SsiCalibration(rig.Sensor);
            // A tilt of 0.01 and 0.02 is inside the compensator's range;
            // Calibration_TiltOutOfRangeFails uses 0.1 instead.
            rig.Instrument.Tilt(0.01, 0.02);

            calibration.GetCalibration(CalibrationTypeTotalStation.Compensator).RunCalibrationBlocking(Array.Empty<ICalibrationParameter>());
            // The tilt state must come back to Okay once the compensator has levelled the
            // instrument.
            Assert.True(Rig.WaitUntil(() => new SsiTilt(rig.Sensor).GetTilt().State == TiltState.Okay));

            // A new temporary directory for each run, so the report file cannot exist before the
            // calibration writes it.
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Report.json");
            calibration.GetCalibration(CalibrationTypeTotalStation.SystemDiagnosticReport)
                .RunCalibrationBlocking(new ICalibrationParameter[] { new CalibrationParameterReportFilePath(path) });
            Assert.Contains("\"testKey\":\"fieldCalibration\"", File.ReadAllText(path));
            // After both blocking runs, no calibration stays active.
            Assert.Equal(CalibrationType.None, calibration.ActiveCalibrationType);
        }

        [Fact]
        public void Calibration_TiltOutOfRangeFails()
        {
            using var rig = new Rig();
            // 0.1 on both axes is beyond the compensator's range. The blocking run throws an
            // SsiException instead of returning.
            rig.Instrument.Tilt(0.1, 0.1);

            var failed = Assert.Throws<SsiException>(() => new SsiCalibration(rig.Sensor)
                .GetCalibration(CalibrationTypeTotalStation.Compensator).RunCalibrationBlocking(Array.Empty<ICalibrationParameter>()));
            Assert.Equal("The scanner level is out of range", failed.Message);
        }

        [Fact]
        public void Wifi_ReadsAndChangesChannelRegionAndKey()
        {
            using var rig = new Rig();
            var wifi = new SsiWifiConfiguration(rig.Sensor);
            // The list is read once, and these same parameter objects are edited and sent back in
            // the calls below.
            var parameters = wifi.GetWifiSettings().Parameters.ToList();
            var channel = parameters.OfType<IWifiParameterChannel>().Single();
            Assert.Equal(Channel.Ch_06, channel.Channel);
            Assert.Contains(Channel.DFS_Ch_120, channel.ListSupportedChannels());
            Assert.Contains(Channel.Frequency_5GHz, channel.ListSupportedChannels());
            var restrictions = parameters.OfType<IWifiParameterRestrictions>().Single();
            Assert.Equal(CountryCode.DE, restrictions.CountryCode);

            channel.Channel = Channel.Ch_13;
            var encryption = parameters.OfType<IWifiParameterEncryption>().Single();
            encryption.Key = "new-secret-key";
            // Only the changed parameters are sent, and the settings read back afterwards show
            // both changes.
            wifi.SetWifiSettings(new WifiSettings(new IWifiParameter[] { channel, encryption }));

            var changed = wifi.GetWifiSettings().Parameters.ToList();
            Assert.Equal(Channel.Ch_13, changed.OfType<IWifiParameterChannel>().Single().Channel);
            Assert.Equal("new-secret-key", changed.OfType<IWifiParameterEncryption>().Single().Key);

            // US radio rules end at channel 11, and a radar channel needs its DFS option.
            channel.Channel = Channel.Ch_11;
            // The country and the channel 11 change go in the same call.
            restrictions.CountryCode = CountryCode.US;
            wifi.SetWifiSettings(new WifiSettings(new IWifiParameter[] { channel, restrictions }));
            channel.Channel = Channel.Ch_13;
            Assert.Throws<ArgumentException>(() => wifi.SetWifiSettings(new WifiSettings(new IWifiParameter[] { channel })));
            channel.Channel = Channel.DFS_Ch_120;
            Assert.ThrowsAny<Exception>(() => wifi.SetWifiSettings(new WifiSettings(new IWifiParameter[] { channel })));
            // Both rejected calls leave the stored channel at 11.
            Assert.Equal(Channel.Ch_11, wifi.GetWifiSettings().Parameters.OfType<IWifiParameterChannel>().Single().Channel);
        }

        [Fact]
        public void Battery_FollowsTheInstrument()
        {
            using var rig = new Rig();
            var power = new SsiPower(rig.Sensor);
            // The power source at startup is an internal battery at level 87.
            var battery = Assert.IsAssignableFrom<IInternalBattery>(power.CurrentPowerSource);
            Assert.Equal(87, battery.Level);

            rig.Instrument.BatteryLevel = 42;
            // The new level reaches the sensor's power source only after a delay, so the test
            // waits for it.
            Assert.True(Rig.WaitUntil(() => ((IBattery)power.CurrentPowerSource).Level == 42));
        }
    }
}
