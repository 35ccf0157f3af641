using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// トラバースで使用する観測点情報を保持するクラス.
	/// </summary>
	public class TraversePointItemData
	{
		/// <summary>
		/// コンストラクタ.<br />
		/// 初期化処理を行う.
		/// </summary>
		public TraversePointItemData()
		{
			// A new item has no measurement: both ids are 0, every angle and distance is empty,
			// and both results are null.
			Clear();
		}

		/// <summary>２視準目入力判定</summary>
		public bool InputSD { get; set; }

		/// <summary>１視準目入力判定</summary>
		public bool InputVA { get; set; }

		/// <summary>1視準目　測定値クリアのキー値</summary>
		public int RawDataIdR { get; set; }

		/// <summary>1視準目　観測データ：　水平角</summary>
		public Angle HAngleR { get; set; }

		/// <summary>1視準目　観測データ：　鉛直角</summary>
		public Angle VAngleR { get; set; }

		/// <summary>1視準目　観測データ：　斜距離１</summary>
		public Distance SDistance1R { get; set; }

		/// <summary>1視準目　観測データ：　斜距離２</summary>
		public Distance SDistance2R { get; set; }

		/// <summary>2視準目　測定値クリアのキー値</summary>
		public int RawDataIdL { get; set; }

		/// <summary>2視準目　観測データ：　水平角</summary>
		public Angle HAngleL { get; set; }

		/// <summary>2視準目　観測データ：　鉛直角</summary>
		public Angle VAngleL { get; set; }

		/// <summary>2視準目　観測データ：　斜距離１</summary>
		public Distance SDistance1L { get; set; }

		/// <summary>2視準目　観測データ：　斜距離２</summary>
		public Distance SDistance2L { get; set; }

		/// <summary>結果データ：　倍角差</summary>
		public int? HaBaikak { get; set; }

		/// <summary>結果データ：　観測差</summary>
		public int? HaKakusa { get; set; }

		/// <summary>
		/// クリアー処理.
		/// </summary>
		public void Clear()
		{
			InputSD = false;
			InputVA = false;
			RawDataIdR = 0;
			HAngleR = Angle.DataEmpty;
			VAngleR = Angle.DataEmpty;
			SDistance1R = Distance.DataEmpty;
			SDistance2R = Distance.DataEmpty;
			RawDataIdL = 0;
			HAngleL = Angle.DataEmpty;
			VAngleL = Angle.DataEmpty;
			SDistance1L = Distance.DataEmpty;
			SDistance2L = Distance.DataEmpty;
			HaBaikak = null;
			HaKakusa = null;
		}

		/// <summary>
		/// データコピー
		/// </summary>
		/// <param name="input">コピー元</param>
		public void Copy(TraversePointItemData input)
		{
			// Copies every field one by one. input must not be null.
			InputSD = input.InputSD;
			InputVA = input.InputVA;
			RawDataIdR = input.RawDataIdR;
			HAngleR = input.HAngleR;
			VAngleR = input.VAngleR;
			SDistance1R = input.SDistance1R;
			SDistance2R = input.SDistance2R;
			RawDataIdL = input.RawDataIdL;
			HAngleL = input.HAngleL;
			VAngleL = input.VAngleL;
			SDistance1L = input.SDistance1L;
			SDistance2L = input.SDistance2L;
			HaBaikak = input.HaBaikak;
			HaKakusa = input.HaKakusa;
		}
	}
}
