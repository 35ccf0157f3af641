/*
 * Builds point names for form-control measurements and writes one measured observation to the
 * database. Names get the worker-type string from FormCtrlPrmIO at the head or tail. The next name
 * counts up from the typed name, or from the last recorded form-control point name. DoWork takes
 * the coordinate from the raw data and stores it. It then adds a measure row to the work group and
 * drops the earlier row of the same composed point and worker type. Last, it returns the first
 * target point not yet measured. OverWriteMeasurePoint writes an edited name, code and note back
 * in one transaction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理データ 記録
    /// </summary>
    /// <remarks>
    /// Records one form-control observation of FormCtrlData: the measured coordinate (recorded
    /// function FormControl) with its raw data, and a FormControlMeasurePnt row in the group of the
    /// current work info that names the cross section, build form and targeted composed point (or
    /// the typed code). A re-measure of the same point by the same worker type replaces the earlier
    /// row. Point names carry the string FormCtrlPrmIO sets for the worker type.
    /// </remarks>
    public class FormCtrlRecord
    {
        /// <summary>
        /// 非同期メソッドの結果 (asyncはoutを使えないため)
        /// </summary>
        public class AsyncData
        {
            /// <summary>
            /// 記録できたか
            /// </summary>
            public bool Result { get; set; }

            /// <summary>
            /// 続けて計測する構成点 (対象の構成点を全て計測したらnull)
            /// </summary>
            public ComposedPoint ComposedPoint { get; set; }
        }

        public FormCtrlRecord(FormCtrlData formCtrlData)
        {
            this.FormCtrlData = formCtrlData;
        }

        /// <summary>
        /// May be null: naming then falls back to the Controled string with no last name,
        /// GetReMeasuredPointName yields an empty name, and both recording methods return a failed
        /// result.
        /// </summary>
        private FormCtrlData FormCtrlData { get; set; }

        #region 点名

        /// <summary>
        /// 点名に付ける文字列 (計測区分ごと) と位置
        /// </summary>
        private static string GetAddString(FormCtrlPrmIO prm, FormControlMeasurePoint.MeasureSectionType type)
        {
            // Null settings strings and unlisted types both give an empty string, which makes
            // AddTypeString return the point name unchanged.
            switch (type)
            {
                case FormControlMeasurePoint.MeasureSectionType.Controled:
                    return prm.StringControled ?? string.Empty;
                case FormControlMeasurePoint.MeasureSectionType.QualityInspection:
                    return prm.StringQualityInspection ?? string.Empty;
                case FormControlMeasurePoint.MeasureSectionType.BySupervisor:
                    return prm.StringBySupervisor ?? string.Empty;
                case FormControlMeasurePoint.MeasureSectionType.ByInspector:
                    return prm.StringByInspector ?? string.Empty;
                case FormControlMeasurePoint.MeasureSectionType.ExtraFormControl:
                    return prm.StringExtraFormControl ?? string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 点名に計測区分の文字列を付ける (付いているときはそのまま)
        /// </summary>
        public static string AddTypeString(string pointName, string addString, FormCtrlPrmIO.Position position)
        {
            string name = pointName ?? string.Empty;
            // A null name becomes empty, and with no mark to add the name is returned as it is, so
            // "12" with an empty mark stays "12".
            if (string.IsNullOrEmpty(addString) || string.IsNullOrEmpty(name))
            {
                return name;
            }
            // The mark is added only once: with head mark "X", "12" becomes "X12" while "X12" is
            // returned unchanged; the tail case below works the same way at the end.
            if (position == FormCtrlPrmIO.Position.Head && !name.StartsWith(addString))
            {
                return addString + name;
            }
            if (position == FormCtrlPrmIO.Position.Tail && !name.EndsWith(addString))
            {
                return name + addString;
            }
            // Reached when the mark is already in place or the position is neither Head nor Tail.
            return name;
        }

        /// <summary>
        /// 次の点名。点名が空なら最後に記録した出来形管理の点名の次 (無いときは"1")。
        /// 接尾の文字列は番号を進める前に外して付け直す。
        /// </summary>
        public static string NextPointName(string pointName, string lastPointName, int increment, string addString, FormCtrlPrmIO.Position position)
        {
            // A typed name wins; lastPointName is used only when the caller gave none.
            string name = string.IsNullOrEmpty(pointName) ? lastPointName : pointName;
            if (string.IsNullOrEmpty(name))
            {
                // With nothing to count from, numbering starts at "1", e.g. "1X" for tail mark
                // "X".
                return AddTypeString("1", addString, position);
            }
            // The tail mark is stripped only when something is left in front of it, so the counter
            // sees the bare name: "12X" with tail mark "X" passes "12" to IncrementPointName and
            // gets "X" appended to the result. A head mark is not stripped and goes to the
            // incrementer as part of the name.
            bool tail = position == FormCtrlPrmIO.Position.Tail && !string.IsNullOrEmpty(addString) && name.EndsWith(addString) && name.Length > addString.Length;
            if (tail)
            {
                name = name.Substring(0, name.Length - addString.Length);
            }
            name = PointNameUtility.IncrementPointName(name, increment);
            return AddTypeString(name, addString, position);
        }

        /// <summary>
        /// 次の点名を取得する
        /// </summary>
        public void GetNextPointName(ref string pointName)
        {
            // Both parameter sets are read on each call, so the mark, its position and the step
            // come from the settings as they stand now.
            var prm = new FormCtrlPrmIO();
            prm.Read();
            var namePrm = new NamePrmIO();
            namePrm.Read();
            string last = string.Empty;
            // The last recorded form-control name is fetched only when no name was given, because
            // NextPointName ignores it otherwise.
            if (string.IsNullOrEmpty(pointName) && this.FormCtrlData != null)
            {
                last = CoordinateControl.GetLastMeasurePointNameByRecordedFunction(this.FormCtrlData.DataCenter, RecordedFunction.FormControl);
            }
            FormControlMeasurePoint.MeasureSectionType type = (this.FormCtrlData != null) ? this.FormCtrlData.WorkerType : FormControlMeasurePoint.MeasureSectionType.Controled;
            pointName = NextPointName(pointName, last, namePrm.Increment, GetAddString(prm, type), prm.AddPosition);
        }

        /// <summary>
        /// 再計測の点名を取得する (構成点がこの計測区分で計測済みならその点名、そうでなければ空)
        /// </summary>
        public void GetReMeasuredPointName(ref string pointName)
        {
            FormControlMeasurePoint measured = this.FindMeasured();
            // Gives an empty string, never null, when the composed point has no earlier
            // measurement of this worker type or that measurement has no coordinate.
            pointName = (measured != null && measured.SurveyCoordinate != null) ? (measured.SurveyCoordinate.PointName ?? string.Empty) : string.Empty;
        }

        /// <summary>
        /// 対象の構成点をこの計測区分で記録した計測点 (無いときはnull)
        /// </summary>
        private FormControlMeasurePoint FindMeasured()
        {
            if (this.FormCtrlData == null || this.FormCtrlData.ComposedPoint == null)
            {
                return null;
            }
            ComposedPoint composedPoint = this.FormCtrlData.ComposedPoint.GetComposedPoint();
            if (composedPoint == null)
            {
                return null;
            }
            // The search uses both the composed point and the worker type, so a point measured
            // only under another worker type is not found and counts as a first measurement.
            return this.FormCtrlData.FormCtrlControl.FindMeasurePointByComposedPoint(composedPoint, this.FormCtrlData.WorkerType);
        }

        #endregion

        #region 記録

        /// <summary>
        /// 計測結果を記録する
        /// </summary>
        /// <param name="pointName">点名</param>
        /// <param name="rawData">計測生データ</param>
        /// <param name="targetDataList">計測中の管理対象 (続けて計測する構成点を探す)</param>
        public async Task<AsyncData> DoWork(string pointName, BaseRawData rawData, List<FormCtrlSetup.TargetData> targetDataList)
        {
            // Starts as a failed result with no next point; every early return hands this back
            // unchanged.
            var result = new AsyncData { Result = false };
            FormCtrlData data = this.FormCtrlData;
            if (data == null || data.DataCenter == null || rawData == null)
            {
                MesBox.ShowError(Properties.Resources.CommonMessage_FailedRecordCoord);
                return result;
            }
            if (string.IsNullOrEmpty(pointName))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
                return result;
            }
            DataCenter dataCenter = data.DataCenter;
            // The observed coordinate must have a 2D position; without one nothing is written to
            // the database.
            Coordinate coord = dataCenter.GetTargetCoordinate(rawData, false);
            if (!coord.IsExist2D())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return result;
            }

            var prm = new FormCtrlPrmIO();
            prm.Read();
            FormControlMeasurePoint measurePoint = data.FormControlMeasurePoint;
            // The mark is added before anything else, so the duplicate-name check and the
            // comparison with the earlier measurement both use the marked name.
            string name = AddTypeString(pointName, GetAddString(prm, data.WorkerType), prm.AddPosition);
            SurveyCoordinate coordinate = ReferencePotionRecordTool.GetCoordinate(coord, name, measurePoint.TargetPointCode, measurePoint.Note, SurveyCoordinate.RecordedFunctionT.FormControl);
            coordinate.Type = SurveyCoordinate.TypeT.MeasurePoint;

            // A re-measure keeps the point: its earlier coordinate is overwritten.
            FormControlMeasurePoint previous = this.FindMeasured();
            // When the earlier measurement had another name, the new coordinate is recorded as a
            // new point after the duplicate-name check. A failed check, like a failed write below,
            // returns before any measure row exists.
            if (previous != null && previous.SurveyCoordinate != null && previous.SurveyCoordinate.PointName == name)
            {
                coordinate.CoordID = previous.SurveyCoordinate.CoordID;
            }
            else if (!await ReferencePotionRecordTool.CheckSameName(dataCenter, coordinate))
            {
                return result;
            }

            if (!await ReferencePotionRecordTool.RecordToDB_Coordinate(dataCenter, coordinate, rawData))
            {
                return result;
            }

            // Null when only a typed code targets the point; the build form and target point IDs
            // are then stored as null and only the user code names the point.
            ComposedPoint composedPoint = (data.ComposedPoint != null) ? data.ComposedPoint.GetComposedPoint() : null;
            // Position across the current cross section; when it cannot be found, cumulative
            // distance and centre-line offset are stored as DataEmpty.
            RoadPositionEx position = RoadPositionEx.Calculate(data.XSection, coord);

            var pnt = new DbFormControlMeasurePnt();
            // The row joins the measure-point group of the current work info.
            pnt.FCMsrPntsID = data.FormCtrlControl.GetMeasurePntsID(data.WorkInfo);
            // Any raw data that is not TSRawData has its ID stored as GPS raw data.
            if (rawData is TSRawData)
            {
                pnt.TSRawID = rawData.RawID;
            }
            else
            {
                pnt.GPSRawID = rawData.RawID;
            }
            // Zero IDs are stored as null, and the template ID is always 0.
            pnt.XSectionID = (data.XSection != null && data.XSection.XSectionID != 0) ? (int?)data.XSection.XSectionID : null;
            pnt.BuildFormID = (composedPoint != null && composedPoint.BuildFormID != 0) ? (int?)composedPoint.BuildFormID : null;
            pnt.TemplateID = 0;
            pnt.TargetPointID = (composedPoint != null && composedPoint.ComposedPntID != 0) ? (int?)composedPoint.ComposedPntID : null;
            pnt.UserCode = measurePoint.TargetPointCode ?? string.Empty;
            pnt.CumulativeDist = (position != null) ? position.CumulativeDist : Distance.DataEmpty;
            pnt.CLOffset = (position != null) ? position.CLLength : Distance.DataEmpty;
            pnt.Note = measurePoint.Note ?? string.Empty;
            pnt.AddToDB(dataCenter.DBConnection);

            // The earlier row is removed only after the new row has been added, so a failure while
            // adding leaves the earlier measurement in place.
            if (previous != null)
            {
                data.FormCtrlControl.DeleteFromDBRecordMeasurePoint(previous);
            }
            // Called after both database changes, so whatever list it builds reflects the new row
            // and the removed one before FindNextPoint checks which points are still open.
            data.FormCtrlControl.InitListFormCtrlMeasurePnts();

            measurePoint.SurveyCoordinate = coordinate;
            measurePoint.CLLength = pnt.CLOffset;
            measurePoint.MeasureCumulative = pnt.CumulativeDist;
            // Only the Controled type keeps a flag on the composed point; other worker types are
            // looked up through FormCtrlControl each time.
            if (composedPoint != null && data.WorkerType == FormControlMeasurePoint.MeasureSectionType.Controled)
            {
                composedPoint.MeasuredFormCtrl = true;
            }

            result.Result = true;
            result.ComposedPoint = FindNextPoint(data, composedPoint, targetDataList);
            return result;
        }

        /// <summary>
        /// 管理対象のうち、この計測区分でまだ計測していない構成点 (無いときはnull)
        /// </summary>
        private static ComposedPoint FindNextPoint(FormCtrlData data, ComposedPoint recorded, List<FormCtrlSetup.TargetData> targetDataList)
        {
            // Walks targets and their points in list order and returns the first open point,
            // skipping the one just recorded by reference. For example, with targets [p1, p2] and
            // [p3], p1 just recorded and p2 already measured, p3 is returned; null means every
            // target point is done.
            if (targetDataList == null)
            {
                return null;
            }
            foreach (FormCtrlSetup.TargetData target in targetDataList)
            {
                if (target == null || target.ComposedPointList == null)
                {
                    continue;
                }
                foreach (ComposedPoint point in target.ComposedPointList)
                {
                    if (point == null || point == recorded)
                    {
                        continue;
                    }
                    bool measured = (data.WorkerType == FormControlMeasurePoint.MeasureSectionType.Controled)
                        ? point.MeasuredFormCtrl
                        : data.FormCtrlControl.CheckMeasuredByComposedPoint(point, data.WorkerType);
                    if (!measured)
                    {
                        return point;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 記録済み計測点の点名・コード・備考を書き換える
        /// </summary>
        /// <param name="pointNameOld">書き換える前の点名</param>
        /// <returns>書き換えたらtrue</returns>
        public async Task<bool> OverWriteMeasurePoint(string pointNameOld)
        {
            // The caller has already edited the name, code and note on the in-memory measure
            // point; pointNameOld is its name before the edit.
            FormCtrlData data = this.FormCtrlData;
            FormControlMeasurePoint measurePoint = (data != null) ? data.FormControlMeasurePoint : null;
            if (measurePoint == null || measurePoint.SurveyCoordinate == null || data.DataCenter == null)
            {
                return false;
            }
            DataCenter dataCenter = data.DataCenter;
            SurveyCoordinate coordinate = measurePoint.SurveyCoordinate;
            if (string.IsNullOrEmpty(coordinate.PointName))
            {
                await MesBox.ShowWarningAsync(Properties.Resources.CommonMessage_InputPointName);
                return false;
            }
            // The duplicate check runs only on a rename, and a match with this point's own CoordID
            // does not count as a duplicate.
            if (coordinate.PointName != pointNameOld)
            {
                SurveyCoordinate exist;
                if (CoordinateControl.CheckExistSameNameCoordinateByInput(dataCenter, coordinate, out exist) && exist.CoordID != coordinate.CoordID)
                {
                    await MesBox.ShowWarningAsync(Properties.Resources.DataEditFormCtrlMessage_SameName);
                    return false;
                }
            }

            coordinate.PointCode = measurePoint.TargetPointCode;
            coordinate.Note = measurePoint.Note;
            // The row is read before the transaction begins; a missing row returns false with
            // nothing changed.
            DBManager.Tables.TblFormControlMeasurePnt tbl = DBManager.Tables.TblFormControlMeasurePnt.ReadFromDB(dataCenter.DBConnection, measurePoint.DbFormControlMeasurePnt.FCMsrPntID);
            if (tbl == null)
            {
                return false;
            }
            // Coordinate and measure row change together: a failed coordinate update rolls back,
            // and an exception rolls back and is rethrown.
            dataCenter.DBConnection.BeginTransaction();
            try
            {
                if (!CoordinateControl.UpdateToDB_Coordinate(dataCenter, coordinate))
                {
                    dataCenter.DBConnection.RollBackTransaction();
                    return false;
                }
                tbl.UserCode = measurePoint.TargetPointCode ?? string.Empty;
                tbl.Note = measurePoint.Note ?? string.Empty;
                tbl.UpdateToDB(dataCenter.DBConnection);
                dataCenter.DBConnection.CommitTransaction();
            }
            catch
            {
                dataCenter.DBConnection.RollBackTransaction();
                throw;
            }
            // Done only after a commit, so the list is left as it was when the update fails.
            data.FormCtrlControl.InitListFormCtrlMeasurePnts();
            return true;
        }

        #endregion
    }
}
