/*
 * Exports total-station raw data in two steps. It first writes the job's stations and their
 * observations from the database into an in-memory XML string. It then reads that string back with
 * an XmlReader and hands each RawData, Station and Obs element to an overridable record builder.
 * The whole job is produced in one ExportExecute call, which returns null on every path, so the
 * state chain ends there. The static IsExsitData flag is cleared at the start and set only by the
 * station and observation builders; if neither ran, the export fails with ERR_NODATA. Obs elements
 * are nested inside their Station element, so each observation record comes right after its own
 * station's record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Raw生データ(トータルステーション形式)の出力状態
    /// </summary>
    /// <remarks>
    /// The raw data of the job (each station with its observations) is first written as a small
    /// XML document (RawData / Station / Obs, values in metres and radians) and then read back
    /// node by node; each node is turned into records by a virtual method, so that derived
    /// formats (SDR) only change the records. The Bellerio records are comma separated:
    /// JOB,name,date / STN,name,N,E,Z,HI / OBS,name,HA,VA,SD,HT, one CRLF-terminated line each.
    /// </remarks>
    internal class BellerioRawState : State
    {
        #region 中間XMLの要素名
        /// <summary>
        /// These names are shared by the writer in CreateRawXml and by the readers in the record
        /// builders, including the SDRRawState overrides, so renaming one changes both sides of the
        /// XML.
        /// </summary>
        protected const string ElemRawData = "RawData";
        protected const string ElemStation = "Station";
        protected const string ElemObs = "Obs";
        protected const string AttrName = "name";
        protected const string AttrDate = "date";
        protected const string AttrN = "n";
        protected const string AttrE = "e";
        protected const string AttrZ = "z";
        protected const string AttrHi = "hi";
        protected const string AttrHt = "ht";
        protected const string AttrHA = "ha";
        protected const string AttrVA = "va";
        protected const string AttrSD = "sd";
        #endregion

        /// <summary>
        /// 出力するデータが有ったか(無ければERR_NODATA)
        /// </summary>
        public static bool IsExsitData;

        /// <summary>
        /// trueにするとノードの読み込みを打ち切る
        /// </summary>
        protected bool IsLoopBreak { get; set; }

        public BellerioRawState()
        {
        }

        /// <summary>
        /// Raw data can only be exported, so every import attempt fails here.
        /// </summary>
        public override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            // Returning null with an empty list ends the state chain without writing records and
            // without raising ERR_NODATA.
            if (context == null || param == null || param.DataCenter == null || param.DataCenter.DBConnection == null)
            {
                return null;
            }

            // Both flags are reset on each call; IsExsitData is static and would otherwise keep
            // the result of an earlier export.
            IsExsitData = false;
            IsLoopBreak = false;
            // The complete XML is built before any record is made, and cancellation is checked
            // once per station while it is built.
            string xml = CreateRawXml(context, param);
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                // IsLoopBreak is tested before each Read, so setting it inside a builder stops the
                // walk after the current node.
                while (!IsLoopBreak && reader.Read())
                {
                    // End elements, whitespace and the XML declaration are skipped; builders read
                    // attributes while the reader sits on a start element.
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    // Element names other than the three known ones produce no record.
                    switch (reader.Name)
                    {
                        case ElemRawData:
                            CreateHeaderRecordString(ref stringList, reader);
                            break;
                        case ElemStation:
                            CreateStationRecordString(ref stringList, reader);
                            break;
                        case ElemObs:
                            CreateObservationRecordString(ref stringList, reader);
                            break;
                    }
                }
            }
            // A job whose XML holds only the root element, with no stations, fails here even
            // though a header record was built.
            if (!IsExsitData)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }
            return null;
        }

        #region 中間XML
        /// <summary>
        /// 器械点と観測を中間XMLにする
        /// </summary>
        private static string CreateRawXml(Context context, DataExchangeParam param)
        {
            DBConnection dbConnection = param.DataCenter.DBConnection;
            var sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                // The root carries the job name and the export time in round-trip "o" format,
                // which ReadDate parses back for the header record.
                writer.WriteStartElement(ElemRawData);
                writer.WriteAttributeString(AttrName, param.Job.JobName);
                writer.WriteAttributeString(AttrDate, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
                // A null station list leaves the root empty, and the export ends in ERR_NODATA.
                List<DbStation> stations = DbStation.GetStationListFromDB(dbConnection);
                if (stations != null)
                {
                    foreach (DbStation station in stations)
                    {
                        CheckCancel(context);
                        writer.WriteStartElement(ElemStation);
                        writer.WriteAttributeString(AttrName, PointName(dbConnection, station.StnPointID));
                        WriteValue(writer, AttrN, station.Ni);
                        WriteValue(writer, AttrE, station.Ei);
                        WriteValue(writer, AttrZ, station.Zi);
                        WriteValue(writer, AttrHi, station.Hi);
                        if (station.SetupDate.HasValue)
                        {
                            writer.WriteAttributeString(AttrDate, station.SetupDate.Value.ToString("o", CultureInfo.InvariantCulture));
                        }
                        List<DbTSRawData> raws = DbTSRawData.SearchDbByStationID(dbConnection, station.StationID);
                        if (raws != null)
                        {
                            // Observations are sorted by ascending TSRawID, so their records
                            // follow ID order whatever order the search returns.
                            raws.Sort((lhs, rhs) => lhs.TSRawID.CompareTo(rhs.TSRawID));
                            foreach (DbTSRawData raw in raws)
                            {
                                writer.WriteStartElement(ElemObs);
                                writer.WriteAttributeString(AttrName, PointName(dbConnection, raw.PointID));
                                // Angles go through double like distances; a missing angle leaves
                                // the attribute out, and ReadAngle then returns DataEmpty.
                                WriteValue(writer, AttrHA, raw.HA.HasValue ? (double?)(double)raw.HA : null);
                                WriteValue(writer, AttrVA, raw.VA.HasValue ? (double?)(double)raw.VA : null);
                                WriteValue(writer, AttrSD, raw.SD);
                                WriteValue(writer, AttrHt, raw.Ht);
                                writer.WriteAttributeString(AttrDate, raw.MsrDate.ToString("o", CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string when the ID is null or no name row matches, so the record still
        /// gets its comma-separated slot.
        /// </summary>
        private static string PointName(DBConnection dbConnection, int? pointID)
        {
            DbPointNameControl ctrl = pointID.HasValue ? DbPointNameControl.SearchDB(dbConnection, pointID.Value) : null;
            return (ctrl != null) ? ctrl.PointName : string.Empty;
        }

        private static void WriteValue(XmlWriter writer, string name, Distance value)
        {
            WriteValue(writer, name, value.HasValue ? (double?)(double)value : null);
        }

        /// <summary>
        /// The value is written with the "R" round-trip format and the invariant culture, so
        /// double.Parse in ReadDistance and ReadAngle gets the same double back with '.' as the
        /// separator whatever the device locale. A null value omits the attribute entirely.
        /// </summary>
        private static void WriteValue(XmlWriter writer, string name, double? value)
        {
            if (value.HasValue)
            {
                writer.WriteAttributeString(name, value.Value.ToString("R", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// 中間XMLの距離属性(無ければDataEmpty)
        /// </summary>
        protected static Distance ReadDistance(XmlReader reader, string name)
        {
            string value = reader.GetAttribute(name);
            // Missing or empty attributes come back as DataEmpty rather than zero, so the output
            // formatter can tell "not measured" from 0.
            return string.IsNullOrEmpty(value) ? Distance.DataEmpty : (Distance)double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 中間XMLの角度属性(無ければDataEmpty)
        /// </summary>
        protected static Angle ReadAngle(XmlReader reader, string name)
        {
            string value = reader.GetAttribute(name);
            // Handles missing values the same way as ReadDistance, so an unmeasured angle stays
            // DataEmpty.
            return string.IsNullOrEmpty(value) ? Angle.DataEmpty : (Angle)double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 中間XMLの日時属性
        /// </summary>
        protected static DateTime ReadDate(XmlReader reader)
        {
            string value = reader.GetAttribute(AttrDate);
            // A missing date gives DateTime.MinValue; RoundtripKind keeps the DateTimeKind that
            // the "o" format wrote.
            return string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
        #endregion

        #region レコード作成
        /// <summary>
        /// ヘッダレコード
        /// </summary>
        /// <returns>追加したレコード数</returns>
        protected virtual int CreateHeaderRecordString(ref List<string> stringList, XmlReader reader)
        {
            // The header date is re-formatted to yyyy/MM/dd HH:mm:ss with the invariant culture,
            // so the digits and separators do not depend on the device settings.
            stringList.Add(string.Format("JOB,{0:s},{1:s}\r\n", reader.GetAttribute(AttrName),
                ReadDate(reader).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            return 1;
        }

        /// <summary>
        /// 器械点レコード
        /// </summary>
        /// <returns>追加したレコード数</returns>
        protected virtual int CreateStationRecordString(ref List<string> stringList, XmlReader reader)
        {
            // Station coordinates go through the coordinate formatter, while the instrument height
            // uses the plain formatter.
            IsExsitData = true;
            stringList.Add(string.Format("STN,{0:s},{1:s},{2:s},{3:s},{4:s}\r\n", reader.GetAttribute(AttrName),
                ToStringCoordOutput(ReadDistance(reader, AttrN)), ToStringCoordOutput(ReadDistance(reader, AttrE)),
                ToStringCoordOutput(ReadDistance(reader, AttrZ)), ToStringOutput(ReadDistance(reader, AttrHi))));
            return 1;
        }

        /// <summary>
        /// 観測レコード
        /// </summary>
        /// <returns>追加したレコード数</returns>
        protected virtual int CreateObservationRecordString(ref List<string> stringList, XmlReader reader)
        {
            IsExsitData = true;
            // The field order here is HA, VA, SD, HT; the SDR override writes SD, VA, HA instead.
            stringList.Add(string.Format("OBS,{0:s},{1:s},{2:s},{3:s},{4:s}\r\n", reader.GetAttribute(AttrName),
                ToStringOutput(ReadAngle(reader, AttrHA)), ToStringOutput(ReadAngle(reader, AttrVA)),
                ToStringOutput(ReadDistance(reader, AttrSD)), ToStringOutput(ReadDistance(reader, AttrHt))));
            return 1;
        }
        #endregion
    }
}
