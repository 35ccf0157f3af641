/*
 * Wraps a traverse station record and keeps a separate instrument-height object in step with it in
 * both directions. Assigning DbTkStation copies the record's height, offsets and measurement type
 * into InstrumnetHeightData. Assigning InstrumnetHeightData copies its fields back into the
 * record. The other properties read and write the record directly, except BackSightName, which
 * lives only on this object. Clear, which the constructor calls, replaces the record and resets
 * the height data.
 */
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class TsuikaiStation
    {
        private DbTkStation _DbTkStation;
        /// <summary>
        /// DBで使用するもの
        /// </summary>
        internal DbTkStation DbTkStation
        {
            get { return _DbTkStation; }
            set 
            { 
                _DbTkStation = value;
                // Reads back through the property just assigned, so the new record must not be
                // null. The height object is updated in place with the record's height, horizontal
                // and vertical offsets, and measurement type.
                InstrumnetHeightData.SetInstrumentHeight(DbTkStation.Hi, DbTkStation.HiOffsetHorizontal, 
                    DbTkStation.HiOffsetVertical,DbTkStation.HeightMeasurementType=value.HeightMeasurementType);
            } 
        }
        /// <summary>
        /// 機械識別名
        /// </summary>
        public string InstrumentName
        {
            get { return DbTkStation.StationName; }
            set { DbTkStation.StationName = value; }
        }
        /// <summary>
        /// BS識別名
        /// </summary>
        public string BackSightName { get; set; }

        /// <summary>
        /// Initialized here so it already exists when the constructor's Clear runs the DbTkStation
        /// setter and InstrumnetHeightData.Clear.
        /// </summary>
        private InstrumnetHeightData _InstrumnetHeightData=new InstrumnetHeightData();
        /// <summary>
        /// 器械高とその条件
        /// </summary>
        public InstrumnetHeightData InstrumnetHeightData
        {
            get
            {
                return _InstrumnetHeightData;
            }
            set
            {
                _InstrumnetHeightData = value;
                // Copies the new height data into the current record, so a record must already be
                // assigned, which the constructor guarantees.
                DbTkStation.Hi = value.Height;
                DbTkStation.HiOffsetHorizontal = value.OffsetHorizontal;
                DbTkStation.HiOffsetVertical = value.OffsetVertical;
                DbTkStation.HeightMeasurementType = value.HeightMeasurementType;
            }

        }
        /// <summary>
        /// 偏心点観測点の有無
        /// </summary>
        public bool EccentricPnt
        {
            get { return DbTkStation.EccentricPnt; }
            set { DbTkStation.EccentricPnt = value; }
        }

        /// <summary>
        /// 機種名
        /// </summary>
        public string ModelName
        {
            get { return DbTkStation.ModelName; }
            set { DbTkStation.ModelName = value; }
        }

        /// <summary>
        /// 機械番号
        /// </summary>
        public string SerialNO
        {
            get { return DbTkStation.SerialNo; }
            set { DbTkStation.SerialNo = value; }
        }

        /// <summary>
        /// 観測者
        /// </summary>
        public string Observer
        {
            get { return DbTkStation.Observer; }
            set { DbTkStation.Observer = value; }
        }

        /// <summary>
        /// IP番号
        /// </summary>
        public int StationID
        {
            // Read-only. The ID comes only from the record.
            get { return DbTkStation.StationID; }
        }

        /// <summary>
        /// 天気：快晴、曇り、雨など
        /// </summary>
        public WeatherCode WeatherCode
        {
            get { return DbTkStation.WeatherCode; }
            set { DbTkStation.WeatherCode = value; }
        }

        /// <summary>
        /// 風力：弱、中、強
        /// </summary>
        public WindScale WindCode
        {
            // The record stores the wind scale as an int, and it is cast to and from WindScale
            // here.
            get { return (WindScale)DbTkStation.WindScale; }
            set { DbTkStation.WindScale = (int)value; }
        }

        /// <summary>
        /// 気圧
        /// </summary>
        public ObveDex.Mobile.Common.Pressure Pressure
        {
            get { return DbTkStation.Pressure; }
            set { DbTkStation.Pressure = value; }
        }

        /// <summary>
        /// 気温
        /// </summary>
        public ObveDex.Mobile.Common.Temperature Temparature
        {
            get { return DbTkStation.Temperature; }
            set { DbTkStation.Temperature = value; }
        }

        /// <summary>
        /// 光速度補正値[ppm]
        /// </summary>
        public double? PPM
        {
            get { return DbTkStation.PPM; }
            set { DbTkStation.PPM = value; }
        }

        /// <summary>
        /// 気象補正
        /// </summary>
        public bool AtmosphericCorrection
        {
            get { return DbTkStation.AtmosphericCorrection; }
            set { DbTkStation.AtmosphericCorrection = value; }
        }

        /// <summary>
        /// 内部情報をクリアする
        /// </summary>
        public void Clear()
        {
            // The new record is assigned first, which pushes its default heights into the height
            // data. The height data is then cleared explicitly.
            DbTkStation = new DbTkStation();
            BackSightName = string.Empty;
            InstrumnetHeightData.Clear();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TsuikaiStation()
        {
            // Clear sets up the record, back-sight name and height data, so the properties can be
            // used immediately.
            Clear();
        }
    }
}
