/*
 * Reads and writes user rows for the rest of the program: each method builds SQL text and a
 * positional parameter list, passes them to the base-class helpers or DbHelper.CurrentDb, and
 * returns entities, pages, counts or chart rows. The filtered list methods share one pattern. They
 * walk a dictionary of conditions in order, and each recognised key appends an AND clause whose @n
 * placeholder equals the index of the value pushed onto a parallel list. Unrecognised keys become
 * column equality tests, and the caller's ORDER BY text goes last. Account methods register users
 * by phone, one-key token, mini-program, WeChat, Alipay or Apple identity, then issue tokens
 * through AppService.LoginTokenService, while a static table of failed attempts throttles worker
 * password logins. Money methods change balances and write ledger rows inside DbHelper
 * transactions, serialised within the process by static lock objects, and batch methods reset VIP
 * flags, validation flags and worker blocks in bulk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
using System.Net;
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs.Core.Profile;
using Garletix.Content.Dto;
using System.Diagnostics;
using Garletix.Content.Service.Ext;
using Garletix.Content.Model.Ext;
using WxPayAPI;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Extends ServiceBase&lt;Usertbl&gt;, whose Insert, Update, Delete, Save, Query,
    /// FirstOrDefault, Execute and ExecuteScalar helpers most methods here call. Several methods
    /// create a fresh UsertblService or another service for a nested read or save. The three static
    /// fields below are shared by every instance of the class.
    /// </summary>
    public class UsertblService : ServiceBase<Usertbl>
    {
        /// <summary>
        /// Monitor taken by PayInfoFee and PayShipperCharge. Because it is static, those two
        /// methods run one at a time across all instances, but only among threads of the current
        /// process.
        /// </summary>
        private static object lockPayOrderObject = new object();
        /// <summary>
        /// Separate monitor for PayWelfareDiscount, so coupon purchases and balance recharges do
        /// not wait on each other. Like the other lock, it only covers threads in this process.
        /// </summary>
        private static object lockBuyDiscountObject = new object();
        /// <summary>
        /// Failed worker-login counters keyed by phone + "_w" + client IP, read and written only by
        /// LoginWorker. An entry is removed lazily when a later attempt finds its last error more
        /// than ten minutes old, so the dictionary otherwise lives as long as the process.
        /// </summary>
        private static Dictionary<string, LoginRole> loginRole = new Dictionary<string, LoginRole>();

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="model"></param>
        public void Add(Usertbl model)
        {
            // Passes the model straight to the base Insert. Unlike the Register methods, it makes
            // no duplicate-phone check.
            Insert(model);
        }

        /// <summary>
        /// 修改用户
        /// </summary>
        /// <param name="model"></param>
        public void Modify(Usertbl model)
        {
            // Hands the whole model to the base Update without any validation. The caller decides
            // which fields the model carries.
            Update(model);
        }

        /// <summary>
        /// 根据查询条件修改指定字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // The argument is pasted directly after SET, so it must hold the column assignments
            // plus any WHERE clause the caller wants. No values are bound as parameters.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string strSql = string.Format("update [Usertbl] set {0}", strWhere);
            int result = Execute(strSql);
            // True when the statement reported at least one affected row. An UPDATE that matches
            // nothing returns false.
            return result > 0;
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            // Any exception from the delete is swallowed and reported as false, so callers such as
            // Delete(string) never see the underlying error.
            try
            {
                // Deletes by primary key, with id bound as @0. An id that matches no row deletes
                // nothing and still returns true.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 分页用户
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Usertbl> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Only a WHERE fragment is built and handed to Page. The always-true 1=1 lets every
            // filter below be appended the same way, as " AND ...", whichever one comes first.
            var strSql = " WHERE 1=1 ";
            // Holds the values to bind in placeholder order: the value added while num equals n is
            // the one that @n refers to.
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                // Counts the placeholders emitted so far. Every case that binds a value must
                // increment it exactly once, so that later @n indexes stay aligned with the list.
                var num = 0;
                foreach (var condition in conditions)
                {
                    // Keys are lower-cased before matching. For example {"Name":" li
                    // ","status":"1"} gives a name-or-tel LIKE on @0 (from the name case) followed
                    // by status=@1 (from the default case), with values ["li","1"].
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            // The same placeholder appears twice, so one trimmed value serves as a
                            // contains-match against both the name and the phone column.
                            strSql += string.Format(" AND ( name like '%'+@{0}+'%' or tel like  '%'+@{0}+'%' ) ", num);
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "star":
                            string star = condition.Value;
                            // star and end bound createTime inclusively. The value is bound as the
                            // string it arrived as, and the database converts it.
                            strSql += string.Format(" AND createTime>=@{0}", num);
                            num++;
                            list.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@{0}", num);
                            num++;
                            list.Add(end);
                            break;
                        case "areaname":
                            string areaName = condition.Value;
                            strSql += string.Format(" AND areaName like '%'+@{0}+'%'", num);
                            num++;
                            list.Add(areaName);
                            break;
                        case "city":
                            // Matches users that have at least one UserPoint row whose city
                            // contains the value. It does not look at a city column on the user
                            // row.
                            string city = condition.Value; strSql += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like '%'+@{0}+'%' ) ", num);
                            num++;
                            list.Add(city);
                            break;
                        default:
                            // Any other key is used as a column name and tested for equality.
                            // Entries with an empty value are skipped entirely and consume no
                            // placeholder.
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }

            }
            // orderby is appended verbatim, so it must begin with a space and ORDER BY. A null
            // orderby appends nothing.
            strSql += orderby;
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }
        /// <summary>
        /// 分页司机
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Usertbl> GetDriverList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Uses the same placeholder scheme as Page. Here the name search also covers carNo,
            // and province, city and village each narrow areaName.
            var strSql = " WHERE 1=1  ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%') OR (carNo like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "province":
                            // A value of "-1" adds no clause and consumes no placeholder.
                            if (condition.Value != "-1")
                            {
                                strSql += $" AND areaName like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "city":
                            if (condition.Value != "-1")
                            {
                                // Each selected region level adds its own contains-match on
                                // areaName, so province, city and village must all occur within
                                // the stored area name for a row to pass.
                                strSql += $" AND areaName like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "village":
                            if (condition.Value != "-1")
                            {
                                strSql += $" AND areaName like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "status":
                            string status = condition.Value;
                            strSql += $" AND status=@{num}";
                            num++;
                            list.Add(status);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            // Keeps users linked to the given level through UserLeavelCorrelation,
                            // whose user column is named useId.
                            strSql += $" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{num})";
                            num++;
                            list.Add(userLeavelId);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }

        /// <summary>
        /// 获取topN
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<Usertbl> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With empty arguments the query returns every row, newest id first. count, where and
            // orderBy are formatted into the text, so count 5 with empty where and orderBy runs
            // "select top 5 * from [Usertbl] where  1=1  order by  id desc ".
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var strSql = string.Format("select top {0} * from [Usertbl] where {1} order by {2}", count, where, orderBy);
            return Query<Usertbl>(strSql).ToList();
        }
        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <returns></returns>
        public List<Usertbl> GetAllList(Dictionary<string, string> conditions, string orderby)
        {
            // Unlike Page, returns every matching row with no paging, and only rows whose parentId
            // is null.
            var strSql = " WHERE 1=1 and parentId is Null ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%') OR (carNo like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "city":
                            strSql += $" AND city like '%'+@{num}+'%'";
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }

            }
            strSql += orderby;
            // Query receives the WHERE text and values directly. There is no TOP, so a broad
            // filter loads every match into memory.
            return Query<Usertbl>(strSql, list.ToArray()).ToList();
        }
        /// <summary>
        /// 增加分享次数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public void ShareOrder(string OrderNo, string userid)
        {
            // The increment happens inside the UPDATE, so the current count is never read into the
            // application first. An unknown userid changes nothing.
            DbHelper.CurrentDb.Execute("update [usertbl] set contactCount=contactCount+1 where id=@0", userid);
        }

        /// <summary>
        /// 回收分享次数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public void MinusContactCount(string OrderNo, string userid)
        {
            // Mirror of ShareOrder: a single statement subtracts one. There is no lower bound, so
            // repeated calls can take contactCount below zero.
            DbHelper.CurrentDb.Execute("update [usertbl] set contactCount=contactCount-1 where id=@0", userid);
        }

        /// <summary>
        /// 司机列表
        /// </summary>
        /// <returns></returns>
        public List<Usertbl> GetAllDriverList(Dictionary<string, string> conditions, string orderby)
        {
            // The fixed filters keep only type 2 users that have no parentId. The conditions loop
            // then works as it does in GetAllList.
            var strSql = " WHERE 1=1 and type=2 and parentId is Null ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%') OR (carNo like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "city":
                            strSql += $" AND city like '%'+@{num}+'%'";
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "validateStatus":
                            string validateStatus = condition.Value;
                            strSql += $" AND validateStatus=@{num}";
                            num++;
                            list.Add(validateStatus);
                            break;
                        case "isValidate":
                            string isValidate = condition.Value;
                            strSql += $" AND isValidate=@{num}";
                            num++;
                            list.Add(isValidate);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return Query<Usertbl>(strSql, list.ToArray()).ToList();
        }
        /// <summary>
        /// 获取当前登录用户数
        /// </summary>
        /// <param name=conditions></param>
        /// <returns></returns>
        public int GetCurrentUserCount(Dictionary<string, string> conditions)
        {
            // The statement has no WHERE, so each appended " AND ..." extends the ON condition of
            // the last join. With inner joins this filters the same way a WHERE would. COUNT(1)
            // counts joined rows, so a user with two UserPoint rows and three Device rows adds
            // six.
            var strSql = "SELECT COUNT(1) FROM [Usertbl] A INNER JOIN UserPoint B ON A.id=B.userId INNER JOIN Device D on A.id=D.userid";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "city":
                            // City is matched by contains against the joined UserPoint.city, not
                            // the user row.
                            strSql += $" AND B.city like '%'+@{num}+'%'";
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND A.createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND A.createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "terminaltype":
                            string terminaltype = condition.Value;
                            // terminaltype filters on the joined Device.appType.
                            strSql += $" AND D.appType=@{num}";
                            num++;
                            list.Add(terminaltype);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                // Unrecognised keys are emitted without a table alias, so they
                                // must name a column that exists in only one of Usertbl, UserPoint
                                // and Device.
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            return ExecuteScalar<int>(strSql, list.ToArray());
        }
        /// <summary>
        /// 分页企业用户
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Usertbl> GetEnterpriseUserList(int pageIndex, int pageSize, Guid userId)
        {
            // A full SELECT rather than a WHERE fragment, so the returned entities have only id,
            // name, tel and status filled. The userId argument is compared with
            // EnterpriseCorrelation.enterpriseId.
            string strSql = "SELECT U.id,U.name,U.tel,U.status FROM [Usertbl] U INNER JOIN  EnterpriseCorrelation E ON U.id=E.userId WHERE E.enterpriseId=@0 ";
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, userId);
        }

        public Page<Usertbl> GetFavoriteList(string userid,decimal lng, decimal lat, int pageIndex, int pageSize,  int sorttype,string orderno,string cityname)
        {

            // Pages the users whose id appears as skillId in this caller's Favorites rows, newest
            // account first.
            string strSql   = "select a.* from Usertbl a  where a.id in (select skillId from Favorites where userid=@0)  order by createtime desc";
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, userid,lng,lat,cityname);

        }
        public int GetPlatformUserVipCount()
        {
            // Counts type 2 users whose isVIPUser flag is set.
            var strSql = "SELECT COUNT(1) FROM [Usertbl] WHERE type=2 AND isVIPUser=1 ";

            return ExecuteScalar<int>(strSql);
        }
        /// <summary>
        /// 分页工人
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Usertbl> GetWorkerList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Same filters as GetDriverList, except that the name search covers only name and tel.
            var strSql = " WHERE 1=1 ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "province":
                            if (condition.Value != "-1")
                            {
                                strSql += $" AND areaName like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "city":
                            if (condition.Value != "-1")
                            {
                                strSql += $" AND areaName like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "village":
                            if (condition.Value != "-1")
                            {
                                strSql += $" AND areaName like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "status":
                            string status = condition.Value;
                            strSql += $" AND status=@{num}";
                            num++;
                            list.Add(status);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            strSql += $" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{num})";
                            num++;
                            list.Add(userLeavelId);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }
        /// <summary>
        /// 场地保证金交纳情况验证
        /// </summary>
        /// <param name="serviceTradeNo">商户订单号</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public bool ValidaePostSettleFeeInfo(string userId, string serviceTradeNo)
        {
            // GetByWhereBondStatus returns true when this user's row does not already hold the
            // trade number in SettledTradeNo.
            bool flag = GetByWhereBondStatus("SettledTradeNo", serviceTradeNo, userId.ToGuid());
            // True when no BargainLog row exists for this user and number, or when the number is
            // not yet stored on the user. It is false only when a log row exists and the number is
            // already recorded as well.
            return ((ExecuteScalar<int>("SELECT COUNT(1) FROM [BargainLog] WHERE userid =@0 AND bargainNo =@1", userId, serviceTradeNo)) == 0 || flag) ? true : false;
        }
        /// <summary>
        /// 更新场地保证金交纳情况
        /// </summary>
        /// <param name="SettledStatus">保证金交纳情况(1未交2部分交纳3全额交纳)</param>
        /// <param name="SettledStatusMsg">保证金交纳情况信息</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public bool SetSettledFeeStatus(int SettledStatus, string SettledStatusMsg, string SettledTradeNo, int SettledPayType, string userId)
        {
            // Both the trade number and the user id are required. If either is missing, false is
            // returned and nothing is written.
            if (!string.IsNullOrEmpty(SettledTradeNo) && !string.IsNullOrEmpty(userId))
            {
                // Writes only if the user does not already carry this SettledTradeNo. A first call
                // with number X stores X and returns true. A repeat call with X finds the match
                // and returns false, leaving the row as it was.
                if (GetByWhereBondStatus("SettledTradeNo", SettledTradeNo, userId.ToGuid()))
                {
                    // True when the UPDATE changed a row. An unknown user id gives false.
                    return (DbHelper.CurrentDb.Execute("update [Usertbl] set SettledStatus=@0,SettledStatusMsg=@1,SettledTradeNo=@2,SettledPayType=@3,updateTime= GETDATE() where id=@4", SettledStatus, SettledStatusMsg, SettledTradeNo, SettledPayType, userId)) > 0 ? true : false;
                }
            }
            return false;
        }
        /// <summary>
        /// 工人列表不分页
        /// </summary>
        /// <returns></returns>
        public List<Usertbl> GetAllWorkerList(Dictionary<string, string> conditions, string orderby)
        {
            // Unpaged worker list. Its condition handling matches GetAllDriverList, but without
            // the type and parentId restrictions.
            var strSql = " WHERE 1=1 ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%') OR (carNo like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "city":
                            strSql += $" AND city like '%'+@{num}+'%'";
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "validateStatus":
                            string validateStatus = condition.Value;
                            strSql += $" AND validateStatus=@{num}";
                            num++;
                            list.Add(validateStatus);
                            break;
                        case "isValidate":
                            string isValidate = condition.Value;
                            strSql += $" AND isValidate=@{num}";
                            num++;
                            list.Add(isValidate);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return Query<Usertbl>(strSql, list.ToArray()).ToList();
        }
        /// <summary>
        /// 分页工人
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Usertbl> GetWorkerListByInvite(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The base filter drops users whose baseInfoStatus is 1 and anyone with an active
            // (status 1) WorkerCollerUserRecord. GetWorkerListByCollar keeps exactly those record
            // holders instead.
            var strSql = " WHERE 1=1  and baseInfoStatus!=1  and id not in (select userId from WorkerCollerUserRecord where status=1) ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%') OR (carNo like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "city":
                            strSql += $" AND city like '%'+@{num}+'%'";
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        // upstar and upend bound updateTime, where star and end bound createTime.
                        case "upstar":
                            string upstar = condition.Value;
                            strSql += $" AND updateTime>=@{num}";
                            num++;
                            list.Add(upstar);
                            break;
                        case "status":
                            string status = condition.Value;
                            strSql += $" AND status=@{num}";
                            num++;
                            list.Add(status);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "upend":
                            string upend = condition.Value;
                            strSql += $" AND updateTime<=@{num}";
                            num++;
                            list.Add(upend);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            strSql += $" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{num})";
                            num++;
                            list.Add(userLeavelId);
                            break;
                        // Each invite filter runs its own IN subquery on WorkerInviteRecord.
                        // Combining a status with dates can therefore be satisfied by different
                        // invite rows of the same user.
                        case "invitestatus":
                            string inviteStatus = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where status=@{num})";
                            num++;
                            list.Add(inviteStatus);
                            break;
                        case "errortype":
                            string errortype = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where status=@{num})";
                            num++;
                            list.Add(errortype);
                            break;
                        case "invitestar":
                            string invitestar = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where createTime>=@{num})";
                            num++;
                            list.Add(invitestar);
                            break;
                        case "inviteend":
                            string inviteend = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where createTime<=@{num})";
                            num++;
                            list.Add(inviteend);
                            break;
                        case "inviteuser":
                            string inviteuser = condition.Value;
                            // Keeps users invited by the given inviter. The column in
                            // WorkerInviteRecord is named invateUser.
                            strSql += $" and id in (select userId from WorkerInviteRecord where invateUser=@{num})";
                            num++;
                            list.Add(inviteuser);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }
        /// <summary>
        /// 分页工人
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Usertbl> GetWorkerListByCollar(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Same clauses as GetWorkerListByInvite, except that the base set is the users who do
            // have an active WorkerCollerUserRecord.
            var strSql = " WHERE 1=1  and baseInfoStatus!=1  and id in (select userId from WorkerCollerUserRecord where status=1) ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%') OR (carNo like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "city":
                            strSql += $" AND city like '%'+@{num}+'%'";
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "upstar":
                            string upstar = condition.Value;
                            strSql += $" AND updateTime>=@{num}";
                            num++;
                            list.Add(upstar);
                            break;
                        case "status":
                            string status = condition.Value;
                            strSql += $" AND status=@{num}";
                            num++;
                            list.Add(status);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "upend":
                            string upend = condition.Value;
                            strSql += $" AND updateTime<=@{num}";
                            num++;
                            list.Add(upend);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            strSql += $" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{num})";
                            num++;
                            list.Add(userLeavelId);
                            break;
                        case "invitestatus":
                            string inviteStatus = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where status=@{num})";
                            num++;
                            list.Add(inviteStatus);
                            break;
                        case "errortype":
                            string errortype = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where status=@{num})";
                            num++;
                            list.Add(errortype);
                            break;
                        case "invitestar":
                            string invitestar = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where createTime>=@{num})";
                            num++;
                            list.Add(invitestar);
                            break;
                        case "inviteend":
                            string inviteend = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where createTime<=@{num})";
                            num++;
                            list.Add(inviteend);
                            break;
                        case "inviteuser":
                            string inviteuser = condition.Value;
                            // Here inviteuser matches WorkerCollerUserRecord rows with status 0
                            // and the given collerUser, instead of the invite table.
                            strSql += $" and id in (select userId from WorkerCollerUserRecord where status=0 and collerUser=@{num})";
                            num++;
                            list.Add(inviteuser);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }

        /// <summary>
        /// 分页工人
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Usertbl> GetWorkerListBySignIn(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Same base set as GetWorkerListByCollar. The only difference is the inviteuser
            // clause.
            var strSql = " WHERE 1=1 and baseInfoStatus!=1  and id in (select userId from WorkerCollerUserRecord where status=1) ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            strSql += $" AND ((name like '%'+@{num}+'%' or tel like '%'+@{num}+'%') OR (carNo like '%'+@{num}+'%'))";
                            num++;
                            list.Add(condition.Value.Trim());
                            break;
                        case "city":
                            strSql += $" AND city like '%'+@{num}+'%'";
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "upstar":
                            string upstar = condition.Value;
                            strSql += $" AND updateTime>=@{num}";
                            num++;
                            list.Add(upstar);
                            break;
                        case "status":
                            string status = condition.Value;
                            strSql += $" AND status=@{num}";
                            num++;
                            list.Add(status);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "upend":
                            string upend = condition.Value;
                            strSql += $" AND updateTime<=@{num}";
                            num++;
                            list.Add(upend);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            strSql += $" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{num})";
                            num++;
                            list.Add(userLeavelId);
                            break;
                        case "invitestatus":
                            string inviteStatus = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where status=@{num})";
                            num++;
                            list.Add(inviteStatus);
                            break;
                        case "errortype":
                            string errortype = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where status=@{num})";
                            num++;
                            list.Add(errortype);
                            break;
                        case "invitestar":
                            string invitestar = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where createTime>=@{num})";
                            num++;
                            list.Add(invitestar);
                            break;
                        case "inviteend":
                            string inviteend = condition.Value;
                            strSql += $" and id in (select userId from WorkerInviteRecord where createTime<=@{num})";
                            num++;
                            list.Add(inviteend);
                            break;
                        case "inviteuser":
                            string inviteuser = condition.Value;
                            // Here inviteuser also requires the invite record's status to be 1.
                            strSql += $" and id in (select userId from WorkerInviteRecord where status=1 and invateUser=@{num})";
                            num++;
                            list.Add(inviteuser);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool Delete(string ids)
        {
            try
            {
                // Empty segments from ",," or a trailing comma are dropped. Each id goes through
                // Remove, which swallows its own failures, so this returns true even when some
                // deletes fail. Only a null ids string reaches the catch and returns false.
                var strs = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var s in strs)
                {
                    Remove(s);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public Page<UserPartner> GetMyHtPartnerList(string userId, int page, int pageSize, string name, string tel, int usertype)
        {
            // Filters UserPartner rows by firstParent. usertype 1 adds ordercount>0, usertype 2
            // adds isvip=1, and any other value adds neither.
            string strSql   = " where firstParent=@0  ";
            if (usertype==1)
            {
                strSql += " and ordercount>0 ";
            }
            else if (usertype==2)
            {
                strSql += " and isvip=1";
            }

            if (!string.IsNullOrEmpty(name))
            {
                strSql += " and name=@1";
            }
            if (!string.IsNullOrEmpty(tel))
            {
                strSql += " and tel=@2";
            }
            strSql += " order by createTime desc";
            // userId, name and tel are always passed, so @1 and @2 keep their positions even when
            // the clauses that use them are absent.
            return DbHelper.CurrentDb.Page<UserPartner>(page, pageSize, strSql, userId,name,tel);
        }
        /// <summary>
        /// 更新支付宝提现账号
        /// </summary>
        /// <param name="tel"></param>
        public void ChangeAlipay(string tel, string bankno,int type,string bankname)
        {
            // Looks the user up by phone, overwrites bankNo and bankName, and saves the whole row.
            // A phone with no user makes the first property write throw.
            var user = GetByTel(tel);
            user.bankNo = bankno;
            user.bankName = bankname;
            Save(user);
        }
        /// <summary>
        /// Row shape for GetUserMapList. The property names match the dateStr and dateAmount column
        /// aliases in its SQL.
        /// </summary>
        public class PartnerSingleMapOutput
        {
            public string dateStr { get; set; }
            public decimal dateAmount { get; set; }

        }
       public List<PartnerSingleMapOutput> GetUserMapList(int amountType,int datetype)
        {
            // The default statement buckets PartnerOrder sumBonus by month: CONVERT style 111
            // gives yyyy/mm/dd, and varchar(7) keeps only yyyy/mm.
            string strSql = "select CONVERT(varchar(7),createTime,111) AS dateStr,sum(sumBonus) dateAmount   from PartnerOrder where 1=1  ";

            if (datetype==1)
            {
                // datetype 1 switches to daily buckets. Style 23 gives yyyy-mm-dd, ten characters,
                // which fits in varchar(11).
                strSql = "select CONVERT(varchar(11),createTime,23) AS dateStr,sum(sumBonus) dateAmount   from PartnerOrder where 1=1  ";
            }else if (datetype == 3)
            {
                // datetype 3 keeps only the four-character year.
                strSql = "select CONVERT(varchar(4),createTime,111) AS dateStr,sum(sumBonus) dateAmount   from PartnerOrder where 1=1  ";
            }
            // amountType 1 or 4 restricts ordertypes to that value. Any other amountType sums
            // every order type.
            if (amountType == 1)
            {
                strSql += " and ordertypes=1 ";
            }
            else if (amountType == 4)
            {
                strSql += "  and ordertypes=4";
            }
            // The GROUP BY must repeat the exact CONVERT expression from the select list, so there
            // is one branch per datetype.
            if (datetype==1)
            {
                strSql += " group by CONVERT(varchar(11),createTime,23)";
            }
            else if (datetype == 2)
            {
                strSql += " group by CONVERT(varchar(7),createTime,111)";
            }
            else if (datetype == 3)
            {
                strSql += " group by CONVERT(varchar(4),createTime,111)";
            }
            // dateStr is sorted as text, latest period first. This works because every format is
            // year-first and zero-padded.
            strSql += " order by dateStr desc";
            return Query<PartnerSingleMapOutput>(strSql).ToList();
        }
        public Page<Usertbl> GetMyPartnerList(string userId, int page, int pageSize)
        {
            // Direct children only: users whose firstParent is userId, newest first.
            string strSql = " where firstParent=@0  order by createTime desc";
            return DbHelper.CurrentDb.Page<Usertbl>(page, pageSize, strSql, userId);
        }
        public List<Usertbl> GetHisChildList(string userId)
        {
            // Same filter as GetMyPartnerList, but returns every child without paging.
            string strSql = " where firstParent=@0  order by createTime desc";
            return Query<Usertbl>(strSql, userId).ToList();
        }

        public List<Usertbl> GetSkillUserList()
        {
            // The ten verified users (baseinfostatus 1) with the highest totalamount.
            string strSql = "select top 10 * from Usertbl where baseinfostatus=1  order by totalamount desc";
            return Query<Usertbl>(strSql).ToList();
        }
        public Page<Usertbl> GetWorkerList2(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // A full SELECT with alias w rather than a WHERE fragment. The conditions loop appends
            // to it in the same way as the other lists.
            var strSql = "select * from Usertbl w WHERE 1=1 ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "baseinfostatus":
                            strSql += $" and baseinfostatus=@baseinfostatus";
                            num++;
                            list.Add(new bo<string>( condition.Value));
                            break;

                        case "name":                          
                                // Unlike the other lists, no '%' is added here. The trimmed value
                                // is used as the LIKE pattern for name, tel and idcard, so callers
                                // supply their own wildcards.
                                strSql += $" AND ((name like @{num} or tel like @{num} or idcard  like @{num}))";
                                num++;
                                list.Add(condition.Value.Trim());                           

                            break;
                        case "province":
                            if (condition.Value != "-1")
                            {

                            }

                            break;
                        case "city":
                            if (condition.Value != "-1")
                            {
                                // In this method city narrows areaName, while village narrows
                                // workerSource.
                                strSql += $" AND areaName like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "recentday":
                     
                            break;
                        case "village":
                            if (condition.Value != "-1")
                            {
                                strSql += $" AND workerSource like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "complete":
                            string complete = condition.Value;
                            // complete and complete2 give exclusive upper and lower bounds on
                            // completeRate. For example, complete "0.8" with complete2 "0.2" keeps
                            // rates strictly between them.
                            strSql += $" AND completeRate<@{num}";
                            num++;
                            list.Add(complete);
                            break;
                        case "complete2":
                            string complete2 = condition.Value;
                            strSql += $" AND completeRate>@{num}";
                            num++;
                            list.Add(complete2);
                            break;
                        case "status":
                            string status = condition.Value;
                            // The status key filters isForever here, not the status column.
                            strSql += $" AND isForever=@{num}";
                            num++;
                            list.Add(status);
                            break;
                        case "skillstatus":
                            string skillstatus = condition.Value;
                            num++;
                            list.Add(skillstatus);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            num++;
                            list.Add(userLeavelId);
                            break;
                        case "cbvip":                         
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "worktype":
                         
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;

            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }
        public Page<Usertbl> GetJoberList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The fixed filters require a non-null channel and a salt different from the literal
            // shown.
            var strSql = "select * from Usertbl w WHERE channel is not null and salt!='daoru' ";
            var list = new List<object>();
            //搜索条件
            if (conditions.Count > 0)
            {
                var num = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "baseinfostatus":
                            strSql += $" and baseinfostatus=@baseinfostatus";
                            num++;
                            list.Add(new bo<string>(condition.Value));
                            break;

                        case "name":
                            strSql += $" AND ((name like @{num} or tel like @{num} or idcard  like @{num}))";
                            num++;
                            list.Add(condition.Value.Trim());

                            break;
                        case "province":
                            if (condition.Value != "-1")
                            {

                            }

                            break;
                        case "city":
                            if (condition.Value != "-1")
                            {
                                // In this method both city and village narrow workerSource.
                                strSql += $" AND workerSource like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "recentday":

                            break;
                        case "village":
                            if (condition.Value != "-1")
                            {
                                strSql += $" AND workerSource like '%'+@{num}+'%'";
                                num++;
                                list.Add(condition.Value);
                            }

                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += $" AND createTime>=@{num}";
                            num++;
                            list.Add(star);
                            break;
                        case "complete":
                            string complete = condition.Value;
                            strSql += $" AND completeRate<@{num}";
                            num++;
                            list.Add(complete);
                            break;
                        case "complete2":
                            string complete2 = condition.Value;
                            strSql += $" AND completeRate>@{num}";
                            num++;
                            list.Add(complete2);
                            break;
                        case "status":
                            string status = condition.Value;
                            strSql += $" AND isForever=@{num}";
                            num++;
                            list.Add(status);
                            break;
                        case "skillstatus":
                            string skillstatus = condition.Value;
                            num++;
                            list.Add(skillstatus);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += $" AND createTime<=@{num}";
                            num++;
                            list.Add(end);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            num++;
                            list.Add(userLeavelId);
                            break;
                        case "cbvip":
                            num++;
                            list.Add(condition.Value);
                            break;
                        case "worktype":

                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                strSql += $" AND {condition.Key}=@{num} "; num++;
                                list.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;

            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, list.ToArray());
        }

        public List<Usertbl> GetAllChildList()
        {
            // Up to ten randomly ordered users (ORDER BY newid()) that have a firstParent set.
            string strSql = "select top 10 * from Usertbl where firstParent is not null and firstParent!= '00000000-0000-0000-0000-000000000000'  order by newid()";
            return Query<Usertbl>(strSql).ToList();
        }

        public Page<Usertbl> GetJobList(int page, int pageSize,int tasktype,string areaname,string workertypename,int sortType = 0, decimal lng = 0m, decimal lat = 0m)
        {
            var str = areaname;

            var strSql = "";
            // Both the default and sortType 1 order newest first. sortType 2 orders by
            // dbo.GetDistance from the caller's point, and each branch rewrites the placeholder
            // numbers to fit the argument list it passes.
            string ordersql = " order by createTime desc";
            if (sortType == 1)
            {
                ordersql = " order by createTime desc";
            }

            else if (sortType == 2)
            {
                // @2 and @3 fit the branch that has a worker type, whose arguments are areaname,
                // workertypename, lng, lat.
                ordersql = " order by dbo.GetDistance(@2,@3,lng,lat) asc";
            }

            // The literal area 全国 skips the workerSource filter. The arguments then shrink to
            // workertypename, lng, lat, so the distance must use @1 and @2.
            if (areaname == "全国"  )
            {
                if (sortType == 2)
                {
                    ordersql = " order by dbo.GetDistance(@1,@2,lng,lat) asc";
                }
                strSql = " where skillStr is not null  and baseinfostatus=1 and  skillStr like '%'+@0+'%'  " + ordersql;
                return DbHelper.CurrentDb.Page<Usertbl>(page, pageSize, strSql, workertypename, lng, lat);
            }
            else
            {
                if (!string.IsNullOrEmpty(workertypename))
                {
                    strSql = " where skillStr is not null and  workerSource like '%'+@0+'%' and baseinfostatus=1 and  skillStr like '%'+@1+'%'  " + ordersql;
                    return DbHelper.CurrentDb.Page<Usertbl>(page, pageSize, strSql, areaname, workertypename, lng, lat);
                }
                else
                {
                    // Without a worker type the arguments are areaname, lng, lat, so the distance
                    // again needs @1 and @2.
                    if (sortType == 2)
                    {
                        ordersql = " order by dbo.GetDistance(@1,@2,lng,lat) asc";
                    }
                  strSql = " where skillStr is not null and  workerSource like '%'+@0+'%' and baseinfostatus=1   " + ordersql;
                    return DbHelper.CurrentDb.Page<Usertbl>(page, pageSize, strSql, areaname, lng, lat);
                }                    
            }
        }
    

        public List<Usertbl> GetApplyJobList( string orderno)
        {
            var strSql = "select top 20 * from Usertbl ";
            var ordersql= "   order by createTime desc";
            // Up to twenty users who applied, as employApply.workerId, to the given order, newest
            // account first.
            strSql = " select top 20 * from Usertbl where  id in(select workerId from employApply  where orderno=@0  )  "  + ordersql;
            return Query<Usertbl>(strSql,orderno).ToList();
        }
        public Page<Usertbl> GetWorkerListByWorkerType(string workerSkill, decimal lng, decimal lat, int pageIndex, int pageSize, int sorttype,string orderno,string cityname,string ordersql,string groupname,int ordertype)
        {
            var strSql = " ";
            // The placeholders are fixed by the final argument list: @0 workerSkill, @1 groupname,
            // @2 cityname, @3 ordersql.
            if (!string.IsNullOrEmpty(workerSkill))
            {
                strSql = " SELECT * from Usertbl a  where  a.status=1 and a.baseinfostatus=1  and a.workerSource is not null ";
                // A skill term matches a worker type whose dictionary name contains it or is
                // contained in it. It also matches by contains against the user's name or
                // contactname.
                strSql = strSql + " and (a.workertype in (select code from WorkerTypeDictionary where charindex(name,@0)>0 or charindex(@0,name)>0) or a.name like '%'+@0+'%' or a.contactname like '%'+@0+'%')";
            }
            else
            {
                strSql = " SELECT * from Usertbl a  where  a.status=1 and a.baseinfostatus=1 ";
            }
            // A group name other than the literal 找人才 replaces the whole statement built so far,
            // dropping the skill filter. workerSource is filtered by the group name instead.
            if (!string.IsNullOrEmpty(groupname)&&groupname!="找人才")
            {
                strSql= "  SELECT * from Usertbl a  where  a.status=1 and a.baseinfostatus=1 ";
                strSql = strSql + " and a.workerSource like '%'+@1+'%'";
            }
            if (!string.IsNullOrEmpty(cityname))
            {
                // A user passes if city equals the value, or areaname contains it, or their worker
                // type has sendtype 1 whatever their location.
                strSql =strSql+ " and (a.city=@2 or a.areaname like '%'+@2+'%'  or a.workertype in(select c.code from WorkerTypeDictionary  c where c.sendtype=1))";
            }
            if (!string.IsNullOrEmpty(ordersql))
            {
                // ordersql is a comma-separated id list. CHARINDEX finds ','+userid+',' inside
                // ','+ordersql, and higher positions sort first. For ordersql "a,b," the searched
                // text is ",a,b,": a is found at 1 and b at 3, so b comes first, then a, then
                // everyone else at 0.
                strSql = strSql+" order by CHARINDEX(','+CONVERT(VARCHAR(100),userid)+',',','+@3)  desc , ";
            }
            else
            {
                strSql = strSql + " order by ";
            }
            // sortType 1 ranks by fiveStarNum. Every other value ranks by distance from lng/lat,
            // and those decimals are written into the SQL text rather than bound.
            switch (sorttype)
            {
                case 1:
                    strSql =strSql+" a.fiveStarNum desc";
                    break;
                case 2:
                    strSql =strSql+ $"   dbo.GetDistance({lng},{lat}, a.lng , a.lat) asc";
                    break;
                case 3:
                    strSql =strSql+ $"   dbo.GetDistance({lng},{lat}, a.lng , a.lat) asc";
                    break;
                default:
                    strSql = strSql + $"   dbo.GetDistance({lng},{lat}, a.lng , a.lat) asc";
                    break;
            }
            // The final SQL text is written to the debug log on every call.
            Log.Debug("sql", strSql, "sql");
            return DbHelper.CurrentDb.Page<Usertbl>(pageIndex, pageSize, strSql, workerSkill, groupname, cityname, ordersql);
               
        }
        public List<Usertbl> GetRalatedWorkerList(string code)
        {
            // The inner TOP 30 has no ORDER BY, so the database decides which 30 check records
            // feed the outer query. The outer query keeps the verified users among them and orders
            // them by heartworktime.
            var strSql = "select top 30 * from Usertbl where baseinfostatus=1 and id in(select top 30 userid from userworkerjobcheck where workercode = @0)  order by heartworktime desc";
           
            return Query<Usertbl>(strSql,code).ToList();
        }
        public string GetImgId(string content)
        {
            // A null path from FormatContent short-circuits to "". Otherwise the picture found by
            // that path supplies its id, and a missing picture also yields "".
            var path = FormatContent(content);
            var result = path == null ? "" :new PictureService().GetPictureByPath(path)?.id.ToString();
            return result == null ? "" : result;
        }
        private string FormatContent(string content)
        {
            // /upload/201910/7c38069171474d29a08e32008d35bc3d.png?width=750&height=1334
            try
            {
                // Keeps the text from "/upload" up to the last '?', or to the end. For example
                // "prefix/upload/a.png?width=750" becomes "/upload/a.png".
                var indexBegin = content.IndexOf("/upload");
                var indexEnd = content.LastIndexOf("?");
                // Without a query string, the substring runs to the end of the content.
                if (indexEnd < 0) indexEnd = content.Length;
                // If "/upload" is absent, IndexOf returns -1; if the '?' lies before it, the
                // length is negative. Either way Substring throws. The catch turns that, and a
                // null content, into a null result.
                return content.Substring(indexBegin, indexEnd - indexBegin);
            }
            catch { }
            return null;
        }
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Usertbl GetById(string id)
        {
            // Returns null when no row has this id.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE id=@0", id);
        }
        public Usertbl GetById2(Guid id)
        {
            // The same lookup by Guid with the NOLOCK table hint, so the read does not wait on row
            // locks and may see uncommitted changes.
            return FirstOrDefault("SELECT * FROM [Usertbl]  with(nolock) WHERE id=@0", id);
        }
        public Usertbl GetNextId(string id)
        {
            // Picks one random user other than the given one that has a positive lng and a
            // positive ordercount. Returns null if none qualify.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE id!=@0 and lng>0 and ordercount>0   order by newid()", id);
        }
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Usertbl GetBySourceId(string id)
        {
            // Matches the stored sourceid text exactly. RegisterForSubway writes that column as
            // channel + "_" + channelId.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE sourceid=@0", id);
        }
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Usertbl GetByIdCard(string id)
        {
            // Only verified users (baseinfostatus 1) are found by id card number.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE idcard=@0 and baseinfostatus=1", id);
        }
        public Usertbl GetByCompanyNo(string id)
        {
            // Company number lookup, also limited to verified users.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE companyno=@0 and baseinfostatus=1", id);
        }
        /// <summary>
        /// 根据id查询
        /// </summary>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public List<Usertbl> GetByIds(List<Guid> userIds)
        {
            // Returning early avoids producing an empty IN () list, which SQL Server rejects.
            if (userIds == null || userIds.Count == 0)
            {
                return new List<Usertbl>();
            }
            //数组转化为‘a’,'b','c'
            string converStr = "'" + string.Join("','", userIds) + "'";

            // Each Guid is quoted inline, so two ids give id in('…','…'). Guid text contains only
            // hex digits and hyphens.
            string sql = "SELECT * FROM [Usertbl] WHERE id in(" + converStr + ")";
            return Query<Usertbl>(sql).ToList();
        }
        /// <summary>
        /// 获取用户分享列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Usertbl> GetByShareId(string userId)
        {
            // Returns at most 1000 users whose shareid equals the given user id.
            string sql = "SELECT top 1000 * FROM [Usertbl] WHERE shareid=@0";
            return Query<Usertbl>(sql, userId).ToList();
        }
        /// <summary>
        /// 获取用户，查询分享关系
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="shareid"></param>
        /// <returns></returns>
        public Usertbl GetByUidAndShareId(string userid, string shareid)
        {
            // Returns the user only when its shareid equals the given value, which confirms the
            // sharing link. Otherwise returns null.
            return FirstOrDefault("SELECT top 10 * FROM [Usertbl] WHERE id=@0 and shareid=@1", userid, shareid);
        }
        /// <summary>
        /// 设置在线时间
        /// </summary>
        /// <param name="userId"></param>
        public void SetHearttime(string userId, decimal lng, decimal lat)
        {
            // Stamps HeartWorkTime with the database clock and stores the position in the same
            // statement.
            DbHelper.CurrentDb.Execute("update [Usertbl] set HeartWorkTime=getdate(),lng=@0,lat=@1 where id=@2", lng, lat, userId);
        }
        public void ChangePayPwd(string tel, string pwd)
        {
            // Reuses the user's existing salt, so the stored payPwd is CreatePwd(pwd, salt). An
            // empty pwd stores "".
            var user = GetByTel(tel);
            user.payPwd = CreatePwd(pwd, user.salt);
            Save(user);
        }
        /// <summary>
        /// 根据昵称获取用户-模拟联想-本产品特别用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Usertbl> GetByLikeName(string id)
        {
            // Contains-match on name, at most ten rows, in no guaranteed order.
            string sql = "SELECT top 10 * FROM [Usertbl] WHERE name  like '%' +@0 + '%' ";
            return Query<Usertbl>(sql, id).ToList();
        }
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Usertbl> GetByCity(string id)
        {
            // Exact city match, at most ten rows.
            string sql = "SELECT top 10 * FROM [Usertbl] WHERE city=@0";
            return Query<Usertbl>(sql, id).ToList();
        }
        public int clearSkills(string id)
        {
            // Empties usedskills and returns the affected row count, which is 0 for an unknown id.
            string sql = "update Usertbl set usedskills='' where id=@0";
            return DbHelper.CurrentDb.Execute(sql, id);
        }
        /// <summary>
        /// 根据名字查询用户
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Usertbl GetByUser(string name)
        {
            // Several users may share a name. Only the first of up to 100 matches is returned.
            return FirstOrDefault("SELECT top 100 * FROM [Usertbl] WHERE name=@0", name);
        }


        public Usertbl GetByUserAndType(string name, int type)
        {
            // Same as GetByUser, with the numeric type added to the match.
            return FirstOrDefault("SELECT top 100 * FROM [Usertbl] WHERE name=@0 and type=@1", name, type);
        }
        /// <summary>
        /// 根据手机号查询用户
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public Usertbl GetByTel(string tel)
        {
            // The phone lookup that most login and registration paths rely on. Returns null when
            // the phone is not registered.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE tel=@0 ", tel);
        }

        /// <summary>
        /// App登录
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public LoginToken LoginFromApp(string tel)
        {
            var userModel = GetByTel(tel);

            var userModelOld = new UsertblService().GetByTel(tel);
            // An unknown phone is registered on the spot with no password, then read back so that
            // the inserted row and its id are used below.
            if (userModel == null)
            {
                if (userModelOld != null)
                    Register(tel, null, null); // 这里是id，即注册，所以没有密码
                else
                    Register(tel, null, null);// 这里是id，即注册，所以没有密码

                userModel = GetByTel(tel);
            }
            // Locked accounts are refused before any token is issued.
            if (userModel.isLock)
            {
                throw new Exception("您的账号已被禁用！");
            }

            // The caller receives an APP-platform token. The ANDROID token created inside Register
            // is not passed on.
            var loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.APP);

            return loginToken;
        }
        /// <summary>
        /// 查询用户
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool GetByWhere(string field, string content,Guid id)
        {
            // field is pasted in as a column name. True means no other user (a different id) holds
            // content in that column, which is how VaildatWorkerInfo checks that an id card is
            // unique.
            var sql = string.Format("SELECT * FROM [Usertbl] WHERE {0} =@0  and id !=@1", field);
            return FirstOrDefault(sql, content, id) == null ? true : false;
        }
        /// <summary>
        /// 查询用户
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            // True means this user's own row does not hold content in that column, so callers read
            // true as "not yet recorded".
            var sql = string.Format("SELECT * FROM [Usertbl] WHERE {0} =@0  and id =@1", field);
            return FirstOrDefault(sql, content, id) == null ? true : false;
        }
        /// <summary>
        /// 查询用户
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<Usertbl> GetUserListByCity(string city)
        {
            var list = new List<Usertbl>();
            // Empty input gives an empty list.
            if (string.IsNullOrEmpty(city)) return list;
            var citys = city.Split(',').Count();
            for (int m = 0; m < citys; m++)
            {
                // Any piece containing 全国 returns all users at once, dropping whatever earlier
                // pieces had gathered.
                if (city.Split(',')[m].Contains("全国") )
                {
                    var strRow = string.Empty;
                    List<Usertbl> models = new List<Usertbl>();
                    strRow = "SELECT M.* FROM  [Usertbl] AS M ";
                    models = Query<Usertbl>(strRow).ToList();

                    return models;
                }

                // Pieces are contains-matched one at a time and the results concatenated. For
                // example "A,,B" runs two queries and skips the empty middle piece. A user
                // matching both pieces, or having several points, appears more than once.
                if (!string.IsNullOrEmpty(city.Split(',')[m] ))
                {
                    // The WHERE on U.city removes users that have no point, so the RIGHT JOIN acts
                    // like an inner join.
                    var str = "SELECT M.*,U.city FROM [UserPoint] AS U RIGHT JOIN [Usertbl] AS M ON U.userId =M.id WHERE U.city LIKE '%' +@0 + '%'  ";
                    var ras = Query<Usertbl>(str, city.Split(',')[m]).ToList();
                    list.AddRange(ras);

                }
            }


            return list;
        }
        /// <summary>
        /// 设置推送ID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="mobileId"></param>
        /// <returns></returns>
        public void SetMobileId(string userId, string mobileId)
        {
            try
            {
                // A push id ends up with at most this one user. Other users holding it lose their
                // LoginToken rows, matched by uuid against their ids, and have their mobileId
                // cleared before it is assigned here.
                if (mobileId != null && mobileId != "")
                {
                    var ids = Query<Guid>("select id from Usertbl where mobileId=@0 and id!=@1", mobileId, userId).ToList();
                    if (ids.Any())
                    {
                        var converStr = "'" + string.Join("','", ids) + "'";
                        string sql = "delete from LoginToken where  uuid in (" + converStr + ") ";
                        DbHelper.CurrentDb.Execute(sql, mobileId, userId);
                    }
                    DbHelper.CurrentDb.Execute("update [Usertbl] set mobileId='',heartworktime=getdate() where mobileId=@0 and id!=@1", mobileId, userId);

                }
                // Also runs when mobileId is null or empty, which clears this user's value and
                // refreshes heartworktime.
                DbHelper.CurrentDb.Execute("update [Usertbl] set mobileId=@0,heartworktime=getdate() where id=@1", mobileId, userId);

            }
            catch (Exception ex)
            {
                // Errors are rethrown with a fixed message plus the stack trace text. The original
                // exception is not attached as an inner exception.
                throw new Exception("更新失败" + ex.StackTrace);
            }

        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public Page<Usertbl> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            // The defaults select all rows by id descending. Both fragments are pasted into the
            // SQL text.
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            // Calls the base class's three-argument Page. This method takes pageSize before page,
            // while Page takes page first.
            var m = this.Page(page, pageSize, string.Format("select * from Usertbl where {0} order by {1}", _strWhere, _orderby));
            // Copies TotalItems into the out parameter for callers that want the total separately.
            totalCount = m.TotalItems;
            return m;
        }
        /// <summary>
        /// 根据工人和投递人的GPS计算两个的距离
        /// </summary>
        /// <param name="lng"></param>
        /// <param name="lat"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetSpecialDistance(decimal lng, decimal lat, string userid)
        {
            // Distance from the given point to the user's workerpoint row, computed by
            // dbo.GetDistance in the database.
            var strSql = "select dbo.GetDistance(@0,@1,lng,lat) from workerpoint where userid=@2";

            return ExecuteScalar<decimal>(strSql, lng, lat, userid);
        }
        /// <summary>
        /// 获取用户图表
        /// </summary>
        /// <returns></returns>
        public int GetUserDynamicYearCount()
        {
            // Users active in the last 365 days, judged by heartworktime.
            var strSql = "select count(1) from Usertbl where heartworktime>=DATEADD(Day,-365,GETDATE())";
            return ExecuteScalar<int>(strSql);
        }
        public int GetUserDynamicMonthCount()
        {
            // Users active in the last 30 days, judged by heartworktime.
            var strSql = "select count(1) from Usertbl where heartworktime>=DATEADD(Day,-30,GETDATE())";
            return ExecuteScalar<int>(strSql);
        }
        public int GetUserWeekCount()
        {
            // Users registered in the last 7 days, judged by createtime rather than activity.
            var strSql = "select count(1) from Usertbl where createtime>=DATEADD(Day,-7,GETDATE())";
            return ExecuteScalar<int>(strSql);
        }
        /// <summary>
        /// 获取用户图表
        /// </summary>
        /// <returns></returns>
        public int GetUserCountByDays(int days,string con)
        {
            // con must start with WHERE, because the day filter is appended with "and". DATEDIFF
            // counts midnight boundaries, so days 0 means registered today and days 1 means today
            // or yesterday.
            var strSql = "select count(1) from Usertbl "+ con + " and DATEDIFF(DAY,createTime,GETDATE())<="+ days;

            return ExecuteScalar<int>(strSql);
        }
        /// <summary>
        /// 获取用户图表
        /// </summary>
        /// <returns></returns>
        public int GetUserCountByDay(int days, string con)
        {
            // Counts registrations exactly that many day boundaries ago; days 1 counts only
            // yesterday's.
            var strSql = "select count(1) from Usertbl " + con + " and DATEDIFF(DAY,createTime,GETDATE())=" + days;
     
            return ExecuteScalar<int>(strSql);
        }
        public decimal GetUserAmountByDay(int days, string con)
        {
            // Sums WorkerVIPSettingCorrelation amounts dated exactly days ago, for the users that
            // con selects. The DATEDIFF applies to that table's createTime.
            var strSql = "select sum(amount) from WorkerVIPSettingCorrelation where userid in( select id from Usertbl "+ con + ") and DATEDIFF(DAY,createTime,GETDATE())=" + days;

            return ExecuteScalar<decimal>(strSql);
        }        
        public int GetUserCountByDate(int days, string con)
        {
            // Counts the users matching con, with no date filter.
            var strSql = "select count(1) from Usertbl " + con+" ";

            return ExecuteScalar<int>(strSql);
        }
        public decimal GetUserAmountByDate(int days, string con)
        {
            // Sums VIP setting amounts for the users matching con, across all dates.
            var strSql = "select sum(amount) from WorkerVIPSettingCorrelation where userid in( select id from Usertbl " + con + ") ";

            return ExecuteScalar<decimal>(strSql);
        }
        public int GetVipCountByDays(int days, string con)
        {
            // Users registered exactly days ago who are flagged isvipuser. con must start with
            // WHERE.
            var strSql = "select count(1) from Usertbl " + con + " and isvipuser=1 and DATEDIFF(DAY,createTime,GETDATE())=" + days;
            return ExecuteScalar<int>(strSql);
        }
        public List<ShortDateCount> GetEveryDayVipCount( string con)
        {
            // Groups by registration day (style 120 cut to ten characters gives yyyy-mm-dd) and
            // counts users matching con who have any VIP setting row, oldest day first.
            var strSql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt   from Usertbl "+con+" and  id in(select userid from WorkerVIPSettingCorrelation)  group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";

            return Query<ShortDateCount>(strSql).ToList();
          
        }
        public List<ShortDateCount> GetEveryDayUserCount(string con)
        {
            // Daily registrations for users matching con. con may be empty here, because only
            // GROUP BY follows it.
            var strSql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt   from Usertbl " + con + "   group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";

            return Query<ShortDateCount>(strSql).ToList();

        }
        public List<ShortDateCount> GetEveryStatusCount(string con)
        {
            // Groups by the raw baseInfoStatus and labels 1, 2 and 3 as certified, failed and
            // under review, with every other value labelled not submitted. Distinct unlisted
            // values such as 0 and NULL produce separate rows with the same label. con may use the
            // alias b.
            var strSql = "select  (case when baseInfoStatus=1 then '已认证' when baseInfoStatus=2 then '未通过' when baseInfoStatus=3 then '审核中' ELSE '未提交认证' end) as curDate,COUNT(1) cnt from usertbl b " + con + " group by baseInfoStatus order by cnt desc";

            return Query<ShortDateCount>(strSql).ToList();

        }
        public List<ShortDateCount> GetEveryDayWorkerCount(string con)
        {
            // Daily counts of verified users (baseinfostatus 1) matching con. con must start with
            // WHERE.
            var strSql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt   from Usertbl " + con + " and baseinfostatus=1  group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";

            return Query<ShortDateCount>(strSql).ToList();

        }
        public int GetUserCount(string condition)
        {
            // condition is appended as is, so it must carry its own WHERE, or be empty to count
            // everyone.
            var strSql = "select count(1) from Usertbl "+ condition;
            return ExecuteScalar<int>(strSql);
        }

        #region 登录、注册

        /// <summary>
        /// 显示手机号码
        /// </summary>
        /// <param name="token">前端传来的token</param>
        /// <returns></returns>
        public string showTel(string token)
        {
            var message = "一键登录失败";
            var getbackmessage = "";
            try
            {
                IClientProfile profile = DefaultProfile.GetProfile(
                "cn-hangzhou", "YOUR_ACCESS_KEY_ID",
                "YOUR_ACCESS_KEY_SECRET");
                DefaultAcsClient clientt = new DefaultAcsClient(profile);
                // A generic RPC request: POST over HTTPS to dypnsapi.aliyuncs.com, action
                // GetMobile, with the client's one-key token passed as the AccessToken query
                // parameter.
                CommonRequest requestap = new CommonRequest();
                requestap.Method = MethodType.POST;
                requestap.Domain = "dypnsapi.aliyuncs.com";
                requestap.Version = "2017-05-25";
                requestap.Action = "GetMobile";
                requestap.Protocol = ProtocolType.HTTPS;
                requestap.AddQueryParameters("AccessToken", token);
                CommonResponse scribe = clientt.GetCommonResponse(requestap);

                // The raw response bytes are decoded with Encoding.Default and parsed into Onekey.
                getbackmessage = Encoding.Default.GetString(scribe.HttpResponse.Content);
                Onekey one = JsonHelper.JSONToObject<Onekey>(getbackmessage);
                // When Code is OK the phone number is returned. Any other Code string is returned
                // in its place, so callers must tell a number from an error code themselves.
                if (one.Code == "OK")
                {
                    GetMobileResultDTO mobileResult = one.GetMobileResultDTO;
                    message = mobileResult.Mobile;
                }
                else
                {

                    message = one.Code;
                }



            }
            catch (Aliyun.Acs.Core.Exceptions.ServerException e)
            {
                // SDK server and client errors are rethrown as plain Exceptions that carry only
                // the message.
                throw new Exception(e.Message);
            }
            catch (Aliyun.Acs.Core.Exceptions.ClientException e)
            {
                throw new Exception(e.Message);
            }

            return message;




        }

        /// <summary>
        /// JSON shape of the GetMobile result object. Only Mobile is read.
        /// </summary>
        public class GetMobileResultDTO
        {
            public string Mobile { set; get; }

        }
        /// <summary>
        /// Top-level JSON response of GetMobile. showTel checks Code and reads the nested
        /// GetMobileResultDTO.
        /// </summary>
        public class Onekey
        {

            public string Message { get; set; }
            public string RequestId { get; set; }

            public GetMobileResultDTO GetMobileResultDTO { get; set; }

            public string Code { set; get; }

        }

        /// <summary>
        /// One throttling record in loginRole: how many unknown-phone attempts were seen for the
        /// key, and when the last one happened.
        /// </summary>
        public class LoginRole
        {
            public int errorCount { get; set; }
            public DateTime lastErrorTime { get; set; }
        }

        public LoginToken LoginByOneKey( string onekeytoken)
        {
            // An empty token is rejected before any remote call is made.
            if (string.IsNullOrEmpty(onekeytoken))
            {
                throw new Exception("AK非法请求");
            }

            var tel = showTel(onekeytoken);
            // showTel returns an error code in place of a number, so any result that is not 11
            // characters long is treated as failure and thrown with that text as the message.
            if (tel.Length != 11 || tel == "")
            {
                throw new Exception(tel);
            }


      
            var userModel = GetByTel(tel);
            // The first one-key login for a phone registers it without a password. If the row is
            // still missing afterwards, an exception is thrown.
            if (userModel == null)
            {
                Register(tel, null, null); // 这里是id，即注册，所以没有密码
                userModel = GetByTel(tel);
                if (userModel == null) throw new Exception("用户不存在");
            }

            if (userModel.isLock)
            {
                throw new Exception("您的账号已被禁用！");
            }

            // One-key logins receive an APP-platform token.
            var loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.APP);

            return loginToken;
        }
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public LoginToken Login(string tel, string code, string shareId = "", string MobileId = "")
        {
            // In development builds the phone is logged; the verification code is not.
            if (ConfigService.IsDev)
            {
                Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0}", tel), "");
            }
            if (string.IsNullOrEmpty(code))
            {
                throw new Exception("请输入验证码");
            }
            if (!string.IsNullOrEmpty(code))
            {
                // Checking the code is left to SmsService.CheckCode for the LoginCode send type.
                // This method continues only if that call returns normally.
                AppService.SmsService.CheckCode(tel, code, DTEnum.SendType.LoginCode);
            }

            var userModel = GetByTel(tel);

            // Unknown phones are registered, but only after the code has passed.
            if (userModel == null)
            {
                if (!string.IsNullOrEmpty(code))
                {
                    Register(tel, null, null); // 这里是id，即注册，所以没有密码
                    userModel = GetByTel(tel);
                }
                if (userModel == null) throw new Exception("用户不存在");
            }
            // The row is saved through a fresh service instance before the lock check runs.
            new UsertblService().Save(userModel);

            if (userModel.isLock)
            {
                throw new Exception("您的账号已被禁用！");
            }

            LoginToken loginToken = null;

            // Both branches issue an ANDROID-platform token. The second check also covers calls
            // where MobileId was non-empty, so every successful login gets a token.
            if (string.IsNullOrEmpty(MobileId))
            {
                loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.ANDROID);
            }
            if (loginToken == null)
            {
                loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.ANDROID);
            }

            return loginToken;
        }

        public bool SendDiscount818(string userId, string disId8, string disId28, string disId48, string disId98, string date) {
            var id8 = disId8;
            // Issues 11 + 7 + 5 + 3 = 26 registration coupons across the four discount ids, each
            // scoped to the area 全国 with the final flag false. If a call throws part-way, the
            // coupons already issued stay and the exception propagates.
            for (int i = 0; i < 11; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, id8, "全国", false);
            }

            var id28 = disId28;
            for (int i = 0; i < 7; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, id28, "全国", false);
            }
            var id48 = disId48;
            for (int i = 0; i < 5; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, id48, "全国", false);
            }
            var id98 = disId98;
            for (int i = 0; i < 3; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, id98, "全国", false);
            }

            // Returns true whenever none of the calls threw.
            return true;
        }


        public LoginToken LoginByMini(string tel,string openid, string areaname,string sex,string head,string nickname,string shareuid=null)
        {
            // In development builds the phone and openid are logged.
            if (ConfigService.IsDev)
            {
                Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0},openid:{1}", tel, openid), "");
            }

            var userModel = GetByTel(tel);

            // A new phone is registered through RegisterMini, so that the referrer in shareuid
            // receives the referral credit.
            if (userModel == null)
            {
               RegisterMini(tel,null,null,openid,shareuid); // 这里是id，即注册，所以没有密码
                    userModel = GetByTel(tel);
                
                if (userModel == null) throw new Exception("用户不存在");
            }

            // Profile fields are refreshed on every login: openid and nickname only when given,
            // sex only for "1" or "2", and areaName always, even to null.
            if (!string.IsNullOrEmpty(openid))
            {
                userModel.miniOpenid = openid;
            }

            userModel.areaName = areaname;
            if (sex == "1" || sex == "2")
            {
                userModel.sex = sex.ToInt();
            }

            if (!string.IsNullOrEmpty(nickname))
            {
                userModel.name = nickname;
            }

            // The save comes before the lock check, so a locked account still has its profile
            // updated before the exception is thrown.
            this.Save(userModel);


            if (userModel.isLock)
            {
                throw new Exception("您的账号已被禁用！");
            }

            // Mini-program logins receive an ANDROID-platform token.
            var loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.ANDROID);
            return loginToken;
        }

        public LoginToken Register(string tel, string pwd, string userName = null)
        {
            // Duplicate phones are rejected. Three-argument calls such as Register(tel, null,
            // null) bind to this overload, because the four-parameter one would need its default
            // filled in.
            var user = GetByTel(tel);
            if (user != null) throw new Exception("用户已注册");

            user = new Usertbl();

            // The salt is a fresh six-character code from Utils.GetCheckCode. It is stored so that
            // CreatePwd can be repeated with the same inputs at login.
            var salt = Utils.GetCheckCode(6);
            user.tel = tel;
            user.salt = salt;
            user.pwd = CreatePwd(pwd, salt);
            user.workStatus = 2;
            user.addOrderCount = 0;
            user.contactCount = 1; //初始赠送
            try
            {
                // Errors while building the display name are swallowed and leave name unset.
                if (string.IsNullOrEmpty(userName))
                {
                    user.name = tel;
                    // The default display name masks the middle of the phone: "12345678901"
                    // becomes "123***901". Values shorter than 11 characters are kept as they are.
                    if (user.name.Length >= 11)
                    {
                        user.name = user.name.Substring(0, 3) + "***" + user.name.Substring(user.name.Length - 3);
                    }
                }
                else
                {
                    user.name = userName;
                }
            }
            catch (Exception e)
            {

            }
            user.createTime = DateTime.Now;
            // The key returned by Insert identifies the new user for the ANDROID token.
            var id = Insert(user);

           var loginToken = AppService.LoginTokenService.AddToken(id.ToString(), (int)DTEnum.Platform.ANDROID);
            return loginToken;
        }
        public LoginToken RegisterMini(string tel, string pwd, string userName = null,string openId=null,
            string shareUid=null)
        {
            var user = GetByTel(tel);
            if (user != null) throw new Exception("用户已注册");

            user = new Usertbl();

            var salt = Utils.GetCheckCode(6);
            user.tel = tel;
            user.salt = salt;
            user.pwd = CreatePwd(pwd, salt);
            user.workStatus = 2;
            user.addOrderCount = 0;
            // Referral: when shareUid names an existing user, the newcomer gets that parent and 50
            // more contactCount. The parent's childUserCount rises by one, and a
            // WorkerTelAccountLog row with amount 50, type 3 and status 1 is written for the
            // parent.
            if (!string.IsNullOrEmpty(shareUid))
            {
                var puser = new UsertblService().GetById(shareUid);
                if (puser != null)
                {
                    user.firstParent = shareUid.ToGuid();
                    user.contactCount = user.contactCount + 50;

                    puser.childUserCount=puser.childUserCount+1;
                    // The ledger row gets its own trade number, built from Utils.GetOrderGuid plus
                    // a five-character check code.
                    new WorkerTelAccountLogService().Insert(
                        new WorkerTelAccountLog
                        {
                           
                            orderTradeNo = Utils.GetOrderGuid() + Utils.GetCheckCode(5),
                            userId = shareUid.ToGuid(),
                            type = 3,
                            city = user.city,
                            status= 1,
                            amount=50,
                            payType=0,
                            remorks ="邀请"+tel+"注册得百事币",
                            GroupSettingId =Guid.Empty,
                            createTime = DateTime.Now

                        });
                    // The parent is saved through a separate service instance, before the new user
                    // is inserted.
                    new UsertblService().Save(puser);
                }
            }
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    user.name = tel;
                    if (user.name.Length >= 11)
                    {
                        user.name = user.name.Substring(0, 3) + "***" + user.name.Substring(user.name.Length - 3);
                    }
                }
                else
                {
                    user.name = userName;
                }
            }
            catch (Exception e)
            {

            }
            user.createTime = DateTime.Now;
            var id = Insert(user);
            //发券
            try
            {
                // Coupons are assigned by phone and new id. Any failure is swallowed, so
                // registration still succeeds.
                new UserDiscountService().SetDiscountToUser(tel, id.ToString().ToGuid());
            }
            catch (Exception e)
            {

            }

            // Mini-program registration returns an APP-platform token.
            var loginToken = AppService.LoginTokenService.AddToken(id.ToString(), (int)DTEnum.Platform.APP);
            return loginToken;
        }
        public Usertbl RegisterForSubway(string tel, string pwd, string userName = null,string channelId="",string channel="0",
            string channelType="",string channelPos="",string parentUid="")
        {
            // An existing phone short-circuits: the stored user is returned unchanged and nothing
            // is written.
            var user = GetByTel(tel);
            if (user == null)
            {
                // Next, a user whose sourceid equals channelId is given this phone and returned,
                // instead of creating a row.
                var UserModel = GetBySourceId(channelId);

                if (UserModel != null)
                {
                    UserModel.tel = tel;
                    Save(UserModel);
                    return UserModel;
                }

                user = new Usertbl();

                var salt = Utils.GetCheckCode(6);
                user.tel = tel;
                user.salt = salt;
                user.pwd = CreatePwd(pwd, salt);
                user.workStatus = 2;
                user.addOrderCount = 0;
                // New rows store SourceID as channel + "_" + channelId; channel "c1" with id "9"
                // gives "c1_9".
                user.SourceID = channel+"_" + channelId;
                user.channel = channel;
                // Users from channel bd_tj_app get a fixed area name for 天津市.
                if (user.channel== "bd_tj_app")
                {
                    user.areaName = "天津市--";
                }
             

                user.channelType = channelType;
                user.channelPos = channelPos;
                // A parentUid becomes both parentUid and firstParent, so the new user appears in
                // the parent's partner and child lists.
                if (!string.IsNullOrEmpty(parentUid))
                {
                    user.parentUid = parentUid.ToGuid();
                    user.firstParent = parentUid.ToGuid();
                }
                try
                {
                    if (string.IsNullOrEmpty(userName))
                    {
                        user.name = tel;
                        if (user.name.Length >= 11)
                        {
                            user.name = user.name.Substring(0, 3) + "***" + user.name.Substring(user.name.Length - 3);
                        }
                    }
                    else
                    {
                        user.name = userName;
                    }
                }
                catch (Exception e)
                {

                }
                user.createTime = DateTime.Now;
                var id = Insert(user);
            }
            // Returns the object that was inserted. It is not re-read from the database.
            return user;
        }

        public LoginToken RegisterFor188(string tel, string pwd, string userName = null)
        {

            // No phone lookup comes before the insert, and workStatus, addOrderCount and
            // contactCount are not set here.
            var user = new Usertbl();

            var salt = Utils.GetCheckCode(6);
            user.tel = tel;
            user.salt = salt;
            user.pwd = CreatePwd(pwd, salt);
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    user.name = tel;
                    if (user.name.Length >= 11)
                    {
                        user.name = user.name.Substring(0, 3) + "***" + user.name.Substring(user.name.Length - 3);
                    }
                }
                else
                {
                    user.name = userName;
                }
            }
            catch (Exception e)
            {

            }
            user.createTime = DateTime.Now;
            var id = Insert(user);
            //发券
            try
            {
                // Coupon assignment failures are swallowed, as in the other registration methods.
                new UserDiscountService().SetDiscountToUser(tel, id.ToString().ToGuid());
            }
            catch (Exception e)
            {

            }

            // This registration path returns an APP-platform token.
            var loginToken = AppService.LoginTokenService.AddToken(id.ToString(), (int)DTEnum.Platform.APP);
            return loginToken;
        }

        public string CreatePwd(string pwd, string salt)
        {
            // Null or empty passwords store "". Otherwise the result is DESEncrypt.Encrypt(pwd,
            // salt), which LoginWorker recomputes and compares, so both places must keep using the
            // same call.
            if (!string.IsNullOrEmpty(pwd) && pwd.Length > 0)
            {
                return DESEncrypt.Encrypt(pwd, salt);
            }
            return "";
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="pwd"></param>
        public void ChangePwd(string tel, string pwd, int type)
        {
            // Reuses the existing salt, so the comparison in LoginWorker keeps working after the
            // change.
            var user = GetByTel(tel);

            user.pwd = CreatePwd(pwd, user.salt);
            Save(user);
        }

        /// <summary>
        /// 更换手机号
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tel"></param>
        public void ChangeTel(string userId, string tel)
        {
            var user = GetById(userId);
            var hasuser = GetByTel(tel);
            // A phone already held by any user is refused, including one held by this same user.
            if (hasuser != null) throw new Exception("手机号已注册");
            user.tel = tel;
            Save(user);
        }
        /// <summary>
        /// 锁定/解锁
        /// </summary>
        /// <param name="id"></param>
        /// <param name="islock"></param>
        public void Lock(string id, bool islock)
        {
            var model = GetById(id);
            // Unknown ids are ignored without error.
            if (model == null) return;
            model.isLock = islock;
            Save(model);
        }
        #endregion
        #region 聚合登录
        /// <summary>
        /// 根据openid查询账户
        /// </summary>
        /// <param name="id"></param>
        /// <param name="loginType">1：微信 2：支付宝</param>
        /// <returns></returns>
        public Usertbl GetByThirdPartyId(string thirdPartyId, int loginType)
        {
            // loginType 2 reads openid_zfb and 3 reads openid_apple. Any other value, including 1,
            // reads openid_wx.
            string sql = "SELECT * FROM [Usertbl] WHERE openid_wx=@0";
            if (loginType == 2)
            {
                sql = "SELECT * FROM [Usertbl] WHERE openid_zfb=@0";
            }
            else if (loginType == 3)
            {
                sql = "SELECT * FROM [Usertbl] WHERE openid_apple=@0";
            }
            return FirstOrDefault(sql, thirdPartyId);
        }/// <summary>
         /// 第三方用户登录
         /// </summary>
         /// <param name="thirdPartyId">第三方登录userId</param>
         /// <param name="userid">userId</param>
         /// <param name="thirdPartyType">第三方类型1:微信2：支付宝</param>
         /// <returns></returns>
        public LoginToken LoginThirdParty(string thirdPartyId, string userid, int thirdPartyType)
        {
            // WeChat and Alipay ids are stored as Guids, so an id that converts to Guid.Empty is
            // rejected up front.
            if ((string.IsNullOrEmpty(thirdPartyId) || Guid.Empty.Equals(thirdPartyId.ToGuid())))
            {
                throw new Exception("第三方登录失败");
            }
            var userModel = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (userModel != null)
            {
                // For a known provider id, a supplied userid replaces the match, and that account
                // is the one updated and logged in.
                if (!string.IsNullOrEmpty(userid))
                {
                    userModel = GetById(userid);
                }
            }
            else
            {
                // Unknown provider ids are registered first and then read back. The token that
                // ThirdPartyRegister creates is discarded.
                ThirdPartyRegister(thirdPartyId, thirdPartyType);//注册
                userModel = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            }
            if (userModel == null) throw new Exception("第三方登录用户不存在");

            switch (thirdPartyType)
            {
                // Profile fields are refreshed on every login from the stored provider record.
                // Alipay gender "f" maps to 2, and anything else maps to 1.
                case 1:
                    var listWXEntity = new LoginByThridPartyWxService().GetModel(thirdPartyId.ToGuid());
                    userModel.name = listWXEntity.nickname;
                    userModel.avatar = listWXEntity.headimgurl;
                    userModel.sex = listWXEntity.sex;
                    break;
                case 2:
                    var listAliEntity = new LoginByThridPartyAliPayService().GetModel(thirdPartyId.ToGuid());
                    userModel.name = listAliEntity.nick_name;
                    userModel.avatar = listAliEntity.avatar;
                    userModel.sex = listAliEntity.gender == "f" ? 2 : 1;
                    break;
            }
            Save(userModel);
            // Third-party logins receive an APP-platform token.
            var loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.APP);

            return loginToken;
        }
        /// <summary>
        /// 苹果登录
        /// </summary>
        /// <param name="thirdPartyId"></param>
        /// <param name="userid"></param>
        /// <param name="thirdPartyType"></param>
        /// <returns></returns>
        public LoginToken LoginApple(string thirdPartyId, string userid, int thirdPartyType, string name, string headurl)
        {
            // Apple ids are kept as plain strings, so only emptiness is checked.
            if (string.IsNullOrEmpty(thirdPartyId))
            {
                throw new Exception("第三方登录失败");
            }
            var userModel = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (userModel == null)
            {
                ThirdPartyRegister(thirdPartyId, thirdPartyType);//注册
                userModel = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            }
            if (userModel == null) throw new Exception("第三方登录用户不存在");

            // Name and avatar come from the call even when they are empty, and sex is reset to 0.
            userModel.name = name;
            userModel.avatar = headurl;
            userModel.sex = 0;

            Save(userModel);
            var loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.APP);
            return loginToken;
        }
        /// <summary>
        /// 第三方登录注册
        /// </summary>
        /// <param name="thirdPartyId"></param>
        /// <param name="thirdPartyType">1：微信 2：支付宝</param>
        /// <returns></returns>
        private string ThirdPartyRegister(string thirdPartyId, int thirdPartyType)
        {
            // Guards against a second account for the same provider id.
            var user = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (user != null) throw new Exception("用户已注册");
            user = new Usertbl();
            var salt = Utils.GetCheckCode(6);
            user.salt = salt;
            // The id goes into the column for its provider: a Guid for WeChat and Alipay, a string
            // for Apple. Any other type stores no provider id.
            if (thirdPartyType == 1)//微信
            {
                user.openid_wx = thirdPartyId.ToGuid();
            }
            else if (thirdPartyType == 2)//支付宝
            {
                user.openid_zfb = thirdPartyId.ToGuid();
            }
            else if (thirdPartyType == 3)//苹果
            {
                user.openid_apple =  thirdPartyId;
            }
            user.createTime = DateTime.Now;
            var id = Insert(user);
            var loginToken = AppService.LoginTokenService.AddToken(id.ToString(), (int)DTEnum.Platform.APP);

            // Returns only the token text of the fresh APP token.
            return loginToken.token;
        }
        /// <summary>
        /// 第三方登录绑定手机号
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="tel"></param>
        public bool ThirdPartyIsBingTel(string userid, string tel)
        {
            var user = GetById(userid);
            // Simple case: the phone is free, so it is attached to the current account and true is
            // returned.
            if (user != null && GetByTel(tel) == null)
            {
                user.tel = tel;
                Save(user);
                return true;
            }
            else if (user != null)
            {
                var telUser = GetByTel(tel);
                if (telUser != null)
                {
                    // A null Guid? prints as "", so both halves of this test mean the phone owner
                    // has no WeChat id yet.
                    if (telUser.openid_wx.ToString() == string.Empty || !telUser.openid_wx.HasValue)
                    {
                        // When only the current account has a WeChat id, the id moves to the phone
                        // owner together with name, avatar and mobileId, and the current account
                        // is deleted.
                        if (user.openid_wx.ToString() != "" && user.openid_wx != null)
                        {
                            telUser.openid_wx = user.openid_wx;
                            telUser.name = user.name;
                            telUser.avatar = user.avatar;
                            telUser.mobileId = user.mobileId;
                            Remove(userid);
                        }
                    }
                    else
                    {
                        // If both accounts hold a WeChat id, an exception aborts the merge before
                        // the phone owner is saved.
                        if (user.openid_wx.ToString()!=""&&user.openid_wx != null)
                        {
                            throw new Exception("该手机号已和微信绑定");
                        }
                       
                    }
                    // The same merge-or-conflict rule is applied to the Alipay id.
                    if (telUser.openid_zfb.ToString() == string.Empty || !telUser.openid_zfb.HasValue)
                    {
                        if (user.openid_zfb.ToString() != "" && user.openid_zfb != null)
                        {
                            telUser.openid_zfb = user.openid_zfb;
                            telUser.name = user.name;
                            telUser.avatar = user.avatar;
                            telUser.mobileId = user.mobileId;
                            Remove(userid);
                        }
                    }
                    else
                    {
                        if (user.openid_zfb.ToString() != "" && user.openid_zfb != null)
                        {
                            throw new Exception("该手机号已和支付宝绑定");
                        }
                    }
                    // The Apple merge keeps the owner's name and avatar when the current account
                    // has none. If the owner then still has no name, it gets a masked phone name.
                    if (string.IsNullOrEmpty(telUser.openid_apple) )
                    {
                        if (!string.IsNullOrEmpty(user.openid_apple))
                        { 
                            telUser.openid_apple = user.openid_apple;
                            telUser.name =string.IsNullOrEmpty(user.name)? telUser.name:user.name;
                            if (string.IsNullOrEmpty(telUser.name) && tel.Length > 10)
                            {
                                // Masking keeps the first and last three characters: "12345678901"
                                // gives "123***901".
                                telUser.name = tel.Substring(0, 3) + "***" + tel.Substring(tel.Length - 3);
                            }
                            telUser.avatar = string.IsNullOrEmpty(user.avatar) ? telUser.avatar : user.avatar;
                            telUser.mobileId = user.mobileId;
                            Remove(userid);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(user.openid_apple))
                        {
                            throw new Exception("该手机号已和支付宝绑定");
                        }
                    }
                    // The merged owner is saved once, after all three provider checks have run.
                    Save(telUser);

                    // If the current account holds an APP token, UpdateUUID is given the phone
                    // owner's id together with that token and its id, so the client's session is
                    // carried over to the owner.
                    LoginToken loginToken = AppService.LoginTokenService.GetToken(userid, (int)DTEnum.Platform.APP);
                    if (loginToken != null)
                    {
                        //过滤token那些 填充到手机号上
                       LoginToken dt = AppService.LoginTokenService.UpdateUUID(telUser.id.ToString(), (int)DTEnum.Platform.APP, loginToken.token, loginToken.id.ToString());

                    }
                }

                // True whenever the current account exists and no conflict was thrown.
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 查询24小时内完成任务未发送问卷的用户
        /// </summary>
        /// <returns></returns>
        public List<Usertbl> GetUserQuestionnaireList()
        {
            // An order finished between 48 and 24 hours ago qualifies: finished 30 hours ago yes,
            // 10 or 50 hours ago no. Only type 1 users who shipped it are returned, and comparing
            // tel with ' ' also excludes '' under SQL Server's trailing-space rule.
            var strSql = "SELECT * FROM [Usertbl] AS U WHERE EXISTS(SELECT * FROM [Order] WHERE GETDATE()>=(DATEADD(HOUR,24,finishTime)) AND finishTime>=(DATEADD(HOUR,-48,GETDATE())) AND shipperId=U.id) AND U.type = 1 AND U.tel != ' '";
            return Query<Usertbl>(strSql).ToList();
        }
        /// <summary>
        /// 查询所有用户
        /// </summary>
        /// <returns></returns>
        public List<Usertbl> GetUserDiscountList()
        {
            // Every user with a non-empty tel who appears as shipperId on at least one Order.
            var strSql = "SELECT * FROM [Usertbl] WHERE  tel !='' AND id IN (SELECT  shipperId FROM  [Order] GROUP BY shipperId )";
            return Query<Usertbl>(strSql).ToList();
        }
        public bool PayInfoFee(string orderNo, int type, decimal amount, string userid, int paytype,string flag)
        {
            lock (lockPayOrderObject)
            {
                try
                {
                    // The transaction covers only the ledger insert. No balance is changed by this
                    // method.
                    DbHelper.CurrentDb.BeginTransaction();

                    var totalAmount = amount;

                    // Loads the payer. An unknown userid throws on the next line, which aborts the
                    // transaction and returns false.
                    var OrderModel = new UsertblService().GetById(userid);
                    var accountLogModel = new AccountLog();
                    accountLogModel.createTime = DateTime.Now;
                    accountLogModel.fromUser = OrderModel.name;
                    accountLogModel.giveby = (int)DTEnum.AccountGiveby.SHIPPER;
                    accountLogModel.remark = flag;
                    // A ledger row of type 10 records the amount, with the payer's current
                    // onBalance and totalBalance as snapshots, flag as the remark and orderNo as
                    // outTransNo.
                    accountLogModel.type = 10;
                    accountLogModel.userId = OrderModel.id;
                    accountLogModel.brokerage =0;
                    accountLogModel.fromName = "C端";
                    accountLogModel.amount = totalAmount;
                    accountLogModel.parentId = OrderModel.id;
                    accountLogModel.parentName = OrderModel.name;
                    accountLogModel.onAmount=OrderModel.onBalance;
                    accountLogModel.offAmount = decimal.Zero;
                    accountLogModel.totalBalance = OrderModel.totalBalance;
                    accountLogModel.outTransNo = orderNo;
                    accountLogModel.userType = (int)DTEnum.UserType.ShipperCharge; 
                    DbHelper.CurrentDb.Insert(accountLogModel);

                    DbHelper.CurrentDb.CompleteTransaction();
                    return true;
                }
                catch (Exception e)
                {
                    // Any failure is rolled back and reported as false. The exception itself is
                    // dropped.
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }

        }
        public bool PayShipperCharge(string orderNo, int type, decimal amount, string userid, int paytype,decimal payAmount)
        {
            lock (lockPayOrderObject)
            {
                try
                {
                    DbHelper.CurrentDb.BeginTransaction();

                    var totalAmount = amount;



                    var OrderModel = new UsertblService().GetById(userid); 
                    // A recharge raises totalBalance and onBalance by the same amount: 40 and 30
                    // with amount 100 become 140 and 130.
                    OrderModel.totalBalance += totalAmount;
                    OrderModel.onBalance += totalAmount;

                    DbHelper.CurrentDb.Save(OrderModel);

                    // The charge log stores the new totalBalance and the payAmount actually paid,
                    // next to the credited amount.
                    new UserShipperChargeLogService().Insert(new UserShipperChargeLog 
                    {
                        orderTradeNo = orderNo,
                        userId = userid.ToGuid(),
                        type = type,
                        city = OrderModel.city,
                        status=1,
                        amount=totalAmount,
                        payType=paytype,
                        remorks="用户充值",
                        createTime=DateTime.Now,
                        totalBalance= OrderModel.totalBalance,
                        payAmount=payAmount
                    });

                    // The commit comes before the notification, so sending the message is not part
                    // of the transaction.
                    DbHelper.CurrentDb.CompleteTransaction();

                    //发送模板消息
                    new OrderService().SendMsg(userid.ToGuid(), orderNo, "充值成功", DTEnum.MsgGetType.POINTS, 0, (int)DTEnum.BidMessageType.SHIPPER, (int)DTEnum.WorkerMessageType.SHIPPER, "");
                    return true;
                }
                catch (Exception e)
                {
                    // A failure before the commit rolls back the balance change and the log row,
                    // and false is returned.
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }

        }
        /// <summary>
        /// 付款福利折扣
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="type"></param>
        /// <param name="amount"></param>
        /// <param name="userid"></param>
        /// <param name="paytype"></param>
        /// <returns></returns>
        public bool PayWelfareDiscount(string orderNo, int type, decimal amount, string userid, int paytype)
        {
            lock (lockBuyDiscountObject)
            {
                try
                {
                    DbHelper.CurrentDb.BeginTransaction();

                    var totalAmount = amount;
                    // 发优惠券
                    var OrderModel = new UsertblService().GetById(userid);
                    // The purchase record for this user and order supplies the coupon count, the
                    // face amount and the paid amount. A missing record throws, which aborts and
                    // returns false.
                    var pm = new UserBuyDiscountLogService().GetBuyDiscountLog(userid, orderNo);

                    // Inserts one UserDiscount row per purchased coupon: discountCount 3 gives
                    // three rows, all unused, with getType 8, the user's city and phone, and a
                    // timeout a thousand years ahead.
                    for (int i = 0, n = pm.discountCount; i < n; i++)
                    {
                        new UserDiscountService().Insert(new UserDiscount
                        {
                            discountId = pm.discountId,
                            userId = userid.ToGuid(),
                            createTime = DateTime.Now,
                            amount = pm.amount,
                            status = (int)DTEnum.DiscountStatus.NoUse,
                            area = OrderModel.city,
                            getType = 8,
                            timeOutDate = DateTime.Now.AddYears(1000),
                            tel = OrderModel.tel
                        });
                    }

                    // Marking the purchase record status 1 inside the same transaction ties it to
                    // the coupons just issued.
                    pm.status = 1;
                    DbHelper.CurrentDb.Save(pm);

                    // paytype 3 pays from the user's own balance: totalBalance drops by
                    // pm.payAmount while onBalance is untouched. The logged amount is the amount
                    // argument.
                    if (paytype.Equals(3))
                    {
                        OrderModel.totalBalance = OrderModel.totalBalance - pm.payAmount;
                        new UserShipperChargeLogService().Insert(new UserShipperChargeLog
                        {
                            orderTradeNo = orderNo,
                            userId = userid.ToGuid(),
                            type = type,
                            city = OrderModel.city,
                            status = 1,
                            amount = amount,
                            payType = paytype,
                            remorks = "用户购买搬运卡",
                            createTime = DateTime.Now,
                            totalBalance = OrderModel.totalBalance
                        });
                    }
                    // The user row is saved for every paytype, whether or not it changed.
                    DbHelper.CurrentDb.Save(OrderModel);
                    // paytype 4 charges the enterprise setting found by user id, reducing its
                    // balance by pm.payAmount.
                    if (paytype.Equals(4))
                    {
                        var orderModel = new EnterpriseSettingService().GetModelByUserId(userid.ToGuid());
                        orderModel.balance = orderModel.balance - pm.payAmount;
                        DbHelper.CurrentDb.Save(orderModel);
                    }
                    DbHelper.CurrentDb.CompleteTransaction();
                    return true;
                }
                catch (Exception e)
                {
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }

        }

        /// <summary>
        /// 根据id获取工人
        /// </summary>
        /// <param name="workerId"></param>
        /// <returns></returns>
        public List<Usertbl> GetWorkerList(string workerId)
        {
            // A bare WHERE fragment by id, so the list holds zero or one user.
            var strSql = " where id=@0";
            var butList = Query<Usertbl>(strSql, workerId).ToList();

            return butList;
        }
        /// <summary>
        /// 学习提示
        /// </summary>
        /// <param name="userId"></param>
        public void ReadSchoolMsg(string userId)
        {
            // Records, with the database clock, when the learning notice was read.
            DbHelper.CurrentDb.Execute("update [Usertbl] set schoolTime=getdate() where id=@0", userId);
        }
        public int GetCityWorkerCount(string cityname, int carType)
        {
            // Exact city match and exact workerType match.
            var strSql = " select count(1) from [Usertbl] where city=@0 and workerType=@1 ";

            return ExecuteScalar<int>(strSql, cityname, carType);
        }
        /// <summary>
        /// 根据名字查询用户
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Usertbl GetByUserAndType(string name)
        {
            // Matches only on name and returns the first row found.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE name=@0 ", name);
        }

        public Usertbl GetByUniqCode(string uniqCode)
        {
            // MakeWorkerUniqCode relies on this returning null for an unused code.
            return FirstOrDefault("SELECT * FROM [Usertbl] WHERE uniqCode=@0", uniqCode);
        }
        /// <summary>
        /// 查询用户
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<Usertbl> GetUserListByCity(string city, string carCode)
        {
            var list = new List<Usertbl>();
            // An empty city returns an empty list.
            if (!string.IsNullOrEmpty(city))
            {
                var citys = city.Split(',').Count();

                // Worker-type filtering applies only when carCode contains a comma. A single code
                // takes the else branch, which does not use carCode.
                if (!string.IsNullOrEmpty(carCode) && carCode.Contains(','))
                {
                    var carCodes = carCode.Split(',').Count();

                    for (int m = 0; m < citys; m++)
                    {
                        for (int i = 0; i < carCodes; i++)
                        {
                            // A 全国 city piece with a non-empty code adds all users plus those
                            // whose workerPoint has that type. With an empty code it returns every
                            // user at once.
                            if (city.Split(',')[m].Contains("全国"))
                            {
                                var strRow = string.Empty;
                                List<Usertbl> models = new List<Usertbl>();
                                if (!string.IsNullOrEmpty(carCode.Split(',')[i]))
                                {
                                    strRow = "SELECT M.*,U.city FROM [workerPoint] AS U RIGHT JOIN [Usertbl] AS M ON U.userId =M.id  union all ( SELECT M.*,D.city FROM [workerPoint] AS D RIGHT JOIN [Usertbl] AS M ON D.userId =M.id WHERE D.workerType=@0 ) ";
                                    models = Query<Usertbl>(strRow, carCode.Split(',')[i]).ToList();
                                    list.AddRange(models);
                                }
                                else
                                {
                                    strRow = "SELECT M.* FROM  [Usertbl] AS M ";
                                    models = Query<Usertbl>(strRow).ToList();
                                    return models;

                                }
                            }
                            if (!string.IsNullOrEmpty(city.Split(',')[m]) && !string.IsNullOrEmpty(carCode.Split(',')[i]))
                            {
                                // For a named city, rows come from workerPoint city matches plus
                                // those also matching the worker type. UNION ALL keeps duplicates,
                                // so a user can appear several times.
                                var str = "SELECT M.*,U.city FROM [workerPoint] AS U RIGHT JOIN [Usertbl] AS M ON U.userId =M.id WHERE U.city LIKE '%' +@0 + '%'  UNION ALL (SELECT M.*, D.city FROM [workerPoint] AS D RIGHT JOIN [Usertbl] AS M ON D.userId = M.id WHERE D.city LIKE '%' +@0 + '%'  AND D.workerType =@1 ) ";
                                var ras = Query<Usertbl>(str, city.Split(',')[m], carCode.Split(',')[i]).ToList();
                                list.AddRange(ras);
                            }
                        }
                    }
                }
                else
                {
                    for (int m = 0; m < citys; m++)
                    {
                        // Without codes, a 全国 piece returns every user immediately and discards
                        // what earlier pieces gathered.
                        if (city.Split(',')[m].Contains("全国"))
                        {
                            string strRow = "SELECT M.* FROM  [Usertbl] AS M ";
                            List<Usertbl> models = Query<Usertbl>(strRow).ToList();
                            return models;

                        }
                        if (!string.IsNullOrEmpty(city.Split(',')[m]))
                        {
                            // Matches users with a point row matching the city on either side of
                            // the join. Each matching pair of point rows yields its own row.
                            var str = "SELECT M.*,U.city,D.city FROM [workerPoint] AS U RIGHT JOIN [Usertbl] AS M ON U.userId =M.id  LEFT JOIN [workerPoint] AS D ON D.userId = M.id WHERE D.city LIKE '%'+@0+'%' OR U.city LIKE '%'+@0+'%' ";
                            var ras = Query<Usertbl>(str, city.Split(',')[m]).ToList();
                            list.AddRange(ras);

                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 更新工人在线状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="workStatus"></param>
        public void SetWorkStatus(string userId, int workStatus)
        {
            // Throws for an unknown worker before the update runs.
            var user = GetById(userId);
            if (user == null) throw new Exception("工人不存在");
            // Sets the work status and refreshes the heartbeat time in one statement.
            DbHelper.CurrentDb.Execute("update [Usertbl] set workStatus=@0,HeartWorkTime=getdate() where id=@1", workStatus, userId);
        }
        /// <summary>
        /// 进入工人端
        /// </summary>
        /// <param name="userId"></param>
        public void SetWorkerHearttime(string userId,string lnglat,decimal lng,decimal lat,string address)
        {
            // Stores the located city, coordinates and address in one statement, together with the
            // heartbeat time.
            DbHelper.CurrentDb.Execute("update [Usertbl] set HeartWorkTime=getdate(),locatecity=@0,lng=@1,lat=@2,areaname=@3 where id=@4", lnglat, lng, lat, address, userId);
        }
        /// <summary>
        /// 工人设置接单类型
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="acceptOrderType"></param>
        public void SetAcceptOrderType(string userId, int acceptOrderType)
        {
            try
            {
                // Any database error is replaced by a fixed failure message.
                DbHelper.CurrentDb.Execute("update [Usertbl] set acceptOrderType=@0 where id=@1", acceptOrderType, userId);

            }
            catch
            {
                throw new Exception("更新失败");
            }
        }
        /// <summary>
        /// 师傅培训-是否已经参加
        /// </summary>
        /// <param name="userId"></param>
        public void SetWorkerTrainStatus(string userId)
        {
            try
            {
                // Marks the worker's training as attended. Errors are replaced by a fixed message.
                DbHelper.CurrentDb.Execute("update [Usertbl] set trainStatus=1 where id=@0", userId);

            }
            catch
            {
                throw new Exception("更新失败");
            }
        }

        #region 工人登录、注册
        /// <summary>
        /// 工人登录
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public LoginToken LoginWorker(string tel, string pwd)
        {
            if (ConfigService.IsDev)
            {
                Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0}", tel), "");
            }

            // The password argument is required.
            if (string.IsNullOrEmpty(pwd))
            {
                throw new Exception("请输入密码或者验证码");
            }

            // The throttle key combines the phone, a "_w" tag and the caller's IP, so the same
            // phone coming from another IP has its own counter.
            var key = tel + "_w" + DTRequest.GetIP();
            if (loginRole.ContainsKey(key))
            {
                // An entry idle for more than ten minutes is dropped and this attempt proceeds.
                // Otherwise more than five recorded errors blocks the attempt.
                if (loginRole[key].lastErrorTime < DateTime.Now.AddMinutes(-10))
                {
                    loginRole.Remove(key);
                }
                else if (loginRole[key].errorCount > 5)
                {
                    throw new Exception("错误超过5次，请10分钟后再试！");
                }
            }

            var userModel = GetByTel(tel);
            // Only unknown phones raise the counter. Six unknown-phone attempts reach errorCount
            // 6, after which every attempt within ten minutes of the last error is refused.
            if (userModel == null)
            {
                if (loginRole.ContainsKey(key))
                {
                    loginRole[key].errorCount++;
                    loginRole[key].lastErrorTime = DateTime.Now;
                }
                else
                {
                    loginRole.Add(key, new LoginRole() { errorCount = 1, lastErrorTime = DateTime.Now });
                }
                throw new Exception("用户或密码错误");
            }
            else
            {
                // The password is checked by recomputing DESEncrypt.Encrypt with the stored salt
                // and comparing the text. A mismatch throws but does not raise the counter.
                if (userModel.pwd != DESEncrypt.Encrypt(pwd, userModel.salt))
                {
                    throw new Exception("密码错误");
                }
            }
            // Frozen workers (isBlock) are refused after the password check.
            if (userModel.isBlock)
            {
                throw new Exception("您的账号已被冻结！");
            }
            // A worker who never submitted base info (status 0) and has no status message gets the
            // prompt stored before the token is issued.
            if ((string.IsNullOrEmpty(userModel.baseInfoStatusMsg) || (string.IsNullOrWhiteSpace(userModel.baseInfoStatusMsg.Trim()))) && userModel.baseInfoStatus == 0)//未提交认证
            {
                userModel.baseInfoStatusMsg = "请填写基本资料信息";
                new UsertblService().Save(userModel);
            }
            // Worker logins receive a WORKERS-platform token.
            var loginToken = AppService.LoginTokenService.AddToken(userModel.id.ToString(), (int)DTEnum.Platform.WORKERS);
            return loginToken;
        }


        /// <summary>
        /// 工人注册
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public LoginToken Register(string tel, string pwd, string userName = null, string inviteCode = null)
        {
            // Reached only by calls that pass a fourth argument or name inviteCode, because
            // three-argument calls bind to the other overload.
            var user = GetByTel(tel);
            if (user != null) throw new Exception("用户已注册");

            user = new Usertbl();

            var salt = Utils.GetCheckCode(6);
            user.tel = tel;
            user.salt = salt;
            // Each worker gets a six-character uniqCode that no existing user holds.
            user.uniqCode = MakeWorkerUniqCode();
            user.pwd = CreatePwd(pwd, salt);
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    user.name = tel;
                    if (user.name.Length >= 11)
                    {
                        user.name = user.name.Substring(0, 3) + "***" + user.name.Substring(user.name.Length - 3);
                    }
                }
                else
                {
                    user.name =  userName;
                }
                // Stores the base-info prompt that LoginWorker also checks.
                user.baseInfoStatusMsg = "请填写基本资料信息";
            }
            catch (Exception e)
            {

            }
            user.createTime = DateTime.Now;
            var id = Insert(user);
            // 发券
            try
            {
                // Coupon failures are swallowed, as in the other registration paths.
                new UserDiscountService().SetDiscountToUser(tel, id.ToString().ToGuid());
            }
            catch (Exception e)
            {

            }
            // Worker registration returns a WORKERS-platform token.
            var loginToken = AppService.LoginTokenService.AddToken(id.ToString(), (int)DTEnum.Platform.WORKERS);
            return loginToken;
        }
        // 生成师傅的唯一码
        public string MakeWorkerUniqCode()
        {
            // Draws a code and recurses with a new draw until GetByUniqCode finds no owner for it.
            var code = Utils.GetCheckCode(6);
            var existCodeModel = GetByUniqCode(code);
            if (existCodeModel != null)
            {
                return MakeWorkerUniqCode();
            }
            else
            {
                return code;
            }
        }

        /// <summary>
        /// 修改用户的认证信息
        /// </summary>
        /// <param name="input"></param>
        public void updateCardInfo(WorkerBaseInfoInput input, string userID)
        {
            // Unknown user ids are rejected.
            var userModel = GetById(userID);
            if (userModel == null) throw new Exception("非法请求");


            // The real name is HTML-encoded before it is stored.
            userModel.name = WebUtility.HtmlEncode(input.RealName);
            userModel.areaName = input.AreaName;
            userModel.city = input.City;
            userModel.idCard = input.IdCard;
            userModel.updateTime = DateTime.Now;
            // userAi 1 approves at once (ADOPT, status OK and the approved message). Any other
            // value queues the worker for manual review (VALIDATE, Wait and the waiting message).
            userModel.baseInfoStatus = input.userAi==1 ? (int)DTEnum.WorkerInfo.ADOPT : (int)DTEnum.WorkerInfo.VALIDATE;//义务人工审核
            userModel.status = input.userAi == 1 ? (int)DTEnum.UserStatus.OK : (int)DTEnum.UserStatus.Wait;
            userModel.baseInfoStatusMsg = input.userAi == 1 ?"审核通过": "审核中,请耐心等待...";
            // May fill in city, or throw for a missing city or a duplicate id card, before
            // anything is written.
            VaildatWorkerInfo(userModel);

            try
            {
                // Saves inside a transaction. A failure rolls back and is rethrown with the
                // original message appended.
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(userModel);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new Exception("保存认证信息失败:" + ex.Message);
            }


        }
        public void WorkerUpdateIdCardInfo(WorkerBaseInfoInput input, string userID)
        {
            // Picture URLs in the input are replaced by picture ids first.
            ValidateWorkerInfoInput(input);


            var userModel = GetById(userID);
            if (userModel == null) throw new Exception("非法请求");
            // Workers who are already approved cannot resubmit.
            if(userModel.baseInfoStatus== (int)DTEnum.WorkerInfo.ADOPT)throw new Exception("已经通过");
            userModel.name = WebUtility.HtmlEncode(input.RealName);
            userModel.areaName = input.AreaName;
            userModel.city = input.City;
            userModel.idCard = input.IdCard;
            userModel.sex = (int)input.Sex;
            userModel.updateTime = DateTime.Now;
            userModel.imgIdCard1 = input.ImgIdCard1;
            userModel.imgIdCard2 = input.ImgIdCard2;
            userModel.birthDay = input.birthday;
            // The AI check picture is stored in imgJob2.
            userModel.imgJob2 = input.userAiPic;
            userModel.baseInfoStatus = input.userAi == 1 ? (int)DTEnum.WorkerInfo.ADOPT : (int)DTEnum.WorkerInfo.VALIDATE;//义务人工审核
            userModel.status = input.userAi == 1 ? (int)DTEnum.UserStatus.OK : (int)DTEnum.UserStatus.Wait;
            userModel.baseInfoStatusMsg = input.userAi == 1 ? "审核通过" : "审核中,请耐心等待...";
            VaildatWorkerInfo(userModel);

            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(userModel);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new Exception("保存认证信息失败:" + ex.Message);
            }


        }


        private void ValidateWorkerInfoInput(WorkerBaseInfoInput input)
        {
            // Only values that are URLs are converted. A URL whose picture cannot be found turns
            // the field into "".
            if (UrlHelper.IsURL(input.ImgIdCard1))
            {
                input.ImgIdCard1 = GetImgId(input.ImgIdCard1);
            }
            if (UrlHelper.IsURL(input.ImgIdCard2))
            {
                input.ImgIdCard2 = GetImgId(input.ImgIdCard2);
            }
        }
        public void VaildatWorkerInfo(Usertbl user)
        {
            try
            {
                // An empty city is filled with 北京市 when areaName contains it. Any other empty city
                // is an error.
                if (string.IsNullOrEmpty(user.city) && !string.IsNullOrEmpty(user.areaName) && user.areaName.Contains("北京市"))
                {
                    user.city = "北京市";
                }
                else if (string.IsNullOrEmpty(user.city))
                {
                    throw new Exception("city上传为空");
                }

                // Id card uniqueness is enforced only outside development. GetByWhere is true when
                // no other user holds the number.
                if (!string.IsNullOrEmpty(user.idCard) && !ConfigService.IsDev )
                {
                    if (!GetByWhere("idCard", user.idCard,user.id))
                    {
                        throw new Exception(string.Format("已经存在身份证号为:{0} 的用户", user.idCard));
                    }
                   
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 提取和提取提现

        /// <summary>
        /// 工人提现密码
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public void ChangeWithdrawPwd(string tel, string pwd, int type)
        {
            var user = GetByTel(tel);

            // The withdrawal password uses the same salted CreatePwd as the login password. An
            // empty pwd stores "".
            user.withdrawPwd = CreatePwd(pwd, user.salt);
            Save(user);
        }
        #endregion
        /// <summary>
        /// 获取指定等级的师傅列表（先获取用户等级，如果存在则推送相应等级，不存在等级用户则推送等级3,通过工种匹配目标师傅）
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carType"></param>
        /// <param name="rang"></param>
        /// <returns></returns>
        public List<Usertbl> GetAllowPushOrderWorkerListByLeavel(string city, int workerType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance
            ,DateTime orderBooktime,int IsCanManaul, int rang = 0, string orderNo = null, bool isOpenGreenChanel = false)
        {
            try
            {
                StringBuilder strSql=new StringBuilder();
                var usertblModels = new List<Usertbl>();
                // A positive distance selects workers by proximity. Zero or less selects them by
                // city text.
                if(distance>decimal.Zero)
                {
                    // Up to 1500 online workers (workStatus 1) with an active job check for the
                    // worker type code and a push id, located within distance of the order point
                    // or registered in the exact city. Placeholders: @0 workerType, @1 lng, @2
                    // lat, @3 distance, @4 city.
                    strSql.Append("select top 1500 * from [Usertbl] where");
                    strSql.Append(" workStatus=1 and");
                    strSql.Append(" (id in (select uj.userid from UserWorkerJobCheck uj left join workertypedictionary wt on uj.workerTypeId=wt.id where wt.code=@0 and uj.[status]=1))  and");
                    strSql.Append(" (mobileId is not null and mobileId !='') and");
                    strSql.Append(" ([id] in (select [userId] from [WorkerPoint] where dbo.GetDistance(@1,@2,lng,lat)<@3) or city=@4)");
                                                                                                                          
                    // The green channel uses UNION ALL to add unverified workers who have a push
                    // id and a point within range, with no work-status or type test. TOP 1500
                    // limits only the first part, and a user found by both parts appears twice.
                    if (isOpenGreenChanel)
                    {
                        strSql.Append(" union all (select * from [Usertbl] where  baseInfoStatus != 1 and (mobileId is not null and mobileId !='')  and [id] in (select [userId] from [workerPoint] where dbo.GetDistance(@1,@2,lng,lat)<@3))");
                         
                    }                   
                    
                    var result = strSql.ToString();
                    usertblModels = DbHelper.CurrentDb.Query<Usertbl>(result, workerType, gpsLng, gpsLat, distance, city).ToList();
                }
                else
                {


                    strSql.Append("select * from [Usertbl] where");
                    strSql.Append(" workStatus=1 and");
                    // City mode: online workers whose workerType equals the code, or who passed a
                    // job check for it, and who have a workerPoint whose city contains the city
                    // text.
                    strSql.Append(" (workerType=@0  or id in (select uj.userid from UserWorkerJobCheck uj left join workertypedictionary wt on uj.workerTypeId=wt.id where wt.code=@0 and uj.[status]=1))  and");
                    strSql.Append(" [id] in (SELECT [userId] FROM [workerPoint] WHERE city LIKE '%'+@1+'%')");

                    var result = strSql.ToString();
                    // A city containing 廊坊 is searched as 北京市. The swap happens after the SQL text
                    // is built but before the values are bound, and the level lookup below also
                    // receives the swapped city.
                    if (!string.IsNullOrEmpty(city) && city.Contains("廊坊")) { city = "北京市"; }
                    usertblModels = DbHelper.CurrentDb.Query<Usertbl>(result, workerType, city, orderBooktime, IsCanManaul).ToList();
                }
                
                // The candidates are then narrowed to the level list when GetResultDriverList
                // receives a non-empty one.
                var userLeavel = GetUserLeavel(city, rang, orderNo, workerType);
                return GetResultDriverList(usertblModels, userLeavel, orderNo);


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private List<Usertbl> GetResultDriverList(List<Usertbl> sourcesList, List<Usertbl> targetDriverList, string orderNo)
        {
            var watch = new Stopwatch();
            if (ConfigService.IsDev) {
                watch.Start();
            }

            List<Usertbl> resultList = new List<Usertbl>();
            // With a non-empty target list, keeps only the source users whose id also appears
            // there. A null or empty target list returns the source list as it is.
            if (targetDriverList?.Any() == true)
                resultList = sourcesList.Where(a => targetDriverList.Exists(t => a.id.Equals(t.id))).ToList();
            else
                resultList = sourcesList;

            if (ConfigService.IsDev)
            {
                watch.Stop();
                TimeSpan ts2 = watch.Elapsed;
                // Formats the elapsed time as hh:mm:ss.cc, so 1 minute 2.345 seconds prints as
                // 00:01:02.34.
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts2.Hours, ts2.Minutes, ts2.Seconds, ts2.Milliseconds / 10);
                Log.Debug("userServices_getPushDriverInfo", "RunTime " + elapsedTime, "");
            }

            return resultList;
        }
        private List<Usertbl> GetUserLeavel(string city, int rang, string orderNo, int carType)
        {
        var cityId = new AreaService().GetAreaByName(city)?.cityId;
         
            return null;
        }

        /// <summary>
        /// 获取对应等级
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="rang"></param>
        /// <returns></returns>
        private int GetCurrentPushLevel(string orderNo, int rang)
        {
            // rang 0 starts a new push round at level AAAA and records it with a total count of 1.
            if (rang.Equals(0))
            {
                rang = (int)DTEnum.UserLeavelCanAccepPushLeavel.AAAA;
                new PushRecordLogService().Insert(new PushRecordLog()
                {
                    orderNo = orderNo,
                    pushLeavel = (int)DTEnum.UserLeavelCanAccepPushLeavel.AAAA,
                    pushTotalCount = 1,
                    updateTime = DateTime.Now
                });
            }
            else
            {
                // Otherwise the stored record moves up one level and one push, and that new level
                // is returned. If there is no record, rang is returned unchanged.
                var pushRecordModel = new PushRecordLogService().GetByOrderNo(orderNo);
                if (pushRecordModel != null)
                {
                    pushRecordModel.pushLeavel += 1;
                    pushRecordModel.pushTotalCount += 1;
                    new PushRecordLogService().Save(pushRecordModel);
                    rang = pushRecordModel.pushLeavel;
                    //C级也给B级推送
                    if (pushRecordModel.pushLeavel > (int)DTEnum.UserLeavelCanAccepPushLeavel.CCCC)
                    {
                        rang = (int)DTEnum.UserLeavelCanAccepPushLeavel.BBBB;
                    }
                }
            }

            return rang;

        }
        /// <summary>
        /// 获取指定工人信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<Usertbl> GetAllowPushOrderWorkerListById(List<string> ids, string orderNo)
        {
            try
            {
                var resultModels = new List<Usertbl>();
                var strSql = new StringBuilder();
                strSql.Append("select * from [Usertbl] where");
                strSql.Append(" workStatus=1 and");
                strSql.Append(" [id] =@0");
                // Only the first id is queried, and only if that worker is online. An empty list
                // binds null, which matches no row.
                resultModels = Query<Usertbl>(strSql.ToString(), ids.FirstOrDefault()).ToList();
                return resultModels;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 通过工种获取师傅
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="workertype"></param>
        /// <returns></returns>

        public Page<Usertbl> GetWorkerListByWorkTypeId(int page, int pageSize, string workertype)
        {
            var strSql = new StringBuilder();
            strSql.Append("select  * from [Usertbl] where");
            // Online, verified workers of the exact workertype, newest first.
            strSql.Append(" workStatus=1 and baseinfostatus=1");
            strSql.Append(" and [workertype] =@0 order by createtime desc");
            
            return DbHelper.CurrentDb.Page<Usertbl>(page, pageSize, strSql.ToString(), workertype);
        }
        public List<Usertbl> GetWorkerListByWorkerType(string workertype)
        {
            try
            {
                var resultModels = new List<Usertbl>();
                var strSql = new StringBuilder();
                strSql.Append("select top 10 * from [Usertbl] where");
                strSql.Append(" workStatus=1 and baseinfostatus=1");
                strSql.Append(" and [workertype] =@0");
                // Up to ten online, verified workers of that type, with no ordering.
                resultModels = Query<Usertbl>(strSql.ToString(), workertype).ToList();
                return resultModels;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更新保证金交纳情况
        /// </summary>
        /// <param name="bondStatus">保证金交纳情况(1未交2部分交纳3全额交纳)</param>
        /// <param name="bondStatusMsg">保证金交纳情况信息</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public bool SetBondStatus(int bondStatus, string bondStatusMsg,string bondTradeNo,int bondPayType, string userId)
        {
            if(!string.IsNullOrEmpty(bondTradeNo)&& !string.IsNullOrEmpty(userId))
            {
                // Same rule as SetSettledFeeStatus: the write happens only if this bondTradeNo is
                // not already on the user, so replaying a trade number returns false.
                if (GetByWhereBondStatus("bondTradeNo", bondTradeNo, userId.ToGuid()))
                {
                    return (DbHelper.CurrentDb.Execute("update [Usertbl] set bondStatus=@0,bondStatusMsg=@1,bondTradeNo=@2,bondPayType=@3,updateTime= GETDATE() where id=@4", bondStatus, bondStatusMsg, bondTradeNo, bondPayType, userId)) > 0 ? true : false;
                }
            }
            return false;
            
        }
        /// <summary>
        /// 保证金交纳情况验证
        /// </summary>
        /// <param name="bondTradeNo">商户订单号</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public bool ValidaePostAccountInfo(string userId, string bondTradeNo)
        {
            bool flag = GetByWhereBondStatus("bondTradeNo", bondTradeNo, userId.ToGuid());
            // True unless the BargainLog already has a row for this user and number and the number
            // is also already stored on the user.
            return ((ExecuteScalar<int>("SELECT COUNT(1) FROM [BargainLog] WHERE userid =@0 AND bargainNo =@1", userId, bondTradeNo)) == 0 || flag) ? true : false;
        }

        /// <summary>
        /// 更新保证金交纳情况
        /// </summary>
        /// <param name="bondStatus"></param>
        /// <param name="userId"></param>
        public void SetBondStatus(int bondStatus, string userId)
        {
            // Sets the status with a fixed withdrawal-request message. There is no trade-number
            // check.
            DbHelper.CurrentDb.Execute("update [Usertbl] set bondStatus=@0,bondStatusMsg='申请提取保证金' where id=@1", new object[] { bondStatus, userId });
        }

        /// <summary>
        /// 设置司机奖励
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool SetDriverBonus(string userId, decimal bonusAmunt)
        {
            // Zero or negative bonuses return false without touching the database.
            if (bonusAmunt <= 0) return false;
            var user = GetById(userId);
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                // All four totals rise by the bonus. With totalBalance 90 and a bonus of 10, both
                // the user row and the ledger row show 100.
                user.totalAmount = user.totalAmount + bonusAmunt;
                user.totalBalance = user.totalBalance + bonusAmunt;
                user.onBalance = user.onBalance + bonusAmunt;
                user.onAmount = user.onAmount + bonusAmunt;
                Save(user);
                //AccountLog
                var accountLogModel = new AccountLog();
                accountLogModel.createTime = DateTime.Now;
                accountLogModel.fromUser = "平台";
                accountLogModel.giveby = (int)DTEnum.AccountGiveby.PLATFORMS;
                accountLogModel.orderNo = "";
                accountLogModel.remark = "平台奖励";
                accountLogModel.type = (int)DTEnum.AccountType.SYSTEMENTRY;
                accountLogModel.userId = user.id;
                accountLogModel.brokerage = 0;
                accountLogModel.amount = bonusAmunt;
                accountLogModel.parentId = user.id;
                accountLogModel.fromName = "自己";
                accountLogModel.parentName = user.name;
                accountLogModel.onAmount = bonusAmunt;
                accountLogModel.totalBalance = user.totalBalance;
                accountLogModel.userType = (int)DTEnum.UserType.DRIVER;
                // The ledger row is written before the commit. Any failure aborts the transaction
                // and returns false.
                DbHelper.CurrentDb.Insert(accountLogModel);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                DbHelper.CurrentDb.AbortTransaction();
                return false;
            }

            return true;
        }

        public void SetWorkerLeavelInfo(string userid)
        {
            // Loads the worker by id and delegates to the entity overload.
            SetWorkerLeavelInfo(GetById(userid));
        }
        public void SetWorkerLeavelInfo(Usertbl worker)
        {
            try
            {
           
            }
            catch (Exception e)
            {

            }

        
        }

        /// <summary>
        /// 司机VIP状态更新
        /// </summary>
        /// <param name="userAwardStatus">VIP状态(0未开通1已开通))</param>
        /// <param name="orderTradeNo">商户订单号</param>
        /// <param name="orderPayType">支付方式1微信支付2支付宝支付3余额支付）</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public bool SetUserAwardStatus(int userAwardStatus, string orderTradeNo, int orderPayType, string userId)
        {
            // Marks the user as VIP and stamps updateTime. Returns true when a row was changed.
            var flag = DbHelper.CurrentDb.Execute("update [Usertbl] set isVIPUser=1,updateTime= GETDATE() where id=@0", userId);

            return (flag ) > 0 ? true : false;
        }
        /// <summary>
        /// 司机VIP状态更新
        /// </summary>
        /// <param name="orderTradeNo">商户订单号</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public bool ValidaePostUserAwardInfo(string userId, string orderTradeNo)
        {
            // The opposite sense to the bond validators: true means a UserVIPAccountLog row
            // already exists for this user and trade number.
            return ((ExecuteScalar<int>("SELECT COUNT(1) FROM [UserVIPAccountLog] WHERE userid =@0 AND orderTradeNo =@1", userId, orderTradeNo)) > 0 ? true : false);
        }
        /// <summary>
        /// 查询用户VIP状态
        /// </summary>
        /// <param name="userAwardStatus"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool GetUesrAwardStatus(string field, string content, Guid id)
        {
            // True when this user's row does not hold content in the named column. field is pasted
            // into the SQL as a column name.
            var sql = string.Format("SELECT * FROM [Usertbl] WHERE {0} =@0 and id =@1", field);
            return FirstOrDefault(sql, content, id) == null ? true : false;
        }

        /// <summary>
        /// 修改工人个人
        /// </summary>
        public int UpdateUserAmountByDriver(decimal amount, Guid userId, int type)
        {
            // Non-positive amounts return 0 with no write. Success returns 1; a failure returns 0
            // after the abort.
            if (amount <= 0) return 0;

            var user = GetById(userId.ToString());
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                user.totalAmount = user.totalAmount + amount;
                user.totalBalance = user.totalBalance + amount;
                user.onBalance = user.onBalance + amount;
                user.onAmount = user.onAmount + amount;
                Save(user);
                //AccountLog
                var accountLogModel = new AccountLog();
                accountLogModel.createTime = DateTime.Now;
                accountLogModel.fromUser = "工人推荐奖励";
                accountLogModel.giveby = (int)DTEnum.AccountGiveby.PLATFORMS;
                accountLogModel.orderNo = "";
                // type 1 labels the entry as a referral reward. Any other type labels it as the
                // reward for a referred worker's first order.
                accountLogModel.remark = type == 1 ? "工人推荐奖励" : "推荐工人完成首单奖励";
                accountLogModel.type = (int)DTEnum.AccountType.WORKERJOBEXPORT;
                accountLogModel.userId = user.id;
                accountLogModel.brokerage = 0;
                accountLogModel.amount = amount;
                accountLogModel.parentId = user.id;
                accountLogModel.fromName = "自己";
                accountLogModel.parentName = user.name;
                accountLogModel.onAmount = amount;
                accountLogModel.totalBalance = user.totalBalance;
                accountLogModel.userType = (int)DTEnum.UserType.DRIVER;
                DbHelper.CurrentDb.Insert(accountLogModel);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                DbHelper.CurrentDb.AbortTransaction();
                return 0;
            }

            return 1;

        }

        /// <summary>
        /// 通过状态判断是否需要重置
        /// </summary>
        public void ResetWorkerVIPSatus()
        {
            try
            {
                // One transaction covers the whole sweep. Any exception aborts it and is rethrown.
                DbHelper.CurrentDb.BeginTransaction();
                //获取配置信息表存在生效的数据
                var activeModels = new WorkerVIPSettingCorrelationService().GetWorkerVIPSettingStatusReset();
                // An empty result commits and returns at once.
                if (activeModels != null && (!activeModels.Any()))
                {
                    DbHelper.CurrentDb.CompleteTransaction();
                    return;
                }
                foreach (var item in  activeModels)
                {
                    // A user appears once per record, so the same check can run several times for
                    // that user.
                    var userActiveModels = activeModels?.FindAll(s => s.userId.Equals(item.userId));
                    if (userActiveModels.Count> 1)//配置了多个VIP
                    {
                        // A user with several records keeps VIP while the latest endTime is still
                        // in the future: end times of yesterday and tomorrow keep it, two past end
                        // times clear it. A user with a single record is cleared without any date
                        // check.
                        userActiveModels = userActiveModels?.OrderBy(s => s.endTime).ToList();
                        //判断 是否存储多个数据，如果已经存储多个数据，则按倒序，第一个
                        if ((userActiveModels?.Last()?.endTime) > DateTime.Now) continue;//判断数据是否过期
                    }
                    //获取用户信息，判断是否存在VIP，如果存在VIP则更新成不是VIP
                    var userModel = GetById(item.userId.ToString());
                    // Only users still flagged as VIP are saved.
                    if (userModel?.isVIPUser == true)
                    {
                        userModel.isVIPUser = false;
                        DbHelper.CurrentDb.Save(userModel);
                    }
                }
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }
            DbHelper.CurrentDb.CompleteTransaction();
        }

        /// <summary>
        /// 获取同步信息
        /// </summary>
        /// <returns></returns>
        public List<Usertbl> GetUserListByValidate()
        {
            // Verified users with isValidate 1 and validateStatus 2.
            var strSql = "SELECT * FROM [Usertbl] WHERE baseInfoStatus=1 AND isValidate =1 AND validateStatus =2";
            return Query<Usertbl>(strSql).ToList();
        }

        /// <summary>
        /// 重置工人同步状态
        /// </summary>
        public void ResetDriverValidateSatus()
        {
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                // Clears the flags in bulk, then reads users matching the same condition and runs
                // SetWorkerLeavelInfo on each, all within one transaction. On any error the
                // transaction is aborted and the exception rethrown.
                Execute("UPDATE [Usertbl] SET isValidate =0 , validateStatus =0  WHERE  isValidate =1 AND validateStatus =2 ");
                //获取更新用户等级
                var userList = GetUserListByValidate();
                if (userList?.Any()==true)
                {
                    foreach (var item in userList)
                    {
                        SetWorkerLeavelInfo(item.id.ToString());
                    }
                }
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }
            DbHelper.CurrentDb.CompleteTransaction();
        }
        
        /// <summary>
        /// 解冻工人
        /// </summary>
        public void FreeWorkerBlockStatus()
        {
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                // Each returned block record is closed with the current time and the
                // automatic-unfreeze remark. The worker's isBlock is cleared, and when that update
                // changes a row the worker is messaged at their phone. All of this runs in one
                // transaction that aborts and rethrows on error.
                var workerBlockModels = new WorkerBlockRecordService().GetWorkerBlockRecordList();
                foreach (var s in workerBlockModels)
                {
                    s.finishedTime = DateTime.Now;
                    s.remarks = "系统自动解冻";
                    new WorkerBlockRecordService().Save(s);
                    if (UpdateWorkerBlockStatus(s.userid.ToString()))
                        new WorkerBlockRecordService().SendUnfreezeMsg(GetById(s.userid.ToString()).tel);
                }
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }
            DbHelper.CurrentDb.CompleteTransaction();
        }

        /// <summary>
        /// 解冻更新状态
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private bool UpdateWorkerBlockStatus(string userId)
        {
            // True when the worker row existed and was updated.
            return Execute("UPDATE [Usertbl] SET isBlock =0 WHERE id =@0", userId) > 0 ? true : false;
        }
        /// <summary>
        /// 发送browser消息
        /// </summary>
        /// <returns></returns>
        public List<Usertbl> GetWorkerBaseInfoNotifyList()
        {
            // Users not yet verified who have a non-empty phone.
            return Query<Usertbl>("SELECT * FROM [Usertbl] WHERE  baseInfoStatus !=1 AND tel !=''").ToList();
        }
    }

    
}
