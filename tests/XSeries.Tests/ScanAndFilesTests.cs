/*
 * Tests scanning and on-instrument file handling of the X-Series sensor against the
 * InstrumentService that Rig starts. The scan tests build their own SsiScanner, so FeedScanner
 * runs a background loop that passes the instrument's current scan task to it. Each of those tests
 * cancels the loop and waits on it before the rig is disposed. Results are checked through the
 * instrument's file list, polled with Rig.WaitUntil. The file tests list, download, rename and
 * delete through SsiInstrumentFiles, and one switches storage off to check the error event and the
 * refused list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;
using Brimeto.Ssi.DriverCommon.Interfaces.Files;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Xunit;

namespace XSeries.Tests
{
    public class ScanAndFilesTests
    {
        /// <summary>
        /// Hands the scanner the instrument's scan task, as the sensor's poll does for the scanner it
        /// built itself.
        /// </summary>
        private static Task FeedScanner(Rig rig, SsiScanner scanner, CancellationToken token)
        {
            // Every 200 ms: a GetTaskId result below zero means there is no task, and the scanner
            // is given null; otherwise it gets the task fetched by that id.
            return Task.Run(() =>
            {
                while (!token.IsCancellationRequested)
                {
                    var id = rig.Sensor.Instrument.GetTaskId();
                    scanner.HandleScanStateChange(id >= 0 ? rig.Sensor.Instrument.RequestTask(id) : null);
                    Thread.Sleep(200);
                }
            });
        }

        /// <summary>
        /// The lambda assigns scan on each poll, so it returns the first entry whose Tzf.File
        /// equals the path, once one appears within the default 15 seconds.
        /// </summary>
        private static ScanInfo WaitForScan(Rig rig, string file)
        {
            ScanInfo scan = null;
            Assert.True(Rig.WaitUntil(() => (scan = rig.Sensor.Instrument.ReadFileList().FirstOrDefault(s => s.Tzf.File == file)) != null));
            return scan;
        }

        [Fact]
        public void Scan_PresetAreaFrameStartProgressAndFile()
        {
            using var rig = new Rig();
            using var stop = new CancellationTokenSource();
            var scanner = new SsiScanner(rig.Sensor);
            var feed = FeedScanner(rig, scanner, stop.Token);
            var progress = new List<double>();
            scanner.ScanStatusUpdate += (sender, e) => progress.Add(e.Percentage);

            // The default preset must be Standard; it is switched to HighSpeed sub-level 1, which
            // the stored file later reports as HS_L1.
            var parameter = scanner.CreateScanParameter();
            var preset = (IResolutionPreset)parameter.Resolution;
            Assert.Equal(PresetType.Standard, preset.PresetType);
            preset.PresetType = PresetType.HighSpeed;
            preset.SubLevel = 1;
            var frame = (IFrameRectangular)parameter.CreateScanFrame(FrameType.Rectangular);
            frame.SetOppositeCorners(new HaVaAngles(0, 1.0), new HaVaAngles(Math.PI / 2, 2.0));
            parameter.Frame = frame;
            // Half a turn of a 10,000,000 point mode.
            Assert.Equal(5000000, scanner.EstimateScan(parameter).PointsNumberPredicted);

            // StartScan returns only when the scan has ended, with the feed loop supplying task
            // updates meanwhile; only then is the loop cancelled and awaited.
            scanner.StartScan(parameter);
            stop.Cancel();
            feed.Wait();

            Assert.Equal(ScanState.None, scanner.ScanningState);
            Assert.NotEmpty(progress);
            // The finished scan must show up in the file list as ScanData/1_1.tzf with a nonzero
            // point count.
            var scan = WaitForScan(rig, "ScanData/1_1.tzf");
            Assert.Equal(ScanMode.HS_L1, scan.ScanMode);
            Assert.True(scan.Tzf.NumberOfPoints > 0);
        }

        [Fact]
        public void Scan_StopEndsTheScanWithoutAFile()
        {
            using var rig = new Rig();
            using var stop = new CancellationTokenSource();
            var scanner = new SsiScanner(rig.Sensor);
            var feed = FeedScanner(rig, scanner, stop.Token);
            var parameter = scanner.CreateScanParameter();
            ((IResolutionPreset)parameter.Resolution).SubLevel = 3;

            // StartScan blocks, so it runs on a worker while this thread waits for the Scanning
            // state and then stops the scan.
            var scan = Task.Run(() => scanner.StartScan(parameter));
            Assert.True(Rig.WaitUntil(() => scanner.ScanningState == ScanState.Scanning));
            scanner.StopScan();
            scan.Wait();
            stop.Cancel();
            feed.Wait();

            // After the stop, GetTaskId reports -1 and no file was stored.
            Assert.Equal(-1, rig.Sensor.Instrument.GetTaskId());
            Assert.Empty(rig.Sensor.Instrument.ReadFileList());
        }

        [Fact]
        public void Files_ListDownloadRenameAndDelete()
        {
            using var rig = new Rig();
            // Starts a full-dome HS_L1 scan straight through the instrument connection, without a
            // scanner; its files end up in the folder Yard.
            rig.Sensor.Instrument.StartScan(ScanMode.HS_L1, true, "Yard", false, -1, 0, -1, 0, ScanType.FullDome);
            var scan = WaitForScan(rig, "Yard/1.tzf");
            // The panorama is waited for as well, because the folder listing below must also
            // contain Yard/1.bmp.
            Assert.True(Rig.WaitUntil(() => rig.Sensor.Instrument.ReadPanoramaFile(scan.ImageId) != null));
            var files = new SsiInstrumentFiles(rig.Sensor);
            var progress = new List<int>();
            files.FileDownloadProgress += (sender, e) => progress.Add(e.Progress);

            var project = (FolderInfo)files.ReadFileList().Single(f => f.Name == "Yard");
            Assert.Equal(new[] { "Yard/1.tzf", "Yard/1.bmp" }, project.FilesInside);

            var folder = Directory.CreateTempSubdirectory().FullName;
            // Downloading the folder writes its files by name into the temp directory. The .tzf
            // file's length must equal the listed FileSize, and the last progress report must be
            // 100.
            files.DownloadFile(project, folder);
            Assert.Equal((long)scan.Tzf.FileSize, new System.IO.FileInfo(Path.Combine(folder, "1.tzf")).Length);
            Assert.True(File.Exists(Path.Combine(folder, "1.bmp")));
            Assert.Equal(100, progress.Last());

            // After the rename, the list holds only the one folder, now named Yard 2; deleting it
            // empties the list.
            files.Rename(project, "Yard 2");
            var renamed = (FolderInfo)files.ReadFileList().Single();
            Assert.Equal("Yard 2", renamed.Name);
            files.DeleteFile(renamed);
            Assert.Empty(files.ReadFileList());
        }

        [Fact]
        public void Files_MissingCardRaisesTheErrorAndRefusesTheList()
        {
            using var rig = new Rig();
            var errors = new List<Exception>();
            rig.Sensor.ErrorOccurred += (sender, e) => errors.Add(e.Exception);

            // Removing storage on the service side must reach the sensor as exactly one
            // ErrorOccurred event. That event carries an InternalStorageException with NotPresent
            // set, and a new ReadFileList call throws the same kind of exception.
            rig.Instrument.SetStoragePresent(false);
            Assert.True(Rig.WaitUntil(() => errors.Count > 0));
            Assert.True(((InternalStorageException)errors.Single()).NotPresent);
            var refused = Assert.Throws<InternalStorageException>(() => new SsiInstrumentFiles(rig.Sensor).ReadFileList());
            Assert.True(refused.NotPresent);
        }
    }
}
