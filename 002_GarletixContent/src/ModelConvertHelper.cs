/*
 * Builds one new T per DataTable row, copying each column into the writable property whose name
 * matches it ignoring case and converting the cell to that property's type; columns without a
 * matching property and properties without a matching column are skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Garletix.Content
{
    /// <summary>
    /// DataTable 转实体：列名与属性名(不区分大小写)相同的列赋给属性，其余列忽略
    /// </summary>
    public static class ModelConvertHelper<T> where T : new()
    {
        public static IList<T> ConvertToModel(DataTable dt)
        {
            var list = new List<T>();
            var props = typeof(T).GetProperties().Where(p => p.CanWrite).ToArray();
            foreach (DataRow row in dt.Rows)
            {
                var model = new T();
                foreach (var p in props)
                {
                    var col = dt.Columns.Cast<DataColumn>().FirstOrDefault(c => string.Equals(c.ColumnName, p.Name, StringComparison.OrdinalIgnoreCase));
                    // A DBNull cell is skipped, so the property keeps its default, e.g. null for a
                    // string or 0 for an int.
                    if (col == null || row[col] == DBNull.Value) continue;
                    // Nullable types convert to their underlying type, so an int cell can fill an
                    // int? property; a Guid stored as text goes through Guid.Parse, and a
                    // malformed string throws.
                    var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    object value = row[col];
                    if (type.IsEnum) value = Enum.ToObject(type, value);
                    else if (type == typeof(Guid)) value = value is Guid ? value : Guid.Parse(value.ToString());
                    else value = Convert.ChangeType(value, type);
                    p.SetValue(model, value, null);
                }
                list.Add(model);
            }
            return list;
        }
    }
}
