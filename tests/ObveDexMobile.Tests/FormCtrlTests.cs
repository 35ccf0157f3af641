/*
 * Exercises the form-control measurement logic against a fresh SQLite job database.
 * FormCtrlControl turns work info into measurement groups, reloads the points stored under those
 * groups, and finds them by worker type, section and code. The remaining tests cover static
 * helpers: mapping classification strings, naming points, rounding heights, and measuring the
 * horizontal length along a line of points.
 */
using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;
using SectionType = ObveDex.Mobile.App.FormControlMeasurePoint.MeasureSectionType;
using Position = ObveDex.Mobile.App.FormCtrlPrmIO.Position;

namespace ObveDexMobile.Tests
{
    public class FormCtrlTests
    {
        /// <summary>
        /// Each call creates a database file with its own GUID name, so tests share no rows.
        /// </summary>
        private static DataCenter NewJob()
        {
            var path = Path.Combine(Path.GetTempPath(), $"formctrl_{System.Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            var dataCenter = new DataCenter();
            dataCenter.DBConnection = db;
            // Groups belong to the selected road's alignment (a foreign key).
            var alignment = new DbAlignment { Name = "R1" };
            alignment.AddToDB(db);
            // AddToDB fills in AlignmentID, which is then made the selected road.
            dataCenter.Horizontal.HorizontalID = alignment.AlignmentID;
            return dataCenter;
        }

        // Points of user sections: no design section or composed point, just the typed code.
        private static void AddPoint(DataCenter dc, int groupID, double cumulativeDist, string userCode)
        {
            // FCMsrPntsID links the point to its group, and every point gets the same offset of
            // -3.5.
            var pnt = new DbFormControlMeasurePnt
            {
                FCMsrPntsID = groupID,
                UserCode = userCode,
                CumulativeDist = (Distance)cumulativeDist,
                CLOffset = (Distance)(-3.5),
                Note = string.Empty,
            };
            pnt.AddToDB(dc.DBConnection);
        }

        [Fact]
        public void RecordedPointsAreFoundPerWorkerTypeSectionAndCode()
        {
            DataCenter dc = NewJob();
            var control = new FormCtrlControl(dc);
            string worker = "-", note = "-";
            // On an empty job there is no group of that type, so GetLastInfo returns false.
            Assert.False(FormCtrlControl.GetLastInfo(dc, SectionType.ByInspector, ref worker, ref note));

            // The work info makes a group; the same info again reuses it, other info makes a new one.
            var info = new FormCtrlControl.WorkInfo { Worker = "Sato", WorkerType = SectionType.ByInspector, WorkName = "Road", WorkNote = "first" };
            control.SetFormCtrlMeasureInfomation(info);
            int inspectGroup = control.GetMeasurePntsID(info);
            // GetLastInfo fills worker and note from the stored group of that worker type.
            Assert.True(FormCtrlControl.GetLastInfo(dc, SectionType.ByInspector, ref worker, ref note));
            Assert.Equal(("Sato", "first"), (worker, note));
            Assert.False(FormCtrlControl.GetLastInfo(dc, SectionType.Controled, ref worker, ref note));
            // This WorkInfo leaves WorkerType at its default. Its group is the one the Controled
            // lookups find further down, and it differs from the inspector group.
            int controlGroup = control.GetMeasurePntsID(new FormCtrlControl.WorkInfo { Worker = "Ito" });
            Assert.NotEqual(inspectGroup, controlGroup);

            AddPoint(dc, controlGroup, 20.0, "SH1");
            AddPoint(dc, controlGroup, 40.0, "SH2");
            AddPoint(dc, inspectGroup, 20.0, "SH1");
            // The lists queried below are read after this reload from the database.
            control.InitListFormCtrlMeasurePnts();

            // GetRecordMeasurePointListEx returns the points of every group, 3 here, while the
            // typed list returns only the 2 Controled points.
            Assert.Equal(3, control.GetRecordMeasurePointListEx().Count);
            Assert.Equal(2, control.GetRecordMeasurePointList(SectionType.Controled).Count);
            // A user section (no XSectionID) takes the points at its cumulative distance.
            var onSection = control.GetRecordMeasurePointList(SectionType.Controled, new XSection { CumulativDist = (Distance)40.0 });
            Assert.Equal("SH2", Assert.Single(onSection).TargetPointCode);
            // CLLength comes back as the stored CLOffset, -3.5.
            Assert.Equal(-3.5, (double)onSection[0].CLLength, 6);
            // A section carrying an XSectionID is not treated as a user section, so the user
            // points at 40 m are not matched.
            Assert.Empty(control.GetRecordMeasurePointList(SectionType.Controled, new XSection { XSectionID = 3, CumulativDist = (Distance)40.0 }));

            // A hand-made composed point (no DB ID) is matched by its code, per worker type.
            var measured = control.FindMeasurePointByComposedPoint(new ComposedPoint { Code = "SH1" }, SectionType.ByInspector);
            // Both groups hold an SH1, and the worker type picks the inspector group's point.
            Assert.Equal(inspectGroup, measured.DbFormControlMeasurePnt.FCMsrPntsID);
            // SH2 exists only in the Controled group, so the supervisor type finds nothing.
            Assert.False(control.CheckMeasuredByComposedPoint(new ComposedPoint { Code = "SH2" }, SectionType.BySupervisor));
            Assert.True(control.CheckMeasurePointControlByComposedPoint(new ComposedPoint { Code = "SH2" }));

            // After deletion the point is gone from the lookup as well, so the next search returns
            // null.
            Assert.True(control.DeleteFromDBRecordMeasurePoint(measured));
            Assert.Null(control.FindMeasurePointByComposedPoint(new ComposedPoint { Code = "SH1" }, SectionType.ByInspector));
        }

        [Fact]
        public void ClassificationStringsMapToWorkerTypes()
        {
            Assert.Equal(SectionType.Controled, FormCtrlControl.ConvertToMeasureSectionType("FormControl"));
            Assert.Equal(SectionType.BySupervisor, FormCtrlControl.ConvertToMeasureSectionType("bySupervisor"));
            // An unrecognised string maps to Any.
            Assert.Equal(SectionType.Any, FormCtrlControl.ConvertToMeasureSectionType("unknown"));
            // Every enum value survives the round trip to its classification string and back.
            foreach (SectionType type in System.Enum.GetValues(typeof(SectionType)))
            {
                Assert.Equal(type, FormCtrlControl.ConvertToMeasureSectionType(FormCtrlControl.ConvertToClassification(type)));
            }
        }

        [Fact]
        public void PointNamesCarryTheWorkerTypeStringOnce()
        {
            Assert.Equal("K12", FormCtrlRecord.AddTypeString("12", "K", Position.Head));
            // A name that already carries the prefix is not prefixed again, and Position.None adds
            // nothing.
            Assert.Equal("K12", FormCtrlRecord.AddTypeString("K12", "K", Position.Head));
            Assert.Equal("12", FormCtrlRecord.AddTypeString("12", "K", Position.None));

            // Without a name the next one follows the last recorded name, or starts at 1.
            Assert.Equal("K1", FormCtrlRecord.NextPointName(string.Empty, string.Empty, 1, "K", Position.Head));
            Assert.Equal("K13", FormCtrlRecord.NextPointName(null, "K12", 1, "K", Position.Head));
            // A tail string is taken off before the number goes up.
            Assert.Equal("14-Q", FormCtrlRecord.NextPointName("12-Q", "99", 2, "-Q", Position.Tail));
        }

        [Fact]
        public void RoundedHeightKeepsAnEmptyHeight()
        {
            // The height is rounded to four decimals, 10.12345678 to 10.1235, and the point name
            // is kept.
            var rounded = FormControlMeasurePoint.RoundSurveyCoordinateHeight(new SurveyCoordinate((Distance)1.0, (Distance)2.0, (Distance)10.12345678) { PointName = "A" });
            Assert.Equal(10.1235, (double)rounded.Coordinate.Z, 9);
            Assert.Equal("A", rounded.PointName);
            // An empty height stays DataEmpty rather than being rounded.
            var empty = FormControlMeasurePoint.RoundSurveyCoordinateHeight(new SurveyCoordinate((Distance)1.0, (Distance)2.0, Distance.DataEmpty));
            Assert.Equal(Distance.DataEmpty, empty.Coordinate.Z);
        }

        [Fact]
        public void RegionLengthIsTheHorizontalLengthAlongThePoints()
        {
            var points = new System.Collections.Generic.List<SurveyCoordinate>
            {
                new SurveyCoordinate((Distance)0.0, (Distance)0.0, (Distance)5.0),
                new SurveyCoordinate((Distance)3.0, (Distance)4.0, (Distance)9.0),
                new SurveyCoordinate((Distance)3.0, (Distance)10.0, (Distance)1.0),
            };
            // Only X and Y count: 5 from (0,0) to (3,4) plus 6 from (3,4) to (3,10) gives 11, and
            // the heights 5, 9 and 1 are ignored.
            Assert.Equal(11.0, (double)DataEditFormCtrlRegioMapCalcView.CalcLength(points), 6);
            // A single point has no length, so the result is DataEmpty, not 0.
            Assert.Equal(Distance.DataEmpty, DataEditFormCtrlRegioMapCalcView.CalcLength(points.GetRange(0, 1)));
        }
    }
}
