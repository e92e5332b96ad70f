/*
 * Inserts ActivityExchangeMaterialSetting rows and reads them back by the
 * activityExchangeSettingId they belong to, either as one full list or one page at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityExchangeMaterialSettingService : ServiceBase<Model.ActivityExchangeMaterialSetting>
    {
        public void Add(Model.ActivityExchangeMaterialSetting model)
        {
            base.Insert(model);
        }
        public List<Model.ActivityExchangeMaterialSetting> GetListById(Guid id)
        {
            string strWhere = "SELECT * FROM ActivityExchangeMaterialSetting WHERE activityExchangeSettingId=@0";

            // Returns every matching row as a list, which is empty when the exchange setting has
            // none.
            return base.Query<Model.ActivityExchangeMaterialSetting>(strWhere, id).ToList();
        }

        public Page<Model.ActivityExchangeMaterialSetting> Page(int pageIndex, int pageSize, Guid activitiesId, string orderby)
        {
            string strWhere = " WHERE 1=1 AND  activityExchangeSettingId=@0 ";

            var args = new List<object>();

            // orderby is appended verbatim, so it must be empty or a complete SQL tail such as
            // "ORDER BY id".
            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.ActivityExchangeMaterialSetting>(pageIndex, pageSize, strWhere, activitiesId);
        }
    }
}
