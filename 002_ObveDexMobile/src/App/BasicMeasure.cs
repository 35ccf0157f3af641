/*
 * Builds the text sent over the serial line for a measured point and runs the record-and-save
 * steps of basic coordinate measurement. SurveyBasicSerialOutput turns a coordinate into an NMEA
 * GGA sentence, a comma-separated line or a numbered key block. For GGA, total-station data gives
 * a sentence with fixed values, and GNSS data gives one converted to latitude and longitude with
 * the job's coordinate system number. SurveyBasicRecordFlow asks about job and station setup and
 * picks the next screen. SurveyBasicSaveCoordDataView drives BasicMsrRecordCoordTool, which holds
 * the raw data and its computed coordinate between CalcCoordinate, GetCoordinate and the database
 * write, so those calls must come in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;


#region SubRouthineMain
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本座標測定シリアル出力
    /// </summary>
    class SurveyBasicSerialOutput
    {
        #region 静的メソッド
        /// <summary>
        /// Picks the GGA builder by raw data type. TSRawData gets the sentence with fixed values,
        /// and GNSSRawData gets the converted sentence using the job's coordinate system number as
        /// the zone and its geoid file path. A null data center, no JobInfo, null raw data or any
        /// other raw type gives an empty string.
        /// </summary>
        public static string MakeGPGGA(DataCenter dataCenter, Coordinate coordinate, BaseRawData rawData)
        {
            if (dataCenter != null && dataCenter.JobInfo != null)
            {
                if (rawData is TSRawData)
                {
                    return NMEAUtility.MakePseudoGPGGA(coordinate);
                }
                else
                {
                    GNSSRawData gnssRawData = rawData as GNSSRawData;
                    if (gnssRawData != null)
                    {
                        int zone = dataCenter.JobInfo.CoordinateSystemNo;
                        string geoidPath = dataCenter.JobInfo.GeoidFilePath;
                        return NMEAUtility.MakeGPGGA(zone, coordinate, gnssRawData, geoidPath);
                    }
                }
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Writes the three coordinate values in the order CoordinateResources gives them, then the
        /// current local time in the current culture's default format. Every field, the last one
        /// too, is followed by a comma, so a line looks like "v1,v2,v3,time,\r\n". Gives an empty
        /// string when the coordinate has no 2D position.
        /// </summary>
        public static string MakeXYZ(Coordinate coordnaite, CoordinateResources coordPrm)
        {
            if (coordnaite.IsExist2D())
            {
                string delim = ",";
                StringBuilder str = new StringBuilder();
                Distance val1 = coordPrm.GetCoordinateFirst(coordnaite);
                Distance val2 = coordPrm.GetCoordinateSecond(coordnaite);
                Distance val3 = coordPrm.GetCoordinateThird(coordnaite);
                str.Append(AppResources.ToString(val1, false) + delim);
                str.Append(AppResources.ToString(val2, false) + delim);
                str.Append(AppResources.ToString(val3, false) + delim);
                str.Append(DateTime.Now.ToString() + delim);
                str.Append("\r\n");
                return str.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds a four-line block: a "&gt;0" header, then keys 37, 38 and 39 holding N, E and Z.
        /// Each value is rounded in metres to a 0.000001 step and written with six decimals, so N =
        /// 1234.5678904 gives "37=1234.567890". Gives an empty string when the coordinate has no 2D
        /// position.
        /// </summary>
        public static string MakeSiteCompacter(Coordinate coordnaite)
        {
            if (coordnaite.IsExist2D())
            {
                string ret = string.Empty;
                string head = ">0\r\n";
                string delim1 = "37=";
                Distance value = coordnaite.N;
                value = value.Round(DistanceUnit.Meter, 0.000001);
                ret = head + delim1 + value.ToString("F6") + "\r\n";
                string delim2 = "38=";
                value = coordnaite.E;
                value = value.Round(DistanceUnit.Meter, 0.000001);
                ret = ret + delim2 + value.ToString("F6") + "\r\n";
                string delim3 = "39=";
                value = coordnaite.Z;
                value = value.Round(DistanceUnit.Meter, 0.000001);
                ret = ret + delim3 + value.ToString("F6") + "\r\n";
                return ret;
            }
            return string.Empty;
        }
        #endregion

        #region サブクラス
        /// <summary>
        /// NMEA形式文字出力クラス
        /// </summary>
        class NMEAUtility
        {
            #region 内部定数
            /// <summary>
            /// Field tokens shared by both GGA builders. The hemisphere letters are fixed, so every
            /// sentence is written as north latitude and east longitude.
            /// </summary>
            private static readonly string GPGGA = "$GPGGA";
            private static readonly string METER = "M";
            private static readonly string COMMA = ",";
            private static readonly string ASTERISK = "*";
            private static readonly string NORTH = "N";
            private static readonly string EAST = "E";
            #endregion
            /// <param name="zone">座標系番号</param>
            /// <param name="coordinate">座標値</param>
            /// <param name="gnssRawData">GNSS測位結果データ</param>
            /// <param name="geoidPath">ジオイドファイルパス</param>
            public static string MakeGPGGA(int zone, Coordinate coordinate, GNSSRawData gnssRawData, string geoidPath)
            {
                // NaN marks the angles as unset. They are only read after MakeXYtoBL has reported
                // success, and if the conversion fails or there is no 2D position the method
                // returns an empty string.
                double radIdo = double.NaN;
                double radKeido = double.NaN;
                if (coordinate.IsExist2D() && MakeXYtoBL(zone, (double)coordinate.N, (double)coordinate.E, out radIdo, out radKeido) == true)
                {
                    double height = 0.0;
                    double geoidHeight = 0.0;
                    // Fills height and geoidHeight, or sets both to NaN when no geoid file is set
                    // or the lookup fails. In that case the altitude, geoid and unit fields are
                    // left empty, which keeps the comma count of the sentence fixed.
                    GetHeight(gnssRawData, geoidPath, ref height, ref geoidHeight);
                    StringBuilder sbData = new StringBuilder();
                    sbData.Append(GPGGA + COMMA);
                    sbData.Append(MakeUTC() + COMMA); // ＵＴＣ時刻
                    sbData.Append(ConvertRadianToDMS(radIdo) + COMMA); // 緯度(dddmm.mmmm)
                    sbData.Append(NORTH + COMMA);   // 南北指示
                    sbData.Append(ConvertRadianToDMS(radKeido) + COMMA); // 経度(dddmm.mmmm)
                    sbData.Append(EAST + COMMA);    // 経度
                    sbData.Append("1" + COMMA);    // Fix Quality
                    sbData.Append(gnssRawData.NumberOfSatellites.ToString() + COMMA); // 使用衛星数
                    Distance dilution = Distance.DataEmpty;
                    // The dilution field holds PDOP, rounded to one decimal, when the point has a
                    // Z value and HDOP otherwise. For example, PrecisionPDOP 1.84 is written as
                    // 1.8.
                    if (coordinate.Z != Distance.DataEmpty)
                    {
                        dilution = (Distance)Math.Round(gnssRawData.PrecisionPDOP, 1); // PDOP
                    }
                    else
                    {
                        dilution = (Distance)Math.Round(gnssRawData.PrecisionHorizontal, 1); // HDOP
                    }
                    sbData.Append(dilution.ToString() + COMMA);

                    if (!double.IsNaN(height))
                    {
                        height = Math.Round(height, 3);
                        sbData.Append(height.ToString() + COMMA); // アンテナ高さ
                        sbData.Append(METER + COMMA); // ｍ
                    }
                    else
                    {
                        sbData.Append(COMMA); // アンテナ高さ
                        sbData.Append(COMMA); // ｍ
                    }
                    if (!double.IsNaN(geoidHeight))
                    {
                        geoidHeight = Math.Round(geoidHeight, 3);
                        sbData.Append(geoidHeight.ToString() + COMMA); // ジオイド高さ
                        sbData.Append(METER + COMMA); // ｍ
                    }
                    else
                    {
                        sbData.Append(COMMA); // ジオイド高さ
                        sbData.Append(COMMA); // ｍ
                    }

                    // This extra comma adds two empty fields after the geoid unit: the age of the
                    // differential data and the station ID. The sentence then ends in "M,," before
                    // the checksum.
                    sbData.Append(COMMA);

                    // NMEA computes the checksum over the characters between '$' and '*'. The
                    // leading '$' is cut off before MakeCheckSum, and the result is added after
                    // '*' followed by CRLF.
                    string preCheckSum = sbData.ToString();
                    // $を除去する。
                    preCheckSum = preCheckSum.Substring(1);

                    sbData.Append(ASTERISK + MakeCheckSum(preCheckSum));
                    sbData.Append("\r\n");

                    return sbData.ToString();
                }
                return string.Empty;
            }

            /// <summary>
            /// Builds a GGA sentence for total-station data. The grid N and E values are written as
            /// text straight into the latitude and longitude fields, with no angle conversion.
            /// Satellite count 05, dilution 1.0, geoid height 0.0, differential age 0.0 and station
            /// 0001 are fixed. The altitude is Z when the coordinate is 3D and 0.000 otherwise.
            /// </summary>
            public static string MakePseudoGPGGA(Coordinate coordinate)
            {
                if (coordinate.IsExist2D())
                {
                    StringBuilder sbData = new StringBuilder();
                    sbData.Append(GPGGA + COMMA);
                    sbData.Append(MakeUTC() + COMMA); // ＵＴＣ時刻
                    sbData.Append(AppResources.ToString(coordinate.N, false) + COMMA); // 緯度(dddmm.mmmm)
                    sbData.Append(NORTH + COMMA);   // 南北指示
                    sbData.Append(AppResources.ToString(coordinate.E, false) + COMMA); // 緯度(dddmm.mmmm)
                    sbData.Append(EAST + COMMA);    // 経度

                    sbData.Append("1" + COMMA);    // Fix Quality
                    sbData.Append("05" + COMMA); // 使用衛星数
                    sbData.Append("1.0" + COMMA); // 精度低下率

                    if (coordinate.IsExist3D())
                    {
                        sbData.Append(AppResources.ToString(coordinate.Z, false) + COMMA); // アンテナ高さ
                    }
                    else
                    {
                        sbData.Append("0.000" + COMMA); // アンテナ高さ
                    }
                    sbData.Append(METER + COMMA); // ｍ

                    // ジオイド先有無無し
                    sbData.Append("0.0" + COMMA); // ジオイド高さ
                    sbData.Append(METER + COMMA); // ｍ

                    sbData.Append("0.0" + COMMA); // DGPS時データ更新経過秒数

                    sbData.Append("0001"); // ステーションＩＤ

                    string preCheckSum = sbData.ToString();
                    // $を除去する。
                    preCheckSum = preCheckSum.Substring(1);

                    sbData.Append(ASTERISK + MakeCheckSum(preCheckSum));
                    sbData.Append("\r\n");

                    return sbData.ToString();
                }
                return string.Empty;
            }

            /// <summary>
            /// ＵＴＣ時間をｈｈｍｍｓｓ.ｓｓ形式で取得する
            /// </summary>
            /// <returns>ＵＴＣ時間文字列</returns>
            private static string MakeUTC()
            {
                // DateTime.UtcNow with "HHmmss.ff" gives a 24-hour time with two fractional
                // digits, so 13:05:09.47 UTC becomes "130509.47".
                DateTime dateTimeUTC = DateTime.UtcNow;
                return dateTimeUTC.ToString("HHmmss.ff");
            }

            /// <summary>
            /// チェックサムを計算する
            /// </summary>
            /// <param name="str">チェックサム計算対象文字列</param>
            /// <returns>チェックサム計算結果</returns>
            private static string MakeCheckSum(string str)
            {
                // XORs the code of each character and formats the result as two uppercase hex
                // digits. For example, "A" alone gives 0x41, which is written "41". Null or empty
                // input gives an empty string. Convert.ToByte throws OverflowException for any
                // character above 255.
                if (string.IsNullOrEmpty(str))
                {
                    return string.Empty;
                }

                int checkSum = 0;
                for (int i = 0; i < str.Length; i++)
                {
                    checkSum ^= Convert.ToByte(str[i]);
                }
                return checkSum.ToString("X2");
            }

            private static bool MakeXYtoBL(int zone, double x, double y, out double radIdo, out double radKeido)
            {
                // h and m are passed by ref only to satisfy the CoordinateManager signature, and
                // this method does not read them. The result says whether the grid X/Y in the
                // given zone could be converted to latitude and longitude in radians.
                double? h = null;
                double? m = null;
                // 緯度/経度を角度[rad]に変換する
                if (Communications.CoordinateManager.GetInstance().Examination_XYtoBL(zone, x, y, out radIdo, out radKeido, ref h, ref m))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// DMS形式の座標文字列に変換する
            /// </summary>
            /// <param name="value">角度[rad]</param>
            /// <returns>「グラフィック座標」形式の座標文字列</returns>
            /// <remarks>rad->DMS</remarks>
            private static string ConvertRadianToDMS(double value)
            {
                // The input angle is first turned into total arc-seconds, rounded to 8 decimals.
                // The whole seconds are then split into degrees and minutes, and the fractional
                // seconds are kept apart in dmspart. epsLon is added before each Truncate so a
                // value like 29.9999999999 left by floating-point division still truncates to 30.
                double epsLon = 0.0000000001;
                double dms = Math.Round(RadianToDms(value), 8);
                double intpart = 0.0;
                double deg = 0.0;
                double min = 0.0;

                // 整数度
                intpart = Math.Truncate(dms + epsLon);
                // Trace for 35.5 degrees: dms is 127800 seconds, intpart 127800 and dmspart 0.
                double dmspart = dms - intpart;

                // 127800 / 3600 = 35.5, so deg becomes 35 and 0.5 of a degree is left in intpart.
                deg = intpart = intpart / 3600.0;
                deg = Math.Truncate(deg + epsLon);
                intpart -= deg;

                // 整数'
                min = intpart = intpart * 60.0;
                // 0.5 * 60 = 30, so min becomes 30 and 0 is left.
                min = Math.Truncate(min + epsLon);
                intpart -= min;

                // 小数"
                double sec = intpart = intpart * 60.0;
                // The leftover minute fraction times 60 is rounded to whole seconds, which removes
                // error from the division and multiplications. The fractional seconds from dmspart
                // are then added back. In the trace sec is 0, so the result is "35" + "30.0000" =
                // "3530.0000".
                sec = Math.Round(sec);
                sec += dmspart;

                intpart -= sec;

                sec = Math.Round(sec, 6);

                // The seconds are turned into a fraction of a minute, so the output is degrees,
                // two-digit minutes, a point, then the decimal minutes. For example
                // 35° 30' 12.5" becomes "3530.2083" followed by further minute digits.
                // Degrees get no zero padding and minutes always get two digits.
                return
                    deg.ToString()
                    + (min + sec / 60.0).ToString("00.0000######");
            }
            /// <summary>
            /// [rad]をDMSに変換する
            /// </summary>
            public static double RadianToDms(double rad)
            {
                // Converts radians to total arc-seconds, using 180/π degrees per radian and 3600
                // seconds per degree. For example, π/180 rad gives 3600.
                const double DEG = 60 * 60;
                return rad * 180.0 * DEG / Math.PI;
            }

            /// <summary>
            /// The result goes into the ref parameters. Height is the WGS ellipsoid height minus
            /// the geoid height minus the total antenna height, which is the ground height above
            /// the geoid. The geoid height is looked up at the GNSS latitude and longitude in the
            /// given geoid file. A missing path or a failed lookup sets both outputs to NaN, which
            /// MakeGPGGA turns into empty fields.
            /// </summary>
            public static void GetHeight(GNSSRawData gnssRawData, string geoidPath, ref double height, ref double geoidHeight)
            {
                if (string.IsNullOrEmpty(geoidPath) == true)
                {
                    height = double.NaN;
                    geoidHeight = double.NaN;
                    return;
                }
                if (Communications.CoordinateManager.GetInstance().GetGeoidHeight(
                    (double)gnssRawData.PositionLatitude,
                    (double)gnssRawData.PositionLongitude,
                    out geoidHeight,
                    geoidPath) == false)
                {
                    height = double.NaN;
                    geoidHeight = double.NaN;
                    return;
                }
                height = (double)(gnssRawData.PositionWgsHgt - (Distance)geoidHeight - gnssRawData.AntennaTotalHeight);
            }

        }
        #endregion
    }
}
#endregion

#region FlowMain
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;
    using System.Threading.Tasks;

    /// <summary>
    /// Holds the decision steps that run before a basic measurement is saved. It checks whether a
    /// job is open, whether the instrument station is set up, whether NMEA output has a coordinate
    /// system, and which earlier station can serve as the backsight.
    /// </summary>
    public class SurveyBasicRecordFlow
    {
        /// <summary>
        /// プロパティDataCenterのGetter/Setter
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 値を保存する測定状態を区分
        /// </summary>
        public enum RecordDataType
        {
            /// <summary>
            /// 何もない状態
            /// </summary>
            None = 0,
            /// <summary>
            /// Coordinate is returned by IsSaveCoordinate. Raw is not produced by any code in this
            /// class.
            /// </summary>
            Coordinate = 1,
            Raw = 2,
        };

        /// <summary>
        /// 次画面を区分
        /// </summary>
        public enum NextPage
        {
            /// <summary>
            /// Several names are aliases that share a value: None and Null, SaveCoord and
            /// SaveCoordData, RecordRaw with SaveRawData and RawDataConfirmation, StationSetup and
            /// StaionSetup, JobManager and JobSelect, SaveRawDataSelect and CoordTransformation. A
            /// switch can hold only one label per value. No member has the value 10.
            /// </summary>
            None = 0,
            Null = None,
            JobSelect = 1,
            SaveCoord = 2,
            SaveCoordData = SaveCoord,
            RecordRaw = 3,
            SaveRawData = RecordRaw,
            RawDataConfirmation = RecordRaw,
            SubMenu = 4,
            StationSetup = 5,
            StaionSetup = StationSetup,
            CoordinateNo = 6, 
            CoordTransformation = 7,
            Coord = 8,
            Gnss = 9,
            JobManager = JobSelect,
            RawData = 11,
            SaveRawDataSelect = CoordTransformation,
        };

        /// <param name="dataCenter">データセンタークラス</param>
        public SurveyBasicRecordFlow(DataCenter dataCenter)
        {
            // The DataCenter given here is read by every instance method, and most of them treat
            // null as "nothing to do".
            this.DataCenter = dataCenter;
        }

        /// <summary>
        /// Returns Coordinate only when both the TS raw data and the data center's current station
        /// exist. Otherwise it returns None.
        /// </summary>
        public RecordDataType IsSaveCoordinate(TSRawData tsRawData)
        {
            if (tsRawData != null && this.DataCenter != null)
            {
                Station station = this.DataCenter.CurrentStation;
                return IsSaveCoordinate(tsRawData, station);
            }
            return RecordDataType.None;
        }

        private static RecordDataType IsSaveCoordinate(TSRawData tsRawData, Station station)
        {
            if (tsRawData != null && station != null)
            {
                return RecordDataType.Coordinate;
            }
            return RecordDataType.None;
        }

        public bool IsNotSetupStation()
        {
            return IsNotSetupStationMain(DataCenter);
        }
        /// <summary>
        /// True only when there is a current station whose StationID is 0. A null data center or a
        /// null current station gives false, so a missing station does not count as "not set up".
        /// </summary>
        private static bool IsNotSetupStationMain(DataCenter dataCenter)
        {
            if (dataCenter != null)
            {
                if (dataCenter.CurrentStation != null)
                {
                    if (dataCenter.CurrentStation.StationID == 0)
                    {
                        // 未設定
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns three states. True means a job is already open. False means no job is open and
        /// the user declined the prompt. Null means no job is open and the user agreed, so the
        /// caller must go on to job selection itself.
        /// </summary>
        public async System.Threading.Tasks.Task<bool?> CheckSelected_JobInfo()
        {
            JobRoadCheck jobRoadCheck = new JobRoadCheck(this.DataCenter);

            // ジョブ未選択
            if (jobRoadCheck.IsOpenJob == false)
            {
                if (await jobRoadCheck.ShowQuestion_SelectJob() == false)
                {
                    // 新規データ作成をしない
                    return false;
                }
                return null;
            }
            return true;
        }

        /// <summary>
        /// Checks in order: no open job, then station not set up, then ready. Agreeing to the job
        /// prompt gives JobSelect, agreeing to the setup prompt gives StationSetup, and an open job
        /// with setup done goes straight to SaveCoord. Declining a prompt gives None.
        /// </summary>
        public async Task<NextPage> JobRoadCheck()
        {
            JobRoadCheck jobRoadCheck = new JobRoadCheck(this.DataCenter);

            // ジョブ未選択
            if (jobRoadCheck.IsOpenJob == false)
            {
                if (await jobRoadCheck.ShowQuestion_SelectJob() == true)
                {
                    // ジョブ選択画面へ
                    return NextPage.JobSelect;
                }
            }
            else if (jobRoadCheck.IsStationSetupDone == false)
            {
                if (await jobRoadCheck.ShowQuestion_SelectStationSetup(false) == true)
                {
                    // 器械点セットアップ画面へ
                    return NextPage.StationSetup;
                }
            }
            else
            {
                // 座標登録画面へ
                return NextPage.SaveCoord;
            }

            return NextPage.None;
        }

        #region BackSight抽出
        /// <summary>
        /// Finds the most recent usable station, or null if none is found. Stations that
        /// ClearUnUseStation reports as unused are skipped. A station with a name is returned
        /// unless IsCreatedByXMeasure flags it. A station without a name is returned only when it
        /// was set up by BaseXYZ. The full Station is loaded again by StationControl.SearchDB.
        /// </summary>
        static internal Station GetLastStation(DataCenter dataCenter)
        {
            List<DbStation> stationList;
            string stationName;
            if (dataCenter != null)
            {
                stationList = DbStation.GetStationListFromDB(dataCenter.DBConnection);
                // The list is reversed before the loop so the first station that passes the checks
                // is the latest one.
                if (stationList != null)
                {
                    // 降順にしなければならないリスト
                    stationList.Reverse();
                    // MRK等（セット・アップ局設定がされていない）を含んでしまっているため取り除く処理
                    foreach (DbStation st in stationList)
                    {
                        // A false result here means the station is kept for the checks below.
                        if (BasicMeasureControl.ClearUnUseStation(dataCenter, st, false) == false)
                        {
                            // X測定を取り除く
                            stationName = GetStationName(dataCenter, st);
                            if (!string.IsNullOrEmpty(stationName))
                            {
                                if (IsCreatedByXMeasure(dataCenter, st, stationName))
                                {
                                    continue;
                                }
                                return StationControl.SearchDB(dataCenter, st.StationID);
                            }
                            // 基準点以外の器械点を取り除く
                            Station sTations = StationControl.SearchDB(dataCenter, st.StationID);
                            // A station with no name whose record cannot be found is skipped, and
                            // the loop goes on to the next one.
                            if (sTations != null)
                            {
                                if (sTations.SetupWay == SetupWay.BaseXYZ)
                                {
                                    return sTations;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The name is the point name linked through StnPointID when that ID is set, and empty if
        /// that point has no name. A station with no point link returns "1" when it is a BaseXYZ
        /// setup. StationID 0, any other setup way or a null argument gives an empty string.
        /// </summary>
        private static string GetStationName(DataCenter dataCenter, DbStation station)
        {
            if (dataCenter != null && station != null)
            {
                if (station.StnPointID != null && station.StnPointID != 0)
                {
                    DbPointNameControl dbPoint = DbPointNameControl.SearchDB(dataCenter.DBConnection, (int)station.StnPointID);
                    if (dbPoint != null && string.IsNullOrEmpty(dbPoint.PointName) == false)
                    {
                        return dbPoint.PointName;
                    }
                    return string.Empty;
                }
                if (station.StationID == 0)
                {
                    // 器械セットアップされていない
                }
                else if (station.SetupWay == SetupWay.BaseXYZ) // 基準点
                {
                    return "1";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives true only when the station name is empty, the station uses a local coordinate
        /// system, and its first TS raw record is referenced by an X-measure point. The return
        /// inside the loop means only the first record returned by the search is examined.
        /// </summary>
        private static bool IsCreatedByXMeasure(DataCenter dataCenter, DbStation station, string stName)
        {
            if (dataCenter != null && station != null)
            {
                if (stName == string.Empty)
                {
                    // X測定はすべて器械名が空となっているはずで、他測量では器械名が入っているはず
                    if (station.LocalCoordSys == true)
                    {
                        // 基本座標：ローカル座標系
                        // バックサイト観測したかすれば観測点が記録される
                        // 基本座標測定では観測点が記録されない
                        List<DbTSRawData> tsList = DbTSRawData.SearchDbByStationID(dataCenter.DBConnection, station.StationID);
                        foreach (DbTSRawData ts in tsList)
                        {
                            if (DbXMeasurePnt.SearchDbByTSRawID(dataCenter.DBConnection, ts.TSRawID) != null)
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region 座標系番号確認
        /// <summary>
        /// Reads the saved basic-measure parameters. When the output type is NMEA, the job needs a
        /// coordinate system number above 0, because MakeGPGGA uses that number as the zone for the
        /// lat/long conversion. Otherwise a warning is shown and false is returned. No JobInfo or a
        /// non-NMEA output returns true.
        /// </summary>
        public async Task<bool> CheckCoordinateNo()
        {
            BasicMeasurePrmIO prmIO = new BasicMeasurePrmIO();
            prmIO.Read();
            if (prmIO.OutputType == SerialOutputType.NMEA)
            {
                if (this.DataCenter.JobInfo != null)
                {
                    if (this.DataCenter.JobInfo.CoordinateSystemNo <= 0)
                    {
                    await Common.MesBox.ShowWarningAsync(Properties.Resources.MainMenuMessage_SetCoordTrans);
                    
                    return false;
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
#endregion

#region SubMain
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.App.Properties;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;
    using System.Threading.Tasks;

    /// <summary>
    /// Keeps the raw observation and its computed coordinate as state between calls. CalcCoordinate
    /// must run first, because GetCoordinate, AddToDB and AddToDB_NewRawData all read RawData or
    /// Coord set by it.
    /// </summary>
    class BasicMsrRecordCoordTool
    {
        #region コンストラクタ
        /// <param name="dataCenter">データセンタークラス</param>
        public BasicMsrRecordCoordTool(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }
        #endregion

        #region プロバティアクセサ
        /// <summary>
        /// 変換前のデータを取得
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 座標値
        /// </summary>
        public SurveyCoordinate Coord { get; private set; }

        /// <summary>
        /// 取得した観測データを取得
        /// </summary>
        private BaseRawData RawData { get; set; }
        #endregion

        /// <summary>
        /// 座標値へ座標を計算する
        /// </summary>
        /// <param name="rawData">計算のもととなるベースデータ</param>
        public bool CalcCoordinate(BaseRawData rawData)
        {
            // On success Coord holds the target coordinate tagged with the data source and point
            // type. On failure Coord is reset to an empty coordinate carrying only the raw point
            // name. A null rawData leaves RawData and Coord unchanged and returns false.
            if (rawData != null)
            {
                this.RawData = rawData;
                SurveyCoordinate svCoord = new SurveyCoordinate();

                if (CalcCoordinateMain(this.DataCenter, rawData, ref svCoord))
                {
                    DataSource dataSource = GetDataSource(rawData);
                    svCoord = GetCoordinate(svCoord.Coordinate, dataSource, svCoord.PointName, svCoord.PointCode, svCoord.Note, rawData.PointType);
                    Coord = svCoord;
                    return true;
                }
                Coord = new SurveyCoordinate();
                Coord.PointName = rawData.PointName;
            }
            return false;
        }

        /// <summary>
        /// Replaces a null svCoord and empties an existing one, so the result never carries values
        /// from an earlier point. It succeeds whenever both inputs are non-null, whatever
        /// coordinate GetTargetCoordinate returns.
        /// </summary>
        private static bool CalcCoordinateMain(DataCenter dataCenter, BaseRawData rawData, ref SurveyCoordinate svCoord)
        {
            if (svCoord == null)
            {
                svCoord = new SurveyCoordinate();
            }
            svCoord.Empty();
            if (dataCenter != null && rawData != null)
            {
                Coordinate coord = dataCenter.GetTargetCoordinate(rawData, false);
                svCoord.Coordinate = coord;
                svCoord.PointName = rawData.PointName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 画面入力された情報より、座標値を作る
        /// </summary>
        /// <param name="pointName">点名</param>
        /// <param name="code">コード</param>
        /// <param name="note">備考</param>
        public SurveyCoordinate GetCoordinate(string pointName, string code, string note)
        {
            // Rebuilds the saved coordinate with the name, code and note typed on screen. It also
            // writes the name and code into the stored raw data object, so the raw record saved
            // later carries the same labels. The note goes only into the coordinate.
            BaseRawData rawData = this.RawData;
            Coordinate coord = this.Coord.Coordinate;
            DataSource dataSource = GetDataSource(rawData);
            SurveyCoordinate svCoord = GetCoordinate(coord, dataSource, pointName, code, note, rawData.PointType);
            SetRawData(pointName, code, ref rawData); // 生データに名前とコードを付加する
            this.RawData = rawData;
            this.Coord = svCoord;
            return svCoord;
        }

        /// <summary>
        /// Coordinateクラスへ登録
        /// </summary>
        private static SurveyCoordinate GetCoordinate(Coordinate coord, DataSource dataSource, string pointName, string code, string note, int pointType)
        {
            // A pointType of 1 stores Type 0x01, and any other value stores 0x20.
            SurveyCoordinate svCoord = new SurveyCoordinate();
            svCoord.DataSource = (SurveyCoordinate.DataSourceT)dataSource;
            if (pointType == 1)
            {
                svCoord.Type = 0x01; // 基本座標測定(cdtデータ)
            }
            else
            {
                svCoord.Type = 0x20; // 基本座標測定(cdtデータ)
            }
            svCoord.RecordedFunction = SurveyCoordinate.RecordedFunctionT.BasicMeasure;
            svCoord.Coordinate = coord;
            svCoord.PointName = pointName;
            svCoord.PointCode = code;
            svCoord.Note = note;
            return svCoord;
        }

        /// <summary>
        /// 観測値データタイプをViewに表示可能なデータへ変換する
        /// </summary>
        private static DataSource GetDataSource(BaseRawData rawData)
        {
            // GNSS data maps to Gnss, while total-station data and any other raw type map to
            // Measure.
            if (rawData is TSRawData)
            {
                return DataSource.Measure;
            }
            else if (rawData is GNSSRawData)
            {
                return DataSource.Gnss;
            }
            return DataSource.Measure;
        }

        /// <summary>
        /// 生データ生成
        /// </summary>
        private static bool SetRawData(string pointName, string code, ref BaseRawData rawData)
        {
            // Changes the passed object in place. The ref parameter does not replace it with a new
            // one.
            if (rawData != null)
            {
                rawData.PointName = pointName;
                rawData.PointCode = code;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 計算データ登録及び生データ登録
        /// 基本座標測定の本処置
        /// </summary>
        public bool AddToDB(SurveyCoordinate coordinate, string note, bool mode)
        {
            // In the Limited package, saving is refused with a warning once ListSS holds 100 or
            // more coordinates. So with 99 stored, one more is allowed, and the next is refused.
            // mode true overwrites an existing point and false adds a new one. The log is written
            // only after a successful write.
            if (AppPackageTool.CheckPackage(AppPackage.Limited))
            {
                List<DbCoordinate> SSCoords = DataCenter.CoordinateControlList.ListSS;
                if (SSCoords != null && SSCoords.Count >= 100)
                {
                    Common.MesBox.ShowWarning(Properties.Resources.BasicMeasureMessage_NoMoreAddPoint);
                    return false;
                }
            }

            if (AddToDBCoord(this.DataCenter, this.RawData, coordinate, note, mode))
            {
                LogRecord(this.DataCenter, this.RawData, coordinate);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定座標値を基本測定テーブルへ登録
        /// </summary>
        private static bool AddToDBCoord(DataCenter dataCenter, BaseRawData rawData, SurveyCoordinate coordinate, string note, bool overwrite)
        {
            // Returns true once the chosen write has been called and the record message shown.
            // Null data center, raw data or coordinate returns false without writing. New
            // coordinates are stored with isHeightData false.
            if (dataCenter != null && rawData != null && coordinate != null)
            {
                if (overwrite == false)
                {
                    bool isHeightData = false;
                    BasicMeasureControl.AddToDB_NewCoordData(dataCenter, coordinate, rawData, note, isHeightData);
                }
                else
                {
                    BasicMeasureControl.OverwriteToDB_BasicMeasurePnt(dataCenter, coordinate, rawData, note);
                }
                MesBox.ShowRecordMessage();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 座標及びキャリブレーションのログへ書き出し
        /// </summary>
        private static bool LogRecord(DataCenter dataCenter, BaseRawData rawData, SurveyCoordinate coordinate)
        {
            // TS data with an offset type other than Work gets an offset log entry, and then its
            // OffsetType is set to Work. Because this changes the raw object, a second call on the
            // same data takes the Work branch. Work-type TS data and GNSS data get a base
            // observation entry plus a coordinate entry. The method returns true even when nothing
            // is logged.
            if (dataCenter != null && rawData != null)
            {
                if (dataCenter.LogWriter != null)
                {
                    LogRecord lg = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

                    TSRawData tsRawData = rawData as TSRawData;
                    if (tsRawData != null)
                    {
                        if (tsRawData.Offset.OffsetType != (int)BasicMeasureOffsetLogic.OffsetType.Work)
                        {
                            // 測線法の補正方法は選択できない
                            if (OffsetLog(lg, tsRawData))
                            {
                                // コードは測線にしておく
                                tsRawData.Offset.OffsetType = (int)BasicMeasureOffsetLogic.OffsetType.Work;
                            }
                        }
                        else
                        {
                            lg.LogFobsBase(rawData, dataCenter);
                            CoordinateLog(dataCenter, coordinate);
                        }
                    }
                    GNSSRawData gNSSRawData = rawData as GNSSRawData;
                    if (gNSSRawData != null)
                    {
                        lg.LogFobsBase(gNSSRawData, dataCenter);
                        CoordinateLog(dataCenter, coordinate);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one coordinate entry between LogStart(TagNo.CdtCreate) and LogEnd. A null
        /// coordinate, as passed from AddToDB_NewRawDataMain, writes nothing.
        /// </summary>
        private static void CoordinateLog(DataCenter instance, SurveyCoordinate coord)
        {
            if (instance != null && coord != null)
            {
                LogRecord lg = new LogRecord(instance.LogWriter, instance.CurrentStation);
                string ret = string.Empty;
                lg.LogStart(TagNo.CdtCreate);
                lg.LogOutDbCoord(coord, ret);
                lg.LogEnd();
            }
        }

        /// <summary>
        /// Writes the log entry for the offset type. Types not listed, such as Work, write nothing
        /// but still return true. False only when the logger or the raw data is null.
        /// </summary>
        internal static bool OffsetLog(LogRecord lg, TSRawData tsRawData)
        {
            if (lg != null && tsRawData != null)
            {
                switch ((BasicMeasureOffsetLogic.OffsetType)tsRawData.Offset.OffsetType)
                {
                    case BasicMeasureOffsetLogic.OffsetType.Angle: // 角度補正
                        lg.LogOutOfsAngle(tsRawData);
                        break;
                    case BasicMeasureOffsetLogic.OffsetType.CylinderDetail:
                    case BasicMeasureOffsetLogic.OffsetType.CylinderNormal:
                        lg.LogOutOfsCylinder(tsRawData);
                        break;
                    case BasicMeasureOffsetLogic.OffsetType.HD: // 水平距離補正
                        lg.LogOutOfsHD(tsRawData);
                        break;
                    case BasicMeasureOffsetLogic.OffsetType.SD: // 斜距離補正
                        lg.LogOutOfsSD(tsRawData);
                        break;
                    case BasicMeasureOffsetLogic.OffsetType.Tape: // テープ補正
                        lg.LogOutOfsTape(tsRawData);
                        break;
                    case BasicMeasureOffsetLogic.OffsetType.Target: // ターゲット高補正
                        lg.LogOutOfsTarget(tsRawData);
                        break;
                }
                return true;
            }
            return false;
        }
        #region Backsight
        /// <summary>
        /// 基本座標登録:すでに計測データが存在する場合は観測点を再登録する。
        /// </summary>
        public bool AddToDB_NewRawData(string pointName, string note)
        {
            // Uses the RawData stored by CalcCoordinate and the data center's current station,
            // which must exist.
            return AddToDB_NewRawDataMain(this.DataCenter, this.RawData, pointName, note);
        }

        /// <summary>
        /// When the current station has no basic-measure points yet and the data is TS, the
        /// observation is first stored as the backsight, using pointName as its name. The raw
        /// record is then stored under the current StationID, the record message is shown, and it
        /// is logged without a coordinate.
        /// </summary>
        private static bool AddToDB_NewRawDataMain(DataCenter dataCenter, BaseRawData rawData, string pointName, string note)
        {
            if (dataCenter != null && rawData != null)
            {
                List<DbBasicMeasurePnt> bmPoints = DbBasicMeasurePnt.SearchDbByStationID(dataCenter.DBConnection, dataCenter.CurrentStation.StationID);

                TSRawData tsRawData = rawData as TSRawData;
                if (bmPoints == null || bmPoints.Count == 0)
                {
                    if (tsRawData != null)
                    {
                        // BackSight観測記録(tsデータ)
                        Station station = dataCenter.CurrentStation;
                        station.SetBackSightName(pointName);
                        StationControl.AddToDB_BSRaw(dataCenter, tsRawData, station);
                    }
                }

                tsRawData.StationID = dataCenter.CurrentStation.StationID;
                BasicMeasureControl.AddToDB_NewRawData(dataCenter, tsRawData, note);
                MesBox.ShowRecordMessage();

                return LogRecord(dataCenter, rawData, null);
            }
            return false;
        }
        #endregion

    }

    /// <summary>
    /// Save screen for one measured point. N, E and Z are shown read-only from the computed
    /// coordinate, and the user edits name, code and note. Initialize must run before DoWork or
    /// BasicMsrAddToDB, because both use the tool it creates.
    /// </summary>
    public class SurveyBasicSaveCoordDataView : BaseCoordInputView
    {
        private BasicMsrRecordCoordTool BasicMsrRecord { get; set; }

        #region コンストラクタ
        /// <summary>
        /// The point name field is linked to the measurement stack path, and WriteStack later
        /// records the name there.
        /// </summary>
        public SurveyBasicSaveCoordDataView(DataCenter dataCenter)
            : base(dataCenter)
        {
            ViewTitle = Properties.Resources.ViewTitle_SaveCoord;

            // 新たに手入力によりポイント名を指定します
            // スタック情報は詳細スタックに記録
            this.ViewPointName.ImageItemStack = AppResources.GetImage((DrawableType.UnderArrow));
            this.ViewPointName.StackPath = StackTool.GetStackPath(this.DataCenter, BaseMeasureView.StackPath);

            // N,E,Zを読み取り専用にします
            ViewCoordN.ReadOnly = true;
            ViewCoordE.ReadOnly = true;
            ViewCoordZ.ReadOnly = true;

            LayoutType = LayoutType.Normal;
        }
        #endregion

        /// <summary>
        /// The CalcCoordinate result is not checked. If it fails, the screen shows the raw point
        /// name and the values of an empty coordinate. Null raw data returns false and leaves the
        /// fields as they were.
        /// </summary>
        public bool Initialize(BaseRawData rawData)
        {
            if (rawData != null)
            {
                CoordinateResources coordRes = new CoordinateResources();
                BasicMsrRecord = new BasicMsrRecordCoordTool(this.DataCenter);
                BasicMsrRecord.CalcCoordinate(rawData);

                ViewPointName.Item = BasicMsrRecord.Coord.PointName;
                ViewCoordN.Item = coordRes.GetCoordinateFirst(BasicMsrRecord.Coord);
                ViewCoordE.Item = coordRes.GetCoordinateSecond(BasicMsrRecord.Coord);
                ViewCoordZ.Item = coordRes.GetCoordinateThird(BasicMsrRecord.Coord);
                return true;
            }
            return false;
        }

        /// <summary>
        /// ＯＫボタン処理
        /// </summary>
        public async Task<bool> DoWork()
        {
            // Flow: build the coordinate from the screen, validate it, then check for a name
            // clash. An existing same-named point stops the save. OverWrite and unique names each
            // write the stack entry and save, as an overwrite or a new point.
            SurveyCoordinate coordinate = this.BasicMsrRecord.GetCoordinate(this.ViewPointName.Item, this.ViewPointCode.Item, this.ViewNote.Item);
            if (CheckInputCoordData(coordinate.Coordinate))
            {
                AsyncData asyncData = await CheckSameNameOverWriteEx(this.DataCenter, coordinate);
                switch (asyncData.Result)
                {
                    case PointNameStatus.ExsitSamePointName: //同名点が存在
                        return false;
                    case PointNameStatus.OverWrite: //上書き
                        WriteStack();
                        return this.BasicMsrRecord.AddToDB(asyncData.Coordinate, this.ViewNote.Item, true);
                    case PointNameStatus.UniquePointName: //同点が存在しない
                        WriteStack();
                        return this.BasicMsrRecord.AddToDB(asyncData.Coordinate, this.ViewNote.Item, false);
                }
            }
            return false;
        }

        #region 座標データの重複確認
        /// <summary>
        /// Runs the base name check first. Only when it reports a unique name is the point also
        /// compared with the current station's instrument name, which can turn the result into
        /// ExsitSamePointName. Null inputs return null.
        /// </summary>
        private static async Task<AsyncData> CheckSameNameOverWriteEx(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            if (dataCenter != null && coordinate != null)
            {
                AsyncData asyncData = await CheckSameNameOverWrite(dataCenter, coordinate);
                if (asyncData.Result == PointNameStatus.UniquePointName)
                {
                    asyncData.Result = CheckSameNameOverWriteStation(dataCenter, coordinate);
                }
                return asyncData;
            }
            return null;
        }

        /// <summary>
        /// Compares the point name with the current station's instrument name, which must be set. A
        /// match shows a warning and returns ExsitSamePointName. Otherwise it returns
        /// UniquePointName, and it never returns OverWrite.
        /// </summary>
        public static PointNameStatus CheckSameNameOverWriteStation(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            if (dataCenter != null && coordinate != null)
            {
                if (dataCenter.CurrentStation.InstrumentName == coordinate.PointName)
                {
                    MesBox.ShowWarning(Properties.Resources.DataOperationMessage_FailRecordSameName);
                    return PointNameStatus.ExsitSamePointName;
                }
            }
            return PointNameStatus.UniquePointName;
        }

        /// <summary>
        /// Returns false only when the name matches the instrument name, and true for every other
        /// result.
        /// </summary>
        static private bool CheckSameNameOverWriteStation(DataCenter instance, string pointName)
        {
            SurveyCoordinate svCoord = new SurveyCoordinate();
            svCoord.PointName = pointName;
            switch (CheckSameNameOverWriteStation(instance, svCoord))
            {
                case PointNameStatus.ExsitSamePointName:
                    return false;
                case PointNameStatus.UniquePointName:
                    return true;
                case PointNameStatus.OverWrite:
                    return true;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 基本測量の座標記録の保存
        /// </summary>
        public async Task<bool> BasicMsrAddToDB()
        {
            // When the station is not set up, only the raw observation is saved, as the backsight.
            // The && means it is not written when the name matches the instrument name. Otherwise
            // it follows the same steps as DoWork with an empty code and note and no stack write.
            if (ReferencePotionRecordTool.CheckStationSetup(this.DataCenter) == false)
            {
                // 器械設置されていない場合は観測データを記録する
                return CheckSameNameOverWriteStation(this.DataCenter, this.ViewPointName.Item)
                    && this.BasicMsrRecord.AddToDB_NewRawData(this.ViewPointName.Item, string.Empty);
            }

            SurveyCoordinate coordinate = this.BasicMsrRecord.GetCoordinate(this.ViewPointName.Item, string.Empty, string.Empty); // コードと備考はいらない
            if (CheckInputCoordData(coordinate.Coordinate))
            {
                AsyncData asyncData = await CheckSameNameOverWriteEx(this.DataCenter, coordinate);

                switch (asyncData.Result)
                {
                    case PointNameStatus.ExsitSamePointName: //同名点が存在
                        return false;
                    case PointNameStatus.OverWrite: //上書き
                        return this.BasicMsrRecord.AddToDB(asyncData.Coordinate, string.Empty, true);
                    case PointNameStatus.UniquePointName: //同点が存在しない
                        return this.BasicMsrRecord.AddToDB(asyncData.Coordinate, string.Empty, false);
                }
            }
            return false;
        }


    }

}
#endregion

#region SubMenu
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Common;
    using System.Collections.Generic;

    /// <summary>
    /// 測定ビューのオプションメニュー
    /// </summary>
    public class SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView : BaseView
    {
        #region コンストラクタ
        /// <summary>
        /// Kept private so the view is only made through the constructor that sets the DataCenter.
        /// </summary>
        private SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView()
            : base()
        {
        }

        /// <summary>
        /// 標準初期化とデータセンターの設定
        /// </summary>
        /// <param name="dataCenter">データセンタクラス</param>
        public SurveyBasicMeasureSaveRawDataSaveTypeSubMenuView(DataCenter dataCenter)
        {
            // DataCenter must be set before IsExsitLastStation is read, because that property
            // queries the database through it.
            this.DataCenter = dataCenter;
            Initialize();
        }

        /// <summary>
        /// Creates an empty ViewList. OnInitialzeView fills it later.
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.MainMenu_Survey_Basic;
            LayoutType = LayoutType.SubMenu;
        }
        #endregion

        /// <summary>
        /// 下位メニュー名称
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// Survey is an alias of RecordRawData, so both have the value 0 and StationSetup has
            /// 1.
            /// </summary>
            RecordRawData,
            StationSetup,
            Survey = RecordRawData,
        }

        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// バックサイト観測された記録があるか
        /// </summary>
        public bool IsExsitLastStation
        {
            // Each read runs GetLastStation again, including its database query.
            get
            {
                return SurveyBasicRecordFlow.GetLastStation(DataCenter) != null;
            }
        }

        /// <summary>
        /// ビュー情報初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // Passes the same ViewList object, so the items added below appear in this view's
            // list.
            List<BaseViewObject> list = ViewList;
            AddMenuItem(ref list);
        }

        /// <summary>
        /// メニューを取得
        /// </summary>
        /// <param name="list">指定リスト</param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            // Clears the list before adding, so repeated initialisation does not duplicate
            // entries. The order is fixed: record raw data first, station setup second, both with
            // the job manager icon. A null list is left as it is.
            if (list != null)
            {
                list.Clear();
                ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_JobManager, Resources.BasicMeasureSubMenu_SaveRawData, MenuItem.RecordRawData, ref list);
                ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_JobManager, Resources.BasicMeasureSubMenu_StationSetup, MenuItem.StationSetup, ref list);
            }
        }
    }

}
#endregion
