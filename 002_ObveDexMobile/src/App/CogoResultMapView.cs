/*
 * Map view for coordinate calculation results. Drawing and layer removal are handed to
 * CogoCaddraw. For selection, only named point entities are offered, each given the icon that
 * shares its negative data handle. A picked point is turned into a SurveyCoordinate whose CoordID
 * is the entity's handle.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 結果表示画面（地図）　制御クラス。
	/// </summary>
	public class CogoResultMapView : BaseCoordSelectMapView
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="dataCenter"></param>
		public CogoResultMapView(DataCenter dataCenter, BaseLogicData data)
			: base(dataCenter)
		{
		}

		/// <summary>
		/// 現場データを描画する
		/// </summary>
		/// <param name="cadControl">地図表示するＣＡＤコントロール</param>
		public void DrawMap(CadControl cadControl, CogoLogic cogoLogic, CogoAllLogic allData)
		{
			// 計算結果を描画
			CogoCaddraw.DrawMap(cadControl, cogoLogic, allData);
		}

		/// <summary>
		/// ＣＡＤコントロールの情報を変更前に呼ばれるイベントハンドラ
		/// </summary>
		/// <param name="cadControl">ＣＡＤコントロール</param>
		public override void OnDeleteLayer(CadControl cadControl)
		{
			try
			{
				// The base class removes its layers first, then the calculation layer is removed;
				// any exception is shown to the user instead of being passed on.
				base.OnDeleteLayer(cadControl);
				CogoCaddraw.DeleteLayer(cadControl);
			}
			catch (Exception exception)
			{
				MesBox.ShowUnexpected(exception);
			}
		}
		public override List<SelectItemData> OptionMenuDatas
		{
			// This view offers no option menu entries.
			get{ return null; }
		}

		public override List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
		{
			List<CadEntity> findNameList = new List<CadEntity>();

			if (entList != null)
			{
				List<CadEntity> pointList = entList.FindAll((CadEntity input) => input.Type == CadEntity.EntityType.Point);
				if (pointList != null)
				{
					foreach (CadEntity item in pointList)
					{
						// Every Point-type entity is cast to CadPointEntity, and those with an
						// empty or null name are left out of the selection.
						if (!string.IsNullOrEmpty(((CadPointEntity)item).Name))
						{
							findNameList.Add(item);
						}
					}
				}

				// 名前がある場合は、対応するアイコンを関連付ける
				if (findNameList != null)
				{
					foreach (CadEntity item in findNameList)
					{
						CadPointEntity point = item as CadPointEntity;
						if (point.Symbol == null)
						{
							// An icon is attached only to a point that has no symbol yet, and only
							// from an icon with the same data handle where that handle is
							// negative.
							CadEntity pointIcon = entList.Find
								((CadEntity input) => input.Type == CadEntity.EntityType.Icon && input.DataHandle == item.DataHandle && input.DataHandle < 0);
							if (pointIcon != null)
							{
								CadIconEntity icon = pointIcon as CadIconEntity;
								point.Symbol = icon.Icon;
							}
						}
					}
				}
			}

			return findNameList;
		}

		protected override bool OnFindCoord(CadPointEntity pt, ref SurveyCoordinate coordinate)
		{
			if (pt != null)
			{
				// The result is copied into the caller's existing object, and the entity's
				// DataHandle becomes its CoordID.
				coordinate.Copy(new SurveyCoordinate(pt.Location.N, pt.Location.E, pt.Location.Z, pt.Name));
				coordinate.CoordID = pt.DataHandle;
				return true;
			}
			return false;
		}
	}
}
