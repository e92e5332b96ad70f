/*
 * Reads and inserts UserVIPSetting rows, looked up by userVIPSettingItemId.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class UserVIPSettingService : ServiceBase<UserVIPSetting>
    {
        public UserVIPSetting GetModelById(Guid id)
        {
            // Matches userVIPSettingItemId rather than a row id, so when several rows share that
            // item this returns only the first of the list that GetListByItemId gives.
            string sql = "SELECT * FROM UserVIPSetting WHERE userVIPSettingItemId=@0";
            return FirstOrDefault(sql, id);
        }

        public List<UserVIPSetting> GetListByItemId(string id)
        {
            string sql = @" WHERE userVIPSettingItemId=@0";
            return Query<UserVIPSetting>(sql, id).ToList();
        }

        public void Add(UserVIPSetting model)
        {
            Insert(model);
        }
    }
}
