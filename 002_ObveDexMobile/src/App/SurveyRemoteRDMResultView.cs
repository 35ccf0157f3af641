/*
 * Shows the computed result of a remote distance measurement from P1 to P2 as a list of labelled
 * values. On confirmation it writes the result to the log and moves the data on to the next point.
 * OnInitialzeView rebuilds the list from RdmResult each time it runs, and DoWork depends on
 * LogWrite succeeding.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// RDM の結果画面（始点から終点への方向角・水平距離・高低差・斜距離・勾配）
    /// </summary>
    public class SurveyRemoteRDMResultView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">遠隔観測のデータ</param>
        public SurveyRemoteRDMResultView(RemoteData data)
        {
            this.Data = data;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Properties.Resources.CommonDetail_CalcResult;
        }

        private RemoteData Data { get; set; }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            list.Clear();
            if (this.Data == null)
            {
                return;
            }
            // A bracketed "P1-P2" heading row with an empty value comes first; the rGd and rVp
            // values are formatted through AppResources instead of being shown as raw values.
            ListTool.AddList(Util.AddBrackets("P1-P2"), string.Empty, ref list);
            ListTool.AddList(Properties.Resources.Items_rHA, this.Data.RdmResult.rHa, ref list);
            ListTool.AddList(Properties.Resources.Items_rHD, this.Data.RdmResult.rHd, ref list);
            ListTool.AddList(Properties.Resources.Items_rVD, this.Data.RdmResult.rVd, ref list);
            ListTool.AddList(Properties.Resources.Items_rSD, this.Data.RdmResult.rSd, ref list);
            ListTool.AddList(Properties.Resources.Items_rGD, AppResources.ToString_rGd(this.Data.RdmResult.rGd), ref list);
            ListTool.AddList(Properties.Resources.Items_rVP, AppResources.ToString_rVp(this.Data.RdmResult.rVp), ref list);
        }

        /// <summary>
        /// 結果をログに記録して次の終点の観測に進む
        /// </summary>
        /// <returns>true:記録した</returns>
        public bool DoWork()
        {
            // A false result from LogWrite is reported as "not calculated", so NextPoint is
            // reached only after the log write has succeeded.
            if (this.Data == null || !this.Data.LogWrite())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCalc);
                return false;
            }
            MesBox.ShowRecordLogMessage();
            this.Data.NextPoint();
            return true;
        }
    }
}
