/*
 * Draws every coordinate in the inherited delete list as a point with a check icon on its own CAD
 * layer, and lets map taps toggle which coordinates are marked for deletion. OnCadControlDrawBase
 * builds a CadDraw from a RoadCadControl and fills ListMapData through DrawData. Each MapData ties
 * together a point entity, an icon entity and the coordinate's index in CoordList, and both
 * entities carry the coordinate's CoordID as DataHandle. The selection handlers look up a MapData
 * by DataHandle, flip its Checked flag along with the matching DbCheckCoordinate, redraw the icon
 * and call ReinitializeListView. Map selection only finds anything after DrawData has filled
 * ListMapData.
 */
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Cad;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Media.Imaging;
    using BaseViewObject = ObveDex.Mobile.Common.BaseViewObject;
    using MapData = StakeoutCoordPointSOSelectMapView.MapData;
    using Util = ObveDex.Mobile.Common.Util;

    /// <summary>
    /// Coordinate delete map view.
    /// </summary>
    public class CoordDeleteMapView : BaseDeleteCoordView
    {
        /// <summary>
        /// The layer name.
        /// </summary>
        private const string m_LayerName = "DeleteCoord";

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordDeleteMapView" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public CoordDeleteMapView(DataCenter data)
            : base(data)
        {
            // Starts empty and is filled only by DrawData, so lookups before the first draw match
            // nothing.
            this.ListMapData = new List<MapData>();
        }

        /// <summary>
        /// Gets or sets the map data list 
        /// </summary>
        private List<MapData> ListMapData { get; set; }

        /// <summary>
        /// Get all entity for use process
        /// </summary>
        /// <param name="entList">Entity list specified by CadControl</param>
        /// <returns>OK is active entity list</returns>
        public override List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
        {
            return StakeoutCoordPointSOSelectMapView.GetCadEntityFindAll(entList);
        }

        /// <summary>
        /// Overrides SelectViewBase@OnIntializeSelectData. Set select data to CadControl.
        /// </summary>
        /// <param name="cadEntity">Execution selected entity</param>
        public override void OnIntializeSelectData(CadEntity cadEntity)
        {
            if (this.ListMapData != null && cadEntity != null)
            {
                // Icon entities carry the same DataHandle as their point, so a tap on either the
                // point or its icon finds the same MapData.
                MapData data = this.ListMapData.Find(input => input.CadIconEntity.DataHandle == cadEntity.DataHandle);

                if (data != null)
                {
                    this.SetSelectData(data.Coord);
                }
                else
                {
                    // Entities that were not drawn by this view fall through to the base lookup.
                    this.FindAndSetSelectData(cadEntity);
                }
            }
        }

        /// <summary>
        /// Process the entity selected. When matched entity, open the popup menu.
        /// </summary>
        /// <param name="cadEntity">A entity clicked on screen</param>
        /// <returns>OK is true.</returns>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            if (cadEntity != null)
            {
                if (cadEntity.Type == CadEntity.EntityType.Point)
                {
                    CadPointEntity pt = cadEntity as CadPointEntity;

                    // A point tap both toggles the check state and sets the select data, while an
                    // icon tap below only toggles.
                    this.IsDoWorkPopupMenuItemClicked = this.SelectPointEntity(pt);
                    this.OnIntializeSelectData(pt);
                }

                if (cadEntity.Type == CadEntity.EntityType.Icon)
                {
                    CadIconEntity it = cadEntity as CadIconEntity;
                    this.IsDoWorkPopupMenuItemClicked = this.SelectIconEntity(it);
                }

                // Runs for every non-null entity, even when no MapData matched and nothing was
                // toggled.
                this.ReinitializeListView();
                return true;
            }

            return false;
        }

        private bool SelectPointEntity(CadPointEntity pt)
        {
            List<MapData> list = this.ListMapData;
            // The list is passed by ref but never reassigned, so ListMapData keeps referring to
            // the same list.
            return SelectPointEntityMain(this.CadDraw, pt, this.CoordList, ref list);
        }

        private bool SelectIconEntity(CadIconEntity it)
        {
            List<MapData> list = this.ListMapData;
            return SelectPointEntityMain(this.CadDraw, it, this.CoordList, ref list);
        }

        private static bool SelectPointEntityMain(CadDraw cadDraw, CadEntity cadEntity, List<DbCheckCoordinate> coordList, ref List<MapData> listMapData)
        {
            // For a point tap, this match relies on the icon's DataHandle having been copied from
            // the point in SetCheckIcon.
            MapData mapData = listMapData.Find(input => input.CadIconEntity.DataHandle == cadEntity.DataHandle);
            if (mapData != null)
            {
                if (ChangeListViewItem(coordList, mapData))
                {
                    // The sound plays and the icon is replaced only when the toggle actually found
                    // a coordinate.
                    Sound.Play(Sound.CommonSound.Pic);
                    ReDrawSelectIcon(cadDraw, ref mapData);
                    return true;
                }
            }

            return false;
        }

        private static bool ChangeListViewItem(List<DbCheckCoordinate> coordList, MapData mapData)
        {
            if (mapData != null)
            {
                // Index is the coordinate's position in CoordList when DrawData last ran, so it is
                // valid only while CoordList has not been replaced since then.
                DbCheckCoordinate coord = Util.Find<DbCheckCoordinate>(coordList, mapData.Index);

                if (coord != null)
                {
                    // The map flag and the list flag are set together so they stay in step. For
                    // example, an unchecked entry becomes Checked = true, IsChecked = true, and
                    // its icon is redrawn as MapTypeCheckOn.
                    mapData.Checked = !mapData.Checked;
                    coord.IsChecked = mapData.Checked;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Overrides SelectViewBase@OnConvertToSelectItemDatas. Convert to SelectItemData.
        /// </summary>
        /// <param name="entList">Entity list</param>
        /// <returns>OK is SelectedItemData list.</returns>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> entList)
        {
            if(entList != null)
            {
                List<SelectItemData> items = new List<SelectItemData>();
                List<MapData> list = this.ListMapData;
                // Collects items from the shared stakeout helper first, then adds point entities
                // that it did not already cover.
                StakeoutCoordPointSOSelectMapView.ConvertToSelectItemDatas(entList, list, ref items);
                ConvertToSelectItemDatas(entList, this.DataCenter, ref items);
                return items;
            }

            return null;
        }

        internal static void ConvertToSelectItemDatas(List<CadEntity> entList, DataCenter dataCenter, ref List<SelectItemData> selectItemDatas)
        {
            if (entList != null && entList.Count > 0)
            {
                foreach (CadEntity cad in entList)
                {
                    SelectItemData item = new SelectItemData();
                    CadPointEntity pt = cad as CadPointEntity;

                    if (pt != null)
                    {
                        // A point is offered only if it resolves to a survey coordinate, has a
                        // non-empty name and a symbol, and its DataHandle is not already in the
                        // list, so no point is listed twice.
                        if (new FindSurveyCoordinate(dataCenter).Find(pt) != null)
                        {
                            item.Data = cad;
                            item.Text = pt.Name;
                            item.Image = pt.Symbol;

                            if (!string.IsNullOrEmpty(item.Text) && item.Image != null && BaseCoordSelectMapView.FindSelectItemData(selectItemDatas, pt.DataHandle) == null)
                            {
                                selectItemDatas.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overrides MapBaseView@OnCadControlDrawBase. CadControl draw event handle.
        /// </summary>
        /// <param name="cadcontrol">CadControl</param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                base.OnCadControlDrawBase(cadcontrol);
                // Only a RoadCadControl gets this view's layer. Any other control receives just
                // the base drawing.
                RoadCadControl roadCad = cadcontrol as RoadCadControl;
                if (roadCad != null)
                {
                    roadCad.VisibleCoorinateLayer = false;
                    this.RoadCadControl = roadCad;
                    this.CadDraw = new CadDraw(roadCad);
                    // DrawData clears and refills this same list, and the assignment after it
                    // stores the same reference back.
                    List<MapData> list = this.ListMapData; 
                    DrawData(this.CadDraw, ref list);
                    cadcontrol.SetExtentMargin(30);
                    this.ListMapData = list; 
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are shown to the user instead of being thrown out of the draw
                // event.
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Delete layer
        /// </summary>
        /// <param name="cadControl">cadControl</param>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            // CadDraw exists only after the first draw, so there is no layer to remove before
            // then.
            if (this.CadDraw != null)
            {
                this.CadDraw.DeleteLayer(m_LayerName);
            }
        }

        /// <summary>
        /// Draw Data
        /// </summary>
        /// <param name="cadDraw">CadDraw class</param>
        /// <param name="listMapData">MapData list</param>
        /// <returns>True is OK</returns>
        private bool DrawData(CadDraw cadDraw, ref List<MapData> listMapData)
        {
            if (cadDraw != null && listMapData != null)
            {
                // The list is cleared and the layer recreated so that repeated draws do not pile
                // up duplicate entities or stale MapData.
                listMapData.Clear();
                CreateLayer(cadDraw);

                // Drawing all base coordinate use by PointCtrl
                for (int i = 0; i < this.CoordList.Count; i++)
                {
                    DbCheckCoordinate coord = this.CoordList[i];
                    MapData mapData = new MapData();

                    // Set surveying coordinate to map 
                    SurveyCoordinate surveyCoord = new SurveyCoordinate(coord.tblCoordinateField.N, coord.tblCoordinateField.E, coord.tblCoordinateField.Z, coord.PointType, coord.PointCtrl.PointName, coord.PointCtrl.FCode);
                    BitmapFrame symbol = this.ImageIconTool.GetIconByPiontType(coord.PointType);
                    mapData.CadPointEntity = cadDraw.DrawPoint(surveyCoord, symbol);
                    // CoordID becomes the entity handle, which is the key that the selection
                    // lookups and SetCheckIcon use.
                    mapData.CadPointEntity.DataHandle = coord.CoordID;
                    mapData.Coord = surveyCoord;
                    mapData.Coord.CoordID = coord.CoordID;
                    // Records the list position, so the third coordinate gets Index 2.
                    // ChangeListViewItem later uses this to find the DbCheckCoordinate.
                    mapData.Index = i;
                    mapData.Checked = coord.IsChecked;
                    // A new MapData has no icon yet, so this only draws the icon that matches the
                    // coordinate's current IsChecked.
                    ReDrawSelectIcon(cadDraw, ref mapData);
                    listMapData.Add(mapData);
                }
                return true;
            }

            return false;
        }

        private static bool CreateLayer(CadDraw cadDraw)
        {
            if (cadDraw != null)
            {
                // Create layer
                cadDraw.DeleteLayer(m_LayerName);
                cadDraw.CreateLayer(m_LayerName);
                return true;
            }

            return false;
        }

        private static bool ReDrawSelectIcon(CadDraw cadDraw, ref MapData mapData)
        {
            if (cadDraw != null && mapData != null)
            {
                if (mapData.CadIconEntity != null)
                {
                    // The old icon is removed first so each coordinate never shows more than one
                    // check icon.
                    cadDraw.DeleteIcon(mapData.CadIconEntity);
                    mapData.CadIconEntity = null;
                }

                // Checked shows MapTypeCheckOn and unchecked shows MapTypeCheckOff.
                DrawableType icon = mapData.Checked ? DrawableType.MapTypeCheckOn : DrawableType.MapTypeCheckOff;
                SetCheckIcon(cadDraw, icon, ref mapData);

                return true;
            }

            return false;
        }

        private static void SetCheckIcon(CadDraw cadDraw, DrawableType checkIcon, ref MapData mapData)
        {
            Size imageSize = new Size();
            imageSize.Width = 30;
            imageSize.Height = 30;
            // Every check icon is drawn at the same fixed 30 by 30 size at the coordinate's
            // position.
            mapData.CadIconEntity = cadDraw.DrawIcon(checkIcon, mapData.Coord, imageSize);
            if (mapData.CadPointEntity != null)
            {
                // Giving the icon the point's handle lets an icon tap resolve to the same
                // coordinate. Without a point entity, the icon keeps whatever handle DrawIcon gave
                // it.
                mapData.CadIconEntity.DataHandle = mapData.CadPointEntity.DataHandle;
            }
        }
    }
}
