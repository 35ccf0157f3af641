/*
 * Shows a map on which each visible coordinate point gets a selection icon, lets the user toggle
 * points for stakeout, and saves the checked and unchecked sets. A draw pass collects the visible
 * point entities from the CAD control, applies the checked state stored through DbSoCoordItemInfo,
 * recreates the layer and keeps one MapData per point in ListMapData. A tap toggles one MapData,
 * redraws its icon and records the change in CheckChangedItemList, which GetCheckList hands out,
 * while SetCheckList applies check changes that arrive from outside. In this file only the draw
 * pass sets RoadCadControl, CadDraw and SoCoordItemInfoList, so selection, check-all and save
 * expect a draw to have run first.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;
using System.Resources;


namespace ObveDex.Mobile.App
{

    /// <summary>
    /// Each MapData is tied to its icon through the icon's DataHandle, which ReDrawSelectIcon sets
    /// to the coordinate ID, and every lookup by a tapped entity's handle relies on that link.
    /// </summary>
    public class StakeoutCoordPointSOSelectMapView : BaseDeleteCoordView
    {
        #region メンバ変数・プロパティ(定数)


        /// <summary>
        /// レイヤー名
        /// </summary>
        private const string m_LayerName = "StakeoutSelectCoord";


        #endregion



        /// <summary>
        /// チェック状況が変更された座標値（1点）一覧
        /// </summary>
        private List<DbCheckCoordinate> CheckChangedItemList { get; set; } = new List<DbCheckCoordinate>();

        #region Constructors

        /// <summary>
        /// The map list starts empty, so a selection or a save before the first draw sees no
        /// entries instead of a null list.
        /// </summary>
        public StakeoutCoordPointSOSelectMapView(DataCenter data)
            : base(data)
        {

            this.ListMapData = new List<MapData>();
            this.ViewTitle = Properties.Resources.CommonMenuItem_CoordSelect;
        }

        #endregion


        #region sub class

        /// <summary>
        /// 地図データ
        /// </summary>
        internal class MapData
        {
            /// <summary>
            /// A new entry is unchecked with an empty coordinate, and CadIconEntity stays null
            /// until ReDrawSelectIcon draws the icon.
            /// </summary>
            public MapData()
            {
                Checked = false;
                Coord = new SurveyCoordinate();
                Index = 0;
                CadIconEntity = null;
                CadPointEntity = null;

            }

            /// <summary>
            /// Checked is the state the icon shows and the flag DoWork splits the entries on.
            /// </summary>
            public bool Checked { get; set; }
            /// <summary>
            /// Coord.CoordID is the key that FindMapData matches on.
            /// </summary>
            public SurveyCoordinate Coord { get; set; }
            public int Index { get; set; }
            public CadIconEntity CadIconEntity { get; set; }
            public CadPointEntity CadPointEntity { get; set; }

        }
        #endregion

        #region メンバー変数


        /// <summary>
        /// 地図データ一覧
        /// </summary>
        private List<MapData> ListMapData { get; set; }

        /// <summary>
        /// 設計局オプション情報一覧
        /// </summary>
        private List<DbSoCoordItemInfo> SoCoordItemInfoList { get; set; }

        /// <summary>
        /// 利用の設計局オプション情報
        /// </summary>
        private Use_StakeoutType UseStakeoutType
        {
            // This is always All, so every icon choice made through GetIconID in this class uses
            // the same type.
            get { return Use_StakeoutType.All; }
        }



        #endregion


        #region Public method


        #region BaseCadView

        /// <summary>
        /// デザイン描画処理
        /// </summary>
        /// <param name="cadcontrol">描画対象のCADコントロール</param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                base.OnCadControlDrawBase(cadcontrol);

                // Only a RoadCadControl is handled; any other control gets just the base drawing.
                RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
                if (roadCadControl != null) // 抵抗を滅らすため
                {
                    this.RoadCadControl = roadCadControl;

                    // A new CadDraw is built on every draw pass, and OnDeleteLayer then uses it to
                    // remove the layer before the redraw.
                    this.CadDraw = new CadDraw(roadCadControl);

                    OnDeleteLayer(roadCadControl);


                    //ドロフ─データ用と選択データ用のDB情報一覧を取得する。設計局オプション情報一覧を取得
                    List<DbCheckCoordinate> chckList = new List<DbCheckCoordinate>();
                    List<DbSoCoordItemInfo> soCoordItemInfoList = new List<DbSoCoordItemInfo>();
                    // chckList is filled with the visible points carrying their stored checked
                    // flags, and soCoordItemInfoList is replaced by the search result.
                    GetCoordList(this.DataCenter, roadCadControl, ref chckList, ref soCoordItemInfoList);

                    // The rows are kept so that SelectEntity and ChangeCheckAll choose icons from
                    // the same data without searching again.
                    this.SoCoordItemInfoList = soCoordItemInfoList;


                    // The property is copied to a local because a property cannot be passed by
                    // ref, and it is written back afterwards in case DrawDataAll replaced the
                    // list.
                    List<MapData> listMapData = this.ListMapData;

                    DrawDataAll(this.CadDraw, this.UseStakeoutType, chckList, soCoordItemInfoList, this.DataCenter.CoordinateControlList, ref listMapData);

                    this.ListMapData = listMapData;

                }
            }
            catch (Exception ex)
            {
                // Any failure while drawing is shown to the user instead of being passed back to
                // the CAD control.
                MesBox.ShowUnexpected(ex);

            }

        }

        /// <summary>
        /// Example: visible points with IDs 5 and 7 and a stored row {CoordID 7, Checked true} give
        /// 5 unchecked and 7 checked, and rows for IDs that are not on screen are ignored.
        /// </summary>
        private static void GetCoordList(DataCenter dataCenter, RoadCadControl roadCadControl, ref List<DbCheckCoordinate> chckList, ref List<DbSoCoordItemInfo> soCoordItemInfoList)
        {

            // A list passed in by the caller is reused, so its old entries are dropped before
            // collecting.
            if (chckList == null)
            {
                chckList = new List<DbCheckCoordinate>();
            }
            else
            {
                chckList.Clear();
            }

            GetDbCheckCoordList(roadCadControl, ref chckList);


            // Whatever soCoordItemInfoList held on entry is discarded, and the ref parameter ends
            // up holding the SearchDB result.
            soCoordItemInfoList = DbSoCoordItemInfo.SearchDB(dataCenter.DBConnection);


            if (soCoordItemInfoList != null && chckList != null)
            {
                foreach (DbSoCoordItemInfo item in soCoordItemInfoList)
                {
                    // This is a linear search for each row, so the cost grows with the number of
                    // rows times the number of points.
                    DbCheckCoordinate chck = chckList.Find((DbCheckCoordinate input) => { return input.CoordID == item.CoordID; });
                    if (chck != null)
                    {
                        chck.IsChecked = item.Checked;
                    }
                }

            }
        }

        /// <summary>
        /// 端末座標一覧から、CADコントロールで表示されている座標値のみを抽出する。
        /// </summary>
        private static bool GetDbCheckCoordList(RoadCadControl roadCadControl, ref List<DbCheckCoordinate> chckList)
        {

            // Returns false only when the control gives no entity list, and a list with no
            // qualifying points still returns true without adding anything.
            List<CadEntity> entityList = roadCadControl.GetEntities();

            if (entityList != null)
            {

                foreach (CadEntity ent in entityList)
                {
                    CadPointEntity cadPointEnrity = ent as CadPointEntity;

                    // Only visible point entities with a positive DataHandle count, and that
                    // handle is used as the coordinate ID.
                    if (cadPointEnrity != null && cadPointEnrity.DataHandle > 0 && cadPointEnrity.Vsible)
                    {

                        DbCoordinate dbCoord = new DbCoordinate();
                        dbCoord.CoordID = cadPointEnrity.DataHandle;
                        dbCoord.CoordValue = cadPointEnrity.Location;

                        DbCheckCoordinate chck = new DbCheckCoordinate(dbCoord);

                        // The point name is carried on the check item so that DrawDataAll can copy
                        // it into the SurveyCoordinate.
                        DbPointNameControl ctrl = new DbPointNameControl();
                        ctrl.PointName = cadPointEnrity.Name;
                        chck.PointCtrl = ctrl;

                        //初期値はfalse
                        chck.IsChecked = false;

                        // When two entities share a handle only the first is kept, so each
                        // coordinate ID appears once.
                        if (chckList.Find((DbCheckCoordinate input) => { return input.CoordID == dbCoord.CoordID; }) == null)
                        {
                            chckList.Add(chck);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// すべて描画を行う。
        /// </summary>
        private static bool DrawDataAll(CadDraw cadDraw, Use_StakeoutType type, List<DbCheckCoordinate> coordList, List<DbSoCoordItemInfo> soCoordItemInfoList, CoordinateControlList listAll, ref List<MapData> listMapData)
        {
            // Without a CadDraw nothing is cleared or drawn and false is returned.
            if (cadDraw != null)
            {
                // The map list is rebuilt from scratch, with one entry per coordList item in the
                // same order.
                listMapData.Clear();

                // The layer is deleted and created again before any icon of this pass is drawn.
                CreateLayer(cadDraw);

                // The stakeout parameters are read once per pass and shared by every icon choice
                // in it.
                StakeoutPrmIO io = new StakeoutPrmIO();
                io.Read();

                if (coordList != null)
                {
                    foreach (DbCheckCoordinate item in coordList)
                    {
                        MapData mapData = new MapData();

                        SurveyCoordinate cood = new SurveyCoordinate(item.CoordValue);
                        // Both callers build coordList with GetDbCheckCoordList, which always sets
                        // PointCtrl, so PointName can be read here.
                        cood.PointName = item.PointCtrl.PointName;
                        cood.CoordID = item.CoordID;

                        mapData.Coord = cood; // 座標であるデータを設定
                        mapData.Checked = item.IsChecked;

                        ReDrawSelectIcon(cadDraw, type, soCoordItemInfoList, listAll, io, ref mapData);

                        if (listMapData == null)
                        {
                            listMapData = new List<MapData>();
                        }
                        listMapData.Add(mapData);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// チェックアイテムのみ再描画を行う。
        /// </summary>
        private static bool DrawDataCheckItem(CadDraw cadDraw, List<DbCheckCoordinate> coordList, ref List<MapData> listMapData)
        {
            // Only icons whose checked state differs from the incoming item are edited, and items
            // with no matching MapData are skipped; unlike ReDrawSelectIcon, the icon becomes the
            // plain checked or unchecked image instead of one chosen by GetIconID.
            if (cadDraw != null && coordList != null && listMapData != null)
            {
                foreach (DbCheckCoordinate item in coordList)
                {
                    // The coordinate ID is matched against the icon's DataHandle, which
                    // ReDrawSelectIcon set to that ID.
                    MapData mapData = listMapData.Find((MapData input) => { return input.CadIconEntity.DataHandle == item.CoordID; });
                    if (mapData != null)
                    {
                        if (item.IsChecked != mapData.Checked)
                        {
                            DrawableType DrawType = DrawableType.CoordSelectChecked;
                            if (item.IsChecked == false)
                            {
                                DrawType = DrawableType.CoordSelectUnChecked;
                            }

                            mapData.CadIconEntity.Icon = AppResources.GetImage(DrawType);

                            cadDraw.EditEntity(mapData.CadIconEntity);

                            // The new state is stored after the edit, so a repeated call with the
                            // same state changes nothing.
                            mapData.Checked = item.IsChecked;
                        }
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// レイヤー生成
        /// </summary>
        private static bool CreateLayer(CadDraw cadDraw)
        {
            if (cadDraw != null)
            {
                //CADにレイヤが存在するか？それがあるか確認をすでにしているので、いきなり削除をしてもエラーにならない。
                cadDraw.DeleteLayer(m_LayerName);
                // The layer is created fresh each time, so it starts empty for the new pass.
                cadDraw.CreateLayer(m_LayerName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 選択アイコンを再描画する。
        /// </summary>
        private static bool ReDrawSelectIcon(CadDraw cadDraw, Use_StakeoutType type, List<DbSoCoordItemInfo> soCoordItemInfo, CoordinateControlList listAll, StakeoutPrmIO stakeoutPrmIO, ref MapData mapData)
        {
            // The icon of one MapData is replaced: the old icon is removed, the matching
            // DbSoCoordItemInfo row (or a default CoordSOInfo when there is none) carries the
            // current Checked flag into GetIconID, and a new 30 by 30 icon is drawn at the
            // coordinate.
            if (cadDraw != null && mapData != null)
            {
                if (mapData.CadIconEntity != null)
                {
                    cadDraw.DeleteIcon(mapData.CadIconEntity);
                    mapData.CadIconEntity = null;
                }

                System.Drawing.Size cadIconSize = new System.Drawing.Size(30, 30);

                DbSoCoordItemInfo chck = null;
                if (soCoordItemInfo != null)
                {
                    int coordID = mapData.Coord.CoordID;
                    chck = soCoordItemInfo.Find((DbSoCoordItemInfo input) => { return input.CoordID == coordID; });

                }
                CoordSOInfo Info = chck != null ? new CoordSOInfo(chck) : new CoordSOInfo();
                Info.Checked = mapData.Checked;

                DrawableType drawType = StakeoutCoordPointSOSelectListView.GetIconID(type, Info, listAll, stakeoutPrmIO);

                mapData.CadIconEntity = cadDraw.DrawIcon(drawType, mapData.Coord, cadIconSize);
                // Tagging the icon with the coordinate ID is what lets selection and
                // DrawDataCheckItem find this MapData from an entity.
                mapData.CadIconEntity.DataHandle = mapData.Coord.CoordID;

                return true;
            }

            return false;
        }




        //マップ表示後に削除
        public override void OnDeleteLayer(CadControl cadControl)
        {
            // This does nothing before the first draw pass has created a CadDraw.
            if (this.CadDraw != null)
            {
                this.CadDraw.DeleteLayer(m_LayerName);
            }
        }


        /// <summary>
        /// オプションメニュー一覧
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on every read; the sort item uses BaseCoordSelectMapView's
                // Settings value, while the two check items use this class's own values.
                List<SelectItemData> list = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.CommonCaption_Sort, BaseCoordSelectMapView.OptionMenuItem.Settings, ref list);

                SelectItemData.AddMenuItem(Properties.Resources.CommonCaption_CheckAllON, OptionMenuItem.CheckAllON, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonCaption_CheckAllOFF, OptionMenuItem.CheckAllOFF, ref list);

                return list;
            }
        }


        /// <summary>
        /// The aliases share the values 10 and 11, so SelectAll equals CheckAllON and UnSelectAll
        /// equals CheckAllOFF.
        /// </summary>
        public enum OptionMenuItem : int
        {
            CheckAllON = 10,
            SelectAll = CheckAllON,

            CheckAllOFF = 11,
            UnSelectAll = CheckAllOFF,
        }

        /// <summary>
        /// CAD図形を全部取得する、
        /// </summary>
        public override List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
        {
            return GetCadEntityFindAll(entList);
        }

        /// <summary>
        /// Returns the points first and then the icons, leaves out every other entity type, and
        /// gives null for a null input.
        /// </summary>
        public static List<CadEntity> GetCadEntityFindAll(List<CadEntity> entList)
        {
            if (entList != null)
            {
                List<CadEntity> list = new List<CadEntity>();

                List<CadEntity> pt = entList.FindAll((CadEntity input) => { return input.Type == CadEntity.EntityType.Point ;  }  );
                if (pt != null)
                {
                    list.AddRange(pt);
                }

                List<CadEntity> iconents = entList.FindAll((CadEntity input) => { return input.Type == CadEntity.EntityType.Icon; });
                if (iconents != null)
                {
                    list.AddRange(iconents);
                }

                return list;
            }
            return null;
        }

        /// <summary>
        /// 選択がされた、選択CAD図形を渡す。
        /// </summary>
        public override void OnIntializeSelectData(CadEntity cadEntity)
        {
            // A match on the icon handle selects the stored coordinate; otherwise
            // FindAndSetSelectData handles the entity.
            if (this.ListMapData != null && cadEntity != null)
            {
                // Each MapData built by DrawDataAll has an icon, because ReDrawSelectIcon assigns
                // one before returning true, so the lambda can read CadIconEntity.
                MapData  mapData = this.ListMapData.Find((MapData input) => { return input.CadIconEntity.DataHandle == cadEntity.DataHandle; });
                if (mapData != null)
                {
                    this.SetSelectData(mapData.Coord);
                    return;  
                }

                this.FindAndSetSelectData(cadEntity);
            }
        }

        #endregion
        #region BaseDeleteView

        /// <summary>
        /// CAD図形を、選択状態にする。
        /// </summary>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            bool b = SelectEntity(cadEntity);

            // A tap that hits no MapData leaves IsDoWorkPopupMenuItemClicked false.
            IsDoWorkPopupMenuItemClicked = b;

            ReinitializeListView();     // 削除時の挙動を変えたためチェック外し

            return b;

        }

        /// <summary>
        /// Point and icon entities both carry the coordinate ID as their DataHandle, so tapping
        /// either one toggles the same entry.
        /// </summary>
        bool SelectEntity(CadEntity cadEntity)
        {
            if (ListMapData != null && cadEntity != null)
            {
                MapData mapData = ListMapData.Find((MapData input) => { return input.CadIconEntity.DataHandle == cadEntity.DataHandle; });
                if (mapData != null)
                {
                    SetSelectData(mapData.Coord);

                    Sound.Play(Sound.CommonSound.Pic);

                    // The flag is toggled before the redraw so that ReDrawSelectIcon picks the
                    // icon for the new state.
                    mapData.Checked = !mapData.Checked;     // チェック変更

                    Use_StakeoutType type = UseStakeoutType;

                    StakeoutPrmIO io = new StakeoutPrmIO();
                    io.Read();

                    ReDrawSelectIcon(this.CadDraw, type, SoCoordItemInfoList, this.DataCenter.CoordinateControlList, io, ref mapData);

                    // This call resolves to the private overload, which replaces
                    // CheckChangedItemList with only this item.
                    SetCheckList(ConvertToDbCheckCoordinate(mapData));

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The ID and location come from the icon entity, not from Coord, and no point name is set.
        /// </summary>
        private static DbCheckCoordinate ConvertToDbCheckCoordinate(MapData item)
        {
            DbCheckCoordinate data = new DbCheckCoordinate(new DbCoordinate() { CoordID = item.CadIconEntity.DataHandle, CoordValue = item.CadIconEntity.Location });
            data.IsChecked = item.Checked;

            return data;
        }

        /// <summary>
        /// 指定の型式に、アイテムリストを変換する。
        /// </summary>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> entList)
        {
            // Icons are converted before points into one list, and because items whose DataHandle
            // is already listed are skipped, a coordinate shown by both keeps the icon's item.
            if (entList != null)
            {
                List<SelectItemData> list = new List<SelectItemData>();

                ConvertToSelectItemDatas(entList.FindAll((CadEntity input) => { return input.Type == CadEntity.EntityType.Icon; }), ListMapData, ref list);

                ConvertToSelectItemDatas(entList.FindAll((CadEntity input) => { return input.Type == CadEntity.EntityType.Point; }), ListMapData, ref list);

                return list;
            }
            return null;
        }

        internal static void ConvertToSelectItemDatas(List<CadEntity> entList, List<MapData> listMapData, ref List<SelectItemData> selectItems)
        {
            // A null or empty list leaves selectItems untouched and unsorted.
            if (entList != null && entList.Count > 0)
            {
                foreach (CadEntity ent in entList)
                {

                    SelectItemData item = new SelectItemData(null);
                    item.Data = ent;

                    CadIconEntity iconEnt = ent as CadIconEntity;
                    if (iconEnt != null)
                    {
                        item.Image = iconEnt.Icon;

                        // An icon without a MapData is skipped entirely.
                        MapData mapData = FindMapData(listMapData, ent.DataHandle);
                        if (mapData == null)
                        {
                            continue;
                        }

                        item.Text = mapData.Coord.PointName;

                    }

                    CadPointEntity pntEnt = ent as CadPointEntity;
                    if (pntEnt != null)
                    {
                        item.Text = pntEnt.Name;

                        MapData mapData = FindMapData(listMapData, pntEnt.DataHandle);
                        if (mapData == null)
                        {
                            continue;
                        }
                        // A point row shows the current selection icon of its coordinate.
                        item.Image = mapData.CadIconEntity.Icon;

                    }

                    // Items without text are dropped, and an entity whose handle is already in the
                    // list is not added again.
                    if (!string.IsNullOrEmpty(item.Text))
                    {
                        if (BaseCoordSelectMapView.FindSelectItemData(selectItems, ent.DataHandle) == null)
                        {
                            selectItems.Add(item);
                        }
                    }
                }
                //並び替えを行う
                BaseCoordSelectMapView.SortSelectItemData(ref selectItems);
            }
        }

        /// <summary>
        /// Matches on Coord.CoordID, and a null list gives null.
        /// </summary>
        private static MapData FindMapData(List<MapData> listMapData, int dataHandle)
        {
            if (listMapData != null)
            {
                return listMapData.Find((MapData input) => { return input.Coord.CoordID == dataHandle; });
            }
            return null;
        }


        #endregion

        /// <summary>
        /// 外部からチェックデータを渡され、処理を行う。
        /// </summary>
        public void SetCheckList(List<DbCheckCoordinate> coordList)
        {
            // Check flags from outside are applied without a full redraw: only icons whose state
            // changed are edited, and CheckChangedItemList is not touched.
            List<MapData> listMapData = this.ListMapData;

            DrawDataCheckItem(this.CadDraw, coordList, ref listMapData);

            this.ListMapData = listMapData;
        }


        /// <summary>
        /// 全チェック、あるいは全チェック解除
        /// </summary>
        public void ChangeCheckAll(bool flag)
        {

            // The visible points are collected again, so stored checks and earlier taps are
            // overridden and every point gets the given flag.
            List<DbCheckCoordinate> chckList = new List<DbCheckCoordinate>();
            // If the control gives no entity list, nothing changes.
            if (GetDbCheckCoordList(this.RoadCadControl, ref chckList))
            {
                foreach (DbCheckCoordinate coord in chckList)
                {
                    coord.IsChecked = flag;
                }

                List<MapData> listMapData = this.ListMapData;

                // The full redraw uses the SoCoordItemInfoList kept from the last draw pass.
                DrawDataAll(this.CadDraw, this.UseStakeoutType, chckList, this.SoCoordItemInfoList, this.DataCenter.CoordinateControlList, ref listMapData);

                this.ListMapData = listMapData;

                // After this, GetCheckList returns every visible point instead of a single toggled
                // one.
                CheckChangedItemList = chckList;
            }
        }

        /// <summary>
        /// 外部にチェック一覧を受け渡す。
        /// </summary>
        public List<DbCheckCoordinate> GetCheckList()
        {
            // The list itself is returned, holding either the last toggled item or all the points
            // after ChangeCheckAll.
            return this.CheckChangedItemList;
        }

        /// <summary>
        /// チェック変更された要素を設定する。
        /// </summary>
        private void SetCheckList(DbCheckCoordinate input)
        {
            // Only the latest change is kept, and earlier toggles are dropped.
            this.CheckChangedItemList.Clear();
            this.CheckChangedItemList.Add(input);
        }

        #region 設計局オプション情報の設定保存

        public bool DoWork()
        {
            // Checked entries become the add list and unchecked ones the delete list, and either
            // list is null, not empty, when no entry matches.
            List<DbCheckCoordinate> addlist = GetCoordList(true, this.ListMapData);
            List<DbCheckCoordinate> deletelist = GetCoordList(false, this.ListMapData);

            return StakeoutCoordPointSOSelectListView.DoWork(this.DataCenter, addlist, deletelist);
        }

        /// <summary>
        /// Example: entries A checked and B unchecked with checkStatus true give [A], while a call
        /// that matches no entry returns null.
        /// </summary>
        private static List<DbCheckCoordinate> GetCoordList(bool checkStatus, List<MapData> mapDataList)
        {
            List<DbCheckCoordinate> coordList = null;
            if (mapDataList != null)
            {
                foreach (MapData item in mapDataList)
                {
                    if (item.Checked == checkStatus)
                    {
                        if (coordList == null)
                        {
                            coordList = new List<DbCheckCoordinate>();
                        }

                        DbCheckCoordinate data = ConvertToDbCheckCoordinate(item);

                        coordList.Add(data);
                    }
                }
            }
            return coordList;
        }


        #endregion




        #endregion
    }
}
