namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 角度（度分秒）の分解能。観測角をこの刻みに揃えて計算します。
	/// </summary>
	public enum DMSResolutionMode
	{
		/// <summary>0.1秒</summary>
		Sec01,
		/// <summary>1秒</summary>
		Sec1,
		/// <summary>5秒</summary>
		Sec5,
		/// <summary>10秒</summary>
		Sec10,
	}
}
