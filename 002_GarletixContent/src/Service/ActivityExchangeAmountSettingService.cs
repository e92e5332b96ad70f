/*
 * Reads, adds, deletes and pages ActivityExchangeAmountSetting rows by their parent
 * activityExchangeSettingId. Each id goes in as positional parameter @0, either to the inherited
 * ServiceBase helpers or to DbHelper.CurrentDb.
 */
using System;
            using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityExchangeAmountSettingService : ServiceBase<ActivityExchangeAmountSetting>
    {

        /// <summary>
        /// The new modifier hides the inherited DeleteById, so this version runs only when called
        /// through this class type. It removes every row whose parent activityExchangeSettingId
        /// matches, not a row by its own key, and returns the affected-row count.
        /// </summary>
        public new int DeleteById(Guid id)
        {
            var sql = "DELETE ActivityExchangeAmountSetting WHERE activityExchangeSettingId=@0";

            return base.Execute(sql, id);

        }
        public void Add(ActivityExchangeAmountSetting model)
        {
            base.Insert(model);
        }

      

        public ActivityExchangeAmountSetting GetModelById(Guid id)
        {
            var sql = "SELECT * FROM ActivityExchangeAmountSetting WHERE activityExchangeSettingId=@0";
            return base.FirstOrDefault(sql, id);
        }
        public List<ActivityExchangeAmountSetting> GetListById(Guid id)
        {
            var sql = "SELECT * FROM ActivityExchangeAmountSetting WHERE activityExchangeSettingId=@0";
            return base.Query(sql, id).ToList();
        }

        public Page<ActivityExchangeAmountSetting> Page(int pageIndex, int pageSize, Guid activitiesId, string orderby)
        {
            // The caller's orderby text is appended right after this filter, so it carries the
            // page's sort or is empty; activitiesId fills @0.
            string strwhere = " WHERE 1=1 AND  activityExchangeSettingId=@0 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivityExchangeAmountSetting>(pageIndex, pageSize, strwhere, activitiesId);
        }

    }
}
