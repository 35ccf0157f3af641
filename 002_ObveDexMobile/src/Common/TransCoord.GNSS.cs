namespace ObveDex.Mobile.Common
{
	public partial class TransCoord
	{
		public partial class KnownCoord
		{
			/// <summary>
			/// 観測点を測った GNSS の観測データ（記帳の座標変換報告で使用）
			/// </summary>
			public GNSSRawData GNSSRawData { get; set; }
		}
	}
}
