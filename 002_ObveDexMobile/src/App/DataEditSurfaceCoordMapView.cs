/*
 * Shows one surface's measured points on a CAD map. Initialize stores the surface ID and builds a
 * SurveySurfaceMapViewModule from that surface's SurfaceMeasureData. Most CAD callbacks, such as
 * selection, entity selection and toasts, are forwarded to that module. Initialize has to run
 * before OnCadControlInitialize, ResetData, OnSetEntitySelected and the toast methods, which use
 * the module without a null check. OnCadControlInitialize also loads the background drawing of the
 * surface.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using static ObveDex.Mobile.App.CoordSelectModule;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [View]三次元データ編集
    /// </summary>
    public class DataEditSurfaceCoordMapView : BaseCoordSelectMapView
    {
        private SurveySurfaceMapViewModule MapViewModule;
        /// <summary>
        /// Name of the CAD layer that OnDeleteLayer removes.
        /// </summary>
        private static string LayerName { get { return "SurveySruface"; } }

        public DataEditSurfaceCoordMapView(DataCenter dataCenter)
            : base(dataCenter)
        {
            // 基本図面のみ描画
            SearchPointType = Type.NoDrawCoordinate;

        }

        private int SurfaceID { get; set; }

        /// <summary>
        /// Surface面管理クラスの初期化
        /// </summary>
        public void Initialize(int surfaceID)
        {
            SurfaceID = surfaceID;

            SurfaceMeasureData data = new SurfaceMeasureData(DataCenter, SurfaceID);
            MapViewModule = new SurveySurfaceMapViewModule(DataCenter, data);
        }

        /// <summary>
        /// 新たに計測された点を呼出す
        /// </summary>
        public void ResetData()
        {
            // 情報の設定
            SurfaceMeasureData data = new SurfaceMeasureData(DataCenter, SurfaceID);

            // A fresh SurfaceMeasureData is read each time, so points stored since Initialize are
            // included.
            MapViewModule.ResetMsrPnts(data.SurfaceMeasurePnts);
        }

        public void OnCadControlInitialize(CadControl cadcontrol)
        {

            // The as cast gives null for a control that is not a RoadCadControl, and that null is
            // passed on to the module.
            RoadCadControl control = cadcontrol as RoadCadControl;
            MapViewModule.OnInitializeControls(control,true);

            // 背景図面
            DbSurface surface = DbSurface.SearchDB(DataCenter.DBConnection, SurfaceID);
            // If no surface record is found for SurfaceID, no background drawing is loaded.
            if (surface != null)
            {
                // The background data is looked up through the surface's SurfacesID and reloaded
                // together with the surface onto the control.
                DbSurfaces surfaces = DbSurfaces.SearchDB(DataCenter.DBConnection, surface.SurfacesID);
                BgiManager.BgiManager.ReloadBgiData(DataCenter, surfaces, surface, control);
            }

        }

        #region [CAD制御関連]

        /// <summary>
        /// CAD再描画
        /// </summary>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                // The direct cast throws for other control types; the exception is shown to the
                // user instead of propagating.
                RoadCadControl = (RoadCadControl)cadcontrol;

            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// レイヤー削除
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            // CADコントロールがデータ編集のものでなければ無視
            if (cadControl is RoadCadControl roadCadControl)
            {
                CadDraw draw = new CadDraw(roadCadControl);
                draw.DeleteLayer(LayerName);
            }
        }

        /// <summary>
        /// 選択データクリア
        /// </summary>
        public override void OnClearSelectData()
        {
            // The null-conditional call does nothing when Initialize has not yet created the
            // module.
            MapViewModule?.OnClearSelectData();
        }

        /// <summary>
        /// 指定ポイント選択
        /// </summary>
        public override void OnIntializeSelectData(CadEntity cadEntity)
        {
            MapViewModule?.OnIntializeSelectData(cadEntity);
        }

        /// <summary>
        /// 該当する座標の設計情報を設定する
        /// </summary>
        /// <param name="cadEntity"></param>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            return MapViewModule.OnSetEntitySelected(cadEntity);
        }

        /// <summary>
        /// トースト処理を作成する
        /// </summary>
        protected override string OnCreateShowToastMessage()
        {
            return MapViewModule.CreateShowToastMessage();
        }

        public void ShowToast()
        {
            // The toast uses the colour the module reports for the currently selected point.
            MapViewModule.ShowToast(MapViewModule.GetSelectedPointColor());
        }

        public void ShowToastUpdate()
        {
            MapViewModule.ShowToastUpdate();
        }

        #endregion

        // オプションメニュー
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> ret = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Resources.CommonCaption_Settings, OptionMenuItem.Settings, ref ret);

                return ret;
            }
        }
        public enum OptionMenuItem
        {
            Settings,
            SurveySetting = Settings,
        }


    }
}
