/*
 * Reads and writes admin roles in the ManagerRole table together with their permission rows in
 * RoleValue, which are linked by role_id. GetModel loads a role and then attaches its RoleValue
 * rows. Add inserts the role before its permission rows so that the role's id can be stamped on
 * each of them. Save updates the role, deletes all of its old permission rows and re-inserts the
 * current set, and Remove deletes the permissions before the role. NameCount and the two Exists
 * overloads answer name-duplication and permission checks with count queries.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{    
    public class ManagerRoleService : ServiceBase<ManagerRole>
    {
        /// <summary>
        /// 得到单个模型数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ManagerRole GetModel(int id)
        {
            // Null when no row matches the id; in that case RoleValues is never loaded and null is
            // returned to the caller.
            ManagerRole model = this.FirstOrDefault("select * from ManagerRole where id=@0", id);
            if (model != null)
            {
                var  sql = "select * from RoleValue where role_id=@0";
                var listRoleValue = this.Query<RoleValue>(sql, id);
                // Materialised into a list so the model keeps the rows once the query is done; the
                // list is empty when the role has no permissions.
                model.RoleValues = listRoleValue.ToList() ;
            }
            return model;
        }


        /// <summary>
        /// 得到数据集
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<ManagerRole> GetList(string where)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // The caller's text becomes the WHERE clause exactly as given; a null or empty value
            // becomes 1=1, which returns every role.
            var sql = "select * from ManagerRole where " + where;
            var list = this.Query<ManagerRole>(sql);
            return list.ToList();
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Add(ManagerRole model)
        {            
            // The loop below reads model.id after this call, so the role row is written before its
            // permission rows; RoleValues must be non-null or the foreach throws.
            this.Insert(model);
            foreach (var roleValue in model.RoleValues)
            {
                roleValue.role_id = model.id;
                AppService.RoleValuesService.Insert(roleValue);
            }
            // Returns 1 no matter how many permission rows were written.
            return 1;
        }

        /// <summary>
        /// 根据角色id获取权限名称
        /// </summary>
        /// <param name="role_id"></param>
        /// <returns></returns>
        public string  GetTitle(int role_id)
        {
            // Expects an existing role id, because GetModel returns null otherwise and reading
            // role_name then fails; the permission rows that GetModel loads are not used here.
            ManagerRole bg = this.GetModel(role_id);                          
            return bg.role_name ;
        }

        /// <summary>
        /// 修改一条数据
        /// </summary>
        /// <returns></returns>
        public int Save(ManagerRole model)
        {
            this.Update(model);
            //删除旧权限
            this.ExecuteScalar("delete RoleValue where role_id=@0", model.id);
            foreach (var roleValue in model.RoleValues)
            {
                // role_id is overwritten so that every row points at this role, whatever value it
                // carried in.
                roleValue.role_id = model.id;
                AppService.RoleValuesService.Add(roleValue);
            }
            return 1;
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>        
        public bool Remove(string id)
        {
            try
            {
                // Permission rows are deleted first so that no RoleValue rows are left for a
                // deleted role; any exception from either delete returns false, and if the second
                // delete fails the first has already run.
                this.ExecuteScalar("DELETE dbo.RoleValue WHERE role_id=@0", id);
                this.ExecuteScalar("delete ManagerRole where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }           
        }
        /// <summary>
        /// 检测是否重复
        /// </summary>
        /// <param name="role_name"></param>
        /// <returns></returns>
        public int NameCount(string role_name)
        {
            var sql = "select count(*) from ManagerRole where role_name=@0";
            // A result above zero means another role already uses exactly this name.
            int rows = this.ExecuteScalar<int>(sql, role_name);
            return rows;
        }
        /// <summary>
        /// 检查改用户是否有某一权限
        /// </summary>
        /// <param name="role_id"></param>
        /// <param name="nav_name"></param>
        /// <param name="action_type"></param>
        /// <returns></returns>
        public bool Exists(int role_id, string nav_name, string action_type)
        {
            var strSql = "select count(*) from RoleValue where role_id=@0 and nav_name=@1 and action_type=@2";
            int rows = this.ExecuteScalar<int>(strSql, role_id, nav_name, action_type);
            // True when at least one RoleValue row grants this action on this navigation entry to
            // the role.
            return rows > 0;
        }
        /// <summary>
        /// 检查改用户是否有某一权限
        /// </summary>
        /// <param name="role_id"></param>
        /// <param name="nav_name"></param>
        /// <returns></returns>
        public bool Exists(int role_id, string nav_name)
        {
            var strSql = "select count(*) from RoleValue where role_id=@0 and nav_name=@1";
            int rows = this.ExecuteScalar<int>(strSql, role_id, nav_name);
            // Same as the three-argument overload but ignores action_type, so any action on the
            // navigation entry counts.
            return rows > 0;
        }      
    }
}
