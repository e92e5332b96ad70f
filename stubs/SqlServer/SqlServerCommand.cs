// Stands in for SQL Server's command: keeps the T-SQL as given and runs it on MariaDB
// after TSql.Rewrite; parameters (@name) and results are MySqlConnector's.
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace Garletix.Stubs.SqlServer
{
    public sealed class SqlServerCommand : DbCommand
    {
        readonly MySqlCommand inner = new MySqlCommand();
        SqlServerConnection connection;

        public SqlServerCommand() { }
        public SqlServerCommand(string commandText, SqlServerConnection connection = null) { CommandText = commandText; Connection = connection; }

        /// <summary>The T-SQL as the caller wrote it.</summary>
        public override string CommandText { get; set; }
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
        public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
        public override bool DesignTimeVisible { get; set; }

        protected override DbConnection DbConnection
        {
            get => connection;
            set { connection = (SqlServerConnection)value; inner.Connection = connection?.Inner; }
        }
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        protected override DbTransaction DbTransaction { get => inner.Transaction; set => inner.Transaction = (MySqlTransaction)value; }

        MySqlCommand Prepared()
        {
            inner.CommandText = CommandType == CommandType.Text ? TSql.Rewrite(CommandText) : CommandText;
            return inner;
        }

        public override void Cancel() => inner.Cancel();
        /// <summary>
        /// Does nothing, unlike SqlCommand, which prepares the statement on the server; each
        /// execute here still sends the text freshly rewritten by Prepared.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new MySqlParameter();
        public override int ExecuteNonQuery() => Prepared().ExecuteNonQuery();
        public override object ExecuteScalar() => Prepared().ExecuteScalar();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Prepared().ExecuteReader(behavior);

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
