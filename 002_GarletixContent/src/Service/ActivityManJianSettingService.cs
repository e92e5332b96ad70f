/*
 * Inserts ActivityManJianSetting rows and looks them up by ActivityGiftPackageSettingId. It
 * returns the first match, all matches, or a page filtered on that id with the caller's ordering
 * appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityManJianSettingService : ServiceBase<ActivityManJianSetting>
    {

        public void Add(ActivityManJianSetting model)
        {
            base.Insert(model);
        }

        /// <summary>
        /// Returns the first matching row, or the default when none exists. If one package has
        /// several rows, which one comes back depends on the order the database returns them in.
        /// </summary>
        public ActivityManJianSetting GetModelByAcitvitiesGifPackageId(Guid id)
        {
            var sql = "SELECT * FROM ActivityManJianSetting WHERE ActivityGiftPackageSettingId=@0";
            return base.FirstOrDefault(sql, id);
        }

        public List<ActivityManJianSetting> GetListByAcitvitiesGifPackageId(Guid id)
        {
            var sql = "SELECT * FROM ActivityManJianSetting WHERE ActivityGiftPackageSettingId=@0";
            return base.Query(sql, id).ToList();
        }

        public Page<ActivityManJianSetting> Page(int pageIndex, int pageSize, Guid activitiesId, string orderby)
        {
            // orderby is concatenated unchanged after this filter, and activitiesId is the only
            // bound parameter.
            string strwhere = " WHERE 1=1 AND  activityGiftPackageSettingId=@0 ";
            var list = new List<object>();
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivityManJianSetting>(pageIndex, pageSize, strwhere, activitiesId);
        }

    }
}
