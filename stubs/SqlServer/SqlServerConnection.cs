// Stands in for SQL Server's connection: takes a SQL Server connection string
// (Data Source, Initial Catalog, User ID, Password) and opens MariaDB through MySqlConnector.
using System;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace Garletix.Stubs.SqlServer
{
    public sealed class SqlServerConnection : DbConnection
    {
        string connectionString = "";
        internal readonly MySqlConnection Inner = new MySqlConnection();

        public SqlServerConnection() { }
        public SqlServerConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get => connectionString;
            set { connectionString = value ?? ""; Inner.ConnectionString = ToMariaDb(connectionString); }
        }

        /// <summary>SQL Server keys to MySqlConnector's; "Data Source=host,port" gives the port,
        /// else the DB_PORT environment variable, else 3306. Keys that MariaDB has no use for are left out.</summary>
        public static string ToMariaDb(string sqlServer)
        {
            var from = new DbConnectionStringBuilder { ConnectionString = sqlServer };
            var to = new MySqlConnectionStringBuilder
            {
                Port = uint.Parse(Environment.GetEnvironmentVariable("DB_PORT") ?? "3306"),
                AllowUserVariables = true,
                GuidFormat = MySqlGuidFormat.Char36,
                ConvertZeroDateTime = true,
            };
            foreach (string key in from.Keys)
            {
                var value = Convert.ToString(from[key]);
                // Unknown keys are skipped here, whereas SqlConnection throws ArgumentException
                // for a keyword it does not support. Keys it knows but that are not listed here,
                // such as Integrated Security, are dropped.
                switch (key.ToLowerInvariant())
                {
                    case "data source": case "server": case "address": case "addr": case "network address":
                        var parts = value.Replace("tcp:", "").Split(',');
                        to.Server = parts[0];
                        if (parts.Length > 1) to.Port = uint.Parse(parts[1]);
                        break;
                    case "initial catalog": case "database": to.Database = value; break;
                    case "user id": case "uid": case "user": to.UserID = value; break;
                    case "password": case "pwd": to.Password = value; break;
                    case "connect timeout": case "connection timeout": to.ConnectionTimeout = uint.Parse(value); break;
                    case "pooling": to.Pooling = bool.Parse(value); break;
                    case "max pool size": to.MaximumPoolSize = uint.Parse(value); break;
                    case "min pool size": to.MinimumPoolSize = uint.Parse(value); break;
                }
            }
            return to.ConnectionString;
        }

        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        public override void EnlistTransaction(System.Transactions.Transaction transaction) => Inner.EnlistTransaction(transaction);
        protected override DbProviderFactory DbProviderFactory => SqlServerFactory.Instance;
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new SqlServerCommand { Connection = this };

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
