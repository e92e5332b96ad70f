/*
 * Exposes a single Add that inserts a DriverCollerUserRecord through ServiceBase.Insert, with no
 * checks or defaults applied.
 */
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// DriverCollerUserRecordService apply 自动注释
    /// </summary>
    public class DriverCollerUserRecordService : ServiceBase<DriverCollerUserRecord>
    {
        public void Add(DriverCollerUserRecord model)
        {
            Insert(model); 
        }
    }
}
