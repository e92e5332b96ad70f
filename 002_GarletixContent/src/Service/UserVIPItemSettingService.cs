/*
 * Looks up, lists, deletes and inserts UserVIPItemSetting rows, the item settings of a discount
 * package, using single-table statements keyed on id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 优惠包物品设置表
    /// </summary>
    public class UserVIPItemSettingService : ServiceBase<UserVIPItemSetting>
    {
        /// <summary>
        /// 根据id查询优惠包物品设置表model
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserVIPItemSetting GetModelById(Guid id)
        {
            string sql = "SELECT * FROM UserVIPItemSetting WHERE id=@0";
            // Returns the row with this id, or null when none exists.
            return base.FirstOrDefault(sql, id);
        }
        /// <summary>
        /// 查询所有
        /// </summary>
        /// <returns></returns>
        public List<UserVIPItemSetting> GetListByStatus()
        {
            // Returns every row with no status filter.
            string sql = "SELECT * FROM UserVIPItemSetting";
            return Query(sql).ToList();
        }
        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteById(Guid id)
        {
            string sql = "DELETE UserVIPItemSetting WHERE id=@0";
            return Execute(sql, id);
        }

        /// <summary>
        /// 添加优惠包物品设置表
        /// </summary>
        /// <param name="model"></param>
        public void Add(UserVIPItemSetting model)
        {
            base.Insert(model);
        }

    }
}
