/*
 * Checks how XSecCoordMeasureControl records a cross-section point in a new SQLite job made by
 * NewJob. The call stores three rows: the coordinate, a DbXSecCoordMeasurePnt link row and the raw
 * observation. The test checks how they refer to each other and that one delete removes all of
 * them together. AddToDB_NewCoordData returns the new coordinate ID through its ref argument; each
 * test closes the connection at the end.
 */
using System;
using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class XSecCoordMeasureTests
    {
        private static DataCenter NewJob()
        {
            // A new database file for each call, so the jobs never share rows.
            var path = Path.Combine(Path.GetTempPath(), $"xseccoord_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            var dataCenter = new DataCenter();
            dataCenter.DBConnection = db;
            return dataCenter;
        }

        private static SurveyCoordinate Point(string name)
        {
            // Every point uses the same coordinate; only the name differs.
            return new SurveyCoordinate { PointName = name, Coordinate = new Coordinate(100.0, 200.0, 10.0) };
        }

        [Fact]
        public void MeasuredPointIsRecordedWithItsObservationAndDeletedWithIt()
        {
            DataCenter dc = NewJob();
            // A station is stored first, because the raw record is expected to carry the StationID
            // of dc.CurrentStation.
            BasicMeasureControl.AddToDB_LocalStation(dc, "TS", (Distance)1.5);
            var raw = new TSRawData();
            raw.SetData((Angle)1.0, (Angle)(Math.PI / 2), (Distance)12.0, (Distance)1.5, new DateTime(2024, 5, 1));
            raw.PointName = "X1";
            int coordID = 0;
            XSecCoordMeasureControl.AddToDB_NewCoordData(dc, Point("X1"), raw, string.Empty, ref coordID);

            // The coordinate joins the cross-section list, marked and linked to its observation.
            DbCoordinate coord = Assert.Single(dc.CoordinateControlList.ListXSec);
            Assert.Equal(coordID, coord.CoordID);
            Assert.Equal(RecordedFunction.XSecCoordMeasure, coord.RecordedFunction);
            // The XSecCoordMsrPoint bit must be set in PointType, whatever other bits are present.
            Assert.NotEqual(0, coord.PointType & PointTypeT.XSecCoordMsrPoint);
            DbXSecCoordMeasurePnt pnt = DbXSecCoordMeasurePnt.SearchDbByCoordID(dc.DBConnection, coordID);
            // For a total-station observation only TSRawID is filled and GPSRawID stays null.
            Assert.Equal(raw.RawID, pnt.TSRawID);
            Assert.Null(pnt.GPSRawID);
            DbTSRawData dbRaw = DbTSRawData.SearchDB(dc.DBConnection, raw.RawID);
            Assert.Equal(coordID, dbRaw.CoordID);
            Assert.Equal(dc.CurrentStation.StationID, dbRaw.StationID);

            // One call removes the list entry, the link row, the coordinate and the raw record.
            XSecCoordMeasureControl.Delete_XSecCoordMeasurePnt(dc, pnt.XSecCoordMsrPntID);
            Assert.Empty(dc.CoordinateControlList.ListXSec);
            Assert.Null(DbXSecCoordMeasurePnt.SearchDB(dc.DBConnection, pnt.XSecCoordMsrPntID));
            Assert.Null(DbCoordinate.SearchDB(dc.DBConnection, coordID));
            Assert.Null(DbTSRawData.SearchDB(dc.DBConnection, raw.RawID));
            dc.DBConnection.Close();
        }

        [Fact]
        public void GnssPointKeepsItsGnssObservationAndOtherDataIsNotRecorded()
        {
            DataCenter dc = NewJob();
            var gnss = new GNSSRawData();
            gnss.PointName = "G1";
            int coordID = 0;
            // No station is stored here; a GNSS observation is recorded without one.
            XSecCoordMeasureControl.AddToDB_NewCoordData(dc, Point("G1"), gnss, string.Empty, ref coordID);

            DbXSecCoordMeasurePnt pnt = DbXSecCoordMeasurePnt.SearchDbByCoordID(dc.DBConnection, coordID);
            Assert.Null(pnt.TSRawID);
            Assert.Equal(gnss.RawID, pnt.GPSRawID);
            // The stored coordinate takes DataSource.Gnss from the kind of raw data.
            Assert.Equal(DataSource.Gnss, DbCoordinate.SearchDB(dc.DBConnection, coordID).DataSource);

            // Raw data of neither kind stores nothing and leaves the ID as it was.
            int none = 0;
            // A plain BaseRawData is neither kind, so nothing is added, none stays 0 and the list
            // still holds only G1.
            XSecCoordMeasureControl.AddToDB_NewCoordData(dc, Point("N1"), new BaseRawData(), string.Empty, ref none);
            Assert.Equal(0, none);
            Assert.Single(dc.CoordinateControlList.ListXSec);
            dc.DBConnection.Close();
        }
    }
}
