/*
 * Pages ApplicationUpdateSetting rows and fetches one by Id, through ServiceBase and
 * DbHelper.CurrentDb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ApplicationUpdateSettingService : ServiceBase<ApplicationUpdateSetting>
    {
        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<ApplicationUpdateSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // conditions is never read, so the clause is only "WHERE 1=1" plus orderby, and every
            // row is paged.
            var sql = " WHERE 1=1 ";
            List<object> parms = new List<object> { };
            

            // orderby is appended verbatim and must include its own ORDER BY keyword if one is
            // wanted.
            sql += orderby;

            var r = DbHelper.CurrentDb.Page<ApplicationUpdateSetting>(pageIndex, pageSize, sql, parms.ToArray());

            return r;

        }

        public ApplicationUpdateSetting GetModel(Guid id)
        {
            var sql = " where Id=@0";

            return FirstOrDefault(sql,id);


        }
    }
}
