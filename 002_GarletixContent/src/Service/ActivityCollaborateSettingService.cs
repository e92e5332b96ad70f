/*
 * Looks up ActivityCollaborateSetting rows by id and counts rows that share a name, both through
 * parameterized SQL run by the ServiceBase helpers.
 */
using System;
using System.Linq;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityCollaborateSettingService : ServiceBase<Model.ActivityCollaborateSetting>
    {
        public Model.ActivityCollaborateSetting GetNameById(Guid id)
        {
            string strWhere = "SELECT * FROM ActivityCollaborateSetting WHERE id=@0";

            // Returns the whole matching row, or null when no row has that id.
            return base.FirstOrDefault(strWhere,id);
        }

        /// <summary>
        /// 检查是否有重复协作商
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int IsReapeat(string name)
        {
            string strWhere = "SELECT COUNT(1) FROM ActivityCollaborateSetting WHERE name=@0";

            // Counts exact name matches, so 0 means no row carries the name and any higher value
            // means a duplicate exists.
            return base.ExecuteScalar<int>(strWhere, name);
        }
   
    }
}
