using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public abstract class BaseReferncePositionData
	{
		public enum DefSelectWayCoord
		{
			/// <summary>
			/// DB 
			/// </summary>
			SelectFromDB,
			Select = SelectFromDB,
			/// <summary>
			/// 座標データ 
			/// </summary>
			Survey,
			CenterReferencePoint,
			Coordinate,
			KeyIn,
			Marker,
			NO,
			NoConvert,
			Wgs84,
			NEZ = Survey,
			XY = SelectFromDB,
		}

		/// <summary>
		/// 座標計測方法
		/// </summary>
		private DefSelectWayCoord m_SelectWayCoord = DefSelectWayCoord.Survey;

		/// <summary>
		/// 座標情報
		/// </summary>
		public SurveyCoordinate CoordPT
		{
			get;
			set;
		}

		/// <summary>
		/// 生データ情報
		/// </summary>
		public BaseRawData RawDataPT
		{
			get;
			set;
		}

		/// <summary>
		/// 座標取得方法を取得、設定する
		/// </summary>
		public virtual DefSelectWayCoord SelectWayCoord
		{
			get
			{
				return m_SelectWayCoord;
			}
			// Changing how the coordinate is obtained always clears the stored coordinate and raw
			// data, even if the value is unchanged.
			set
			{
				m_SelectWayCoord = value;
				this.Clear();
			}
		}

		/// <summary>
		/// 基準位置
		/// </summary>
		public ReferencePositionType ReferencePositionType
		{
			get;
			set;
		}

		/// <summary>
		/// データセンター
		/// </summary>
		public DataCenter DataCenter
		{
			get;
			set;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected BaseReferncePositionData()
		{
		}

		/// <summary>
		/// クリアー
		/// </summary>
		public abstract void Clear();
	}
}
