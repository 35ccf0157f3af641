/*
 * Builds the results screen for a traverse (additional-point) survey and handles its buttons.
 * OnInitialzeView runs the traverse calculations on the shared TraverseData. It then fills
 * ViewList with a header row, five difference rows for the current survey type coloured by their
 * over-limit flags, and one selectable row per measured point; Count marks where the point rows
 * begin. DoWork, DoRotate and DoTurnToR act on the same TraverseData and TSControl given to the
 * constructor. The static list builders and formatters can also be called alone to build detail
 * and debug lists.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using din = ObveDex.Mobile.Common.Distance;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 主画面：トラバース測量(追加点測量)結果
    /// </summary>
    public class SurveyTraverseResultView : BaseView
    {
        /// <summary>
        /// Keeps the survey data and the instrument controller for the button handlers; Initalize
        /// builds only the fixed top row, and the result rows are filled later by OnInitialzeView.
        /// </summary>
        public SurveyTraverseResultView(TraverseData data, TSControl tsControl)
        {
            TraverseData = data;
            TSControl = tsControl;
            Initalize();
        }

        private void Initalize()
        {
            // ViewList starts empty here; OnInitialzeView fills it through AddList, which clears
            // it before adding rows.
            ViewList = new List<BaseViewObject>();

            LayoutType = Common.LayoutType.Setting;
            ViewTitle = Properties.Resources.SurveyTraverseTitle_Results; // 追加点測量 結果
            ViewListTop = new List<BaseViewObject>();

            // The instrument-name row is kept in ViewListTop, apart from ViewList, so AddList
            // clearing ViewList does not remove it; its value is set in OnInitialzeView.
            ViewStationName = new ViewDetail();
            ViewStationName.TextMain = Properties.Resources.CommonCaption_Instrument; // 機械点名
            ViewListTop.Add(ViewStationName);
        }

        private TraverseData TraverseData { get; set; }
        private TSControl TSControl { get; set; }

        public override void OnInitialzeView()
        {
            var traverseData = TraverseData;
            if (traverseData != null &&
                traverseData.SvyData != null)
            {
                // viewList is the same list object as ViewList, so rows added through the ref
                // parameters land in ViewList itself.
                var viewList = ViewList;

                // 機械点名を表示
                ViewStationName.TextData = CurrentStation.InstrumentName;

                // 計算処理
                TraverseDataTool.InitializeCalc(ref traverseData);
                // Both calculation calls run in this order and before the lookup below, so
                // ResultDataList holds the differences and over-limit flags that AddList reads and
                // colours.
                TraverseDataTool.CalTuiKakusa(ref traverseData);

                // 結果を描画項目に追加
                var resultData = traverseData.SvyData.ResultDataList.Find(
                    input => input.TkSurveyType == traverseData.CurrentTkSurveyType
                );
                // With no result for the current survey type, the list is left as it was and Count
                // keeps its earlier value.
                if (resultData != null)
                {
                    AddList(traverseData.SvyData.PointDataList, resultData, ref viewList);
                    // Count is taken between the two calls, so it equals the number of summary
                    // rows; rows at this index and after are point rows.
                    Count = viewList.Count;
                    AddListPointData(traverseData.SvyData.PointDataList, resultData, ref viewList);
                }

                var idx = TraverseDataTool.GetSvyPointIndex(traverseData);
                // The returned index is stored only when it falls inside PointDataList, so a
                // negative or too-large value leaves PointIndex unchanged. Example: with 3 points,
                // an index of 3 is ignored.
                if (0 <= idx && idx < traverseData.SvyData.PointDataList.Count)
                {
                    traverseData.SvyData.PointIndex = idx;
                }
            }
        }

        /// <summary>
        /// 機械点情報
        /// </summary>
        public TsuikaiStation CurrentStation
        {
            // Reads TraverseStation afresh from TraverseData on each access.
            get { return TraverseData.TraverseStation; }
        }

        /// <summary>
        /// Index of the first point row in ViewList; written only by OnInitialzeView.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// 機械点名
        /// </summary>
        public ViewDetail ViewStationName { get; private set; }

        /// <summary>
        /// 表示リスト作成
        /// </summary>
        public static void AddList(List<TraversePointData> pointDataList, TraverseResultData resultData,
            ref List<BaseViewObject> viewList)
        {
            // Does nothing when either argument is null; otherwise the list is cleared first, so a
            // second call rebuilds the summary instead of appending to it. pointDataList is not
            // used here.
            if (resultData != null && viewList != null)
            {
                viewList.Clear();

                // ヘルプメッセージ
                AddHelpMessage(ref viewList);

                // 倍角差
                var data1 = SurveyTraverseKakusaView.CnvAnglItem(resultData.Baikakusa, resultData.LimitBaikakusa);
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_Baikakusa, data1, ref viewList);
                // SetBackColorLastData colours the row just added, so each colour call must follow
                // its own AddList; the colour comes from that row's over-limit flag.
                ListTool.SetBackColorLastData(SurveyTraverseKakusaView.GetItemColor(resultData.OverBaikakusa), ref viewList);
                // 観測差
                var data2 = SurveyTraverseKakusaView.CnvAnglItem(resultData.Kansokusa, resultData.LimitKansokusa);
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_Kansokusa, data2, ref viewList);
                ListTool.SetBackColorLastData(SurveyTraverseKakusaView.GetItemColor(resultData.OverKansokusa), ref viewList);
                // 高度定数差
                var data3 = SurveyTraverseKakusaView.CnvAnglItem(resultData.KoudoJosusa, resultData.LimitKoudoJosusa);
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_KoudoJosusa, data3, ref viewList);
                ListTool.SetBackColorLastData(SurveyTraverseKakusaView.GetItemColor(resultData.OverKoudoJosusa), ref viewList);
                // セット間較差
                var data4 = SurveyTraverseKakusaView.CnvDistanceItem(resultData.SetkanKakusa, resultData.LimitSetkanKakusa);
                // The between-set difference is a distance and goes through CnvDistanceItem, while
                // the other four rows are angles formatted by CnvAnglItem.
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_SetkanKakusa, data4, ref viewList);
                ListTool.SetBackColorLastData(SurveyTraverseKakusaView.GetItemColor(resultData.OverSetkanKakusa), ref viewList);
                // 水平角差角
                var data5 = SurveyTraverseKakusaView.CnvAnglItem(resultData.Hkakusa, resultData.LimitHkakusa);
                ListTool.AddList(Properties.Resources.StationDetail_DeltaF1F2, data5, ref viewList);
                ListTool.SetBackColorLastData(SurveyTraverseKakusaView.GetItemColor(resultData.OverHkakusa), ref viewList);
            }
        }

        /// <summary>
        /// Appends a small light-gray header row with fixed column captions; since it is the last
        /// entry, it is fetched by index Count - 1 right after adding it.
        /// </summary>
        private static void AddHelpMessage(ref List<BaseViewObject> viewList)
        {
            // 設定項目タイトル
            ListTool.AddList("設定項目", "較差/許容範囲", ref viewList);
            BaseViewObject viewObject = viewList[viewList.Count - 1];
            viewObject.ViewControlSize = ViewControlSize.Small;
            viewObject.BackColor = System.Drawing.Color.LightGray;
        }

        /// <summary>
        /// 表示リスト作成
        /// </summary>
        public static void AddListPointData(List<TraversePointData> pointDataList, TraverseResultData resultData,
            ref List<BaseViewObject> viewList)
        {
            // Appends rather than clears, so it must run after AddList; each point row has an
            // empty value, keeps its TraversePointData in SelectItemData.Data so a selected row
            // leads back to the point, and shows the "more" icon.
            if (resultData != null && viewList != null)
            {
                foreach (TraversePointData pointData in pointDataList)
                {
                    // リスト追加
                    ListTool.AddList(pointData.PointName, string.Empty, ref viewList);
                    BaseViewObject viewObject = viewList[viewList.Count - 1];
                    viewObject.SelectItemData.Data = pointData;
                    viewObject.ViewControlType = ViewControlType.ListView;
                    viewObject.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                }
            }
        }

        /// <summary>
        /// 表示リスト作成(デバック用)
        /// </summary>
        public static void AddListPointDataDetail(TraversePointData traversePointData,
            ref List<BaseViewObject> viewList)
        {
            // Builds one point's detail rows from values computed here: each Cal method runs just
            // before its value is read, and a row is added only when the formatted text is not
            // empty, that is, when the value is set.
            ListTool.AddList(Properties.Resources.CommonDetail_MeasurePointName, traversePointData.PointName, ref viewList);
            // ヘルプメッセージ
            AddHelpMessage(ref viewList);

            string str;

            // 倍角差
            traversePointData.CalBaikakusa();
            str = ToStringAddMinut(traversePointData.Baikakusa);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_Baikakusa, str, ref viewList);
            }
            // 観測差
            traversePointData.CalKansokusa();
            str = ToStringAddMinut(traversePointData.Kansokusa);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_Kansokusa, str, ref viewList);
            }
            // 高度定数差
            traversePointData.CalKoudoJosu(null);
            // The altitude-constant value is shown without its sign: -7 becomes 7".
            str = ToStringAddMinut(traversePointData.KoudoJosu, true);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_KoudoJosu, str, ref viewList);
            }
            // セット間較差
            traversePointData.CalSetkanKakusa(null);
            str = ToStringAddmmUnit(traversePointData.SetkanKakusa);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_SetkanKakusa, str, ref viewList);
            }
            // 水平角差角
            traversePointData.CalHkakusa();
            // A horizontal angle difference of -1 ends the method before the last row, so no row
            // is shown for it.
            if (traversePointData.Hkakusa == -1) return;
            str = ToStringAddMinut(traversePointData.Hkakusa);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.StationDetail_DeltaF1F2, str, ref viewList);
            }
        }

        /// <summary>
        /// 表示リスト作成(デバック用)
        /// </summary>
        public static void AddListDebug(List<TraversePointData> pointDataList, TraverseResultData resultData,
            ref List<BaseViewObject> viewList)
        {
            if (resultData != null && viewList != null)
            {
                // Each point's detail block is appended after the previous one, in pointDataList
                // order; resultData is only checked for null.
                foreach (TraversePointData pointData in pointDataList)
                {
                    AddListPointDataDetail(pointData, ref viewList);
                }
            }
        }

        /// <summary>
        /// 表示リスト作成(デバック用)
        /// </summary>
        public static void AddListPointDataDetailDebug(TraversePointData traversePointData,
            ref List<BaseViewObject> viewList)
        {
            // Unlike AddListPointDataDetail, no Cal method is called, so the rows show values
            // already stored on the point, and no header row is added.
            ListTool.AddList(Properties.Resources.CommonDetail_MeasurePointName, traversePointData.PointName, ref viewList);

            string str;

            // 倍角の最小値
            int haBaikakMin = int.MaxValue;
            // Finds the smallest non-null double-angle value among the point's items; it stays
            // int.MaxValue when every value is null.
            foreach (TraversePointItemData item in traversePointData.PointItemList)
            {
                if (item.HaBaikak != null)
                {
                    if (haBaikakMin > item.HaBaikak && item.HaBaikak != null)
                    {
                        haBaikakMin = (int) item.HaBaikak;
                    }
                }
            }

            int i = 0;
            foreach (TraversePointItemData item in traversePointData.PointItemList)
            {
                string title = string.Format("{0}({1}：{2}/{3})",
                    Properties.Resources.SurveyTraverseDetail_Traverse,
                    Properties.Resources.Items_dHA,
                    Properties.Resources.SurveyTraverseDetail_Baikaku,
                    Properties.Resources.SurveyTraverseDetail_Kakusa
                );
                // Each double angle is shown relative to that minimum. Example: values 30, 25 and
                // 40 give 5", 0" and 15". A null value makes the difference null, which formats as
                // an empty string, leaving only "/" and the second difference.
                string data = ToStringAddMinut(item.HaBaikak - haBaikakMin) + "/" + ToStringAddMinut(item.HaKakusa);
                // Rows are numbered from 1 by putting i + 1 in front of the same title.
                ListTool.AddList((i + 1) + title, data, ref viewList);
                i++;
            }

            // 高度定数差
            str = ToStringAddMinut(traversePointData.KoudoJosu, true);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_KoudoJosu, str, ref viewList);
            }

            // セット内較差
            str = ToStringSetnaiKakusa(traversePointData);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_SetnaiKakusa, str, ref viewList);
            }

            // セット間較差
            str = ToStringAddmmUnit(traversePointData.SetkanKakusa);
            if (!string.IsNullOrEmpty(str))
            {
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_SetkanKakusa, str, ref viewList);
            }
        }

        /// <summary>
        /// Returns text only when both face values are set; otherwise the empty string makes the
        /// caller skip the row.
        /// </summary>
        private static string ToStringSetnaiKakusa(TraversePointData traversePointData)
        {
            var rText = ToStringAddmmUnit(traversePointData.SetnaiKakusaR);
            var lText = ToStringAddmmUnit(traversePointData.SetnaiKakusaL);
            if (!string.IsNullOrEmpty(rText) && !string.IsNullOrEmpty(lText))
            {
                return string.Format("正側：{0} /反側：{1}", rText, lText);
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats seconds with a trailing ": 12 becomes 12"; with mode true the sign is dropped
        /// first. No value gives an empty string, which callers use to skip a row.
        /// </summary>
        private static string ToStringAddMinut(int? input, bool mode = false)
        {
            if (input.HasValue)
            {
                int value = input.Value;
                if (mode)
                {
                    value = Math.Abs(value);
                }
                return string.Format("{0}\"", value.ToString());
            }
            return string.Empty;
        }
        /// <summary>
        /// Adds "mm" to the value: 3 becomes "3mm"; no value gives an empty string.
        /// </summary>
        private static string ToStringAddmmUnit(int? input)
        {
            if (!input.HasValue)
            {
                return string.Empty;
            }
            return string.Format("{0}mm", input.ToString());
        }

        /// <summary>
        /// 次へ ボタンクリック時の処理
        /// </summary>
        public TraversePage DoWork()
        {
            var data = TraverseData;
            if (data != null)
            {
                // When re-measuring an additional point, the current number jumps to the end
                // number and the mode returns to Normal before the end test below.
                if (data.MsrMode == TraverseData.MeasureMode.ReMsrTsuikai)
                {
                    // 次の追加点局
                    data.CurrentTraverseNum = TraverseDataTool.GetEndTraverseNum(data);
                    data.MsrMode = TraverseData.MeasureMode.Normal;
                }

                // 追加点測量終了
                if (data.CurrentTraverseNum == data.CurrentTraverseConformPrm.TraverseNumH)
                {
                    // Reached when the current number equals TraverseNumH: the success flag is set
                    // and the results are logged before the data is cleared, then the flow returns
                    // to the parameter page.
                    TraverseDataTool.PutSuccesFlag(data);
                    WriteToLog_TsuikaiResult(data.DataCenter, data.SvyData);
                    data.Clear();
                    return TraversePage.Parameter; // 追加点測量終了
                }
                // Any other number continues with a rotation to the next orientation.
                return TraversePage.Rotate;

            }
            // None means there was no data to act on.
            return TraversePage.None;
        }

        private static void WriteToLog_TsuikaiResult(DataCenter dataCenter, TraverseSvyData svyData)
        {
            // Writes one outer SvyTsuikaiResult block and one child block per result inside it;
            // each result's LogEnd closes its own block, and the final LogEnd closes the outer
            // one.
            var ly = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            TagNo tag = TagNo.SvyTsuikaiResult;
            ly.LogStart(tag);

            foreach (TraverseResultData result in svyData.ResultDataList)
            {
                // 結果記録(トラバース・境界・放射)
                TkSurveyType surveyType = result.TkSurveyType;
                // The inner tag depends on the survey type: traverse, border or radial.
                if (surveyType == TkSurveyType.Trb)
                    ly.LogStart(TagNo.TraverseRes);
                if (surveyType == TkSurveyType.Brder)
                    ly.LogStart(TagNo.BorderRes);
                if (surveyType == TkSurveyType.Radial)
                    ly.LogStart(TagNo.RadialRes);
                // 追加点測量結果
                ly.LogChildObsTsuiSetting(
                    false, // 補正実施
                    (int) surveyType, // トラバース測量種類
                    -1, // トラバース番号
                    -1, // 追加点番号
                    -1, // 現局完了トラバース番号
                    -1, // 現局完了追加点番号
                    result.Baikakusa, // 倍角差
                    result.Kansokusa, // 観測差
                    result.KoudoJosusa, // 高度定数差
                    result.Hkakusa, // 水平角差角
                    -1, // 観測回数
                    result.SetkanKakusa, // セット間較差
                    true //現在の設定を使用する
                );
                // Fields not held by a result were logged as -1 and the correction flag as false;
                // the differences come from the result itself.
                ly.LogEnd();
            }

            ly.LogEnd();
        }

        /// <summary>
        /// 次の定向へボタンクリック時の処理
        /// </summary>
        public bool DoRotate()
        {
            var traverseData = TraverseData;
            // Passes traverseData by ref so the call can update the shared data; on false the
            // horizontal-angle error is shown before returning.
            bool flag = TraverseAuto.AutoAll_TraverseNumUpAndSetHAngle(TSControl, ref traverseData);
            if (!flag)
            {
                MesBox.ShowError(Properties.Resources.StationMessage_FailedHASetting);
            }
            return flag;
        }

        /// <summary>
        /// F1画面へボタンクリック時の処理
        /// </summary>
        public void DoTurnToR()
        {
            TraverseData.AutoMode = TraverseData.AutoModeType.OFF;
            TraverseAuto.TurnToR(TSControl);
        }

        public bool IsReMeasure
        {
            // True only when a result exists for the current survey type and that result reports
            // re-measurement.
            get { return IsReMeasureMain(TraverseData); }
        }

        private static bool IsReMeasureMain(TraverseData traverseData)
        {
            var data = traverseData.SvyData.ResultDataList.Find(
                input => input.TkSurveyType == traverseData.CurrentTkSurveyType
            );
            return data != null && data.IsReMeasure();
        }

        public string ButtonOKCaption
        {
            get
            {
                var data = TraverseData;
                if (data != null)
                {
                    // The caption follows the same end test as DoWork: "Complete" when the end
                    // number reaches TraverseNumH, otherwise the next number (endTraverseNum + 1).
                    int endTraverseNum = TraverseDataTool.GetEndTraverseNum(data);
                    if (endTraverseNum == data.CurrentTraverseConformPrm.TraverseNumH)
                    {
                        return Properties.Resources.CommonCaption_Complete;
                    }
                    else
                    {
                        return string.Format(Properties.Resources.SurveyTraverseTraverse_NextTo, (endTraverseNum + 1));
                    }
                }
                // An empty caption is returned when there is no data.
                return string.Empty;
            }
        }

        /// <summary>
        /// ポップアップメニュー項目一覧
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// DetailResults shares Detail's value, so both names mean the same menu item.
            /// </summary>
            Detail, // 詳細
            DetailResults = Detail,
        }
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new list is built on each read and holds a single Detail entry.
                var itemList = new List<SelectItemData>();
                // 詳細
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Detail,
                    PopupMenuItem.Detail, ref itemList);

                return itemList;
            }
        }
    }
}
