/*
 * Reads the ENTITIES section into a flat list. Each entity signature chooses a concrete entity
 * type that reads its own body, and unknown types are skipped. OptimizeEntities later rebuilds the
 * list from each entity's optimized form.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.BgiManager.DXF
{
	/// <summary>
	/// ENTITIESセクション
	/// </summary>
	internal class DxfSectionEntities : DxfSectionBase
	{	// DXFのENTITIESセクションだけしか対応していない. //
		
		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DxfSectionEntities()
			: base()
		{
			this.Entities = new List<DxfEntityBase>();
		}
		#endregion


		#region - Property -

		/// <summary>
		/// エンティティ情報を取得/設定します.
		/// </summary>
		public List<DxfEntityBase> Entities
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
			// Builds a new list and then swaps it in, so any caller still holding the old Entities
			// list keeps the unoptimized items.
			var newEntities = new List<DxfEntityBase>();
			foreach(var item in this.Entities)
			{
				var newEntity = DxfEntityBase.OptimizeEntity(item, info);
				// A null result from OptimizeEntity drops that entity from the section.
				if (newEntity!=null)
				{
					newEntities.Add(newEntity);
				}
			}
			this.Entities = newEntities;
		}
		#endregion


		#region - Protected Method -

		/// <summary>
		/// セクション内のデータを読み取る.
		/// </summary>
		/// <param name="dr">DxfReaderインスタンス</param>
		protected override void ReadAllEntries(DxfReader dr, DxfInfo info)
		{
			this.Entities.Clear();

			DxfPair pair;
			while ((pair = DxfEntityBase.ReadSignature(dr)) != null)
			{
				DxfEntityBase entity = DxfEntityBase.CreateEntity(pair.Data, info);
				if (entity != null)
				{
					// Stores the reader's line number right after the signature was read, for use
					// when reporting errors about this entity.
					entity.LineOfSignature = dr.LineNumber;
					entity.ReadBody(dr, info);
					this.Entities.Add(entity);
				}
				else
				{	// 不明なエンティティはスキップ //
					// CreateEntity returns null for a type it does not handle, so that entity's
					// pairs are read past and not stored.
					DxfEntityBase.SkipEntity(dr);
				}
				info.ProgressPercentage = (int)(((double)dr.Position / (double)dr.Length) * 25);
			}
		}
		#endregion
	}
}
