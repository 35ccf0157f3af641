/*
 * Draws each division point of a BaseStakeoutDivisionLogic on the CAD map with a check icon, lets
 * the user toggle points by tapping them, and returns the checked coordinates. DrawData rebuilds
 * ListMapData with one MapData per non-null StakeoutInfo, linking the drawn point entity, its
 * icon, its coordinate and its list index. A tap reaches OnSetEntitySelected, which finds the
 * MapData holding that entity and flips both its Checked flag and the matching StakeoutInfo's. It
 * then plays a sound and redraws the icon. DrawData must have run first, because CadDraw and
 * ListMapData are filled there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class CogoDivisionPointsSelectMapView : BaseCoordSelectMapView
	{
		/// <summary>
		/// Name of the layer that DrawData recreates on every draw and that OnDeleteLayer removes.
		/// </summary>
		private const string m_LayerName = "SavePointList";

		private BaseStakeoutDivisionLogic Data { get; set; }

		/// <summary>
		/// Initialize runs before Data is set; the base class receives the division logic's
		/// DataCenter.
		/// </summary>
		public CogoDivisionPointsSelectMapView(BaseStakeoutDivisionLogic data) : base(data.DataCenter)
		{
			Initialize();

			this.Data = data;

			ViewTitle = Properties.Resources.MainMenu_Cogo_Division;
			LayoutType = LayoutType.Normal;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewListTop = new List<BaseViewObject>();
			ViewListTopBackColor = Color.Empty;

			ListMapData = new List<StakeoutCoordPointSOSelectMapView.MapData>();
		}

		/// <summary>
		/// Holds one entry per drawn point and is rebuilt by DrawData. The selection handlers
		/// search it to map a CAD entity back to a StakeoutInfo.
		/// </summary>
		private List<StakeoutCoordPointSOSelectMapView.MapData> ListMapData { get; set; }

		public override List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
		{
			return StakeoutCoordPointSOSelectMapView.GetCadEntityFindAll(entList);
		}

		public override void OnIntializeSelectData(CadEntity cadEntity)
		{
			if (ListMapData != null && cadEntity != null) {
				// Icons carry the DataHandle of their point (see SetCheckIcon), so matching on the
				// icon's handle finds the entry for a picked point or icon. Entities with no match
				// fall back to FindAndSetSelectData.
				StakeoutCoordPointSOSelectMapView.MapData data = ListMapData.Find(delegate(StakeoutCoordPointSOSelectMapView.MapData input) {
					return input.CadIconEntity.DataHandle == cadEntity.DataHandle;
				});

				if (data != null) {
					SetSelectData(data.Coord);
				}
				else {
					FindAndSetSelectData(cadEntity);
				}
			}
		}

		/// <summary>
		/// 結線時の処理
		/// </summary>
		/// <param name="cadEntity">結線データ</param>
		/// <returns>true:状態変更した false:なし</returns>
		public override bool OnSetEntitySelected(CadEntity cadEntity)
		{
			if (cadEntity != null) {
				bool ret = false;
				// Only point and icon entities can toggle; any other entity type returns false.
				if (cadEntity.Type == CadEntity.EntityType.Point) {
					CadPointEntity pt = cadEntity as CadPointEntity;
					ret = SelectPointEntity(pt);
				}

				if (cadEntity.Type == CadEntity.EntityType.Icon) {
					CadIconEntity it = cadEntity as CadIconEntity;
					ret = SelectIconEntity(it);
				}

				return ret;
			}

			return false;
		}

		/// <summary>
		/// 結線時の処理 pointEntity
		/// </summary>
		/// <param name="pt">設定したいポイント</param>
		/// <returns>true:状態変更した false:なし</returns>
		private bool SelectPointEntity(Cad.CadPointEntity pt)
		{
			List<StakeoutCoordPointSOSelectMapView.MapData> listMapData = ListMapData;
			return SelectPointEntityMain(
				this.CadDraw,
				pt,
				Data.StakeoutInfos,
				ref listMapData);
		}

		/// <summary>
		/// 結線時の処理 IconEntity
		/// </summary>
		/// <param name="it">設定したいアイコン</param>
		/// <returns>true:状態変更した false:なし</returns>
		private bool SelectIconEntity(Cad.CadIconEntity it)
		{
			List<StakeoutCoordPointSOSelectMapView.MapData> listMapData = ListMapData;
			return SelectPointEntityMain(
				this.CadDraw,
                it,
				Data.StakeoutInfos,
				ref listMapData);
		}

		/// <summary>
		/// ×印の画像アイコンの選択・解除
		/// </summary>
		/// <param name="cadDraw">CAD描画ロジック(外部引用時に使用)</param>
		/// <param name="cadEntity">描画物</param>
		/// <param name="stakeoutInfos">杭打ち情報一覧</param>
		/// <param name="listMapData">描画情報</param>
		/// <returns>true:変更あり false:変更なし</returns>
		private static bool SelectPointEntityMain(
			CadDraw cadDraw,
			CadEntity cadEntity,
			List<StakeoutInfo> stakeoutInfos,
			ref List<StakeoutCoordPointSOSelectMapView.MapData> listMapData)
		{
			for (int index = 0; index < listMapData.Count; index++) {
                StakeoutCoordPointSOSelectMapView.MapData data = Common.Util.Find(listMapData, index);
				// Entities are matched by reference, and the loop stops at the first entry that
				// toggles.
				if (cadEntity == data.CadIconEntity || cadEntity == data.CadPointEntity) {
					if (ChangeListViewItem(stakeoutInfos, data)) {
						Sound.Play(Sound.CommonSound.Pic);
						ReDrawSelectIcon(cadDraw, ref data);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// リストビューのデータを逆に
		/// </summary>
		/// <param name="stakeoutInfos">杭打ち情報</param>
		/// <param name="mapData">マップのデータ</param>
		/// <returns>true:変更あり false:変更なし</returns>
		private static bool ChangeListViewItem(
			List<StakeoutInfo> stakeoutInfos,
			StakeoutCoordPointSOSelectMapView.MapData mapData)
		{
			if (mapData != null) {
                // The lookup uses mapData.Index, the position in stakeoutInfos, not the
                // DataHandle. With infos [A, null, B], A gets handle 1 and index 0, and B gets
                // handle 2 and index 2.
                StakeoutInfo stakeoutInfo = Common.Util.Find(stakeoutInfos, mapData.Index);
                if (stakeoutInfo != null) {
                    // The map entry and the StakeoutInfo get the same new value, so the list view
                    // and the map view agree.
                    mapData.Checked = !mapData.Checked;
                    stakeoutInfo.Checked = mapData.Checked;

                    return true;
                }
			}

			return false;
		}

		/// <summary>
		/// 選択情報をマップに反映
		/// </summary>
		/// <param name="cadDraw">CAD描画データ</param>
		/// <param name="mapData">選択したデータ</param>
		private static void ReDrawSelectIcon(
			CadDraw cadDraw,
			ref StakeoutCoordPointSOSelectMapView.MapData mapData)
		{
			// The previous icon is deleted before the new one is drawn, so the old check image is
			// not left on the map.
			if (mapData.CadIconEntity != null) {
				cadDraw.DeleteIcon(mapData.CadIconEntity);
				mapData.CadIconEntity = null;
			}

			DrawableType checkIcon =
				mapData.Checked ? DrawableType.Icon_SelectCheckOn : DrawableType.Icon_SelectCheckOff;

			SetCheckIcon(cadDraw, checkIcon, ref mapData);
		}

		/// <summary>
		/// 選択状態を解除のアイコンを設定する
		/// </summary>
		/// <param name="cadDraw">画像データ描画用</param>
		/// <param name="checkIcon">画像の種類</param>
        /// <param name="mapData">対象の地図情報</param>
		private static void SetCheckIcon(
			CadDraw cadDraw,
			DrawableType checkIcon,
			ref StakeoutCoordPointSOSelectMapView.MapData mapData)
		{
			Size iconSize = new Size(30, 30);
			mapData.CadIconEntity = cadDraw.DrawIcon(checkIcon, mapData.Coord, iconSize);

			if (mapData.CadPointEntity != null) {
				// Copying the point's DataHandle onto the icon lets OnIntializeSelectData find
				// this entry from an icon pick. The handle numbering starts at 1 in DrawData.
				mapData.CadIconEntity.DataHandle = mapData.CadPointEntity.DataHandle;
			}
		}

		/// <summary>
		/// LIST表示用データに変換
		/// </summary>
		/// <param name="entList">CADデータ</param>
		/// <returns>LIST表示用データ</returns>
		public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> entList)
		{
			if (entList != null) {
				// Icon entities are converted first, and point entities are appended after them in
				// the same list.
				List<SelectItemData> retList = new List<SelectItemData>();
				StakeoutCoordPointSOSelectMapView.ConvertToSelectItemDatas(
					entList.FindAll(delegate(CadEntity input) {
						return input.Type == CadEntity.EntityType.Icon;
					}),
					ListMapData,
					ref retList);
				StakeoutCoordPointSOSelectMapView.ConvertToSelectItemDatas(
					entList.FindAll(delegate(CadEntity input) {
						return input.Type == CadEntity.EntityType.Point;
					}),
					ListMapData,
					ref retList);

				return retList;
			}

			return null;
		}

		/// <summary>
		/// 杭打ち座標の逆計算座標情報
		/// </summary>
		/// <returns>逆計算座標情報</returns>
		public List<SurveyCoordinate> DoWork()
		{
			List<SurveyCoordinate> retList = null;

			BaseStakeoutDivisionLogic divData = this.Data;
			if (divData != null && divData.StakeoutInfos != null) {
				//チェックの部分のみを保存
				foreach (StakeoutInfo p in divData.StakeoutInfos) {
					// Follows the same rule as the list view. No infos or an empty list gives
					// null, none checked gives an empty list, and otherwise the checked
					// TargetCoordinates are returned in list order.
					if (retList == null) {
						retList = new List<SurveyCoordinate>();
					}

					if (p.Checked == true) {
						retList.Add(p.TargetCoordinate);
					}
				}
			}

			return retList;
		}

		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="cadControl">CadControlデータ</param>
		public override void OnCadControlDrawBase(CadControl cadControl)
		{
			try {
				base.OnCadControlDrawBase(cadControl);
				DrawData(cadControl);
			}
			catch (Exception ex) {
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="cadControl">CadControlデータ</param>
		private void DrawData(CadControl cadControl)
		{
			if (Data.StakeoutInfos != null && cadControl != null && ListMapData != null) {
				// Each draw starts from an empty ListMapData and a freshly created layer, so
				// repeated draws do not pile up entries or entities.
				ListMapData.Clear();

				this.CadDraw = new CadDraw(cadControl);
				this.CadDraw.DeleteLayer(m_LayerName);
				this.CadDraw.CreateLayer(m_LayerName);

				List<StakeoutInfo> dataList = Data.StakeoutInfos;
				int maxCount = dataList.Count;

				//アイコンにくっつけたエンティティのデータ 
				//1 から指定(0は指定できないようだ)
				int tmpNo = 1;

				List<Coordinate> coordList;

				for (int index = 0; index < maxCount; index++) {
                    StakeoutInfo data = Common.Util.Find(dataList, index);

                    if (data != null) {
						StakeoutCoordPointSOSelectMapView.MapData mapData = new StakeoutCoordPointSOSelectMapView.MapData();

						mapData.CadPointEntity = this.CadDraw.DrawPoint(
							data.TargetCoordinate,
							AppResources.GetImage(DrawableType.PointYellow));
						// tmpNo counts only non-null infos, so it can differ from index. Selection
						// lookup relies on this handle, while ChangeListViewItem relies on Index.
						mapData.CadPointEntity.DataHandle = tmpNo;

						//アイコン表示部分は別で使用
						this.CadDraw.DrawPoint(
							data.TargetCoordinate,
							AppResources.GetImage(DrawableType.Icon_CoordCalc));

						mapData.Coord = data.TargetCoordinate;
						// The handle number is also stored as the coordinate's CoordID.
						mapData.Coord.CoordID = tmpNo;
						mapData.Index = index;
						mapData.Checked = data.Checked;

						// No icon exists yet, so ReDrawSelectIcon only draws one, CheckOn or
						// CheckOff, according to the stored Checked flag.
						ReDrawSelectIcon(this.CadDraw, ref mapData);

						ListMapData.Add(mapData);

						tmpNo++;
					}
				}

				coordList = new List<Coordinate>();
				//マップの表示範囲を設定
				foreach (StakeoutInfo dData in dataList) {
					coordList.Add(dData.TargetCoordinate.Coordinate);
				}
				// The view is zoomed to fit every target coordinate in the list.
				this.CadDraw.ZoomWindow(coordList);
			}
		}

		/// <summary>
		/// 画面遷移先のレイヤー削除
		/// </summary>
		/// <param name="cadControl">CadControlデータ</param>
		public override void OnDeleteLayer(CadControl cadControl)
		{
			try {
				base.OnDeleteLayer(cadControl);
				// CadDraw is the one created by the last DrawData. Failures are shown through
				// MesBox instead of propagating.
				this.CadDraw.DeleteLayer(m_LayerName);
			}
			catch (Exception ex) {
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// Drawにデータの取得を行う(インターフェイス)
		/// </summary>
		/// <param name="data">logic用データ</param>
		/// <param name="viewList">リストのデータ</param>
		/// <param name="index">対象のデータのインデックス</param>
		/// <returns>true:取得成功 false:取得失敗</returns>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			// Always reports that no data was obtained.
			return false;
		}

		/// <summary>
		/// CAD/MAPで選択されたものを取得する
		/// </summary>
		/// <param name="me">マウスイベント</param>
		/// <param name="func">呼び出し先の関数</param>
		/// <param name="entList">取得位置(単数複数あり)</param>
		public override void OnCadControlEntitySelected(
			List<Cad.CadEntity> entList,
			MouseEventArgs me,
			EventHandler func)
		{
		}

		/// <summary>
		/// OKボタンの押下可否
		/// </summary>
		public bool IsOKEnabled {
			get {
				// OK is allowed once at least one info is checked.
				if (Data != null && Data.StakeoutInfos != null) {
					return Data.StakeoutInfos.Exists(delegate(StakeoutInfo input) {
						return input.Checked;
					});
				}

				return false;
			}
		}
	}
}
