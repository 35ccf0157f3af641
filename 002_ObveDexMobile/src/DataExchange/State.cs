/*
 * Imports and exports survey point coordinates in the line-based APA text format using a state
 * machine, where each State consumes one input line or produces output lines and returns the state
 * to use next. The abstract State base holds the regex patterns for APA, CSV and SIMA records. It
 * also holds helpers that turn matched text into Distance values, validate and range-check
 * coordinates, compute the one-character checksum, and store a parsed point in the database,
 * asking the user before overwriting an existing point of the same name. APACoordContext drives
 * import by reading lines from a DataStream, feeding each to the current state, collecting
 * per-line errors and, on serial streams, answering each line with ACK or NCK. Export walks the
 * states from APACoordStartState until one returns null, then writes all collected lines in one
 * pass. APACoordStartState checks the header A block's version and checksum and hands an early G
 * block straight to APACoordState.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Base of every import/export state; the state returned by ImportExecute or ExportExecute
    /// replaces the current one, and a null return ends the export loop in APACoordContext and
    /// stops further reads during import.
    /// </summary>
    public abstract class State
    {
        #region 状態の種類
        /// <summary>
        /// 状態の種類定義
        /// </summary>
        public enum StateType
        {
            /// <summary>
            /// APA入力開始ブロック
            /// </summary>
            APA_START        ,
            /// <summary>
            /// APA座標データブロック
            /// </summary>
            APA_COORD        ,
            /// <summary>
            /// APA入力終了ブロック
            /// </summary>
            APA_END          ,
            /// <summary>
            /// CSV座標ブロック
            /// </summary>
            CSV_COORD        ,
            /// <summary>
            /// SIMA座標基本レベル入力開始ブロック
            /// </summary>
            SIMA_COORD_START ,
            /// <summary>
            /// SIMA座標基本レベル座標データブロック
            /// </summary>
            SIMA_COORD       ,
            /// <summary>
            /// SIMA座標基本レベル入力終了ブロック
            /// </summary>
            SIMA_COORD_END   ,
            /// <summary>
            /// SIMA座標＋属性基本レベル入力開始ブロック
            /// </summary>
            SIMA_ROAD_START            ,
            /// <summary>
            /// SIMA座標＋属性基本レベル座標入力開始ブロック
            /// </summary>
            SIMA_ROAD_COORD_START      ,
            /// <summary>
            /// SIMA座標＋属性基本レベル座標データブロック
            /// </summary>
            SIMA_ROAD_COORD            ,
            /// <summary>
            /// SIMA座標＋属性基本レベル座標入力終了ブロック
            /// </summary>
            SIMA_ROAD_COORD_END        ,
            /// <summary>
            /// SIMA座標＋属性基本レベル道路情報入力開始ブロック
            /// </summary>
            SIMA_ROAD_ROAD_START            ,
            /// <summary>
            /// SIMA座標＋属性基本レベル道路属性ブロック
            /// </summary>
            SIMA_ROAD_ROAD_ATTRIBUTE        ,
            /// <summary>
            /// SIMA座標＋属性基本レベル道路要素ブロック
            /// </summary>
            SIMA_ROAD_ROAD_ELEM             ,
            /// <summary>
            /// SIMA座標＋属性基本レベル道路要素属性ブロック
            /// </summary>
            SIMA_ROAD_ROAD_ELEM_ATTRIBUTE   ,
            /// <summary>
            /// SIMA座標＋属性基本レベル横断形状ブロック
            /// </summary>
            SIMA_ROAD_ROAD_SECTION          ,
            /// <summary>
            /// SIMA座標＋属性基本レベル横断形状属性ブロック
            /// </summary>
            SIMA_ROAD_ROAD_SECTION_ATTRIBUTE,
            /// <summary>
            /// SIMA座標＋属性基本レベル横断形状情報入力開始ブロック
            /// </summary>
            SIMA_ROAD_ROAD_SECTION_START    ,
            /// <summary>
            /// SIMA座標＋属性基本レベル横断形状情要素ブロック
            /// </summary>
            SIMA_ROAD_ROAD_SECTION_ELEM     ,
            /// <summary>
            /// SIMA座標＋属性基本レベル横断形状情要素属性ブロック
            /// </summary>
            SIMA_ROAD_ROAD_SECTION_ELEM_ATTRIBUTE,
            /// <summary>
            /// SIMA座標＋属性基本レベル横断形状情入力終了ブロック
            /// </summary>
            SIMA_ROAD_ROAD_SECTION_END      ,
            /// <summary>
            /// SIMA座標＋属性基本レベル道路情入力終了ブロック
            /// </summary>
            SIMA_ROAD_ROAD_END              ,
            /// <summary>
            /// SIMS座標＋属性基本レベル杭情報入力開始ブロック
            /// </summary>
            SIMA_ROAD_PALE_START            ,
            /// <summary>
            /// SIMS座標＋属性基本レベル杭属性ブロック
            /// </summary>
            SIMA_ROAD_PALE_ATTRIBUTE        ,
            /// <summary>
            /// SIMS座標＋属性基本レベル杭要素ブロック
            /// </summary>
            SIMA_ROAD_PALE_ELEM             ,
            /// <summary>
            /// SIMS座標＋属性基本レベル杭要素属性ブロック
            /// </summary>
            SIMA_ROAD_PALE_ELEM_ATTRIBUTE   ,
            /// <summary>
            /// SDR座標ブロック
            /// </summary>
            SDR_COORD,

        };
        #endregion

        #region 正規表現

        /// <summary>
        /// Not anchored, so the first A, G or Z found after optional whitespace is captured as
        /// block; a line with none of these letters does not match.
        /// </summary>
        protected const string RESTR_APA_BLOCK      = @"(?:\s*(?<block>[AGZ]))";
        protected const string RESTR_APA_GBLOCK     = @"(?:\s*(?<block>[G]))";
        /// <summary>
        /// The version must be two digits with a non-zero second digit, so "01" and "02" match but
        /// "10" does not; the trailing checksum field is optional and is one character plus at most
        /// one more non-comma character.
        /// </summary>
        protected const string RESTR_APA_BLOCK_A_VER1   =
                                 @"^(?:\s*(?<block>A)\s*,\s*(?<ver>[0-9][1-9])\s*,(\s*(?<cks>.[^,]{0,1}),)?)";
        /// <summary>
        /// Adds the software name and a dotted numeric software version between the version and the
        /// optional checksum; InportExecute_BlockA tries this pattern before the Ver1 pattern so
        /// these fields are captured when present.
        /// </summary>
        protected const string RESTR_APA_BLOCK_A_VER2   =
                                 @"^(?:\s*(?<block>A)\s*,\s*(?<ver>[0-9][1-9])\s*,\s*(?<name>[^,]*)\s*,\s*(?<soft_ver>[0-9.]*)\s*,(\s*(?<cks>.[^,]{0,1})\s*,)?)";
        /// <summary>
        /// G block with point name and X, Y, Z fields, each field taken verbatim up to the next
        /// comma, including any spaces.
        /// </summary>
        protected const string RESTR_APA_BLOCK_G_VER1   =
                                 @"(^(?:\s*(?<block>G)\s*,(?<pt>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*),))";
        /// <summary>
        /// Same as the Ver1 G block plus a code field whose trailing comma is optional.
        /// </summary>
        protected const string RESTR_APA_BLOCK_G_VER2   =
                                 @"(^(?:\s*(?<block>G)\s*,(?<pt>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*),(?<code>[^,]*),?))";
        /// <summary>
        /// Splits a line ending in CRLF into the text up to the last comma before a single trailing
        /// character, which is the checksum, and that character with its optional comma.
        /// </summary>
        protected const string RESTR_APA_BLOCK_G_ELSE_CKS = @"((?<value>.*,)(.{1},?))\r\n$";
        /// <summary>
        /// Z end block: everything between the first comma and the last comma on the line is
        /// captured as cks.
        /// </summary>
        protected const string RESTR_APA_BLOCK_Z =
                                 @"^(?:\s*(?<block>Z)\s*,(?<cks>.+),)";
        /// <summary>
        /// A string.Format template, so {0:s} to {9:s} must be filled with group names before it is
        /// compiled; it yields up to ten comma-separated fields, each of which may be empty because
        /// every separator is optional.
        /// </summary>
        public const string RESTR_CSV_COORD = @"(?:(?<{0:s}>[^,]*),?(?<{1:s}>[^,]*),?(?<{2:s}>[^,]*),?(?<{3:s}>[^,]*),?(?<{4:s}>[^,]*)," +
                                 @"?(?<{5:s}>[^,]*),?(?<{6:s}>[^,]*),?(?<{7:s}>[^,]*),?(?<{8:s}>[^,]*),?(?<{9:s}>[^,]*))";
        /// <summary>
        /// Ready-made variant of the CSV template with groups named 1 to 10.
        /// </summary>
        public const string RESTR_CSV_FORMAT = @"(?:(?<1>[^,]*),?(?<2>[^,]*),?(?<3>[^,]*),?(?<4>[^,]*),?(?<5>[^,]*)," +
                                 @"?(?<6>[^,]*),?(?<7>[^,]*),?(?<8>[^,]*),?(?<9>[^,]*),?(?<10>[^,]*))";
        /// <summary>
        /// Accepts a line only if it starts with one of the listed record codes followed by a
        /// comma, e.g. "A01," or "L16,"; "L17," or "B02," does not match.
        /// </summary>
        public const string RESTR_SIMA = @"^\s*((A0[01])|(A99)|(B0[1-4])|(C0[0-4])|(C99)|(D00)|(D99)" +
                                              @"|(E0[0-3])|(E99)|(F0[03])|(F99)|(H0[01])|(H99)|(I0[0-2])|(I99)|(J0[0-8])|(J99)" +
                                              @"|(L0[0-9])|(L1[0-6])|(L19)|(L99)|(G00)|(G99)|(Z0[01]))\s*,";
        protected const string RESTR_SIMA_A00 = @"(?:\s*(?<kind>A00)\s*)";
        protected const string RESTR_SIMA_A01 = @"^(?:\s*(?<kind>A01)\s*,(?<no>[^,]*),(?<name>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*))";
        protected const string RESTR_SIMA_A99 = @"^(?:\s*(?<kind>A99))";
        /// <summary>
        /// The point number must be one to five digits; the name is everything up to the next
        /// comma.
        /// </summary>
        protected const string RESTR_SIMA_B01 = @"^(?:\s*(?<kind>B01)\s*,\s*(?<no>[0-9]{1,5})\s*,(?<name>[^,]*))";
        protected const string RESTR_SIMA_B03 = @"^(?:\s*(?<kind>B03)\s*,(?<add>[^,]*))";
        protected const string RESTR_SIMA_B04 = @"^(?:(?<kind>B04),(?:\s*(?<no>[0-9]{0,5})\s*)?,(?:\s*(?<name>[^,]*)\s*)?,(?:\s*(?<add>[^,]*)\s*)?,(?:\s*(?<offset>[.0-9]*)\s*)?)";
        protected const string RESTR_SIMA_C00 = @"^(?:\s*(?<kind>C00)\s*,)";
        protected const string RESTR_SIMA_C01 = @"^(?:\s*(?<kind>C01)\s*,\s*(?<div>[01])\s*,(?<radius>[^,]*))";
        protected const string RESTR_SIMA_C02 = @"^(?:\s*(?<kind>C02)\s*,\s*(?<paramA>-?[.0-9]+)\s*,\s*(?<start>-?[.0-9]+)\s*,\s*(?<end>-?[.0-9]+)\s*)";
        protected const string RESTR_SIMA_C04 = @"^(?:\s*(?<kind>C04)\s*,\s*(?<no>[0-9]{1,5})\s*,(?<name>[^,]*))";
        protected const string RESTR_SIMA_C99 = @"^(?:\s*(?<kind>C99)\s*,)";
        /// <summary>
        /// Road number and group number take one to five digits each, and road type is a single
        /// digit from 1 to 5.
        /// </summary>
        protected const string RESTR_SIMA_F00 = @"^(:?\s*(?<kind>F00)\s*,\s*(?<roadNo>[0-9]{1,5})\s*,\s*(?<groupNo>[0-9]{1,5})\s*,(?<roadName>[^,]*),\s*(?<roadType>[1-5])\s*)";
        protected const string RESTR_SIMA_F03 = @"^(?:\s*(?<kind>F03)\s*,(?<add>[^,]+),(?<station>[^,]*),(?<middle>[^,]*))";
        protected const string RESTR_SIMA_F99 = @"^(?:\s*(?<kind>F99)\s*,)";

        /// <summary>
        /// Point number made only of digits, with surrounding whitespace allowed.
        /// </summary>
        protected const string RESTR_CMN_POINTNO    = @"(\s*[0-9]+\s*)";
        /// <summary>
        /// Anchored at both ends: "", "12", "-12.", ".5" and "-.5" match, while "+1", "1e3", "1,5"
        /// and " 1" do not.
        /// </summary>
        protected const string RESTR_CMN_COORD = @"^(-?([0-9]+(\.[0-9]*)?|\.[0-9]+))?$";
        #endregion

        #region 抽象メソッド
        /// <summary>
        /// インポート処理を行います
        /// </summary>
        /// <param name="context">データ交換のコンテキスト</param>
        /// <param name="param">データ交換のパラメータ</param>
        /// <param name="strLine">行入力(改行文字を除いた文字列)</param>
        /// <returns>State</returns>
        public abstract Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine);
        /// <summary>
        /// エクスポート処理を行います
        /// </summary>
        /// <param name="context">データ交換のコンテキスト</param>
        /// <param name="param">データ交換のパラメータ</param>
        /// <param name="stringList">データ交換のパラメータ</param>
        /// <returns>State</returns>
        public abstract State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList);
        #endregion

        #region プロパティ
        /// <summary>
        /// Set by each subclass constructor, e.g. APA_START for APACoordStartState.
        /// </summary>
        public StateType Type { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// Returns an empty name by default; the import loop calls it on a failed line to label the
        /// recorded error, so subclasses that can parse a point name override it.
        /// </summary>
        public virtual string GetPointName(string strLine, DataExchangeParam param)
        {
            return string.Empty;
        }

        /// <summary>
        /// Result starts false and is set true only on success; async methods return these objects
        /// because async methods cannot have out parameters.
        /// </summary>
        public abstract class BaseAsyncData
        {
            public BaseAsyncData()
            {
                Result = false;
            }
            public bool Result { get; set; }
        }

        /// <summary>
        /// Carries the overwrite-all flag back to the caller, because the user may turn it on while
        /// answering the overwrite prompt.
        /// </summary>
        private class UpdateToDBMainAsyncData : BaseAsyncData
        {
            public UpdateToDBMainAsyncData(bool overWriteAll)
            {
                OverWriteAll = overWriteAll;
            }
            public bool OverWriteAll { get; set; }
        }
        #endregion

        #region 静的メソッド
        /// <summary>
        /// Keeps a reference to the caller's DataExchangeParam, so a change written through it to
        /// Settings.OverWriteAll is seen by the caller.
        /// </summary>
        protected class CoordinateAddToDBAsyncData : BaseAsyncData
        {
            public CoordinateAddToDBAsyncData(DataExchangeParam prm)
            {
                DataExchangeParam = prm;
            }
            public DataExchangeParam DataExchangeParam { get; private set; }

        }
        /// <summary>
        /// Instance entry point that passes the DataCenter's connection to the static worker.
        /// </summary>
        protected async Task<CoordinateAddToDBAsyncData> CoordinateAddToDB(DataCenter dataCenter, Context context, DbCoordinate coordinate, DataExchangeParam param)
        {
            return await CoordinateAddToDBMain(dataCenter.DBConnection, context, coordinate, param);
        }
        /// <summary>
        /// A name with no stored Coord entry is inserted; an existing one is routed to
        /// UpdateToDBMain, which may prompt the user. If the connection, context or coordinate is
        /// null, nothing is written and Result stays false.
        /// </summary>
        private static async Task<CoordinateAddToDBAsyncData> CoordinateAddToDBMain(DBConnection dbConection, Context context, DbCoordinate coordinate, DataExchangeParam param)
        {
            var retData = new CoordinateAddToDBAsyncData(param);

            if (dbConection != null && context != null && coordinate != null)
            {
                if (!coordinate.Exists(dbConection, coordinate.PointCtrl.PointName, DataType.Coord))
                {
                    // The record date is stamped in UTC only when inserting; the update path keeps
                    // the stored record date.
                    coordinate.RecDate = DateTime.UtcNow;
                    coordinate.AddToDB(dbConection);

                    retData.Result = true;
                    //param.Settings.OverWriteAllは変更しない
                    return retData;
                }
                else
                {
                    List<DbCoordinate> list = DbCoordinate.SearchDbByNameAndType(dbConection, coordinate.PointCtrl.PointName, DataType.Coord);
                    if (list != null)
                    {
                        // The current overwrite-all setting decides whether UpdateToDBMain asks
                        // the user before updating.
                        var overWriteAll = param.Settings.OverWriteAll;
                        var returnUpdateToDBMain = await UpdateToDBMain(dbConection, context, list, coordinate, overWriteAll);
                        if (returnUpdateToDBMain.Result)
                        {
                            //OverRide情報が表示に反映されるようにする
                            retData.DataExchangeParam.Settings.OverWriteAll = returnUpdateToDBMain.OverWriteAll;

                            retData.Result = true;
                            return retData;
                        }
                    }
                }
            }
            // Reached when the search returns null or UpdateToDBMain finds no Coord entry; Result
            // is still false.
            return retData;
        }
        private static async Task<UpdateToDBMainAsyncData> UpdateToDBMain(DBConnection dbConection, Context context, List<DbCoordinate> list, DbCoordinate coordinate, bool overWriteAll)
        {
            var retData = new UpdateToDBMainAsyncData(overWriteAll);
            // Picks the Coord-typed entry from the search results; if there is none, Result is
            // false and nothing is changed.
            DbCoordinate data = Util.Find<DbCoordinate>(list, DataType.Coord);

            if (data != null)
            {
                // Only the coordinate value, data source and feature code are copied onto the
                // stored record; its name, note and record date are kept.
                data.CoordValue = coordinate.CoordValue;
                data.DataSource = coordinate.DataSource;
                data    .PointCtrl.FCode = coordinate.PointCtrl.FCode;
                // With overwrite-all already on, the stored point is updated without any prompt.
                if (retData.OverWriteAll)
                {
                    UpdateToDB(dbConection, data);
                }
                else
                {
                    // The context timer is stopped while the prompts are awaited and restarted
                    // after them, whatever the answers are.
                    context.TimerEnable(false);

                    if (await MesBox.ShowQuestionAsync(
                    string.Format(
                        ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_OverWriteThisPoint, data.PointCtrl.PointName)))
                    {
                        UpdateToDB(dbConection, data);

                        // The overwrite-all question is only asked after the user agrees to
                        // overwrite this point; declining the first question leaves the point
                        // unchanged and skips the second question.
                        retData.OverWriteAll = await MesBox.ShowQuestionAsync(
                            ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_OverWriteAll);
                    }

                    context.TimerEnable(true);
                }
                // Result is true whenever a stored Coord entry was found, including when the user
                // declined to overwrite it.
                retData.Result = true;
                return retData;
            }
            retData.Result = false;
            return retData;
        }
        #region 低位メソッド
        /// <summary>
        /// Any failure from the record's own update is replaced by ERR_DBREGIST, so callers see
        /// only that id and not the original exception.
        /// </summary>
        private static void UpdateToDB(DBConnection dbConection, DbCoordinate item)
        {
            try     {          item.UpdateToDB(dbConection);   }
            catch                    {          throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_DBREGIST);   }

        }
        #endregion

        /// <summary>
        /// 通信を中止します
        /// </summary>
        /// <param name="context">データ交換のコンテキスト</param>
        public static void CheckCancel(Context context)
        {
            // Cancellation is cooperative: the request only takes effect when a caller reaches
            // this check, and it surfaces as ERR_USERABORT.
            if (context.Cancel)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_USERABORT);
            }
        }
        /// <summary>
        /// DBに保存するCoordinateを作成する
        /// </summary>
        /// <param name="name">点名</param>
        /// <param name="n">座標のX値</param>
        /// <param name="e">座標のY値</param>
        /// <param name="z">座標のZ値</param>
        /// <param name="code">コード</param>
        /// <param name="note">メモ</param>
        /// <returns>DbCoordinate</returns>
        protected static DbCoordinate CreateDbCoordinate(string name, string n, string e, string z, string code, string note)
        {
            try
            {
                // A DataExchangeException from the inner builder is rethrown as a new exception
                // carrying only the same Id.
                DbCoordinate coord = CreateDbCoordinate(name, n, e, z, code);
                coord.Note = note;
                return coord;
            }
            catch (DataExchangeException ex)
            {
                throw new DataExchangeException(ex.Id);
            }
        }
        /// <summary>
        /// DBに保存するCoordinateを作成する
        /// </summary>
        /// <param name="name">点名</param>
        /// <param name="n">座標のX値</param>
        /// <param name="e">座標のY値</param>
        /// <param name="z">座標のZ値</param>
        /// <param name="code">コード</param>
        /// <returns>DbCoordinate</returns>
        private static DbCoordinate CreateDbCoordinate(string name, string n, string e, string z, string code)
        {
            // The order matters: text format first, then parsing into meters, then range checks on
            // the parsed values, then rounding.
            CheckInputString(name, n, e, z, code);

            Distance distN = StringToDistance(n);
            Distance distE = StringToDistance(e);
            Distance distZ = StringToDistance(z);

            CheckInputDistance(distN, distE, distZ);

            // Each axis is rounded with RoundCalc.Round when it has a value, and a blank axis
            // becomes DataEmpty.
            Coordinate coord =
            new Coordinate
                    {
                    N = distN.HasValue ? RoundCalc.Round(distN) : Distance.DataEmpty,
                    E = distE.HasValue ? RoundCalc.Round(distE) : Distance.DataEmpty,
                    Z = distZ.HasValue ? RoundCalc.Round(distZ) : Distance.DataEmpty,
                    };

            // PointCtrl = { ... } sets members on the PointCtrl object that already exists after
            // construction instead of creating a new one.
            var data = new DbCoordinate()
            {
                CoordValue = coord,
                DataSource = DataSource.Upload,
                PointCtrl = { PointName = name,  FCode = code }
            };

            return data;
        }

        /// <summary>
        /// 入力情報をチェックします
        /// </summary>
        /// <param name="name">点名</param>
        /// <param name="n">座標のX値</param>
        /// <param name="e">座標のY値</param>
        /// <param name="z">座標のZ値</param>
        /// <param name="code">コード</param>
        private static void CheckInputString(string name, string n, string e, string z, string code)
        {
            // A null or empty point name is a format error.
            if (string.IsNullOrEmpty(name))
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            // A name longer than 32 characters raises ERR_PTNAMELENGTH_OVER.
            if (name.Length > 32 || name.ToCharArray().Length > 255)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_PTNAMELENGTH_OVER);
            }
            // A null code is accepted; only a non-null code is length-checked, with the same limit
            // of 32 characters.
            if (code != null)
            {
                if (code.Length > 32 || code.ToCharArray().Length > 255)
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_CODELENGTH_OVER);
                }
            }

            // The pattern accepts an empty string, so a blank coordinate passes here and becomes
            // DataEmpty. Otherwise only an optionally signed decimal number with at most one
            // period is accepted.
            Regex regex = new Regex(RESTR_CMN_COORD);

            if (!regex.Match(n).Success)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            if (!regex.Match(e).Success)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            if (!regex.Match(z).Success)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }

        }

        /// <summary>
        /// 入力情報の数値の範囲をチェックします
        /// </summary>
        /// <param name="distN">Nの値</param>
        /// <param name="distE">Eの値</param>
        /// <param name="distZ">Zの値</param>
        private static void CheckInputDistance(Distance distN, Distance distE, Distance distZ)
        {
            // N and E must be both present or both blank, and at least one axis must be present,
            // so a height-only point such as N="", E="", Z="12.3" is accepted.
            if (distN.HasValue && !distE.HasValue)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            if (!distN.HasValue && distE.HasValue)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            if (!distN.HasValue && !distE.HasValue && !distZ.HasValue)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            // Limits are checked on the values after conversion to meters, so for example
            // "10000000" in meters raises ERR_OVERRANGE, while feet input is converted first and
            // then compared.
            if(distN.HasValue)
            {
                if((((double) distN) < -9999999.999)
                    || (9999999.999 < ((double) distN)))
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_OVERRANGE);
                }
            }
            if(distE.HasValue)
            {
                if((((double) distE) < -9999999.999)
                    || (9999999.999 < ((double) distE)))
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_OVERRANGE);
                }
            }
            if(distZ.HasValue)
            {
                if((((double) distZ) < -9999999.999)
                    || (9999999.999 < ((double) distZ)))
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_OVERRANGE);
                }
            }
        }

        #region GetDistance, GetString, GetInt,GetStringの文字列操作関数群
        /// <summary>
        /// 文字列としてDistanceを取得する関数
        /// </summary>
        /// <param name="match">MatchCollect</param>
        /// <param name="key">Key</param>
        /// <returns>Distance</returns>
        protected static Distance GetDistance(Match match, string key)
        {
            // An empty or missing group yields Distance.DataEmpty instead of throwing.
            return StringToDistance(GetString(match, key));
        }
        /// <summary>
        /// 文字列としてstringを取得する関数
        /// </summary>
        /// <param name="match">MatchCollect</param>
        /// <param name="key">Key</param>
        /// <returns>string</returns>
        protected static string GetString(Match match, string key)
        {
            // A group name not present in the pattern gives an empty Value, which trims to an
            // empty string.
            return match.Groups[key].Value.Trim();
        }
        /// <summary>
        /// 文字列としてintを取得する関数
        /// </summary>
        /// <param name="match">MatchCollect</param>
        /// <param name="key">Key</param>
        /// <returns>int</returns>
        protected static int GetInt(Match match, string key)
        {
            // Parses with int.Parse, so an empty or non-numeric group throws FormatException, not
            // DataExchangeException.
            return int.Parse(GetString(match, key));
        }
        /// <summary>
        /// ストリングをDouble型に変換する
        /// </summary>
        /// <param name="input">入力データ</param>
        /// <returns>Distance</returns>
        protected static Distance StringToDistance(string input)
        {
            // Null or empty input gives DataEmpty; otherwise the number is read in the configured
            // unit and converted to meters, e.g. "10" in IFeet becomes IFeetToMeter(10). A unit
            // not listed in the switch also gives DataEmpty.
            if (!string.IsNullOrEmpty(input))
            {
                input = input.Trim();

                switch(ConstantData.DistanceUnit)
                {
                case DistanceUnit.Meter:
                    return (Distance) DoubleParse(input);
                case DistanceUnit.IFeet:
                    return (Distance) Distance.IFeetToMeter(DoubleParse(input));
                case DistanceUnit.UFeet:
                    return (Distance) Distance.UFeetToMeter(DoubleParse(input));
                }
            }
            return Distance.DataEmpty;
        }
        /// <summary>
        /// 自動判別言語に合わせてDouble型に変換する
        /// </summary>
        /// <param name="input">入力データ</param>
        /// <returns>Double型の値</returns>
        internal static double DoubleParse(string input)
        {
            // The text passes through NumberDecimalSeparator.Replace before double.Parse, which
            // parses using the current culture.
            return double.Parse(NumberDecimalSeparator.Replace(input));
        }

        #endregion
        #region ToStringOutput, ToStringCoordOutput, ToStringOutputVA
        #region 距離系
        /// <summary>
        /// ダイアログ表示用文字列を取得する
        /// </summary>
        /// <param name="input">値</param>
        /// <returns>精度付き文字列</returns>
        public static string ToStringOutput(Distance input)
        {
            // Formats with the configured distance unit and coordinate rounding.
            return ToStringOutput(input, ConstantData.DistanceUnit, ConstantData.DistanceCoordinateRound);
        }
        protected static string ToStringOutput(Distance input, DistanceUnit unit, double roundPrm)
        {
            // Formats with RoundEx in the given unit and rounding, then passes the text through
            // NumberDecimalSeparator.ReplaceToPeriod, the output counterpart of the Replace used
            // when reading.
            string str = RoundEx.ToString(input, unit, roundPrm, false);
            return NumberDecimalSeparator.ReplaceToPeriod(str);
        }
        public static string ToStringCoordOutput(Distance input)
        {
            // Uses a fixed rounding step of 0.00001 instead of the configured coordinate rounding.
            return ToStringOutput(input, ConstantData.DistanceUnit, 1d / 100000d);
        }
        #endregion

        protected static string ToStringOutput(Angle input, AngleUnit unit, double roundPrm)
        {
            string str = RoundEx.ToString(input, unit, roundPrm, false);
            return NumberDecimalSeparator.ReplaceToPeriod(str);
        }
        protected static string ToStringOutput(Angle input)
        {
            return ToStringOutput(input, ConstantData.AngleUnit, ConstantData.AngleRound);
        }
        protected static string ToStringOutputVA(Angle input, AngleV0Direction angleV0Direction)
        {
            // The vertical angle is first converted for the given zero direction and then
            // formatted with the configured angle unit and rounding.
            input = AppResources.ConvertVA(input, angleV0Direction);
            return ToStringOutput(input, ConstantData.AngleUnit, ConstantData.AngleRound);
        }

        protected static string ToStringOutput(Temperature input, TemperatureUnit unit, double roundPrm)
        {
            string str = RoundEx.ToString(input, unit, roundPrm, false);
            return NumberDecimalSeparator.ReplaceToPeriod(str);
        }
        protected static string ToStringOutput(Temperature input)
        {
            return ToStringOutput(input, ConstantData.TemperatureUnit, ConstantData.TemperatureRound);
        }

        protected static string ToStringOutput(Pressure input, PressureUnit unit, double roundPrm)
        {
            string str = RoundEx.ToString(input, unit, roundPrm, false);
            return NumberDecimalSeparator.ReplaceToPeriod(str);
        }
        protected static string ToStringOutput(Pressure input)
        {
            return ToStringOutput(input, ConstantData.PressureUnit, ConstantData.PressureRound);
        }
        #endregion

        /// <summary>
        /// 受信データからチェックサムを除いたパケットサイズを求める。
        /// その際CRLFはカウントしない。
        /// </summary>
        /// <param name="strLine">受信データ</param>
        /// <returns>パケットサイズ</returns>
        protected static int CheckPacketSize(string strLine)
        {
            // Returns how many characters go past 127, e.g. a 130-character line gives 2; lines
            // shorter than 128 characters, empty strings and null give 0.
            if (!string.IsNullOrEmpty(strLine))
            {
                // 受信データの文字数が128以上であることを確認。
                return (strLine.ToCharArray().Length >= 128) ? strLine.ToCharArray().Length - 128 : 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 送信するデータに対し、チェックサムを追加します
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>チェックサム</returns>
        public static string CalcCkS(string value)
        {
            // Sums the Shift_JIS bytes and maps the sum to a printable character from space (32)
            // to '_' (95). For example, "A,01," has bytes 65+44+48+49+44 = 250, 250 % 64 = 58, and
            // 58 + 32 = 90, which is 'Z'.
            char Ckc = ' ';
            int sum = 0;

            byte[] bytes = Encoding.GetEncoding("shift_jis").GetBytes(value);
            foreach (byte datum in bytes)
            {
                sum += datum;
            }

            Ckc = (char)(sum % 64 + 32);
            return Ckc.ToString();
        }
        /// <summary>
        /// 改行文字列を追加して戻す。
        /// </summary>
        /// <param name="input">戻す文字列</param>
        /// <returns>string</returns>
        public static string AddCRLF(string input)
        {
            // Every record ends with a comma before CRLF, so AddEnd("A,01,") produces
            // "A,01,Z,\r\n".
            return input + "," + "\r\n";
        }
        /// <summary>
        /// 改行文字列とチェックサム文字を追加して戻す。
        /// </summary>
        /// <param name="input">戻す文字列</param>
        /// <returns>string</returns>
        protected static string AddEnd(string input)
        {
            // Empty or null input yields an empty string rather than a line holding only a
            // checksum.
            if (!string.IsNullOrEmpty(input))
            {
                return AddCRLF(input + CalcCkS(input));
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// CoordIDの比較のための関数
        /// </summary>
        /// <param name="lhs">左</param>
        /// <param name="rhs">右</param>
        /// <returns>&lt;0:左小さい、0より大きい:左大きいか等しい</returns>
        protected static int ComparisonByCoordID(DbCoordinate lhs, DbCoordinate rhs)
        {
            // When either side is null the result is -1, whichever side that is.
            if (lhs != null && rhs != null)
            {
                // Equal IDs return 0.
                return lhs.CoordID.CompareTo(rhs.CoordID);
            }
            else
            {
                return -1;
            }
        }
        #endregion
    }

    /// <summary>
    /// Import and export driver for APA coordinate data; the state machine starts at
    /// APACoordStartState on construction.
    /// </summary>
    internal class APACoordContext : Context
    {
        /// <summary>
        /// Passed to StreamReadLine when each following import line is read.
        /// </summary>
        private const int TIMEOUT = 15000;
        /// <summary>
        /// Passed to ExportSerialMain when exporting over a serial stream.
        /// </summary>
        private const int RESPONSE_TIMEOUT = 1000;

        public APACoordContext()
        {
            m_State = new APACoordStartState();
            Initialize();
        }

        private State m_State { get; set; }

        /// <summary>
        /// Reads the first line, then lets InportAPA process one line per iteration and hand back
        /// the next line, until a read returns an empty string. Per-line errors are accumulated,
        /// and if any occurred the final result carries all of them with Result false.
        /// ERR_SERIAL_END_CODE is swallowed, and any other DataExchangeException propagates to the
        /// caller.
        /// </summary>
        public override async Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream)
        {
            var retData = new ImportAsyncData();

            if (param != null && stream != null)
            {
                FileSize = stream.FileSize;
                string stringLine = string.Empty;
                string nextStringLine = Stream_ReadLine(stream);
                var errorInfoList = new List<ErrorInfo>();

                while (nextStringLine != string.Empty)
                {
                    try
                    {
                        retData = await InportAPA(param, stream, stringLine, nextStringLine);
                        stringLine = retData.StringLine;
                        nextStringLine = retData.NextStringLine;
                        if (!retData.Result && retData.ErrorInfoList != null)
                        {
                            errorInfoList.AddRange(retData.ErrorInfoList);
                        }
                    }
                    catch (DataExchangeException ex)
                    {
                        // 終了コード以外は呼び出し元へ
                        if (ex.Id != DataExchangeException.DeExceptionID.ERR_SERIAL_END_CODE)
                        {
                            throw;
                        }
                    }
                }
                if (errorInfoList.Count > 0)
                {
                    retData.ErrorInfoList = errorInfoList;
                    retData.Result = false;
                }
            }
            return retData;
        }

        private async Task<ImportAsyncData> InportAPA(DataExchangeParam param, DataStream stream, string stringLine, string nextStringLine)
        {
            var retData = new ImportAsyncData() { Result = true };
            bool retry = false;

            // パケットサイズチェック
            if (nextStringLine.ToCharArray().Length >= 128)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }

            try
            {
                m_State = await m_State.ImportExecute(this, param, nextStringLine);
            }
            catch (DataExchangeException ex)
            {
                // On a checksum error, a file stream assigns a fresh APACoordState to the
                // context's State property, while any other stream marks the line for retry.
                if (ex.Id == DataExchangeException.DeExceptionID.APA_ERR_CKSILLEGAL)
                {
                    if (stream.Type == StreamType.File)
                    {
                        this.State = new APACoordState();
                    }
                    else
                    {
                        retry = true;
                    }
                }

                // m_State still holds the state from before the failed line, because the
                // assignment that the exception interrupted never happened.
                string pointName = m_State.GetPointName(nextStringLine, param);
                List<ErrorInfo> errorInfoList = retData.ErrorInfoList;
                // AddErrorInfoList decides whether the error can be recorded and import can
                // continue; if it cannot, the original exception is rethrown and the import stops.
                if (!AddErrorInfoList(pointName, ex, ref errorInfoList))
                {
                    throw;
                }
                retData.ErrorInfoList = errorInfoList;
                retData.Result = false;
            }

            ImportProgressReport(stream, ref stringLine, ref nextStringLine);

            // Serial handshake: each received line is answered with ACK, or with NCK after a
            // checksum error so the sender transmits the line again.
            if (stream.Type == StreamType.Serial)
            {
                if (retry)
                {
                    Stream_WriteLine(stream, NCKCode);
                }
                else
                {
                    Stream_WriteLine(stream, ACKCode);
                }
            }

            // A null state means the sequence has finished, so no further line is read.
            if (m_State != null)
            {
                nextStringLine = StreamReadLine(stream, TIMEOUT);
            }

            retData.StringLine = stringLine;
            retData.NextStringLine = nextStringLine;
            return retData;
        }

        /// <summary>
        /// Runs in two phases. First it builds every output line by walking states from
        /// APACoordStartState until one returns null, checking for cancellation after each state.
        /// Then it writes the lines, with progress going from 0 to 10 for building and from 10 to
        /// 99 for writing; for example, 89 lines advance progress by 1 each.
        /// </summary>
        public override void Export(DataExchangeParam param, DataStream stream)
        {
            if (param != null && stream != null)
            {
                StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
                ProgressReport(0d, 10d);

                var lines = new List<string>();
                State state = new APACoordStartState();
                while (state != null)
                {
                    List<string> stringList;
                    state = state.ExportExecute(this, param, out stringList);
                    lines.AddRange(stringList);
                    CheckCancel();
                }

                ProgressReport(10d, 99d);
                double progressStart = 10d;
                double progressStep = lines.Count != 0 ? (99d - progressStart) / lines.Count : 99d;

                switch (stream.Type)
                {
                    case StreamType.File:
                        ExportFileMain(stream, lines, progressStart, progressStep);
                        break;
                    case StreamType.Serial:
                        ExportSerialMain(stream, lines, progressStart, progressStep, RESPONSE_TIMEOUT);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// First APA state: skips lines without a block letter, validates the A header, and accepts a G
    /// block that arrives without a header.
    /// </summary>
    class APACoordStartState : State
    {
        public APACoordStartState()
        {
            Type = StateType.APA_START;
        }

        public override async Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            await Task.Delay(0);

            // 引数チェック
            if (context == null || param == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }

            // 正規表現チェック
            Regex regex = new Regex(RESTR_APA_BLOCK);
            // A line that contains no A, G or Z returns this same state, so leading noise lines
            // are skipped.
            Match match = regex.Match(strLine);

            // 正規表現と受信データが一致したか
            if (!match.Success)
            {
                // 開始データのみ受け取りたい
                return this;
            }

            // 種類分け
            if (match.Groups["block"].Value == "A")
            {
                // バージョンチェックを行う
                return InportExecute_BlockA(strLine);
            }
            else if (match.Groups["block"].Value == "G")
            {
                // A G block with no header is processed by a new APACoordState right away, so
                // input without an A line is still imported.
                return await new APACoordState().ImportExecute(context, param, strLine);
            }
            else
            {
                // A Z block or any other letter seen before any data is a format error.
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
        }
        private static State InportExecute_BlockA(string strLine)
        {
            Regex regex = new Regex(RESTR_APA_BLOCK_A_VER2 + "|" + RESTR_APA_BLOCK_A_VER1);
            Match match = regex.Match(strLine);

            if (match.Success)
            {
                // For version 01 the checksum is computed over "A,01," rebuilt from the trimmed
                // fields, so spaces around fields do not change it. A version other than 01 or 02,
                // such as 03, falls through to ERR_FORMAT.
                if (match.Groups["ver"].Value == "01")
                {
                    string ver = match.Groups["ver"].Value;
                    string cks = match.Groups["cks"].Value;
                    ver = ver.Trim();
                    cks = cks.Trim();

                    // Block&Ver1.0+チェックサム
                    if (!CheckBcc("A," + ver + ",", cks))
                    {
                        // 検査NG
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.APA_ERR_CKSILLEGAL);
                    }

                    // ランク1
                    return new APACoordState();
                }
                else if (match.Groups["ver"].Value == "02")
                {
                    string ver = match.Groups["ver"].Value;
                    string soft_ver = match.Groups["soft_ver"].Value;
                    string soft_name = match.Groups["name"].Value;
                    // For version 02 the name and software version go into the checksum text
                    // untrimmed, exactly as captured.
                    string cks = match.Groups["cks"].Value;

                    // Block&Ver2.0+SoftName+SoftVersion+チェックサム
                    if (!CheckBcc("A," + ver + "," + soft_name + "," + soft_ver + ",", cks))
                    {
                        // 検査NG
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.APA_ERR_CKSILLEGAL);
                    }

                    // ランク1
                    return new APACoordState();
                }
            }
            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
        }
        private static bool CheckBcc(string block, string cks)
        {
            // ACK、NAKの場合チェックサムなし
            byte[] bytes = Encoding.GetEncoding("shift_jis").GetBytes(block);
            // A block starting with byte 0x06 or 0x15 passes without a checksum.
            if (bytes[0] == 0x06 || bytes[0] == 0x15)
            {
                return true;
            }

            // A missing checksum field fails verification.
            if (cks == "")
            {
                return false;
            }

            byte sumCheck = 0;

            // Only the first character of the checksum field is compared.
            byte cksBUF = (byte)cks[0];

            for (int i = 0; i < bytes.Length; i++)
            {
                // The byte sum wraps modulo 256, and because 256 is a multiple of 64 the result
                // equals CalcCkS's integer sum; for example, "A,01," gives 'Z', so "A,01,Z,"
                // verifies.
                sumCheck += bytes[i];
            }

            sumCheck = (byte)((sumCheck % 64) + 32);

            return cksBUF == sumCheck;
        }

        /// <summary>
        /// Writes the header line: with DspCode off it writes "A,01,Z,\r\n", and with it on it
        /// writes version 02 with the software name and version. Either way export continues with
        /// APACoordState. A null context or param returns null with an empty list, which ends the
        /// export loop.
        /// </summary>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            // 初期化
            stringList = new List<string>();

            // 引数のチェック
            if (context == null || param == null)
            {
                return null;
            }

            string strLine = string.Empty;

            // ダイアログでVer2.0が選択されたか
            if (!param.Settings.DspCode)
            {
                // Ver1.0
                strLine = "A,01,";
                strLine = AddEnd(strLine);
                stringList.Add(strLine);
                return new APACoordState();
            }
            else
            {
                // Ver2.0
                strLine = "A,02," + param.Const.SoftName + "," + param.Const.SoftVersion + ",";
                strLine = AddEnd(strLine);
                stringList.Add(strLine);
                return new APACoordState();
            }
        }
    }
}
