/*
 * Edits one element of a road centerline entered by bearing: an input method (line, right or left
 * curve, right or left clothoid), a tangent angle, start radius, clothoid parameter A, end radius
 * and length. The input method decides which fields are shown and, through GetAngleEnabled,
 * whether the angle is typed or fixed to the tangent of the preceding element. OnInitialzeView
 * picks one of three cases from ID and Index: loading a stored element once, taking the angle from
 * an earlier element, or starting a new entry. CalcEndCoord computes the end position into
 * RoadPosition. DoWork then edits, appends or inserts the element with a supplied end coordinate
 * and saves the fields to their stacks on success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class RoadCenterLineInputBearingView : BaseRoadCenterLineInputView
    {
        /// <summary>
        /// Copied from ID in OnInitialzeView and -1 until then; GetAngleEnabled treats 0 as a new
        /// element placed after all stored ones.
        /// </summary>
        int m_EditGmElemID = -1;

        /// <summary>
        /// Guards the load of a stored element: after the first load it turns false, so later
        /// OnInitialzeView calls for that element return early and keep what the user has typed.
        /// </summary>
        bool m_Editable = true; 

        RoadCenterLineInputBearingView()
            : base()
        {}

        public RoadCenterLineInputBearingView( DataCenter dataCenter )
            : base( dataCenter )
        {
            Initialize( dataCenter );

            // Cleared after Initialize; the second branch of OnInitialzeView recalculates the
            // angle only while this is false.
            ReturnCoordView = false;
        }

        void Initialize( DataCenter dataCenter )
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = ViewHorizontalMethod.ToString(dataCenter);

            // ViewListTop holds a row kept apart from the input list; its first entry later shows
            // the previous prime point text.
            ViewListTop = new List<BaseViewObject>();

            {
                ViewDetail view = new ViewDetail();

                view.TextMain = Properties.Resources.RoadManagerRoad_PrePrimePoint;
                view.TextMainWeight = 2f;
                view.TextDataWeight = 3f;

                ViewListTop.Add( view );
            }

            {
                ViewLineElementTypeType = new ViewLineElementType();

                ViewLineElementTypeType.TextMain = Properties.Resources.CommonDetail_InputMethod;
                ViewLineElementTypeType.TextDataWeight = 1.5f;

                ViewList.Add( ViewLineElementTypeType );
            }

            {
                ViewAngle = new ViewAngle();

                ViewAngle.TextMain = Properties.Resources.RoadManagerRoad_TangentAngle;
                ViewAngle.Item = (Angle)0d;
                ViewAngle.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewAngle.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\TangentAngle");

                ViewList.Add( ViewAngle );
            }

            {
                ViewR1 = new ViewDistance();

                ViewR1.TextMain = Properties.Resources.RoadManagerRoad_StartRadius;
                // Both radii range from 0 to 999999.99; the clothoid parameter below has a minimum
                // of 0 and no maximum set here.
                ViewR1.Min = (Distance)0d;
                ViewR1.Max = (Distance)999999.99;
                ViewR1.Item = (Distance)0d;
                ViewR1.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewR1.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\Radius1");

                ViewList.Add( ViewR1 );
            }

            {
                ViewA = new ViewDistance();

                ViewA.TextMain = Properties.Resources.RoadManagerRoad_ClothoidParameter;
                // The clothoid parameter is shown without a unit.
                ViewA.IsAddUnit = false;
                ViewA.Min = (Distance)0d;
                ViewA.Item = (Distance)0d;
                ViewA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewA.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\A1");

                ViewList.Add( ViewA );
            }

            {
                ViewR2 = new ViewDistance();

                ViewR2.TextMain = Properties.Resources.RoadManagerRoad_EndRadius;
                ViewR2.Min = (Distance)0d;
                ViewR2.Max = (Distance)999999.99;
                ViewR2.Item = (Distance)0d;
                ViewR2.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewR2.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\Radius2");

                ViewList.Add( ViewR2 );
            }

            {
                ViewLength = new ViewDistance();

                ViewLength.TextMain = Properties.Resources.RoadManagerRoad_SegmentLength;
                ViewLength.Min = (Distance)0d;
                // Length is capped at 9999.99.
                ViewLength.Max = (Distance)9999.99;
                ViewLength.Item = (Distance)0d;
                ViewLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewLength.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\Length");

                ViewList.Add( ViewLength );
            }

            // The default input method is set last, once every field exists; visibility is applied
            // only when SetEvent runs the handler.
            ViewLineElementTypeType.Item = CenterLineTool.InputElementType.Line;
        }

        /// <summary>
        /// Runs when the input method changes and once from SetEvent. It first decides whether the
        /// angle may be typed, then shows only the fields the method uses and relabels the radius
        /// and length fields. An input method not listed in the switch leaves visibility unchanged.
        /// </summary>
        void typeSlectedChanged( object sender,System.EventArgs e )
        {
            Angle defaultAngle = (Angle)0d;

            CenterLineTool.InputElementType dirType = ViewLineElementTypeType.Item;

            ViewAngle.Enabled = GetAngleEnabled(DataCenter, m_EditGmElemID, dirType, ref defaultAngle);
            // When the angle is disabled, it takes the preceding element's tangent, unless that
            // calculation returned DataEmpty, in which case the current angle stays.
            if( ViewAngle.Enabled == false && defaultAngle != Angle.DataEmpty )
            {
                ViewAngle.Item = defaultAngle;
            }

            switch( dirType )
            {
            case CenterLineTool.InputElementType.Line :
                {
                    ViewR1.Visible  = false;
                    ViewA.Visible   = false;
                    ViewR2.Visible  = false;

                    ViewLength.TextMain = Properties.Resources.RoadManagerRoad_SegmentLength;
                    ViewLength.Visible = true;
                }
                break;

            // A simple curve uses one radius and a length, so the first radius field is relabelled
            // from start radius to plain radius.
            case CenterLineTool.InputElementType.CurveRight :
            case CenterLineTool.InputElementType.CurveLeft :
                {
                    ViewR1.TextMain = Properties.Resources.CommonRoad_Radius;
                    ViewR1.Visible  = true;
                    ViewA.Visible   = false;
                    ViewR2.Visible  = false;

                    ViewLength.TextMain = Properties.Resources.RoadManagerRoad_CurveLength;
                    ViewLength.Visible = true;
                }
                break;

            // Clothoids are given by start radius, A and end radius; length is hidden, and
            // DoWorkInsertMain discards it for these types.
            case CenterLineTool.InputElementType.ClothoidRight :
            case CenterLineTool.InputElementType.ClothoidLeft :
                {
                    ViewR1.TextMain = Properties.Resources.RoadManagerRoad_StartRadius;
                    ViewR1.Visible  = true;
                    ViewA.Visible   = true;
                    ViewR2.Visible  = true;

                    ViewLength.Visible = false;
                }
                break;
            }
        }

        /// <summary>
        /// Returns true, so the angle may be typed, when the horizontal has no stored elements,
        /// when the element is at position 0, or when the method is Line. For a curve or clothoid
        /// anywhere else, it stores the tangent computed at the preceding position in angle and
        /// returns false. Example: with three stored elements and editGmElemID 0, editIndex is 3,
        /// and the angle comes from position 2.
        /// </summary>
        static bool GetAngleEnabled(DataCenter dataCenter, int editGmElemID, CenterLineTool.InputElementType inputElementType, ref Angle angle)
        {
            List<DbGmElement>   gmList = DbGmElement.GetGmElementListFromDB( dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID );
            if( Util.Find<DbGmElement>( gmList, 0 ) == null )
            {
                return true;
            }

            int editIndex = 0;

            // An ID of 0 means a new element after the existing ones, so its position equals the
            // count; any other ID is looked up by GmElementID.
            if( editGmElemID == 0 )
            {
                editIndex = gmList.Count;
            }
            else
            {
                editIndex = gmList.FindIndex( input => input.GmElementID == editGmElemID );
            }

            if( 0 == editIndex )
            {
                return true;
            }

            if( inputElementType == CenterLineTool.InputElementType.Line )
            {
                return true;
            }
            else
            {
                angle = CenterLineTool.CalcBearingTangentAngle(dataCenter, editIndex - 1 );

                return false;
            }
        }

        DbGmElement EditGmElem { get; set; }

        public ViewLineElementType ViewLineElementTypeType { get; private set; }

        public ViewAngle    ViewAngle   { get; private set; }
        public ViewDistance ViewLength  { get; private set; }

        public ViewDistance ViewR1 { get; private set; }
        public ViewDistance ViewA  { get; private set; }
        public ViewDistance ViewR2 { get; private set; }

        public bool ReturnCoordView { get; set; }

        public RoadPositionInfo RoadPosition { get; private set; }

        public override void OnInitialzeView()
        {
            // ID and Index select the case below: a positive ID with Index -1 loads that stored
            // element, a positive ID with Index 0 or more recalculates the angle, and anything
            // else is a new entry.
            int gmElemID = this.ID;
            int index    = this.Index;

            m_EditGmElemID = gmElemID;

            // The previous prime point text is refreshed on every call, even when the stored
            // element is not reloaded.
            ViewListTop[0].TextData = RoadCenterLineInputElementView.GetPrePrimePoint(DataCenter, gmElemID);

            if( gmElemID > 0 && index == -1 )
            {
                if( m_Editable == false )
                {
                    return;
                }

                // The flag is set before the database lookup, so a missing element is not searched
                // for again either.
                m_Editable = false;

                DbGmElement   gmElem = DbGmElement.SearchDB( DataCenter.DBConnection, gmElemID );
                if( gmElem != null )
                {
                    EditGmElem = gmElem;

                    // The stored tangent angle is normalized before it is shown.
                    ViewAngle.Item = Angle.Normalization(gmElem.TangentAngle);

                    switch( gmElem.LineType )
                    {
                    case LineElementType.StraightLine :
                        {
                            ViewLength.Item = gmElem.Length;
                            ViewLineElementTypeType.Item = CenterLineTool.InputElementType.Line;
                        }
                        break;

                    case LineElementType.CurveLine :
                        {
                            ViewR1.Item = gmElem.R1;
                            ViewLength.Item = gmElem.Length;
                            // A clockwise element maps to the right-hand input method, and any
                            // other direction maps to the left.
                            ViewLineElementTypeType.Item = gmElem.Direction == DirectionType.CW ? CenterLineTool.InputElementType.CurveRight : CenterLineTool.InputElementType.CurveLeft;
                        }
                        break;

                    case LineElementType.ClothoidCurveLine :
                        {
                            ViewR1.Item = gmElem.R1;
                            // A is converted from its Value into a Distance for the field.
                            ViewA.Item = (Distance)gmElem.A.Value;
                            ViewR2.Item = gmElem.R2;
                            ViewLength.Item = gmElem.Length;
                            ViewLineElementTypeType.Item = gmElem.Direction == DirectionType.CW ? CenterLineTool.InputElementType.ClothoidRight : CenterLineTool.InputElementType.ClothoidLeft;
                        }
                        break;
                    }
                }
            }
            else if( gmElemID > 0 && index >= 0 )
            {
                // 編集
                if( ReturnCoordView == false )
                {
                        // When not returning from the coordinate view, the angle is recalculated
                        // from position index - 2; when returning, the angle already on screen
                        // stays. The flag is cleared either way, so the next call recalculates.
                        ViewAngle.Item = CenterLineTool.CalcBearingTangentAngle(DataCenter, index - 2 );
                }
                ReturnCoordView = false;
            }
            else
            {
                // For a new entry, the tangent at position -1 is taken and normalized, and it is
                // used only when it is not zero; a zero result leaves the current angle.
                Angle lastAngle = CenterLineTool.CalcBearingTangentAngle(DataCenter, -1);
                lastAngle = Angle.Normalization( lastAngle );
                if( lastAngle != (Angle)0d )
                {
                    ViewAngle.Item = lastAngle;
                }
            }
        }

        public override Task<bool> OnDoWork()
        {
            throw new System.Exception();
        }

        public override void OnGetViewData()
        {}

        /// <summary>
        /// Calculates the element's end position at the given index from the current fields; on
        /// success RoadPosition is replaced, and on failure it keeps its previous value and false
        /// is returned.
        /// </summary>
        public bool CalcEndCoord( int index )
        {
            RoadPositionInfo roadPos = null;

            if( CalcBearingDataMain(DataCenter, index, EditGmElem, ViewLineElementTypeType.Item, ViewAngle.Item, ViewLength.Item, ViewR1.Item, ViewA.Item, ViewR2.Item, out roadPos ))
            {
                RoadPosition = roadPos;

                return true;
            }
            else
            {
                return false;
            }
        }

        static bool CalcBearingDataMain( DataCenter dataCenter , int index , DbGmElement editGmElem ,
                                         CenterLineTool.InputElementType type , Angle angle , Distance length , Distance r1 , Distance a , Distance r2 ,
                                         out RoadPositionInfo roadPos )
        {
            CenterLineTool tool = new CenterLineTool( dataCenter );
            if( tool != null )
            {
                // Unused parameters are zeroed before validation, because hidden fields can still
                // hold earlier values.
                AdjustParameter( type , ref r1 , ref a , ref r2 );

                if( tool.CheckBearingAddData( type , length , r1 , a , r2 ) )
                {
                    roadPos = tool.CalcBearingData( editGmElem , index , type , angle , length , r1 , a , r2 );
                    // A null position from the tool counts as failure.
                    return roadPos != null;
                }
            }

            roadPos = null;
            return false;
        }

        /// <summary>
        /// Line and End clear r1, A and r2; curves keep r1 and clear A and r2; clothoids keep all
        /// three. Example: a right curve entered with r1 100, A 50 and r2 200 is passed on as r1
        /// 100, A 0 and r2 0.
        /// </summary>
        static void AdjustParameter( CenterLineTool.InputElementType type , ref Distance r1 , ref Distance a , ref Distance r2 )
        {
            switch( type )
            {
            case CenterLineTool.InputElementType.Line :
            case CenterLineTool.InputElementType.End :
                {
                    r1 = a = r2 = (Distance)0d;
                }
                break;

            case CenterLineTool.InputElementType.CurveRight :
            case CenterLineTool.InputElementType.CurveLeft :
                {
                    a = r2 = (Distance)0d;
                }
                break;
            }
        }

        /// <summary>
        /// Chooses the database operation from the arguments: a nonzero ID with index -1 edits that
        /// element, ID 0 with index -1 appends, and any other index inserts at that index. Stacks
        /// are written only when the operation succeeds.
        /// </summary>
        public bool DoWork(int gmElemID, int index, SurveyCoordinate endCoord)
        {
            bool work;

            if( gmElemID != 0 && index == -1 )
            {
                //編集
                work = DoWorkEditMain(
                    DataCenter,
                    gmElemID,
                    ViewLineElementTypeType.Item,
                    endCoord,
                    ViewAngle.Item,
                    ViewLength.Item,
                    ViewR1.Item,
                    ViewA.Item,
                    ViewR2.Item );
            }
            else if( gmElemID == 0 && index == -1 )
            {
                // 予約入力の場合
                work = DoWorkAddEditMain(
                    DataCenter,
                    ViewLineElementTypeType.Item,
                    endCoord,
                    ViewR1.Item,
                    ViewA.Item,
                    ViewR2.Item );
            }
            else
            {
                // 挿入
                work = DoWorkInsertMain(
                    DataCenter,
                    ViewLineElementTypeType.Item,
                    endCoord,
                    ViewAngle.Item,
                    ViewLength.Item,
                    ViewR1.Item,
                    ViewA.Item,
                    ViewR2.Item,
                    index );
            }

            if( work )
            {
                WriteStack();
            }

            return work;
        }

        static bool DoWorkEditMain(
            DataCenter       dataCenter,
            int              gmElemID,
            CenterLineTool.InputElementType type,
            SurveyCoordinate coord,
            Angle            angle,
            Distance         length,
            Distance         r1,
            Distance         a,
            Distance         r2 )
        {
            CenterLineTool tool = new CenterLineTool( dataCenter );
            if( tool != null )
            {
                // The stored element is read first so that its end point record, found through
                // EndPntID, is the one edited.
                DbGmElement elem = DbGmElement.SearchDB( dataCenter.DBConnection , gmElemID );
                if( elem != null )
                {
                    AdjustParameter( type , ref r1 , ref a , ref r2 );

                    DbElementPnt editElemPnt = DbElementPnt.SearchDB( dataCenter.DBConnection , elem.EndPntID );

                    if( tool.CheckElementAddData( editElemPnt ,
                                                  type ,
                                                  coord ,
                                                  r1 , a , r2 ) )
                    {
                        // Unlike append, edit passes the typed angle and length along with the end
                        // coordinate.
                        return tool.EditBearingData( editElemPnt ,
                                              type ,
                                              coord ,
                                              angle ,
                                              length ,
                                              r1 , a , r2 );
                    }
                }
            }

            return false;
        }

        static bool DoWorkAddEditMain(
            DataCenter       dataCenter,
            CenterLineTool.InputElementType type,
            SurveyCoordinate coord,
            Distance         r1,
            Distance         a,
            Distance         r2 )
        {
            CenterLineTool tool = new CenterLineTool( dataCenter );
            if( tool != null )
            {
                AdjustParameter( type , ref r1 , ref a , ref r2 );
                // No existing point is given, and angle and length go in as DataEmpty, so only the
                // method, end coordinate, r1, A and r2 carry values.
                DbElementPnt    editElemPnt = null;

                if( tool.CheckElementAddData( editElemPnt ,
                                              type ,
                                              coord ,
                                              r1 , a , r2 ) )
                {
                    return tool.AddBearingData( editElemPnt ,
                                                type ,
                                                coord ,
                                                Angle.DataEmpty ,
                                                Distance.DataEmpty ,
                                                r1 , a , r2 );
                }
            }

            return false;
        }

        static bool DoWorkInsertMain(
            DataCenter       dataCenter,
            CenterLineTool.InputElementType type,
            SurveyCoordinate coord,
            Angle            angle,
            Distance         length,
            Distance         r1,
            Distance         a,
            Distance         r2,
            int              index )
        {
            CenterLineTool tool = new CenterLineTool( dataCenter );
            if( tool != null )
            {
                AdjustParameter( type , ref r1 , ref a , ref r2 );

                // Clothoid length is cleared to DataEmpty before the check, because its field is
                // hidden for these types and may hold a stale value.
                if( type == CenterLineTool.InputElementType.ClothoidLeft ||
                    type == CenterLineTool.InputElementType.ClothoidRight )
                {
                    length = Distance.DataEmpty;
                }

                if( tool.CheckBearingAddData( type , length , r1 , a , r2 ) )
                {
                    // Insertion passes no element point and places the element at index.
                    return tool.InsertBearingData( null ,
                                                   type ,
                                                   coord ,
                                                   angle ,
                                                   length ,
                                                   r1 , a , r2 , index );
                }
            }

            return false;
        }

        /// <summary>
        /// Each numeric field writes its value to its stack and then reads it back; the input
        /// method is not stacked.
        /// </summary>
        void WriteStack()
        {
            ViewAngle.WriteStack();
            ViewR1.WriteStack();
            ViewA.WriteStack();
            ViewR2.WriteStack();
            ViewLength.WriteStack();

            ViewAngle.ReadStack();
            ViewR1.ReadStack();
            ViewA.ReadStack();
            ViewR2.ReadStack();
            ViewLength.ReadStack();
        }

        /// <summary>
        /// The handler runs once first, so visibility and the angle state match the current method,
        /// and then it is subscribed. Each call adds one subscription, so every call should be
        /// matched by UnSetEvent, or the handler runs more than once per change.
        /// </summary>
        public void SetEvent()
        {
            typeSlectedChanged( this , System.EventArgs.Empty );
            ViewLineElementTypeType.SelectedChanged += new System.EventHandler(                 typeSlectedChanged );
        }

        public void UnSetEvent()
        {
            ViewLineElementTypeType.SelectedChanged -= typeSlectedChanged ;
        }

        /// <summary>
        /// Routes a picked stack item to the selected numeric field; the input method selector has
        /// no branch here.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if( SelItem == ViewAngle )
            {
                await ViewAngle.SetStackItem(item);
            }
            else if( SelItem == ViewR1 )
            {
                await ViewR1.SetStackItem(item);
            }
            else if( SelItem == ViewA )
            {
                await ViewA.SetStackItem(item);
            }
            else if( SelItem == ViewR2 )
            {
                await ViewR2.SetStackItem(item);
            }
            else if( SelItem == ViewLength )
            {
                await ViewLength.SetStackItem(item);
            }
        }
    }
}
