/*
 * Turns a typed center-stake name, a measured raw point or a cumulative distance into a
 * cross-section computed on the current road alignment, and keeps the result in UserXSection.
 * Typed names pass through GetCenterName, which strips a trailing '+', and then
 * CalcRoadPositionForDupulicate. That method returns null when the name matches more than one
 * centerline point, false on any other failure, and true with a position at zero offset. Names
 * shown in ViewXSectionName get a '+' appended by AddPlus, so the display text and the lookup text
 * differ by that sign. Failure paths show their own warning through MesBox before returning.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 任意横断図選択View
    /// </summary>
    public class BaseXSectionUserSelectView : BaseReferencePositionView
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">[in/out]測量制御データクラス</param>
        public BaseXSectionUserSelectView(DataCenter dataCenter) 
        {
            // Initialize uses only the parameter, so it does not depend on the DataCenter property
            // set below.
            Initialize(dataCenter);

            DataCenter = dataCenter;
        }
        #endregion

        #region プロパティ
        protected DataCenter DataCenter { get; set; }
        #endregion

        #region 入力初期化
        /// <summary>
        /// 入力初期化
        /// </summary>
        private void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();

            LayoutType = LayoutType.Normal;

            ViewTitle = Properties.Resources.RoadManagerXSection_Select;

            ViewXSectionName = new ViewString();
            ViewXSectionName.TextMain = Properties.Resources.CommonDetail_UserXSectionName;
            ViewXSectionName.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewXSectionName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Picks from this field's stack arrive through OnSetStackItems.
            ViewXSectionName.StackPath = StackTool.GetStackPath(dataCenter, "XSection\\XSectionUser");

            ViewList.Add(ViewXSectionName);
        }

        /// <summary>
        /// 設定された横断名称
        /// </summary>
        public XSection UserXSection { get; set; }
        #endregion

        #region メンバー(View情報)
        public ViewString ViewXSectionName { get; protected set; }
        #endregion

        #region データチェック(GetData)
        /// <summary>
        /// 入力データチェック
        /// </summary>
        /// <returns>true:成功、false:失敗、null:外部データ取得で失敗</returns>
        public bool? CheckInputData()
        {
            XSection xSection = new XSection();
            // The ref argument starts as an empty section and comes back as whatever
            // CheckInputDataMain last assigned. UserXSection is therefore replaced on every call,
            // failures included, and after an early failure it holds the empty section.
            bool? result =  CheckInputDataMain(DataCenter, ViewXSectionName.Item, ref xSection);
            //横断プロパティ設定
            UserXSection = xSection;

            return result;
        }


        /// <summary>
        /// 入力データチェック
        /// </summary>
        /// <param name="dataCenter">[in]測量制御データクラス</param>
        /// <param name="centerPointName">[in]中心杭名称</param>
        /// <returns>true:成功、false:失敗、null:外部データ取得で失敗</returns>
        private static bool? CheckInputDataMain(DataCenter dataCenter, string centerPointName, ref XSection xSection)
        {
            if (string.IsNullOrEmpty(centerPointName))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoNumber);
                return false;
            }

            // Removes the '+' added by AddPlus, so "A12+" becomes "A12" before the name is looked
            // up.
            centerPointName = GetCenterName(centerPointName);

            RoadPosition point;
            bool? result = CalcRoadPositionForDupulicate(dataCenter,
                                                         centerPointName,
                                                         Properties.Resources.CommonMessage_NoAddDist,
                                                         out point);
            // Null means the name matched several points; it is passed on so the caller can tell
            // this case apart from a plain failure.
            if (result == null)
            {
                return null;
            }
            else if (result == true)
            {
                //横断図データ算出
                xSection = new XSection();
                // The section is computed at the matched point's cumulative distance using the
                // data center's current section type, and a Bend result is rejected with its own
                // warning.
                if (XSectionControlEx.CalcXSection(dataCenter,
                                                   point.CumulativeDist,
                                                   xSection,
                                                   dataCenter.XSectType) == CalcResultStatus.Bend)
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_CannotCalcXSectionBecauseOfBend);
                    return false;
                }
                if (xSection == null)
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_NoXSectionData);
                    return false;
                }
                ComposedPoint targetPoint = xSection.ComposedPoints.Find(0);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 重複時道路線形位置計算
        /// </summary>
        /// <param name="dataCenter">[in]測量制御データクラス</param>
        /// <param name="centerName">[in]中心杭名称</param>
        /// <param name="message">[in]位置情報がなかった時のメッセージ(null:表示しない)</param>
        /// <param name="point">[out]位置結果</param>
        public static bool? CalcRoadPositionForDupulicate(DataCenter dataCenter, string centerName, string message, out RoadPosition point)
        {
            point = null;
            if (dataCenter != null &&  !string.IsNullOrEmpty(centerName))
            {
                //点名計算(重複する点名/道路中心線にある点名)
                List<RoadPosition> points = RoadUtility.GetNumberPointOnCenterLineDuplicate(dataCenter, centerName);
                // The null check treats an empty match list as no point found.
                RoadPosition pnt = points.Find(0);
                if (pnt == null)
                {
                    //点名との距離検索時、フォーマットの問題で見つからないことがあるので、強制的に確認する
                    if (!CheckCenterName(dataCenter, centerName))
                    {
                        return false;
                    }

                    if (!string.IsNullOrEmpty(message))
                    {
                        MesBox.ShowWarning(message);
                    }
                    return false;
                }
                else if (points.Count == 1)
                {
                    //範囲チェック
                    if (!CheckCenterNameCumulativeDist(dataCenter, pnt.CumulativeDist))
                    {
                        return false;
                    }

                    // With exactly one match, the range check runs first and the position is then
                    // computed at that distance with zero offset.
                    return CalcRoadPosition(dataCenter, pnt.CumulativeDist, message, out point);
                }
                else
                {
                    //重複エラー
                    return null;
                }
            }
            else
            {
                // A null data center or an empty name fails without any warning.
                return false;
            }
        }

        /// <summary>
        /// 中心名称チェック
        /// </summary>
        /// <returns></returns>
        private static bool CheckCenterName(DataCenter dataCenter, string centerName)
        {
            //距離チェックの対策
            RoadPointName roadPointName = new RoadPointName(dataCenter);
            // When ToString gives an empty string for the name, the point is loaded with
            // GetNumberPoint_FromDB before its cumulative distance is range-checked.
            if (roadPointName.ToString(centerName) == string.Empty)
            {
                roadPointName.GetNumberPoint_FromDB(dataCenter, centerName);
            }

            //範囲チェック
            return CheckCenterNameCumulativeDist(dataCenter, roadPointName.CumulativeDist);
        }

        /// <summary>
        /// 中心名称距離範囲チェック
        /// </summary>
        /// <returns></returns>
        private static bool CheckCenterNameCumulativeDist(DataCenter dataCenter, Distance cumulativeDist)
        {
            // The valid range runs from the alignment's start distance to start plus length; for
            // example, start 100 and length 250 accept 100 through 350. The warning text shows
            // both ends.
            Distance startDist = dataCenter.Horizontal.CumulativeDist;
            Distance endDist = dataCenter.Horizontal.CumulativeDist + dataCenter.Horizontal.Length;
            string message = string.Format(Properties.Resources.CommonMessage_CumulativeOverRange, AppResources.ToString(startDist), AppResources.ToString(endDist));

            //開始位置エラー
            if ((double)cumulativeDist < (double)dataCenter.Horizontal.CumulativeDist)
            {
                // The start test is a direct double comparison, so 99.9 against a start of 100 is
                // rejected here.
                MesBox.ShowWarning(message);
                return false;
            }

            //終了位置エラー
            if (RoundCalc.Compare(cumulativeDist, dataCenter.Horizontal.CumulativeDist + dataCenter.Horizontal.Length) == 1)
            {
                // The end test goes through RoundCalc.Compare, and the distance is rejected only
                // when the result is 1.
                MesBox.ShowWarning(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 道路座標算出
        /// </summary>
        /// <param name="dataCenter">[in]測量制御データクラス</param>
        /// <param name="cumulativeDist">[in]累加距離</param>
        /// <param name="position">[out]道路座標情報</param>
        /// <returns>true:成功、false:失敗</returns>
        private static bool CalcRoadPosition(DataCenter dataCenter, Distance cumulativeDist, string message, out RoadPosition position)
        {
            // Offset 0 puts the position on the centerline itself, and a null result is treated as
            // failure.
            position = RoadCalc.CalcCoordinate(dataCenter, cumulativeDist, (Distance)0);
            if (position == null)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    MesBox.ShowWarning(message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 適切な中心名取得
        /// </summary>
        /// <param name="centerPointName">[in]中心杭名称</param>
        /// <returns>中心杭名称</returns>
        protected static string GetCenterName(string centerPointName)
        {
            //中心杭と線形上杭の一致
            string targetName = centerPointName;

            //点名の+位置調整
            int length = targetName.Length - 1;
            // Only the last character is checked: "A12+" becomes "A12", "A+12" is unchanged, and
            // an empty name passes through untouched.
            if ((0 <= length) && length < targetName.Length)
            {
                if (targetName[length] == '+')
                {
                    targetName = targetName.Remove(length, 1);
                }
            }
 
            return targetName;
        }

        /// <summary>
        /// 適切な中心名取得
        /// </summary>
        /// <param name="rawData">[in]取得RAWデータ</param>
        public XSection GetCenterNameFromRawData(BaseRawData rawData)
        {
            XSection xSection = new XSection();

            // A null DataCenter or null raw data gives a null coordinate, which CalcXSectionMain
            // rejects without a warning.
            SurveyCoordinate coord = GetTargetCoordinate(DataCenter, rawData);
            //横断算出
            if (CalcXSectionMain(DataCenter, coord, ref xSection))
            {
                // UserXSection changes only on success on this path.
                UserXSection = xSection;
                return xSection;
            }

            return null;
        }

        /// <summary>
        /// ターゲット座標の取得
        /// </summary>
        /// <param name="dataCenter">測量制御データクラス(プロパティから取得しない)</param>
        /// <param name="data">RAWデータ</param>
        private static SurveyCoordinate GetTargetCoordinate(DataCenter dataCenter, BaseRawData data)
        {
            if (dataCenter != null && data != null)
            {
                return new SurveyCoordinate(dataCenter.GetTargetCoordinate(data, false));
            }
            return null;
        }

        /// <summary>
        /// 横断算出(検索のみ)
        /// </summary>
        /// <param name="dataCenter">測量制御データクラス(プロパティから取得しない)</param>
        /// <param name="coord">検索座標</param>
        /// <param name="xSection">測点データ(出力)</param>
        private static bool CalcXSectionMain(DataCenter dataCenter, SurveyCoordinate coord, ref XSection xSection)
        {
            // CurrentStation must be set as well, and any missing input returns false silently.
            if (dataCenter != null && dataCenter.CurrentStation != null && coord != null)
            {
                //仮設道路も含める
                CalcResultStatus result = CalcXSectionCore(dataCenter, coord.Coordinate, ref xSection);
                // Bend gets its own warning; Fail and every other status get the general one.
                if (result != CalcResultStatus.Success)
                {
                    if (result == CalcResultStatus.Bend)
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CannotCalcXSectionBecauseOfBend);
                    }
                    else
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CannotCalcXSection);
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 横断算出(検索のみ)
        /// </summary>
        /// <param name="dataCenter">測量制御データクラス(プロパティから取得しない)</param>
        /// <param name="coord">検索座標</param>
        /// <param name="xSection">横断データ(出力)</param>
        private static CalcResultStatus CalcXSectionCore(DataCenter dataCenter, Coordinate coord, ref XSection xSection)
        {
            if (dataCenter != null)
            {
                // CalcAsBuilt turns the coordinate into a road position, and only that position's
                // cumulative distance is used. A null position returns Fail.
                RoadPosition position = RoadCalc.CalcAsBuilt(dataCenter, coord);
                if (position != null)
                {
                    xSection = new XSection();
                    // A fresh section replaces the caller's instance before it is filled.
                    return XSectionControlEx.CalcXSection(dataCenter, position.CumulativeDist, xSection, dataCenter.XSectType);
                }
            }
            return CalcResultStatus.Fail;
        }
        #endregion
        #region データ設定(SetData)
        /// <summary>
        /// 道路座標設定
        /// </summary>
        /// <param name="coord">測点座標</param>
        public void SetCoordinate(SurveyCoordinate coord)
        {
            // Appends '+' so the field matches the names shown by SetUserXSection;
            // CheckInputDataMain strips it again.
            ViewXSectionName.Item = AddPlus(coord.PointName);
        }

        /// <summary>
        /// 点名への+付加
        /// </summary>
        /// <param name="input">点名</param>
        private static string AddPlus(string input)
        {
            //+が入らないので追加
            if (input.Split(new char[] { '+' }).Length > 1)
            {
                return input;
            }

            // This line is reached only when the name has no '+', so "A12" becomes "A12+". "A12+"
            // and "A12+5" already split into two parts and returned above.
            input += '+';
            return input;
        }

        /// <summary>
        /// 横断設定
        /// </summary>
        public virtual void SetUserXSection(XSection xSection)
        {
            if (xSection != null)
            {
                // A null argument clears the field text but leaves UserXSection as it was.
                UserXSection = xSection;
                ViewXSectionName.Item = AddPlus(xSection.Name);
            }
            else
            {
                ViewXSectionName.Item = string.Empty;
            }
        }

        /// <summary>
        /// 累加距離から横断取得
        /// </summary>
        /// <param name="cumulativeDist">累加距離</param>
        public XSection GetXSectionUserFromCumulativeDist(Distance cumulativeDist)
        {
            XSection xSection = new XSection();

            //横断算出
            if (CalcXSectionMain(DataCenter, cumulativeDist, ref xSection))
            {
                // UserXSection changes only when the calculation succeeds.
                UserXSection = xSection;
                return xSection;
            }

            return null;
        }

        /// <summary>
        /// 横断算出(累加距離)
        /// </summary>
        /// <param name="dataCenter">測量制御データクラス(プロパティから取得しない)</param>
        /// <param name="cumulativeDist">累加距離</param>
        /// <param name="xSection">横断データ(出力)</param>
        private static bool CalcXSectionMain(DataCenter dataCenter, Distance cumulativeDist, ref XSection xSection)
        {
            // Unlike the coordinate overload, this one uses dataCenter without a null check and
            // fills xSection in place instead of replacing it, so the caller's instance is the
            // result.
            CalcResultStatus result = XSectionControlEx.CalcXSection(dataCenter, cumulativeDist, xSection, dataCenter.XSectType);
            if (result != CalcResultStatus.Success)
            {
                if (result == CalcResultStatus.Bend)
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_CannotCalcXSectionBecauseOfBend);
                }
                else
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_CannotCalcXSection);
                }
                return false;
            }
            return true;
        }
        #endregion

        #region オーバーライド
        public override void OnInitialzeView()
        {
            //何もしない
        }

        public override void OnGetViewData()
        {
            //何もしない
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only stack picks for the name field are applied; with any other item selected the
            // call does nothing.
            if (SelItem == ViewXSectionName)
            {
                await ViewXSectionName.SetStackItem(item);
            }
        }
        #endregion

        #region プロパティ(OptionMenu系)
        /// <summary>
        /// オプションメニュー要素
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> datas = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.MainMenu_Job_RoadSelect, OptionMenuItem.RoadSelect, ref datas);

                return datas;
            }
        }

        /// <summary>
        /// OptionMenuデータ識別用クラス
        /// </summary>
        public enum OptionMenuItem
        {
            RoadSelect,     //道路選択
            /// <summary>
            /// Read_File shares value 0 with RoadSelect, so Unknown is 1.
            /// </summary>
            Read_File = RoadSelect,
            Unknown,
        }

        /// <summary>
        /// ポップアップメニュー要素
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> datas = new List<SelectItemData>();
                // The enum values tag the entries: Select for choosing element coordinates and
                // Measure for cross-section measurement.
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_ElementCoordSelect, PopupMenuItem.Select, ref datas);
                SelectItemData.AddMenuItem(Properties.Resources.CommonmenuItem_MeasureXSection, PopupMenuItem.Measure, ref datas);

                return datas; 
            }
        }

        /// <summary>
        /// PopupMenuデータ識別用クラス
        /// </summary>
        public enum PopupMenuItem
        {
            Select,         //要素座標選択
            Measure,        //横断測定
            /// <summary>
            /// measure and edit are aliases of Measure (1) and Select (0), and Unknown follows
            /// measure, so it is 2.
            /// </summary>
            measure = Measure,
            Unknown,
            edit = Select,
        }
        #endregion
    }
}
