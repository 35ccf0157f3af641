/*
 * Holds the correction-data settings for a GNSS survey (VRS rover, RTK rover and base, long-range
 * rover, serial port and Bluetooth) and moves them between an in-memory GNSSSurveySettings object
 * and several parameter stores reached through the *PrmIO classes. Each static Get method builds a
 * fresh GNSSSurveySettings, fills only the part for one source type, and leaves the rest at
 * constructor defaults; each Set method writes that part back, and some of them Read first so
 * untouched stored values survive. The VRS server address, port number and mount point are not
 * stored as such: they are looked up in CorrectionDataSourceVRSDefine tables keyed by company,
 * Port enum and data format. RTKBaseCoordinate turns a base point entered as plane XY or as
 * latitude/longitude into both forms, plus an optional geoid height.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// The constructor creates every nested settings object, so on a new instance VrsRover,
    /// RTKRover, RTKBase, Serial and Bluetooth are never null, and callers can set their fields
    /// directly.
    /// </summary>
    public class GNSSSurveySettings
    {
        /// <summary>
        /// Correction Data Source Settings of VRS Rover
        /// </summary>
		#region VarsRover
        public class CorrectionDataSourceVRS
        {
            /// <summary>
            /// Correction Data Company
            /// </summary>
            public CorrectionDataSourceVRSDefine.Company Company { get; set; }

            /// <summary>
            /// GetSettings fills MountPoint and ServerAddress from the lookup tables rather than
            /// from storage, and SetCurrentSettingsVRSRover does not write either of them back.
            /// </summary>
            public string MountPoint { get; set; }

            public string Password { get; set; }

            public string UserID { get; set; }

            public string ServerAddress { get; set; }

            /// <summary>
            /// Holds the real port number, for example 2101, and not a Port enum value. On save it
            /// is mapped back with GetPortType, so a number missing from PortTable is stored as
            /// (Port)(-1).
            /// </summary>
            public int ServerPort { get; set; }

            public CorrectionDataSourceVRSDefine.Type DataFormat { get; set; }

            /// <summary>
            /// Company is not assigned here, so it keeps the enum default of 0, which is the first
            /// Company member.
            /// </summary>
            public CorrectionDataSourceVRS()
            {
                MountPoint = string.Empty;

                Password = string.Empty;

                UserID = string.Empty;

                ServerAddress = string.Empty;

                ServerPort = 0;

                // -1 matches no declared data format and marks the format as unset; passing it to
                // GetMountPoint would throw KeyNotFoundException.
                DataFormat = (CorrectionDataSourceVRSDefine.Type)(-1);
            }
        }

        public CorrectionDataSourceVRS VrsRover { get; set; }

        #endregion VarsRover

        /// <summary>
        /// Correction Data Source Settings of RTK
        /// </summary>
		#region RTKSetting
        public abstract class BaseCorrectionDataSourceRTK
        {
            /// <summary>
            /// Shared by the rover and base classes, so code that only needs the format can take
            /// either one as BaseCorrectionDataSourceRTK.
            /// </summary>
            public CorrectionDataFormat RtkFormat { get; set; }
        }

        /// <summary>
        /// Adds nothing to the base class, and only RtkFormat is stored for an RTK rover.
        /// </summary>
        public class CorrectionDataSourceRtkRover : BaseCorrectionDataSourceRTK
        {

        }

        public class CorrectionDataSourceRtkBase : BaseCorrectionDataSourceRTK
        {
            public RTKBaseCoordinate Coordinate { get; set; }

            public Distance AntennaHeight { get; set; }

            public CorrectionDataSourceRtkBase()
            {
                // Created up front so Coordinate is never null; the parameterless
                // RTKBaseCoordinate leaves every coordinate field at its default.
                Coordinate = new RTKBaseCoordinate();
            }
        }

        public CorrectionDataSourceRtkRover RTKRover { get; set; }

        public CorrectionDataSourceRtkBase RTKBase { get; set; }

        /// <summary>
        /// The setter is private, so only this class can replace the object. The RTK getters assign
        /// it from GetCurrentSerialPrm, while outside callers edit its fields in place.
        /// </summary>
        public RS232C Serial { get; private set; }

        #endregion

        /// <summary>
        /// Correction Data Source Settings
        /// </summary>
		#region Setting
        public class RS232C
        {
            public int BaudRate { get; set; }

            public int DataBits { get; set; }

            public Parity Parity { get; set; }

            /// <summary>
            /// A plain port number whose meaning is left to the serial-port code that reads it; it
            /// is copied unchanged to and from CorrectionDataSourceRtkPrmIO.
            /// </summary>
            public int Port { get; set; }

            public int StopBits { get; set; }
        }
        public class BluetoothID
        {
            public string Address { get; set; }
            public string Name { get; set; }
        }
        public enum Type
        {
            /// <summary>
            /// No correction source known (GNSSRawData.Clear); -1 keeps the stored numbers of the others.
            /// </summary>
            Unknown = -1,
            VRSRover,
            /// <summary>
            /// VrsRover and VRS are aliases with the same value as VRSRover (0), so RTKRover is 1,
            /// RTKBase 2, RTKLongRangeRover 3 and RTKLongRangeBase 4. ToString on 0 may yield any
            /// of the three alias names.
            /// </summary>
            VrsRover = VRSRover,
            VRS = VRSRover,
            RTKRover,
            RTKBase,
            RTKLongRangeRover,
            RTKLongRangeBase
        }
        /// <summary>
        /// Not set by the constructor, so a new instance reports 0, which is VRSRover and not
        /// Unknown. Only the RTK getters overwrite it from storage.
        /// </summary>
        public Type CorrectionDataSourceType { get; set; }

        /// <summary>
        /// The private setter means callers fill Address and Name on the instance the constructor
        /// created.
        /// </summary>
        public BluetoothID Bluetooth { get; private set; }
        #endregion


        public GNSSSurveySettings()
        {
            VrsRover = new CorrectionDataSourceVRS();

            RTKRover = new CorrectionDataSourceRtkRover();

            RTKBase = new CorrectionDataSourceRtkBase();

            Serial = new RS232C();

            Bluetooth = new BluetoothID();
        }
        /// <summary>
        /// Reads the VRS parameter store and builds settings for the company saved there, so the
        /// result matches what was last selected.
        /// </summary>
        public static GNSSSurveySettings GetCurrentSettingsVRSRover()
        {
            var roverPrm = new CorrectionDataSourceVRSPrmIO();
            roverPrm.Read();
            return GetSettings(roverPrm.Company, roverPrm);
        }
        /// <summary>
        /// Uses the given company but still reads the stored slot for it. A screen that switches
        /// company therefore shows the values last saved for that company, not the current
        /// company's values.
        /// </summary>
        public static GNSSSurveySettings GetSettingsVRSRover(CorrectionDataSourceVRSDefine.Company company)
        {
            var roverPrm = new CorrectionDataSourceVRSPrmIO();
            roverPrm.Read();
            return GetSettings(company, roverPrm);
        }
        /// <summary>
        /// The store keeps one slot per company, with fields suffixed A, B and C, and the switch
        /// picks the slot that matches company. For the second Company member, for example, the
        /// port comes from PortTypeB through GetPort, and the mount point from DataFormatB through
        /// GetMountPoint.
        /// </summary>
        private static GNSSSurveySettings GetSettings(CorrectionDataSourceVRSDefine.Company company, CorrectionDataSourceVRSPrmIO roverPrm)
        {
            GNSSSurveySettings settingsPrm = new GNSSSurveySettings();
            settingsPrm.VrsRover.Company = company;
            switch (company)
            {
                case CorrectionDataSourceVRSDefine.Company.TerasatJapan:

                    // The address depends only on the company, so it is derived here rather than
                    // stored.
                    settingsPrm.VrsRover.ServerAddress = CorrectionDataSourceVRSDefine.GetIPAddress(company);
                    // Converts the stored Port enum into a number, for example Port.Port2101 to
                    // 2101. A stored value outside PortTable makes GetPort throw
                    // KeyNotFoundException.
                    settingsPrm.VrsRover.ServerPort = CorrectionDataSourceVRSDefine.GetPort(roverPrm.PortTypeA);
                    // Derived from the data format; a format with no MountPointTable entry throws
                    // KeyNotFoundException here before any later field is set.
                    settingsPrm.VrsRover.MountPoint = CorrectionDataSourceVRSDefine.GetMountPoint(roverPrm.DataFormatA);
                    settingsPrm.VrsRover.DataFormat = roverPrm.DataFormatA;
                    settingsPrm.VrsRover.Password = roverPrm.PasswordA;
                    settingsPrm.VrsRover.UserID = roverPrm.UserIDA;
                    break;

                case CorrectionDataSourceVRSDefine.Company.Jenoba:

                    settingsPrm.VrsRover.ServerAddress = CorrectionDataSourceVRSDefine.GetIPAddress(company);
                    settingsPrm.VrsRover.ServerPort = CorrectionDataSourceVRSDefine.GetPort(roverPrm.PortTypeB);
                    settingsPrm.VrsRover.MountPoint = CorrectionDataSourceVRSDefine.GetMountPoint(roverPrm.DataFormatB);
                    settingsPrm.VrsRover.DataFormat = roverPrm.DataFormatB;
                    settingsPrm.VrsRover.Password = roverPrm.PasswordB;
                    settingsPrm.VrsRover.UserID = roverPrm.UserIDB;
                    break;

                case CorrectionDataSourceVRSDefine.Company.NipponGPSDataService:

                    settingsPrm.VrsRover.ServerAddress = CorrectionDataSourceVRSDefine.GetIPAddress(company);
                    settingsPrm.VrsRover.ServerPort = CorrectionDataSourceVRSDefine.GetPort(roverPrm.PortTypeC);
                    settingsPrm.VrsRover.MountPoint = CorrectionDataSourceVRSDefine.GetMountPoint(roverPrm.DataFormatC);
                    settingsPrm.VrsRover.DataFormat = roverPrm.DataFormatC;
                    settingsPrm.VrsRover.Password = roverPrm.PasswordC;
                    settingsPrm.VrsRover.UserID = roverPrm.UserIDC;
                    break;
                // Any other Company value leaves address, port, mount point and credentials at the
                // constructor defaults, and only Company is set.
                default:
                    break;
            }

            return settingsPrm;
        }

        /// <summary>
        /// Saves one company's VRS values into that company's slot, and then records VRSRover as
        /// the active correction source in the RTK rover store. The order is read, modify one slot,
        /// write, then update the second store.
        /// </summary>
        public static void SetCurrentSettingsVRSRover(CorrectionDataSourceVRSDefine.Company company, GNSSSurveySettings prm)
        {
            var iniFile = new CorrectionDataSourceVRSPrmIO();

            // Reading before modifying keeps the other companies' slots and any fields not touched
            // below, because Write saves the whole object.
            iniFile.Read();

            iniFile.Company = company;

            switch (company)
            {
                case CorrectionDataSourceVRSDefine.Company.TerasatJapan:
                    // Turns the numeric port back into the Port enum, which is what the store
                    // holds. For example, 5002 becomes Port5002.
                    iniFile.PortTypeA = CorrectionDataSourceVRSDefine.GetPortType(prm.VrsRover.ServerPort);

                    iniFile.DataFormatA = prm.VrsRover.DataFormat;

                    iniFile.PasswordA = prm.VrsRover.Password;

                    iniFile.UserIDA = prm.VrsRover.UserID;
                    break;

                case CorrectionDataSourceVRSDefine.Company.Jenoba:

                    iniFile.PortTypeB = CorrectionDataSourceVRSDefine.GetPortType(prm.VrsRover.ServerPort);

                    iniFile.DataFormatB = prm.VrsRover.DataFormat;

                    iniFile.PasswordB = prm.VrsRover.Password;

                    iniFile.UserIDB = prm.VrsRover.UserID;
                    break;

                case CorrectionDataSourceVRSDefine.Company.NipponGPSDataService:

                    iniFile.PortTypeC = CorrectionDataSourceVRSDefine.GetPortType(prm.VrsRover.ServerPort);

                    iniFile.DataFormatC = prm.VrsRover.DataFormat;

                    iniFile.PasswordC = prm.VrsRover.Password;

                    iniFile.UserIDC = prm.VrsRover.UserID;
                    break;
                default:
                    break;
            }

            iniFile.Write();

            // The active source type is kept in the RTK rover store, so a VRS save also has to
            // update that file for later reads of CorrectionDataSourceType to report VRSRover.
            var iniFileTypeIsVrs = new CorrectionDataSourceRtkRoverPrmIO();

            iniFileTypeIsVrs.Read();
            iniFileTypeIsVrs.CorrectionDataSourceType = GNSSSurveySettings.Type.VRSRover;
            iniFileTypeIsVrs.Write();
        }

        /// <summary>
        /// Expects roverPrm to be already read by the caller. Only RtkFormat and the stored source
        /// type are copied, and the serial settings come from a separate store.
        /// </summary>
        public static GNSSSurveySettings GetCurrentSettingsRTKRover(CorrectionDataSourceRtkRoverPrmIO roverPrm)
        {
            GNSSSurveySettings settingsPrm = new GNSSSurveySettings();
            settingsPrm.RTKRover.RtkFormat = roverPrm.RtkFormat;
            settingsPrm.CorrectionDataSourceType = roverPrm.CorrectionDataSourceType;

            // Replaces the constructor's empty RS232C with the values read from the shared RTK
            // serial store.
            settingsPrm.Serial = GetCurrentSerialPrm();
            return settingsPrm;
        }

        /// <summary>
        /// Always records RTKRover as the source type, whatever prm.CorrectionDataSourceType holds,
        /// because the method is what switches the active source to an RTK rover.
        /// </summary>
        public static void SetCurrentSettingsRTKRover(GNSSSurveySettings prm)
        {
            var file = new CorrectionDataSourceRtkRoverPrmIO();
            file.RtkFormat = prm.RTKRover.RtkFormat;
            file.CorrectionDataSourceType = GNSSSurveySettings.Type.RTKRover;
            file.Write();
        }

        /// <summary>
        /// Builds serial settings from the RTK serial store. Port, BaudRate and Parity come from
        /// the file, while DataBits and StopBits are set to 8 and 1 rather than copied from it.
        /// </summary>
        public static RS232C GetCurrentSerialPrm()
        {
            var file = new CorrectionDataSourceRtkPrmIO();
            file.Read();

            RS232C prm = new RS232C();
            prm.Port = file.Port;
            prm.BaudRate = file.BaudRate;
            prm.Parity = file.Parity;
            // Fixed values, so changing DataBits or StopBits through SetCurrentSerialPrm has no
            // effect on what this method returns.
            prm.DataBits = 8;
            prm.StopBits = 1;
            return prm;
        }

        /// <summary>
        /// Writes all five serial fields from prm into a new store object.
        /// </summary>
        public static void SetCurrentSerialPrm(RS232C prm)
        {
            var file = new CorrectionDataSourceRtkPrmIO();
            file.BaudRate = prm.BaudRate;
            file.DataBits = prm.DataBits;
            file.Parity = prm.Parity;
            file.Port = prm.Port;
            file.StopBits = prm.StopBits;
            file.Write();
        }
        /// <summary>
        /// Like the RTK rover getter but without serial settings: it copies the Bluetooth address
        /// only, so Bluetooth.Name on the result stays null.
        /// </summary>
        public static GNSSSurveySettings GetCurrentSettingsRTKLongRangeRover(CorrectionDataSourceRtkRoverPrmIO roverPrm)
        {
            GNSSSurveySettings settingsPrm = new GNSSSurveySettings();
            settingsPrm.RTKRover.RtkFormat = roverPrm.RtkFormat;
            settingsPrm.CorrectionDataSourceType = roverPrm.CorrectionDataSourceType;
            settingsPrm.Bluetooth.Address = roverPrm.Bluetooth.Address;
            return settingsPrm;
        }
        /// <summary>
        /// Forces the source type to RTKLongRangeRover and stores the Bluetooth address and name
        /// alongside the RTK format.
        /// </summary>
        public static void SetCurrentSettingsRTKLongRangeRover(GNSSSurveySettings prm)
        {
            var file = new CorrectionDataSourceRtkRoverPrmIO();
            file.RtkFormat = prm.RTKRover.RtkFormat;
            file.CorrectionDataSourceType = GNSSSurveySettings.Type.RTKLongRangeRover;
            file.Bluetooth.Address = prm.Bluetooth.Address;
            file.Bluetooth.Name = prm.Bluetooth.Name;
            file.Write();
        }

        /// <summary>
        /// Unlike the rover getter, this reads the base store itself. The serial settings are
        /// shared with the rover, so both modes see the same port values.
        /// </summary>
        public static GNSSSurveySettings GetCurrentSettingsRTKBase()
        {
            var file = new CorrectionDataSourceRtkBasePrmIO();
            file.Read();
            GNSSSurveySettings settingsPrm = new GNSSSurveySettings();
            settingsPrm.RTKBase.RtkFormat = file.RtkFormat;
            settingsPrm.CorrectionDataSourceType = file.CorrectionDataSourceType;

            settingsPrm.Serial = GetCurrentSerialPrm();

            return settingsPrm;
        }
        /// <summary>
        /// Reads first so stored fields not set here survive the write.
        /// </summary>
        public static void SetCurrentSettingsRTKBase(GNSSSurveySettings prm)
        {
            var file = new CorrectionDataSourceRtkBasePrmIO();
            file.Read();
            file.RtkFormat = prm.RTKBase.RtkFormat;
            // Here the caller's source type is saved as given instead of being forced, so prm must
            // already hold RTKBase or RTKLongRangeBase.
            file.CorrectionDataSourceType = prm.CorrectionDataSourceType;
            file.Bluetooth.Address = prm.Bluetooth.Address;
            file.Bluetooth.Name = prm.Bluetooth.Name;
            file.Write();
        }
    }

    /// <summary>
    /// All setters are private, so a point is set only through the full constructor, and the
    /// parameterless one yields an all-default point.
    /// </summary>
    public class RTKBaseCoordinate
    {
        /// <summary>
        /// 入力方法
        /// </summary>
        public CoordInputType InputType { get; private set; }

        /// <summary>
        /// 標高
        /// </summary>
        public double Height { get; private set; }

        /// <summary>
        /// ジオイド高
        /// </summary>
        public double GeoidHeight { get; private set; }

        /// <summary>
        /// 緯度
        /// </summary>
        public double Latitude { get; private set; }

        /// <summary>
        /// 経度
        /// </summary>
        public double Longitude { get; private set; }
        /// <summary>
        /// X座標
        /// </summary>
        public Distance X { get; private set; }

        /// <summary>
        /// Y座標
        /// </summary>
        public Distance Y { get; private set; }
        /// <summary>
        /// 点名称
        /// </summary>
        public string PointName { get; private set; }

        /// <summary>
        /// 点ID
        /// </summary>
        public int CoordID { get; private set; }

        /// <summary>
        /// データソース
        /// </summary>
        public ObveDex.Mobile.App.SurveyCoordinate.DataSourceT DataSource { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RTKBaseCoordinate() { }
        /// <summary>
        /// Takes val1 and val2 in the order given by type, either X then Y or latitude then
        /// longitude, and fills the other pair by converting through CoordinateManager in the
        /// coordinate system numbered coordinateSystemNo. If a conversion reports failure, the
        /// derived pair keeps its defaults.
        /// </summary>
        public RTKBaseCoordinate(int coordID, ObveDex.Mobile.App.SurveyCoordinate.DataSourceT dataSource, double val1, double val2, double height, CoordInputType type, string pointName, string geoidPath, int coordinateSystemNo = 0)
        {
            CoordID = coordID;
            DataSource = dataSource;

            double bl_b, bl_l;
            double? xy_x = null, xy_y = null;
            var coordMgr = CoordinateManager.GetInstance();
            // Only Coordinate and LatiLong are handled; any other input type sets neither pair,
            // and Latitude and Longitude stay 0.
            switch (type)
            {
                case CoordInputType.Coordinate:
                    // Explicit conversion from double to Distance.
                    X = (Distance)val1;
                    Y = (Distance)val2;
                    // On success, bl_b and bl_l receive the latitude and longitude converted from
                    // val1 and val2.
                    if (coordMgr.Examination_XYtoBL(coordinateSystemNo, val1, val2, out bl_b, out bl_l, ref xy_x, ref xy_y) == true)
                    {
                        Latitude = bl_b;
                        Longitude = bl_l;
                    }
                    break;

                case CoordInputType.LatiLong:
                    Latitude = val1;
                    Longitude = val2;

                    // The same out variables are reused: on this path bl_b and bl_l return the
                    // plane X and Y, not latitude and longitude.
                    if (coordMgr.Examination_BLtoXY(coordinateSystemNo, val1, val2, out bl_b, out bl_l, ref xy_x, ref xy_y) == true)
                    {
                        X = (Distance)bl_b;
                        Y = (Distance)bl_l;
                    }
                    break;
            }

            Height = height;
            // Starts at 0 so the field has a defined value when no geoid file is given or the
            // lookup fails.
            GeoidHeight = 0;
            double geoid;
            if (!string.IsNullOrEmpty(geoidPath))
            {
                // Uses the Latitude and Longitude left by the switch, whether they were entered or
                // converted.
                if (coordMgr.GetGeoidHeight(Latitude, Longitude, out geoid, geoidPath) == true)
                {
                    // ジオイド高取得成功
                    GeoidHeight = geoid;
                }
            }

            PointName = pointName;
            InputType = type;
        }
    }
    /// <summary>
    /// Static lookups that turn stored enum choices into connection values: company to host name,
    /// data format to mount point, and Port enum to port number and back.
    /// </summary>
    public class CorrectionDataSourceVRSDefine
    {
        /// <summary>
        /// Each member needs a CampanyTable entry, otherwise GetIPAddress throws
        /// KeyNotFoundException.
        /// </summary>
        public enum Company
        {
            TerasatJapan,

            Jenoba,

            NipponGPSDataService
        }

        /// <summary>
        /// The members carry the implicit values 0 to 5; the number in each name is mapped to an
        /// actual port only through PortTable.
        /// </summary>
        public enum Port
        {
            Port5001,

            Port5002,

            Port5003,

            Port2101,

            Port80,

            Port443,
        }

        /// <summary>
        /// Every member has an explicit value and the values are not in declaration order, so a new
        /// member needs an unused number rather than the next position.
        /// </summary>
        public enum Type
        {
            #region Type
            TJ_VRS_CMRx = 0,

            TJ_VRS_CMRx_GAL = 1,

            TJ_VRS_CMR_Plus = 2,

            TJ_VRS_CMR = 3,
            TJ_VRS_CMR_VRS_RTCM3 = 24,
            TJ_VRS_CMR_VRS_RTCM32 = 26,
            TJ_VRS_CMR_VRS_RTCM32_MSM5 = 27,
            TJ_VRS_CMR_VRS_RTCM32_GAL = 28,

            TJ_RTK_CMRx = 4,

            TJ_RTK_CMR_Plus = 5,

            TJ_RTK_CMR = 6,
            TJ_RTK_CMR_RTK_RTCM3 = 25,
            TJ_RTK_CMR_RTK_RTCM32 = 29,
            TJ_RTK_CMR_RTK_RTCM32_MSM5 = 30,
            TJ_RTK_CMRx_GAL = 7,

            TJ_RTK_RTCM32_GAL = 8,

            JVR32 = 31,
            JVR32E = 32,
            JVR32L = 33,

            JVR30G = 9,
            JVR30 = 10,

            JVR23 = 11,

            JRR32 = 34,
            JRR32E = 35,
            JRR32L = 36,

            JRR30G = 12,
            JRR30 = 13,

            NS_VRS_GNSS_CMR_X = 14,

            NS_VRS_GNSS_CMR_P = 15,

            NS_VRS_CMR_PLUS = 16,

            NS_VRS_CMR = 17,
            NS_VRS_GNSS_RTCM32 = 37,
            NS_VRS_GNSS_RTCM32_MSM5 = 38,
            NS_VRS_GNSS_RTCM32_MSM7 = 39,
            NS_VRS_GNSS_RTCM3 = 18,
            NS_VRS_RTCM30 = 19,

            NS_VRS_RTCM23 = 20,

            NS_RRS_GNSS_RTCM32 = 40,
            NS_RRS_GNSS_RTCM32_MSM5 = 41,


            NS_RRS_GNSS_RTCM3 = 21,
            NS_RRS_RTCM30 = 22,

            NS_RRS_RTCM23 = 23,

            NS_VRS_GRE_CMR_X = 42,
            NS_VRS_GRE_RTCM32_M5 = 43,
            NS_VRS_GREJ_RTCM32_M5 = 44,
            NS_VRS_GRJ_RTCM32_M5 = 45,
            NS_VRS_GRJ_RTCM32_M7 = 46,

            NS_JGD2011_VRS_CMR_X = 47,
            NS_JGD2011_VRS_RTCM = 48,

            TJ_RTK_RTCM23 = 49,
            TJ_RTK_RTCM23_GPS = 50,
            TJ_RTK_RTCM24_GPS = 51,
            TJ_RTK_RTCM30 = 52,
            TJ_RTK_RTCM30_GPS = 53,
            TJ_RTK_RTCM31 = 54,
            TJ_RTK_RTCM32 = 55,
            TJ_RTK_RTCM32_GLO = 56,
            TJ_RTK_RTCM32_MSM = 57,
            TJ_RTK_RTCM32_MSM5 = 58,
            TJ_RTK_RTCM32_MSM7 = 59,
            #endregion
        }

        #region Private Member

        /// <summary>
        /// One host name per company, read only through GetIPAddress.
        /// </summary>
        private static readonly Dictionary<Company, string> CampanyTable =
            new Dictionary<Company, string>
                    {
			        {Company.TerasatJapan,  "ntrip.terasat.co.jp"},
			        {Company.Jenoba,  "ntrip.jenoba.jp"},
			        {Company.NipponGPSDataService,  "ntrip.gpsdata.co.jp"},
		        };

        /// <summary>
        /// Types without an entry here, such as the TJ_RTK_RTCM members numbered 49 to 59, make
        /// GetMountPoint throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, string> MountPointTable =
            new Dictionary<Type, string>
            {
                #region api

                {Type.TJ_VRS_CMRx, "VRS_CMRx(GNSS)"},
                {Type.TJ_VRS_CMRx_GAL, "VRS_CMRx(GAL)"},
                {Type.TJ_VRS_CMR_Plus, "VRS_CMR_Plus(GNSS)"},
                {Type.TJ_VRS_CMR, "VRS_CMR"},

                {Type.TJ_VRS_CMR_VRS_RTCM3, "VRS_RTCM3(GNSS)"},
                {Type.TJ_VRS_CMR_VRS_RTCM32, "VRS_RTCM32(GNSS)"},
                {Type.TJ_VRS_CMR_VRS_RTCM32_MSM5, "VRS_RTCM32(MSM5)"},
                {Type.TJ_VRS_CMR_VRS_RTCM32_GAL, "VRS_RTCM32(GAL)"},

                {Type.TJ_RTK_CMRx, "RTK_CMRx(GNSS)"},
                {Type.TJ_RTK_CMR_Plus, "RTK_CMR_Plus(GNSS)"},
                {Type.TJ_RTK_CMR, "RTK_CMR"},
                {Type.TJ_RTK_CMR_RTK_RTCM3, "RTK_RTCM3(GNSS)"},
                {Type.TJ_RTK_CMR_RTK_RTCM32, "RTK_RTCM32(GNSS)"},
                {Type.TJ_RTK_CMR_RTK_RTCM32_MSM5, "RTK_RTCM32(MSM5)"},
                {Type.TJ_RTK_CMRx_GAL, "RTK_CMRx(GAL)"},
                {Type.TJ_RTK_RTCM32_GAL, "RTK_RTCM32(GAL)"},

                #endregion

                {Type.JVR32, "JVR32M"},
                {Type.JVR32E, "JVR32E"},
                {Type.JVR32L, "JVR32L"},

                {Type.JVR30G, "JVR30G"},
                {Type.JVR30, "JVR30"},

                {Type.JVR23, "JVR23"},

                {Type.JRR32, "JRR32M"},
                {Type.JRR32E, "JRR32E"},
                {Type.JRR32L, "JRR32L"},

                {Type.JRR30G, "JRR30G"},
                {Type.JRR30, "JRR30"},

                {Type.NS_VRS_GNSS_CMR_X,"VRS_GNSS_CMR_X"},
                {Type.NS_VRS_GNSS_CMR_P,"VRS_GNSS_CMR_P"},
                {Type.NS_VRS_CMR_PLUS,"VRS_CMR_PLUS"},
                {Type.NS_VRS_CMR,"VRS_CMR"},
                {Type.NS_VRS_GNSS_RTCM32,"VRS_GNSS_RTCM32"},
                {Type.NS_VRS_GNSS_RTCM32_MSM5,"VRS_GNSS_RTCM32_MSM5"},
                {Type.NS_VRS_GNSS_RTCM32_MSM7,"VRS_GNSS_RTCM32_MSM7"},
                {Type.NS_VRS_GNSS_RTCM3,"VRS_GNSS_RTCM3"},
                {Type.NS_VRS_RTCM30,"VRS_RTCM30"},
                {Type.NS_VRS_RTCM23,"VRS_RTCM23"},
                {Type.NS_RRS_GNSS_RTCM32,"RRS_GNSS_RTCM32"},
                {Type.NS_RRS_GNSS_RTCM32_MSM5,"RRS_GNSS_RTCM32_MSM5"},
                {Type.NS_RRS_GNSS_RTCM3,"RRS_GNSS_RTCM3"},
                {Type.NS_RRS_RTCM30,"RRS_RTCM30"},
                {Type.NS_RRS_RTCM23,"RRS_RTCM23"},
                {Type.NS_VRS_GRE_CMR_X,"VRS_GRE_CMR_X"},
                {Type.NS_VRS_GRE_RTCM32_M5,"VRS_GRE_RTCM32_M5"},
                {Type.NS_JGD2011_VRS_CMR_X,"_JGD2011_VRS_CMR_X"},
                {Type.NS_JGD2011_VRS_RTCM,"_JGD2011_VRS_RTCM"},
                {Type.NS_VRS_GREJ_RTCM32_M5,"VRS_GREJ_RTCM32_M5"},
                {Type.NS_VRS_GRJ_RTCM32_M5,"VRS_GRJ_RTCM32_M5"},
                {Type.NS_VRS_GRJ_RTCM32_M7,"VRS_GRJ_RTCM32_M7"},
            };

        /// <summary>
        /// Port numbers are unique, so GetPortType can invert this table by searching its values.
        /// </summary>
        private static readonly Dictionary<Port, int> PortTable =
            new Dictionary<Port, int>
                    {
			        {Port.Port5001, 5001},
			        {Port.Port5002, 5002},
			        {Port.Port5003, 5003},
			        {Port.Port2101, 2101},
			        {Port.Port80, 80},
			        {Port.Port443, 443},
		        };

        #endregion

        /// <summary>
        /// 指定されたキーの IP Address を取得
        /// </summary>
        public static string GetIPAddress(Company company)
        {
            // The dictionary indexer throws KeyNotFoundException for a company with no entry.
            return CampanyTable[company];
        }

        /// <summary>
        /// 指定されたキーの MountPoint Name を取得
        /// </summary>
        public static string GetMountPoint(Type type)
        {
            // Throws KeyNotFoundException for a type with no entry, including the unset value -1.
            return MountPointTable[type];
        }

        /// <summary>
        /// 指定されたキーの Number of port を取得
        /// </summary>
        public static int GetPort(Port port)
        {
            // Throws KeyNotFoundException for a value outside the table, such as (Port)(-1).
            return PortTable[port];
        }

        /// <summary>
        /// Get Port value.
        /// </summary>
        public static Port GetPortType(int port)
        {
            // A linear search over the six entries, returning the first key whose number matches;
            // for example, 443 gives Port443.
            foreach (KeyValuePair<Port, int> pair in PortTable)
            {
                if (pair.Value == port)
                {
                    return pair.Key;
                }
            }

            // Returned for any number not in the table, for example 8080; it matches no Port
            // member, and GetPort rejects it.
            return (Port)(-1);
        }
    }
}
