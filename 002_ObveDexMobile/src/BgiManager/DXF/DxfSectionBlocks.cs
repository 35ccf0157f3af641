/*
 * Reads the BLOCKS section into a dictionary keyed by block name. Each block is created from its
 * signature and then reads its own body. OptimizeEntities then forwards to every stored block.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.BgiManager.DXF
{
	/// <summary>
	/// BLOCKSセクション
	/// </summary>
	internal class DxfSectionBlocks : DxfSectionBase
	{	// DXFのBLOCKSセクションだけしか対応していない. //

		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DxfSectionBlocks()
			: base()
		{
			this.Blocks = new Dictionary<string, DxfBlock>();
		}
		#endregion
	
		#region - Property -

		/// <summary>
		/// BLOCK情報を取得/設定します.
		/// </summary>
		public Dictionary<string, DxfBlock> Blocks
		{
			get;
			private set;
		}

		#endregion


		#region - Public Method -

		/// <summary>
		/// エンティティ情報を最適化します.
		/// </summary>
		/// <param name="info">情報格納用インスタンス</param>
		public void OptimizeEntities(DxfInfo info)
		{
			foreach (var item in this.Blocks)
			{
				item.Value.OptimizeEntities(info);
			}
		}
		#endregion


		#region - Protected Method -

		/// <summary>
		/// セクション内のデータを読み取る.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		protected override void ReadAllEntries(DxfReader dr, DxfInfo info)
		{
			// Clearing makes a repeated Load replace the earlier contents instead of merging with
			// them.
			this.Blocks.Clear();

			DxfBlock block;
			// The loop ends when DxfBlock.CreateFromFile returns null, which ends the section.
			while ((block = DxfBlock.CreateFromFile(dr, info)) != null)
			{
				block.ReadBody(dr, info);
				// When a name appears twice, the later block replaces the earlier one, so Add
				// never fails on a duplicate key.
				if (this.Blocks.ContainsKey(block.BlockName))
				{
					this.Blocks.Remove(block.BlockName);
				}
				this.Blocks.Add(block.BlockName, block);
			}
		}

		#endregion
	}
}
