/*
 * Drives the stakeout result save screen. Initialize computes the measured stakeout point through
 * a StakeoutMsrRecordCoordTool and fills the point name and coordinate controls. DoWork later
 * turns the edited name, code and note into the final coordinate and records it. Initialize must
 * run first, because DoWork reads the tool it creates. With a station set up, the result is logged
 * and written to the database and the stack; without one, only the log and the coordinate snap
 * tables are written.
 */
using ObveDex.Mobile.Common;
using System.Threading.Tasks;
using static ObveDex.Mobile.Common.CoordinateControl;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「結果保存」　の状態を管理するクラス
    /// </summary>
    public class StakeoutSaveCoordView : BaseCoordInputView
    {
        public StakeoutSaveCoordView(DataCenter dataCenter)
            : base(dataCenter)
        {
            // [測量] - [杭打ち] - 結果
            this.ViewTitle = Properties.Resources.StakeoutResult_Title;

            this.LayoutType = Common.LayoutType.Normal;
        }

        /// <summary>
        /// 杭打ち結果の座標計算と記録を行うツール
        /// </summary>
        private StakeoutMsrRecordCoordTool StakeoutMsrRecord
        {
            get;
            set;
        }

        /// <summary>
        /// 杭打ちデータより、杭打ち結果の画面に表示する座標を
        /// 設定する。
        /// </summary>
        /// <param name="stakeoutInfo"></param>
        /// <returns></returns>
        public bool Initialize(StakeoutInfo stakeoutInfo)
        {
            if (stakeoutInfo != null)
            {
                // Stakeout結果コントロールを作成する。
                this.StakeoutMsrRecord = new StakeoutMsrRecordCoordTool(this.DataCenter);
                this.StakeoutMsrRecord.CalcCoordinate(stakeoutInfo);

                // The point name field gets a stack drop-down with its own stack path, and it
                // defaults to the name of the target point being staked.
                ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewPointName.StackPath = StackTool.GetStackPath(this.DataCenter, "Stakeout\\PointNameStack");
                ViewPointName.Item = stakeoutInfo.TargetCoordinate.PointName;

                this.SetCoordinateControls(this.StakeoutMsrRecord.Coord, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 画面で入力されたデータをスタックに書き込んで、ログにも記録する。
        /// </summary>
        /// <param name="allData"></param>
        /// <returns></returns>
        public async Task<bool> DoWork(StakeoutAllLogic allData)
        {
            // Building the final coordinate also writes the entered name and code into the tool's
            // raw data, so the log and database calls below see the user's values.
            SurveyCoordinate coord = this.StakeoutMsrRecord.GetCoordinate(ViewPointName.Item, ViewPointCode.Item, ViewNote.Item);

            if (this.CheckInputCoordData(coord.Coordinate))
            {
                if (ReferencePotionRecordTool.CheckStationSetup(this.DataCenter))
                {
                    // ソフトウェア制限のデフォルトは100点
                    if (AppPackageTool.CheckPackage(AppPackage.Limited))
                    {
                        // With the limited package, the station-setup path refuses a new point
                        // once the coordinate list already holds 100 or more entries. For example,
                        // 99 entries still allow saving and 100 do not. The log-only branch has no
                        // such cap.
                        var coords = this.DataCenter.CoordinateControlList.ListSS;
                        if (coords != null && coords.Count >= 100)
                        {
                            MesBox.ShowWarning(Properties.Resources.BasicMeasureMessage_NoMoreAddPoint);
                            return false;
                        }
                    }

                    // When the same-name check fails, or the database insert below fails, DoWork
                    // falls through and returns false without writing the stack.
                    if (await ReferencePotionRecordTool.CheckSameName(this.DataCenter, coord))
                    {
                        // Stakeoutログ出力
                        this.StakeoutMsrRecord.LogWrite(coord.PointName, allData, false);

                        // 杭打ち結果をDBに保存
                        if (this.StakeoutMsrRecord.AddToDB(coord))
                        {
                            //スタックへ計算結果座標を書き込む
                            this.WriteStack();

                            MesBox.ShowRecordMessage(null);

                            // The saved name is remembered as the next default only after the
                            // database save has succeeded.
                            SetDefaultPointName(ref allData, coord.PointName);
                            return true;
                        }
                    }
                }
                else
                {
                    // The warning is awaited, so logging and the snap-table write start only after
                    // it completes. This branch skips the same-name check and AddToDB, and still
                    // returns true.
                    await MesBox.ShowWarningAsync(Properties.Resources.CommonMessage_SaveLogOnly);

                    // Stakeoutログ出力
                    this.StakeoutMsrRecord.LogWrite(coord.PointName, allData, true);

                    //Stakeout座標情報テーブルDBに追加
                    StakeoutMsrRecordCoordTool.SOInfoAddToDB(DataCenter, StakeoutMsrRecord.StakeoutInfo.StakeoutType, coord.CoordID, coord.Coordinate, StakeoutMsrRecord.StakeoutInfo.RawData);

                    MesBox.ShowRecordLogMessage();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 現在の杭打ち点名を記憶しておき、
        /// 次回、杭打ち点名のデフォルト値として使用する。
        /// </summary>
        /// <param name="allData"></param>
        /// <param name="pointName"></param>
        private static void SetDefaultPointName(ref StakeoutAllLogic allData, string pointName)
        {
            // Only the angle-distance and offset logic objects receive the default point name. The
            // other three modes are left unchanged, and a null entry is skipped.
            if (allData.StakeoutAngleDistanceLogic != null)
            {
                allData.StakeoutAngleDistanceLogic.DefaultPointName = pointName;
            }
            if (allData.StakeoutOffsetLogic != null)
            {
                allData.StakeoutOffsetLogic.DefaultPointName = pointName;
            }
        }
    }
}
