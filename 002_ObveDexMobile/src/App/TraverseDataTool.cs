/*
 * Works on one total-station traverse session. It files face-1 and face-2 readings into per-point
 * item lists and matches a new horizontal reading to the point it most likely sighted. It also
 * decides whether a round or face is complete, runs tolerance difference checks, derives each
 * round's start angle, and clears and restores stored readings. Public methods mostly unpack a
 * TraverseData (current round, conformance parameters, SvyData lists) and pass the pieces to
 * private Main variants. Point 0 of PointDataList is the reference for angle offsets.
 * PointBackList is searched by TkSurveyType through GetBkKubunIndex, and in ReMsrTsuikai mode that
 * entry takes point 0's place.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Has no fields and only static members, so all state lives in the TraverseData and lists
    /// passed in, and methods taking ref lists change them in place. Round numbers such as
    /// CurrentTraverseNum and TsuikaiNumber are 1-based, and the matching PointItemList index is
    /// the round minus one, so round 2 reads item 1.
    /// </summary>
    public class TraverseDataTool
    {

        #region メソッド        

        /// <summary>
        /// トラバースデータ格納
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <returns>結果データリスト</returns>
        public static TraversePointData GetTraversePointData(TraverseData traverseData)
        {
            // SvyData.PointIndex can sit one past the last point while the next point is awaited,
            // so it is first resolved to a usable position, which Util.Find is then given.
            int index = GetTraversePointDataIndex(traverseData.SvyData.PointIndex, traverseData.SvyData.PointDataList);
            return Util.Find(traverseData.SvyData.PointDataList, index);
        }

        /// <summary>
        /// トラバースポイントデータ位置取得
        /// </summary>
        /// <param name="pointIndex">トラバースポイント位置</param>
        /// <param name="pointDataList">トラバースポイントデータリスト</param>
        /// <returns>トラバースポイントデータ位置</returns>
        private static int GetTraversePointDataIndex(int pointIndex, List<TraversePointData> pointDataList)
        {
            if (pointDataList != null)
            {
                // An index equal to Count is treated as past the end and replaced by the last
                // point; any other value passes through unchanged. Example: with three points, 3
                // becomes 2 and 1 stays 1. An empty list with index 0 also takes this branch and
                // yields -1.
                return (pointIndex != pointDataList.Count) ? pointIndex : pointIndex - 1;
            }

            // A null list yields -1, the same value an empty list gives for index 0.
            return -1;
        }

        /// <summary>
        /// TS計測データ格納
        /// </summary>
        /// <param name="traverseTSRawData">TS計測データ</param>
        /// <param name="traverseNumH">トラバース計測回数_平均回数</param>
        /// <param name="recKind">トラバースポイントデータの出自</param>
        /// <param name="pointIndex">トラバースポイント位置</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        public static void SetRawData(TsuikaiTSRawData traverseTSRawData, int traverseNumH, TraversePointData.Record_Kind recKind, int pointIndex, ref List<TraversePointData> pointDataList)
        {
            // An index at or beyond the end means this reading starts a new point, so a blank
            // point with empty item slots is appended before the reading is stored.
            if (pointIndex >= pointDataList.Count)
            {
                TraversePointData svyPnt = new TraversePointData();
                // One item slot per averaging round; a TraverseNumH of 0 still gets one slot so
                // that item 0 always exists. Example: traverseNumH 3 creates items 0, 1 and 2.
                int itemCount = (traverseNumH == 0) ? 1 : traverseNumH;
                for (int i = 0; i < itemCount; i++)
                {
                    TraversePointItemData item = new TraversePointItemData();
                    svyPnt.PointItemList.Add(item);
                }
                //例えば交点付近などのトラバース計測途中でコース変更した時に適合条件のTKSurveyTypeが無くなって、
                //計測途中の制御局位置に戻されることがあるので、pointIndexを補正する。

                if (pointIndex != pointDataList.Count)
                {
                    // Example: with two points and pointIndex 4, the index becomes 2, the position
                    // the new point takes when it is added next. Only the local copy changes; the
                    // caller's index keeps its value.
                    pointIndex = pointDataList.Count;
                }
                pointDataList.Add(svyPnt);
            }

            // Finds the point now at pointIndex, whether it was just appended or already held
            // earlier readings.
            TraversePointData svyPoint = Util.Find(pointDataList, pointIndex);
            if (svyPoint != null)
            {
                // TsuikaiNumber is 1-based, so a round-1 reading fills item 0.
                int itemIndex = traverseTSRawData.TsuikaiNumber - 1;
                if (traverseTSRawData.Face1)
                {
                    // Only the first face-1 reading of round 1 that is not a retry sets the
                    // point's control data and RecordKind. Later rounds and retries fill only
                    // their item slot, so a retry cannot replace what the original reading set.
                    if ((traverseTSRawData.TsuikaiNumber == 1) &&
                        !traverseTSRawData.RetryData)
                    {
                        svyPoint.SetCtrlData(traverseTSRawData);
                        svyPoint.RecordKind = recKind;
                    }

                    svyPoint.SetItemDataF1(itemIndex, traverseTSRawData);
                }
                else
                {
                    // Face-2 readings fill only the face-2 side of their item and never set
                    // control data or RecordKind.
                    svyPoint.SetItemDataF2(itemIndex, traverseTSRawData);
                }
            }
        }

        /// <summary>
        /// TS計測データ格納
        /// </summary>
        /// <param name="traverseTSRawData">TS計測データ</param>
        /// <param name="traverseNumH">平均回数</param>
        /// <param name="pointBackList">後視バックリスト</param>
        public static void SetRawData(TsuikaiTSRawData traverseTSRawData, int traverseNumH, ref List<TraversePointData> pointBackList)
        {
            // The back list is keyed by survey type. GetBkKubunIndex returns the matching entry's
            // index, or Count when no entry of that type exists yet.
            int index = GetBkKubunIndex(traverseTSRawData.SurveyType, pointBackList);
            // A result equal to Count means no entry exists for this type. The new entry is
            // appended and lands exactly at that index, which the Find below then uses.
            if (index == pointBackList.Count)
            {
                TraversePointData svyPnt = new TraversePointData();
                int itemCount = (traverseNumH == 0) ? 1 : traverseNumH;
                for (int i = 0; i < itemCount; i++)
                {
                    TraversePointItemData item = new TraversePointItemData();
                    svyPnt.PointItemList.Add(item);
                }
                // The type is stored on the new entry so that later lookups for the same
                // SurveyType find it instead of appending a second one.
                svyPnt.TkSurveyType = traverseTSRawData.SurveyType;
                pointBackList.Add(svyPnt);
            }

            TraversePointData svyPoint = Util.Find(pointBackList, index);
            if (svyPoint != null)
            {
                // Unlike the point-list overload, back-list readings never set control data or
                // RecordKind. They only fill the face-1 or face-2 side of item TsuikaiNumber - 1.
                int itemIndex = traverseTSRawData.TsuikaiNumber - 1;
                if (traverseTSRawData.Face1)
                {
                    svyPoint.SetItemDataF1(itemIndex, traverseTSRawData);
                }
                else
                {
                    svyPoint.SetItemDataF2(itemIndex, traverseTSRawData);
                }
            }
        }
        #endregion

        /// <summary>
        /// 計測開始位置ポイント取得
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <returns>計測開始位置ポイント</returns>
        public static int GetSvyPointIndex(TraverseData traverseData)
        {
            DataCenter dataCenter = traverseData.DataCenter;
            int result = -1;

            if (dataCenter != null && traverseData != null)
            {
                // Loads the stored measurement records for the current station. The last entry of
                // the returned list is the one matched against the points.
                List<DbTkMeasureData> list = DbTkMeasureData.SearchDbByStationID(dataCenter.DBConnection, traverseData.TraverseStation.DbTkStation.StationID);
                if (list != null)
                {
                    DbTkMeasureData lastItem = Util.Find(list,list.Count-1);
                    if (lastItem != null)
                    {
                        // Only item 0, the round-1 slot, of each point is compared against the
                        // record's MsrPntID, using either face's raw ID. The first matching
                        // point's index is returned, and FindIndex gives -1 when none match.
                        result = traverseData.SvyData.PointDataList.FindIndex((TraversePointData input) => input.PointItemList[0].RawDataIdL == lastItem.MsrPntID || input.PointItemList[0].RawDataIdR == lastItem.MsrPntID);
                    }
                }
            }
            // Stays -1 when the query returns null or no point carries the record's ID.
            return result;
        }

        /// <summary>
        /// 点名重複ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="pointName">点名</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        public static bool SrcUsedPointName(TraverseData traverseData, string pointName)
        {
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            // The current point is resolved the same way as in GetTraversePointData, so a cursor
            // past the end is compared as the last point.
            int pointIndex = GetTraversePointDataIndex(traverseData.SvyData.PointIndex, pointDataList);
            return SrcUsedPointNameMain(pointName, pointIndex, pointDataList);
        }

        /// <summary>
        /// 点名重複ﾁｪｯｸ
        /// </summary>
        /// <param name="pointName">取得した点名</param>
        /// <param name="pointIndex">ポイント</param>
        /// <param name="pointDataList">全ポイントデータリスト</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        private static bool SrcUsedPointNameMain(string pointName, int pointIndex, List<TraversePointData> pointDataList)
        {
            if (!string.IsNullOrEmpty(pointName) && (pointDataList != null))
            {
                // FindIndex returns the first point with that name, and a hit counts as a
                // duplicate only when it is not the point being edited. Example: with names A, B
                // and C and current index 1, "C" gives true and "B" gives false. A null or empty
                // name never counts as a duplicate.
                int foundIndex = pointDataList.FindIndex((TraversePointData input) => input.PointName == pointName);
                return ((0 <= foundIndex) && (foundIndex != pointIndex));
            }
            return false;
        }

        /// <summary>
        /// 計算回数と水平角計測データとの衝突判定
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="traverseTSRawData">TS水平角データ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <returns>-1で衝突</returns>
        public static int SrcAnglePointName(
            TraverseData traverseData,
            TsuikaiTSRawData traverseTSRawData,
            TraverseData.MeasureMode msrMode)
        {
            int traverseNum = traverseData.CurrentTraverseNum;
            TkSurveyType tkSurveyType = traverseData.CurrentTraverseConformPrm.TkSurveyType;
            List<TraverseConformPrm> traversePrmList = traverseData.TraverseConformPrmList;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;

            // The face is taken from the vertical angle, not from the reading's Face1 flag. A
            // reading without a vertical angle gets FaceDirectionType.None and is not rotated in
            // the overload below.
            TraverseData.FaceDirectionType faceDirection = GetFaceDirectionType(traverseTSRawData);

            return SrcAnglePointName(traverseNum, traverseTSRawData.HorizontalAngle, faceDirection, msrMode,
                tkSurveyType, pointDataList, pointBackList, traversePrmList);
        }

        /// <summary>
        /// 計算回数と水平角計測データとの衝突判定
        /// </summary>
        /// <param name="traverseNum">トラバース計算回数</param>
        /// <param name="curHa">寿度差で得た計測済ﾃﾞﾚｸｼｮﾝ角</param>
        /// <param name="curFace">寿度差で得た計測データの望遠鏡</param>
        /// <param name="msrMode">トラバース計測状態</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        /// <param name="traversePrmList">トラバース適合条件</param>
        /// <returns>-1で衝突</returns>
        private static int SrcAnglePointName(
            int traverseNum,
            Angle curHa,
            TraverseData.FaceDirectionType curFace,
            TraverseData.MeasureMode msrMode,
            TkSurveyType tkSurveyType,
            List<TraversePointData> pointDataList,
            List<TraversePointData> pointBackList,
            List<TraverseConformPrm> traversePrmList)
        {
            // Face-2 horizontal angles are turned by 180° so they can be compared with the face-1
            // angles held in HAngleR. Example: a face-2 reading of 200° becomes 380° before
            // normalization.
            if (curFace == TraverseData.FaceDirectionType.Face2)
            {
                curHa = Angle.Normalization(curHa + (Angle)Math.PI);
            }

            int bkKubunIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
            Angle gapAngle = (Angle)0.0;

            // In round 1 of a remeasure, the reference is the back-list entry's face-1 angle when
            // its ID is set, otherwise point 0's own. gapAngle is how far that reference lies from
            // point 0's stored angle, and the reading is shifted back by it. Example: back entry
            // 15° and point 0 10° give a 5° gap, so a reading of 95° is compared as 90°.
            if ((traverseNum == 1) && (msrMode == TraverseData.MeasureMode.ReMsrTsuikai))
            {
                Angle backHa = pointDataList[0].PointItemList[0].HAngleR;
                if (bkKubunIndex < pointBackList.Count && pointBackList[bkKubunIndex].PointItemList[0].RawDataIdR != 0)
                {
                    backHa = pointBackList[bkKubunIndex].PointItemList[0].HAngleR;
                }
                gapAngle = Angle.Normalization(backHa - pointDataList[0].PointItemList[0].HAngleR);

                curHa = Angle.Normalization(curHa - gapAngle);
            }
            else if (traverseNum >= 2)
            {
                // From round 2 on, readings carry the round's start offset from CalcAngleOffset.
                // That offset relative to round 1 is recovered from data already measured in this
                // round, and the reading is shifted back into the round-1 frame.
                Angle tmpAngle = GetGapAngleOf1st(traverseNum, msrMode, tkSurveyType, pointDataList, pointBackList);

                if (!tmpAngle.HasValue)
                {
                    // With no measured reference in this round there is no offset to remove, and 0
                    // is returned, which names point 0 as the target.
                    return 0;
                }

                curHa = Angle.Normalization(curHa - tmpAngle);
            }

            // minAngle starts at a full turn and targetIndex at -1. A point becomes the target
            // only when its difference is strictly smaller than the best found so far.
            Angle minAngle = (Angle)(360.0 * Math.PI / 180.0);
            int targetIndex = -1;
            for (int i = 0; i < pointDataList.Count; i++)
            {
                // Check points are candidates only in round 1. Points whose type has an averaging
                // count of 0, or no conformance entry, are never candidates.
                if ((pointDataList[i].PointType != TkPointType.Check) ||
                    (traverseNum < 2))
                {
                    if (GetHTsuikaiNum(pointDataList[i].TkSurveyType, traversePrmList) != 0)
                    {
                        Angle pntHa = pointDataList[i].PointItemList[0].HAngleR;
                        if (i == 0)
                        {
                            // In normal mode, point 0 is skipped once this round and face are
                            // recorded on it. In remeasure mode its back-list entry is tested
                            // instead, and when that entry's face-1 ID is set its angle replaces
                            // point 0's as the target direction.
                            if ((msrMode != TraverseData.MeasureMode.ReMsrTsuikai) &&
                                pointDataList[0].ChkItemHangle(traverseNum - 1, curFace))
                            {
                                continue;
                            }
                            else if (bkKubunIndex < pointBackList.Count)
                            {
                                if (msrMode == TraverseData.MeasureMode.ReMsrTsuikai &&
                                    pointBackList[bkKubunIndex].ChkItemHangle(traverseNum - 1, curFace))
                                {
                                    continue;
                                }

                                if (pointBackList[bkKubunIndex].PointItemList[0].RawDataIdR != 0)
                                {
                                    pntHa = pointBackList[bkKubunIndex].PointItemList[0].HAngleR;
                                }

                                // For a face-2 reading in round 1 of a remeasure, the reading was
                                // shifted by gapAngle above. Once face 1 of this item is present
                                // on the back entry, the target angle is shifted by the same gap.
                                if ((traverseNum == 1) &&
                                    (curFace == TraverseData.FaceDirectionType.Face2) &&
                                    (msrMode == TraverseData.MeasureMode.ReMsrTsuikai) &&
                                    pointBackList[bkKubunIndex].ChkItemHangle(traverseNum - 1, TraverseData.FaceDirectionType.Face1)){
                                    pntHa = Angle.Normalization(pntHa - gapAngle);
                                }
                            }
                        }
                        else
                        {
                            // Other points are skipped when their type's averaging count is below
                            // the current round, or when this round and face are already recorded
                            // on them. The same gap shift as for point 0 applies in round 1 of a
                            // remeasure.
                            if (!ChkTsuikaiNum(traverseNum, pointDataList[i].TkSurveyType, traversePrmList) ||
                                pointDataList[i].ChkItemHangle(traverseNum - 1, curFace))
                            {
                                continue;
                            }
                            else if ((traverseNum == 1) &&
                                    (curFace == TraverseData.FaceDirectionType.Face2) &&
                                    (msrMode == TraverseData.MeasureMode.ReMsrTsuikai) &&
                                    pointDataList[i].ChkItemHangle(traverseNum - 1, TraverseData.FaceDirectionType.Face1))
                            {
                                pntHa = Angle.Normalization(pntHa - gapAngle);
                            }
                        }

                        // CalcIncAngle gives the shorter way round between target and reading.
                        // Because the comparison below is strict, a tie keeps the earlier point.
                        Angle tempMin = CalcIncAngle(pntHa, curHa);

                        if ((double)minAngle > (double)tempMin)
                        {
                            minAngle = tempMin;
                            targetIndex = i;
                        }
                    }
                }
            }

            // Returns -1 when no point qualified as a candidate.
            return targetIndex;
        }

        /// <summary>
        /// 1回目計測の計算済データから寿度差を得る
        /// </summary>
        /// <param name="tNum">トラバースポイント数</param>
        /// <param name="msrMode">トラバース計測状態</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        /// <returns>寿度差Θ</returns>
        private static Angle GetGapAngleOf1st(int tNum, TraverseData.MeasureMode msrMode,
                                                            TkSurveyType tkSurveyType,
                                                            List<TraversePointData> pointDataList,
                                                            List<TraversePointData> pointBackList)
        {
            // Starts as Angle.DataEmpty and stays that way when no pair of readings supplies a
            // gap. The caller tests HasValue on the result.
            Angle gapAngle = Angle.DataEmpty;
            int index = tNum - 1;
            int bkKubunIndex = GetBkKubunIndex(tkSurveyType, pointBackList);

            if (pointDataList.Count >= 1)
            {
                // ha1 is the round-1 face-1 angle to the reference: point 0's, or the back-list
                // entry's when that entry's face-1 ID is set.
                Angle ha1 = pointDataList[0].PointItemList[0].HAngleR;

                if (bkKubunIndex < pointBackList.Count && pointBackList[bkKubunIndex].PointItemList[0].RawDataIdR != 0)
                {
                    ha1 = pointBackList[bkKubunIndex].PointItemList[0].HAngleR;
                }
                Angle ha2 = Angle.DataEmpty;

                // ha2 is the same target in round tNum: its face-1 angle, or its face-2 angle
                // turned by 180° when only face 2 is recorded. In remeasure mode it is read from
                // the back-list entry instead of point 0. Both read item tNum - 1 directly, so
                // that item must exist.
                if (msrMode != TraverseData.MeasureMode.ReMsrTsuikai)
                {
                    if (pointDataList[0].PointItemList[index].RawDataIdR != 0)
                    {
                        ha2 = pointDataList[0].PointItemList[index].HAngleR;
                    }
                    else if (pointDataList[0].PointItemList[index].RawDataIdL != 0)
                    {
                        ha2 = Angle.Normalization(pointDataList[0].PointItemList[index].HAngleL + (Angle)Math.PI);
                    }
                }
                else if (bkKubunIndex < pointBackList.Count)
                {
                    if (pointBackList[bkKubunIndex].PointItemList[index].RawDataIdR != 0)
                    {
                        ha2 = pointBackList[bkKubunIndex].PointItemList[index].HAngleR;
                    }
                    else if (pointBackList[bkKubunIndex].PointItemList[index].RawDataIdL != 0)
                    {
                        ha2 = Angle.Normalization(pointBackList[bkKubunIndex].PointItemList[index].HAngleL + (Angle)Math.PI);
                    }
                }

                if (ha1.HasValue && ha2.HasValue)
                {
                    // Example: ha1 of 10° and ha2 of 100° give a gap of 90°.
                    gapAngle = Angle.Normalization(ha2 - ha1);
                }
                else
                {
                    // Without a reference pair, the first later point with a reading in this round
                    // supplies the gap: that reading minus the point's own round-1 face-1 angle.
                    // Points with fewer items than the index are skipped, such as ones created
                    // with a single slot.
                    for (int i = 1; i < pointDataList.Count; i++)
                    {
                        if (index < pointDataList[i].PointItemList.Count)
                        {
                            if (pointDataList[i].PointItemList[index].RawDataIdR != 0)
                            {
                                gapAngle = Angle.Normalization(pointDataList[i].PointItemList[index].HAngleR - pointDataList[i].PointItemList[0].HAngleR);
                                break;
                            }
                            else if (pointDataList[i].PointItemList[index].RawDataIdL != 0)
                            {
                                gapAngle = Angle.Normalization(pointDataList[i].PointItemList[index].HAngleL + (Angle)Math.PI - pointDataList[i].PointItemList[0].HAngleR);
                                break;
                            }
                        }
                    }
                }
            }

            return gapAngle;
        }

        /// <summary>
        /// 現在計測の後視角を得る
        /// </summary>
        /// <param name="tNum">トラバースポイント数</param>
        /// <param name="BaseFace">トラバースデータ</param>
        /// <param name="pointDataList">トラバースデータ</param>
        /// <returns>ﾃﾞﾚｸｼｮﾝ角</returns>
        private static Angle GetCurBackAngle(int tNum,
            TraverseData.FaceDirectionType BaseFace,
            List<TraversePointData> pointDataList)
        {
            // Here tNum is the item index itself, not the round minus one. With a face-1 base,
            // point 0's face-1 angle in that item is used when its ID is set. Otherwise the first
            // later point with a face-1 angle there is shifted back by its round-1 difference to
            // point 0.
            Angle curBackAngle = Angle.DataEmpty;

            /// 基準計測がﾌｫｱｰｽ１
            if (BaseFace == TraverseData.FaceDirectionType.Face1)
            {
                /// 1番目計測点のﾌｫｱｰｽ１が存在している
                if (pointDataList[0].PointItemList[tNum].RawDataIdR != 0)
                {
                    curBackAngle = pointDataList[0].PointItemList[tNum].HAngleR;
                }
                else
                {
                    for (int i = 1; i < pointDataList.Count; i++)
                    {
                        if (pointDataList[i].PointItemList[tNum].HAngleR.HasValue)
                        {
                            /// 上方標尺の寿度差を捕捉
                            Angle difAngle = Angle.Normalization(pointDataList[i].PointItemList[0].HAngleR - pointDataList[0].PointItemList[0].HAngleR);
                            // Example: point 0 at 10° and point i at 40° in round 1 give a 30°
                            // difference, so point i's 130° in this item yields 100°.
                            curBackAngle = Angle.Normalization(pointDataList[i].PointItemList[tNum].HAngleR - difAngle);
                            break;
                        }
                    }
                }
            }
            /// 基準計測がﾌｫｱｰｽ2
            else
            {
                /// 1番目計測点のﾌｫｱｰｽ2が存在している
                if (pointDataList[0].PointItemList[tNum].RawDataIdL != 0)
                {
                    curBackAngle = pointDataList[0].PointItemList[tNum].HAngleL;
                }
                else
                {
                    // The face-2 branch reads HAngleL, but the shift still uses both points'
                    // round-1 face-1 angles. Only this branch checks that the later point holds
                    // enough items.
                    for (int i = 1; i < pointDataList.Count; i++)
                    {
                        if (tNum < pointDataList[i].PointItemList.Count)
                        {
                            if (pointDataList[i].PointItemList[tNum].HAngleL.HasValue)
                            {
                                /// 上方標尺の寿度差を捕捉
                                Angle difAngle = Angle.Normalization(pointDataList[i].PointItemList[0].HAngleR - pointDataList[0].PointItemList[0].HAngleR);
                                curBackAngle = Angle.Normalization(pointDataList[i].PointItemList[tNum].HAngleL - difAngle);
                                break;
                            }
                        }
                    }
                }
            }

            return curBackAngle;
        }

        /// <summary>
        /// ２つのﾃﾞﾚｸｼｮﾝ角の寿度差を求める
        /// </summary>
        /// <param name="Ha1">水平角１</param>
        /// <param name="Ha2">水平角２</param>
        /// <returns>最小寿度差</returns>
        public static Angle CalcIncAngle(Angle Ha1, Angle Ha2)
        {
            Angle result = Angle.DataEmpty;
            // Both angles are normalized and then ordered so that the raw difference below is not
            // negative.
            Ha1 = Angle.Normalization(Ha1);
            Ha2 = Angle.Normalization(Ha2);

            if ((double)Ha2 < (double)Ha1)
            {
                Angle tmp = Ha1;
                Ha1 = Ha2;
                Ha2 = tmp;
            }

            result = Ha2 - Ha1;
            // A difference above 180° is folded the other way round the circle. Example: 350° and
            // 10° are ordered as 10° and 350°, differ by 340°, and fold to 20°.
            if ((double)result > Math.PI)
            {
                result = (Angle)(360.0 * Math.PI / 180.0) - result;
            }

            result = Angle.Normalization(result);
            return result;
        }

        /// <summary>
        /// 計算回数と平均回数との衝突ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseNumH">平均回数</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="traversePrmList">トラバース適合条件</param>
        /// <returns>true = 無衝突</returns>
        private static bool ChkTsuikaiNum(int traverseNumH, TkSurveyType tkSurveyType, List<TraverseConformPrm> traversePrmList)
        {
            // Despite its name, callers pass the current round as traverseNumH. Matching entries
            // are checked in list order: a count of 0 returns true at once, and a nonzero count
            // below the round returns false. With no deciding entry the result is true. Example: a
            // count of 2 gives false in round 3 and true in round 2.
            for (int i = 0; i < traversePrmList.Count; i++)
            {
                if (traversePrmList[i].TkSurveyType == tkSurveyType)
                {
                    if (traversePrmList[i].TraverseNumH == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (traversePrmList[i].TraverseNumH < traverseNumH)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 適合条件の水平角平均回数取得
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="traversePrmList">トラバース適合条件</param>
        /// <returns>発見した平均回数</returns>
        private static int GetHTsuikaiNum(TkSurveyType tkSurveyType, List<TraverseConformPrm> traversePrmList)
        {
            if (traversePrmList != null)
            {
                // Only the first entry of the type counts. A null list or no match gives 0, the
                // same result as an entry whose count is 0.
                TraverseConformPrm prm = traversePrmList.Find((TraverseConformPrm input) => input.TkSurveyType == tkSurveyType);
                if (prm != null)
                {
                    return prm.TraverseNumH;
                }
            }

            return 0;
        }

        /// <summary>
        /// TS計測望遠鏡位置取得
        /// </summary>
        /// <param name="traverseTSRawData">TS計測データ</param>
        /// <returns>望遠鏡位置</returns>
        public static TraverseData.FaceDirectionType GetFaceDirectionType(TsuikaiTSRawData traverseTSRawData)
        {
            if ((traverseTSRawData != null) && (traverseTSRawData.VerticalAngle.HasValue))
            {
                // Vertical angles below π count as face 1, and π or more as face 2. Example: 90°
                // gives Face1 and 270° gives Face2. A null reading or one without a vertical angle
                // gives None.
                return ((double)traverseTSRawData.VerticalAngle < Math.PI) ?
                       TraverseData.FaceDirectionType.Face1 :
                       TraverseData.FaceDirectionType.Face2;
            }
            return TraverseData.FaceDirectionType.None;
        }

        /// <summary>
        /// ﾌｫｱｰｽ1完了有無ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        public static bool ChkF1F2Finish(TraverseData traverseData)
        {
            int traverseNum = traverseData.CurrentTraverseNum;
            List<TraverseConformPrm> traversePrmList = traverseData.TraverseConformPrmList;
            int pointIndex = traverseData.SvyData.PointIndex;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;

            return ChkF1F2FinishMain(traverseNum, pointIndex, pointDataList, traversePrmList);
        }

        /// <summary>
        /// ﾌｫｱｰｽ1完了有無ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseNum">ﾄﾗﾊﾞｰｽ計算回数</param>
        /// <param name="pointIndex">ﾄﾗﾊﾞｰｽポイント数</param>
        /// <param name="pointDataList">全ﾎﾟｲﾝﾄﾃﾞｰﾀﾘｽﾄ</param>
        /// <param name="traversePrmList">ﾄﾗﾊﾞｰｽ平均回数</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        private static bool ChkF1F2FinishMain(int traverseNum,
                                                    int pointIndex,
                                                    List<TraversePointData> pointDataList,
                                                    List<TraverseConformPrm> traversePrmList)
        {
            // The item index is the round minus one. The point is the current one, with a cursor
            // past the end resolved to the last point.
            int index = traverseNum - 1;
            int pdIndex = GetTraversePointDataIndex(pointIndex, pointDataList);
            TraversePointData svyPoint = Util.Find(pointDataList, pdIndex);

            if (svyPoint != null)
            {
                // Types without averaging rounds (a count of 0 or no entry) need only face 1. For
                // others None is passed, leaving ChkItemHangle to apply its own rule for that
                // value. No point found gives false.
                var faceDirection = (GetHTsuikaiNum(svyPoint.TkSurveyType, traversePrmList) == 0) ?
                                      TraverseData.FaceDirectionType.Face1 : TraverseData.FaceDirectionType.None;

                return svyPoint.ChkItemHangle(index, faceDirection);
            }

            return false;
        }

        /// <summary>
        /// 全適合条件分の完了有無ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        public static bool ChkTmsrFinish(TraverseData traverseData,
                                          TraverseData.MeasureMode msrMode)
        {
            int traverseNum = traverseData.CurrentTraverseNum;
            TkSurveyType tkSurveyType = traverseData.CurrentTkSurveyType;
            List<TraverseConformPrm> traversePrmList = traverseData.TraverseConformPrmList;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;
            return ChkTmsrFinishMain(traverseNum, msrMode, tkSurveyType,
                                      pointDataList, pointBackList, traversePrmList);
        }

        /// <summary>
        /// 全適合条件分の完了有無ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseNum">ﾄﾗﾊﾞｰｽ計算回数</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="tkSurveyType">ﾄﾗﾊﾞｰｽ適合条件</param>
        /// <param name="pointDataList">全ﾎﾟｲﾝﾄﾃﾞｰﾀﾘｽﾄ</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾃﾞｰﾀﾘｽﾄ</param>
        /// <param name="traversePrmList">適合条件ﾘｽﾄ</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        private static bool ChkTmsrFinishMain(int traverseNum,
                                               TraverseData.MeasureMode msrMode,
                                               TkSurveyType tkSurveyType,
                                               List<TraversePointData> pointDataList,
                                               List<TraversePointData> pointBackList,
                                               List<TraverseConformPrm> traversePrmList)
        {
            // Every point must be finished for this round under FaceDirectionType.None, except
            // Check points from round 2 on. An empty list gives true.
            for (int i = 0; i < pointDataList.Count; i++)
            {
                if ((pointDataList[i].PointType != TkPointType.Check) ||
                    (traverseNum < 2))
                {
                    if (!ChkFinishItemCore(traverseNum,
                                          TraverseData.FaceDirectionType.None,
                                          msrMode,
                                          tkSurveyType,
                                          i,
                                          pointDataList,
                                          pointBackList,
                                          traversePrmList))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 対象データがﾌｫｱｰｽ1と2で完了しているかﾁｪｯｸする。
        /// </summary>
        /// <param name="traverseNum">ﾄﾗﾊﾞｰｽ計算回数</param>
        /// <param name="faseDirection">ﾌｫｱｰｽ種別</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="tkSurveyType">ﾄﾗﾊﾞｰｽ適合条件</param>
        /// <param name="pointIndex">ﾄﾗﾊﾞｰｽポイント数</param>
        /// <param name="pointDataList">全ﾎﾟｲﾝﾄﾃﾞｰﾀﾘｽﾄ</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾃﾞｰﾀﾘｽﾄ</param>
        /// <param name="traversePrmList">適合条件ﾘｽﾄ</param>
        /// <returns>true = 完了状態</returns>
        private static bool ChkFinishItemCore(int traverseNum,
                                               TraverseData.FaceDirectionType faseDirection,
                                               TraverseData.MeasureMode msrMode,
                                               TkSurveyType tkSurveyType,
                                               int pointIndex,
                                               List<TraversePointData> pointDataList,
                                               List<TraversePointData> pointBackList,
                                               List<TraverseConformPrm> traversePrmList)
        {
            // In a remeasure, point 0 is judged by the back-list entry of tkSurveyType. No such
            // entry means not finished.
            if ((pointIndex == 0) &&
                (msrMode == TraverseData.MeasureMode.ReMsrTsuikai))
            {
                int bkKubunIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                TraversePointData svyPoint = Util.Find(pointBackList, bkKubunIndex);
                return ((svyPoint != null) && svyPoint.ChkItemHangle(traverseNum - 1, faseDirection));
            }
            else
            {
                TraversePointData svyPoint = Util.Find(pointDataList, pointIndex);
                if (svyPoint != null)
                {
                    // A point whose type needs fewer averaging rounds than the current round
                    // counts as finished, so it never holds up later rounds.
                    if (!ChkTsuikaiNum(traverseNum, svyPoint.TkSurveyType, traversePrmList))
                    {
                        return true;
                    }

                    // Types without averaging rounds are judged on face 1, whatever face was asked
                    // for.
                    if (GetHTsuikaiNum(svyPoint.TkSurveyType, traversePrmList) == 0)
                    {
                        faseDirection = TraverseData.FaceDirectionType.Face1;
                    }
                    return svyPoint.ChkItemHangle(traverseNum - 1, faseDirection);
                }
            }

            // An index with no point gives false.
            return false;
        }

        /// <summary>
        /// 指定した適合条件で完了しているかﾁｪｯｸする。
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="faceDirection">ﾌｫｱｰｽ可変値</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        public static bool ChkFaceFinish(TraverseData traverseData,
                                          TraverseData.MeasureMode msrMode,
                                          TraverseData.FaceDirectionType faceDirection)
        {
            int traverseNum = traverseData.CurrentTraverseNum;
            TkSurveyType tkSurveyType = traverseData.CurrentTraverseConformPrm.TkSurveyType;
            List<TraverseConformPrm> traversePrmList = traverseData.TraverseConformPrmList;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;
            return ChkFaceFinishMain(traverseNum, msrMode, faceDirection, tkSurveyType, pointDataList, pointBackList, traversePrmList);
        }

        /// <summary>
        /// 指定した適合条件で完了しているかﾁｪｯｸする。
        /// </summary>
        /// <param name="traverseNum">トラバースデータ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="faceDirection">ﾌｫｱｰｽ可変値</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        /// <param name="traversePrmList">トラバース適合条件</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        private static bool ChkFaceFinishMain(int traverseNum,
                                               TraverseData.MeasureMode msrMode,
                                               TraverseData.FaceDirectionType faceDirection,
                                               TkSurveyType tkSurveyType,
                                               List<TraversePointData> pointDataList,
                                               List<TraversePointData> pointBackList,
                                               List<TraverseConformPrm> traversePrmList)
        {
            // Same walk as ChkTmsrFinishMain, but for one face: true only when every relevant
            // point is finished on faceDirection.
            for (int i = 0; i < pointDataList.Count; i++)
            {
                if ((pointDataList[i].PointType != TkPointType.Check) ||
                    (traverseNum < 2))
                {
                    if (!ChkFinishItemCore(traverseNum,
                                          faceDirection,
                                          msrMode,
                                          tkSurveyType,
                                          i,
                                          pointDataList,
                                          pointBackList,
                                          traversePrmList))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 指定した適合条件で未完了かﾁｪｯｸする。
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="faceDirection">ﾌｫｱｰｽ可変値</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        public static bool ChkFaceNoFinish(TraverseData traverseData,
                                            TraverseData.MeasureMode msrMode,
                                            TraverseData.FaceDirectionType faceDirection)
        {
            int traverseNum = traverseData.CurrentTraverseNum;
            TkSurveyType tkSurveyType = traverseData.CurrentTraverseConformPrm.TkSurveyType;
            List<TraverseConformPrm> traversePrmList = traverseData.TraverseConformPrmList;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;
            return ChkFaceNoFinishMain(traverseNum, msrMode, tkSurveyType, faceDirection, pointDataList, pointBackList, traversePrmList);
        }

        /// <summary>
        /// 指定した適合条件で未完了かﾁｪｯｸする。
        /// </summary>
        /// <param name="traverseNum">トラバースデータ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="faceDirection">ﾌｫｱｰｽ可変値</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        /// <param name="traversePrmList">トラバース適合条件</param>
        /// <returns>ﾁｪｯｸ結果</returns>
        private static bool ChkFaceNoFinishMain(int traverseNum,
                                                 TraverseData.MeasureMode msrMode,
                                                 TkSurveyType tkSurveyType,
                                                 TraverseData.FaceDirectionType faceDirection,
                                                 List<TraversePointData> pointDataList,
                                                 List<TraversePointData> pointBackList,
                                                 List<TraverseConformPrm> traversePrmList)
        {
            // The inverse test: any relevant point already finished on the face makes the result
            // false, so true means none is. An empty list gives true.
            for (int i = 0; i < pointDataList.Count; i++)
            {
                if ((pointDataList[i].PointType != TkPointType.Check) ||
                    (traverseNum < 2))
                {
                    if (ChkFinishItemCore(traverseNum,
                                          faceDirection,
                                          msrMode,
                                          tkSurveyType,
                                          i,
                                          pointDataList,
                                          pointBackList,
                                          traversePrmList))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 全ﾃﾞｰﾀ初期化
        /// </summary>
        /// <param name="traverseData">共有データ</param>
        public static void InitializeCalc(ref TraverseData traverseData)
        {
            // CurrentTkSurveyType is set to each point's type before CurrentTraverseConformPrm is
            // read for it, and it keeps the last point's type after the loop. Each point's result
            // value is discarded; only the fields CalSetKakusaMain sets on the point remain.
            for (int i = 0; i < traverseData.SvyData.PointDataList.Count; i++)
            {
                TraversePointData pntData = Util.Find(traverseData.SvyData.PointDataList, i);
                if (pntData != null)
                {
                    traverseData.CurrentTkSurveyType = pntData.TkSurveyType;
                    CalSetKakusaMain(traverseData.CurrentTraverseConformPrm, ref pntData);
                }
            }
        }

        /// <summary>
        /// 入力点ﾁｪｯｸを行い条件許容差を超える場合、致命的ｴﾗｰを立てる。
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <returns>true externに投げ続ける？</returns>
        public static bool CalSetKakusa(ref TraverseData traverseData,
                                         TraverseData.MeasureMode msrMode)
        {
            int pointIndex = traverseData.SvyData.PointIndex;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;
            TraverseConformPrm traverseConfortPrm = traverseData.CurrentTraverseConformPrm;
            return CalSetKakusaMain(msrMode, pointIndex, traverseConfortPrm, ref pointDataList, pointBackList);
        }

        /// <summary>
        /// 入力点ﾁｪｯｸを行い条件許容差を超える場合、致命的ｴﾗｰを立てる。
        /// </summary>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="pointIndex">トラバースポイント数</param>
        /// <param name="traverseConfortPrm">トラバース適合条件</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        /// <returns>true extnに投げ続ける？</returns>
        private static bool CalSetKakusaMain(TraverseData.MeasureMode msrMode,
                                              int pointIndex,
                                              TraverseConformPrm traverseConfortPrm,
                                              ref List<TraversePointData> pointDataList,
                                              List<TraversePointData> pointBackList)
        {
            // The current point is resolved from the cursor. An index outside the list gives false
            // and leaves every point untouched.
            int pointDataIndex = GetTraversePointDataIndex(pointIndex, pointDataList);

            if ((0 <= pointDataIndex) && (pointDataIndex < pointDataList.Count))
            {
                // In remeasure mode, point 0 is replaced by the back-sight index. That index is
                // then looked up in the back list.
                List<TraversePointData> targetList = pointDataList;
                if ((pointDataIndex == 0) && (msrMode == TraverseData.MeasureMode.ReMsrTsuikai))
                {
                    pointDataIndex = GetBkKubunIndex(traverseConfortPrm.TkSurveyType, pointBackList);
                    targetList = pointBackList;
                }

                TraversePointData pointData = Util.Find(targetList, pointDataIndex);
                if (pointData != null)
                {
                    return CalSetKakusaMain(traverseConfortPrm, ref pointData);
                }
            }

            return false;
        }

        /// <summary>
        /// 内外角計算、高度角上下限ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseConfortPrm">トラバース適合条件</param>
        /// <param name="pointData">トラバースポイントデータ</param>
        /// <returns>true externに投げ続ける？</returns>
        private static bool CalSetKakusaMain(TraverseConformPrm traverseConfortPrm,
                                              ref TraversePointData pointData)
        {
            // All results and over flags are reset first, so a point that the conditions below
            // skip ends with null values and false flags, not stale ones.
            pointData.SetnaiKakusaR = null;
            pointData.SetnaiKakusaL = null;
            pointData.SetkanKakusa = null;
            pointData.KoudoJosu = null;

            pointData.OverSetnaiKakusaR = false;
            pointData.OverSetnaiKakusaL = false;
            pointData.OverSetkanKakusa = false;
            pointData.OverKoudoJosu = false;

            // The Setnai and Setkan checks run only for non-Check points whose round-1 item was
            // not entered through InputSD, and each runs only when its limit is set.
            if ((pointData.PointType != TkPointType.Check) &&
                !pointData.PointItemList[0].InputSD)
            {
                if (traverseConfortPrm.LimitDiffSetnaiKakusa.HasValue)
                {
                    pointData.CalSetnaiKakusa(traverseConfortPrm.LimitDiffSetnaiKakusa);
                }

                if (traverseConfortPrm.LimitDiffSetkanKakusa.HasValue)
                {
                    pointData.CalSetkanKakusa(traverseConfortPrm.LimitDiffSetkanKakusa);
                }
            }

            // KoudoJosu is computed unless the round-1 item was entered through InputVA. The limit
            // passed is 60 when JosusaOver60 is set, otherwise null.
            if (!pointData.PointItemList[0].InputVA)
            {
                int? lmFlg = null;

                if (traverseConfortPrm.JosusaOver60)
                {
                    lmFlg = 60;
                }

                pointData.CalKoudoJosu(lmFlg);
            }

            // True when any of the three Kakusa over flags is set. Otherwise OverKoudoJosu
            // decides, but only when JosusaOver60 is set. Example: no Kakusa over and
            // OverKoudoJosu true gives true with JosusaOver60 and false without it.
            if ((pointData.OverSetnaiKakusaR == false) &&
                (pointData.OverSetnaiKakusaL == false) &&
                (pointData.OverSetkanKakusa == false))
            {
                if (traverseConfortPrm.JosusaOver60)
                {
                    return (pointData.OverKoudoJosu == true) ? true : false;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 対向角ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        public static void CalTuiKakusa(ref TraverseData traverseData)
        {
            int traverseNum = traverseData.CurrentTraverseNum;
            List<TraverseConformPrm> traversePrmList = traverseData.TraverseConformPrmList;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;
            List<TraverseResultData> resultDataList = traverseData.SvyData.ResultDataList;

            CalTuiKakusaMain(traverseNum, ref pointDataList, pointBackList, ref resultDataList, traversePrmList);
        }

        /// <summary>
        /// 対向角ﾁｪｯｸ
        /// </summary>
        /// <param name="traverseNum">トラバースポイント数</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        /// <param name="resultDataList">トラバース結果データ</param>
        /// <param name="traversePrmList">トラバース適合条件</param>
        public static void CalTuiKakusaMain(int traverseNum, ref List<TraversePointData> pointDataList,
                                                    List<TraversePointData> pointBackList,
                                                    ref List<TraverseResultData> resultDataList,
                                                    List<TraverseConformPrm> traversePrmList)
        {
            // Results are rebuilt from scratch. The list is cleared, and HA results are computed
            // for every point before any difference check below reads them.
            resultDataList.Clear();
            CalHangleKekka(pointDataList, pointBackList);

            // Adds one result per conformance entry, in list order, so the result list follows the
            // parameter list.
            for (int i = 0; i < traversePrmList.Count; i++)
            {
                TraverseConformPrm traverseConformPrm = Util.Find(traversePrmList, i);

                // Entries without averaging rounds get a result that carries only their type, with
                // no differences computed or flagged.
                if (traverseConformPrm.TraverseNumH == 0)
                {
                    TraverseResultData result = new TraverseResultData()
                    {
                        TkSurveyType = traverseConformPrm.TkSurveyType,
                    };
                    resultDataList.Add(result);
                    continue;
                }

                // Each check below runs only when its limit is set. All of them write into this
                // one result, whose type is set at the end.
                TraverseResultData resultData = new TraverseResultData();

                /// 倍角の上下差
                if (traverseConformPrm.LimitDiffBaikaku != null)
                {
                    CalBaikakusa(traverseConformPrm.TkSurveyType, traverseConformPrm.LimitDiffBaikaku, ref resultData, ref pointDataList, pointBackList);
                }

                /// 観測角の上下差
                if (traverseConformPrm.LimitDiffKansoku != null)
                {
                    CalKansokusa(traverseConformPrm.TkSurveyType, traverseConformPrm.LimitDiffKansoku, ref resultData, ref pointDataList, ref pointBackList);
                }

                /// 高度定数の上下差
                if (traverseConformPrm.LimitDiffJosuu != null)
                {
                    CalKoudoJosusa(traverseConformPrm.TkSurveyType, traverseConformPrm.LimitDiffJosuu, ref resultData, pointDataList, pointBackList);
                }

                /// 観測角との差 +
                if (traverseConformPrm.LimitDiffSetkanKakusa != null)
                {
                    CalSetkanKakusa(traverseConformPrm.TkSurveyType, traverseConformPrm.LimitDiffSetkanKakusa, ref resultData, pointDataList, pointBackList);
                }

                /// 平均水平角差
                if (traverseConformPrm.LimitDiffHKakusa != null)
                {
                    CalHkakusa(traverseConformPrm.TkSurveyType, traverseConformPrm.LimitDiffHKakusa, ref resultData, ref pointDataList, pointBackList);
                }

                resultData.TkSurveyType = traverseConformPrm.TkSurveyType;
                resultDataList.Add(resultData);
            }
        }

        /// <summary>
        /// 角度計算結果ﾃﾞｰﾀ計算
        /// </summary>
        /// <param name="pointDataList">ポイントデータリスト</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾊﾟﾗﾒｰﾀ</param>
        private static void CalHangleKekka(List<TraversePointData> pointDataList,
                                                    List<TraversePointData> pointBackList)
        {
            /// バック始点角度計算
            for (int i = 0; i < pointBackList.Count; i++)
            {
                // Each back-list entry is computed with itself as the reference and no back entry.
                pointBackList[i].CalHaKekka(pointBackList[i], null);
            }

            /// ポイントデータリスト角度計算
            for (int i = 0; i < pointDataList.Count; i++)
            {
                /// 既知点を省く
                if (pointDataList[i].PointType != TkPointType.Check)
                {
                    // Every non-Check point uses point 0 as the reference. Point 0 gets no back
                    // entry; later points get the back-list entry of their own type, or null when
                    // none exists.
                    TraversePointData pointBack = null;

                    if (i > 0)
                    {
                        int bkIndex = GetBkKubunIndex(pointDataList[i].TkSurveyType, pointBackList);

                        if (bkIndex < pointBackList.Count)
                        {
                            pointBack = pointBackList[bkIndex];
                        }
                    }

                    pointDataList[i].CalHaKekka(pointDataList[0], pointBack);
                }
            }
        }
        
        /// <summary>
        /// 倍角差計算
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="limitKakusa">限界値</param>
        /// <param name="result">トラバース結果データ</param>
        /// <param name="pointDataList">ポイントデータリスト</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾊﾟﾗﾒｰﾀ</param>
        private static void CalBaikakusa(TkSurveyType tkSurveyType, int? limitKakusa,
                                                    ref TraverseResultData result,
                                                    ref List<TraversePointData> pointDataList,
                                                    List<TraversePointData> pointBackList)
        {
            // The limit is stored even when no value is found, so such a result shows a limit with
            // no Baikakusa.
            result.LimitBaikakusa = limitKakusa;

            int max = -1;
            for (int j = 0; j < pointDataList.Count; j++)
            {
                // Point 0 is always included, whatever its type; other points only when their type
                // matches.
                if ((j == 0) || (pointDataList[j].TkSurveyType == tkSurveyType))
                {
                    pointDataList[j].CalBaikakusa();
                    int? haKakusa = pointDataList[j].Baikakusa;

                    // Point 0's value is recomputed against the back-list entry's items when that
                    // entry exists, and it replaces the plain value unless it is null. Point 0
                    // keeps that recomputed Baikakusa afterwards.
                    if (j == 0)
                    {
                        int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                        if (bkIndex < pointBackList.Count)
                        {
                            pointDataList[0].CalBaikakusa(pointBackList[bkIndex].PointItemList);

                            if (pointDataList[0].Baikakusa != null)
                            {
                                haKakusa = pointDataList[0].Baikakusa;
                            }
                        }
                    }

                    if ((haKakusa != null) && (max < haKakusa))
                    {
                        max = (int)haKakusa;
                    }
                }
            }

            // max stays -1 when no point had a value, and the result is left without a Baikakusa.
            if (max == -1) return;

            if (limitKakusa != null)
            {
                // Example: values 4, 12 and null with a limit of 10 give 12 and set OverBaikakusa.
                // The flag is only ever set here, never cleared.
                result.Baikakusa = max;
                if (result.Baikakusa > result.LimitBaikakusa)
                {
                    result.OverBaikakusa = true;
                }
            }
        }

        /// <summary>
        /// 観測角差計算
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="limitKakusa">限界値</param>
        /// <param name="result">トラバース結果データ</param>
        /// <param name="pointDataList">ポイントデータリスト</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾊﾟﾗﾒｰﾀ</param>
        private static void CalKansokusa(TkSurveyType tkSurveyType, int? limitKakusa,
                                                    ref TraverseResultData result,
                                                    ref List<TraversePointData> pointDataList,
                                                    ref List<TraversePointData> pointBackList)
        {
            // Same pattern as CalBaikakusa, applied to Kansokusa. Point 0 is recomputed against
            // the back-list entry when one exists, the largest value is kept, and it is flagged
            // when above the limit.
            result.LimitKansokusa = limitKakusa;

            int max = -1;
            for (int j = 0; j < pointDataList.Count; j++)
            {
                if ((j == 0) || (pointDataList[j].TkSurveyType == tkSurveyType))
                {
                    pointDataList[j].CalKansokusa();
                    int? haKakusa = pointDataList[j].Kansokusa;

                    if (j == 0)
                    {
                        int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                        if (bkIndex < pointBackList.Count)
                        {
                            pointDataList[0].CalKansokusa(pointBackList[bkIndex].PointItemList);

                            if (pointDataList[0].Kansokusa != null)
                            {
                                haKakusa = pointDataList[0].Kansokusa;
                            }
                        }
                    }

                    if ((haKakusa != null) && (max < haKakusa))
                    {
                        max = (int)haKakusa;
                    }
                }
            }

            if (max == -1) return;

            if (limitKakusa != null)
            {
                result.Kansokusa = max;
                if (result.Kansokusa > result.LimitKansokusa)
                {
                    result.OverKansokusa = true;
                }
            }
        }

        /// <summary>
        /// 高度定数差計算
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="limitKakusa">限界値</param>
        /// <param name="result">トラバース結果データ</param>
        /// <param name="pointDataList">ポイントデータリスト</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾊﾟﾗﾒｰﾀ</param>
        private static void CalKoudoJosusa(TkSurveyType tkSurveyType, int? limitKakusa,
                                                    ref TraverseResultData result,
                                                    List<TraversePointData> pointDataList,
                                                    List<TraversePointData> pointBackList)
        {
            // Unlike the other checks, this one uses the spread (max minus min) of KoudoJosu
            // values already stored and does not recompute them. Point 0 takes its back-list
            // entry's value when that value is set.
            result.LimitKoudoJosusa = limitKakusa;
            // min and max start at opposite extremes, so the first value found replaces both.
            int min = 360 * 3600;
            int max = -360 * 3600;
            int number = 0;

            for (int j = 0; j < pointDataList.Count; j++)
            {
                if ((j == 0) || (pointDataList[j].TkSurveyType == tkSurveyType))
                {
                    int? haKakusa = pointDataList[j].KoudoJosu;

                    if (j == 0)
                    {
                        int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                        if (bkIndex < pointBackList.Count)
                        {
                            if (pointBackList[bkIndex].KoudoJosu != null)
                            {
                                haKakusa = pointBackList[bkIndex].KoudoJosu;
                            }
                        }
                    }

                    if (haKakusa != null)
                    {
                        if (min > haKakusa)
                        {
                            min = (int)haKakusa;
                        }

                        if (max < haKakusa)
                        {
                            max = (int)haKakusa;
                        }
                        ++number;
                    }
                }
            }

            // A spread needs at least two values; with one or none the result keeps only its
            // limit. Example: 5, -3 and 8 give 8 - (-3) = 11.
            if (number <= 1) return;

            if (limitKakusa != null)
            {
                result.KoudoJosusa = max - min;
                if (result.KoudoJosusa > result.LimitKoudoJosusa)
                {
                    result.OverKoudoJosusa = true;
                }
            }
        }

        /// <summary>
        /// 内外角差計算
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="limitKakusa">限界値</param>
        /// <param name="result">トラバース結果データ</param>
        /// <param name="pointDataList">ポイントデータリスト</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾊﾟﾗﾒｰﾀ</param>
        private static void CalSetkanKakusa(TkSurveyType tkSurveyType, int? limitKakusa,
                                                    ref TraverseResultData result,
                                                    List<TraversePointData> pointDataList,
                                                    List<TraversePointData> pointBackList)
        {
            // Reads the SetkanKakusa values already set by CalSetKakusaMain without recomputing
            // them. Point 0 uses its back-list entry's value when that value is set.
            result.LimitSetkanKakusa = limitKakusa;

            int max = -1;
            for (int j = 0; j < pointDataList.Count; j++)
            {
                if ((j == 0) || (pointDataList[j].TkSurveyType == tkSurveyType))
                {
                    int? haKakusa = pointDataList[j].SetkanKakusa;

                    if (j == 0)
                    {
                        int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                        if (bkIndex < pointBackList.Count)
                        {
                            if (pointBackList[bkIndex].SetkanKakusa != null)
                            {
                                haKakusa = pointBackList[bkIndex].SetkanKakusa;
                            }
                        }
                    }

                    if ((haKakusa != null) && (max < haKakusa))
                    {
                        max = (int)haKakusa;
                    }
                }
            }

            if (max == -1) return;

            if (limitKakusa != null)
            {
                // When DistanceMeasureRound equals 0.0001, the limit is multiplied by 10 for this
                // comparison only, and result.LimitSetkanKakusa keeps the unscaled value. Example:
                // a limit of 5 is compared as 50.
                if (ConstantData.DistanceMeasureRound == 0.0001)
                {
                    limitKakusa = limitKakusa * 10;
                }

                result.SetkanKakusa = max;
                if (result.SetkanKakusa > limitKakusa)
                {
                    result.OverSetkanKakusa = true;
                }
            }
        }

        /// <summary>
        /// 平均水平角差計算
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="limitKakusa">限界値</param>
        /// <param name="result">トラバース結果データ</param>
        /// <param name="pointDataList">ポイントデータリスト</param>
        /// <param name="pointBackList">ﾊﾞｯｸ始点ﾊﾟﾗﾒｰﾀ</param>
        private static void CalHkakusa(TkSurveyType tkSurveyType, int? limitKakusa,
                                                    ref TraverseResultData result,
                                                    ref List<TraversePointData> pointDataList,
                                                    List<TraversePointData> pointBackList)
        {
            // Same pattern as CalBaikakusa for Hkakusa. Each included point is recomputed first,
            // and point 0 is recomputed again against its back-list entry when one exists.
            result.LimitHkakusa = limitKakusa;

            int max = -1;
            for (int j = 0; j < pointDataList.Count; j++)
            {
                if ((j == 0) || (pointDataList[j].TkSurveyType == tkSurveyType))
                {
                    pointDataList[j].CalHkakusa();
                    int? haKakusa = pointDataList[j].Hkakusa;

                    if (j == 0)
                    {
                        int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                        if (bkIndex < pointBackList.Count)
                        {
                            pointDataList[0].CalHkakusa(pointBackList[bkIndex].PointItemList);

                            if (pointDataList[0].Hkakusa != null)
                            {
                                haKakusa = pointDataList[0].Hkakusa;
                            }
                        }
                    }

                    if ((haKakusa != null) && (max < haKakusa))
                    {
                        max = (int)haKakusa;
                    }
                }
            }

            if (max == -1) return;

            if (limitKakusa != null)
            {
                result.Hkakusa = max;
                if (result.Hkakusa > result.LimitHkakusa)
                {
                    result.OverHkakusa = true;
                }
            }
            else
            {
                result.OverHkakusa = true;
            }
        }

        /// <summary>
        /// 開始角度計算
        /// </summary>
        /// <param name="traverseData">共有データ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="faceDirection">ﾌｫｱｰｽ種別</param>
        /// <returns>水平角ﾃﾞｰﾀ</returns>
        public static TsuikaiTSRawData CalStartAngle(TraverseData traverseData,
                                                      TraverseData.MeasureMode msrMode,
                                                      ref TraverseData.FaceDirectionType faceDirection)
        {
            if (traverseData != null)
            {
                TsuikaiTSRawData result = new TsuikaiTSRawData();

                // The next face follows the round. Round 0 gives face 1 and returns an empty
                // reading, and round 1 gives face 2. Round 2 stays on face 2 until face 2 is
                // finished, then moves to face 1. Round 3 stays on face 1 until it is finished,
                // then moves to face 2. Other rounds keep faceDirection as passed and return an
                // empty reading.
                switch (traverseData.CurrentTraverseNum)
                {
                    case 0:
                        faceDirection = TraverseData.FaceDirectionType.Face1;
                        break;
                    case 1:
                        faceDirection = TraverseData.FaceDirectionType.Face2;
                        result = CalTraverseTSRawData(traverseData, faceDirection);
                        break;
                    case 2:
                        {
                            bool bFace2 = ChkFaceFinish(traverseData, msrMode, TraverseData.FaceDirectionType.Face2);
                            faceDirection = (bFace2 == true) ? TraverseData.FaceDirectionType.Face1 : TraverseData.FaceDirectionType.Face2;
                            result = CalTraverseTSRawData(traverseData, faceDirection);
                            break;
                        }
                    case 3:
                        {
                            bool bFace1 = ChkFaceFinish(traverseData, msrMode, TraverseData.FaceDirectionType.Face1);
                            faceDirection = (bFace1 == true) ? TraverseData.FaceDirectionType.Face2 : TraverseData.FaceDirectionType.Face1;
                            result = CalTraverseTSRawData(traverseData, faceDirection);
                            break;
                        }
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// 開始角度計算
        /// </summary>
        /// <param name="traverseData">共有データ</param>
        /// <param name="faceDirection">ﾌｫｱｰｽ種別</param>
        /// <returns>水平角ﾃﾞｰﾀ</returns>
        public static TsuikaiTSRawData CalTraverseTSRawData(TraverseData traverseData, TraverseData.FaceDirectionType faceDirection)
        {
            /// 当該計算回数から既計算済の水平角を求める
            TsuikaiTSRawData result = new TsuikaiTSRawData();
            int traverseNum = traverseData.CurrentTraverseNum;
            int traverseNumH = traverseData.CurrentTraverseConformPrm.TraverseNumH;

            // The current point's round-1 item is the base. Without a point or item, the returned
            // reading stays empty.
            TraversePointData pntData = GetTraversePointData(traverseData);
            if (pntData != null)
            {
                TraversePointItemData itemData = Util.Find(pntData.PointItemList , (int)0);
                if(itemData!=null)
                {
                    Angle haOffset = (Angle)0.0;
                    Angle offset = (Angle)0.0;

                    CalcAngleOffset(traverseData.CurrentTraverseConformPrm, traverseNum, traverseNumH, faceDirection, ref haOffset, ref offset);

                    Angle va = Angle.DataEmpty;
                    // An offset of 180° or more means face 2, so the vertical angle is mirrored as
                    // 360° minus the face-1 value. Example: 85° becomes 275°.
                    if((double)offset >= Math.PI)
                        va = ((Angle)(360.0 * Math.PI / 180.0)) - itemData.VAngleR;
                    else
                        va = itemData.VAngleR;

                    // The horizontal angle is the round-1 face-1 angle plus the round's start
                    // offset and the face offset, not normalized here. Example: 30° with haOffset
                    // 90° and offset 180° gives 300°.
                    result.SetAngle(itemData.HAngleR + haOffset + offset, va);
                    result.SetSlopeDistance(itemData.SDistance1R);
                }
            }

            return result;
        }

        /// <summary>
        /// 角度加算算出
        /// </summary>
        /// <param name="traverseConfortPrm">トラバース適合条件</param>
        /// <param name="traverseNum">トラバース計算回数</param>
        /// <param name="traverseNumH">計算回数_平均回数</param>
        /// <param name="faceDirection">ﾌｫｱｰｽ種別</param>
        /// <param name="haOffset">設定値_水平角のｵﾌｾｯﾄ</param>
        /// <param name="offset">加算値_角度</param>
        private static void CalcAngleOffset(TraverseConformPrm traverseConfortPrm, int traverseNum, int traverseNumH, TraverseData.FaceDirectionType faceDirection, ref Angle haOffset, ref Angle offset)
        {
            /**
             * @brief 
             * 測角開始方向
             * 角度計算ルール
              	前測点       : ボタン入力の入力角度そのまま
              	        基点方向 : 計算上方水平角(1回目計測では基点が後視)
              	                 = 観測水平角(1回目計測) + 計算上Circle Right値
              	        対方方向 : ボタン入力の入力角度そのまま
              	後測点       : ボタン入力の入力角度+180°(入力角度を加算する)
              	        基点方向 : 計算上方水平角(1回目計測では基点が後視)
              	                 = 観測水平角(1回目計測) + 計算上Circle Right値
              	        対方方向 : ボタン入力の入力角度+180°(入力角度を加算する)
             */

            double sumOffset180_2 = (double)traverseConfortPrm.Start2HAfor2H - Math.PI;
            // Both round-2 start settings are reduced by 180°, while the round-3 start setting is
            // used as it is.
            double sumOffset180_3 = (double)traverseConfortPrm.Start2HAfor3H - Math.PI;
            double sumOffset3 = (double)traverseConfortPrm.Start3HAfor3H;

            switch (traverseNum)
            {
                case 1: /// 1回目計測
                default:
                    // Round 1, and any round number not listed, gets no horizontal offset. Face 2
                    // adds 180° through offset, while face 1 leaves offset as the caller passed
                    // it.
                    haOffset = (Angle)0.0;            // HA = 0 + Circle Right
                    if (faceDirection == TraverseData.FaceDirectionType.Face2)
                    {
                        offset = (Angle)Math.PI;
                    }
                    break;
                case 2: /// 2回目計測
                    if (faceDirection != TraverseData.FaceDirectionType.Face1)
                    {
                        // Round 2 uses the 2-round start when TraverseNumH is 2 and the 3-round
                        // start for any other count. Example: a Start2HAfor2H of 270° gives a
                        // haOffset of 90°, and face 2 adds another 180°.
                        haOffset = (Angle)((traverseNumH == 2) ? sumOffset180_2 : sumOffset180_3);
                        offset = (Angle)Math.PI;
                    }
                    else
                    {
                        haOffset = (Angle)((traverseNumH == 2) ? sumOffset180_2 : sumOffset180_3);
                        offset = (Angle)0.0;
                    }
                    break;
                case 3: /// 3回目計測
                    if (faceDirection != TraverseData.FaceDirectionType.Face1)
                    {
                        // Round 3 always uses the 3-round start; only the face offset differs
                        // between the two faces.
                        haOffset = (Angle)sumOffset3;
                        offset = (Angle)Math.PI;
                    }
                    else
                    {
                        haOffset = (Angle)sumOffset3;
                        offset = (Angle)0.0;
                    }
                    break;
            }
        }

        /// <summary>
        /// バック始点位置取得
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        public static int GetBkKubunIndex(TkSurveyType tkSurveyType, List<TraversePointData> pointBackList)
        {
            if (pointBackList != null)
            {
                // The first entry of the type wins. When none matches, Count is returned, which
                // callers read both as "no entry" through a < Count test and as the slot a new
                // entry would take. A null list returns 0.
                int foundIndex = pointBackList.FindIndex((TraversePointData input) => input.TkSurveyType == tkSurveyType);
                if ((0 <= foundIndex) && (foundIndex < pointBackList.Count))
                {
                    return foundIndex;
                }
                else
                {
                    return pointBackList.Count;
                }
            }
            return 0;
        }
        #region メソッド

        /// <summary>
        /// 全計測データ削除
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="rawData">TS計測データ</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointIndex">トラバースポイント数</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        public static void DelCurrentData(DataCenter dataCenter,
                                           TsuikaiTSRawData rawData,
                                           TraverseData.MeasureMode msrMode,
                                           TkSurveyType tkSurveyType,
                                           ref int pointIndex,
                                           ref List<TraversePointData> pointDataList,
                                           List<TraversePointData> pointBackList)
        {
            // In a remeasure, deleting at point 0 clears the reading only on the back-list entry
            // of the type. Nothing is removed from the database or from the point list here.
            if ((pointIndex == 0) &&
                (msrMode == TraverseData.MeasureMode.ReMsrTsuikai))
            {
                int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                if (bkIndex < pointBackList.Count)
                {
                    ClrObserves(bkIndex, pointBackList, rawData, msrMode);
                }
            }
            else
            {
                // ClrObserves returns -1 when no point exists at the index, and only a
                // non-negative result leads to the database delete.
                int index = ClrObserves(pointIndex, pointDataList, rawData, msrMode);
                if (index >= 0)
                {
                    TsuikaiDataControl.DeleteTsuikaiPoint(dataCenter, rawData);

                    // Deleting the first face-1 reading of round 1 that is not a retry removes the
                    // whole point, since that reading is the one SetRawData used to set its
                    // control data.
                    if (rawData.Face1 &&
                        (rawData.TsuikaiNumber == 1) &&
                        !rawData.RetryData)
                    {
                        pointDataList[pointIndex].RmrOrgData = null;
                        pointDataList.RemoveAt(pointIndex);
                    }

                    // Keeps the cursor inside the list once the point is gone. Example: with three
                    // points, deleting at index 2 leaves two, and pointIndex moves to 1.
                    if (pointIndex == pointDataList.Count)
                    {
                        pointIndex = pointIndex - 1;
                    }
                }
            }
        }

        /// <summary>
        /// 計測済情報のｸﾘｱ
        /// </summary>
        /// <param name="pointIndex">ポイント数</param>
        /// <param name="pointDataList">ボイントデータリスト</param>
        /// <param name="rawData">TSデータ</param>
        /// <param name="MsrMode">計測モード</param>
        private static int ClrObserves(int pointIndex,
                                        List<TraversePointData> pointDataList,
                                        TsuikaiTSRawData rawData,
                                        TraverseData.MeasureMode MsrMode)
        {
            TraversePointData pntData = Util.Find(pointDataList, pointIndex);

            if (pntData == null)
            {
                return -1;
            }

            // The item index is TsuikaiNumber - 1, and the face comes from the reading's Face1
            // flag. The value returned by the point's own clear method is passed back to the
            // caller.
            bool bFace1 = rawData.Face1;
            int rawIndex = rawData.TsuikaiNumber - 1;

            if (bFace1)
            {
                return pntData.ClrObservesF1(rawIndex, true, MsrMode);
            }
            else
            {
                return pntData.ClrObservesF2(rawIndex, true, MsrMode);
            }
        }

        /// <summary>
        /// ポイントデータ削除(F1F2)
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        public static void DelPointDataF1F2(ref TraverseData traverseData)
        {
            TraverseSvyData traverseDataBlock = traverseData.SvyData;
            // The point index is resolved as in GetTraversePointData. Any FaceDirection other than
            // Face1 takes the face-2 path, and the IDs the two helpers return are not used here.
            int pointIndex = GetTraversePointDataIndex(traverseData.SvyData.PointIndex, traverseData.SvyData.PointDataList);
            TkSurveyType tkSurveyType = traverseData.CurrentTkSurveyType;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;

            if (traverseData.FaceDirection == TraverseData.FaceDirectionType.Face1)
            {
                DelPointDataF1(traverseData.MsrMode, tkSurveyType, pointIndex, ref pointDataList, ref pointBackList);
            }
            else
            {
                DelPointDataF2(traverseData.MsrMode, tkSurveyType, pointIndex, ref pointDataList, ref pointBackList);
            }
        }
        /// <summary>
        /// ポイントデータ削除(F1)
        /// </summary>
        /// <param name="msrMode">トラバース計測状態</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointIndex">トラバースポイント数</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        private static int DelPointDataF1(TraverseData.MeasureMode msrMode,
                                           TkSurveyType tkSurveyType,
                                           int pointIndex,
                                           ref List<TraversePointData> pointDataList,
                                           ref List<TraversePointData> pointBackList)
        {
            // The saved record has OrgDataIdL set to 0, so only the face-1 side is carried.
            TsuikaiOrgData rmrOrgData = new TsuikaiOrgData
            {
                OrgDataIdL = 0
            };
            if ((pointIndex == 0) &&
                (msrMode == TraverseData.MeasureMode.ReMsrTsuikai))
            {
                int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                TraversePointData pntData = Util.Find(pointBackList, bkIndex);
                if (pntData != null)
                {
                    // The round-1 face-1 ID, angles and distances are pushed onto RmrOrgData
                    // before the ID is zeroed. Only the ID is zeroed; the angles stay on the item.
                    rmrOrgData.OrgDataIdR = pntData.PointItemList[0].RawDataIdR;
                    rmrOrgData.HAngle = pntData.PointItemList[0].HAngleR;
                    rmrOrgData.VAngle = pntData.PointItemList[0].VAngleR;
                    rmrOrgData.SDistance1 = pntData.PointItemList[0].SDistance1R;
                    rmrOrgData.SDistance2 = pntData.PointItemList[0].SDistance2R;

                    pntData.RmrOrgData.Add(rmrOrgData);
                    pntData.PointItemList[0].RawDataIdR = 0;
                }
            }
            else
            {
                TraversePointData pntData = Util.Find(pointDataList, pointIndex);
                if (pntData != null)
                {
                    rmrOrgData.OrgDataIdR = pntData.PointItemList[0].RawDataIdR;
                    rmrOrgData.HAngle = pntData.PointItemList[0].HAngleR;
                    rmrOrgData.VAngle = pntData.PointItemList[0].VAngleR;
                    rmrOrgData.SDistance1 = pntData.PointItemList[0].SDistance1R;
                    rmrOrgData.SDistance2 = pntData.PointItemList[0].SDistance2R;

                    pntData.RmrOrgData.Add(rmrOrgData);
                    pntData.PointItemList[0].RawDataIdR = 0;
                }
            }

            // Returns the saved face-1 ID, the one that was just zeroed on the item.
            return rmrOrgData.OrgDataIdR;
        }

        /// <summary>
        /// ポイントデータ削除(F2)
        /// </summary>
        /// <param name="msrMode">トラバース計測状態</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="pointIndex">トラバースポイント数</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        private static int DelPointDataF2(TraverseData.MeasureMode msrMode,
                                           TkSurveyType tkSurveyType,
                                           int pointIndex,
                                           ref List<TraversePointData> pointDataList,
                                           ref List<TraversePointData> pointBackList)
        {
            // Mirror of DelPointDataF1 for face 2. OrgDataIdR is 0, the face-2 ID, angles and
            // distances are saved, and RawDataIdL is zeroed.
            TsuikaiOrgData rmrOrgData = new TsuikaiOrgData
            {
                OrgDataIdR = 0
            };
            if ((pointIndex == 0) &&
                (msrMode == TraverseData.MeasureMode.ReMsrTsuikai))
            {
                int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
                TraversePointData pntData = Util.Find(pointBackList, bkIndex);
                if (pntData != null)
                {
                    rmrOrgData.OrgDataIdL = pntData.PointItemList[0].RawDataIdL;
                    rmrOrgData.HAngle = pntData.PointItemList[0].HAngleL;
                    rmrOrgData.VAngle = pntData.PointItemList[0].VAngleL;
                    rmrOrgData.SDistance1 = pntData.PointItemList[0].SDistance1L;
                    rmrOrgData.SDistance2 = pntData.PointItemList[0].SDistance2L;

                    pntData.RmrOrgData.Add(rmrOrgData);
                    pntData.PointItemList[0].RawDataIdL = 0;
                }
            }
            else
            {
                TraversePointData pntData = Util.Find(pointDataList, pointIndex);
                if (pntData != null)
                {
                    rmrOrgData.OrgDataIdL = pntData.PointItemList[0].RawDataIdL;
                    rmrOrgData.HAngle = pntData.PointItemList[0].HAngleL;
                    rmrOrgData.VAngle = pntData.PointItemList[0].VAngleL;
                    rmrOrgData.SDistance1 = pntData.PointItemList[0].SDistance1L;
                    rmrOrgData.SDistance2 = pntData.PointItemList[0].SDistance2L;

                    pntData.RmrOrgData.Add(rmrOrgData);
                    pntData.PointItemList[0].RawDataIdL = 0;
                }
            }

            return rmrOrgData.OrgDataIdL;
        }

        /// <summary>
        /// 追加測角ﾃﾞｰﾀ削除
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="traverseNum">トラバース計算回数</param>
        public static void DelTsuikaiData(ref TraverseData traverseData, int traverseNum)
        {
            TraverseSvyData traverseDataBlock = traverseData.SvyData;
            TkSurveyType tkSurveyType = traverseData.CurrentTkSurveyType;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraversePointData> pointBackList = traverseData.SvyData.PointBackList;
            DelTsuikaiDataMain(tkSurveyType, traverseNum, traverseData.MsrMode, ref pointDataList, ref pointBackList);
        }

        /// <summary>
        /// 追加測角ﾃﾞｰﾀ削除
        /// </summary>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="traverseNum">トラバース計算回数</param>
        /// <param name="msrMode">TS計測状態</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="pointBackList">トラバースバックポ始データ</param>
        private static void DelTsuikaiDataMain(TkSurveyType tkSurveyType,
                                                int traverseNum,
                                                TraverseData.MeasureMode msrMode,
                                                ref List<TraversePointData> pointDataList,
                                                ref List<TraversePointData> pointBackList)
        {
            // Clears round traverseNum on both faces, for the back-list entry of the type and for
            // every later point of that type. Point 0 itself is left untouched.
            int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
            TraversePointData bkhaPoint = Util.Find(pointBackList, bkIndex);
            int index = traverseNum - 1;

            if (bkhaPoint != null)
            {
                // Both clear calls' return values are pushed as one record, the same shape
                // RestoreID later pops.
                TsuikaiOrgData orgData = new TsuikaiOrgData
                {
                    OrgDataIdR = bkhaPoint.ClrObservesF1(index, false, msrMode),
                    OrgDataIdL = bkhaPoint.ClrObservesF2(index, false, msrMode)
                };

                bkhaPoint.RmrOrgData.Add(orgData);
            }

            // Starts at 1 so point 0 is skipped. Points are selected by type, as RestoreID selects
            // them, so each push here pairs with one pop there.
            for (int i = 1; i < pointDataList.Count; i++)
            {
                TraversePointData pntData = Util.Find(pointDataList, i);
                if ((pntData != null) && (pntData.TkSurveyType == tkSurveyType))
                {
                    TsuikaiOrgData orgData = new TsuikaiOrgData
                    {
                        OrgDataIdR = pntData.ClrObservesF1(index, false, msrMode),
                        OrgDataIdL = pntData.ClrObservesF2(index, false, msrMode)
                    };

                    pntData.RmrOrgData.Add(orgData);
                }
            }
        }

        /// <summary>
        /// 対回ﾃﾞｰﾀ完了有無確認
        /// </summary>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        private static bool IsFinishedBSPointRL(List<TraversePointData> pointDataList)
        {
            // True only when point 0's round-1 item holds both face angles.
            TraversePointItemData itemData = Util.Find(Util.Find(pointDataList, 0).PointItemList, 0);

            if ((itemData != null) &&
                itemData.HAngleR.HasValue &&
                itemData.HAngleL.HasValue)
                return true;

            return false;
        }

        /// <summary>
        /// 計測データIDを元に戻す
        /// </summary>
        private static void RestoreID(TkSurveyType tkSurveyType, int traverseNum, ref List<TraversePointData> pointDataList, ref List<TraversePointData> pointBackList)
        {
            // Reverses DelTsuikaiDataMain. For the back-list entry and each later point of the
            // type, the last pushed record is popped and its two IDs are written back into item
            // traverseNum - 1. Each of those points needs at least one pushed record.
            int bkIndex = GetBkKubunIndex(tkSurveyType, pointBackList);
            TraversePointData bkhaPoint = Util.Find(pointBackList, bkIndex);
            if (bkhaPoint != null)
            {
                /// 保存していたスタックの最後のﾃﾞｰﾀを抜き取り、計測ﾃﾞｰﾀIDを戻す
                int orgDataCounter = bkhaPoint.RmrOrgData.Count - 1;
                TsuikaiOrgData orgData = bkhaPoint.RmrOrgData[orgDataCounter];
                bkhaPoint.PointItemList[traverseNum - 1].RawDataIdR = orgData.OrgDataIdR;
                bkhaPoint.PointItemList[traverseNum - 1].RawDataIdL = orgData.OrgDataIdL;
                bkhaPoint.RmrOrgData.RemoveAt(orgDataCounter);
            }

            for (int i = 1; i < pointDataList.Count; i++)
            {
                // Only the IDs are restored. The angle and distance values saved in the record are
                // dropped along with it.
                if (pointDataList[i].TkSurveyType == tkSurveyType)
                {
                    /// 保存していたスタックの最後のﾃﾞｰﾀを抜き取り、計測ﾃﾞｰﾀIDを戻す
                    int orgDataCounter = pointDataList[i].RmrOrgData.Count - 1;
                    TsuikaiOrgData orgData = pointDataList[i].RmrOrgData[orgDataCounter];

                    pointDataList[i].PointItemList[traverseNum - 1].RawDataIdR = orgData.OrgDataIdR;
                    pointDataList[i].PointItemList[traverseNum - 1].RawDataIdL = orgData.OrgDataIdL;
                    pointDataList[i].RmrOrgData.RemoveAt(orgDataCounter);
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 完了済ﾃﾞｰﾀに完了ﾌﾗｸﾞをたてる。
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        public static void PutSuccesFlag(TraverseData traverseData)
        {
            int traverseNum = traverseData.CurrentTraverseNum;
            TsuikaiStation station = traverseData.TraverseStation;
            List<TraverseConformPrm> traverseConformPrmList = traverseData.TraverseConformPrmList;
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            List<TraverseResultData> resultDataList = traverseData.SvyData.ResultDataList;

            PutSuccesFlagMain(traverseData.DataCenter, traverseNum, station, traverseConformPrmList, pointDataList, resultDataList);
        }

        /// <summary>
        /// 完了済ﾃﾞｰﾀに完了ﾌﾗｸﾞをたてる。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="traverseNum">トラバースポイント数</param>
        /// <param name="station">トラバース作業局</param>
        /// <param name="traverseConformPrmList">トラバース適合条件</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="resultDataList">トラバース結果データ</param>
        private static void PutSuccesFlagMain(DataCenter dataCenter, int traverseNum,
                                                TsuikaiStation station,
                                                List<TraverseConformPrm> traverseConformPrmList,
                                                List<TraversePointData> pointDataList,
                                                List<TraverseResultData> resultDataList)
        {
            /// 適合条件単位でﾙｰﾌﾟさせる。
            foreach (TraverseConformPrm traverseConformPrm in traverseConformPrmList)
            {
                // With no result data at all, every conformance type is flagged complete without
                // any check.
                if (resultDataList.Count == 0)
                {
                    /// 作業局計測ﾃﾞｰﾀに完了ﾌﾗｸﾞを立てる。
                    TsuikaiDataControl.SetSuccesStatus(dataCenter, station, traverseConformPrm.TkSurveyType);
                }
                else
                {
                    // Otherwise a type is flagged once for each result of that type whose points
                    // have finished all rounds according to EndOfTsuikai.
                    foreach (TraverseResultData traverseResultData in resultDataList)
                    {
                        /// 適合条件毎に比べてπ分上下差が規定内か判定しトラバースの計算が
                        /// 終わったかを判定する
                        if ((traverseResultData.TkSurveyType == traverseConformPrm.TkSurveyType) &&
                            EndOfTsuikai(traverseNum, pointDataList, traverseConformPrm.TkSurveyType, traverseConformPrm.TraverseNumH))
                        {
                            /// 作業局計測ﾃﾞｰﾀに完了ﾌﾗｸﾞを立てる。
                            TsuikaiDataControl.SetSuccesStatus(dataCenter, station, traverseConformPrm.TkSurveyType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// トラバースの計算が終わったかを判定する
        /// </summary>
        /// <param name="currentTraverseNum">トラバース計算回数</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        /// <param name="tkSurveyType">トラバース適合条件</param>
        /// <param name="traverseNumH">平均回数</param>
        private static bool EndOfTsuikai(int currentTraverseNum, List<TraversePointData> pointDataList,
                                                    TkSurveyType tkSurveyType, int traverseNumH)
        {
            // 1回だけと平均回数0は必ず0が存在するので計算が終わる
            if ((traverseNumH == 0) && (currentTraverseNum == 1))
            {
                return true;
            }

            // Each point of the type needs both face angles in each of the first traverseNumH
            // items. A list with no point of the type gives true, and so does a count of 0 in a
            // round after the first, since the inner loop never runs.
            foreach (TraversePointData traverseData in pointDataList)
            {
                if (traverseData.TkSurveyType == tkSurveyType)
                {
                    for (int i = 0; i < traverseNumH; ++i)
                    {
                        // Check points need only item 0, so their later rounds are never required.
                        if ((traverseData.PointType == TkPointType.Check) && (i > 0))
                        {
                            break;
                        }

                        TraversePointItemData itemData = traverseData.PointItemList[i];
                        if ((!itemData.HAngleR.HasValue) || (!itemData.HAngleL.HasValue))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        #endregion
        /// <summary>
        /// 終了回数取得
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <returns>終了回数</returns>
        public static int GetEndTraverseNum(TraverseData traverseData)
        {
            int traverseNumH = traverseData.CurrentTraverseConformPrm.TraverseNumH;
            // Point 0's items decide the end round.
            List<TraversePointItemData> pointItemList = traverseData.SvyData.PointDataList[0].PointItemList;
            return GetEndTraverseNumMain(traverseNumH, pointItemList);
        }

        /// <summary>
        /// 終了回数取得
        /// </summary>
        /// <param name="traverseNumH">平均回数</param>
        /// <param name="pointItemList">水平角計測データ</param>
        /// <returns>終了回数</returns>
        private static int GetEndTraverseNumMain(int traverseNumH, List<TraversePointItemData> pointItemList)
        {
            int i = 0;

            // Counts the leading items of point 0 that hold a face-1 angle, up to traverseNumH.
            // Example: a count of 3 with items 0 and 1 set and item 2 empty gives 2.
            for (; i < traverseNumH; i++)
            {
                if (!pointItemList[i].HAngleR.HasValue)
                {
                    break;
                }
            }

            return i;
        }

        /// <summary>
        /// 全ﾎﾟｲﾝﾄ最大水平角差を求める
        /// </summary>
        /// <param name="traverseData">トラバースデータ</param>
        /// <param name="msrEndNum">トラバース終了回数</param>
        public static int CalcMaxHkakusa(TraverseData traverseData, int msrEndNum)
        {
            List<TraversePointData> pointDataList = traverseData.SvyData.PointDataList;
            return CalcMaxHkakusaMain(msrEndNum, pointDataList);
        }

        /// <summary>
        /// 全ﾎﾟｲﾝﾄ最大水平角差を求める
        /// </summary>
        /// <param name="msrEndNum">トラバース終了回数</param>
        /// <param name="pointDataList">トラバースポイントデータ</param>
        private static int CalcMaxHkakusaMain(int msrEndNum, List<TraversePointData> pointDataList)
        {
            // Returns the 1-based round whose item holds the largest absolute HaKakusa over all
            // points, among the first msrEndNum items. Returns 1 when no value exists.
            int resultTraverseNum = 1;
            int maxHangleDif = -1;

            for (int j = 0; j < msrEndNum; j++)
            {
                foreach (TraversePointData pntData in pointDataList)
                {
                    if (pntData.PointItemList.Count > j)
                    {
                        TraversePointItemData itemIemData = Util.Find(pntData.PointItemList, j);
                        if (itemIemData != null)
                        {
                            if (itemIemData.HaKakusa.HasValue)
                            {
                                // The maximum starts at -1, so even a difference of 0 is recorded.
                                // A strict comparison keeps the earliest round on ties. Example: a
                                // largest value of 5 in round 1 and 8 in round 2 gives 2.
                                int AbsData = Math.Abs(itemIemData.HaKakusa.Value);
                                if (maxHangleDif < AbsData)
                                {
                                    maxHangleDif = AbsData;
                                    resultTraverseNum = j + 1;
                                }
                            }
                        }
                    }
                }
            }
            return resultTraverseNum;
        }
    }
    }
