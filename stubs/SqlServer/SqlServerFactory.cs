// Stands in for SQL Server's ADO.NET provider: the factory that Web.config registers under
// <system.data><DbProviderFactories> and that connection strings name as their providerName.
// Its connections hand the T-SQL on to MariaDB through MySqlConnector (see TSql.cs).
using System.Data.Common;
using MySqlConnector;

namespace Garletix.Stubs.SqlServer
{
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection() => new SqlServerConnection();
        public override DbCommand CreateCommand() => new SqlServerCommand();
        public override DbParameter CreateParameter() => new MySqlParameter();
        public override DbDataAdapter CreateDataAdapter() => new SqlServerDataAdapter();
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new DbConnectionStringBuilder();
    }

    /// <summary>Fills a DataSet from a SqlServerCommand (its SelectCommand).</summary>
    public sealed class SqlServerDataAdapter : DbDataAdapter
    {
    }
}
