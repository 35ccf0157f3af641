/*
 * Base for reading one DXF table inside the TABLES section. ReadTableSignature consumes "0 TABLE"
 * and its header pairs and returns the name pair. Load, or the static Skip, then lets a subclass
 * read the entries, drains the pairs up to ENDTAB, and steps past the ENDTAB record. Both
 * ReadPairInTable and SkipENDTAB leave the stopping code-0 pair pushed back for the next reader.
 */
namespace ObveDex.Mobile.BgiManager.DXF
{
	/// <summary>
	/// DXFファイルのテーブル
	/// </summary>
	internal abstract class DxfTableBase
	{	
		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DxfTableBase()
		{
		}

		#endregion


		#region - Protected Method -

		/// <summary>
		/// テーブル内のデータを読み込むメソッド.
		/// </summary>
		/// <remarks>
		/// 継承先で実装してください.
		/// </remarks>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <param name="info">情報の格納先インスタンス</param>
		protected abstract void ReadAllEntries(DxfReader dr, DxfInfo info);

		#endregion


		#region - Public Static Method -

		/// <summary>
		/// テーブルの開始宣言を読み取ります.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <returns>テーブル名:テーブルの開始,null:終端</returns>
		public static DxfPair ReadTableSignature(DxfReader dr)
		{
			// テーブル名の宣言を先に進める //
			DxfPair signature = null;
			// Returns null when ReadPairInSection reaches ENDSEC, so there are no more tables.
			DxfPair p = DxfSectionBase.ReadPairInSection(dr);
			if (p == null)
			{	// 終端 //
				return null;
			}
			else if (p.Code != 0 || string.Compare(p.Data, "TABLE", true) != 0)
			{
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.ExpectedTABLE, dr.LineNumber);
			}

			// 宣言の名前まで先に進める //
			int line = dr.LineNumber;
			// Scans header pairs up to the next code-0 pair and keeps the last code 2 pair as the
			// table name.
			while ((p = DxfTableBase.ReadPairInTable(dr)) != null && p.Code != 0)
			{
				if (p.Code == 2)
				{	// テーブル名の宣言 //
					signature = p;
				}
			}
			// Pushes back the code-0 pair that ended the header, so the entry reader starts on it.
			dr.UnreadPair(p);

			if (signature == null || signature.Data.Length == 0)
			{
				// The error points to the line of the TABLE marker, captured before the scan, not
				// to where the scan stopped.
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingTableType, line);
			}
			return signature;
		}

		#endregion


		#region - Public Method -

		/// <summary>
		/// テーブルを読み込みます.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <param name="info">情報の格納先インスタンス</param>
		public void Load(DxfReader dr, DxfInfo info)
		{
			this.ReadAllEntries(dr, info);

			while (DxfTableBase.ReadPairInTable(dr) != null)
			{
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}

			// ReadAllEntries may stop early, so the loop above drains to ENDTAB before the ENDTAB
			// record is skipped.
			DxfTableBase.SkipENDTAB(dr);
		}

		/// <summary>
		/// テーブルをスキップします.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <param name="info">情報の格納先インスタンス</param>
		public static void Skip(DxfReader dr, DxfInfo info)
		{
			while (DxfTableBase.ReadPairInTable(dr) != null)
			{
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}

			DxfTableBase.SkipENDTAB(dr);
		}

		/// <summary>
		/// ENDTABが来るまで読み飛ばす
		/// </summary>
		/// <param name="dr"></param>
		private static void SkipENDTAB(DxfReader dr)
		{
			// The first read takes the ENDTAB pair that ReadPairInTable pushed back. The loop then
			// skips that record's remaining pairs up to the next code-0 pair.
			DxfPair p = DxfSectionBase.ReadPairInSection(dr);
			while ((p = DxfSectionBase.ReadPairInSection(dr)) != null && p.Code != 0);
			// Leaves the next code-0 pair, usually TABLE or ENDSEC, for ReadTableSignature.
			dr.UnreadPair(p);
		}

		/// <summary>
		/// テーブル内の一対データを取得します.
		/// </summary>
		/// <remarks>
		/// 一対の中身が空だった場合はnullを返します.
		/// </remarks>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <returns>成功時:一対.終端時:null</returns>
		public static DxfPair ReadPairInTable(DxfReader dr)
		{
			DxfPair p = dr.ReadPair();
			// TABLE, SECTION or EOF appearing before ENDTAB, or the end of data, means the table
			// was never closed.
			if (p == null
				|| (p.Code == 0 && string.Compare(p.Data, "TABLE", true) == 0)
				|| (p.Code == 0 && string.Compare(p.Data, "SECTION", true) == 0)
				|| (p.Code == 0 && string.Compare(p.Data, "EOF", true) == 0))
			{	// 終端判定 //
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingENDTAB, dr.LineNumber);
			}

			if (p.Code == 0 && string.Compare(p.Data, "ENDTAB", true) == 0)
			{	// テーブルの終端 //
				// ENDTAB is pushed back, so later calls keep returning null until SkipENDTAB
				// consumes it.
				dr.UnreadPair(p);
				p = null;
			}

			return p;
		}

		#endregion
	}
}
