/*
 * Holds the job-wide settings and keeps each one as its own row of the job database's
 * DefinitionList table, keyed by a Term string, with the value in that row's int, double or text
 * column. The parameterless constructor sets defaults, and ReadFromDB then overwrites only the
 * settings whose row and column are present, so defaults must be set before reading. AddToDB, its
 * overload and UpdateDB all write every stored setting by upsert through Write. ReadInt,
 * ReadDouble, ReadText and the Write helpers are internal and are also used by PointPrefixInfo for
 * its prefixes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// ジョブ情報（ジョブの種類・補正の設定・縮尺係数・点名の表示形式・座標系など）。
    /// 値は DefinitionList テーブル（TblJobInfo）に項目名（Term）ごとの行で保存します。
    /// </summary>
    public class JobInfo
    {
        #region 項目名
        /// <summary>
        /// Each constant is the Term key of one row; changing a string makes existing job files
        /// lose that setting, because its row is no longer found and the read falls back to the
        /// current value.
        /// </summary>
        private const string TermJobType = "JobType";
        private const string TermAzimuthNorth = "AzimuthNorth";
        private const string TermUseCRCorrection = "UseCRCorrection";
        private const string TermCRConst = "CRConst";
        private const string TermMapScale = "MapScale";
        private const string TermUseProjectionCorrection = "UseProjectionCorrection";
        private const string TermPointDspStyle = "PointDspStyle";
        private const string TermJobNote = "JobNote";
        private const string TermSchemaVersion = "SchemaVersion";
        private const string TermXmlPath = "XmlPath";
        private const string TermCoordinateSystemNo = "CoordinateSystemNo";
        private const string TermGeoidFilePath = "GeoidFilePath";
        private const string TermStructureType = "StructureType";
        private const string TermJobCreationTime = "JobCreationTime";
        #endregion

        /// <summary>
        /// 気差係数の既定値
        /// </summary>
        private const double DefaultCRConst = 0.133;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ（既定値）
        /// </summary>
        public JobInfo()
        {
            // Defaults for a new job; JobCreationTime starts at DateTime.MinValue, which AddToDB
            // treats as no creation time to save.
            JobType = JobType.Muramasa;
            AzimuthNorth = true;
            UseCRCorrection = true;
            CRConst = DefaultCRConst;
            MapScale = 1.0;
            UseProjectionCorrection = false;
            PointDspStyle = PointDspStyle.NO_AddDist;
            JobNote = string.Empty;
            SchemaVersion = 0;
            XmlPath = string.Empty;
            CoordinateSystemNo = 0;
            GeoidFilePath = string.Empty;
            StructureType = StructureType.Road;
            StackPath = string.Empty;
            JobCreationTime = DateTime.MinValue;
            JobLastAccessTime = DateTime.MinValue;
        }

        /// <summary>
        /// コンストラクタ（ジョブの DB から読み込む）
        /// </summary>
        public JobInfo(DBConnection dbConnection)
            : this()
        {
            // Reading after this() means any term missing from the file keeps the default set by
            // the parameterless constructor.
            ReadFromDB(dbConnection);
        }

        /// <summary>
        /// 同じ値を持つ別のインスタンスを作る
        /// </summary>
        public JobInfo Clone()
        {
            // Every field is a value type or a string, so the shallow MemberwiseClone gives a copy
            // whose settings can be changed without touching the original.
            return (JobInfo)MemberwiseClone();
        }
        #endregion

        #region プロパティ

        /// <summary>ジョブの種類</summary>
        public JobType JobType { get; set; }

        /// <summary>方向角を北から測るかどうか</summary>
        public bool AzimuthNorth { get; set; }

        /// <summary>球差・気差の補正をするかどうか</summary>
        public bool UseCRCorrection { get; set; }

        /// <summary>気差係数</summary>
        public double CRConst { get; set; }

        /// <summary>縮尺係数</summary>
        public double MapScale { get; set; }

        /// <summary>投影補正をするかどうか</summary>
        public bool UseProjectionCorrection { get; set; }

        /// <summary>測点名の表示形式</summary>
        public PointDspStyle PointDspStyle { get; set; }

        /// <summary>ジョブの備考</summary>
        public string JobNote { get; set; }

        /// <summary>取り込んだ設計データ（XML）のスキーマのバージョン</summary>
        public int SchemaVersion { get; set; }

        /// <summary>取り込んだ設計データ（XML）のパス</summary>
        public string XmlPath { get; set; }

        /// <summary>平面直角座標系の系番号（0 は未設定）</summary>
        public int CoordinateSystemNo { get; set; }

        /// <summary>ジオイドファイルのパス</summary>
        public string GeoidFilePath { get; set; }

        /// <summary>構造物の種類（道路・河川など）</summary>
        public StructureType StructureType { get; set; }

        /// <summary>入力履歴などのスタックの保存先</summary>
        public string StackPath { get; set; }

        /// <summary>ジョブ名（ジョブファイル名の拡張子を除いたもの、DB から読んでいない場合は空）</summary>
        public string JobName { get; private set; } = string.Empty;

        /// <summary>ジョブの作成日時（保存された日時、無い場合はジョブファイルの作成日時）</summary>
        public DateTime JobCreationTime { get; set; }

        /// <summary>ジョブの更新日時（ジョブファイルの更新日時）</summary>
        public DateTime JobLastAccessTime { get; private set; }

        /// <summary>ジョブのログファイルのパス（ジョブファイルと同じ場所で拡張子 .log、DB から読んでいない場合は空）</summary>
        public string LogFilePath { get; private set; } = string.Empty;
        #endregion

        #region DB

        /// <summary>
        /// DB から読み込む。項目が無い値は既定値のままです。
        /// </summary>
        /// <returns>DB が開いていて読み込めた場合は true</returns>
        public bool ReadFromDB(DBConnection dbConnection)
        {
            // A null connection leaves every property untouched and returns false; otherwise the
            // result is true even when no row at all is found.
            if (dbConnection == null)
            {
                return false;
            }
            // Each read passes the property's current value as the fallback, so calling this again
            // on an instance that was already changed keeps those changes for terms with no row.
            // Flags are stored as 1 or 0 and any non-zero int reads as true; enums are cast
            // straight from the stored int.
            JobType = (JobType)ReadInt(dbConnection, TermJobType, (int)JobType);
            AzimuthNorth = ReadInt(dbConnection, TermAzimuthNorth, AzimuthNorth ? 1 : 0) != 0;
            UseCRCorrection = ReadInt(dbConnection, TermUseCRCorrection, UseCRCorrection ? 1 : 0) != 0;
            CRConst = ReadDouble(dbConnection, TermCRConst, CRConst);
            MapScale = ReadDouble(dbConnection, TermMapScale, MapScale);
            UseProjectionCorrection = ReadInt(dbConnection, TermUseProjectionCorrection, UseProjectionCorrection ? 1 : 0) != 0;
            PointDspStyle = (PointDspStyle)ReadInt(dbConnection, TermPointDspStyle, (int)PointDspStyle);
            JobNote = ReadText(dbConnection, TermJobNote, JobNote);
            SchemaVersion = ReadInt(dbConnection, TermSchemaVersion, SchemaVersion);
            XmlPath = ReadText(dbConnection, TermXmlPath, XmlPath);
            CoordinateSystemNo = ReadInt(dbConnection, TermCoordinateSystemNo, CoordinateSystemNo);
            GeoidFilePath = ReadText(dbConnection, TermGeoidFilePath, GeoidFilePath);
            StructureType = (StructureType)ReadInt(dbConnection, TermStructureType, (int)StructureType);
            // JobName and LogFilePath come from the file path, for example Road1.job gives JobName
            // Road1 and LogFilePath Road1.log in the same folder; with no path they keep their
            // previous values.
            if (!string.IsNullOrEmpty(dbConnection.DBPath))
            {
                LogFilePath = Path.ChangeExtension(dbConnection.DBPath, "log");
                JobName = Path.GetFileNameWithoutExtension(dbConnection.DBPath);
            }
            // File times are read first and the stored creation time, if it parses, overrides them
            // afterwards, so the saved time wins over the file's own creation time.
            // JobLastAccessTime is the file's last write time and has no stored row.
            if (!string.IsNullOrEmpty(dbConnection.DBPath) && File.Exists(dbConnection.DBPath))
            {
                JobCreationTime = File.GetCreationTime(dbConnection.DBPath);
                JobLastAccessTime = File.GetLastWriteTime(dbConnection.DBPath);
            }
            DateTime created;
            // AddToDB writes this text in the round-trip "o" format and RoundtripKind restores its
            // DateTimeKind. A missing row reads as empty, which fails to parse and leaves the file
            // time, or MinValue when the file does not exist.
            if (DateTime.TryParse(ReadText(dbConnection, TermJobCreationTime, string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out created))
            {
                JobCreationTime = created;
            }
            return true;
        }

        /// <summary>
        /// 全項目を DB に書き込む（既存の項目は更新、無い項目は追加）
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection == null)
            {
                return false;
            }
            // The non-short-circuit &= runs every write even after one fails, so the result is
            // false if any single write fails; no transaction is opened here.
            bool result = true;
            result &= WriteInt(dbConnection, TermJobType, (int)JobType);
            result &= WriteInt(dbConnection, TermAzimuthNorth, AzimuthNorth ? 1 : 0);
            result &= WriteInt(dbConnection, TermUseCRCorrection, UseCRCorrection ? 1 : 0);
            result &= WriteDouble(dbConnection, TermCRConst, CRConst);
            result &= WriteDouble(dbConnection, TermMapScale, MapScale);
            result &= WriteInt(dbConnection, TermUseProjectionCorrection, UseProjectionCorrection ? 1 : 0);
            result &= WriteInt(dbConnection, TermPointDspStyle, (int)PointDspStyle);
            result &= WriteText(dbConnection, TermJobNote, JobNote);
            result &= WriteInt(dbConnection, TermSchemaVersion, SchemaVersion);
            result &= WriteText(dbConnection, TermXmlPath, XmlPath);
            result &= WriteInt(dbConnection, TermCoordinateSystemNo, CoordinateSystemNo);
            result &= WriteText(dbConnection, TermGeoidFilePath, GeoidFilePath);
            result &= WriteInt(dbConnection, TermStructureType, (int)StructureType);
            // The creation time is written only once it is known (not MinValue); StackPath,
            // JobName, JobLastAccessTime and LogFilePath are never stored.
            if (JobCreationTime != DateTime.MinValue)
            {
                result &= WriteText(dbConnection, TermJobCreationTime, JobCreationTime.ToString("o", CultureInfo.InvariantCulture));
            }
            return result;
        }

        /// <summary>
        /// 座標系とジオイドファイルをセットして DB に書き込む
        /// </summary>
        public bool AddToDB(DBConnection dbConnection, int coordinateSystemNo, string geoidFilePath)
        {
            // The properties are set before AddToDB checks the connection, so they change even
            // when it returns false; a null geoid path is stored as empty.
            CoordinateSystemNo = coordinateSystemNo;
            GeoidFilePath = geoidFilePath ?? string.Empty;
            return AddToDB(dbConnection);
        }

        /// <summary>
        /// 全項目を DB に書き込む（AddToDB と同じく、無い項目は追加します）
        /// </summary>
        public bool UpdateDB(DBConnection dbConnection)
        {
            return AddToDB(dbConnection);
        }
        #endregion

        #region DefinitionList の読み書き

        /// <summary>
        /// Looks the term up on each call; a missing row or a null int column gives defaultValue,
        /// so a term stored through WriteText reads back as the default here.
        /// </summary>
        internal static int ReadInt(DBConnection dbConnection, string term, int defaultValue)
        {
            TblJobInfo info = TblJobInfo.SearchDB(dbConnection, term);
            return (info != null && info.IntData.HasValue) ? info.IntData.Value : defaultValue;
        }

        internal static double ReadDouble(DBConnection dbConnection, string term, double defaultValue)
        {
            TblJobInfo info = TblJobInfo.SearchDB(dbConnection, term);
            return (info != null && info.DoubleData.HasValue) ? info.DoubleData.Value : defaultValue;
        }

        /// <summary>
        /// Only a null text column falls back; an empty string comes back as empty, and WriteText
        /// never stores null, so after a write the default is no longer used even for empty text.
        /// </summary>
        internal static string ReadText(DBConnection dbConnection, string term, string defaultValue)
        {
            TblJobInfo info = TblJobInfo.SearchDB(dbConnection, term);
            return (info != null && info.TextData != null) ? info.TextData : defaultValue;
        }

        internal static bool WriteInt(DBConnection dbConnection, string term, int value)
        {
            return Write(dbConnection, term, info => info.IntData = value);
        }

        internal static bool WriteDouble(DBConnection dbConnection, string term, double value)
        {
            return Write(dbConnection, term, info => info.DoubleData = value);
        }

        internal static bool WriteText(DBConnection dbConnection, string term, string value)
        {
            return Write(dbConnection, term, info => info.TextData = value ?? string.Empty);
        }

        /// <summary>
        /// Upsert by term: an existing row gets only the one column set and is updated, so its
        /// other value columns keep what they held; a new row gets the Term and that column and is
        /// inserted as a one-item list. The return value is whatever the table's update or insert
        /// reports.
        /// </summary>
        private static bool Write(DBConnection dbConnection, string term, Action<TblJobInfo> setValue)
        {
            TblJobInfo info = TblJobInfo.SearchDB(dbConnection, term);
            if (info != null)
            {
                setValue(info);
                return info.UpdateToDB(dbConnection);
            }
            info = new TblJobInfo();
            info.Term = term;
            setValue(info);
            return TblJobInfo.AddToDB(dbConnection, new List<TblJobInfo> { info });
        }
        #endregion
    }
}
