/*
 * Reads and updates discount entries offered by type and area. It covers lookups by id, by
 * describe, or by id plus salt, area lists for types 1, 8 and 2, a type 3 list, the highest no,
 * and an update that sets isGroup. Every list keeps only enabled rows whose isGroup is 0, so
 * UpdateIsGroup removes a row from all of them.
 */
using System;
using System.Collections.Generic;
using Garletix.Repository;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Common;

namespace Garletix.Content.Service
{
    public class UserShareDiscountLogService : ServiceBase<UserShareDiscountLog>
    {
        public UserShareDiscountLog GetModel(string id)
        {
            var where = "where id=@0";
            var entity = this.FirstOrDefault(where, id.ToGuid());
            return entity;
        }

        public UserShareDiscountLog GetModelByName(string name)
        {
            // Matches the describe column exactly.
            var where = "where describe=@0";
            var entity = this.FirstOrDefault(where, name);
            return entity;
        }

        public UserShareDiscountLog GetShareDiscountLogByLogidAndNo(string UserShareDiscountLogId, string salt)
        {
            string sql = "SELECT * FROM [UserShareDiscountLog]  where id=@0 and salt=@1";
            var response = this.FirstOrDefault(sql, UserShareDiscountLogId, salt);
            return response;
        }

        /// <summary>
        /// Type 1 entries must also be younger, in whole days since createTime, than their own
        /// timeOutDay. When no entry's areas contain the city, the query runs once more with a
        /// fixed area string as a fallback.
        /// </summary>
        public List<UserShareDiscountLog> GetAdUserShareDiscountLog(string city)
        {
            string sql = "where getType=1 and enabled=1 and DATEDIFF(DAY,createTime,GETDATE())<timeOutDay and areas like '%'+@0+'%' and isGroup=0";
            var response = this.Query<UserShareDiscountLog>(sql, city);
            if (response != null && response.ToList().Count<=0)
            {
                response = this.Query<UserShareDiscountLog>(sql, "全国");
            }
            return response.ToList();            
        }

        public List<UserShareDiscountLog> GetBuyUserShareDiscountLog(string city)
        {
            // Works like the type 1 list but has no age limit and sorts by amount, lowest first.
            // It uses the same fallback when nothing matches the city.
            string sql = "where getType=8 and enabled=1  and areas like '%'+@0+'%' and isGroup=0 order by amount asc";
            var response = this.Query<UserShareDiscountLog>(sql, city);
            if (response != null && response.ToList().Count <= 0)
            {
                response = this.Query<UserShareDiscountLog>(sql, "全国");
            }
            return response.ToList();
        }

        public List<UserShareDiscountLog> GetShareUserShareDiscountLog(string city)
        {
            // There is no fallback here, so an unmatched city gives an empty list.
            string sql = "where getType=2 and enabled=1 and areas like '%'+@0+'%' and isGroup=0";
            var response = this.Query<UserShareDiscountLog>(sql, city);
            return response.ToList();
        }

        /// <summary>
        /// 获取最大编号
        /// </summary>
        /// <returns></returns>
        public int GetMaxId()
        {
            // Returns the largest value of the no column over all rows.
            string sql = "select Max(no) from UserShareDiscountLog ";
            int maxId = DbHelper.CurrentDb.ExecuteScalar<int>(sql);

            return maxId;
        }



        public List<UserShareDiscountLog> GetModelByEnabled()
        {
            var Where = " WHERE enabled=1";
            return this.Query<UserShareDiscountLog>(Where).ToList();
        }

        public int UpdateIsGroup(Guid id)
        {
            string sql = "UPDATE UserShareDiscountLog SET isGroup=1 WHERE id=@0";
            return this.Execute(sql,id);
        }

        public List<UserShareDiscountLog> GetSendUserShareDiscountLogList()
        {
            // Lists type 3 entries with no area filter.
            string sql = "where getType=3 and enabled=1 and isGroup=0"; 
            return this.Query<UserShareDiscountLog>(sql).ToList();
        }
    }
}
