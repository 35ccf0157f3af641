/*
 * Shows and logs the result of a line or curve offset observation. GetResult takes the result
 * object from whichever concrete logic type is passed. The view lists length, width and height
 * difference under a heading. DoWork turns a failed log write into a warning. LogWrite, which the
 * record view also calls, writes a block for the reference points followed by a block for the
 * observed point.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// オフセット観測の結果画面。観測点の基準線（直線・曲線）からの延長・幅・比高を表示し、ログに記録します。
    /// </summary>
    public class SurveyOffsetResultView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">オフセットのデータ</param>
        public SurveyOffsetResultView(BaseStakeoutOffsetLogic data)
        {
            this.Data = data;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Properties.Resources.CommonDetail_CalcResult;
        }

        private BaseStakeoutOffsetLogic Data { get; set; }

        /// <summary>
        /// 計算結果（直線・曲線）
        /// </summary>
        internal static LineOffsetResult GetResult(BaseStakeoutOffsetLogic data)
        {
            // The line type is tested first. Any logic type other than line or curve, and a null
            // argument, gives null.
            StakeoutLineOffsetLogic line = data as StakeoutLineOffsetLogic;
            if (line != null)
            {
                return line.LineOffsetResult;
            }
            StakeoutCurveOffsetLogic curve = data as StakeoutCurveOffsetLogic;
            return (curve != null) ? curve.CurveOffsetResult : null;
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            list.Clear();
            LineOffsetResult result = GetResult(this.Data);
            // Without a result the list stays empty, with no heading either.
            if (result == null)
            {
                return;
            }
            // The heading row is the bracketed caption with an empty value.
            ListTool.AddList(Util.AddBrackets(Properties.Resources.CommonDetail_CalcResult), string.Empty, ref list);
            ListTool.AddList(Properties.Resources.SurveyLineOffset_OffsetLength, result.OffsetLength, ref list);
            ListTool.AddList(Properties.Resources.SurveyLineOffset_OffsetWidth, result.OffsetWidth, ref list);
            ListTool.AddList(Properties.Resources.Items_VD, result.OffsetHeight, ref list);
        }

        /// <summary>
        /// 結果をログに記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public bool DoWork()
        {
            if (!LogWrite(this.Data))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCalc);
                return false;
            }
            MesBox.ShowRecordLogMessage();
            return true;
        }

        /// <summary>
        /// オフセット観測の結果をログに記録する
        /// </summary>
        internal static bool LogWrite(BaseStakeoutOffsetLogic data)
        {
            LineOffsetResult result = GetResult(data);
            // A result without an offset length counts as not calculated, so nothing is logged
            // even if width and height hold values.
            if (data == null || data.DataCenter == null || result == null || !result.OffsetLength.HasValue)
            {
                return false;
            }
            // The tag pair follows DataType: Line gives the line tags, and any other value gives
            // the curve tags.
            bool isLine = data.DataType == BaseStakeoutOffsetLogic.Data_Type.Line;
            LogRecord log = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);
            // Each LogStart is closed by LogEnd before the next block begins. The first block
            // holds the two reference points P1 and P2.
            log.LogStart(isLine ? TagNo.SvyOfsLineCalc : TagNo.SvyOfsCurvCalc);
            log.LogOutCoordP1(data.CoordP1, true);
            log.LogOutCoordP2(data.CoordP2, true);
            log.LogEnd();
            // The second block holds the observed point under its current name, followed by
            // length, width and height.
            log.LogStart(isLine ? TagNo.SvyOfsLineData : TagNo.SvyOfsCurvData);
            log.LogOutCoord(data.CoordPT.PointName, data.CoordPT.Coordinate);
            log.LogOutValue(AtrNo.SvOfsL_Length, result.OffsetLength);
            log.LogOutValue(AtrNo.SvOfsL_Width, result.OffsetWidth);
            log.LogOutValue(AtrNo.SvOfsL_Height, result.OffsetHeight);
            log.LogEnd();
            return true;
        }
    }
}
