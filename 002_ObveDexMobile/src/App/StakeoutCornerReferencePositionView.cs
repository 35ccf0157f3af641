/*
 * Collects the corner stakeout reference points, either as raw measurements or as chosen
 * coordinates, and turns them into a list of corner cut-off stakeout points. The constructor fixes
 * the input mode and builds one set of four point views. SetEvent keeps the point labels in step
 * with the 3-point/4-point choice. DoWork copies the views into the StakeoutCornerLogic via
 * OnGetViewData, converts any measurements to coordinates and validates them. It then calls Calc,
 * which finds the corner and the two leg directions and runs the line or curve cut-off routine.
 * The geometry helpers work in plane E/N and give every output point the corner's Z.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// コーナー杭打ちの基準位置（3点：P1-P2(角)-P3、4点：直線 P1-P2 と直線 P3-P4 の交点が角）の入力画面。
    /// 決定で隅切り（直線・曲線）の杭打ち点を計算します。
    /// </summary>
    public class StakeoutCornerReferencePositionView : BaseReferencePositionView
    {
        /// <summary>
        /// Shared with the caller: DoWork writes the validated coordinates and the computed
        /// StakeoutInfos back into this object.
        /// </summary>
        private StakeoutCornerLogic Data { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">コーナー杭打ちのデータ</param>
        public StakeoutCornerReferencePositionView(StakeoutCornerLogic data)
        {
            Data = data;
            DataCenter dataCenter = data.DataCenter;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.CommonTitle_ReferencePosition;
            LayoutType = LayoutType.Normal;

            ViewPointDefinition = new ViewPointNumDefinition();
            ViewPointDefinition.TextMain = Properties.Resources.StakeoutCorner_PointDefinition;
            ViewPointDefinition.Item = data.PointDefinition;
            ViewList.Add(ViewPointDefinition);

            // The mode is read once here. Only the matching array (ViewPointMsr or ViewPointCoord)
            // is filled, so the other keeps null entries, and each later access goes through
            // GetPointView or an IsSurvey check.
            IsSurvey = data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey;
            for (int i = 0; i < 4; i++)
            {
                if (IsSurvey)
                {
                    ViewPointMsr[i] = new ViewRawData();
                    ViewList.Add(ViewPointMsr[i]);
                }
                else
                {
                    ViewPointCoord[i] = new ViewSurveyCoordinate(dataCenter);
                    // Each of the four coordinate inputs gets its own history path (Point1 to
                    // Point4) under Corner, which WriteStack fills in DoWork.
                    ViewPointCoord[i].StackPath = StackTool.GetStackPath(dataCenter, @"Corner\Point" + (i + 1));
                    ViewList.Add(ViewPointCoord[i]);
                }
            }
        }

        /// <summary>測定で基準点を取るか</summary>
        private bool IsSurvey { get; set; }

        /// <summary>点数の定義（3点・4点）</summary>
        public ViewPointNumDefinition ViewPointDefinition { get; private set; }

        /// <summary>基準点の観測（測定の場合）</summary>
        public ViewRawData[] ViewPointMsr { get; } = new ViewRawData[4];

        /// <summary>基準点の座標（座標選択の場合）</summary>
        public ViewSurveyCoordinate[] ViewPointCoord { get; } = new ViewSurveyCoordinate[4];

        private BaseViewObject GetPointView(int index)
        {
            // Returns the view for point index 0 to 3 in the current mode; the cast lets both
            // branches share the BaseViewObject type.
            return IsSurvey ? (BaseViewObject)ViewPointMsr[index] : ViewPointCoord[index];
        }

        /// <summary>
        /// 点数の定義に合わせて見出しと4点目の表示を切り替える
        /// </summary>
        private void pointDefinitionSelectedChanged(object sender, EventArgs e)
        {
            bool point4 = ViewPointDefinition.Item == StakeoutCornerLogic.PointNumDefinition.Point4Definition;
            string[] texts = point4
                ? new[] { Properties.Resources.StakeoutCorner_Def4Point1, Properties.Resources.StakeoutCorner_Def4Point2,
                          Properties.Resources.StakeoutCorner_Def4Point3, Properties.Resources.StakeoutCorner_Def4Point4 }
                : new[] { Properties.Resources.StakeoutCorner_Def3Point1, Properties.Resources.StakeoutCorner_Def3Point2,
                          Properties.Resources.StakeoutCorner_Def3Point3, Properties.Resources.StakeoutCorner_Def4Point4 };
            for (int i = 0; i < 4; i++)
            {
                // All four labels are set even in 3-point mode, so the hidden fourth view is
                // already labelled if the user switches back.
                GetPointView(i).TextMain = texts[i];
            }
            GetPointView(3).Visible = point4;
        }

        /// <summary>
        /// イベントを設定する
        /// </summary>
        public void SetEvent()
        {
            // Runs the handler once before subscribing, so the labels and the fourth point's
            // visibility match the current selection before any change event arrives; UnSetEvent
            // detaches it again.
            pointDefinitionSelectedChanged(this, EventArgs.Empty);
            ViewPointDefinition.SelectedChanged += pointDefinitionSelectedChanged;
        }

        /// <summary>
        /// イベントを解除する
        /// </summary>
        public void UnSetEvent()
        {
            ViewPointDefinition.SelectedChanged -= pointDefinitionSelectedChanged;
        }

        /// <summary>
        /// 入力を検査し、隅切りの杭打ち点を計算して StakeoutInfos に入れる
        /// </summary>
        /// <returns>true:計算できた</returns>
        public bool DoWork()
        {
            StakeoutCornerLogic data = Data;
            // Copies the screen values into Data first, so every check below works on what the
            // user currently sees.
            OnGetViewData();
            bool point4 = data.PointDefinition == StakeoutCornerLogic.PointNumDefinition.Point4Definition;
            int count = point4 ? 4 : 3;
            SurveyCoordinate[] coords = { data.CoordP1, data.CoordP2, data.CoordP3, data.CoordP4 };
            if (IsSurvey)
            {
                BaseRawData[] raws = { data.RawDataP1, data.RawDataP2, data.RawDataP3, data.RawDataP4 };
                for (int i = 0; i < count; i++)
                {
                    // A measurement that fails the check stops the work. If only the coordinate
                    // calculation fails, coords[i] keeps the coordinate already stored in Data,
                    // and the selection check below then judges it.
                    if (!ReferencePotionTool.CheckMeasurePoint(raws[i])) return false;
                    SurveyCoordinate coord = coords[i];
                    if (ReferencePotionTool.CalcMeasuredPointCoord(data.DataCenter, raws[i], GetPointView(i).TextMain, ref coord))
                    {
                        coords[i] = coord;
                    }
                }
                // All four are written back, so in 3-point mode CoordP4 keeps its earlier value.
                data.CoordP1 = coords[0];
                data.CoordP2 = coords[1];
                data.CoordP3 = coords[2];
                data.CoordP4 = coords[3];
            }
            for (int i = 0; i < count; i++)
            {
                if (!ReferencePotionTool.CheckSelectCoord(coords[i])) return false;
            }
            // Each leg needs two distinct points. In 3-point mode the checks are P1≠P2 and P2≠P3,
            // since both legs meet at P2; in 4-point mode they are P1≠P2 and P3≠P4, one per line.
            if (!ReferencePotionTool.CheckNotEqualCoordinate(coords[0], coords[1])) return false;
            if (!ReferencePotionTool.CheckNotEqualCoordinate(coords[point4 ? 2 : 1], coords[point4 ? 3 : 2])) return false;
            if (!IsSurvey)
            {
                for (int i = 0; i < count; i++)
                {
                    // Coordinates go into the selection history only after all checks pass.
                    ViewPointCoord[i].WriteStack();
                }
            }

            List<StakeoutInfo> infos = Calc(data);
            if (infos == null)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return false;
            }
            // More than 100 points, for example a long arc with a small pitch, is rejected rather
            // than cut short, and StakeoutInfos stays unchanged.
            if (infos.Count > 100)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalcPointOver100Points);
                return false;
            }
            data.StakeoutInfos = infos;
            return true;
        }

        /// <summary>
        /// 角と2本の脚の方向から隅切りの点を計算する（計算できないときは null）
        /// </summary>
        internal static List<StakeoutInfo> Calc(StakeoutCornerLogic data)
        {
            Coordinate corner;
            Coordinate leg1;
            Coordinate leg2;
            // In 4-point mode the corner is where lines P1-P2 and P3-P4 meet; any result other
            // than a crossing, such as parallel lines, returns null.
            if (data.PointDefinition == StakeoutCornerLogic.PointNumDefinition.Point4Definition)
            {
                corner = new Coordinate();
                Line2D line1 = new Line2D(data.CoordP1.Coordinate, data.CoordP2.Coordinate);
                Line2D line2 = new Line2D(data.CoordP3.Coordinate, data.CoordP4.Coordinate);
                if (BasicCalc2D.GetIntersect2L(line1, line2, ref corner) != RayAnalyse.IntersectResult3.Cross)
                {
                    return null;
                }
                // 各直線の角から遠い方の点へ脚を伸ばす
                leg1 = Farther(corner, data.CoordP1.Coordinate, data.CoordP2.Coordinate);
                leg2 = Farther(corner, data.CoordP3.Coordinate, data.CoordP4.Coordinate);
            }
            else
            {
                // In 3-point mode P2 is the corner, and P1 and P3 give the leg directions.
                corner = data.CoordP2.Coordinate;
                leg1 = data.CoordP1.Coordinate;
                leg2 = data.CoordP3.Coordinate;
            }

            Coordinate[] points;
            CoordinateControl.StakeoutType type;
            if (data.CornerType == StakeoutCornerLogic.CornerStyle.Line)
            {
                CornerCutOffLineResult result;
                if (!CalcCornerCutOffLine(corner, leg1, leg2, data.LineStyle, data.CutOffLength,
                    data.PointDistance1, data.PointDistance2, data.PerpendicularLength, out result))
                {
                    return null;
                }
                points = result.CornerCutOffPtArray;
                type = CoordinateControl.StakeoutType.StakeoutCornerCut_Line;
            }
            else
            {
                CornerCutOffCurveResult result;
                if (!CalcCornerCutOffCurve(corner, leg1, leg2, data.CurveStyle, data.CutOffLength, data.Radius,
                    data.DivisionWay, data.CircleDivisionNum, data.CircleDivisionPitch, out result))
                {
                    return null;
                }
                points = result.CornerCutOffPtArray;
                type = CoordinateControl.StakeoutType.StakeoutCornerCut_Curve;
            }

            // The first point is named start and the last end; middle points get the shared name
            // plus their index, so a 5-point arc gives start, name1, name2, name3, end. A line
            // cut-off has only two points and never uses the middle name.
            var infos = new List<StakeoutInfo>();
            for (int i = 0; i < points.Length; i++)
            {
                var info = new StakeoutInfo(points[i], type);
                if (i == 0)
                    info.TargetCoordinate.PointName = Properties.Resources.StakeoutCorner_PointNameStart;
                else if (i == points.Length - 1)
                    info.TargetCoordinate.PointName = Properties.Resources.StakeoutCorner_PointNameEnd;
                else
                    info.TargetCoordinate.PointName = string.Format("{0}{1}", Properties.Resources.StakeoutCorner_PointName, i);
                infos.Add(info);
            }
            return infos;
        }

        private static Coordinate Farther(Coordinate corner, Coordinate a, Coordinate b)
        {
            // On a tie, a is chosen, so P1 or P3 wins an equal split.
            return corner.CalcHorizontalDistance(a) >= corner.CalcHorizontalDistance(b) ? a : b;
        }

        /// <summary>
        /// 角の内角と脚の単位ベクトル（E, N）を求める
        /// </summary>
        private static bool GetCornerAngle(Coordinate corner, Coordinate leg1, Coordinate leg2,
            out double[] u1, out double[] u2, out double angle)
        {
            // Unit returns null when a leg point lies within 1e-6 of the corner, where no
            // direction can be taken.
            u1 = Unit(corner, leg1);
            u2 = Unit(corner, leg2);
            angle = 0.0;
            if (u1 == null || u2 == null)
            {
                return false;
            }
            // The dot product is clamped to [-1, 1] because rounding can push it just outside,
            // where Math.Acos returns NaN.
            angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, u1[0] * u2[0] + u1[1] * u2[1])));
            // 脚が一直線（0°・180°）では隅切りは決まらない
            return angle > 1.0E-6 && angle < Math.PI - 1.0E-6;
        }

        private static double[] Unit(Coordinate from, Coordinate to)
        {
            double de = to.E - from.E;
            double dn = to.N - from.N;
            double len = Math.Sqrt(de * de + dn * dn);
            // The vector is in (E, N) order, matching Along.
            return len < 1.0E-6 ? null : new[] { de / len, dn / len };
        }

        private static Coordinate Along(Coordinate corner, double[] u, double length)
        {
            // Coordinate takes (N, E, Z) while u holds (E, N), hence the swapped indices.
            return new Coordinate(corner.N + u[1] * length, corner.E + u[0] * length, corner.Z);
        }

        /// <summary>
        /// 直線の隅切り：角から各脚へ取った2点（始点・終点）
        /// 切り出し長は2点間の長さ、垂線長は角から2点を結ぶ線への距離です。
        /// </summary>
        internal static bool CalcCornerCutOffLine(Coordinate corner, Coordinate leg1, Coordinate leg2,
            CornerCutOffLineType style, Distance cutOffLength, Distance pointDistance1, Distance pointDistance2,
            Distance perpendicularLength, out CornerCutOffLineResult result)
        {
            result = new CornerCutOffLineResult();
            if (!GetCornerAngle(corner, leg1, leg2, out double[] u1, out double[] u2, out double angle))
            {
                return false;
            }
            double d1;
            double d2;
            // Cut-off length (default): both distances are L/(2·sin(θ/2)), e.g. L=10 at θ=90°
            // gives 7.071 on each leg, so the chord is 10. Perpendicular: p/cos(θ/2), e.g. p=5 at
            // 90° also gives 7.071, because the chord then lies p from the corner. PointDistance
            // uses the two given distances unchanged.
            switch (style)
            {
                case CornerCutOffLineType.PointDistance:
                    d1 = pointDistance1;
                    d2 = pointDistance2;
                    break;
                case CornerCutOffLineType.PerpendicularLine:
                    d1 = d2 = perpendicularLength / Math.Cos(angle / 2.0);
                    break;
                default:
                    d1 = d2 = cutOffLength / (2.0 * Math.Sin(angle / 2.0));
                    break;
            }
            // The negated comparisons reject NaN as well as zero and negative distances.
            if (!(d1 > 0.0) || !(d2 > 0.0))
            {
                return false;
            }
            result.CornerCutOffPtArray = new[] { Along(corner, u1, d1), Along(corner, u2, d2) };
            return true;
        }

        /// <summary>
        /// 曲線の隅切り：両脚に接する円弧上の点（始点・分割点・終点）
        /// 切り出し長は接点間の弦長です。分割は点数（両端を含む）またはピッチ（弧長）です。
        /// </summary>
        internal static bool CalcCornerCutOffCurve(Coordinate corner, Coordinate leg1, Coordinate leg2,
            CornerCutOffCurveType style, Distance cutOffLength, Distance radius,
            BaseStakeoutDivisionLogic.Division_Way divisionWay, int divisionNum, Distance divisionPitch,
            out CornerCutOffCurveResult result)
        {
            result = new CornerCutOffCurveResult();
            if (!GetCornerAngle(corner, leg1, leg2, out double[] u1, out double[] u2, out double angle))
            {
                return false;
            }
            double half = angle / 2.0;
            double tangent;
            double r;
            // Radius style: tangent length = r/tan(θ/2), e.g. r=5 at θ=90° gives 5. Chord style:
            // tangent = L/(2·sin(θ/2)) and r = tangent·tan(θ/2), e.g. L=10 at 90° gives tangent
            // and r of 7.071.
            if (style == CornerCutOffCurveType.Radius)
            {
                r = radius;
                tangent = r / Math.Tan(half);
            }
            else
            {
                tangent = cutOffLength / (2.0 * Math.Sin(half));
                r = tangent * Math.Tan(half);
            }
            if (!(r > 0.0))
            {
                return false;
            }
            // 中心は内角の二等分線上、角から r / sin(θ/2)
            double[] bisector = { u1[0] + u2[0], u1[1] + u2[1] };
            // The sum of two unit legs points along the inner bisector; it is never zero here
            // because GetCornerAngle has already excluded a 180° angle.
            double bl = Math.Sqrt(bisector[0] * bisector[0] + bisector[1] * bisector[1]);
            Coordinate center = Along(corner, new[] { bisector[0] / bl, bisector[1] / bl }, r / Math.Sin(half));
            Coordinate t1 = Along(corner, u1, tangent);
            Coordinate t2 = Along(corner, u2, tangent);

            // The start angle is atan2(dN, dE), which is why the points below take E from cos and
            // N from sin.
            double start = Math.Atan2(t1.N - center.N, t1.E - center.E);
            // The arc between the tangent points turns through π−θ; with r=5 at 90° that is π/2,
            // and the arc length is about 7.854.
            double sweep = Math.PI - angle;
            // 回る向き：t1 から t2 へ
            double cross = (t1.E - center.E) * (t2.N - center.N) - (t1.N - center.N) * (t2.E - center.E);
            // A positive cross product means t2 lies counter-clockwise of t1 around the center in
            // E/N axes, so the sign always sends the arc the short way from t1 to t2.
            double sign = cross >= 0.0 ? 1.0 : -1.0;
            double arcLength = r * sweep;

            var steps = new List<double>();
            if (divisionWay == BaseStakeoutDivisionLogic.Division_Way.Pitch)
            {
                if (!divisionPitch.HasValue || divisionPitch <= 0.0)
                {
                    return false;
                }
                // Steps by the pitch from the start, then adds the end; the 1e-6 margin avoids a
                // near-duplicate end point. An arc of 7.854 with pitch 2 gives 0, 2, 4, 6 and then
                // the end, so the last segment is 1.854.
                for (double s = 0.0; s < arcLength - 1.0E-6; s += divisionPitch)
                {
                    steps.Add(s / r);
                }
                steps.Add(sweep);
            }
            else
            {
                if (divisionNum < 2)
                {
                    return false;
                }
                // Even split with both ends included: divisionNum=3 gives 0, sweep/2 and sweep.
                for (int i = 0; i < divisionNum; i++)
                {
                    steps.Add(sweep * i / (divisionNum - 1));
                }
            }

            result.CornerCutOffPtArray = new Coordinate[steps.Count];
            for (int i = 0; i < steps.Count; i++)
            {
                double a = start + sign * steps[i];
                result.CornerCutOffPtArray[i] = new Coordinate(center.N + r * Math.Sin(a), center.E + r * Math.Cos(a), corner.Z);
            }
            result.circleInfo = new CircleInfo { center = center, Radius = r, ArcLength = arcLength };
            return true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            StakeoutCornerLogic data = Data;
            ViewPointDefinition.Item = data.PointDefinition;
            if (IsSurvey)
            {
                ViewPointMsr[0].Item = data.RawDataP1;
                ViewPointMsr[1].Item = data.RawDataP2;
                ViewPointMsr[2].Item = data.RawDataP3;
                ViewPointMsr[3].Item = data.RawDataP4;
            }
            else
            {
                SurveyCoordinate[] coords = { data.CoordP1, data.CoordP2, data.CoordP3, data.CoordP4 };
                for (int i = 0; i < 4; i++)
                {
                    // An empty stored coordinate falls back to the first entry of that point's
                    // history.
                    if (coords[i].IsEmpty())
                        ViewPointCoord[i].SelectFirstStackList();
                    else
                        ViewPointCoord[i].Item = coords[i];
                }
            }
        }

        /// <summary>
        /// 画面データを取得し記憶
        /// </summary>
        public override void OnGetViewData()
        {
            StakeoutCornerLogic data = Data;
            if (data == null)
            {
                return;
            }
            data.PointDefinition = ViewPointDefinition.Item;
            if (IsSurvey)
            {
                data.RawDataP1 = ViewPointMsr[0].Item;
                data.RawDataP2 = ViewPointMsr[1].Item;
                data.RawDataP3 = ViewPointMsr[2].Item;
                data.RawDataP4 = ViewPointMsr[3].Item;
            }
            else
            {
                data.CoordP1 = ViewPointCoord[0].Item;
                data.CoordP2 = ViewPointCoord[1].Item;
                data.CoordP3 = ViewPointCoord[2].Item;
                data.CoordP4 = ViewPointCoord[3].Item;
            }
            // The point definition is also stored as a parameter: the stored parameters are read
            // first, then PointDefinition is set before they are written back.
            StakeoutCornerPrmIO prmIO = new StakeoutCornerPrmIO();
            prmIO.Read();
            prmIO.PointDefinition = data.PointDefinition;
            prmIO.Write();
        }

        #region OptionMenu
        /// <summary>
        /// オプションメニュー（TS の場合は器械点設定）
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> menuitems = new List<SelectItemData>();
                // Station setup is offered only when the connected instrument is not GNSS;
                // otherwise the menu list is empty.
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_StationSetup
                        , OptionMenuItem.StationSetup, ref menuitems);
                }
                return menuitems;
            }
        }

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// 器械点設定
            /// </summary>
            StationSetup = 0,
        }
        #endregion

        /// <summary>
        /// 点数の定義（3点・4点）の選択項目
        /// </summary>
        public class ViewPointNumDefinition : ViewObject
        {
            public ViewPointNumDefinition()
            {
                StackList.Add(new SelectItemData(StakeoutCornerLogic.PointNumDefinition.Point3Definition,
                    ToString(StakeoutCornerLogic.PointNumDefinition.Point3Definition)));
                StackList.Add(new SelectItemData(StakeoutCornerLogic.PointNumDefinition.Point4Definition,
                    ToString(StakeoutCornerLogic.PointNumDefinition.Point4Definition)));
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Hides the base Item with a typed value; the getter casts the selected item's Data
            /// back to the enum.
            /// </summary>
            public new StakeoutCornerLogic.PointNumDefinition Item
            {
                get { return (StakeoutCornerLogic.PointNumDefinition)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            /// <summary>
            /// Returns the display text of the current selection.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(StakeoutCornerLogic.PointNumDefinition item)
            {
                return item == StakeoutCornerLogic.PointNumDefinition.Point4Definition
                    ? Properties.Resources.StakeoutCorner_Point4Definition
                    : Properties.Resources.StakeoutCorner_Point3Definition;
            }
        }
    }
}
