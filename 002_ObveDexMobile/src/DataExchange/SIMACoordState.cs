/*
 * Handles SIMA A01 point records. On import, each A01 line becomes a coordinate stored in the
 * database, with the point name taken from either the number field or the name field according to
 * a setting. An A99 line passes control to the end state. On export, the selected coordinates are
 * written as A01 lines numbered from 1, with point names shortened when a line exceeds the packet
 * size, and the end state follows. The static helpers for building coordinates and A01 blocks are
 * internal, so other states can reuse them.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ObveDex.Mobile.DataExchange
{
    class SIMACoordState : State
    {
        public SIMACoordState()
        {
            Type = StateType.SIMA_COORD;
        }
        /// <summary>
        /// Returns null for an empty line or missing arguments. Lines that are neither A01 nor A99
        /// are skipped by returning this.
        /// </summary>
        public async override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            if (context != null && param != null && strLine != null && strLine != string.Empty)
            {
                Regex regexA01 = new Regex(RESTR_SIMA_A01);
                Match matchA01 = regexA01.Match(strLine);
                if (matchA01.Success)
                {
                    string pointName = GetPointName(matchA01, param.Settings.SIMA_IsPointNoToPointName);
                    DbCoordinate dbCoordinate = CreateDbCoordinate(matchA01, pointName);
                    await CoordinateAddToDB(param.DataCenter, context, dbCoordinate, param);
                    return this;
                }
                Regex regexA99 = new Regex(RESTR_SIMA_A99);
                matchA01 = regexA99.Match(strLine);
                if (matchA01.Success)
                {
                    // The end state's import does nothing with the line, so A99 only switches
                    // state.
                    return await new SIMACoordEndState().ImportExecute(context, param, strLine);
                }
                return this;
            }
            return null;
        }

        /// <summary>
        /// With the point-number option, the number field must parse as an integer no greater than
        /// 99999 and match RESTR_CMN_POINTNO, or ERR_FORMAT is raised. E.g. "00012" passes and is
        /// returned as written, while "123456" fails. The field is returned untrimmed, and
        /// CreateDbCoordinate trims it. Without the option the name field is used unchecked.
        /// </summary>
        private static string GetPointName(Match match, bool pointNoToPointName)
        {
            if (match != null)
            {
                if (pointNoToPointName)
                {
                    string pointNoSIS = match.Groups["no"].Value;
                    Regex regexPointNo = new Regex(RESTR_CMN_POINTNO);
                    Match matchPointNo = regexPointNo.Match(pointNoSIS);
                    int pointNo;
                    if (!int.TryParse(pointNoSIS, out pointNo) || pointNo > 99999 || !matchPointNo.Success)
                    {
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                    }
                    return pointNoSIS;
                }
                return match.Groups["name"].Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// SIMA carries no code or note, so the coordinate gets a null code and an empty note. All
        /// values are trimmed first.
        /// </summary>
        internal static DbCoordinate CreateDbCoordinate(Match match, string pt)
        {
            if (match != null)
            {
                string x = match.Groups["x"].Value;
                string y = match.Groups["y"].Value;
                string z = match.Groups["z"].Value;
                pt = pt.Trim();
                x = x.Trim();
                y = y.Trim();
                z = z.Trim();
                return CreateDbCoordinate(pt, x, y, z, null, string.Empty);
            }
            return null;
        }

        /// <summary>
        /// Emits every A01 line at once and moves to the end state. A null or empty selection
        /// raises ERR_NODATA after the lines are built.
        /// </summary>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            List<DbCoordinate> coordinateList = GetCoordinateList(param.DataCenter, param.ExportFormat, param.ExportFilter);
            GetA01BlockStringList(coordinateList, ref stringList);
            if (Util.Find(coordinateList, 0) == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }
            return new SIMACoordEndState();
        }

        /// <summary>
        /// SIMA_CoordXSecMeasure exports only coordinates recorded by cross-section measurement,
        /// sorted by ComparisonByCoordID. Every other format uses APACoordState's filtered list.
        /// </summary>
        private static List<DbCoordinate> GetCoordinateList(DataCenter dataCenter, ExportFormat exportFormat, DataExchangeParam.Export_Filter filter)
        {
            if (dataCenter != null && dataCenter.DBConnection != null)
            {
                if (exportFormat == ExportFormat.SIMA_CoordXSecMeasure)
                {
                    List<DbCoordinate> list = DbCoordinate.SearchDbByRecordedFunction(dataCenter.DBConnection, RecordedFunction.XSecCoordMeasure);
                    if (list != null)
                    {
                        list.Sort(ComparisonByCoordID);
                        return list;
                    }
                }
                else
                {
                    return APACoordState.GetCoordinateList(dataCenter, filter);
                }
            }
            return null;
        }

        internal static bool GetA01BlockStringList(List<DbCoordinate> coordinateList, ref List<string> stringList)
        {
            if (coordinateList != null && stringList != null)
            {
                // Point numbers count only non-null entries, so they stay consecutive from 1 even
                // when a list slot is null.
                int pointNo = 1;
                for (int i = 0; i < coordinateList.Count; i++)
                {
                    DbCoordinate coordinate = Util.Find(coordinateList, i);
                    if (coordinate != null)
                    {
                        string block = string.Empty;
                        block = GetA01BlockString(coordinate, pointNo);
                        // When the name is shortened, the line is rebuilt with the same number.
                        // The shortened name is written into the coordinate object itself, so it
                        // stays changed after the export.
                        if (CheckPacketSizeToName(block, ref coordinate))
                        {
                            block = GetA01BlockString(coordinate, pointNo);
                        }
                        stringList.Add(AddCRLF(block));
                        pointNo++;
                    }
                }
                return true;
            }
            return false;
        }

        private static string GetA01BlockString(DbCoordinate coordinate, int pointNo)
        {
            if (coordinate != null)
            {
                string pt;
                Distance x;
                Distance y;
                Distance z;
                pt = coordinate.PointCtrl.PointName;
                x = coordinate.CoordValue.N;
                y = coordinate.CoordValue.E;
                z = coordinate.CoordValue.Z;
                // {0,5} right-aligns the number in five characters, e.g. 7 becomes "    7". The
                // remaining columns are name, N, E and Z.
                return string.Format("A01,{0,5},{1:s},{2:s},{3:s},{4:s}", pointNo, pt, ToStringCoordOutput(x), ToStringCoordOutput(y), ToStringCoordOutput(z));
            }
            return string.Empty;
        }

        /// <summary>
        /// A positive CheckPacketSize result is taken as the number of characters to drop from the
        /// end of the point name. E.g. the name "POINT12345" with a result of 3 becomes "POINT12".
        /// </summary>
        private static bool CheckPacketSizeToName(string block, ref DbCoordinate coordinate)
        {
            if (coordinate != null)
            {
                int length = CheckPacketSize(block);
                if (length > 0)
                {
                    string pt = coordinate.PointCtrl.PointName;
                    coordinate.PointCtrl.PointName = pt.Remove(pt.Length - length, length);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Names a rejected line for the error list. Returns the trimmed number or name field
        /// without the checks of the other GetPointName. An A99 line gives an empty string.
        /// </summary>
        public override string GetPointName(string strLine, DataExchangeParam param)
        {
            if (!string.IsNullOrEmpty(strLine) && param != null)
            {
                Regex regex = new Regex("^(?:\\s*(?<kind>A01)\\s*,(?<no>[^,]*),(?<name>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*))|^(?:\\s*(?<kind>A99))");
                Match match = regex.Match(strLine);
                if (match.Success)
                {
                    string pointName = string.Empty;
                    if (param.Settings.SIMA_IsPointNoToPointName)
                    {
                        pointName = match.Groups["no"].Value;
                    }
                    else
                    {
                        pointName = match.Groups["name"].Value;
                    }
                    pointName = pointName.Trim();
                    return pointName;
                }
            }
            return string.Empty;
        }
    }
}
