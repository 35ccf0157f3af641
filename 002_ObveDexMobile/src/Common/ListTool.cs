/*
 * Static helpers that build the row lists screens display: coordinate rows, labelled value rows,
 * menu entries, help banners and instrument height rows, all appended to a List<BaseViewObject>
 * passed by ref. Coordinate helpers read axis values and labels from a CoordinateResources, so
 * axis naming and order follow its settings. Each 3D adder first runs its 2D counterpart and then
 * appends the third value, and the SurveyCoordinate overloads unwrap to the Coordinate ones. Most
 * adders create the list when it is null, while AddMenuItem and AddHelpMessage leave a null list
 * alone. The color helpers then tint the last added row by whether a value lies within a limit.
 */
using ObveDex.Mobile.App;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Every member is static, so callers never construct this class.
    /// </summary>
    public class ListTool
    {
        #region コーディネート出力用リストへの追加
        /// <summary>
        /// コーディネート出力用リストへの追加処理(３次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVertical3D(SurveyCoordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            // A null SurveyCoordinate returns false and adds nothing; a null list stays null.
            if (coord != null)
            {
                return AddListVertical3D(coord.Coordinate, prm, ref list);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// コーディネート出力用リストへの追加処理(３次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVertical3D(Coordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            // prm is checked first, and the 2D call adds the first two rows and creates the list
            // if it is null, so the list exists by the time the third value is added. Returns true
            // even when the third row is skipped.
            if ((prm != null) && AddListVertical2D(coord, prm, ref list))
            {
                Distance data = prm.GetCoordinateThird(coord);
                string title = prm.GetLabelThird();
                // A DataEmpty third value adds no row, so a 3D call yields two or three rows.
                if (data != Distance.DataEmpty)
                {
                    ViewDetail viewDitail = new ViewDetail(title, data);
                    list.Add(viewDitail);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// コーディネート出力用リストへの追加処理(２次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVertical2D(SurveyCoordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            if (coord != null)
            {
                return AddListVertical2D(coord.Coordinate, prm, ref list);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// コーディネート出力用リストへの追加処理(２次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVertical2D(Coordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            // The list is created only when prm is non-null; with a null prm the method returns
            // false and a null list stays null.
            if (prm != null)
            {
                if (list == null) list = new List<BaseViewObject>();
            }
            if (prm != null)
            {
                // Rows go in as first axis then second, with no DataEmpty check, so both rows
                // always appear and an empty value shows as whatever ViewDetail formats for it.
                Distance data1 = prm.GetCoordinateFirst(coord);
                ViewDetail viewDitail1 = new ViewDetail(prm.GetLabelFirst(), data1);
                list.Add(viewDitail1);

                Distance data2 = prm.GetCoordinateSecond(coord);
                ViewDetail viewDitail2 = new ViewDetail(prm.GetLabelSecond(), data2);
                list.Add(viewDitail2);
                return true;
            }
            return false;
        }
        #endregion

        #region コーディネート差出力用リストへの追加
        /// <summary>
        /// コーディネート特異値出力用リストへの追加処理(３次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVerticalDiff3D(SurveyCoordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            // A null SurveyCoordinate returns false and adds nothing.
            if (coord != null)
            {
                return AddListVerticalDiff3D(coord.Coordinate, prm, ref list);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// コーディネート特異値出力用リストへの追加処理(３次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVerticalDiff3D(Coordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            // Same flow as AddListVertical3D; only the labels switch to the Diff variants, and the
            // values are still read with GetCoordinateFirst, Second and Third.
            if ((prm != null) && AddListVerticalDiff2D(coord, prm, ref list))
            {
                Distance data = prm.GetCoordinateThird(coord);
                string title = prm.GetLabelThirdDiff();
                if (data != Distance.DataEmpty)
                {
                    ViewDetail viewDitail = new ViewDetail(title, data);
                    list.Add(viewDitail);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// コーディネート特異値出力用リストへの追加処理(２次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVerticalDiff2D(SurveyCoordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            if (coord != null)
            {
                return AddListVerticalDiff2D(coord.Coordinate, prm, ref list);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// コーディネート特異値出力用リストへの追加処理(２次元座標)
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddListVerticalDiff2D(Coordinate coord, CoordinateResources prm, ref List<BaseViewObject> list)
        {
            // Same as AddListVertical2D except for the Diff labels; a null prm returns false and
            // leaves a null list null.
            if (prm != null)
            {
                if (list == null) list = new List<BaseViewObject>();
            }
            if (prm != null)
            {
                Distance data1 = prm.GetCoordinateFirst(coord);
                ViewDetail viewDitail1 = new ViewDetail(prm.GetLabelFirstDiff(), data1);
                list.Add(viewDitail1);

                Distance data2 = prm.GetCoordinateSecond(coord);
                ViewDetail viewDitail2 = new ViewDetail(prm.GetLabelSecondDiff(), data2);
                list.Add(viewDitail2);
                return true;
            }
            return false;
        }
        #endregion

        #region リスト処理
        /// <summary>
        /// リスト処理
        /// </summary>
        /// <param name="titleText"></param>
        /// <param name="text"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddList(string titleText, string text, ref List<BaseViewObject> list)
        {
            // Always returns true; a null list is replaced by a new one holding just this row.
            ViewDetail viewDitail = new ViewDetail(titleText, text);
            if (list == null) list = new List<BaseViewObject>();
            list.Add(viewDitail);
            return true;
        }

        /// <summary>
        /// リスト処理
        /// </summary>
        /// <param name="titleText"></param>
        /// <param name="data"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddList(string titleText, Distance data, ref List<BaseViewObject> list)
        {
            // Same as the string overload; ViewDetail formats the Distance through AppResources.
            ViewDetail viewDitail = new ViewDetail(titleText, data);
            if (list == null) list = new List<BaseViewObject>();
            list.Add(viewDitail);
            return true;
        }

        /// <summary>
        /// リスト処理
        /// </summary>
        /// <param name="titleText"></param>
        /// <param name="data"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddList(string titleText, Angle data, ref List<BaseViewObject> list)
        {
            // Same as the string overload; ViewDetail formats the Angle through AppResources.
            ViewDetail viewDitail = new ViewDetail(titleText, data);
            if (list == null) list = new List<BaseViewObject>();
            list.Add(viewDitail);
            return true;
        }

        /// <summary>
        /// リスト処理
        /// </summary>
        /// <param name="titleText"></param>
        /// <param name="data"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddList(string titleText, bool data, ref List<BaseViewObject> list)
        {
            // Same as the string overload; ViewDetail turns the bool into text with ViewBool.
            ViewDetail viewDitail = new ViewDetail(titleText, data);
            if (list == null) list = new List<BaseViewObject>();
            list.Add(viewDitail);
            return true;
        }
        #endregion

        #region メニュー用表示リスト処理
        /// <summary>
        /// Uses the Menu control type by default.
        /// </summary>
        public static bool AddMenuItem<T>(DrawableType imageID, string text, T menuItem, ref List<BaseViewObject> list) where T : struct
        {
            return AddMenuItem<T>(imageID, text, menuItem, ref list, ViewControlType.Menu);
        }

        /// <summary>
        /// Unlike AddList, a null list is not created: the call returns false and adds nothing. The
        /// struct value is boxed into SelectItemData.Data, so readers cast Data back to T.
        /// </summary>
        public static bool AddMenuItem<T>(DrawableType imageID, string text, T menuItem, ref List<BaseViewObject> list, ViewControlType type) where T : struct
        {
            if (list != null)
            {
                ViewDetail viewDitail = new ViewDetail(AppResources.GetImage(imageID), text);
                viewDitail.ViewControlType = type;
                viewDitail.SelectItemData.Data = menuItem;
                list.Add(viewDitail);
                return true;
            }
            return false;
        }
        #endregion

        #region Color
        /// <summary>
        /// 最後に追加されたデータを背景色をつける
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataMax"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool SetBackColorLastData(Distance data, Distance dataMax, ref List<BaseViewObject> list)
        {
            // Both values need HasValue and the list must exist. Only the last row is tinted, so
            // call this right after adding the row it belongs to. An empty list gives i = -1 and
            // returns false.
            if (data.HasValue && dataMax.HasValue && (list != null))
            {
                System.Drawing.Color color = GetBackColor(data, dataMax);
                int i = list.Count - 1;
                if ((0 <= i) && (i < list.Count))
                {
                    list[i].BackColor = color;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 最後に追加されたデータを背景色をつける
        /// </summary>
        /// <param name="color"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool SetBackColorLastData(System.Drawing.Color color, ref List<BaseViewObject> list)
        {
            // Tints the final row with the given color; an empty list gives i = -1 and returns
            // false.
            int i = list.Count - 1;
            if ((0 <= i) && (i < list.Count))
            {
                list[i].BackColor = color;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 背景色のを取得する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataMax"></param>
        /// <returns></returns>
        public static System.Drawing.Color GetBackColor(Distance data, Distance dataMax)
        {
            // A dataMax of 0 or DataEmpty means no limit, so the color is LightBlue whatever data
            // is. Otherwise CheckDiffData decides: with dataMax 0.005, data rounding to -0.003
            // gives |-0.003| ≤ 0.005 and LightBlue, while data rounding to 0.007 gives LightPink.
            bool mode = false;
            if ((dataMax != 0.0) && (dataMax != Distance.DataEmpty))
            {
                mode = CheckDiffData(data, dataMax);
            }
            else
            {
                mode = true;
            }
            return GetBackColor(mode);
        }

        public static bool CheckDiffData(Distance data, Distance dataMax)
        {
            // DataEmpty data always fails the check. Otherwise data is rounded with
            // RoundCalc.Round before the comparison, the sign is ignored and the upper bound is
            // inclusive.
            if (data != Distance.DataEmpty)
            {
                data = RoundCalc.Round(data);
                if ((0.0 <= Math.Abs(data)) && (Math.Abs(data) <= dataMax))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// false maps to LightPink, true to LightBlue.
        /// </summary>
        private static System.Drawing.Color GetBackColor(bool mode)
        {
            if (!mode) return System.Drawing.Color.LightPink;
            return System.Drawing.Color.LightBlue;
        }
        #endregion

        #region GetStringCoordinate
        /// <summary>
        /// GetStringCoordinate
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <returns></returns>
        public static string GetStringCoordinate(Coordinate coord, CoordinateResources prm)
        {
            // Each axis value goes through AppResources.ToString, and an empty result for the
            // third value is what selects the two-part formats below.
            string stringFirstAxis = AppResources.ToString(prm.GetCoordinateFirst(coord));
            string stringSecondAxis = AppResources.ToString(prm.GetCoordinateSecond(coord));
            string stringThird = AppResources.ToString(prm.GetCoordinateThird(coord));
            // XYZ gives first, second, third. Any other order puts the third value
            // first, but only when a third value exists.
            if (prm.Prm.CoordListOrder == CoordinatePrmIO.TypeCoordZOrder.XYZ)
            {
                if (!string.IsNullOrEmpty(stringThird))
                {
                    // With labels A, B, C and values 1, 2, 3 this gives "A:1 B:2 C:3"; the other
                    // order branch gives "C:3 A:1 B:2".
                    return string.Format("{0}:{1} {2}:{3} {4}:{5}", prm.GetLabelFirstAxis(), stringFirstAxis, prm.GetLabelSecondAxis(), stringSecondAxis, prm.GetLabelThird(), stringThird);
                }
                else
                {
                    return string.Format("{0}:{1} {2}:{3}", prm.GetLabelFirstAxis(), stringFirstAxis, prm.GetLabelSecondAxis(), stringSecondAxis);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(stringThird))
                {
                    return string.Format("{0}:{1} {2}:{3} {4}:{5}", prm.GetLabelThird(), stringThird, prm.GetLabelFirstAxis(), stringFirstAxis, prm.GetLabelSecondAxis(), stringSecondAxis);
                }
                else
                {
                    // Without a third value the order setting has no effect: both branches give
                    // the same two-part text.
                    return string.Format("{0}:{1} {2}:{3}", prm.GetLabelFirstAxis(), stringFirstAxis, prm.GetLabelSecondAxis(), stringSecondAxis);
                }
            }
        }

        /// <summary>
        /// GetStringCoordinateDiff
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="prm"></param>
        /// <returns></returns>
        public static string GetStringCoordinateDiff(Coordinate coord, CoordinateResources prm)
        {
            string stringFirstAxis = AppResources.ToString(prm.GetCoordinateFirst(coord));
            string stringSecondAxis = AppResources.ToString(prm.GetCoordinateSecond(coord));
            string stringThird = AppResources.ToString(prm.GetCoordinateThird(coord));
            // Mirrors GetStringCoordinate, including the order rule, but labels each part with the
            // Diff labels; the values are formatted the same way.
            if (prm.Prm.CoordListOrder == CoordinatePrmIO.TypeCoordZOrder.XYZ)
            {
                if (!string.IsNullOrEmpty(stringThird))
                {
                    return string.Format("{0}:{1} {2}:{3} {4}:{5}", prm.GetLabelFirstDiff(), stringFirstAxis, prm.GetLabelSecondDiff(), stringSecondAxis, prm.GetLabelThirdDiff(), stringThird);
                }
                else
                {
                    return string.Format("{0}:{1} {2}:{3}", prm.GetLabelFirstDiff(), stringFirstAxis, prm.GetLabelSecondDiff(), stringSecondAxis);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(stringThird))
                {
                    return string.Format("{0}:{1} {2}:{3} {4}:{5}", prm.GetLabelThirdDiff(), stringThird, prm.GetLabelFirstDiff(), stringFirstAxis, prm.GetLabelSecondDiff(), stringSecondAxis);
                }
                else
                {
                    return string.Format("{0}:{1} {2}:{3}", prm.GetLabelFirstDiff(), stringFirstAxis, prm.GetLabelSecondDiff(), stringSecondAxis);
                }
            }
        }
        #endregion

        #region ヘルプ追加
        /// <summary>
        /// ヘルプ追加
        /// </summary>
        /// <param name="helpMessage"></param>
        public static void AddHelpMessage(string helpMessage, ref List<BaseViewObject> viewList, bool isStrSmall = true)
        {
            // Nothing is added for a null or empty message or for a null list; the list is not
            // created here.
            if (!string.IsNullOrEmpty(helpMessage) && (viewList != null))
            {
                ViewTitle viewTitle = new ViewTitle();
                viewTitle.TextMain = helpMessage;
                if (isStrSmall)
                {
                    // Small text is the default; passing false keeps the control's default size.
                    viewTitle.ViewControlSize = ViewControlSize.Small;
                }
                // The background is fixed to LightGray, whatever isStrSmall is.
                viewTitle.BackColor = System.Drawing.Color.LightGray;
                viewList.Add(viewTitle);
            }
        }
        #endregion

        #region InstrumnetHeight
        public static void AddListInstrumentHeightData(InstrumnetHeightData instrumnetHeightData, ref List<BaseViewObject> viewList)
        {
            // TrueHeight adds one row with HeightTrue; any other type adds two rows, the input
            // Height and the calculated HeightTrue, each labelled with the instrument height text
            // and a suffix in parentheses. Either way a final row names the measurement method, so
            // one call adds two or three rows. AddList creates viewList if it is null.
            string text = string.Empty;
            // TL追加処理
            if (instrumnetHeightData.HeightMeasurementType == HeightMeasurementType.TrueHeight)
            {
                // TL
                AddList(ObveDex.Mobile.App.Properties.Resources.StationDetail_Height_HI, instrumnetHeightData.HeightTrue, ref viewList);
            }
            else
            {
                // !TL
                text = string.Format("{0}({1})", ObveDex.Mobile.App.Properties.Resources.StationDetail_HeightInstrument, ObveDex.Mobile.App.Properties.Resources.CommonDetail_ValueInput);
                AddList(text, instrumnetHeightData.Height, ref viewList);
                text = string.Format("{0}({1})", ObveDex.Mobile.App.Properties.Resources.StationDetail_HeightInstrument, ObveDex.Mobile.App.Properties.Resources.CommonDetail_ValueCalc);
                AddList(text, instrumnetHeightData.HeightTrue, ref viewList);
            }
            text = ViewInstrumentHeightWay.ToString(instrumnetHeightData.HeightMeasurementType);
            AddList("器械高(測定方法)", text, ref viewList);
        }
        #endregion
    }
}
