/*
 * Inserts, fetches and pages ActivityDiscuntSetting rows, each keyed by the
 * ActivityGiftPackageSettingId it belongs to. The single and list lookups run the same query and
 * differ only in how many rows they return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityDiscuntSettingService : ServiceBase<Model.ActivityDiscuntSetting>
    {
        public void Add(Model.ActivityDiscuntSetting model)
        {
            base.Insert(model);
        }

        public Model.ActivityDiscuntSetting GetModelByAcitvitiesGifPackageId(Guid id)
        {
            string strWhere = "SELECT * FROM ActivityDiscuntSetting WHERE ActivityGiftPackageSettingId=@0";

            // Gives the first matching row, or null; when several rows share the package id, the
            // others are not returned.
            return base.FirstOrDefault(strWhere, id);
        }
        public List<Model.ActivityDiscuntSetting> GetListByAcitvitiesGifPackageId(Guid id)
        {
            string strWhere = "SELECT * FROM ActivityDiscuntSetting WHERE ActivityGiftPackageSettingId=@0";

            return base.Query<Model.ActivityDiscuntSetting>(strWhere,id).ToList();
        }

        public Page<Model.ActivityDiscuntSetting> Page(int pageIndex, int pageSize,Guid activitiesId, string orderby)
        {
            string strWhere = " WHERE 1=1 AND  activityGiftPackageSettingId=@0 ";

            var args = new List<object>();

            // orderby is appended verbatim after the filter, so it must be empty or a complete SQL
            // tail such as "ORDER BY id", while activitiesId binds to @0.
            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.ActivityDiscuntSetting>(pageIndex, pageSize, strWhere,activitiesId);
        }



    }
}
