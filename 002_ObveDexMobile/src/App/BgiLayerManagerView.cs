/*
 * Lists the layers of one background image model as checkable rows and writes changed visibility
 * flags back to the database. OnInitialzeView loads the layers for BgiID into BgiLayers and builds
 * a row for each layer whose name begins with the model's heading prefix, each row holding that
 * same layer object. ChangeCheckedState and ChangeCheckAll flip Visible on those objects and swap
 * the check image. DoWork compares BgiLayers with a fresh read of the table, saves each layer
 * whose Visible differs, then reloads the background image drawing. BgiID must be set before
 * OnInitialzeView, and DoWork relies on the BgiLayers filled there.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager.Tables;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Creation of BgiLayerManager View.
    /// </summary>
    public class BgiLayerManagerView : BaseView
    {
        /// <summary>
        /// Creation of BgiLayerManager View.
        /// </summary>
        /// <param name="dataCenter">DataCenter instance.</param>
        public BgiLayerManagerView(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.Initialize();
        }

        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();

            this.ViewTitle = Resources.MainMenu_Job_BgiManager;
            LayoutType = LayoutType.Normal;
        }

        private DataCenter DataCenter { get; set; }

        private List<TblBgiLayer> BgiLayers { get; set; }

        /// <summary>
        /// Get or Set BgiID of the BGI model
        /// </summary>
        public int BgiID { get; set; }

        /// <summary>
        /// Intialize the View.
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> viewList = this.ViewList;

            // The queried layers are kept in BgiLayers. The check toggles edit these same objects
            // through each row's SelectItemData, so the edited objects are what DoWork later
            // compares and saves.
            this.BgiLayers = TblBgiLayer.SearchDB(this.DataCenter.DBConnection, BgiID);
            AddList(this.BgiID, this.BgiLayers, ref viewList);
        }

        /// <summary>
        /// Clears viewList and refills it with rows for the layers whose name starts with the
        /// prefix from BaseCadControl.GetBgiLayerName(bgiID). It returns false only when bgiLayers
        /// is null, which leaves the list empty.
        /// </summary>
        private static bool AddList(int bgiID, List<TblBgiLayer> bgiLayers, ref List<BaseViewObject> viewList)
        {
            if (viewList != null)
            {
                viewList.Clear();
            }

            if (bgiLayers != null)
            {
                foreach (TblBgiLayer layerItem in bgiLayers)
                {
                    //Create the Heading for the name of Layer
                    string bgiHeadingLayerName = BaseCadControl.GetBgiLayerName(bgiID);

                    //Check name of the BgiLayer contains name of the My layer
                    bool isStartWith = layerItem.LayerName.IndexOf(bgiHeadingLayerName) == 0;

                    // IndexOf equal to 0 means the layer name begins with the prefix; layers
                    // without the prefix get no row.
                    if (isStartWith)
                    {
                        ViewObject viewObject = new ViewObject();
                        viewObject.ViewControlType = ViewControlType.ListView;

                        // The row text is the layer name with the prefix cut off. For example,
                        // with a 4-character prefix and a 10-character name, Substring(4, 6)
                        // yields the last 6 characters.
                        string layerName = layerItem.LayerName.Substring(bgiHeadingLayerName.Length, layerItem.LayerName.Length - bgiHeadingLayerName.Length);
                        // SelectItemData holds the layer object itself, which ChangeCheckedState
                        // and ChangeCheckAll later read back with a type test.
                        viewObject.SelectItemData = new SelectItemData(layerItem, layerName);
                        viewObject.TextMain = layerName;

                        viewObject.Image = layerItem.Visible ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);
                        viewList.Add(viewObject);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Change checked state.
        /// </summary>
        /// <param name="item">View Object to be changed</param>
        /// <returns>true if view object is not null</returns>
        public bool ChangeCheckedState(ViewObject item)
        {
            if (item != null)
            {
                // Only rows carrying a TblBgiLayer are toggled, and the change stays in memory
                // until DoWork writes it.
                if (item.SelectItemData.Data is TblBgiLayer dbBgiLayer)
                {
                    dbBgiLayer.Visible = !dbBgiLayer.Visible;
                    item.Image = dbBgiLayer.Visible ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Processing when the save button is pressed
        /// </summary>
        public void DoWork()
        {
            List<BaseViewObject> viewList = this.ViewList;

            //List before operating
            List<TblBgiLayer> backupBgiLayers = TblBgiLayer.SearchDB(this.DataCenter.DBConnection, this.BgiID);

            //Edit DB
            var (_, changedDB) = EditLayer(this.DataCenter, this.BgiLayers, backupBgiLayers);

            //Redraw
            BgiManagerView.ReadBackGroundImage(this.DataCenter);
        }

        /// <summary>
        /// Saves each in-memory layer whose Visible differs from the entry with the same LayerID in
        /// bgiLayersNow, which is read just before. changed reports whether any layer was written,
        /// and isSucceed is false when any argument is null.
        /// </summary>
        private static (bool isSucceed, bool changed) EditLayer(DataCenter dataCenter, List<TblBgiLayer> bgiLayers, List<TblBgiLayer> bgiLayersNow)
        {
            bool changed = false;

            if (dataCenter != null &&
                bgiLayers != null &&
                bgiLayersNow != null)
            {
                foreach (TblBgiLayer layerItem in bgiLayers)
                {
                    // The lookup is by LayerID, so the order of the two lists does not matter.
                    var layer = bgiLayersNow.Find(input => input.LayerID == layerItem.LayerID);
                    if (layer.Visible != layerItem.Visible)
                    {
                        layerItem.UpdateToDB(dataCenter.DBConnection);
                        changed = true;
                    }
                }

                return (true, changed);
            }

            return (false, changed);
        }

        /// <summary>
        /// With visible false, every layer's Visible is set to false. With visible true, each layer
        /// keeps its current value, so this can hide all layers but never shows any.
        /// </summary>
        private static bool VisibleAllLalyer(List<CadLayer> cadLayers, bool visible)
        {
            if (cadLayers != null)
            {
                foreach (CadLayer item in cadLayers)
                {
                    //If Visible == false -> Visible= false
                    //if Visible == true -> Visible = Visible
                    item.Visible = (visible == false) ? false : item.Visible;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Change checked all layer.
        /// </summary>
        /// <param name="flag">true if change checked, otherwise false.</param>
        public void ChangeCheckAll(bool flag)
        {
            List<BaseViewObject> viewList = this.ViewList;

            if (viewList != null)
            {
                // Sets every listed layer's Visible to flag and refreshes its check image. As with
                // single toggles, nothing reaches the database before DoWork.
                foreach (var viewObject in viewList)
                {
                    var dbBgiLayer = viewObject.SelectItemData.Data as TblBgiLayer;

                    if (dbBgiLayer != null)
                    {
                        dbBgiLayer.Visible = flag;
                        viewObject.Image = dbBgiLayer.Visible ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);
                    }
                }
            }
        }

        /// <summary>
        /// Get menu datas.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> menuDataList = new List<SelectItemData>();

                // Each entry pairs a caption with the OptionMenuItem value that identifies it.
                SelectItemData.AddMenuItem(Resources.CommonCaption_CheckAllON, OptionMenuItem.CheckAllON, ref menuDataList);
                SelectItemData.AddMenuItem(Resources.CommonCaption_CheckAllOFF, OptionMenuItem.CheckAllOFF, ref menuDataList);

                return menuDataList;
            }
        }

        /// <summary>
        /// Option menu item.
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>Check to all ON.</summary>
            CheckAllON = 10,
            /// <summary>
            /// CheckAll and UncheckedAll are aliases sharing the values of CheckAllON (10) and
            /// CheckAllOFF (11, one more than the member before it).
            /// </summary>
            CheckAll = CheckAllON,

            /// <summary>Check to all OFF</summary>
            CheckAllOFF,
            UncheckedAll = CheckAllOFF,
        }
    }
}
