/*
 * Supplies a System.Data.SqlServerCe connection and transaction whose members do nothing. Open,
 * Close and ChangeDatabase are empty, and the transaction and command factories return null. The
 * properties are plain auto-properties that nothing shown sets.
 */
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : DbConnection
    {
        public SqlCeConnection(string input)
        {
        }

        public override void ChangeDatabase(string databaseName)
        {
        }

        public override void Close()
        {
        }

        public override void Open()
        {
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return null;
        }

        /// <summary>
        /// Hides the base BeginTransaction and returns null, so callers get no transaction object.
        /// </summary>
        public new SqlCeTransaction BeginTransaction()
        {
            return null;
        }

        protected override DbCommand CreateDbCommand()
        {
            return null;
        }

        public override string ConnectionString { get; set; }

        /// <summary>
        /// The get-only properties are never assigned, so the strings are null and State is
        /// ConnectionState.Closed.
        /// </summary>
        public override string Database { get; }

        public override string DataSource { get; }

        public override string ServerVersion { get; }

        public override ConnectionState State { get; }
    }

    /// <summary>
    /// Every method is empty, so Commit and Rollback have no effect.
    /// </summary>
    public sealed class SqlCeTransaction
    {
        public SqlCeTransaction()
        {
        }

        public void Commit()
        {
        }

        public void Commit(CommitMode mode)
        {
        }

        public void Dispose()
        {
        }

        public void Rollback()
        {
        }
    }
}
