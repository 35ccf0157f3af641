using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// トラバースで使用する測定計算後の結果情報を保持するクラス.
	/// </summary>
	public class TraverseResultData
	{
		/// <summary>
		/// コンストラクタ.<br />
		/// 初期化処理を行う.
		/// </summary>
		public TraverseResultData()
		{
			Clear();
		}

		/// <summary>設定データ：ポイント種類</summary>
		public DBManager.TkSurveyType TkSurveyType { get; set; }

		/// <summary>結果データ：　倍角差</summary>
		public int? Baikakusa { get; set; }

		/// <summary>結果データ：　観測差</summary>
		public int? Kansokusa { get; set; }

		/// <summary>結果データ：　高度角差</summary>
		public int? KoudoJosusa { get; set; }

		/// <summary>結果データ：　セット間較差</summary>
		public int? SetkanKakusa { get; set; }

		/// <summary>結果データ：　水平角観測差</summary>
		public int? Hkakusa { get; set; }


		/// <summary>限界値：　倍角差</summary>
		public int? LimitBaikakusa { get; set; }

		/// <summary>限界値：　観測差</summary>
		public int? LimitKansokusa { get; set; }

		/// <summary>限界値：　高度角差</summary>
		public int? LimitKoudoJosusa { get; set; }

		/// <summary>限界値：　セット間較差</summary>
		public int? LimitSetkanKakusa { get; set; }

		/// <summary>限界値：　水平角観測差</summary>
		public int? LimitHkakusa { get; set; }

		/// <summary>結果データ：　倍角差</summary>
		public bool OverBaikakusa { get; set; }

		/// <summary>結果データ：　観測差</summary>
		public bool OverKansokusa { get; set; }

		/// <summary>結果データ：　高度角差</summary>
		public bool OverKoudoJosusa { get; set; }

		/// <summary>結果データ：　セット間較差</summary>
		public bool OverSetkanKakusa { get; set; }

		/// <summary>結果データ：　水平角観測差</summary>
		public bool OverHkakusa { get; set; }

		/// <summary>
		/// Returns true when any of the five Over flags is set. A result whose flags were never set
		/// counts as not needing a remeasure.
		/// </summary>
		public bool IsReMeasure()
		{
			// A limit that is null never sets its flag, so an unset limit can never trigger a
			// remeasure.
			if (!OverBaikakusa && !OverKansokusa && !OverKoudoJosusa && !OverSetkanKakusa && !OverHkakusa)
			{
				// 限界値を超えた項目が無い場合
				return false;
			}

			// 限界値を超えた項目がある場合
			return true;
		}

		/// <summary>
		/// クリアー処理.
		/// </summary>
		public void Clear()
		{
			// Resets all results and limits to null and all flags to false. Clear is the only
			// place the flags are lowered.
			TkSurveyType = DBManager.TkSurveyType.Traverse;
			Baikakusa = null;
			Kansokusa = null;
			KoudoJosusa = null;
			SetkanKakusa = null;
			Hkakusa = null;
			LimitBaikakusa = null;
			LimitKansokusa = null;
			LimitKoudoJosusa = null;
			LimitSetkanKakusa = null;
			LimitHkakusa = null;
			OverBaikakusa = false;
			OverKansokusa = false;
			OverKoudoJosusa = false;
			OverSetkanKakusa = false;
			OverHkakusa = false;
		}
	}
}
