/*
 * Shows the result of a Cogo calculation in editable coordinate fields and saves it as points in
 * the coordinate database, writing a matching log record. Initialize fills the controls from the
 * first calculated coordinate and picks one of two modes: single-point mode, or division mode,
 * where the name field is replaced by a read-only header plus a user suffix. DoWork then saves. In
 * single-point mode it saves one coordinate per call, advancing Index through CoordCalcList and
 * returning true only after the last one. In division mode it saves the whole list at once. After
 * a successful save the calculation data is cleared and exposed through AllData.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;
using System.Threading.Tasks;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Cogo登録表示画面クラス
    /// </summary>
    public class CogoSaveCoordView : BaseCoordInputView
    {
        #region - Constructor -

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public CogoSaveCoordView(DataCenter dataCenter) : base(dataCenter)
        {
            ViewTitle = Resources.CommonDetail_CalcResult;
            LayoutType = LayoutType.Normal;

            // 座標名にデフォルトの値を設定
            ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The point name field gets a dropdown image and a history stack path. Initialize
            // removes the image when the calculation already supplies a name, and DoWork calls
            // WriteStack after a single-point save.
            ViewPointName.StackPath = StackTool.GetStackPath(DataCenter, @"Cogo\PointNameStack");
        }

        #endregion

        #region - Public Method -

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <param name="cogoLogic">Cogo計算のデータ</param>
        /// <returns></returns>
        public bool Initialize(CogoLogic cogoLogic)
        {
            // Returns false, leaving the controls untouched, when there is no logic or no first
            // coordinate. Only the first entry of CoordCalcList is shown here; later entries are
            // loaded by RecordSingle as Index advances.
            if (cogoLogic != null)
            {
                // 座標データ取得
                var coord = Util.Find(cogoLogic.CoordCalcList, 0);
                if (coord != null)
                {
                    // 座標名
                    var strPointName = coord.PointName;

                    // 座標名が未入力の場合は、標準の座標名を設定する。
                    if (string.IsNullOrEmpty(strPointName))
                    {
                        // The default is computed only when the calculation left the name empty.
                        // In division mode it still feeds GetDivisionGroupNo, which yields 0 for a
                        // name that is not in division form.
                        strPointName = GetDefaultPointName(DataCenter);
                    }
                    else
                    {
                        // A supplied name drops the dropdown image of the point name field, while
                        // its stack path stays set.
                        ViewPointName.ImageItemStack = null;
                    }

                    SetCoordinateControls(coord, true);
                    if (cogoLogic.CogoLogicType == CogoLogic.CogoType.Division)
                    {
                        // The group number parsed from the calculated name, e.g. 12 from
                        // "H:12+34", is kept so the header can be restored when the user clears
                        // the suffix field.
                        DivisionDefaultGroupNo = GetDivisionGroupNo(strPointName);
                        ViewAddString.Item = GetDivisionHeadName(DivisionDefaultGroupNo);
                        // In division mode the names come from the calculated list in RecordList,
                        // not from this field, so the field is hidden.
                        ViewPointName.Visible = false;
                        ViewAddString.Visible = true;
                        ViewUserInput.Visible = true;

                    }
                    else
                    {
                        ViewPointName.Item = strPointName;
                        ViewAddString.Visible = false;
                        ViewUserInput.Visible = false;
                        // Only single-point mode unlocks the height field.
                        ViewCoordZ.ReadOnly = false;
                    }

                    ViewClass.Visible = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 座標名データ取得
        /// 空Noを探している
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        private static string GetDefaultPointName(DataCenter dataCenter)
        {
            // Proposes a free name by incrementing the name of a stored point. Candidates are
            // taken in descending PointID order, road names and division names are skipped, and
            // the first incremented name not already in the list is returned. With no usable
            // point, or when every candidate is taken, the CommonCoordType_CC resource string is
            // returned instead.
            string strRet = string.Empty;

            if (dataCenter != null)
            {
                var listDbCoordinate = DbCoordinate.SearchDbByType(dataCenter.DBConnection, 256);
                if (listDbCoordinate != null)
                {
                    // The comparator puts the larger PointID first, so for IDs 3, 7, 5 the order
                    // becomes 7, 5, 3 and the highest-numbered point is tried first.
                    listDbCoordinate.Sort((lhs, rhs) => { return lhs.PointCtrl.PointID - rhs.PointCtrl.PointID >= 0 ? -1 : 1; });
                    var param = new NamePrmIO();
                    // Read loads the naming parameters so that Increment holds the step passed to
                    // IncrementPointName.
                    param.Read();
                    foreach (var coord in listDbCoordinate)
                    {
                        if (!CheckRoadPointName(dataCenter, coord.PointCtrl.PointName) && !StakeoutDivisionLineReferencePositionView.CheckDivitionPointName(coord.PointCtrl.PointName))
                        {
                            // Each pass increments the same source name, so a candidate that is
                            // already taken leads, after the passes, to the next eligible
                            // coordinate.
                            for (var i = 0; i < listDbCoordinate.Count; i++)
                            {
                                strRet = PointNameUtility.IncrementPointName(coord.PointCtrl.PointName, param.Increment);
                                // Uniqueness is checked only against the names in this searched
                                // list.
                                if (listDbCoordinate.Find(input => { return input.PointCtrl.PointName == strRet; }) == null)
                                {
                                    return strRet;
                                }
                            }
                        }
                    }
                }
            }

            return Resources.CommonCoordType_CC;
        }

        /// <summary>
        /// 座標名がRLmまたはREmかどうか
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="pointName">座標名</param>
        /// <returns></returns>
        private static bool CheckRoadPointName(DataCenter dataCenter, string pointName)
        {
            // Accepts a name as a road name in two cases: the whole name is one, or the part
            // before the first R, L or comma is one and the rest is empty or a decimal number.
            // Example: with a prefix "P5" that CheckRoadPointNameMain accepts, "P5R" and "P5L2.5"
            // give true and "P5Rx" gives false. If the prefix is rejected, the result is false
            // without testing the whole name.
            if (dataCenter != null)
            {
                var rgx = new Regex(@"[R,L]{1}");
                var match = rgx.Match(pointName);

                if (match.Success)
                {
                    var beforeStr = pointName.Substring(0, match.Index);

                    if (CheckRoadPointNameMain(dataCenter, beforeStr))
                    {
                        var afterIndex = match.Index + 1;
                        var afterLen = pointName.Length - match.Index - 1;

                        // afterIndex equals Length when the matched letter is the last character;
                        // that skips this block and returns true below.
                        if ((afterIndex >= 0 && afterIndex < pointName.Length) && (afterLen >= 0 && afterLen <= pointName.Length))
                        {
                            var afterStr = pointName.Substring(afterIndex, afterLen);
                            if (!string.IsNullOrEmpty(afterStr))
                            {
                                // The pattern allows digits with at most one dot, such as "2",
                                // "2.5" or ".5".
                                var regAfter = new Regex(@"^(?<num>[0-9]*\.{0,1}[0-9]*)$");
                                match = regAfter.Match(afterStr);
                                return match.Success;
                            }

                            return false;
                        }

                        return true;
                    }
                }
                else
                {
                    return CheckRoadPointNameMain(dataCenter, pointName);
                }
            }

            return false;
        }

        /// <summary>
        /// 座標名がRLmまたはREmかどうか
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="pointName">座標名</param>
        /// <returns></returns>
        private static bool CheckRoadPointNameMain(DataCenter dataCenter, string pointName)
        {
            // Returns true when the road point name formatter produces text for the name, or when
            // a point with exactly this name is in ListEM. Null or empty names give false.
            if (dataCenter != null)
            {
                if (!string.IsNullOrEmpty(pointName))
                {
                    var roadPointName = new RoadPointName(dataCenter);
                    if (!String.IsNullOrEmpty(roadPointName.ToString(pointName)))
                    {
                        return true;
                    }

                    // 要素にあったらだめ
                    if (dataCenter.CoordinateControlList.ListEM.Find(input => { return input.PointCtrl.PointName == pointName; }) != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 座標名データ取得
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="defaultPointName">標準の座標名.</param>
        /// <returns></returns>
        private static string GetDefaultPointName(DataCenter dataCenter, string defaultPointName)
        {
            // Starting from the given name, increments it with the configured step while it
            // matches a name in the searched list, and returns the first unmatched one. The loop
            // runs at most Count times; after that the last incremented name is returned without
            // another check. Without a data center or list the input comes back unchanged.
            if (dataCenter != null)
            {
                var listDbCoordinate = DbCoordinate.SearchDbByType(dataCenter.DBConnection, 256);
                if (listDbCoordinate != null)
                {
                    var param = new NamePrmIO();
                    param.Read();
                    for (var i = 0; i < listDbCoordinate.Count; i++)
                    {
                        if (listDbCoordinate.Find(input => { return input.PointCtrl.PointName == defaultPointName; }) != null)
                        {
                            defaultPointName = PointNameUtility.IncrementPointName(defaultPointName, param.Increment);
                        }
                        else
                        {
                            return defaultPointName;
                        }
                    }
                }
            }
            return defaultPointName;
        }

        /// <summary>
        /// 対辺分割情報取得
        /// </summary>
        /// <param name="pointName"></param>
        /// <returns></returns>
        private static int GetDivisionGroupNo(string pointName)
        {
            // Only the group part of the parsed name is returned, or 0 when the name is not in
            // division form.
            var tmpStrHead = string.Empty;
            var tmpGrpNo = 0;
            var tmpStrSgn = string.Empty;
            var tmpCount = 0;
            GetDivisionNameInfo(pointName, out tmpStrHead, out tmpGrpNo, out tmpStrSgn, out tmpCount);
            return tmpGrpNo;
        }

        /// <summary>
        /// アクションボタンの動作を定義
        /// </summary>
        public async Task<bool> DoWork(CogoLogic cogoLogic, CogoAllLogic allData)
        {
            // Division data is saved in one go, and other types one coordinate per call. A false
            // result also occurs after a non-final coordinate of a multi-point list is saved,
            // because RecordSingle then returns false while loading the next coordinate into the
            // view.
            if (cogoLogic.CogoLogicType == CogoLogic.CogoType.Division)
            {
                if (RecordList(DataCenter, cogoLogic, allData.StakeoutDivisionLogic))
                {
                    // Clear runs only after a successful save and takes allData by reference, so
                    // AllData is assigned afterwards to hold allData as Clear leaves it.
                    CogoSaveCoordTool.Clear(cogoLogic, ref allData);
                    AllData = allData;
                    return true;
                }
            }
            else
            {
                if (await RecordSingle(DataCenter, cogoLogic, allData))
                {
                    // スタック保存
                    WriteStack();
                    // アプリで使ったGcdlogicの後始末をする
                    CogoSaveCoordTool.Clear(cogoLogic, ref allData);
                    AllData = allData;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 単体登録処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="cogoLogic">Cogo計算のデータ</param>
        /// <returns></returns>
        private async Task<bool> RecordSingle(DataCenter dataCenter, CogoLogic cogoLogic, CogoAllLogic allData)
        {
            // Saves the coordinate at Index using the values now in the controls. A missing or
            // empty coordinate shows the calculation-failed warning. A failed save returns false
            // with Index unchanged, so the same coordinate can be saved again.
            if (cogoLogic.CoordCalcList != null)
            {
                var list = cogoLogic.CoordCalcList;

                var coord = Util.Find(list, Index);
                if (coord != null && !coord.IsEmpty())
                {
                    // DBに追加
                    if (!await AddToDB(dataCenter, cogoLogic, allData))
                    {
                        return false;
                    }
                }
                else
                {
                    Common.MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
                    return false;
                }

                // 最終データ登録でない
                if (list.Count > 1)
                {
                    // Example with three coordinates: at Index 0 the save runs, isEnd is false,
                    // Index becomes 1 and false is returned with the second coordinate shown. At
                    // Index 2 isEnd is true, Index becomes 3 and true ends the action. A
                    // single-coordinate list skips this block and returns true.
                    var isEnd = (list.Count - 1 == Index);
                    Index += 1;
                    if (!isEnd)
                    {
                        coord = Util.Find(list, Index);
                        if (coord != null)
                        {
                            // Each following coordinate gets a fresh default name, computed after
                            // the previous save has been written.
                            ViewPointName.Item = GetDefaultPointName(dataCenter);
                            SetCoordinateControls(coord, true);
                        }
                    }
                    return isEnd;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// DBに追加
        /// </summary>
        /// <param name="dataCenter">データセンタ</param>
        /// <param name="cogoLogic">Cogo計算のデータ</param>
        /// <returns></returns>
        private async Task<bool> AddToDB(DataCenter dataCenter, CogoLogic cogoLogic, CogoAllLogic allData)
        {
            // 入力座標データ取得
            var coordData = GetCoordinate();
            // 座標取得
            var coord = CogoSaveCoordTool.GetCoordinate(coordData, ViewPointName.Item, ViewPointCode.Item, ViewNote.Item);

            // 入力チェック
            if (CheckInputCoordData(coord.Coordinate))
            {
                // Builds the coordinate from the edited controls plus name, code and note, then
                // writes only when the input check and the awaited same-name check both pass. The
                // database record is written before the log entry and the record message. Any
                // failed check returns false and skips the write steps.
                if (await ReferencePotionRecordTool.CheckSameName(dataCenter, coord))
                {
                    // データベースに追加
                    CoordinateControl.RecordToDB_Coordinate(dataCenter, coord);
                    CogoSaveCoordTool.LogWrite(dataCenter, coord, cogoLogic, allData);
                    Common.MesBox.ShowRecordMessage(null);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// List形式の対辺分割登録処理
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="cogoLogic">Cogo計算のデータ</param>
        /// <returns></returns>
        private bool RecordList(DataCenter dataCenter, CogoLogic cogoLogic, BaseStakeoutDivisionLogic stakeoutDivisionLogic)
        {
            // All calculated coordinates are built with an empty name argument and the current
            // code and note; GetDivisionCoordinates then applies the user suffix. Checks run over
            // the whole list before any coordinate is stored, so a single invalid or duplicate
            // entry stops the entire save.
            var list = CogoSaveCoordTool.GetCoordinates(cogoLogic.CoordCalcList, string.Empty, ViewPointCode.Item, ViewNote.Item);
            list = GetDivisionCoordinates(list, ViewUserInput.Item);
            if (CheckCoordinates(dataCenter, list))
            {
                if (AddsToDB(dataCenter, list, stakeoutDivisionLogic))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 対辺分割座標取得
        /// </summary>
        /// <param name="list"></param>
        /// <param name="userInput"></param>
        /// <returns></returns>
        private static List<SurveyCoordinate> GetDivisionCoordinates(List<SurveyCoordinate> list, string userInput)
        {
            // An empty suffix returns the same list instance. Otherwise every coordinate is
            // replaced by a renamed copy, in the same order.
            if (!string.IsNullOrEmpty(userInput))
            {
                var newList = new List<SurveyCoordinate>();
                foreach (var coord in list)
                {
                    var newCoord = GetDivisionNewCoordinate(coord, userInput);
                    newList.Add(newCoord);
                }

                return newList;
            }

            return list;
        }

        /// <summary>
        /// 対辺分割座標取得
        /// </summary>
        /// <param name="coordinate"></param>
        /// <param name="userInput"></param>
        /// <returns></returns>
        private static SurveyCoordinate GetDivisionNewCoordinate(SurveyCoordinate coordinate, string userInput)
        {
            if (coordinate != null)
            {
                if (!string.IsNullOrEmpty(userInput))
                {
                    string strHead = string.Empty;
                    var grpNo = 0;
                    string strSgn = string.Empty;
                    var count = 0;
                    // Names that do not parse as division names are kept unchanged, so the result
                    // may be the input instance or a new copy.
                    if (GetDivisionNameInfo(coordinate.PointName, out strHead, out grpNo, out strSgn, out count))
                    {
                        return GetDivisionTempCoordinate(coordinate, strHead, userInput, strSgn, count);
                    }
                    return coordinate;
                }

                return coordinate;
            }

            return null;
        }

        /// <summary>
        /// 対辺分割座標取得
        /// </summary>
        /// <param name="coordinate"></param>
        /// <param name="head"></param>
        /// <param name="ususerInputerName"></param>
        /// <param name="sgn"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static SurveyCoordinate GetDivisionTempCoordinate(SurveyCoordinate coordinate, string head, string ususerInputerName, string sgn, int count)
        {
            // The copy constructor gives a new coordinate and leaves the input's name untouched.
            // The group number is dropped and the user text takes its place: head "H", input "A",
            // sign "-" and count 3 give "H:A-3".
            var retCoordinate = new SurveyCoordinate(coordinate);
            retCoordinate.PointName = string.Format(
                "{0}:{1}{2}{3}",
                head,
                ususerInputerName,
                sgn,
                count);

            return retCoordinate;
        }

        /// <summary>
        /// 対辺分割データ取得
        /// </summary>
        /// <param name="pointName">座標名.</param>
        /// <param name="strHead">ヘッダ.</param>
        /// <param name="grpNo">グループ番号.</param>
        /// <param name="strSgn">符号.</param>
        /// <param name="count">番号.</param>
        /// <returns></returns>
		private static bool GetDivisionNameInfo(string pointName, out string strHead, out int grpNo, out string strSgn, out int count)
		{
			// The name is reversed so the pattern can be anchored on the trailing count, and each
			// captured group is reversed back. Example: "H:12+34" reverses to "43+21:H", giving
			// count 34, sign "+", group 12 and head "H". A name lacking the colon, sign or either
			// number, such as "H12", yields false with empty or zero outputs.
			string strRev = StringToolDivide.StrRev(pointName);

            // \w* limits the head to letters, digits and underscore, and an empty head is allowed,
            // so ":1-2" also matches.
            var regex = new Regex(@"^(?<num>[0-9]+)(?<sgn>[-+])(?<grp>[0-9]+)[:](?<head>\w*)$");

            var match = regex.Match(strRev);
            if (match.Success)
            {
                var strCount = match.Groups["num"].Value;
                strCount = StringToolDivide.StrRev(strCount);
                // int.Parse throws OverflowException when a digit run exceeds the Int32 range.
                count = int.Parse(strCount);

				strSgn = match.Groups["sgn"].Value;

                var strGrpNo = match.Groups["grp"].Value;
                strGrpNo = StringToolDivide.StrRev(strGrpNo);
                grpNo = int.Parse(strGrpNo);

                strHead = match.Groups["head"].Value;
                strHead = StringToolDivide.StrRev(strHead);

                return true;
            }

			strHead = string.Empty;
			grpNo = 0;
			strSgn = string.Empty;
			count = 0;
            return false;
        }

        /// <summary>
        /// 対辺分割のヘッダ部分取得
        /// </summary>
        /// <param name="groupNo"></param>
        /// <returns></returns>
        private static string GetDivisionHeadName(int groupNo)
        {
            // A positive group gives "head:12". Zero, or the -1 passed when the user has typed a
            // suffix, gives just "head:", matching the renamed form built in
            // GetDivisionTempCoordinate.
            if (groupNo > 0)
            {
                return string.Format("{0}:{1}", Resources.StakeoutDivision_PointName, groupNo);
            }
            else
            {
                return string.Format("{0}:", Resources.StakeoutDivision_PointName);
            }
        }

        /// <summary>
        /// 対辺分割座標チェック
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool CheckCoordinates(DataCenter dataCenter, List<SurveyCoordinate> list)
        {
            // Checking stops at the first coordinate whose values fail CheckInputCoordData, before
            // the name collision check runs.
            foreach (var coordinate in list)
            {
                if (!CheckInputCoordData(coordinate.Coordinate))
                {
                    return false;
                }
            }

            // 同じ名前の設計データがあるかチェック
            if (!CheckExistSameNameCoordinateByInput(dataCenter, list))
            {
                // The helper returns true when no collision exists, so this branch runs when some
                // name is already in use.
                MesBox.ShowWarning(Resources.CommonMessage_AlreadySamePoint);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 同じ名前の設計データがあるかチェック
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private static bool CheckExistSameNameCoordinateByInput(DataCenter dataCenter, List<SurveyCoordinate> list)
        {
            // Returns true only when none of the listed coordinates has a same-named stored
            // counterpart. The first collision, or a null data center or list, returns false, and
            // the out coordinate is not used.
            if (dataCenter != null && list != null)
            {
                foreach (var item in list)
                {
                    var listCoordinate = new SurveyCoordinate();
                    if (CoordinateControl.CheckExistSameNameCoordinateByInput(dataCenter, item, out listCoordinate))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// DBに追加
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="list"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool AddsToDB(DataCenter dataCenter, List<SurveyCoordinate> list, BaseStakeoutDivisionLogic data)
        {
            // Writes one log record whose shape depends on the runtime type of the division logic:
            // line, circle or curve. Each branch logs its geometry, then the division parameters,
            // then stores the coordinates with their own reference point records before closing
            // the outer record. A logic of none of these types returns false, and no coordinate is
            // stored.
            if (dataCenter != null && list != null)
            {
                var lg = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

                if (data is StakeoutDivisionLineLogic)
                {
                    lg.LogStart(TagNo.CogoDivision);
                    lg.LogOutAtrb(AtrNo.CogoCP_SLineDef, 0);
                    lg.LogOutCoordP1(data.CoordP1, true);
                    lg.LogOutCoordP2(data.CoordP2, true);
                    LogWrite_DivisionPrm(data, lg);
                    AddToDBMain(dataCenter, list, lg);
                    lg.LogEnd();
                    MesBox.ShowRecordMessage(null);

                    return true;
                }

                var circleLogic = data as StakeoutDivisionCircleLogic;
                if (circleLogic != null)
                {
                    lg.LogStart(TagNo.CogoDivisionCircle);
                    lg.LogOutCoordP1(circleLogic.CoordP1, true);
                    lg.LogOutValue(AtrNo.SvOfsC_Radius, circleLogic.Radius);
                    LogWrite_DivisionPrm(data, lg);
                    AddToDBMain(dataCenter, list, lg);
                    lg.LogEnd();
                    MesBox.ShowRecordMessage(null);
                    return true;
                }

                var curveLogic = data as StakeoutDivisionCurveLogic;
                if (curveLogic != null)
                {
                    var sclData = curveLogic.StakeoutCurveOffsetLogic;
                    lg.LogStart(TagNo.CogoDivisionCurve);
                    lg.LogOutAtrb(AtrNo.SvOfsC_DefCurve, (int)sclData.CurvePrmWay);
                    lg.LogOutAtrb(AtrNo.SvOfsL_CPointCoordSetting, (int)sclData.SelectWayCoord);
                    // Both horizontal angles pass through TurnHAngle before logging, while radius
                    // and arc length are logged as computed.
                    lg.LogOutValue(AtrNo.SvOfsC_HA1, BasicCalc2D.TurnHAngle(sclData.CurveOffsetResult.HA1));
                    lg.LogOutValue(AtrNo.SvOfsC_HA2, BasicCalc2D.TurnHAngle(sclData.CurveOffsetResult.HA2));
                    lg.LogOutValue(AtrNo.SvOfsC_Radius, sclData.CurveOffsetResult.Radius);
                    lg.LogOutValue(AtrNo.SvOfsC_ArcLeng, sclData.CurveOffsetResult.ArcLength);
                    lg.LogOutCoordP1(sclData.CoordP1, true);
                    lg.LogOutCoordP2(sclData.CoordP2, true);
                    LogWrite_DivisionPrm(data, lg);
                    AddToDBMain(dataCenter, list, lg);
                    lg.LogEnd();
                    MesBox.ShowRecordMessage(null);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// DBに追加
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="list"></param>
        /// <param name="lg"></param>
        private static void AddToDBMain(DataCenter dataCenter, List<SurveyCoordinate> list, LogRecord lg)
        {
            // For each coordinate the database record is written first and then a separate
            // RefPtData log record, in list order. An empty list adds nothing here.
            foreach (var coord in list)
            {
                CoordinateControl.RecordToDB_Coordinate(dataCenter, coord);
                lg.LogStart(TagNo.RefPtData);
                lg.LogOutDbCoord(coord, string.Empty);
                lg.LogEnd();
            }
        }

        /// <summary>
        /// 対辺分割情報をログに記録する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="lg"></param>
        private static void LogWrite_DivisionPrm(BaseStakeoutDivisionLogic data, LogRecord lg)
        {
            // The way attribute is always logged, and it decides whether the count or the pitch
            // follows, never both.
            lg.LogOutAtrb(AtrNo.CogoDiv_Way, (int)data.DivisionWay);
            if (data.DivisionWay == BaseStakeoutDivisionLogic.Division_Way.Division)
            {   //  平面均等分割
                lg.LogOutValue<Int32>(AtrNo.CogoDiv_Num, data.DivisionNum);
            }
            else
            {   //  対辺均等分割
                lg.LogOutValue(AtrNo.CogoDiv_Pitch, data.DivisionPitch);
            }
        }
        /// <summary>
        /// アクション終了後の計算データを返します
        /// </summary>
        public CogoAllLogic AllData
		{
			// Holds its default until DoWork succeeds, then holds the calculation data as left by
			// Clear.
			get;
			private set;
		}

        /// <summary>
        /// 登録中の座標のインデックス.
        /// </summary>
        private int Index;

        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void OnInitialize()
        {
            // The base views are created first, then the two division-mode views are appended to
            // ViewList hidden; Initialize shows them only for division data.
            base.OnInitialize();

            ViewAddString = new ViewString();
            ViewAddString.TextMain = Resources.CommonDetail_AddPointName;
            ViewAddString.ReadOnly = true;
            ViewAddString.Visible = false;
            ViewList.Add(ViewAddString);

            ViewUserInput = new ViewString();
            ViewUserInput.TextMain = Resources.CommonDetail_PointName;
            ViewUserInput.Visible = false;
            // Empty input is accepted, since an empty suffix keeps the calculated names and shows
            // the default group in the header.
            ViewUserInput.AcceptEmpty = true;
            ViewUserInput.SelectedChanged += userInput_SelectedChanged;
            ViewList.Add(ViewUserInput);
        }

        /// <summary>
        /// ユーザ入力値が変更イベント.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userInput_SelectedChanged(object sender, EventArgs e)
        {
            var view = sender as ViewString;
            if (view != null)
            {
                // Empty text restores the parsed default group in the header. Any other text hides
                // the number by passing -1, because the saved names put the typed text in place of
                // the group.
                int iGroupNo = (view.Item == string.Empty) ? DivisionDefaultGroupNo : -1;
                this.ViewAddString.Item = GetDivisionHeadName(iGroupNo);
            }
        }
        
        /// <summary>
        /// 対辺分割で初期に出力する番号を保持.
        /// </summary>
        private int DivisionDefaultGroupNo { get; set; }

        /// <summary>
        /// 付加文字列.
        /// </summary>
        public ViewString ViewAddString { get; private set; }

        /// <summary>
        /// ユーザ入力.
        /// </summary>
        public ViewString ViewUserInput { get; private set; }
        #endregion
    }
}
