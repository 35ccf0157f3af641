/*
 * Turns the stored measurement points of one surface into CSV lines for export; import is not
 * supported and always throws. ExportExecute requires a CSVSurface context and a
 * SurfaceDataExchagneParam, loads the points for the param's SurfaceID, and passes them to
 * GetCSVBlockStringList. That method builds one string.Format template from Settings.CSV_Pattern
 * and Settings.CoordinateOrder, and GetCSVBlockString fills it for each point, then appends the
 * three height fields and the measurement time. ExportExecute returns null, which ends the State
 * loop in Context.ExportModule and Context.ExportStates after this single step.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// サーフェス観測点ファイル(CSV)入出力クラス
    /// </summary>
    internal class CSVSurfaceState : State
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CSVSurfaceState()
            : base()
        {
            Type = StateType.CSV_COORD;
        }

        #endregion

        /// <summary>
        /// データ取り込みメイン処理
        /// </summary>
        /// <param name="context"></param>
        /// <param name="param"></param>
        /// <param name="strLine"></param>
        /// <returns></returns>
        public override async Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            // Every import call fails with ERR_NOT_IMPLEMENTED, so this state can only be used on
            // the export side.
            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NOT_IMPLEMENTED);
        }

        /// <summary>
        /// データ出力メイン処理
        /// </summary>
        /// <param name="context"></param>
        /// <param name="param"></param>
        /// <param name="stringList"></param>
        /// <returns></returns>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            #region データ出力
            // Both the context type and the param type are checked, and any other combination
            // raises ERR_INVALID_PARAMETER before the database is queried.
            if (context is CSVSurface && (param is SurfaceDataExchagneParam))
            {
                SurfaceDataExchagneParam surfaceParam = param as SurfaceDataExchagneParam;
                //サーフェス観測点取得
                List<DBManager.DbSurfaceMeasurePnt> measurePnts = App.SurfaceMeasurePntControl.GetDB_SurfaceMeasurePnt(
                                                                    param.DataCenter.DBConnection, surfaceParam.SurfaceID);
                //出力
                if(measurePnts?.Count > 0)
                {
                    // This branch is reached only with at least one point, because a null list
                    // makes the null-conditional comparison false, so null and empty both go to
                    // ERR_NODATA. The bool result is not checked, so a pattern that yields no
                    // template leaves the list empty without an exception.
                    GetCSVBlockStringList(param, measurePnts, ref stringList);
                }
                else
                {
                    //データなし
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
                }
            }
            else
            {
                //引数エラー
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_INVALID_PARAMETER);
            }
            #endregion データ出力
            // Returning null tells the caller's State loop that no further state follows.
            return null;
        }

        /// <summary>
        /// CSV文字列を出力リスト
        /// </summary>
        /// <param name="param"></param>
        /// <param name="measurePnts"></param>
        /// <param name="stringList"></param>
        private static bool GetCSVBlockStringList(DataExchangeParam param, List<DBManager.DbSurfaceMeasurePnt> measurePnts, ref List<string> stringList)
        {
            // Returns false and adds nothing when either list is null or the template is empty.
            // Otherwise each point adds exactly one line, in the order the database query returned
            // them.
            if (measurePnts != null && stringList != null)
            {
                // The template is built once and reused for every point, so an ERR_FORMAT from a
                // bad pattern stops the export before any line is produced.
                string final = CreateRegexPatternExport(param.Settings.CSV_Pattern, param.Settings.CoordinateOrder);
                if (!string.IsNullOrEmpty(final))
                {
                    foreach (DBManager.DbSurfaceMeasurePnt measurePnt in measurePnts)
                    {
                        //指定フォーマットでCSV文字列
                        string outString = GetCSVBlockString(measurePnt, final);
                        //出力リストに格納
                        stringList.Add(AddCRLF(outString));
                    }
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// CSV出力指定フォーマットにて文字列出力パターンの作成
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="isSurvey"></param>
        /// <returns></returns>
        private static string CreateRegexPatternExport(string pattern, bool isSurvey)
        {
            // An empty pattern, or one that RESTR_CSV_FORMAT does not match, returns string.Empty.
            // Otherwise each capture group becomes a placeholder for GetCSVBlockString's
            // arguments. Pt maps to 0 and Z maps to 3. X or N maps to 1 when isSurvey is true and
            // to 2 when it is false, and Y or E takes the other index.
            if (!string.IsNullOrEmpty(pattern))
            {
                Regex regex = new Regex(RESTR_CSV_FORMAT);
                Match m = regex.Match(pattern);
                if (m.Success)
                {
                    string final = string.Empty;
                    // Groups are read from 1 because group 0 is the whole match. Every token
                    // except note and the last group gets a trailing comma. So if the match has
                    // exactly the groups Pt, X, Y and Z with isSurvey true, the template is
                    // "{0:s},{1:s},{2:s},{3:s}".
                    for (int i = 1; i < m.Groups.Count; i++)
                    {
                        if (m.Groups[i].Value == "Pt")
                        {
                            final += "{0:s}";
                        }
                        else if (m.Groups[i].Value == "X" || m.Groups[i].Value == "N")
                        {
                            final += isSurvey ? "{1:s}" : "{2:s}";
                        }
                        else if (m.Groups[i].Value == "Y" || m.Groups[i].Value == "E")
                        {
                            final += isSurvey ? "{2:s}" : "{1:s}";
                        }
                        else if (m.Groups[i].Value == "Z")
                        {
                            final += "{3:s}";
                        }
                        else if (m.Groups[i].Value == "Cd")
                        {
                            // Cd writes no value but still reaches the comma step below, so it
                            // leaves an empty column in the output.
                            ;
                        }
                        else if (m.Groups[i].Value == "note")
                        {
                            // continue also skips the comma step, so note contributes neither a
                            // value nor a separator.
                            continue;
                        }
                        else if (m.Groups[i].Value == "-")
                        {
                            ;
                        }
                        else if (m.Groups[i].Value == string.Empty)
                        {
                            // An empty group ends the template, and any comma already appended
                            // after the previous token stays at its end.
                            break;
                        }
                        else
                        {
                            // Any other token makes the whole export fail with ERR_FORMAT.
                            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                        }

                        if (i < m.Groups.Count - 1)
                        {
                            //最後以外はカンマ区切り
                            final += ",";
                        }
                    }
                    return final;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// CSV文字列作成
        /// </summary>
        /// <param name="measurePnt"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        private static string GetCSVBlockString(DBManager.DbSurfaceMeasurePnt measurePnt, string format)
        {
            if (measurePnt != null)
            {
                // Name, N, E and Z are passed as arguments 0 to 3 in that order, which is why
                // template placeholders 1 and 2 select the northing and easting.
                string pointName = measurePnt.PointCtrl.PointName;
                Distance n = measurePnt.CoordValue.N;
                Distance e = measurePnt.CoordValue.E;
                Distance z = measurePnt.CoordValue.Z;

                string coordPrmOut = string.Format(format
                                    ,pointName
                                    ,App.AppResources.ToString(n, false)
                                    ,App.AppResources.ToString(e, false)
                                    ,App.AppResources.ToString(z, false)
                                    );

                // The second part always has four comma-separated fields: theory height, measured
                // height, height difference and date. A height equal to Distance.DataEmpty keeps
                // its comma but loses its placeholder, so it prints as an empty field. With all
                // three heights empty, format2 is ",,,{3:G}".
                string format2 = string.Empty;
                if (measurePnt.HeightTheory != Distance.DataEmpty)
                {
                    format2 += "{0:s}";
                }
                format2 += ",";
                if (measurePnt.HeightMeasured != Distance.DataEmpty)
                {
                    format2 += "{1:s}";
                }
                format2 += ",";
                if (measurePnt.HeightDiff != Distance.DataEmpty)
                {
                    format2 += "{2:s}";
                }

                // {3:G} prints the measurement time, converted to local time, in the general date
                // and time form of the current culture.
                format2 += "," + "{3:G}";
                string otherParamOut = string.Format(format2
                                    , App.AppResources.ToString(new Distance(measurePnt.HeightTheory), false)
                                    , App.AppResources.ToString(new Distance(measurePnt.HeightMeasured), false)
                                    , App.AppResources.ToString(new Distance(measurePnt.HeightDiff), false)
                                    , measurePnt.MsrDate.ToLocalTime()
                                    );
                // The two parts are joined with no separator, so a comma between the coordinates
                // and the heights can only come from the end of the template.
                return coordPrmOut + otherParamOut;
            }
            else
            {
                // A null point yields an empty string, and GetCSVBlockStringList still adds it as
                // a line.
                return string.Empty;
            }

        }
    }
}
