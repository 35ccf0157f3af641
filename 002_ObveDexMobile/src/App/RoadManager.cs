/*
 * Creates, renames and deletes road alignments in the job database and keeps DataCenter's selected
 * road in step. Create and IsSamaRoad use SearchDbByName, a case-insensitive name lookup, to
 * refuse duplicates, and report the outcome as RoadNameCompareType. Create also writes a matching
 * DbHorizontal with the alignment's ID and makes it the selected road. Edit renames both records.
 * Delete first clears the selection when the deleted road is the open one, then removes related
 * data in one transaction.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理（路線）　新規登録、編集、削除
    /// </summary>
    public class RoadManager
    {
        /// <summary>
        /// 路線名重複チェック
        /// </summary>
        public enum RoadNameCompareType
        {
            /// <summary>正常でDBに未だ登録されていない</summary>
            Success,
            /// <summary>入力内容がDBにすでに存在している</summary>
            Exsit,
            /// <summary>編集中のDB内容と同じ名前が指定されている</summary>
            SameName,
            /// <summary>DB未接続</summary>
            Error,
        }

        //************************************************************
        // DB関連
        //************************************************************
        /// <summary>
        /// 新規出来形管理（路線）作成  路線は未選択状態
        /// </summary>
        public static RoadNameCompareType Create(DataCenter dataCenter, string roadName, Distance intervalMain, HorizontalMethod method)
        {
            // Returns Error when DataCenter, its connection or the name is missing; a duplicate
            // name yields Exsit and nothing is written.
            if (dataCenter != null && dataCenter.DBConnection != null && !string.IsNullOrEmpty(roadName))
            {
                var resultAlignment = SearchDbByName(dataCenter.DBConnection, roadName);
                // Util.Find at index 0 decides whether a match exists; only a null result leads to
                // registration.
                if (Util.Find(resultAlignment, 0) == null)
                {
                    // 新規登録
                    var newAlignment = new DbAlignment();
                    newAlignment.Name = roadName;
                    // The alignment is added before the horizontal is built, and the horizontal
                    // takes its AlignmentID as HorizontalID, which links the two records.
                    newAlignment.AddToDB(dataCenter.DBConnection);

                    var newHorizontal = new DbHorizontal();
                    // Example: with a non-default PointDspStyle and intervalMain 20, IntervalMain
                    // is 1 and IntervalSub is 20; with the default style both are 20.
                    newHorizontal.IntervalMain = dataCenter.PointDspStyle != default(PointDspStyle) ?
                        1 : intervalMain;     // 出来型管理(命名間隔)か指定間隔測定の場合、"1"を設定
                    newHorizontal.IntervalSub = intervalMain;
                    newHorizontal.Name = newAlignment.Name;
                    newHorizontal.HorizontalID = newAlignment.AlignmentID;
                    // The new road starts empty, with an undone input state and zero start, end,
                    // cumulative distance and length.
                    newHorizontal.InputStat = InputStat.Undone;
                    newHorizontal.StartStationNO = 0;
                    newHorizontal.StartAddDist = 0;
                    newHorizontal.CumulativeDist = 0;
                    newHorizontal.Length = 0;
                    newHorizontal.EndStationNO = 0;
                    newHorizontal.EndAddDist = 0;
                    newHorizontal.Method = method;
                    newHorizontal.AddToDB(dataCenter.DBConnection);

                    // RoadSelectで選択状態にする
                    dataCenter.Horizontal = newHorizontal;
                    dataCenter.Horizontal.HorizontalID = newAlignment.AlignmentID;
                    // The new road is already in DataCenter.Horizontal when SetSelectRoad runs,
                    // and it receives an empty XSectType as its cross-section data.
                    RoadSelect.SetSelectRoad(ref dataCenter, newAlignment, newHorizontal, new XSectType());
                    return RoadNameCompareType.Success;
                }
                return RoadNameCompareType.Exsit;
            }
            return RoadNameCompareType.Error;
        }

        /// <summary>
        /// 名前が一致する路線をDBから検索する
        /// </summary>
        private static List<DbAlignment> SearchDbByName(DBConnection dbConnection, string roadName)
        {
            // Returns null rather than an empty list when the connection or name is missing or the
            // alignment list cannot be read.
            if (dbConnection != null && !string.IsNullOrEmpty(roadName))
            {
                var resultAlignment = DbAlignment.GetAlignmentListFromDB(dbConnection);
                if (resultAlignment != null)
                {
                    // Both names are compared after ToUpper, so "road1" and "ROAD1" count as the
                    // same road.
                    return resultAlignment.FindAll((input) => { return input.Name.ToUpper() == roadName.ToUpper(); });
                }
            }
            return null;
        }

        /// <summary>
        /// 路線名の重複をチェックする
        /// </summary>
        public static RoadNameCompareType IsSamaRoad(DataCenter dataCenter, DbAlignment alignment, string roadName)
        {
            // Returns Error when DataCenter or the alignment is null or the name is empty.
            if (dataCenter != null && alignment != null && !string.IsNullOrEmpty(roadName))
            {
                // An exact, case-sensitive match with the alignment's current name returns
                // SameName without querying the database. Any other name is looked up
                // case-insensitively and yields Exsit or Success.
                if (alignment.Name != roadName)
                {
                    // 自分以外の登録があるか
                    var resultAlignment = SearchDbByName(dataCenter.DBConnection, roadName);
                    if (Util.Find(resultAlignment, 0) != null)
                    {
                        return RoadNameCompareType.Exsit;
                    }
                    return RoadNameCompareType.Success;
                }
                return RoadNameCompareType.SameName;
            }
            return RoadNameCompareType.Error;
        }

        /// <summary>
        /// 路線名を編集する。
        /// </summary>
        public static bool Edit(DataCenter dataCenter, DbAlignment alignment, string roadName)
        {
            if (dataCenter != null && alignment != null)
            {
                // The alignment row is renamed first. The horizontal with the same ID is then
                // looked up and renamed, so both records carry the same name.
                alignment.Name = roadName;
                alignment.UpdateToDB(dataCenter.DBConnection);

                var resultHorizontal = DbHorizontal.SearchDB(dataCenter.DBConnection, alignment.AlignmentID);
                if (resultHorizontal != null)
                {
                    resultHorizontal.Name = alignment.Name;

                    // If the renamed road is the open one, the in-memory Horizontal is renamed
                    // too, so views that read DataCenter.Horizontal.Name pick up the new name.
                    if (dataCenter.Horizontal.HorizontalID == alignment.AlignmentID)
                    {
                        dataCenter.Horizontal.Name = alignment.Name;
                    }
                    // 更新
                    resultHorizontal.UpdateToDB(dataCenter.DBConnection);

                    // Returns true only when the horizontal record was found and updated; without
                    // it, the alignment is still renamed but false is returned.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 出来形管理（路線）削除
        /// 路線と関連データを削除する
        /// </summary>
        public static bool Delete(DataCenter dataCenter, DbAlignment alignment)
        {
            try
            {
                // 今合成しているひと?
                if (alignment.AlignmentID == dataCenter.Horizontal.HorizontalID)
                {
                    dataCenter.Horizontal.HorizontalID = 0;
                    dataCenter.CoordinateControlList.InitialRoadCoordinate(dataCenter.DBConnection, dataCenter.Horizontal);
                    dataCenter.CoordinateControlList.OnCreateCadLayer(null, EventArgs.Empty);
                    if (dataCenter.XSectType != null)
                    {
                        dataCenter.XSectType.Clear();
                    }
                }

                // Related data is removed inside one transaction. Any exception is caught, the
                // catch rolls back, and the method returns false instead of throwing.
                dataCenter.DBConnection.BeginTransaction();
                DbAlignment.DeleteRelatedDataFromDB(dataCenter.DBConnection, alignment.AlignmentID, true, true);
                dataCenter.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                dataCenter.DBConnection.RollBackTransaction();
            }
            return false;
        }


    }
}
