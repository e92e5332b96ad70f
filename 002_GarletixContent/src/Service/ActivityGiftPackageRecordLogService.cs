/*
 * Pages the ActivityGiftPackageRecordLog rows of one gift package setting and counts how many such
 * log rows exist.
 */
using System;
using System.Collections.Generic;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityGiftPackageRecordLogService : ServiceBase<Model.ActivityGiftPackageRecordLog>
    {
        public Page<Model.ActivityGiftPackageRecordLog> Page(int pageIndex, int pageSize,Guid activitiesId, string orderby)
        {
            string strWhere = " WHERE 1=1 AND  activityGiftPackageSettingId=@0 ";

            var args = new List<object>();

            // The filter binds activitiesId to @0, and orderby is appended verbatim after it, so
            // it must be empty or a complete SQL tail.
            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.ActivityGiftPackageRecordLog>(pageIndex, pageSize, strWhere, activitiesId);
        }


        public int GetCountById(Guid id)
        {
            string strWhere = "SELECT COUNT(1) FROM ActivityGiftPackageRecordLog WHERE activityGiftPackageSettingId=@0";

            // Counts the log rows for the package setting, and gives 0 when none exist.
            return base.ExecuteScalar<int>(strWhere, id);
        }
    }
}
