/*
 * Reads, adds, pages and deletes manager rows through DbHelper.CurrentDb and the ServiceBase
 * helpers, and looks up a manager by login credentials. The credential lookup can first encrypt
 * the supplied password with DESEncrypt, using the per-user salt that GetSalt reads from the same
 * table, so the stored password is compared as ciphertext.
 */
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Linq;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 管理员表
    /// </summary>
    public class ManagerService : ServiceBase<Manager>
    {

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Manager GetModel(int id)
        {
            var model = DbHelper.CurrentDb.FirstOrDefault<Manager>(" where id=@0 ", id);
            return model;
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Manager GetModel(string userName)
        {
            var model = DbHelper.CurrentDb.FirstOrDefault<Manager>(" where user_name=@0 ", userName);
            return model;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(Manager model)
        {
            // Stamps the creation time here, overwriting any value the caller set.
            model.add_time = DateTime.Now;
            var result = this.Insert(model);
            // Returns 1 whatever Insert produced, so callers cannot get the new id from this
            // method.
            return 1;
        }

        /// <summary>
        /// 查询分页列表
        /// </summary>
        public Page<Manager> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            // An empty filter becomes 1=1 and an empty ordering becomes id desc, so the formatted
            // statement keeps a complete WHERE and ORDER BY; non-empty values go into the SQL text
            // verbatim.
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            var result = this.Page(page, pageSize, string.Format("select * from manager where {0} order by {1}", _strWhere, _orderby));
            // totalCount repeats the page's TotalItems so callers get the count without reading
            // the Page object.
            totalCount = result.TotalItems;
            return result;

        }
        /// <summary>
        /// 得到八位盐值
        /// </summary>
        public string GetSalt(string userName)
        {
            var manager = DbHelper.CurrentDb.FirstOrDefault<Manager>(" where user_name=@0",userName);
            // An unknown user name yields an empty string rather than null.
            if (manager == null) { return ""; }
            return manager.salt;
        }

        /// <summary>
        /// 是否存在该用户接口
        /// </summary>
        /// <param name="userName">用户名</param>
        public bool Exists(string userName)
        {
            var manager = this.GetModel(userName);
            return manager != null;
        }
        /// <summary>
        /// 获取管理员诶
        /// /// <param name="is_des">是否用des加密</param>
        /// </summary>
        public Manager GetModel(string userName, string userPwd, bool is_des = false)
        {
            if (is_des)
            {
                // With is_des set, the plain password is encrypted with that user's salt before
                // the comparison, so the stored value must be the encrypted form.
                string salt = GetSalt(userName);
                userPwd = Common.DESEncrypt.Encrypt(userPwd, salt);
            }
            // Locked accounts never match, so a correct password for a manager whose is_lock is
            // not 0 also returns null.
            var model = DbHelper.CurrentDb.FirstOrDefault<Manager>(" where is_lock=0 and user_name=@0 and password=@1", userName, userPwd);
            return model;
        }

        /// <summary>
        /// 用户删除接口
        /// </summary>
        /// <param name="id">用户编号</param>
        public bool Delete(int id)
        {
            var result = DbHelper.CurrentDb.Delete<Manager>(" where id=@0 ", id);
            // True only when at least one row was removed; a missing id gives false.
            return result > 0;
        }
    }
}
