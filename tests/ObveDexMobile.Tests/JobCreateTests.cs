using System;
using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    // Job › New's screens need WPF, so their steps are taken through JobLogic as the screens call it.
    public class JobCreateTests
    {
        private static readonly string JobFolder = Path.Combine(Path.GetTempPath(), $"jobcreate_{Guid.NewGuid():N}");

        static JobCreateTests()
        {
            Directory.CreateDirectory(JobFolder);
            var path = Path.Combine(JobFolder, "registry.sqlite");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            RegistryMgr.Initialize(db, path);
        }

        [Fact]
        public void NewJobSettingsLeaveTheOpenJobAsStored()
        {
            // The open job, stored and handed to JobLogic as JobCreateView.DoWork makes a job (opening it through
            // JobSelectView draws its CAD layer, which needs WPF).
            var db = new DBConnection();
            string path = JobCreateView.CreateJobFullPath(JobFolder, "OPEN");
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            Assert.True(new JobInfo().AddToDB(db));
            var logic = new JobLogic();
            logic.SetJobCreateView(db, path, JobFolder, JobType.Muramasa, string.Empty);

            // Job › New › Settings: scale 0.9998 and C-R off (JobCreatePrmView.DoWork), then Back.
            logic.SetJobCreatePrmView((Distance)0.9998, false, false);

            var stored = new JobInfo(db);
            Assert.Equal((stored.MapScale, stored.UseCRCorrection), (logic.DataCenter.JobInfo.MapScale, logic.DataCenter.JobInfo.UseCRCorrection));
            JobSelectView.CloseJob(ref db);
        }
    }
}
