/*
 * Stores and reads CustomerCenterUnsolved records: Add inserts a model as given, and both readers
 * filter on the Id column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// CustomerCenterUnsolvedService apply 自动注释
    /// </summary>
    public class CustomerCenterUnsolvedService : ServiceBase<CustomerCenterUnsolved>
    {
        public void Add(CustomerCenterUnsolved model)
        {
            Insert(model);
        }

        /// <summary>
        /// Returns a list even though it matches the same Id column that GetModel uses for a single
        /// row.
        /// </summary>
        public List<CustomerCenterUnsolved> GetListById(Guid id)
        {
            // The filter narrows the result to rows matching the id argument.
            string where = " WHERE Id=@0 ";
            var list = this.Query(where, id).ToList();
            return list;
        }

        public CustomerCenterUnsolved GetModel(Guid id)
        {
            string strSql = " where Id=@0";
            return this.FirstOrDefault(strSql, id);
        }
        
    }
}
