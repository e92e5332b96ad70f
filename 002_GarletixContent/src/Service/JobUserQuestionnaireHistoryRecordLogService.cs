/*
 * Reads WS_JobUserQuestionnaireHistoryRecordLog rows through the ServiceBase query helpers, either
 * a single row by id or a user's recent rows.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model.Ext.CarManageMent;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class JobUserQuestionnaireHistoryRecordLogService : ServiceBase<WS_JobUserQuestionnaireHistoryRecordLog>
    {
        public WS_JobUserQuestionnaireHistoryRecordLog GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [WS_JobUserQuestionnaireHistoryRecordLog] WHERE id=@0", id);
        }

        public List<WS_JobUserQuestionnaireHistoryRecordLog> GetModelsByUserId(string userid)
        {
            // Keeps only rows whose insertTime plus one week has not yet passed on the database
            // clock. For example, a row inserted Monday 10:00 is returned until the next Monday
            // 10:00. Results come newest first.
            return Query<WS_JobUserQuestionnaireHistoryRecordLog>("SELECT * FROM [WS_JobUserQuestionnaireHistoryRecordLog] WHERE userid= @0 AND GETDATE() <= (DATEADD(WEEK, 1, insertTime)) ORDER BY inserttime DESC", userid).ToList();
        }
    }
}
