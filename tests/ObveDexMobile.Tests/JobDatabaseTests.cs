/*
 * Exercises the job database through DBConnection on a fresh SQLite file per test: the file is
 * created, rows are written and read back through the table classes, and then the connection is
 * closed and the file deleted. The cleanup sits in a finally block, so a failed assertion still
 * removes the file. The first test takes background layers through add, search, count, update and
 * delete. The second checks that a GNSS point type survives a round trip, and that a job whose
 * table lost the column can be reopened, read and updated.
 */
using System;
using System.IO;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.DBManager.Tables;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class JobDatabaseTests
    {
        [Fact]
        public void BackgroundLayersAreAddedSearchedUpdatedAndDeletedInAFreshJob()
        {
            // A GUID file name gives each run its own file, so Create always starts from an empty
            // path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            var db = new DBConnection();
            try
            {
                Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
                // A second Create on a path that already exists must fail, which shows Create does
                // not overwrite a job.
                Assert.False(new DBConnection().Create(path, DBConnection.DataBaseType.SQLight));

                var drawing = new TblBgiManager { Title = "site plan", Visible = true };
                Assert.True(drawing.AddToDB(db));
                // The layers are tied to the drawing through the BgiID it holds after AddToDB.
                var walls = new TblBgiLayer { BgiID = drawing.BgiID, LayerName = "walls", ColorCode = 1, Visible = true };
                var kerbs = new TblBgiLayer { BgiID = drawing.BgiID, LayerName = "kerbs", ColorCode = 2 };
                Assert.True(TblBgiLayer.AddToDB(db, new System.Collections.Generic.List<TblBgiLayer> { walls, kerbs }));
                // The list overload gives each layer its key in list order, so the second layer's
                // key is higher than the first's.
                Assert.True(walls.LayerID > 0 && kerbs.LayerID > walls.LayerID);

                Assert.Equal(2, TblBgiLayer.SearchDB(db, drawing.BgiID).Count);
                // kerbs leaves Visible unset, so only walls matches the condition string.
                Assert.Equal(1, TblBgiLayer.Count(db, "Visible = 1"));

                kerbs.LayerName = "kerb lines";
                Assert.True(kerbs.UpdateToDB(db));
                Assert.Equal("kerb lines", TblBgiLayer.ReadFromDB(db, kerbs.LayerID).LayerName);

                Assert.True(walls.DeleteFromDB(db));
                Assert.Null(TblBgiLayer.ReadFromDB(db, walls.LayerID));
                Assert.True(TblBgiLayer.DeleteFromDBByBgiId(db, drawing.BgiID));
                // Once no layer of the drawing remains, SearchDB returns null, not an empty list.
                Assert.Null(TblBgiLayer.SearchDB(db, drawing.BgiID));
                // Deleting by a drawing that has no layers reports false.
                Assert.False(TblBgiLayer.DeleteFromDBByBgiId(db, drawing.BgiID));
            }
            finally
            {
                db.Close();
                File.Delete(path);
            }
        }

        [Fact]
        public void GnssPointTypeIsStoredAndReadBackAlsoInAJobMadeBeforeItsColumn()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            var db = new DBConnection();
            try
            {
                Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
                // A non-zero type is used so that it can be told apart from the 0 read after
                // reopening.
                var raw = new TblGPSRawData { PointType = 64 };
                Assert.True(raw.AddToDB(db));
                Assert.Equal(64, TblGPSRawData.ReadFromDB(db, raw.GPSRawID).PointType);

                // A job written before the column existed gets it when opened, and its old rows read 0.
                using (var command = BaseTables.CreateCommand(db, "ALTER TABLE GPSRawData DROP COLUMN PointType"))
                {
                    command.ExecuteNonQuery();
                }
                db.Close();
                // A new connection is made so the file goes through Open as an existing job rather
                // than reusing the created one.
                db = new DBConnection();
                Assert.True(db.Open(path, DBConnection.DataBaseType.SQLight));
                Assert.Equal(0, TblGPSRawData.ReadFromDB(db, raw.GPSRawID).PointType);
                raw.PointType = 8;
                // The update succeeding shows the column can be written again after the reopen.
                Assert.True(raw.UpdateToDB(db));
                Assert.Equal(8, TblGPSRawData.ReadFromDB(db, raw.GPSRawID).PointType);
            }
            finally
            {
                db.Close();
                File.Delete(path);
            }
        }
    }
}
