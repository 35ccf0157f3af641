/*
 * Turns a stakeout measurement into a recorded result point and writes the matching log and
 * database entries. CalcCoordinate must run first: it stores the StakeoutInfo, stamps the current
 * station on total-station raw data and computes the measured coordinate. The instance
 * GetCoordinate then relabels that coordinate with the user's name, code and note. AddToDB and
 * LogWrite then work on the same StakeoutInfo, and LogWrite chooses a per-mode writer from the
 * stakeout type. SOInfoAddToDB is a static path that records a coordinate stakeout into the snap
 * tables without that instance state.
 */
using System;
using ObveDex.Mobile.DBManager;
using static ObveDex.Mobile.Common.CoordinateControl;
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 杭打ち結果の座標計算と記録を行うクラス
    /// </summary>
    public class StakeoutMsrRecordCoordTool
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StakeoutMsrRecordCoordTool(DataCenter dataCenter)
        {
            // The data center supplies the current station, the target coordinate calculation, the
            // log writer and the database used by CalcCoordinate, AddToDB and the log writers.
            this.DataCenter = dataCenter;
        }

        /// <summary>
        /// DataCenter
        /// </summary>
        private DataCenter DataCenter
        {
            get;
            set;
        }

        /// <summary>
        /// 杭打ち実測情報
        /// </summary>
        public StakeoutInfo StakeoutInfo
        {
            // Null until CalcCoordinate receives non-null input. GetCoordinate, AddToDB and
            // LogWrite dereference it, so they must not be called before that.
            get;
            private set;
        }

        /// <summary>
        /// 距離測定情報
        /// </summary>
        private BaseRawData RawData
        {
            // Holds the same raw data object as StakeoutInfo.RawData, so the name and code written
            // by SetRawData are also visible through StakeoutInfo when logging and saving.
            get;
            set;
        }

        /// <summary>
        /// 杭打ち実測の座標
        /// </summary>
        public SurveyCoordinate Coord
        {
            // Holds the coordinate computed by CalcCoordinate at first. Each call of the public
            // GetCoordinate then replaces it with one carrying the user's name, code, note and the
            // measurement time.
            get;
            private set;
        }

        /// <summary>
        /// 結果となる座標を計算する。
        /// </summary>
        /// <param name="stakeoutInfo"></param>
        /// <returns></returns>
        public bool CalcCoordinate(StakeoutInfo stakeoutInfo)
        {
            if (stakeoutInfo != null)
            {
                // Both RawData and the local variable end up referring to stakeoutInfo.RawData, or
                // to null when the info carries none.
                this.RawData = stakeoutInfo.RawData;

                BaseRawData rawData = null;
                if (stakeoutInfo.RawData != null)
                {
                    rawData = stakeoutInfo.RawData;
                }

                //器械高を設定する
                SetStakeoutInfo(this.DataCenter, ref stakeoutInfo);
                this.StakeoutInfo = stakeoutInfo;

                SurveyCoordinate coord = new SurveyCoordinate();
                // When there is no raw data, CalcCoordinateMain fails and the method returns
                // false. Coord then keeps its previous value, although StakeoutInfo has already
                // been replaced.
                if (CalcCoordinateMain(this.DataCenter, rawData, ref coord))
                {
                    //画面で表示するための処理
                    coord = GetCoordinate(coord.Coordinate
                        , coord.PointName, coord.PointCode, coord.Note
                        , stakeoutInfo.StakeoutType);
                    this.Coord = coord;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 距離測定情報に器械高を設定する。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        /// <returns></returns>
        private static bool SetStakeoutInfo(DataCenter dataCenter, ref StakeoutInfo stakeoutInfo)
        {
            if (dataCenter != null
                && stakeoutInfo != null && stakeoutInfo.RawData != null)
            {
                // Only total-station raw data gets the station ID. Other raw data is left as it
                // is, yet the method still returns true.
                if (stakeoutInfo.RawData is TSRawData tsRawData)
                {
                    tsRawData.StationID = dataCenter.CurrentStation.StationID;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 距離測定情報から杭打ち実測の座標を計算する。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="rawData"></param>
        /// <param name="svCoord"></param>
        /// <returns></returns>
        private static bool CalcCoordinateMain(DataCenter dataCenter, BaseRawData rawData
            , ref SurveyCoordinate svCoord)
        {
            // A null argument is replaced by a new coordinate, and the coordinate is emptied
            // before the checks. A false result therefore leaves it empty rather than holding old
            // values.
            if (svCoord == null)
            {
                svCoord = new SurveyCoordinate();
            }
            svCoord.Empty();
            if (dataCenter != null && rawData != null)
            {
                Coordinate coord = dataCenter.GetTargetCoordinate(rawData, false);
                svCoord.Coordinate = coord;
                svCoord.PointName = rawData.PointName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 杭打ち実測の座標を取得する。
        /// </summary>
        /// <param name="coord">杭打ち実測の座標</param>
        /// <param name="pointName">測定したTSコードの杭打ち点名</param>
        /// <param name="code">測定したTSコード</param>
        /// <param name="note">備考</param>
        /// <param name="pointType">杭打ち点の種類</param>
        /// <returns>杭打ち結果の座標</returns>
        private static SurveyCoordinate GetCoordinate(Coordinate coord, string pointName,
            string code, string note, StakeoutType pointType)
        {
            SurveyCoordinate result = new SurveyCoordinate();

            result.DataSource = SurveyCoordinate.DataSourceT.Measure;
            result.Type = 64;
            // Both road stakeout types are recorded under the road stakeout function; every other
            // stakeout type is recorded as a plain stakeout.
            if (pointType == StakeoutType.StakeoutRoad_List ||
            pointType == StakeoutType.StakeoutRoad_Point)
            {
                result.RecordedFunction = SurveyCoordinate.RecordedFunctionT.StakeoutRoad;
            }
            else
            {
                result.RecordedFunction = SurveyCoordinate.RecordedFunctionT.Stakeout;
            }
            result.Coordinate = coord;
            result.PointName = pointName;
            result.PointCode = code;
            result.Note = note;

            return result;
        }

        /// <summary>
        /// スタック書込み用の杭打ち結果の座標を取得する。
        /// </summary>
        /// <param name="pointName">測定したTSコードの杭打ち点名</param>
        /// <param name="code">測定したTSコード</param>
        /// <param name="note">備考</param>
        /// <returns>杭打ち結果の座標</returns>
        public SurveyCoordinate GetCoordinate(string pointName, string code, string note)
        {
            // The stored coordinate's position is kept and only the labels change; the stakeout
            // type decides the recorded function, as in the static overload.
            SurveyCoordinate result = GetCoordinate(this.Coord.Coordinate
                , pointName, code, note, this.StakeoutInfo.StakeoutType);
            BaseRawData rawData = this.RawData;
            // Name and code are also written into the raw data, so the log and database entries
            // agree with the returned coordinate.
            SetRawData(pointName, code, ref rawData);
            this.RawData = rawData;

            // 測定時刻を設定する
            result.TimeStamp = this.RawData.TimeStamp;

            // The result, now carrying the raw data's measurement time, becomes the new Coord so
            // that later calls build on it.
            this.Coord = result;
            return result;
        }

        /// <summary>
        /// 距離測定情報に点名とコードを設定する。
        /// </summary>
        /// <param name="pointName"></param>
        /// <param name="code"></param>
        /// <param name="rawData"></param>
        /// <returns></returns>
        private static bool SetRawData(string pointName, string code
            , ref BaseRawData rawData)
        {
            // Returns false and changes nothing when there is no raw data.
            if (rawData != null)
            {
                rawData.PointName = pointName;
                rawData.PointCode = code;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 杭打ち結果をDBに保存する。
        /// </summary>
        public bool AddToDB(SurveyCoordinate measureCoordinate)
        {
            // The measured coordinate must be stored on StakeoutInfo first, because AddToDBMain
            // reads it from there alongside the target coordinate.
            this.StakeoutInfo.MeasureCoordinate = measureCoordinate;
            return AddToDBMain(DataCenter, StakeoutInfo.TargetCoordinate, StakeoutInfo);
        }

        /// <summary>
        /// 杭打ち結果をDBに保存する。
        /// </summary>
        /// <returns></returns>
        private static bool AddToDBMain(DataCenter dataCenter, SurveyCoordinate stakeCoord, StakeoutInfo stakeoutInfo)
        {
            // The target coordinate object inside StakeoutInfo is changed in place to type 256
            // before the stakeout record is written. The call counts as successful when the
            // recorder returns a nonzero value.
            stakeCoord.Type = 256;

            //杭打ち結果DB追加
            return CoordinateControl.RecordToDB_StakeoutData(dataCenter, stakeCoord
                        , stakeoutInfo.MeasureCoordinate
                        , stakeoutInfo.RawData
                        , stakeoutInfo.StakeoutType) != 0;
        }

        /// <summary>
        /// Stakeoutログの書込み
        /// </summary>
        /// <param name="pointName">杭打ち結果の点名</param>
        /// <param name="allData">サークルからの杭打ち点情報</param>
        /// <param name="message">メッセージ表示</param>
        public void LogWrite(string pointName, StakeoutAllLogic allData, bool message)
        {
            // Measureコントロールの中にある点名をセットする
            if (!string.IsNullOrEmpty(pointName))
            {
                // An empty or null name leaves the measured coordinate's name untouched. For
                // coordinate stakeouts, the log writer then falls back to the target point's name.
                this.StakeoutInfo.MeasureCoordinate.PointName = pointName;
            }
            LogWrite(this.DataCenter, this.StakeoutInfo, allData, message);
        }

        /// <summary>
        /// Stakeoutログの書込み
        /// </summary>
        public static void LogWrite(DataCenter dataCenter, StakeoutInfo stakeoutInfo, StakeoutAllLogic allData, bool message)
        {
            // The stakeout type picks the writer and passes it the matching logic object from
            // allData, so allData must not be null for any type except the coordinate types. Types
            // not listed write nothing, but the record message still appears when message is true.
            switch (stakeoutInfo.StakeoutType)
            {
                case StakeoutType.StakeoutCoord:
                case StakeoutType.StakeoutCoord_List:
                    {
                        CoordStakeoutLogMain(dataCenter, stakeoutInfo);

                        break;
                    }
                case StakeoutType.StakeoutAngleDistance:
                    {
                        AngleDistanceStakeoutLogMain(dataCenter, stakeoutInfo, allData.StakeoutAngleDistanceLogic);

                        break;
                    }
                case StakeoutType.StakeoutOffset:
                    {
                        OffsetStakeoutLogMain(dataCenter, stakeoutInfo, allData.StakeoutOffsetLogic);
                        break;
                    }
                case StakeoutType.StakeoutCornerCut_Line:
                case StakeoutType.StakeoutCornerCut_Curve:
                    // Both corner cut types are dispatched on the corner logic's own CornerType,
                    // not on which of the two stakeout types arrived. A CornerType other than Line
                    // or Curve logs nothing.
                    switch (allData.StakeoutCornerLogic.CornerType)
                    {
                        case StakeoutCornerLogic.CornerStyle.Line:
                            {
                                CornerLStakeoutLogMain(dataCenter, stakeoutInfo, allData.StakeoutCornerLogic);
                                break;
                            }
                        case StakeoutCornerLogic.CornerStyle.Curve:
                            {
                                CornerCStakeoutLogMain(dataCenter, stakeoutInfo, allData.StakeoutCornerLogic);
                                break;
                            }
                    }
                    break;
                case StakeoutType.StakeoutDivision:
                    {
                        DivisionStakeoutLogMain(dataCenter, stakeoutInfo, allData.StakeoutDivisionLogic);

                        break;
                    }
                case StakeoutType.StakeoutRoad_Point:
                    {
                        // Road stakeouts log the StakeoutInfo held by the road point logic rather
                        // than the stakeoutInfo argument, so that logic object must not be null.
                        RoadStakeoutLogMain(dataCenter, allData.StakeoutRoadPointLogic.StakeoutInfo);
                        break;
                    }
                case StakeoutType.StakeoutRoad_List:
                    {
                        RoadStakeoutLogMain(dataCenter, allData.StakeoutRoadPointLogic.StakeoutInfo);
                        break;
                    }
            }
            if (message)
            {
                MesBox.ShowRecordLogMessage();
            }
        }

        /// <summary>
        /// 座標キープ杭打ちログの書込み
        /// </summary>
        /// <param name="measureCoordinate"></param>
        private void CoordLog(SurveyCoordinate measureCoordinate)
        {
            // A null coordinate writes nothing; otherwise the coordinate is logged with its own
            // class text.
            if (measureCoordinate == null)
            {
                return;
            }

            //ログ書込
            LogRecord.CoordinateLog(this.DataCenter, measureCoordinate, measureCoordinate.Class);
        }

        /// <summary>
        /// 座標キープ杭打ちログの書込み
        /// </summary>
        /// <param name="measureCoordinate"></param>
        private void CoordStakeoutLog(SurveyCoordinate measureCoordinate)
        {
            // These instance wrappers store the measured coordinate on StakeoutInfo and then call
            // the static writer with the instance's data center.
            this.StakeoutInfo.MeasureCoordinate = measureCoordinate;
            CoordStakeoutLogMain(this.DataCenter, this.StakeoutInfo);
        }

        /// <summary>
        /// 座標キープ杭打ちログの書込み
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        private static void CoordStakeoutLogMain(DataCenter dataCenter, StakeoutInfo stakeoutInfo)
        {
            // A measured coordinate with no name takes the target point's name, and this change
            // stays on the caller's StakeoutInfo after logging.
            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            // 実測座標点名が入力されていない場合
            if (string.IsNullOrEmpty(stakeoutInfo.MeasureCoordinate.PointName))
            {
                // デフォルトの点名と同じにする。
                stakeoutInfo.MeasureCoordinate.PointName = stakeoutInfo.TargetCoordinate.PointName;
            }

            logRecord.LogChildStkCoord(stakeoutInfo.TargetCoordinate, stakeoutInfo.RawData
                , stakeoutInfo.MeasureCoordinate, dataCenter);
        }

        /// <summary>
        /// 路線杭打ちログの書込み
        /// </summary>
        /// <param name="measureCoordinate"></param>
        private void RoadStakeoutLog(SurveyCoordinate measureCoordinate)
        {
            this.StakeoutInfo.MeasureCoordinate = measureCoordinate;
            RoadStakeoutLogMain(this.DataCenter, this.StakeoutInfo);
        }

        /// <summary>
        /// 路線杭打ちログの書込み
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        private static void RoadStakeoutLogMain(DataCenter dataCenter, StakeoutInfo stakeoutInfo)
        {
            // A road calculation block with a single stakeout attribute of 0 is opened and closed
            // first. The child record with the target, raw data and measured coordinate is written
            // after it.
            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            // 路線杭打ち計算タグ
            logRecord.LogStart(TagNo.StkRoadCalc);
            // 杭打ち区分（属性）
            logRecord.LogOutAtrb(AtrNo.StkRoad_Stkeout, 0);
            logRecord.LogEnd();
            logRecord.LogChildStkRoad(stakeoutInfo.TargetCoordinate, stakeoutInfo.RawData
                , stakeoutInfo.MeasureCoordinate, dataCenter);
        }

        /// <summary>
        /// オフセット杭打ちログの書込み
        /// </summary>
        /// <param name="measureCoordinate"></param>
        /// <param name="offsetLogicData"></param>
        private void OffsetStakeoutLog(SurveyCoordinate measureCoordinate, StakeoutLineOffsetLogic offsetLogicData)
        {
            this.StakeoutInfo.MeasureCoordinate = measureCoordinate;
            OffsetStakeoutLogMain(this.DataCenter, this.StakeoutInfo, offsetLogicData);
        }

        /// <summary>
        /// オフセット杭打ちログの書込み
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        /// <param name="OffsetLogicData"></param>
        private static void OffsetStakeoutLogMain(DataCenter dataCenter, StakeoutInfo stakeoutInfo, BaseStakeoutOffsetLogic OffsetLogicData)
        {
            // Nothing is logged when the data center, the stakeout info or the offset logic is
            // null.
            if (dataCenter == null || stakeoutInfo == null || OffsetLogicData == null)
            {
                return;
            }

            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            // オフセット杭打ち計算タグ
            logRecord.LogStart(TagNo.StkOfsLineCalc);

            // 以下、属性値
            // 座標設定
            logRecord.LogOutAtrb(AtrNo.SvOfsL_CPointCoordSetting, (int)OffsetLogicData.SelectWayCoord);

            // 座標Ｐ１
            logRecord.LogOutCoordP1(OffsetLogicData.CoordP1, true);

            // 座標Ｐ２
            logRecord.LogOutCoordP2(OffsetLogicData.CoordP2, true);

            // 延長量
            logRecord.LogOutValue(AtrNo.SvOfsL_Length, OffsetLogicData.OffsetLength);

            // 距離
            logRecord.LogOutValue(AtrNo.SvOfsL_Width, OffsetLogicData.OffsetWidth);

            // 高さ
            if (OffsetLogicData.DiffHeight != Distance.DataEmpty)
            {
                // An empty height difference is logged as 0.0, so the height attribute is written
                // on both paths.
                logRecord.LogOutValue(AtrNo.SvOfsL_Height, OffsetLogicData.DiffHeight);
            }
            else
            {
                logRecord.LogOutValue(AtrNo.SvOfsL_Height, 0.0);
            }

            // 後視方位角
            logRecord.LogOutAzFrom2Pt(OffsetLogicData.CoordP1, OffsetLogicData.CoordP2);

            // The calculation block closes here, before the child record. Its attributes are the
            // coordinate setting, both line points, length, width, height and the azimuth from P1
            // to P2.
            logRecord.LogEnd();

            // The reference is P1 for StartPoint and P2 for any other position type, while
            // isEndPoint is true only for EndPoint. The child record gets the Z part of
            // RoundCalc.Subtract applied to the measured and reference coordinates.
            SurveyCoordinate coordRef = OffsetLogicData.ReferencePositionType == ReferencePositionType.StartPoint ? OffsetLogicData.CoordP1 : OffsetLogicData.CoordP2;
            Coordinate coordDiff = RoundCalc.Subtract(stakeoutInfo.MeasureCoordinate.Coordinate, coordRef.Coordinate);
            bool isEndPoint = OffsetLogicData.ReferencePositionType == ReferencePositionType.EndPoint;

            logRecord.LogChildStkOffset(stakeoutInfo.TargetCoordinate, stakeoutInfo.RawData
                , stakeoutInfo.MeasureCoordinate, isEndPoint, coordDiff.Z, dataCenter);
        }

        /// <summary>
        /// 角度距離杭打ちログの書込み
        /// </summary>
        /// <param name="measureCoordinate"></param>
        /// <param name="AngleDistanceLogicData"></param>
        private void AngleDistanceStakeoutLog(SurveyCoordinate measureCoordinate, StakeoutAngleDistanceLogic AngleDistanceLogicData)
        {
            this.StakeoutInfo.MeasureCoordinate = measureCoordinate;
            AngleDistanceStakeoutLogMain(this.DataCenter, this.StakeoutInfo, AngleDistanceLogicData);
        }

        /// <summary>
        /// 角度距離杭打ちログの書込み
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        /// <param name="AngleDistanceLogicData"></param>
        private static void AngleDistanceStakeoutLogMain(DataCenter dataCenter, StakeoutInfo stakeoutInfo, StakeoutAngleDistanceLogic AngleDistanceLogicData)
        {
            // When any argument is null nothing is logged. Otherwise one angle-distance child
            // record is written from the target, raw data and measured coordinate.
            if (dataCenter == null || stakeoutInfo == null || AngleDistanceLogicData == null)
            {
                return;
            }

            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            logRecord.LogChildStkAngldstn(stakeoutInfo.TargetCoordinate, stakeoutInfo.RawData
                , stakeoutInfo.MeasureCoordinate, dataCenter);
        }

        /// <summary>
        /// コーナーカット杭打ちログの書込み
        /// </summary>
        /// <param name="measureCoordinate"></param>
        /// <param name="cornerLogicData"></param>
        private void CornerStakeoutLog(SurveyCoordinate measureCoordinate, StakeoutCornerLogic cornerLogicData)
        {
            // A null corner logic returns before the measured coordinate is stored. A CornerType
            // other than Line or Curve stores it but writes no log.
            if (cornerLogicData == null)
            {
                return;
            }

            this.StakeoutInfo.MeasureCoordinate = measureCoordinate;

            switch (cornerLogicData.CornerType)
            {
                case StakeoutCornerLogic.CornerStyle.Line:
                    {
                        CornerLStakeoutLogMain(this.DataCenter, this.StakeoutInfo, cornerLogicData);
                        break;
                    }
                case StakeoutCornerLogic.CornerStyle.Curve:
                    {
                        CornerCStakeoutLogMain(this.DataCenter, this.StakeoutInfo, cornerLogicData);
                        break;
                    }
            }

        }

        /// <summary>
        /// コーナーカット杭打ちログの書込み
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        /// <param name="cornerLogicData"></param>
        private static void CornerLStakeoutLogMain(DataCenter dataCenter, StakeoutInfo stakeoutInfo, StakeoutCornerLogic cornerLogicData)
        {
            // Line corner cuts write one child record from the target, raw data and measured
            // coordinate; null arguments skip it.
            if (dataCenter == null || stakeoutInfo == null || cornerLogicData == null)
            {
                return;
            }
            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            logRecord.LogChildStkCornerL(stakeoutInfo.TargetCoordinate, stakeoutInfo.RawData
                , stakeoutInfo.MeasureCoordinate, dataCenter);
        }

        /// <summary>
        /// コーナーカット杭打ちログの書込み
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        /// <param name="cornerLogicData"></param>
        private static void CornerCStakeoutLogMain(DataCenter dataCenter, StakeoutInfo stakeoutInfo, StakeoutCornerLogic cornerLogicData)
        {
            // Same as the line variant, but writes the curve corner cut child record.
            if (dataCenter == null || stakeoutInfo == null || cornerLogicData == null)
            {
                return;
            }
            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            logRecord.LogChildStkCornerC(stakeoutInfo.TargetCoordinate, stakeoutInfo.RawData
                , stakeoutInfo.MeasureCoordinate, dataCenter);
        }

        /// <summary>
        /// 等分割杭打ちログの書込み
        /// </summary>
        /// <param name="measureCoordinate"></param>
        /// <param name="divisionLogicData"></param>
        private void DivisionStakeoutLog(SurveyCoordinate measureCoordinate, BaseStakeoutDivisionLogic divisionLogicData)
        {
            this.StakeoutInfo.MeasureCoordinate = measureCoordinate;
            DivisionStakeoutLogMain(this.DataCenter, this.StakeoutInfo, divisionLogicData);
        }

        /// <summary>
        /// 等分割杭打ちログの書込み
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="stakeoutInfo"></param>
        /// <param name="divisionLogicData"></param>
        private static void DivisionStakeoutLogMain(DataCenter dataCenter, StakeoutInfo stakeoutInfo, BaseStakeoutDivisionLogic divisionLogicData)
        {
            // Division stakeouts follow the same pattern: null arguments skip logging, otherwise
            // one division child record is written.
            if (dataCenter == null || stakeoutInfo == null || divisionLogicData == null)
            {
                return;
            }
            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

            logRecord.LogChildStkDivision(stakeoutInfo.TargetCoordinate, stakeoutInfo.RawData
                , stakeoutInfo.MeasureCoordinate, dataCenter);
        }

        /// <summary>
        /// 座標ログ書込み
        /// </summary>
        /// <param name="instance">DataCenterインスタンス</param>
        /// <param name="coord">座標</param>
        /// <param name="classText">点群は中心点</param>
        private static void CoordinateLog(DataCenter instance, SurveyCoordinate coord
            , string classText)
        {
        }

        /// <summary>
        /// 座標スナップ用情報の作成
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="type">杭打ちの種類</param>
        /// <param name="coordID"></param>
        /// <param name="stakeoutCoord">座標</param>
        /// <param name="rawData"></param>
        public static void SOInfoAddToDB(DataCenter dataCenter,
             StakeoutType type,
             int coordID,
             Coordinate stakeoutCoord,
             BaseRawData rawData)
        {
            //座標入力、座標リストからはいる
            if (type == StakeoutType.StakeoutCoord ||
                type == StakeoutType.StakeoutCoord_List)
            {
                // Only coordinate stakeouts with a data center and a positive coordID are
                // recorded; other types and non-positive IDs return without writing anything. On
                // this path rawData must not be null.
                if (dataCenter != null
                    && coordID > 0)
                {
                    //座標スナップスタックの登録
                    SurveyCoordinate coord = new SurveyCoordinate(stakeoutCoord);
                    // The stakeout position becomes a new measured coordinate of type 192 added
                    // through AddToDB_Coordinate. The returned record's ID later becomes SO_ID.
                    coord.Type = 192;
                    coord.RecordedFunction = SurveyCoordinate.RecordedFunctionT.Stakeout;
                    coord.DataSource = SurveyCoordinate.DataSourceT.Measure;
                    DbCoordinate so_CoordItem = CoordinateControl.AddToDB_Coordinate(dataCenter, coord);

                    //座標スナップテーブルに座標可能が設定されていた場合
                    rawData.CoordID = coord.CoordID;     // カレントスタックの座標IDを設定
                    rawData.PointName = coord.PointName;     // 杭打ち座標の点名
                    rawData.PointCode = coord.PointCode;     // 杭打ち座標のコード

                    //座標スナップテーブルの登録
                    TSRawData tsRawData = rawData as TSRawData;
                    // Raw data is saved by its concrete type: total-station data as a point name
                    // plus a TS record, and GNSS data the same way through its ref overloads.
                    // Other raw data types are not saved.
                    if (tsRawData != null)
                    {
                        RawDataControl.AddToDB_PointName(dataCenter, tsRawData);
                        RawDataControl.AddToDB_TSRawData(dataCenter, tsRawData);
                    }
                    GNSSRawData gnssRawData = rawData as GNSSRawData;
                    if (gnssRawData != null)
                    {
                        RawDataControl.AddToDB_PointName(dataCenter, ref gnssRawData);
                        RawDataControl.AddToDB_GNSSRawData(dataCenter, ref gnssRawData);
                    }

                    //スナップ座標情報テーブルにDB保存
                    DbSoCoordItemInfo soCoordItem
                         = DbSoCoordItemInfo.SearchDB(dataCenter.DBConnection, coordID);
                    // The snap info row is keyed by the original coordID: an existing row is
                    // updated, otherwise a new one is inserted. Either way it is marked checked
                    // and measured, with attributes equal to the new coordinate's type.
                    bool isExist = (soCoordItem != null);
                    if (soCoordItem == null)
                    {
                        soCoordItem = new DbSoCoordItemInfo();
                    }
                    soCoordItem.Checked = true;
                    soCoordItem.CoordID = coordID;
                    soCoordItem.SO_ID = so_CoordItem.CoordID;
                    soCoordItem.Measured = true;
                    soCoordItem.Attributes = coord.Type;
                    if (isExist)
                    {
                        soCoordItem.UpdateToDB(dataCenter.DBConnection);
                    }
                    else
                    {
                        soCoordItem.AddToDB(dataCenter.DBConnection);
                    }
                }
            }
        }
    }
}
