/*
 * Loads every row of the EndorserDictionary table through the inherited Query method, with no
 * filter or ordering, so row order is left to the database.
 */
using Garletix.Content.Model.Ext;
using Garletix.Repository;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service.Base
{
    public class EndorserDictionaryService : ServiceBase<EndorserDictionary>
    {
        /// <summary>
        /// 列表
        /// </summary>
        /// <returns></returns>
        public List<EndorserDictionary> GetEndorserDictionaryList()
        {
            #region SQL
            var sql = $@"select * from EndorserDictionary";
            #endregion

            var data = Query<EndorserDictionary>(sql).ToList();
            return data;
        }
    }
}
