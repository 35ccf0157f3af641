/*
 * Draws a corner stakeout calculation on the CAD view and maps taps on it back to StakeoutInfo
 * selections. OnCadControlDrawBase passes a RoadCadControl to DrawStakeoutLayout. That method
 * rebuilds one named layer with the corner points, guide lines, blue connectors between
 * consecutive stakeout points, and a point plus a status icon for each stakeout point. Each
 * stakeout point and its icon carry their list index in DataHandle. OnSetEntitySelected and
 * OnConvertToSelectItemDatas read that index through FindIndex to find the picked item in
 * Data.StakeoutInfos, and OnDeleteLayer removes the same layer.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using CadControl = ObveDex.Mobile.Cad.CadControl;
using CadEntity = ObveDex.Mobile.Cad.CadEntity;
using CadPointEntity = ObveDex.Mobile.Cad.CadPointEntity;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 逆打ち計算での点選択
    /// [座標選択] > [図面表示]
    /// </summary>
    public class StakeoutCornerPointSelectMapView : BaseCoordSelectMapView
    {
        /// <summary>
        /// 図面表示画面の、選択点レイヤー名。
        /// </summary>
        private const string m_LayerName = "StakeoutCorner";

        /// <summary>
        /// 図面表示画面で選択された点
        /// </summary>
        public StakeoutInfo StakeoutInfo { get; private set; }

        /// <summary>
        /// 逆打ち計算。
        /// </summary>
        private StakeoutCornerLogic Data { get; set; }
        /// <summary>
        /// 測器アイコンを表示する
        /// </summary>
        private bool IsDrawTSIcon { get; set; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data"></param>
        /// <param name="isDrawTSIcon"></param>
        public StakeoutCornerPointSelectMapView(DataCenter dataCenter, StakeoutCornerLogic data, bool isDrawTSIcon)
            : base(dataCenter)
        {
            this.Data = data;
            // Decides whether DrawStakeoutLayout also places the instrument icon at the current
            // station.
            this.IsDrawTSIcon = isDrawTSIcon;
        }

        #region OnCadControlDrawBase
        /// <summary>
        /// キャド描画。
        /// </summary>
        /// <param name="cadcontrol"></param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                // Drawing happens only when the control is a RoadCadControl; any other control is
                // left untouched.
                var rcad = cadcontrol as RoadCadControl;
                if (rcad != null)
                {
                    DrawStakeoutLayout(this.Data, this.IsDrawTSIcon, ref rcad);
                    // The control is stored whenever the cast succeeds, whether or not
                    // DrawStakeoutLayout drew anything.
                    this.RoadCadControl = rcad;
                }
            }
            catch (Exception ex)
            {
                // Any exception from drawing is reported through MesBox.ShowUnexpected instead of
                // leaving this handler.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 逆打ち計算結果を画面に描く。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isDrawTSIcon"></param>
        /// <param name="roadCadControl"></param>
        /// <returns></returns>
        private static bool DrawStakeoutLayout(StakeoutCornerLogic data, bool isDrawTSIcon, ref RoadCadControl roadCadControl)
        {
            if (data != null && roadCadControl != null)
            {
                var cadDraw = new CadDraw(roadCadControl);

                // Deleting and then creating the layer makes each redraw start on a fresh layer of
                // this name.
                cadDraw.DeleteLayer(m_LayerName);

                cadDraw.CreateLayer(m_LayerName);

                // tmpCount follows each item's position in data.StakeoutInfos and becomes the
                // DataHandle that FindIndex later reads.
                var tmpCount = 0;
                // In the three-point case P3 is the shared end of both guide lines. Otherwise P1
                // to P2 and P3 to P4 form two lines, and their crossing is used.
                if (data.PointDefinition == StakeoutCornerLogic.PointNumDefinition.Point3Definition)
                {
                    cadDraw.DrawPoint(data.CoordP1);
                    cadDraw.DrawPoint(data.CoordP2);
                    cadDraw.DrawPoint(data.CoordP3);

                    cadDraw.LineColorNumber = CadDraw.CadDrawColor.BlackOrWhite;
                    cadDraw.DrawLine(data.CoordP1, data.CoordP3);
                    cadDraw.DrawLine(data.CoordP2, data.CoordP3);

                    DrawStakeoutPoints(data.StakeoutInfos, cadDraw);
                }
                else
                {
                    cadDraw.DrawPoint(data.CoordP1);
                    cadDraw.DrawPoint(data.CoordP2);
                    cadDraw.DrawPoint(data.CoordP3);
                    cadDraw.DrawPoint(data.CoordP4);

                    var lineL = new Line2D(data.CoordP1.Coordinate, data.CoordP2.Coordinate);
                    var lineR = new Line2D(data.CoordP3.Coordinate, data.CoordP4.Coordinate);
                    // coord receives the intersection of the two lines when GetIntersect2L finds
                    // one.
                    var coord = new Coordinate();

                    // 交点
                    if (BasicCalc2D.GetIntersect2L(lineL, lineR, ref coord) == RayAnalyse.IntersectResult3.Cross)
                    {
                        // Guide lines run from the intersection to all four points, and only when
                        // the result is Cross; for any other result no guide lines are drawn.
                        cadDraw.LineColorNumber = CadDraw.CadDrawColor.BlackOrWhite;
                        cadDraw.DrawLine(coord, data.CoordP1);
                        cadDraw.DrawLine(coord, data.CoordP2);
                        cadDraw.DrawLine(coord, data.CoordP3);
                        cadDraw.DrawLine(coord, data.CoordP4);
                    }

                    DrawStakeoutPoints(data.StakeoutInfos, cadDraw);
                }

                // Parameters are read once for all items, so every icon's status uses the same
                // settings.
                var stakeoutPrmIO = new StakeoutPrmIO();
                stakeoutPrmIO.Read();
                foreach (var item in data.StakeoutInfos)
                {
                    // 点を描く
                    cadDraw.DrawPoint(item.TargetCoordinate).DataHandle = tmpCount;

                    // 測器アイコンを描く
                    var gn = StakeoutTools.GetIconOn(StakeoutTools.GetStakeoutStatus(item, stakeoutPrmIO));
                    // The icon gets the same DataHandle as its point, so in OnSetEntitySelected
                    // picking either one gives the same index.
                    cadDraw.DrawIcon(gn, item.TargetCoordinate).DataHandle = tmpCount;

                    // For example, with three StakeoutInfos the points and icons get DataHandle 0,
                    // 1 and 2, matching their list positions.
                    tmpCount += 1;
                }

                if (isDrawTSIcon == true)
                {
                    // The instrument icon is drawn without a DataHandle assignment, unlike the
                    // stakeout points and icons.
                    cadDraw.DrawIcon(DrawableType.TS, data.DataCenter.CurrentStation.InstrumentCoordinate);
                }

                // 表示の調整をする
                cadDraw.ZoomExtent();

                return true;
            }
            return false;
        }

        /// <summary>
        /// 逆打ち杭を結ぶ線を描く。
        /// </summary>
        /// <param name="list"></param>
        /// <param name="cadDraw"></param>
        /// <returns></returns>
        private static bool DrawStakeoutPoints(List<StakeoutInfo> list, CadDraw cadDraw)
        {
            if (list != null && cadDraw != null)
            {
                //  逆打ち杭を結ぶ
                for (var i = 0; i < list.Count; i++)
                {
                    // The loop considers n pairs for n items, the last pairing index n - 1 with n.
                    // A connector appears only where Util.Find returns an item for both indexes.
                    var start = Util.Find(list, i);
                    var end = Util.Find(list, i + 1);
                    if (start != null && end != null)
                    {
                        cadDraw.LineColorNumber = CadDraw.CadDrawColor.Blue;
                        // Blue at width 8 sets these connectors apart from the black-or-white
                        // guide lines.
                        cadDraw.DrawLine(start.TargetCoordinate.Coordinate, end.TargetCoordinate.Coordinate).LineWidth = 8;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        #region メニュー処理

        /// <summary>
        /// メニュー処理。
        /// </summary>
        /// <param name="cadEntity"></param>
        /// <returns></returns>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            var selectIndex = -1;
            // selectIndex stays -1 unless a StakeoutInfo exists at the entity's DataHandle.
            if (GetEntitySelectedIndex(cadEntity, this.Data.StakeoutInfos, ref selectIndex))
            {
                this.SetSelectData(cadEntity);
                // StakeoutInfo is set only on success; a failed pick leaves the earlier selection
                // in place.
                this.StakeoutInfo = Util.Find(this.Data.StakeoutInfos, selectIndex);
                this.IsDoWorkPopupMenuItemClicked = true;
                return true;
            }
            // The base-class flag records the outcome: true on a hit above, false here.
            this.IsDoWorkPopupMenuItemClicked = false;
            return false;
        }

        /// <summary>
        /// 逆打ち杭を選択する。
        /// </summary>
        /// <param name="cadEntity"></param>
        /// <param name="stakeoutInfos"></param>
        /// <param name="selectIndex"></param>
        /// <returns>選択できたらtrue</returns>
        internal static bool GetEntitySelectedIndex(CadEntity cadEntity, List<StakeoutInfo> stakeoutInfos, ref int selectIndex)
        {
            if (cadEntity != null && FindIndex(stakeoutInfos, cadEntity, ref selectIndex))
            {
                // The pick sound plays only on a hit; a null entity or an unmatched DataHandle
                // returns false silently.
                Sound.Play(Sound.CommonSound.Pic);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 引数のインデックスの逆打ち杭が存在するか検索する。
        /// </summary>
        /// <param name="stakeoutInfos"></param>
        /// <param name="ic"></param>
        /// <param name="selectIndex"></param>
        /// <returns>存在する場合、true</returns>
        private static bool FindIndex(List<StakeoutInfo> stakeoutInfos, CadEntity ic, ref int selectIndex)
        {
            if (stakeoutInfos != null && ic != null)
            {
                // A match needs Util.Find to return a StakeoutInfo for the entity's DataHandle,
                // the index set while drawing.
                if (Util.Find(stakeoutInfos, ic.DataHandle) != null)
                {
                    // selectIndex is written only on a match, so callers otherwise keep their
                    // initial value.
                    selectIndex = ic.DataHandle;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region [キャド上で点選択]メニューに表示する点を、さがす
        /// <summary>
        /// 「選択画面表示用のデータ」に変換する。
        /// </summary>
        /// <param name="entList"></param>
        /// <returns></returns>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> entList)
        {
            if (entList != null)
            {
                // A null entList gives null, while an empty one gives an empty list, because
                // nothing is added then.
                var selectItems = new List<SelectItemData>();
                var stakeoutInfos = this.Data.StakeoutInfos;
                ConvertToSelectItemDatas(entList, stakeoutInfos, ref selectItems);
                return selectItems;
            }
            return null;
        }


        /// <summary>
        /// 座標を取得する。
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="stakeoutInfos"></param>
        /// <param name="selectItems"></param>
        internal static void ConvertToSelectItemDatas(List<CadEntity> entList, List<StakeoutInfo> stakeoutInfos, ref List<SelectItemData> selectItems)
        {
            if (entList != null && entList.Count > 0)
            {
                // Parameters are read once per conversion, and not at all for an empty entList.
                var stakeoutPrmIO = new StakeoutPrmIO();
                stakeoutPrmIO.Read();
                foreach (var entity in entList)
                {
                    var selectItemData = new SelectItemData(null);
                    // Only CadPointEntity instances can become menu items; other entities are
                    // skipped.
                    var point = entity as CadPointEntity;
                    if (point != null)
                    {
                        selectItemData.Data = entity;
                        selectItemData.Text = point.Name;

                        // Points whose DataHandle does not map to a StakeoutInfo are dropped, so
                        // only stakeout points reach the menu.
                        var stakeoutInfo = FindStakeoutInfo(stakeoutInfos, point);
                        if (stakeoutInfo != null)
                        {
                            SetImage(stakeoutInfo, stakeoutPrmIO, ref selectItemData);
                            // 重複しているデータではないかチェック
                            if (FindSelectItemData(selectItems, entity.DataHandle) == null)
                            {
                                // The item is added only when FindSelectItemData finds nothing for
                                // this DataHandle among the items collected so far.
                                selectItems.Add(selectItemData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 逆打ち杭計算結果から、指定点のデータを取得する。
        /// </summary>
        /// <param name="stakeoutInfos"></param>
        /// <param name="cadEntity"></param>
        /// <returns></returns>
        private static StakeoutInfo FindStakeoutInfo(List<StakeoutInfo> stakeoutInfos, CadEntity cadEntity)
        {
            var selectIndex = 0;
            // The initial 0 is never used, since the index is read only after FindIndex reports a
            // match and overwrites it.
            if (FindIndex(stakeoutInfos, cadEntity, ref selectIndex))
            {
                return Util.Find(stakeoutInfos, selectIndex);
            }
            return null;
        }

        /// <summary>
        /// 逆打ち杭のアイコンを作成する。
        /// </summary>
        /// <param name="stakeoutInfo"></param>
        /// <param name="stakeoutPrmIO"></param>
        /// <param name="selectItemData"></param>
        private static void SetImage(StakeoutInfo stakeoutInfo, StakeoutPrmIO stakeoutPrmIO, ref SelectItemData selectItemData)
        {
            // This uses the same status-to-icon mapping as the drawn icons and the list rows, so
            // the menu icon matches the map.
            var drawnableType = StakeoutTools.GetIconOn(StakeoutTools.GetStakeoutStatus(stakeoutInfo, stakeoutPrmIO));
            selectItemData.Image = AppResources.GetImage(drawnableType);
        }
        #endregion

        /// <summary>
        /// レイヤー非表示
        /// </summary>
        /// <param name="cadControl"></param>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            var cadDraw = new CadDraw(cadControl);
            cadDraw.DeleteLayer(m_LayerName);
        }


    }
}
