/*
 * Stores and reads UserInviter rows, and runs the account flows around them: phone-number login
 * and registration, third-party login, binding a phone number to a third-party account, and
 * profile and password changes. The list and count queries share one pattern. Each starts from a
 * WHERE 1=1 fragment, appends one AND clause per recognised condition key with a positional @n
 * placeholder, and passes the collected argument list to Page, Query or ExecuteScalar. The phone
 * login paths share an order: GetByTel, then Register and a fresh GetByTel when no row exists,
 * then the isLock check, then AddToken. Third-party login runs through GetByThirdPartyId and
 * ThirdPartyRegister in the same way. It then copies the WeChat or Alipay profile onto the row
 * before saving it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Protocol.Result;
using System.Transactions;
using Garletix.Repository.Kit;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Insert, Update, Save, Delete, FirstOrDefault, Query, Execute and ExecuteScalar are called
    /// here without a receiver, so they come from ServiceBase&lt;UserInviter&gt;;
    /// DbHelper.CurrentDb is used where a paged query or a scalar is needed directly.
    /// </summary>
    public class UserInviterService : ServiceBase<UserInviter>
    {
        private static object lockPayOrderObject = new object();
        private static object lockBuyDiscountObject = new object();

        #region 修改、删除、新增、查询操作

        /// <summary>
        ///新增基本信息
        /// </summary>
        /// <param name="model">UserInviter</param>
        public void Add(UserInviter model)
        {
            Insert(model);
        }

        /// <summary>
        ///更新基本信息
        /// </summary>
        /// <param name="model">UserInviter</param>
        public void Modify(UserInviter model)
        {
            Update(model);
        }

        /// <summary>
        /// 更新表中的单个字段，可以一次更新多个字段
        /// </summary>
        /// <param name="strWhere">条件 如： " id=@0 "  </param>
        /// <returns>bool</returns>       
        public bool UpdateFiled(string strWhere)
        {
            // The argument is placed straight after "set", and no WHERE is added, so the caller's
            // string must hold both the column assignments and any row restriction; Execute gets
            // no parameters, so every value must be written into the string itself; an empty
            // argument becomes " 1=1 ".
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [UserInviter] set {0}", strWhere);
            int result = Execute(sql);
            // Returns true when the statement changed at least one row, so an update that matches
            // nothing returns false.
            return result > 0;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="id">记录id</param>
        /// <returns>bool</returns>
        public bool Remove(string id)
        {
            // Any exception from Delete is swallowed and turned into false; true only means Delete
            // did not throw, not that a row with that id existed.
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 通过手机号查询数据
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <returns>UserInviter</returns>
        public UserInviter GetByTel(string tel)
        {
            // Returns null when no row has this phone number; the login and registration flows
            // below use that null to decide whether to create an account.
            string sql = "SELECT * FROM [UserInviter] WHERE tel=@0 ";
            UserInviter result = FirstOrDefault(sql, tel);
            return result;
        }


        public bool GetByWhere(string field, string content, Guid id)
        {
            // The field name is formatted into the SQL as a column, and only the value and id are
            // parameters; true means no other record (id different from the given one) already
            // holds this value, e.g. a check that a phone number is still free while editing
            // record id.
            string sql = string.Format("SELECT * FROM [UserInviter] WHERE {0} =@0  and id !=@1", field);
            bool flag = FirstOrDefault(sql, content, id) == null ? true : false;
            return flag;
        }

        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            // The only difference from GetByWhere is the id test: true here means the record with
            // this id does not currently have field equal to content.
            string sql = string.Format("SELECT * FROM [UserInviter] WHERE {0} =@0  and id =@1", field);
            bool flag = FirstOrDefault(sql, content, id) == null ? true : false;
            return flag;
        }
        /// <summary>
        /// 分页查询UserInviter数据
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="conditions">查询条件：key为条件名称，value为值。如果要支持模糊查询key值必须由“@”开头；
        /// 如果需要传入枚举请将枚举转换为（int）类型；“@star”，“@end”保留字段，用于时间范围判断</param>
        /// <param name="orderby">排序条件如：“ORDER BY ID  ASC”可以不传</param>
        /// <returns></returns>
        public Page<UserInviter> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {

            // Only a WHERE fragment plus ordering is built; Page receives this tail together with
            // the paging arguments, and i always equals args.Count so each @n points at the
            // matching list entry.
            string sql = " WHERE 1=1 ";
            List<dynamic> args = new List<dynamic>();

            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    // Keys are lower-cased before matching, so "Name" and "name" hit the same
                    // branch; the case labels are all lower case.
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // One argument serves both placeholders; no % wildcards are added
                            // here, so the caller's value must contain them for a partial match.
                            // Example: {"name":"138%","islock":"2"} gives " AND ( name like @0 or
                            // tel like @0 ) AND userLevel=@1" with args ["138%","2"].
                            sql += string.Format(" AND ( name like @{0} or tel like  @{0} ) ", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "star":
                            var star = (item.Value);
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = (item.Value);
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        // The "islock" key filters the userLevel column, not isLock.
                        case "islock":
                            var islock = (item.Value);
                            sql += string.Format(" AND userLevel=@{0}", i);
                            i++;
                            args.Add(islock);
                            break;
                        case "areaname":
                            var areaname = (item.Value);
                            // Unlike "name", this branch adds the % wildcards in SQL, so a plain
                            // substring is enough.
                            sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(areaname);
                            break;


                        case "ordercount":
                            var ordercount = (item.Value);
                            sql += string.Format(" AND ordercount>=@{0}", i);
                            i++;
                            args.Add(ordercount);
                            break;
                        case "childusercount":
                            var childusercount = (item.Value);
                            sql += string.Format(" AND childUserCount>=@{0}", i);
                            i++;
                            args.Add(childusercount);
                            break;

                        case "city":
                            var city = (item.Value);
                            // City is not a column tested here; users are matched through their
                            // UserPoint rows, so a user with no UserPoint row never matches this
                            // filter.
                            sql += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like '%'+@{0}+'%' ) ", i);
                            i++;
                            args.Add(city);
                            break;

                        // Any other key is used verbatim as a column name; an empty value adds no
                        // clause and uses no placeholder index, so later indexes stay aligned with
                        // args.
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}= @{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // orderby is appended as raw text after the last clause; a null or empty value adds
            // nothing, and a non-empty one must begin with a space, e.g. " ORDER BY createTime
            // DESC".
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserInviter>(pageIndex, pageSize, sql, args.ToArray());
        }

        public Page<UserInviter> GetDriverList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {

            // Same builder as Page, but "name" also matches carNo with wildcards added in SQL, and
            // the area and status keys differ.
            string sql = " WHERE 1=1  ";
            List<dynamic> args = new List<dynamic>();

            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        // province, city and village all filter on areaName; "-1" means "not
                        // chosen" and adds nothing. Example: province "A", city "-1", village "B"
                        // gives two areaName LIKE clauses, @0 and @1.
                        case "province":
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                        case "city":
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                        case "village":
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;

                        case "star":
                            var star = (item.Value);
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "status":
                            var status = (item.Value);
                            sql += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            var end = (item.Value);
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "userleavelid":
                            var userleavelid = (item.Value);
                            // Users are matched through UserLeavelCorrelation, whose user column
                            // is useId.
                            sql += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userleavelid);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            sql += orderby;
            return DbHelper.CurrentDb.Page<UserInviter>(pageIndex, pageSize, sql, args.ToArray());
        }
        /// <summary>
        /// 取指定数目的记录
        /// </summary>
        /// <param name="count">取记录条数</param>
        /// <param name="where">取数据条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>List</returns>
        public List<UserInviter> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Both where and orderBy are placed raw into the SQL; empty values fall back to " 1=1
            // " and " id desc ", and count is formatted into TOP.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [UserInviter] where {1} order by {2}", count, where, orderBy);
            return Query<UserInviter>(sql).ToList();
        }

        /// <summary>
        /// 查询所有UserInviter数据
        /// </summary>
        /// <param name="conditions">查询条件：key为条件名称，value为值。如果要支持模糊查询key值必须由“@”开头； 
        /// 如果需要传入枚举请将枚举转换为（int）类型；“@star”，“@end”保留字段，用于时间范围判断</param>
        /// <param name="orderby">排序条件如：“ORDER BY ID  ASC”可以不传</param>
        /// <returns></returns>
        public List<UserInviter> GetAllList(Dictionary<string, string> conditions, string orderby)
        {

            // Only rows without a parentId are listed; the conditions can narrow that set further
            // but never widen it.
            string sql = " WHERE 1=1 and parentId is Null ";
            List<dynamic> args = new List<dynamic>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = (item.Value);
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = (item.Value);
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // Unlike Page, the full list is returned with no paging, so the whole filtered table
            // is loaded into memory.
            sql += orderby;
            return Query<UserInviter>(sql, args.ToArray()).ToList();
        }
        public List<UserInviter> GetAllDriverList(Dictionary<string, string> conditions, string orderby)
        {

            // Restricts the list to parent rows of type 2 before any condition is applied; the
            // other keys behave as in GetAllList.
            string sql = " WHERE 1=1 and type=2 and parentId is Null ";
            List<dynamic> args = new List<dynamic>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = (item.Value);
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = (item.Value);
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "validateStatus":
                            var validateStatus = (item.Value);
                            sql += string.Format(" AND validateStatus=@{0}", i);
                            i++;
                            args.Add(validateStatus);
                            break;
                        case "isValidate":
                            var isValidate = (item.Value);
                            sql += string.Format(" AND isValidate=@{0}", i);
                            i++;
                            args.Add(isValidate);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            sql += orderby;
            return Query<UserInviter>(sql, args.ToArray()).ToList();
        }

        public int GetCurrentUserCount(Dictionary<string, string> conditions)
        {

            // The statement has no WHERE, so each appended " AND ..." becomes part of the ON
            // condition of the last INNER JOIN, which filters the same way. The count is of joined
            // rows: a user with two Device rows and one UserPoint row adds 2.
            string sql = "SELECT COUNT(1) FROM [UserInviter] A INNER JOIN UserPoint B ON A.id=B.userId INNER JOIN Device D on A.id=D.userid";
            List<dynamic> args = new List<dynamic>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "city":
                            sql += string.Format(" AND B.city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = (item.Value);
                            sql += string.Format(" AND A.createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = (item.Value);
                            sql += string.Format(" AND A.createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        // terminaltype filters on the device's appType, not on a UserInviter
                        // column.
                        case "terminaltype"://终端类型
                            var terminaltype = (item.Value);
                            sql += string.Format(" AND D.appType=@{0}", i);
                            i++;
                            args.Add(terminaltype);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            return ExecuteScalar<int>(sql, args.ToArray());
        }



        /// <summary>
		/// 分页查询企业关联的用户
		/// </summary>
		/// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="userId">企业ID</param>
		/// <returns></returns>
		public Page<UserInviter> GetEnterpriseUserList(int pageIndex, int pageSize, Guid userId)
        {
            // Only id, name, tel and status are selected, so the other properties of each returned
            // UserInviter stay at their defaults; the userId parameter is matched against
            // E.enterpriseId.
            string sql = "SELECT U.id,U.name,U.tel,U.status FROM [UserInviter] U INNER JOIN " +
                "  EnterpriseCorrelation E ON U.id=E.userId WHERE E.enterpriseId=@0 ";

            return DbHelper.CurrentDb.Page<UserInviter>(pageIndex, pageSize, sql, userId);
        }

        public int GetPlatformUserVipCount()
        {
            // Counts only rows with type 2 that are flagged isVIPUser.
            string sql = "SELECT COUNT(1) FROM [UserInviter] WHERE type=2 AND isVIPUser=1 ";
            return ExecuteScalar<int>(sql);
        }

        public bool Delete(string ids)
        {
            try
            {
                // Empty entries are dropped, so "a,,b" deletes "a" and "b". Remove catches its own
                // errors, so a failed id neither stops the loop nor changes the result; false
                // comes only from an exception outside Remove, such as a null ids string.
                string[] id = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in id)
                {
                    Remove(item);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 身份证上传取图片ID
        /// </summary>
        /// <param name="content">图片地址</param>
        /// <returns></returns>
        public string GetImgId(string content)
        {
            // FormatContent cuts out the "/upload..." path; when that fails, or no picture has
            // that path, the method returns "" rather than null.
            string AccessPath = FormatContent(content);
            string id = AccessPath == null ? "" : new PictureService().GetPictureByPath(AccessPath)?.id.ToString();
            return id == null ? "" : id;
        }
        /// <summary>
        /// /格式化得到新的图片地址
        /// </summary>
        /// <param name="content">图片地址</param>
        /// <returns></returns>
        private string FormatContent(string content)
        {
            try
            {
                // from is -1 when "/upload" is missing, which makes Substring throw. A "?" that
                // appears before "/upload" gives a negative length and also throws. Both land in
                // the empty catch and return null. Example: "x/upload/a.jpg?v=2" gives
                // "/upload/a.jpg".
                var from = content.IndexOf("/upload");
                var end = content.LastIndexOf("?");
                if (end < 0) end = content.Length;
                var top_img = content.Substring(from, end - from);
                return top_img;
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// /通过ID查询数据
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>用户信息</returns>
        public UserInviter GetById(string id)
        {
            // Returns null when no row has this id; the id is passed as a string parameter.
            string sql = "SELECT * FROM [UserInviter] WHERE id=@0";
            return FirstOrDefault(sql, id);
        }

        #endregion

        #region  个人中心

        /// <summary>
        /// 修改支付密码
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="pwd">支付密码</param>
        public void ChangePayPwd(string tel, string pwd)
        {
            // Expects an existing user for the phone number. The pay password is encrypted with
            // the same salt that Register stored, and an empty pwd is stored as "" because of
            // CreatePwd.
            UserInviter userModel = GetByTel(tel);
            userModel.payPwd = CreatePwd(pwd, userModel.salt);
            Save(userModel);
        }

        /// <summary>
        /// 通过市ID查询数据
        /// </summary>
        /// <param name="id">市ID</param>
        /// <returns>List</returns>
        public List<UserInviter> GetByCity(string id)
        {
            // Returns at most ten rows whose city equals the given id; with no ORDER BY, the
            // database decides which ten.
            string sql = "SELECT top 10 * FROM [UserInviter] WHERE city=@0";
            List<UserInviter> model = Query<UserInviter>(sql, id).ToList();
            return model;
        }

        /// <summary>
        /// 通过id查询该用户所有子用户的订单总量
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <returns></returns>
        public int GetTotalChildOrderCount(string userid)
        {
            try
            {
                // Sums ordercount over users whose firstParent is userid; any exception from the
                // query yields 0.
                var strSql = "select  sum(ordercount) from UserInviter where firstParent=@0";
                return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// 统计邀请人数总数
        /// </summary>
        /// <returns></returns>
        public int GetTotalInviterCount()
        {
            try
            {
                // The total is cached as a string under "userinvite:GetTotalInviterCount" for
                // three minutes. A missing or blank cache entry triggers the COUNT query and a new
                // cache write. A Redis or database error returns 0 and caches nothing.
                var strSql = "select  count(1) from UserInviter ";
                //3分钟缓存一次
                var code0 = RedisHelper.Get<string>($"userinvite:{ nameof(GetTotalInviterCount)}");
                if (string.IsNullOrWhiteSpace(code0))
                {
                    code0 = DbHelper.CurrentDb.ExecuteScalar<int>(strSql).ToString();
                    RedisHelper.Set<string>($"userinvite:{ nameof(GetTotalInviterCount)}", code0, TimeSpan.FromMinutes(3));
                }
                return int.Parse(code0);

            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// 我的列表
        /// </summary>
        /// <returns></returns>
        public Page<UserInviter> GetMyPartnerList(string userId, int page, int pageSize)
        {
            // Lists users whose firstParent is userId, newest first; the paging is done by Page on
            // this WHERE/ORDER tail.
            string sql = " where firstParent=@0  order by createTime desc";

            var list = DbHelper.CurrentDb.Page<UserInviter>(page, pageSize, sql, userId);
            return list;
        }

        /// <summary>
        /// 合伙人排行榜
        /// </summary>
        /// <returns></returns>
        public Page<UserInviter> GetPartnerRankingList(string userId, int page, int pageSize)
        {
            // The ranking covers every user with a positive onbalance, highest first.
            string sql = " where onbalance>0  order by onbalance desc";

            var list = DbHelper.CurrentDb.Page<UserInviter>(page, pageSize, sql);
            return list;
        }
        /// <summary>
        /// 我的邀请好友
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<UserInviter> GetAllInviteUserList(string userId, int page, int pageSize)
        {
            // Same direct-invitee list as GetMyPartnerList, with extra conditions on firstParent,
            // newest first.
            string sql = " where firstParent is not null and firstParent!='00000000-0000-0000-0000-000000000000' and firstParent=@0  order by createtime desc";

            var list = DbHelper.CurrentDb.Page<UserInviter>(page, pageSize, sql, userId);
            return list;
        }
        /// <summary>
        /// 下级合伙人
        /// </summary>
        /// <returns></returns>
        public List<UserInviter> GetChildPartnerList(string userId)
        {
            // Unpaged version of GetMyPartnerList; Query receives only the WHERE/ORDER tail, the
            // same shape passed to Page.
            string sql = " where firstParent=@0  order by createTime desc";

            return Query<UserInviter>(sql, userId).ToList();
        }


        /// <summary>
        /// 通过用户名查询数据
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>list</returns>
        public UserInviter GetByUser(string name)
        {
            // TOP 100 has no effect on the result, because FirstOrDefault keeps only the first
            // match, and with no ORDER BY which duplicate comes first is not fixed.
            string sql = "SELECT top 100 * FROM [UserInviter] WHERE name=@0";
            return FirstOrDefault(sql, name);
        }

        public UserInviter GetByUserAndType(string name, int type)
        {
            // Same lookup as GetByUser, also restricted to the given type.
            string sql = "SELECT top 100 * FROM [UserInviter] WHERE name=@0 and type=@1";
            return FirstOrDefault(sql, name, type);
        }

        /// <summary>
        /// 根据城市代码和车型字符串获取司机用户列表
        /// </summary>
        /// <param name="city">广州市tang,广州市</param>
        /// <param name="carCode">0OZ6qT048Au,0OZ6qT032rD</param>
        /// <returns></returns>
        public List<UserInviter> GetUserListByCity(string city, string carCode)
        {
            // city and carCode are comma-separated lists. When carCode contains a comma, every
            // (city, car code) pair is queried. Otherwise the car code is ignored and only the
            // cities are used. Rows from each query are appended without removing duplicates, so
            // one user can appear several times.
            List<UserInviter> results = new List<UserInviter>();

            //目标城市对应4个
            if (!string.IsNullOrEmpty(city) && city.Split(',').Count() > 0)
            {
                int data = city.Split(',').Count();
                //车型4个
                if (!string.IsNullOrEmpty(carCode) && carCode.Contains(",") && carCode.Split(',').Count() > 0)
                {
                    // Example: city "A,B" and carCode "c1,c2" query the pairs (A,c1), (A,c2),
                    // (B,c1), (B,c2), up to four result sets.
                    var data1 = carCode.Split(',').Count();
                    for (int i = 0; i < data; i++)
                    {
                        for (int j = 0; j < data1; j++)
                        {
                            //筛选所有用户的全国相关的司机
                            if (city.Split(',')[i].Contains("全国"))
                            {
                                string strSql = string.Empty;
                                List<UserInviter> directValueUser = new List<UserInviter>();
                                //车型
                                if (!string.IsNullOrEmpty(carCode.Split(',')[j]))
                                {
                                    strSql = "SELECT M.*,U.city FROM [UserPoint] AS U RIGHT JOIN [UserInviter] AS M ON U.userId =M.id " +
                                        " union all ( SELECT M.*,D.city FROM [DriverPoint] AS D RIGHT JOIN [UserInviter] AS M ON D.userId =M.id WHERE " +
                                        " D.carType=@0 ) ";
                                    directValueUser = Query<UserInviter>(strSql, carCode.Split(',')[j]).ToList();
                                    results.AddRange(directValueUser);
                                }
                                else
                                {
                                    // With an empty car code, a "全国" entry returns every
                                    // UserInviter at once, and anything already collected in
                                    // results is dropped.
                                    strSql = "SELECT M.* FROM  [UserInviter] AS M ";
                                    directValueUser = Query<UserInviter>(strSql).ToList();
                                    return directValueUser;
                                }
                            }
                            //车型非空
                            if (!string.IsNullOrEmpty(city.Split(',')[i]) && !string.IsNullOrEmpty(carCode.Split(',')[j]))
                            {
                                // Type 1 users match on their UserPoint city only; type 2 users
                                // must match both their DriverPoint city and the car type. Type 1
                                // rows therefore repeat once for each car code.
                                string strSql = "SELECT M.*,U.city FROM [UserPoint] AS U RIGHT JOIN [UserInviter] AS M ON U.userId =M.id WHERE " +
                                    "U.city LIKE '%' +@0 + '%' AND M.type = 1 UNION ALL (SELECT M.*, D.city FROM[DriverPoint] AS D RIGHT JOIN[UserInviter] AS M ON D.userId = M.id " +
                                    "WHERE D.city LIKE '%' +@0 + '%' AND M.type = 2 AND D.carType =@1 ) ";
                                var data3 = Query<UserInviter>(strSql, city.Split(',')[i], carCode.Split(',')[j]).ToList();
                                results.AddRange(data3);
                            }
                        }


                    }
                }
                else //目标城市对应4个
                {
                    // This branch also covers a single car code without a comma: the code is not
                    // used, and only the cities filter the users.
                    for (int i = 0; i < data; i++)
                    {
                        //筛选所有用户的全部
                        if (city.Split(',')[i].Contains("全国"))
                        {
                            string strSql = "SELECT M.* FROM  [UserInviter] AS M ";
                            var list_local = Query<UserInviter>(strSql).ToList();
                            return list_local;
                        }
                        if (!string.IsNullOrEmpty(city.Split(',')[i]))
                        {
                            // A user matches when either the UserPoint city or the DriverPoint
                            // city contains the entry.
                            string strSql = "SELECT M.*,U.city,D.city FROM [UserPoint] AS U RIGHT JOIN [UserInviter] AS M ON U.userId =M.id " +
                                " LEFT JOIN[DriverPoint] AS D ON D.userId = M.id WHERE D.city LIKE '%'+@0+'%' OR U.city LIKE '%'+@0+'%' ";
                            var data2 = Query<UserInviter>(strSql, city.Split(',')[i]).ToList();
                            results.AddRange(data2);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        ///设置用户的设备号
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="mobileId">设备号</param>
        public void SetMobileId(string userId,string mobileId)
        {
            try
            {
                // A non-empty device id is first removed from every other user, so at most one
                // user keeps it. A null or empty id skips that step and is simply written to this
                // user.
                if (mobileId != null && mobileId != "")
                {
                    DbHelper.CurrentDb.Execute("update [UserInviter] set mobileId='' where mobileId=@0 and id!=@1",mobileId,userId);
                }
                // The two updates run as separate statements. Any database error is replaced by a
                // generic "更新失败" exception, so the original error text is not passed on.
                DbHelper.CurrentDb.Execute("update [UserInviter] set mobileId=@0 where id=@1", mobileId, userId);
            }
            catch
            {
                throw new BybExecptionExt("更新失败");
            }
          
        }

        /// <summary>
        /// 合伙人注册登录(不验证短信验证码)
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="code">验证码</param>
        /// <returns>LoginToken</returns>
        public LoginToken RegPartner(string tel, string code)
        {
            // The phone and code are logged only in the development configuration; the code is
            // never checked here.
            if (ConfigService.IsDev)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0},code:{1}", tel, code), "");
            }

            UserInviter userModel = GetByTel(tel);
            if (userModel == null)
            {
                // Unknown numbers are registered with no password, and the row is read back by
                // phone because Register returns a token, not the entity.
                Register(tel, null);
                userModel = GetByTel(tel);
            }
            if (userModel.isLock)
            {

                throw new BybExecptionExt("您的账号已被禁用！");
            }
            // Terminal type 4 is used for the token here and in every other phone login below.
            LoginToken result = AppService.LoginTokenService.AddToken(userModel.id.ToString(), 4);
            return result;
        }

        /// <summary>
        /// /登录
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="code">验证码</param>
        /// <returns>LoginToken</returns>
        public LoginToken Login(string tel, string code)
        {
            if (ConfigService.IsDev)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0},code:{1}", tel, code), "");
            }

            // An empty code is rejected before any lookup. The code is then checked against the
            // Login send type by SmsService before the account is loaded or created.
            if (string.IsNullOrEmpty(code))
            {
                throw new BybExecptionExt("请输入验证码");
            }
            if (!string.IsNullOrEmpty(code))
            {
                AppService.SmsService.CheckCode(tel, code, DTEnum.SendType.Login);
            }
            UserInviter userModel = GetByTel(tel);
            if (userModel == null)
            {
                if (!string.IsNullOrEmpty(code))
                {
                    // Creating a new account also creates a UserShipper account for the same phone
                    // when one does not exist yet.
                    Register(tel, null);
                    userModel = GetByTel(tel);
                    var shipper = new UserShipperService().GetByTel(tel);
                    if (shipper == null)
                    {
                        new UserShipperService().Register(tel, null);
                    }
                }
                // Guards against the read-back after Register returning nothing.
                if (userModel == null)
                {
                    throw new BybExecptionExt("用户不存在");
                }
            }
            if (userModel.isLock)
            {

                throw new BybExecptionExt("您的账号已被禁用！");
            }
            LoginToken result = AppService.LoginTokenService.AddToken(userModel.id.ToString(), 4);
            return result;
        }

        /// <summary>
        /// /登录
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <returns>LoginToken</returns>
        public LoginToken Login(string tel)
        {
            // Unlike the two-argument Login, no SMS code is checked; unknown numbers are
            // registered with both a UserInviter and a UserShipper account.
            UserInviter userModel = GetByTel(tel);
            if (userModel == null)
            {
                Register(tel, null);
                userModel = GetByTel(tel);
                var shipper = new UserShipperService().GetByTel(tel);
                if (shipper == null)
                {
                    new UserShipperService().Register(tel, null);
                }
            }
            if (userModel.isLock)
            {

                throw new BybExecptionExt("您的账号已被禁用！");
            }
            LoginToken result = AppService.LoginTokenService.AddToken(userModel.id.ToString(), 4);
            return result;
        }

        /// <summary>
        /// /通过手机号APP端登录
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="usertype">用户类型</param>
        /// <returns>LoginToken</returns>
        public LoginToken LoginFromApp(string tel, int usertype)
        {
            UserInviter userModel = GetByTel(tel);
            if (userModel == null)
            {
                Register(tel, null);
                userModel = GetByTel(tel);

                //注册领取体验金
                var changemoney = new decimal(0.1);
                var inviter = new UserInviterService().GetByTel(userModel.tel);
                if (inviter != null)
                {
                    inviter.userLevel = usertype;
                    inviter.totalBalance += changemoney;
                    inviter.onBalance += changemoney;
                    // The row is read again and saved through separate service instances, so the
                    // token below is still issued from the userModel loaded before the update.
                    new UserInviterService().Save(inviter);
                }
            }
            if (userModel.isLock)
            {

                throw new BybExecptionExt("您的账号已被禁用！");
            }
            LoginToken result = AppService.LoginTokenService.AddToken(userModel.id.ToString(), 4);
            return result;
        }

        public bool SendDiscount818(string userId, string disId8,
          string disId28, string disId48, string disId98, string date)
        {
            //8 元
            for (int i = 0; i < 11; i++)
            {
                // Sends 11 coupons of disId8, 7 of disId28, 5 of disId48 and 3 of disId98, 26 in
                // all, each with the "全国" area and false as last argument. Results are ignored and
                // true is returned, while exceptions from the coupon service propagate.
                new UserDiscountService().SendRegDiscount(userId, disId8, "全国", false);
            }
            for (int i = 0; i < 7; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, disId28, "全国", false);
            }
            //48 元
            for (int i = 0; i < 5; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, disId48, "全国", false);
            }
            for (int i = 0; i < 3; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, disId98, "全国", false);
            }
            return true;
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="pwd">密码</param>
        /// <returns>LoginToken</returns>
        public LoginToken Register(string tel, string pwd, string userName = null)
        {
            // A phone number that already exists throws "用户已注册", so callers must check GetByTel
            // first, as the login flows do.
            UserInviter userModel = GetByTel(tel);
            if (userModel != null)
            {
                throw new BybExecptionExt("用户已注册");
            }
            userModel = new UserInviter();
            // A fresh 6-character check code becomes the salt stored with the user, so the
            // password, and later the pay password, can be produced again by CreatePwd.
            string code = Utils.GetCheckCode(6);
            userModel.tel = tel;
            userModel.salt = code;
            userModel.pwd = CreatePwd(pwd, code);
            userModel.userLevel = (int)UserLevelType.VIP;

            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    userModel.name = tel;
                    // Phone numbers of 11 or more characters are masked for the display name:
                    // "12345678901" becomes "123***901"; shorter numbers are kept as they are, and
                    // an explicit userName replaces both.
                    if (userModel.name.Length >= 11)
                    {
                        userModel.name = userModel.name.Substring(0, 3) + "***" + userModel.name.Substring(userModel.name.Length - 3);
                    }
                }
                else
                {
                    userModel.name = userName;
                }
            }
            catch (Exception e)
            {
            }
            userModel.createTime = DateTime.Now;
            // The id returned by Insert is used to issue a token of the User terminal type; the
            // login flows that call Register ignore this token and issue their own.
            var id = Insert(userModel);

            LoginToken result = AppService.LoginTokenService.AddToken(id.ToString(), (int)UserTerminalType.User);
            return result;
        }

        private void SetDriverInvite(string inviteCode, object id)
        {
            if (!string.IsNullOrEmpty(inviteCode))
            {
                // The invite code is upper-cased before the lookup and again compared with the
                // found business's uniqCode, so only an exact match links the two.
                inviteCode = inviteCode.ToString().ToUpper();
                var businessModel = AppService.UserBusinessService.GetByUniqCode(inviteCode);
                if (businessModel != null)
                {
                    var cityId = new AreaService().GetAreaByName(businessModel.city).cityId;
                    var carTypeId = new CarTypeDictionaryService().GetModelByCarCode(businessModel?.carType.ToString())?.id.ToString();
                    // An invite setting is looked up for the business's city and car type; without
                    // one, no correlation is written.
                    var driverInviteSettingId = new DriverInviteSettingService().GetModelByAreaIdAndCarTypeId(cityId, carTypeId)?.id;
                    if (inviteCode.Equals(businessModel?.uniqCode) && driverInviteSettingId != null)
                    {
                        // The link records the business user as userId and the newly registered
                        // account as inviteUserId.
                        new DriverInviteCorrelationService().Add(new DriverInviteCorrelation()
                        {
                            userId = businessModel.id,
                            inviteUserId = Guid.Parse(id.ToString()),
                            driverInviteSettingId = driverInviteSettingId.Value,
                            remorks = "司机注册关联"
                        });
                    }
                }
            }
        }
        /// <summary>
        /// /生成密码
        /// </summary>
        /// <param name="pwd">密码</param>
        /// <param name="salt">加盐</param>
        /// <returns>string</returns>
        public string CreatePwd(string pwd, string salt)
        {
            // A null or empty password yields "", so accounts registered with pwd null get an
            // empty pwd column; otherwise the password is encrypted with DESEncrypt using the
            // salt.
            if (!string.IsNullOrEmpty(pwd) && pwd.Length > 0)
            {
                return Common.DESEncrypt.Encrypt(pwd, salt);
            }
            return "";
        }

        /// <summary>
        /// 修改收款账号
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="bankno">账号</param>
        /// <param name="bankname">账户名称</param>
        public void ChangeAlipay(string tel, string bankno, int type, string bankname)
        {
            // Expects an existing user for the phone number; only bankNo and bankName are written.
            UserInviter userModel = GetByTel(tel);
            userModel.bankNo = bankno;
            userModel.bankName = bankname;
            Save(userModel);
        }


        public void ChangeTel(string userId, string tel)
        {
            UserInviter userModel = GetById(userId);
            // Throws when any user already has the new number, including this same user.
            if (GetByTel(tel) != null)
            {
                throw new BybExecptionExt("手机号已注册");
            }
            userModel.tel = tel;
            Save(userModel);
        }

        public void changeChannelUser(string id, int channel)
        {
            UserInviter userModel = GetById(id);
            // An unknown id is silently ignored.
            if (userModel == null)
            {
                return;
            }
            userModel.channelUser = channel;
            Save(userModel);
        }
        #endregion




        #region  第三方接入
        /// <summary>
        /// 通过第三方用户ID查询用户信息
        /// </summary>
        /// <param name="thirdPartyId">第三方用户ID</param>
        /// <param name="loginType">登录类型</param>
        /// <returns></returns>
        public UserInviter GetByThirdPartyId(string thirdPartyId, int loginType)
        {
            //loginType:1微信登录 2支付宝登录
            string sql = "SELECT * FROM [UserInviter] WHERE openid_wx=@0";
            // Type 2 looks up openid_zfb; any other value, including 1, looks up openid_wx.
            if (loginType == 2)
            {
                sql = "SELECT * FROM [UserInviter] WHERE openid_zfb=@0";
            }
            return FirstOrDefault(sql, thirdPartyId);
        }

        /// <summary>
        /// 第三方登录
        /// </summary>
        /// <param name="thirdPartyId"></param>
        /// <param name="userid"></param>
        /// <param name="thirdPartyType"></param>
        /// <returns></returns>
        public LoginToken LoginThirdParty(string thirdPartyId, string userid, int thirdPartyType)
        {
            // The third-party id must be non-empty and must not convert to Guid.Empty through
            // ToGuid, because it is stored and queried as a GUID.
            if (string.IsNullOrEmpty(thirdPartyId) || Guid.Empty.Equals(thirdPartyId.ToGuid()))
            {
                throw new BybExecptionExt("第三方登录失败");
            }
            UserInviter userInviter = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (userInviter == null)
            {
                // An unknown third-party id is registered first and then read back;
                // ThirdPartyRegister also issues a token, which is discarded here.
                if (!string.IsNullOrEmpty(thirdPartyId))
                {
                    ThirdPartyRegister(thirdPartyId, thirdPartyType);
                    userInviter = GetByThirdPartyId(thirdPartyId, thirdPartyType);
                }
            }
            else
            {
                // For an existing third-party account, a non-empty userid replaces the found
                // record with the user loaded by that id, so the profile update and token below
                // apply to that user.
                if (!string.IsNullOrEmpty(userid))
                {
                    userInviter = GetById(userid);
                }
            }

            if (userInviter == null)
            {
                throw new BybExecptionExt("第三方登录用户不存在");
            }

            //修改相关信息
            switch (thirdPartyType)
            {
                case 1:
                    var wxUserInfoModel = new LoginByThridPartyWxService().GetModel(thirdPartyId.ToGuid());
                    userInviter.name = wxUserInfoModel.nickname;
                    userInviter.avatar = wxUserInfoModel.headimgurl;
                    userInviter.sex = wxUserInfoModel.sex;
                    break;
                case 2:
                    var aliPayUserInfoModel = new LoginByThridPartyAliPayService().GetModel(thirdPartyId.ToGuid());
                    userInviter.name = aliPayUserInfoModel.nick_name;
                    userInviter.avatar = aliPayUserInfoModel.avatar;
                    // Alipay gender "f" maps to 2; every other value, including null, maps to 1.
                    userInviter.sex = aliPayUserInfoModel.gender != null && aliPayUserInfoModel.gender == "f" ? 2 : 1;
                    break;
            }

            Save(userInviter);
            //添加token缓存
            LoginToken loginToken = AppService.LoginTokenService.AddToken(userInviter.id.ToString(), (int)UserTerminalType.Driver);

            return loginToken;
        }

        /// <summary>
        /// 第三方登录注册
        /// </summary>
        /// <param name="thirdPartyId"></param>
        /// <param name="thirdPartyType"></param>
        /// <returns></returns>
        private string ThirdPartyRegister(string thirdPartyId, int thirdPartyType)
        {
            UserInviter userModel = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (userModel != null)
            {
                throw new BybExecptionExt("用户已注册");
            }
            userModel = new UserInviter();
            string code = Utils.GetCheckCode(6);
            userModel.salt = code;
            // Only the WX type fills openid_wx; every other type is stored in openid_zfb. The new
            // row has a salt but no phone, name or password.
            if (thirdPartyType == (int)ThirdPartyType.WX)
                userModel.openid_wx = thirdPartyId.ToGuid();
            else
                userModel.openid_zfb = thirdPartyId.ToGuid();
            userModel.createTime = DateTime.Now;
            var id = Insert(userModel);
            LoginToken loginToken = AppService.LoginTokenService.AddToken(id.ToString(), (int)UserTerminalType.Driver);
            return loginToken.token;
        }

        /// <summary>
        /// 第三方手机号码绑定
        /// </summary>
        /// <returns></returns>
        public bool ThirdPartyIsBingTel(string userid, string tel)
        {
            //userid 第三方绑定的账号ID
            UserInviter model = GetById(userid);

            //绑定的手机号还没有对应的账号
            if (model != null && GetByTel(tel) == null)
            {
                model.tel = tel;
                Save(model);
                return true;
            }
            else if (model != null)
            {
                UserInviter userModel = GetByTel(tel);
                if (userModel != null)
                {
                    // A null openid (ToString of a null Guid? is "") counts as missing; the WeChat
                    // id, name, avatar and mobileId move from the third-party row to the phone
                    // account, and the third-party row is deleted.
                    if (userModel.openid_wx.ToString() == "" || !userModel.openid_wx.HasValue)
                    {
                        if (model.openid_wx.ToString() != "" && model.openid_wx.HasValue)
                        {
                            userModel.openid_wx = model.openid_wx;
                            userModel.name = model.name;
                            userModel.avatar = model.avatar;
                            userModel.mobileId = model.mobileId;
                            Remove(userid);
                        }
                    }
                    else if (model.openid_wx.ToString() != "" && model.openid_wx.HasValue)
                    {
                        throw new BybExecptionExt("该手机号已和微信绑定");
                    }

                    if (userModel.openid_zfb.ToString() == "" || !userModel.openid_zfb.HasValue)
                    {
                        if (model.openid_zfb.ToString() != "" && model.openid_zfb.HasValue)
                        {
                            userModel.openid_zfb = model.openid_zfb;
                            userModel.name = model.name;
                            userModel.avatar = model.avatar;
                            userModel.mobileId = model.mobileId;
                            Remove(userid);
                        }
                    }
                    else if (model.openid_zfb.ToString() != "" && model.openid_zfb.HasValue)
                    {
                        throw new BybExecptionExt("该手机号已和支付宝绑定");
                    }

                    // The third-party row is deleted before the merged phone account is saved. An
                    // existing Driver token of the third-party account is then moved to the phone
                    // account's id through UpdateUUID.
                    Save(userModel);
                    var loginToken = AppService.LoginTokenService.GetToken(userid, (int)UserTerminalType.Driver);
                    if (loginToken != null)
                    {
                        var token = AppService.LoginTokenService.UpdateUUID(userModel.id.ToString(), (int)UserTerminalType.Driver, loginToken.token, loginToken.id.ToString());
                    }
                }

                return true;
            }

            // false only when no account exists for userid.
            return false;
        }


        #endregion

        public List<UserInviter> GetUserQuestionnaireList()
        {
            // Selects type 1 users with an order whose finishTime lies between 48 and 24 hours
            // ago; a run at hour 72 picks orders finished between hour 24 and hour 48. The check
            // on tel excludes blank numbers.
            string sql = "SELECT * FROM [UserInviter] AS U WHERE EXISTS" +
                "(SELECT * FROM [Order] " +
                "WHERE GETDATE()>=(DATEADD(HOUR,24,finishTime)) AND " +
                "finishTime>=(DATEADD(HOUR,-48,GETDATE())) AND shipperId=U.id) " +
                "AND U.type = 1 AND U.tel != ' '";
            List<UserInviter> list = Query<UserInviter>(sql).ToList();
            return list;
        }


        public List<UserInviter> GetUserDiscountList()
        {
            // Users with a non-empty tel who appear as shipperId on at least one order; GROUP BY
            // only makes the shipper list distinct.
            string sql1 = "SELECT * FROM [UserInviter] WHERE  tel !='' AND id IN (SELECT  shipperId FROM  [Order] GROUP BY shipperId )";
            List<UserInviter> list = Query<UserInviter>(sql1).ToList();
            return list;
        }
    }
}
