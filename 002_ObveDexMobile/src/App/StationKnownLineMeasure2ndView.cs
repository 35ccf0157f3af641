/*
 * Sets up a station from a known line and shows details of a stored surface. Two input views
 * collect the first and second reference points into one shared StationknownLineLogicData object.
 * The second point is given either as a coordinate or as a horizontal angle, and the choice is
 * persisted through StationSetupPrmIO. A measure view copies the raw measurement to the second
 * point into that object, adds it to the resection list and runs the known-line calculation. A
 * separate detail view fills its row list from the surface records found in the database by
 * SurfaceID.
 */
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Interfaces;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Final step of the known-line setup. It takes the live measurement from the base view and
    /// feeds it, together with the second point held in the shared data, into the known-line
    /// calculation.
    /// </summary>
    public class StationKnownLineMeasure2ndView : BaseStationSetupMeasureView
    {
        public StationKnownLineMeasure2ndView(DataCenter dataCenter,TSControl tsControl,TargetSetData targetSet, StationknownLineLogicData stationknownLineLogicData) : base(dataCenter,tsControl,targetSet)
        {
            // The shared logic object is kept by reference, so the calculation reads and updates
            // the same instance that the point views filled.
            Data = stationknownLineLogicData;
            ViewTitle = Properties.Resources.StationTitle_KnownPoint;
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(Properties.Resources.CommonDetail_PointSecond);
        }
        
        #region Properties
        private StationknownLineLogicData Data { get; set; }
        /// <summary>
        /// Dimension comes from the shared data, which loads it from the stored setup parameters
        /// when it is constructed or when Read is called.
        /// </summary>
        public override Dimention Dimention
        {
            get { return Data.Dimention; }
        }
        #endregion

        #region method
        /// <summary>
        /// Returns false without calculating when there is no shared data or no measurement yet. It
        /// also returns false when the measurement is rejected by the face check, and otherwise
        /// returns the result of CalcMain.
        /// </summary>
        public bool DoWork()
        {
            if (Data != null && TSRawDataMeasured != null)
            {
                // A vertical angle above π radians, for example 4.0 rad against π ≈ 3.1416, is
                // rejected with the face-1 warning, and nothing is copied into the shared data.
                if ((double)TSRawDataMeasured.VerticalAngle > Math.PI)
                {
                    MesBox.ShowWarning(Properties.Resources.StationMessage_MeasureFace1);
                    return false;
                }
                // The measurement is copied into the shared TSRawData before the calculation, so
                // the stored raw data and the resection entry match this shot.
                Data.TSRawData.Copy(TSRawDataMeasured);
                TSRawData tsRawData = Data.TSRawData;
                List<ResectionArray> resectionArray = Data.ResectionArray;
                if (tsRawData != null && resectionArray != null)
                {
                    // Any second entry left from an earlier run is removed before the new one is
                    // added. For example, a list holding P1 and an old P2 is cut back to just P1
                    // before AddData receives the new shot and CoordP2.
                    if (resectionArray.Count >= 2)
                        resectionArray.RemoveAt(1);
                    StationResectionTools.AddData(tsRawData, Data.CoordP2, ref resectionArray);
                    bool success = StationKnowLineTools.CalcMain(true,Data);
                    // In angle mode, CoordP2 is the placeholder point named P2 that was created by
                    // the second point view. After a successful calculation, that object is placed
                    // in resection entry 1. Coordinate mode leaves the entry as AddData built it.
                    if(success && Data.KnownLineSetupWay == StationSetupPrmIO.Station_SetupWay.Angle)
                    {
                        Data.ResectionArray[1].Coord = Data.CoordP2;
                    }
                    return success;
                }
            }
            return false;
        }
        #endregion
    }
    /// <summary>
    /// State shared by the three known-line views. It holds the two reference coordinates, the
    /// back-sight angle, the resection entries, the result and the chosen setup way.
    /// </summary>
    public class StationknownLineLogicData : BaseStationData
    {
        //Constructor;
        public StationknownLineLogicData(DataCenter dataCenter,bool isFormCtrl) : base(dataCenter)
        {
            // Clear runs first so the angle and both coordinates start in their empty state before
            // the collections are created.
            Clear();
            ResectionArray = new List<ResectionArray>();
            KnownLineResult = new KnownLineResult();
            // This default is overwritten a few lines later by the value read from the stored
            // setup parameters.
            KnownLineSetupWay = StationSetupPrmIO.Station_SetupWay.Coordinate;
            // IsFormCtrl chooses the point search type in both point views: true searches survey
            // points and false searches control points.
            IsFormCtrl = isFormCtrl;

            StationSetupPrmIO srtupPrmIO = new StationSetupPrmIO();
            srtupPrmIO.Read();
            this.Dimention = srtupPrmIO.Dimention;
            KnownLineSetupWay = srtupPrmIO.KnownLineSetupWay;
        }
        public Angle AngleHA { get; set; }
        public SurveyCoordinate CoordP1 { get; set; }
        public SurveyCoordinate CoordP2 { get; set; }
        public List<ResectionArray> ResectionArray { get; set; }
        public KnownLineResult KnownLineResult { get; set; }
        public StationSetupPrmIO.Station_SetupWay KnownLineSetupWay { get; set; }
        /// <summary>
        /// Resets only the angle and the two coordinates. ResectionArray, KnownLineResult and the
        /// setup way are left untouched.
        /// </summary>
        public void Clear()
        {
            AngleHA = Angle.DataEmpty;
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();
        }
        /// <summary>
        /// Reloads the dimension and setup way from the stored parameters, repeating the last steps
        /// of the constructor.
        /// </summary>
        public void Read()
        {
            StationSetupPrmIO srtupPrmIO = new StationSetupPrmIO();
            srtupPrmIO.Read();
            this.Dimention = srtupPrmIO.Dimention;
            KnownLineSetupWay = srtupPrmIO.KnownLineSetupWay;
        }
    }

    /// <summary>
    /// Input view for the first known point. On DoWork it writes the chosen coordinate into CoordP1
    /// after the coordinate checks pass.
    /// </summary>
    public class StationKnownLinePoint1stView : BaseReferencePositionView
    {
        private StationKnownLinePoint1stView() : base() { }

        public StationKnownLinePoint1stView(StationknownLineLogicData stationknownLineLogicData)
        {
            Initialize(stationknownLineLogicData.DataCenter);
            Data = stationknownLineLogicData;
            // The control/benchmark flag is reset when this first view is built. CheckViewData
            // sets it again only when the coordinate check succeeds.
            Data.IsUseControlAndBMPoint = StationCoordCheckTool.ControlAndBMPointType.Reset;
            SetSearchPointType(Data.IsFormCtrl);
        }
        #region Initialize
        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.StationSubMenu_X;
            LayoutType = LayoutType.Normal;

            #region 座標
            ViewCoordP1 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP1.TextMain = Properties.Resources.CommonDetail_PointFirst;
            // The stack path names the input history that WriteStack updates after a successful
            // DoWork.
            ViewCoordP1.StackPath = StackTool.GetStackPath(dataCenter, @"Station\KnownLineCoordP1");
            ViewList.Add(ViewCoordP1);
            #endregion
        }
        private void SetSearchPointType(bool mode)
        {
            CoordSelectModule.Type searchPointType = mode ? CoordSelectModule.Type.Survey : CoordSelectModule.Type.Control;
            ViewCoordP1.SearchPointType = searchPointType;
        }
        #endregion
        #region private
        private StationknownLineLogicData Data { get; set; }
        public ViewSurveyCoordinate ViewCoordP1 { get; private set; }
        #endregion

        #region public
        #region OptionMenu
        /// <summary>
        /// SettingStationKnownLine is an alias that shares the value of Settings, so the menu has a
        /// single entry.
        /// </summary>
        public enum OptionMenuItem
        {
            Settings, // 設定
            SettingStationKnownLine = Settings,
        }
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> list = new List<SelectItemData>();
                // Settings
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonCaption_Settings, OptionMenuItem.Settings, ref list);
                return list;
            }
        }
        #endregion
        #region doWork
        /// <summary>
        /// The view is read into the shared data first, so validation sees the coordinate currently
        /// shown. The input history is written only when validation passes.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> DoWork()
        {
            StationknownLineLogicData data = Data;
            GetViewData(ref data);
            bool isMemory = await CheckInputData(data, ViewCoordP1.SearchPointType);
            if (isMemory)
            {
               
                ViewCoordP1.WriteStack();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Validation goes ahead only when DataCenter and CoordInst are set. Otherwise it returns
        /// false without showing a message.
        /// </summary>
        private static async System.Threading.Tasks.Task< bool> CheckInputData(StationknownLineLogicData data, CoordSelectModule.Type searchPointType)
        {
            if (data != null && data.DataCenter != null && data.CoordInst != null)
            {
                DataCenter dataCenter = data.DataCenter;
                return await CheckViewDataInst(data, data.CoordP1);
            }
            return false;
        }
        /// <summary>
        /// A null coordinate shows the select-data warning, so the user is told why the step did
        /// not advance.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> CheckViewDataInst(StationknownLineLogicData data, SurveyCoordinate coordInst)
        {
            if (data != null && coordInst != null)
            {
                return await CheckViewData(data, coordInst, Properties.Resources.CommonMessage_SelectData);
            }
            MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
            return false;
        }
        /// <summary>
        /// Runs two checks in order: the basic coordinate check with the given message, then the
        /// awaited control/benchmark check against the DataCenter. IsUseControlAndBMPoint is copied
        /// into the shared data only when both pass.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> CheckViewData(StationknownLineLogicData data, SurveyCoordinate coord, string message)
        {
            if (StationCoordCheckTool.CheckCoordinate(coord, message))
            {
                bool verticalPos = false;
                StationCoordCheckTool coordCheckTool = new StationCoordCheckTool(verticalPos);
                if (await coordCheckTool.CheckCoordinate_ControlOrBMPoint(data.DataCenter, coord))
                {
                    data.IsUseControlAndBMPoint = coordCheckTool.IsUseControlAndBMPoint;
                    return true;
                }
            }
            return false;
        }
        #endregion
        public override void OnInitialzeView()
        {
            var data = Data;
            if (data != null)
            {
                if (data.CoordP1.IsEmpty())
                {
                    ViewCoordP1.Item = data.CoordP1;
                }
            }
        }
        public override void OnGetViewData()
        {
            StationknownLineLogicData data = Data;
            GetViewData(ref data);
        }
        /// <summary>
        /// Copies the view's current coordinate into CoordP1. It is used by both DoWork and
        /// OnGetViewData.
        /// </summary>
        private void GetViewData(ref StationknownLineLogicData data)
        {
            if (data != null)
            {
                data.CoordP1 = this.ViewCoordP1.Item;
            }
        }
        #endregion
    }

    /// <summary>
    /// Input view for the second reference. It offers a setup-way selector that switches between a
    /// second-point coordinate and a back-sight angle.
    /// </summary>
    public class StationKnownLinePoint2ndView : BaseReferencePositionView
    {
        private StationKnownLinePoint2ndView() : base() { }

        public StationKnownLinePoint2ndView(StationknownLineLogicData stationknownLineLogicData)
        {
            Initialize(stationknownLineLogicData.DataCenter);
            Data = stationknownLineLogicData;
            SetSearchPointType(Data.IsFormCtrl);
        }
        #region Initialize
        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.StationSubMenu_X;
            LayoutType = LayoutType.Normal;

            #region 設定方法
            ViewSetupWay = new View_SetupWay();
            ViewSetupWay.TextMain = Properties.Resources.StationKnowLine_Type;
            // The selector's change event drives which of the two inputs is visible.
            ViewSetupWay.SelectedChanged += new EventHandler(ViewSetupWay_SelectedChanged);
            ViewList.Add(ViewSetupWay);
            #endregion

            #region 座標
            ViewCoordP2 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP2.TextMain = Properties.Resources.CommonDetail_PointSecond;
            ViewCoordP2.StackPath = StackTool.GetStackPath(dataCenter, @"Station\KnownLineCoordP2");
            ViewList.Add(ViewCoordP2);
            #endregion

            #region 角度
            ViewHA = new ViewAngle();
            ViewHA.TextMain = Properties.Resources.CommonAngle_BS;
            ViewHA.StackPath = StackTool.GetStackPath(dataCenter, @"Station\KnownLineAngle");
            ViewList.Add(ViewHA);
            #endregion
        }
        private void ViewSetupWay_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Coordinate shows the P2 coordinate field and hides the angle. Angle does the
                // reverse, so only one input is visible at a time.
                bool mode2D = ViewSetupWay.Item == StationSetupPrmIO.Station_SetupWay.Coordinate;

                ViewCoordP2.Visible = mode2D;
                ViewHA.Visible = !mode2D;
            }
            catch (Exception ex)
            {
                // Exceptions raised while switching visibility are reported in a message box
                // instead of escaping the event handler.
                MesBox.ShowUnexpected(ex);
            }
        }
        private void SetSearchPointType(bool mode)
        {
            CoordSelectModule.Type searchPointType = mode ? CoordSelectModule.Type.Survey : CoordSelectModule.Type.Control;
            ViewCoordP2.SearchPointType = searchPointType;
        }
        #endregion

        #region private
        private StationknownLineLogicData Data { get; set; }
        public View_SetupWay ViewSetupWay { get; private set; } 
        public ViewSurveyCoordinate  ViewCoordP2 { get; private set; }
        public ViewAngle ViewHA { get; private set; }
        #endregion

        #region public
        #region OptionMenu
        /// <summary>
        /// SettingStationKnownLine2nd shares the value of Settings, so only one menu item is
        /// produced.
        /// </summary>
        public enum OptionMenuItem
        {
            Settings, // 設定
            SettingStationKnownLine2nd = Settings,
        }
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> list = new List<SelectItemData>();
                // Settings
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonCaption_Settings, OptionMenuItem.Settings, ref list);
                return list;
            }
        }
        #endregion


        #region 設定方法
        /// <summary>
        /// Select control listing the two setup ways in the order Coordinate, then Angle. Item
        /// casts the selected item's data back to the enum.
        /// </summary>
        public class View_SetupWay : ViewObject
        {
            public View_SetupWay()
            {
                this.StackList.Add(GetSelectItemData(StationSetupPrmIO.Station_SetupWay.Coordinate));
                this.StackList.Add(GetSelectItemData(StationSetupPrmIO.Station_SetupWay.Angle));
                this.ViewControlType = ViewControlType.Select;
            }
            private static SelectItemData GetSelectItemData(StationSetupPrmIO.Station_SetupWay type)
            {
                return new SelectItemData(type, ToString(type));
            }
            public StationSetupPrmIO.Station_SetupWay Item
            {
                get { return (StationSetupPrmIO.Station_SetupWay)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }
            public override string ToString()
            {
                return this.SelectItemData.Text;
            }
            /// <summary>
            /// Any value other than Angle, including an unlisted one, gets the coordinate caption.
            /// </summary>
            public static string ToString(StationSetupPrmIO.Station_SetupWay type)
            {
                switch (type)
                {
                    case StationSetupPrmIO.Station_SetupWay.Coordinate: return Properties.Resources.StationKnowPointWay_Coordinate;
                    case StationSetupPrmIO.Station_SetupWay.Angle: return Properties.Resources.StationKnowPointWay_Horizontal;
                }
                return Properties.Resources.StationKnowPointWay_Coordinate;
            }
        }
        #endregion
        #region doWork
        /// <summary>
        /// Reads the view into the shared data, which already stores the setup way through
        /// WriteToReg, and then stores data.KnownLineSetupWay again. After that the branch for the
        /// chosen way is validated.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> DoWork()
        {
           
            StationknownLineLogicData data = Data;
            GetViewData(ref data);
            StationSetupPrmIO stationSetupPrmIO = new StationSetupPrmIO();
            stationSetupPrmIO.Read();
            stationSetupPrmIO.KnownLineSetupWay = data.KnownLineSetupWay;
            stationSetupPrmIO.Write();
            if (data.KnownLineSetupWay == StationSetupPrmIO.Station_SetupWay.Coordinate)
            {
                // Coordinate way: the second point must pass the coordinate checks and must not
                // match, in 2D, any point already in the resection list.
                bool isMemory =await CheckInputData(Data, ViewCoordP2.Item, Data.ResectionArray);
                if (isMemory)
                {
                    ViewCoordP2.WriteStack();
                    return true;
                }
            }
            else
            {
                if (CheckInputData(ViewHA.Item))
                {
                    // Angle way: no real second coordinate exists, so a fresh coordinate named P2
                    // replaces CoordP2. The measure view later places it in resection entry 1.
                    data.CoordP2 = new SurveyCoordinate();
                    data.CoordP2.PointName = "P2";
                    ViewHA.WriteStack();
                    return true;
                }
            }
            return false;
        }
        private static async System.Threading.Tasks.Task<bool> CheckInputData(StationknownLineLogicData data, SurveyCoordinate coord, List<ResectionArray> resectionArray)
        {
            if (data != null && coord != null)
            {
                if (await CheckViewData(data, coord, Properties.Resources.CommonMessage_SelectData))
                {
                    return CheckSameCoord(coord, data.ResectionArray);
                }
            }
            else
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
            }
            return false;
        }
        /// <summary>
        /// An angle passes only when it has a value. An empty angle shows the select-data warning.
        /// </summary>
        private static bool CheckInputData(Angle angleHA)
        {
            if (angleHA.HasValue)
                return true;
            MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
            return false;
        }
        private static async System.Threading.Tasks.Task<bool> CheckViewData(StationknownLineLogicData data, SurveyCoordinate coord, string message)
        {
            if (StationCoordCheckTool.CheckCoordinate(coord, message))
            {
                bool verticalPos = false;
                StationCoordCheckTool coordCheckTool = new StationCoordCheckTool(verticalPos);
                if (await coordCheckTool.CheckCoordinate_ControlOrBMPoint(data.DataCenter, coord))
                {
                    data.IsUseControlAndBMPoint = coordCheckTool.IsUseControlAndBMPoint;
                    return true;
                }
             }
             return false;
        }
        /// <summary>
        /// A null list passes. Otherwise the first entry whose 2D position equals the new
        /// coordinate causes a warning and a false result. For example, an entry at (100, 200)
        /// rejects a new point at (100, 200) whatever its height.
        /// </summary>
        private static bool CheckSameCoord(SurveyCoordinate coord, List<ResectionArray> list)
        {
            if (list != null)
            {
                for (int index = 0; index < list.Count; index++)
                {
                    var item = list[index];
                    if (RoundCalc.Equals2D(coord.Coordinate, item.Coord.Coordinate))
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_AlreadySamePoint);
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads the stored parameters, changes only the setup way and writes them back, so the
        /// other stored settings keep their values.
        /// </summary>
        public void WriteToReg()
        {
            StationSetupPrmIO stationSetupPrmIO = new StationSetupPrmIO();
            stationSetupPrmIO.Read();
            stationSetupPrmIO.KnownLineSetupWay = ViewSetupWay.Item;
            stationSetupPrmIO.Write();
        }
        #endregion

        /// <summary>
        /// The selector starts from the stored setup way. The angle field is set to π/2 (90°) on
        /// each initialisation whenever shared data exists, replacing any earlier entry in the
        /// field.
        /// </summary>
        public override void OnInitialzeView()
        {
            //知り点情報初期化
            StationSetupPrmIO stationSetupPrmIO = new StationSetupPrmIO();
            stationSetupPrmIO.Read();
            ViewSetupWay.Item = stationSetupPrmIO.KnownLineSetupWay;
            var data = Data;
            if (data != null)
            {
                if (data.CoordP1.IsEmpty())
                {
                    ViewCoordP2.Item = data.CoordP1;
                }
                ViewHA.Item = (Angle)(Math.PI / 2);
            }
        }
        public override void OnGetViewData()
        {
            StationknownLineLogicData data = Data;
            GetViewData(ref data);
        }
        /// <summary>
        /// All three inputs are copied whichever setup way is selected. The setup way is also
        /// written to the stored parameters on every call, including calls from OnGetViewData.
        /// </summary>
        private void GetViewData(ref StationknownLineLogicData data)
        {
            if (data != null)
            {
                //設定値書き込みトリガ
                data.KnownLineSetupWay = this.ViewSetupWay.Item;
                data.CoordP2 = this.ViewCoordP2.Item;
                data.AngleHA = this.ViewHA.Item;

                WriteToReg();

            }
        }
        #endregion
    }
    /// <summary>
    /// Read-only detail page for one surface. SurfaceID must be set before the view is initialised,
    /// because initialisation looks the surface up by that ID.
    /// </summary>
    public class SurfaceSelectDetailView : BaseView
    {
        public SurfaceSelectDetailView(DBConnection dbConnection)
        {
            DBConnection = dbConnection;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.CommonMenuItem_Detail;
            LayoutType = LayoutType.Setting;
        }
        public int SurfaceID { get; set; }
        #region JvSurface
        private DBConnection DBConnection { get; set; }
        #endregion
        
        public override void OnInitialzeView()
        {
           // The local variable refers to the same list object as ViewList, so the rows that
           // SetSurfaceInfo adds end up in the view's own list.
           var data = ViewList;
            SetSurfaceInfo(DBConnection,SurfaceID,ref data);
        }
        /// <summary>
        /// Returns false and leaves the rows unchanged when there is no connection or no surface
        /// with that ID. Otherwise it clears the list and adds three rows for the parent name, the
        /// surface name and the type. It then adds one row for each of Area2D, Area3D, ElevMin and
        /// ElevMax that has a value; for example, a definition with only Area2D and ElevMax set
        /// gives five rows.
        /// </summary>
        private static bool SetSurfaceInfo(DBConnection dbConnection, int surfaceID,ref List<BaseViewObject> listViewDatail)
        {
            if (dbConnection != null)
            {
                DbSurface dbSurface = DbSurface.SearchDB(dbConnection, surfaceID);
                if(dbSurface != null)
                {
                    // The parent record is looked up through the surface's SurfacesID. Its name
                    // fills the first row.
                    var dbSurfaces = DbSurfaces.SearchDB(dbConnection, dbSurface.SurfacesID);
                    listViewDatail.Clear();
                    listViewDatail.Add(new ViewDetail(Properties.Resources.SurfaceDetail_SurfaceParentName, dbSurfaces.Name));
                    listViewDatail.Add(new ViewDetail(Properties.Resources.SurfaceDetail_SurfaceName, dbSurface.Name));
                    listViewDatail.Add(new ViewDetail(Properties.Resources.CommonDetail_Note, SurfaceSelectView.SurfacesTypeToString(dbSurface.Type)));

                    DbSurfaceDefinition dbDefinition = DbSurfaceDefinition.SearchDB(dbConnection, dbSurface.SurfaceID);
                    if (dbDefinition != null)
                    {
                        if (dbDefinition.Area2DSurf.HasValue)
                            listViewDatail.Add(new ViewDetail(Properties.Resources.DataEditFormCtrlView_Areas2D, AppResources.ToStringArea(dbDefinition.Area2DSurf)));
                        if (dbDefinition.Area3DSurf.HasValue)
                            listViewDatail.Add(new ViewDetail(Properties.Resources.DataEditFormCtrlView_Areas3D, AppResources.ToStringArea(dbDefinition.Area3DSurf)));
                        if (dbDefinition.ElevMin.HasValue)
                            listViewDatail.Add(new ViewDetail(Properties.Resources.SurfaceDetail_ElevMin, dbDefinition.ElevMin));
                        if (dbDefinition.ElevMax.HasValue)
                            listViewDatail.Add(new ViewDetail(Properties.Resources.SurfaceDetail_ElevMax, dbDefinition.ElevMax));

                    }
                    return true;
                }
            } 
            return false;
        }
    }
}
