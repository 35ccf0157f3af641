/*
 * Walks the TABLES section one table at a time. LAYER tables are loaded into a single
 * DxfTableLayer, and every other table is skipped. Layers exposes that table's dictionary
 * directly.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.BgiManager.DXF
{
	/// <summary>
	/// TABLESセクション
	/// </summary>
	internal class DxfSectionTables : DxfSectionBase
	{	// LAYER以外のテーブルは読み取りません. //

		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DxfSectionTables()
		{
		}
		#endregion


		#region - Property -

		/// <summary>
		/// レイヤー情報を取得します.
		/// </summary>
		public Dictionary<string, DxfLayer> Layers
		{
			get { return _layerTable.Layers; }
		}

		#endregion


		#region - Protected Method -

		/// <summary>
		/// セクション内のデータを読み取る
		/// </summary>
		/// <param name="dr">DxfReader</param>
		protected override void ReadAllEntries(DxfReader dr, DxfInfo info)
		{
			DxfPair pair;
			while ((pair = DxfTableBase.ReadTableSignature(dr)) != null)
			{
				// The table name is matched without regard to case. Because each Load clears the
				// layer dictionary, a second LAYER table replaces the first.
				if (pair.Data.ToUpper() == "LAYER")
				{
					_layerTable.Load(dr, info);
				}
				else
				{
					DxfTableBase.Skip(dr, info);
				}
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}
		}

		#endregion

		/// <summary>
		/// Created with the instance, so Layers returns an empty dictionary before any LAYER table
		/// has been read.
		/// </summary>
		private DxfTableLayer _layerTable = new DxfTableLayer();
	}
}
