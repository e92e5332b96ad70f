/*
 * Inserts ActivitySweepstakesDiscuntSetting rows and reads them in three ways: by parent
 * ActivitySweepstakesSettingId, by their own id, or as a page filtered on the parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivitySweepstakesDiscuntSettingService : ServiceBase<ActivitySweepstakesDiscuntSetting>
    {

        public void Add(ActivitySweepstakesDiscuntSetting model)
        {
            base.Insert(model);
        }

        public List<ActivitySweepstakesDiscuntSetting> GetListById(Guid id)
        {
            var sql = "SELECT * FROM ActivitySweepstakesDiscuntSetting WHERE ActivitySweepstakesSettingId=@0";
            return base.Query(sql, id).ToList();
        }
        public List<ActivitySweepstakesDiscuntSetting> GetListByMyId(Guid id)
        {
            // Queries on the row's own id column, whereas GetListById queries on the parent
            // setting id.
            var sql = "SELECT * FROM ActivitySweepstakesDiscuntSetting WHERE id=@0";
            return base.Query(sql, id).ToList();
        }
        public Page<ActivitySweepstakesDiscuntSetting> Page(int pageIndex, int pageSize, Guid activitiesId, string orderby)
        {
             // orderby is appended unchanged after this filter and carries the page's sort;
             // activitiesId fills @0.
             string strwhere = " WHERE 1=1 AND  ActivitySweepstakesSettingId=@0 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivitySweepstakesDiscuntSetting>(pageIndex, pageSize, strwhere, activitiesId);
        }

    }
}
