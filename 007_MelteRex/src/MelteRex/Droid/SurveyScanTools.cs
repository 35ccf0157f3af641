/*
 * Runs one survey scan session on a total station: an optional camera panorama first, then a point
 * scan, then the scan and panorama records are saved to the project database. DoWork resets
 * per-run state and prepares the instrument, then either starts the scan directly or starts the
 * panorama, whose completion callback starts the scan once the captured images are on disk.
 * Hardware events come in through the relay view model built by InitializeCallBack and update
 * shared fields: captured images go into _pData and the files, state changes move _isCanceling,
 * and progress goes to the registered callbacks. Cancel, recapture, overlay drawing, estimates and
 * parameter edits all act on the same ScanParameterModel singleton, so the progress, dismiss and
 * completion callbacks should be set before DoWork, as some are invoked without a null check.
 */
using Android.Content;
using Logicross.Database;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally;
using ProjectSally.Controls;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Model;
using ProjectSally.Sde;
using ProjectSally.Ssi;
using ProjectSally.ViewModel;
using SiteMeasure;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using static ObveDex.Mobile.Communications.TSControl;
using Environment = System.Environment;
using Panorama = Brimeto.Ssi.Interfaces.Vision.Panorama;
using Point = Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Contracts.SpatialImaging;

namespace MelteRex.Droid
{
    public class SurveyScanTools
    {
        /// <summary>
        /// Every access goes through ScanParameterModel.Instance(), so this class and any other
        /// user of that instance read and write the same frame type, angle list, density and
        /// panorama settings.
        /// </summary>
        private static ScanParameterModel Model
        {
            get { return ScanParameterModel.Instance(); }
        }

        private ScanData ScanData { get; set; }
        private DataCenter DataCenter { get; set; }
        private TSControl TSControl { get; set; }

        /// <summary>
        /// Receives either this object when a panorama or scan starts, or the PanoramaProgress /
        /// ScanProgress values from the hardware events.
        /// </summary>
        private Action<object> OnProgressChanged;
        /// <summary>
        /// Called with true only when a scan finished and was saved; false on failure, cancel or
        /// panorama failure.
        /// </summary>
        private Action<bool> OnScanCompleted;
        private Action OnProgressDismiss;

        /// <summary>
        /// Last state seen from the panorama and scan events; repeated events with the same state
        /// are ignored by OnPanoramaState and OnScanState.
        /// </summary>
        private Panorama.PanoramaState _panoramaState = Panorama.PanoramaState.None;
        private ScanState _scanState = ScanState.None;

        private DateTime _startTime;
        /// <summary>
        /// Three states: null after InitializeParameters and before the hardware reports Started,
        /// false once a panorama or scan has started, true after a cancel or a failing state
        /// handler. StartScanCompleted saves only when it is exactly false.
        /// </summary>
        private bool? _isCanceling = null;

        private readonly CountdownEvent _condition = new CountdownEvent(1);

        /// <summary>
        /// Count of images saved so far, derived from _pData; compared against _panoramaTotal to
        /// decide whether the panorama finished.
        /// </summary>
        private int _panoramaSaved { get { return _pData.Count; } }
        /// <summary>
        /// Total image count reported by the last panorama progress event; stays 0 if no progress
        /// arrived.
        /// </summary>
        private int _panoramaTotal = 0;

        /// <summary>
        /// Panorama image records for the current run, in capture order; the list index is also the
        /// thumbnail file number used by ReCapture.
        /// </summary>
        private List<DbPanoramaData> _pData = new List<DbPanoramaData>();
        // Constructor /////////////////////////////////////////////////////////////////////////////

        public SurveyScanTools(TSControl tsControl, ScanData scanData)
        {
            TSControl = tsControl;
            ScanData = scanData;
            DataCenter = ScanData.DataCenter;
        }

        // Callback ////////////////////////////////////////////////////////////////////////////////

        public BaseViewModel InitializeCallBack()
        {
            // Each handler is a method of this instance, so hardware events update this object's
            // fields directly.
            var viewModel = new ScanEventRelayViewModel();

            viewModel.SetPanoramaCapture(OnPanoramaCapture);
            viewModel.SetPanoramaState(OnPanoramaState);
            viewModel.SetPanoramaProgress(OnPanoramaProgress);
            viewModel.SetScanData(OnScanData);
            viewModel.SetScanState(OnScanState);
            viewModel.SetScanProgress(OnScanProgress);

            return viewModel;
        }
        public void SetScanParameterModel(bool mode)
        {
            // IsScanProgram is set to true whatever the mode; UninitializeScanParameterModel
            // clears both flags again.
            Model.IsAreaEdit = mode;
            Model.IsScanProgram = true;
        }

        public void UninitializeScanParameterModel()
        {
            Model.IsAreaEdit = false;
            Model.IsScanProgram = false;

            // Restores the frame type and a 360 ring range, so the next session starts from the
            // full dome setting.
            Model.FrameType = FrameType.FullDome;
            Model.RingRangeMode = 360;
        }

        public void SetProgressChanged(Action<object> callback)
        {
            OnProgressChanged = callback;
        }

        public void SetScanCompleted(Action<bool> scanCompleted)
        {
            OnScanCompleted = scanCompleted;
        }

        public void SetProgressDismiss(Action callback)
        {
            OnProgressDismiss = callback;
        }

        public void SetEstimated(Action callback)
        {
            Model.OnEstimated = callback;
        }

        // Work ////////////////////////////////////////////////////////////////////////////////////

        public async void DoWork()
        {
            // DoWork is async void, so this catch is the only place a failure during setup or
            // start reaches; it dismisses progress and shows the error.
            try
            {
                InitializeParameters();
                InitializeHardware();

                // IsNone means no panorama is selected, so the point scan starts at once;
                // otherwise the scan is started later from the panorama completion callback.
                if (Model.IsNone)
                {
                    await StartScan();
                }
                else
                {
                    StartPanorama();
                }
            }
            catch (Exception ex)
            {
                OnProgressDismiss.Invoke();
                MesBox.ShowUnexpected(ex);
            }
        }

        private void InitializeParameters()
        {
            // Clears state left by a previous run so that cancel flags and image counts from it
            // cannot affect the new one.
            _panoramaState = Panorama.PanoramaState.None;
            _scanState = ScanState.None;

            _isCanceling = null;

            _pData = new List<DbPanoramaData>();
            _panoramaTotal = 0;
        }

        private void InitializeHardware()
        {
            // Settings are only saved and changed while the instrument reports TS_CONNECTING;
            // otherwise the _pre fields keep their earlier values.
            if(TSControl != null)
            {
                if (TSControl.ConnectionState == TConnectionState.TS_CONNECTING)
                {
                    // We need a video when scan work (reason : Scan start panorama)
                    // But connection share(while doing stop)
                    VisionManager.StopVideo();

                    // The previous tilt, target type and auto-lock are kept so UndoHardware can
                    // put them back after the scan.
                    _preTiltValue = TSControl.CorrectionTilt;
                    TSControl.CorrectionTilt = CorrectionTiltValue.Off;

                    _preTargetType = TSControl.TargetType;
                    _preAutoLock = TSControl.IsAutoLockMode();

                    // When you work with tracking or Laser
                    // Set to Single Prism
                    if (_preTargetType != MsrTarget.SINGLEPRISM)
                    {
                        TSControl.TargetType = MsrTarget.SINGLEPRISM;
                    }
                }
            }
        }

        /// <summary>
        /// Expects InitializeHardware to have run on a connected instrument first, since it writes
        /// back whatever the _pre fields hold.
        /// </summary>
        public void UndoHardware()
        {
            TSControl.CorrectionTilt = _preTiltValue;

            TSControl.TargetType = _preTargetType;

            // Restoring it
            if (_preTargetType != MsrTarget.SINGLEPRISM)
            {
                TSControl.SetAutoLockMode(_preAutoLock);
            }
        }

        private void StartPanorama()
        {
            // 変数のキャッシュを作って、相クラスからのアクセスを排除しておく
            var scan = ScanData;
            // Reset before starting so only a cancel issued during this panorama makes the
            // callback take the cancel branch.
            _isCanceling = null;
            // Removes thumbnails from any earlier panorama, since new ones are numbered from 0 by
            // _pData.Count.
            DeleteThumbnail();

            VisionManager.StartPanorama(
                Model.FrameType,
                Model.AngleList,
                scan.PanoramaOverlap,
                scan.IsFixedExposure,
                Model.GetPanoramaCamera(),
                async (result) =>
                {
                    // A cancel during the panorama sets _isCanceling to true; the images captured
                    // so far are then deleted and the run ends as failed.
                    if (_isCanceling ?? false)
                    {
                        PanoramaScanClear();
                        OnScanCompleted?.Invoke(false);
                    }
                    else
                    {
                        // Capture events may still be writing files when the panorama reports
                        // completion, so the count of saved images is polled before checking it.
                        await WaitForSavePanoramaData();

                        // Confirm paranoma picture saving
                        if (_panoramaTotal == 0 || _panoramaTotal != 0 && _panoramaSaved < _panoramaTotal)
                        {
                            OnProgressDismiss.Invoke();
                            MesBox.ShowWarning(AppResources.SurveyScanMessage_FailedPanorama);

                            PanoramaScanClear();
                            OnScanCompleted?.Invoke(false);
                        }
                        else
                        {
                            await StartScan();
                        }
                    }
                });

            // Set after StartPanorama returns, so OnCancelScan sends a cancel to the panorama
            // instead of the scan for this phase.
            IsStartPanorama = true;
            OnProgressChanged.Invoke(this);
        }

        private async Task WaitForSavePanoramaData()
        {
            const int timeCheck = 100;
            bool isWaiting = true;
            int count = 0;

            // Polls every 100 ms and stops either when saved equals total or after 50 polls, so
            // the wait is at most about 5 seconds.
            while (isWaiting)
            {
                await Task.Delay(timeCheck);
                count++;

                // remove loop the case. 
                // - saved same or over Capture images. given saved image is not same size? checking the this code
                // - Wait over 5 sec.
                if (_panoramaSaved == _panoramaTotal || count >= 50)
                    break;
            }
        }

        private async Task StartScan()
        {
            // When the instrument has a green laser pointer, it is switched with a null state
            // before scanning begins.
            if (TSControl.InstInformation.LaserPointerGreen)
            {
                await TSControl.SetLaserPointerGreenStateAsync(null);
            }

            // Start time is stored for the scan record's ScanDate when SaveScan runs.
            _startTime = DateTime.Now;

            // The point stream must be opened before the scan starts, because OnScanData feeds
            // incoming points into it.
            OpenStream();

            ScanManager.StartScan(
                Model.FrameType,
                Model.AngleList,
                Model.GetDensityValue(),
                (result) => { StartScanCompleted(result); }
            );

            IsStartPanorama = false;
            OnProgressChanged.Invoke(this);
        }

        private void StartScanCompleted(bool result)
        {
            if (result)
            {
                // Saves only when the hardware reported Started (false) and no cancel followed; a
                // null flag, meaning Started never arrived, is treated like a cancel.
                var ret = _isCanceling.HasValue && !_isCanceling.Value;
                if (ret)
                {
                    SaveScan();
                }
                else
                {
                    PanoramaScanClear();
                }
                OnScanCompleted?.Invoke(ret);
            }
            else
            {
                // A failed scan leaves the panorama images and thumbnails in place and only
                // reports false.
                MesBox.ShowWarning(AppResources.SurveyScanMessage_FailedScan);
                OnScanCompleted?.Invoke(false);
            }
        }
        /// <summary>
        /// Deletes this run's panorama image files and empties _pData, then removes both thumbnail
        /// folders.
        /// </summary>
        public void PanoramaScanClear()
        {
            DeletePanoramaData(ref _pData);
            DeleteThumbnail();
        }
        private static void DeletePanoramaData(ref List<DbPanoramaData> pData)
        {
            foreach (var d in pData)
            {
                // Files that fail to delete are skipped silently; the list is cleared in any case,
                // so their records are dropped either way.
                var path = GetPathPanoramaImage(d.FileName);
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch { }
                }
            }
            pData.Clear();
        }
        // Thumbnail
        private static void CreateThumbnailFolder()
        {
            // Two folders are used: the base path for small thumbnails and the same path with "l"
            // appended for the large ones.
            if (!Directory.Exists(PointSurveyThumbnailViewModel.ThumbnailPath))
            {
                Directory.CreateDirectory(PointSurveyThumbnailViewModel.ThumbnailPath);
            }

            if (!Directory.Exists(PointSurveyThumbnailViewModel.ThumbnailPath + "l"))
            {
                Directory.CreateDirectory(PointSurveyThumbnailViewModel.ThumbnailPath + "l");
            }
        }

        public void DeleteThumbnail()
        {
            if (Directory.Exists(PointSurveyThumbnailViewModel.ThumbnailPath))
            {
                Directory.Delete(PointSurveyThumbnailViewModel.ThumbnailPath, true);
            }

            if (Directory.Exists(PointSurveyThumbnailViewModel.ThumbnailPath + "l"))
            {
                Directory.Delete(PointSurveyThumbnailViewModel.ThumbnailPath + "l", true);
            }
        }

        /// <summary>
        /// Reattaches to a scan after a disconnect: the scan manager is reset to its disconnected
        /// state, tilt correction is turned off again, and the resumed scan ends through the same
        /// StartScanCompleted path as a normal scan.
        /// </summary>
        public void ResumueScan()
        {
            Logicross.Logger.Info("SurveyScanTools::ResumueScan:start");
            ScanManager.InitializeDisconnected();
            TSControl.CorrectionTilt = CorrectionTiltValue.Off;

            SensorDataScan.BeginResumeScan((ret2) =>
            {
                Logicross.Logger.Info("SurveyScanTools::ResumueScan:end");
                StartScanCompleted(ret2);
            });
        }

        /// <summary>
        /// True from StartPanorama until StartScan runs; chooses which of the two cancel paths
        /// OnCancelScan takes.
        /// </summary>
        public bool IsStartPanorama { get; private set; } = false;

        public async Task OnCancelScan(object sender, DialogClickEventArgs e)
        {
            // Without a connected sensor nothing can be cancelled on the instrument, so the user
            // is only asked whether to keep what was collected.
            if (TSControl == null || TSControl.SensorData.Sensor.ConnectionState != Brimeto.Ssi.Connection.ConnectionState.Connected)
            {
                if (await MesBox.ShowQuestionAsync(AppResources.SurveyScanMessage_SaveData))
                {
                    SaveScan();
                }
                else
                {
                    PanoramaScanClear();
                }
                return;
            }

            if (IsStartPanorama)
            {
                // The panorama completion callback sees this flag and clears the images and
                // reports false.
                _isCanceling = true;
                VisionManager.CancelPanorama(Model.GetPanoramaCamera());
            }
            else
            {
                var ret = false;
                // With no sender the call is treated as a cancel without a prompt, so ret stays
                // false and the data is cleared.
                if (sender != null)
                {
                    ret = await MesBox.ShowQuestionAsync(AppResources.SurveyScanMessage_SaveData);
                }
                ScanManager.CancelScan();

                if (ret)
                {
                    SaveScan();
                }
                else
                {
                    PanoramaScanClear();
                }
                // Set after saving or clearing so that a later scan completion callback takes its
                // non-saving branch instead of saving again.
                _isCanceling = true;
            }
        }

        public void OnScanAreaDelete()
        {
            Model.Undo();
        }

        public void OnScanAreaAllDetete()
        {
            Model.AllDelete();
        }

        public void OnScanAreteReverse()
        {
            Model.Reverse();
        }

        public void OnSetFrameTypeChanged(FrameType frameType)
        {
            // Changing the frame type discards every scan area already defined, since they were
            // drawn for the old frame.
            if (Model.FrameType != frameType)
            {
                Model.FrameType = frameType;
                Model.AllDelete();
            }
        }

        public void OnSetDensityTypeChanged(ScanData.Density_Type densitytype)
        {
            // Only the matching flag is set to true; switching the others off is left to the
            // model's own setters.
            switch (densitytype)
            {
                case ScanData.Density_Type.Coarse: Model.IsCoarse = true; break;
                case ScanData.Density_Type.Standard: Model.IsStandard = true; break;
                case ScanData.Density_Type.Fine: Model.IsFine = true; break;
                case ScanData.Density_Type.SuperFine: Model.IsSuperfine = true; break;
            }
        }

        public void OnSetPanoramaTypeChanged(ScanData.Panorama_Type panoramatype)
        {
            switch (panoramatype)
            {
                case ScanData.Panorama_Type.None: Model.IsNone = true; break;
                case ScanData.Panorama_Type.WideAngle: Model.IsWideAngle = true; break;
                case ScanData.Panorama_Type.Telephoto: Model.IsTelephoto = true; break;
            }
        }

        public void OnSetRingRangeTypeChanged(int ringRangeType)
        {
            Model.SetRingRangeMode(ringRangeType);
        }

        /////////////////////////////////////////////////////////////////////////////

        private void OnPanoramaCapture(ImageContainer e)
        {
            // Null captures are ignored and do not count toward the saved total.
            if (e == null)
                return;

            _isOnPanoramaCapture = true;
            // The image file name is chosen before saving so that it is unique on disk and within
            // _pData.
            InitializeImageFileName(e, _pData, out string imgFileName, out string path);

            CreateThumbnailFolder();
            // The thumbnail index is the count before adding, so the first image gets thumbnails
            // 0.JPG and the record at index 0.
            SaveImage(e.CaptureImage.Stream, path, _pData.Count);
            var dbPanorama = CureateDbPanoramaData(e, imgFileName);

            // Adding to _pData is what raises _panoramaSaved, which the panorama completion
            // callback waits on.
            _pData.Add(dbPanorama);

            _isOnPanoramaCapture = false;
            _condition.Signal();
            System.Threading.Tasks.Task.Delay(1);
            _condition.Reset();
        }

        private static void InitializeImageFileName(ImageContainer e, List<DbPanoramaData> pData, out string imgFileName, out string path)
        {
            string imgTemp;
            string addName = "";

            int addNumber = 0;
            // Tries the base name first, then appends _1, _2 and so on; e.g. if the base name and
            // the _1 name exist, the loop ends with _2.
            while (true)
            {
                imgTemp = ToCameraString(Model.GetPanoramaCamera()) + "_" + e.CreateDate.ToString("yyyyMMdd_HHmmss") + addName + ".JPG";
                path = GetPathPanoramaImage(imgTemp);

                // ファイルがなくて、パノラマデータに含まれていない場合、ループを抜ける
                if (File.Exists(path) == false && pData.Count(x => x.FileName == imgTemp) <= 0) break;

                ++addNumber;
                addName = string.Format("_{0}", addNumber);
            }

            imgFileName = imgTemp;
        }

        private static string GetPathPanoramaImage(string input)
        {
            // Panorama images go into the "<project name> Files" folder under the project folder
            // inside App.RootDir.
            return Path.Combine(App.RootDir, ProjectManager.CurrentProject.Name, ProjectManager.CurrentProject.Name + " Files", input);
        }

        private static string GetPathThumbnail(int recapture)
        {
            // Small thumbnail path, named by the panorama index, e.g. index 3 gives 3.JPG in the
            // thumbnail folder.
            return Path.Combine(PointSurveyThumbnailViewModel.ThumbnailPath, string.Format("{0}.JPG", recapture));
        }

        private static string GetPathThumbnailPathL(int recapture)
        {
            return Path.Combine(PointSurveyThumbnailViewModel.ThumbnailPath + "l", string.Format("{0}.JPG", recapture));
        }

        private static string ToCameraString(Brimeto.Ssi.Interfaces.Vision.Camera.CameraInformation camera)
        {
            // Only the Primary camera gets its own name; every other camera, wide overview
            // included, is written as Overview.
            switch (camera)
            {
                case Brimeto.Ssi.Interfaces.Vision.Camera.CameraInformation.Primary: return "Primary";
                default: return "Overview";
            }
        }

        /// <summary>
        /// Writes the full image to mainPath and two thumbnails numbered thumbnailIndex: 100x75 in
        /// the base folder and 520x390 in the "l" folder.
        /// </summary>
        private static void SaveImage(Stream stream, string mainPath, int thumbnailIndex)
        {
            using (var ms = new MemoryStream())
            {
                (stream).Position = 0;
                stream.CopyTo(ms);

                // 一旦変数に退避させないとthumbnail正常に取れているがbitmapがnullのままになる
                using (var fs = File.OpenWrite(mainPath))
                using (var bw = new BinaryWriter(fs))
                {
                    bw.Write(ms.ToArray());
                }

                // ストリームの位置を再設定
                ms.Position = 0;
                using (var bitmap = System.Drawing.Image.FromStream(ms))
                {
                    // save thumnail 100*75
                    using (var img = bitmap.GetThumbnailImage(100, 75, () => false, IntPtr.Zero))
                    using (var imgms = new MemoryStream())
                    {
                        img.Save(imgms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        using (var fs = File.OpenWrite(GetPathThumbnail(thumbnailIndex)))
                        using (var bw = new BinaryWriter(fs))
                        {
                            bw.Write(imgms.ToArray());
                        }
                    }

                    //save thumbnail for large 520*390
                    using (var img = bitmap.GetThumbnailImage(520, 390, () => false, IntPtr.Zero))
                    using (var imgms = new MemoryStream())
                    {
                        img.Save(imgms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        using (var fs = File.OpenWrite(GetPathThumbnailPathL(thumbnailIndex)))
                        using (var bw = new BinaryWriter(fs))
                        {
                            bw.Write(imgms.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the camera calibration, camera-to-telescope and telescope-to-instrument
        /// transforms from the capture into one database record; scanDataId stays 0 until
        /// InsertDbPanoramData links the record to its scan.
        /// </summary>
        private static DbPanoramaData CureateDbPanoramaData(ImageContainer e, string imgFileName, int scanDataId = 0)
        {
            // Angles at the image centre (0.5, 0.5) are stored so ReCapture can turn the
            // instrument back to point at the same view.
            var angleData = e.PixelToAngles(0.5, 0.5);

            var dbPanorama = new DbPanoramaData(
                scanDataId,
                imgFileName,
                e.CameraId,
                $"{e.LensDistorsion.Lens}",
                e.Width,
                e.Height,
                e.PixelSize,
                e.IntrinsicImage.SourceWidthInPixel,
                e.IntrinsicImage.SourceHeightInPixel,
                e.IntrinsicImage.SourceColumnInPixel,
                e.IntrinsicImage.SourceRowInPixel,
                e.LensDistorsion.AngularMagnification,
                e.LensDistorsion.Symmetric2,
                e.LensDistorsion.Symmetric4,
                e.LensDistorsion.Symmetric6,
                e.LensDistorsion.Symmetric8,
                e.LensDistorsion.AsymmetricCol,
                e.LensDistorsion.AsymmetricRow,
                e.Principal.PrincipalDistanceInPixel,
                e.Principal.PrincipalPointColumnInPixel,
                e.Principal.PrincipalPointRowInPixel,
                e.CameraToTelescope.CameraPositionX,
                e.CameraToTelescope.CameraPositionY,
                e.CameraToTelescope.CameraPositionZ,
                e.CameraToTelescope.CameraRotationX,
                e.CameraToTelescope.CameraRotationY,
                e.CameraToTelescope.CameraRotationZ,
                e.TelescopeToInstrument.PositionX,
                e.TelescopeToInstrument.PositionY,
                e.TelescopeToInstrument.PositionZ,
                e.TelescopeToInstrument.RotationX,
                e.TelescopeToInstrument.RotationY,
                e.TelescopeToInstrument.RotationZ,
                angleData.HorizontalAngle,
                angleData.VerticalAngle,
                e.IsImageFlipped);
            return dbPanorama;
        }

        private void OnPanoramaState(Panorama.PanoramaState e)
        {
            try 
            { 
                // Repeated state events are ignored, so only a change of state can set
                // _isCanceling.
                if (e == _panoramaState)
                    return;

                if (e == Panorama.PanoramaState.Started)
                {
                    _isCanceling = false;
                }

                _panoramaState = e;
            }
            catch
            {
                _isCanceling = true;
                PanoramaScanClear();
                OnProgressDismiss.Invoke();
            }
        }

        private void OnPanoramaProgress(PanoramaProgress e)
        {
            // The total from the latest progress event is kept for the saved-count checks after
            // the panorama finishes.
            _panoramaTotal = e.Total;
            OnProgressChanged?.Invoke(e);
        }

        private void OnScanData(IEnumerable<Point.I3DPoint> e)
        {
            if (e != null)
            {
                // Points are appended to the stream opened by OpenStream; null batches are
                // skipped.
                SdeManager.AddPoints(e);
            }
        }

        private void OnScanState(ScanState e)
        {
            try
            {
                if (e == _scanState)
                    return;

                if (e == ScanState.Started)
                {
                    _isCanceling = false;
                }

                _scanState = e;
            }
            catch 
            {
                _isCanceling = true;
                PanoramaScanClear();
                OnProgressDismiss.Invoke();
            }
        }

        private void OpenStream()
        {
            // The stream origin is the station's instrument position, with the true instrument
            // height added to Z so that points are placed relative to the instrument centre.
            var station = DataCenter.CurrentStation;

            SdeManager.StartScan(
                new Vector3D(
                    station.InstrumentCoordinate.N,
                    station.InstrumentCoordinate.E,
                    station.InstrumentCoordinate.Z + station.InstrumnetHeightData.HeightTrue));
        }

        private void SaveScan()
        {
            // An empty file name means nothing was kept, so neither a scan record nor panorama
            // records are written.
            var sdeFileName = SaveStream(out int scanCount);

            if (string.IsNullOrEmpty(sdeFileName))
                return;

            // The scan record is inserted first so that its Id can be written into each panorama
            // record.
            var sData = InsertDbScanData(sdeFileName, scanCount, _startTime, ScanData);

            InsertDbPanoramData(sData, _pData);
        }

        private static string SaveStream(out int scanCount)
        {
            // When FinishScan returns true the scan file is deleted and an empty name is returned;
            // otherwise the returned path has "/Sde.rwi/" removed before being stored.
            if (SdeManager.FinishScan(out string file, out scanCount, ProjectManager.GetContainer<RegScan>().RangeFilter))
            {
                SdeManager.DeleteScan(file);
                return string.Empty;
            }
            else
            {
                return file.Replace("/Sde.rwi/", "");
            }
        }

        /// <summary>
        /// Maps the frame type to the integer stored in the scan record; FullSphere 2, DoubleSphere
        /// 0, LeftHandSphere 3 and any other type 1.
        /// </summary>
        private static int ToScanTypeInt(FrameType frame)
        {
            switch (frame)
            {
                case FrameType.FullSphere:
                    return 2;

                case FrameType.DoubleSphere:
                    return 0;

                case FrameType.LeftHandSphere:
                    return 3;

                default:
                    return 1;
            }
        }

        private static DbScanData InsertDbScanData(string sdeFileName, int scanCount, DateTime startTime, ScanData scanData)
        {
            // Scans taken without a selected station are stored with station Id 0.
            var scanStationId = Model.Station == null ? 0 : Model.Station.Id;

            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString() ?? "";

            var sData = new DbScanData(
                scanStationId,
                ToScanTypeInt(Model.FrameType),
                Model.GetDensityValue(),
                scanCount,
                Model.Distance,
                scanData.PanoramaOverlap,
                scanData.IsFixedExposure,
                ToCameraString(Model.GetPanoramaCamera()),
                sdeFileName)
            {
                ScanDate = startTime.ToString("yyyy/MM/dd HH:mm:ss"),
                ProgramVersion = version
            };

            // Counts the scans already stored under every station, so each new scan gets the next
            // palette colour in turn.
            int scanColorCount = 0;
            foreach (var item in Database.Select<DbScanStation>())
            {
                var selector = WhereSelector.Gen(nameof(DbScanData.ScanStationId), item.Id, Comparison.Equal);
                scanColorCount += (int)Database.Count<DbScanData>(selector);
            }

            // Wraps the count into the palette range by repeated subtraction; e.g. 19 existing
            // scans with 8 palette entries gives 11, then 3, so entry 3 is used.
            for(; scanColorCount >= ColorSelector.ColorPalettes.Count; scanColorCount -= ColorSelector.ColorPalettes.Count){ }
            var color = ColorSelector.ColorPalettes[scanColorCount];
            // The colour is stored as text in A,R,G,B order.
            sData.ScanColor = $"{color.A},{color.R},{color.G},{color.B}";

            Database.Insert(sData);

            return sData;
        }

        private static void InsertDbPanoramData(DbScanData sData, List<DbPanoramaData> pData)
        {
            foreach (var d in pData)
            {
                // Links every panorama record of this run to the newly inserted scan record.
                d.ScanDataId = sData.Id;
            }

            if (pData.Count > 0)
            {
                Database.Insert(pData);
            }
        }

        private void OnScanProgress(ScanProgress e)
        {
            OnProgressChanged?.Invoke(e);
        }

        /////////////////////////////////////////////////////////////////////////////

        public void OverlayStart()
        {
            // Registering DrawOverlay lets the project trigger redraws until OverlayEnd removes
            // it; the first draw happens here at once.
            ProjectManager.RedrawOverlay = DrawOverlay;
            DrawOverlay();
        }

        private async void DrawOverlay()
        {
            // Nothing is drawn unless the instrument reports TS_CONNECTING and both an instrument
            // point and a station are set.
            if (TSControl == null || TSControl.ConnectionState != TConnectionState.TS_CONNECTING)
                return;

            if (Model.InstrumentPoint == null || Model.Station == null)
                return;

            // The drawing work runs on a worker thread; any failure in it clears the scan overlay
            // rather than leaving a partial one.
            await Task.Run(() =>
            {
                try
                {
                    var overlayModel = OverlayDataModel.Instance();
                    // An instrument point with Id 0 is passed to the overlay as null.
                    var instrumentPoint = Model.InstrumentPoint.Id != 0 ? Model.InstrumentPoint : null;

                    var height = Model.Station.GetTrueHeight();
                    overlayModel.SetStation(instrumentPoint, height);

                    var resectionPoints = Model.ResectionPoints?.ToList() ?? new List<DbCoordinateExt>();
                    // The backsight point is drawn together with the resection points.
                    resectionPoints.Add(Model.BacksightPoint);
                    overlayModel.DrawCoordinateOverlay(resectionPoints);

                    var reg = ProjectManager.GetContainer<RegScan>();

                    List<OverlayScanDataItem> scans = null;
                    // When scan drawing is off, scans stays null and that null is passed to
                    // DrawScanOverlay.
                    if (ProjectManager.GetContainer<RegScan>().IsDrawOverlay)
                    {
                        scans = new List<OverlayScanDataItem>();
                        foreach (var station in Database.Select<DbScanStation>())
                        {
                            if (Model.InstrumentPoint == null || Model.BacksightPoint == null)
                                continue;

                            // With both point Ids at 0 only scans from the current station are
                            // drawn; otherwise stations whose instrument and backsight coordinate
                            // Ids are both 0 are skipped.
                            if (Model.InstrumentPoint.Id == 0 && Model.BacksightPoint.Id == 0)
                            {
                                if (station.Id != Model.Station.Id)
                                    continue;
                            }
                            else
                            {
                                if (station.InstCoordId == 0 && station.BSCoordId == 0)
                                    continue;
                            }

                            try
                            {
                                // Stations are grouped by the name of their instrument coordinate,
                                // with "No_name" for empty names; a group marked hidden skips the
                                // station, and a failed lookup keeps it.
                                var c = CoordDataModel.Instance().CurrentCoordinates.FirstOrDefault(x => x.Id == station.InstCoordId);
                                var name = string.IsNullOrEmpty(c.Name) ? "No_name" : c.Name;
                                if (reg.GroupVisible.ContainsKey(name) && !reg.GroupVisible[name])
                                    continue;
                            }
                            catch { }

                            var selector = WhereSelector.Gen(nameof(DbScanData.ScanStationId), station.Id, Comparison.Equal);
                            foreach (var item in Database.Select<DbScanData>(selector))
                            {
                                // Scans the user has hidden are left out.
                                if (!item.ScanVisible)
                                    continue;

                                var scan = new OverlayScanDataItem()
                                {
                                    Height = station.GetTrueHeight(),
                                    DataFile = item.FileName
                                };

                                try
                                {
                                    // With an instrument point Id of 0 every scan is drawn at the
                                    // origin; otherwise it is placed at its station's coordinate
                                    // with X and Y swapped by InverseXY.
                                    if (Model.InstrumentPoint.Id == 0)
                                    {
                                        scan.Position = new Point3D(0, 0, 0);
                                    }
                                    else
                                    {
                                        scan.Position = CoordDataModel.Instance().CurrentCoordinates.FirstOrDefault(x => x.Id == station.InstCoordId).GetPoint().InverseXY().ToPoint3D();
                                    }
                                    // A scan whose position lookup throws is skipped, not drawn at
                                    // a wrong place.
                                    scans.Add(scan);
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                    overlayModel.DrawScanOverlay(scans);                    
                }
                catch (Exception)
                {
                    OverlayDataModel.Instance().ClearScanOverlay();
                }
            });
        }

        public void OverlayEnd()
        {
            // Clears the drawn scans and unregisters the redraw hook so later project redraws no
            // longer call DrawOverlay.
            OverlayDataModel.Instance().ClearScanOverlay();
            ProjectManager.RedrawOverlay = null;
        }

        /////////////////////////////////////////////////////////////////////////////

        public Distance Calc(Distance length)
        {
            // Point spacing at a given distance: the density value is used as an angle in radians,
            // so a density of 0.001 at 50 gives about 0.05.
            return (Distance)Math.Tan(Model.GetDensityValue()) * length;
        }

        /// <summary>
        /// Point spacing on a sloped surface, with hi as instrument height and slope in percent;
        /// the distance along the surface is found first and then the step one density angle
        /// further out.
        /// </summary>
        public Distance Calc(Distance length, Distance hi, Distance slope)
        {
            // Slope is in percent, so 10 gives theta = atan(0.1), about 5.7 degrees.
            double theta = Math.Atan(slope / 100.0);           // 傾斜角
            double b = 2.0 * Math.Sin(theta) * hi;
            double c = hi * hi - length * length;

            // The two roots of dot² + b·dot + c = 0 are taken and the larger kept; with slope 0,
            // hi 1.5 and length 2.5, b is 0, c is -4 and dot is 2.
            var result1 = (-b + Math.Sqrt(b * b - 4.0 * c)) / 2.0;
            var result2 = (-b - Math.Sqrt(b * b - 4.0 * c)) / 2.0;
            var dot = Math.Max(result1, result2);

            // First tilt angle to the point at distance dot; for the flat example atan(2 / 1.5),
            // about 53.1 degrees.
            double phi0 = Math.Atan(dot * Math.Cos(theta) / (hi + dot * Math.Sin(theta)));      // 最初の傾け角
            double alpha = Model.GetDensityValue();
            double tanR = Math.Tan(phi0 + alpha);
            // On a flat surface cos2 is 1, so the result is |tan(phi0 + alpha)·hi - dot|, the
            // extra distance one density step reaches beyond dot.
            double cos2 = Math.Cos(theta) - tanR * Math.Sin(theta);

            return (Distance)Math.Abs((tanR * hi - dot * cos2) / cos2);
        }

        public async Task<bool> ReCapture(int recapture)
        {
            // Only runs when the run has panorama records and the index is not negative; otherwise
            // false is returned without moving the instrument.
            if (_pData.Count > 0 && recapture >= 0)
            {
                bool isCallbackCalled = false;

                // Turns to the centre angles stored for that image and polls every millisecond
                // until the turn callback fires.
                ServoManager.TurnToAngles(_pData[recapture].HorizontalAngle, _pData[recapture].VerticalAngle, () =>
                {
                    isCallbackCalled = true;
                });

                while (!isCallbackCalled)
                    await Task.Delay(1);

                // A short pause after the turn before the capture starts.
                await Task.Delay(100);

                bool ret = false;
                isCallbackCalled = false;

                // The capture callback replaces the image and both thumbnails for this index, then
                // updates the record in place and writes it to the database.
                VisionManager.StartCapture(-1, Model.GetPanoramaCamera(), (cap) =>
                {
                    if (cap != null)
                    {
                        var path = GetPathPanoramaImage(_pData[recapture].FileName);
                        var thumbnailEPath = GetPathThumbnail(recapture);
                        var thumbnailXPath = GetPathThumbnailPathL(recapture);

                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        if (File.Exists(thumbnailEPath))
                        {
                            File.Delete(thumbnailEPath);
                        }
                        if (File.Exists(thumbnailXPath))
                        {
                            File.Delete(thumbnailXPath);
                        }

                        // The new name has no uniqueness suffix, unlike names made by
                        // InitializeImageFileName.
                        var imgTemp = ToCameraString(Model.GetPanoramaCamera()) + "_" + cap.CreateDate.ToString("yyyyMMdd_HHmmss") + ".JPG";
                        var newpath = GetPathPanoramaImage(imgTemp);
                        SaveImage(cap.CaptureImage.Stream, newpath, recapture);
                        // The existing ScanDataId is kept so the updated record stays linked to
                        // its scan.
                        var dbPanorama = CureateDbPanoramaData(cap, imgTemp, _pData[recapture].ScanDataId);

                        _pData[recapture].Update(dbPanorama);
                        Database.InsertOrUpdate(_pData[recapture]);
                        ret = true;
                    }
                    isCallbackCalled = true;
                });

                while (!isCallbackCalled)
                    await Task.Delay(1);

                // A further one second wait after the capture callback before reporting the
                // result.
                await Task.Delay(1000);

                return ret;
            }
            return false;
        }

        public void CalcEstimat(out int panoramaCount, out TimeSpan panoramaTime, out int scanCount, out TimeSpan scanTime)
        {
            // With no ready scan area all four estimates are zero.
            if (Model.IsAreaReady)
            {
                if (Model.IsNone)
                {
                    panoramaCount = 0;
                    panoramaTime = TimeSpan.Zero;
                }
                else
                {
                    // Overlap and exposure for the estimate come from the stored scan settings,
                    // not from ScanData.
                    var scanConfig = new ScanConformPrmIO();
                    scanConfig.ReadParam();

                    // Wide angle uses the wide overview camera; every other panorama type is
                    // estimated with the primary camera.
                    var camera = Model.IsWideAngle ? Brimeto.Ssi.Interfaces.Vision.Camera.CameraInformation.OverviewWide : (Brimeto.Ssi.Interfaces.Vision.Camera.CameraInformation.Primary);
                    
                    var type = Model.FrameType;
                    var list = new List<Logicross.Calc.Avd>();
                    list.AddRange(Model.AngleList);

                    // The panorama estimate runs only for these frame and angle-count pairs:
                    // right-hand or double sphere with 2 angles, full sphere with 3 or more,
                    // left-hand sphere with 1 or 2, and box with any count; other pairs give zero.
                    if ((type == FrameType.RightHandSphere && list.Count == 2) ||
                        (type == FrameType.FullSphere && list.Count >= 3) ||
                        (type == FrameType.DoubleSphere && list.Count == 2) ||
                        ((type == FrameType.LeftHandSphere && (list.Count == 1 || list.Count == 2)) ||
                        type == FrameType.Box))
                    {
                        VisionManager.Estimate(
                            Model.FrameType,
                            list,
                            scanConfig.PanoramaOverlap,
                            scanConfig.IsFixedExposure,
                            camera,
                            out panoramaCount,
                            out panoramaTime);
                    }
                    else
                    {
                        panoramaCount = 0;
                        panoramaTime = TimeSpan.Zero;
                        scanCount = 0;
                        scanTime = TimeSpan.Zero;
                    }
                }

                // The scan estimate runs whenever the area is ready, panorama or not, and sets the
                // scan count and time.
                ScanManager.Estimate(
                    Model.FrameType, 
                    Model.AngleList, 
                    Model.GetDensityValue(), 
                    out scanCount, 
                    out scanTime);
            }
            else
            {
                panoramaCount = 0;
                panoramaTime = TimeSpan.Zero;
                scanCount = 0;
                scanTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Set while a captured image is being saved by OnPanoramaCapture.
        /// </summary>
        private bool _isOnPanoramaCapture = false;

        /// <summary>
        /// Instrument settings saved by InitializeHardware and written back by UndoHardware.
        /// </summary>
        private ObveDex.Mobile.Communications.TSControl.CorrectionTiltValue _preTiltValue;
        private bool _preAutoLock = false;
        private MsrTarget _preTargetType;
    }
}
