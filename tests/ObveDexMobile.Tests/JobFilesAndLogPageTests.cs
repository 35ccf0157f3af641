using System;
using System.IO;
using System.Linq;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    // The files and values a job reads: the job file's extension and the log page's stylesheet in Assets.
    // The screens' controls need WPF, so a job is made as JobCreateView.DoWork makes it: the file it names, a
    // database there, and the log beside it as a job's opening writes it.
    public class JobFilesAndLogPageTests
    {
        private static readonly string JobFolder = Path.Combine(Path.GetTempPath(), $"jobfiles_{Guid.NewGuid():N}");

        // The settings live in the registration database: a new temporary file for this run. The log page's
        // work file goes to the user's Downloads folder, which a user's profile has.
        static JobFilesAndLogPageTests()
        {
            Directory.CreateDirectory(JobFolder);
            Directory.CreateDirectory(ConstantData.AppDownloadPath);
            var path = Path.Combine(JobFolder, "registry.sqlite");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            RegistryMgr.Initialize(db, path);
        }

        private static DBConnection CreateJob(string name)
        {
            var db = new DBConnection();
            Assert.True(db.Create(JobCreateView.CreateJobFullPath(JobFolder, name), DBConnection.DataBaseType.SQLight));
            return db;
        }

        [Fact]
        public void JobCreatedIsListedByJobSelect()
        {
            DBConnection db = CreateJob("SITE_A");
            JobSelectView.CloseJob(ref db);

            var listed = JobSelectView.GetJobFiles(new DirectoryInfo(JobFolder)).Select(file => Path.GetFileNameWithoutExtension(file.Name));
            Assert.Contains("SITE_A", listed);
        }

        [Fact]
        public void JobLogWithTwoEnteredPointsExportsToHtml()
        {
            DBConnection db = CreateJob("LOG_A");
            var dataCenter = new DataCenter();
            dataCenter.SetJobItem(db, new JobInfo(db), null);
            dataCenter.LogWriter = LogWriter.Create(dataCenter.JobInfo.LogFilePath);
            LogRecord.CoordinateLog(dataCenter, new SurveyCoordinate(new Coordinate(100.123, 200.456, 10.5)) { PointName = "P1" }, string.Empty);
            LogRecord.CoordinateLog(dataCenter, new SurveyCoordinate(new Coordinate(-30.25, 40.75, 12.125)) { PointName = "P2" }, string.Empty);

            // The log screen's export (LogSettingView.DoWork) of today's records of every kind.
            dataCenter.LogWriter.Close();
            string html = Path.Combine(JobFolder, "LOG_A.html");
            Assert.True(LogToHTML.Transform(dataCenter.JobInfo.LogFilePath, html, new LogSettings()));
            JobSelectView.CloseJob(ref db);

            string page = File.ReadAllText(html);
            Assert.Contains("P1", page);
            Assert.Contains("P2", page);
            foreach (double value in new[] { 100.123, 200.456, 10.5, -30.25, 40.75, 12.125 })
            {
                Assert.Contains(AppResources.ToString((Distance)value), page);
            }
        }
    }
}
