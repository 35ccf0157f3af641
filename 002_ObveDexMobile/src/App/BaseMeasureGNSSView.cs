/*
 * Runs a GNSS measuring screen. Each position record passed to OnMeasureDataReceived is stamped
 * with the view's antenna and point settings, copied into GNSSRawData and GNSSRawDataMeasured, and
 * written into the display pages. UpdateRtkStatus then judges the record against fix type,
 * satellite count, PDOP, precision, correction age, bubble tilt and IMU state. While
 * GNSSMeasureStatus is Measureing, each accepted epoch raises m_CountBuff and any rejected one
 * resets it. Once AverageCount epochs pass, the receiver is stopped, receiver, epoch and RTK base
 * metadata are attached, and OnMeasureCompleted and MeasureCompleted fire. Per-constellation
 * satellite counts are shared with GetGNSSRawDataAverage under fieldSycObject, and reference
 * station updates feed a 20-second staleness check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager.Tables;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Measurement view for GNSS receivers; the class itself never assigns Measureing to
    /// GNSSMeasureStatus, so the counting phase starts only when a caller sets it through the
    /// public property.
    /// </summary>
    public class BaseMeasureGNSSView : BaseMeasureView
    {
        /// <summary>
        /// Measurement phase; only Measureing makes OnMeasureDataReceived count epochs toward
        /// AverageCount, and losing a usable fix drops back to PreMeasureing.
        /// </summary>
        public enum GNSSMsrStatus
        {
            PreMeasureing,
            Measureing,
            Compleated,
        }

        /// <summary>
        /// Keys placed in OptionMenuDatas and matched against the user's menu choice.
        /// </summary>
        public enum OptionMenuItem
        {
            Reset,
            PreMeasure,
            Serial,
        }

        /// <summary>
        /// Copied into every record's AntennaID by SetupGNSSRawData; starts at 0.
        /// </summary>
        public ViewInt ViewAntennaID { get; protected set; }
        public ViewDistance ViewAntennaHeight { get; protected set; }

        /// <summary>
        /// Total antenna height; also the lever arm used by CalcBubbleSlope to turn tilt angles
        /// into a horizontal offset.
        /// </summary>
        public ViewDistance ViewAntennaTotalHeight { get; protected set; }
        public ViewObject ViewRtkStatus { get; protected set; }
        public ViewObject ViewRtkInfo { get; protected set; }
        public ViewObject ViewSatellite { get; protected set; }
        public ViewObject ViewRtkStatusPDOP { get; protected set; }
        public ViewObject ViewRtkStatusPrecisionHorizontal { get; protected set; }
        public ViewObject ViewRtkStatusPrecisionVertical { get; protected set; }
        /// <summary>
        /// Selected measure mode; Bubble and IMU values switch on the extra tilt checks in
        /// UpdateRtkStatus.
        /// </summary>
        public View_MeasureMode ViewMeasureMode { get; private set; }
        /// <summary>
        /// Bubble tolerance entered in millimetres; CheckOverBubbleLimit divides it by 1000 before
        /// comparing.
        /// </summary>
        public ViewInt ViewBubbleLimit { get; private set; }
        public View_BubbleSence ViewBubbleSence { get; private set; }
        /// <summary>
        /// Result of the latest CalcBubbleSlope call, kept so CheckOverBubbleLimit can compare
        /// without recomputing.
        /// </summary>
        public Distance LastTiltMeters { get; private set; }

        // Measurement data source
        public GNSSSurveySettings.Type DataSourceType { get; set; }

        // List of rtk base station data for reference
        private List<TblRTKBaseData> RTKBaseList { get; set; }

        /// <summary>
        /// IMU available flag
        /// </summary>
        public bool IsEnableIMU { get; set; }

        /// <summary>
        /// Read only in IMU mode while measuring; false there rejects the epoch with the pole-wait
        /// message.
        /// </summary>
        public bool IsIMUStatic { get; set; }

        /// <summary>
        /// Set on each epoch by UpdateRtkStatus when IMU alignment is Fine; read by
        /// OnSoundDataReceive and by the status icon choice.
        /// </summary>
        private bool m_isIMUFine;
        /// <summary>
        /// m_PosFix of the previous epoch, so SoundFix plays a sound only when the fix state flips.
        /// </summary>
        private bool m_PrevPosFix;
        /// <summary>
        /// Positioning Pole setting flag
        /// </summary>
        private bool m_PosFix;
        /// <summary>
        /// Buffer during measurement
        /// </summary>
        private int m_CountBuff;
        /// <summary>
        /// Whether it is out of bubble tolerance
        /// </summary>
        private bool m_BubbleLimit;

        /// <summary>
        /// IMU rejection flag of the previous measuring epoch, so the tilt error sound plays only
        /// on a change from false to true.
        /// </summary>
        private bool m_IMUCheck;

        /// <summary>
        /// Lock shared by OnSatellitesUpdate and GetGNSSRawDataAverage so the five satellite counts
        /// are never read while they are being reset and recounted.
        /// </summary>
        protected object fieldSycObject = new object();

        /// <summary>
        /// GNSS device control object
        /// </summary>
        public GNSSControl GNSSControl { get; set; }

        /// <summary>
        /// Measurement data management object
        /// </summary>
        public GNSSRawData GNSSRawData { get; set; }

        /// <summary>
        /// Immutable data created by the measurement process
        /// </summary>
        public GNSSRawData GNSSRawDataMeasured { get; set; }

        /// <summary>
        /// Reads DataCenter.CurrentStation on every access rather than keeping a copy.
        /// </summary>
        public Station Station
        {
            get
            {
                return DataCenter.CurrentStation;
            }
        }

        /// <summary>
        /// GNSS measurement status management
        /// </summary>
        public GNSSMsrStatus GNSSMeasureStatus { get; set; }

        /// <summary>
        /// GNSS Survey Settings
        /// </summary>
        public GNSSSurveySettings GNSSSurveySettings { get; set; }

        /// <summary>
        /// When true, OnInitViewItems leaves out the bubble page.
        /// </summary>
        public bool IsGnssStateout { get; protected set; }

        /// <summary>
        /// Confirm tolerance
        /// </summary>
        private CheckLimitPrm LimitPrm { get; set; }

        /// <summary>
        /// List of measurement results management
        /// </summary>
        private List<GNSSRawData> ListGNSSRawData { get; set; }

        /// <summary>
        /// Enabled and used GPS satellites from the last OnSatellitesUpdate; the J, R, E and C
        /// counts below hold QZSS, GLN, GAL and BDS in the same way.
        /// </summary>
        public int Satellite_G_Count { get; private set; }

        public int Satellite_J_Count { get; private set; }

        public int Satellite_R_Count { get; private set; }

        public int Satellite_E_Count { get; private set; }

        public int Satellite_C_Count { get; private set; }

        /// <summary>
        /// Setting item management
        /// </summary>
        private MeasureSettingGNSSPrmIO m_MeasureSettingGNSSPrm = new MeasureSettingGNSSPrmIO();

        /// <summary>
        /// The setter pushes the satellite, precision, correction delay and PDOP limits into
        /// LimitPrm, so LimitPrm must exist before any assignment; Initialize creates it first for
        /// that reason.
        /// </summary>
        public MeasureSettingGNSSPrmIO MeasureSettingGNSSPrm
        {
            get
            {
                return m_MeasureSettingGNSSPrm;
            }
            set
            {
                m_MeasureSettingGNSSPrm = value;
                LimitPrm.SetLimitPrm(value.LimitMinSVS, value.LimitHorizontalPrecision, value.LimitVerticalPrecision, value.LimitDelayCorr, value.LimitPDOP);
            }
        }

        /// <summary>
        /// Reset is always offered, PreMeasure only after a measurement has completed, and Serial
        /// only when the Output package is available.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> list = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.UtilityHardwareGNSS_Reset, OptionMenuItem.Reset, ref list);

                if (GNSSMeasureStatus == GNSSMsrStatus.Compleated)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Tracking, OptionMenuItem.PreMeasure, ref list);
                }

                if (AppPackageTool.CheckPackage(AppPackage.Output))
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommunicationsDevice_Serial, OptionMenuItem.Serial, ref list);
                }

                return list;
            }
        }

        /// <summary>
        /// GNSSControl must be set before Initialize, because View_MeasureMode is built from it
        /// there.
        /// </summary>
        public BaseMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
            : base(dataCenter)
        {
            DataCenter = dataCenter;

            GNSSControl = gnssControl;

            Initialize();
        }

        /// <summary>
        /// Builds every view object and data holder once; order matters only where a setter depends
        /// on an earlier object.
        /// </summary>
        private void Initialize()
        {
            GNSSRawData = new GNSSRawData();

            GNSSRawDataMeasured = new GNSSRawData();

            // Must come before the MeasureSettingGNSSPrm assignment below, whose setter calls
            // LimitPrm.SetLimitPrm.
            LimitPrm = new CheckLimitPrm();

            GNSSSurveySettings = new GNSSSurveySettings();

            MeasureSettingGNSSPrm = new MeasureSettingGNSSPrmIO();

            this.ButtonMSR.TextMain = AppResources.CommonCaption_MeasureGNSS;

            this.ListGNSSRawData = new List<GNSSRawData>();

            this.ViewAntennaID = new ViewInt();
            this.ViewAntennaID.Item = 0;

            this.ViewAntennaHeight = new ViewDistance();
            this.ViewAntennaHeight.Image = AppResources.GetImage(DrawableType.icon_antenna);
            this.ViewAntennaHeight.Item = (Distance)0.0;

            this.ViewAntennaTotalHeight = new ViewDistance();
            this.ViewAntennaTotalHeight.Image = AppResources.GetImage(DrawableType.icon_antenna);
            this.ViewAntennaTotalHeight.Item = (Distance)0.0;

            this.ViewRtkStatus = new ViewObject();
            this.ViewRtkStatus.Image = AppResources.GetImage(DrawableType.ic_action_warning);

            this.ViewRtkInfo = new ViewObject();

            this.ViewSatellite = new ViewObject();
            this.ViewSatellite.Image = AppResources.GetImage(DrawableType.icon_satellite);

            this.ViewRtkStatusPDOP = new ViewObject();

            this.ViewRtkStatusPrecisionHorizontal = new ViewObject();
            this.ViewRtkStatusPrecisionVertical = new ViewObject();

            this.ViewMeasureMode = new View_MeasureMode(GNSSControl);
            this.ViewBubbleLimit = new ViewInt();
            this.ViewBubbleSence = new View_BubbleSence();

            // Base station records are loaded once; at completion only the last entry of this list
            // is consulted.
            RTKBaseList = TblRTKBaseData.SearchDB(DataCenter.DBConnection, null, null);
        }

        /// <summary>
        /// Converts the X and Y tilt angles into a horizontal offset at the antenna's total height
        /// and caches it in LastTiltMeters for CheckOverBubbleLimit.
        /// </summary>
        public Distance CalcBubbleSlope(Angle x, Angle y)
        {
            LastTiltMeters = BubbleUtility.CalcBubbleSlope(x, y, ViewAntennaTotalHeight.Item);

            return LastTiltMeters;
        }

        /// <summary>
        /// Returns false when no tilt has been computed or no limit view exists, so a missing
        /// reading never rejects an epoch.
        /// </summary>
        public bool CheckOverBubbleLimit()
        {
            if (LastTiltMeters == Distance.DataEmpty || ViewBubbleLimit == null)
            {
                return false;
            }

            // Bubble limit settings unit : [mm]
            double limit = ViewBubbleLimit.Item / 1000.0;

            // Example: a limit of 20 mm becomes 0.02 m, so a tilt of 0.025 m returns true and
            // 0.015 m returns false.
            return ((double)LastTiltMeters > limit);
        }

        /// <summary>
        /// Pushes the record into the raw data, bubble, coordinate and AR pages only; other page
        /// types keep their contents, and nothing happens when the job info is missing.
        /// </summary>
        protected virtual void CreateViewString(GNSSRawData gnssRawData, bool isUseCoordConvert = false)
        {
            if (gnssRawData == null || DataCenter == null || DataCenter.JobInfo == null)
            {
                return;
            }

            foreach (MeasureDataTool data in ListDspData)
            {
                switch (data.MeasurePageIndex)
                {
                    case MeasureDataTool.MeasurePageIndexType.PageRawData:
                    case MeasureDataTool.MeasurePageIndexType.PageBubble:
                    case MeasureDataTool.MeasurePageIndexType.PageCoordinate:
                    case MeasureDataTool.MeasurePageIndexType.PageAR:
                        data.SetMsrData(DataCenter, gnssRawData, isUseCoordConvert);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        ///  Call this from Communicator or Control when GPS receives measurement data
        /// </summary>
        /// <param name="gnssRawData"></param>
        public virtual void OnMeasureDataReceived(GNSSRawData gnssRawData)
        {
            try
            {
                if (gnssRawData == null)
                {
                    return;
                }

                // Stamps antenna, point and data source settings first, so both stored copies
                // below carry the screen's current values.
                SetupGNSSRawData(ref gnssRawData);
                GNSSRawData.Copy(gnssRawData);
                GNSSRawDataMeasured.Copy(gnssRawData);

                // Display pages are refreshed on every epoch, whether or not the epoch is later
                // accepted.
                CreateViewString(GNSSRawData);
                SetDataString();

                bool isBubbleLimit = false;
                bool isIMUCheck = false;

                // Returns whether the epoch is usable and reports through the two flags whether it
                // failed only the bubble or IMU check.
                bool baseEnable = UpdateRtkStatus(GNSSRawData, ref isBubbleLimit, ref isIMUCheck);
                if (baseEnable == true)
                {
                    // Receives true as its sender argument; the bool itself is the payload.
                    MeasureButtonEnableChanged?.Invoke(true, EventArgs.Empty);

                    if (GNSSMeasureStatus == GNSSMsrStatus.Measureing)
                    {
                        // An over-limit tilt discards the epochs gathered so far by resetting
                        // m_CountBuff, so averaging restarts from the next good epoch.
                        if (isBubbleLimit == true)
                        {   // Sound on tolerance change
                            // m_BubbleLimit holds the previous epoch's flag, so the sound plays
                            // only on the first over-limit epoch of a run.
                            if (m_BubbleLimit.Equals(isBubbleLimit) == false)
                            {
                                Sound.Play(Sound.CommonSound.TiltError);
                            }
                            // Clear averaging buffer
                            m_CountBuff = 0;
                        }
                        else if(isIMUCheck == true)
                        {
                            // Sound on tolerance change
                            if (m_IMUCheck.Equals(isIMUCheck) == false)
                            {
                                Sound.Play(Sound.CommonSound.TiltError);
                            }
                            // Clear averaging buffer
                            m_CountBuff = 0;
                        }
                        else
                        {
                            OnSoundMeasuring();
                            // Counts consecutive accepted epochs. Example: with AverageCount 5,
                            // the fifth accepted epoch in a row completes the measurement; with
                            // AverageCount 0 it never completes on its own.
                            m_CountBuff++;
                            if (m_MeasureSettingGNSSPrm.AverageCount != 0 && MeasureSettingGNSSPrm.AverageCount <= m_CountBuff)
                            {
                                // measurement completed
                                GNSSMeasureStatus = GNSSMsrStatus.Compleated;

                                // Fixed antenna coordinates
                                if (GNSSControl != null)
                                {
                                    // Stopping positioning here keeps further records from
                                    // arriving for a finished point; receiver ID, name and serial
                                    // are then written onto the record.
                                    GNSSControl.BeginStopPositioning();
                                    gnssRawData.SetReceiver(GNSSControl.InstInformation.ID,
                                        string.Format("{0},{1}", GNSSControl.InstInformation.Name, GNSSControl.InstInformation.Serial));
                                }
                                // Records the settings used for this measurement (L5 use, epoch
                                // count, mask, minimum satellites) with the result.
                                gnssRawData.SetEnableL5(MeasureSettingGNSSPrm.SatelliteGPSL5);
                                gnssRawData.SetEpocNum(MeasureSettingGNSSPrm.AverageCount);
                                gnssRawData.SetLimitVerticalMask(MeasureSettingGNSSPrm.LimitVerticalMask);
                                gnssRawData.SetLimitMinSVS(MeasureSettingGNSSPrm.LimitMinSVS);

                                // Set base station ID (If there is base station registration information)
                                if (gnssRawData.DataSourceType == GNSSSurveySettings.Type.RTKRover)
                                {
                                    // RTKRover also covers long-range rovers, because
                                    // SetupGNSSRawData stores them as RTKRover.
                                    if (RTKBaseList != null && RTKBaseList.Any())
                                    {
                                        // Only the newest base record is checked.
                                        TblRTKBaseData target = RTKBaseList.Last();

                                        // TimeSpan.Days truncates, so the base ID is attached when
                                        // less than a full day has passed; a future MsrDate gives
                                        // a negative value and also passes.
                                        if ((DateTime.Now - target.MsrDate).Days < 1)
                                        {
                                            gnssRawData.SetRTKBaseID(target.RTKBaseID);
                                        }
                                    }
                                }

                                // Save measured data locally
                                GNSSRawData.Copy(gnssRawData);
                                // Copying again puts the receiver, epoch and base ID metadata into
                                // both stored records.
                                GNSSRawDataMeasured.Copy(gnssRawData);

                                // Subclass hook runs before the public MeasureCompleted event.
                                OnMeasureCompleted(gnssRawData);

                                MeasureCompleted?.Invoke();
                            }
                        }
                        // Remembered for change detection on the next epoch; only updated while
                        // measuring.
                        m_BubbleLimit = isBubbleLimit;
                        m_IMUCheck = isIMUCheck;
                    }
                    else
                    {
                        // Outside measuring, a data-received sound plays only while the fix is
                        // usable.
                        SoundMeasure();
                    }
                }
                else
                {
                    // Losing the usable fix drops the view back to pre-measure, even mid-run, and
                    // disables the measure button; m_CountBuff keeps its value until
                    // OnButtonMsrClick clears it.
                    GNSSMeasureStatus = GNSSMsrStatus.PreMeasureing;

                    MeasureButtonEnableChanged?.Invoke(false, EventArgs.Empty);
                }

                // Runs after UpdateRtkStatus has stored m_PosFix, so it compares this epoch's fix
                // state with the previous one.
                SoundFix();
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so one bad record does not stop
                // later ones.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Display RTK state
        /// </summary>
        /// <param name="gnssRawData"></param>
        /// <param name="isBubbluLimit"></param>
        /// <param name="isIMUCheck"></param>
        /// <returns></returns>
        private bool UpdateRtkStatus(GNSSRawData gnssRawData, ref bool isBubbluLimit, ref bool isIMUCheck)
        {
            // Decides whether the epoch is usable and refreshes every status view. True requires a
            // fixed solution that passes all configured limits and, when IMU is enabled, an
            // alignment that is not Unknown, NotAligned or Coarse.
            if (gnssRawData == null)
            {
                return false;
            }

            // The out flags are reset on each call, so a value left over from an earlier epoch
            // never leaks in.
            isBubbluLimit = false;
            isIMUCheck = false;
            bool baseEnable = false;
            string strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.GNSSRtkRoverMessage_CorrDataNone);
            // Age of the last reference station update; _LastDateTime starts at DateTime.MinValue,
            // so before any update this is far beyond the 20-second limits below.
            TimeSpan ts = DateTime.Now - _LastDateTime;

            // Calculation result display preparation
            switch (gnssRawData.SolutionType)
            {
                // Autonomous and GroundSense solutions are labelled differential and never enable
                // measuring.
                case SolutionType.Autonomous:
                case SolutionType.GroundSense:
                    strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.CommonGNSS_SolutionTypeDifferential);
                    break;

                // Only fixed solutions can enable measuring; every later check can only turn this
                // off again.
                case SolutionType.Fixed:
                case SolutionType.FixedWidelane:
                    strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.GNSSRtkRoverSolutionType_Fix);
                    baseEnable = true;
                    break;

                // Any other solution is shown as float, or as differential once no reference data
                // has arrived for over 20 seconds.
                default:
                    strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.GNSSRtkRoverSolutionType_Float);

                    if (ts.TotalSeconds > 20)
                    {
                        strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.CommonGNSS_SolutionTypeDifferential);
                    }
                    break;
            }

            // Display result preparation
            string message = string.Empty;
            // The receiver's RTK error status is compared as an integer; several codes share a
            // message, and unlisted codes leave the message empty.
            switch ((int)gnssRawData.RTKErrorStatus)
            {
                case 1:
                    message = Properties.Resources.GNSSRtkRoverMessage_DataNotSynced;
                    break;

                // [Error code] There are not enough satellites to facilitate new ambiguity search routine (Point outside the orientation target area).
                case 12:
                    message = Properties.Resources.GNSSRtkRoverMessage_NotEnoughSatelliteData;
                    break;

                // [Error code] There are not enough L2 satellites
                case 13:
                    message = Properties.Resources.GNSSRtkRoverMessage_NotEnoughL2;
                    break;

                // [Error Code] Lost synchronized satellite or satellite out of tolerance
                case 11:
                    message = Properties.Resources.GNSSRtkRoverMessage_LessThan5SVs;
                    break;

                // [Error Code] Not enough common satellites (to repair integer ambiguity) 4SVs (4 satellites satisfying the condition of mask angle, no lock cycle slip, L2 measured value is satisfied)
                case 4:
                    message = Properties.Resources.GNSSRtkRoverMessage_LessThan4SVs;
                    break;
                // [Error code] common SN is not enough 4SVs (4 satellites satisfying the condition of mask angle, no lock cycle slip, L2 measured value is satisfied)
                case 5:
                    message = Properties.Resources.GNSSRtkRoverMessage_LessThan4SVs;
                    break;

                // [Error code] Receive coordinates of base station, can not receive correction data of satellite signal (RTCM2.1, RTCM2.2)
                case 3:
                // [Error code] Measurement coordinates were exceeded for the maximum number of seconds to synchronize with the base.
                case 2:
                    message = Properties.Resources.GNSSRtkRoverMessage_CoordReceive;
                    break;

                // [Error code] Search Do not know the number of satellites to satisfy the ambiguity.
                case 10:
                    message = Properties.Resources.GNSSRtkRoverMessage_InvalidSearchSatellite;
                    break;

                // [Rover Mode] Base Station Radio Link Down
                case 0:
                    message = Properties.Resources.GNSSRtkRoverMessage_RadioLinkDown;
                    break;

                case 6:
                case 7:
                    message = Properties.Resources.GNSSRtkRoverMessage_LessThan4SVs;
                    break;

                // With no error code, a radio link message appears only when the reference data is
                // older than 20 seconds.
                case -1:
                    if (ts.TotalSeconds > 20)
                    {
                        message = Properties.Resources.GNSSRtkRoverMessage_RadioLinkDown;
                    }
                    break;

                default:
                    break;
            }

            // The following will not display detailed error numbers.
            if (baseEnable == true)
            {
                // A fixed solution replaces any error code message; the checks below can override
                // it again, and if several fail, the last failing check's message stands, in the
                // order satellites, PDOP, precision, age.
                message = Properties.Resources.GNSSRtkRoverMessage_CorrDataReceive;

                // Condition display
                if (!LimitPrm.SatError(gnssRawData.NumberOfSatellites))
                {
                    baseEnable = false;
                    strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.GNSSRtkRoverSolutionType_Error);
                    message = Properties.Resources.GNSSRtkRoverMessage_NotEnoughSatellite;
                }
                if (!LimitPrm.DopError((double)gnssRawData.PrecisionPDOP))
                {
                    baseEnable = false;
                    strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.GNSSRtkRoverSolutionType_Error);
                    message = Properties.Resources.GNSSRtkRoverMessage_OutOfPdop;
                }
                if (!LimitPrm.DevError((double)gnssRawData.PrecisionHorizontal, (double)gnssRawData.PrecisionVertical))
                {
                    baseEnable = false;
                    strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.GNSSRtkRoverSolutionType_Error);
                    message = Properties.Resources.GNSSRtkRoverMessage_OutOfDeviation;
                }
                if (!LimitPrm.AgeError(gnssRawData.TotalSeconds))
                {
                    baseEnable = false;
                    strRTK = GetRtkStatusString(this.GNSSSurveySettings, Properties.Resources.GNSSRtkRoverSolutionType_Error);
                    // Shows the correction age to one decimal, e.g. a delay of 3.25 s is shown as
                    // 3.2 or 3.3 depending on rounding.
                    message = $"{Properties.Resources.CommonGNSS_DelayCorr}={gnssRawData.TotalSeconds:F1}";
                }
            }

            // The bubble check applies only to an otherwise usable epoch in Bubble mode while
            // measuring; it leaves baseEnable true and raises the flag, so the button stays
            // enabled while averaging restarts.
            if (baseEnable == true && ViewMeasureMode.Item == MeasureSettingGNSSPrmIO.MeasureMode.Bubble && GNSSMeasureStatus == GNSSMsrStatus.Measureing)
            {
                if (CheckOverBubbleLimit())
                {
                    isBubbluLimit = true;
                    message = Properties.Resources.GNSSBubbleLimit_Error;
                }
            }

            // Cleared on each call so a Fine state from an earlier epoch is not reused.
            m_isIMUFine = false;

            if (IsEnableIMU)
            {
                // Unknown, NotAligned and Coarse alignment disable measuring; Fine only sets
                // m_isIMUFine; any other value leaves baseEnable unchanged.
                switch(gnssRawData.AlignmentStatus)
                {
                    case GNSSRawData.IMUAlignmentStatus.Unknown:
                    case GNSSRawData.IMUAlignmentStatus.NotAligned:
                    case GNSSRawData.IMUAlignmentStatus.Coarse:
                        baseEnable = false;
                        break;

                    case GNSSRawData.IMUAlignmentStatus.Fine:
                        m_isIMUFine = true;
                        break;

                    default:
                        break;
                }

                // In IMU mode while measuring, a pole that is not static rejects the epoch through
                // isIMUCheck while the fix itself stays usable.
                if (baseEnable == true && ViewMeasureMode.Item == MeasureSettingGNSSPrmIO.MeasureMode.IMU && GNSSMeasureStatus == GNSSMsrStatus.Measureing)
                {
                    if (IsIMUStatic == false)
                    {
                        isIMUCheck = true;
                        message = Properties.Resources.GNSSPoleWait;
                    }
                }
            }

            // UI update
            ViewRtkStatus.TextMain = strRTK;
            ViewRtkInfo.TextMain = message;
            ViewSatellite.TextMain = $"{gnssRawData.NumberOfSatellites}";
            // PDOP is shown with a step of 0.1 and the two precisions with a step of 0.001.
            ViewRtkStatusPDOP.TextMain = AppResources.ToString(gnssRawData.PrecisionPDOP, 0.1, false);
            ViewRtkStatusPrecisionHorizontal.TextMain = AppResources.ToString(gnssRawData.PrecisionHorizontal, 0.001, true);
            ViewRtkStatusPrecisionVertical.TextMain = AppResources.ToString(gnssRawData.PrecisionVertical, 0.001, true);

            // Store before changing state
            m_PosFix = baseEnable;

            // A usable fix shows the fix icon; with IMU enabled but alignment short of Fine, the
            // caution icon is used instead.
            DrawableType type = baseEnable ? DrawableType.icon_msr_rtk_fix : DrawableType.icon_msr_rtk_error;

            if (baseEnable == true && IsEnableIMU == true)
            {
                type = m_isIMUFine ? type : DrawableType.icon_msr_rtk_fix_caution;
            }

            ViewRtkStatus.Image = AppResources.GetImage(type);

            return baseEnable;
        }

        /// <summary>
        /// Time of the last reference station update; feeds the 20-second staleness checks in
        /// UpdateRtkStatus.
        /// </summary>
        private DateTime _LastDateTime = DateTime.MinValue;

        /// <summary>
        /// Used only when not measuring; plays the data-received sound while the fix is usable.
        /// </summary>
        private void SoundMeasure()
        {
            // Normal measurement
            if (m_PosFix == true)
            {
                OnSoundDataReceive();
            }
        }

        /// <summary>
        /// Positioning state change sound
        /// </summary>
        private void SoundFix()
        {
            // Example: going from no usable fix to a usable one plays SKY_Fix once; later epochs
            // with the same state stay silent.
            if (m_PrevPosFix.Equals(m_PosFix) == false)
            {
                if (m_PosFix == true)
                {
                    Sound.Play(Sound.CommonSound.SKY_Fix);
                }
                else
                {
                    Sound.Play(Sound.CommonSound.SKY_Float);
                }
            }

            m_PrevPosFix = m_PosFix;
        }
        
        /// <summary>
        /// Get RTK status character string
        /// </summary>
        /// <param name="prm"></param>
        /// <param name="statusString"></param>
        /// <returns></returns>
        private static string GetRtkStatusString(GNSSSurveySettings prm, string statusString)
        {
            // Builds the status text as the correction type (VRS, or RTK for any other source)
            // joined to the status text with '='.
            string rtkType = prm.CorrectionDataSourceType == GNSSSurveySettings.Type.VRS
                ? Properties.Resources.GNSSRtkRoverRtkType_VRS : Properties.Resources.GNSSRtkRoverRtkType_RTK;

            string rtkString = $"{rtkType}={statusString}";

            return rtkString;
        }

        /// <summary>
        /// With IMU enabled, the sound tells Fine alignment apart from other alignments; without
        /// IMU, the Decision sound always plays.
        /// </summary>
        protected virtual void OnSoundDataReceive()
        {
            if (IsEnableIMU)
            {
                if (m_isIMUFine)
                {
                    Sound.Play(Sound.CommonSound.Decision);
                }
                else
                {
                    Sound.Play(Sound.CommonSound.Coarse);
                }
            }
            else
            {
                Sound.Play(Sound.CommonSound.Decision);
            }
        }

        /// <summary>
        /// Played for each accepted epoch while measuring; subclasses may replace it.
        /// </summary>
        protected virtual void OnSoundMeasuring()
        {
            Sound.Play(Sound.CommonSound.Measure);
        }

        /// <summary>
        /// Sets only the point name on the record.
        /// </summary>
        private void SetupRawDataOther(ref GNSSRawData gnssRawData)
        {
            gnssRawData.PointName = PointName.Item;
        }

        /// <summary>
        /// Returns false when no page list exists or the index is at or past its end; errors are
        /// shown and also give false.
        /// </summary>
        public bool IsGNSSBubblePage(int index)
        {
            try
            {
                if (ListDspData == null)
                {
                    return false;
                }

                if (index < ListDspData.Count)
                {
                    return ListDspData[index].MeasurePageIndex == MeasureDataTool.MeasurePageIndexType.PageBubble;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        /// <summary>
        /// Same bounds handling as IsGNSSBubblePage, testing for the AR page instead.
        /// </summary>
        public bool IsGNSSARPage(int index)
        {
            try
            {
                if (ListDspData == null)
                {
                    return false;
                }

                if (index < ListDspData.Count)
                {
                    return ListDspData[index].MeasurePageIndex == MeasureDataTool.MeasurePageIndexType.PageAR;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        /// <summary>
        /// Measurement completed event
        /// </summary>
        /// <param name="gnssRawData"></param>
        protected virtual void OnMeasureCompleted(GNSSRawData gnssRawData)
        {
        }

        /// <summary>
        ///  Forcibly finish measurement
        /// </summary>
        /// <param name="gnssRawData"></param>
        public virtual void OnManualMeasureCompleted(GNSSRawData gnssRawData)
        {
            try
            {
                // Measurement completed
                GNSSMeasureStatus = GNSSMsrStatus.Compleated;

                OnMeasureDataReceived(gnssRawData);

                // Heights are written onto the caller's record so the final display built below
                // shows them.
                gnssRawData.AntennaHeight = ViewAntennaHeight.Item;
                gnssRawData.AntennaTotalHeight = ViewAntennaTotalHeight.Item;

                // Marks the result as available, then rebuilds the pages from this record and
                // updates the SD icon.
                MeasureOK = true;
            
                CreateViewString(gnssRawData);
                SetDataString();

                ChangeIconSD();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Builds a synthetic record from TargetCoodForDebug and the current total antenna height.
        /// </summary>
        public virtual GNSSRawData CalcRawDataForDebug()
        {
            return CalcRawDataForDebugMain(DataCenter, TargetCoodForDebug, ViewAntennaTotalHeight.Item);
        }

        private static GNSSRawData CalcRawDataForDebugMain(DataCenter dataCenter, Common.Coordinate debugCoord, Distance antennaTotalHeight)
        {
            // Store measurement results inversely from offset coordinates
            GNSSRawData debugRawData = Station.GetGNSSRawData(dataCenter.JobInfo.CoordinateSystemNo, 
                debugCoord, 
                antennaTotalHeight,
                dataCenter.JobInfo.GeoidFilePath);

            return debugRawData;
        }

        /// <summary>
        /// Setup before measurement
        /// </summary>
        public void PreMeasureSetup()
        {
            // Without a receiver the status is left unchanged.
            if (GNSSControl != null)
            {
                GNSSControl.StartPositioningRoving();
                GNSSMeasureStatus = GNSSMsrStatus.PreMeasureing;
            }
        }

        /// <summary>
        /// Clears only the texts; the status icons keep their images.
        /// </summary>
        public void ClearDisplay()
        {
            ViewRtkStatus.TextMain = string.Empty;
            ViewRtkInfo.TextMain = string.Empty;
            ViewSatellite.TextMain = string.Empty;
            ViewRtkStatusPDOP.TextMain = string.Empty;
            ViewRtkStatusPrecisionHorizontal.TextMain = string.Empty;
            ViewRtkStatusPrecisionVertical.TextMain = string.Empty;
        }

        /// <summary>
        /// RTK Reset
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RTKReset()
        {
            // Returns true whatever the user answers; a reset is sent only after confirmation and
            // when a receiver exists.
            bool isReset = await MesBox.ShowQuestionAsync(
                Properties.Resources.CommonGNSSMessage_RtkReset);

            if (isReset)
            {
                if (GNSSControl != null)
                {
                    GNSSControl.Reset();
                }

                MesBox.ShowToast(Properties.Resources.CommonGNSSMessage_RtkResetDone);
            }

            return true;
        }

        public GNSSRawData GetGNSSRawDataAverage(GNSSRawData gnssRawData)
        {
            // Outside Measureing the record is returned unchanged, with no averaging or satellite
            // counts.
            if (GNSSMeasureStatus == GNSSMsrStatus.Measureing)
            {
                // Averaging happens only with a nonzero AverageCount and an antenna for which
                // AntennaVM says it is needed.
                if (m_MeasureSettingGNSSPrm.AverageCount != 0 
                    && AntennaVM.IsNeedCalcAverage(GNSSControl.InstInformation.AntennaID))
                {
                    // m_CountBuff is zero at the start of a run and after any rejected epoch, so
                    // the list restarts from this record.
                    if (m_CountBuff == 0)
                    {
                        ListGNSSRawData.Clear();
                    }

                    // A copy is kept because gnssRawData is overwritten with the running average
                    // below.
                    GNSSRawData copy = new GNSSRawData(gnssRawData);
                    ListGNSSRawData.Add(copy);

                    CalcAverage(ListGNSSRawData, ref gnssRawData);
                }

                lock (fieldSycObject)
                {
                    // Counts are copied under the lock so all five come from the same
                    // OnSatellitesUpdate pass.
                    gnssRawData.SetSatellitesCount(Satellite_G_Count, Satellite_J_Count, Satellite_R_Count, Satellite_E_Count, Satellite_C_Count);
                }

                return gnssRawData;
            }
            else
            {
                return gnssRawData;
            }
        }

        private static void CalcAverage(List<GNSSRawData> listGNSSRawData, ref GNSSRawData gnssRawData)
        {
            // Called right after an Add, so the list holds at least one entry and cnt is never
            // zero.
            if (listGNSSRawData != null)
            {
                // Setting Initial Value
                Angle ave_lat = (Angle)0.0;
                Angle ave_lon = (Angle)0.0;
                Distance ave_hgt = (Distance)0.0;

                Angle ave_lat_g = (Angle)0.0;
                Angle ave_lon_g = (Angle)0.0;
                Distance ave_hgt_g = (Distance)0.0;
                int cnt_g = 0;

                foreach (GNSSRawData output in listGNSSRawData)
                {
                    // Ground coordinates are averaged only over entries whose ground latitude is
                    // present. Example: three entries with ground data in two give cnt_g 2, while
                    // the plain average divides by 3.
                    if (output.PositionGroundLatitude != Angle.DataEmpty)
                    {
                        ave_lat_g += output.PositionGroundLatitude;
                        ave_lon_g += output.PositionGroundLongitude;
                        ave_hgt_g += output.PositionGroundWgsHgt;
                        cnt_g++;
                    }

                    ave_lat += output.PositionLatitude;
                    ave_lon += output.PositionLongitude;
                    ave_hgt += output.PositionWgsHgt;
                }

                int cnt = listGNSSRawData.Count;
                // Example: latitudes 35.0 and 35.2 over two epochs give an average latitude of
                // 35.1.
                gnssRawData.SetCoordinate(ave_lat / (Angle)(double)cnt, ave_lon / (Angle)(double)cnt, ave_hgt / (Distance)(double)cnt);
                // When no entry has ground coordinates, the record keeps its own ground values.
                if (cnt_g > 0)
                {
                    gnssRawData.SetGroundCoordinate(ave_lat_g / (Angle)(double)cnt_g, ave_lon_g / (Angle)(double)cnt_g, ave_hgt_g / (Distance)(double)cnt_g);
                }
            }
        }

        public virtual void OnSatellitesUpdate(SatelliteInfo satelliteInfo)
        {
            try
            {
                // Holds the lock for the whole recount so GetGNSSRawDataAverage never sees partly
                // reset counts.
                lock (fieldSycObject)
                {
                    // A null update keeps the previous counts rather than zeroing them.
                    if (satelliteInfo != null && satelliteInfo.Sattelites != null)
                    {
                        Satellite_G_Count = 0;
                        Satellite_J_Count = 0;
                        Satellite_R_Count = 0;
                        Satellite_E_Count = 0;
                        Satellite_C_Count = 0;
                        foreach (ISatellite sat in satelliteInfo.Sattelites)
                        {
                            // Only enabled and used satellites count; types other than the five
                            // listed are ignored.
                            switch (sat.SatelliteType)
                            {
                                case SatelliteType.GPS:
                                    if (sat.Enabled == true && sat.Used == true)
                                    {
                                        Satellite_G_Count++;
                                    }

                                    break;

                                case SatelliteType.QZSS:
                                    if (sat.Enabled == true && sat.Used == true)
                                    {
                                        Satellite_J_Count++;
                                    }

                                    break;

                                case SatelliteType.GLN:
                                    if (sat.Enabled == true && sat.Used == true)
                                    {
                                        Satellite_R_Count++;
                                    }

                                    break;

                                case SatelliteType.GAL:
                                    if (sat.Enabled == true && sat.Used == true)
                                    {
                                        Satellite_E_Count++;
                                    }

                                    break;

                                case SatelliteType.BDS:
                                    if (sat.Enabled == true && sat.Used == true)
                                    {
                                        Satellite_C_Count++;
                                    }

                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public virtual void OnReferenceStationUpdated(ReferenceStation referenceStation)
        {
            // The timestamp restarts the 20-second window UpdateRtkStatus uses to call the
            // reference data stale.
            _ReferenceStation = referenceStation;
            _LastDateTime = DateTime.Now;
        }

        private ReferenceStation _ReferenceStation;
        /// <summary>
        /// Positions per second; with no receiver it stays 1.
        /// </summary>
        int _PositionRate = 1;
        /// <summary>
        /// Position of the current epoch within one second's worth of positions;
        /// IsPositionRateCount reads it.
        /// </summary>
        int _PositionRateCount = 0;

        /// <summary>
        /// Confirm the measurement period and save it
        /// </summary>
        public void SetPositionRate()
        {
            if (GNSSControl == null)
            {
                _PositionRate = 1;
                return;
            }

            // Two specific antenna IDs override the rate reported by the receiver.
            PositionRate positionRate = GNSSControl.GetPositionRate();

            if (GNSSControl.InstInformation.AntennaID == 669)
            {
                positionRate = PositionRate.HZ5;
            }
            if (GNSSControl.InstInformation.AntennaID == 763)
            {
                positionRate = PositionRate.HZ1;
            }

            // HZ10 maps to 10 and HZ5 to 5; HZ1 and any other value map to 1.
            switch (positionRate)
            {
                case Brimeto.Ssi.Interfaces.Gnss.PositionRate.HZ10:
                    _PositionRate = 10;
                    break;
                case Brimeto.Ssi.Interfaces.Gnss.PositionRate.HZ5:
                    _PositionRate = 5;
                    break;

                case Brimeto.Ssi.Interfaces.Gnss.PositionRate.HZ1: // normal
                default:
                    _PositionRate = 1;
                    break;
            }
        }


        /// <summary>
        /// Update measurement counter
        /// </summary>
        public void SetPositionRateCount()
        {
            // Wraps the counter. Example: at rate 5 it runs 0,1,2,3,4, and the call made at 4
            // resets it to 0; at rate 1 the counter stays 0.
            if (IsPositionRateCount == true)
            {
                _PositionRateCount = 0;
            }
            else
            {
                _PositionRateCount++;
            }
        }

        /// <summary>
        /// Determine if the measurement period has been completed
        /// </summary>
        public bool IsPositionRateCount
        {
            get
            {
                // True on the last epoch of each period, e.g. when the counter is 4 at rate 5, and
                // always true at rate 1.
                return ((_PositionRateCount + 1) == _PositionRate);
            }
        }

        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // Applies the current antenna, height, point name and source settings to both
                // stored records when OK is pressed.
                GNSSRawData wkGNSSRawData = GNSSRawData;
                SetupGNSSRawData(ref wkGNSSRawData);
                GNSSRawData = wkGNSSRawData;

                wkGNSSRawData = GNSSRawDataMeasured;
                SetupGNSSRawData(ref wkGNSSRawData);
                GNSSRawDataMeasured = wkGNSSRawData;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Does nothing for a null record.
        /// </summary>
        private void SetupGNSSRawData(ref GNSSRawData gnssRawData)
        {
            if (gnssRawData != null)
            {
                gnssRawData.AntennaID = ViewAntennaID.Item;
                gnssRawData.AntennaHeight = ViewAntennaHeight.Item;
                gnssRawData.AntennaTotalHeight = ViewAntennaTotalHeight.Item;
                gnssRawData.PointName = PointName.Item;
              
                gnssRawData.DataSourceType = this.DataSourceType;

                // Long-range rover data is stored as RTKRover, which also lets base station ID
                // lookup apply to it.
                if (this.DataSourceType == GNSSSurveySettings.Type.RTKLongRangeRover)
                {
                    gnssRawData.DataSourceType = GNSSSurveySettings.Type.RTKRover;
                }
            }
        }

        #region Event processing

        public override bool OnButtonMsrClick(object sender, EventArgs e)
        {
            // Measurement start
            if (GNSSControl != null)
            {
                // Already measuring restarts roving positioning; any other state starts static
                // positioning. The status itself is not changed here.
                if (GNSSMeasureStatus == GNSSMsrStatus.Measureing)
                {
                    GNSSControl.StartPositioningRoving();
                }
                else
                {
                    GNSSControl.StartPositioningStatic();
                }
            }

            // Clear averaging buffer
            m_CountBuff = 0;

            _PositionRateCount = 0;

            return true; //return true returns to the MsrViewPager dashboard. false stays on the screen
        }

        public override void ClearMsrData(bool mode)       // Clear Measurement Data and observation point data
        {
            // Clears the result flag, both stored records and every page's data and info lists;
            // mode false skips redrawing the text.
            MeasureOK = false;
            GNSSRawData.Clear();
            GNSSRawDataMeasured.Clear();

            for (int i = 0; i < ListDspData.Count; i++)
            {
                ListDspData[i].ListMsrDataEmpty();
                ListDspData[i].ListInfoEmpty();
            }

            if (mode == true)
            {
                SetDataString();
            }

            // Change SD icon display
            ChangeIconSD();
        }

        #region MsrPageGNSSに対する補正メニューの対応

        /// <summary>
        /// Update dashboard display data
        /// </summary>
        protected override void SetDataString()
        {
            // Values shown before measuring are blue; during and after measuring they are black.
            Color fontColor = GNSSMeasureStatus == GNSSMsrStatus.PreMeasureing ? Color.DeepSkyBlue : Color.Black;

            if (MeasurePageList != null)
            {
                for (int i = 0; i < ListDspData.Count; i++)
                {
                    // If the display page is increased, add it.
                    if (ListDspData.Count > MeasurePageList.Count)
                    {
                        BaseMeasurePage page = new BaseMeasurePage();
                        MeasurePageList.Add(page);
                    }

                    SetLabelVisible(MeasurePageList[i], ListDspData[i]);

                    // Each page's DataList and ListInfo must hold at least as many entries as
                    // ListMsrF1Data.
                    for (int j = 0; j < ListDspData[i].ListMsrF1Data.Count; j++)
                    {
                        MeasurePageList[i].DataList[j].TextData = ListDspData[i].ListMsrF1Data[j];
                        MeasurePageList[i].DataList[j].TextInfo = ListDspData[i].ListInfo[j];
                        MeasurePageList[i].DataList[j].TextColor = fontColor;
                    }
                }
            }
        }

        protected override void OnInitMsrTitles()
        {
            // Clears before adding so repeated calls do not duplicate titles; the h and H captions
            // are literal text.
            MeasureTitleTool.ClearMsr();

            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.Lat, Properties.Resources.Items_Lat);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.Lon, Properties.Resources.Items_Lon);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.WgsHgt, Properties.Resources.Items_WgsHgt);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.GeoidH, Properties.Resources.CommonDetail_Elevation);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.h, "h");
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.H, "H");
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.None,  string.Empty);
        }

        /// <summary>
        /// Initialize variables related to display data
        /// </summary>
        internal override void OnInitViewItems()
        {
            if (ListDspData != null)
            {
                // Rebuilds the page list; pageIndex grows only for visible pages, so each ReadPrm
                // call receives the position among the pages shown.
                ListDspData.Clear();

                #region first page (P1~P3)

                int pageIndex = 0;      // First page

                MeasureDataTool page1 = new MeasureDataTool(AnglePrmIO, CoordRes);
                OnReadViewItems(pageIndex, BaseMeasureItemPrmIO.ModeType.NormalGNSS, ref page1);
                if (page1.Visible == true)
                {
                    page1.SetDefaultTitleString();
                    page1.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageRawData;
                    page1.PageTitle = Properties.Resources.MsrPageTitle_LatLon;
                    ListDspData.Add(page1);
                    pageIndex++;
                }

                MeasureDataTool page2 = new MeasureDataTool(AnglePrmIO, CoordRes);
                OnReadViewItems(pageIndex, BaseMeasureItemPrmIO.ModeType.Normal, ref page2);
                if (page2.Visible == true)
                {
                    // With a geoid file the third coordinate item is Z, otherwise H.
                    bool isGeoid = !string.IsNullOrEmpty(DataCenter.JobInfo.GeoidFilePath);

                    page2.MeasureViewItem[0] = MeasureDataTool.MeasureViewItemsType.X;
                    page2.MeasureViewItem[1] = MeasureDataTool.MeasureViewItemsType.Y;
                    page2.MeasureViewItem[2] = isGeoid == true
                        ? MeasureDataTool.MeasureViewItemsType.Z : MeasureDataTool.MeasureViewItemsType.H;

                    page2.SetDefaultTitleString();
                    page2.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageCoordinate;
                    page2.PageTitle = Properties.Resources.MsrPageTitle_Coord;
                    ListDspData.Add(page2);
                    pageIndex++;
                }

                // The bubble page needs a receiver, the GNSS state flag off, and an antenna ID
                // other than the three excluded ones.
                if (IsGnssStateout == false
                    && GNSSControl != null
                    && GNSSControl.InstInformation.AntennaID != 608
                    && GNSSControl.InstInformation.AntennaID != 669
                    && GNSSControl.InstInformation.AntennaID != 763)
                {
                    MeasureDataTool page = CreateGNSSBubblePage();
                    if (page != null)
                    {
                        ListDspData.Add(page);
                    }
                }

                #endregion 
            }

            // Always ends in PreMeasureing, even when ListDspData is null.
            GNSSMeasureStatus = GNSSMsrStatus.PreMeasureing;
        }

        protected MeasureDataTool CreateGNSSBubblePage()
        {
            // Returns null without angle or coordinate settings; the caller then adds no bubble
            // page.
            if (AnglePrmIO == null
                || CoordRes == null)
            {
                return null;
            }

            MeasureDataTool result = new MeasureDataTool(AnglePrmIO, CoordRes);
            result.ListViewType[0] = MeasureDataTool.MeasureViewType.Coordinate;
            result.MeasureViewItem[0] = MeasureDataTool.MeasureViewItemsType.GNSSBubble;
            result.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageBubble;
            result.PageTitle = Properties.Resources.Common_Bubble;
            return result;
        }

        protected override void OnReadViewItems(int index, BaseMeasureItemPrmIO.ModeType typeVisible, ref MeasureDataTool output)
        {
            // Copies the three configured item types and the visibility flag; without job info, or
            // when no stored setting is returned, output is left as it was.
            if (DataCenter != null && DataCenter.JobInfo != null)
            {
                var temp = new MeasureItemGNSSPrmIO(!string.IsNullOrEmpty(DataCenter.JobInfo.GeoidFilePath))
                    .ReadPrm(index, typeVisible);

                if (temp != null)
                {
                    output.MeasureViewItem[0] = temp.ListItem[0];
                    output.MeasureViewItem[1] = temp.ListItem[1];
                    output.MeasureViewItem[2] = temp.ListItem[2];

                    output.Visible = temp.Visible;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raised after OnMeasureCompleted once automatic averaging finishes;
        /// OnManualMeasureCompleted does not raise it.
        /// </summary>
        public Action MeasureCompleted;

        /// <summary>
        /// Raised with a bool as sender: true for a usable epoch, false when the fix is lost.
        /// </summary>
        public EventHandler MeasureButtonEnableChanged;

        #endregion

        /// <summary>
        /// Limit checks whose methods return true when a value passes, despite their Error names.
        /// </summary>
        private class CheckLimitPrm
        {
            public void SetLimitPrm(int minimumSat, int horizontalDeviation, int verticalDeviation, int delayCorr, int pdop)
            {
                this.MinimumSat = minimumSat;
                this.HorizontalDeviation = horizontalDeviation;
                this.VerticalDeviation = verticalDeviation;
                this.DelayCorr = delayCorr;
                this.Pdop = pdop;
            }

            /// <summary>
            /// Strictly greater, so a count equal to the minimum fails.
            /// </summary>
            public bool SatError(int satNum)
            {
                return satNum > MinimumSat;
            }

            /// <summary>
            /// A limit of zero switches that axis off, and both zero accept everything. Example: a
            /// horizontal limit of 20 mm with vertical off accepts 0.015 m and rejects 0.02 m.
            /// </summary>
            public bool DevError(double hdop, double vdop)
            {
                if (HorizontalDeviation > 0 && VerticalDeviation == 0)
                {
                    // [mm] → [m]
                    double criterionHdop = HorizontalDeviation / 1000.0;   // Criterion coefficient for positional deviation

                    return hdop < criterionHdop;
                }

                if (VerticalDeviation > 0 && HorizontalDeviation == 0)
                {
                    // [mm] → [m]
                    double criterionVdop = VerticalDeviation / 1000.0;

                    return vdop < criterionVdop;
                }

                if (HorizontalDeviation > 0 && VerticalDeviation > 0)
                {
                    double criterionHdop = HorizontalDeviation / 1000.0;   // Criterion coefficient for positional deviation
                    double criterionVdop = VerticalDeviation / 1000.0;

                    return ((hdop < criterionHdop) && (vdop < criterionVdop));
                }

                return true;
            }

            public bool AgeError(double delayCorr)
            {
                // A delay limit of zero or less disables the age check.
                if (DelayCorr <= 0)
                {
                    return true;
                }
                else
                {
                    return delayCorr < DelayCorr;
                }
            }

            public bool DopError(double pdop)
            {
                // Has no off switch; a limit of 0 rejects every non-negative PDOP.
                return pdop < Pdop;
            }

            private int MinimumSat { get; set; }        // Lower limit number of positioning satellites
            private int HorizontalDeviation { get; set; }       // Horizontal permissible value [mm]
            private int VerticalDeviation { get; set; }     // Height tolerance [mm]
            private int DelayCorr { get; set; } // Decoding limit [Sec.]            
            private int Pdop { get; set; }        // DOP threshold setting
        }
    }
}
