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

        public List<CustomerCenterUnsolved> GetListById(Guid id)
        {
            // The filter has no placeholder, so the id argument does not narrow the result.
            string where = " WHERE 1=1 ";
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
