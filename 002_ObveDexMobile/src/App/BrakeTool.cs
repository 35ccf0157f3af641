/*
 * Validates and stores brakes on the horizontal alignment selected in DataCenter, and derives the
 * point names shown on either side of each brake. The before-name is found by renumbering the
 * brake's cumulative distance using only the brakes strictly before it. The after-name comes
 * straight from the brake's stored station number and added distance. CheckInputData must run
 * before Record: it leaves the validated brake in the Brake property, and Record then writes it as
 * new or updated and reloads DataCenter.BrakeList. DeleteData asks for confirmation, deletes the
 * brake and reloads the same list.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ブレーキ（測点の切れ目）の入力
    /// ブレーキの累加距離で、ブレーキ前の測点名（手前のブレーキから数えたもの）をブレーキ後の測点名に付け替えます。
    /// </summary>
    public class BrakeTool
    {
        #region 定数定義

        /// <summary>
        /// 同じ累加距離とみなす誤差
        /// </summary>
        private const double Tolerance = 1e-6;

        #endregion

        public BrakeTool(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
        }

        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// CheckInputData で確認したブレーキ（Record で格納する）
        /// </summary>
        private DbBrake Brake { get; set; }

        #region 公開メソッド

        /// <summary>
        /// ブレーキの表示データ：累加距離、ブレーキ前と後の測点名、前後の食い違い（後 − 前）
        /// </summary>
        public static void InitializeData(DataCenter dataCenter, DbBrake brake, ref Distance cumulative, ref string pointNameBefore,
                                          ref string pointNameAfter, ref Distance diffCumulative)
        {
            // Returns with the ref arguments unchanged, so callers keep whatever values they
            // passed in.
            if (dataCenter == null || dataCenter.Horizontal == null || brake == null)
            {
                return;
            }
            cumulative = brake.CumulativeDist;
            pointNameBefore = GetPointNameBefore(dataCenter, brake, brake.CumulativeDist);
            pointNameAfter = ToPointName(dataCenter, brake.AfterStationNO, brake.AfterAddDist);
            // The difference is taken between the parsed point names, not between cumulative
            // distances. It therefore shows how far the after-name jumps ahead (positive) or back
            // (negative) from the before-name.
            diffCumulative = GetDiffCumulative(dataCenter, pointNameBefore, pointNameAfter);
        }

        /// <summary>
        /// 累加距離のブレーキ前の測点名（editBrake と、その累加距離以後のブレーキを除いて数える）
        /// </summary>
        public static string GetPointNameBefore(DataCenter dataCenter, DbBrake editBrake, Distance cumulative)
        {
            if (dataCenter == null || dataCenter.Horizontal == null || !cumulative.HasValue)
            {
                return string.Empty;
            }
            // Starts empty so that, when the query returns null, the numbering uses no brakes at
            // all.
            List<DbBrake> brakes = new List<DbBrake>();
            List<DbBrake> all = DbBrake.GetBrakeListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID);
            if (all != null)
            {
                // Skips the brake being edited and any brake at, after, or within Tolerance of
                // cumulative. For example, with brakes at 100 and 250 and cumulative 250, only the
                // brake at 100 is kept, so the name is counted from it.
                brakes = all.FindAll(b => (editBrake == null || b.BrakeID != editBrake.BrakeID) &&
                                          (double)b.CumulativeDist < (double)cumulative - Tolerance);
            }
            // The alignment and the filtered brakes go to NumberPoint; its StationNO and AddDist
            // after CalcStationNo are then formatted into the point name.
            NumberPoint numberPoint = new NumberPoint(dataCenter.Horizontal, brakes);
            numberPoint.CalcStationNo(cumulative);
            return ToPointName(dataCenter, numberPoint.StationNO, numberPoint.AddDist);
        }

        /// <summary>
        /// ブレーキ前後の測点名の距離の差（後 − 前）。点名が読めないときは DataEmpty です。
        /// </summary>
        public static Distance GetDiffCumulative(DataCenter dataCenter, string pointNameBefore, string pointNameAfter)
        {
            // Both names are parsed through RoadPointName, so an empty or unreadable name on
            // either side yields DataEmpty rather than a partial result.
            Distance before = ParseChainage(dataCenter, pointNameBefore);
            Distance after = ParseChainage(dataCenter, pointNameAfter);
            if (!before.HasValue || !after.HasValue)
            {
                return Distance.DataEmpty;
            }
            return after - before;
        }

        /// <summary>
        /// 入力を確認してブレーキを作ります（editBrake があればそれを書き換える）。
        /// </summary>
        public bool CheckInputData(DbBrake editBrake, Distance cumulative, string pointNameBefore, string pointNameAfter)
        {
            // Cleared first so that a failed check never leaves an earlier brake for Record to
            // store.
            Brake = null;
            if (DataCenter == null || DataCenter.Horizontal == null)
            {
                return false;
            }
            DbHorizontal horizontal = DataCenter.Horizontal;
            if (!cumulative.HasValue)
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_InputCumulative);
                return false;
            }
            // A missing start counts as 0 and a missing length as 0, which leaves no valid
            // distance beyond the start.
            double start = horizontal.CumulativeDist.HasValue ? (double)horizontal.CumulativeDist : 0.0;
            double end = start + (horizontal.Length.HasValue ? (double)horizontal.Length : 0.0);
            // The range is open at the start and closed at the end. With start 0 and length 500: 0
            // is rejected, 500 is accepted and 500.1 is rejected. A brake exactly at the
            // alignment's start is never allowed.
            if ((double)cumulative <= start + Tolerance || (double)cumulative > end + Tolerance)
            {
                MesBox.ShowError(Properties.Resources.CommonMessage_CumulativeOverRange);
                return false;
            }
            RoadPointName before = new RoadPointName(DataCenter);
            // An empty result from ToString(name) means the text could not be read as a point
            // name. On success the instance keeps the parsed StationNO and AddDist used below.
            if (string.IsNullOrEmpty(pointNameBefore) || string.IsNullOrEmpty(before.ToString(pointNameBefore)))
            {
                MesBox.ShowError(Properties.Resources.RoadManagerBrakeMessage_CannotCreateBrakePoint);
                return false;
            }
            RoadPointName after = new RoadPointName(DataCenter);
            if (string.IsNullOrEmpty(pointNameAfter) || string.IsNullOrEmpty(after.ToString(pointNameAfter)))
            {
                MesBox.ShowError(Properties.Resources.RoadManagerBrakeMessage_InputBrakeAfterPoint);
                return false;
            }
            List<DbBrake> all = DbBrake.GetBrakeListFromDB(DataCenter.DBConnection, horizontal.HorizontalID);
            // Another brake within Tolerance of the same distance counts as a duplicate. The
            // edited brake itself is skipped, so saving it in place passes.
            if (all != null && all.Exists(b => (editBrake == null || b.BrakeID != editBrake.BrakeID) &&
                                               System.Math.Abs((double)b.CumulativeDist - (double)cumulative) < Tolerance))
            {
                MesBox.ShowError(Properties.Resources.CommonMessage_CumulativeSamePoint);
                return false;
            }

            // When editing, the passed object is changed directly, so the caller's instance is
            // modified even if Record is never called.
            DbBrake brake = editBrake ?? new DbBrake();
            brake.HorizontalID = horizontal.HorizontalID;
            brake.CumulativeDist = cumulative;
            brake.BeforStationNO = before.StationNO;
            brake.BeforAddDist = before.AddDist;
            brake.AfterStationNO = after.StationNO;
            brake.AfterAddDist = after.AddDist;
            Brake = brake;
            return true;
        }

        /// <summary>
        /// 確認したブレーキを格納し、DataCenter のブレーキを読み直します。
        /// </summary>
        public bool Record()
        {
            if (Brake == null)
            {
                return false;
            }
            // A BrakeID of 0 marks a brake that was never stored; this is how a new DbBrake from
            // CheckInputData is told apart from an edited one.
            if (Brake.BrakeID == 0)
            {
                Brake.AddToDB(DataCenter.DBConnection);
            }
            else
            {
                Brake.UpdateToDB(DataCenter.DBConnection);
            }
            // Reloads from the database rather than patching the list. A null result becomes an
            // empty list, so BrakeList is not left null here.
            DataCenter.BrakeList = DbBrake.GetBrakeListFromDB(DataCenter.DBConnection, DataCenter.Horizontal.HorizontalID) ?? new List<DbBrake>();
            return true;
        }

        /// <summary>
        /// ブレーキを確認のうえ削除し、ブレーキの一覧を読み直します。
        /// </summary>
        /// <returns>true:削除した</returns>
        public static async System.Threading.Tasks.Task<bool> DeleteData(DataCenter dataCenter, DbBrake brake)
        {
            // The null checks run before the question, so no dialog appears for missing input; a
            // declined question also returns false.
            if (dataCenter == null || brake == null ||
                !await MesBox.ShowQuestionAsync(Properties.Resources.CommonMessage_DeleteConfirm))
            {
                return false;
            }
            // When the delete fails, the list is not reloaded.
            if (!DbBrake.DeleteFromDB(dataCenter.DBConnection, brake.BrakeID))
            {
                return false;
            }
            dataCenter.BrakeList = DbBrake.GetBrakeListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID) ?? new List<DbBrake>();
            return true;
        }

        #endregion

        #region 内部処理

        private static string ToPointName(DataCenter dataCenter, int stationNO, Distance addDist)
        {
            // Without prefix info, the name is formatted with an empty prefix.
            string prefix = (dataCenter.PointPrefixInfo != null) ? dataCenter.PointPrefixInfo.PrefixNO : string.Empty;
            return RoadPointName.ToString(stationNO, addDist, dataCenter.Horizontal.IntervalMain, prefix, dataCenter.PointDspStyle);
        }

        /// <summary>
        /// 測点名の距離（測点番号 × 測点間隔 + 追加距離）
        /// </summary>
        private static Distance ParseChainage(DataCenter dataCenter, string pointName)
        {
            if (dataCenter == null || string.IsNullOrEmpty(pointName))
            {
                return Distance.DataEmpty;
            }
            RoadPointName roadPointName = new RoadPointName(dataCenter);
            if (string.IsNullOrEmpty(roadPointName.ToString(pointName)))
            {
                return Distance.DataEmpty;
            }
            // After a successful parse this holds the distance the name stands for. For example,
            // with a main interval of 20, station 12 plus 5.0 gives 12 × 20 + 5 = 245.0.
            return roadPointName.CumulativeDist;
        }

        #endregion
    }
}
