/*
 * Builds and drives a settings screen for staking out a corner, as a list of view objects: one
 * selector each for corner type, line cut-off style and curve cut-off style, numeric distance and
 * count fields, and a division-way selector. The selection handlers show only the fields that fit
 * the current corner type and style; a field such as the cut-off length is shared by both corner
 * types. On save, every field value is copied into the StakeoutCornerLogic passed to the
 * constructor and into a StakeoutCornerPrmIO that is read, updated and written back. The owner
 * calls SetEvent to sync visibility and hook the handlers, and UnSetEvent to unhook them.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Settings view for a corner stakeout, bound to one StakeoutCornerLogic instance. All view
    /// objects exist once the constructor returns.
    /// </summary>
    public class StakeoutCornerPrmView : BaseReferencePositionView
    {
        //--------------------------------------------------
        // Private プロパティ / Functions

        private StakeoutCornerLogic Data { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public StakeoutCornerPrmView(StakeoutCornerLogic data)
        {
            // Data must be stored before Initalize runs, because OnInitialzeView and GetViewData
            // later read and write the field values through this reference.
            Data = data;
            Initalize();
        }

        /// <summary>
        /// Creates every view object, gives it a label, a default value, limits and a history path,
        /// and adds it to ViewList. The Add calls fix the order of entries in ViewList. The
        /// defaults set here stay in place only when OnInitialzeView finds Data null.
        /// </summary>
        private void Initalize()
        {
            // A new list is made on each call, so any entries added before are dropped rather than
            // doubled.
            ViewList = new List<Common.BaseViewObject>();
            LayoutType = Common.LayoutType.Setting;

            ViewTitle = Properties.Resources.MainMenu_Stakeout_Corner;

            // -------------------------------------------------------------
            // コーナータイプ
            ViewCornerType = new ViewCornerCutOffType();
            ViewCornerType.TextMain = Properties.Resources.StakeoutCorner_CornerType;
            // The default is a straight-line corner, so a fresh view starts with the line-style
            // branch of the visibility rules.
            ViewCornerType.Item = StakeoutCornerLogic.CornerStyle.Line;
            ViewList.Add(ViewCornerType);

            // 切り出し直線
            ViewLineStyle = new ViewCornerCutOffLineType();
            ViewLineStyle.TextMain = Properties.Resources.StakeoutCorner_CornerLineCurveStyle;
            ViewLineStyle.Item =
                Common.Calculation.CornerCutOffLineType.CutOffLength;
            ViewList.Add(ViewLineStyle);

            // 切り出し曲線
            ViewCurveStyle = new ViewCornerCutOffCurveType();
            ViewCurveStyle.TextMain = Properties.Resources.StakeoutCorner_CornerLineCurveStyle;
            ViewCurveStyle.Item =
                Common.Calculation.CornerCutOffCurveType.CutOffLength;
            ViewList.Add(ViewCurveStyle);

            //---------------------------------------------
            // Point Distance の位置１
            ViewPointDistance1 = new Common.ViewDistance();
            ViewPointDistance1.TextMain = Properties.Resources.StakeoutCorner_PointDistance1;
            // Both point distances take 0.01 to 99.99, a much narrower range than the 9999.99
            // allowed for the cut-off length, perpendicular length and radius below.
            ViewPointDistance1.Min = 0.01;
            ViewPointDistance1.Max = 99.99;
            ViewPointDistance1.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Each numeric field gets its own history key under "Corner\\", so values saved by
            // WriteStack and offered back through OnSetStackItems never mix between fields.
            ViewPointDistance1.StackPath = Common.StackTool.GetStackPath(null, "Corner\\PointDistance1");
            ViewList.Add(ViewPointDistance1);
            // Point Distance の位置２
            ViewPointDistance2 = new Common.ViewDistance();
            ViewPointDistance2.TextMain = Properties.Resources.StakeoutCorner_PointDistance2;
            ViewPointDistance2.Min = 0.01;
            ViewPointDistance2.Max = 99.99;
            ViewPointDistance2.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); 
            ViewPointDistance2.StackPath = Common.StackTool.GetStackPath(null, "Corner\\PointDistance2");
            ViewList.Add(ViewPointDistance2);

            // 角長
            ViewCutOffLength = new Common.ViewDistance();
            // This single cut-off length field serves both corner types. The line and curve style
            // handlers each decide whether it is shown.
            ViewCutOffLength.TextMain = Properties.Resources.StakeoutCorner_CornerLength;
            ViewCutOffLength.Min = 0.01;
            ViewCutOffLength.Max = 9999.99;
            ViewCutOffLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); 
            ViewCutOffLength.StackPath = Common.StackTool.GetStackPath(null, "Corner\\CutOffLength");
            ViewList.Add(ViewCutOffLength);
            //---------------------------------------------
            // 垂線長
            ViewPerpendicularLength = new Common.ViewDistance();
            ViewPerpendicularLength.TextMain = Properties.Resources.StakeoutCorner_PerpendicularLength;
            ViewPerpendicularLength.Min = 0.01;
            ViewPerpendicularLength.Max = 9999.99;
            ViewPerpendicularLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); 
            ViewPerpendicularLength.StackPath = Common.StackTool.GetStackPath(null, "Corner\\PerpendicularLength");
            ViewList.Add(ViewPerpendicularLength);

            // 切り出し半径
            ViewRadius = new Common.ViewDistance();
            ViewRadius.TextMain = Properties.Resources.CommonRoad_Radius;
            ViewRadius.Min = 0.01;
            ViewRadius.Max = 9999.99;
            ViewRadius.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); 
            ViewRadius.StackPath = Common.StackTool.GetStackPath(null, "Corner\\Radius");
            ViewList.Add(ViewRadius);

            // -------------------------------------------------------------
            // 分出方法
            ViewDivisionWay = new StakeoutDivisionLineReferencePositionView.ViewPointNumDefinition();
            ViewDivisionWay.TextMain = Properties.Resources.StakeoutDivision_DivisionWay;
            ViewDivisionWay.Item = BaseStakeoutDivisionLogic.Division_Way.Division;
            ViewList.Add(ViewDivisionWay);
            // 分出点数
            ViewDivisionNum = new Common.ViewInt();
            ViewDivisionNum.TextMain = Properties.Resources.StakeoutDivision_DivisionNum;
            // At least 2 division points are allowed, and at most 100.
            ViewDivisionNum.Min = 2;
            ViewDivisionNum.Max = 100;
            ViewDivisionNum.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); 
            ViewDivisionNum.StackPath = Common.StackTool.GetStackPath(null, "Corner\\DivNum");
            ViewList.Add(ViewDivisionNum);
            // 分出ピッチ
            ViewDivisionPitch = new Common.ViewDistance();
            ViewDivisionPitch.TextMain = Properties.Resources.StakeoutDivision_DivisionPitch;
            ViewDivisionPitch.Min = 0.01;   //1cm
            ViewDivisionPitch.Max = 999.99;
            ViewDivisionPitch.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); 
            ViewDivisionPitch.StackPath = Common.StackTool.GetStackPath(null, "Corner\\Pitch");
            ViewList.Add(ViewDivisionPitch);
        }


        /// <summary>
        /// Sets field visibility for the chosen corner type, then runs the style and division
        /// handlers so the fields of the active branch are shown again. Worked trace: Line with
        /// PointDistance style hides the cut-off length and radius, shows the line selector, shows
        /// both point distances, and hides all three division fields because the type is not Curve.
        /// Curve with Radius style hides the four line-only fields, shows the curve selector and
        /// the radius, and shows the division way plus either the count or the pitch.
        /// </summary>
        private void cornerTypeSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                switch (ViewCornerType.Item)
                {
                    case StakeoutCornerLogic.CornerStyle.Line:
                        // Runs first because it hides the cut-off length and radius.
                        // lineStyleSelectdChaged then shows the cut-off length again if the line
                        // style needs it.
                        SetVisibleCurve();
                        ViewLineStyle.Visible = true;
                        ViewCurveStyle.Visible = false;
                        lineStyleSelectdChaged(sender, e);
                        divisionWaySelectedChanged(sender, e);
                        break;
                    case StakeoutCornerLogic.CornerStyle.Curve:
                        // Hides the four line-only fields, including the shared cut-off length.
                        // curveStyleSelectdChaged then decides whether to show it again.
                        SetVisibleLine();
                        ViewLineStyle.Visible = false;
                        ViewCurveStyle.Visible = true;
                        curveStyleSelectdChaged(sender, e);
                        divisionWaySelectedChanged(sender, e);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Handler errors are shown to the user and go no further, so the selection event
                // that raised them returns normally.
                Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Hides every field that only a line cut-off style can show. It does not touch the radius.
        /// </summary>
        private void SetVisibleLine()
        {
            ViewCutOffLength.Visible = false;
            ViewPointDistance1.Visible = false;
            ViewPointDistance2.Visible = false;
            ViewPerpendicularLength.Visible = false;
        }

        /// <summary>
        /// Hides the cut-off length and the radius, the two fields a curve cut-off style can show.
        /// </summary>
        private void SetVisibleCurve()
        {
            ViewCutOffLength.Visible = false;
            ViewRadius.Visible = false;
        }


        /// <summary>
        /// Shows exactly one input set for the chosen line style: the cut-off length, both point
        /// distances, or the perpendicular length. Each case sets all four fields, so no field is
        /// left over from an earlier choice.
        /// </summary>
        private void lineStyleSelectdChaged(object sender, EventArgs e)
        {
            try
            {
                // Returns early so that a line-style event cannot reveal line fields while the
                // curve type is active and those fields are meant to stay hidden.
                if (ViewCornerType.Item != StakeoutCornerLogic.CornerStyle.Line)
                {
                    return;
                }

                switch (ViewLineStyle.Item)
                {
                    case Common.Calculation.CornerCutOffLineType.CutOffLength:
                        ViewCutOffLength.Visible = true;
                        ViewPointDistance1.Visible = false;
                        ViewPointDistance2.Visible = false;
                        ViewPerpendicularLength.Visible = false;
                        break;
                    case Common.Calculation.CornerCutOffLineType.PointDistance:
                        ViewCutOffLength.Visible = false;
                        ViewPointDistance1.Visible = true;
                        ViewPointDistance2.Visible = true;
                        ViewPerpendicularLength.Visible = false;
                        break;
                    case Common.Calculation.CornerCutOffLineType.PerpendicularLine:
                        ViewCutOffLength.Visible = false;
                        ViewPointDistance1.Visible = false;
                        ViewPointDistance2.Visible = false;
                        ViewPerpendicularLength.Visible = true;
                        break;
                }

            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Shows either the cut-off length or the radius for the chosen curve style. It then
        /// refreshes the division fields, which only the curve type shows.
        /// </summary>
        private void curveStyleSelectdChaged(object sender, EventArgs e)
        {
            try
            {
                // Same guard as the line handler: when the corner type is not Curve, the curve
                // style must not change any field.
                if (ViewCornerType.Item != StakeoutCornerLogic.CornerStyle.Curve)
                {
                    return;
                }

                switch (ViewCurveStyle.Item)
                {
                    case Common.Calculation.CornerCutOffCurveType.CutOffLength:
                        ViewCutOffLength.Visible = true;
                        ViewRadius.Visible = false;
                        divisionWaySelectedChanged(sender, e);
                        break;
                    case Common.Calculation.CornerCutOffCurveType.Radius:
                        ViewCutOffLength.Visible = false;
                        ViewRadius.Visible = true;
                        divisionWaySelectedChanged(sender, e);
                        break;

                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }


        /// <summary>
        /// Division fields belong only to curve corners. For Curve, the division way is always
        /// shown, together with the point count for Division or the pitch for Pitch. For any other
        /// corner type, all three are hidden.
        /// </summary>
        private void divisionWaySelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (ViewCornerType.Item == StakeoutCornerLogic.CornerStyle.Curve)
                {
                    switch (ViewDivisionWay.Item)
                    {
                        case BaseStakeoutDivisionLogic.Division_Way.Division:
                            // The selector itself is shown here because the non-curve branch hides
                            // it. Without this line it would stay hidden after switching from Line
                            // to Curve.
                            ViewDivisionWay.Visible = true; 
                            ViewDivisionNum.Visible = true;
                            ViewDivisionPitch.Visible = false;
                            break;
                        case BaseStakeoutDivisionLogic.Division_Way.Pitch:
                            ViewDivisionWay.Visible = true; 
                            ViewDivisionNum.Visible = false;
                            ViewDivisionPitch.Visible = true;
                            break;
                    }
                }
                else
                {
                    ViewDivisionWay.Visible = false;
                    ViewDivisionNum.Visible = false;
                    ViewDivisionPitch.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }


        //--------------------------------------------------
        // Public プロパティ / Functions
        /// <summary>
        /// 設計コーナータイプ
        /// </summary>
        public ViewCornerCutOffType ViewCornerType { get; set; }

        // 設計コーナータイプ（直線の場合）
        public ViewCornerCutOffLineType ViewLineStyle { get; set; }
        // 設計コーナータイプ（Point Distance の場合）
        public Common.ViewDistance ViewPointDistance1 { get; set; }
        // 設計コーナータイプ（Point Distance の場合）
        public Common.ViewDistance ViewPointDistance2 { get; set; }
        // 設計コーナータイプ（切り出し長の場合）
        public Common.ViewDistance ViewCutOffLength { get; set; }
        // 設計コーナータイプ（垂線の場合）
        public Common.ViewDistance ViewPerpendicularLength { get; set; }

        // 設計コーナータイプ（曲線の場合）
        public ViewCornerCutOffCurveType ViewCurveStyle { get; set; }
        // 設計コーナータイプ（半径の場合）
        public Common.ViewDistance ViewRadius { get; set; }

        // 分出タイプ
        public StakeoutDivisionLineReferencePositionView.ViewPointNumDefinition ViewDivisionWay { get; private set; }
        // 分出点数
        public Common.ViewInt ViewDivisionNum { get; private set; }
        // 分出ピッチ
        public Common.ViewDistance ViewDivisionPitch { get; set; }
        /// <summary>
        /// 釘打点座標
        /// </summary>
        public SurveyCoordinate TargetCoordinate { get; private set; }

        /// <summary>
        /// Saves the current field values into Data and the stored parameters, then records the
        /// numeric values in their histories. It returns true in every case.
        /// </summary>
        public bool DoWork()
        {
            //-------------------------------
            // データ取得
            StakeoutCornerLogic data = Data;
            // GetViewData writes through the value it is given. This local holds the same
            // reference as Data.
            GetViewData(ref data);

            // Runs even when Data is null, so the histories are updated whether or not the
            // parameters were saved.
            WriteStack();

            return true;
        }

        /// <param name="data"></param>
        private void GetViewData(ref StakeoutCornerLogic data)
        {
            // The stored parameters are read first, so anything prmIO holds that is not assigned
            // below is written back unchanged by Write.
            StakeoutCornerPrmIO prmIO = new StakeoutCornerPrmIO();
            prmIO.Read();

            // With no bound logic object nothing is assigned and Write is skipped, so the file
            // keeps its values from before the read.
            if (data != null)
            {
                // Each chained assignment puts the same view value into both the logic object and
                // the stored parameters. Hidden fields are copied too, so a value keeps its last
                // entry after its field is hidden.
                prmIO.CornerType = data.CornerType = ViewCornerType.Item;
                prmIO.LineStyle = data.LineStyle = ViewLineStyle.Item;
                prmIO.CurveStyle = data.CurveStyle = ViewCurveStyle.Item;

                prmIO.PointDistance1 = data.PointDistance1 = ViewPointDistance1.Item;
                prmIO.PointDistance2 = data.PointDistance2 = ViewPointDistance2.Item;
                prmIO.CutOffLength = data.CutOffLength = ViewCutOffLength.Item;
                prmIO.PerpendicularLength = data.PerpendicularLength = ViewPerpendicularLength.Item;
                prmIO.Radius = data.Radius = ViewRadius.Item;

                prmIO.DivisionWay = data.DivisionWay = ViewDivisionWay.Item;
                prmIO.CircleDivisionNum = data.CircleDivisionNum = ViewDivisionNum.Item;
                prmIO.CircleDivisionPitch = data.CircleDivisionPitch = ViewDivisionPitch.Item;

                prmIO.Write();
            }
        }

        /// <summary>
        /// All seven numeric fields write their current value to history first, then each reads its
        /// history back. The three selectors have no history and are not included.
        /// </summary>
        private void WriteStack()
        {
            ViewPointDistance1.WriteStack();
            ViewPointDistance2.WriteStack();
            ViewCutOffLength.WriteStack();
            ViewPerpendicularLength.WriteStack(); 
            ViewRadius.WriteStack();
            ViewDivisionNum.WriteStack();
            ViewDivisionPitch.WriteStack();

            ViewPointDistance1.ReadStack();
            ViewPointDistance2.ReadStack();
            ViewCutOffLength.ReadStack();
            ViewPerpendicularLength.ReadStack();
            ViewRadius.ReadStack();
            ViewDivisionNum.ReadStack();
            ViewDivisionPitch.ReadStack();
        }


        //--------------------------------------------------
        // Public Override
        public override void OnInitialzeView()
        {
            // Loads the saved values into the fields. When Data is null, the defaults from
            // Initalize stay in place.
            var data = Data;

            if (data != null)
            {
                ViewPointDistance1.Item = data.PointDistance1;
                ViewPointDistance2.Item = data.PointDistance2;
                ViewCutOffLength.Item = data.CutOffLength;
                ViewPerpendicularLength.Item = data.PerpendicularLength;
                ViewRadius.Item = data.Radius;
                ViewDivisionNum.Item = data.CircleDivisionNum;
                ViewDivisionPitch.Item = data.CircleDivisionPitch;

                // The three selectors are set after the numeric fields, and the corner type comes
                // last, after the style and division selectors it depends on already hold their
                // loaded values.
                ViewDivisionWay.Item = data.DivisionWay;
                ViewLineStyle.Item = data.LineStyle;
                ViewCurveStyle.Item = data.CurveStyle;

                ViewCornerType.Item = data.CornerType;
            }
        }

        /// <summary>
        /// Same save path as DoWork, without updating the field histories.
        /// </summary>
        public override void OnGetViewData()
        {
            StakeoutCornerLogic data = Data;

            GetViewData(ref data);
        }



        /// <summary>
        /// Must run after OnInitialzeView has loaded the values. It first calls each handler
        /// directly so visibility matches the loaded selections, then subscribes them. Each call
        /// adds another subscription, so it should be paired with UnSetEvent.
        /// </summary>
        public void SetEvent()
        {
            // 変更時の表示を初期化
            //---------------------------------
            cornerTypeSelectedChanged(this, EventArgs.Empty);
            // The calls after the corner-type one repeat work that cornerTypeSelectedChanged
            // already does. Their guards keep them from overriding the branch it chose.
            lineStyleSelectdChaged(this, EventArgs.Empty);
            curveStyleSelectdChaged(this, EventArgs.Empty);
            divisionWaySelectedChanged(this, EventArgs.Empty);

            //---------------------------------
            // 変更時のEvent
            ViewCornerType.SelectedChanged += cornerTypeSelectedChanged;
            ViewLineStyle.SelectedChanged += lineStyleSelectdChaged;
            ViewCurveStyle.SelectedChanged += curveStyleSelectdChaged;
            ViewDivisionWay.SelectedChanged += divisionWaySelectedChanged;

        }

        /// <summary>
        /// Removes the handlers added by SetEvent. By C# delegate rules, removing a handler that is
        /// not attached does nothing.
        /// </summary>
        public void UnSetEvent()
        {
            //---------------------------------
            // 変更時のEvent削除
            ViewCornerType.SelectedChanged -= cornerTypeSelectedChanged;
            ViewLineStyle.SelectedChanged -= lineStyleSelectdChaged;
            ViewCurveStyle.SelectedChanged -= curveStyleSelectdChaged;
            ViewDivisionWay.SelectedChanged -= divisionWaySelectedChanged;
        }

        /// <summary>
        /// 履歴窓からの値設定
        /// </summary>
        /// <param name="item"></param>
        public override async System.Threading.Tasks.Task OnSetStackItems(Mobile.Common.SelectItemData item)
        {
            // SelItem is compared by reference to each numeric field, and the history item goes
            // only to the one that matches. If a selector or nothing is selected, no field
            // changes.
            if (SelItem == ViewPointDistance1)
            {
                await ViewPointDistance1.SetStackItem(item);
            }
            else if (SelItem == ViewPointDistance2)
            {
                await ViewPointDistance2.SetStackItem(item);
            }
            else if (SelItem == ViewCutOffLength)
            {
                await ViewCutOffLength.SetStackItem(item);
            }
            else if (SelItem == ViewPerpendicularLength)
            {
                await ViewPerpendicularLength.SetStackItem(item);
            }
            else if (SelItem == ViewRadius)
            {
                await ViewRadius.SetStackItem(item);
            }
            else if (SelItem == ViewDivisionNum)
            {
                await ViewDivisionNum.SetStackItem(item);
            }
            else if (SelItem == ViewDivisionPitch)
            {
                await ViewDivisionPitch.SetStackItem(item);
            }
        }

        /// <summary>
        /// コーナータイプのVIEW
        /// </summary>
        public class ViewCornerCutOffType : Mobile.Common.ViewObject
        {
            /// <summary>
            /// Fills the choice list with the two corner styles and their labels, and marks the
            /// control as a selection.
            /// </summary>
            public ViewCornerCutOffType()
            {
                //-------------------------------
                // リストデータ初期化
                StackList.Add(new Mobile.Common.SelectItemData(StakeoutCornerLogic.CornerStyle.Line,
                                 ToString(StakeoutCornerLogic.CornerStyle.Line)));
                StackList.Add(new Mobile.Common.SelectItemData(StakeoutCornerLogic.CornerStyle.Curve,
                                 ToString(StakeoutCornerLogic.CornerStyle.Curve)));
                ViewControlType = Mobile.Common.ViewControlType.Select;
            }

            /// <summary>
            /// Hides the base Item with a typed value. The getter unboxes the selected data as
            /// CornerStyle, and the setter stores the value together with its label.
            /// </summary>
            public new StakeoutCornerLogic.CornerStyle Item
            {
                get
                {
                    return (StakeoutCornerLogic.CornerStyle)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// Shows the label of the current selection rather than the type name.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <param name="item"></param>
            private static string ToString(StakeoutCornerLogic.CornerStyle item)
            {
                // Curve and any unlisted value share the curve label, so every input gets a label.
                switch (item)
                {
                    case StakeoutCornerLogic.CornerStyle.Line:
                        return Properties.Resources.RoadManagerRoad_Line;
                    case StakeoutCornerLogic.CornerStyle.Curve:
                    default:
                        return Properties.Resources.RoadManagerRoad_Curve;
                }
            }
        }

        /// <summary>
        /// コーナー切り出し方法の視覚データ（題名、設定値等）格納（直線の場合）
        /// </summary>
        public class ViewCornerCutOffLineType : Mobile.Common.ViewObject
        {
            /// <summary>
            /// Lists the three line cut-off styles. Their labels reuse the same resources as the
            /// cut-off length and perpendicular length input fields.
            /// </summary>
            public ViewCornerCutOffLineType()
            {
                //-------------------------------
                // リストデータ初期化
                StackList.Add(new Mobile.Common.SelectItemData(Common.Calculation.CornerCutOffLineType.CutOffLength,
                                  ToString(Common.Calculation.CornerCutOffLineType.CutOffLength)));
                StackList.Add(new Mobile.Common.SelectItemData(Common.Calculation.CornerCutOffLineType.PointDistance,
                                 ToString(Common.Calculation.CornerCutOffLineType.PointDistance)));
                StackList.Add(new Mobile.Common.SelectItemData(Common.Calculation.CornerCutOffLineType.PerpendicularLine,
                                  ToString(Common.Calculation.CornerCutOffLineType.PerpendicularLine)));
                ViewControlType = Mobile.Common.ViewControlType.Select;
            }

            /// <summary>
            /// The typed value read and written by lineStyleSelectdChaged, GetViewData and
            /// OnInitialzeView. Setting it stores the value along with its label.
            /// </summary>
            public new Common.Calculation.CornerCutOffLineType Item
            {
                get
                {
                    return (Common.Calculation.CornerCutOffLineType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// Returns the text of the selected item.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// 設計コーナータイプ
            /// </summary>
            /// <param name="item"></param>
            private static string ToString(Common.Calculation.CornerCutOffLineType item)
            {
                // Any value not listed falls back to the cut-off length label, the same as the
                // default style chosen in Initalize.
                switch (item)
                {
                    case Common.Calculation.CornerCutOffLineType.CutOffLength:
                        return Properties.Resources.StakeoutCorner_CornerLength;
                    case Common.Calculation.CornerCutOffLineType.PointDistance:
                        return Properties.Resources.StakeoutCornaer_PointDistance;
                    case Common.Calculation.CornerCutOffLineType.PerpendicularLine:
                        return Properties.Resources.StakeoutCorner_PerpendicularLength;
                    default:
                        return Properties.Resources.StakeoutCorner_CornerLength;
                }
            }
        }

        /// <summary>
        /// コーナー切り出し方法の視覚データ（題名、設定値等）格納（曲線の場合）
        /// </summary>
        public class ViewCornerCutOffCurveType : Mobile.Common.ViewObject
        {
            /// <summary>
            /// Lists the two curve cut-off styles, cut-off length and radius.
            /// </summary>
            public ViewCornerCutOffCurveType()
            {
                //-------------------------------
                // リストデータ初期化
                StackList.Add(new Mobile.Common.SelectItemData(Common.Calculation.CornerCutOffCurveType.CutOffLength,
                                 ToString(Common.Calculation.CornerCutOffCurveType.CutOffLength)));
                StackList.Add(new Mobile.Common.SelectItemData(Common.Calculation.CornerCutOffCurveType.Radius,
                                 ToString(Common.Calculation.CornerCutOffCurveType.Radius)));
                ViewControlType = Mobile.Common.ViewControlType.Select;
            }

            /// <summary>
            /// The typed value that curveStyleSelectdChaged switches on. Setting it stores the
            /// value along with its label.
            /// </summary>
            public new Common.Calculation.CornerCutOffCurveType Item
            {
                get
                {
                    return (Common.Calculation.CornerCutOffCurveType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// Returns the text of the selected item.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// 设计角的类型
            /// </summary>
            /// <param name="item"></param>
            private static string ToString(Common.Calculation.CornerCutOffCurveType item)
            {
                // Any value not listed falls back to the cut-off length label, as the line-style
                // mapping does.
                switch (item)
                {
                    case Common.Calculation.CornerCutOffCurveType.CutOffLength:
                        return Properties.Resources.StakeoutCorner_CornerLength;
                    case Common.Calculation.CornerCutOffCurveType.Radius:
                        return Properties.Resources.CommonRoad_Radius;
                    default:
                        return Properties.Resources.StakeoutCorner_CornerLength;
                }
            }
        }
    }
}
