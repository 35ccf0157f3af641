/*
 * Runs scans on the instrument behind the sensor and turns its task reports into progress,
 * estimate and file events. It converts between scan-parameter objects (frame, resolution preset,
 * point format, storage manager) and the instrument's flat scan settings in both directions. The
 * blocking calls StartScan, StopScan, SuspendScan and ResumeScan poll ScanningState. That state is
 * written by HandleScanStateChange, which also signals an event so the waits wake early. A scan's
 * predicted duration is kept in LatestScanEstimate and combined with a stopwatch and a time offset
 * to give elapsed and remaining time. Each blocking call ends in FinalizeScanMethod, which clears
 * this per-scan state and raises any error the instrument has stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Files;
using Brimeto.Ssi.DriverCommon.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Scanner.Points;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Time;
using Brimeto.Ssi.Interfaces.Utilities.Types;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
	internal class SsiScanner : SsiScannerBase
	{
		private readonly XSeriesSensorImpl _sensor;
		/// <summary>
		/// Set by HandleScanStateChange on every state report; the wait loops call WaitOne(1000),
		/// so they re-check state at least once a second even without a signal.
		/// </summary>
		private readonly AutoResetEvent _resetEventScanStateChanged = new AutoResetEvent(false);
		private Stopwatch _stopWatchScanTime;
		/// <summary>
		/// TimeSpan.MinValue means "not yet known": HandleScanUpdate then derives it once from the
		/// first progress report, as time already spent before the stopwatch started. StartScan
		/// sets Zero because the stopwatch starts with the scan.
		/// </summary>
		private TimeSpan _offset = TimeSpan.MinValue;
		/// <summary>
		/// Most recent combined percentage from HandleScanUpdate, re-sent by the polling loops
		/// between instrument reports.
		/// </summary>
		private double _lastPercentage;
		/// <summary>
		/// Ensures the dark-environment panorama time is added to the estimate at most once per
		/// scan; StartScan resets it.
		/// </summary>
		private bool _darkEnvironmentPanoramaError;
		/// <summary>
		/// Panorama seconds included by the last estimate, or 0 when that estimate had no panorama.
		/// </summary>
		private int _panoramaTime;

		public SsiScanner(XSeriesSensorImpl sensor):base(sensor)
		{
			_sensor = sensor;
		}

		/// <summary>
		/// The instrument's current settings are read with scanType passed by ref as unknown, so
		/// the instrument picks the type. The mosaic, white-balance and local-panorama outputs are
		/// not used.
		/// </summary>
		public override IScanParameter CreateScanParameter()
		{
			ScanType scanType = ScanType.unknown;
			string projectName;
			bool doPanorama;
			ScanMode scanMode;
			int nextScanId, nextAreaScanId;
			bool fastMode;
			double startHa, deltaHa, startVa, deltaVa;
			NumberOfMosaicImages numberOfMosaicImages;
			WhiteBalanceMode whiteBalanceMode;
			bool doLocalPanorama;
			_sensor.Instrument.RequestScanParameter(out projectName, out doPanorama, out scanMode, out nextScanId, out nextAreaScanId, out fastMode, out startHa, out deltaHa,
				out startVa, out deltaVa, out numberOfMosaicImages, out whiteBalanceMode, out doLocalPanorama, ref scanType);


			return CreateScanParameterInternal(projectName, doPanorama, scanMode, nextScanId, nextAreaScanId, fastMode, startHa, deltaHa, startVa, deltaVa, scanType);
		}

		/// <summary>
		/// Same as CreateScanParameter, except that the requested scan type (full dome or area) is
		/// passed to the instrument instead of unknown.
		/// </summary>
		public IScanParameter UpdateFromInstrument(bool scanTypeFull)
		{
			ScanType scanType = scanTypeFull ? ScanType.FullDome : ScanType.AreaScan;
			// Request ScanParameter 
			string projectName;
			bool doPanorama;
			ScanMode scanMode;
			int nextScanId, nextAreaScanId;
			bool fastMode;
			double startHa, deltaHa, startVa, deltaVa;
			NumberOfMosaicImages numberOfMosaicImages;
			WhiteBalanceMode whiteBalanceMode;
			bool doLocalPanorama;
			_sensor.Instrument.RequestScanParameter(out projectName, out doPanorama, out scanMode, out nextScanId, out nextAreaScanId, out fastMode, out startHa, out deltaHa, 
				out startVa, out deltaVa, out numberOfMosaicImages, out whiteBalanceMode, out doLocalPanorama, ref scanType);


			return CreateScanParameterInternal(projectName, doPanorama, scanMode, nextScanId, nextAreaScanId, fastMode, startHa, deltaHa, startVa, deltaVa, scanType);
		}

		/// <summary>
		/// Colour points (PT_XYZI_BGR) are chosen exactly when a panorama is requested;
		/// ExtractScanParameter reverses this test. An area-scan frame is built only when the
		/// instrument supports area scans and the type is not FullDome.
		/// </summary>
		public IScanParameter CreateScanParameterInternal(string projectName, bool doPanorama, ScanMode scanMode, int nextScanId, int nextAreaScanId, bool fastMode,
													double startHa, double deltaHa, double startVa, double deltaVa, ScanType scanType)
		{
			
			ScanParameter scanParameter = new ScanParameter(this)
										  {
												Manager = new ManagementInternalStorage
												{
													InstrumentFileFolder = projectName,
													NextScanName = GetNextScanName(nextScanId, nextAreaScanId)
												},
												PointFormatType = doPanorama ? PointFormatType.PT_XYZI_BGR : PointFormatType.PT_XYZI_I
										  };

			if (SupportAreaScan())
			{
				if (scanType == ScanType.FullDome)
				{
					scanParameter.Frame = scanParameter.CreateScanFrame(FrameType.Full);
				}
				else
				{
					var frame = scanParameter.CreateScanFrame(FrameType.Rectangular) as IFrameRectangular;
					// -1 is the value ExtractScanParameter writes for a full frame. Example:
					// startHa 0.5, deltaHa 1.0 gives horizontal corners 0.5 and 1.5. With -1 the
					// frame keeps the corners CreateScanFrame gave it.
					if (startHa != -1 && startVa != -1)
					{
						frame.SetOppositeCorners(new HaVaAngles(startHa, startVa),
												new HaVaAngles(startHa + deltaHa, startVa + deltaVa));
					}
					scanParameter.Frame = frame;
				}
			}
			else
			{
				scanParameter.Frame = scanParameter.CreateScanFrame(FrameType.Full);
			}

			// Only preset resolutions are filled in; a fast-mode scan always maps to Coarse level
			// 1, whatever scanMode says.
			IResolutionPreset resolutionPreset = scanParameter.Resolution as IResolutionPreset;
			if (resolutionPreset != null)
			{
				if (fastMode)
				{
					resolutionPreset.PresetType = PresetType.Coarse;
					resolutionPreset.SubLevel = 1;
				}
				else
				{
					MapScanMode(scanMode, out var presetType, out var subLevel);
					resolutionPreset.PresetType = presetType;
					resolutionPreset.SubLevel = subLevel;
				}
			}
			return scanParameter;
		}
		/// <summary>
		/// Example: ids 12 and 0 give "12.tzf"; ids 12 and 3 give "12_3.tzf".
		/// </summary>
		private string GetNextScanName(int nextScanId, int nextAreaScanId)
		{
			string name = nextScanId.ToString();

			if (nextAreaScanId != 0)
            {
                name += String.Format("_{0}", nextAreaScanId);
			}

			name += ".tzf";

            return name;
		}
		
		public override void StartScan(IScanParameter scanParameter)
		{
			// Zero rather than MinValue, so HandleScanUpdate never adds an offset and elapsed time
			// is purely the stopwatch started below.
			_offset = TimeSpan.Zero;
			_lastPercentage = 0;
			_darkEnvironmentPanoramaError = false;
			_panoramaTime = 0;
			// EstimateScan runs ExtractScanParameter, so a null parameter, resolution or frame
			// throws here, before any instrument command is sent.
			LatestScanEstimate = EstimateScan(scanParameter);

			ExtractScanParameter(scanParameter, out var scanMode, out var doPanorama, out var projectName,
								out bool fastMode, out double startHa, out double deltaHa, out double startVa, out double deltaVa, out ScanType scanType);

			_sensor.CheckConnection();
			_sensor.CheckSensorBusy();
			_sensor.CheckSDCard();
			try
			{
				_stopWatchScanTime = Stopwatch.StartNew();

				_sensor.Instrument.StartScan(scanMode, doPanorama, projectName, fastMode, startHa, deltaHa, startVa, deltaVa, scanType);
				
				// First wait: polls each second until the instrument's report (via
				// HandleScanStateChange) puts ScanningState into a running state, or the
				// connection leaves Translating.
				while (!(ScanStatesRunning.Contains(ScanningState) || (_sensor.ConnectionState != ConnectionState.Translating)))
				{
					Task.Delay(1000).Wait();
				}

				// Second wait: re-sends an estimate every second, or on each state change, until
				// the scan leaves the running states or the connection drops.
				while ((ScanStatesRunning.Contains(ScanningState) && _sensor.ConnectionState == ConnectionState.Translating))
				{
					FireEstimateUpdate(_stopWatchScanTime.Elapsed, _lastPercentage);
					_resetEventScanStateChanged.WaitOne(1000);
				}
			}
			catch (SensorException sensorException)
			{
				// On a SensorException, FinalizeScanMethod raises the instrument's last recorded
				// error, if any; otherwise the SensorException itself is raised. FinalizeScanMethod
				// is called again below, and by then the stored error has been deleted.
				FinalizeScanMethod();
				_sensor.LogAndThrowException(Logger.GetMethodName(), sensorException);
			}
			catch (Exception ex)
			{
				// Exceptions other than SensorException go to LogAndThrowException without first
				// checking the instrument's stored error.
				_sensor.LogAndThrowException(Logger.GetMethodName(), ex);
			}

			FinalizeScanMethod();

		}

		/// <summary>
		/// The stopwatch may still be null if no scan was started by this object. Clearing
		/// LatestScanEstimate lets a later HandleScanStateChange build a fresh one. The stored
		/// error is deleted when read, so a second call finds none.
		/// </summary>
		private void FinalizeScanMethod()
		{
			_stopWatchScanTime?.Stop();
			LatestScanEstimate = null;

			SsiException exceptionLastError = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
			if (exceptionLastError != null)
			{
				_sensor.LogAndThrowException(Logger.GetMethodName(), exceptionLastError);
			}
		}

		/// <summary>
		/// Checks run in this order: null parameter, then null Resolution (ArgumentNullException),
		/// then null Frame (ArgumentException). A resolution that is not a preset keeps the
		/// defaults STD_L1 and fastMode false.
		/// </summary>
		private void ExtractScanParameter(IScanParameter scanParameter, out ScanMode scanMode, out bool doPanorama, out string projectName, 
										out bool fastMode, out double startHa, out double deltaHa, out double startVa, out double deltaVa, out ScanType scanType)
		{
			if (scanParameter == null)
			{
				throw new ArgumentNullException();
			}

			if (scanParameter.Resolution == null)
			{
				throw new ArgumentNullException(@"Resolution");
			}

			if (scanParameter.Frame == null)
			{
				throw new ArgumentException(@"Frame");
			}

			scanMode = ScanMode.STD_L1;
			fastMode = false;

			if (scanParameter.Resolution.ResolutionType == ResolutionType.IResolutionPreset)
			{
				if (scanParameter.Resolution is IResolutionPreset resolutionPreset)
				{
					// Coarse sets fastMode and still maps a mode; on an instrument without STD_L0
					// this gives STD_L1 with fastMode true.
					if (resolutionPreset.PresetType == PresetType.Coarse)
					{
						fastMode = true;
					}
					scanMode = MapPresetType(resolutionPreset.PresetType, resolutionPreset.SubLevel);

				}
			}

			doPanorama = scanParameter.PointFormatType == PointFormatType.PT_XYZI_BGR;

			// Only an internal-storage manager supplies a folder; any other manager, or none,
			// sends an empty project name.
			projectName = "";
			if (scanParameter.Manager?.ScanManageType == ScanManageType.Internal)
			{
				if (scanParameter.Manager is ManagementInternalStorage managementInternalStorage)
				{
					projectName = managementInternalStorage.InstrumentFileFolder;
				}
			}
			// Example: upper-left HA 0.2 and lower-right HA 1.0 give startHa 0.2 and deltaHa 0.8.
			// A full frame sends -1 starts and zero deltas, and any other frame type throws
			// ArgumentOutOfRangeException.
			switch (scanParameter.Frame)
			{
				case IFrameFull _:
					startHa = -1;
					deltaHa = 0;
					startVa = -1;
					deltaVa = 0;
					scanType = ScanType.FullDome;
					return;
				case IFrameRectangular rectangular:
					startHa = rectangular.UpperLeftCorner.HorizontalAngle;
					deltaHa = rectangular.LowerRightCorner.HorizontalAngle - rectangular.UpperLeftCorner.HorizontalAngle;
					startVa = rectangular.UpperLeftCorner.VerticalAngle;
					deltaVa = rectangular.LowerRightCorner.VerticalAngle - rectangular.UpperLeftCorner.VerticalAngle;
					scanType = ScanType.AreaScan;
					return;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Stopping is set before the command, so HandleScanStateChange ignores late non-None
		/// reports meanwhile. If the command throws, the previous state is restored. The call then
		/// waits until the scan leaves the running states.
		/// </summary>
		public override void StopScan()
		{
			_sensor.CheckConnection();
			var lastState = ScanningState;
			try
			{
				ScanningState = ScanState.Stopping;
				_sensor.Instrument.StopScan();
			}
			catch (Exception exception)
			{
				ScanningState = lastState;
				_sensor.LogAndThrowException(Logger.GetMethodName(), exception, "Failed to stop scan.");
			}

			while (ScanStatesRunning.Contains(ScanningState) && _sensor.ConnectionState == ConnectionState.Translating)
			{
				_resetEventScanStateChanged.WaitOne(1000);
			}
			FinalizeScanMethod();
		}
		
		/// <summary>
		/// Stopping counts as running, so StopScan waits for the final state. Suspended does not,
		/// so SuspendScan's wait ends once the task pauses. The sequence is rebuilt on every
		/// Contains call.
		/// </summary>
		private static IEnumerable<ScanState> ScanStatesRunning
		{
			get
			{
				yield return ScanState.Initialize;
				yield return ScanState.Scanning;
				yield return ScanState.Stopping;
				yield return ScanState.EstimatedTimeUpdate;
				yield return ScanState.Resuming;
				yield return ScanState.Panorama;
			}
		}
		/// <summary>
		/// Returns after the state leaves the running states (normally Suspended) or the connection
		/// drops, then runs FinalizeScanMethod.
		/// </summary>
		public override void SuspendScan()
		{
			_sensor.CheckConnection();
			try
			{
				_sensor.Instrument.SuspendScan();
			}
			catch (Exception exception)
			{
				_sensor.LogAndThrowException(Logger.GetMethodName(), exception, "Failed to suspend scan.");
			}

			while ((ScanStatesRunning.Contains(ScanningState) && _sensor.ConnectionState == ConnectionState.Translating))
			{
				_resetEventScanStateChanged.WaitOne(1000);
			}
			FinalizeScanMethod();
		}

		/// <summary>
		/// From Scanning the call is passed to LogAndThrowException. From None no task is active:
		/// scan files finished meanwhile are collected, and any stored error is raised. From
		/// Suspended the scan is resumed and waited on as in StartScan. Any other state returns
		/// without action.
		/// </summary>
		public override void ResumeScan()
		{
			_sensor.CheckConnection();
			if (ScanningState == ScanState.Scanning)
			{
				_sensor.LogAndThrowException(Logger.GetMethodName(), new SensorBusyException("Scan task already in progress."));
			}
			
			switch (ScanningState)
			{
				case ScanState.None:
					DiscoverScanFiles();
					SsiException exceptionLastError = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
					if (exceptionLastError != null)
					{
						_sensor.LogAndThrowException(Logger.GetMethodName(), exceptionLastError);
					}
					return;
				case ScanState.Suspended:
					try
					{
						if (ScanningState == ScanState.Suspended)
						{
							// The stopwatch restarts at zero here, so MinValue lets
							// HandleScanUpdate derive from the reported percentage the time
							// already done.
							_offset = TimeSpan.MinValue;
							LatestScanEstimate = EstimateScan(CreateScanParameter());
							_stopWatchScanTime = Stopwatch.StartNew();
							_sensor.Instrument.ResumeScan();
						}

					}
					catch (Exception exception)
					{
						_sensor.LogAndThrowException(Logger.GetMethodName(), exception, "Failed to resume scan.");
					}
					break;
				default:
					return;
			}
			
			while (!(ScanStatesRunning.Contains(ScanningState) || (_sensor.ConnectionState != ConnectionState.Translating)))
			{
				Task.Delay(500).Wait();
			}

			while ((ScanStatesRunning.Contains(ScanningState) && _sensor.ConnectionState == ConnectionState.Translating))
			{
				FireEstimateUpdate(_stopWatchScanTime.Elapsed, _lastPercentage);
				_resetEventScanStateChanged.WaitOne(1000);
			}
			FinalizeScanMethod();

		}

		/// <summary>
		/// Runs only while the instrument's current project equals LastProjectName (ordinal), the
		/// project exists, and NextProjectScanID has moved past LastNextScanId. Each matching scan
		/// file fires a file event, followed by its panorama image when colour is on. Storing
		/// NextProjectScanID at the end keeps the same files from being reported again.
		/// </summary>
		private void DiscoverScanFiles()
		{
			string projectName;
			ProjectInfo projectInfo;
			bool doPanorama;
			ScanMode scanMode;
			int nextScanId;	
			int	nextAreaScanId;
			bool fastMode;
			double startHa, deltaHa, startVa, deltaVa;
			NumberOfMosaicImages numberOfMosaicImages;
			WhiteBalanceMode whiteBalanceMode;
			bool doLocalPanorama;
			ScanType scanType = ScanType.FullDome;
			_sensor.Instrument.RequestScanParameter(out projectName, out doPanorama, out scanMode, out nextScanId, out nextAreaScanId, out fastMode, out startHa, out deltaHa,
				out startVa, out deltaVa, out numberOfMosaicImages, out whiteBalanceMode, out doLocalPanorama, ref scanType);
			//get the projectName that has the scan data
			if (String.Compare(projectName, _sensor.Instrument.LastProjectName, StringComparison.Ordinal) != 0)	
			{
				return;
			}

			projectInfo = _sensor.Instrument.RequestProject(projectName);
			if (projectInfo == null)
			{
				return;
			}

			//No new scan file done.
			if (projectInfo.NextProjectScanID <= _sensor.Instrument.LastNextScanId)
			{
				return;
			}

			//search new scan files and create a File object to be returned in ScanFile event.
			foreach (var file in  _sensor.InitialReadFileListInternal())
			{
				
				if (!(file is ScanInfo scanInfo))
				{
					continue;
				}
				
				//get the file name of the tzf.
				var path = scanInfo.Tzf.File;
				if (path.StartsWith(projectName))
				{
					path = path.Substring(projectName.Length + 1);
					// Example: project "P" and path "P/12.tzf" give "12.tzf", then "12" after the
					// four-character suffix is dropped. A failed parse leaves the id at 0.
					int.TryParse(path.Substring(0, path.Length - 4), out int tfzId);
					if (tfzId >= _sensor.Instrument.LastNextScanId)
					{
						var fileInfo =  _sensor.XSeriesFileInfoFromScanInfo(scanInfo);
						FireScanFileEvent(fileInfo);

						var imageInfo = _sensor.Instrument.ReadPanoramaFile(scanInfo.ImageId);
						if (imageInfo != null && imageInfo.ColorMode != ColorMode.OFF)
						{
							FireScanFileEvent(_sensor.XSeriesFileInfoFromImageInfo(imageInfo));
						}
					}
				}
			}
			_sensor.Instrument.LastNextScanId = projectInfo.NextProjectScanID;
		}

		internal IScanEstimate EstimateScan(IScanParameter scanParameter) => ScanEstimateInternal(scanParameter);

		/// <summary>
		/// Full dome: 70 s in fast mode, otherwise the mode's ScanTime. Area scan: ConstantTime +
		/// AcquisitionTime * deltaHa / π, with points scaled by min(deltaHa, π) / π. Example:
		/// deltaHa π/2, ConstantTime 20, AcquisitionTime 100 give 70 s and half the points. The
		/// duration uses the uncapped deltaHa.
		/// </summary>
		private IScanEstimate ScanEstimateInternal(IScanParameter scanParameter)
		{
			ExtractScanParameter(scanParameter, out var scanMode, out bool doPanorama, out var folderName,
				out bool fastMode, out double startHa, out double deltaHa, out double startVa, out double deltaVa, out var scanType);

			var scanSettings = GetScanMode(scanMode);

            double scaleFactor = 1.0;
            int durationSeconds = 0;

			if (scanType == ScanType.FullDome)
			{
				durationSeconds = fastMode ? 70 : (int)scanSettings.ScanTime;
			}
			else
			{
				var rad = deltaHa > Math.PI ? Math.PI : deltaHa;
				scaleFactor = rad / Math.PI;
				durationSeconds = (int)(scanSettings.AreaScanTime.ConstantTime + scanSettings.AreaScanTime.AcquisitionTime * deltaHa / Math.PI);
			}

			int predictedDomeSize = (int)scanSettings.NbPoints;
			predictedDomeSize = (int)(predictedDomeSize * scaleFactor);

			if (doPanorama)
			{
				// The instrument's current panorama time is added and kept in _panoramaTime so
				// HandleScanStateChange can add it again on a dark-environment error.
				_panoramaTime = _sensor.Instrument.GetCurrentPanoramaTime();
				durationSeconds += _panoramaTime;
			}
			else
			{
				_panoramaTime = 0;
			}

			return new ScanEstimate(TimeSpan.FromSeconds(durationSeconds), predictedDomeSize);
		}

        /// <summary>
        /// Standard accepts sub-levels 1-3, HighSpeed and SuperFine accept 1-4, and any other
        /// sub-level falls back to level 1 of the same preset. Coarse maps to STD_L0 only when the
        /// instrument lists that mode.
        /// </summary>
        private ScanMode MapPresetType(PresetType presetType, int subLevel)
        {
            switch (presetType)
            {
                case PresetType.Coarse:
					if (!SupportCoarseAsScanMode())
						return ScanMode.STD_L1;
					return ScanMode.STD_L0;
                case PresetType.Standard:
                    switch (subLevel)
                    {
                        case 1:
                            return ScanMode.STD_L1;
                        case 2:
                            return ScanMode.STD_L2;
                        case 3:
                            return ScanMode.STD_L3;
                        default:
                            return ScanMode.STD_L1;
                    }
                case PresetType.HighSpeed:
                    switch (subLevel)
                    {
                        case 1:
                            return ScanMode.HS_L1;
                        case 2:
                            return ScanMode.HS_L2;
                        case 3:
                            return ScanMode.HS_L3;
                        case 4:
                            return ScanMode.HS_L4;
                        default:
                            return ScanMode.HS_L1;
                    }
                case PresetType.SuperFine:
					switch (subLevel)
					{
						case 1:
							return ScanMode.HSP_L1;
						case 2:
							return ScanMode.HSP_L2;
						case 3:
							return ScanMode.HSP_L3;
						case 4:
							return ScanMode.HSP_L4;
						default:
							return ScanMode.HSP_L1;
					}
				default:
                    throw new ArgumentOutOfRangeException(nameof(presetType), presetType, null);
            }
        }

		/// <summary>
		/// A null task, an id of -1 or less, or a task that is neither scan nor image gives None.
		/// Running maps to Scanning or Panorama by task type, and unlisted internal states count as
		/// Initialize.
		/// </summary>
		private ScanState GetScanState(TaskInfo task)
		{
			if (task == null || task.Id <= -1)
			{
				return ScanState.None;
			}
			if (task.TaskType != TaskType.scan && task.TaskType != TaskType.image)
			{
				return ScanState.None; ;
			}

			switch (task.State)
			{
				case InternalState.initializing:
					return ScanState.Initialize;
				case InternalState.running:
					return task.TaskType == TaskType.scan ? ScanState.Scanning : ScanState.Panorama;
				case InternalState.paused:
					return ScanState.Suspended;
				case InternalState.idle:
					return ScanState.None;
				default:
					return ScanState.Initialize;
			}
		}

		internal void HandleScanStateChange(ScanTaskInfo task)
		{
			
			ScanState scanState = GetScanState(task);
			// While Stopping, only None is accepted; Suspended or Scanning reports are dropped, so
			// StopScan keeps waiting until the task ends.
			if ((scanState != ScanState.None) && (ScanningState == ScanState.Stopping))
				return;
			ScanningState = scanState;
			_resetEventScanStateChanged.Set();

			if (ScanningState == ScanState.Scanning || ScanningState == ScanState.Initialize || ScanningState == ScanState.Panorama)
			{
				// No estimate while active means no estimate was set for this scan or it was
				// cleared, as for a scan started elsewhere. One is built from the instrument's
				// current settings, and the offset is left to be derived.
				if (LatestScanEstimate == null)
				{
					LatestScanEstimate = EstimateScan(CreateScanParameter());
					_stopWatchScanTime = Stopwatch.StartNew();
					_offset = TimeSpan.MinValue;
				}

			}

			if (LatestScanEstimate != null && _sensor.Instrument.GetLastError() == ErrorType.MozaicDarkEnvironmentError && !_darkEnvironmentPanoramaError)
			{
				// Adds the panorama time once more, e.g. a predicted 300 s with _panoramaTime 60
				// becomes 360 s; the point prediction is kept.
				var durationSeconds = LatestScanEstimate.TimeEstimate.PredictedDuration.TotalSeconds + _panoramaTime;
				var predictedDomeSize = LatestScanEstimate.PointsNumberPredicted;
				LatestScanEstimate =
					new ScanEstimate(TimeSpan.FromSeconds(durationSeconds), predictedDomeSize);
				_darkEnvironmentPanoramaError = true;
			}

			if (ScanningState == ScanState.Scanning || ScanningState == ScanState.Suspended || ScanningState == ScanState.Panorama)
			{
				HandleScanUpdate(task);
			}
		}
		public void FireInstrumentMovedSinceLastScanEvent()
		{
			base.FireInstrumentMovedSinceLastScanEvent();
		}

		/// <summary>
		/// Example: predicted 300 s, elapsed 40 s, offset 100 s report 140 s elapsed and 160 s
		/// remaining. The point counts are taken unchanged from LatestScanEstimate.
		/// </summary>
		private void FireEstimateUpdate(TimeSpan elapsed, double percentage)
		{
			var offset = _offset;
			if (offset == TimeSpan.MinValue)
			{
				offset = TimeSpan.Zero;
			}
			FireScanStatusUpdateEvent(new ScanEstimate(new TimeEstimate(elapsed + offset, LatestScanEstimate.TimeEstimate.PredictedDuration.Subtract(elapsed) - offset, LatestScanEstimate.TimeEstimate.PredictedDuration), LatestScanEstimate.PointsNumberScanned, LatestScanEstimate.PointsNumberRemaining, LatestScanEstimate.PointsNumberPredicted), percentage);
		}
		/// <summary>
		/// A scan task reports its own fraction. An image task counts the scan as complete (1) plus
		/// the panorama fraction. With colour on the sum is halved: scan 0.5 gives 0.25, and image
		/// 0.4 gives 0.7. Point counts use the mode's full NbPoints, not the area-scaled
		/// prediction.
		/// </summary>
		private void HandleScanUpdate(ScanTaskInfo task)
		{
			if (task == null)
			{
				return;
			}
			if (task.TaskType == TaskType.singleMeasurement)
			{
				return;
			}
			if (LatestScanEstimate == null)
			{
				return;
			}


			double percentageScan = 0;
			double percentagePano = 0;
			switch (task.TaskType)
			{
				case TaskType.scan:
					percentageScan = task.Percentage;
					percentagePano = 0;

					break;
				case TaskType.image:
					percentageScan = 1;
					percentagePano = task.Percentage;
					break;
			}

			//Calc number points scanned/desired/remaining
			var scanMode = GetScanMode(task.ScanRequest.ScanMode);
			int nbPointsScanned = (int)(scanMode.NbPoints * percentageScan);
			int nbPointsRemaining = (int)(scanMode.NbPoints - nbPointsScanned);
			//Add percentage pano
			double percentage = (percentageScan + percentagePano);
			if (task.ScanRequest.ColorMode != ColorMode.OFF)
				percentage /= 2.0;
			_lastPercentage = percentage;

			// Without a started stopwatch the elapsed time is taken as zero.
			TimeSpan timeSpan = TimeSpan.FromMilliseconds(_stopWatchScanTime?.Elapsed.TotalMilliseconds ?? 0);

			if (_offset == TimeSpan.MinValue)
			{
				// Computed once per scan: e.g. scan fraction 0.5 with ScanTime 400 gives an offset
				// of 200 s already done.
				_offset = TimeSpan.FromSeconds((percentageScan * scanMode.ScanTime + percentagePano * _sensor.Instrument.GetCurrentPanoramaTime()));
			}

			FireScanStatusUpdateEvent(new ScanEstimate(new TimeEstimate(
					timeSpan + _offset,
					LatestScanEstimate.TimeEstimate.PredictedDuration.Subtract(timeSpan) -
					_offset, LatestScanEstimate.TimeEstimate.PredictedDuration),
				nbPointsScanned, nbPointsRemaining,
				(int)scanMode.NbPoints), percentage);

		}

		/// <summary>
		/// A file event is fired for lastTask when a scan or image task ends (currentTask null), or
		/// when a scan hands over to its panorama task. The end of all tasks also stops the
		/// stopwatch and clears the estimate. A null file fires nothing.
		/// </summary>
		public void HandleTaskChange(ScanTaskInfo lastTask, ScanTaskInfo currentTask)
		{
			bool fireFile = false;
			if (currentTask == null)
			{
				if (lastTask?.TaskType == TaskType.image)
				{
					fireFile = true;
				}

				if (lastTask?.TaskType == TaskType.scan)
				{
					fireFile = true;
				}


				_stopWatchScanTime?.Stop();
				LatestScanEstimate = null;
			}
			//scan is done but we need also upload the panorama, so, notify the tzf here.
			else if (lastTask?.TaskType == TaskType.scan && currentTask.TaskType == TaskType.image)
			{
				fireFile = true;
			}

			if (!fireFile)
			{
				return;
			}

			var file = _sensor.CreateFileFromTask(lastTask);

			if (file == null)
			{
				return;
			}

			FireScanFileEvent(file);
		}

		/// <summary>
		/// Parameters are validated and extracted before the connection, busy and SD-card checks.
		/// The settings are then pushed, applied and re-estimated; false is returned only if
		/// LogAndThrowException returns.
		/// </summary>
		public bool SaveParameter(IScanParameter scanParameter)
		{
			ExtractScanParameter(scanParameter, out var scanMode, out var doPanorama, out var folderName, 
				out var fastMode, out var startHa, out var deltaHa, out var startVa, out var deltaVa, out var scanType);

			_sensor.CheckConnection();
			_sensor.CheckSensorBusy();
			_sensor.CheckSDCard();
			try
			{
				_sensor.Instrument.UpdateCalibrationSetting();
				_sensor.Instrument.SetScanSetting(scanMode, doPanorama, folderName, fastMode, startHa, deltaHa, startVa, deltaVa, scanType);
				_sensor.Instrument.ApplyScanConfiguration(true);
				LatestScanEstimate = ScanEstimateInternal(scanParameter);
			}
			catch (Exception ex)
			{
				_sensor.LogAndThrowException(Logger.GetMethodName(), ex, "Failed to set scan configuration.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Inverse of MapPresetType: STD_L0 gives Coarse level 1, and unlisted modes give Standard
		/// level 1.
		/// </summary>
		private void MapScanMode(ScanMode scanMode, out PresetType type, out int level)
		{
			switch (scanMode)
			{
				case ScanMode.HS_L1:
					level = 1;
					type = PresetType.HighSpeed;
					break;
				case ScanMode.HS_L2:
					level = 2;
					type = PresetType.HighSpeed;
					break;
				case ScanMode.HS_L3:
					level = 3;
					type = PresetType.HighSpeed;
					break;
				case ScanMode.HS_L4:
					level = 4;
					type = PresetType.HighSpeed;
					break;
                case ScanMode.STD_L0:
					level = 1;
					type = PresetType.Coarse;
                    break;
                case ScanMode.STD_L1:
                    level = 1;
                    type = PresetType.Standard;
                    break;
                case ScanMode.STD_L2:
                    level = 2;
                    type = PresetType.Standard;
                    break;
                case ScanMode.STD_L3:
                    level = 3;
                    type = PresetType.Standard;
                    break;
				case ScanMode.HSP_L1:
					level = 1;
					type = PresetType.SuperFine;
					break;
				case ScanMode.HSP_L2:
					level = 2;
					type = PresetType.SuperFine;
					break;
				case ScanMode.HSP_L3:
					level = 3;
					type = PresetType.SuperFine;
					break;
				case ScanMode.HSP_L4:
					level = 4;
					type = PresetType.SuperFine;
					break;
                default:
                    level = 1;
                    type = PresetType.Standard;
                    break;
			}
		}

		internal ScanModesInfo GetScanMode(PresetType presetType, int subLevel)
		{
			return GetScanMode(MapPresetType(presetType, subLevel));
		}

		/// <summary>
		/// A linear search of the instrument's list. A null or empty list, or no match, gives a
		/// default ScanModesInfo, whose values then feed the estimates.
		/// </summary>
		private ScanModesInfo GetScanMode(ScanMode scanMode)
		{
			var scanModes = GetScanModes();

			if (scanModes == null || scanModes.Count < 1)
				return new ScanModesInfo();
			foreach (var mode in scanModes)
			{
				if (mode.ScanMode == scanMode)
				{
					return mode;
				}
			}
			return new ScanModesInfo();
		}

		internal List<ScanModesInfo> GetScanModes() => _sensor.Instrument.GetScanModes();
		
		/// <summary>
		/// Coarse counts as a scan mode only when the instrument lists STD_L0.
		/// </summary>
		public bool SupportCoarseAsScanMode() => GetScanModes().Any(mode => mode.ScanMode == ScanMode.STD_L0);
		
		public bool SupportAreaScan() => _sensor.Instrument.Capabilities.IsAreaScanSupported;
		
		/// <summary>
		/// SuperFine counts as supported when the instrument lists HSP_L1.
		/// </summary>
		internal bool SupportSuperFine() => GetScanModes().Any(mode => mode.ScanMode == ScanMode.HSP_L1);
	}
}
