/*
 * Tests data exchange through the real handlers against throwaway SQLite job files. Each fact
 * builds a job with NewJob, then either imports a Shift_JIS SIMA file written by WriteSima or
 * stores records directly. It then reads the results back from the database, or from the file
 * written by Export. Every DataExchangeParam comes from NewParam, so exported headers carry the
 * job name JOB1. The last facts check cross-section pole geometry and how the USB drive list
 * matches a saved path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class DataExchangeTests
    {
        /// <summary>
        /// Each call makes a new GUID-named database file, so no test sees another's rows. The
        /// Create result is asserted so that a failed setup stops the test before any import runs.
        /// </summary>
        private static DataCenter NewJob()
        {
            var path = Path.Combine(Path.GetTempPath(), $"dataexchange_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            var dataCenter = new DataCenter();
            dataCenter.DBConnection = db;
            return dataCenter;
        }

        private static DataExchangeParam NewParam(DataCenter dc, string path)
        {
            // The job name set here is what exports write into their headers, such as
            // "G00,04,JOB1," and "10NMJOB1".
            var param = new DataExchangeParam { DataCenter = dc, FilePath = path };
            param.Job.JobName = "JOB1";
            return param;
        }

        // A line BP-BC and a left curve BC-EC (radius -100) whose IP is named by C04.
        private static readonly string[] RoadFile =
        {
            "G00,04,JOB1,", "Z00,/座標/,", "A00,",
            "A01,    1,BP,0.000,0.000,10.000,", "A01,    2,IP.1,100.000,0.000,10.000,",
            "A01,    3,BC,50.000,0.000,10.000,", "A01,    4,EC,110.000,-40.000,10.000,", "A99,",
            "F00,1,1,MAIN,2,", "F03,0.000,20.000,10.000,",
            "C00,", "B01,    1,BP,", "B03,0.000,", "B01,    3,BC,", "B03,50.000,", "C99,",
            "C00,", "C01,0,-100.000,", "C04,    2,IP.1,", "B01,    3,BC,", "B03,50.000,", "B01,    4,EC,", "B03,120.000,", "C99,",
            "F99,", "G99,",
        };

        private static string WriteSima(string[] lines)
        {
            var path = Path.Combine(Path.GetTempPath(), $"road_{Guid.NewGuid():N}.sim");
            // Lines are joined with CRLF and the file ends with one more CRLF. It is written as
            // Shift_JIS so the Japanese text in the Z00 line reads back as written.
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Encoding.GetEncoding("shift_jis"));
            return path;
        }

        private static void Import(DataCenter dc, string path)
        {
            var handler = new ImportHandler(StreamType.File, path, ImportFormat.SIMA_Road, null, null);
            // GetAwaiter().GetResult() rethrows the task's own exception rather than an
            // AggregateException. Assert.Throws<Exception> needs that exact type.
            handler.Import(NewParam(dc, path), null, null).GetAwaiter().GetResult();
        }

        [Fact]
        public void SimaRoadImportStoresTheMainLineAndExportWritesItBack()
        {
            DataCenter dc = NewJob();
            Import(dc, WriteSima(RoadFile));

            // Single() proves that the one F00 block made exactly one alignment.
            DbAlignment alignment = DbAlignment.GetAlignmentListFromDB(dc.DBConnection).Single();
            Assert.Equal("MAIN", alignment.Name);
            DbHorizontal horizontal = DbHorizontal.SearchDB(dc.DBConnection, alignment.AlignmentID);
            Assert.Equal(HorizontalMethod.Element, horizontal.Method);
            // The main interval of 20 matches the second field of the F03 line.
            Assert.Equal(20.0, (double)horizontal.IntervalMain, 6);
            List<DbElementPnt> points = DbElementPnt.GetElementPntListFromDB(dc.DBConnection, alignment.AlignmentID);
            // Sorted by cumulative distance, the points come out as BP at 0, BC at 50 and EC at
            // 120, as the B03 lines give them.
            Assert.Equal(new[] { "BP", "BC", "EC" }, points.OrderBy(p => (double)p.CumulativeDist).Select(p => p.PointCtrl.PointName));
            DbPI pi = DbPI.GetPIListFromDB(dc.DBConnection, alignment.AlignmentID).Single();
            Assert.Equal("IP.1", pi.PointCtrl.PointName);

            List<DbGmElement> elements = DbGmElement.GetGmElementListFromDB(dc.DBConnection, alignment.AlignmentID).OrderBy(e => e.GmElementID).ToList();
            Assert.Equal(LineElementType.StraightLine, elements[0].LineType);
            // Only the curve block names an IP through C04, so the straight element keeps no PI
            // link.
            Assert.Null(elements[0].PI_ID);
            Assert.Equal(LineElementType.CurveLine, elements[1].LineType);
            // The C01 radius of -100 is stored as the magnitude 100 with direction CCW, so the
            // sign becomes the turn direction.
            Assert.Equal((100.0, DirectionType.CCW), ((double)elements[1].R1, elements[1].Direction.Value));
            Assert.Equal(pi.PI_ID, elements[1].PI_ID);
            // The curve length is derived from the stations: EC at 120 minus BC at 50 gives 70.
            Assert.Equal(70.0, (double)elements[1].Length, 6);

            // Export of the selected road: the A block numbers the points, the C blocks name them.
            dc.Horizontal.HorizontalID = alignment.AlignmentID;
            string outPath = Path.ChangeExtension(Path.GetTempFileName(), ".sim");
            new ExportHandler(StreamType.File, outPath, ExportFormat.SIMA_Road, null).Export(NewParam(dc, outPath), null, null);
            string[] lines = File.ReadAllLines(outPath, Encoding.GetEncoding("shift_jis"));
            Assert.Equal("G00,04,JOB1,", lines[0]);
            // On export the A block renumbers IP.1 from 2 to 4 and writes coordinates with five
            // decimals. The C04 line below must use that same new number.
            Assert.Contains("A01,    4,IP.1,100.00000,0.00000,10.00000,", lines);
            Assert.Contains("F00,1,1,MAIN,2,", lines);
            // BC is listed twice because it closes the straight block and opens the curve block.
            Assert.Equal(new[] { "BP", "BC", "BC", "EC" }, lines.Where(l => l.StartsWith("B01")).Select(l => l.Split(',')[2]));
            Assert.StartsWith("C01,0,-100", lines.Single(l => l.StartsWith("C01")));
            Assert.Equal("C04,    4,IP.1,", lines.Single(l => l.StartsWith("C04")));
            Assert.Equal("G99,", lines.Last());

            // A second road is refused while the job already has one.
            var e = Assert.Throws<Exception>(() => Import(dc, WriteSima(RoadFile)));
            // The refusal is recognised by the exact resource message, since the exception type is
            // the plain Exception.
            Assert.Equal(ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_RoadDataExist, e.Message);
        }

        [Fact]
        public void SimaRoadLinesOutsideTheirBlockAreFormatErrors()
        {
            // A B01 before any C00 has no element block to go into.
            string[] file = { "A00,", "A01,    1,BP,0.000,0.000,0.000,", "A99,", "F00,1,1,MAIN,2,", "B01,    1,BP,", "F99," };
            var e = Assert.Throws<Exception>(() => Import(NewJob(), WriteSima(file)));
            // The format message is filled with 5, the 1-based position of the stray B01 line in
            // the file.
            Assert.Equal(string.Format(ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_Format, 5), e.Message);
        }

        private static string[] Export(DataCenter dc, ExportFormat format)
        {
            // The .txt extension is used whatever the format, and the file is read back as
            // Shift_JIS like the import files.
            string outPath = Path.Combine(Path.GetTempPath(), $"export_{Guid.NewGuid():N}.txt");
            new ExportHandler(StreamType.File, outPath, format, null).Export(NewParam(dc, outPath), null, null);
            return File.ReadAllLines(outPath, Encoding.GetEncoding("shift_jis"));
        }

        /// <summary>
        /// Returns the PointID assigned on insert, which stations and observations store as their
        /// point reference.
        /// </summary>
        private static int AddPointName(DataCenter dc, string name)
        {
            var ctrl = new DbPointNameControl { PointName = name };
            ctrl.AddToDB(dc.DBConnection);
            return ctrl.PointID;
        }

        [Fact]
        public void RawExportsWriteEachStationWithItsObservations()
        {
            DataCenter dc = NewJob();
            // Nothing observed yet: no file.
            var e = Assert.Throws<Exception>(() => Export(dc, ExportFormat.Bellerio_Raw));
            // An empty job produces no file and throws with the ExportNoData message.
            Assert.Equal(ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportNoData, e.Message);

            var station = new DbStation { StnPointID = AddPointName(dc, "S1"), Ni = (Distance)100.0, Ei = (Distance)200.0, Zi = (Distance)10.0, Hi = (Distance)1.5 };
            station.AddToDB(dc.DBConnection);
            var raw = new DbTSRawData
            {
                StationID = station.StationID, PointID = AddPointName(dc, "T1"),
                SD = (Distance)25.0, HA = (Angle)(Math.PI / 2), VA = (Angle)(Math.PI / 2), Ht = (Distance)1.2, MsrDate = new DateTime(2024, 5, 1, 9, 30, 0),
            };
            raw.AddToDB(dc.DBConnection);

            string[] bellerio = Export(dc, ExportFormat.Bellerio_Raw);
            // One station with one observation gives exactly three lines: the JOB header, STN and
            // OBS.
            Assert.Equal(3, bellerio.Length);
            Assert.StartsWith("JOB,JOB1,", bellerio[0]);
            // Coordinates use five decimals. The instrument height goes through
            // State.ToStringOutput, so the expected text follows the current display setting.
            Assert.Equal("STN,S1,100.00000,200.00000,10.00000," + State.ToStringOutput((Distance)1.5), bellerio[1]);
            Assert.StartsWith("OBS,T1,", bellerio[2]);

            // SDR33: start code, 00NM/10NM header, 02TP station and 09F1 observation in 16-character fields.
            string[] sdr = Export(dc, ExportFormat.SDR33_Raw);
            // The SDR33 output opens with the STX control character and, as sdr[5] shows, ends
            // with ETX followed by "0000".
            Assert.Equal("\u0002", sdr[0]);
            Assert.StartsWith("00NMSDR33", sdr[1]);
            // The job name is left-aligned in a 16-character field and then followed by fixed
            // characters.
            Assert.Equal("10NMJOB1            121111", sdr[2]);
            // Names are left-aligned and padded to 16 characters, while each number is
            // right-aligned in 16 characters.
            Assert.Equal("02TPS1              " + "100.00000".PadLeft(16) + "200.00000".PadLeft(16) + "10.00000".PadLeft(16) + State.ToStringOutput((Distance)1.5).PadLeft(16), sdr[3]);
            // The observation line holds the station name and the target name, each in a
            // 16-character field, then the slope distance right-aligned.
            Assert.StartsWith("09F1S1              T1              " + State.ToStringOutput((Distance)25.0).PadLeft(16), sdr[4]);
            Assert.Equal("\u00030000", sdr[5]);
        }

        [Fact]
        public void ApaRawExportSkipsAStationWithNothingObserved()
        {
            DataCenter dc = NewJob();
            // A station set up but with no observation and no backsight.
            new DbStation { StnPointID = AddPointName(dc, "S1"), Ni = (Distance)100.0, Ei = (Distance)200.0, Zi = (Distance)10.0, Hi = (Distance)1.5 }.AddToDB(dc.DBConnection);

            string[] lines = Export(dc, ExportFormat.APA_Raw);
            // The station has neither observations nor a backsight, so no record is written for
            // it, and only the A, B and Z lines remain.
            Assert.Equal(new[] { "A", "B", "Z" }, lines.Select(l => l.Split(',')[0]));
        }

        [Fact]
        public void XmlAngleSecondsKeepTheirWholeValue()
        {
            // 9" computes as 8.999..., and 35'00" as 34'59.999...
            Angle Dms(int d, int m, int s) => new Angle((d + m / 60.0 + s / 3600.0) * Math.PI / 180.0);
            // At a tolerance of 1e-05, the 8.999... seconds from the floating-point conversion
            // print as 09.00000, not 08.99999 or 08.60.
            Assert.Equal("0-00-09.00000", XmlWriteHelper.ToString(Dms(0, 0, 9), 1e-05));
            Assert.Equal("0-35-00.00000", XmlWriteHelper.ToString(Dms(0, 35, 0), 1e-05));
        }

        [Fact]
        public void SimaCrossRoadResultListsThePolesOfEachStationAcrossTheCentreLine()
        {
            DataCenter dc = NewJob();
            var station = new XRadialMeasurePnts { Name = "No.1", CumulativeDist = (Distance)20.0 };
            // The station sits at cumulative distance 20, which the export writes in the I01 line.
            Assert.True(XRadialMeasureControl.AddToDBXRadialMeasurePnts(dc, station));
            var pnt = new XRadialMeasurePnt { XRadialMeasurePntsID = station.XRadialMeasurePntsID };
            Assert.True(pnt.TblXRadialMeasurePnt.AddToDB(dc.DBConnection));
            // The poles are inserted out of order, at 2.0, -3.5 and 0.0, so the expected output
            // shows whether the export sorts them.
            foreach (var (cl, height) in new[] { (2.0, 9.9), (-3.5, 9.8), (0.0, 10.0) })
            {
                var pole = new XRadialMeasurePole { XRadialMeasurePntID = pnt.XRadialMeasurePntID, CLLength = (Distance)cl, Height = (Distance)height, OffsetW = (Distance)0.0, OffsetH = (Distance)0.0 };
                Assert.True(pole.TblXRadialMeasurePole.AddToDB(dc.DBConnection));
            }

            string[] lines = Export(dc, ExportFormat.SIMA_CrossRoadResult);
            string D(double v) => State.ToStringOutput((Distance)v);
            string C(double v) => State.ToStringCoordOutput((Distance)v);
            // The I02 lines come out in ascending CLLength order (-3.5, 0, 2) and are numbered 1
            // to 3. The I01 height of 10.0 equals the height of the pole at CL 0.
            Assert.Equal(new[]
            {
                "G00,04,JOB1,", "Z00,/横断/,", $"I00,1,{dc.JobInfo.JobName},",
                $"I01,No.1,{D(20.0)},{D(10.0)},",
                $"I02,1,{C(-3.5)},{C(9.8)},", $"I02,2,{C(0.0)},{C(10.0)},", $"I02,3,{C(2.0)},{C(9.9)},",
                "I99,", "G99,",
            }, lines);
        }

        [Fact]
        public void PoleOffsetGoesAcrossTheTangentAndComesBackAsCentreLineWidth()
        {
            // Road heading east (azimuth 90°): the right side is south.
            var measured = new Coordinate((Distance)10.0, (Distance)5.0, (Distance)3.0);
            Angle tangent = (Angle)(Math.PI / 2);
            // With the tangent heading east, an offset of 2 to the right moves the point south, so
            // N goes from 10 to 8 and E stays 5. The -0.5 height offset brings Z from 3 to 2.5.
            // Rounding to 9 places removes trigonometric residue.
            Coordinate pole = XSecRoadCalc.CalcPoleCoord(measured, tangent, (Distance)2.0, (Distance)(-0.5));
            Assert.Equal((8.0, 5.0, 2.5), (Math.Round((double)pole.N, 9), Math.Round((double)pole.E, 9), (double)pole.Z));

            // The pole at (8,5) is measured against the centre point (10,1). The north difference
            // of 2 is the distance from the centre line, and the east difference of 4 lies along
            // the cross section. The reflect point (8,1) is the pole's foot on the cross-section
            // line.
            XSecRoadCalc.Calc(pole, new Coordinate((Distance)10.0, (Distance)1.0, (Distance)0.0), tangent, out FromXSectionResult result);
            Assert.Equal(2.0, (double)result.FromCenterLine, 9);
            Assert.Equal(4.0, (double)result.FromXSection, 9);
            Assert.Equal((8.0, 1.0), (Math.Round((double)result.ReflectPoint.N, 9), Math.Round((double)result.ReflectPoint.E, 9)));
        }

        [Fact]
        public void SavedUsbDriveThatIsGoneSelectsTheMainDevice()
        {
            // Built without its constructor, which loads WPF; the list is the one it makes with a stick in E:.
            var devices = (View_USBDevice)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(View_USBDevice));
            devices.StackList = new List<SelectItemData>
            {
                new SelectItemData(new USBTool.DeviceInfo(USBTool.DeviceType.MainDevice, "C:", string.Empty), "Main"),
                new SelectItemData(new USBTool.DeviceInfo(USBTool.DeviceType.USBMemory, @"E:\", "DATA"), "USB:DATA (E:)"),
            };
            // "e:\export" matches the E:\ entry at index 1 regardless of letter case. F: is not in
            // the list, so the lookup falls back to index 0, the main device.
            Assert.Equal(1, devices.FindIndex(@"e:\export"));
            Assert.Equal(0, devices.FindIndex(@"F:\export"));
        }
    }
}
