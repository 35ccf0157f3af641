/*
 * Adds, edits or inserts one element of the road center line. An element has an end point
 * coordinate, an element type (straight line, curve or clothoid, each clockwise or
 * counterclockwise), and the radii and clothoid parameter that type needs. A read-only top row
 * shows the name of the point the element starts from, which GetPrePrimePoint finds from the
 * stored element list. OnInitialzeView loads a stored element in edit mode and keeps its end point
 * in CoordEdit. OnDoWork adds or edits through CenterLineTool when Index is -1 and inserts a new
 * element at Index otherwise. SetEvent and UnSetEvent attach and detach the handler that shows
 * only the inputs the chosen type uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Input Element Screen View Class
    /// </summary>
    public class RoadCenterLineInputElementView : BaseRoadCenterLineInputView
    {
        private RoadCenterLineInputElementView()
            : base()
        { }

        public RoadCenterLineInputElementView(DataCenter dataCenter)
            : base(dataCenter)
        {
            Initialize(dataCenter);
        }

        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = ViewHorizontalMethod.ToString(dataCenter);

            // ViewListTop is separate from ViewList and holds a single detail row, which
            // OnInitialzeView reads back as ViewListTop[0].
            ViewListTop = new List<BaseViewObject>();
            ViewDetail viewPrePrimePoint = new ViewDetail();
            viewPrePrimePoint.TextMain = Resources.RoadManagerRoad_PrePrimePoint;
            viewPrePrimePoint.TextMainWeight = 2.0f;
            viewPrePrimePoint.TextDataWeight = 3.0f;
            ViewListTop.Add(viewPrePrimePoint);

            ViewCoord = new ViewSurveyCoordinate(dataCenter);
            ViewCoord.TextMain = Resources.RoadManagerRoad_EndPrimePoint;
            ViewCoord.Dimention = Dimention.Dimention_2D;
            ViewCoord.StackPath = StackTool.GetStackPath(dataCenter, "RoadCenterLine\\CoordEP");
            ViewList.Add(ViewCoord);

            ViewLineElementType = new ViewLineElementType();
            ViewLineElementType.TextMain = Resources.CommonDetail_InputMethod;
            ViewLineElementType.TextDataWeight = 1.5f;
            ViewList.Add(ViewLineElementType);

            ViewR1 = new ViewDistance();
            ViewR1.TextMain = Resources.RoadManagerRoad_StartRadius;
            ViewR1.Min = (Distance)0.0;
            ViewR1.Max = (Distance)999999.99;
            ViewR1.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewR1.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\Radius1");
            ViewList.Add(ViewR1);

            // Unlike the radii, no Max is set here and no unit is appended to the value.
            ViewA = new ViewDistance();
            ViewA.TextMain = Resources.RoadManagerRoad_ClothoidParameter;
            ViewA.IsAddUnit = false;
            ViewA.Min = (Distance)0.0;
            ViewA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewA.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\A1");
            ViewList.Add(ViewA);

            ViewR2 = new ViewDistance();
            ViewR2.TextMain = Resources.RoadManagerRoad_EndRadius;
            ViewR2.Min = (Distance)0.0;
            ViewR2.Max = (Distance)999999.99;
            ViewR2.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewR2.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\Radius2");
            ViewList.Add(ViewR2);

            // Line is the starting type. The radius views get their visibility only once SetEvent
            // runs the handler.
            ViewLineElementType.Item = CenterLineTool.InputElementType.Line;
        }

        /// <summary>
        /// Shows the inputs each type uses. Line hides all three. Curves show R1 relabelled as a
        /// single radius. Clothoids show start radius, A and end radius, restoring R1's
        /// start-radius label. Any other type, such as End, leaves visibility and labels as they
        /// were.
        /// </summary>
        void typeSlectedChanged(object sender, EventArgs e)
        {
            switch (ViewLineElementType.Item)
            {
                case CenterLineTool.InputElementType.Line:
                    ViewR1.Visible = false;
                    ViewA.Visible = false;
                    ViewR2.Visible = false;
                    break;
                case CenterLineTool.InputElementType.CurveRight:
                case CenterLineTool.InputElementType.CurveLeft:
                    ViewR1.TextMain = Resources.CommonRoad_Radius;
                    ViewR1.Visible = true;
                    ViewA.Visible = false;
                    ViewR2.Visible = false;
                    break;
                case CenterLineTool.InputElementType.ClothoidRight:
                case CenterLineTool.InputElementType.ClothoidLeft:
                    ViewR1.TextMain = Resources.RoadManagerRoad_StartRadius;
                    ViewR1.Visible = true;
                    ViewA.Visible = true;
                    ViewR2.Visible = true;
                    break;
            }
        }


        // Private Properties
        private DbElementPnt CoordEdit { get; set; }

        public ViewLineElementType ViewLineElementType { get; private set; }
        public ViewSurveyCoordinate ViewCoord { get; private set; }
        public ViewDistance ViewR1 { get; private set; }
        public ViewDistance ViewA { get; private set; }
        public ViewDistance ViewR2 { get; private set; }


        // ==============================
        //! @brief      Initialize the screen with information that is calculated from the edit target information.
        // ==============================
        public override void OnInitialzeView()
        {
            int id = this.ID;
            int index = this.Index;

            // Values are cleared before the edit branch; the element type is not reset here and
            // keeps its current selection outside edit mode.
            this.ViewCoord.Item = new SurveyCoordinate();
            this.ViewR1.Item = (Distance)0.0;
            this.ViewA.Item = (Distance)0.0;
            this.ViewR2.Item = (Distance)0.0;

            this.CoordEdit = null;
            // The pre-point label is computed in every mode, since it depends only on the ID.
            this.ViewListTop[0].TextData = GetPrePrimePoint(DataCenter, id);

            // Edit mode means a positive ID with Index -1; here the ID identifies a DbGmElement.
            if (id > 0 && index == -1)
            {// Edit
                DbGmElement gmElem = DbGmElement.SearchDB(this.DataCenter.DBConnection, id);
                if (gmElem != null)
                {
                    // The element's end point is kept as CoordEdit, which the add/edit save passes
                    // to CenterLineTool.
                    DbElementPnt eleEndCoord = DbElementPnt.SearchDB(this.DataCenter.DBConnection, gmElem.EndPntID);
                    
                    this.ViewCoord.Item = CoordinateControl.ConvertToSurveyCoordinate(eleEndCoord);
                    this.CoordEdit = eleEndCoord;
                    switch (gmElem.LineType)
                    {
                        case LineElementType.StraightLine:
                            this.ViewLineElementType.Item = CenterLineTool.InputElementType.Line;
                            break;
                        case LineElementType.CurveLine:
                            this.ViewR1.Item = gmElem.R1;
                            // A CW direction maps to the right-hand variant, and any other
                            // direction maps to the left-hand one.
                            this.ViewLineElementType.Item = (gmElem.Direction == DirectionType.CW) ? CenterLineTool.InputElementType.CurveRight : CenterLineTool.InputElementType.CurveLeft;
                            break;
                        case LineElementType.ClothoidCurveLine:
                            this.ViewR1.Item = gmElem.R1;
                            // The stored A is converted to a Distance through its Value.
                            this.ViewA.Item = (Distance)gmElem.A.Value;
                            this.ViewR2.Item = gmElem.R2;
                            this.ViewLineElementType.Item = (gmElem.Direction == DirectionType.CW) ? CenterLineTool.InputElementType.ClothoidRight : CenterLineTool.InputElementType.ClothoidLeft;
                            break;
                    }
                }
            }
        }

        // ==============================
        //! @brief      Get PrePrimePointName.
        // ==============================
        internal static string GetPrePrimePoint(DataCenter dataCenter, int id)
        {
            // ID 0 stands for an element appended at the end, so the end point of the last stored
            // element is used; with three elements, that is the end point at position 2, and
            // without an element list it is the first element point. For a stored ID, the end
            // point of the element before it is used; an ID found at position 2 gives position 1's
            // end point. When Util.Find returns nothing for that position, the first element point
            // name is used instead.
            if (dataCenter != null)
            {
                List<DbGmElement> gmElemList = DbGmElement.GetGmElementListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID);

                // Start
                if (id == 0)
                {
                    if (gmElemList != null)
                    {
                        return GetGmElemEndElemPointName(dataCenter, gmElemList, gmElemList.Count - 1);
                    }
                    else
                    {
                        return GetBeginPointName(dataCenter);
                    }
                }
                // Not Start
                else
                {
                    if (gmElemList != null)
                    {
                        // FindIndex gives -1 when no element has this ID, which makes the position
                        // looked up -2.
                        int index = gmElemList.FindIndex(input => input.GmElementID == id);
                        if (Util.Find(gmElemList, index - 1) != null)
                        {
                            return GetGmElemEndElemPointName(dataCenter, gmElemList, index - 1);
                        }
                        else
                        {
                            return GetBeginPointName(dataCenter);
                        }
                    }
                }
            }

            // Reached when there is no DataCenter, or with a non-zero ID and no element list.
            return string.Empty;
        }

        /// <summary>
        /// Looks up the element at gmIndex, then its stored end point, and returns that point's
        /// name. Returns empty if either lookup finds nothing.
        /// </summary>
        private static string GetGmElemEndElemPointName(DataCenter dataCenter, List<DbGmElement> gmElemList, int gmIndex)
        {
            if (dataCenter != null && gmElemList != null)
            {
                DbGmElement endGmElem = Util.Find(gmElemList, gmIndex);
                if (endGmElem != null)
                {
                    DbElementPnt endElemPnt = DbElementPnt.SearchDB(dataCenter.DBConnection, endGmElem.EndPntID);
                    if (endElemPnt != null)
                    {
                        return endElemPnt.PointCtrl.PointName;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Takes the first element point of the current horizontal as the line's begin point;
        /// returns empty when none is found.
        /// </summary>
        private static string GetBeginPointName(DataCenter dataCenter)
        {
            if (dataCenter != null)
            {
                List<DbElementPnt> elementPntList = DbElementPnt.GetElementPntListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID);
                if (elementPntList != null)
                {
                    DbElementPnt elemPnt0 = Util.Find(elementPntList, 0);
                    if (elemPnt0 != null)
                    {
                        return elemPnt0.PointCtrl.PointName;
                    }
                }
            }

            return string.Empty;
        }

        public override Task<bool> OnDoWork()
        {
            bool ret = false;

            int index = this.Index;

            // Index -1 adds or edits, passing CoordEdit, which is null unless an element was
            // loaded for edit. Any other Index inserts a new element at that position, with no
            // existing point.
            if (index == -1)
            {
                ret = RoadCenterLineInputElementView.DoWorkAddEditMain(this.DataCenter, this.CoordEdit,
                    this.ViewLineElementType.Item, this.ViewCoord.Item, this.ViewR1.Item, this.ViewA.Item, this.ViewR2.Item);
            }
            else
            {
                ret = RoadCenterLineInputElementView.DoWorkInsertMain(this.DataCenter,
                    this.ViewLineElementType.Item, this.ViewCoord.Item, this.ViewR1.Item, this.ViewA.Item, this.ViewR2.Item, index);
            }
            if (ret)
            {
                // Stacks are written only after a successful save.
                this.WriteStack();
            }

            var tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(ret);
            return tcs.Task;
        }

        /// <summary>
        /// Checks, then adds with the same arguments, so what is stored matches what was validated;
        /// it stops at the first failure.
        /// </summary>
        private static bool DoWorkAddEditMain(DataCenter dataCenter, DbElementPnt elemPnt, CenterLineTool.InputElementType type, SurveyCoordinate coord, Distance r1, Distance a, Distance r2)
        {
            CenterLineTool tool = new CenterLineTool(dataCenter);
            if (tool == null) return false;
            if (!tool.CheckElementAddData(elemPnt, type, coord, r1, a, r2)) return false;
            if (!tool.AddElementData(elemPnt, type, coord, r1, a, r2)) return false;
            return true;
        }

        /// <summary>
        /// Validates as a new element with a null point, then inserts at index; an insert never
        /// reuses a stored point.
        /// </summary>
        private static bool DoWorkInsertMain(DataCenter dataCenter, CenterLineTool.InputElementType type, SurveyCoordinate coord, Distance r1, Distance a, Distance r2, int index)
        {
            CenterLineTool tool = new CenterLineTool(dataCenter);
            if (tool == null) return false;
            if (!tool.CheckElementAddData(null, type, coord, r1, a, r2)) return false;
            if (!tool.InsertElementData(null, type, coord, r1, a, r2, index)) return false;
            return true;
        }

        private void WriteStack()
        {
            // The element type has no stack and is not written. Each other view writes its stack,
            // then reads it back.
            this.ViewCoord.WriteStack();
            this.ViewA.WriteStack();
            this.ViewR1.WriteStack();
            this.ViewR2.WriteStack();

            this.ViewCoord.ReadStack();
            this.ViewA.ReadStack();
            this.ViewR1.ReadStack();
            this.ViewR2.ReadStack();
        }

        public override void OnGetViewData()
        { }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the three numeric inputs take stack selections; the coordinate and the type
            // ignore them.
            if (SelItem == ViewR1)
            {
                await ViewR1.SetStackItem(item);
            }
            else if (SelItem == ViewA)
            {
                await ViewA.SetStackItem(item);
            }
            else if (SelItem == ViewR2)
            {
                await ViewR2.SetStackItem(item);
            }
        }

        public void SetEvent()
        {
            // Runs the handler once so visibility matches the current type before any later change
            // raises it. Each SetEvent needs a matching UnSetEvent, since a repeated SetEvent
            // would attach the handler twice.
            typeSlectedChanged(this, EventArgs.Empty);
            this.ViewLineElementType.SelectedChanged += typeSlectedChanged;
        }

        public void UnSetEvent()
        {
            this.ViewLineElementType.SelectedChanged -= typeSlectedChanged;
        }
    }
}
