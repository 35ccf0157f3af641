/*
 * Imports and exports point coordinates as comma-separated lines whose column layout comes from
 * the CSV pattern setting. On import, the setting is turned into a line regex with named groups.
 * Each line is matched, turned into a coordinate, and stored either as an ordinary coordinate or
 * as a control point, depending on the import format; the state returns itself, so the same
 * instance handles every line. On export, the same setting is turned into a composite format
 * string with positional slots, and each selected coordinate becomes one line. A non-matching
 * import line or an empty export selection raises a DataExchangeException.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    class CSVCoordState : State
    {
        public CSVCoordState()
        {
            Type = StateType.CSV_COORD;
        }

        /// <summary>
        /// The pattern is rebuilt from the settings on every call. A line that does not match it
        /// raises ERR_FORMAT instead of being skipped.
        /// </summary>
        public async override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            string pattern = CreateRegexPattern(param.Settings.CSV_Pattern);
            Regex regex = new Regex(pattern);
            Match match = regex.Match(strLine);
            if (match.Success)
            {
                try
                {
                    DbCoordinate coordinate = CreateDbCoordinate(match);
                    // CSV_Coord stores the point as an ordinary coordinate; every other import
                    // format routes it to the control point table.
                    switch ((param.ImportFormat == ImportFormat.CSV_Coord) ? 0 : 1)
                    {
                        case 0:
                            await CoordinateAddToDB(param.DataCenter, context, coordinate, param);
                            break;
                        case 1:
                            CoordinateAddToDBControl(param.DataCenter, context, coordinate, ref param);
                            break;
                    }
                    return this;
                }
                catch (DataExchangeException de)
                {
                    // Rethrows with only the error Id kept, so the caller still sees the same
                    // error code.
                    throw new DataExchangeException(de.Id);
                }
            }
            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
        }

        /// <summary>
        /// Fills the RESTR_CSV_COORD template with the field names that RESTR_CSV_FORMAT captures
        /// from the setting, in column order. Groups whose value equals the whole match are
        /// skipped. A column marked "-" or left empty becomes "none", so the template still gets a
        /// name for a column to ignore. Returns null when the setting does not match the format.
        /// </summary>
        private static string CreateRegexPattern(string pattern)
        {
            Regex regex = new Regex(RESTR_CSV_FORMAT);
            Match match = regex.Match(pattern);
            if (match.Success)
            {
                string[] arrayStr = new string[match.Groups.Count - 1];
                int i = 0;
                foreach (Group groups in match.Groups)
                {
                    if (groups.Value != match.Groups["0"].Value)
                    {
                        if (groups.Value == "-" || groups.Value == "")
                        {
                            arrayStr[i] = "none";
                        }
                        else
                        {
                            arrayStr[i] = groups.Value;
                        }
                        i++;
                    }
                }
                return string.Format(RESTR_CSV_COORD, arrayStr);
            }
            return null;
        }

        /// <summary>
        /// Groups that the pattern does not define read as empty strings, so any absent field ends
        /// up empty. X falls back to N and Y falls back to E, so a pattern may use either naming;
        /// e.g. a line with N "100.0" and E "200.0" and no X or Y gives x "100.0" and y "200.0". A
        /// line whose fields are all blank yields null.
        /// </summary>
        private static DbCoordinate CreateDbCoordinate(Match match)
        {
            if (match != null)
            {
                string pt = match.Groups["Pt"].Value;
                string x = match.Groups["X"].Value;
                string y = match.Groups["Y"].Value;
                string n = match.Groups["N"].Value;
                string e = match.Groups["E"].Value;
                string z = match.Groups["Z"].Value;
                string cd = match.Groups["Cd"].Value;
                string note = match.Groups["note"].Value;
                pt = pt.Trim();
                x = x.Trim();
                y = y.Trim();
                n = n.Trim();
                e = e.Trim();
                z = z.Trim();
                cd = cd.Trim();
                note = note.Trim();
                if (x == string.Empty)
                {
                    x = n;
                }
                if (y == string.Empty)
                {
                    y = e;
                }
                if (pt == string.Empty && x == string.Empty && y == string.Empty && z == string.Empty && cd == string.Empty && note == string.Empty)
                {
                    return null;
                }
                return CreateDbCoordinate(pt, x, y, z, cd, note);
            }
            return null;
        }

        /// <summary>
        /// Wraps the coordinate as a control point and looks it up by point name. A found record
        /// with a nonzero ControlPointID is updated in place; otherwise a new record is added, so a
        /// name already stored is not added a second time.
        /// </summary>
        private static void CoordinateAddToDBControl(DataCenter dataCenter, Context context, DbCoordinate coordinate, ref DataExchangeParam param)
        {
            DbControlPoint Control = new DbControlPoint(coordinate);
            DbControlPoint dbCtrl = Util.Find(DbControlPoint.SearchDbByName(dataCenter.DBConnection, coordinate.PointCtrl.PointName), 0);
            if (dbCtrl != null && dbCtrl.ControlPointID != 0)
            {
                Control.UpdateToDB(dataCenter.DBConnection);
                return;
            }
            Control.AddToDB(dataCenter.DBConnection, 8192);
        }

        /// <summary>
        /// Produces all lines in one call and returns null, so an export loop driving this state
        /// stops after one pass. The lines are built before the emptiness check, so a null or empty
        /// selection still ends in ERR_NODATA.
        /// </summary>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            List<DbCoordinate> coordinateList = GetCoordinateList(param.DataCenter, param.ExportFormat, param.ExportFilter);
            GetCSVBlockStringList(param, coordinateList, param.Settings.DspCode, ref stringList);
            if (Util.Find(coordinateList, 0) == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }
            return null;
        }

        /// <summary>
        /// CSV_CrossRoadCoord exports only coordinates recorded by the cross-radial measurement
        /// function, sorted by ComparisonByCoordID. CSV_Coord uses APACoordState's filtered list.
        /// Any other format, or a missing database connection, gives null.
        /// </summary>
        private static List<DbCoordinate> GetCoordinateList(DataCenter dataCenter, ExportFormat exportFormat, DataExchangeParam.Export_Filter filter)
        {
            if (dataCenter != null && dataCenter.DBConnection != null)
            {
                if (exportFormat == ExportFormat.CSV_CrossRoadCoord)
                {
                    List<DbCoordinate> list = DbCoordinate.SearchDbByRecordedFunction(dataCenter.DBConnection, RecordedFunction.XRadialMeasure);
                    if (list != null)
                    {
                        list.Sort(ComparisonByCoordID);
                        return list;
                    }
                }
                else if (exportFormat == ExportFormat.CSV_Coord)
                {
                    return APACoordState.GetCoordinateList(dataCenter, filter);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false and adds nothing when the list is null or the setting yields no export
        /// format. Each line gets its line ending from AddCRLF.
        /// </summary>
        private static bool GetCSVBlockStringList(DataExchangeParam param, List<DbCoordinate> coordinateList, bool dspCode, ref List<string> stringList)
        {
            if (coordinateList != null && stringList != null)
            {
                string patternExport = CreateRegexPatternExport(param.Settings.CSV_Pattern, param.Settings.CoordinateOrder);
                if (!string.IsNullOrEmpty(patternExport))
                {
                    foreach (DbCoordinate dbCoordinate in coordinateList)
                    {
                        string CSVBlockString = GetCSVBlockString(dbCoordinate, patternExport);
                        stringList.Add(AddCRLF(CSVBlockString));
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each captured field name to the slot that matches the argument order in
        /// GetCSVBlockString: Pt is {0}, Z is {3}, Cd is {4} and note is {5}. isSurvey, taken from
        /// the coordinate order setting, decides whether X/N columns take the north value {1} and
        /// Y/E columns the east value {2}, or the reverse. A "-" column adds no slot but still gets
        /// its comma. An empty group ends the list, and any other name raises ERR_FORMAT.
        /// </summary>
        private static string CreateRegexPatternExport(string pattern, bool isSurvey)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                Regex regex = new Regex(RESTR_CSV_FORMAT);
                Match match = regex.Match(pattern);
                if (match.Success)
                {
                    string formatStr = string.Empty;
                    for (int i = 1; i < match.Groups.Count; i++)
                    {
                        if (match.Groups[i].Value == "Pt")
                        {
                            formatStr += "{0:s}";
                        }
                        else if (match.Groups[i].Value == "X" || match.Groups[i].Value == "N")
                        {
                            formatStr += ((isSurvey == true) ? "{1:s}" : "{2:s}");
                        }
                        else if (match.Groups[i].Value == "Y" || match.Groups[i].Value == "E")
                        {
                            formatStr += ((isSurvey == true) ? "{2:s}" : "{1:s}");
                        }
                        else if (match.Groups[i].Value == "Z")
                        {
                            formatStr += "{3:s}";
                        }
                        else if (match.Groups[i].Value == "Cd")
                        {
                            formatStr += "{4:s}";
                        }
                        else if (match.Groups[i].Value == "note")
                        {
                            formatStr += "{5:s}";
                        }
                        else if (match.Groups[i].Value != "-")
                        {
                            if (match.Groups[i].Value == "")
                            {
                                break;
                            }
                            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                        }
                        // A comma follows every group except the last group of the match. E.g.
                        // groups Pt, N, E, Z give "{0:s},{1:s},{2:s},{3:s}". With a fifth, empty
                        // group the loop stops after writing "{3:s},".
                        if (i < match.Groups.Count - 1)
                        {
                            formatStr += ",";
                        }
                    }
                    return formatStr;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The argument order is fixed as point name, N, E, Z, code, note; the format string picks
        /// and orders the columns. A null coordinate gives an empty string.
        /// </summary>
        private static string GetCSVBlockString(DbCoordinate coordinate, string format)
        {
            if (coordinate != null)
            {
                string pt;
                Distance x;
                Distance y;
                Distance z;
                string cd;
                string note;
                pt = coordinate.PointCtrl.PointName;
                x = coordinate.CoordValue.N;
                y = coordinate.CoordValue.E;
                z = coordinate.CoordValue.Z;
                cd = coordinate.PointCtrl.FCode;
                note = coordinate.Note;
                return string.Format(format, pt, ToStringCoordOutput(x), ToStringCoordOutput(y), ToStringCoordOutput(z), cd, note);
            }
            return string.Empty;
        }

        /// <summary>
        /// Extracts only the trimmed Pt field, so the error for a rejected line can name its point.
        /// Returns an empty string when the line or param is missing or the line does not match.
        /// </summary>
        public override string GetPointName(string strLine, DataExchangeParam param)
        {
            if (!string.IsNullOrEmpty(strLine) && param != null)
            {
                string pattern = CreateRegexPattern(param.Settings.CSV_Pattern);
                Regex regex = new Regex(pattern);
                Match match = regex.Match(strLine);
                if (match.Success)
                {
                    string pt = match.Groups["Pt"].Value;
                    pt = pt.Trim();
                    return pt;
                }
            }
            return string.Empty;
        }
    }
}
