using ObveDex.Mobile.DBManager.Tables;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// The schema version of a job file, kept as the job setting "JobVersion".
    /// </summary>
    public static class JobVersion
    {
        /// <summary>Term of the job setting row</summary>
        public const string Term = "JobVersion";

        /// <summary>
        /// Reads the version; 0 for a job file without a version row (created before versions
        /// were stamped, or through DBConnection.Open).
        /// </summary>
        public static int ReadFromDB(DBConnection dbConnection)
        {
            TblJobInfo info = TblJobInfo.SearchDB(dbConnection, Term);
            return (info != null && info.IntData.HasValue) ? info.IntData.Value : 0;
        }

        /// <summary>
        /// Writes the version, replacing an existing one.
        /// </summary>
        public static bool AddtoDB(DBConnection dbConnection, int version)
        {
            TblJobInfo info = TblJobInfo.SearchDB(dbConnection, Term);
            if (info != null)
            {
                info.IntData = version;
                return info.UpdateToDB(dbConnection);
            }
            info = new TblJobInfo();
            info.Term = Term;
            info.IntData = version;
            return TblJobInfo.AddToDB(dbConnection, new List<TblJobInfo> { info });
        }
    }
}
