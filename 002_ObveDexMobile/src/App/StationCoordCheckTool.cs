/*
 * Validates a surveyed coordinate before it is used as a station point, and decides whether it
 * counts as a control or BM point. CheckCoordinate is a standalone static guard that warns and
 * returns false on a missing point, an empty name or missing 2D values.
 * CheckCoordinate_ControlOrBMPoint first runs CheckControlOrBMPointMain, which may ask the user to
 * confirm in Control jobs. Only when that passes does it call GetIsUseControlAndBMPoint, which
 * records the outcome in the public IsUseControlAndBMPoint field.
 */
using ObveDex.Mobile.Common;
using System.Threading.Tasks;
using System.Windows;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    class StationCoordCheckTool
    {
        /// <summary>
        /// Tri-state result stored in IsUseControlAndBMPoint; Reset is the zero value, so a new
        /// instance holds Reset until a check writes True or False.
        /// </summary>
        public enum ControlAndBMPointType
        {
            Reset = 0,
            False = 1,
            True = 2,
        }
        public ControlAndBMPointType IsUseControlAndBMPoint;

        public StationCoordCheckTool(bool stationCoordType)
        {
            StationCoordType = stationCoordType;
            StationCoordType = true;
        }

        /// <summary>
        /// 基地局が既知点の場合はTrue。
        /// </summary>
        private bool StationCoordType { get; set; }

        /// <summary>
        /// 座標チェック
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        public static bool CheckCoordinate(SurveyCoordinate coord, string message)
        {
            // A null coordinate and an empty point name both show the caller's message, while
            // missing 2D values show a fixed resource message; the first failing test decides
            // which warning appears.
            if (coord == null)
            {
                MesBox.ShowWarning(message);
                return false;
            }
            else if (coord.PointName == string.Empty)
            {
                // 点名が指定されていないので入力してください
                MesBox.ShowWarning(message);
                return false;
            }
            // 座標値が設定されているかを確認する。
            else if (!coord.IsExist2D())
            {
                // 座標値がありません
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCoordData);
                return false;
            }
            return true;
        }

        #region 制御点、BM点チェック処理

        /// <summary>
        /// 基準点、TP点が制御点、BM点であるかを確認する。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="coord"></param>
        /// <returns></returns>
        public async Task<bool> CheckCoordinate_ControlOrBMPoint(DataCenter dataCenter, SurveyCoordinate coord)
        {
            // Null inputs return false without prompting, and the confirmation step must pass
            // before the flag is written, so a declined question leaves IsUseControlAndBMPoint
            // untouched.
            if (dataCenter != null && coord != null)
            {
                if (await CheckControlOrBMPointMain(dataCenter, coord, StationCoordType))
                {
                    return GetIsUseControlAndBMPoint(dataCenter, coord, StationCoordType, ref IsUseControlAndBMPoint);
                }
            }
            return false;
        }

        private static async Task<bool> CheckControlOrBMPointMain(DataCenter dataCenter, SurveyCoordinate coord, bool stationCoordType)
        {
            // Only Control jobs can prompt; every other job type falls through to true, and a
            // declined question is the sole path that returns false.
            if (dataCenter.JobInfo.JobType == JobType.Control)
            {
                // 制御点、BM点の場合は処理の必要なし
                if (IsControlOrBMPoint(coord.Type))
                {
                    return true;
                }
                else if (stationCoordType)
                {
                    // 選択した点を基準点として設置すると設置座標の取扱いができません。よろしいでしょうか？
                    var ret = await MesBox.ShowQuestionAsync(Properties.Resources.StationMessage_NotPossible_FormCtrlMsr);
                    if (!ret)
                    {
                        return false;
                    }
                }
            }
            // 制御点、BM点チェック処理は行わない
            return true;
        }

        private static bool GetIsUseControlAndBMPoint(DataCenter dataCenter, SurveyCoordinate coord, bool stationCoordType, ref ControlAndBMPointType isUseControlAndBMPoint)
        {
            if (dataCenter != null && coord != null)
            {
                // In Control jobs a non-control point sets False only when StationCoordType is
                // set, otherwise the flag keeps its earlier value; outside Control jobs the flag
                // always mirrors the point type, and every non-null path returns true.
                if (dataCenter.JobInfo.JobType == JobType.Control)
                {
                    if (IsControlOrBMPoint(coord.Type))
                    {
                        isUseControlAndBMPoint = ControlAndBMPointType.True;
                        return true;
                    }
                    else
                    {
                        if (stationCoordType)
                        {
                            isUseControlAndBMPoint = ControlAndBMPointType.False;
                            return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (IsControlOrBMPoint(coord.Type))
                    {
                        isUseControlAndBMPoint = ControlAndBMPointType.True;
                    }
                    else
                    {
                        isUseControlAndBMPoint = ControlAndBMPointType.False;
                    }
                    return true;
                }
            }
            return false;
        }

        private static bool IsControlOrBMPoint(int type)
        {
            // True when either of the two lowest bits is set: type 1, 2 or 3 gives true, type 0 or
            // 4 gives false.
            if ((type & 1) > 0 || (type & 2) > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
