/*
 * Builds the form-control data-edit screens. A three-entry submenu leads to these screens. One
 * screen edits the name, code and note of a recorded measure point. Another lists the measure
 * points recorded for the ExtraFormControl section, sorted by cumulative distance, with a cross
 * section computed at each one. The last fills a road-plan cross-section list. In the list screen,
 * OnInitialzeView fetches points, sorts them, computes sections, builds rows and keeps the target
 * selector first. SetDetail and DeleteMsrPoint then act on a row the user picked. RegioData only
 * groups region-related lists and a method type.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Holds the lists and method type for region data; the constructor starts every list empty so
    /// callers can add to them without null checks.
    /// </summary>
    public class RegioData
    {
        public RegioData()
        {
            ListIndexReg = new List<int>();
            RegioPointList = new List<DataEditFormCtrlRegioMapView.ComposedPointRegio>();
            MeasurePointList = new List<FormControlMeasurePoint>();
         }
        public List<int> ListIndexReg { get; set; }

        public List<DataEditFormCtrlRegioMapView.ComposedPointRegio> RegioPointList
        {
            get;
            set;
        }
        public List<FormControlMeasurePoint> MeasurePointList
        {
            get;
            set;
        }
        public DataEditFormCtrlRegioMapView.MethodType MethodType
        {
            get;
            set;
        }
    }

    public class DataEditFormCtrlSubMenuView : BaseView
    {
        /// <summary>
        /// The upper-case names are aliases: ControlData and ROAD_XSECT are 0, UserData and
        /// USER_INPUT are 1, and RegionData and REGIO_MAP are 2, because RegionData follows the
        /// alias USER_INPUT = 1.
        /// </summary>
        public enum MenuItem
        {
            ControlData = 0,
            UserData,
            USER_INPUT = UserData,
            RegionData,
            REGIO_MAP = RegionData,
            ROAD_XSECT = ControlData,
        }
        /// <summary>
        /// Sets only the title and the SubMenu layout; the entries are added later, when
        /// OnInitialzeView runs.
        /// </summary>
        public DataEditFormCtrlSubMenuView(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.DataEditSubMenu_FormControl;
        }

        void Initialize()
        {
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> viewList = ViewList;
            // The property is copied to a local because a property cannot be passed by ref; the
            // method clears and refills that same list object, so ViewList itself is updated.
            DataEditFormCtrlSubMenuView.AddMenuItem(ref viewList);
        }

        /// <summary>
        /// Does nothing when list is null; otherwise it replaces the contents with the three
        /// entries in the order ControlData, UserData, RegionData, each pairing an icon, a caption
        /// and its enum value.
        /// </summary>
        static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                list.Clear();
                ListTool.AddMenuItem(DrawableType.ObservationFormCtrl_ControlData, Properties.Resources.DataEditSubMenuFormControl_ControlData, MenuItem.ControlData, ref list);
                ListTool.AddMenuItem(DrawableType.ObservationFormCtrl_UserData, Properties.Resources.DataEditSubMenuFormControl_UserData, MenuItem.UserData, ref list);
                ListTool.AddMenuItem(DrawableType.ObservationFormCtrl_RegioData, Properties.Resources.DataEditSubMenuFormControl_RegionData, MenuItem.RegionData, ref list);
            }
        }
    }

    public class DataEditFormCtrlUserRecordView : BaseView
    {

        public DataEditFormCtrlUserRecordView(DataCenter dataCenter)
        {
            Initialize();
            DataCenter = dataCenter;
        }

        /// <summary>
        /// Creates the three text rows in the order name, code, note; the same objects stay in the
        /// properties so SetupData can fill them and DoWork can read them back.
        /// </summary>
        void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.DataEditSubMenu_FormControl;
            LayoutType = LayoutType.Normal;
            ViewPointName = new ViewString();
            ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
            ViewList.Add(ViewPointName);
            ViewPointCode = new ViewString();
            ViewPointCode.TextMain = Properties.Resources.SurveyFormCtrlInput_PointCode;
            ViewList.Add(ViewPointCode);
            ViewPointNote = new ViewString();
            ViewPointNote.TextMain = Properties.Resources.CommonDetail_Note;
            ViewList.Add(ViewPointNote);
        }

        /// <summary>
        /// Holds the point name as it was when SetupData ran, so DoWork can pass both the original
        /// name and the possibly edited ViewPointName.Item.
        /// </summary>
        private string m_OldPointName = string.Empty;
        public ViewString ViewPointName { get; private set; }
        public ViewString ViewPointCode { get; private set; }
        public ViewString ViewPointNote { get; private set; }

        DataCenter DataCenter { get; set; }

        FormControlMeasurePoint FormControlMeasurePoint { get; set; }

        /// <summary>
        /// Call only after SetupData, which sets FormControlMeasurePoint and the old name; the
        /// overwrite and its result come from DataEditFormCtrlRecordView.OverWriteMeasurePoint.
        /// </summary>
        public async Task<bool> DoWork()
        {
            return await DataEditFormCtrlRecordView.OverWriteMeasurePoint(DataCenter, FormControlMeasurePoint, ViewPointName.Item, m_OldPointName, ViewPointCode.Item, ViewPointNote.Item);
        }

        public void SetupData(FormControlMeasurePoint formControlMeasurePoint)
        {
            // Keeps a new FormControlMeasurePoint built from the argument rather than the caller's
            // instance.
            FormControlMeasurePoint = new FormControlMeasurePoint(formControlMeasurePoint);
            m_OldPointName = formControlMeasurePoint.SurveyCoordinate.PointName;
            ViewPointName.Item = formControlMeasurePoint.SurveyCoordinate.PointName;
            ViewPointCode.Item = formControlMeasurePoint.TargetPointCode;
            // A null or empty note is shown as an empty string.
            ViewPointNote.Item = string.IsNullOrEmpty(formControlMeasurePoint.Note) ? string.Empty : formControlMeasurePoint.Note;
        }

        public override void OnInitialzeView()
        {
        }
    }

    public class DataEditFormCtrlXSectionUserSelectView : BaseView
    {
        /// <summary>
        /// Initialize must run first because it creates ViewRoadName, ViewCtlTarget and both lists,
        /// which the following lines fill; the selector starts at HeightComposedPnt and the road
        /// name comes from dataCenter.Horizontal.Name.
        /// </summary>
        public DataEditFormCtrlXSectionUserSelectView(DataCenter dataCenter, FormCtrlData formCtrlData)
        {
            DataCenter = dataCenter;
            FormCtrlData = formCtrlData;
            FormCtrlControl = new FormCtrlControl(dataCenter);
            Initialize();
            ViewRoadName.TextMain = Properties.Resources.RoadManagerMessage_InputRoadName;
            ViewRoadName.TextData = dataCenter.Horizontal.Name;
            ViewListTop.Add(ViewRoadName);
            ViewCtlTarget.TextMain = Properties.Resources.SurveyFormCtrlInput_CtrlTarget;
            ViewCtlTarget.Item = FormCtrlItemUserType.HeightComposedPnt;
            ViewList.Add(ViewCtlTarget);
            ViewTitle = Properties.Resources.DataEditSubMenu_FormControl;
        }

        void Initialize()
        {
            ViewListTop = new List<BaseViewObject>();
            ViewRoadName = new ViewDetail();
            ViewList = new List<BaseViewObject>();
            ViewCtlTarget = new View_CtlTarget();
            LayoutType = LayoutType.Setting;
        }

        #region メンバー

        DataCenter DataCenter { get; set; }
        FormCtrlData FormCtrlData { get; set; }
        FormCtrlControl FormCtrlControl { get; set; }
        /// <summary>
        /// Null until OnInitialzeView stores the fetched points; after that it holds the list that
        /// GetXSectionUser sorted in place.
        /// </summary>
        List<FormControlMeasurePoint> MeasurePointList { get; set; }

        public enum PopupMenuItem
        {
            Detail = 0,
            DETAIL = Detail,
            Edit,
            EDIT = Edit,
            Delete,
            DELETE = Delete,
        }

        #endregion

        #region ViewObject

        ViewDetail ViewRoadName { get; set; }
        View_CtlTarget ViewCtlTarget { get; set; }
        #endregion

        #region MainWorkerFunction

        /// <summary>
        /// Runs the pipeline in order: fetch the recorded points, compute one cross section per
        /// point, turn them into rows, then rebuild ViewList with the selector at the top.
        /// </summary>
        public override void OnInitialzeView()
        {
            List<FormControlMeasurePoint> measurePointList= MeasurePointList;
            GetRecordMeasurePointList(FormCtrlControl, ref measurePointList);
            MeasurePointList = measurePointList;

            List<DataEditFormCtrlUserXSectionItemData> xSectionList = new List<DataEditFormCtrlUserXSectionItemData>();
            GetXSectionUser(DataCenter, measurePointList, ref xSectionList);

            List<BaseViewObject> viewList = new List<BaseViewObject>();
            SetupListView(xSectionList, ref viewList);

            // Clearing and re-adding ViewCtlTarget means repeated calls rebuild the list instead
            // of appending, and the selector always stays the first entry.
            ViewList.Clear();
            ViewList.Add(ViewCtlTarget);
            ViewList.AddRange(viewList);
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when formCtrlControl is null; otherwise the
        /// ref list is replaced by the ExtraFormControl points returned from the control.
        /// </summary>
        static bool GetRecordMeasurePointList(FormCtrlControl formCtrlControl, ref List<FormControlMeasurePoint> measurePointList)
        {
            if (formCtrlControl != null)
            {
                if (measurePointList == null)
                {
                    measurePointList = new List<FormControlMeasurePoint>();
                }
                measurePointList.Clear();
                measurePointList = formCtrlControl.GetRecordMeasurePointList(FormControlMeasurePoint.MeasureSectionType.ExtraFormControl);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when dataCenter or measurePointList is null. The sort is done in place on
        /// the caller's list, so MeasurePointList keeps the new order; for example, cumulatives
        /// 120, 40, 80 become 40, 80, 120 and yield three sections in that order.
        /// </summary>
        static bool GetXSectionUser(DataCenter dataCenter, List<FormControlMeasurePoint> measurePointList, ref List<DataEditFormCtrlUserXSectionItemData> xSectionList)
        {
            if (dataCenter != null && measurePointList != null)
            {
                if (xSectionList == null)
                {
                    xSectionList = new List<DataEditFormCtrlUserXSectionItemData>();
                }
                xSectionList.Clear();

                measurePointList.Sort(delegate(FormControlMeasurePoint x, FormControlMeasurePoint y)
                {
                    return RoundCalc.Compare(x.MeasureCumulative, y.MeasureCumulative);
                });

                foreach (FormControlMeasurePoint item in measurePointList)
                {
                    XSection xSection = new XSection();
                    // Each section is computed at the point's cumulative distance, using the data
                    // center's current cross-section type, into a fresh XSection.
                    XSectionControlEx.CalcXSection(dataCenter, item.MeasureCumulative, xSection, dataCenter.XSectType);
                    DataEditFormCtrlUserXSectionItemData data = new DataEditFormCtrlUserXSectionItemData(item, xSection);
                    xSectionList.Add(data);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each row shows the section name as its title and "caption = distance" as its subtitle.
        /// The item data is attached with SetData so that popup handlers can get the measure point
        /// back, and the row gets the more icon.
        /// </summary>
        static bool SetupListView(List<DataEditFormCtrlUserXSectionItemData> xSectionList, ref List<BaseViewObject> viewList)
        {
            if (xSectionList != null && viewList != null)
            {
                viewList.Clear();
                foreach (DataEditFormCtrlUserXSectionItemData item in xSectionList)
                {
                    ViewDetail view = new ViewDetail();
                    view.ViewControlType = ViewControlType.ListView;
                    view.TextMain = item.XSection.Name;
                    view.TextSub = string.Format("{0} = {1}",
                        Properties.Resources.CommonRoad_Cumulative,
                        AppResources.ToString(item.XSection.CumulativDist));
                    view.SetData(item, string.Empty);
                    view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                    viewList.Add(view);
                }
                return true;
            }
            return false;
        }
        #endregion

        #region Private

        /// <summary>
        /// Changes and returns the FormCtrlData that was passed in. It takes the section and point
        /// from the row, the target from the selector's current value, and the User section type.
        /// It also builds a composed point from the point's code, CL length and surveyed
        /// coordinate.
        /// </summary>
        public FormCtrlData SetDetail(FormCtrlData formCtrolData, DataEditFormCtrlUserXSectionItemData item)
        {
            formCtrolData.XSection = item.XSection;
            formCtrolData.FormControlMeasurePoint = item.FormControlMeasurePoint;
            formCtrolData.WorkerType = FormControlMeasurePoint.MeasureSectionType.ExtraFormControl;
            formCtrolData.ItemUserType = ViewCtlTarget.Item;
            formCtrolData.XSectionType = FormCtrlSetup.FormCtrlXSectionType.User;

            ComposedPoint composedPoint = new ComposedPoint();
            composedPoint.Code = item.FormControlMeasurePoint.TargetPointCode;
            composedPoint.CLLength = item.FormControlMeasurePoint.CLLength;
            composedPoint.Coordinate = item.FormControlMeasurePoint.SurveyCoordinate.Coordinate;
            formCtrolData.ComposedPoint.SetComposedPoint(composedPoint);
            return formCtrolData;
        }

        public async Task<bool> DeleteMsrPoint(FormControlMeasurePoint item)
        {
            return await DeleteMsrPointMain(DataCenter, item);
        }

        /// <summary>
        /// Returns false when either argument is null or the user declines the confirmation, which
        /// shows the point code; otherwise it asks a new FormCtrlControl to delete the record and
        /// returns true.
        /// </summary>
        private static async Task<bool> DeleteMsrPointMain(DataCenter dataCenter, FormControlMeasurePoint item)
        {
            if (dataCenter != null && item != null)
            {
                FormCtrlControl formCtrlControl = new FormCtrlControl(dataCenter);

                //削除前に確認
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, item.TargetPointCode)) == true)
                {
                    formCtrlControl.DeleteFromDBRecordMeasurePoint(item);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region ListView

        /// <summary>
        /// ポップアップメニュー用コレクション
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            // Builds a new list on each access, with Detail (0), Edit (1) and Delete (2) in that
            // order.
            get
            {
                List<SelectItemData> list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref list);

                return list;
            }
        }
        #endregion

        #region [ViewObject]

        /// <summary>
        /// The target selector offers only Height and HeightComposedPnt, each with the caption
        /// chosen by the static ToString.
        /// </summary>
        public class View_CtlTarget : ViewObject
        {
            public View_CtlTarget()
            {
                StackList.Add(GetSelectItemData(FormCtrlItemUserType.Height));
                StackList.Add(GetSelectItemData(FormCtrlItemUserType.HeightComposedPnt));
                ViewControlType = ViewControlType.Select;
            }

            static SelectItemData GetSelectItemData(FormCtrlItemUserType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            public FormCtrlItemUserType Item
            {
                // The cast assumes the selected entry's data is a FormCtrlItemUserType.
                get { return (FormCtrlItemUserType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            /// <summary>
            /// Converts the generic item to FormCtrlItemUserType so that entries added through the
            /// base class carry the same caption as those made in the constructor.
            /// </summary>
            protected override void OnStackListAdd<T>(T item)
            {
                FormCtrlItemUserType typedItem = Util.Convert<T, FormCtrlItemUserType>(item);
                SelectItemData data = new SelectItemData(null, typedItem, ToString(typedItem));
                StackList.Add(data);
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Gives the caption for a type; the default branch covers HeightComposedPnt and any
            /// type not listed.
            /// </summary>
            static string ToString(FormCtrlItemUserType type)
            {
                switch (type)
                {
                    case FormCtrlItemUserType.Depth: return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Depth;
                    case FormCtrlItemUserType.Height: return "任意点高さ";
                    case FormCtrlItemUserType.SlopeLength: return Properties.Resources.SurveyFormCtrlFormCtrlItemType_SlopeLength;
                    case FormCtrlItemUserType.Width: return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Width;
                    default: return "構成点高さ";
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Pairs a recorded measure point with the cross section computed at its cumulative distance,
    /// so a list row can carry both.
    /// </summary>
    public class DataEditFormCtrlUserXSectionItemData
    {
        public DataEditFormCtrlUserXSectionItemData(FormControlMeasurePoint formControlMeasurePoint, XSection xSection)
        {
            FormControlMeasurePoint = formControlMeasurePoint;
            XSection = xSection;
        }

        public FormControlMeasurePoint FormControlMeasurePoint { get; private set; }
        public XSection XSection { get; private set; }
    }

    public class DataEditFormControlXSectionListView : BaseRoadPlanListView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">DataCenterのインスタンス</param>
        /// <param name="data">ログイック用引数</param>
        public DataEditFormControlXSectionListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
        }

        /// <summary>
        /// ListViewに表示する用のデータセット
        /// </summary>
        /// <param name="data">ログイック用引数</param>
        /// <param name="viewList">BaseViewObjectのコレクション</param>
        /// <returns>成功の可否</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            // Returns false and leaves viewList untouched when the logic data cannot be turned
            // into RoadPlanXSectionData; otherwise the list is cleared before being refilled, so
            // old rows are not kept.
            RoadPlanXSectionData logicData = RoadPlanXSectionData.GetInstance(data);
            if (logicData != null)
            {
                viewList.Clear();
                
                logicData.SetViewXSectionListFromControl(true, true, ref viewList);
                return true;

            }
            return false;
        }
    }
}
