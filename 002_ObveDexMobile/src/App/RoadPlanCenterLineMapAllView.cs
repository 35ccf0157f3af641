/*
 * Shows the whole road drawing for the center line with no single element framed, and passes
 * coordinate picking to a CoordSelectMapView. On a base draw of a RoadCadControl, it draws the
 * coordinate, center line and station layers, hides the coordinate layer and binds a new
 * CoordSelectMapView to the control. Selection, item lists, toast text and the Coordinate property
 * all depend on that instance. GetData always returns false, and layer deletion and
 * entity-selected handling do nothing.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線／全体図
    /// </summary>
    public class RoadPlanCenterLineMapAllView : BaseRoadPlanDetailMapView
    {
        /// <summary>
        /// Null until a base draw has created the CoordSelectMapView.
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
        /// Replaced on every base draw, so earlier selection state is not kept.
        /// </summary>
        private CoordSelectMapView CoordSelectMapView;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">ロジックデータ</param>
        public RoadPlanCenterLineMapAllView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data, CadControl.Type.Road)
        {
            this.ViewTitle = Properties.Resources.RoadManagerMap_All;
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
            // Returns false for every index. No record is looked up for this screen.
            return false;
        }

        /// <summary>
        /// CAD描画(基本)
        /// </summary>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                // Only a RoadCadControl is drawn. Exceptions are shown through MesBox instead of
                // being thrown.
                RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
                if (roadCadControl != null)
                {
                    DrawBase(this.DataCenter, ref roadCadControl);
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
                // The coordinate layer is drawn and then hidden. The center line and stations
                // remain visible.
                roadCadControl.VisibleCoorinateLayer = false;
                roadCadControl.DrawCenterLine(dataCenter);
                roadCadControl.DrawStation(dataCenter);

                // Created only here, so every member below that uses it waits for this draw.
                this.CoordSelectMapView = new CoordSelectMapView(dataCenter);
                this.CoordSelectMapView.CadDraw = new CadDraw(roadCadControl);
                return true;
            }
            return false;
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
            // Returns false until DrawBase has run. After that, the picker decides.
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
            // Returns an empty string when nothing has been picked yet.
            if (this.Coordinate != null)
            {
                CoordinateResources res = new CoordinateResources();
                return BaseCoordSelectMapView.ToStringCoordinate(this.Coordinate, res);
            }
            return string.Empty;
        }


        /// <summary>
        /// 座標画面の地図描画用.
        /// </summary>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
        }


        /// <summary>
        /// Removes nothing. The element map view, by contrast, deletes its element layer here.
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
        }


        /// <summary>
        /// ポップアップメニュー(直交座標図)
        /// </summary>
        public override List<SelectItemData> PopupMenuMap
        {
            get
            {
                // Rotate, scale and point-name items come first, followed by the coordinate and
                // cross-section items.
                List<SelectItemData> popupMenu1 = base.GetPopupMenuMap_RotateScalePointName();
                List<SelectItemData> popupMenu2 = base.GetPopupMenuMap_CoordXSection();
                popupMenu1.AddRange(popupMenu2);
              
                return popupMenu1;
            }
        }
    }
}
