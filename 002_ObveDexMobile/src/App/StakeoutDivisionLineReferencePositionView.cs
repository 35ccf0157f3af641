/*
 * Builds and drives the input screen for staking out points that divide a line between a start and
 * an end point, which are either chosen coordinates or computed from measurements. The constructor
 * lays out the views according to the logic object's coordinate selection. OnInitialzeView pushes
 * that shared StakeoutDivisionLineLogic into the views, and GetViewData pulls the views back into
 * it and into the stored parameters. DoWork chains reading, validation, stack saving and
 * calculation: the count or pitch route yields a coordinate list, and ConvertMain turns it into
 * named StakeoutInfo entries stored on the same logic object. Generated point names carry an
 * optional group number and a signed offset, and GetGroupNo scans existing names to pick the next
 * group.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

#nullable enable
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Apart from the division-way, count, pitch and outside-point views, only one point pair is
    /// ever created: measurement views when the data selects Survey, coordinate views otherwise.
    /// The other pair stays null, so any code touching them must branch on SelectWayCoord the same
    /// way Initialize does.
    /// </summary>
    public class StakeoutDivisionLineReferencePositionView : BaseReferencePositionView
    {
        /// <summary>実データ</summary>
        private StakeoutDivisionLineLogic Data { get; set; } = null!;

        /// <summary>測定値設定</summary>
        public ViewRawData ViewPoint1Msr { get; private set; }
        /// <summary>測定値設定</summary>
        public ViewRawData ViewPoint2Msr { get; private set; }

        /// <summary>座標設定</summary>
        public ViewSurveyCoordinate ViewPoint1Coord { get; private set; }
        /// <summary>座標設定</summary>
        public ViewSurveyCoordinate ViewPoint2Coord { get; private set; }

        /// <summary>ViewPointNum設定</summary>
        public ViewPointNumDefinition ViewDivisionWay { get; private set; }

        /// <summary>等分数</summary>
        public ViewInt? ViewDivisionNum { get; private set; }

        /// <summary>等間隔</summary>
        public ViewDistance? ViewDivisionPitch { get; set; }

        /// <summary>延長点を含める</summary>
        public ViewBool ViewOutsidePoint { get; private set; }

        /// <summary>コンストラクタ</summary>
        protected StakeoutDivisionLineReferencePositionView()
        {
        }

        /// <summary>
        /// Data is assigned before Initialize so the views are built from the same DataCenter and
        /// coordinate selection that later reads of Data branch on.
        /// </summary>
        public StakeoutDivisionLineReferencePositionView(StakeoutDivisionLineLogic data)
        {
            Data = data;
            Initialize(data.DataCenter, data.SelectWayCoord);
        }

        /// <summary>
        /// Appends views to ViewList in a fixed order: start and end point, division way, count,
        /// pitch and the outside-point flag.
        /// </summary>
        private void Initialize(DataCenter? dataCenter, BaseReferncePositionData.DefSelectWayCoord type)
        {
            this.ViewList = new List<BaseViewObject>();

            // 1.画面名
            this.ViewTitle = Properties.Resources.StakeoutDivisionTitle;
            this.LayoutType = LayoutType.Normal;

            // 2.測定値設定

            if (type == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                ViewPoint1Msr = new ViewRawData();
                ViewPoint1Msr.TextMain = Properties.Resources.CommonDetail_StartPoint;
                this.ViewList.Add(ViewPoint1Msr);

                ViewPoint2Msr = new ViewRawData();
                ViewPoint2Msr.TextMain = Properties.Resources.CommonDetail_EndPoint;
                this.ViewList.Add(ViewPoint2Msr);
            }
            else
            {
                // 2.座標設定
                ViewPoint1Coord = new ViewSurveyCoordinate(dataCenter);
                ViewPoint1Coord.TextMain = Properties.Resources.CommonDetail_StartPoint;
                ViewPoint1Coord.StackPath = StackTool.GetStackPath(dataCenter, @"Division\StartPoint");
                this.ViewList.Add(ViewPoint1Coord);

                ViewPoint2Coord = new ViewSurveyCoordinate(dataCenter);
                ViewPoint2Coord.TextMain = Properties.Resources.CommonDetail_EndPoint;
                ViewPoint2Coord.StackPath = StackTool.GetStackPath(dataCenter, @"Division\EndPoint");
                this.ViewList.Add(ViewPoint2Coord);
            }

            // 3.方式選択コンボボックス
            ViewDivisionWay = new ViewPointNumDefinition();
            ViewDivisionWay.TextMain = Properties.Resources.StakeoutDivision_DivisionWay;
            this.ViewList.Add(ViewDivisionWay);

            // 4.等分数
            ViewDivisionNum = new ViewInt();
            ViewDivisionNum.TextMain = Properties.Resources.StakeoutDivision_DivisionNum;
            // Count input is limited to between 2 and 100 parts.
            ViewDivisionNum.Min = 2;
            ViewDivisionNum.Max = 100;
            ViewDivisionNum.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewDivisionNum.StackPath = StackTool.GetStackPath(null, @"Division\LineDivNum");
            this.ViewList.Add(ViewDivisionNum);

            // 5.等間隔
            ViewDivisionPitch = new ViewDistance();
            ViewDivisionPitch.TextMain = Properties.Resources.StakeoutDivision_DivisionPitch;
            // Pitch is bounded to 0.01 through 999.99; CheckInputData separately rejects a pitch
            // longer than the line itself.
            ViewDivisionPitch.Min = (Distance)0.01;
            ViewDivisionPitch.Max = (Distance)999.99;
            ViewDivisionPitch.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewDivisionPitch.StackPath = StackTool.GetStackPath(null, @"Division\LinePitch");
            this.ViewList.Add(ViewDivisionPitch);

            // 6.延長点を含める
            ViewOutsidePoint = new ViewBool();
            ViewOutsidePoint.TextMain = Properties.Resources.StakeoutDivision_OutsidePoint;
            this.ViewList.Add(ViewOutsidePoint);
        }

        /// <summary>等分数・等間隔の選択が変更された場合</summary>
        private void divisionWaySelectedChanged(object sender, EventArgs e)
        {
            // Exceptions from the visibility switch are shown to the user instead of escaping the
            // event handler.
            try
            {
                //　等分数／等間隔 変更時の入力欄制御
                divisionWay_CreateControl();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>等分数・等間隔の入力欄制御</summary>
        private void divisionWay_CreateControl()
        {
            // 方式により、等分数／等間隔の入力欄を切り替える
            switch (ViewDivisionWay.Item)
            {
                // Only the input matching the selected way is visible; a value outside these two
                // enum members leaves visibility as it was.
                case StakeoutDivisionLineLogic.Division_Way.Division:
                    this.ViewDivisionNum!.Visible = true;
                    this.ViewDivisionPitch!.Visible = false;
                    break;
                case StakeoutDivisionLineLogic.Division_Way.Pitch:
                    this.ViewDivisionNum!.Visible = false;
                    this.ViewDivisionPitch!.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// 入力値の存在確認+計算式を求める。
        /// </summary>
        /// <param name="mode">true:点名直接入力画面へ false:点名グループ入力画面へ</param>
        /// <returns></returns>
        public bool DoWork(bool mode)
        {
            // 入力データ取得
            var retData = Data;
            // GetViewData must run first because CheckInputData and Calc read the division
            // settings and points from Data, not from the views. The parameters are written out
            // even when validation then fails.
            GetViewData(ref retData);

            // 入力値の存在確認
            if (CheckInputData(ref retData))
            {
                // スタック保存
                WriteStack();

                // 計算実行
                return Calc(mode);
            }
            else
            {
                return false;
            }
        }

        private void GetViewData(ref StakeoutDivisionLineLogic? data)
        {
            // Saved parameters are read first, so Write stores them with only the four division
            // fields below replaced.
            StakeoutDivisionPrmIO prm = new ();	// このレイアウトで使用するパラメータ
            prm.Read();

            if (data != null)
            {
                // Each chained assignment copies one view value into both the logic object and the
                // stored parameters, keeping the two equal.
                prm.DivisionWay = data.DivisionWay = ViewDivisionWay.Item;
                prm.LineDivisionNum = data.DivisionNum = ViewDivisionNum!.Item;
                prm.LineDivisionPitch = data.DivisionPitch = ViewDivisionPitch!.Item;
                prm.OutsidePoint = data.OutsidePoint = ViewOutsidePoint.Item;
                prm.Write();

                ViewDivisionNum!.WriteStack();
                ViewDivisionPitch!.WriteStack();

                // Only the point pair that Initialize created for this selection is read, because
                // the other pair's views are null.
                if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    data.RawDataP1 = this.ViewPoint1Msr.Item;
                    data.RawDataP2 = this.ViewPoint2Msr.Item;
                }
                else
                {
                    data.CoordP1 = this.ViewPoint1Coord.Item;
                    data.CoordP2 = this.ViewPoint2Coord.Item;
                }
            }
        }

        /// <summary>
        /// 入力値の存在確認
        /// </summary>
        /// <param name="data">実データ</param>
        /// <returns>入力値が正常ならtrue</returns>
        private bool CheckInputData(ref StakeoutDivisionLineLogic? data)
        {
            if (data == null)
            {
                return false;
            }

            if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                // 測定値選択時
                if (!ReferencePotionTool.CheckMeasurePoint(data.RawDataP1)) return false;
                if (!ReferencePotionTool.CheckMeasurePoint(data.RawDataP2)) return false;

                // 座標一時保存エリア取得
                var tmpCoord1 = data.CoordP1;
                var tmpCoord2 = data.CoordP2;
                // Converted coordinates go through temporaries and replace CoordP1 or CoordP2 only
                // when the conversion reports success; otherwise the earlier value stays in Data
                // for the checks below.
                if (ReferencePotionTool.CalcMeasuredPointCoord(
                    data.DataCenter,
                    data.RawDataP1,
                    Properties.Resources.CommonDetail_StartPoint,
                    ref tmpCoord1))
                {
                    data.CoordP1 = tmpCoord1;
                }

                if (ReferencePotionTool.CalcMeasuredPointCoord(
                    data.DataCenter,
                    data.RawDataP2,
                    Properties.Resources.CommonDetail_EndPoint,
                    ref tmpCoord2))
                {
                    data.CoordP2 = tmpCoord2;
                }
            }
            else
            {
                // 座標データ選択時
                data.CoordP1 = this.ViewPoint1Coord.Item;
                data.CoordP2 = this.ViewPoint2Coord.Item;

                // 座標チェック
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1)) return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP2)) return false;

                // スタックへの書込み
                this.ViewPoint1Coord.WriteStack();
                this.ViewPoint2Coord.WriteStack();
            }

            // 座標チェック
            if (!ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2)) return false;

            // 等間隔が始点・終点間の水平距離を超えている

            if (data.DivisionWay == StakeoutDivisionLineLogic.Division_Way.Pitch)
            {
                // For example, a start at (0,0) and an end at (3,4) are 5 apart horizontally. A
                // pitch of 6 triggers this warning, while a pitch of 5 passes and later gives a
                // division count of 1.
                if (data.CoordP1.Coordinate.CalcHorizontalDistance(data.CoordP2.Coordinate) < data.DivisionPitch)
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_OverPitch);
                    return false;
                }
            }

            return true;
        }

        /// <summary>計算</summary>
        /// <param name="mode">true:点名直接入力画面へ false:点名グループ入力画面へ</param>
        /// <returns></returns>
        private bool Calc(bool mode)
        {
            // 計算
            var retDivisionResult = false;
            List<Coordinate> retList;              // 計算結果
            retList = default!;

            // 計算結果格納用
            if (Data.DivisionWay == StakeoutDivisionLineLogic.Division_Way.Division)
            {
                // 等分数
                retDivisionResult = CalcLineNum(out retList);
            }
            else
            {
                // 等間隔
                retDivisionResult = CalcLinePitch(out retList);
            }

            if ((!retDivisionResult) || (retList == null))
            {
                MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);     // 計算できませんでした
            }
            else
            {
                var stakeoutList = Convert(retList, mode);
                if (stakeoutList != null)
                {
                    // The converted list is stored on Data before the size check, so Data keeps it
                    // even when more than 100 entries make this method return false.
                    this.Data.StakeoutInfos = stakeoutList;

                    // 点数が100を超えた場合
                    if (stakeoutList.Count > 100)
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_CalcPointOver100Points);    // 計算点が100点以上あります。
                        return false;
                    }
                }
            }

            // This is true after a successful conversion of at most 100 entries, and false after
            // the calculation-failed warning.
            return retDivisionResult;
        }

        /// <summary>等分数を使用して線分の分割計算を行う</summary>
        /// <param name="list">線分分割点</param>
        /// <returns>結果 true:正常終了 false:異常終了</returns>
        private bool CalcLineNum(out List<Coordinate>? list)
        {
            // Uses the coordinates validated into Data and the count copied from the views.
            return CalcDivisionLineMain(
                            this.Data.CoordP1.Coordinate,
                            this.Data.CoordP2.Coordinate,
                            this.Data.DivisionNum,
                            this.Data.OutsidePoint,
                            out list);
        }

        /// <summary>線分の分割計算を行う（等分数使用）</summary>
        /// <param name="coordP1">始点（n%点）</param>
        /// <param name="coordP2">終点（(1 - n%）点）</param>
        /// <param name="divNum">等分数</param>
        /// <param name="outsidePoint">延長点を含める</param>
        /// <param name="list">線分分割点</param>
        /// <returns>結果 true:正常終了 false:異常終了</returns>
        private static bool CalcDivisionLineMain(
                            Coordinate coordP1,
                            Coordinate coordP2,
                            int divNum,
                            bool outsidePoint,
                            out List<Coordinate>? list)
        {
            DivisionResult divisionResult = default;
            // Integer-count overload of CalcDivision; any result other than OK leaves the out list
            // null.
            if (BasicCalc2D.CalcDivision(
                              coordP1,
                              coordP2,
                              divNum,
                              out divisionResult) == CalcResult.OK)
            {
                // The same count drives how many extension points GetDivisionResults trims from
                // each end.
                GetDivisionResults(
                    divNum,
                    divisionResult,
                    outsidePoint,
                    out list);

                return true;
            }

            list = null;
            return false;
        }

        /// <summary>座標間の線分距離を等間隔で分割した点を取得</summary>
        /// <param name="list">線分分割点</param>
        /// <returns></returns>
        private bool CalcLinePitch(out List<Coordinate>? list)
        {
            return CalcDivisionLinePitchMain(
                            this.Data.CoordP1.Coordinate,
                            this.Data.CoordP2.Coordinate,
                            this.Data.DivisionPitch,
                            this.Data.OutsidePoint,
                            out list);
        }

        /// <summary>線分の分割計算を行う（等間隔使用）</summary>
        /// <param name="coordP1">始点（n%点）</param>
        /// <param name="coordP2">終点（(1 - n%）点）</param>
        /// <param name="pitch">等間隔</param>
        /// <param name="outsidePoint">延長点を含める</param>
        /// <param name="list">線分分割点</param>
        /// <returns>結果 true:正常終了 false:異常終了</returns>
        private static bool CalcDivisionLinePitchMain(
                            Coordinate coordP1,
                            Coordinate coordP2,
                            Distance pitch,
                            bool outsidePoint,
                            out List<Coordinate>? list)
        {
            DivisionResult divisionResult = default;
            // Pitch overload of CalcDivision; as with the count route, a result other than OK
            // yields a null list and false.
            if (BasicCalc2D.CalcDivision(
                              coordP1,
                              coordP2,
                              pitch,
                              out divisionResult) == CalcResult.OK)
            {
                // 等間隔は分割数が小数点以下を切り捨てて使用する
                GetDivisionResults(
                    (int)(coordP1.CalcHorizontalDistance(coordP2) / pitch),
                    divisionResult,
                    outsidePoint,
                    out list);

                return true;
            }

            list = null;
            return false;
        }

        /// <summary>計算結果一覧を取得</summary>
        /// <param name="divNum">等分数</param>
        /// <param name="divisionResult">分割結果</param>
        /// <param name="outsidePoint">延長点を含める</param>
        /// <param name="list">線分分割点</param>
        private static void GetDivisionResults(
                            int divNum,
                            DivisionResult divisionResult,
                            bool outsidePoint,
                            out List<Coordinate>? list)
        {
            // Selects a slice of DivisionPtArray: all of it when extension points are wanted,
            // otherwise the middle with divNum entries dropped from each end.
            int indexStart;
            int indexEnd;

            indexStart = 0;
            indexEnd = 0;

            if (outsidePoint)
            {
                // 延長点を含める
                indexStart = 0;
                // Full array, including points beyond both ends.
                indexEnd = divisionResult.DivisionPtArray.Length;
            }
            else
            {
                // 延長点を除外する
                indexStart = divNum;
                // For example, with divNum 4 and an array of 13 points, indexes 4 to 8 are kept,
                // giving five points. An array of 2*divNum entries or fewer adds nothing, so the
                // list comes back empty.
                indexEnd = divisionResult.DivisionPtArray.Length - divNum;
            }

            list = new List<Coordinate>();

            for (int n = indexStart; n < indexEnd; n++)
            {
                list.Add(divisionResult.DivisionPtArray[n]);
            }
        }

        /// <summary>杭打ち対象リストに変換する</summary>
        /// <param name="list">分割点リスト</param>
        /// <param name="mode">true:点名直接入力画面へ false:点名グループ入力画面へ</param>
        /// <returns>杭打ち対象情報リスト</returns>
        private List<StakeoutInfo>? Convert(List<Coordinate> list, bool mode)
        {
            // The count here comes from the views. In count mode it equals Data.DivisionNum after
            // GetViewData, and in pitch mode it repeats the truncated length-over-pitch used in
            // CalcDivisionLinePitchMain.
            int divNum;
            divNum = 0;

            // 分割数を取得する
            if (Data.DivisionWay == StakeoutDivisionLineLogic.Division_Way.Division)
            {
                // 等分数
                divNum = this.ViewDivisionNum!.Item;
            }
            else
            {
                // 等間隔
                divNum = (int)(Data.CoordP1.Coordinate.CalcHorizontalDistance(Data.CoordP2.Coordinate) / this.ViewDivisionPitch!.Item);
            }

            int groupNo;
            groupNo = 1;

            // Group numbers only appear in group-naming mode; there the next group is derived from
            // the coordinates already in the DataCenter's control list.
            if (!mode)
            {
                // 計算して杭打座標に登録で計算した場合
                groupNo = GetGroupNo(Data.DataCenter!.CoordinateControlList!.ListCC);
            }

            return ConvertMain(
                        list,
                        divNum,
                        this.Data.OutsidePoint,
                        Data.CoordP1.PointName,
                        Data.CoordP2.PointName,
                        mode,
                        groupNo);
        }

        /// <summary>
        /// Names each coordinate by its index. With extension points, the naming assumes divNum
        /// outside points before the start, divNum-1 inner points and then outside points after the
        /// end. Without them, the first entry is the start, the last is the end and the rest are
        /// inner points numbered from 1. A null list gives null.
        /// </summary>
        internal static List<StakeoutInfo>? ConvertMain(
                        List<Coordinate> list,
                        int divNum,
                        bool outsidePoint,
                        string startPointName,
                        string endPointName,
                        bool mode,
                        int groupNo)
        {
            if (list != null)
            {
                var retStakeoutInfos = new List<StakeoutInfo>();

                for (int n = 0; n < list.Count; n++)
                {
                    var rawp = Util.Find(list, n);
                    // Every entry is typed StakeoutDivision, and only generated points, not the
                    // start and end, are marked Checked here.
                    var stakeoutInfo = new StakeoutInfo(rawp, CoordinateControl.StakeoutType.StakeoutDivision);

                    if (outsidePoint)
                    {
                        // 延長点を含める場合
                        if ((0 <= n) && (n < divNum))
                        {
                            // 延長点1
                            stakeoutInfo.TargetCoordinate.PointName = GetPointName(
                                                                      mode,
                                                                      Properties.Resources.StakeoutDivision_PointNameOutside,
                                                                      groupNo,
                                                                      (divNum - n) * -1);
                            stakeoutInfo.Checked = true;
                        }
                        else if (divNum == n)
                        {
                            // 始点
                            stakeoutInfo.TargetCoordinate.PointName = startPointName;
                        }
                        else if ((divNum + 1 <= n) && (n < divNum + 1 + (divNum - 1)))
                        {
                            // 線分内点
                            stakeoutInfo.TargetCoordinate.PointName = GetPointName(
                                                                      mode,
                                                                      Properties.Resources.StakeoutDivision_PointName,
                                                                      groupNo,
                                                                      n - divNum);
                            stakeoutInfo.Checked = true;

                        }
                        else if (divNum + divNum == n)
                        {
                            // 終点
                            stakeoutInfo.TargetCoordinate.PointName = endPointName;
                        }
                        else
                        {
                            // 延長点2
                            stakeoutInfo.TargetCoordinate.PointName = GetPointName(
                                                                      mode,
                                                                      Properties.Resources.StakeoutDivision_PointNameOutside,
                                                                      groupNo,
                                                                      n - (divNum * 2));
                            stakeoutInfo.Checked = true;
                        }
                    }
                    else
                    {
                        // 延長点を含めない場合
                        if (n == 0)
                        {
                            stakeoutInfo.TargetCoordinate.PointName = startPointName;
                        }
                        else if ((1 <= n) && (n < list.Count - 1))
                        {
                            // 幾何計算結果の座標線分上の点
                            stakeoutInfo.TargetCoordinate.PointName = GetPointName(
                                                                      mode,
                                                                      Properties.Resources.StakeoutDivision_PointName,
                                                                      groupNo,
                                                                      n);
                            stakeoutInfo.Checked = true;
                        }
                        else
                        {
                            stakeoutInfo.TargetCoordinate.PointName = endPointName;
                        }
                    }

                    retStakeoutInfos.Add(stakeoutInfo);
                }

                return retStakeoutInfos;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns 1 when no existing name starts with the inner-point header plus a colon.
        /// Otherwise it returns the largest group number found (never below 1) plus one: with H as
        /// the header, existing H:1+1 and H:3+2 give 4. Outside-point names are not scanned.
        /// </summary>
        internal static int GetGroupNo(List<DbCoordinate>? listCC)
        {
            int retGroup = 1;

            if (listCC != null)
            {
                // 杭打情報から、線分分割だけ抽出
                List<DbCoordinate>? list = null;
                foreach (var dbCoord in listCC)
                {
                    // The prefix is the header followed by a colon, matched only at the start of
                    // the name.
                    string pointDiv = string.Format("{0}:", Properties.Resources.StakeoutDivision_PointName);
                    if (dbCoord.PointCtrl.PointName.IndexOf(pointDiv) == 0)
                    {
                        if (list == null)
                        {
                            list = new List<DbCoordinate>();
                        }

                        list.Add(dbCoord);
                    }
                }

                if (list != null)
                {
                    // 取得できた場合グループ番号最大値+1を返却
                    foreach (var dbCoord in list)
                    {
                        // Names with no digits right after the colon, such as direct-mode names
                        // like H:+2, count as group 1.
                        int nowGNo = GetGroupNoFromPointName(dbCoord.PointCtrl.PointName);
                        if (retGroup < nowGNo)
                        {
                            retGroup = nowGNo;
                        }
                    }

                    // Adding one to the maximum gives the new points a group number above every
                    // one found.
                    retGroup++;
                }
            }

            return retGroup;
        }

        private static int GetGroupNoFromPointName(string pointName)
        {
            // Captures the digits directly after the first colon that is followed by a digit; for
            // H:12+3 that is 12.
            System.Text.RegularExpressions.Regex reg = new Regex(@"[:]{1}(?<gp>[0-9]+)");

            var match = reg.Match(pointName);
            if (match.Success)
            {
                var group = match.Groups["gp"].Value;
                if (!string.IsNullOrEmpty(group))
                {
                    try
                    {
                        // A digit run too large for int throws here and falls back to 1.
                        return int.Parse(group);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return 1;
        }

        /// <summary>杭打作業で使用する点名を生成</summary>
        /// <param name="mode">true:点名直接入力画面へ false:点名グループ入力画面へ</param>
        /// <param name="pointNameHeader">頭に付ける文字</param>
        /// <param name="groupNo">グループ番号</param>
        /// <param name="count">+1...-1...</param>
        /// <returns>点名</returns>
        internal static string GetPointName(bool mode, string pointNameHeader, int groupNo, int count)
        {
            // Zero gets a plus sign. Direct mode yields header, colon, sign and count, such as
            // H:-1. Group mode inserts the group number before the sign, such as H:2-1 for group
            // 2, which GetGroupNoFromPointName reads back.
            var retSign = (count >= 0) ? "+" : "-";
            var retCount = Math.Abs(count).ToString();

            if (mode)
            {
                return string.Format("{0}:{1}{2}", pointNameHeader, retSign, retCount);
            }
            else
            {
                return string.Format("{0}:{1}{2}{3}", pointNameHeader, groupNo.ToString(), retSign, retCount);
            }
        }

        /// <summary>等分数・等間隔・延長点を含めるスタックに保存する</summary>
        private void WriteStack()
        {
            // These are the same stacks GetViewData already wrote; ReadStack runs after the write
            // so it sees the values just stored.
            ViewDivisionNum!.WriteStack();
            ViewDivisionPitch!.WriteStack();

            ViewDivisionNum.ReadStack();
            ViewDivisionPitch.ReadStack();
        }

        /// <summary>設定画面表示</summary>
        public override void OnInitialzeView()
        {
            // Pushes Data into the views, the reverse of GetViewData, branching on the same
            // coordinate selection.
            var retData = Data;
            if (retData != null)
            {
                this.ViewDivisionNum!.Item = retData.DivisionNum;
                this.ViewDivisionPitch!.Item = retData.DivisionPitch;
                this.ViewOutsidePoint.Item = retData.OutsidePoint;
                this.ViewDivisionWay.Item = retData.DivisionWay;

                if (retData.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    this.ViewPoint1Msr.Item = retData.RawDataP1;
                    this.ViewPoint2Msr.Item = retData.RawDataP2;
                }
                else
                {
                    this.ViewPoint1Coord.Item = retData.CoordP1;
                    this.ViewPoint2Coord.Item = retData.CoordP2;
                }
            }
        }

        /// <summary>
        /// Refreshes Data and the stored parameters from the views without validating or
        /// calculating.
        /// </summary>
        public override void OnGetViewData()
        {
            // 入力データ取得
            var retData = Data;
            GetViewData(ref retData);
        }

        /// <summary>杭打ち座標点か</summary>
        /// <param name="pointName">点名</param>
        /// <returns>true:杭打ち座標点 false:杭打ち座標点ではない</returns>
        public static bool CheckDivitionPointName(string pointName)
        {
            // Tests the prefix without the colon, so a name beginning with either header counts;
            // null or empty names return false.
            if (!string.IsNullOrEmpty(pointName))
            {
                string sampleName = string.Format("{0}", Properties.Resources.StakeoutDivision_PointName);

                if (pointName.IndexOf(sampleName) == 0)
                {
                    return true;
                }

                sampleName = string.Format("{0}", Properties.Resources.StakeoutDivision_PointNameOutside);

                if (pointName.IndexOf(sampleName) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>ボタンイベント設定</summary>
        public void SetEvent()
        {
            // コンボボックスの選択変更(等分数と等間隔)
            if (ViewDivisionWay != null)
            {
                // Visibility is applied once now for the current selection, since the handler only
                // runs on later changes. Each SetEvent needs a matching UnSetEvent, because
                // calling it twice attaches the handler twice.
                divisionWay_CreateControl();

                // 等分数と等間隔
                ViewDivisionWay.SelectedChanged += divisionWaySelectedChanged;
            }
        }

        /// <summary>ボタンイベント解除</summary>
        public void UnSetEvent()
        {
            // コンボボックスの選択変更(等分数と等間隔）
            if (ViewDivisionWay != null)
            {
                ViewDivisionWay.SelectedChanged -= divisionWaySelectedChanged;
            }
        }

        /// <summary>ドロップダウンリスト選択時</summary>
        /// <param name="item"></param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Routes the chosen dropdown item to whichever of the count or pitch views is SelItem;
            // selections on other views are ignored.
            if (SelItem == ViewDivisionNum)
            {
                await ViewDivisionNum.SetStackItem(item);
                return;
            }

            if (SelItem == ViewDivisionPitch)
            {
                await ViewDivisionPitch.SetStackItem(item);
            }
        }

        /// <summary>メニューの一覧取得</summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // メニューアイテム作成
                List<SelectItemData> retList = new List<SelectItemData>();

                // トータルステーション利用のみ
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    // 局設定
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_StationSetup, OptionMenuItem.Station, ref retList);
                }

                return retList;
            }
        }

        /// <summary>
        /// Select-type view offering the two division ways, where each item's data is the enum
        /// value and its text is the matching label resource.
        /// </summary>
        public class ViewPointNumDefinition : ViewObject
        {
            public ViewPointNumDefinition()
            {
                StackList.Add(
                    new SelectItemData(
                        StakeoutDivisionLineLogic.Division_Way.Division,
                        ToString(StakeoutDivisionLineLogic.Division_Way.Division)));

                StackList.Add(
                    new SelectItemData(
                        StakeoutDivisionLineLogic.Division_Way.Pitch,
                        ToString(StakeoutDivisionLineLogic.Division_Way.Pitch)));

                this.ViewControlType = ViewControlType.Select;
            }

            public StakeoutDivisionLineLogic.Division_Way Item
            {
                // The getter assumes a selection exists and casts its data back to the enum.
                get { return (StakeoutDivisionLineLogic.Division_Way)SelectItemData!.Data!; }
                set { SetData(value!, ToString(value)!); }
            }

            public override string ToString()
            {
                return SelectItemData!.Text;
            }

            private static string? ToString(StakeoutDivisionLineLogic.Division_Way item)
            {
                switch (item)
                {
                    case StakeoutDivisionLineLogic.Division_Way.Division:
                        return Resources.StakeoutDivision_DivisionNum;

                    case StakeoutDivisionLineLogic.Division_Way.Pitch:
                        return Resources.StakeoutDivision_DivisionPitch;

                    default:
                        // Unknown values fall back to the count label.
                        return Resources.StakeoutDivision_DivisionNum;
                }
            }
        }
        public enum OptionMenuItem
        {
            Station,
            /// <summary>
            /// SetupOpenSelect is an alias with the same underlying value as Station.
            /// </summary>
            SetupOpenSelect = Station,
        }
    }
}
