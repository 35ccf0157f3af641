/*
 * Draws stakeout status icons over the matching points on the CAD map and turns map entities into
 * selectable items. On each base draw it clears and recreates a layer owned by this view. It then
 * loads the stakeout records and the display mode and places an icon at each shown point's
 * location. The icon gets the point's `DataHandle`, which later links it back to that point. The
 * icon rules match the list view and reuse its tolerance check and mode lookup.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class StakeoutCoordPointSelectMapView : CoordSelectMapView
    {
        /// <summary>
        /// The name of the layer that holds this view's icons; it is used both to clear old icons
        /// and to tell them apart from other icon entities when items are built.
        /// </summary>
        private const string m_LayerName = "StakeoutCoordPointSelectMapView";
        public enum OptionMenuItem { StakeoutList = 10, StakeoutCoordList = StakeoutList }
        public StakeoutCoordPointSelectMapView(DataCenter dataCenter) : base(dataCenter)
        {
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var datas = base.OptionMenuDatas;
                SelectItemData.AddMenuItem(Properties.Resources.StakeoutCoordListMenuItem_StakeoutList, OptionMenuItem.StakeoutList, ref datas);
                return datas;
            }
        }

        /// <summary>
        /// The icons are drawn only when the control is a `RoadCadControl`. Any exception is
        /// reported to the user rather than passed up from the draw call.
        /// </summary>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                base.OnCadControlDrawBase(cadcontrol);
                if (cadcontrol is RoadCadControl roadCadControl)
                {
                    RoadCadControl = roadCadControl;
                    CadDraw = new CadDraw(roadCadControl);

                    // Deleting the layer before creating it again means a redraw starts empty, so
                    // icons from an earlier draw are not stacked.
                    OnDeleteLayer(roadCadControl);
                    CreateLayer(CadDraw);

                    var soCoordItemInfoList = DbSoCoordItemInfo.SearchDB(DataCenter.DBConnection);
                    var cadEntities = roadCadControl.GetEntities();
                    if (soCoordItemInfoList != null && cadEntities != null)
                    {
                        StakeoutPrmIO stakeoutPrmIO = new StakeoutPrmIO();
                        stakeoutPrmIO.Read();
                        var type = StakeoutCoordPointSelectListView.GetUseStakeoutType();
                        foreach (var item in soCoordItemInfoList)
                        {
                            var icon = DrawableType.MainMenu_JobManager;
                            // `icon` is always assigned by `GetIconType`; its starting value is
                            // only a placeholder for the `out` argument.
                            if (GetIconType(item, type, DataCenter.CoordinateControlList, stakeoutPrmIO, out icon))
                            {
                                // A point entity's `DataHandle` holds the coordinate ID, and that
                                // is how a stakeout record is matched to its drawn point.
                                var cadItem = cadEntities.Find((input) => input.DataHandle == item.CoordID && input.Type == CadEntity.EntityType.Point);
                                if (cadItem != null)
                                {
                                    var cadPoint = cadItem as CadPointEntity;
                                    var ent = CadDraw.DrawIcon(icon, cadPoint.Location);
                                    // Copying the handle ties the icon to its point, which
                                    // `ConvertToSelectItemDatasIcon` relies on.
                                    ent.DataHandle = cadPoint.DataHandle;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// An unchecked record gets no icon. This differs from the list view, which checks
        /// `Checked` inside each case. Otherwise the same mode and measured-state rules decide the
        /// icon, and `false` means nothing is drawn for that point.
        /// </summary>
        private static bool GetIconType(DbSoCoordItemInfo item, Use_StakeoutType type, CoordinateControlList listAll, StakeoutPrmIO stakeoutPrmIO, out DrawableType icon)
        {
            if (item.Checked == false)
            {
                icon = DrawableType.MainMenu_JobManager;
                return false;
            }
            var coordSOInfo = new CoordSOInfo(item);

            icon = DrawableType.PointRed;
            if (coordSOInfo.Measured)
            {
                switch (type)
                {
                    case Use_StakeoutType.All:
                    case Use_StakeoutType.StakeoutPointAll:
                    case Use_StakeoutType.StakeoutPointMeasured:
                        var mm = StakeoutCoordPointSelectListView.CaldStakeoutError(coordSOInfo, listAll, stakeoutPrmIO);
                        icon = StakeoutTools.GetIconOn(mm);
                        return true;
                    default:
                        break;
                }
            }
            else
            {
                switch (type)
                {
                    case Use_StakeoutType.All:
                    case Use_StakeoutType.StakeoutPointAll:
                    case Use_StakeoutType.StakeoutPointNotMeasured:
                        icon = StakeoutTools.GetIconOff();
                        return true;
                    case Use_StakeoutType.StakeoutPointMeasured:
                        break;
                }
            }
            return false;
        }

        private static bool CreateLayer(CadDraw cadDraw)
        {
            if (cadDraw != null)
            {
                cadDraw.DeleteLayer(m_LayerName);
                cadDraw.CreateLayer(m_LayerName);
                return true;
            }
            return false;
        }

        public override void OnDeleteLayer(CadControl cadControl)
        {
            base.OnDeleteLayer(cadControl);
            if (CadDraw != null)
            {
                CadDraw.DeleteLayer(m_LayerName);
            }
        }

        public override List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
        {
            return StakeoutCoordPointSOSelectMapView.GetCadEntityFindAll(entList);
        }

        /// <summary>
        /// Icon entities are converted first, so a point that has a stakeout icon shows once with
        /// that icon; the later point pass skips handles that are already present.
        /// </summary>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> cadPointList)
        {
            var selectItemDatas = new List<SelectItemData>();
            if (cadPointList != null)
            {
                // Only icons on this view's layer count, so icons drawn by other layers do not
                // take part in selection.
                var cadIconList = cadPointList.FindAll((input) => input.Type == CadEntity.EntityType.Icon && input.Layer == m_LayerName);
                var cadPointDatas = cadPointList.FindAll((input) => input.Type == CadEntity.EntityType.Point);

                if (cadIconList != null && cadPointDatas != null)
                {
                    foreach (var item in cadIconList)
                    {
                        ConvertToSelectItemDatasIcon(item, cadPointDatas, ref selectItemDatas);
                    }
                }
                if (cadPointDatas != null)
                {
                    foreach (var item in cadPointDatas)
                    {
                        ConvertToSelectItemDatasPoint(item, ref selectItemDatas);
                    }
                }
            }
            return selectItemDatas;
        }

        /// <summary>
        /// Builds an item from the point that has the icon's handle, using the point's name and the
        /// icon's image. It returns true only when an item was added.
        /// </summary>
        private static bool ConvertToSelectItemDatasIcon(CadEntity cadEntityItem, List<CadEntity> cadPointList, ref List<SelectItemData> selectItemDatas)
        {
            if (cadEntityItem is CadIconEntity cadIconEntity)
            {
                if (cadIconEntity.Icon != null && cadPointList != null)
                {
                    var cadEntityPoint = cadPointList.Find((input) => input.DataHandle == cadIconEntity.DataHandle);
                    if (cadEntityPoint != null)
                    {
                        var item = cadEntityPoint as CadPointEntity;
                        var data = new SelectItemData(item, item.Name);
                        data.Image = cadIconEntity.Icon;
                        if (FindSelectItemData(selectItemDatas, item.DataHandle) == null)
                        {
                            selectItemDatas.Add(data);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static bool ConvertToSelectItemDatasPoint(CadEntity cadEntityItem, ref List<SelectItemData> selectItemDatas)
        {
            if (cadEntityItem is CadPointEntity cadPointEntity)
            {
                if (cadPointEntity.Symbol != null)
                {
                    // The cast assumes every item's `Data` is a `CadEntity`; both converters here
                    // store `CadPointEntity` objects, so this holds for items built by this view.
                    if (selectItemDatas.Find((input) => ((input.Data as CadEntity).DataHandle == cadPointEntity.DataHandle)) == null)
                    {
                        var data = new SelectItemData(cadPointEntity, cadPointEntity.Name);
                        data.Image = cadPointEntity.Symbol;
                        if (FindSelectItemData(selectItemDatas, cadPointEntity.DataHandle) == null)
                        {
                            selectItemDatas.Add(data);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
