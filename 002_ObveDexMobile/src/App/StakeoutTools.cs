/*
 * Shared helpers for the stakeout screens: checking a chosen point, finding an unused point name,
 * and judging a measured result against StakeoutPrmIO tolerances. The judgement from
 * GetStakeoutStatus is then mapped to a point icon by GetIconOn, which falls back to GetIconOff
 * when there is no judgement.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち画面で共通に使う処理（杭打ち点の検査、点名の決定、杭打ち状態のアイコン）
    /// </summary>
    public static class StakeoutTools
    {
        /// <summary>
        /// 器械点と同じ位置とみなす水平距離 [m]
        /// </summary>
        private const double SamePositionRange = 0.01;

        /// <summary>
        /// 点名を重複させないために試す最大回数
        /// </summary>
        private const int MaxNameTrial = 10000;

        /// <summary>
        /// 杭打ち点として使えるか検査する。使えない場合はメッセージを表示します。
        /// 座標（2次元）が無い点と、設置済みの器械点と同じ位置の点は使えません。
        /// </summary>
        /// <param name="coord">杭打ち点</param>
        /// <param name="station">現在の器械点（GNSS など未設置の場合は null 可）</param>
        /// <returns>true:杭打ちできる</returns>
        public static bool CheckSelectCoord(SurveyCoordinate coord, Station station)
        {
            if (!ReferencePotionTool.CheckSelectCoord(coord))
            {
                return false;
            }
            // The same-position test runs only for a station that is set up and has 2D instrument
            // coordinates; otherwise only the coordinate check applies.
            if (station != null && station.SetupDone
                && station.InstrumentCoordinate.IsExist2D())
            {
                // The limit is inclusive: a point 0.008 m or exactly 0.01 m from the instrument is
                // refused with a warning.
                if ((double)coord.Coordinate.CalcHorizontalDistance(station.InstrumentCoordinate) <= SamePositionRange)
                {
                    MesBox.ShowWarning(Properties.Resources.StakeoutMessage_SameInstCoord);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 杭打ち点の点名を決める。name が座標の点名として使われていなければそのまま、
        /// 使われていれば末尾の番号を進めて（"SO" は "SO1"、"SO1" は "SO2"）、使われていない点名を返します。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="name">元の点名</param>
        /// <param name="stakeoutType">杭打ちの種類</param>
        /// <returns>点名</returns>
        public static string GetUniquePointName(DataCenter dataCenter, string name, CoordinateControl.StakeoutType stakeoutType)
        {
            string pointName = name ?? string.Empty;
            // Without a database connection, the name is returned unchanged (null becomes an empty
            // string) and no uniqueness check is done.
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return pointName;
            }
            CoordinateControl coordinateControl = new CoordinateControl(dataCenter);
            for (int i = 0; i < MaxNameTrial; i++)
            {
                // An empty candidate is never returned from inside the loop; it is passed to
                // IncrementPointName instead.
                if (!string.IsNullOrEmpty(pointName)
                    && coordinateControl.SearchCoordinateByNameAndType(pointName, DbPointNameControl.DbPointType.Coordinate) == null)
                {
                    return pointName;
                }
                pointName = PointNameUtility.IncrementPointName(pointName, 1);
            }
            // After MaxNameTrial candidates, the last incremented name is returned without being
            // looked up.
            return pointName;
        }

        /// <summary>
        /// 観測済みか（観測データがあり空でない）
        /// </summary>
        /// <param name="rawData">観測データ</param>
        /// <returns>true:観測済み</returns>
        public static bool IsMeasured(BaseRawData rawData)
        {
            return !RawDataTool.IsEmpty(rawData);
        }

        /// <summary>
        /// 杭打ち結果が許容誤差内か判定する。
        /// 水平は北・東の差がそれぞれ水平の許容誤差以内、3次元の設定では高さの差も鉛直の許容誤差以内を許容内とします
        /// （高さの無い点は水平だけで判定します）。
        /// </summary>
        /// <param name="stakeoutInfo">杭打ち情報</param>
        /// <param name="stakeoutPrmIO">杭打ち設定</param>
        /// <returns>true:許容内、false:許容外、null:未観測または判定できない</returns>
        public static bool? GetStakeoutStatus(StakeoutInfo stakeoutInfo, StakeoutPrmIO stakeoutPrmIO)
        {
            // Unmeasured raw data returns null before any coordinate is looked at.
            if (stakeoutInfo == null || stakeoutPrmIO == null || !IsMeasured(stakeoutInfo.RawData))
            {
                return null;
            }
            SurveyCoordinate target = stakeoutInfo.TargetCoordinate;
            SurveyCoordinate measure = stakeoutInfo.MeasureCoordinate;
            if (target == null || measure == null || !target.IsExist2D() || !measure.IsExist2D())
            {
                return null;
            }
            Coordinate diff = stakeoutInfo.CalcDiffCoordinate();
            // Each horizontal axis is tested on its own against ToleranceXY, not the horizontal
            // distance. With 0.020, differences of N 0.015 and E -0.018 pass, while N 0.025 fails.
            if (Math.Abs((double)diff.N) > (double)stakeoutPrmIO.ToleranceXY
                || Math.Abs((double)diff.E) > (double)stakeoutPrmIO.ToleranceXY)
            {
                return false;
            }
            // The height difference is tested only in 3D mode and only when it exists, so a 2D
            // setting or a point without height is judged horizontally.
            if (stakeoutPrmIO.Dimention == Dimention.Dimention_3D && diff.Z.HasValue
                && Math.Abs((double)diff.Z) > (double)stakeoutPrmIO.ToleranceZ)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 杭打ち済みの点のアイコンを取得する
        /// </summary>
        /// <param name="status">許容誤差の判定（true:許容内、false:許容外、null:判定なし）</param>
        /// <returns>許容内は緑、許容外は赤、判定なしは未杭打ちと同じアイコン</returns>
        public static DrawableType GetIconOn(bool? status)
        {
            if (status == null)
            {
                return GetIconOff();
            }
            return status.Value ? DrawableType.PointGreen : DrawableType.PointRed;
        }

        /// <summary>
        /// 未杭打ちの点のアイコンを取得する
        /// </summary>
        /// <returns>アイコン</returns>
        public static DrawableType GetIconOff()
        {
            return DrawableType.PointBlack;
        }
    }
}
