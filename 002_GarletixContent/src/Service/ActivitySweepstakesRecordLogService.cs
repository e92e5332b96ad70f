/*
 * Pages ActivitySweepstakesRecordLog rows with no filter beyond the caller's ordering. It also
 * counts the log rows recorded for one sweepstakes.
 */
using System;
using System.Collections.Generic;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivitySweepstakesRecordLogService : ServiceBase<ActivitySweepstakesRecordLog>
    {
        public Page<ActivitySweepstakesRecordLog> Page(int pageIndex, int pageSize, string orderby)
        {
             string strwhere = " WHERE 1=1 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivitySweepstakesRecordLog>(pageIndex, pageSize, strwhere);
        }

        public int GetCountById(Guid id)
        {

            // COUNT(1) counts the rows whose ActivitySweepstakesId equals id, so the result is 0
            // when there are none.
            string strwhere = "SELECT COUNT(1) FROM ActivitySweepstakesRecordLog WHERE ActivitySweepstakesId=@0";
            return base.ExecuteScalar<int>(strwhere, id);

        }

    }
}
