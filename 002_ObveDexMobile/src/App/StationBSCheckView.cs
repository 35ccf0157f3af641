/*
 * Runs a 2D back-sight angle check. OnAngleChanged turns each live instrument reading into display
 * texts for the horizontal angle, the stored back-sight angle and their difference, and keeps that
 * difference in m_DiffAngle. When the user confirms, DoWork may reset the instrument's horizontal
 * angle to the back-sight angle through SetStationData. It then logs the last difference with
 * BScheck_Log and stops angle monitoring. OnPageCreated titles, by index, the same three rows that
 * OnAngleChanged fills.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 後視方向角検定画面。
    /// </summary>
    public class StationBSCheckView : BaseStationSetupMeasureView
    {
        /// <summary>
        /// データ記録用の水平角。
        /// </summary>
        private Angle m_DiffAngle = Angle.DataEmpty;

        /// <summary>
        /// 後視方向角検定画面を初期化。
        /// </summary>
        /// <param name="dataCenter">The data center.</param>
        /// <param name="tsControl">The TSControl to use.</param>
        /// <param name="targetSet">Target settings</param>
        public StationBSCheckView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet) : base(dataCenter, tsControl, targetSet)
        {
            ViewTitle = Properties.Resources.StationSbuMenu_BSCheck;
            TitleMessage.TextMain = MeasureMessage(Properties.Resources.CommonCaption_BS);
            // The screen takes no measurement of its own: OK becomes a reset button and the
            // measure button is hidden.
            ButtonOK.TextMain = Properties.Resources.CommonCaption_Reset;
            ButtonMSR.Visible = false;
        }

        /// <summary>
        /// 次元。
        /// </summary>
        public override Dimention Dimention => Dimention.Dimention_2D;


        /// <summary>
        /// アクションを実行。
        /// </summary>
        /// <returns>True if the action is successful; otherwise, False.</returns>
        public async Task<bool> DoWork()
        {
            if (await MesBox.ShowQuestionAsync(Properties.Resources.StationMessage_BSCheck))
            {
                Thread.Sleep(500);
                Station station = this.DataCenter.CurrentStation;

                // If the instrument rejects the angle or an exception occurs, nothing is logged
                // and angle monitoring stays on.
                if (!SetStationData(TSControl, TSRawData, ref station))
                {
                    return false;
                }
                // 後視方向角検定データ記録
                BScheck_Log(m_DiffAngle, TSRawData);
                if (TSControl != null)
                {
                    // 水平角と距離の監視を無効にする
                    TSControl.AngleUpdateEnabled = false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing and returns true unless the debug parameter's communication way is
        /// ModuleRS232. In that mode it sets the instrument's horizontal angle to the back-sight
        /// angle, saves the resulting offset through JobReturnPrmIO and marks the station as set
        /// up. A rejected angle shows an error and returns false, and so does any exception.
        /// </summary>
        private static bool SetStationData(TSControl tsControl, TSRawData tsRawData, ref Station station)
        {
            DebugPrmIO debugPrmIO = new DebugPrmIO();
            debugPrmIO.Read();
            // The instrument is only written to when the debug parameter selects a Brimeto total
            // station; in every other mode this succeeds without doing anything.
            if (debugPrmIO.CommWay == CommWay.ModuleRS232)
            {
                try
                {
                    // Copying the station back afterwards leaves its fields as they were on entry,
                    // apart from the setup flag set next.
                    Station backup = new Station();
                    backup.Copy(station);
                    if (tsControl != null)
                    {
                        if (!tsControl.SetHAngle(station.BackSightAngle))
                        {
                            MesBox.ShowError(Properties.Resources.StationMessage_FailedBSAngle);
                            return false;
                        }
                        JobReturnPrmIO.WriteHAOffset(tsControl.GetHAngleOffset());
                    }
                    _Application.DoEvents();
                    // 観測値を取り入れた測設局へ戻ろす
                    station.Copy(backup);
                    station.SetSetupDone(true);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 後視方向角検定データ記録
        /// </summary>
        /// <param name="diffAngle"></param>
        /// <param name="tsRawData"></param>
        private void BScheck_Log(Angle diffAngle, TSRawData tsRawData)
        {
            LogRecord logRecord = new LogRecord(DataCenter.LogWriter, DataCenter.CurrentStation);
            logRecord.LogStart(TagNo.StnSetBS);      // "統合観測データ"
            // The measured angle, shifted by the stored difference and normalized, is logged under
            // the old back-sight attribute, while the station's back-sight angle goes under the
            // new one.
            Angle raBSH = tsRawData.HorizontalAngle + diffAngle;
            raBSH = raBSH.Normalization();
            logRecord.LogOutValue(AtrNo.StnBS_NewBSH, AppResources.ConvertHA(Station.BackSightAngle, Station.BackSightAngle));
            logRecord.LogOutValue(AtrNo.StnBS_OldBSH, AppResources.ConvertHA(raBSH, Station.BackSightAngle));
            logRecord.OutObsData(tsRawData, null);
            logRecord.LogEnd();                 // "統合観測データ"
        }

        /// <summary>
        /// View表示の角度データが変化した時に実行
        /// </summary>
        public override void OnAngleChanged()
        {
            try
            {
                // Without a data center or an instrument connection nothing updates and no refresh
                // is requested.
                if ((DataCenter != null) && (TSControl != null))
                {
                    // 測定された角度データを観測値にセットする
                    TSControl.TMeasureAngleData data = TSControl.MeasureAngleData;
                    TSRawData.SetAngle(data.HA, data.VA);
                    // 表示テキスト作成
                    Station station = DataCenter.CurrentStation;
                    // The difference output is kept for the log; the texts are used for display.
                    if (StationBSCheckView.CreateViewString(TSRawData, station, out m_DiffAngle, out string horizontalAngleText, out string backSightText, out string diffAngleText))
                    {
                        // Rows 0 to 2 match the titles set in OnPageCreated; they keep their old
                        // text when CreateViewString returns false, though a refresh is still
                        // requested.
                        MeasurePageList[0].DataList[0].TextData = horizontalAngleText;
                        MeasurePageList[0].DataList[1].TextData = backSightText;
                        MeasurePageList[0].DataList[2].TextData = diffAngleText;
                    }
                    DispDataChanged?.Invoke(this, EventArgs.Empty);     // 表示更新を要求
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Computes the measured angle minus the back-sight angle, wrapped into [-π, π]; one
        /// correction is enough when both angles lie within one turn. Example: 350° measured
        /// against a 10° back-sight gives 340°, which is above 180°, so 360° is subtracted to give
        /// -20°. Null input yields false, empty texts and DataEmpty.
        /// </summary>
        private static bool CreateViewString(TSRawData tsRawData, Station station, out Angle diffAngle, out string horizontalAngleText, out string backSightText, out string diffAngleText)
        {
            if ((tsRawData != null) && (station != null))
            {
                horizontalAngleText = AppResources.ToStringHA(tsRawData.HorizontalAngle, station.BackSightAngle);
                backSightText = AppResources.ToStringHA(station.BackSightAngle, station.BackSightAngle);
                diffAngle = tsRawData.HorizontalAngle - station.BackSightAngle;
                if ((double)diffAngle > Math.PI)
                {
                    diffAngle -= (Angle)(Math.PI * 2);
                }
                else if ((double)diffAngle < -Math.PI)
                {
                    diffAngle += (Angle)(Math.PI * 2);
                }
                diffAngleText = AppResources.ToString(diffAngle);
                return true;
            }
            diffAngle = Angle.DataEmpty;
            horizontalAngleText = backSightText = diffAngleText = string.Empty;
            return false;
        }

        /// <summary>
        /// 表示画面の初期設定。
        /// </summary>
        public override void OnPageCreated()
        {
            base.OnPageCreated();
            MeasurePageList[0].DataList[0].TextTitle = Properties.Resources.CommonAngle_HA;
            MeasurePageList[0].DataList[1].TextTitle = Properties.Resources.CommonCaption_BS;
            MeasurePageList[0].DataList[2].TextTitle = Properties.Resources.CommonAngle_ErrorHA;
        }

        internal override void OnInitViewItems()
        {
            base.OnInitViewItems();

            // PageLengthに追加された情報を削除する
            ListDspData.RemoveAll(page => page.MeasurePageIndex == MeasureDataTool.MeasurePageIndexType.PageDistance);
        }
    }
}
