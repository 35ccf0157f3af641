/*
 * Supplies the selectors for which kind of foresight point to measure next in a width-stake
 * cross-section survey and in which direction, plus a helper that turns those choices into the
 * foresight record. View_Direction's list is empty until InitializeStackList fills it for the
 * instrument position. View_PointType offers a fixed list and starts on Regular. SetForeSight maps
 * the chosen point type to the database point type and numbers turning points. It also encodes the
 * direction, together with whether this is the first point of the setup, into one RightLeft value
 * stored on the record.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量の点種・測定方向を選ぶ画面のベースクラス
    /// 測定方向の選択ビュー（View_Direction）を、観測点の編集画面と共有する。
    /// </summary>
    public abstract class BaseSurveyXSectionWidthPointTypeView : BaseReferencePositionView
    {
        /// <summary>
        /// 測定方向
        /// 選択肢は「右向き」を先頭、「左向き」を末尾に並べる（XSecWidthCalc.RightLeft の First_Right / First_Left に対応）。
        /// </summary>
        public enum Direction
        {
            /// <summary>後視点から見て右から左（右側）</summary>
            RtoL,
            /// <summary>後視点から見て左から右（左側）</summary>
            LtoR,
            /// <summary>器械点の右側</summary>
            InstrumentRight,
            /// <summary>器械点の左側</summary>
            InstrumentLeft,
        }

        #region 内部のビュー定義
        /// <summary>
        /// 測定方向（左右）
        /// </summary>
        public class View_Direction : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_Direction()
            {
                // No options are added here; InitializeStackList supplies them once the instrument
                // position is known.
                ViewControlType = ViewControlType.Select;
            }

            #region プロパティ
            /// <summary>
            /// 測定方向
            /// </summary>
            public Direction Item
            {
                get
                {
                    // The type check is exact. Anything other than a Direction, including null,
                    // yields -1, which matches no member and maps to empty text in ToString.
                    if (SelectItemData.Data != null && SelectItemData.Data.GetType() == typeof(Direction))
                    {
                        return (Direction)SelectItemData.Data;
                    }

                    //// 取れないので、無効値を返す
                    return (Direction)(-1);
                }

                set
                {
                    SetData(value, ToString(value));
                }
            }
            #endregion

            #region メソッド
            /// <summary>
            /// ToString
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// 文字列に変換
            /// </summary>
            private static string ToString(Direction type)
            {
                switch (type)
                {
                    case Direction.RtoL:
                        return Resources.SurveyXSectionWidth_DirectionBSRight;
                    case Direction.LtoR:
                        return Resources.SurveyXSectionWidth_DirectionBSLeft;
                    case Direction.InstrumentRight:
                        return Resources.SurveyXSectionWidth_DirectionInstrumentRight;
                    case Direction.InstrumentLeft:
                        return Resources.SurveyXSectionWidth_DirectionInstrumentLeft;
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// 器械点の位置に合わせて選択項目を作る。
            /// 器械点が横断上（XSection、編集画面では Left）のときは器械点を基準にした左右、
            /// それ以外は後視点を基準にした左右を、右・左の順に並べる。
            /// </summary>
            /// <param name="position">器械点の位置</param>
            public void InitializeStackList(InstrumentPosition position)
            {
                // Clears first, so calling again for a new instrument position replaces the
                // options instead of appending to them.
                StackList.Clear();
                // Right always comes first and left second. Position XSection or Left gives
                // InstrumentRight then InstrumentLeft; any other position gives RtoL then LtoR.
                if (position == InstrumentPosition.XSection || position == InstrumentPosition.Left)
                {
                    StackList.Add(GetSelectItemData(Direction.InstrumentRight));
                    StackList.Add(GetSelectItemData(Direction.InstrumentLeft));
                }
                else
                {
                    StackList.Add(GetSelectItemData(Direction.RtoL));
                    StackList.Add(GetSelectItemData(Direction.LtoR));
                }
            }

            private static SelectItemData GetSelectItemData(Direction type)
            {
                return new SelectItemData(type, ToString(type));
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// 点種（前視点の種類）
        /// </summary>
        public class View_PointType : ViewObject
        {
            /// <summary>
            /// コンストラクタ。選択肢は変化点・中心・幅杭・TP の順。
            /// </summary>
            public View_PointType()
            {
                ViewControlType = ViewControlType.Select;
                TextMain = Resources.SurveyXSectionWidth_PointType;
                // The fixed array sets both which types are offered and their order; only these
                // four are selectable.
                foreach (XSectionPointType type in new[] { XSectionPointType.Regular, XSectionPointType.Center, XSectionPointType.Width, XSectionPointType.TurningPoint })
                {
                    StackList.Add(new SelectItemData(type, ToString(type)));
                }
                // Preselects Regular so Item has a value before the user chooses.
                Item = XSectionPointType.Regular;
            }

            /// <summary>
            /// 点種
            /// </summary>
            public XSectionPointType Item
            {
                get
                {
                    if (SelectItemData.Data != null && SelectItemData.Data.GetType() == typeof(XSectionPointType))
                    {
                        return (XSectionPointType)SelectItemData.Data;
                    }
                    // Falls back to Regular, the same as the initial selection, when Data is not
                    // an XSectionPointType.
                    return XSectionPointType.Regular;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(XSectionPointType type)
            {
                switch (type)
                {
                    case XSectionPointType.Center:
                        return Resources.SurveyXSectionWidth_PointTypeCenter;
                    case XSectionPointType.Width:
                        return Resources.SurveyXSectionWidth_PointTypeWidth;
                    case XSectionPointType.TurningPoint:
                        return Resources.SurveyXSectionWidth_PointTypeTurningPoint;
                    default:
                        // Regular and any type not listed above share the change-point label.
                        return Resources.SurveyXSectionWidth_PointTypeRegular;
                }
            }
        }

        /// <summary>
        /// 次に測る前視点の点種・測定方向・杭高を計測データに設定する。
        /// TP は測点の中の TP の数に 1 を足した番号を付けます。
        /// </summary>
        /// <param name="data">横断幅杭測量の計測データ</param>
        /// <param name="type">点種</param>
        /// <param name="direction">測定方向</param>
        /// <param name="heightStake">杭高</param>
        /// <param name="first">据付の最初の点か</param>
        internal static void SetForeSight(XSecWidthData data, XSectionPointType type, Direction direction, Distance heightStake, bool first)
        {
            // A null data object is ignored, and nothing is set.
            if (data == null)
            {
                return;
            }
            XMeasurePnt pnt = new XMeasurePnt();
            // -1 marks a point that is not a turning point; only the TurningPoint case replaces
            // it.
            pnt.TPNumber = -1;
            switch (type)
            {
                case XSectionPointType.Center:
                    pnt.PointType = DBManager.XMsrPointTypeT.CenterPoint;
                    break;
                case XSectionPointType.Width:
                    pnt.PointType = DBManager.XMsrPointTypeT.WidthPoint;
                    break;
                case XSectionPointType.TurningPoint:
                    pnt.PointType = DBManager.XMsrPointTypeT.TPPoint;
                    // A turning point is numbered after those already listed for the data. For
                    // example, with two TPs present the new one gets 3.
                    pnt.TPNumber = SurveyXSectionWidthTPSelectListView.GetTPList(data).Count + 1;
                    break;
                default:
                    pnt.PointType = DBManager.XMsrPointTypeT.ChangePoint;
                    break;
            }
            // Only LtoR and InstrumentLeft count as left. RtoL, InstrumentRight and any other
            // value are treated as right.
            bool left = (direction == Direction.LtoR || direction == Direction.InstrumentLeft);
            // first selects the First_ variants and otherwise the Normal_ ones. For example, LtoR
            // on a later point gives Normal_Left.
            XSecWidthCalc.RightLeft side = first
                ? (left ? XSecWidthCalc.RightLeft.First_Left : XSecWidthCalc.RightLeft.First_Right)
                : (left ? XSecWidthCalc.RightLeft.Normal_Left : XSecWidthCalc.RightLeft.Normal_Right);
            // The RightLeft value is stored on the point as its integer.
            pnt.LeftSide = (int)side;
            // A blank stake height is recorded as 0.0.
            pnt.StakeLen = heightStake.HasValue ? (double)heightStake : 0.0;
            // Replaces any previous foresight on data; the method changes nothing else.
            data.XMeasurePntFS = pnt;
        }
    }
}
