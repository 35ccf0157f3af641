/*
 * Builds the result list for an angle-and-distance coordinate calculation and writes that result
 * to the survey log. The constructor stores the data center and the calculation object. Initialize
 * only sets up an empty list, and OnInitialzeView later fills it from whichever result set matches
 * AngleWay. DoWork, run when OK is pressed, writes one log record holding the input points and the
 * same result values, then shows the record-log message.
 */
namespace ObveDex.Mobile.App
{
    using System.Collections.Generic;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Common.Calculation;
    using ObveDex.Mobile.App.Properties;

    /// <summary>
    /// 角度・距離から座標を算出結果の表示画面
    /// </summary>
    public class CogoAngleDistanceAngleResultView : BaseView
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンターへの参照</param>
        public CogoAngleDistanceAngleResultView(DataCenter dataCenter, CogoAngleDistanceLogic data)
        {
            // The data center is only used by LogCoordToAngleDist; without it DoWork writes
            // nothing to the log.
            this.DataCenter = dataCenter;
            this.Data = data;
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // 一覧の初期設定
            this.ViewList = new List<BaseViewObject>();

            // 画面の初期設定
            this.ViewTitle = Resources.CommonDetail_CalcResult;
            this.LayoutType = LayoutType.Normal;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// データセンターへの参照
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 航測座標計算ロジック
        /// </summary>
        private CogoAngleDistanceLogic Data { get; set; }
        #endregion

        #region メソッド

        /// <summary>
        /// OKボタン押下時の処理
        /// </summary>
        /// <returns>true..正常、false..異常</returns>
        public bool DoWork()
        {
            // The log helper's success flag is not checked, so DoWork reports success even when
            // nothing was written.
            CogoAngleDistanceAngleResultView.LogCoordToAngleDist(this.DataCenter, this.Data);
            MesBox.ShowRecordLogMessage();

            return true;
        }

        /// <summary>
        /// 座標から角度・距離を計算し、ログを記録する
        /// </summary>
        /// <param name="dataCenter">データセンターへの参照</param>
        /// <param name="data">計算結果</param>
        /// <returns>計算結果 true..正常、false..異常</returns>
        private static bool LogCoordToAngleDist(DataCenter dataCenter, CogoAngleDistanceLogic data)
        {
            // If either reference is null, no record is started and false is returned, so a
            // LogStart is never left without its LogEnd.
            if (dataCenter != null && data != null)
            {
                // Each record is tied to the log writer and the current station held by the data
                // center.
                LogRecord c3record = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
                ////ログ記録(開始)
                c3record.LogStart(TagNo.CogoCd2Rw);

                ////計算に使用した項目
                //計算方法
                c3record.LogOutAtrb(AtrNo.CogoAng_AngCalc, (int)data.AngleWay);
                //天測点1
                c3record.LogOutCoordP1(data.CoordP1, true);
                //天測点2
                c3record.LogOutCoordP2(data.CoordP2, true);

                // Only HA is tested here, so every other AngleWay value takes the dHA branch and
                // logs P3 and the dHA result set. The HA branch logs the Ha result's six values,
                // with the slope and grade formatted as strings by LogRecord.
                if (data.AngleWay == AngleWay.HA)
                {
                    c3record.LogOutValue(AtrNo.SvRmt_RSD, data.AngleDistResult_Ha.rSd);
                    c3record.LogOutValue(AtrNo.SvRmt_RVD, data.AngleDistResult_Ha.rVd);
                    c3record.LogOutValue(AtrNo.SvRmt_RHD, data.AngleDistResult_Ha.rHd);
                    c3record.LogOutValue(AtrNo.SvRmt_RAZ, data.AngleDistResult_Ha.rHa);
                    // The log uses LogRecord's formatters, while the on-screen list uses
                    // AppResources.ToString_rVp and ToString_rGd for the same values.
                    c3record.LogOutValue(AtrNo.SvAsBLT_Slope, LogRecord.ToString_rVp(data.AngleDistResult_Ha.rVp));
                    c3record.LogOutValue(AtrNo.SvRmt_RGD, LogRecord.ToString_rGD(data.AngleDistResult_Ha.rGd));
                }
                else
                {
                    //天測点3
                    c3record.LogOutCoordP3(data.CoordP3, true);

                    // In the dHA branch only the angle and the two horizontal distances are
                    // logged; the per-pair vertical and slope values are shown on screen but not
                    // logged.
                    c3record.LogOutValue(AtrNo.CogoAng_CA, data.AngleDistResult_dHa.dHa);
                    c3record.LogOutValue(AtrNo.CogoAng_HDP1P2, data.AngleDistResult_dHa.HdP1ToP2);
                    c3record.LogOutValue(AtrNo.CogoAng_HDP1P3, data.AngleDistResult_dHa.HdP1ToP3);
                }

                ////ログ記録(終了)
                c3record.LogEnd();

                return true;
            }

            return false;
        }

        /// <summary>
        /// 表示一覧の初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // Both values are copied to locals because AddList takes the list by ref; a null
            // calculation object or list leaves the view unchanged.
            CogoAngleDistanceLogic temp_Data = this.Data;
            List<BaseViewObject> temp_ViewList = this.ViewList;

            if (temp_Data != null && temp_ViewList != null)
            {
                // 一覧の設定
                CogoAngleDistanceAngleResultView.AddList(temp_Data, ref temp_ViewList);
                // AddList only appends to the same list instance, so this assignment puts back the
                // same object.
                this.ViewList = temp_ViewList;
            }
        }

        /// <summary>
        /// 一覧の作成
        /// </summary>
        /// <param name="data">データ値</param>
        /// <param name="list">一覧</param>
        /// <returns>成功(true)　失敗(false)</returns>
        private static bool AddList(CogoAngleDistanceLogic data, ref List<BaseViewObject> list)
        {
            if (data != null && list != null)
            {
                // Rows are added in display order: a result heading, the angle, then for each
                // point pair a bracketed heading followed by HD, VD, slope ratio, slope and SD.
                switch (data.AngleWay)
                {
                    case AngleWay.HA:
                        // Header rows pass string.Empty as their value, so they show as labels
                        // only.
                        ListTool.AddList(Util.AddBrackets(Resources.CommonDetail_CalcResult), string.Empty, ref list);
                        ListTool.AddList(Resources.CommonAngle_BS, data.AngleDistResult_Ha.rHa, ref list);
                        ListTool.AddList(Util.AddBrackets("P1-P2"), string.Empty, ref list);
                        ListTool.AddList(Resources.CommonDistance_HD, data.AngleDistResult_Ha.rHd, ref list);
                        ListTool.AddList(Resources.Items_VD, data.AngleDistResult_Ha.rVd, ref list);
                        ListTool.AddList(Resources.CommonRoad_SlopeRatio, AppResources.ToString_rGd(data.AngleDistResult_Ha.rGd), ref list);
                        ListTool.AddList(Resources.CommonRoad_Slope, AppResources.ToString_rVp(data.AngleDistResult_Ha.rVp), ref list);
                        ListTool.AddList(Resources.CommonDistance_SD, data.AngleDistResult_Ha.rSd, ref list);
                        break;
                    // dHA produces two pair sections, P1-P2 and P1-P3, each read from its own
                    // RdmResult inside AngleDistResult_dHa.
                    case AngleWay.dHA:
                        ListTool.AddList(Util.AddBrackets(Resources.CommonDetail_CalcResult), string.Empty, ref list);
                        ListTool.AddList(Resources.CommonAngle_dHA, data.AngleDistResult_dHa.dHa, ref list);
                        ListTool.AddList(Util.AddBrackets("P1-P2"), string.Empty, ref list);
                        ListTool.AddList(Resources.CommonDistance_HD, data.AngleDistResult_dHa.HdP1ToP2, ref list);
                        ListTool.AddList(Resources.Items_VD, data.AngleDistResult_dHa.RdmResultP1ToP2.rVd, ref list);
                        ListTool.AddList(Resources.CommonRoad_SlopeRatio, AppResources.ToString_rGd(data.AngleDistResult_dHa.RdmResultP1ToP2.rGd), ref list);
                        ListTool.AddList(Resources.CommonRoad_Slope, AppResources.ToString_rVp(data.AngleDistResult_dHa.RdmResultP1ToP2.rVp), ref list);
                        ListTool.AddList(Resources.CommonDistance_SD, data.AngleDistResult_dHa.RdmResultP1ToP2.rSd, ref list);
                        ListTool.AddList(Util.AddBrackets("P1-P3"), string.Empty, ref list);
                        ListTool.AddList(Resources.CommonDistance_HD, data.AngleDistResult_dHa.HdP1ToP3, ref list);
                        ListTool.AddList(Resources.Items_VD, data.AngleDistResult_dHa.RdmResultP1ToP3.rVd, ref list);
                        ListTool.AddList(Resources.CommonRoad_SlopeRatio, AppResources.ToString_rGd(data.AngleDistResult_dHa.RdmResultP1ToP3.rGd), ref list);
                        ListTool.AddList(Resources.CommonRoad_Slope, AppResources.ToString_rVp(data.AngleDistResult_dHa.RdmResultP1ToP3.rVp), ref list);
                        ListTool.AddList(Resources.CommonDistance_SD, data.AngleDistResult_dHa.RdmResultP1ToP3.rSd, ref list);
                        break;
                    // Any other AngleWay adds no rows but still returns true, so the screen shows
                    // an empty list.
                    default:
                        // Do Nothing
                        break;
                }

                return true;
            }

            return false;
        }
        #endregion
    }
}
