/*
 * Parses one DXF section from the DxfReader pair stream. ReadSectionSignature consumes the "0
 * SECTION" marker and returns the name pair that follows it, or null at "0 EOF". The caller then
 * runs Load on a subclass or calls the static Skip. Both drain the section's pairs through
 * ReadPairInSection and finally consume the ENDSEC marker that it pushed back.
 */
namespace ObveDex.Mobile.BgiManager.DXF
{
	/// <summary>
	/// DXFファイルのセクション
	/// </summary>
	internal abstract class DxfSectionBase
	{
		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DxfSectionBase()
		{
		}

		#endregion


		#region - Protected Method -

		/// <summary>
		/// セクション内のデータを読み取る抽象メソッド.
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
		/// セクションの開始宣言を読み取ります.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <returns>成功時:セクション名を保持した一対,終端時:null</returns>
		public static DxfPair ReadSectionSignature(DxfReader dr)
		{
			// A null pair means the data ran out before the "0 EOF" marker, which is treated as an
			// error rather than a normal end.
			DxfPair p = dr.ReadPair();
			if (p == null)
			{	// ファイルの終了 //
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingEOF, dr.LineNumber);
			}
			else if (p.Code == 0 && string.Compare(p.Data, "EOF", true) == 0)
			{	// ファイルの終端 //
				return null;
			}
			else if (p.Code != 0 || string.Compare(p.Data, "SECTION", true) != 0)
			{
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.ExpectedSECTION, dr.LineNumber);
			}

			// The name is read through ReadPairInSection, so an immediate ENDSEC gives null and is
			// reported as MissingSectionName.
			p = DxfSectionBase.ReadPairInSection(dr);
			if (p == null || p.Code != 2)
			{
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingSectionName, dr.LineNumber);
			}
			return p;
		}

		#endregion


		#region - Public Method -

		/// <summary>
		/// セクションを読み取ります.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <param name="info">情報の格納先インスタンス</param>
		public void Load(DxfReader dr, DxfInfo info)
		{
			this.ReadAllEntries(dr, info);

			while (DxfSectionBase.ReadPairInSection(dr) != null)
			{
				// Progress is position over length times 25, truncated: position 500 of length
				// 2000 gives 6.
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}

			// Consumes the ENDSEC pair that ReadPairInSection pushed back, which leaves the reader
			// at the next section signature.
			dr.ReadPair();
		}

		/// <summary>
		/// セクションをスキップします.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <param name="info">情報の格納先インスタンス</param>
		public static void Skip(DxfReader dr, DxfInfo info)
		{
			while (DxfSectionBase.ReadPairInSection(dr) != null)
			{
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}

			dr.ReadPair();
		}

		/// <summary>
		/// セクション内の一対データを取得します.
		/// </summary>
		/// <remarks>
		/// 一対の中身が空だった場合はnullを返します.
		/// </remarks>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <returns>成功時:一対.終端時:null</returns>
		public static DxfPair ReadPairInSection(DxfReader dr)
		{
			DxfPair p = dr.ReadPair();

			// Reaching the end of data, another SECTION or EOF before ENDSEC means the section was
			// never closed.
			if (p == null
				|| (p.Code == 0 && string.Compare(p.Data, "SECTION", true) == 0)
				|| (p.Code == 0 && string.Compare(p.Data, "EOF", true) == 0))
			{	// 終端判定 //
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingENDSEC, dr.LineNumber);
			}

			if (p.Code == 0 && string.Compare(p.Data, "ENDSEC", true) == 0)
			{	// セクションの終端 //
				// ENDSEC is pushed back, not consumed, so every later call returns null until Load
				// or Skip reads it off.
				dr.UnreadPair(p);
				p = null;
			}

			return p;
		}

		#endregion
	}
}
