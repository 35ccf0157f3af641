/*
 * Draws the road drawing for one center line element and zooms to it, and passes coordinate
 * picking on the drawing to a CoordSelectMapView. On a base draw, it draws the coordinate, center
 * line and station layers, hides the coordinate layer and binds a new CoordSelectMapView to the
 * control. It then draws the element at this.Index and frames it. Selection, item lists, toast
 * text and Coordinate all go through that CoordSelectMapView, so they work only after a base draw
 * has created it. Drawing and layer deletion errors are shown through MesBox instead of being
 * thrown.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線：要素 ：詳細：地図
    /// </summary>
    public class RoadPlanCenterLineGmElementMapView : BaseRoadPlanDetailMapView
    {
        /// <summary>
        /// Null until DrawBase has created the CoordSelectMapView.
        /// </summary>
        public SurveyCoordinate Coordinate
        {
            get
            {
                if (this.CoordSelectMapView != null)
                {
                    return this.CoordSelectMapView.Coordinate;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Replaced on every base draw, so selection state from an earlier draw is not kept.
        /// </summary>
        private CoordSelectMapView CoordSelectMapView;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data"></param>
        public RoadPlanCenterLineGmElementMapView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data, CadControl.Type.Road)
        {

        }

        /// <summary>
        /// ポップアップメニュー(図面)
        /// </summary>
        public override List<SelectItemData> PopupMenuMap
        {
            get
            {
                // Items from GetPopupMenuMap_RotateScalePointName come first. Those from
                // GetPopupMenuMap_CoordXSection are appended to the same list.
                List<SelectItemData> popupMenu1 = base.GetPopupMenuMap_RotateScalePointName();
                List<SelectItemData> popupMenu2 = base.GetPopupMenuMap_CoordXSection();
                popupMenu1.AddRange(popupMenu2);

                return popupMenu1;
            }
        }

        /// <summary>
        /// 詳細情報を抽出する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="viewList"></param>
        /// <returns>true:成功、false:失敗</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // Only checks that an element exists at the index. The view list is left untouched
            // because this screen shows a drawing.
            RoadPlanCenterLineGmElementData logic = RoadPlanCenterLineGmElementData.GetInstance(data);
            if (logic != null)
            {
                DbGmElement elem = Util.Find(logic.GmElemList, index);
                if (elem != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// CAD描画(基本)
        /// </summary>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                // Other CadControl kinds are ignored without any message.
                RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
                if (roadCadControl != null)
                {
                    DrawBase(this.DataCenter, ref roadCadControl);
                    // The base must come first because it creates the CoordSelectMapView. The
                    // element is then drawn and the view is zoomed to it.
                    DrawElement(this.DataCenter, this.Index, ref roadCadControl);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private bool DrawBase(DataCenter dataCenter, ref RoadCadControl roadCadControl)
        {
            if ((dataCenter != null) && (roadCadControl != null))
            {
                roadCadControl.DrawCoordinate(dataCenter, dataCenter.RoadCadControl);
                // The coordinate layer is drawn but hidden at once. The center line and stations
                // stay visible.
                roadCadControl.VisibleCoorinateLayer = false;
                roadCadControl.DrawCenterLine(dataCenter);
                roadCadControl.DrawStation(dataCenter);

                this.CoordSelectMapView = new CoordSelectMapView(dataCenter);
                // Binds the picker to the control that was just drawn, so selections refer to
                // these layers.
                this.CoordSelectMapView.CadDraw = new CadDraw(roadCadControl);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 要素レイヤー描画
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="index"></param>
        /// <param name="roadCadControl"></param>
        /// <returns>true / false</returns>
        public bool DrawElement(DataCenter dataCenter, int index, ref RoadCadControl roadCadControl)
        {
            if ((dataCenter != null) && (roadCadControl != null))
            {
                // min and max start as new Coordinate values and come back through ref as the
                // bounds of the drawn element.
                Coordinate min, max;
                min = new Coordinate();
                max = new Coordinate();
                roadCadControl.DrawElement(dataCenter, index, ref min, ref max);
                // Zooms to that bounding box, then ZoomOut(20) widens the view around it.
                roadCadControl.ZoomWindow(min, max);
                roadCadControl.ZoomOut(20);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 座標画面の地図描画用.
        /// </summary>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
        }

        /// <summary>
        /// 道路レイヤーを削除する.
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            try
            {
                RoadCadControl roadCadControl = cadControl as RoadCadControl;
                if (roadCadControl != null)
                {
                    // Only the element layer is removed. The base layers drawn by DrawBase stay.
                    roadCadControl.DeleteLayer_Element();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面遷移から抜けたタイミングで呼ばれる.
        /// 選択情報をクリアする.
        /// </summary>
        public override void OnClearSelectData()
        {
            if (this.CoordSelectMapView != null)
            {
                this.CoordSelectMapView.OnClearSelectData();
            }
        }

        /// <summary>
        /// レイヤーの描画線の色変更
        /// </summary>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            // Returns false while no CoordSelectMapView exists. Otherwise it returns that view's
            // answer.
            return ((this.CoordSelectMapView != null) && (this.CoordSelectMapView.OnSetEntitySelected(cadEntity)));
        }

        /// <summary>
        /// 情報リストを作成する.
        /// </summary>
        /// <param name="entList"></param>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> entList)
        {
            // A null entity list gives null. Otherwise CoordSelectMapView builds the item list.
            if (entList != null)
            {
                return this.CoordSelectMapView.OnConvertToSelectItemDatas(entList);
            }
            return null;
        }


        /// <summary>
        /// 座標選択ダイアログに表示する文言をCoordinateから作成する.
        /// </summary>
        /// <returns></returns>
        protected override string OnCreateShowToastMessage()
        {
            // Returns an empty string when no coordinate has been picked or no base draw has
            // happened.
            if (this.Coordinate != null)
            {
                CoordinateResources res = new CoordinateResources();
                return BaseCoordSelectMapView.ToStringCoordinate(this.Coordinate, res);
            }
            return string.Empty;
        }
    }
}
