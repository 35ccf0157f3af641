using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using Xunit;
using RadioType = ObveDex.Mobile.App.UtilityCommPrmScanView.View_RadioType.RadioType;
using PrmIO = ObveDex.Mobile.App.UtilityCommPrmScanView.RadioConnectPrmIO;

namespace ObveDexMobile.Tests
{
    public class ScanViewTests
    {
        // The settings live in the registration database: a new temporary file for this run.
        static ScanViewTests()
        {
            var path = Path.Combine(Path.GetTempPath(), $"scanview_{System.Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            RegistryMgr.Initialize(db, path);
        }

        [Fact]
        public void LastConnectionAndPasswordAreKeptPerInstrument()
        {
            var sx = TSControl.TSProtocolType.DalroRio;
            var ri = TSControl.TSProtocolType.BrimetoRiSeries;

            // Nothing stored: no last connection to offer, and no password (the user types it).
            Assert.Equal(string.Empty, UtilityCommPrmScanView.GetLastConnectedDeviceInfo(ri));
            Assert.Equal(string.Empty, PrmIO.GetDefaultPasswordValue(ri));
            Assert.Equal(string.Empty, PrmIO.GetDefaultPasswordValueRiBrimeto());

            // Wi-Fi is the default link, yet saving it still counts as a stored connection.
            var prm = new PrmIO(sx);
            prm.Read();
            prm.RadioType = RadioType.WIFI;
            prm.SSID = "SX10-0042";
            prm.Password = "pass#0042";
            prm.Write();

            Assert.Contains("SX10-0042", UtilityCommPrmScanView.GetLastConnectedDeviceInfo(sx));
            Assert.Equal("pass#0042", new PrmIO(sx).GetDefaultPassword());
            Assert.Equal(string.Empty, PrmIO.GetDefaultPasswordValue(ri));

            // The internal radio shows its channel and ID instead of a network.
            prm.RadioType = RadioType.Radio;
            prm.RadioChannel = 7;
            prm.RadioAddress = 21;
            prm.Write();
            var info = UtilityCommPrmScanView.GetLastConnectedDeviceInfo(sx);
            Assert.Contains(":7 ", info);
            Assert.EndsWith(":21", info);

            // A reset (empty password) leaves nothing to fall back on.
            prm.Password = string.Empty;
            prm.Write();
            var read = new PrmIO(sx);
            read.Read();
            Assert.Equal(string.Empty, read.Password);
            Assert.Equal(RadioType.Radio, read.RadioType);
        }
    }
}
