/*
 * Pages through all ActivityExchangeRecordLog rows without a filter and counts the log rows
 * recorded for one exchange setting.
 */
using System;
using System.Collections.Generic;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityExchangeRecordLogService : ServiceBase<Model.ActivityExchangeRecordLog>
    {
        public Page<Model.ActivityExchangeRecordLog> Page(int pageIndex, int pageSize, string orderby)
        {
            string strWhere = " WHERE 1=1 ";

            var args = new List<object>();

            // With no filter, orderby alone decides the row order across pages, and it is appended
            // verbatim.
            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.ActivityExchangeRecordLog>(pageIndex, pageSize, strWhere);
        }

        public int GetCountById(Guid id)
        {
            string strWhere = "SELECT COUNT(1) FROM ActivityExchangeRecordLog WHERE activityExchangeSettingId=@0";

            // Counts the log rows whose activityExchangeSettingId equals id, and gives 0 when
            // there are none.
            return base.ExecuteScalar<int>(strWhere, id);
        }
    }
}
