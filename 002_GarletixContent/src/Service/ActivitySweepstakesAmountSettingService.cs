/*
 * Stores ActivitySweepstakesAmountSetting rows. It reads, deletes or pages them either by their
 * parent ActivitySweepstakesSettingId or by their own id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivitySweepstakesAmountSettingService : ServiceBase<ActivitySweepstakesAmountSetting>
    {

        /// <summary>
        /// The new modifier hides the inherited DeleteById, so this version runs only when called
        /// through this class type. It deletes all rows belonging to the given sweepstakes setting
        /// and returns how many were removed.
        /// </summary>
        public new int DeleteById(Guid id)
        {
            var sql = "DELETE ActivitySweepstakesAmountSetting WHERE ActivitySweepstakesSettingId=@0";

            return base.Execute(sql, id);

        }
        public void Add(ActivitySweepstakesAmountSetting model)
        {
            base.Insert(model);
        }



        /// <summary>
        /// Returns the first amount row for the parent setting, or the default when the setting has
        /// none.
        /// </summary>
        public ActivitySweepstakesAmountSetting GetModelById(Guid id)
        {
            var sql = "SELECT * FROM ActivitySweepstakesAmountSetting WHERE ActivitySweepstakesSettingId=@0";
            return base.FirstOrDefault(sql, id);
        }
        public List<ActivitySweepstakesAmountSetting> GetListById(Guid id)
        {
            var sql = "SELECT * FROM ActivitySweepstakesAmountSetting WHERE ActivitySweepstakesSettingId=@0";
            return base.Query(sql, id).ToList();
        }
        public List<ActivitySweepstakesAmountSetting> GetListByMyId(Guid id)
        {
            // Unlike GetListById, this matches on the row's own id column instead of the parent
            // setting id.
            var sql = "SELECT * FROM ActivitySweepstakesAmountSetting WHERE id=@0";
            return base.Query(sql, id).ToList();
        }

        public Page<ActivitySweepstakesAmountSetting> Page(int pageIndex, int pageSize, Guid activitiesId, string orderby)
        {
            string strwhere = " WHERE 1=1 AND  ActivitySweepstakesSettingId=@0 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivitySweepstakesAmountSetting>(pageIndex, pageSize, strwhere, activitiesId);
        }

    }
}
