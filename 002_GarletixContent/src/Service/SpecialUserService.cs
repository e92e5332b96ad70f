/*
 * Manages SpecialUser rows: insert, update, delete one or a comma-separated list, and fetch by id
 * or userid. A locked flag hides a row from GetSpecialUserList. In Page, the "name" condition
 * matches either the name or the tel column, while every other condition is an exact match.
 * GetByWhere checks that a column value is not used by any other row, and Lock loads a row, sets
 * isLock and stores it with Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using System.Web;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Service具体化类
    /// </summary>
    public class SpecialUserService : ServiceBase<Garletix.Content.Model.SpecialUser>
    {
        #region 基本操作  

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model">实体类</param>
        public void Add(Garletix.Content.Model.SpecialUser model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">实体类</param>
        public void Modify(Garletix.Content.Model.SpecialUser model)
        {
            Update(model);
        }

        /// <summary>
        /// 修改某一个字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        public bool UpdateFiled(string strWhere)
        {
            // The text is spliced verbatim after SET, so it carries the assignments and any WHERE;
            // null or empty becomes " 1=1 ".
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = string.Format("update [SpecialUser] set {0}", strWhere);
            var result = Execute(strSql);
            return result > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="model">实体类</param>
        public bool Remove(string id)
        {
            try
            {
                // Exceptions are swallowed and reported as false.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="strwhere"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<SpecialUser> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var strSql = " WHERE 1=1 ";

            List<Object> param = new List<object>();
            var index = 0;
            if (conditions.Count > 0)
            {
                foreach (var cd in conditions)
                {
                    switch (cd.Key.ToLower())
                    {
                        // The key is compared lower-cased, so "Name" also lands here. One
                        // placeholder serves both LIKE tests, and the clause is added even for an
                        // empty value, which then matches any non-null name or tel.
                        case "name":
                            strSql += string.Format(" AND ( name like '%'+@{0}+'%' or tel like  '%'+@{0}+'%' ) ", index++);
                            param.Add(cd.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(cd.Value))
                            {
                                // Other keys use the column name as given with exact equality;
                                // {name:"13", type:"1"} gives " AND ( name ... @0 ... tel ... @0 )
                                // AND type=@1 " with param ["13","1"].
                                strSql += string.Format(" AND {0}=@{1} ", cd.Key, index++);
                                param.Add(cd.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended verbatim, so it must start with "order by" or be empty.
            strSql += orderby;

            return DbHelper.CurrentDb.Page<SpecialUser>(pageIndex, pageSize, strSql, param.ToArray());

        }

        /// <summary>
        /// 查询大于num的几条记录
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<SpecialUser> GetTopList(int count, string @where, string orderBy)
        {
            @where = string.IsNullOrEmpty(@where) ? " 1=1 " : @where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count, where and orderBy go into the SQL text unchanged, with " 1=1 " and " id desc
            // " as defaults.
            var sql = string.Format("select top {0} * from [SpecialUser] where {1} order by {2}", count, @where, orderBy);
            return Query<SpecialUser>(sql).ToList();
        }

        /// <summary>
        /// 删除多个ID
        /// </summary>
        /// <param name="ids">以逗号隔开的多个ID 0,1 </param>
        /// <returns></returns>
        public bool Delete(string ids)
        {
            try
            {
                // "a,,b" splits to ["a","b"]. Remove catches its own exceptions, so a failing id
                // neither stops the loop nor turns the result false; a null ids throws here and
                // yields false.
                var arr = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in arr)
                {
                    Remove(id);
                }
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="Guid"></param>
        /// <returns></returns>
        public SpecialUser GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [SpecialUser] WHERE id=@0", id);
        }

        #endregion

        #region 附加方法
        public List<SpecialUser> GetSpecialUserList()
        {
            // Rows with isLock=1 drop out, so Lock(id, true) removes a user from this list.
            var result = Query<SpecialUser>("where isLock=0 and Type=1");
            return result.ToList();
        }

        public SpecialUser GetByUserid(string userid, int userType)
        {
            // Returns the first row for that userid and type; the single-argument overload ignores
            // type.
            return FirstOrDefault("SELECT * FROM [SpecialUser] WHERE userid=@0 and type=@1", userid, userType);
        }

        public SpecialUser GetByUserid(string userid)
        {
            return FirstOrDefault("SELECT * FROM [SpecialUser] WHERE userid=@0", userid);
        }

        public bool GetByWhere(string field, string content, Guid id)
        {
            // field is spliced in as the column name. Returns true when no row other than id holds
            // content in that column; for field "tel", true means the number is not held by any
            // other record.
            var sql = string.Format("SELECT * FROM [SpecialUser] WHERE {0} =@0 and id !=@1", field);

            return FirstOrDefault(sql, content, id) == null ? true : false;
        }

        /// <summary>
        /// 锁定返回结果
        /// </summary>
        /// <param name="id"></param>
        /// <param name="islock"></param>
        /// <returns></returns>
        public void Lock(string id, bool islock)
        {
            var model = GetById(id);
            // An unknown id is ignored silently.
            if (model == null)
            {
                return;
            }

            model.isLock = islock;
            Save(model);
        }
    }
    #endregion
}
