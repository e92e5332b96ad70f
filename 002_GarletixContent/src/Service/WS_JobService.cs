/*
 * Reads WS_Job rows through ServiceBase: a single row by id, or all rows ordered by updatetime,
 * newest first.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model.Ext.CarManageMent;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class WS_JobService : ServiceBase<WS_Job>
    {
        public WS_Job GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [WS_Job] WHERE id=@0", id);
        }

        public List<WS_Job> GetModels()
        {
            return Query<WS_Job>("SELECT * FROM [WS_Job] order by updatetime DESC").ToList();
        }
    }
}
