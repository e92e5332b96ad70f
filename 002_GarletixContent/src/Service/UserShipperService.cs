/*
 * Manages shipper user accounts in the [UserShipper] table: filtered and paged listings, counts,
 * lookups, registration and several login routes, profile and password changes, locking, and
 * balance or coupon payments. The listing methods turn a key/value conditions dictionary into a
 * WHERE string plus a parameter list and pass both to DbHelper.CurrentDb.Page or the inherited
 * Query. The login methods call Register or ThirdPartyRegister when no account matches and then
 * re-read the record before issuing their own token through AppService.LoginTokenService.AddToken
 * with user type 1. Stored passwords come from CreatePwd over the password and the per-user salt,
 * so password changes reuse the salt already on the record. The payment methods share two static
 * lock objects and wrap their writes in a DbHelper.CurrentDb transaction that is aborted when an
 * exception is caught.
 */
using System;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Profile;
using Aliyun.Acs.Core.Exceptions;
using WxPayAPI;

namespace Garletix.Content.Service {
    /// <summary>
    /// Methods reach the table either through the inherited ServiceBase helpers (Insert, Save,
    /// Query, FirstOrDefault, Execute, ExecuteScalar) or directly through DbHelper.CurrentDb, which
    /// the paging, heartbeat, mobile-id, locking and payment methods use.
    /// </summary>
    public class UserShipperService : ServiceBase<UserShipper> {
        /// <summary>
        /// Inserts the model as given; nothing is set on it here, so unlike Register the caller
        /// must fill salt, password, status and creation time itself.
        /// </summary>
        public void Add(UserShipper model) {
            Insert(model);
        }

        /// <summary>
        /// Passes the model to the inherited Update without touching any of its fields.
        /// </summary>
        public void Modify(UserShipper model) {
            Update(model);
        }

        /// <summary>
        /// 按条件更新表字段
        /// </summary>
        public bool UpdateFiled(string strWhere) {
            // An empty argument becomes the text 1=1, which is then placed after SET just as a
            // caller's text would be.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;

            // The argument is spliced verbatim after SET, so it must hold the assignment list and
            // any filter, e.g. "isLock=0 where id='…'"; text with no WHERE reaches every row of
            // the table.
            var sql = string.Format("update [UserShipper] set {0}", strWhere);

            var result = Execute(sql);

            // True only when Execute reports a count above zero, so an update whose filter matches
            // no row yields false.
            return result > 0;
        }

        /// <summary>
        /// Deletes one record by id. The call passes two arguments, so it binds to an inherited
        /// Delete overload taking a clause and its values rather than to this class's Delete(string
        /// ids); any exception is caught and reported as false, which Delete(string ids) depends on
        /// to keep going.
        /// </summary>
        public bool Remove(string id) {
            try {
                Delete("where id=@0", id);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Pages shippers that have a type-1 invoice with a tax code. conditions must not be null,
        /// and orderby is appended raw, so it needs its own leading space and ORDER BY keyword,
        /// e.g. " order by createTime desc".
        /// </summary>
        public Page<UserShipper> PageNcompany(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby) {
            // Base filter: only ids that appear as userId in an Invoice row with usertype 1 and a
            // taxCode that is neither null nor empty.
            var strSql = " WHERE   id in(select userId from Invoice where usertype=1 and taxCode!='' and taxcode is not null) ";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    // Keys are lowered before matching, so "Name" and "name" both take the name
                    // branch; unknown keys fall to the default branch and are used as column
                    // names.
                    switch (condition.Key.ToLower()) {
                        case "name":
                            // The LIKE gets no wildcards from this code, so a caller wanting a
                            // substring match passes "%abc%". The trimmed value goes only into
                            // string.Format, whose template has no {0}, so the untrimmed value is
                            // what gets bound. The same @Kwd is compared with both name and tel.
                            strSql += string.Format(" AND ( name like @Kwd or tel like  @Kwd ) ", condition.Value.Trim());
                            i++;
                            // Named placeholders such as @Kwd are supplied by the anonymous object
                            // carrying a property of the same name, so these objects need not sit
                            // at any particular position in propertyValues.
                            propertyValues.Add(new {
                                Kwd = condition.Value,
                            });
                            break;
                        case "star":
                            string star = condition.Value;
                            // Inclusive lower bound on createTime; the "end" branch adds the
                            // matching inclusive upper bound, and the two together give a closed
                            // date range.
                            strSql += string.Format(" AND createTime>=@startTime", star);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                startTime = star,
                            });
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@endTime", end);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                endTime = end,
                            });
                            break;
                        case "ordercount":
                            string ordercount = condition.Value;
                            // "0" gives ordercount=0 and "1" gives ordercount>=1, both bound to
                            // the string value itself; "2" and "3" add subqueries that ignore the
                            // bound value; any other value adds no clause.
                            if (ordercount == "0") {
                                strSql += string.Format(" AND ordercount=@ordercount", ordercount);
                            }
                            else if (ordercount == "1") {
                                strSql += string.Format(" AND ordercount>=@ordercount", ordercount);
                            }
                            else if (ordercount == "2") {
                                // Drops shippers with any order created less than five minutes
                                // ago: DATEDIFF in minutes between the order time and now must be
                                // 5 or more for every order a shipper has.
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where DATEDIFF(mi,o.createtime,getdate())<5)", ordercount);
                            }
                            else if (ordercount == "3") {
                                // Drops shippers with any order created in the last 30 days,
                                // because getdate()-30 is the server time minus 30 days.
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where o.createtime>getdate()-30)", ordercount);
                            }
                            i++;
                            // The parameter object is added for every ordercount value, including
                            // "2", "3" and unknown values that add no placeholder to the SQL.
                            propertyValues.Add(new {
                                ordercount = ordercount
                            });
                            break;
                        case "areaname":
                            string areaname = condition.Value;
                            // Like the name branch, no wildcards are added, so the value is
                            // matched as given, e.g. "%Beijing%" for a substring.
                            strSql += string.Format(" AND areaName like @areaName", areaname);
                            i++;
                            propertyValues.Add(new {
                                areaName = areaname
                            });
                            break;
                        case "city":
                            string city = condition.Value;
                            // Matches shippers through the UserPoint table by userId rather than a
                            // city column on the user row; a user with no UserPoint row never
                            // matches.
                            strSql += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like @city ) ", city);
                            i++;
                            propertyValues.Add(new {
                                city = city
                            });
                            break;
                        case "channel":
                            // An empty channel value is skipped entirely, so "channel" = "" means
                            // no channel filter rather than a match on an empty channel.
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                string channel = condition.Value;
                                strSql += string.Format(" AND channel like @channel  ", channel);
                                i++;
                                propertyValues.Add(new {
                                    channel = channel
                                });
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                // The key is spliced as a column name and the placeholder number
                                // is the list count before the add, so it lines up with the
                                // value's index. Example: {name:"%a%", status:"1"} gives "… like
                                // @Kwd ) AND status=@1" with values [{Kwd}, "1"]. Empty values add
                                // nothing.
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, propertyValues.Count);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            // The statement carries no SELECT or FROM; Page<UserShipper> is given only the filter
            // and ordering along with pageIndex and pageSize.
            strSql += orderby;
            return DbHelper.CurrentDb.Page<UserShipper>(pageIndex, pageSize, strSql, propertyValues.ToArray());
        }

        /// <summary>
        /// Pages frequent payers. Condition handling is the same as in PageNcompany; only the base
        /// filter differs.
        /// </summary>
        public Page<UserShipper> PageNb(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby) {
            // Base filter: orderCount of at least 10, and at least five paid orders (ispay=1)
            // created within the last 360 days, counted per shipperid in [order].
            var strSql = " WHERE  orderCount>=10  and id in(select shipperid from [order] where ispay=1 and createTime>getdate()-360 group by shipperid having count(1)>=5) ";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    switch (condition.Key.ToLower()) {
                        case "name":
                            strSql += string.Format(" AND ( name like @Kwd or tel like  @Kwd ) ", condition.Value.Trim());
                            i++;
                            propertyValues.Add(new {
                                Kwd = condition.Value,
                            });
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += string.Format(" AND createTime>=@startTime", star);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                startTime = star,
                            });
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@endTime", end);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                endTime = end,
                            });
                            break;
                        case "ordercount":
                            string ordercount = condition.Value;
                            if (ordercount == "0") {
                                strSql += string.Format(" AND ordercount=@ordercount", ordercount);
                            }
                            else if (ordercount == "1") {
                                strSql += string.Format(" AND ordercount>=@ordercount", ordercount);
                            }
                            else if (ordercount == "2") {
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where DATEDIFF(mi,o.createtime,getdate())<5)", ordercount);
                            }
                            else if (ordercount == "3") {
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where o.createtime>getdate()-30)", ordercount);
                            }
                            i++;
                            propertyValues.Add(new {
                                ordercount = ordercount
                            });
                            break;
                        case "areaname":
                            string areaname = condition.Value;
                            strSql += string.Format(" AND areaName like @areaName", areaname);
                            i++;
                            propertyValues.Add(new {
                                areaName = areaname
                            });
                            break;
                        case "city":
                            string city = condition.Value;
                            strSql += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like @city ) ", city);
                            i++;
                            propertyValues.Add(new {
                                city = city
                            });
                            break;
                        case "channel":
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                string channel = condition.Value;
                                strSql += string.Format(" AND channel like @channel  ", channel);
                                i++;
                                propertyValues.Add(new {
                                    channel = channel
                                });
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, propertyValues.Count);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<UserShipper>(pageIndex, pageSize, strSql, propertyValues.ToArray());
        }

        /// <summary>
        /// Pages recently registered users who have ordered. Condition handling is the same as in
        /// PageNcompany.
        /// </summary>
        public Page<UserShipper> PageNew(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby) {
            // Base filter: created within the last three days (server time minus 3) and orderCount
            // of at least 1.
            var strSql = " WHERE  createTime>getdate()-3 and orderCount>=1 ";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    switch (condition.Key.ToLower()) {
                        case "name":
                            strSql += string.Format(" AND ( name like @Kwd or tel like  @Kwd ) ", condition.Value.Trim());
                            i++;
                            propertyValues.Add(new {
                                Kwd = condition.Value,
                            });
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += string.Format(" AND createTime>=@startTime", star);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                startTime = star,
                            });
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@endTime", end);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                endTime = end,
                            });
                            break;
                        case "ordercount":
                            string ordercount = condition.Value;
                            if (ordercount == "0") {
                                strSql += string.Format(" AND ordercount=@ordercount", ordercount);
                            }
                            else if (ordercount == "1") {
                                strSql += string.Format(" AND ordercount>=@ordercount", ordercount);
                            }
                            else if (ordercount == "2") {
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where DATEDIFF(mi,o.createtime,getdate())<5)", ordercount);
                            }
                            else if (ordercount == "3") {
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where o.createtime>getdate()-30)", ordercount);
                            }
                            i++;
                            propertyValues.Add(new {
                                ordercount = ordercount
                            });
                            break;
                        case "areaname":
                            string areaname = condition.Value;
                            strSql += string.Format(" AND areaName like @areaName", areaname);
                            i++;
                            propertyValues.Add(new {
                                areaName = areaname
                            });
                            break;
                        case "city":
                            string city = condition.Value;
                            strSql += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like @city ) ", city);
                            i++;
                            propertyValues.Add(new {
                                city = city
                            });
                            break;
                        case "channel":
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                string channel = condition.Value;
                                strSql += string.Format(" AND channel like @channel  ", channel);
                                i++;
                                propertyValues.Add(new {
                                    channel = channel
                                });
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, propertyValues.Count);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<UserShipper>(pageIndex, pageSize, strSql, propertyValues.ToArray());
        }

        /// <summary>
        /// Pages all shippers; WHERE 1=1 lets every condition be appended as " AND …" without
        /// checking whether it is the first. Condition handling matches PageNcompany.
        /// </summary>
        public Page<UserShipper> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby) {
            var strSql = " WHERE 1=1 ";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    switch (condition.Key.ToLower()) {
                        case "name":
                            strSql += string.Format(" AND ( name like @Kwd or tel like  @Kwd ) ", condition.Value.Trim());
                            i++;
                            propertyValues.Add(new {
                                Kwd = condition.Value,
                            });
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += string.Format(" AND createTime>=@startTime", star);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                startTime = star,
                            });
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@endTime", end);
                            i++;
                            i++;
                            propertyValues.Add(new {
                                endTime = end,
                            });
                            break;
                        case "ordercount":
                            string ordercount = condition.Value;
                            if (ordercount == "0") {
                                strSql += string.Format(" AND ordercount=@ordercount", ordercount);
                            }
                            else if (ordercount == "1") {
                                strSql += string.Format(" AND ordercount>=@ordercount", ordercount);
                            }
                            else if (ordercount == "2") {
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where DATEDIFF(mi,o.createtime,getdate())<5)", ordercount);
                            }
                            else if (ordercount == "3") {
                                strSql += string.Format(" AND id not in (select shipperid from [order] o where o.createtime>getdate()-30)", ordercount);
                            }
                            i++;
                            propertyValues.Add(new {
                                ordercount = ordercount
                            });
                            break;
                        case "areaname":
                            string areaname = condition.Value;
                            strSql += string.Format(" AND areaName like @areaName", areaname);
                            i++;
                            propertyValues.Add(new {
                                areaName = areaname
                            });
                            break;
                        case "city":
                            string city = condition.Value;
                            strSql += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like @city ) ", city);
                            i++;
                            propertyValues.Add(new {
                                city = city
                            });
                            break;
                        case "channel":
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                string channel = condition.Value;
                                strSql += string.Format(" AND channel like @channel  ", channel);
                                i++;
                                propertyValues.Add(new {
                                    channel = channel
                                });
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, propertyValues.Count);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<UserShipper>(pageIndex, pageSize, strSql, propertyValues.ToArray());
        }

        /// <summary>
        /// Counts every row in [UserShipper] with no filter.
        /// </summary>
        public int GetTotalCount() {
            string strSql = " select count(1) from [UserShipper]  ";
            int Count = ExecuteScalar<int>(strSql);
            return Count;
        }

        public Page<UserShipper> GetDriverList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby) {
            var strSql = " WHERE 1=1  ";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    switch (condition.Key.ToLower()) {
                        case "name":
                            // Substring match of one trimmed value against name, tel or carNo; the
                            // wildcards are added in SQL, so callers pass the bare text.
                            strSql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            propertyValues.Add(condition.Value.Trim());
                            break;
                        case "province":
                            // "-1" means no selection and adds no clause. province, city and
                            // village each add their own substring test on areaName, and all of
                            // them must match, e.g. both "A" and "B" must occur in the same
                            // areaName.
                            if (condition.Value != "-1") {
                                strSql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                        case "city":
                            if (condition.Value != "-1") {
                                strSql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                        case "village":
                            if (condition.Value != "-1") {
                                strSql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            propertyValues.Add(star);
                            break;
                        case "status":
                            string status = condition.Value;
                            strSql += string.Format(" AND status=@{0}", i);
                            i++;
                            propertyValues.Add(status);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            propertyValues.Add(end);
                            break;
                        case "userleavelid":
                            string userLeavelId = condition.Value;
                            // Filters through UserLeavelCorrelation, joining on its useId column
                            // to the user id and matching the given userLeavelId.
                            strSql += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            propertyValues.Add(userLeavelId);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<UserShipper>(pageIndex, pageSize, strSql, propertyValues.ToArray());
        }

        /// <summary>
        /// Returns up to count rows. where and orderBy are spliced raw; empty values fall back to
        /// 1=1 and "id desc", so GetTopList(10, null, null) returns the ten highest ids.
        /// </summary>
        public List<UserShipper> GetTopList(int count, string where, string orderBy) {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;

            string strSql = string.Format("select top {0} * from [UserShipper] where {1} order by {2}", count, where, orderBy);

            return Query(strSql).ToList();
        }

        public List<string> GetAvatarList() {
            // Avatar URLs that contain a fixed host string, for users whose id appears as
            // shipperId in at least one Comment row.
            string strSql = "select  avatar from UserShipper where avatar is not null and avatar like '%thirdwx.qlogo.cn%' and id in(select shipperId from Comment group by shipperId)";
            return Query<string>(strSql).ToList();
        }

        public List<string> GetTelList() {
            // Distinct shipper phone numbers from paid orders of ordertypes 1 inside a fixed
            // creation window, excluding numbers already holding the discount with the fixed id.
            // HAVING COUNT(1)>=1 holds for every group, so the GROUP BY only removes duplicates.
            string strSql = string.Format("select shipperTel from [Order] where shippertel not in(select tel from userDiscount where discountId='C1F09CAA-E363-4D74-857F-DCA4240740A2') and createTime>'2020-1-1' and createtime<'2020-7-1' and ordertypes=1 and isPay=1  group by shipperTel" +
                "  having COUNT(1)>=1");
            return Query<string>(strSql).ToList();
        }

        /// <summary>
        /// Unpaged list of top-level users (parentId null), filtered the same positional way as
        /// GetDriverList.
        /// </summary>
        public List<UserShipper> GetAllList(Dictionary<string, string> conditions, string orderby) {
            var strSql = " WHERE 1=1 and parentId is Null ";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    switch (condition.Key.ToLower()) {
                        case "name":
                            strSql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            propertyValues.Add(condition.Value.Trim());
                            break;
                        case "city":
                            // Here "city" is a substring test on the user's own city column,
                            // unlike the Page methods, which go through UserPoint.
                            strSql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            propertyValues.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            propertyValues.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            propertyValues.Add(end);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            // The WHERE-only text is passed to the inherited Query, which must supply the select
            // part; the whole match is loaded into memory, so a broad filter returns every
            // matching row.
            return Query<UserShipper>(strSql, propertyValues.ToArray()).ToList();
        }

        /// <summary>
        /// Like GetAllList but limited to type=2 records, and also accepts validatestatus and
        /// isvalidate as exact-match filters.
        /// </summary>
        public List<UserShipper> GetAllDriverList(Dictionary<string, string> conditions, string orderby) {
            var strSql = " WHERE 1=1 and type=2 and parentId is Null ";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    switch (condition.Key.ToLower()) {
                        case "name":
                            strSql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            propertyValues.Add(condition.Value.Trim());
                            break;
                        case "city":
                            strSql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            propertyValues.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            propertyValues.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            propertyValues.Add(end);
                            break;
                        case "validatestatus":
                            string validateStatus = condition.Value;
                            strSql += string.Format(" AND validateStatus=@{0}", i);
                            i++;
                            propertyValues.Add(validateStatus);
                            break;
                        case "isvalidate":
                            string isValidate = condition.Value;
                            strSql += string.Format(" AND isValidate=@{0}", i);
                            i++;
                            propertyValues.Add(isValidate);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return Query<UserShipper>(strSql, propertyValues.ToArray()).ToList();
        }

        /// <summary>
        /// Counts users joined to UserPoint and Device with inner joins, so users lacking either
        /// row are left out and a user with several Device or UserPoint rows is counted once per
        /// joined combination.
        /// </summary>
        public int GetCurrentUserCount(Dictionary<string, string> conditions) {
            // The statement has no WHERE; each condition is appended as " AND …" and so extends
            // the ON clause of the Device join, which for an inner join filters the same way a
            // WHERE would.
            var strSql = "SELECT COUNT(1) FROM [usershipper] A INNER JOIN UserPoint B ON A.id=B.userId INNER JOIN Device D on A.id=D.userid";
            List<object> propertyValues = new List<object>();
            if (conditions.Count > 0) {
                int i = 0;
                foreach (var condition in conditions) {
                    switch (condition.Key.ToLower()) {
                        case "city":
                            strSql += string.Format(" AND B.city like '%'+@{0}+'%'", i);
                            i++;
                            propertyValues.Add(condition.Value);
                            break;
                        case "star":
                            string star = condition.Value;
                            strSql += string.Format(" AND A.createTime>=@{0}", i);
                            i++;
                            propertyValues.Add(star);
                            break;
                        case "end":
                            string end = condition.Value;
                            strSql += string.Format(" AND A.createTime<=@{0}", i);
                            i++;
                            propertyValues.Add(end);
                            break;
                        case "terminaltype":
                            string terminalType = condition.Value;
                            strSql += string.Format(" AND D.appType=@{0}", i);
                            i++;
                            propertyValues.Add(terminalType);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value)) {
                                strSql += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i++;
                                propertyValues.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            return ExecuteScalar<int>(strSql, propertyValues.ToArray());
        }

        /// <summary>
        /// 获取企业用户列表
        /// </summary>
        public Page<UserShipper> GetEnterpriseUserList(int pageIndex, int pageSize, Guid userId) {
            // Selects only id, name, tel and status, so other fields of the returned models are
            // left at their defaults; users are linked to the enterprise through
            // EnterpriseCorrelation.
            string strSql = "SELECT U.id,U.name,U.tel,U.status FROM [UserShipper] U INNER JOIN  EnterpriseCorrelation E ON U.id=E.userId WHERE E.enterpriseId=@0 ";
            return DbHelper.CurrentDb.Page<UserShipper>(pageIndex, pageSize, strSql, userId);
        }

        public int GetPlatformUserVipCount() {
            // Counts records of type 2 flagged isVIPUser=1.
            string strSql = "SELECT COUNT(1) FROM [UserShipper] WHERE type=2 AND isVIPUser=1 ";
            int Count = ExecuteScalar<int>(strSql);
            return Count;
        }

        public int GetTempUserCount() {
            // Counts users created in the last 30 days whose tel also appears in temptel1101 rows
            // created in the same 30-day span.
            var sql = "select count(1)    from usershipper a where createTime>getdate()-30 and tel in(select tel from temptel1101 where createtime>getdate()-30)   ";
            int Count = ExecuteScalar<int>(sql);
            return Count;
        }

        /// <summary>
        /// Splits a comma-separated id list, ignoring empty pieces such as those in "a,,b,", and
        /// removes each one. Remove swallows its own errors, so a failing id neither stops the rest
        /// nor changes the result; false comes back only when ids is null and Split throws.
        /// </summary>
        public bool Delete(string ids) {
            try {
                var arrid = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in arrid) {
                    Remove(id);
                }
                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Maps content holding an image URL to the id of the matching picture record, or "" when
        /// the path cannot be extracted or no picture matches.
        /// </summary>
        public string GetImgId(string content) {
            var path = FormatContent(content);
            var url = path != null ? new PictureService().GetPictureByPath(path) : null;

            return url?.id.ToString() ?? "";
        }

        private string FormatContent(string content) {
            try {
                // Extracts from "/upload" up to the last "?", or to the end when there is none:
                // "…/upload/a.jpg?w=1" gives "/upload/a.jpg". A missing "/upload" makes indexOf -1
                // and Substring throw, as does a "?" that comes before "/upload", so the catch
                // returns null.
                var indexOf = content.IndexOf("/upload");
                var lastIndexOf = content.LastIndexOf("?");
                if (lastIndexOf < 0) lastIndexOf = content.Length;

                return content.Substring(indexOf, lastIndexOf - indexOf);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// 根据ID得到用户模型
        /// </summary>
        public UserShipper GetById(string id) {
            // Returns null when no record has this id.
            return FirstOrDefault("SELECT * FROM [UserShipper] WHERE id=@0", id);
        }

        public List<UserShipper> GetById(params string[] id) {
            if (id.Length == 0) {
                return new List<UserShipper>();
            }
            return Query<UserShipper>("SELECT * FROM [UserShipper] WHERE id in (@Ids)", new { Ids = id }).ToList();
        }

        public UserShipper GetByShare() {
            // FirstOrDefault keeps only the first row, so despite TOP 100 this returns the single
            // user with the highest non-null shareCount.
            return FirstOrDefault("SELECT top 100 * FROM [UserShipper] WHERE sharecount is not null  order by shareCount desc");
        }

        public void SetHearttime(string userId) {
            // Stamps HeartWorkTime with the database server's clock; GetUserListByCity treats
            // users stamped within the last three days as active.
            DbHelper.CurrentDb.Execute("update [UserShipper] set HeartWorkTime=getdate() where id=@0", userId);
        }

        /// <summary>
        /// Encrypts the new pay password with the salt already on the record, the same way login
        /// passwords are made. An unknown tel leaves model null and throws on the next line; an
        /// empty pwd stores "".
        /// </summary>
        public void ChangePayPwd(string tel, string pwd) {
            var model = GetByTel(tel);

            model.payPwd = CreatePwd(pwd, model.salt);
            Save(model);
        }

        public List<UserShipper> GetByCity(string id) {
            // The parameter named id holds a city value; the match is exact equality and returns
            // at most ten rows.
            var sql = "SELECT top 10 * FROM [UserShipper] WHERE city=@0";
            return Query<UserShipper>(sql, id).ToList();
        }

        public List<UserShipper> GetByWithdraw() {
            // Returns users whose withdrawpwd column equals a fixed literal.
            var sql = "select * from usershipper where withdrawpwd='xiadan10' ";
            return Query<UserShipper>(sql).ToList();
        }

        public UserShipper GetByUser(string name) {
            // Exact name match; FirstOrDefault keeps only the first of the up to 100 rows.
            return FirstOrDefault("SELECT top 100 * FROM [UserShipper] WHERE name=@0",name);
        }
        public UserShipper GetByUserAndType(string name,int type) {
            return FirstOrDefault("SELECT top 100 * FROM [UserShipper] WHERE name=@0 and type=@1", name,type);
        }
        public Page<UserShipper> GetShipperCompanyList(string companyId, int page, int pageSize) {
            // Pages full user rows linked to the enterprise through EnterpriseCorrelation, unlike
            // GetEnterpriseUserList, which returns four columns.
            var sql = "  where id in (select userid from EnterpriseCorrelation where enterpriseId=@0)";
            return DbHelper.CurrentDb.Page<UserShipper>(page, pageSize, sql, companyId);
        }

        /// <summary>
        /// 根据手机号得到用户模型
        /// </summary>
        public UserShipper GetByTel(string tel) {
            return FirstOrDefault("SELECT * FROM [UserShipper] WHERE tel=@0 ", tel);
        }

        public bool GetByWhere(string field, string content, Guid id) {
            var sql = string.Format("SELECT * FROM [UserShipper] WHERE {0} =@1  and id !=@2", field);

            return FirstOrDefault(sql, field, content, id) == null ? true : false;
        }
        /// <summary>
        /// Same as GetByWhere but tests the record with this id itself: true when that record does
        /// not hold content in the given column.
        /// </summary>
        public bool GetByWhereBondStatus(string field, string content, Guid id) {
            var sql = string.Format("SELECT * FROM [UserShipper] WHERE {0} =@1  and id =@2", field);
            return FirstOrDefault(sql, field, content, id) == null ? true : false;
        }

        /// <summary>
        /// city may hold several comma-separated names. Results for each non-empty name are
        /// appended, so a user matching two names, or with two matching UserPoint rows, appears
        /// more than once; null or empty city returns an empty list.
        /// </summary>
        public List<UserShipper> GetUserListByCity(string city) {
            List<UserShipper> list = new List<UserShipper>(); ;
            if (!string.IsNullOrEmpty(city)) {
                //传来的city可以是一个或多个
                {
                    var count = city.Split(',').Count();
                    for (int i = 0; i < count; i++) {
                        // An entry containing "全国" ends the loop at once and returns every user
                        // with a heartbeat in the last three days, discarding matches gathered
                        // from earlier entries.
                        if (city.Split(',')[i].Contains("全国")) {
                            string SqlSting = string.Empty;
                            List<UserShipper> modelList = new List<UserShipper>();
                            SqlSting = ("SELECT M.* FROM  [UserShipper] AS M  where M.HeartWorkTime>GETDATE()-3");
                            modelList = Query<UserShipper>(SqlSting).ToList();
                            return modelList;
                        }
                        if (!string.IsNullOrEmpty(city.Split(',')[i])) {
                            // The filter on U.city drops rows with no UserPoint match, so the
                            // RIGHT JOIN returns only users that have a matching UserPoint row,
                            // each checked for a heartbeat within three days.
                            string sql1 = ("SELECT M.*,U.city FROM [UserPoint] AS U RIGHT JOIN [UserShipper] AS M ON U.userId =M.id WHERE U.city LIKE '%' +@0 + '%'  and M.HeartWorkTime>GETDATE()-3");
                            var list1 = Query<UserShipper>(sql1, city.Split(',')[i]).ToList();
                            list.AddRange(list1);
                        }
                    }

                }
            }
            return list;
        }
        #region 手机端bigpipe相关方法
        /// <summary>
        /// 更换手机端身份标识
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="mobileId">手机端标识</param>
        public void SetMobileId(string userId, string mobileId, string deviceId = "") {
            // Keeps a mobileId bound to one user: other users holding it lose their login tokens
            // of user type 1 and have their mobileId cleared, then this user gets mobileId, the
            // request IP and deviceId. Example: A holds M and B calls with M, so A's tokens are
            // deleted and A's mobileId becomes "". Any failure becomes a BybExecptionExt.
            try {
                //删除历史记录
                if (mobileId != null && mobileId != "") {
                    var flist = Query<Guid>("select id from UserShipper where mobileId=@0 and id!=@1", mobileId, userId).ToList();

                    if (flist.Any()) {
                        // The ids come back as Guids and are joined into a quoted list such as
                        // "'id1','id2'" for the IN clause, since LoginToken.uuid holds the user
                        // id.
                        var fids = "'" + string.Join("','", flist) + "'";

                        var sqlString = "delete from LoginToken where  uuid in (" + fids + ") and userType=1";
                        DbHelper.CurrentDb.Execute(sqlString, mobileId, userId);
                    }

                    DbHelper.CurrentDb.Execute("update [UserShipper] set mobileId='' where mobileId=@0 and id!=@1", mobileId, userId);
                }
                // Runs even when mobileId is null or empty, in which case no other user is touched
                // and this user's mobileId is written as given.
                DbHelper.CurrentDb.Execute("update [UserShipper] set mobileId=@0,ip=@1,deviceId=@2 where id=@3", mobileId, DTRequest.GetIP(), deviceId, userId);


            }
            catch {
                throw new BybExecptionExt("更新失败");
            }

        }
        #endregion

        public UserShipper GetBySourceId(string id) {
            // Exact match on the sourceid column.
            return FirstOrDefault("SELECT * FROM [UserShipper] WHERE sourceid=@0", id);
        }

        public UserShipper GetBySourceId2(string id) {
            // Despite its name, this matches the avatar column against the given value.
            return FirstOrDefault("SELECT * FROM [UserShipper] WHERE avatar=@0", id);
        }

        /// <summary>
        /// 手机号注册 地铁专用
        /// </summary>
        public UserShipper RegisterForSubway(string tel, string pwd, string userName = null, string channelId = "", string channel = "0", string channelType = "", string channelPos = "", string parentUid = "") {
            // An existing phone number skips creation and goes straight to the discount check.
            var model = GetByTel(tel);
            if (model == null) {
                // The lookup uses the raw channelId, while a new record stores SourceID as channel
                // + "_" + channelId, e.g. "0_abc". A found record only has its tel replaced and is
                // returned without the discount check.
                var model2 = GetBySourceId(channelId);
                if (model2 != null) {
                    model2.tel = tel;
                    Save(model2);
                    return model2;
                }
                model = new UserShipper();
                var salt = Utils.GetCheckCode(6);

                model.tel = tel;
                model.salt = salt;

                model.pwd = CreatePwd(pwd, salt);
                model.SourceID = channel + "_" + channelId;
                model.channel = channel;
                // Users from channel "bd_tj_app" get a preset areaName. status is not set here,
                // unlike Register, which sets it to 1.
                if (model.channel == "bd_tj_app") {
                    model.areaName = "天津市-天津市-";
                }
                model.channelType = channelType;
                model.channelPos = channelPos;
                if (!string.IsNullOrEmpty(parentUid)) {
                }
                try {
                    if (string.IsNullOrEmpty(userName)) {
                        model.name = tel;
                        // Numbers of 11 or more characters are masked to the first three and last
                        // three, so 13812345678 becomes "138***678". If tel is null, Length throws
                        // and the empty catch leaves name null.
                        if (model.name.Length >= 11) {
                            model.name = model.name.Substring(0, 3) + "***" + model.name.Substring(model.name.Length - 3);
                        }
                    }
                    else {
                        model.name = userName;
                    }

                }
                catch (Exception) {
                }


                model.createTime = DateTime.Now;

                var id = Insert(model);
            }
            // Checks whether the user already holds the discount with the fixed id; the "全国"
            // registration discount is sent only when none exists, so repeated calls do not send
            // it twice.
            var discount = new UserDiscountService().GetByDiscountId("180F519F-4AB2-42F4-9C9B-61B8FC4DB9C5", model.id.ToString());
            if (discount == null) {
                new UserDiscountService().SendRegDiscount(model.id.ToString(), "180F519F-4AB2-42F4-9C9B-61B8FC4DB9C5", "全国", false);
            }




            return model;
        }

        /// <summary>
        /// Exchanges a client's one-click login token for its phone number by posting the GetMobile
        /// action to the dypnsapi.aliyuncs.com endpoint over HTTPS, with the token as the
        /// AccessToken query parameter.
        /// </summary>
        public string showTel(string token) {

            var data = "一键登录失败";
            var show = "";
            try {
                IClientProfile profile = DefaultProfile.GetProfile("cn-hangzhou", "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET");
                DefaultAcsClient client = new DefaultAcsClient(profile);
                CommonRequest request = new CommonRequest();
                request.Method = MethodType.POST;
                request.Domain = "dypnsapi.aliyuncs.com";
                request.Version = "2017-05-25";
                request.Action = "GetMobile";
                request.Protocol = ProtocolType.HTTPS;
                //参数Token
                request.AddQueryParameters("AccessToken", token);
                CommonResponse response = client.GetCommonResponse(request);
                // The raw body is decoded with Encoding.Default and parsed into Onekey; any code
                // other than "OK" throws, so a returned value other than the failure text is the
                // mobile number.
                show = Encoding.Default.GetString(response.HttpResponse.Content);


                var Onekey = JsonHelper.JSONToObject<Onekey>(show);
                if (Onekey.Code == "OK") {
                    var GetMobileResultDTO = Onekey.GetMobileResultDTO;
                    data = GetMobileResultDTO.Mobile;
                }
                else {
                    throw new BybExecptionExt("一键登录失败");
                }
            }
            catch (ServerException ex) {
                throw new BybExecptionExt(ex.Message);
            }
            catch (ClientException ex) {
                throw new BybExecptionExt(ex.Message);

            }
            return data;
        }
        /// <summary>
        /// 一键登录
        /// </summary>
        public LoginToken LoginByOneKey(string onekeytoken) {
            // Logs in or signs up in one step: the token is resolved to a phone number, an unknown
            // number is registered first, and a login token of user type 1 is returned.
            if (string.IsNullOrEmpty(onekeytoken)) {
                throw new BybExecptionExt("AK非法请求");
            }

            string tel = showTel(onekeytoken);

            // Only an 11-character result is accepted; anything else is thrown back with the
            // returned text as the message.
            if (tel.Length != 11 || tel == "") {
                throw new BybExecptionExt(tel);
            }
            else {
                var user = GetByTel(tel);
                if (user == null) {
                    // Register creates the account with an empty password and issues a token of
                    // its own that is discarded here; it also rejects numbers starting 165, 167 or
                    // 170.
                    Register(tel, null);
                    user = GetByTel(tel);
                    if (user == null) {
                        throw new BybExecptionExt("用户不存在");
                    }
                }
                // The registration discount is checked and sent before the lock check, so a locked
                // user still receives it before the login is refused.
                var model = new UserDiscountService().GetByDiscountId("180F519F-4AB2-42F4-9C9B-61B8FC4DB9C5", user.id.ToString());
                if (model == null) {
                    new UserDiscountService().SendRegDiscount(user.id.ToString(), "180F519F-4AB2-42F4-9C9B-61B8FC4DB9C5", "全国", false);
                }

                if (user.isLock) {
                    throw new BybExecptionExt("您的账号已被禁用！");
                }

                var loginEntity = AppService.LoginTokenService.AddToken(user.id.ToString(), 1);


                return loginEntity;
            }
        }

        /// <summary>
        /// 微信小程序登录直接
        /// 获取openid,解密获得手机号
        /// </summary>
        public LoginToken LoginByMini(string tel, string openid, string areaname, string sex, string head, string nickname) {
            // Logs in a mini-program user by phone number, creating the account if needed, then
            // copies the supplied profile fields onto it before issuing a token.
            if (ConfigService.IsDev) {
                Log.Debug(this.GetType().ToString(), $"login parameter:\r\n tel:{tel},openid:{openid}");
            }


            var user = GetByTel(tel);
            if (user == null) {
                // Register takes openid but does not store it, which is why miniOpenid is set on
                // the re-read record below.
                Register(tel, null, null, openid);
                user = GetByTel(tel);
                if (user == null) {
                    throw new BybExecptionExt("用户不存在");
                }
            }
            if (!string.IsNullOrEmpty(openid)) {
                user.miniOpenid = openid;
            }
            // areaName is overwritten unconditionally, even with null or empty input, while sex
            // changes only for "1" or "2" and name only for a non-empty nickname.
            user.areaName = areaname;
            if (sex == "1" || sex == "2") {
                user.sex = sex.ToInt();
            }
            if (!string.IsNullOrEmpty(nickname)) {
                user.name = nickname;
            }

            // The profile is saved before the lock check, so a locked account is still updated
            // even though its login then fails.
            Save(user);

            if (user.isLock) {
                throw new BybExecptionExt("您的账号已被禁用！");
            }

            var loginEntity = AppService.LoginTokenService.AddToken(user.id.ToString(), 1);
            var model = new UserDiscountService().GetByDiscountId("180F519F-4AB2-42F4-9C9B-61B8FC4DB9C5", user.id.ToString());
            if (model == null) {
                new UserDiscountService().SendRegDiscount(user.id.ToString(), "180F519F-4AB2-42F4-9C9B-61B8FC4DB9C5", "全国", false);
            }





            return loginEntity;
        }

        /// <summary>
        /// 登录
        /// </summary>
        public LoginToken Login(string tel, string code) {
            // Logs in by phone and SMS code; an unknown number is registered on the spot, so this
            // is also the sign-up path.
            if (ConfigService.IsDev) {
                Log.Debug(this.GetType().ToString(), $"login parameter:\r\n tel:{tel}");
            }
            if (string.IsNullOrEmpty(code)) {
                throw new BybExecptionExt("请输入验证码");
            }

            if (!string.IsNullOrEmpty(code)) {
                // The code is checked against the SMS verification code type before any user
                // lookup or registration.
                AppService.SmsService.CheckCode(tel, code, SendType.手机验证码);
            }

            var user = GetByTel(tel);
            if (user == null) {
                //登录加注册
                if (!string.IsNullOrEmpty(code)) {
                    Register(tel, null);
                    user = GetByTel(tel);
                }
                if (user == null) {
                    throw new BybExecptionExt("用户不存在");
                }
            }

            if (user.isLock) {
                throw new BybExecptionExt("您的账号已被禁用！");
            }

            var loginEntity = AppService.LoginTokenService.AddToken(user.id.ToString(), 1);


            return loginEntity;
        }

        public bool SendDiscountBHY(string userId, string disId8, string disId28, string disId48) {
            return true;
        }


        /// <summary>
        /// Sends ten copies of the registration discount with the fixed id, one SendRegDiscount
        /// call per copy; an exception stops the remaining sends and propagates.
        /// </summary>
        public bool SendDiscount8(string userId) {

            for (int i = 0; i < 10; i++) {
                new UserDiscountService().SendRegDiscount(userId, "EAC691C0-F003-4BFD-B8C6-C82A686C2D49", "全国", false);
            }



            return true;
        }

        /// <summary>
        /// Sends 11 of disId8, 7 of disId28, 5 of disId48 and 3 of disId98, so 26 SendRegDiscount
        /// calls in that order; true is returned only when none throws.
        /// </summary>
        public bool SendDiscount818(string userId, string disId8, string disId28, string disId48, string disId98, string date) {
            var disId = disId8;
            for (int j = 0; j < (11); j++) {
                new UserDiscountService().SendRegDiscount(userId, disId, "全国", false);
            }
            disId = disId28;
            for (int j = 0; j < (7); j++) {
                new UserDiscountService().SendRegDiscount(userId, disId, "全国", false);
            }
            disId = disId48;
            for (int j = 0; j < (5); j++) {
                new UserDiscountService().SendRegDiscount(userId, disId, "全国", false);
            }
            disId = disId98;
            for (int j = 0; j < (3); j++) {
                new UserDiscountService().SendRegDiscount(userId, disId, "全国", false);
            }


            return true;
        }


        /// <summary>
        /// 手机号注册
        /// </summary>
        public LoginToken Register(string tel, string pwd, string userName = null, string openid = "") {
            // Refuses a phone number that already has an account; the check and the insert below
            // are separate queries.
            var model = GetByTel(tel);
            if (model != null) {
                throw new BybExecptionExt("用户已注册");
            }
            // Numbers longer than nine characters starting 165, 167 or 170 are refused; shorter or
            // null values skip this check.
            if (!string.IsNullOrEmpty(tel) && tel.Length > 9) {
                string numberStarts = tel.Substring(0, 3);
                if (numberStarts == "165" || numberStarts == "167" || numberStarts == "170") {
                    throw new BybExecptionExt("该手机号为虚拟号段，请更换号码注册！");
                }
            }
            model = new UserShipper();
            var salt = Utils.GetCheckCode(6);

            model.tel = tel;
            model.salt = salt;
            model.status = 1;

            // A null or empty pwd gives an empty stored password, which is how the SMS, one-key
            // and mini-program logins create accounts with no password.
            model.pwd = CreatePwd(pwd, salt);
            try {
                if (string.IsNullOrEmpty(userName)) {
                    model.name = tel;
                    // Masks numbers of 11 or more characters to first three and last three, e.g.
                    // "138***678"; a null tel makes Length throw and the empty catch leaves name
                    // null.
                    if (model.name.Length >= 11) {
                        model.name = model.name.Substring(0, 3) + "***" + model.name.Substring(model.name.Length - 3);
                    }
                }
                else {
                    model.name = userName;
                }

            }
            catch (Exception) {
            }
            model.createTime = DateTime.Now;

            object id = null;

            try {
                // A failed insert is logged with the model serialized as JSON and rethrown, so no
                // token is issued.
                id = Insert(model);
            }
            catch (Exception e) {
                Log.Error("UserShipperService.Register", e.Message + ":" + model.ToJson());
                throw e;
            }

            try {
                // Applies coupons waiting for this phone number to the new id; any failure is
                // ignored so registration still succeeds.
                new UserDiscountService().SetDiscountToUser(tel, id.ToString().ToGuid());
            }
            catch (Exception) {
            }

            // The returned token uses user type 1, the same value the login methods use.
            var loginEntity = AppService.LoginTokenService.AddToken(id.ToString(), 1);

            return loginEntity;
        }

        /// <summary>
        /// Creates an account like Register but without the existing-number check, the
        /// number-prefix check or setting status.
        /// </summary>
        public LoginToken RegisterFor188(string tel, string pwd, string userName = null) {
            var model = new UserShipper();
            var salt = Utils.GetCheckCode(6);

            model.tel = tel;
            model.salt = salt;

            model.pwd = CreatePwd(pwd, salt);
            try {
                if (string.IsNullOrEmpty(userName)) {
                    model.name = tel;
                    if (model.name.Length >= 11) {
                        model.name = model.name.Substring(0, 3) + "***" + model.name.Substring(model.name.Length - 3);
                    }
                }
                else {
                    model.name = userName;
                }

            }
            catch (Exception) {
            }


            model.createTime = DateTime.Now;

            var id = Insert(model);
            try {
                new UserDiscountService().SetDiscountToUser(tel, id.ToString().ToGuid());
            }
            catch (Exception) {
            }

            var loginEntity = AppService.LoginTokenService.AddToken(id.ToString(), 1);


            return loginEntity;
        }

        private void SetDriverInvite(string inviteCode, object id) {
            if (!string.IsNullOrEmpty(inviteCode)) {
                inviteCode = inviteCode.ToString().ToUpper();
                var adman = AppService.UserBusinessService.GetByUniqCode(inviteCode);
                if (adman != null) {
                    var cityid = new AreaService().GetAreaByName(adman.city).cityId;
                    var carTypeId = new CarTypeDictionaryService().GetModelByCarCode(adman?.carType.ToString())?.id.ToString();
                    var driverInviteSettingId = new DriverInviteSettingService().GetModelByAreaIdAndCarTypeId(cityid, carTypeId)?.id;
                    if (inviteCode.Equals(adman?.uniqCode) && driverInviteSettingId.HasValue) {
                        new DriverInviteCorrelationService().Add(new DriverInviteCorrelation {
                            userId = adman.id,
                            inviteUserId = Guid.Parse(id.ToString()),
                            driverInviteSettingId = driverInviteSettingId.Value,
                            remorks = "司机注册关联"
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Returns the output of DESEncrypt.Encrypt over the password and the record's salt, or ""
        /// for null or empty input; the same password and salt give the same stored value, which
        /// ChangePwd and ChangePayPwd rely on by reusing the stored salt.
        /// </summary>
        public string CreatePwd(string pwd, string salt) {
            if (!string.IsNullOrEmpty(pwd) && pwd.Length > 0) {


                var pwdSalt = DESEncrypt.Encrypt(pwd, salt);
                return pwdSalt;
            }
            else {
                return "";
            }

        }


        /// <summary>
        /// 修改密码
        /// </summary>
        public void ChangePwd(string tel, string pwd, int type) {
            // An unknown tel leaves model null and throws on the next line; the stored salt is
            // reused, not regenerated.
            var model = GetByTel(tel);


            model.pwd = CreatePwd(pwd, model.salt);
            Save(model);
        }

        /// <summary>
        /// 修改手机号
        /// </summary>
        public void ChangeTel(string userId, string tel) {
            var model = GetById(userId);

            // Rejects any number already registered, including the user's own current one, before
            // replacing tel; a null model from an unknown userId throws when tel is set.
            var m = GetByTel(tel);
            if (m != null) {
                throw new BybExecptionExt("手机号已注册");
            }
            model.tel = tel;
            Save(model);
        }



        public void Lock(string id, bool islock, string msg) {
            try {
                // The isLock!=@0 filter makes repeating the same state a no-op. Locking also
                // updates the user's login tokens through LoginTokenService, even when the row was
                // already locked, and every failure is swallowed.
                DbHelper.CurrentDb.Execute("update [UserShipper] set isLock=@0,lockMsg=@1,updateTime=GETDATE() where id=@2 and  isLock!=@0", islock, msg, id);
                if (islock) {
                    new LoginTokenService().UpdateLoginToken(id);
                }
            }
            catch {
            }
        }

        public void Lock(List<string> ids, bool islock, string msg) {
            try {
                // Removes null or blank ids from the caller's own list, then binds the list to the
                // IN clause. This batch form does not touch login tokens, and failures are
                // swallowed.
                ids.RemoveAll(item => item == null || item.Trim() == "");
                var sql = "update [UserShipper] set isLock=@0,lockMsg=@1,updateTime=GETDATE() where id in(@2) and  isLock!=@0";
                DbHelper.CurrentDb.Execute(sql, islock, msg, ids);
            }
            catch {
            }
        }

        public UserShipper GetByThirdPartyId(string thirdPartyId, int loginType) {
            // loginType 2 searches openid_zfb, 3 searches openid_apple, and any other value,
            // including 1 and 0, searches openid_wx.
            var sql = "SELECT * FROM [UserShipper] WHERE openid_wx=@0";
            //支付宝登录类型
            if (loginType == 2) {
                sql = "SELECT * FROM [UserShipper] WHERE openid_zfb=@0";
                //苹果登录类型
            }
            else if (loginType == 3) {
                sql = "SELECT * FROM [UserShipper] WHERE openid_apple=@0";
            }
            return FirstOrDefault(sql, thirdPartyId);
        }

        /// <summary>
        /// 第三方登录
        /// </summary>
        public LoginToken LoginThirdParty(string thirdPartyId, string userid, int thirdPartyType) {
            // Rejects an empty id or one whose ToGuid result is Guid.Empty, since WeChat and
            // Alipay ids are stored as Guids.
            if (string.IsNullOrEmpty(thirdPartyId) || (Guid.Empty.Equals(thirdPartyId.ToGuid()))) {
                throw new BybExecptionExt("第三方登录失败");
            }

            var user = GetByThirdPartyId(thirdPartyId, thirdPartyType);

            if (user != null) {
                //解决问题：第三方登录进入我的，点击一键登录手机号，登录后看到的是同一个第三方的数据 
                if (!string.IsNullOrEmpty(userid)) {
                    // With a userid supplied, the third-party match only confirms the id exists,
                    // and the record actually logged in and updated is the one with that userid;
                    // an unknown userid ends in the not-found error below.
                    user = GetById(userid);
                }
            }
            else {
                // ThirdPartyRegister issues a token that is not used here; the record is re-read
                // and a second token is created below.
                ThirdPartyRegister(thirdPartyId, thirdPartyType);
                user = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            }
            if (user == null) {
                throw new BybExecptionExt("第三方登录用户不存在");
            }
            // Profile data is copied from the stored third-party record: type 1 from the WeChat
            // record, type 2 from the Alipay record, where gender "f" maps to 2 and anything else
            // to 1. Other types save the user unchanged.
            switch (thirdPartyType) {
                case 1:
                    var thirdPartyWx = new LoginByThridPartyWxService().GetModel(thirdPartyId.ToGuid());
                    user.name = thirdPartyWx.nickname;
                    user.avatar = thirdPartyWx.headimgurl;
                    user.sex = thirdPartyWx.sex;
                    break;
                case 2:
                    var thirdPartyZfb = new LoginByThridPartyAliPayService().GetModel(thirdPartyId.ToGuid());
                    user.name = thirdPartyZfb.nick_name;
                    user.avatar = thirdPartyZfb.avatar;
                    user.sex = thirdPartyZfb.gender == "f" ? 2 : 1;
                    break;
            }
            Save(user);

            var loginEntity = AppService.LoginTokenService.AddToken(user.id.ToString(), 1);
            return loginEntity;
        }

        /// <summary>
        /// 苹果登录
        /// </summary>
        public LoginToken LoginApple(string thirdPartyId, string userid, int thirdPartyType, string name, string headurl) {
            // Apple ids are kept as plain strings, so unlike LoginThirdParty there is no Guid
            // check, and an existing user is used as found.
            if (string.IsNullOrEmpty(thirdPartyId)) {
                throw new BybExecptionExt("第三方登录失败");
            }

            var user = GetByThirdPartyId(thirdPartyId, thirdPartyType);


            if (user != null) {

            }
            else {
                ThirdPartyRegister(thirdPartyId, thirdPartyType);
                user = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            }
            if (user == null) {
                throw new BybExecptionExt("第三方登录用户不存在");
            }

            // Name and avatar are overwritten with the supplied values even when they are null or
            // empty, and sex is set to 0.
            user.name = name;
            user.avatar = headurl;
            user.sex = 0;

            Save(user);

            var loginEntity = AppService.LoginTokenService.AddToken(user.id.ToString(), 1);
            return loginEntity;
        }

        /// <summary>
        /// 第三方辅助注册
        /// </summary>
        private string ThirdPartyRegister(string thirdPartyId, int thirdPartyType) {

            // Creates a record holding only a salt, the third-party id and the creation time, with
            // no phone or password; a duplicate id throws.
            var model = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (model != null) {
                throw new BybExecptionExt("用户已注册");
            }

            model = new UserShipper();
            var salt = Utils.GetCheckCode(6);

            model.salt = salt;
            // Type 1 stores a WeChat id and type 2 an Alipay id as Guids, type 3 stores the Apple
            // id as given, and any other type stores no id.
            if (thirdPartyType == 1) {
                model.openid_wx = thirdPartyId.ToGuid();
            }
            else if (thirdPartyType == 2) {
                model.openid_zfb = thirdPartyId.ToGuid();
            }
            else if (thirdPartyType == 3) {
                model.openid_apple = thirdPartyId;
            }
            model.createTime = DateTime.Now;

            var id = Insert(model);

            var loginEntity = AppService.LoginTokenService.AddToken(id.ToString(), 1);

            return loginEntity.token;
        }

        /// <summary>
        /// Binds tel to the user userid. If the number is free it is simply set; if another record
        /// holds it, that record absorbs this user's third-party ids and the login session moves to
        /// it. False only when userid matches no user.
        /// </summary>
        public bool ThirdPartyIsBingTel(string userid, string tel) {
            var model = GetById(userid);
            if (model != null) {
                var isOk = GetByTel(tel);
                if (isOk == null) {
                    model.tel = tel;
                    Save(model);
                    return true;
                }
                else {
                    var tuser = GetByTel(tel);
                    if (tuser != null) {
                        // The WeChat id is merged only when the number's record has none and this
                        // user has one; the source record is then deleted. Both holding one
                        // throws.
                        if (tuser.openid_wx.ToString() == "" || tuser.openid_wx == null) {
                            if (model.openid_wx.ToString() != "" && model.openid_wx != null) {
                                tuser.openid_wx = model.openid_wx;
                                tuser.name = model.name;
                                tuser.avatar = model.avatar;
                                tuser.mobileId = model.mobileId;
                                Remove(userid);
                            }
                        }
                        else {
                            if (model.openid_wx.ToString() != "" && model.openid_wx != null) {
                                throw new BybExecptionExt("该手机号已和微信绑定");
                            }
                        }

                        // Same merge rule for the Alipay id: copied with name, avatar and mobileId
                        // when the number's record lacks it, refused when both have one.
                        if (tuser.openid_zfb.ToString() == "" || tuser.openid_zfb == null) {
                            if (model.openid_zfb.ToString() != "" && model.openid_zfb != null) {
                                tuser.openid_zfb = model.openid_zfb;
                                tuser.name = model.name;
                                tuser.avatar = model.avatar;
                                tuser.mobileId = model.mobileId;
                                Remove(userid);
                            }
                        }
                        else {
                            if (model.openid_zfb.ToString() != "" && model.openid_zfb != null) {
                                throw new BybExecptionExt("该手机号已和支付宝绑定");
                            }
                        }

                        if (String.IsNullOrEmpty(tuser.openid_apple)) {
                            if (!String.IsNullOrEmpty(model.openid_apple)) {
                                tuser.openid_apple = model.openid_apple;
                                // For the Apple id, an empty name or avatar on the source keeps
                                // the target's; a still-empty name is masked from tel, e.g.
                                // "138***678".
                                tuser.name = String.IsNullOrEmpty(model.name) ? tuser.name : model.name;
                                if (string.IsNullOrEmpty(tuser.name) && tel.Length > 10) {
                                    tuser.name = tel.Substring(0, 3) + "***" + tel.Substring(tel.Length - 3);
                                }
                                tuser.avatar = String.IsNullOrEmpty(model.avatar) ? tuser.avatar : model.avatar;
                                tuser.mobileId = model.mobileId;
                                Remove(userid);
                            }
                        }
                        else {
                            if (!String.IsNullOrEmpty(model.openid_apple)) {
                                throw new BybExecptionExt("该手机号已和苹果账号绑定");
                            }
                        }

                        Save(tuser);
                        // The session token held under the old userid is re-pointed at the
                        // surviving record with UpdateUUID, so the client stays logged in as the
                        // merged account.
                        var loginEntity = AppService.LoginTokenService.GetToken(userid, 1);
                        if (loginEntity != null) {
                            var userLogin = AppService.LoginTokenService.UpdateUUID(tuser.id.ToString(), 1, loginEntity.token, loginEntity.id.ToString());
                        }

                    }
                    return true;
                }
            }
            return false;
        }

        #region 唤醒用户短信公告
        /// <summary>
        /// Runs in a transaction: up to 1000 users created after a fixed date and between three and
        /// four minutes ago, counted in DATEDIFF minute boundaries, are fetched newest first; an
        /// empty result commits and returns early.
        /// </summary>
        public void NoticeUser() {
            try {
                DbHelper.CurrentDb.BeginTransaction();
                var list = GetTopList(1000, " createtime>'2021-12-07' and DATEDIFF(minute,createtime,GETDATE())>=3 and DATEDIFF(minute,createtime,GETDATE())<=4 ", "createtime desc");
                if (list != null && !list.Any()) {
                    DbHelper.CurrentDb.CompleteTransaction();
                    return;
                }
                foreach (var user in list) {
                }
            }
            catch (Exception) {
                // Any exception aborts the transaction and is rethrown, so the caller sees the
                // failure.
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }
            DbHelper.CurrentDb.CompleteTransaction();
        }
        #endregion

        #region 渠道下载APP
        /// <summary>
        /// 问卷调查
        /// </summary>
        /// <returns></returns>
        public List<UserShipper> GetUserQuestionnaireList() {
            // Type-1 users with a non-blank tel and an order finished between 48 and 24 hours ago.
            // With now at 12:00, an order finished at 10:00 the previous day (26 hours) qualifies
            // and one finished at 20:00 (16 hours) does not; SQL Server ignores trailing spaces,
            // so != ' ' also excludes ''.
            return Query<UserShipper>(@"SELECT * FROM [UserShipper] AS U WHERE EXISTS(SELECT * FROM [Order] WHERE GETDATE()>=(DATEADD(HOUR,24,finishTime)) AND finishTime>=(DATEADD(HOUR,-48,GETDATE())) AND shipperId=U.id) AND U.type = 1 AND U.tel != ' '").ToList();
        }
        #endregion

        #region 用户领取优惠券
        /// <summary>
        /// 领券中心
        /// </summary>
        /// <returns></returns>
        public List<UserShipper> GetUserDiscountList() {
            // Users with a non-empty tel whose id appears as shipperId on at least one order.
            return Query<UserShipper>(@"SELECT * FROM [UserShipper] WHERE  tel !='' AND id IN (SELECT  shipperId FROM  [Order] GROUP BY shipperId )").ToList();
        }
        #endregion

        #region 支付宝支付2018-07
        /// <summary>
        /// Static, so it serializes PayInfoFee and PayShipperCharge across all instances, though
        /// only within one process.
        /// </summary>
        private static object lockPayOrderObject = new object();
        /// <summary>
        ///支付费用
        /// </summary>
        public bool PayInfoFee(string orderNo, int type, decimal amount, string userid, int paytype, string flag) {
            // Writes an account log of type 10 recording amount and the user's current onBalance
            // and totalBalance under orderNo; the balances themselves are not changed.
            lock (lockPayOrderObject) {
                try {
                    DbHelper.CurrentDb.BeginTransaction();
                    decimal onAmount = amount;
                    //修改账单
                    #region 用户充值
                    var user = new UserShipperService().GetById(userid);
                    var accountLog = new AccountLog();
                    accountLog.createTime = DateTime.Now;
                    accountLog.fromUser = user.name;
                    accountLog.giveby = 2;
                    accountLog.remark = flag;
                    accountLog.type = 10;
                    accountLog.userId = user.id;
                    accountLog.brokerage = 0;
                    accountLog.fromName = "C端";
                    accountLog.amount = onAmount;
                    accountLog.parentId = user.id;
                    accountLog.parentName = user.name;
                    accountLog.onAmount = user.onBalance;
                    accountLog.offAmount = 0;
                    accountLog.totalBalance = user.totalBalance;
                    accountLog.outTransNo = orderNo;
                    accountLog.userType = 1;
                    DbHelper.CurrentDb.Insert(accountLog);

                    #endregion
                    DbHelper.CurrentDb.CompleteTransaction();
                    return true;
                }
                catch (Exception) {
                    DbHelper.CurrentDb.AbortTransaction();
                    // Any failure, such as a null user from an unknown userid, aborts the
                    // transaction and returns false instead of throwing.
                    return false;
                }
            }
        }
        #endregion

        #region 第三方支付2018-08
        /// <summary>
        /// Used only by PayWelfareDiscount, so a coupon purchase can run at the same time as a
        /// charge payment.
        /// </summary>
        private static object lockBuyDiscountObject = new object();

        public bool PayShipperCharge(string orderNo, int type, decimal amount, string userid, int paytype, decimal payAmount) {
            // Credits amount to both totalBalance and onBalance, saves the user, and logs the
            // charge with the new total. Example: totalBalance 50 and amount 20 give 70 on the
            // user and in the log.
            lock (lockPayOrderObject) {
                try {
                    DbHelper.CurrentDb.BeginTransaction();
                    decimal onAmount = amount;
                    //修改账单
                    #region 用户充值
                    var user = new UserShipperService().GetById(userid);
                    user.totalBalance += onAmount;
                    user.onBalance += onAmount;

                    DbHelper.CurrentDb.Save(user);

                    new UserShipperChargeLogService().Insert(new UserShipperChargeLog {
                        orderTradeNo = orderNo,
                        userId = userid.ToGuid(),
                        type = type,
                        city = user.city,
                        status = 1,
                        amount = onAmount,
                        payType = paytype,
                        remorks = "用户充值",
                        createTime = DateTime.Now,
                        totalBalance = user.totalBalance,
                        payAmount = payAmount
                    });

                    #endregion
                    DbHelper.CurrentDb.CompleteTransaction();

                    // The success message is sent after the commit, so the balance change is
                    // already stored when it goes out.
                    new OrderService().SendMsg(userid.ToGuid(), orderNo, "充值成功", MsgGetType.账户类信息, 0, 1, 0, "");
                    return true;
                }
                catch (Exception) {
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// Completes a coupon purchase from its buy log for userid and orderNo: discountCount
        /// coupons are inserted, the log is marked status 1, and payAmount is deducted for paytype
        /// 3 from the user's totalBalance or for paytype 4 from the enterprise balance.
        /// </summary>
        public bool PayWelfareDiscount(string orderNo, int type, decimal amount, string userid, int paytype) {
            lock (lockBuyDiscountObject) {
                try {
                    DbHelper.CurrentDb.BeginTransaction();
                    decimal onAmount = amount;
                    //修改账单
                    #region 用户获得优惠券
                    var user = new UserShipperService().GetById(userid);
                    var replaceLog = new UserBuyDiscountLogService().GetBuyDiscountLog(userid, orderNo);
                    // One UserDiscount row per purchased coupon, each of getType 8 with an expiry
                    // 1000 years ahead; a discountCount of 3 inserts three rows.
                    for (int i = 0; i < replaceLog.discountCount; i++) {
                        new UserDiscountService().Insert(new UserDiscount {
                            discountId = replaceLog.discountId,
                            userId = userid.ToGuid(),
                            createTime = DateTime.Now,
                            amount = replaceLog.amount,
                            status = 0,
                            area = user.city,
                            getType = 8,
                            timeOutDate = DateTime.Now.AddYears(1000),
                            tel = user.tel
                        });
                    }
                    replaceLog.status = 1;
                    DbHelper.CurrentDb.Save(replaceLog);
                    if (paytype.Equals(3)) {
                        // Only totalBalance is reduced, onBalance is left as is. Example:
                        // totalBalance 100 and payAmount 30 give 70, and that new total is written
                        // to the charge log.
                        user.totalBalance -= replaceLog.payAmount;
                        new UserShipperChargeLogService().Insert(new UserShipperChargeLog {
                            orderTradeNo = orderNo,

                            userId = userid.ToGuid(),
                            type = type,
                            city = user.city,
                            status = 1,
                            amount = amount,
                            payType = paytype,
                            remorks = "用户购买搬运卡",
                            createTime = DateTime.Now,
                            totalBalance = user.totalBalance,

                        });
                    }
                    DbHelper.CurrentDb.Save(user);
                    if (paytype.Equals(4)) {
                        var entSetting = new EnterpriseSettingService().GetModelByUserId(userid.ToGuid());
                        entSetting.balance -= replaceLog.payAmount;
                        DbHelper.CurrentDb.Save(entSetting);
                    }

                    #endregion
                    DbHelper.CurrentDb.CompleteTransaction();
                    return true;
                }
                catch (Exception) {
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }
        }
        #endregion

        #region 注销账户
        public UserShipper GetZhuxiaoTel(string tel) {
            // Finds a record whose tel starts with the given number but is not equal to it, e.g.
            // 13812345678 matches "13812345678x".
            return FirstOrDefault("SELECT * FROM [UserShipper] WHERE tel <> @0 and tel LIKE '' +@0 + '%'  ", tel);
        }
        #endregion
        #region 第三方一键登录
        /// <summary>
        /// Holds the response fields showTel reads: Code decides success and
        /// GetMobileResultDTO.Mobile carries the number; the property names mirror the response
        /// JSON.
        /// </summary>
        public class Onekey {
            public string Message { get; set; }
            public string RequestId { get; set; }
            public string Code { get; set; }

            public GetMobileResultDTO GetMobileResultDTO { get; set; }
        }
        /// <summary>
        /// Nested result object whose Mobile value showTel returns as the phone number.
        /// </summary>
        public class GetMobileResultDTO {
            public string Mobile { get; set; }
        }
        #endregion
    }

}
