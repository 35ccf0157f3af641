/*
 * Reads the LAYER table into a dictionary of layers keyed by name. Each record starts with a "0
 * LAYER" marker, read by ReadLayerSignature, and ReadLayerBody takes the name, line type and color
 * from the pairs after it. A layer named "0" is always present afterwards, added if the file omits
 * it.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.BgiManager.DXF
{
	/// <summary>
	/// LAYERテーブル
	/// </summary>
	internal class DxfTableLayer : DxfTableBase
	{
		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DxfTableLayer() : base()
		{
		}

		#endregion


		#region - Property -

		/// <summary>
		/// レイヤー情報を取得します.
		/// </summary>
		public Dictionary<string, DxfLayer> Layers
		{
			get { return _layers; }
		}

		#endregion


		#region - Protected Method -

		/// <summary>
		/// テーブル内のデータを読み取る.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		protected override void ReadAllEntries(DxfReader dr, DxfInfo info)
		{
			// Each Load starts from an empty dictionary, so layers from an earlier load do not
			// remain.
			this._layers.Clear();

			while (this.ReadLayerSignature(dr, info) != null)
			{
				this.ReadLayerBody(dr, info);
			}

			// The table is read before this check, so an explicit layer "0" in the file is kept
			// and only a missing one is added with default settings.
			if (!this._layers.ContainsKey("0"))
			{	// レイヤー「0」は必須。タグが無い時は補う。 //
				DxfLayer layer = new DxfLayer();
				layer.Name = "0";
				this._layers.Add(layer.Name, layer);
			}
		}

		#endregion


		#region - Private Method -

		/// <summary>
		/// レイヤーの開始宣言を読み取ります.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		/// <returns>開始マーク:レイヤー情報の開始,null:終端</returns>
		private DxfPair ReadLayerSignature(DxfReader dr, DxfInfo info)
		{
			// Returns null at ENDTAB. Any other pair must be "0 LAYER", or loading stops with
			// ExpectedLAYER.
			DxfPair p = DxfTableBase.ReadPairInTable(dr);
			if (p != null)
			{
				if (p.Code != 0 || string.Compare(p.Data, "LAYER", true) != 0)
				{
					throw DxfErrorUtility.CreateDxfException(DxfErrorCode.ExpectedLAYER, dr.LineNumber);
				}
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}
			return p;
		}

		/// <summary>
		/// レイヤー情報を読み取ります.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		private void ReadLayerBody(DxfReader dr, DxfInfo info)
		{
			DxfLayer layer = new DxfLayer();
			DxfPair p;
			// The line of the LAYER marker is saved so that a missing name is reported where the
			// record began.
			int signLine = dr.LineNumber;
			// Reads the record's pairs up to the next code-0 pair. Group codes other than 2, 6 and
			// 62 are ignored.
			while ((p = DxfTableBase.ReadPairInTable(dr)) != null && p.Code != 0)
			{
				switch (p.Code)
				{
					case 2:	// レイヤー名 //
						layer.Name = DxfConvertUtility.GetStringValue(p.Data, true, true, dr.LineNumber);
						break;
					case 6:	// 線種 //
						layer.LineStyle = DxfConvertUtility.GetLineStyle(p.Data, dr.LineNumber);
						// A layer must carry a concrete line type. An unknown value or BYLAYER is
						// rejected as InvalidPairValue.
						if (layer.LineStyle == DxfLineStyle.UNKOWN || layer.LineStyle == DxfLineStyle.BYLAYER)
						{
							throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, dr.LineNumber);
						}
						break;
					case 62:	// 色 //
						bool visible;
						// Visibility is returned by the color conversion, so one code 62 pair sets
						// both ColorCode and Visible. UNKOWN and BYLAYER colors are rejected.
						layer.ColorCode = DxfConvertUtility.GetColorCode(p.Data, out visible, dr.LineNumber);
						layer.Visible = visible;
						if (layer.ColorCode == DxfColorCode.UNKOWN || layer.ColorCode == DxfColorCode.BYLAYER)
						{
							throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, dr.LineNumber);
						}
						break;
				}
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}
			// Pushes back the code-0 pair that ends the record, either the next LAYER or ENDTAB,
			// for ReadLayerSignature.
			dr.UnreadPair(p);

			if (string.IsNullOrEmpty(layer.Name))
			{	// 必須パラメータ不足 //
				throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInLayer, signLine);
			}

			// 2度以上宣言されることがないよう、レイヤー情報を必ず上書きする //
			if (_layers.ContainsKey(layer.Name))
			{
				this._layers.Remove(layer.Name);
			}
			this._layers.Add(layer.Name, layer);
		}

		#endregion


		#region - Member variables -

		private Dictionary<string, DxfLayer> _layers = new Dictionary<string, DxfLayer>();

		#endregion
	}
}
