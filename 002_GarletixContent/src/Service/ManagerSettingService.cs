/*
 * Reads, pages, inserts and deletes manager rows, using the shared DbHelper.CurrentDb and the
 * paging and insert helpers inherited from ServiceBase. The login lookup can DES-encrypt the
 * password with a per-user salt from AppService.ManagerService before matching it. Exists reuses
 * the user-name lookup.
 */
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    #region
    /// <summary>
    /// 管理员表服务类。
    /// </summary>
    public class ManagerSettingService : ServiceBase<ManagerSetting>
    {
        /// <summary>
        /// 根据Id，获取实体表数据。
        /// </summary>
        /// <param name="id">实体表主键。</param>
        /// <returns></returns>
        public ManagerSetting GetModel(int id)
        {
            // FirstOrDefault yields null when no row has this id, so callers must check for null.
            var result = Garletix.Repository.DbHelper.CurrentDb.FirstOrDefault<ManagerSetting>(" where id=@0 ", id);
            return result;
        }
        /// <summary>
        /// 根据账户名获取模型实体。
        /// </summary>
        /// <param name="userName">账户名。</param>
        /// <returns></returns>
        public ManagerSetting GetModel(string userName)
        {
            var result = Garletix.Repository.DbHelper.CurrentDb.FirstOrDefault<ManagerSetting>(" where user_name=@0 ", userName);
            return result;
        }



        public int Add(ManagerSetting model)
        {
            // The method returns 1 once Insert returns, not a count or key taken from the insert.
            Insert(model);
            return 1;
        }

        public Page<ManagerSetting> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            // An empty filter becomes "1=1" so the built where clause stays valid. For example, an
            // empty filter and order give "select * from manager where 1=1 order by id desc".
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            // Page takes page before pageSize, the reverse of this method's parameter order.
            var result = Page(page, pageSize,string.Format( "select * from manager where {0} order by {1}",_strWhere,_orderby));
            totalCount = result.TotalItems;
            return result;

        }

        /// <summary>
        /// 根据账户判断是否存在该记录(做账户名重复验证)。
        /// </summary>
        /// <param name="userName">账户名。</param>
        /// <returns></returns>
        public bool Exists(string userName)
        {
            // True when the name lookup finds any row, locked or not.
            var model = GetModel(userName);
            return model != null;
        }
        /// <summary>
        /// 根据账户名和密码获取实体表数据。
        /// </summary>
        /// <param name="userName">账户名。</param>
        /// <param name="userPwd">密码</param>
        /// <returns></returns>
        public ManagerSetting GetModel(string userName, string userPwd, bool is_des = false)
        {
            if (is_des)
            {
                // With is_des set, the password is encrypted with that user's salt so it can match
                // the stored value. Otherwise userPwd is compared exactly as given.
                userPwd = Common.DESEncrypt.Encrypt(userPwd, AppService.ManagerService.GetSalt(userName));
            }
            // is_lock=0 filters out locked accounts, so they get null even with a correct
            // password.
            var result = Garletix.Repository.DbHelper.CurrentDb.FirstOrDefault<ManagerSetting>(" where is_lock=0 and user_name=@0 and password=@1", userName,userPwd);
            return result;
        }

        /// <summary>
        /// 根据Id，删除实体数据。
        /// </summary>
        /// <param name="id">实体表主键。</param>
        /// <returns></returns>
        public bool Delete(int id)
        {
            var result = Garletix.Repository.DbHelper.CurrentDb.Delete<ManagerSetting>(" where id=@0 ",id);
            // False when no row with this id was deleted.
            return result>0;
        }
    }
    #endregion
}
