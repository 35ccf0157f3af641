using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 衛星測位の観測データ（GNSSRawData）と DB の行（DbGPSRawData）の変換と読み書き
    /// </summary>
    public partial class RawDataControl
    {
        /// <summary>
        /// 衛星測位の観測データを DB に追加する。点名が未登録（PointID が 0）の場合は先に点名を登録します。
        /// 追加した行の ID を RawID に設定します。
        /// </summary>
        public static bool AddToDB_GNSSRawData(DataCenter dataCenter, ref GNSSRawData gnssRawData)
        {
            // The caller's data is not touched when there is no connection or no data.
            if (dataCenter == null || dataCenter.DBConnection == null || gnssRawData == null)
            {
                return false;
            }
            // A PointID of 0 means the point name has no row yet. The name is registered first, so
            // the raw row can refer to its ID.
            if (gnssRawData.PointID == 0)
            {
                AddToDB_PointName(dataCenter, ref gnssRawData);
            }
            DbGPSRawData dbRaw = new DbGPSRawData();
            SetDbGPSRawData(gnssRawData, dbRaw);
            // Only AddToDB is called, so a row already present for this observation is not
            // replaced.
            dbRaw.AddToDB(dataCenter.DBConnection);
            // GPSRawID is read after AddToDB, which is where the new row receives its ID.
            gnssRawData.RawID = dbRaw.GPSRawID;
            return true;
        }

        /// <summary>
        /// ID の行を衛星測位の観測データの内容で更新する
        /// </summary>
        /// <returns>行が無い場合は false</returns>
        public static bool UpdateToDB_GNSSRawData(DataCenter dataCenter, int gpsRawID, GNSSRawData gnssRawData)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || gnssRawData == null)
            {
                return false;
            }
            // The row is looked up first, so a missing ID returns false without writing anything.
            DbGPSRawData dbRaw = DbGPSRawData.SearchDB(dataCenter.DBConnection, gpsRawID);
            if (dbRaw == null)
            {
                return false;
            }
            // PointID is copied as it is. Unlike the add path, no point name is registered here.
            SetDbGPSRawData(gnssRawData, dbRaw);
            dbRaw.UpdateToDB(dataCenter.DBConnection);
            // RawID is set only after the row has been written.
            gnssRawData.RawID = gpsRawID;
            return true;
        }

        /// <summary>
        /// 観測データの点名とコードを点名管理に登録し、その ID を PointID に設定する
        /// </summary>
        public static bool AddToDB_PointName(DataCenter dataCenter, ref GNSSRawData gnssRawData)
        {
            if (gnssRawData == null)
            {
                return false;
            }
            int pointID;
            // If registration fails, PointID keeps its previous value.
            if (!AddPointName(dataCenter, gnssRawData.PointName, gnssRawData.PointCode, out pointID))
            {
                return false;
            }
            gnssRawData.PointID = pointID;
            return true;
        }

        /// <summary>
        /// DB の行から衛星測位の観測データを作る（点名とコードは点名管理から読みます）
        /// </summary>
        public static GNSSRawData ConvertToDc(DBConnection dbConnection, DbGPSRawData input)
        {
            // A missing row gives null rather than empty data.
            if (input == null)
            {
                return null;
            }
            GNSSRawData raw = new GNSSRawData();
            raw.SetCoordinate(input.Latitude, input.Longitude, input.WgsHgt);
            raw.SetGroundCoordinate(input.GroundLatitude, input.GroundLongitude, input.GroundWgsHgt);
            // Null counts read as 0. The write side stores the counts as they are, so a null
            // column comes back as 0.
            raw.SetNumberOfSatellites(input.NumSatellite ?? 0);
            raw.SetTimeStamp(input.MsrDate);
            raw.AntennaID = input.AntennaID;
            raw.AntennaHeight = input.AntennaHeight;
            raw.AntennaTotalHeight = input.AntennaTotalHeight;
            raw.SetRMS(ToDistance(input.RMS));
            raw.SetPDOP(ToDistance(input.PDOP));
            raw.SetPrecision(ToDistance(input.HDOP), ToDistance(input.VDOP));
            raw.PointType = input.PointType;
            raw.SetEpocNum(input.EpocNum ?? 0);
            raw.SetSatellitesCount(input.SatelliteG ?? 0, input.SatelliteJ ?? 0, input.SatelliteR ?? 0, input.SatelliteE ?? 0, input.SatelliteC ?? 0);
            raw.SetReceiver(input.ReceiverID, input.ReceiverName);
            raw.SetEnableL5(input.EnableL5);
            raw.SetLimitVerticalMask(input.ElevationMask);
            raw.SetLimitMinSVS(input.MinSVs);
            // The stored int is cast without a range check. SetDbGPSRawData writes the same enum
            // as int, so values written by it come back unchanged.
            raw.DataSourceType = (GNSSSurveySettings.Type)input.GNSSType;
            raw.SetRTKBaseID(input.RTKBaseID ?? 0);
            // Null VCV terms become 0.0, not NaN. Saving the data again stores 0.0 where the
            // column was null.
            raw.SetVCV(input.VCVxx ?? 0.0, input.VCVxy ?? 0.0, input.VCVxz ?? 0.0, input.VCVyy ?? 0.0, input.VCVyz ?? 0.0, input.VCVzz ?? 0.0);
            raw.AlignmentStatus = (GNSSRawData.IMUAlignmentStatus)input.AlignmentStatus;
            // NaN marks a missing velocity or tilt, and ToNullable turns NaN back into null on
            // write.
            raw.VelocityHeading = input.VelocityHeading ?? double.NaN;
            raw.VelocityHorizontal = input.VelocityHorizontal ?? double.NaN;
            raw.VelocityVertical = input.VelocityVertical ?? double.NaN;
            raw.State = (GNSSRawData.MotionState)input.MotionState;
            raw.TiltPitch = input.TiltPitch ?? double.NaN;
            raw.TiltRoll = input.TiltRoll ?? double.NaN;
            raw.TiltYaw = input.TiltYaw ?? double.NaN;
            raw.TiltPitchPrecision = input.TiltPitchPrecision ?? double.NaN;
            raw.TiltRollPrecision = input.TiltRollPrecision ?? double.NaN;
            raw.TiltYawPrecision = input.TiltYawPrecision ?? double.NaN;
            raw.RawID = input.GPSRawID;
            raw.PointID = input.PointID;
            // A null station reads as 0. SetDbGPSRawData stores 0 as null again.
            raw.StationID = input.StationID ?? 0;
            raw.CoordID = input.CoordID;
            // The name and code are filled only with a connection, a non-zero PointID and an
            // existing name row. Otherwise they stay at the GNSSRawData defaults.
            if (dbConnection != null && input.PointID != 0)
            {
                DbPointNameControl pointName = DbPointNameControl.SearchDB(dbConnection, input.PointID);
                if (pointName != null)
                {
                    raw.PointName = pointName.PointName;
                    raw.PointCode = pointName.FCode;
                }
            }
            return raw;
        }

        /// <summary>
        /// This mapping must stay in step with ConvertToDc. A column set in only one of the two
        /// does not survive a save and reload.
        /// </summary>
        private static void SetDbGPSRawData(GNSSRawData input, DbGPSRawData output)
        {
            output.PointID = input.PointID;
            // A StationID of 0 means no station and is stored as null.
            output.StationID = (input.StationID == 0) ? (int?)null : input.StationID;
            output.Latitude = input.PositionLatitude;
            output.Longitude = input.PositionLongitude;
            output.WgsHgt = input.PositionWgsHgt;
            output.GroundLatitude = input.PositionGroundLatitude;
            output.GroundLongitude = input.PositionGroundLongitude;
            output.GroundWgsHgt = input.PositionGroundWgsHgt;
            output.NumSatellite = input.NumberOfSatellites;
            output.MsrDate = input.TimeStamp;
            output.CoordID = input.CoordID;
            output.AntennaID = input.AntennaID;
            output.AntennaHeight = input.AntennaHeight;
            output.AntennaTotalHeight = input.AntennaTotalHeight;
            output.RMS = ToDouble(input.PrecisionRMS);
            output.PDOP = ToDouble(input.PrecisionPDOP);
            output.HDOP = ToDouble(input.PrecisionHorizontal);
            output.VDOP = ToDouble(input.PrecisionVertical);
            output.PointType = input.PointType;
            output.EpocNum = input.EpocNum;
            output.SatelliteG = input.Satellite_G_Count;
            output.SatelliteJ = input.Satellite_J_Count;
            output.SatelliteR = input.Satellite_R_Count;
            output.SatelliteE = input.Satellite_E_Count;
            output.SatelliteC = input.Satellite_C_Count;
            output.ReceiverID = input.ReceiverID;
            output.ReceiverName = input.ReceiverName;
            output.EnableL5 = input.EnableL5;
            output.ElevationMask = input.LimitVerticalMask;
            output.MinSVs = input.LimitMinSVS;
            output.GNSSType = (int)input.DataSourceType;
            output.RTKBaseID = input.RTKBaseID;
            output.VCVxx = input.VCVxx;
            output.VCVxy = input.VCVxy;
            output.VCVxz = input.VCVxz;
            output.VCVyy = input.VCVyy;
            output.VCVyz = input.VCVyz;
            output.VCVzz = input.VCVzz;
            output.AlignmentStatus = (int)input.AlignmentStatus;
            output.VelocityHeading = ToNullable(input.VelocityHeading);
            output.VelocityHorizontal = ToNullable(input.VelocityHorizontal);
            output.VelocityVertical = ToNullable(input.VelocityVertical);
            output.MotionState = (int)input.State;
            output.TiltPitch = ToNullable(input.TiltPitch);
            output.TiltRoll = ToNullable(input.TiltRoll);
            output.TiltYaw = ToNullable(input.TiltYaw);
            output.TiltPitchPrecision = ToNullable(input.TiltPitchPrecision);
            output.TiltRollPrecision = ToNullable(input.TiltRollPrecision);
            output.TiltYawPrecision = ToNullable(input.TiltYawPrecision);
        }

        private static Distance ToDistance(double? value)
        {
            return value.HasValue ? (Distance)value.Value : Distance.DataEmpty;
        }

        private static double? ToDouble(Distance value)
        {
            // The cast to double is reached only when the distance has a value.
            return value.HasValue ? (double?)(double)value : null;
        }

        private static double? ToNullable(double value)
        {
            // Only NaN becomes null. Infinities and all other values are stored as they are.
            return double.IsNaN(value) ? (double?)null : value;
        }
    }
}
