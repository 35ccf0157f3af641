/*
 * Reads three HEADER variables: ACADVER, ANGDIR and AUNITS. FindNextVariable steps to each "$"
 * variable name, and the matching reader takes the single value pair after it. Any value that is
 * missing or has the wrong group code leaves the default from SetDefault in place.
 */
using System;

namespace ObveDex.Mobile.BgiManager.DXF
{
	/// <summary>
	/// HEADERセクション
	/// </summary>
	internal class DxfSectionHeader : DxfSectionBase
	{
		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DxfSectionHeader()
			: base()
		{
			this.SetDefault();
		}
		#endregion


		#region - Property -

		/// <summary>
		/// DXFのバージョン情報を取得します.
		/// </summary>
		public string AutoCadVersion
		{
			get;
			private set;
		}
		
		/// <summary>
		/// 計測方向
		/// </summary>
		/// <remarks>
		/// true:反時計回り false:時計回り
		/// </remarks>
		public bool AngleCCW
		{
			get;
			private set;
		}

		/// <summary>
		/// 角度単位
		/// </summary>
		public DxfAngleUnit AngleUnit
		{
			get;
			private set;
		}
		#endregion


		#region - Protected Method -

		/// <summary>
		/// セクション内のデータを読み取る.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		protected override void ReadAllEntries(DxfReader dr, DxfInfo info)
		{
			// Resetting to the defaults first means a header without these variables still gives
			// known values.
			this.SetDefault();

			DxfPair pair;
			while ((pair = this.FindNextVariable(dr)) != null)
			{
				// Drops the leading "$" and upper-cases the rest, so "$acadver" matches "ACADVER".
				// Other variable names are ignored, and their value pairs are passed over by the
				// next FindNextVariable call.
				switch (pair.Data.Substring(1).ToUpper())
				{
					case "ACADVER":
						this.ReadAutoCadVersion(dr);
						break;
					case "ANGDIR":
						this.ReadAngleDirection(dr);
						break;
					case "AUNITS":
						this.ReadAngleUnit(dr);
						break;
				}

				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}

		}
		#endregion


		#region - Private Method -

		/// <summary>
		/// デフォルト値を設定する.
		/// </summary>		
		private void SetDefault()
		{
			this.AutoCadVersion = "";
			this.AngleUnit = DxfAngleUnit.Deg;
			this.AngleCCW = false;
		}

		/// <summary>
		/// 次のヘッダ情報を探し出し返す。
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス。</param>
		/// <returns>代入変数</returns>
		private DxfPair FindNextVariable(DxfReader dr)
		{
			DxfPair p;
			while ((p = DxfSectionBase.ReadPairInSection(dr)) != null)
			{
				// Only a code 9 pair whose text is "$" plus at least one more character counts as
				// a variable name. All other pairs are skipped.
				if (p.Code == 9 && p.Data.Length > 1 && p.Data[0] == '$')
				{
					break;
				}
			}
			return p;
		}

		/// <summary>
		/// 値を読み込みます.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <returns>値:成功時,null:変数の終端</returns>
		private DxfPair ReadValue(DxfReader dr)
		{
			DxfPair p = DxfSectionBase.ReadPairInSection(dr);
			// A code 9 pair here is the next variable's name, so the current variable has no
			// value. The pair is pushed back for FindNextVariable.
			if (p != null && p.Code == 9)
			{	// 変数の終端 //
				dr.UnreadPair(p);
				p = null;
			}

			return p;
		}

		/// <summary>
		/// AutoCADのバージョンを読み込みます.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		private void ReadAutoCadVersion(DxfReader dr)
		{
			DxfPair pair = this.ReadValue(dr);
			if (pair != null && pair.Code == 1)
			{
				this.AutoCadVersion = pair.Data;
			}
		}

		/// <summary>
		/// 計測方向を読み込みます.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		private void ReadAngleDirection(DxfReader dr)
		{
			DxfPair pair = this.ReadValue(dr);
			if (pair != null && pair.Code == 70)
			{
				int value = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
				// ANGDIR 0 sets AngleCCW to true. Any other integer sets it to false.
				this.AngleCCW = (value == 0) ? true : false;
			}
		}

		/// <summary>
		/// 角度単位を読み込みます.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		private void ReadAngleUnit(DxfReader dr)
		{
			DxfPair pair = this.ReadValue(dr);
			if (pair != null && pair.Code == 70)
			{
				// Values 0 to 3 map to Deg, DMS, Gon and Rad. Any other integer leaves AngleUnit
				// unchanged.
				switch (DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber))
				{
					case 0: this.AngleUnit = DxfAngleUnit.Deg; break;
					case 1: this.AngleUnit = DxfAngleUnit.DMS; break;
					case 2: this.AngleUnit = DxfAngleUnit.Gon; break;
					case 3: this.AngleUnit = DxfAngleUnit.Rad; break;
				}
			}
		}
		#endregion
	}
}
