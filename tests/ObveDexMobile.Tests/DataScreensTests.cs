using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DataExchange;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    // The views' controls need WPF, so the screens are driven through what their DoWork stores.
    public class DataScreensTests
    {
        // The settings live in the registration database: a new temporary file for this run.
        static DataScreensTests()
        {
            var path = Path.Combine(Path.GetTempPath(), $"datascreens_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            RegistryMgr.Initialize(db, path);
        }

        private static DataCenter NewJob()
        {
            var path = Path.Combine(Path.GetTempPath(), $"datascreens_job_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            return new DataCenter { DBConnection = db };
        }

        [Fact]
        public void InitialSettingViewsStoreWhatTheProgramReadsBack()
        {
            MeasureAccuracy accuracy = TargetSetReg.ReadCurrent().Accuracy;
            try
            {
                InitSettAngleTSView.Store(AngleH0Direction.BackSight, AngleV0Direction.Horizontal);
                var angle = new AnglePrmIO();
                angle.Read();
                Assert.Equal((AngleH0Direction.BackSight, AngleV0Direction.Horizontal), (angle.H0Direction, angle.V0Direction));

                // The display digits are kept per unit; a unit whose steps differ resets the angle digits.
                InitSettDisplayView.Store(0.0001, 5.0);
                InitSettUnitView.Store(AngleUnit.DMS, DistanceUnit.Meter, TemperatureUnit.Celsius, PressureUnit.HechtPascal);
                var unit = new UnitPrmIO();
                unit.Read();
                Assert.Equal((0.0001, 5.0), (unit.DistanceRound, unit.AngleRound));
                InitSettUnitView.Store(AngleUnit.Gon, DistanceUnit.UFeet, TemperatureUnit.Fahrenheit, PressureUnit.InchHg);
                unit.Read();
                Assert.Equal((AngleUnit.Gon, 0.0002, 0.0001), (unit.AngleUnit, unit.AngleRound, unit.DistanceRound));
                Assert.Equal((DistanceUnit.UFeet, TemperatureUnit.Fahrenheit, PressureUnit.InchHg), (unit.DistanceUnit, unit.TemperatureUnit, unit.PressureUnit));
                // A display tab left open under the old unit does not write its stale angle digits.
                InitSettDisplayView.Store(0.001, 5.0);
                unit.Read();
                Assert.Equal((0.001, 0.0002), (unit.DistanceRound, unit.AngleRound));

                // Record: the GNSS screen has no guide row, so it keeps the stored guide setting.
                InitSettRecordView.Store(true, 5, false, true);
                InitSettRecordView.Store(false, 2, true, false);
                var name = new NamePrmIO();
                name.Read();
                var io = new InportExportPrmIO();
                io.Read();
                Assert.Equal((2, true, true), (name.Increment, io.DspCode, io.RecordGuide));

                // Model: likewise the GNSS screen keeps the instrument grade.
                InitSettModelView.Store(true, TSControl.JPGradeType.Class3, "X30", "123456", "Sato");
                InitSettModelView.Store(false, TSControl.JPGradeType.None, "X30", "654321", "Ito");
                var instrument = new InstrumentPrmIO();
                instrument.Read();
                Assert.Equal((TSControl.JPGradeType.Class3, "654321", "Ito"), (instrument.TypeJPGrade, instrument.SerialNo, instrument.Observer));

                // Ranging changes only the accuracy of the current target set.
                int averageCount = TargetSetReg.ReadCurrent().AverageCount;
                InitSettRangingView.Store(MeasureAccuracy.coarse);
                TargetSetData target = TargetSetReg.ReadCurrent();
                Assert.Equal((MeasureAccuracy.coarse, averageCount), (target.Accuracy, target.AverageCount));

                // GNSS correction is the open job's own setting.
                DataCenter dc = NewJob();
                dc.SetJobInfo(new JobInfo { MapScale = 0.9999 });
                Assert.True(dc.JobInfo.AddToDB(dc.DBConnection));
                InitSettCorrectionGNSSView.Store(dc, true, true);
                var stored = new JobInfo(dc.DBConnection);
                Assert.True(stored.ReadFromDB(dc.DBConnection));
                Assert.Equal((true, true, 0.9999), (stored.UseProjectionCorrection, stored.UseCRCorrection, stored.MapScale));
                var correction = new CorrectionPrmIO();
                correction.Read();
                Assert.Equal((true, true), (correction.CorrectionProjection, correction.CorrectionCurvatureRefraction));
                dc.DBConnection.Close();
            }
            finally
            {
                // Back to the defaults for whatever runs next.
                InitSettAngleTSView.Store(AngleH0Direction.North, AngleV0Direction.Zenith);
                InitSettUnitView.Store(AngleUnit.DMS, DistanceUnit.Meter, TemperatureUnit.Celsius, PressureUnit.HechtPascal);
                InitSettDisplayView.Store(0.001, 1.0);
                InitSettRecordView.Store(true, 1, true, false);
                InitSettModelView.Store(true, TSControl.JPGradeType.None, string.Empty, string.Empty, string.Empty);
                InitSettRangingView.Store(accuracy);
            }
        }

        [Fact]
        public void DataEditOfABasicMeasurementRewritesItsStoredRecord()
        {
            DataCenter dc = NewJob();
            BasicMeasureControl.AddToDB_LocalStation(dc, "TS", (Distance)1.5);
            var raw = new TSRawData();
            raw.SetData((Angle)1.0, (Angle)(Math.PI / 2), (Distance)12.0, (Distance)1.5, new DateTime(2024, 5, 1));
            raw.PointName = "B1";
            raw.StationID = dc.CurrentStation.StationID;
            var coord = new SurveyCoordinate { PointName = "B1", PointCode = "OLD", Coordinate = new Coordinate(100.0, 200.0, 10.0) };
            BasicMeasureControl.AddToDB_NewCoordData(dc, coord, raw, "first", false);
            DbBasicMeasurePnt pnt = Assert.Single(DbBasicMeasurePnt.GetMeasurePntListFromDB(dc.DBConnection));

            // What the edit screen saves for a TS observation: name, target height, code and note.
            Assert.True(BasicMeasureControl.UpdateToDB_BasicMeasurePntTS(dc, pnt.BasicMsrPntID, "B2", (Distance)1.8, "NEW", "second"));

            string name = null, code = null, note = null;
            DbTSRawData tsRaw = null;
            DbGPSRawData gnssRaw = null;
            BasicMeasureControl.GetRawData(dc, pnt.BasicMsrPntID, ref name, ref code, ref note, ref tsRaw, ref gnssRaw);
            Assert.Equal(("B2", "NEW", "second"), (name, code, note));
            Assert.Equal(1.8, (double)tsRaw.Ht, 6);
            Assert.Equal("B2", DbCoordinate.SearchDB(dc.DBConnection, tsRaw.CoordID.Value).PointCtrl.PointName);
            dc.DBConnection.Close();
        }

        [Fact]
        public void TsuikaiEditStoresOnlyTheInputsStillMadeAndAPointWithoutReadingsListsNone()
        {
            DataCenter dc = NewJob();
            var station = new TsuikaiStation { InstrumentName = "T1" };
            Assert.True(TsuikaiDataControl.AddTsuikaiStation(dc, station));
            var condition = new TsuikaiMeasuringCondition();
            var raw = new TsuikaiTSRawData { PointName = "BS", Face1 = true, TsuikaiNumber = 1, InputSD = true };
            raw.SetData((Angle)1.0, (Angle)(Math.PI / 2), (Distance)12.0, (Distance)1.5, new DateTime(2024, 5, 1));
            Assert.True(TsuikaiDataControl.AddTsuikaiPoint(dc, station, ref raw, ref condition));

            // The distance is measured again instead of typed in: the stored record no longer says input.
            TsuikaiTSRawData stored = Assert.Single(TsuikaiDataControl.GetTsuikaiPointList(dc, station));
            stored.InputSD = false;
            Assert.True(TsuikaiDataControl.EditTsuikaiPoint(dc, stored));
            Assert.False(Assert.Single(TsuikaiDataControl.GetTsuikaiPointList(dc, station)).InputSD);

            // A face-two reading deleted on its own leaves its point, the backsight, without readings.
            var face2 = new TsuikaiTSRawData { PointName = "P2", Face1 = false, TsuikaiNumber = 1 };
            face2.SetData((Angle)2.0, (Angle)(Math.PI / 2), (Distance)8.0, (Distance)1.5, new DateTime(2024, 5, 1));
            var station2 = new TsuikaiStation { InstrumentName = "T2" };
            var condition2 = new TsuikaiMeasuringCondition();
            Assert.True(TsuikaiDataControl.AddTsuikaiStation(dc, station2));
            Assert.True(TsuikaiDataControl.AddTsuikaiPoint(dc, station2, ref face2, ref condition2));
            Assert.True(TsuikaiDataControl.DeleteTsuikaiPoint(dc, face2));
            Assert.Null(TsuikaiDataControl.GetTsuikaiDirectionPointListByName(dc, station2, "P2"));
            dc.DBConnection.Close();
        }

        [Fact]
        public void ReopenedTraverseStationTakesTheStationBeforeItAsBacksight()
        {
            DataCenter dc = NewJob();
            var t1 = new TsuikaiStation { InstrumentName = "T1" };
            var t2 = new TsuikaiStation { InstrumentName = "T2" };
            Assert.True(TsuikaiDataControl.AddTsuikaiStation(dc, t1));
            Assert.True(TsuikaiDataControl.AddTsuikaiStation(dc, t2));

            // The station screen's previous station (its constructor loads WPF images, so the lookup is called):
            // a new station follows T2, and T2 opened again follows T1, whose name becomes its backsight.
            var lastStation = typeof(SurveyTraverseStationInfoView).GetMethod("GetLastStation", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal("T2", ((DbTkStation)lastStation.Invoke(null, new object[] { dc, 0 })).StationName);
            Assert.Equal("T1", ((DbTkStation)lastStation.Invoke(null, new object[] { dc, t2.StationID })).StationName);
            dc.DBConnection.Close();
        }

        [Fact]
        public void BasicMeasureShotsAreListedUnderTheirStationRaisedByABenchmarkAndDeleted()
        {
            MesBox.IsTest = true;
            DataCenter dc = NewJob();
            BasicMeasureControl.AddToDB_LocalStation(dc, "TS", (Distance)1.5);
            int stationID = dc.CurrentStation.StationID;

            // Two shots recorded with their coordinates, as the basic measure screen records them
            // (its record message needs WPF, so the store it calls is called here).
            var points = new List<SurveyCoordinate>();
            foreach (string name in new[] { "P1", "P2" })
            {
                var raw = new TSRawData();
                raw.SetData((Angle)1.0, (Angle)(Math.PI / 2), (Distance)12.0, (Distance)1.5, new DateTime(2024, 5, 1));
                raw.PointName = name;
                var coord = new SurveyCoordinate { PointName = name, Coordinate = dc.GetTargetCoordinate(raw, false) };
                BasicMeasureControl.AddToDB_NewCoordData(dc, coord, raw, string.Empty, false);
                points.Add(coord);
            }
            List<DbBasicMeasurePnt> shots = DbBasicMeasurePnt.SearchDbByStationID(dc.DBConnection, stationID);
            Assert.Equal(2, shots?.Count ?? 0);

            // Benchmark: the station set 0.25 higher raises the points measured from it.
            double z = (double)DbCoordinate.SearchDB(dc.DBConnection, points[0].CoordID).CoordValue.Z;
            dc.CurrentStation.SetInstrumentCoordinate(new Coordinate(0.0, 0.0, 0.25));
            StationControl.UpdateStation(dc, stationID, dc.CurrentStation, null, null);
            Assert.Equal(z + 0.25, (double)DbCoordinate.SearchDB(dc.DBConnection, points[0].CoordID).CoordValue.Z, 6);

            // Observation data deletes a shot, Coordinate › Delete a measured point, then the station.
            BasicMeasureControl.Delete_BasicMeasurePnt(dc, shots[0].BasicMsrPntID);
            Assert.Null(DbCoordinate.SearchDB(dc.DBConnection, points[0].CoordID));
            Assert.True(CoordinateControl.DeleteCoordinate(dc, points[1].CoordID));
            Assert.Null(DbCoordinate.SearchDB(dc.DBConnection, points[1].CoordID));
            StationControl.Delete_StationAndAllBasicMsrPnts(dc, stationID);
            Assert.Null(DbStation.SearchDB(dc.DBConnection, stationID));
            Assert.Null(DbBasicMeasurePnt.GetMeasurePntListFromDB(dc.DBConnection));
            dc.DBConnection.Close();
        }

        [Fact]
        public async System.Threading.Tasks.Task BenchmarkKeepsTheStationsBacksightAzimuth()
        {
            MesBox.IsTest = true;
            DataCenter dc = NewJob();
            BasicMeasureControl.AddToDB_LocalStation(dc, "TS", (Distance)1.5);
            dc.CurrentStation.SetBackSightAngle((Angle)1.2);
            var data = new StationBenchmarkLogicData(dc, false);
            data.CoordInst.Coordinate = new Coordinate(0.0, 0.0, 0.25);
            try
            {
                await new StationBenchmarkResultsView(data, dc.CurrentStation).DoWork(null, station => { });
            }
            catch (FileNotFoundException)
            {
                // The closing toast needs WPF; the station is set before it.
            }
            Assert.Equal(1.2, (double)dc.CurrentStation.BackSightAngle, 9);
            Assert.Equal(0.25, (double)dc.CurrentStation.InstrumentCoordinate.Z, 9);
            dc.DBConnection.Close();
        }

        private static void AddPoint(DataCenter dc, string name, int pointType)
        {
            var coord = new DbCoordinate();
            coord.PointCtrl = new DbPointNameControl { PointName = name };
            coord.PointType = pointType;
            coord.DataSource = DataSource.ManuallyInput;
            coord.CoordValue = new Coordinate(10.0 * pointType, 5.0, 1.0);
            coord.AddToDB(dc.DBConnection);
        }

        private static string[] Exported(DataCenter dc, DataExchangeParam.Export_Filter filter)
        {
            return APACoordState.GetCoordinateList(dc, filter).Select(c => c.PointCtrl.PointName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void ExportFilterByAttributePicksThePointsOfTheTickedKinds()
        {
            DataCenter dc = NewJob();
            AddPoint(dc, "K1", PointTypeT.ControlPoint);
            AddPoint(dc, "B1", PointTypeT.BenchMarkPoint);
            AddPoint(dc, "C1", PointTypeT.CalculatedPoint);
            AddPoint(dc, "U1", PointTypeT.Undefined);
            AddPoint(dc, "R1", PointTypeT.BenchMarkPoint | PointTypeT.XSectionRefPoint);

            // The filter tab starts with every attribute ticked: all points but the reference one.
            var filter = new DataExchangeParam.Export_Filter();
            DataExchangeExportFilterAttributeView.InitializeFilter(ref filter);
            Assert.Equal(new[] { "B1", "C1", "K1", "U1" }, Exported(dc, filter));

            filter.Attribs = new DataExchangeParam.Export_Filter.Attrib { IsBM = true };
            Assert.Equal(new[] { "B1" }, Exported(dc, filter));
            filter.Attribs = new DataExchangeParam.Export_Filter.Attrib { IsCP = true, IsUDF = true };
            Assert.Equal(new[] { "K1", "U1" }, Exported(dc, filter));
            // Nothing ticked exports nothing.
            filter.Attribs = new DataExchangeParam.Export_Filter.Attrib();
            Assert.Empty(Exported(dc, filter));
            dc.DBConnection.Close();
        }
        [Fact]
        public void CommunicationScreenOffersOnlyTheRiConnectionsWithoutALicence()
        {
            // The screen's model list is built from these packages: unlicensed, only the Ri
            // (Wi-Fi and Bluetooth) is offered, so the stored default (SPS) falls back to it.
            Assert.True(AppPackageTool.CheckPackage(AppPackage.Dev_TS_Ri));
            foreach (AppPackage package in new[] { AppPackage.Dev_TS_Focus, AppPackage.Dev_TS_SPS, AppPackage.Dev_TS_S, AppPackage.Dev_TS_SX, AppPackage.Dev_TS_RTS, AppPackage.Dev_TS_Bellerio })
            {
                Assert.False(AppPackageTool.CheckPackage(package));
            }
            var prm = new UtilityCommSubMenuTSView.InstrumentPrmIO();
            prm.Read();
            Assert.Equal(UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS, prm.ConnectInstrumnetStyle);
        }

        [Fact]
        public void GnssCoordinatePageKeepsItsHeightItem()
        {
            // Nothing stored: the second GNSS page shows X, Y and the height (H with a geoid file).
            var page = new MeasureItemGNSSPrmIO(true).ReadPrm(1, BaseMeasureItemPrmIO.ModeType.NormalGNSS);
            Assert.Equal(MeasureDataTool.MeasureViewItemsType.H, page.ListItem[2]);
            // Its defaults saved without a geoid file read back with h.
            var prm = new MeasureItemGNSSPrmIO(false);
            Assert.True(prm.SetDefaultPrm(2, BaseMeasureItemPrmIO.ModeType.NormalGNSS));
            page = prm.ReadPrm(1, BaseMeasureItemPrmIO.ModeType.NormalGNSS);
            Assert.Equal(MeasureDataTool.MeasureViewItemsType.h, page.ListItem[2]);
        }

        [Fact]
        public void TraverseLevelStoredAsNoneReadsAsTheDefaultLevel()
        {
            // A traverse setting saved before any level was chosen stores None.
            var prm = new TraverseConformPrmIO(TSControl.JPGradeType.Class1) { TkSurveyType = TkSurveyType.Traverse };
            prm.WriteParam();
            prm.ReadLevelSurvey(TkSurveyType.Traverse);
            Assert.Equal(TraverseConformPrm.Level.Class2, prm.LevelSurvey);
            TraverseConformPrmIO.Initalize();
        }
    }
}
