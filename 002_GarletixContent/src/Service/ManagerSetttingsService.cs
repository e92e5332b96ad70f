/*
 * Reads and saves the settings row that belongs to one manager, found by managerId. UpdateSet
 * first loads the stored row for the model's managerId and copies that row's id onto the model, so
 * the following Update targets the existing record.
 */
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    /// <summary> 
    /// 司机端app后台管理员维护自己的设置表 封装类。
    /// 手动编写业务逻辑代码。
    /// </summary>
    public class ManagerSetttingsService : ServiceBase<ManagerSetttings>
    {
        /// <summary>
        /// 根据用户id，获取设置
        /// </summary>
        /// <param name="managerId">用户id</param>
        /// <returns></returns>
        public ManagerSetttings GetManagerSetttingsByManagerId(int managerId)
        {
            string sql = "SELECT * FROM ManagerSetttings WHERE managerId=@0";
            return this.FirstOrDefault(sql, managerId);
        }

        /// <summary>
        /// 新增记录。
        /// </summary>
        /// <param name="model">数据实体对象。</param>
        public void Add(ManagerSetttings model)
        {
            this.Insert(model);
        }

        /// <summary>
        /// 保存设置。
        /// </summary>
        /// <param name="model"></param>
        public void UpdateSet(ManagerSetttings model)
        {
            var setting = GetManagerSetttingsByManagerId(model.managerId);
            if (setting != null)  //存在
            {
                model.id = setting.id;
            }
            // When no row exists for this manager, model.id stays as the caller set it and Update
            // still runs; no insert happens here.
            this.Update(model);
        }

    }
}
