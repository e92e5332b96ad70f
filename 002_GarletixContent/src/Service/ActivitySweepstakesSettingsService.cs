/*
 * Inserts, fetches by id, deletes by id and pages ActivitySweepstakesSettings rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivitySweepstakesSettingsService : ServiceBase<ActivitySweepstakesSettings>
    {


        public void Add(ActivitySweepstakesSettings model)
        {
            base.Insert(model);
        }


        public ActivitySweepstakesSettings GetModelById(Guid id)
        {
            var sql = "SELECT * FROM ActivitySweepstakesSettings WHERE id=@0";
            return base.FirstOrDefault(sql, id);
        }

        public Page<ActivitySweepstakesSettings> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The WHERE clause is just 1=1 plus the orderby text, and no parameters are bound, so
            // every row is paged.
            string strwhere = " WHERE 1=1 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivitySweepstakesSettings>(pageIndex, pageSize, strwhere, list.ToArray());
        }

        /// <summary>
        /// The new modifier hides the inherited DeleteById, so this version runs only through a
        /// reference typed as this class. It removes the setting whose id matches and returns the
        /// affected-row count.
        /// </summary>
        public new int DeleteById(Guid id)
        {
            var sql = "DELETE ActivitySweepstakesSettings WHERE id=@0";

            return base.Execute(sql, id);

        }
    }
}
