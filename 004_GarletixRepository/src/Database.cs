/*
 * A small ADO.NET data layer. Every call goes through Run, which uses the open transaction's
 * connection or opens its own. Run has BindParameters rewrite @tokens into provider parameters,
 * executes, and copies output parameter values back. Query results are mapped to properties
 * through PocoInfo, which caches each type's table, key and columns. Insert, Update and Delete
 * build SQL from that metadata. BeginTransaction must be paired with CompleteTransaction or
 * AbortTransaction; until the depth returns to zero every call shares one connection, and Dispose
 * rolls back a transaction left open.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Garletix.Repository
{
    /// <summary>
    /// 数据库访问：SQL 与参数（@0..@n 按位置，@Name 取匿名对象或实体的属性，集合展开为 IN 列表），
    /// 实体按 TableName/PrimaryKey 映射，列名与属性名不区分大小写。
    /// </summary>
    public class Database : IDisposable
    {
        private readonly DbProviderFactory _factory;
        private readonly string _connectionString;
        /// <summary>
        /// Non-null only while a transaction is open. Outside a transaction each call opens and
        /// disposes its own connection.
        /// </summary>
        private DbConnection _sharedConnection;
        private DbTransaction _transaction;
        /// <summary>
        /// Counts nested BeginTransaction calls; only the transition from 0 to 1 starts a real
        /// transaction.
        /// </summary>
        private int _transactionDepth;
        /// <summary>
        /// Once any level aborts, this stays true until the outermost level ends, forcing a
        /// rollback.
        /// </summary>
        private bool _transactionCancelled;

        /// <summary>
        /// connName 为 connectionStrings 中的名称；连接由其 providerName 的 DbProviderFactory 创建
        /// </summary>
        public Database(string connName)
        {
            // An unknown connection name fails here in the constructor, before any query runs.
            var setting = ConfigurationManager.ConnectionStrings[connName];
            if (setting == null) throw new InvalidOperationException("connectionStrings 中没有 " + connName);
            // An empty providerName falls back to System.Data.SqlClient.
            _factory = DbProviderFactories.GetFactory(string.IsNullOrEmpty(setting.ProviderName) ? "System.Data.SqlClient" : setting.ProviderName);
            _connectionString = setting.ConnectionString;
        }

        #region 事务（可嵌套：任何一层取消则整体回滚）

        public void BeginTransaction()
        {
            // The post-increment means only the outermost call opens the connection. For example,
            // Begin then Begin gives depth 2 with one transaction.
            if (_transactionDepth++ > 0) return;
            _sharedConnection = OpenConnection();
            _transaction = _sharedConnection.BeginTransaction();
            // Resetting here keeps an abort from an earlier, finished transaction from affecting
            // the new one.
            _transactionCancelled = false;
        }

        public void CompleteTransaction()
        {
            // A Complete with depth already 0 is ignored. Only the call that brings depth to 0
            // ends the transaction, and that still rolls back if any level aborted.
            if (_transactionDepth > 0 && --_transactionDepth == 0) EndTransaction();
        }

        public void AbortTransaction()
        {
            if (_transactionDepth == 0) return;
            // Trace: Begin, Begin, Abort (depth 1, cancelled), Complete (depth 0) rolls the whole
            // transaction back.
            _transactionCancelled = true;
            if (--_transactionDepth == 0) EndTransaction();
        }

        private void EndTransaction()
        {
            // The finally block releases the transaction and connection even if Commit or Rollback
            // throws, so the next call opens a fresh connection.
            try
            {
                if (_transactionCancelled) _transaction.Rollback(); else _transaction.Commit();
            }
            finally
            {
                _transaction.Dispose();
                _transaction = null;
                _sharedConnection.Dispose();
                _sharedConnection = null;
            }
        }

        /// <summary>
        /// 关闭连接；未完成的事务回滚。之后仍可使用（按需重新打开连接）
        /// </summary>
        public void Dispose()
        {
            // Only an open transaction needs work: depth is zeroed and the transaction rolled
            // back. The instance stays usable because Run reopens connections on demand.
            if (_transaction != null)
            {
                _transactionDepth = 0;
                _transactionCancelled = true;
                EndTransaction();
            }
        }

        #endregion

        /// <summary>
        /// 执行出错时调用；返回 true 表示继续抛出
        /// </summary>
        public virtual bool OnException(Exception x)
        {
            // By default this logs through Trace and asks Run to rethrow. An override that returns
            // false makes Run return default(TResult): 0 from Execute and ExecuteScalar<int>, null
            // from Query and Fetch.
            System.Diagnostics.Trace.WriteLine(x.ToString());
            return true;
        }

        #region 执行

        public int Execute(string sql, params object[] args)
        {
            // Returns the rows-affected count reported by ExecuteNonQuery.
            return Run(sql, args, cmd => cmd.ExecuteNonQuery());
        }

        public T ExecuteScalar<T>(string sql, params object[] args)
        {
            // A NULL result, or no row at all, converts to the default of T, such as 0 for int.
            return (T)ChangeType(Run(sql, args, cmd => cmd.ExecuteScalar()), typeof(T));
        }

        public IEnumerable<T> Query<T>(string sql, params object[] args)
        {
            // Not deferred: all rows are read into a list before this returns.
            return Fetch<T>(sql, args);
        }

        public List<T> Fetch<T>(string sql, params object[] args)
        {
            // AddSelectClause lets callers pass only a WHERE or FROM tail for entity types.
            return Read<T>(AddSelectClause<T>(sql), args);
        }

        /// <summary>
        /// 按原样执行 SQL，读出 T（不补 SELECT 子句）
        /// </summary>
        internal List<T> Read<T>(string sql, object[] args)
        {
            // The reader is read to the end and disposed inside Run, before a non-shared
            // connection is closed, so results never outlive the connection.
            return Run(sql, args, cmd =>
            {
                using (var reader = cmd.ExecuteReader())
                    return ReadAll<T>(reader);
            });
        }

        public T FirstOrDefault<T>(string sql, params object[] args)
        {
            // Every row is fetched and the first kept; no TOP is added, so callers limit the rows
            // in their SQL.
            return Fetch<T>(sql, args).FirstOrDefault();
        }

        /// <summary>
        /// 查询为 DataSet（每个结果集一个表）；DbParameter 参数按位置绑定，输出值写回原参数
        /// </summary>
        public DataSet Query(string sql, params object[] args)
        {
            return Run(sql, args, cmd =>
            {
                var ds = new DataSet();
                using (var reader = cmd.ExecuteReader())
                {
                    // DataTable.Load moves to the next result set and closes the reader after the
                    // last one, which ends the loop.
                    while (!reader.IsClosed)
                    {
                        var table = new DataTable();
                        table.Load(reader);
                        ds.Tables.Add(table);
                    }
                }
                return ds;
            });
        }

        /// <summary>
        /// 分页查询，page 从 1 开始；总数由去掉最外层 ORDER BY 的计数查询得出
        /// </summary>
        public Page<T> Page<T>(long page, long itemsPerPage, string sql, params object[] args)
        {
            // Example: page 3, size 20, "WHERE x=@0 ORDER BY t" counts with "SELECT COUNT(*) FROM
            // [T] WHERE x=@0", then reads "… ORDER BY t OFFSET 40 ROWS FETCH NEXT 20 ROWS ONLY".
            // The same args bind both statements.
            sql = AddSelectClause<T>(sql);
            var orderBy = OuterOrderBy(sql);
            // The last ORDER BY outside parentheses and quotes is cut off for the count, since SQL
            // Server rejects ORDER BY in the count's derived table.
            var body = orderBy < 0 ? sql : sql.Substring(0, orderBy);
            var result = new Page<T> { TotalItems = ExecuteScalar<int>(CountSql(body), args) };
            // OFFSET/FETCH needs an ORDER BY, so "(SELECT NULL)" is added when none exists,
            // leaving row order undefined. A page below 1 is treated as page 1.
            var paged = (orderBy < 0 ? sql + " ORDER BY (SELECT NULL)" : sql)
                + string.Format(CultureInfo.InvariantCulture, " OFFSET {0} ROWS FETCH NEXT {1} ROWS ONLY", Math.Max(page - 1, 0) * itemsPerPage, itemsPerPage);
            result.Items = Fetch<T>(paged, args);
            return result;
        }

        #endregion

        #region 实体增删改

        public object Insert(object poco)
        {
            var info = PocoInfo.For(poco.GetType());
            return Insert(info.TableName, info.PrimaryKey, info.AutoIncrement, poco);
        }

        public object Insert(string tableName, string primaryKeyName, object poco)
        {
            // This overload always treats a default key value as database-generated.
            return Insert(tableName, primaryKeyName, true, poco);
        }

        private object Insert(string tableName, string primaryKeyName, bool autoIncrement, object poco)
        {
            var info = PocoInfo.For(poco.GetType());
            var pk = info.Find(primaryKeyName);
            // The key counts as generated only when AutoIncrement is set and its current value is
            // default. For example, an int id of 0 is left out and read back; an id of 7 is
            // inserted as given.
            var generated = pk != null && autoIncrement && IsDefault(pk.GetValue(poco, null));
            var columns = info.Columns.Where(p => !(generated && p == pk)).ToList();
            var sql = new StringBuilder("INSERT INTO [").Append(tableName).Append("] (")
                .Append(string.Join(",", columns.Select(p => "[" + p.Name + "]"))).Append(")");
            // OUTPUT INSERTED returns the new key as the statement's single value, which is read
            // with ExecuteScalar below.
            if (generated) sql.Append(" OUTPUT INSERTED.[").Append(pk.Name).Append("]");
            // Placeholders @0..@n follow the same order as the values array built from the same
            // column list.
            sql.Append(" VALUES (").Append(string.Join(",", columns.Select((p, i) => "@" + i))).Append(")");
            var values = columns.Select(p => p.GetValue(poco, null)).ToArray();
            if (!generated)
            {
                Execute(sql.ToString(), values);
                // When the key is not generated, this returns the key value the object already
                // holds, or null if no key column is mapped.
                return pk == null ? null : pk.GetValue(poco, null);
            }
            var id = ChangeType(Run(sql.ToString(), values, cmd => cmd.ExecuteScalar()), pk.PropertyType);
            // The generated key is written back onto the object, so later Update or Save calls see
            // it.
            pk.SetValue(poco, id, null);
            return id;
        }

        public int Update(object poco)
        {
            var info = PocoInfo.For(poco.GetType());
            return Update(info.TableName, info.PrimaryKey, poco);
        }

        public int Update(string tableName, string primaryKeyName, object poco)
        {
            var info = PocoInfo.For(poco.GetType());
            // The key must be one of the mapped Columns; the case-insensitive lookup returns null
            // otherwise.
            var pk = info.Find(primaryKeyName);
            var columns = info.Columns.Where(p => p != pk).ToList();
            // Example: columns a and b with key id give "UPDATE [T] SET [a]=@0,[b]=@1 WHERE
            // [id]=@2". Every mapped column is written, and the key value is appended last.
            var sql = "UPDATE [" + tableName + "] SET " + string.Join(",", columns.Select((p, i) => "[" + p.Name + "]=@" + i))
                + " WHERE [" + pk.Name + "]=@" + columns.Count;
            return Execute(sql, columns.Select(p => p.GetValue(poco, null)).Concat(new[] { pk.GetValue(poco, null) }).ToArray());
        }

        /// <summary>
        /// " set ...where ..." 之类的尾部，前面加 UPDATE [表]
        /// </summary>
        public int Update<T>(string sql, params object[] args)
        {
            return Execute("UPDATE [" + PocoInfo.For(typeof(T)).TableName + "] " + sql, args);
        }

        /// <summary>
        /// 主键为默认值时新增，否则修改
        /// </summary>
        public void Save(object poco)
        {
            var info = PocoInfo.For(poco.GetType());
            var pk = info.Find(info.PrimaryKey);
            // This uses the same default test as Insert: a missing key or a default key value
            // inserts, anything else updates.
            if (pk == null || IsDefault(pk.GetValue(poco, null))) Insert(poco); else Update(poco);
        }

        public int Delete(object poco)
        {
            var info = PocoInfo.For(poco.GetType());
            var pk = info.Find(info.PrimaryKey);
            return Execute("DELETE FROM [" + info.TableName + "] WHERE [" + pk.Name + "]=@0", pk.GetValue(poco, null));
        }

        /// <summary>
        /// 按主键删除（参数为实体或主键值）
        /// </summary>
        public int Delete<T>(object pocoOrPrimaryKey)
        {
            // An instance of T goes through the entity delete; any other value is bound as the key
            // itself.
            if (pocoOrPrimaryKey is T) return Delete(pocoOrPrimaryKey);
            var info = PocoInfo.For(typeof(T));
            // The column name comes straight from the attribute, or "Id" when there is none.
            return Execute("DELETE FROM [" + info.TableName + "] WHERE [" + info.PrimaryKey + "]=@0", pocoOrPrimaryKey);
        }

        /// <summary>
        /// " where ..." 之类的尾部，前面加 DELETE FROM [表]
        /// </summary>
        public int Delete<T>(string sql, params object[] args)
        {
            return Execute("DELETE FROM [" + PocoInfo.For(typeof(T)).TableName + "] " + sql, args);
        }

        #endregion

        #region 内部

        private DbConnection OpenConnection()
        {
            var conn = _factory.CreateConnection();
            conn.ConnectionString = _connectionString;
            conn.Open();
            return conn;
        }

        private TResult Run<TResult>(string sql, object[] args, Func<DbCommand, TResult> action)
        {
            // Inside a transaction the shared connection is used; otherwise a connection is opened
            // just for this call.
            var conn = _sharedConnection ?? OpenConnection();
            try
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.Transaction = _transaction;
                    var outputs = new List<KeyValuePair<IDataParameter, DbParameter>>();
                    // A null args array is treated as empty, so SQL with no placeholders still
                    // runs.
                    cmd.CommandText = BindParameters(cmd, sql, args ?? new object[0], outputs);
                    var result = action(cmd);
                    // After execution, the values of output and return parameters are copied back
                    // to the IDataParameter objects the caller passed in. Reader-based actions
                    // have already closed their reader by this point, so those values are
                    // available.
                    foreach (var pair in outputs) pair.Key.Value = pair.Value.Value;
                    return result;
                }
            }
            catch (Exception x)
            {
                if (OnException(x)) throw;
                // Reached only when OnException returns false.
                return default(TResult);
            }
            finally
            {
                // Only a connection opened for this call is closed; the transaction's connection
                // stays open for the next call.
                if (conn != _sharedConnection) conn.Dispose();
            }
        }

        private static readonly Regex ParamRegex = new Regex(@"'(?:[^']|'')*'|(?<!@)@(\w+)", RegexOptions.Compiled);

        private static string BindParameters(DbCommand cmd, string sql, object[] args, List<KeyValuePair<IDataParameter, DbParameter>> outputs)
        {
            return ParamRegex.Replace(sql, m =>
            {
                // Literal matches are put back unchanged.
                if (!m.Groups[1].Success) return m.Value;
                var name = m.Groups[1].Value;
                object value;
                int index;
                // All-digit names are positional indexes into args (NumberStyles.None rejects
                // signs and spaces); any other name is looked up as a property.
                if (int.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out index))
                {
                    // For example, @2 with only two arguments throws before anything runs.
                    if (index >= args.Length) throw new ArgumentOutOfRangeException(name, "SQL 参数 @" + name + " 没有对应的值: " + sql);
                    value = args[index];
                }
                else if (!TryGetNamed(args, name, out value))
                {
                    throw new ArgumentException("SQL 参数 @" + name + " 没有对应的属性: " + sql);
                }
                // Collections other than string and byte[] expand into one parameter per item. For
                // example, {"a","b"} becomes "@p0,@p1". An empty collection becomes NULL, so "IN
                // (NULL)" matches no rows.
                var items = value is IEnumerable && !(value is string) && !(value is byte[]) ? ((IEnumerable)value).Cast<object>().ToList() : null;
                if (items == null) return AddParameter(cmd, value, outputs);
                if (items.Count == 0) return "NULL";
                return string.Join(",", items.Select(v => AddParameter(cmd, v, outputs)));
            });
        }

        private static bool TryGetNamed(object[] args, string name, out object value)
        {
            foreach (var arg in args)
            {
                // Null, simple values and collections are skipped. The first argument with a
                // matching property wins, ignoring case.
                if (arg == null || IsSimple(arg.GetType()) || arg is IEnumerable) continue;
                var prop = arg.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (prop == null) continue;
                value = prop.GetValue(arg, null);
                return true;
            }
            value = null;
            return false;
        }

        private static string AddParameter(DbCommand cmd, object value, List<KeyValuePair<IDataParameter, DbParameter>> outputs)
        {
            var p = cmd.CreateParameter();
            // Names come from the running parameter count, so they stay unique even when one token
            // expands into several parameters.
            p.ParameterName = "@p" + cmd.Parameters.Count;
            var given = value as IDataParameter;
            if (given != null)
            {
                value = given.Value;
                // A caller-supplied parameter contributes its value and direction; non-input ones
                // are recorded for copy-back after execution.
                p.Direction = given.Direction;
                if (given.Direction != ParameterDirection.Input) outputs.Add(new KeyValuePair<IDataParameter, DbParameter>(given, p));
            }
            // Enums are sent as their underlying integer.
            if (value != null && value.GetType().IsEnum) value = System.Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            // null is sent as DBNull.
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
            return p.ParameterName;
        }

        /// <summary>
        /// SQL starting with SELECT, EXEC, EXECUTE, WITH or ';' is passed through as written.
        /// </summary>
        private static readonly Regex SelectRegex = new Regex(@"^\s*(;|SELECT\b|EXEC\b|EXECUTE\b|WITH\b)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex FromRegex = new Regex(@"^\s*FROM\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// 不以 SELECT 开头的 SQL 视为条件尾部，前面加 SELECT * FROM [表]
        /// </summary>
        private static string AddSelectClause<T>(string sql)
        {
            sql = sql ?? "";
            // Simple result types such as int or string never get a SELECT prefix.
            if (IsSimple(typeof(T)) || SelectRegex.IsMatch(sql)) return sql;
            if (FromRegex.IsMatch(sql)) return "SELECT * " + sql;
            // For example, "WHERE id=@0" for UserWorker becomes "SELECT * FROM [UserWorker] WHERE
            // id=@0".
            return "SELECT * FROM [" + PocoInfo.For(typeof(T)).TableName + "] " + sql;
        }

        /// <summary>
        /// 最外层（不在括号与引号内）关键字的位置
        /// </summary>
        private static List<int> OuterKeywords(string sql, string pattern)
        {
            var found = new List<int>();
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                var c = sql[i];
                // An escaped '' toggles twice, so it leaves the quote state unchanged.
                if (c == '\'') quoted = !quoted;
                if (quoted) continue;
                // Depth tracking ignores keywords in subqueries and in clauses such as OVER(ORDER
                // BY …).
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && char.IsLetter(c) && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_' && sql[i - 1] != '@')
                    && Regex.IsMatch(sql.Substring(i), "^(" + pattern + ")\\b", RegexOptions.IgnoreCase))
                    found.Add(i);
            }
            return found;
        }

        private static int OuterOrderBy(string sql)
        {
            var found = OuterKeywords(sql, @"ORDER\s+BY");
            // Returns -1 when there is no outer ORDER BY, otherwise the position of the last one.
            return found.Count == 0 ? -1 : found[found.Count - 1];
        }

        /// <summary>
        /// 计数查询：简单查询把列换成 COUNT(*)；含 DISTINCT/TOP/GROUP BY/UNION 的包一层子查询
        /// </summary>
        private static string CountSql(string sql)
        {
            var from = OuterKeywords(sql, "FROM");
            // Example: "SELECT a,b FROM T WHERE x=1" becomes "SELECT COUNT(*) FROM T WHERE x=1".
            // "SELECT DISTINCT a FROM T", or a query with GROUP BY, UNION or HAVING, is wrapped in
            // a subquery instead.
            if (from.Count > 0 && OuterKeywords(sql, @"GROUP\s+BY|UNION|HAVING").Count == 0
                && !Regex.IsMatch(sql, @"^\s*SELECT\s+(DISTINCT|TOP)\b", RegexOptions.IgnoreCase))
                return "SELECT COUNT(*) " + sql.Substring(from[0]);
            return "SELECT COUNT(*) FROM (" + sql + ") AS paging_count";
        }

        private static List<T> ReadAll<T>(IDataReader reader)
        {
            var list = new List<T>();
            var type = typeof(T);
            if (IsSimple(type))
            {
                while (reader.Read()) list.Add((T)ChangeType(reader.GetValue(0), type));
                return list;
            }
            var info = PocoInfo.For(type);
            // Columns are matched to writable properties once per reader; unmatched columns are
            // ignored, and properties with no column keep their initial values.
            var props = Enumerable.Range(0, reader.FieldCount).Select(i => info.FindWritable(reader.GetName(i))).ToArray();
            while (reader.Read())
            {
                // The entity type needs a public parameterless constructor.
                var item = Activator.CreateInstance(type);
                for (int i = 0; i < props.Length; i++)
                    if (props[i] != null) props[i].SetValue(item, ChangeType(reader.GetValue(i), props[i].PropertyType), null);
                list.Add((T)item);
            }
            return list;
        }

        internal static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // object counts as simple, so Fetch<object> returns first-column values; the entity
            // Columns list excludes object-typed properties separately.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(byte[]) || type == typeof(object);
        }

        private static bool IsDefault(object value)
        {
            // null and a value type's default, such as 0 or Guid.Empty, count as unset.
            return value == null || value.Equals(Activator.CreateInstance(value.GetType()));
        }

        /// <summary>
        /// 数据库值转为属性类型；NULL 为默认值
        /// </summary>
        internal static object ChangeType(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
                return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (type == typeof(object) || target.IsInstanceOfType(value)) return value;
            if (target == typeof(Guid))
            {
                var bytes = value as byte[];
                // A Guid comes from 16 raw bytes, or else is parsed from text.
                return bytes != null && bytes.Length == 16 ? new Guid(bytes) : Guid.Parse(bytes != null ? Encoding.ASCII.GetString(bytes) : value.ToString());
            }
            if (target.IsEnum)
                return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, System.Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            if (target == typeof(string)) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // The text "1" means true; any other text goes through bool.Parse.
            if (target == typeof(bool) && value is string) return (string)value == "1" || bool.Parse((string)value);
            // A DateTime yields its time of day; anything else is parsed as TimeSpan text.
            if (target == typeof(TimeSpan)) return value is DateTime ? ((DateTime)value).TimeOfDay : TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 实体的表名、主键与列
        /// </summary>
        private class PocoInfo
        {
            /// <summary>
            /// Each type's metadata is computed on first use and shared by all Database instances.
            /// </summary>
            private static readonly ConcurrentDictionary<Type, PocoInfo> Cache = new ConcurrentDictionary<Type, PocoInfo>();
            public string TableName;
            public string PrimaryKey;
            public bool AutoIncrement;
            public List<PropertyInfo> Columns;
            private PropertyInfo[] _all;

            public static PocoInfo For(Type type)
            {
                return Cache.GetOrAdd(type, t =>
                {
                    var table = t.GetCustomAttributes(typeof(TableNameAttribute), true).Cast<TableNameAttribute>().FirstOrDefault();
                    var pk = t.GetCustomAttributes(typeof(PrimaryKeyAttribute), true).Cast<PrimaryKeyAttribute>().FirstOrDefault();
                    var all = t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).ToArray();
                    return new PocoInfo
                    {
                        TableName = table != null ? table.Value : t.Name,
                        PrimaryKey = pk != null ? pk.Value : "Id",
                        AutoIncrement = pk == null || pk.AutoIncrement,
                        _all = all,
                        Columns = all.Where(p => p.CanRead && p.CanWrite && IsSimple(p.PropertyType) && p.PropertyType != typeof(object)
                            && !p.IsDefined(typeof(IgnoreAttribute), true)).ToList()
                    };
                });
            }

            public PropertyInfo Find(string name)
            {
                // Matching ignores case, so "id" finds a property named Id.
                return Columns.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            }

            public PropertyInfo FindWritable(string name)
            {
                return _all.FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        #endregion
    }
}
