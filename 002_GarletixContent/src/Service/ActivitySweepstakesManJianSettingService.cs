/*
 * Inserts ActivitySweepstakesManJianSetting rows and reads them in three ways: by parent
 * ActivitySweepstakesSettingId, by their own id, or as a page on the parent id with
 * caller-supplied ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivitySweepstakesManJianSettingService : ServiceBase<ActivitySweepstakesManJianSetting>
    {

        public void Add(ActivitySweepstakesManJianSetting model)
        {
            base.Insert(model);
        }

        public List<ActivitySweepstakesManJianSetting> GetListById(Guid id)
        {
            // Returns every row attached to the given sweepstakes setting; the parent id is
            // matched, not the row id.
            var sql = "SELECT * FROM ActivitySweepstakesManJianSetting WHERE ActivitySweepstakesSettingId=@0";
            return base.Query(sql, id).ToList();
        }
        public List<ActivitySweepstakesManJianSetting> GetListByMyId(Guid id)
        {
            var sql = "SELECT * FROM ActivitySweepstakesManJianSetting WHERE id=@0";
            return base.Query(sql, id).ToList();
        }
        public Page<ActivitySweepstakesManJianSetting> Page(int pageIndex, int pageSize, Guid activitiesId, string orderby)
        {
             // The orderby text is appended after this filter unchanged, and activitiesId fills
             // @0.
             string strwhere = " WHERE 1=1 AND  ActivitySweepstakesSettingId=@0 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivitySweepstakesManJianSetting>(pageIndex, pageSize, strwhere, activitiesId);
        }

    }
}
