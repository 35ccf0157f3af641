/*
 * Shows a single background image model on a map view for checking. Each time the view's CAD
 * control is drawn, it becomes a copy of the shared road CAD control. The copied background image
 * layers are hidden and removed, then the layers and entities of the model with BgiID are added
 * and the view is zoomed to their extent. BgiID must be set before the first draw. The map popup
 * menu offers only rotate and scale, and the option menu is empty.
 */
using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Creation of BgiMapCheck View.
    /// </summary>
    public class BgiMapCheckView : BaseCoordSelectMapView
    {
        /// <summary>
        /// Creation of BgiMapCheck View.
        /// </summary>
        /// <param name="dataCenter">DataCenter instance.</param>
        public BgiMapCheckView(DataCenter dataCenter)
            : base(dataCenter)
        {
            this.ViewTitle = Properties.Resources.MainMenu_Job_BgiManager;
        }

        /// <summary>
        /// Get or Set BgiID
        /// </summary>
        public int BgiID { get; set; }

        /// <summary>
        /// Processing that is done each time a Cad control drawing 
        /// </summary>
        /// <param name="cadcontrol">Cad control.</param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            // Any exception while drawing is shown to the user instead of leaving the draw
            // callback.
            try
            {
                RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
                if (roadCadControl != null)
                {
                    // CadDraw and RoadCadControl are replaced on every call, so they refer to the
                    // control drawn last.
                    this.CadDraw = new CadDraw(roadCadControl);
                    this.RoadCadControl = roadCadControl;

                    //Duplication(重複)
                    roadCadControl.Duplicate(this.DataCenter.RoadCadControl);

                    //Draw
                    InitMap(this.DataCenter, this.BgiID, roadCadControl);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void InitMap(DataCenter dataCenter, int bgiID, RoadCadControl roadCadControl)
        {
            // When the model cannot be read, nothing more is changed, and the control still shows
            // what was duplicated.
            BgiData backGroundImage = BgiManager.BgiManager.ReadBackGroundImage(dataCenter.DBConnection, bgiID);
            if (backGroundImage != null)
            {
                //Save only BGI layer property
                var bgiLayers = roadCadControl.GetBackGroundImageLayers(false);

                // The layers are replaced only when the control returns a layer list; with null,
                // the copied layers stay.
                if (bgiLayers != null)
                {
                    List<BaseCadControl.CadLayerData> cadLayerDatas = BaseCadControl.ConvertCadLayersToCadLayerDatas(bgiLayers);

                    VisibleAllLalyer(roadCadControl, cadLayerDatas, false);

                    //Delete
                    roadCadControl.DeleteBackGroundImageLayers(-1);

                    //Add
                    roadCadControl.AddBackGroundImageToCadData(backGroundImage.Layers, backGroundImage.Entities);
                    // RegenExtents runs after the add so that ZoomExtent fits the view to the
                    // content now in the control.
                    roadCadControl.RegenExtents();
                    roadCadControl.ZoomExtent();
                }
            }
        }

        /// <summary>
        /// With visible false, each layer is hidden and passed to the control through EditLayer.
        /// With visible true, each layer takes the Visible stored in its CadLayerData.
        /// </summary>
        private static bool VisibleAllLalyer(RoadCadControl roadCadControl, List<BaseCadControl.CadLayerData> list, bool visible)
        {
            if (list != null)
            {
                foreach (var item in list)
                {
                    //If Visible == false -> Visible= false
                    //if Visible == true -> Visible = Visible
                    item.CadLayer.Visible = (visible == false) ? false : item.Visible;

                    //Edit
                    roadCadControl.EditLayer(item.CadLayer);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Get Bgi Data and Draw
        /// </summary>
        public void LoadBgiData()
        {
            // Draws into the shared road CAD control, not the copy shown by this view.
            BgiManager.BgiManager.LoadBgiData(this.DataCenter, this.DataCenter.RoadCadControl);
        }

        /// <summary>
        /// Get popup Menus on map.
        /// </summary>
        public override List<SelectItemData> PopupMenuMap
        {
            get
            {
                List<PopupMenuMapItem> selecedItems = new List<PopupMenuMapItem>();
                selecedItems.Add(PopupMenuMapItem.Rotate);
                selecedItems.Add(PopupMenuMapItem.Scale);

                return GetPopupMenuMap(this.DataCenter.CadControlPrmIO, selecedItems);
            }
        }

        /// <summary>
        /// Get Option menus.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> menus = new List<SelectItemData>();
                return menus;
            }
        }
    }
}
