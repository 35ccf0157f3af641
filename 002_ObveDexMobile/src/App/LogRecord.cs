/*
 * Builds work-log records as ordered code/value lists and hands each finished record to the
 * writer. A stack holds the records that are open. Every LogOut call formats its value as
 * invariant text and attaches it to the top record through the private Set. WriteRecord wraps
 * push, fill and LogEnd for the one-shot records. Values with no data (a measure without value,
 * NaN, DateTime.MinValue, a null nullable int) are dropped in Set, while strings are written even
 * when empty. Horizontal distances and target coordinates come from raw observations through the
 * station passed in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 作業ログの記録を作って LogWriter に書き込みます。
    /// 1件の記録はタグ（TagNo の名前）と属性（AtrNo のコード、LogTools の表）で、時刻（T）と UTC との差（TUO）が必ず付きます。
    /// LogStart で記録を開き、LogOut～ で開いている記録に属性を加え、LogEnd で書き込みます（記録は入れ子にできます）。
    /// LogChild～、LogFobsBase、LogOutOfs～ などは、それぞれ1件の記録をすぐに書き込みます。
    /// 記録を開かずに属性だけを出力した場合は、Memo の記録として書き込みます。
    /// LogWriter が null の場合は何も書きません。
    /// </summary>
    public partial class LogRecord
    {
        /// <summary>
        /// 記録時刻の書式（HtmlTransform が DateTime.Parse で読みます）
        /// </summary>
        private const string TimeFormat = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// 書き込み中の記録
        /// </summary>
        private class Record
        {
            /// <summary>
            /// The tag text comes from LogTools.CngTagName once, at construction.
            /// </summary>
            public Record(TagNo tag)
            {
                Tag = LogTools.CngTagName(tag);
                Attributes = new List<KeyValuePair<string, string>>();
            }

            public string Tag { get; private set; }

            /// <summary>
            /// The list keeps insertion order, and this list is what Write hands to LogWriter.
            /// </summary>
            public List<KeyValuePair<string, string>> Attributes { get; private set; }

            /// <summary>
            /// 属性を加える。同じコードの属性が既にあれば値を置き換えます（XML では属性名は一意）。
            /// </summary>
            public void Set(string code, string value)
            {
                // The search is linear, by exact code. A repeated code keeps its first position
                // but takes the new value: setting Z to 1.0 and then to 2.0 leaves one Z of 2.0 in
                // the first slot.
                int index = Attributes.FindIndex(item => item.Key == code);
                var attribute = new KeyValuePair<string, string>(code, value);
                if (index >= 0)
                {
                    Attributes[index] = attribute;
                }
                else
                {
                    Attributes.Add(attribute);
                }
            }
        }

        /// <summary>
        /// When this is null, records are still built, pushed and popped, but Write discards them.
        /// </summary>
        private readonly LogWriter m_LogWriter;
        /// <summary>
        /// This field is never null after construction, and the observation helpers ask it for
        /// horizontal distances and target coordinates.
        /// </summary>
        private readonly Station m_Station;
        /// <summary>
        /// The innermost record is on top. Only LogEnd writes a record, so a record left open is
        /// never written, and every LogStart needs a matching LogEnd.
        /// </summary>
        private readonly Stack<Record> m_Records = new Stack<Record>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logWriter">書き込み先（null の場合は書き込まない）</param>
        /// <param name="station">観測値から座標を求める器械局</param>
        public LogRecord(LogWriter logWriter, Station station)
        {
            m_LogWriter = logWriter;
            // A null station is replaced by a new default Station, so later calls on m_Station
            // need no null checks. Names and coordinates then come from that default station.
            m_Station = station ?? new Station();
        }

        #region 記録

        /// <summary>
        /// 記録を開く（時刻を付けます）
        /// </summary>
        public void LogStart(TagNo tag)
        {
            m_Records.Push(NewRecord(tag));
        }

        /// <summary>
        /// 一番内側の記録を閉じて書き込む（開いている記録が無い場合は何もしない）
        /// </summary>
        public void LogEnd()
        {
            // A LogEnd with nothing open has no effect; it does not throw.
            if (m_Records.Count > 0)
            {
                Write(m_Records.Pop());
            }
        }

        private static Record NewRecord(TagNo tag)
        {
            var record = new Record(tag);
            // One DateTime.Now read feeds both the time and the offset, so both describe the same
            // instant, even across a daylight-saving change.
            DateTime now = DateTime.Now;
            // The time and the offset are set first, so they lead the attribute list of every
            // record.
            record.Set(LogTools.CngAtrName(AtrNo.LogTime), now.ToString(TimeFormat, CultureInfo.InvariantCulture));
            record.Set(LogTools.CngAtrName(AtrNo.LogTimeTUO), FormatOffset(TimeZoneInfo.Local.GetUtcOffset(now)));
            return record;
        }

        private static string FormatOffset(TimeSpan offset)
        {
            // Worked example: an offset of +9h gives +09:00. An offset of -3:30 gives the sign
            // "-", Duration turns it into 3:30, and the result is -03:30. A zero offset gives
            // +00:00.
            string sign = offset < TimeSpan.Zero ? "-" : "+";
            // Duration makes Hours and Minutes non-negative, so the minutes of a negative offset
            // do not print with their own minus sign.
            offset = offset.Duration();
            return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}", sign, offset.Hours, offset.Minutes);
        }

        private void Write(Record record)
        {
            if (m_LogWriter != null)
            {
                m_LogWriter.Write(record.Tag, record.Attributes);
            }
        }

        /// <summary>
        /// tag の記録を1件すぐに書き込む（fill で属性を加えます）
        /// </summary>
        private void WriteRecord(TagNo tag, Action fill)
        {
            // The record is pushed directly rather than through LogStart. LogEnd pops whatever is
            // on top, so fill must leave the stack as it found it. A record that fill leaves open
            // would be written in place of this one, and this one would stay open.
            m_Records.Push(NewRecord(tag));
            fill();
            LogEnd();
        }

        /// <summary>
        /// 開いている記録に属性を加える。記録が開いていない場合は Memo の記録として書き込みます。
        /// 値が無い（null）属性は加えません。
        /// </summary>
        private void Set(AtrNo atrNo, string value)
        {
            string code = LogTools.CngAtrName(atrNo);
            // A null value is the shared "no data" signal from the LogOut overloads. An attribute
            // number that maps to an empty code is dropped too.
            if (string.IsNullOrEmpty(code) || value == null)
            {
                return;
            }
            // Outside any record, each attribute becomes its own timestamped Memo record, so N
            // LogOut calls made without LogStart give N Memo records.
            if (m_Records.Count == 0)
            {
                Record memo = NewRecord(TagNo.Memo);
                memo.Set(code, value);
                Write(memo);
                return;
            }
            // Peek, not Pop: the attribute joins the innermost open record, which stays open.
            m_Records.Peek().Set(code, value);
        }
        #endregion

        #region 値の出力

        /// <summary>距離（値が無い場合は出力しない）</summary>
        public void LogOutValue(AtrNo atrNo, Distance value)
        {
            // A distance without a value passes null, so the attribute is left out rather than
            // written empty. The angle, temperature and pressure overloads below follow the same
            // rule.
            Set(atrNo, value.HasValue ? AppResources.ToString(value) : null);
        }

        /// <summary>角度（値が無い場合は出力しない）</summary>
        public void LogOutValue(AtrNo atrNo, Angle value)
        {
            Set(atrNo, value.HasValue ? AppResources.ToString(value) : null);
        }

        /// <summary>日時（DateTime.MinValue は出力しない）</summary>
        public void LogOutValue(AtrNo atrNo, DateTime value)
        {
            // DateTime.MinValue marks a time that was never set. Other times use the same
            // invariant format as the record time.
            Set(atrNo, (value == DateTime.MinValue) ? null : value.ToString(TimeFormat, CultureInfo.InvariantCulture));
        }

        /// <summary>文字列</summary>
        public void LogOutValue(AtrNo atrNo, string value)
        {
            // Unlike the measure overloads, this one turns null into an empty string, so a string
            // attribute is always present once this is called.
            Set(atrNo, value ?? string.Empty);
        }

        /// <summary>型を指定した値（文字列・整数など、不変カルチャで文字列にする）</summary>
        public void LogOutValue<T>(AtrNo atrNo, T value)
        {
            // This catches types without their own overload. A non-generic overload wins over this
            // one when it matches the argument type exactly, so a double reaches the NaN-aware
            // overload, while an int takes this path.
            Set(atrNo, Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);
        }

        /// <summary>数値</summary>
        public void LogOutValue(AtrNo atrNo, double value)
        {
            // NaN means no number and is dropped. Other values print in invariant form, so 0.5 is
            // written as 0.5 whatever the device's decimal separator.
            Set(atrNo, double.IsNaN(value) ? null : value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>気温</summary>
        public void LogOutValue(AtrNo atrNo, Temperature value)
        {
            Set(atrNo, value.HasValue ? AppResources.ToString(value) : null);
        }

        /// <summary>気圧</summary>
        public void LogOutValue(AtrNo atrNo, Pressure value)
        {
            Set(atrNo, value.HasValue ? AppResources.ToString(value) : null);
        }

        /// <summary>区分などの整数値</summary>
        public void LogOutAtrb(AtrNo atrNo, int value)
        {
            // Integer codes are always written, including enum casts and 0/1 flags. The nullable
            // overload below is the only one that skips a value.
            Set(atrNo, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>区分などの整数値（null は出力しない）</summary>
        private void LogOutAtrb(AtrNo atrNo, int? value)
        {
            // A null here means the tolerance is not in use, so the attribute is left out instead
            // of being written as 0.
            if (value.HasValue)
            {
                LogOutAtrb(atrNo, value.Value);
            }
        }

        /// <summary>
        /// 勾配（鉛直角から求めた %）の文字列
        /// </summary>
        public static string ToString_rVp(Angle rVp)
        {
            return AppResources.ToString_rVp(rVp);
        }

        /// <summary>
        /// 比高の文字列
        /// </summary>
        public static string ToString_rGD(Distance rGd)
        {
            return AppResources.ToString_rGd(rGd);
        }
        #endregion

        #region 座標の出力

        /// <summary>
        /// 点名と座標を指定の属性で出力する
        /// </summary>
        public void LogOutCoord(string pointName, Coordinate coord, AtrNo atrName, AtrNo atrN, AtrNo atrE, AtrNo atrZ)
        {
            // A null name becomes an empty attribute. Each coordinate part goes through the
            // overload for its own type, so a part without a value is left out.
            LogOutValue(atrName, pointName);
            LogOutValue(atrN, coord.N);
            LogOutValue(atrE, coord.E);
            LogOutValue(atrZ, coord.Z);
        }

        /// <summary>
        /// 点名と座標を座標の属性（PN, N, E, Z）で出力する
        /// </summary>
        public void LogOutCoord(string pointName, Coordinate coord)
        {
            LogOutCoord(pointName, coord, AtrNo.Coord_Point, AtrNo.Coord_N, AtrNo.Coord_E, AtrNo.Coord_Z);
        }

        /// <summary>
        /// 座標を指定の属性で出力する（is3D が false の場合は高さを出力しない）
        /// </summary>
        public void LogOutCoord(SurveyCoordinate coord, bool is3D, AtrNo atrName, AtrNo atrN, AtrNo atrE, AtrNo atrZ)
        {
            // A null coordinate writes nothing, not even the point name.
            if (coord == null)
            {
                return;
            }
            LogOutValue(atrName, coord.PointName);
            LogOutValue(atrN, coord.Coordinate.N);
            LogOutValue(atrE, coord.Coordinate.E);
            // With is3D false the Z attribute is left out entirely, not written empty.
            if (is3D)
            {
                LogOutValue(atrZ, coord.Coordinate.Z);
            }
        }

        /// <summary>点1</summary>
        public void LogOutCoordP1(SurveyCoordinate coord, bool is3D)
        {
            LogOutCoord(coord, is3D, AtrNo.Coord_Point1, AtrNo.Coord_P1N, AtrNo.Coord_P1E, AtrNo.Coord_P1Z);
        }

        /// <summary>点2</summary>
        public void LogOutCoordP2(SurveyCoordinate coord, bool is3D)
        {
            LogOutCoord(coord, is3D, AtrNo.Coord_Point2, AtrNo.Coord_P2N, AtrNo.Coord_P2E, AtrNo.Coord_P2Z);
        }

        /// <summary>点3</summary>
        public void LogOutCoordP3(SurveyCoordinate coord, bool is3D)
        {
            LogOutCoord(coord, is3D, AtrNo.Coord_Point3, AtrNo.Coord_P3N, AtrNo.Coord_P3E, AtrNo.Coord_P3Z);
        }

        /// <summary>点4</summary>
        public void LogOutCoordP4(SurveyCoordinate coord, bool is3D)
        {
            LogOutCoord(coord, is3D, AtrNo.Coord_Point4, AtrNo.Coord_P4N, AtrNo.Coord_P4E, AtrNo.Coord_P4Z);
        }

        /// <summary>計算点1</summary>
        public void LogOutCoordC1(SurveyCoordinate coord, bool is3D)
        {
            LogOutCoord(coord, is3D, AtrNo.CogoCP_CPoint1, AtrNo.CogoCP_C1N, AtrNo.CogoCP_C1E, AtrNo.CogoCP_C1Z);
        }

        /// <summary>計算点2</summary>
        public void LogOutCoordC2(SurveyCoordinate coord, bool is3D)
        {
            LogOutCoord(coord, is3D, AtrNo.CogoCP_CPoint2, AtrNo.CogoCP_C2N, AtrNo.CogoCP_C2E, AtrNo.CogoCP_C2Z);
        }

        /// <summary>円の中心点1と半径（中心点の高さは出力しない）</summary>
        public void LogOutCoordCP1(SurveyCoordinate coord, Distance radius, bool is3D)
        {
            LogOutCoord(coord, false, AtrNo.CogoCP_CntPoint1, AtrNo.CogoCP_CP1N, AtrNo.CogoCP_CP1E, AtrNo.None);
            LogOutValue(AtrNo.CogoCP_Radius1, radius);
        }

        /// <summary>円の中心点2と半径（中心点の高さは出力しない）</summary>
        public void LogOutCoordCP2(SurveyCoordinate coord, Distance radius, bool is3D)
        {
            LogOutCoord(coord, false, AtrNo.CogoCP_CntPoint2, AtrNo.CogoCP_CP2N, AtrNo.CogoCP_CP2E, AtrNo.None);
            LogOutValue(AtrNo.CogoCP_Radius2, radius);
        }

        /// <summary>
        /// 2点から求めた方向角（点1から点2、求められない場合は出力しない）
        /// </summary>
        public void LogOutAzFrom2Pt(SurveyCoordinate coordP1, SurveyCoordinate coordP2)
        {
            // The angle runs from point 1 to point 2. When either point is null, the attribute is
            // left out.
            if (coordP1 != null && coordP2 != null)
            {
                LogOutValue(AtrNo.TSRaw_AZ, coordP1.Coordinate.CalcDirectionAngle(coordP2.Coordinate));
            }
        }

        /// <summary>
        /// 座標データ（点名・座標・点種・等級・備考・出所・記録した機能）
        /// </summary>
        /// <param name="coord">座標</param>
        /// <param name="coordClass">等級</param>
        public void LogOutDbCoord(SurveyCoordinate coord, string coordClass)
        {
            if (coord == null)
            {
                return;
            }
            // The name and N/E/Z go under the generic coordinate attributes, followed by type,
            // class, note, source and recording function. A null class or note becomes an empty
            // attribute rather than being left out.
            LogOutCoord(coord.PointName, coord.Coordinate);
            LogOutAtrb(AtrNo.Coord_PType, coord.Type);
            LogOutValue(AtrNo.Coord_PAtrb, coordClass ?? string.Empty);
            LogOutValue(AtrNo.Coord_PNote, coord.Note ?? string.Empty);
            LogOutAtrb(AtrNo.Coord_PSource, (int)coord.DataSource);
            LogOutAtrb(AtrNo.Coord_PKind, (int)coord.RecordedFunction);
        }

        /// <summary>
        /// 座標を作成した記録（CdtCreate）を書き込む。ログを書かない場合は何もしない。
        /// </summary>
        public static void CoordinateLog(DataCenter dataCenter, SurveyCoordinate coord, string coordClass)
        {
            // The method returns before building anything when logging is off or there is nothing
            // to log, so the current station is not even read.
            if (dataCenter == null || dataCenter.LogWriter == null || coord == null)
            {
                return;
            }
            // This is a throwaway builder with its own empty stack, so the record does not nest
            // inside records open on any other LogRecord instance.
            var record = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
            record.LogStart(TagNo.CdtCreate);
            record.LogOutDbCoord(coord, coordClass);
            record.LogEnd();
        }

        /// <summary>
        /// 基準点の座標と、その点の観測値・観測から求めた座標
        /// </summary>
        public void LogOutCoordObs(SurveyCoordinate coord, TSRawData tsRawData)
        {
            // The reference point goes under Coord_*, the raw values under TSRaw_*, and the
            // coordinate computed from the observation under ObsData_*, so one record holds both
            // the known and the observed position.
            if (coord != null)
            {
                LogOutCoord(coord.PointName, coord.Coordinate);
            }
            if (tsRawData != null)
            {
                LogOutObserve(tsRawData);
                // The observed coordinate depends on the station setup held in m_Station at the
                // time of logging.
                Coordinate obs = m_Station.GetTargetCoordinate(tsRawData);
                LogOutCoord(tsRawData.PointName, obs, AtrNo.ObsData_RPoint, AtrNo.ObsData_ObsN, AtrNo.ObsData_ObsE, AtrNo.ObsData_ObsZ);
            }
        }
        #endregion

        #region 器械局

        /// <summary>
        /// 器械高（入力値・真の器械高・計測方法・オフセット）
        /// </summary>
        public void LogOutInstrumnetHeightData(InstrumnetHeightData data)
        {
            if (data == null)
            {
                return;
            }
            // The entered height and the true height are separate attributes. The measuring method
            // is written as its enum number.
            LogOutValue(AtrNo.StnData_HI, data.Height);
            LogOutValue(AtrNo.StnData_HITrue, data.HeightTrue);
            LogOutAtrb(AtrNo.StnData_HIWay, (int)data.HeightMeasurementType);
            LogOutValue(AtrNo.StnData_HIOffsetH, data.OffsetHorizontal);
            LogOutValue(AtrNo.StnData_HIOffsetV, data.OffsetVertical);
        }

        /// <summary>
        /// 水平角をセットした記録（HASet）を書き込む
        /// </summary>
        public void LogWriteSetHA(Angle ha)
        {
            WriteRecord(TagNo.HASet, () =>
            {
                // The station name comes from m_Station, so a builder created with a null station
                // records the default station's name.
                LogOutValue(AtrNo.StnData_IP, m_Station.InstrumentName);
                LogOutValue(AtrNo.TSRaw_HA, ha);
            });
        }

        /// <summary>
        /// 後方交会・既知点の1点（StnKwnp）の記録を書き込む（点・観測値・残差）
        /// </summary>
        public void LogChildStnKwnp(string pointName, Coordinate coord, TSRawData tsRawData, Angle haGap, Distance vdGap, Distance hdGap)
        {
            // Each known point of a resection gets its own record. The residuals are written even
            // when tsRawData is null, and any residual without a value is left out.
            WriteRecord(TagNo.StnKwnp, () =>
            {
                LogOutCoord(pointName, coord, AtrNo.StnKpt_KPoint, AtrNo.StnKpt_N, AtrNo.StnKpt_E, AtrNo.StnKpt_Z);
                if (tsRawData != null)
                {
                    LogOutValue(AtrNo.StnKpt_SD, tsRawData.SlopeDistance);
                    LogOutValue(AtrNo.StnKpt_HA, tsRawData.HorizontalAngle);
                    LogOutValue(AtrNo.StnKpt_VA, tsRawData.VerticalAngle);
                    LogOutValue(AtrNo.StnKpt_HT, tsRawData.TargetHeight);
                    LogOutValue(AtrNo.StnKpt_OT, tsRawData.TimeStamp);
                }
                LogOutValue(AtrNo.StnRsct_dHA, haGap);
                LogOutValue(AtrNo.StnRsct_dVD, vdGap);
                LogOutValue(AtrNo.StnRsct_dHD, hdGap);
            });
        }
        #endregion

        #region 観測値

        /// <summary>
        /// TS の観測値（斜距離・水平距離・水平角・鉛直角・目標高・時刻・プリズム定数・目標・精度）
        /// </summary>
        public void LogOutObserve(TSRawData tsRawData)
        {
            if (tsRawData == null)
            {
                return;
            }
            // The horizontal distance is not read from the raw data. The station computes it from
            // the observation.
            LogOutValue(AtrNo.TSRaw_SD, tsRawData.SlopeDistance);
            LogOutValue(AtrNo.TSRaw_HD, m_Station.GetTargetHorizontalDistance(tsRawData));
            LogOutValue(AtrNo.TSRaw_HA, tsRawData.HorizontalAngle);
            LogOutValue(AtrNo.TSRaw_VA, tsRawData.VerticalAngle);
            LogOutValue(AtrNo.TSRaw_HT, tsRawData.TargetHeight);
            LogOutValue(AtrNo.TSRaw_OT, tsRawData.TimeStamp);
            LogOutValue(AtrNo.TSRaw_PrismConst, tsRawData.PrismConst);
            // Target kind and accuracy are written as their enum numbers.
            LogOutAtrb(AtrNo.TSRaw_TargetKind, (int)tsRawData.TargetType);
            LogOutAtrb(AtrNo.TSRaw_MeasureAccuracy, (int)tsRawData.Accuracy);
        }

        /// <summary>
        /// 正反観測の正（1）と反（2）の観測値（正反観測でない場合は出力しない）
        /// </summary>
        public void OutObsDataF1F2(TSRawData tsRawData)
        {
            if (tsRawData == null)
            {
                return;
            }
            // Each face is optional. A single-face observation writes neither block, and when only
            // one face is present, only that face's attributes appear.
            TSRawData face1 = tsRawData.TSRawData1;
            if (face1 != null)
            {
                LogOutValue(AtrNo.TSRaw_SD1, face1.SlopeDistance);
                LogOutValue(AtrNo.TSRaw_HD1, m_Station.GetTargetHorizontalDistance(face1));
                LogOutValue(AtrNo.TSRaw_HA1, face1.HorizontalAngle);
                LogOutValue(AtrNo.TSRaw_VA1, face1.VerticalAngle);
                LogOutValue(AtrNo.TSRaw_HT1, face1.TargetHeight);
                LogOutValue(AtrNo.TSRaw_PrismConst1, face1.PrismConst);
                LogOutValue(AtrNo.TSRaw_OT1, face1.TimeStamp);
            }
            TSRawData face2 = tsRawData.TSRawData2;
            if (face2 != null)
            {
                LogOutValue(AtrNo.TSRaw_SD2, face2.SlopeDistance);
                LogOutValue(AtrNo.TSRaw_HD2, m_Station.GetTargetHorizontalDistance(face2));
                LogOutValue(AtrNo.TSRaw_HA2, face2.HorizontalAngle);
                LogOutValue(AtrNo.TSRaw_VA2, face2.VerticalAngle);
                LogOutValue(AtrNo.TSRaw_HT2, face2.TargetHeight);
                LogOutValue(AtrNo.TSRaw_PrismConst2, face2.PrismConst);
                LogOutValue(AtrNo.TSRaw_OT2, face2.TimeStamp);
            }
        }

        /// <summary>
        /// 観測値。2点の観測（2点目がある）の場合は点1・点2の観測値として出力します。
        /// </summary>
        public void OutObsData(TSRawData tsRawData, TSRawData tsRawData2)
        {
            // One observation gets the full attribute set plus the face data. Two observations get
            // only the point-1/point-2 subset, with no horizontal distance, prism constant or face
            // data.
            if (tsRawData2 == null)
            {
                LogOutObserve(tsRawData);
                OutObsDataF1F2(tsRawData);
                return;
            }
            LogOutObservePoint(tsRawData, AtrNo.TSRaw_P1SD, AtrNo.TSRaw_P1HA, AtrNo.TSRaw_P1VA, AtrNo.TSRaw_P1HT, AtrNo.TSRaw_P1OT);
            LogOutObservePoint(tsRawData2, AtrNo.TSRaw_P2SD, AtrNo.TSRaw_P2HA, AtrNo.TSRaw_P2VA, AtrNo.TSRaw_P2HT, AtrNo.TSRaw_P2OT);
        }

        private void LogOutObservePoint(TSRawData tsRawData, AtrNo sd, AtrNo ha, AtrNo va, AtrNo ht, AtrNo ot)
        {
            if (tsRawData == null)
            {
                return;
            }
            LogOutValue(sd, tsRawData.SlopeDistance);
            LogOutValue(ha, tsRawData.HorizontalAngle);
            LogOutValue(va, tsRawData.VerticalAngle);
            LogOutValue(ht, tsRawData.TargetHeight);
            LogOutValue(ot, tsRawData.TimeStamp);
        }

        /// <summary>
        /// 衛星測位の観測値
        /// </summary>
        private void LogOutGNSS(GNSSRawData raw, string geoidFilePath)
        {
            // raw is not checked for null here. Its only caller reaches it after a type test
            // succeeded.
            LogOutValue(AtrNo.GNSSRaw_PHorizontal, raw.PrecisionHorizontal);
            LogOutValue(AtrNo.GNSSRaw_PVertical, raw.PrecisionVertical);
            LogOutValue(AtrNo.GNSSRaw_PDOP, raw.PrecisionPDOP);
            LogOutValue(AtrNo.GNSSRaw_PRMS, raw.PrecisionRMS);
            // These are gated so that a missing latitude or longitude leaves its attribute out.
            // The string overload would otherwise write an attribute even when empty.
            if (raw.PositionLatitude.HasValue)
            {
                LogOutValue(AtrNo.GNSSRaw_PLatitude, AppResources.ToStringLatLon(raw.PositionLatitude, false));
            }
            if (raw.PositionLongitude.HasValue)
            {
                LogOutValue(AtrNo.GNSSRaw_PLongitude, AppResources.ToStringLatLon(raw.PositionLongitude, false));
            }
            LogOutValue(AtrNo.GNSSRaw_PWgsHgt, raw.PositionWgsHgt);
            // Only the file name is logged, with its folders stripped. When the job has no geoid
            // file, an empty attribute is written.
            LogOutValue(AtrNo.GNSSRaw_GeoidFile, string.IsNullOrEmpty(geoidFilePath) ? string.Empty : Path.GetFileName(geoidFilePath));
            LogOutAtrb(AtrNo.GNSSRaw_NumOfSatellites, raw.NumberOfSatellites);
            // The solution type and the RTK error status are logged by their enum names, not by
            // number.
            LogOutValue(AtrNo.GNSSRaw_SolutionType, raw.SolutionType.ToString());
            LogOutValue(AtrNo.GNSSRaw_RTKErrorStatus, raw.RTKErrorStatus.ToString());
            LogOutValue(AtrNo.GNSSRaw_TotalSeconds, raw.TotalSeconds);
            LogOutAtrb(AtrNo.GNSSRaw_AntennaID, raw.AntennaID);
            LogOutValue(AtrNo.GNSSRaw_AntennaHeight, raw.AntennaHeight);
            LogOutValue(AtrNo.GNSSRaw_AntennaTotalHeight, raw.AntennaTotalHeight);
            LogOutValue(AtrNo.GNSSRaw_OT, raw.TimeStamp);
        }

        /// <summary>
        /// 観測値（TS または衛星測位）
        /// </summary>
        private void LogOutRawData(BaseRawData rawData, DataCenter dataCenter)
        {
            // The method dispatches on the runtime type. TS data gets the TS and face attributes,
            // and GNSS data gets the satellite attributes. Null, or any other subtype, adds
            // nothing.
            TSRawData tsRawData = rawData as TSRawData;
            GNSSRawData gnssRawData = rawData as GNSSRawData;
            if (tsRawData != null)
            {
                LogOutObserve(tsRawData);
                OutObsDataF1F2(tsRawData);
            }
            else if (gnssRawData != null)
            {
                // The geoid path comes from the job information when it is available, and is
                // otherwise empty.
                string geoid = (dataCenter != null && dataCenter.JobInfo != null) ? dataCenter.JobInfo.GeoidFilePath : string.Empty;
                LogOutGNSS(gnssRawData, geoid);
            }
        }

        /// <summary>
        /// 基本観測の記録（FobsBase）を書き込む（点名・点種・コードと観測値）
        /// </summary>
        public void LogFobsBase(BaseRawData rawData, DataCenter dataCenter)
        {
            // Null raw data writes no record at all. Otherwise the point name, type and code
            // always appear, even when the observation adds nothing.
            if (rawData == null)
            {
                return;
            }
            WriteRecord(TagNo.FobsBase, () =>
            {
                LogOutValue(AtrNo.Coord_Point, rawData.PointName);
                LogOutAtrb(AtrNo.Coord_PType, rawData.PointType);
                LogOutValue(AtrNo.Coord_PAtrb, rawData.PointCode ?? string.Empty);
                LogOutRawData(rawData, dataCenter);
            });
        }

        /// <summary>オフセット観測（テープ）の記録を書き込む</summary>
        public void LogOutOfsTape(TSRawData tsRawData)
        {
            LogOutOffset(TagNo.OfsTape, tsRawData);
        }

        /// <summary>オフセット観測（角度）の記録を書き込む</summary>
        public void LogOutOfsAngle(TSRawData tsRawData)
        {
            LogOutOffset(TagNo.OfsAngle, tsRawData);
        }

        /// <summary>オフセット観測（目標）の記録を書き込む</summary>
        public void LogOutOfsTarget(TSRawData tsRawData)
        {
            LogOutOffset(TagNo.OfsTarget, tsRawData);
        }

        /// <summary>オフセット観測（水平距離）の記録を書き込む</summary>
        public void LogOutOfsHD(TSRawData tsRawData)
        {
            LogOutOffset(TagNo.OfsHD, tsRawData);
        }

        /// <summary>オフセット観測（斜距離）の記録を書き込む</summary>
        public void LogOutOfsSD(TSRawData tsRawData)
        {
            LogOutOffset(TagNo.OfsSD, tsRawData);
        }

        /// <summary>オフセット観測（円柱）の記録を書き込む</summary>
        public void LogOutOfsCylinder(TSRawData tsRawData)
        {
            LogOutOffset(TagNo.OfsCylinder, tsRawData);
        }

        /// <summary>
        /// オフセット観測の記録（点名・補正後の観測値・求めた座標）
        /// </summary>
        private void LogOutOffset(TagNo tag, TSRawData tsRawData)
        {
            // A null observation writes no record at all.
            if (tsRawData == null)
            {
                return;
            }
            WriteRecord(tag, () =>
            {
                LogOutValue(AtrNo.Coord_Point, tsRawData.PointName);
                // The values written are the ones tsRawData carries, and the coordinate below is
                // computed by the station from these same values.
                LogOutValue(AtrNo.TSRawOfs_COSD, tsRawData.SlopeDistance);
                LogOutValue(AtrNo.TSRawOfs_COHA, tsRawData.HorizontalAngle);
                LogOutValue(AtrNo.TSRawOfs_COVA, tsRawData.VerticalAngle);
                LogOutValue(AtrNo.TSRawOfs_COHT, tsRawData.TargetHeight);
                LogOutValue(AtrNo.TSRaw_OT, tsRawData.TimeStamp);
                Coordinate coord = m_Station.GetTargetCoordinate(tsRawData);
                LogOutValue(AtrNo.Coord_N, coord.N);
                LogOutValue(AtrNo.Coord_E, coord.E);
                LogOutValue(AtrNo.Coord_Z, coord.Z);
            });
        }

        /// <summary>
        /// 目標の設定（TargetSet）の記録を書き込む
        /// </summary>
        public void LogOutTargetSet(int averageCount, Distance prismConst, double scale, string targetType, Distance heightTarget,
            string accuracy, Temperature temperature, Pressure pressure)
        {
            // Target type and accuracy arrive here as text, while LogOutObserve writes them as
            // enum numbers, under the same attribute numbers.
            WriteRecord(TagNo.TargetSet, () =>
            {
                LogOutAtrb(AtrNo.TSRaw_AverageCount, averageCount);
                LogOutValue(AtrNo.TSRaw_PrismConst, prismConst);
                LogOutValue(AtrNo.Job_ScaleFactor, scale);
                LogOutValue(AtrNo.TSRaw_TargetKind, targetType ?? string.Empty);
                LogOutValue(AtrNo.TSRaw_HT, heightTarget);
                LogOutValue(AtrNo.TSRaw_MeasureAccuracy, accuracy ?? string.Empty);
                LogOutValue(AtrNo.Job_Temp, temperature);
                LogOutValue(AtrNo.Job_Press, pressure);
            });
        }
        #endregion

        #region ジョブ

        /// <summary>
        /// ジョブを開いた記録（JobChange）を書き込む（単位）
        /// </summary>
        public void LogJobOpen(DistanceUnit distanceUnit, AngleUnit angleUnit, TemperatureUnit temperatureUnit, PressureUnit pressureUnit)
        {
            WriteRecord(TagNo.JobChange, () =>
            {
                // Each unit is written as its enum number.
                LogOutAtrb(AtrNo.Job_DUN, (int)distanceUnit);
                LogOutAtrb(AtrNo.Job_AUN, (int)angleUnit);
                LogOutAtrb(AtrNo.Job_TUN, (int)temperatureUnit);
                LogOutAtrb(AtrNo.Job_PUN, (int)pressureUnit);
            });
        }

        /// <summary>
        /// ジョブを作成した記録（JobCreate）を書き込む
        /// </summary>
        public void LogJobCreate(int jobKind, string designFile, string jobPath, CorrectionPrmIO correction,
            string programName, string version, string machineName, string serialNo,
            int distanceUnit, int angleUnit, int azimuth, int hz, int order, int direction,
            int pinDetect, int isRemoteCtrl, DateTime date, string fileName)
        {
            WriteRecord(TagNo.JobCreate, () =>
            {
                LogOutAtrb(AtrNo.Job_Kind, jobKind);
                LogOutValue(AtrNo.Job_DesignFile, designFile ?? string.Empty);
                LogOutValue(AtrNo.Job_SvFolder, jobPath ?? string.Empty);
                // Scale factor, curvature and refraction, temperature and pressure are written
                // only when correction parameters are given. Every null string parameter becomes
                // an empty attribute.
                if (correction != null)
                {
                    LogOutValue(AtrNo.Job_ScaleFactor, correction.ScaleFactor);
                    LogOutValue(AtrNo.Job_CR, correction.CurvatureRefractionParameter);
                    LogOutValue(AtrNo.Job_Temp, correction.Temperature);
                    LogOutValue(AtrNo.Job_Press, correction.Pressure);
                }
                LogOutValue(AtrNo.Job_SOFT, programName ?? string.Empty);
                LogOutValue(AtrNo.Job_VER, version ?? string.Empty);
                LogOutValue(AtrNo.Job_INST, machineName ?? string.Empty);
                LogOutValue(AtrNo.Job_SN, serialNo ?? string.Empty);
                LogOutAtrb(AtrNo.Job_DUN, distanceUnit);
                LogOutAtrb(AtrNo.Job_AUN, angleUnit);
                LogOutAtrb(AtrNo.Job_ZA0, hz);
                LogOutAtrb(AtrNo.Job_HA0, direction);
                LogOutAtrb(AtrNo.Job_VA0, azimuth);
                LogOutAtrb(AtrNo.Job_COD, order);
                LogOutAtrb(AtrNo.Job_TILT, pinDetect);
                LogOutAtrb(AtrNo.Job_SPN, isRemoteCtrl);
                LogOutValue(AtrNo.Job_DATE, date);
                LogOutValue(AtrNo.Job_Point, fileName ?? string.Empty);
            });
        }
        #endregion

        #region 面積・追加点

        /// <summary>
        /// 面積計算の頂点（Apex）の記録を書き込む
        /// </summary>
        public void LogChildCalArea(string pointName, Coordinate coord)
        {
            // Each vertex of an area calculation becomes its own Apex record, with the name and
            // N/E/Z under the generic coordinate attributes.
            WriteRecord(TagNo.Apex, () => LogOutCoord(pointName, coord));
        }

        /// <summary>
        /// 追加点測量の設定または結果。開いている記録（Traverse / Border / Radial など）に加えます。
        /// </summary>
        public void LogChildObsTsuiSetting(bool correction, int surveyType, int traverseNo, int additionNo,
            int finishedTraverseNo, int finishedAdditionNo, int? baikakusa, int? kansokusa, int? koudoJosusa,
            int? hKakusa, int? setnaiKakusa, int? setkanKakusa, bool useCurrentSetting)
        {
            // This writes into whatever record is open; when none is, each value becomes a
            // separate Memo record. Booleans become 1 or 0, and null tolerances are skipped.
            LogOutAtrb(AtrNo.SvTSui_FAC, correction ? 1 : 0);
            LogOutAtrb(AtrNo.SvTSui_TYP, surveyType);
            LogOutAtrb(AtrNo.SvTSui_HTSUI, traverseNo);
            LogOutAtrb(AtrNo.SvTSui_VTSUI, additionNo);
            LogOutAtrb(AtrNo.SvTSui_SDSET, finishedTraverseNo);
            LogOutAtrb(AtrNo.SvTSui_SDDOK, finishedAdditionNo);
            LogOutAtrb(AtrNo.SvTSui_BAI, baikakusa);
            LogOutAtrb(AtrNo.SvTSui_KAN, kansokusa);
            LogOutAtrb(AtrNo.SvTSui_KODS, koudoJosusa);
            LogOutAtrb(AtrNo.SvTSui_HKAK, hKakusa);
            LogOutAtrb(AtrNo.SvTSui_SETN, setnaiKakusa);
            LogOutAtrb(AtrNo.SvTSui_SETK, setkanKakusa);
            LogOutAtrb(AtrNo.SvTSui_KODJ, useCurrentSetting ? 1 : 0);
        }

        /// <summary>
        /// 追加点測量の観測値（SvyTsuikaiData）の記録を書き込む
        /// </summary>
        public void LogChildObsTsuiData(TsuikaiTSRawData tsRawData)
        {
            if (tsRawData == null)
            {
                return;
            }
            WriteRecord(TagNo.SvyTsuikaiData, () =>
            {
                LogOutValue(AtrNo.Coord_Point, tsRawData.PointName);
                LogOutAtrb(AtrNo.SvTSui_TSN, tsRawData.TsuikaiNumber);
                // Face 1 is written as 1, and any other face as 2.
                LogOutAtrb(AtrNo.SvTSui_TkS, tsRawData.Face1 ? 1 : 2);
                LogOutAtrb(AtrNo.SvTSui_TYP, (int)tsRawData.SurveyType);
                LogOutAtrb(AtrNo.SvTSui_RTY, tsRawData.RetryData ? 1 : 0);
                LogOutAtrb(AtrNo.SvTSui_BSF, tsRawData.BackSignt ? 1 : 0);
                LogOutValue(AtrNo.SvTSui_SD1, tsRawData.SlopeDistance);
                LogOutValue(AtrNo.SvTSui_SD2, tsRawData.SlopeDistance2);
                LogOutAtrb(AtrNo.SvTSui_INSD, tsRawData.InputSD ? 1 : 0);
                LogOutAtrb(AtrNo.SvTSui_INHA, tsRawData.InputHA ? 1 : 0);
                LogOutAtrb(AtrNo.SvTSui_INVA, tsRawData.InputVA ? 1 : 0);
                LogOutValue(AtrNo.TSRaw_HA, tsRawData.HorizontalAngle);
                LogOutValue(AtrNo.TSRaw_VA, tsRawData.VerticalAngle);
                LogOutValue(AtrNo.TSRaw_HT, tsRawData.TargetHeight);
                LogOutValue(AtrNo.TSRaw_OT, tsRawData.TimeStamp);
            });
        }
        #endregion

        #region 杭打ち

        /// <summary>座標杭打ちの結果（StkCoord）の記録を書き込む</summary>
        public void LogChildStkCoord(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            // The stakeout variants differ only in their tag, and all of them share
            // LogOutStakeout.
            LogChildStakeout(TagNo.StkCoord, target, rawData, measured, dataCenter);
        }

        /// <summary>道路杭打ちの結果（StkRoadData）の記録を書き込む</summary>
        public void LogChildStkRoad(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            LogChildStakeout(TagNo.StkRoadData, target, rawData, measured, dataCenter);
        }

        /// <summary>角度距離杭打ちの結果（StkCd2RwData）の記録を書き込む</summary>
        public void LogChildStkAngldstn(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            LogChildStakeout(TagNo.StkCd2RwData, target, rawData, measured, dataCenter);
        }

        /// <summary>分割杭打ちの結果（StkDivisionData）の記録を書き込む</summary>
        public void LogChildStkDivision(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            LogChildStakeout(TagNo.StkDivisionData, target, rawData, measured, dataCenter);
        }

        /// <summary>隅切り（直線）杭打ちの結果（StkCnrLineData）の記録を書き込む</summary>
        public void LogChildStkCornerL(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            LogChildStakeout(TagNo.StkCnrLineData, target, rawData, measured, dataCenter);
        }

        /// <summary>隅切り（曲線）杭打ちの結果（StkCnrCurvData）の記録を書き込む</summary>
        public void LogChildStkCornerC(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            LogChildStakeout(TagNo.StkCnrCurvData, target, rawData, measured, dataCenter);
        }

        /// <summary>
        /// オフセット杭打ちの結果（StkOfsLineData）の記録を書き込む。
        /// 高さの差は与えた値で、終点かどうか（1 は終点）を基準の属性に出力します。
        /// </summary>
        public void LogChildStkOffset(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, bool isEndPoint, Distance diffZ, DataCenter dataCenter)
        {
            WriteRecord(TagNo.StkOfsLineData, () =>
            {
                // LogOutStakeout may already have set StkData_dZ to measured minus target. The
                // given diffZ then replaces it, because Record.Set overwrites a duplicate code.
                // When diffZ has no value, the computed difference stays.
                LogOutStakeout(target, rawData, measured, dataCenter);
                LogOutValue(AtrNo.StkData_dZ, diffZ);
                // The end point is written as 1, and any other point as 0.
                LogOutAtrb(AtrNo.SvOfsL_REF, isEndPoint ? 1 : 0);
            });
        }

        private void LogChildStakeout(TagNo tag, SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            // Each call writes one complete record, with the target, the observation and the
            // measured point.
            WriteRecord(tag, () => LogOutStakeout(target, rawData, measured, dataCenter));
        }

        /// <summary>
        /// 杭打ちの結果（目標点・観測値・実測点・目標点との差 = 実測 - 目標）
        /// </summary>
        private void LogOutStakeout(SurveyCoordinate target, BaseRawData rawData, SurveyCoordinate measured, DataCenter dataCenter)
        {
            // The target, the raw data and the measured point are each written on their own when
            // present, so a missing target still leaves the observation and the measured point in
            // the record.
            if (target != null)
            {
                LogOutCoord(target.PointName, target.Coordinate);
            }
            LogOutRawData(rawData, dataCenter);
            if (measured != null)
            {
                // The measured point uses the observed-point attributes, so it does not collide
                // with the target written under the generic coordinate attributes.
                LogOutCoord(measured.PointName, measured.Coordinate, AtrNo.ObsData_RPoint, AtrNo.ObsData_ObsN, AtrNo.ObsData_ObsE, AtrNo.ObsData_ObsZ);
                if (target != null)
                {
                    // Differences are measured minus target, and both points must be present. For
                    // example, a measured N of 100.012 and a target N of 100.000 give a dN of
                    // +0.012.
                    LogOutValue(AtrNo.StkData_dN, measured.Coordinate.N - target.Coordinate.N);
                    LogOutValue(AtrNo.StkData_dE, measured.Coordinate.E - target.Coordinate.E);
                    LogOutValue(AtrNo.StkData_dZ, measured.Coordinate.Z - target.Coordinate.Z);
                }
            }
        }
        #endregion
    }
}
