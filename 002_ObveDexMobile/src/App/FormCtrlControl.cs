/*
 * Loads recorded form-control points in two layers: first the groups, filtered to the selected
 * horizontal, then each group's points. Each point is wrapped with its group's measure type, the
 * coordinate found through its TS, GNSS or imported raw record, and its target point code. The
 * result is cached in MeasurePointList, and every lookup filters that cache, taking the last match
 * as the newest in DB order. GetMeasurePntsID reuses or adds a group for given work info, and
 * deleting a point clears the cache so the next lookup reloads.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理 計測点の管理
    /// </summary>
    /// <remarks>
    /// Reads the recorded form-control points (FormControlMeasurePnts groups and their points) of
    /// the selected road once and answers the views' questions from that list: which points of a
    /// type or cross section were recorded, whether a composed point has been measured, and the
    /// worker info of the last group. InitListFormCtrlMeasurePnts drops the list so the next
    /// question reads the DB again.
    /// </remarks>
    public class FormCtrlControl
    {
        /// <summary>
        /// 計測点群のClassification (MeasureSectionTypeの順)
        /// </summary>
        private static readonly string[] Classifications = { "FormControl", "QualityInspection", "bySupervisor", "byInspector", "ExtraFormControl", "Any" };

        /// <summary>
        /// 作業情報 (計測点群の情報)
        /// </summary>
        public class WorkInfo
        {
            /// <summary>
            /// The defaults are empty strings and Controled, which match a group stored with empty
            /// observer, work name and note.
            /// </summary>
            public WorkInfo()
            {
                this.Worker = string.Empty;
                this.WorkerType = FormControlMeasurePoint.MeasureSectionType.Controled;
                this.WorkName = string.Empty;
                this.WorkNote = string.Empty;
            }

            /// <summary>
            /// 作業情報をまとめて設定する
            /// </summary>
            public void SetData(string worker, FormControlMeasurePoint.MeasureSectionType workerType, string workName, string workNote)
            {
                // Null strings are stored as empty, so GetMeasurePntsID compares them equal to
                // empty DB fields.
                this.Worker = worker ?? string.Empty;
                this.WorkerType = workerType;
                this.WorkName = workName ?? string.Empty;
                this.WorkNote = workNote ?? string.Empty;
            }

            /// <summary>
            /// 計測者
            /// </summary>
            public string Worker { get; set; }

            /// <summary>
            /// 計測区分
            /// </summary>
            public FormControlMeasurePoint.MeasureSectionType WorkerType { get; set; }

            /// <summary>
            /// 工種名
            /// </summary>
            public string WorkName { get; set; }

            /// <summary>
            /// 備考
            /// </summary>
            public string WorkNote { get; set; }
        }

        /// <summary>
        /// DataCenter may be null. GetMeasurePntsList and the delete method test for that, but
        /// GetMeasurePntsID and the point lookups use its DB connection directly.
        /// </summary>
        public FormCtrlControl(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }

        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 記録済み計測点 (未読込はnull)
        /// </summary>
        private List<FormControlMeasurePoint> MeasurePointList { get; set; }

        #region 変換

        /// <summary>
        /// 計測点群のClassificationを計測区分にする (不明な文字列はAny)
        /// </summary>
        public static FormControlMeasurePoint.MeasureSectionType ConvertToMeasureSectionType(string classification)
        {
            // The array index equals the enum value because the array follows the
            // MeasureSectionType order. For example, "bySupervisor" is at index 2, which gives
            // BySupervisor. The match is exact and case-sensitive, and null or any other text
            // falls through to Any.
            for (int i = 0; i < Classifications.Length; i++)
            {
                if (Classifications[i] == classification)
                {
                    return (FormControlMeasurePoint.MeasureSectionType)i;
                }
            }
            return FormControlMeasurePoint.MeasureSectionType.Any;
        }

        /// <summary>
        /// 計測区分を計測点群のClassificationにする
        /// </summary>
        public static string ConvertToClassification(FormControlMeasurePoint.MeasureSectionType type)
        {
            // The enum value is used as an array index, so a value outside 0 to 5 throws
            // IndexOutOfRangeException.
            return Classifications[(int)type];
        }

        #endregion

        #region 計測点群

        /// <summary>
        /// 選択中の道路の計測点群 (古い順)
        /// </summary>
        private static List<DbFormControlMeasurePnts> GetMeasurePntsList(DataCenter dataCenter)
        {
            var result = new List<DbFormControlMeasurePnts>();
            // With no data center or connection, the result is an empty list rather than null, so
            // callers can call FindLast directly.
            if (dataCenter != null && dataCenter.DBConnection != null)
            {
                List<DbFormControlMeasurePnts> list = DbFormControlMeasurePnts.GetMeasurePntsListFromDB(dataCenter.DBConnection);
                if (list != null)
                {
                    int alignmentID = GetAlignmentID(dataCenter);
                    // An ID of 0 (no horizontal selected) keeps groups of every alignment.
                    // Otherwise only groups of the current horizontal remain.
                    result.AddRange(list.FindAll(input => alignmentID == 0 || input.AlignmentID == alignmentID));
                }
            }
            return result;
        }

        private static int GetAlignmentID(DataCenter dataCenter)
        {
            return (dataCenter.Horizontal != null) ? dataCenter.Horizontal.HorizontalID : 0;
        }

        /// <summary>
        /// 前回の計測者と備考を取得する
        /// </summary>
        /// <returns>その区分の計測点群があればtrue</returns>
        public static bool GetLastInfo(DataCenter dataCenter, FormControlMeasurePoint.MeasureSectionType workerType, ref string worker, ref string workNote)
        {
            string classification = ConvertToClassification(workerType);
            // FindLast picks the last group of that classification in the order the DB returned
            // them.
            DbFormControlMeasurePnts last = GetMeasurePntsList(dataCenter).FindLast(input => input.Classification == classification);
            if (last != null)
            {
                // The ref values are changed only when a group is found, so callers keep whatever
                // they passed in otherwise.
                worker = last.Observer ?? string.Empty;
                workNote = last.Note ?? string.Empty;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 作業情報を保存する (同じ情報の計測点群が最後にあればそれを使う)
        /// </summary>
        public void SetFormCtrlMeasureInfomation(WorkInfo info)
        {
            // The group ID is discarded. This call only makes sure a matching group exists.
            GetMeasurePntsID(info);
        }

        /// <summary>
        /// 作業情報の計測点群IDを取得する。その区分の最後の計測点群と情報が違えば新しく登録する。
        /// </summary>
        public int GetMeasurePntsID(WorkInfo info)
        {
            string classification = ConvertToClassification(info.WorkerType);
            DbFormControlMeasurePnts last = GetMeasurePntsList(this.DataCenter).FindLast(input => input.Classification == classification);
            // A group is reused only when it is the last of its classification and its observer,
            // work name and note all match, with null treated as empty. Changing any one of them,
            // or recording under another group in between, starts a new group.
            if (last != null
                && (last.Observer ?? string.Empty) == (info.Worker ?? string.Empty)
                && (last.WorkName ?? string.Empty) == (info.WorkName ?? string.Empty)
                && (last.Note ?? string.Empty) == (info.WorkNote ?? string.Empty))
            {
                return last.FCMsrPntsID;
            }

            var record = new DbFormControlMeasurePnts();
            record.Classification = classification;
            record.Observer = info.Worker ?? string.Empty;
            record.WorkName = info.WorkName ?? string.Empty;
            record.Note = info.WorkNote ?? string.Empty;
            // The new group takes the current horizontal's ID, or 0 when none is selected, the
            // same value the filter in GetMeasurePntsList uses.
            record.AlignmentID = GetAlignmentID(this.DataCenter);
            record.Deliverable = true;
            record.AddToDB(this.DataCenter.DBConnection);
            // Returns the ID as the record holds it after AddToDB.
            return record.FCMsrPntsID;
        }

        #endregion

        #region 計測点

        /// <summary>
        /// 読み込んだ計測点を破棄する (次の問い合わせでDBから読み直す)
        /// </summary>
        public void InitListFormCtrlMeasurePnts()
        {
            // Only the cache is dropped. The next call to GetMeasurePointList rebuilds it with one
            // query per group plus the coordinate and composed-point lookups for each point.
            this.MeasurePointList = null;
        }

        /// <summary>
        /// 記録済みの全ての計測点 (記録順)
        /// </summary>
        private List<FormControlMeasurePoint> GetMeasurePointList()
        {
            // The cache is built on first use and reused until InitListFormCtrlMeasurePnts clears
            // it, so DB changes made elsewhere are not seen until then.
            if (this.MeasurePointList == null)
            {
                var result = new List<FormControlMeasurePoint>();
                foreach (DbFormControlMeasurePnts group in GetMeasurePntsList(this.DataCenter))
                {
                    FormControlMeasurePoint.MeasureSectionType type = ConvertToMeasureSectionType(group.Classification);
                    List<DbFormControlMeasurePnt> pnts = DbFormControlMeasurePnt.GetMeasurePntListFromDB(this.DataCenter.DBConnection, group.FCMsrPntsID);
                    if (pnts != null)
                    {
                        foreach (DbFormControlMeasurePnt pnt in pnts)
                        {
                            result.Add(new FormControlMeasurePoint(pnt, type, ReadSurveyCoordinate(pnt), ReadTargetPointCode(pnt)));
                        }
                    }
                }
                this.MeasurePointList = result;
            }
            return this.MeasurePointList;
        }

        /// <summary>
        /// 計測点の生データに結び付いた座標 (無いときはnull)
        /// </summary>
        private SurveyCoordinate ReadSurveyCoordinate(DbFormControlMeasurePnt pnt)
        {
            // The first raw ID present decides the source: TS first, then GNSS, then imported
            // data. A later ID is not tried even if the earlier lookup finds nothing.
            if (pnt.TSRawID.HasValue)
            {
                return CoordinateControl.SearchCoordinateByTSRawDataID(this.DataCenter, pnt.TSRawID.Value);
            }
            if (pnt.GPSRawID.HasValue)
            {
                return CoordinateControl.SearchCoordinateByGNSSRawDataID(this.DataCenter, pnt.GPSRawID.Value);
            }
            if (pnt.ImpRawID.HasValue)
            {
                DbImpRawData raw = DbImpRawData.SearchDB(this.DataCenter.DBConnection, pnt.ImpRawID.Value);
                // An imported raw record leads to a coordinate only through its CoordID. Without
                // that ID, null is returned.
                if (raw != null && raw.CoordID.HasValue)
                {
                    return CoordinateControl.SearchCoordinateByID(this.DataCenter, raw.CoordID.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// 対象構成点のコード (構成点が無いときは入力コード)
        /// </summary>
        private string ReadTargetPointCode(DbFormControlMeasurePnt pnt)
        {
            // The typed UserCode is also used when the target ID is set but no composed point with
            // that ID is found.
            if (pnt.TargetPointID.HasValue)
            {
                DbComposedPnt composedPnt = DbComposedPnt.SearchDB(this.DataCenter.DBConnection, pnt.TargetPointID.Value);
                if (composedPnt != null)
                {
                    return composedPnt.CPCode;
                }
            }
            return pnt.UserCode;
        }

        /// <summary>
        /// 全ての区分の記録済み計測点
        /// </summary>
        public List<FormControlMeasurePoint> GetRecordMeasurePointListEx()
        {
            // The list is a copy, so callers may add or remove entries without changing the cache.
            // The point objects themselves are shared with it.
            return new List<FormControlMeasurePoint>(GetMeasurePointList());
        }

        /// <summary>
        /// 区分の記録済み計測点
        /// </summary>
        public List<FormControlMeasurePoint> GetRecordMeasurePointList(FormControlMeasurePoint.MeasureSectionType type)
        {
            // FindAll returns a new list, so changes to it do not reach the cache.
            return GetMeasurePointList().FindAll(input => input.Type == type);
        }

        /// <summary>
        /// 区分の横断面で記録した計測点
        /// (設計横断面はXSectionID、任意断面は累加距離で照合する)
        /// </summary>
        public List<FormControlMeasurePoint> GetRecordMeasurePointList(FormControlMeasurePoint.MeasureSectionType type, XSection xSection)
        {
            return GetRecordMeasurePointList(type).FindAll(input => IsOnXSection(input, xSection));
        }

        private static bool IsOnXSection(FormControlMeasurePoint point, XSection xSection)
        {
            if (xSection == null)
            {
                return false;
            }
            int? xSectionID = point.DbFormControlMeasurePnt.XSectionID;
            // A nonzero XSectionID is a design cross section and is matched by ID only. An ID of 0
            // is an arbitrary section, which a point matches when it has no XSectionID (or 0) and
            // its cumulative distance compares equal after rounding.
            if (xSection.XSectionID != 0)
            {
                return xSectionID.HasValue && xSectionID.Value == xSection.XSectionID;
            }
            return (!xSectionID.HasValue || xSectionID.Value == 0) && RoundCalc.Compare(point.MeasureCumulative, xSection.CumulativDist) == 0;
        }

        /// <summary>
        /// 構成点を対象に記録した最新の計測点 (無いときはnull)
        /// DBの構成点はIDで、手入力の構成点はコードで照合する
        /// </summary>
        public FormControlMeasurePoint FindMeasurePointByComposedPoint(ComposedPoint composedPoint, FormControlMeasurePoint.MeasureSectionType type)
        {
            if (composedPoint == null)
            {
                return null;
            }
            // A DB composed point is matched by ID. A hand-entered one (ID 0) is matched by code,
            // and only against points that have no target ID, so a code typed by hand never
            // matches a point linked to a DB composed point.
            if (composedPoint.ComposedPntID != 0)
            {
                return FindMeasurePointByComposedPointID(composedPoint.ComposedPntID, type);
            }
            return GetRecordMeasurePointList(type).FindLast(input => !input.TargetPointID.HasValue && input.TargetPointCode == composedPoint.Code);
        }

        /// <summary>
        /// 構成点IDを対象に記録した最新の計測点 (無いときはnull)
        /// </summary>
        public FormControlMeasurePoint FindMeasurePointByComposedPointID(int composedPntID, FormControlMeasurePoint.MeasureSectionType type)
        {
            // FindLast returns the most recently loaded match, so only the newest record for the
            // point counts.
            return GetRecordMeasurePointList(type).FindLast(input => input.TargetPointID.HasValue && input.TargetPointID.Value == composedPntID);
        }

        /// <summary>
        /// 構成点が出来形管理で計測済みか
        /// </summary>
        public bool CheckMeasurePointControlByComposedPoint(ComposedPoint composedPoint)
        {
            return FindMeasurePointByComposedPoint(composedPoint, FormControlMeasurePoint.MeasureSectionType.Controled) != null;
        }

        /// <summary>
        /// 構成点が区分で計測済みか
        /// </summary>
        public bool CheckMeasuredByComposedPoint(ComposedPoint composedPoint, FormControlMeasurePoint.MeasureSectionType type)
        {
            return FindMeasurePointByComposedPoint(composedPoint, type) != null;
        }

        /// <summary>
        /// 記録済み計測点を削除する
        /// </summary>
        /// <returns>削除できたらtrue</returns>
        public bool DeleteFromDBRecordMeasurePoint(FormControlMeasurePoint point)
        {
            // Returns false without any DB access when there is no point or connection.
            if (point == null || this.DataCenter == null || this.DataCenter.DBConnection == null)
            {
                return false;
            }
            bool result = DBManager.Tables.TblFormControlMeasurePnt.DeleteFromDB(this.DataCenter.DBConnection, point.DbFormControlMeasurePnt.FCMsrPntID);
            // The cache is dropped whether or not the delete succeeded.
            InitListFormCtrlMeasurePnts();
            return result;
        }

        #endregion
    }
}
