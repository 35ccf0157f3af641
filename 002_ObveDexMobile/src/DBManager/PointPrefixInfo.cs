/*
 * Holds the seven text prefixes used in point names and stores each as a DefinitionList row keyed
 * by its Term, through JobInfo's internal ReadText and WriteText. The parameterless constructor
 * sets the defaults and the connection constructor reads over them, so any prefix without a row
 * keeps its default; AddToDB and UpdateDB both write all seven by upsert.
 */
namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// 測点名の接頭語（測点・追加距離・IP・BC・EC・KA・KE）。
    /// JobInfo と同じく DefinitionList テーブルに項目名ごとの文字列で保存します。
    /// </summary>
    public class PointPrefixInfo
    {
        /// <summary>
        /// Term keys of the rows; they share the table and the term lookup with JobInfo's terms, so
        /// a new term here must not reuse one of those strings.
        /// </summary>
        private const string TermPrefixNO = "PrefixNO";
        private const string TermPrefixSP = "PrefixSP";
        private const string TermPrefixIP = "PrefixIP";
        private const string TermPrefixBC = "PrefixBC";
        private const string TermPrefixEC = "PrefixEC";
        private const string TermPrefixKA = "PrefixKA";
        private const string TermPrefixKE = "PrefixKE";

        /// <summary>
        /// コンストラクタ（既定の接頭語）
        /// </summary>
        public PointPrefixInfo()
        {
            // PrefixNO's default comes from DefaultValueRoad while the other six are literals set
            // here.
            PrefixNO = DefaultValueRoad.PrefixNo;
            PrefixSP = "SP.";
            PrefixIP = "IP.";
            PrefixBC = "BC.";
            PrefixEC = "EC.";
            PrefixKA = "KA";
            PrefixKE = "KE";
        }

        /// <summary>
        /// コンストラクタ（ジョブの DB から読み込む。項目が無い接頭語は既定値）
        /// </summary>
        public PointPrefixInfo(DBConnection dbConnection)
            : this()
        {
            // With a null connection the defaults stay. A row whose text is empty yields an empty
            // prefix, not the default, since ReadText falls back only on a missing row or null
            // text.
            if (dbConnection != null)
            {
                PrefixNO = JobInfo.ReadText(dbConnection, TermPrefixNO, PrefixNO);
                PrefixSP = JobInfo.ReadText(dbConnection, TermPrefixSP, PrefixSP);
                PrefixIP = JobInfo.ReadText(dbConnection, TermPrefixIP, PrefixIP);
                PrefixBC = JobInfo.ReadText(dbConnection, TermPrefixBC, PrefixBC);
                PrefixEC = JobInfo.ReadText(dbConnection, TermPrefixEC, PrefixEC);
                PrefixKA = JobInfo.ReadText(dbConnection, TermPrefixKA, PrefixKA);
                PrefixKE = JobInfo.ReadText(dbConnection, TermPrefixKE, PrefixKE);
            }
        }

        /// <summary>測点（No.）</summary>
        public string PrefixNO { get; set; }

        /// <summary>追加距離の点（SP）</summary>
        public string PrefixSP { get; set; }

        /// <summary>交点（IP）</summary>
        public string PrefixIP { get; set; }

        /// <summary>曲線始点（BC）</summary>
        public string PrefixBC { get; set; }

        /// <summary>曲線終点（EC）</summary>
        public string PrefixEC { get; set; }

        /// <summary>緩和曲線始点（KA）</summary>
        public string PrefixKA { get; set; }

        /// <summary>緩和曲線終点（KE）</summary>
        public string PrefixKE { get; set; }

        /// <summary>
        /// 全接頭語を DB に書き込む（既存の項目は更新、無い項目は追加）
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection == null)
            {
                return false;
            }
            // The &= runs all seven writes even after a failure and returns false if any one
            // fails; a null prefix is stored as empty by WriteText.
            bool result = true;
            result &= JobInfo.WriteText(dbConnection, TermPrefixNO, PrefixNO);
            result &= JobInfo.WriteText(dbConnection, TermPrefixSP, PrefixSP);
            result &= JobInfo.WriteText(dbConnection, TermPrefixIP, PrefixIP);
            result &= JobInfo.WriteText(dbConnection, TermPrefixBC, PrefixBC);
            result &= JobInfo.WriteText(dbConnection, TermPrefixEC, PrefixEC);
            result &= JobInfo.WriteText(dbConnection, TermPrefixKA, PrefixKA);
            result &= JobInfo.WriteText(dbConnection, TermPrefixKE, PrefixKE);
            return result;
        }

        /// <summary>
        /// 全接頭語を DB に書き込む（AddToDB と同じく、無い項目は追加します）
        /// </summary>
        public bool UpdateDB(DBConnection dbConnection)
        {
            return AddToDB(dbConnection);
        }
    }
}
