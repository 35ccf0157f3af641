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
            dataCenter.Horizontal.HorizontalID = alignment.AlignmentID;
            return dataCenter;
        }

        private static DbFormControlMeasurePnt AddPoint(DataCenter dc, int groupID, int xSectionID, int? targetPointID, string userCode)
        {
            var pnt = new DbFormControlMeasurePnt
            {
                FCMsrPntsID = groupID,
                XSectionID = xSectionID,
                TargetPointID = targetPointID,
                UserCode = userCode,
                CumulativeDist = (Distance)20.0,
                CLOffset = (Distance)(-3.5),
                Note = string.Empty,
            };
            pnt.AddToDB(dc.DBConnection);
            return pnt;
        }

        [Fact]
        public void RecordedPointsAreFoundPerWorkerTypeSectionAndComposedPoint()
        {
            DataCenter dc = NewJob();
            var control = new FormCtrlControl(dc);
            string worker = "-", note = "-";
            Assert.False(FormCtrlControl.GetLastInfo(dc, SectionType.ByInspector, ref worker, ref note));

            // The work info makes a group; the same info again reuses it, other info makes a new one.
            var info = new FormCtrlControl.WorkInfo { Worker = "Sato", WorkerType = SectionType.ByInspector, WorkName = "Road", WorkNote = "first" };
            control.SetFormCtrlMeasureInfomation(info);
            int inspectGroup = control.GetMeasurePntsID(info);
            Assert.True(FormCtrlControl.GetLastInfo(dc, SectionType.ByInspector, ref worker, ref note));
            Assert.Equal(("Sato", "first"), (worker, note));
            Assert.False(FormCtrlControl.GetLastInfo(dc, SectionType.Controled, ref worker, ref note));
            int controlGroup = control.GetMeasurePntsID(new FormCtrlControl.WorkInfo { Worker = "Ito" });
            Assert.NotEqual(inspectGroup, controlGroup);

            AddPoint(dc, controlGroup, 3, 7, null);
            AddPoint(dc, controlGroup, 4, null, "SH1");
            AddPoint(dc, inspectGroup, 3, 7, null);
            control.InitListFormCtrlMeasurePnts();

            Assert.Equal(3, control.GetRecordMeasurePointListEx().Count);
            Assert.Equal(2, control.GetRecordMeasurePointList(SectionType.Controled).Count);
            var onSection = control.GetRecordMeasurePointList(SectionType.Controled, new XSection { XSectionID = 3 });
            Assert.Single(onSection);
            Assert.Equal(-3.5, (double)onSection[0].CLLength, 6);

            // A DB composed point matches by ID, a hand-made one by the typed code.
            Assert.NotNull(control.FindMeasurePointByComposedPointID(7, SectionType.ByInspector));
            Assert.Null(control.FindMeasurePointByComposedPointID(7, SectionType.BySupervisor));
            var typed = control.FindMeasurePointByComposedPoint(new ComposedPoint { Code = "SH1" }, SectionType.Controled);
            Assert.Equal("SH1", typed.TargetPointCode);
            Assert.False(control.CheckMeasurePointControlByComposedPoint(new ComposedPoint { Code = "SH2" }));

            Assert.True(control.DeleteFromDBRecordMeasurePoint(typed));
            Assert.Single(control.GetRecordMeasurePointList(SectionType.Controled));
        }

        [Fact]
        public void ClassificationStringsMapToWorkerTypes()
        {
            Assert.Equal(SectionType.Controled, FormCtrlControl.ConvertToMeasureSectionType("FormControl"));
            Assert.Equal(SectionType.BySupervisor, FormCtrlControl.ConvertToMeasureSectionType("bySupervisor"));
            Assert.Equal(SectionType.Any, FormCtrlControl.ConvertToMeasureSectionType("unknown"));
            foreach (SectionType type in System.Enum.GetValues(typeof(SectionType)))
            {
                Assert.Equal(type, FormCtrlControl.ConvertToMeasureSectionType(FormCtrlControl.ConvertToClassification(type)));
            }
        }

        [Fact]
        public void PointNamesCarryTheWorkerTypeStringOnce()
        {
            Assert.Equal("K12", FormCtrlRecord.AddTypeString("12", "K", Position.Head));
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
            var rounded = FormControlMeasurePoint.RoundSurveyCoordinateHeight(new SurveyCoordinate((Distance)1.0, (Distance)2.0, (Distance)10.12345678) { PointName = "A" });
            Assert.Equal(10.1235, (double)rounded.Coordinate.Z, 9);
            Assert.Equal("A", rounded.PointName);
            var empty = FormControlMeasurePoint.RoundSurveyCoordinateHeight(new SurveyCoordinate((Distance)1.0, (Distance)2.0, Distance.DataEmpty));
            Assert.Equal(Distance.DataEmpty, empty.Coordinate.Z);
        }
    }
}
