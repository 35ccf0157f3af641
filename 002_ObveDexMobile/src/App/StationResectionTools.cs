/*
 * Support routines for resection station setup. They check a new known point before it is added:
 * the selection limit, the coordinate format and control or benchmark use, and whether the plan
 * position is already in the list. They append the point as a checked entry and compute the
 * instrument position. Every helper counts only entries with Checked set and walks the list in
 * order, so the PointInfo array, the residuals written back and the horizontal angle array stay
 * aligned by position. CalcResection calls CalcModule, which gates on IsCalcMain, sets the
 * angle-range flag and runs CalcMain. CalcMain converts the points, calls
 * StationPosition.CalcResection and copies the residuals back.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Angle = ObveDex.Mobile.Common.Angle;
using Distance = ObveDex.Mobile.Common.Distance;
using AngleDist = ObveDex.Mobile.Common.Calculation.AngleDist;
using BasicCalc2D = ObveDex.Mobile.Common.Calculation.BasicCalc2D;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Resection利用の下請けツール
    /// </summary>
    public class StationResectionTools
    {
        #region [CheckInputData：Resection点の入力データをチェック]

        /// <summary>
        /// 入力データをチェックします
        /// </summary>
        /// <param name="data"></param>
        /// <param name="coord"></param>
        /// <param name="type"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static async Task<bool> CheckInputData(StationResectionPointLogicData data, SurveyCoordinate coord,ResectionType type, List<ResectionArray> list)
        {
            // Checks run in a fixed order and stop at the first failure. Each failing check shows
            // its own warning, so the user sees only one message.
            if (!CheckMaxSelect(type, list))
            {
                return false;
            }

            if (!await CheckViewData(data, coord, Properties.Resources.StationMessage_SelectKnownCoord))
            {
                return false;
            }

            if (!CheckSameCoord(coord, list))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 選択した座標データの入力書式をチェック
        /// </summary>
        /// <param name="data"></param>
        /// <param name="coord"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static async Task<bool> CheckViewData(StationResectionPointLogicData data, SurveyCoordinate coord, string message)
        {
            // After the format check passes, a new StationCoordCheckTool judges the point. Its
            // control/BM flag is copied to data only when that check succeeds.
            if (StationCoordCheckTool.CheckCoordinate(coord, message))
            {
                StationCoordCheckTool tool = new StationCoordCheckTool(false);
                if (await CheckCoordResectionPoint(data.DataCenter, coord, data.Dimention, tool))
                {
                    data.IsUseControlAndBMPoint = tool.IsUseControlAndBMPoint;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resection点の座標登録データをチェック
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        private static async Task<bool> CheckCoordResectionPoint(DataCenter dataCenter, SurveyCoordinate coord, Dimention dimention, StationCoordCheckTool tool)
        {
            // In 3D mode a point without height only produces a warning and is accepted, without
            // the control or benchmark check. In 2D mode, and in 3D mode with a height, the tool's
            // check decides.
            if(dimention == Dimention.Dimention_3D)
            {
                if (coord.Coordinate.Z == Distance.DataEmpty)
                {
                    MesBox.ShowWarning(Properties.Resources.StationMessage_NotHgtData_Go);
                    return true;
                }
                else
                {
                    return await tool.CheckCoordinate_ControlOrBMPoint(dataCenter, coord);
                }
            }
            else
            {
                return await tool.CheckCoordinate_ControlOrBMPoint(dataCenter, coord);
            }
        }

        /// <summary>
        /// 設定しようとする座標が、既に追加されている座標と二重登録しているか判定
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        private static bool CheckSameCoord(SurveyCoordinate coord, List<ResectionArray> list)
        {
            // A null list has no duplicates. The comparison is 2D and includes unchecked entries,
            // so a point with the same N and E but a different Z is rejected.
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ResectionArray resAry = list[i];
                    if (!RoundCalc.Equals2D(coord.Coordinate, resAry.Coord.Coordinate))
                    {
                        continue;
                    }
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_AlreadySamePoint);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 選択可能最大数に達しているかチェック
        /// </summary>
        /// <returns></returns>
        private static bool CheckMaxSelect(ResectionType type, List<ResectionArray> list)
        {
            // Resection allows 10 checked points and X allows 3. Any other type keeps a limit of
            // 0, so the count test always rejects it.
            int maxSelectCount = 0;
            switch (type)
            {
                case ResectionType.Resection:
                    maxSelectCount = 10;
                    break;

                case ResectionType.X:
                    maxSelectCount = 3;
                    break;
            }

            // Only checked entries count toward the limit. For example, 3 checked entries under X
            // reach the limit and stop a fourth.
            if (GetResectionCount(list) >= maxSelectCount)
            {
                // 最大数になっている場合
                MesBox.ShowWarning(Properties.Resources.StationMessage_NoMoreSelectCoord);
                return false;
            }

            return true;
        }
        #endregion

        #region [AddData：Resection点の設定]

        /// <summary>
        /// 登録データに追加
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        internal static bool AddData(TSRawData tsRawData, SurveyCoordinate coordResection, ref List<ResectionArray> list)
        {
            // Copies the ID, name, coordinate and raw data into a new entry that starts checked. A
            // null list is replaced through ref, so the caller receives the new list.
            if (tsRawData != null && coordResection != null)
            {
                ResectionArray resSet = new ResectionArray();
                resSet.Coord.CoordID = coordResection.CoordID;
                resSet.Coord.PointName = coordResection.PointName;
                resSet.Coord.Coordinate = coordResection.Coordinate;
                resSet.Checked = true;
                resSet.TSRawData.Copy(tsRawData);
                // 新しいResectionを追加
                if (list == null)
                {
                    list = new List<ResectionArray>();
                }
                list.Add(resSet);
                return true;
            }
            return false;
        }
        #endregion

        #region [CalcResection ： Resectionの計算計算メイン]

        /// <summary>
        /// Resectionの計算を行う
        /// </summary>
        /// <returns></returns>
        internal static bool CalcResection(StationResectionPointLogicData data, bool mode)
        {
            if (data != null)
            {
                ResectionResult resRes = null;
                SurveyCoordinate coordInst = new SurveyCoordinate();
                bool overRange = false;
                // The instrument height is passed as 0. The allowed horizontal angle range comes
                // from the setup parameters.
                var res = CalcModule(mode, data.ResectionArray, 0,data.Prm.HAMin , data.Prm.HAMax, data.Dimention, ref resRes, ref coordInst, ref overRange);


                if (res)
                {
                    data.ResectionResult = resRes;
                    data.CoordInst = coordInst;
                    // Height data is cleared whether the calculation succeeds or fails.
                    data.InstrumnetHeightData.Clear();

                }
                else
                {
                    // On failure the result is reset to an empty result, and the coordinate to one
                    // whose N, E and Z are all empty.
                    data.ResectionResult = new ResectionResult();
                    data.CoordInst = new SurveyCoordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
                    data.InstrumnetHeightData.Clear();
                }
                // The flag is written even on failure. It stays false when IsCalcMain rejects the
                // list, because CalcModule then leaves overRange untouched.
                data.DataCenter.CurrentStation.OverRange = overRange;
                return res;

            }
            return false;
        }

        /// <summary>
        /// Resectionの計算を行うモジュールの修正版
        /// </summary>
        /// <returns></returns>
        internal static bool CalcModule(bool mode, List<ResectionArray> list, Distance heightInstrument, Angle haMin, Angle haMax, Dimention dimention, ref ResectionResult data, ref SurveyCoordinate coord, ref bool overRange)
        {
            if (null != list && IsCalcMain(list))
            {
                // 設置角の整合チェック
                bool inRange = CheckDelataAngle(list, JobType.TSForm2006, haMin, haMax);
                overRange = !inRange;

                data = CalcMain(mode, list, heightInstrument, dimention);
                if (null != data)
                {
                    coord = new SurveyCoordinate(data.tsPos);
                    return true;
                }
                else
                {
                    // When IsCalcMain fails, this branch is skipped and coord keeps whatever the
                    // caller passed.
                    coord.Empty();
                }
            }

            return false;
        }

        /// <summary>
        /// Resection計算の前に実行可能であるかMainの計算が行えるかどうかチェック
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool IsCalcMain(List<ResectionArray> list)
        {
            // Rules for the number of checked entries: fewer than 2 fails. Exactly 2 passes only
            // when both have a slope distance. 11 or more fails, and 3 to 10 passes. For example,
            // 2 checked entries where the second has no slope distance fail.
            if (null != list)
            {
                int selectCount = GetResectionCount(list);
                if (selectCount < 2)
                {
                    return false;
                }
                if (2 == selectCount && Distance.DataEmpty != GetResectionSD(list, 0) && Distance.DataEmpty != GetResectionSD(list, 1))
                {
                    return true;
                }
                // 選択数は10以下である
                if (selectCount >= 11)
                {
                    return false;
                }
                if (selectCount >= 3)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 方向角の整合チェック
        /// </summary>
        /// <returns></returns>
        private static bool CheckDelataAngle(List<ResectionArray> list, JobType jobType, Angle haMin, Angle haMax)
        {
            Angle[] ha = new Angle[0];
            // Passes when there are at least two checked angles and, for TSForm2006, when some
            // pair of angles differs by an amount inside [haMin, haMax]. CalcModule always passes
            // TSForm2006, so the pair check always applies there.
            if (GetHorizontalList(list, ref ha) && !((jobType == JobType.TSForm2006) && !CheckDelataAngle(ha, haMin, haMax)))
            {
                // HAの整合チェックは、既知点状態にチェックが入っているものを列挙する
                return true;
            }
            return false;
        }

        /// <summary>
        /// リセクションの後視の整合性チェックを行います
        /// </summary>
        private static bool CheckDelataAngle(Angle[] input, Angle haMin, Angle haMax)
        {
            // 組み合わせ計算を用いて全ての組を網羅する
            Angle deltaAngle;
            int count = input.Length;

            // The loops compare input[i] with every later input[j + 1], so each unordered pair is
            // tested once. The first pair in range returns true. For example, 10°, 100° and 350°
            // give differences of 90°, 20° and 110°.
            for (int i = 0; i < (count - 1); i++)
            {
                for (int j = i; j < (count - 1); j++)
                {
                    deltaAngle = CalcDeltaAngle(input[i], input[j + 1]);
                    // 方向角の整合性をチェックする
                    if (haMin <= deltaAngle && deltaAngle <= haMax)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 角度２のほうが大きいことを前提として２点間の角度差を求める(0～π)
        /// </summary>
        private static Angle CalcDeltaAngle(Angle ang1, Angle ang2)
        {
            // If either angle is empty, the result is DataEmpty, and that value is then compared
            // against the range like any other.
            if (ang1 == Angle.DataEmpty || ang2 == Angle.DataEmpty)
            {
                return Angle.DataEmpty;
            }
            Angle angle = ang2 - ang1;
            angle = angle.Normalization();
            // Differences above π are folded, so the result is the smaller angle between the two
            // directions. For example, 10° and 350° give 340°, which becomes 20°.
            if (Math.PI < angle)
            {
                angle = Math.PI * 2 - angle;
            }
            return angle;
        }

        /// <summary>
        /// Resection計算のメイン
        /// </summary>
        /// <returns></returns>
        public static ResectionResult CalcMain(bool mode, List<ResectionArray> list, Distance heightInstrument, Dimention dimention)
        {
            try
            {
                // ptInfo is null only when no entry is checked. In that case null is returned
                // without a message.
                PointInfo[] ptInfo = ComvertToPointInfo(list, dimention);
                if (ptInfo != null)
                {
                    ResectionResult resRes = StationPosition.CalcResection(ptInfo, heightInstrument);
                    // After the calculation, each point's resectionRegidual is copied back onto
                    // the checked entries in the same order.
                    SetResectionRegidual(ptInfo, ref list);
                    return resRes;
                }
            }
            catch (BaseException be)
            {
                // A BaseException message is shown only when mode is true. Other exceptions are
                // always shown. Both paths fall through and return null.
                if (mode)
                {
                    MesBox.ShowWarning(be.Message);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }

            return null;
        }

        /// <summary>
        /// リスト用の構造体配列をPointInfo型配列に変換する
        /// </summary>
        /// <returns></returns>
        private static PointInfo[] ComvertToPointInfo(List<ResectionArray> list, Dimention dimention)
        {
            if (list != null)
            {
                int selectCount = GetResectionCount(list);
                if (selectCount > 0)
                {
                    // 変換
                    PointInfo[] ptInfo = new PointInfo[selectCount];
                    int i = 0;
                    foreach (ResectionArray resAry in list)
                    {
                        // The i < selectCount guard keeps writes inside the array sized from the
                        // checked count.
                        if (resAry.Checked && 0 <= i && i < selectCount)
                        {
                            ptInfo[i] = new PointInfo();
                            // In 2D mode the height is replaced with 0, so point heights do not
                            // affect the calculation.
                            ptInfo[i].coordinate = (dimention == Dimention.Dimention_3D) ? resAry.Coord.Coordinate : new Coordinate(resAry.Coord.Coordinate.N, resAry.Coord.Coordinate.E, 0);
                            ptInfo[i].rawDataInfo.ha = resAry.TSRawData.HorizontalAngle;
                            ptInfo[i].rawDataInfo.sd = resAry.TSRawData.SlopeDistance;
                            ptInfo[i].rawDataInfo.va = resAry.TSRawData.VerticalAngle;
                            ptInfo[i].rawDataInfo.th = resAry.TSRawData.TargetHeight;
                            ptInfo[i].resectionRegidual = null;
                            i++;
                        }
                    }

                    return ptInfo;
                }
            }
            return null;
        }


        /// <summary>
        /// 計算結果を元に、残差を設定する。
        /// </summary>
        /// <param name="ptInfo"></param>
        /// <returns></returns>
        private static bool SetResectionRegidual(PointInfo[] ptInfo, ref List<ResectionArray> list)
        {
            if (ptInfo != null && list != null)
            {
                int i = 0;
                foreach (ResectionArray resAry in list)
                {
                    if (resAry.Checked)
                    {
                        // If there are more checked entries than points, the method returns false,
                        // and the entries before that point keep their new residuals.
                        if (0 <= i && i < ptInfo.Length)
                        {
                            resAry.ResectionResidual = ptInfo[i].resectionRegidual;
                            i++;
                        }
                        else
                        {
                            // 不正な動作
                            return false;
                        }
                    }
                    else
                    {
                        // Unchecked entries get empty residual values, so they do not keep
                        // residuals from an earlier calculation.
                        resAry.ResectionResidual.haGap = (double)Angle.DataEmpty;
                        resAry.ResectionResidual.hdGap = (double)Distance.DataEmpty;
                        resAry.ResectionResidual.vdgap = (double)Distance.DataEmpty;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// チェックボックスを付けた方向角リストを作成する。
        /// </summary>
        /// <param name="angArr"></param>
        /// <returns></returns>
        private static bool GetHorizontalList(List<ResectionArray> list, ref Angle[] angArr)
        {
            int selectCount = GetResectionCount(list);
            // With fewer than two checked entries the method returns false and leaves the caller's
            // array unchanged.
            if (selectCount > 1)
            {
                // 作成
                angArr = new Angle[selectCount];
                int i = 0;
                foreach (ResectionArray tag in list)
                {
                    if (tag.Checked)
                    {
                        angArr[i] = tag.TSRawData.HorizontalAngle;
                        i++;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// チェックボックスをつけた点の斜距離を返す。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private static Distance GetResectionSD(List<ResectionArray> list, int index)
        {
            // The index counts only checked entries. For example, index 1 is the second checked
            // entry, whatever unchecked entries lie between. An index that is out of range returns
            // DataEmpty.
            if (list != null)
            {
                int i = 0;

                foreach (ResectionArray resAry in list)
                {
                    if (resAry.Checked)
                    {
                        if (index == i)
                        {
                            return resAry.TSRawData.SlopeDistance;
                        }
                        i++;
                    }
                }
            }
            return Distance.DataEmpty;
        }

        /// <summary>
        /// チェックボックスがついた数を返す。
        /// </summary>
        /// <returns></returns>
        private static int GetResectionCount(List<ResectionArray> list)
        {
            // A null list counts as zero checked entries.
            int retCount = 0;
            if (list != null)
            {
                foreach (ResectionArray resAry in list)
                {
                    if (resAry.Checked)
                    {
                        retCount++;
                    }
                }
            }
            return retCount;
        }

        #endregion

    }
}
