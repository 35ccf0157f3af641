/*
 * Builds a map view for choosing which form-control points feed an area or length calculation, and
 * writes the choice into a RegioData object. InitializeControl loads target scopes, composed
 * points and controlled measure points from the database and offers the available methods.
 * OnCadControlDrawBase creates the CAD layer and draws either the scope outlines or the points
 * tapped so far. SetEntitySelected turns taps into a scope choice (Area, Length) or a growing
 * chain of picked icons (AreaAll, LengthAll) in m_ListMsrCmpData. DoWork then copies the matched
 * points into RegioData and checks that there are enough of them.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Holds the two selection views, the lists filled by InitializeControl, the current pick list,
    /// and a CadDraw bound to a single named layer that every drawing routine deletes and
    /// recreates.
    /// </summary>
    public class DataEditFormCtrlRegioMapView : BaseDetailMapView
    {
        /// <summary>
        /// Selection control whose entries are MethodType values, each shown with the fixed label
        /// that the static ToString overload gives it.
        /// </summary>
        public class View_RegioType : ViewObject
        {
            public View_RegioType()
            {
                // Select makes the control behave as a pick list, so Item and StackList refer to
                // the chosen entry.
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// The getter casts the stored selection data back to MethodType. The setter stores the
            /// value together with its label, so Item and the displayed text stay in step.
            /// </summary>
            public MethodType Item
            {
                get
                {
                    return (MethodType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// Runs for each item added to the control. Boxing an enum value never yields null, so
            /// the null check only filters out null reference items.
            /// </summary>
            protected override void OnStackListAdd<T>(T item)
            {
                var data = (object)item;
                if (data != null)
                {
                    var title = ToString((MethodType)data);

                    var selectItem = new SelectItemData(data, title);
                    StackList.Add(selectItem);
                }
            }

            /// <summary>
            /// Returns the text of the current selection, not the type name.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Maps each of the four methods to its display label. Any other value yields an empty
            /// string.
            /// </summary>
            private static string ToString(MethodType type)
            {
                switch (type)
                {
                    case MethodType.Area:
                        return "面積";
                    case MethodType.AreaAll:
                        return "面積：全点";
                    case MethodType.Length:
                        return "延長";
                    case MethodType.LengthAll:
                        return "延長：全点";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as View_RegioType, but its entries are TargetScope structs and each is
        /// labelled with its ScopeName.
        /// </summary>
        public class View_TargetScope : ViewObject
        {
            public View_TargetScope()
            {
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Unboxing returns a copy of the struct, but the copy holds the same list references
            /// as the stored scope.
            /// </summary>
            public TargetScope Item
            {
                get
                {
                    return (TargetScope)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// TargetScope is a struct, so the boxed item is never null and every scope added gets
            /// an entry.
            /// </summary>
            protected override void OnStackListAdd<T>(T item)
            {
                var data = (object)item;
                if (data != null)
                {
                    var title = ToString((TargetScope)data);

                    var selectItem = new SelectItemData(data, title);
                    StackList.Add(selectItem);
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(TargetScope type)
            {
                return type.ScopeName;
            }
        }

        /// <summary>
        /// Area and Length work on scopes defined in the database. AreaAll and LengthAll work on
        /// points the user taps on the map. The area methods treat the outline as a closed loop and
        /// the length methods as an open chain.
        /// </summary>
        public enum MethodType
        {
            Area,
            Length,
            AreaAll,
            LengthAll
        }

        /// <summary>
        /// Groups form-control target points under one scope name. ListComposedPntID and
        /// ListRegioName are parallel lists: entry i of the name list is the regio name of the
        /// target row that entry i of the ID list came from.
        /// </summary>
        public struct TargetScope
        {
            public string ScopeName;
            public List<int> ListComposedPntID;
            public List<string> ListRegioName;
        }

        /// <summary>
        /// A ComposedPoint tagged with the regio name, which DrawMapMain and the group helpers use
        /// to split one scope into separate outlines.
        /// </summary>
        public class ComposedPointRegio : ComposedPoint
        {
            public ComposedPointRegio()
            {
            }

            public ComposedPointRegio(ComposedPoint input) : base(input)
            {
            }

            public string RegioName { get; set; }
        }

        /// <summary>
        /// Only stores its inputs and builds the selection views. No database reads happen until
        /// InitializeControl runs.
        /// </summary>
        public DataEditFormCtrlRegioMapView(DataCenter dataCenter, RegioData regioData)
        {
            DataCenter = dataCenter;
            m_RecordControl = new FormCtrlControl(dataCenter);
            RegioData = regioData;

            Initialize();
        }

        /// <summary>
        /// Receives the method and point lists that DoWork produces.
        /// </summary>
        private RegioData RegioData { get; set; }

        /// <summary>
        /// Stays null until OnCadControlDrawBase runs, and the drawing helpers do nothing while it
        /// is null.
        /// </summary>
        private CadDraw CadDraw { get; set; }

        /// <summary>
        /// Puts the method selector first and the scope selector second in the top list, and wires
        /// their change handlers.
        /// </summary>
        private void Initialize()
        {
            ViewListTop = new List<BaseViewObject>();
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.DataEditSubMenu_FormControl;

            ViewRegioType = new View_RegioType();
            ViewRegioType.TextMain = Properties.Resources.SurveyFormCtrlInput_CalcWay;
            ViewRegioType.SelectedChanged += new EventHandler(viewRegioType_SelectedChanged);
            ViewListTop.Add(ViewRegioType);

            ViewTargetScope = new View_TargetScope();
            ViewTargetScope.TextMain = Properties.Resources.SurveyFormCtrlInput_TargetScope;
            ViewTargetScope.SelectedChanged += new EventHandler(viewTargetScope_SelectedChanged);
            ViewListTop.Add(ViewTargetScope);
        }

        public View_RegioType ViewRegioType { get; set; }

        public View_TargetScope ViewTargetScope { get; set; }

        /// <summary>
        /// The map popup menu comes entirely from the base-class rotate/scale/point-name helper.
        /// </summary>
        public override List<SelectItemData> PopupMenuMap
        {
            get
            {
                return GetPopupMenuMap_RotateScalePointName();
            }
        }

        /// <summary>
        /// Must run before DoWork or SetEntitySelected, because it fills the scope lists,
        /// m_ListDbCmp and m_ListMsrPoint. The scopes are loaded before SetCombMethod, since Area
        /// and Length are offered only when their scope lists are non-empty.
        /// </summary>
        public void InitializeControl()
        {
            // Passing the fields by ref lets the helper create a list when a field is null.
            GetCtrlTarget(DataCenter, ref m_TargetArea, ref m_TargetLength);

            GetMsrPonts(DataCenter, ref m_ListDbCmp, ref m_ListMsrPoint);

            SetCombMethod(m_TargetArea, m_TargetLength, ViewRegioType);
            // The first method listed is Area when any area scope exists, otherwise Length when
            // any length scope exists, otherwise AreaAll.
            ViewRegioType.SelectFirstStackList();
        }

        /// <summary>
        /// Clears both lists before filling them, so repeated calls do not pile up entries. It
        /// returns false, leaving the lists empty, when there is no data center, no XSections, or
        /// the database returns no list.
        /// </summary>
        private static bool GetCtrlTarget(DataCenter dataCenter, ref List<TargetScope> listTargetArea, ref List<TargetScope> listTargetLength)
        {
            if (listTargetArea == null)
            {
                listTargetArea = new List<TargetScope>();
            }
            listTargetArea.Clear();

            if (listTargetLength == null)
            {
                listTargetLength = new List<TargetScope>();
            }
            listTargetLength.Clear();

            if (dataCenter != null)
            {
                if (dataCenter.XSections != null)
                {
                    var listTarget = FormCtrlTarget.GetFormCtrlTargetListAllFromDB(dataCenter.DBConnection, dataCenter.XSections.XSectionsID);
                    if (listTarget != null)
                    {
                        // Each target row is routed by its ControlItem. Rows of any other item
                        // type are ignored.
                        foreach (var target in listTarget)
                        {
                            if (target.ControlItem == FormCtrlItemType.Area)
                            {
                                SetTargetScope(dataCenter, target, ref listTargetArea);
                            }
                            if (target.ControlItem == FormCtrlItemType.Length)
                            {
                                SetTargetScope(dataCenter, target, ref listTargetLength);
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the scope whose name equals target.TargetScope, or appends a new one, and then
        /// adds each of the target's points with the target's regio name. For example, two rows in
        /// scope "A", regio r1 with 3 points and regio r2 with 2 points, give one scope with 5 IDs
        /// and names r1, r1, r1, r2, r2.
        /// </summary>
        private static bool SetTargetScope(DataCenter dataCenter, FormCtrlTarget target, ref List<TargetScope> tScope)
        {
            if (dataCenter != null)
            {
                if (target != null)
                {
                    if (tScope != null)
                    {
                        var i = 0;
                        // This is a linear search. After the loop, i is either the matching index
                        // or tScope.Count.
                        for (i = 0; i < tScope.Count; i++)
                        {
                            if (tScope[i].ScopeName == target.TargetScope)
                            {
                                break;
                            }
                        }

                        // When i equals Count there was no match, and the new scope is appended at
                        // index Count, so i now addresses it.
                        if (i == tScope.Count)
                        {
                            // All three fields are assigned before Add because C# requires a
                            // struct local to be fully assigned before it is used.
                            TargetScope item;
                            item.ScopeName = target.TargetScope;
                            item.ListComposedPntID = new List<int>();
                            item.ListRegioName = new List<string>();
                            tScope.Add(item);
                        }

                        var listFormCtrlTargetPnt = FormCtrlTargetPnt.GetFormCtrlTargetPntListFromDB(dataCenter.DBConnection, target.FormCtrlTargetID);
                        if (listFormCtrlTargetPnt != null)
                        {
                            foreach (var target1 in listFormCtrlTargetPnt)
                            {
                                // tScope[i] returns a copy of the struct, but Add goes to the
                                // shared list, so the stored scope does gain the point.
                                tScope[i].ListComposedPntID.Add(target1.ComposedPntID);
                                tScope[i].ListRegioName.Add(target.TargetRegio);
                            }
                            // Returns true even if the target has no points. It returns false when
                            // the database returns null, and a scope created above remains in the
                            // list, empty.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gathers every composed point of every build form in the cross-section set into
        /// listDbCmp. It then fetches the controlled measure points through a fresh
        /// FormCtrlControl. listMsrPoint is replaced rather than cleared, and only when the
        /// build-form list is non-null, so otherwise it keeps its old value, which is null on the
        /// first call.
        /// </summary>
        private static bool GetMsrPonts(DataCenter dataCenter, ref List<DbComposedPnt> listDbCmp, ref List<FormControlMeasurePoint> listMsrPoint)
        {
            if (dataCenter != null)
            {
                if (dataCenter.XSections != null)
                {
                    if (listDbCmp == null)
                    {
                        listDbCmp = new List<DbComposedPnt>();
                    }
                    listDbCmp.Clear();

                    var paths = DbBuildForm.GetBuildFormAllListFromDB(dataCenter.DBConnection, dataCenter.XSections.XSectionsID);
                    if (paths != null)
                    {
                        foreach (var path in paths)
                        {
                            var points = DbComposedPnt.GetComposedPntListFromDB(dataCenter.DBConnection, path.BuildFormID);
                            if (points != null)
                            {
                                listDbCmp.AddRange(points);
                            }
                        }

                        var record = new FormCtrlControl(dataCenter);
                        listMsrPoint = record.GetRecordMeasurePointList(FormControlMeasurePoint.MeasureSectionType.Controled);

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the method list in a fixed order. Area and Length appear only when at least one
        /// scope of that kind exists, while AreaAll and LengthAll are always added. For example,
        /// two area scopes and no length scopes give Area, AreaAll, LengthAll.
        /// </summary>
        private static bool SetCombMethod(List<TargetScope> targetArea, List<TargetScope> targetLength, View_RegioType viewRegioType)
        {
            if (viewRegioType != null)
            {
                var list = new List<MethodType>();

                viewRegioType.Clear();
                if ((targetArea != null) && (targetArea.Count > 0))
                {
                    list.Add(MethodType.Area);
                }
                if ((targetLength != null) && (targetLength.Count > 0))
                {
                    list.Add(MethodType.Length);
                }
                list.Add(MethodType.AreaAll);
                list.Add(MethodType.LengthAll);

                viewRegioType.AddRange(list);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the chosen method in RegioData, fills RegioData's point lists, and requires at
        /// least 4 matched points for area methods and at least 2 for length methods. When there
        /// are too few, it warns and returns false. An unrecognised method also returns false,
        /// without a warning.
        /// </summary>
        public bool DoWork()
        {
            RegioData.MethodType = ViewRegioType.Item;

            // Receives every resolved point of the selected scope for the Area and Length methods.
            var listComposedPointRegio = new List<ComposedPointRegio>();

            switch (RegioData.MethodType)
            {
                case MethodType.Area:
                    // Rebuilds m_ListMsrCmpData from the selected scope, discarding any tapped
                    // picks.
                    GetMsrCmpData(DataCenter, m_TargetArea, ViewTargetScope.Item, m_ListMsrPoint, ref m_ListMsrCmpData, ref listComposedPointRegio);

                    // The two-argument overload lets RegioPointList hold all scope points while
                    // MeasurePointList holds only those with a matching measure point.
                    GetMsrPntData(m_ListMsrCmpData, listComposedPointRegio);

                    // The count checked is the number of matched measure points. A scope of 5
                    // points of which 3 have controlled measure points gives 3, which is below 4,
                    // so the warning appears.
                    if (!CheckInputData(m_ListMsrCmpData, 4))
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
                        return false;
                    }
                    return true;

                case MethodType.Length:
                    GetMsrCmpData(DataCenter, m_TargetLength, ViewTargetScope.Item, m_ListMsrPoint, ref m_ListMsrCmpData, ref listComposedPointRegio);

                    GetMsrPntData(m_ListMsrCmpData, listComposedPointRegio);

                    if (!CheckInputData(m_ListMsrCmpData, 2))
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
                        return false;
                    }
                    return true;

                case MethodType.AreaAll:
                    // Uses the taps collected by SetEntitySelected. The one-argument overload
                    // keeps the measure and regio point lists the same length.
                    GetMsrPntData(m_ListMsrCmpData);

                    if (!CheckInputData(m_ListMsrCmpData, 4))
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
                        return false;
                    }
                    return true;

                case MethodType.LengthAll:
                    GetMsrPntData(m_ListMsrCmpData);

                    if (!CheckInputData(m_ListMsrCmpData, 2))
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
                        return false;
                    }
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs a measure point with its composed point. Tapped picks also keep the marker icon
        /// and the line drawn to it from the previous pick. Entries built from a scope have a null
        /// icon and a null line.
        /// </summary>
        private class MsrCmpData
        {
            public MsrCmpData(CadIconEntity cadIconEntity, CadLineEntity cadLineEntity, FormControlMeasurePoint formControlMeasurePoint, ComposedPointRegio composedPointRegio)
            {
                CadIconEntity = cadIconEntity;
                CadLineEntity = cadLineEntity;
                FormControlMeasurePoint = formControlMeasurePoint;
                ComposedPointRegio = composedPointRegio;
            }

            public CadIconEntity CadIconEntity { get; set; }

            public CadLineEntity CadLineEntity { get; set; }

            public FormControlMeasurePoint FormControlMeasurePoint { get; private set; }

            public ComposedPointRegio ComposedPointRegio { get; private set; }
        }

        /// <summary>
        /// Area scopes, filled by GetCtrlTarget. Each scope's position here matches its position in
        /// ViewTargetScope and its lines' DataHandle.
        /// </summary>
        private List<TargetScope> m_TargetArea = new List<TargetScope>();

        private List<TargetScope> m_TargetLength = new List<TargetScope>();

        /// <summary>
        /// Used by tap handling to find the controlled measure point for a tapped composed point.
        /// </summary>
        private FormCtrlControl m_RecordControl;

        /// <summary>
        /// The current selection. Tap handling, redrawing and DoWork all share it, and it is
        /// emptied whenever the method changes.
        /// </summary>
        private List<MsrCmpData> m_ListMsrCmpData = new List<MsrCmpData>();

        /// <summary>
        /// Every composed point of the cross-section set, used to resolve a tapped icon's
        /// DataHandle.
        /// </summary>
        private List<DbComposedPnt> m_ListDbCmp = new List<DbComposedPnt>();

        /// <summary>
        /// Stays null until InitializeControl runs.
        /// </summary>
        private List<FormControlMeasurePoint> m_ListMsrPoint;

        /// <summary>
        /// Finds the scope by name in regioList and resolves its points. It copies them into
        /// listComposedPointRegio and keeps in listMsrCmpData only the points that have a measure
        /// point whose TargetPointID equals their ComposedPntID. If no point resolves, both lists
        /// are left untouched and the result is false.
        /// </summary>
        private static bool GetMsrCmpData(DataCenter dataCenter, List<TargetScope> regioList, TargetScope scope, List<FormControlMeasurePoint> listMsrPoint, ref List<MsrCmpData> listMsrCmpData, ref List<ComposedPointRegio> listComposedPointRegio)
        {
            if (dataCenter != null)
            {
                if (regioList != null)
                {
                    if ((listMsrPoint != null) && (listComposedPointRegio != null))
                    {
                        // The match is by name, so the scope stored in regioList is used.
                        // FindIndex yields -1 when no name matches.
                        var index = regioList.FindIndex(input => input.ScopeName == scope.ScopeName);
                        var list = GetRegioCoord(dataCenter, Util.Find(regioList, index));
                        if (list != null)
                        {
                            listComposedPointRegio.Clear();
                            listComposedPointRegio.AddRange(list);

                            if (listMsrCmpData == null)
                            {
                                listMsrCmpData = new List<MsrCmpData>();
                            }
                            listMsrCmpData.Clear();
                            foreach (var item in list)
                            {
                                // Takes the first matching measure point. Points without one are
                                // left out of listMsrCmpData.
                                var measurePoint = listMsrPoint.Find(input => input.TargetPointID == item.ComposedPntID);
                                if (measurePoint != null)
                                {
                                    var data = new MsrCmpData(null, null, measurePoint, item);
                                    listMsrCmpData.Add(data);
                                }
                            }

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the three RegioData lists and refills them in parallel. ListIndexReg receives 0,
        /// 1, …, n-1.
        /// </summary>
        private void GetMsrPntData(List<MsrCmpData> listMsrCmpData)
        {
            RegioData.ListIndexReg.Clear();
            RegioData.MeasurePointList.Clear();
            RegioData.RegioPointList.Clear();

            if (listMsrCmpData != null)
            {
                for (int i = 0; i < listMsrCmpData.Count; i++)
                {
                    var msrCmpData = listMsrCmpData[i];

                    RegioData.ListIndexReg.Add(i);
                    RegioData.MeasurePointList.Add(msrCmpData.FormControlMeasurePoint);
                    RegioData.RegioPointList.Add(msrCmpData.ComposedPointRegio);
                }
            }
        }

        /// <summary>
        /// The index and measure lists come from the matched entries, and the regio list from the
        /// whole scope, so the regio list can be longer.
        /// </summary>
        private void GetMsrPntData(List<MsrCmpData> listMsrCmpData, List<ComposedPointRegio> listComposedPointRegio)
        {
            RegioData.ListIndexReg.Clear();
            RegioData.MeasurePointList.Clear();
            RegioData.RegioPointList.Clear();

            if (listMsrCmpData != null)
            {
                for (int i = 0; i < listMsrCmpData.Count; i++)
                {
                    var msrCmpData = listMsrCmpData[i];

                    RegioData.ListIndexReg.Add(i);
                    RegioData.MeasurePointList.Add(msrCmpData.FormControlMeasurePoint);
                }
            }

            if (listComposedPointRegio != null)
            {
                RegioData.RegioPointList.AddRange(listComposedPointRegio);
            }
        }

        /// <summary>
        /// A null list fails the check, and so does a list with fewer than minMum entries.
        /// </summary>
        private static bool CheckInputData(List<MsrCmpData> list, int minMum)
        {
            if ((list != null) && (list.Count >= minMum))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tap handler for the map. For Area and Length, a tapped scope line's DataHandle, set by
        /// callBack_DrawTargetScope, is its scope index, and that scope becomes selected. For
        /// AreaAll and LengthAll, icon taps add or remove picks, with true meaning a closed loop.
        /// Exceptions are shown in a message box and not rethrown.
        /// </summary>
        public void SetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                var e = new CadControl.SelectEntityEventArgs(entList, me);
                switch (ViewRegioType.Item)
                {
                    case MethodType.Area:
                    case MethodType.Length:
                        var index = SearchSelectRegio(e);
                        // The range check rejects -1 and any handle that does not index the scope
                        // list.
                        if ((0 <= index) && (index < ViewTargetScope.StackList.Count))
                        {
                            ViewTargetScope.Item = (TargetScope)ViewTargetScope.StackList[index].Data;
                        }
                        break;

                    case MethodType.AreaAll:
                        // Nothing changes while CadDraw is still null, because the helper checks
                        // it first.
                        SearchSelectRegio(m_RecordControl, CadDraw, m_ListDbCmp, e, true, ref m_ListMsrCmpData);
                        break;

                    case MethodType.LengthAll:
                        SearchSelectRegio(m_RecordControl, CadDraw, m_ListDbCmp, e, false, ref m_ListMsrCmpData);
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Returns the DataHandle of the first tapped line or polyline whose handle is not -1, and
        /// plays the pick sound. If the only lines or polylines hit had handle -1, it plays the
        /// fail sound. If no line or polyline was hit, it returns -1 silently.
        /// </summary>
        private static int SearchSelectRegio(CadControl.SelectEntityEventArgs e)
        {
            var flag = false;
            foreach (var entity in e.EntityList)
            {
                switch (entity.Type)
                {
                    case CadEntity.EntityType.Line:
                        var cadLineEntity = new CadLineEntity(default(Coordinate), default(Coordinate));
                        cadLineEntity = (CadLineEntity)entity;
                        flag = true;
                        if (cadLineEntity.DataHandle == -1)
                        {
                            continue;
                        }

                        Sound_Pic();
                        return cadLineEntity.DataHandle;

                    case CadEntity.EntityType.Polyline:
                        var cadPolylineEntity = new CadPolylineEntity();
                        cadPolylineEntity = (CadPolylineEntity)entity;
                        flag = true;
                        if (cadPolylineEntity.DataHandle == -1)
                        {
                            continue;
                        }

                        Sound_Pic();
                        return cadPolylineEntity.DataHandle;
                }
            }

            if (flag)
            {
                Sound_Fail();
            }

            return -1;
        }

        private static void Sound_Pic()
        {
            Sound.Play(Sound.CommonSound.Pic);
        }

        private static void Sound_Fail()
        {
            Sound.Play(Sound.CommonSound.Fail);
        }

        /// <summary>
        /// Collects the tapped icons. If any has DataHandle &lt;= 0, only the first such icon is
        /// removed as an existing pick. Otherwise the icons with DataHandle &gt;= 0 are tried in
        /// order, and the first one DrawIcon accepts becomes a new pick. Because removal is checked
        /// first, a tap that hits both a marker and a point only removes.
        /// </summary>
        private static bool SearchSelectRegio(FormCtrlControl recordControl, CadDraw cadDraw, List<DbComposedPnt> listDbCmp, CadControl.SelectEntityEventArgs e, bool mode, ref List<MsrCmpData> msrCmpData)
        {
            if (recordControl != null)
            {
                if (cadDraw != null)
                {
                    if (listDbCmp != null)
                    {
                        if (e != null)
                        {
                            var listCadIconEntity = new List<CadIconEntity>();
                            foreach (var entity in e.EntityList)
                            {
                                if (entity.Type == CadEntity.EntityType.Icon)
                                {
                                    var iconEntity = new CadIconEntity((BitmapFrame)null);
                                    iconEntity = (CadIconEntity)entity;
                                    listCadIconEntity.Add(iconEntity);
                                }
                            }

                            var result = listCadIconEntity.FindAll(input => input.DataHandle <= 0);
                            if ((result != null) && (result.Count > 0))
                            {
                                var index = 0;
                                RemoveIcon(cadDraw, result[index], mode, ref msrCmpData);
                                result.Clear();

                                Sound_Pic();
                                return true;
                            }

                            result = listCadIconEntity.FindAll(input => (input.DataHandle >= 0));
                            if ((result != null) && (result.Count > 0))
                            {
                                for (var j = 0; j < result.Count; j++)
                                {
                                    if (DrawIcon(recordControl, cadDraw, result[j], listDbCmp, mode, ref msrCmpData))
                                    {
                                        Sound_Pic();
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the icon's DataHandle to composed points and takes the first one that has a
        /// controlled measure point. The new pick gets a line from the previous last pick. In
        /// closed mode, the first entry's line is redrawn to run from the first pick to the newest
        /// one, so it always closes the loop.
        /// </summary>
        private static bool DrawIcon(FormCtrlControl recordControl, CadDraw cadDraw, CadIconEntity cadIconEntity, List<DbComposedPnt> listDbCmp, bool mode, ref List<MsrCmpData> msrCmpData)
        {
            if ((recordControl != null) && (cadDraw != null) && (listDbCmp != null) && (cadIconEntity != null))
            {
                var result = listDbCmp.FindAll(input => input.ComposedPntID == cadIconEntity.DataHandle);
                if (result != null)
                {
                    for (int j = 0; j < result.Count; j++)
                    {
                        var msrPoint = recordControl.FindMeasurePointByComposedPointID(result[j].ComposedPntID, FormControlMeasurePoint.MeasureSectionType.Controled);
                        if (msrPoint != null)
                        {
                            var first = Util.Find(msrCmpData, 0);
                            var last = Util.Find(msrCmpData, msrCmpData.Count - 1);

                            CadLineEntity lineLast = null;
                            if ((mode) && (first != null) && (first.CadIconEntity != null))
                            {
                                cadDraw.DeleteLine(first.CadLineEntity);
                                first.CadLineEntity = null;
                                first.CadLineEntity = DrawLine(cadDraw, first.CadIconEntity.Location, cadIconEntity.Location);
                            }

                            if ((last != null) && (last.CadIconEntity != null))
                            {
                                lineLast = DrawLine(cadDraw, last.CadIconEntity.Location, cadIconEntity.Location);
                            }

                            // A marker icon is drawn at the tapped location, and the stored
                            // composed point takes that location as its coordinate.
                            var icon = cadDraw.DrawIcon(DrawableType.Cancel, cadIconEntity.Location);
                            if (icon != null)
                            {
                                if (msrCmpData == null)
                                {
                                    msrCmpData = new List<MsrCmpData>();
                                }

                                var composedPointRegio = DbComposedPntToComposedPointRegio(result[j], icon.Location);
                                var data = new MsrCmpData(icon, lineLast, msrPoint, composedPointRegio);
                                msrCmpData.Add(data);

                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Changing the method discards the picks and redraws. For the All methods the layer is
        /// recreated empty, so old markers disappear as well.
        /// </summary>
        private void viewRegioType_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                var viewItem = sender as View_RegioType;
                if (viewItem != null)
                {
                    if (m_ListMsrCmpData != null)
                    {
                        m_ListMsrCmpData.Clear();
                    }
                    DrawTargetScope(viewItem.Item);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void viewTargetScope_SelectedChanged(object sender, EventArgs e)
        {
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            return false;
        }

        /// <summary>
        /// Acts only on a RoadCadControl. It creates CadDraw and the layer first, hides stations
        /// and draws the cross-section control, and only then draws the current method's content,
        /// which needs CadDraw.
        /// </summary>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            var control = cadcontrol as RoadCadControl;
            if (control != null)
            {
                RoadCadControl = control;

                CadDraw = new CadDraw(RoadCadControl);
                CadDraw.CreateLayer(layerName, true);

                control.UnDrawStation();

                control.DrawXSectionCtrl(DataCenter);

                DrawTargetScope(ViewRegioType.Item);
            }
        }

        /// <summary>
        /// Area and Length draw the scope outlines and show the scope selector. AreaAll and
        /// LengthAll redraw the picks and hide it.
        /// </summary>
        private void DrawTargetScope(MethodType type)
        {
            switch (type)
            {
                case MethodType.Area:
                    DrawTargetScope(DataCenter, CadDraw, m_TargetArea, true);

                    // Showing the selector also refills it and selects its first scope, so each
                    // redraw resets the scope choice.
                    ControlVisible = true;
                    break;

                case MethodType.Length:
                    DrawTargetScope(DataCenter, CadDraw, m_TargetLength, false);

                    ControlVisible = true;
                    break;

                case MethodType.AreaAll:
                    DrawTargetScope(CadDraw, true, m_ListMsrCmpData);

                    ControlVisible = false;
                    break;

                case MethodType.LengthAll:
                    DrawTargetScope(CadDraw, false, m_ListMsrCmpData);

                    ControlVisible = false;
                    break;
            }
        }

        /// <summary>
        /// Write-only switch. Setting it to true also repopulates the scope selector for the
        /// current method.
        /// </summary>
        private bool ControlVisible
        {
            set
            {
                ViewTargetScope.Visible = value;
                if (value)
                {
                    SetCombRegio(ViewRegioType.Item, m_TargetArea, m_TargetLength, ViewTargetScope);
                }
            }
        }

        /// <summary>
        /// Clears the selector and, for Area or Length, fills it with that kind's scopes in list
        /// order and selects the first. The All methods leave it empty.
        /// </summary>
        private static bool SetCombRegio(MethodType type, List<TargetScope> targetArea, List<TargetScope> targetLength, View_TargetScope viewTargetScope)
        {
            if (viewTargetScope != null)
            {
                viewTargetScope.Clear();

                switch (type)
                {
                    case MethodType.AreaAll:
                    case MethodType.LengthAll:
                        break;

                    case MethodType.Area:
                        if (targetArea != null)
                        {
                            viewTargetScope.AddRange(targetArea);
                            viewTargetScope.SelectFirstStackList();
                            return true;
                        }
                        break;

                    case MethodType.Length:
                        if (targetLength != null)
                        {
                            viewTargetScope.AddRange(targetLength);
                            viewTargetScope.SelectFirstStackList();
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Recreates the layer and redraws every pick: a new marker replaces each entry's icon, and
        /// a line runs from the previous pick. In closed mode the first entry links back to the
        /// last. Three picks P1, P2, P3 give lines P3–P1 on P1, P1–P2 on P2 and P2–P3 on P3. A
        /// single pick gets no line.
        /// </summary>
        private static bool DrawTargetScope(CadDraw cadDraw, bool mode, List<MsrCmpData> msrCmpData)
        {
            if (cadDraw != null)
            {
                if (msrCmpData != null)
                {
                    cadDraw.DeleteLayer(layerName);
                    cadDraw.CreateLayer(layerName, true);

                    for (int i = 0; i < msrCmpData.Count; i++)
                    {
                        var currentData = Util.Find(msrCmpData, i);
                        var preData = Util.Find(msrCmpData, i - 1);
                        if (mode)
                        {
                            if ((i == 0) && (msrCmpData.Count > 1))
                            {
                                preData = Util.Find(msrCmpData, msrCmpData.Count - 1);
                            }
                        }

                        if ((currentData != null) && (currentData.CadLineEntity != null))
                        {
                            // The old line was already removed along with the layer, so only the
                            // reference is dropped here.
                            currentData.CadLineEntity = null;
                        }

                        if ((preData != null) && (currentData != null))
                        {
                            currentData.CadLineEntity = DrawLine(cadDraw, preData.CadIconEntity.Location, currentData.CadIconEntity.Location);
                        }

                        if (currentData != null)
                        {
                            currentData.CadIconEntity = cadDraw.DrawIcon(DrawableType.Cancel, currentData.CadIconEntity.Location);
                        }
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the entry that owns the tapped icon and deletes the lines owned by it and by the
        /// next entry. It links the previous pick to the next one and, in closed mode when the last
        /// pick is removed, redraws the first entry's closing line to the new last pick. Removing
        /// P2 from P1, P2, P3 leaves P3 with the line P1–P3.
        /// </summary>
        private static bool RemoveIcon(CadDraw cadDraw, CadIconEntity cadIconEntity, bool mode, ref List<MsrCmpData> msrCmpData)
        {
            if (cadIconEntity != null)
            {
                if (cadDraw != null)
                {
                    if (msrCmpData != null)
                    {
                        var index = msrCmpData.FindIndex(input => input.CadIconEntity == cadIconEntity);
                        if ((0 <= index) && (index < msrCmpData.Count))
                        {
                            var next = Util.Find(msrCmpData, index + 1);
                            var current = Util.Find(msrCmpData, index);
                            var pre = Util.Find(msrCmpData, index - 1);

                            if ((next != null) && (next.CadLineEntity != null))
                            {
                                cadDraw.DeleteLine(next.CadLineEntity);
                                next.CadLineEntity = null;
                            }

                            if ((current != null) && (current.CadLineEntity != null))
                            {
                                cadDraw.DeleteLine(current.CadLineEntity);
                                current.CadLineEntity = null;
                            }

                            if (pre != null)
                            {
                                if ((pre.CadIconEntity != null) && (next != null))
                                {
                                    if (next.CadIconEntity != null)
                                    {
                                        next.CadLineEntity = DrawLine(cadDraw, pre.CadIconEntity.Location, next.CadIconEntity.Location);
                                    }
                                }
                            }

                            if (mode)
                            {
                                if ((index == msrCmpData.Count - 1) && (msrCmpData.Count > 1))
                                {
                                    var lineFirst = Util.Find(msrCmpData, 0);
                                    if (lineFirst != null)
                                    {
                                        if (lineFirst.CadLineEntity != null)
                                        {
                                            cadDraw.DeleteLine(lineFirst.CadLineEntity);

                                            if (pre != null)
                                            {
                                                if (pre.CadIconEntity != null)
                                                {
                                                    lineFirst.CadLineEntity = DrawLine(cadDraw, lineFirst.CadIconEntity.Location, pre.CadIconEntity.Location);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            cadDraw.DeleteIcon(cadIconEntity);

                            msrCmpData.RemoveAt(index);

                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pick lines are drawn with width 2 and color 1, which sets them apart from scope outlines
        /// coloured 3 or 5. It returns null when there is no CadDraw or no line was created.
        /// </summary>
        private static CadLineEntity DrawLine(CadDraw cadDraw, Coordinate startLocation, Coordinate endLocation)
        {
            if (cadDraw != null)
            {
                var line = cadDraw.DrawLine(startLocation, endLocation);
                if (line != null)
                {
                    line.LineWidth = 2;
                    line.ColorNumber = 1;
                    return line;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the database point, marks it as measured for form control and gives it the marker
        /// location.
        /// </summary>
        private static ComposedPointRegio DbComposedPntToComposedPointRegio(DbComposedPnt dbCmp, Coordinate location)
        {
            if (dbCmp != null)
            {
                var input = new ComposedPoint(dbCmp);
                input.MeasuredFormCtrl = true;
                input.Coordinate = location;
                return new ComposedPointRegio(input);
            }
            return null;
        }

        /// <summary>
        /// Recreates the layer and draws each scope that has resolvable points. Measured and Index
        /// are set just before DrawMapMain, so the callback can stamp each line with the scope's
        /// colour and its position in regioList. That position matches the selector order, which
        /// lets taps select scopes.
        /// </summary>
        private void DrawTargetScope(DataCenter dataCenter, CadDraw cadDraw, List<TargetScope> regioList, bool mode)
        {
            if ((dataCenter != null) && (cadDraw != null))
            {
                var viewport = cadDraw.CadControl.GetCurrentViewport();

                cadDraw.DeleteLayer(layerName);
                cadDraw.CreateLayer(layerName, true);

                if (regioList != null)
                {
                    for (int i = 0; i < regioList.Count; i++)
                    {
                        var result = GetRegioCoord(dataCenter, regioList[i]);
                        if (result != null)
                        {
                            // True only when every resolved point of this scope is already
                            // measured.
                            Measured = IsMeasured(result);
                            Index = i;

                            DrawMapMain(result, cadDraw, mode, new EventHandler(callBack_DrawTargetScope));
                        }
                    }
                }

                #region 横断標高杭データの抽出.
                // Redraws the cross-section control after the layer was recreated.
                RoadCadControl.DrawXSectionCtrl(dataCenter);
                #endregion
            }
        }

        /// <summary>
        /// Resolves each ID through the loaded cross sections, pairing it with the regio name at
        /// the same index. IDs that cannot be found are skipped. The result is null, not empty,
        /// when none resolve.
        /// </summary>
        private static List<ComposedPointRegio> GetRegioCoord(DataCenter dataCenter, TargetScope regio)
        {
            List<ComposedPointRegio> result = null;
            for (int i = 0; i < regio.ListComposedPntID.Count; i++)
            {
                ComposedPoint composedPnt;
                XSection xSection;
                if (SearchComposedPoint(dataCenter, regio.ListComposedPntID[i], out composedPnt, out xSection))
                {
                    if (composedPnt != null)
                    {
                        var data = new ComposedPointRegio(composedPnt);
                        if (data != null)
                        {
                            data.RegioName = regio.ListRegioName[i];
                            if (result == null)
                            {
                                result = new List<ComposedPointRegio>();
                            }
                            result.Add(data);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Set per scope in DrawTargetScope and read only by callBack_DrawTargetScope during that
        /// scope's DrawMapMain call.
        /// </summary>
        private bool Measured { get; set; }

        private int Index { get; set; }

        /// <summary>
        /// Searches the cross sections held by the data center's RoadCadControl and returns the
        /// first point with the ID, along with its section. On failure both outputs are null and
        /// the result is false.
        /// </summary>
        private static bool SearchComposedPoint(DataCenter dataCenter, int composedPntID, out ComposedPoint composedPnt, out XSection xSection)
        {
            if (dataCenter != null)
            {
                if (dataCenter.RoadCadControl != null)
                {
                    if (dataCenter.RoadCadControl.XSectionDataCtrl != null)
                    {
                        foreach (var item in dataCenter.RoadCadControl.XSectionDataCtrl)
                        {
                            if (item.XSection != null)
                            {
                                if (item.XSection.ComposedPoints != null)
                                {
                                    var result = item.XSection.ComposedPoints.Find(input => input.ComposedPntID == composedPntID);
                                    if (result != null)
                                    {
                                        composedPnt = result;
                                        xSection = item.XSection;

                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            composedPnt = null;
            xSection = null;

            return false;
        }

        /// <summary>
        /// For each distinct regio name in sorted order, it connects that group's points in list
        /// order. In closed mode it adds a segment from last to first. A closed group of 4 points
        /// gives 4 lines (0–1, 1–2, 2–3, 3–0), and an open one gives 3.
        /// </summary>
        internal static void DrawMapMain(List<ComposedPointRegio> pntList, CadDraw cadDraw, bool mode, EventHandler callBack)
        {
            var ragioCount = GetRagioGroupCount(pntList);
            for (int i = 0; i < ragioCount; i++)
            {
                var ragioGroupList = GetRegioGroupList(pntList, i);
                // An open group of n points needs n-1 segments, so an open group of one point
                // draws nothing.
                var size = mode ? ragioGroupList.Count : ragioGroupList.Count - 1;

                for (int j = 0; j < size; j++)
                {
                    var index = 0;

                    if (mode)
                    {
                        // The wrap to 0 adds the closing segment. A closed one-point group draws a
                        // single zero-length line.
                        index = ((j + 1) == ragioGroupList.Count) ? 0 : (j + 1);
                    }
                    else
                    {
                        index = j + 1;
                    }

                    var line = cadDraw.DrawLine(ragioGroupList[j].Coordinate, ragioGroupList[index].Coordinate);
                    if (callBack != null)
                    {
                        callBack(line, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Counts distinct regio names, including null or empty names as their own group.
        /// </summary>
        internal static int GetRagioGroupCount(List<ComposedPointRegio> pntList)
        {
            return GetRegioGroupList(pntList).Count;
        }

        /// <summary>
        /// Sorts the names and keeps each one the first time it appears, which works because equal
        /// names end up adjacent. Names b, a, b give a, b. An empty list gives an empty result.
        /// </summary>
        internal static List<string> GetRegioGroupList(List<ComposedPointRegio> pntList)
        {
            var listAll = new List<string>();
            foreach (var pnt in pntList)
            {
                listAll.Add(pnt.RegioName);
            }
            listAll.Sort();

            var list = new List<string>();
            string next = string.Empty;
            for (int i = 0; i < listAll.Count; i++)
            {
                var current = listAll[i];
                // Adding the first name unconditionally keeps it even when it equals the empty
                // starting value of next.
                if (i == 0)
                {
                    next = current;
                    list.Add(current);
                }
                else
                {
                    if (current != next)
                    {
                        list.Add(current);
                        next = current;
                    }
                }
            }
            listAll.Clear();

            return list;
        }

        /// <summary>
        /// Returns the points whose name is the index-th sorted distinct name, in their original
        /// order. An index out of range gives an empty list.
        /// </summary>
        internal static List<ComposedPointRegio> GetRegioGroupList(List<ComposedPointRegio> pntList, int index)
        {
            var resutlList = new List<ComposedPointRegio>();
            var list = GetRegioGroupList(pntList);
            if (list == null)
            {
                return resutlList;
            }

            if ((0 <= index) && (index < list.Count))
            {
                var groupName = list[index];

                foreach (var group in pntList)
                {
                    if (group.RegioName == groupName)
                    {
                        resutlList.Add(group);
                    }
                }

                list.Clear();

                return resutlList;
            }

            return resutlList;
        }

        /// <summary>
        /// Returns false if any point is unmeasured and true otherwise, including for an empty
        /// list.
        /// </summary>
        internal static bool IsMeasured(List<ComposedPointRegio> pntList)
        {
            var result = true;

            for (int i = 0; i < pntList.Count; i++)
            {
                if (!pntList[i].MeasuredFormCtrl)
                {
                    result = false;
                }
            }

            return result;
        }

        private void callBack_DrawTargetScope(object sender, EventArgs e)
        {
            // The sender is the line DrawMapMain just drew, so it must be a CadLineEntity.
            var line = (CadLineEntity)sender;
            line.DataHandle = Index; // ラジオボタンのリストを一意に識別するための番号。LIST宛を一時しようする。

            line.LineWidth = 2; // 太線

            line.ColorNumber = Measured ? 3 : 5; // 色#3=測点済,#5=測点未(緑,紫)
        }

        /// <summary>
        /// Removes this view's layer and hides the road alignment layer. Errors are shown and not
        /// rethrown.
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            try
            {
                if (CadDraw != null)
                {
                    CadDraw.DeleteLayer(layerName);
                }

                // 道路線形レイヤ非表示
                RoadCadControl road = cadControl as RoadCadControl;
                if (road != null)
                {
                    road.VisibleRoadLayer = false;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
        }

        /// <summary>
        /// 対象エリアレイヤー名
        /// </summary>
        /// <remarks>
        /// 横断レイヤーと対象エリア用レイヤー名
        /// </remarks>
        private const string layerName = "RegioXSectionMap";
    }
}
