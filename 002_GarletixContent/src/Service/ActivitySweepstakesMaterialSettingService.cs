/*
 * Inserts ActivitySweepstakesMaterialSetting rows and lists them in three ways: by parent
 * ActivitySweepstakesSettingId, by their own id, or a page at a time filtered on the parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivitySweepstakesMaterialSettingService : ServiceBase<ActivitySweepstakesMaterialSetting>
    {

        public void Add(ActivitySweepstakesMaterialSetting model)
        {
            base.Insert(model);
        }

        public List<ActivitySweepstakesMaterialSetting> GetListById(Guid id)
        {
            var sql = "SELECT * FROM ActivitySweepstakesMaterialSetting WHERE ActivitySweepstakesSettingId=@0";
            return base.Query(sql, id).ToList();
        }
        public List<ActivitySweepstakesMaterialSetting> GetListByMyId(Guid id)
        {
            // Filters on the row's own id rather than the parent sweepstakes setting id used by
            // GetListById and Page.
            var sql = "SELECT * FROM ActivitySweepstakesMaterialSetting WHERE id=@0";
            return base.Query(sql, id).ToList();
        }
        public Page<ActivitySweepstakesMaterialSetting> Page(int pageIndex, int pageSize, Guid activitiesId, string orderby)
        {
             // The caller's orderby is concatenated after this fixed filter, and activitiesId is
             // the only parameter, bound to @0.
             string strwhere = " WHERE 1=1 AND  ActivitySweepstakesSettingId=@0 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivitySweepstakesMaterialSetting>(pageIndex, pageSize, strwhere, activitiesId);
        }

    }
}
