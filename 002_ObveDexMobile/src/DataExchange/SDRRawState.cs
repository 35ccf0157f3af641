/*
 * Reuses BellerioRawState's XML walk and replaces its record builders with fixed-width SDR
 * records. Field widths depend on the static s_IsSDR2x, which ExportExecute sets before the walk.
 * Create08KIRecordString reads the same flag, so it follows the format of the most recent export.
 * The station name kept from each 02TP record is repeated in the 09F1 records that follow it,
 * which relies on observations coming after their station in the XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SDR(SDR2x/SDR33)形式の生データ出力状態
    /// </summary>
    /// <remarks>
    /// Walks the same raw-data XML as BellerioRawState and writes SDR records: 00NM (format
    /// header), 10NM (job), 02TP (station: name, N, E, Z, HI), 09F1 (observation: station,
    /// target, SD, VA, HA) and 08KI (coordinate: name, N, E, Z, code). SDR33 uses 16-character
    /// point names and values, SDR2x 4-character names and 10-character values.
    /// </remarks>
    internal class SDRRawState : BellerioRawState
    {
        /// <summary>
        /// These are the fixed field widths per format: names and values are both 16 wide in SDR33,
        /// while SDR2x uses 4 for names and 10 for values.
        /// </summary>
        private const int SDR33_NAME = 16;
        private const int SDR33_VALUE = 16;
        private const int SDR2X_NAME = 4;
        private const int SDR2X_VALUE = 10;

        /// <summary>
        /// 出力中の形式がSDR2xか。ExportExecuteで設定され、座標レコード(08KI)の作成でも使う
        /// </summary>
        private static bool s_IsSDR2x;

        /// <summary>
        /// 出力中の器械点名(09F1に使う)
        /// </summary>
        private string m_StationName = string.Empty;

        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            if (param != null)
            {
                // The flag is only updated when param is non-null; otherwise the previous export's
                // format stays in effect.
                s_IsSDR2x = (param.ExportFormat == ExportFormat.SDR2x_Coord) || (param.ExportFormat == ExportFormat.SDR2x_Raw);
            }
            return base.ExportExecute(context, param, out stringList);
        }

        private static int NameWidth { get { return s_IsSDR2x ? SDR2X_NAME : SDR33_NAME; } }

        private static int ValueWidth { get { return s_IsSDR2x ? SDR2X_VALUE : SDR33_VALUE; } }

        /// <summary>
        /// 点名欄(左詰め、幅を越える分は切る)
        /// </summary>
        private static string NameField(string name)
        {
            name = name ?? string.Empty;
            // Names are left-aligned and cut to the width; with width 4, "STN123" becomes "STN1",
            // "A" becomes "A   ", and null becomes four spaces.
            return (name.Length > NameWidth) ? name.Substring(0, NameWidth) : name.PadRight(NameWidth);
        }

        /// <summary>
        /// 数値欄(右詰め)
        /// </summary>
        private static string ValueField(string value)
        {
            value = value ?? string.Empty;
            // Values are right-aligned, and an over-long value keeps its leftmost characters; with
            // width 10, "12.345" becomes "    12.345" and "1234567.8901" becomes "1234567.89".
            return (value.Length > ValueWidth) ? value.Substring(0, ValueWidth) : value.PadLeft(ValueWidth);
        }

        protected override int CreateHeaderRecordString(ref List<string> stringList, XmlReader reader)
        {
            // The header date uses the invariant culture, so the month abbreviation is the same on
            // every device.
            string date = ReadDate(reader).ToString("dd-MMM-yy HH:mm", CultureInfo.InvariantCulture);
            // The format label is left-aligned in a 20-character field ahead of the date.
            stringList.Add(string.Format("00NM{0,-20}{1:s} 113111\r\n", s_IsSDR2x ? "SDR2x" : "SDR33 V04-04.02", date));
            // The job name is cut to the current name width and then padded to 16, so the job
            // field is 16 wide in both formats; for SDR2x, "JOB123" becomes "JOB1" followed by 12
            // spaces.
            stringList.Add(string.Format("10NM{0:s}121111\r\n", NameField(reader.GetAttribute(AttrName)).PadRight(SDR33_NAME)));
            return 2;
        }

        protected override int CreateStationRecordString(ref List<string> stringList, XmlReader reader)
        {
            IsExsitData = true;
            // The name is kept for the observation records that follow; if the attribute is absent
            // it is null, and NameField turns it into spaces.
            m_StationName = reader.GetAttribute(AttrName);
            stringList.Add("02TP" + NameField(m_StationName)
                + ValueField(ToStringCoordOutput(ReadDistance(reader, AttrN)))
                + ValueField(ToStringCoordOutput(ReadDistance(reader, AttrE)))
                + ValueField(ToStringCoordOutput(ReadDistance(reader, AttrZ)))
                + ValueField(ToStringOutput(ReadDistance(reader, AttrHi))) + "\r\n");
            return 1;
        }

        protected override int CreateObservationRecordString(ref List<string> stringList, XmlReader reader)
        {
            IsExsitData = true;
            // Each observation repeats the current station name, then the target name, SD, VA and
            // HA as fixed-width fields.
            stringList.Add("09F1" + NameField(m_StationName) + NameField(reader.GetAttribute(AttrName))
                + ValueField(ToStringOutput(ReadDistance(reader, AttrSD)))
                + ValueField(ToStringOutput(ReadAngle(reader, AttrVA)))
                + ValueField(ToStringOutput(ReadAngle(reader, AttrHA))) + "\r\n");
            return 1;
        }

        /// <summary>
        /// 座標レコード(08KI)
        /// </summary>
        protected static string Create08KIRecordString(DbCoordinate coordinate)
        {
            // The feature code is cut and padded with the name width, not the value width.
            return "08KI" + NameField(coordinate.PointCtrl.PointName)
                + ValueField(ToStringCoordOutput(coordinate.CoordValue.N))
                + ValueField(ToStringCoordOutput(coordinate.CoordValue.E))
                + ValueField(ToStringCoordOutput(coordinate.CoordValue.Z))
                + NameField(coordinate.PointCtrl.FCode) + "\r\n";
        }
    }
}
