/*
 * Collects two or three survey points for the angle-and-distance COGO calculation and stores the
 * results in the shared CogoAngleDistanceLogic. The angle-way selector switches between two modes.
 * HA uses a start point and an end point and hides the third field, while dHA uses a vertex and
 * two more points. DoWork reads the fields into the logic object and saves the chosen mode through
 * CogoAngleDistancePrmIO. It then checks that the needed points are set and distinct in 3D, writes
 * the point stacks, and computes. SetEvent wires the selector and sets the field captions, and
 * UnSetEvent detaches the handler.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class CogoAngleDistanceAngleView : BaseReferencePositionView
    {
        private CogoAngleDistanceLogic Data
        {
            get;
            set;
        }

        /// <summary>
        /// data must not be null, since its DataCenter is read right away.
        /// </summary>
        public CogoAngleDistanceAngleView(CogoAngleDistanceLogic data) : base()
        {
            Data = data;

            Initialize(data.DataCenter);
        }

        /// <summary>
        /// Fields are added to ViewList in display order, and each coordinate field gets its own
        /// stack path under Cogo.
        /// </summary>
        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.MainMenu_Cogo_AngDist;
            LayoutType = LayoutType.Normal;

            // SubView
            ViewAngleWay = new View_AngleWay();
            ViewAngleWay.TextMain = Properties.Resources.CogoAngDist_WayCalcAngle;
            ViewList.Add(ViewAngleWay);

            ViewCoordP1 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP1.StackPath = StackTool.GetStackPath(dataCenter, "Cogo\\CoordP1");
            ViewList.Add(ViewCoordP1);

            ViewCoordP2 = new ViewSurveyCoordinate(dataCenter);
            ViewCoordP2.StackPath = StackTool.GetStackPath(dataCenter, "Cogo\\CoordP2");
            ViewList.Add(ViewCoordP2);

            ViewCoordP3 = new ViewSurveyCoordinate(dataCenter);
            // Only P3's caption is fixed here; angleWay_CreateControl sets the P1 and P2 captions
            // for the current mode.
            ViewCoordP3.TextMain = string.Format(Properties.Resources.CogoAngDist_CoordPX, 3);
            ViewCoordP3.StackPath = StackTool.GetStackPath(dataCenter, "Cogo\\CoordP3");
            ViewList.Add(ViewCoordP3);
        }

        public void SetEvent()
        {
            if (ViewAngleWay != null)
            {
                // Captions are set once before subscribing, so the fields match the initial mode
                // without waiting for a change.
                angleWay_CreateControl();

                ViewAngleWay.SelectedChanged += angleWay_SelectedChanged;
            }
        }

        public void UnSetEvent()
        {
            if (ViewAngleWay != null)
            {
                ViewAngleWay.SelectedChanged -= angleWay_SelectedChanged;
            }
        }

        private void angleWay_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                angleWay_CreateControl();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);

                return;
            }
        }

        private void angleWay_CreateControl()
        {
            // Any other value, such as the -1 that Item returns for non-AngleWay data, matches no
            // case and leaves the fields unchanged.
            switch (ViewAngleWay.Item)
            {
                case AngleWay.HA:
                    ViewCoordP1.TextMain = string.Format(Properties.Resources.CogoInterSection_Start_PX, 1);
                    ViewCoordP2.TextMain = string.Format(Properties.Resources.CogoInterSection_End_PX, 2);
                    ViewCoordP3.Visible = false;
                    break;

                case AngleWay.dHA:
                    ViewCoordP1.TextMain = string.Format(Properties.Resources.CogoInterSection_Vertex_Coord_X, 1);
                    ViewCoordP2.TextMain = string.Format(Properties.Resources.CogoAngDist_CoordPX, 2);
                    ViewCoordP3.Visible = true;
                    break;
            }
        }

        public View_AngleWay ViewAngleWay { get; private set; }

        public ViewSurveyCoordinate ViewCoordP1 { get; private set; }

        public ViewSurveyCoordinate ViewCoordP2 { get; private set; }

        public ViewSurveyCoordinate ViewCoordP3 { get; private set; }

        public bool DoWork()
        {
            CogoAngleDistanceLogic data = Data;
            // GetViewData fills the same object that Data refers to, so the results below land in
            // the shared logic instance.
            GetViewData(ref data);

            if (CheckInputData(data))
            {
                // The point stacks are written only after the checks pass. All three are written,
                // even in HA mode where P3 is hidden.
                ViewCoordP1.WriteStack();
                ViewCoordP2.WriteStack();
                ViewCoordP3.WriteStack();

                // Only the General status counts as success. Any other status shows a
                // calculation-failed warning, and the method returns false.
                if (CalcAngle(ref data) == BasicCalc2D.Status.General)
                {
                    return true;
                }
                else
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the stored parameters, replaces the angle way with the selector's value and writes
        /// them back, so the next OnInitialzeView starts in the same mode. P3 is copied only in dHA
        /// mode, so in HA mode data keeps its previous P3.
        /// </summary>
        private void GetViewData(ref CogoAngleDistanceLogic data)
        {
            CogoAngleDistancePrmIO outData = new CogoAngleDistancePrmIO();
            outData.Read();

            if (data != null)
            {
                outData.AngleWay = data.AngleWay = ViewAngleWay.Item;
                data.CoordP1.Copy(ViewCoordP1.Item);
                data.CoordP2.Copy(ViewCoordP2.Item);

                if (ViewAngleWay.Item == AngleWay.dHA)
                {
                    data.CoordP3.Copy(ViewCoordP3.Item);
                }

                outData.Write();
            }
        }

        /// <summary>
        /// Rejects unset points first, then coincident ones. P1 and P2 must differ in 3D in both
        /// modes, and in dHA all three pairs must differ.
        /// </summary>
        private static bool CheckInputData(CogoAngleDistanceLogic data)
        {
            if (data != null)
            {
                if (ReferencePotionTool.CheckSelectCoord(data.CoordP1) == false)
                {
                    return false;
                }

                if (ReferencePotionTool.CheckSelectCoord(data.CoordP2) == false)
                {
                    return false;
                }

                if ((data.AngleWay == AngleWay.dHA) && (ReferencePotionTool.CheckSelectCoord(data.CoordP3) == false))
                {
                    return false;
                }

                if (ReferencePotionTool.CheckNotEqualCoordinate3D(data.CoordP1, data.CoordP2) == false)
                {
                    return false;
                }

                if (data.AngleWay == AngleWay.dHA)
                {
                    if (ReferencePotionTool.CheckNotEqualCoordinate3D(data.CoordP1, data.CoordP3) == false)
                    {
                        return false;
                    }

                    if (ReferencePotionTool.CheckNotEqualCoordinate3D(data.CoordP2, data.CoordP3) == false)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private static BasicCalc2D.Status CalcAngle(ref CogoAngleDistanceLogic data)
        {
            BasicCalc2D.Status ret = BasicCalc2D.Status.General;

            if (data != null)
            {
                switch (data.AngleWay)
                {
                    case AngleWay.HA:
                        RdmResult rd = new RdmResult();
                        // HA mode: the result from P1 to P2 is computed, and its horizontal angle
                        // is converted with TurnHAngle before it is stored.
                        ret = BasicCalc2D.CalcRdmMain(data.CoordP1.Coordinate, data.CoordP2.Coordinate, out rd);
                        rd.rHa = BasicCalc2D.TurnHAngle(rd.rHa);
                        data.AngleDistResult_Ha = rd;
                        break;

                    case AngleWay.dHA:
                        Distance distP1ToP2, distP1ToP3;
                        Angle dHa;
                        // dHA mode: the returned status comes from GetAngleDistFromCoord alone.
                        // The angle at P1 between P2 and P3 is normalized, and both distances are
                        // stored. The two CalcRdmMain calls then add the P1-to-P2 and P1-to-P3
                        // results with turned angles without changing ret.
                        ret = BasicCalc2D.GetAngleDistFromCoord(data.CoordP1.Coordinate, data.CoordP2.Coordinate, data.CoordP3.Coordinate, out dHa, out distP1ToP2, out distP1ToP3);
                        data.AngleDistResult_dHa.dHa = dHa.Normalization();
                        data.AngleDistResult_dHa.HdP1ToP2 = distP1ToP2;
                        data.AngleDistResult_dHa.HdP1ToP3 = distP1ToP3;

                        RdmResult rdP1ToP2;
                        BasicCalc2D.CalcRdmMain(data.CoordP1.Coordinate, data.CoordP2.Coordinate, out rdP1ToP2);
                        rdP1ToP2.rHa = BasicCalc2D.TurnHAngle(rdP1ToP2.rHa);
                        data.AngleDistResult_dHa.RdmResultP1ToP2 = rdP1ToP2;

                        RdmResult rdP1ToP3;
                        BasicCalc2D.CalcRdmMain(data.CoordP1.Coordinate, data.CoordP3.Coordinate, out rdP1ToP3);
                        rdP1ToP3.rHa = BasicCalc2D.TurnHAngle(rdP1ToP3.rHa);
                        data.AngleDistResult_dHa.RdmResultP1ToP3 = rdP1ToP3;
                        break;
                }
            }

            return ret;
        }

        public override void OnInitialzeView()
        {
            CogoAngleDistancePrmIO inData = new CogoAngleDistancePrmIO();
            inData.Read();

            CogoAngleDistanceLogic data = Data;
            if (data != null)
            {
                // The mode comes from the stored parameters rather than from data, and it is
                // copied into both the selector and data.
                ViewAngleWay.Item = data.AngleWay = inData.AngleWay;

                // A coordinate field is filled from data only when that point in data is not empty, so
                // the field's existing entry is not overwritten.
                if (data.CoordP1.IsEmpty() == false)
                {
                    ViewCoordP1.Item = data.CoordP1;
                }
                if (data.CoordP2.IsEmpty() == false)
                {
                    ViewCoordP2.Item = data.CoordP2;
                }
                if (data.CoordP3.IsEmpty() == false)
                {
                    ViewCoordP3.Item = data.CoordP3;
                }
            }
        }

        public override void OnGetViewData()
        {
            CogoAngleDistanceLogic data = Data;
            // Copies the current inputs into data and saves the mode, without any checks.
            GetViewData(ref data);
        }

        /// <summary>
        /// A select field whose list holds the two AngleWay values with their captions, HA first.
        /// </summary>
        public class View_AngleWay : ViewObject
        {
            public View_AngleWay()
            {
                ViewControlType = ViewControlType.Select;

                StackList.Add(new SelectItemData(AngleWay.HA, ToString(AngleWay.HA)));
                StackList.Add(new SelectItemData(AngleWay.dHA, ToString(AngleWay.dHA)));
            }

            public AngleWay Item
            {
                get
                {
                    // When the selected data is not an AngleWay, Item returns -1 cast to AngleWay.
                    if (this.SelectItemData.Data.GetType() == typeof(AngleWay))
                    {
                        return (AngleWay)this.SelectItemData.Data;
                    }
                    else
                    {
                        return (AngleWay)(-1);
                    }
                }

                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// 値の追加が行われた際のイベント
            /// 継承先でオーバーライドすることで各独自の値のStackListへの追加が可能にする
            /// </summary>
            protected override void OnStackListAdd<T>(T item)
            {
                // Boxing to object lets the null check work for any T.
                object obj = item;
                if (obj == null)
                {
                    return;
                }

                AngleWay inItem = (AngleWay)obj;

                SelectItemData newItem = new SelectItemData(obj, ToString(inItem));
                StackList.Add(newItem);
            }

            public override string ToString()
            {
                // This override returns the caption of the current selection, while the static
                // overload maps an AngleWay to its caption.
                return this.SelectItemData.Text;
            }

            /// <summary>
            /// 指定した距離計算方法を文字列化して返却
            /// </summary>
            private static string ToString(AngleWay type)
            {
                // Values other than HA and dHA map to an empty caption.
                switch (type)
                {
                    case AngleWay.HA:
                        return Properties.Resources.CommonAngle_BS;  // 方向角
                    case AngleWay.dHA:
                        return Properties.Resources.CommonAngle_dHA; // 鋭角
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
