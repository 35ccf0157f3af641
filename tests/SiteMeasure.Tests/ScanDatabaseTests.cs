/*
 * Tests the scan side of a job on the static Logicross Database. The constructor opens a new
 * database file for each test, and Dispose closes it and deletes the file; because the database is
 * one static, the assembly turns off parallel test runs. Stations, scan data, panorama images and
 * shots are linked by the Id each row gets on Insert, and they are read back with WhereSelector
 * filters. Further tests cover the job-point model CoordDataModel and the angle hold of
 * MeasureDataModel, both reached through Instance(), with the point list started afresh and the
 * hold ended inside each test.
 */
using System;
using System.IO;
using System.Linq;
using Logicross.Database;
using ObveDex.Mobile.Common;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Model;
using Xunit;
using Database = Logicross.Database.Database;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SiteMeasure.Tests
{
    /// <summary>
    /// The scan database of a job: stations with their scans, shots and panorama images, and the job
    /// points they refer to, on a database file of its own.
    /// </summary>
    public class ScanDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the GUID gives each test its own file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N") + ".ntdb");

        public ScanDatabaseTests()
        {
            Database.Open(_file);
        }

        public void Dispose()
        {
            // The database is released first, so the file is no longer held open when it is
            // deleted.
            Database.Dispose();
            File.Delete(_file);
        }

        /// <summary>
        /// Builds a panorama row with fixed calibration values. Only the scan link, file name and
        /// horizontal angle vary, and these are what the tests use to tell rows apart.
        /// </summary>
        private static DbPanoramaData Panorama(int scanDataId, string fileName, double horizontalAngle)
        {
            return new DbPanoramaData(scanDataId, fileName, 2, "FTheta", 2592, 1944, 1.4e-6, 2400, 1800, 96, 72,
                1.01, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 1900.5, 1296.5, 972.5,
                0.01, 0.02, 0.03, 0.001, 0.002, 0.003, 0.11, 0.12, 0.13, 0.0011, 0.0012, 0.0013,
                horizontalAngle, 1.5, true);
        }

        [Fact]
        public void StationWithScansShotsAndPanoramaIsStoredAndReadBackByStation()
        {
            var station = new DbScanStation(1, 1.5, 2, 0.25, "SX12", "12345678", "S2.0");
            // Insert sets the station's Id, which is the key that the details, scans and shots
            // below refer to.
            Database.Insert(station);
            // The details row carries the height type and compensator flag that IsBottomNotch and
            // IsEnabledCompensator report below.
            Database.Insert(new DbScanStationDetails(station.Id, Brimeto.Jxl.Types.HeightMeasurementType.BottomNotch, true));
            // A second station with its own scan lets the by-station queries show that they leave
            // out other stations' rows.
            var other = new DbScanStation(3, 1.2, 4, 0.0, "SX12", "12345678", "S2.0");
            Database.Insert(other);

            var scan = new DbScanData(station.Id, 1, 0.002, 5000, 50.0, 20, true, "Primary", "a.rwcx;b.rwcx");
            Database.Insert(scan);
            Database.Insert(new DbScanData(station.Id, 3, 0.001, 100, 100.0, 10, false, "Overview", "c.rwcx"));
            Database.Insert(new DbScanData(other.Id, 1, 0.001, 10, 100.0, 10, false, "", "d.rwcx"));

            // As a finished scan stores its images: the scan's Id goes into each image first.
            var images = new[] { Panorama(0, "Primary_1.JPG", 0.5), Panorama(0, "Primary_2.JPG", 1.0) }.ToList();
            images.ForEach(x => x.ScanDataId = scan.Id);
            Database.Insert(images);
            Database.Insert(new DbScanShot { ScanStationId = station.Id, ShotType = ShotType.Resection, PointId = 7, Camera = "Tele", FileName = "r7.JPG", Width = 2592 });
            Database.Insert(new DbScanShot { ScanStationId = station.Id, ShotType = ShotType.Collect, PointId = 7, Camera = "Tele", FileName = "c7.JPG" });

            var stored = Database.SelectFirst<DbScanStation>(WhereSelector.Gen("Id", station.Id));
            Assert.Equal(("SX12", "12345678", "S2.0", 1, 2, 0.25), (stored.Model, stored.Serial, stored.Firmware, stored.InstCoordId, stored.BSCoordId, stored.BSAngle));
            Assert.True(stored.IsBottomNotch());
            Assert.True(stored.IsEnabledCompensator());
            // With BottomNotch set, the stored height of 1.5 is converted by CalcTrueHeight, and
            // the result is compared to 12 decimal places.
            Assert.Equal(DbScanStation.CalcTrueHeight(1.5), stored.GetTrueHeight(), 12);

            var scans = Database.Select<DbScanData>(WhereSelector.Gen(nameof(DbScanData.ScanStationId), station.Id)).ToList();
            // Only the first station's two scans come back, in insertion order; the other
            // station's d.rwcx is filtered out.
            Assert.Equal(new[] { "a.rwcx;b.rwcx", "c.rwcx" }, scans.Select(x => x.FileName));
            Assert.True(scans[0].FixedExposure);
            Assert.Equal(0.002, scans[0].Density);

            var panorama = Database.Select<DbPanoramaData>(WhereSelector.Gen("ScanDataId", scan.Id)).ToList();
            // Both images were linked to the primary scan, so both of their angles come back in
            // insertion order.
            Assert.Equal(new[] { 0.5, 1.0 }, panorama.Select(x => x.HorizontalAngle));
            var first = panorama[0];
            Assert.Equal(("Primary_1.JPG", 2, "FTheta", 2400, 1800, 96, 72, true), (first.FileName, first.CameraId, first.LensModel, first.SourceWidth, first.SourceHeight, first.SourceX, first.SourceY, first.IsFlip));
            Assert.Equal((0.4, 0.6, 1900.5, 0.03, 0.003, 0.13, 0.0013), (first.Order9, first.OrderRow, first.PrincipalDistance, first.VectorOffsetZ, first.VectorAngleZ, first.TeleOffsetZ, first.ZZ));

            // As the JobXML export picks the images of one measurement.
            var ws = WhereSelector.Gen("ScanStationId", station.Id, Comparison.Equal);
            // Each And narrows the filter, so only the resection shot of point 7 remains and the
            // collect shot of the same point is dropped.
            ws.And("ShotType", ShotType.Resection, Comparison.Equal);
            ws.And("PointId", 7, Comparison.Equal);
            var shot = Assert.Single(Database.Select<DbScanShot>(ws));
            Assert.Equal(("r7.JPG", "Tele", 2592), (shot.FileName, shot.Camera, shot.Width));
        }

        [Fact]
        public void StationWithoutDetailsKeepsItsHeightAndReportsCompensatorOff()
        {
            var station = new DbScanStation(1, 1.5, 2, 0.0, "SX12", "1", "S2.0");
            Database.Insert(station);

            // With no details row, the station reports no bottom notch and the compensator off.
            Assert.False(station.IsBottomNotch());
            Assert.False(station.IsEnabledCompensator());
            // Without bottom notch, the true height is the entered height unchanged.
            Assert.Equal(1.5, station.GetTrueHeight());
            // CalcNotchHeight undoes CalcTrueHeight, so 1.5 comes back to within 12 decimal
            // places.
            Assert.Equal(1.5, DbScanStation.CalcNotchHeight(DbScanStation.CalcTrueHeight(1.5)), 12);
        }

        [Fact]
        public void RecapturedPanoramaImageReplacesTheRowItWasTakenFor()
        {
            var image = Panorama(4, "Primary_1.JPG", 0.5);
            // Insert gives the image its Id. InsertOrUpdate below must keep that Id and overwrite
            // the row instead of adding a second one.
            Database.Insert(image);
            var id = image.Id;

            // Update copies the recaptured values into the object that still carries the stored
            // Id.
            image.Update(Panorama(4, "Primary_9.JPG", 0.75));
            Database.InsertOrUpdate(image);

            Assert.Equal(id, image.Id);
            var stored = Assert.Single(Database.Select<DbPanoramaData>());
            Assert.Equal(("Primary_9.JPG", 0.75, 4), (stored.FileName, stored.HorizontalAngle, stored.ScanDataId));
        }

        [Fact]
        public void PointMadeFromJobCoordinateIsValidIn2DUntilItHasHeight()
        {
            var job = new Coordinate(100.0, 200.0);
            // Z comes from a two-value Coordinate, so the point is valid in plan but not in 3D.
            var point = new DbCoordinateExt(job.N, job.E, job.Z) { No = 1, Name = "P1" };

            Assert.True(point.IsValid);
            Assert.False(point.IsValid3D);

            var withHeight = new DbCoordinateExt(new Coordinate(100.0, 200.0, 30.0).N, 200.0, 30.0);
            Assert.True(withHeight.IsValid3D);
            // GetPoint adds its argument to the height: 30 + 1.5 gives Z 31.5, with X and Y taken
            // from N and E.
            var xyz = withHeight.GetPoint(1.5);
            Assert.Equal((100.0, 200.0, 31.5), (xyz.X, xyz.Y, xyz.Z));

            // Both a default Coordinate's N and a tiny negative northing make the point invalid.
            Assert.False(new DbCoordinateExt(new Coordinate().N, 200.0, 30.0).IsValid);
            Assert.False(new DbCoordinateExt(-1e-37, 200.0, 30.0).IsValid);
        }

        [Fact]
        public void JobPointsAreAddedUpdatedInPlaceAndDeletedWithTheirNumberFreed()
        {
            var model = CoordDataModel.Instance();
            // InitCoordList starts the list afresh before any point is added.
            model.InitCoordList();
            Assert.True(model.AddCoord(new DbCoordinateExt(1, "P1", 10, 20, 30)));
            Assert.True(model.AddCoord(new DbCoordinateExt(2, "P2", 11, 21, 31)));
            Assert.True(model.AddCoord(new DbCoordinateExt(4, "P4", 12, 22, 32)));
            var id = CoordDataModel.GetPoint(2).Id;

            // Adding number 2 again updates the stored point in place, so its Id stays the same
            // while the name and X are replaced.
            Assert.True(model.AddCoord(new DbCoordinateExt(2, "P2b", 15, 25, 35)));
            Assert.Equal(id, model.IsExistCoord(2));
            Assert.Equal(("P2b", 15.0), (CoordDataModel.GetPoint(2).Name, CoordDataModel.GetPoint(2).X));
            // Numbers 1, 2 and 4 are in use, so 3 is the lowest free number.
            Assert.Equal(3, CoordDataModel.GetEmptyPointNo());

            Assert.True(model.DeleteCoord(CoordDataModel.GetPoint(1)));

            // A deleted point is hidden from GetPoint and CurrentCoordinates but is still found by
            // GetPointFormFull, and its number 1 counts as free again.
            Assert.Null(CoordDataModel.GetPoint(1));
            Assert.NotNull(CoordDataModel.GetPointFormFull(1));
            Assert.Equal(new[] { 2, 4 }, model.CurrentCoordinates.Select(x => x.No));
            Assert.Equal(1, CoordDataModel.GetEmptyPointNo());
            // 4 is the highest number among the points that remain.
            Assert.Equal(4, model.GetMaxValidPointNo());
        }

        [Fact]
        public void NextPointTakesTheNextNumberAndStepsTheNameOfTheStoredPoint()
        {
            var model = CoordDataModel.Instance();
            model.InitCoordList();
            model.AddCoord(new DbCoordinateExt(9, "A09", 10, 20, 30));

            // The next point takes number 9 + 1 = 10 and steps the name A09 to A10. It has Id 0
            // and no coordinates, so it is not valid.
            var next = CoordDataModel.GetNextPoint(9);

            Assert.Equal((10, "A10", 0), (next.No, next.Name, next.Id));
            Assert.False(next.IsValid);
            // For 99998, no next point is returned.
            Assert.Null(CoordDataModel.GetNextPoint(99998));
        }

        [Fact]
        public void HeldHorizontalAngleIsKeptWhileNewAnglesArrive()
        {
            var model = MeasureDataModel.Instance();
            model.Set(new Brimeto.Ssi.HaVaAngles(1.0, 1.5));
            model.HoldStart();
            try
            {
                // While the hold is on, the new reading changes only the vertical angle. The raw
                // and shown HA stay at 1.0, and HL is 2π − 1.0.
                model.Set(new Brimeto.Ssi.HaVaAngles(2.0, 1.25));

                Assert.Equal((1.0, 1.0, 2 * Math.PI - 1.0), (model.RawHA, model.HA, model.HL));
                Assert.Equal(1.25, model.RawVA);
            }
            finally
            {
                // Ending the hold in finally releases it even if an assertion fails, so later uses
                // of the model are not left holding.
                model.HoldEnd();
            }
            model.Set(new Brimeto.Ssi.HaVaAngles(2.0, 1.25));
            // Once the hold has ended, the same reading sets HA to 2.0.
            Assert.Equal(2.0, model.HA);
        }
    }
}
