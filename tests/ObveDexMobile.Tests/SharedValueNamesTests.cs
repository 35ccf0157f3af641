using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    /// <summary>Values that the program's screens ask for under other names than the core gives them.</summary>
    public class SharedValueNamesTests
    {
        // The settings live in the registration database: a new temporary file for this run.
        static SharedValueNamesTests()
        {
            var path = Path.Combine(Path.GetTempPath(), $"valuenames_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            RegistryMgr.Initialize(db, path);
        }

        [Fact]
        public void TheJobListServicesAreTheServicesTheJobListRuns()
        {
            var prm = new SynchroPrmIO();
            prm.Read();
            prm.TCCServerUrl = string.Empty;
            prm.PathRootLocal = string.Empty;

            // The job list screen's normal DB communication is the TCC service: it goes for the server, which is not set here.
            prm.Service = SynchroPrmIO.ServiceType.SynchroFAJob;
            prm.Write();
            var job = new SynchroSyncJob();
            Assert.False(job.DoWork());
            Assert.Equal(Resources.SynchronizerMessage_NotUseNetwork, job.ErrorMessage);

            // Its Bluetooth file sharing is the Device service: the Bluetooth listing runs and finds no files.
            prm.Service = SynchroPrmIO.ServiceType.BluetoothSyncFiles;
            prm.Write();
            job = new SynchroSyncJob();
            Assert.False(job.DoWork());
            Assert.Equal(Resources.SynchronizerMessage_FaileSynchroFile, job.ErrorMessage);
        }

        [Fact]
        public void PackageChecksUnderTheAddedNamesReadTheirPackages()
        {
            // Road select and USB output look up the Road and Output packages' keys; there is no licence here, so the
            // check itself refuses.
            var online = new AppPackageToolWithAWS("SiteMeasure");
            var keys = (Dictionary<AppPackage, string>)typeof(AppPackageToolWithAWS)
                .GetField("_PackageDict", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(online);
            Assert.True(keys.TryGetValue(AppPackage.JobRoadSelect, out string key));
            Assert.Equal(keys[AppPackage.Road], key);
            Assert.Equal(keys[AppPackage.Output], keys[AppPackage.USBOUT]);
            Assert.False(online.CheckPackage(AppPackage.JobRoadSelect));
        }

        [Fact]
        public void ScreensOfferTheOptionsTheirFragmentsActOn()
        {
            // Each view's option menu (the views' constructors load their images, WPF; their menus need none) against
            // the value its fragment's option handler acts on.
            T Offered<TView, T>(string title) where T : struct
            {
                var view = (BaseView)RuntimeHelpers.GetUninitializedObject(typeof(TView));
                var item = default(T);
                Assert.True(SelectItemData.GetMenuItem(view.OptionMenuDatas.Find(d => d.Text == title), ref item));
                return item;
            }
            // Basic measure: the offset sub-menu opens on RecordStation.
            Assert.Equal(BaseMeasureTSView.OptionMenuItem.RecordStation, Offered<SurveyBasicMeasureView, BaseMeasureTSView.OptionMenuItem>(Resources.CommonTitle_MeasureOffset));
            // The display-item tabs reset their items on SaveSetting.
            Assert.Equal(BaseMeasureItemSetView.OptionMenuItem.SaveSetting, Offered<BaseMeasureItemSetView, BaseMeasureItemSetView.OptionMenuItem>(Resources.CommonDetail_Initialze));
            // The division screens open station setup on SetupOpenSelect.
            Assert.Equal(StakeoutDivisionLineReferencePositionView.OptionMenuItem.SetupOpenSelect, Offered<StakeoutDivisionLineReferencePositionView, StakeoutDivisionLineReferencePositionView.OptionMenuItem>(Resources.MainMenu_StationSetup));
            Assert.Equal(StakeoutDivisionCircleReferencePositionView.OptionMenuItem.SetupOpenSelect, Offered<StakeoutDivisionCircleReferencePositionView, StakeoutDivisionCircleReferencePositionView.OptionMenuItem>(Resources.MainMenu_StationSetup));
        }
    }
}
