using System;
using System.IO;
using System.Linq;
using Brimeto.Jxl;
using Brimeto.Jxl.Job;
using Brimeto.Jxl.TotalStation;
using Brimeto.Jxl.Types;
using Brimeto.Jxl.Vision;
using Xunit;

namespace StandIns.Tests
{
    public class JobXmlTests
    {
        /// <summary>A job built with the calls the JobXML export makes is written and read back with its records and links.</summary>
        [Fact]
        public void JobWrittenAsJobXmlReadsBackWithItsRecordsAndLinks()
        {
            var jxl = new JXL("SiteMeasure", "1.2.3.4");
            jxl.Add(new JXLCorrectionsRecord { ApplySeaLevelCorrection = false, Distances = DistanceDisplayType.Horizontal });
            jxl.Add(new JXLTimeZoneRecord { HoursToUTC = -9.0, Name = "東京（標準時）" });
            var station = new JXLPointKeyinRecord { Name = "ST1", Northing = 100.125, Easting = 200.5, Elevation = double.NaN };
            jxl.Add(station);
            var inst = new JXLInstrumentRecord { Model = "SX12", HorizontalAnglePrecision = 1.34722e-9 };
            jxl.Add(inst);
            jxl.Add(new JXLKnownStationRecord { InstrumentRecord = inst, StationName = "ST1", HeightMeasurement = HeightMeasurementType.Slope, StationHeight = 1.5 });
            jxl.Add(new JXLBackBearingRecord { BacksightName = "BS1", Orientation = { HorizontalCircleOrientatedFace1 = 0.75, OrientationStdDev = double.NaN } });
            var target = new JXLTargetRecord { Type = PrismType.One396MiniPrism, PrismConstant = -0.03 };
            jxl.Add(target);
            var measurement = new JXLTotalStationMeasurementRecord { Name = "BS1", Target = target, BackSight = true, HA = 0.75 };
            jxl.Add(measurement);
            var residuals = new JXLStationResidualsRecord();
            residuals.AddResdiuals(measurement, 2, 0, 0, 0, 0, 0, 0);
            jxl.Add(residuals);
            var camera = new JXLCameraRecord2 { CameraPosition = 6, Optics = { AngleSymmetricDistortion = { Order3 = 0.389 } }, Geometry = { VectorOffset = { Y = 0.052 } } };
            jxl.Add(camera);
            jxl.Add(new JXLImageFromPointRecord { Camera = camera, PointRecord = measurement, Width = 2592, ImageType = ImageType.CameraFull, TelescopeAngle = { ZZ = -1.2 } });
            jxl.AddReductionsRecord(measurement, new JXLPointGridRecord { Name = "BS1", Northing = 1.5 });

            string file = Path.Combine(Path.GetTempPath(), "job-" + Guid.NewGuid().ToString("N") + ".jxl");
            try
            {
                jxl.Write(file);
                var read = JXL.Read(file);

                Assert.Equal(("SiteMeasure", "1.2.3.4"), (read.Application, read.Version));
                Assert.Equal(jxl.Records.Select(r => (r.GetType(), r.Id)), read.Records.Select(r => (r.GetType(), r.Id)));
                var point = read.Records.OfType<JXLPointKeyinRecord>().Single();
                Assert.Equal((100.125, 200.5, double.NaN), (point.Northing, point.Easting, point.Elevation));
                Assert.Equal("東京（標準時）", read.Records.OfType<JXLTimeZoneRecord>().Single().Name);
                Assert.Equal(HeightMeasurementType.Slope, read.Records.OfType<JXLKnownStationRecord>().Single().HeightMeasurement);
                Assert.Same(read.Records.OfType<JXLInstrumentRecord>().Single(), read.Records.OfType<JXLKnownStationRecord>().Single().InstrumentRecord);
                var m = read.Records.OfType<JXLTotalStationMeasurementRecord>().Single();
                Assert.Equal(-0.03, m.Target.PrismConstant);
                Assert.Same(m, read.Records.OfType<JXLStationResidualsRecord>().Single().Residuals.Single().Measurement);
                var image = read.Records.OfType<JXLImageFromPointRecord>().Single();
                Assert.Equal((0.389, 0.052, -1.2, 2592u), (image.Camera.Optics.AngleSymmetricDistortion.Order3, image.Camera.Geometry.VectorOffset.Y, image.TelescopeAngle.ZZ, image.Width));
                Assert.Same(m, image.PointRecord);
                Assert.Equal(0.75, read.Records.OfType<JXLBackBearingRecord>().Single().Orientation.HorizontalCircleOrientatedFace1);
                Assert.Equal((m, "BS1", 1.5), (read.Reductions.Single().Measurement, read.Reductions.Single().Point.Name, read.Reductions.Single().Point.Northing));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
