/*
 * Shows every stored background image model as a checkable row with its layer count, saves
 * visibility changes, and redraws the background images in the road CAD control. AddList rebuilds
 * the rows from the database, newest BgiID first. It keeps check states changed before the rebuild
 * and leaves out models bound to a surface other than the current one. ChangeCheckedState edits
 * the model object held by a row, and DoWork writes every row's model to the database.
 * ReadBackGroundImage deletes the background image layers from the control and loads them again,
 * and DeleteData removes a model with its related data and then redraws.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Creation of BgiManager View.
    /// </summary>
    public class BgiManagerView : BaseView
    {
        /// <summary>Popup menu item.</summary>
        public enum PopupMenuItem
        {
            /// <summary>Layer manager.</summary>
            LayerManager,

            /// <summary>Confirmation map.</summary>
            ConfirmationMap,
            /// <summary>
            /// Map is an alias with the same value as ConfirmationMap.
            /// </summary>
            Map = ConfirmationMap,

            /// <summary>Delete</summary>
            Delete,
        }

        /// <summary>
        /// Creation of BgiManager View.
        /// </summary>
        /// <param name="dataCenter">DataCenter instance.</param>
        public BgiManagerView(DataCenter dataCenter)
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

        /// <summary>
        ///  Get name of BgiManager.
        /// </summary>
        public static string BgiManagerName
        {
            get { return Resources.MainMenu_Job_BgiManager; }
        }

        /// <summary>
        /// Initialize view.
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> viewList = this.ViewList;

            // Calling this again on the existing list keeps unsaved check states, because AddList
            // reads them from the current rows before clearing.
            AddList(this.DataCenter, ref viewList);
        }

        /// <summary>
        /// Returns false when the model query returns null; by then the list has already been
        /// cleared.
        /// </summary>
        private static bool AddList(DataCenter dataCenter, ref List<BaseViewObject> viewList)
        {
            //List before operating
            Dictionary<int, bool> backupVisible = new Dictionary<int, bool>();

            //Backup current status.
            if (viewList != null)
            {
                // Each row's Visible is recorded by BgiID, so a rebuild does not drop toggles that
                // DoWork has not yet saved. For example, a model with BgiID 5 that is unchecked in
                // the list stays unchecked even if the database still marks it visible.
                foreach (var item in viewList)
                {
                    DbBgiManager dbBgiManager = item.SelectItemData.Data as DbBgiManager;
                    backupVisible[dbBgiManager.BgiID] = dbBgiManager.Visible;
                }

                viewList.Clear();
            }

            List<DbBgiManager> dbManagers = DbBgiManager.SearchDB(dataCenter.DBConnection, null);
            // The comparison b.BgiID - a.BgiID puts higher IDs first; for example, IDs 2, 7 and 5
            // end up as 7, 5, 2.
            if (dbManagers != null)
            {
                //Sorting => Newest data ---> older data.
                dbManagers.Sort((a, b) => (b.BgiID - a.BgiID));

                foreach (DbBgiManager bgiManager in dbManagers)
                {
                    // Only the count of these layers is used, for the row's sub text.
                    List<DbBgiLayer> bgiLayers = DbBgiLayer.SearchDB(dataCenter.DBConnection, bgiManager.BgiID);

                    ViewObject viewObject = new ViewObject();
                    viewObject.ViewControlType = ViewControlType.ListView;

                    if (bgiManager != null)
                    {
                        //Using backup visi
                        if (backupVisible?.ContainsKey(bgiManager.BgiID) == true)
                        {
                            // A backed-up state overrides the value just read from the database
                            // for the same model.
                            bgiManager.Visible = backupVisible[bgiManager.BgiID];
                        }

                        viewObject.Image = bgiManager.Visible ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);
                        viewObject.SetData(bgiManager, string.Empty);
                        viewObject.TextMain = bgiManager.Title;

                        int dbLayers = (bgiLayers != null) ? bgiLayers.Count : 0;
                        viewObject.TextSub = string.Format(Resources.CadControl_LayerNum, dbLayers.ToString());

                        // The row is filled before the surface check. A model that fails the check
                        // is skipped by continue, so its row never reaches viewList.
                        if (IsAddList(bgiManager, dataCenter.SurfaceData) == false)
                        {
                            continue;
                        }
                    }

                    viewObject.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);

                    viewList.Add(viewObject);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A model with both SurfacesID and SurfaceID above zero is bound to a surface. It is
        /// listed only when the current surface data has both IDs above zero and equal to the
        /// model's; a model with either ID at or below zero is always listed. For example, a model
        /// with 3/4 shows for surface 3/4, but not for 3/5 or when there is no surface data.
        /// </summary>
        private static bool IsAddList(DbBgiManager bgiManager, SurfaceData surfaceData)
        {
            if (bgiManager.SurfacesID > 0 && bgiManager.SurfaceID > 0)
            {
                if (surfaceData != null &&
                     surfaceData.SurfacesID > 0 &&
                     surfaceData.SurfaceID > 0)
                {
                    if (surfaceData.SurfacesID == bgiManager.SurfacesID &&
                        surfaceData.SurfaceID == bgiManager.SurfaceID)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Get DbBgiManager instance.
        /// </summary>
        /// <param name="input">ViewObject instance.</param>
        /// <returns>DbBgiManager instance if succeed, otherwise return null.</returns>
        public DbBgiManager GetBgiControl(ViewObject input)
        {
            if (input != null)
            {
                // Null is also returned when the row holds something other than a DbBgiManager.
                return input.SelectItemData.Data as DbBgiManager;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Update date of BgiManager.
        /// </summary>
        public void DoWork()
        {
            DBConnection connection = this.DataCenter.DBConnection;
            // Every row's model is written, whether or not its check state changed; the
            // null-conditional call skips rows without a DbBgiManager.
            foreach (var item in this.ViewList)
            {
                DbBgiManager dbBgiManager = item.SelectItemData.Data as DbBgiManager;
                dbBgiManager?.UpdateToDB(connection);
            }

            // 保存ボタンが押されたときの処理
            ReadBackGroundImage(this.DataCenter);
        }

        /// <summary>
        /// Read back ground image.
        /// </summary>
        /// <param name="dataCenter">DataCenter instance.</param>
        public static void ReadBackGroundImage(DataCenter dataCenter)
        {
            // Existing background image layers are removed from the shared road CAD control before
            // LoadBgiData draws the stored models again.
            List<DbBgiManager> dbMangers = DbBgiManager.SearchDB(dataCenter.DBConnection, null);

            //Delete
            dataCenter.RoadCadControl.DeleteBackGroundImageLayers(-1);

            //Draw
            BgiManager.BgiManager.LoadBgiData(dataCenter, dataCenter.RoadCadControl);
        }

        /// <summary>
        /// Check deleting data.
        /// </summary>
        /// <param name="title">title to be delete.</param>
        /// <returns> true if succeed, otherwise false.</returns>
        public async Task<bool> CheckDelete(string title)
        {
            // Resolves to the user's answer to a delete question that has title inserted into the
            // message. It deletes nothing itself; DeleteData does the removal.
            bool flag = await MesBox.ShowQuestionAsync(string.Format(Resources.CommonMessage_DeleteData, title));
            return flag;
        }

        /// <summary>
        /// Delete data.
        /// </summary>
        /// <param name="bgiID">BgiID to be delete</param>
        public void DeleteData(int bgiID)
        {
            // The model's related data is removed from the database before any drawing step, so
            // the loads that follow read the database without it.
            DbBgiManager.DeleteRelatedDataFromDB(this.DataCenter.DBConnection, bgiID);

            //Draw
            BgiManager.BgiManager.LoadBgiData(this.DataCenter, this.DataCenter.RoadCadControl);

            //Redraw
            ReadBackGroundImage(this.DataCenter);
        }

        /// <summary>
        /// Change checked state.
        /// </summary>
        /// <param name="item">ViewObject instance.</param>
        /// <returns>true if ViewObject instance is not null, otherwise false.</returns>
        public bool ChangeCheckedState(ViewObject item)
        {
            if (item != null)
            {
                var dbBgiEntiry = item.SelectItemData.Data as DbBgiManager;
                if (dbBgiEntiry != null)
                {
                    // Only the in-memory object changes here. DoWork saves it, and the backup in
                    // AddList keeps it across a rebuild.
                    dbBgiEntiry.Visible = !dbBgiEntiry.Visible;
                    item.Image = dbBgiEntiry.Visible ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get popup menus.
        /// </summary>
        public List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> selectDataList = new List<SelectItemData>();

                // Entries are added in the order layer manager, confirmation map, delete, and each
                // carries its PopupMenuItem value.
                SelectItemData.AddMenuItem(Resources.BgiManagerCaption_LayerManager, PopupMenuItem.LayerManager, ref selectDataList);
                SelectItemData.AddMenuItem(Resources.CommonCaption_ConfirmationMap, PopupMenuItem.ConfirmationMap, ref selectDataList);
                SelectItemData.AddMenuItem(Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref selectDataList);

                return selectDataList;
            }
        }
    }
}
