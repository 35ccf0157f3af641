/*
 * Lists the surfaces stored in the open job database and applies the user's choice of surface.
 * OnInitialzeView reads the job name from the database path and rebuilds the rows. The rows come
 * from surface groups and surfaces loaded from the database, reversed, and matched by SurfacesID,
 * with the current surface moved to the top. DoWork makes the selected row's surface current
 * through DataCenter.SurfaceData, reloads background image layers and records the choice with
 * JobReturnPrmIO. Delete and Edit change a surface and then keep the background image data in
 * step. Every operation works through the DataCenter passed to the public constructor.
 */
namespace ObveDex.Mobile.App
{
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using ObveDex.Mobile.BgiManager;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;

    /// <summary>
    /// <see cref="SurfaceSelectView"/>클래스
    /// </summary>
    public class SurfaceSelectView : BaseView
    {
        #region 생성자

        /// <summary>
        /// <see cref="SurfaceSelectView"/>클래스 생성자
        /// </summary>
        private SurfaceSelectView() { }

        /// <summary>
        /// <see cref="SurfaceSelectView"/>클래스 생성자
        /// </summary>
        public SurfaceSelectView(DataCenter dataCenter)
        {
            // Initialize does not touch DataCenter, so running it before the assignment below is
            // harmless; the view lists exist before any caller can reach them.
            this.Initialize();
            this.DataCenter = dataCenter;
        }

        #endregion 생성자

        #region 속성

        /// <summary>
        /// DataCenter
        /// </summary>
        private DataCenter DataCenter
        {
            get;
            set;
        }

        #endregion 속성

        #region 초기화

        /// <summary>
        /// 초기화
        /// </summary>
        private void Initialize()
        {
            // ViewList receives the surface rows in ReinitializeListView, which clears and refills
            // this same instance rather than replacing it.
            this.ViewList = new List<BaseViewObject>();

            this.ViewTitle = Properties.Resources.MainMenu_Job_SurfaceSelect;
            this.LayoutType = LayoutType.Normal;

            // ViewListTop holds a single header row showing the job name; its data text stays
            // unset until OnInitialzeView fills it from the database path.
            this.ViewListTop = new List<BaseViewObject>();
            this.ViewJobName = new ViewDetail();
            this.ViewJobName.TextMain = Properties.Resources.JobManagerDetail_JobName;
            this.ViewJobName.TextMainWeight = 1;
            this.ViewJobName.TextDataWeight = 3;
            this.ViewListTop.Add(this.ViewJobName);

            // Starts empty, but ReinitializeListView may replace it with the result of
            // GetViewSurfaceSelectList, which can be null.
            this.ViewSurfaceList = new List<View_SurfaceSelect>();
        }

        #endregion 초기화

        #region 속성

        /// <summary>
        /// 필드명
        /// </summary>
        public ViewDetail ViewJobName
        {
            get;
            private set;
        }

        /// <summary>
        /// 측량 리스트
        /// </summary>
        public List<View_SurfaceSelect> ViewSurfaceList
        {
            get;
            private set;
        }

        /// <summary>
        /// 현재 선택된 측량 뷰
        /// </summary>
        public View_SurfaceSelect ViewSurfaceSelect
        {
            // Set from outside when the user picks a row; DoWork returns false while it is null.
            get;
            set;
        }

        /// <summary>
        /// 데이터 필드명
        /// </summary>
        public static string SurfaceName
        {
            // Static, so other views can take the localized surface-name label without an
            // instance.
            get { return Properties.Resources.SurfaceDetail_SurfaceName; }
        }

        /// <summary>
        /// 측량명
        /// </summary>
        public static string SurfaceManagerName
        {
            get { return Properties.Resources.MainMenu_Job_SurfaceSelect; }
        }

        #endregion 속성

        #region 팝업 메뉴아이템

        /// <summary>
        /// 팝업 메뉴아이템
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new list is built on every read, in the order Detail, Edit, Delete, each tied
                // to the matching PopupMenuItem value.
                List<SelectItemData> popupMenu = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref popupMenu);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref popupMenu);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref popupMenu);

                return popupMenu;
            }
        }

        #endregion 팝업 메뉴아이템

        /// <summary>
        /// 측량선택
        /// </summary>
        public bool DoWork()
        {
            // Returns true without any database or image work when the selected surface is already
            // the current one (same SurfaceID).
            if (this.ViewSurfaceSelect != null)
            {
                if (this.ViewSurfaceSelect.Surface.SurfaceID != this.DataCenter.SurfaceData.SurfaceID)
                {
                    string message;
                    // Setup returns false with a message to show on failure; the message is only
                    // used in that case.
                    bool isResult = this.DataCenter.SurfaceData.Setup(this.DataCenter, this.ViewSurfaceSelect.Surfaces, this.ViewSurfaceSelect.Surface, out message);
                    // Background image layers are reloaded for the chosen surface before the setup
                    // result is checked, so this runs on both outcomes.
                    SurfaceSelectView.LoadBgiData(this.DataCenter, this.ViewSurfaceSelect.Surfaces, this.ViewSurfaceSelect.Surface);
                    if (isResult == false)
                    {
                        ObveDex.Mobile.Common.MesBox.ShowWarning(message);
                        return false;
                    }
                    else
                    {
                        // Runs only after a successful setup, storing both the group ID and the
                        // surface ID.
                        JobReturnPrmIO.WriteSurface(this.ViewSurfaceSelect.Surfaces.SurfacesID, this.ViewSurfaceSelect.Surface.SurfaceID);
                    }
                }

                return true;
            }

            return false;
        }

        static private void LoadBgiData(DataCenter dataCenter, DbSurfaces surfaces, DbSurface surface)
        {
            // All background image layers are removed first, so if no manager below matches, the
            // map is left with no background image.
            dataCenter.RoadCadControl.DeleteBackGroundImageLayers(-1);

            // A null filter is passed, so every background image manager in the database is
            // checked.
            List<DbBgiManager> bgiManagers = DbBgiManager.SearchDB(dataCenter.DBConnection, null);
            if (bgiManagers != null)
            {
                foreach (var bgiManager in bgiManagers)
                {
                    // Stops at the first manager visible for this surface, so LoadBgiData runs at
                    // most once; that call receives only the data center and the control, not the
                    // matching manager.
                    if (BgiManager.IsVisibleBgi(bgiManager, surfaces, surface))
                    {
                        BgiManager.LoadBgiData(dataCenter, dataCenter.RoadCadControl);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 항목 삭제
        /// </summary>
        /// <param name="item">항목</param>
        public async Task Delete(View_SurfaceSelect item)
        {
            if (item != null)
            {
                if (item.Surface != null)
                {
                    // The confirmation text is built from the surface name; declining the question
                    // leaves the database untouched.
                    if ((await ObveDex.Mobile.Common.MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, item.Surface.Name))) == true)
                    {
                        // On a successful delete, background layers are reloaded for the deleted
                        // item's surface. The row list is not rebuilt here; that happens on the
                        // next OnInitialzeView.
                        if (this.DataCenter.SurfaceData.Delte(item.Surface) == false)
                        {
                            ObveDex.Mobile.Common.MesBox.ShowWarning(Properties.Resources.DCExceptionMessage_ErrorDeleteToDB);
                        }
                        else
                        {
                            SurfaceSelectView.LoadBgiData(this.DataCenter, item.Surfaces, item.Surface);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when surface is null; otherwise it renames the surface and updates
        /// the matching background image title.
        /// </summary>
        public bool Edit(DbSurfaces surfaces, DbSurface surface, string name)
        {
            if(surface != null)
            {
                this.DataCenter.SurfaceData.Edit(surface, name);
                SurfaceSelectView.EditBgiData(this.DataCenter, surfaces, surface, name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Renames the background image manager tied to this surface. The search predicate
        /// dereferences surfaces, so surfaces must be non-null whenever any manager exists.
        /// </summary>
        static private void EditBgiData(DataCenter dataCenter, DbSurfaces surfaces, DbSurface surface, string bgiName)
        {
            List<DbBgiManager> bgiManagers = DbBgiManager.SearchDB(dataCenter.DBConnection, null);
            if (bgiManagers != null)
            {
                // Only the first manager matching both SurfaceID and SurfacesID is renamed.
                DbBgiManager bgiManager = bgiManagers.Find(input => (input.SurfaceID == surface.SurfaceID) && (input.SurfacesID == surfaces.SurfacesID));
                if (bgiManager != null)
                {
                    // The title uses a slash with no spaces, for example group "Road" and name
                    // "Base" give "Road/Base", unlike the " / " row label built by GetSurfaceName.
                    // An empty or null group name gives just "Base".
                    bgiManager.Title = string.IsNullOrEmpty(surfaces.Name) ? bgiName : string.Format("{0}/{1}", surfaces.Name, bgiName);
                    bgiManager.UpdateToDB(dataCenter.DBConnection);
                }
            }
        }

        #region 이벤트

        /// <summary>
        /// 초기화
        /// </summary>
        public override void OnInitialzeView()
        {
            // The job name shown is the database file name without extension, for example a path
            // ending in "Site1.db" gives "Site1".
            this.ViewJobName.TextData = Path.GetFileNameWithoutExtension(this.DataCenter.DBConnection.DBPath);
            this.ReinitializeListView();
        }

        #endregion 이벤트

        #region 측량 리스트

        /// <summary>
        /// 측량리스트 새로고침
        /// </summary>
        private void ReinitializeListView()
        {
            DataCenter dataCenter = this.DataCenter;
            // 0 is used as the current surface ID when no surface data is loaded, so no row is
            // marked current unless a surface actually has ID 0.
            int surfaceID = 0;
            if ((dataCenter != null) && (dataCenter.SurfaceData != null))
            {
                surfaceID = dataCenter.SurfaceData.SurfaceID;
            }

            // Both lists start empty. With a null connection GetSurfaceListFromDB leaves them as
            // they are, and because no rows can be built, ViewSurfaceList becomes null and
            // ViewList keeps its old contents.
            List<DbSurfaces> list_Surfaces = new List<DbSurfaces>();
            List<DbSurface> list_Surface = new List<DbSurface>();
            SurfaceSelectView.GetSurfaceListFromDB(dataCenter.DBConnection, ref list_Surfaces, ref list_Surface);
            if (list_Surfaces != null)
            {
                this.ViewSurfaceList = SurfaceSelectView.GetViewSurfaceSelectList(list_Surfaces, list_Surface, surfaceID);
                if (this.ViewSurfaceList != null)
                {
                    if (surfaceID == 0)
                    {
                        Util.Find(this.ViewSurfaceList, 0);
                    }
                    else
                    {
                        this.ViewSurfaceList.Find(input => input.Surface.SurfaceID == surfaceID);
                    }

                    if (this.ViewList != null)
                    {
                        this.ViewList.Clear();
                        this.ViewList.AddRange(this.ViewSurfaceList);
                    }
                }
            }
            else
            {
                // Reached only when the group query returned null; both lists are emptied in place
                // so the screen shows no rows.
                if (this.ViewSurfaceList != null)
                {
                    this.ViewSurfaceList.Clear();
                }

                if (this.ViewList != null)
                {
                    this.ViewList.Clear();
                }
            }
        }

        /// <summary>
        /// DB로 부터 측량 리스트를 API데이터로 가져옴
        /// </summary>
        private static void GetSurfaceListFromDB(DBConnection dbConnection, ref List<DbSurfaces> listSurfaces, ref List<DbSurface> listSurface)
        {
            // The ref parameters are only replaced when a connection exists, so the caller's
            // initial lists survive a null connection.
            if (dbConnection != null)
            {
                listSurfaces = DbSurfaces.GetSurfacesListFromDB(dbConnection);
                if (listSurfaces != null)
                {
                    // Both lists are reversed from the order the database returns, and this
                    // reversed order sets the row order below.
                    listSurfaces.Reverse();
                }

                listSurface = DbSurface.GetSurfaceListFromDB(dbConnection);
                if (listSurface != null)
                {
                    listSurface.Reverse();
                }
            }
        }

        /// <summary>
        /// API 데이터를 View 데이터로 변환함
        /// </summary>
        private static List<View_SurfaceSelect> GetViewSurfaceSelectList(List<DbSurfaces> listSurfaces, List<DbSurface> listSurface, int currenSurfaceID)
        {
            // Stays null until at least one surface matches a group, so the method returns null
            // rather than an empty list when there is nothing to show.
            List<View_SurfaceSelect> viewJobSelect = null;
            if ((listSurfaces != null) && (listSurface != null))
            {
                foreach (var surfacesItem in listSurfaces)
                {
                    View_SurfaceSelect current_view = null;
                    // Surfaces whose SurfacesID matches no group never produce a row.
                    List<DbSurface> surfaceCollection = listSurface.FindAll(input => (input.SurfacesID == surfacesItem.SurfacesID));
                    if (surfaceCollection != null)
                    {
                        foreach (var surfaceItem in surfaceCollection)
                        {
                            if (viewJobSelect == null)
                            {
                                viewJobSelect = new List<View_SurfaceSelect>();
                            }
                            View_SurfaceSelect view = new View_SurfaceSelect(SurfaceSelectView.GetSurfaceName(surfacesItem.Name, surfaceItem.Name), surfacesItem, surfaceItem);
                            // The current row gets the current-job icon in place of the default
                            // job icon set by the row's constructor.
                            view.CurrentSurface = (surfaceItem.SurfaceID == currenSurfaceID);
                            view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                            // The subtitle is the localized surface type, or empty for an unmapped
                            // type.
                            view.TextSub = SurfacesTypeToString(surfaceItem.Type);

                            if (surfaceItem.SurfaceID == currenSurfaceID)
                            {
                                view.Image = AppResources.GetImage(DrawableType.Icon_Job_Current);
                                current_view = view;
                            }
                            else
                            {
                                viewJobSelect.Add(view);
                            }
                        }

                        if (current_view != null)
                        {
                            // The current row goes to index 0 of the whole list, not the start of
                            // its own group. With groups A then B and the current surface in B,
                            // the result is B-current, the A rows, then the other B rows.
                            viewJobSelect.Insert(0, current_view);
                        }
                    }
                }
            }

            return viewJobSelect;
        }

        /// <summary>
        /// Maps each known surface type to its localized label; any other value gives an empty
        /// string.
        /// </summary>
        internal static string SurfacesTypeToString(DbSurface.SurfaceType type)
        {
            switch (type)
            {
                case DbSurface.SurfaceType.Excavation:
                    return Properties.Resources.SurfaceType_Excavation;
                case DbSurface.SurfaceType.ExistingGround:
                    return Properties.Resources.SurfaceType_ExistingGround;
                case DbSurface.SurfaceType.ExtraFill:
                    return Properties.Resources.SurfaceType_ExtraFill;
                case DbSurface.SurfaceType.FinishedGrade:
                    return Properties.Resources.SurfaceType_FinishedGrade;
                case DbSurface.SurfaceType.SoilLayer:
                    return Properties.Resources.SurfaceType_SoilLayer;
                case DbSurface.SurfaceType.SubBase:
                    return Properties.Resources.SurfaceType_SubBase;
                case DbSurface.SurfaceType.SubGrade:
                    return Properties.Resources.SurfaceType_SubGrade;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the row label, for example "Road" and "Base" give "Road / Base". A null or empty
        /// group name returns the surface name unchanged, which may itself be null.
        /// </summary>
        public static string GetSurfaceName(string surfacesName, string surfaceName)
        {
            if (string.IsNullOrEmpty(surfacesName))
            {
                return surfaceName;
            }

            return string.Format("{0} / {1}", surfacesName, surfaceName);
        }

        #endregion 측량 리스트

        #region 뷰 데이터

        /// <summary>
        /// SurfaceSelectView에 표시될 리스트 뷰
        /// </summary>
        public class View_SurfaceSelect : ViewDetail
        {
            /// <summary>
            /// <see cref="View_SurfaceSelect"/>클래스 생성자
            /// </summary>
            public View_SurfaceSelect()
            {
                // The parameterless constructor sets only the list view type and default icon;
                // Surfaces and Surface stay null.
                this.Initialize();
            }

            /// <summary>
            /// <see cref="View_SurfaceSelect"/>클래스 생성자
            /// </summary>
            public View_SurfaceSelect(string item, DbSurfaces surfaces, DbSurface surface)
                : base(item, string.Empty)
            {
                // The label passes to the base as the main text with an empty data text, and the
                // subtitle and current flag start cleared so GetViewSurfaceSelectList can set
                // them.
                this.Initialize();
                this.Surfaces = surfaces;
                this.Surface = surface;
                this.CurrentSurface = false;
                this.TextSub = string.Empty;
            }

            /// <summary>
            /// 초기화
            /// </summary>
            private void Initialize()
            {
                // Every row is a list view item showing the default job icon until it is marked
                // current.
                this.ViewControlType = ViewControlType.ListView;
                this.Image = AppResources.GetImage(DrawableType.Icon_Job);
            }

            /// <summary>
            /// ID
            /// </summary>
            public DbSurfaces Surfaces
            {
                get;
                set;
            }

            /// <summary>
            /// ID
            /// </summary>
            public DbSurface Surface
            {
                get;
                set;
            }

            /// <summary>
            /// 현재 측량 여부
            /// </summary>
            public bool CurrentSurface
            {
                get;
                // Only code in this assembly can set the flag; GetViewSurfaceSelectList sets it by
                // comparing SurfaceID with the current surface ID.
                internal set;
            }
        }

        #endregion 뷰 데이터

        /// <summary>
        /// 팝업메뉴
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// 상세.
            /// </summary>
            Detail,

            /// <summary>
            /// 수정.
            /// </summary>
            Edit,

            /// <summary>
            /// 삭제.
            /// </summary>
            Delete
        }
    }
}
