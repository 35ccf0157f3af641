using System;
using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    // Job select › Reference job: the reference job is opened and stopped through JobSelectView's own open and
    // close (the job rows and the point lists are WPF view objects, so they can't be built here).
    public class ReferenceJobTests
    {
        [Fact]
        public void StoppedReferenceJobIsNoLongerSet()
        {
            string path = Path.Combine(Path.GetTempPath(), $"reference_{Guid.NewGuid():N}.db");
            var create = new DBConnection();
            Assert.True(create.Create(path, DBConnection.DataBaseType.SQLight));
            create.Close();
            var dataCenter = new DataCenter();
            try
            {
                dataCenter.ControlJobDBConnection = JobSelectView.OpenJob(path);
                Assert.True(dataCenter.IsSettedControlJob);

                DBConnection control = dataCenter.ControlJobDBConnection;
                JobSelectView.CloseJob(ref control);
                dataCenter.ControlJobDBConnection = control;
                Assert.False(dataCenter.IsSettedControlJob);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
