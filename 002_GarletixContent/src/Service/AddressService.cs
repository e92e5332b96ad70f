/*
 * Handles data access for Address rows on top of ServiceBase. Add and Modify pass the model
 * straight to the base Insert and Update, and Remove deletes by id, reporting failure as false
 * instead of throwing. UpdateFiled and GetTopList format caller text into SQL. Page turns a
 * key/value filter map into parameterised LIKE clauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class AddressService:ServiceBase<Garletix.Content.Model.Address>
    {
        public void Add(Address model)
        {
            Insert(model);
        }

        public void Modify(Garletix.Content.Model.Address model)
        {
            Update(model);
        }
        /// <summary>
        /// 根据条件批量更新数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string strSql = string.Format("update [Address] set {0}", strWhere);
            int sessionid = Execute(strSql);

            // Execute's result is treated as an affected-row count, so true means at least one row
            // changed.
            return sessionid > 0;
        }

        public bool Remove(string id)
        {
            // Any exception from Delete, including a database error, is swallowed and becomes
            // false.
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Page<Garletix.Content.Model.Address> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var where = " WHERE 1=1 ";
            var parms = new List<Object>();

            // conditions must not be null, because Count is read first; an empty map leaves only
            // WHERE 1=1.
            if (conditions.Count > 0)
            {
                var index = 0;
                foreach (var entity in conditions)
                {
                    switch (entity.Key.ToLower())
                    {
                        default:
                            // Empty values are skipped without using up a placeholder number, so
                            // @0, @1 stay in step with parms. For example {name:"a", tel:"",
                            // city:"b"} gives name like @0 and city like @1 with parms [a, b].
                            if (!string.IsNullOrEmpty(entity.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", entity.Key, index);
                                index++;
                                parms.Add(entity.Value);
                            }
                            break;

                    }
                }
                
            }
            where += orderby;
            // orderby is appended verbatim after the filters, so it must bring its own ORDER BY
            // keyword and leading space.
            return DbHelper.CurrentDb.Page<Address>(pageIndex, pageSize, where, parms.ToArray());
        }

        public List<Garletix.Content.Model.Address> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Defaults to newest-first by id; count 5 with no where gives select top 5 * from
            // [Address] where 1=1 order by id desc.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [Address] where {1} order by {2}", count, where, orderBy);
            return Query(sql).ToList();
        }
    }
}
