/*
 * Looks up EndorserDictionary rows through the base service's query helpers, either as a list
 * filtered on the type column or as a single row matched by Id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Garletix.Content.Model.Ext;
using System.Linq;
using Garletix.Repository;
using Garletix.Common;

namespace Garletix.Content.Service.Ext
{
    public class EndorserDictionaryService : ServiceBase<EndorserDictionary>
    {
        /// <summary>
        /// 获取供应商下拉列表
        /// </summary>
        /// <param name="City"></param>
        /// <param name="Type">类型</param>
        public List<EndorserDictionary> GetEndorserDictionaryDropDownList(string City, int Type)
        {
            // The fragment starts at WHERE; the base Query supplies the SELECT for
            // EndorserDictionary and binds Type to @0, so every row of that type comes back in
            // whatever order the database returns.
            string sql = @" where type=@0";
            var list = base.Query<EndorserDictionary>(sql, Type);
            return list.ToList();
        }
        /// <summary>
        /// 根据供应商ID获取详细
        /// </summary>
        /// <returns></returns>
        public EndorserDictionary GetEndorserDictionarySelectedById(Guid? Id)
        {
            // Returns null when no row has this Id.
            var info = base.FirstOrDefault("where Id=@0", Id);
            return info;
        }

    }
}
