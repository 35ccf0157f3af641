using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 観測生データ（TSRawData、GNSSRawData）と DB の行（DbTSRawData、DbGPSRawData）の変換と読み書き。
    /// 点名と コードは点名管理（DbPointNameControl）に登録し、その ID を観測データの PointID にします。
    /// TS の観測のオフセットの種類は行の Attributes に保存します。
    /// </summary>
    public partial class RawDataControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RawDataControl(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// TS の観測データを ID で読み込む（無い場合は null）
        /// </summary>
        public TSRawData SearchDB(int tsRawID)
        {
            DbTSRawData dbRaw = DbTSRawData.SearchDB(this.DataCenter.DBConnection, tsRawID);
            return (dbRaw == null) ? null : ConvertToDc(this.DataCenter, dbRaw);
        }

        #region TS

        /// <summary>
        /// TS の観測データを DB に追加する。点名が未登録（PointID が 0）の場合は先に点名を登録します。
        /// 追加した行の ID を RawID に設定します。
        /// </summary>
        public static bool AddToDB_TSRawData(DataCenter dataCenter, TSRawData tsRawData)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || tsRawData == null)
            {
                return false;
            }
            // A PointID of 0 marks a name not yet registered. Registering it first gives the row
            // written below a real point ID.
            if (tsRawData.PointID == 0)
            {
                AddToDB_PointName(dataCenter, tsRawData);
            }
            DbTSRawData dbRaw = new DbTSRawData();
            SetDbTSRawData(tsRawData, dbRaw);
            dbRaw.AddToDB(dataCenter.DBConnection);
            tsRawData.RawID = dbRaw.TSRawID;
            return true;
        }

        /// <summary>
        /// ID の行を TS の観測データの内容で更新する
        /// </summary>
        /// <returns>行が無い場合は false</returns>
        public static bool UpdateToDB_TSRawData(DataCenter dataCenter, int tsRawID, TSRawData tsRawData)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || tsRawData == null)
            {
                return false;
            }
            DbTSRawData dbRaw = DbTSRawData.SearchDB(dataCenter.DBConnection, tsRawID);
            if (dbRaw == null)
            {
                return false;
            }
            // Updating never registers a point name; a PointID of 0 is written as it is.
            SetDbTSRawData(tsRawData, dbRaw);
            dbRaw.UpdateToDB(dataCenter.DBConnection);
            tsRawData.RawID = tsRawID;
            return true;
        }

        /// <summary>
        /// 観測データの点名とコードを点名管理に登録し、その ID を PointID に設定する
        /// </summary>
        public static bool AddToDB_PointName(DataCenter dataCenter, TSRawData tsRawData)
        {
            if (tsRawData == null)
            {
                return false;
            }
            int pointID;
            if (!AddPointName(dataCenter, tsRawData.PointName, tsRawData.PointCode, out pointID))
            {
                return false;
            }
            tsRawData.PointID = pointID;
            return true;
        }

        /// <summary>
        /// DB の行から TS の観測データを作る（点名とコードは点名管理から読みます）
        /// </summary>
        public static TSRawData ConvertToDc(DataCenter dataCenter, DbTSRawData input)
        {
            if (input == null)
            {
                return null;
            }
            TSRawData raw = new TSRawData();
            raw.SetData(input.HA, input.VA, input.SD, input.Ht, input.MsrDate);
            raw.SetPrismConst(input.PrismConst);
            raw.SetTemperature(input.Temperature);
            raw.SetPressure(input.Pressure);
            // PPM may be null in the row; it reads back as 0.0.
            raw.SetPPM(input.PPM ?? 0.0);
            // The stored integers are cast back without a range check, so an unknown value passes
            // through as an undefined enum value.
            raw.SetAccuracy((MeasureAccuracy)input.Accuracy);
            raw.SetTargetType((MeasureTarget)input.TargetType);
            raw.PointType = input.PointType;
            raw.Offset.OffsetType = input.Attributes;
            raw.RawID = input.TSRawID;
            raw.PointID = input.PointID;
            raw.StationID = input.StationID;
            raw.CoordID = input.CoordID;
            // A PointID of 0, or an ID with no name row, leaves the name and code as a new
            // TSRawData has them.
            if (dataCenter != null && dataCenter.DBConnection != null && input.PointID != 0)
            {
                DbPointNameControl pointName = DbPointNameControl.SearchDB(dataCenter.DBConnection, input.PointID);
                if (pointName != null)
                {
                    raw.PointName = pointName.PointName;
                    raw.PointCode = pointName.FCode;
                }
            }
            return raw;
        }

        private static void SetDbTSRawData(TSRawData input, DbTSRawData output)
        {
            output.PointID = input.PointID;
            output.StationID = input.StationID;
            output.SD = input.SlopeDistance;
            output.HA = input.HorizontalAngle;
            output.VA = input.VerticalAngle;
            output.Ht = input.TargetHeight;
            output.PrismConst = input.PrismConst;
            output.Temperature = input.Temperature;
            output.Pressure = input.Pressure;
            output.PPM = input.PPM;
            output.MsrDate = input.TimeStamp;
            output.CoordID = input.CoordID;
            output.Accuracy = (int)input.Accuracy;
            output.TargetType = (int)input.TargetType;
            output.PointType = input.PointType;
            // A null Offset is saved as BASE, so ConvertToDc reads it back as a BASE offset rather
            // than null.
            output.Attributes = (input.Offset == null) ? (int)DbOffset.OffsetTypes.BASE : input.Offset.OffsetType;
        }
        #endregion

        /// <summary>
        /// 点名管理に点名とコードを登録する
        /// </summary>
        private static bool AddPointName(DataCenter dataCenter, string name, string code, out int pointID)
        {
            // On failure pointID is 0, the same value that marks an unregistered point.
            pointID = 0;
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return false;
            }
            DbPointNameControl pointInfo = new DbPointNameControl();
            // A null name or code is stored as an empty string, so reading it back gives empty
            // rather than null.
            pointInfo.PointName = name ?? string.Empty;
            pointInfo.FCode = code ?? string.Empty;
            // Every call adds a new name row without looking for an existing one, so registering
            // the same name and code twice gives two IDs.
            pointInfo.AddToDB(dataCenter.DBConnection);
            pointID = pointInfo.PointID;
            return true;
        }
    }
}
