/*
 * Declares the metadata that Database reads to map classes to tables: table name, primary key and
 * ignored properties. It also declares the paging result type and a database-kind enum.
 */
using System;
using System.Collections.Generic;

namespace Garletix.Repository
{
    /// <summary>
    /// 实体对应的表名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableNameAttribute : Attribute
    {
        public TableNameAttribute(string tableName) { Value = tableName; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// 实体的主键列；AutoIncrement 为 true 时由数据库生成（自增整数或 NEWID()）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrimaryKeyAttribute : Attribute
    {
        /// <summary>
        /// AutoIncrement starts as true, so the key is treated as database-generated unless an
        /// attribute usage sets it to false.
        /// </summary>
        public PrimaryKeyAttribute(string primaryKey) { Value = primaryKey; AutoIncrement = true; }
        public string Value { get; private set; }
        public bool AutoIncrement { get; set; }
    }

    /// <summary>
    /// 不对应表列的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// 分页结果
    /// </summary>
    public class Page<T>
    {
        /// <summary>
        /// 总行数
        /// </summary>
        public int TotalItems { get; set; }
        /// <summary>
        /// Items holds only the rows of the requested page, while TotalItems counts every matching
        /// row.
        /// </summary>
        public List<T> Items { get; set; }
    }

    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DbType
    {
        SqlServer
    }
}
