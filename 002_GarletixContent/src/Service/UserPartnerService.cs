/*
 * Stores, queries and signs in UserPartner rows on top of ServiceBase<UserPartner>. The filter
 * methods turn a dictionary of conditions into a numbered-parameter WHERE fragment. They pass it
 * either to DbHelper.CurrentDb.Page or to ServiceBase.Query. Referral counts follow the
 * firstParent column. The phone login paths check an SMS code, look the user up by tel, register
 * the user if absent and re-read the row, reject locked accounts, and issue a LoginToken.
 * Third-party login finds the row by openid_wx or openid_zfb, registers it on a miss, copies the
 * profile from the stored third-party record, then saves it and issues a token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using Garletix.Common;
using WxPayAPI;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
    public class UserPartnerService : ServiceBase<UserPartner>
    {
        /// <summary>
        /// Static, so every UserPartnerService instance shares this single lock object.
        /// </summary>
        private static object lockPayOrderObject = new object();
        public void Add(UserPartner model)
        {
            // Writes the model exactly as the caller filled it; no defaults, salt or timestamps
            // are set here, unlike Register.
            this.Insert(model);
        }
        public void Modify(UserPartner model)
        {
            this.Update(model);
        }
        
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [UserPartner] set {0}", strWhere);
            int count = this.Execute(sql);
            return count > 0;
        }
        public bool Remove(string id)
        {
            // Any exception from Delete becomes false. A call whose id matches no row still
            // returns true, because only an exception makes it false.
            try
            {
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public Page<UserPartner> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starting with "1=1" lets every filter be added with a leading AND, whichever keys
            // are present.
            string where = " WHERE 1=1 ";
            List<object> objs = new List<object>();
            if (conditions.Count > 0)
            {
                // index is raised exactly once per appended placeholder, and objs gets its value
                // at the same time, so @n binds to objs[n]. Example: {"name":" ab ",
                // "ordercount":"5"} gives "AND ( name like @0 or tel like @0 ) AND ordercount>=@1"
                // with objs ["ab","5"].
                int index = 0;
                foreach (var item in conditions)
                {
                    // Keys are matched case-insensitively. The named cases add their clause even
                    // for an empty value; only the default branch skips empty values.
                    switch (item.Key.ToLower())
                    {
                        // The value is trimmed but not wrapped in %, so this is an exact match on
                        // name or tel unless the value carries its own wildcards. The one value
                        // serves both uses of @0.
                        case "name":
                            where += string.Format(" AND ( name like @{0} or tel like  @{0} ) ", index);
                            index++;
                            objs.Add(item.Value.Trim());
                            break;
                        case "star":
                            string valueStar = item.Value;
                            where += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            objs.Add(valueStar);
                            break;
                        case "end":
                            string valueEnd = item.Value;
                            where += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            objs.Add(valueEnd);
                            break;
                        // In this method the islock key filters the userLevel column. PageService
                        // sends the same key to the islock column.
                        case "islock":
                            string valuelock = item.Value;
                            where += string.Format(" AND userLevel=@{0}", index);
                            index++;
                            objs.Add(valuelock);
                            break;
                        case "areaname":
                            string valueArea = item.Value;
                            where += string.Format(" AND areaName like '%' + @{0} + '%'", index);
                            index++;
                            objs.Add(valueArea);
                            break;
                        case "ordercount":
                            string valuecount = item.Value;
                            where += string.Format(" AND ordercount>=@{0}", index);
                            index++;
                            objs.Add(valuecount);
                            break;
                        // childUserCount is a stored column here, not computed by counting
                        // children.
                        case "childusercount":
                            string valuechildusercount = item.Value;
                            where += string.Format(" AND childUserCount>=@{0}", index);
                            index++;
                            objs.Add(valuechildusercount);
                            break;
                        // Filters on the city of a linked UserPoint row through a subquery, not on
                        // a UserPartner column.
                        case "city":
                            string valuecity = item.Value;
                            where += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like '%' + @{0} + '%' ) ", index);
                            index++;
                            objs.Add(valuecity);
                            break;
                        default:
                            // The key text becomes the column name, so callers must pass real
                            // column names for keys not listed above.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", item.Key, index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            // orderby is appended right after the filters and must therefore begin with ORDER BY,
            // or be empty. The text passed starts at WHERE, so the select list and table are not
            // written here.
            var models = DbHelper.CurrentDb.Page<UserPartner>(pageIndex, pageSize, where, objs.ToArray());
            return models;
        }
        
        public Page<UserPartner> PageService(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Only rows with channelUser=1 can appear, before any caller filter is applied.
            string where = " WHERE channelUser=1 ";
            List<object> objs = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            where += string.Format(" AND ( name like @{0} or tel like  @{0} ) ", index);
                            index++;
                            objs.Add(item.Value.Trim());
                            break;
                        case "star":
                            string valueStar = item.Value;
                            where += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            objs.Add(valueStar);
                            break;
                        case "end":
                            string valueEnd = item.Value;
                            where += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            objs.Add(valueEnd);
                            break;
                        // Unlike Page, this key filters the islock column itself.
                        case "islock":
                            string valuelock = item.Value;
                            where += string.Format(" AND islock=@{0}", index);
                            index++;
                            objs.Add(valuelock);
                            break;
                        case "areaname":
                            string valueArea = item.Value;
                            where += string.Format(" AND areaName like '%' + @{0} + '%'", index);
                            index++;
                            objs.Add(valueArea);
                            break;
                        case "ordercount":
                            string valuecount = item.Value;                            
                            where += string.Format(" AND ordercount>=@{0}", index);
                            index++;
                            objs.Add(valuecount);
                            break;
                        case "childusercount":
                            string valuechildusercount = item.Value;
                            where += string.Format(" AND childUserCount>=@{0}", index);
                            index++;
                            objs.Add(valuechildusercount);
                            break;
                        case "city":
                            string valuecity = item.Value;
                            where += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like '%' + @{0} + '%' ) ", index);
                            index++;
                            objs.Add(valuecity);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {

                                where += string.Format(" AND {0}=@{1} ", item.Key, index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            // A null conditions dictionary throws NullReferenceException at conditions.Count,
            // before anything is queried.
            var models = DbHelper.CurrentDb.Page<UserPartner>(pageIndex, pageSize, where, objs.ToArray());
            return models;
        }

        public Page<UserPartner> GetDriverList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Lists rows with the same filter-building scheme as Page, but the search and region
            // keys use substring matching.
            string where = " WHERE 1=1  ";
            List<object> objs = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // The @0 placeholder is reused for name, tel and carNo, each wrapped in %
                        // on both sides, so any of the three containing the trimmed text matches.
                        case "name":
                            where += string.Format(" AND ((name like '%' + @{0} + '%' or tel like '%' + @{0} + '%') OR (carNo like '%' + @{0} + '%'))", index);
                            index++;
                            objs.Add(item.Value.Trim());
                            break;
                        case "province"://省
                            // "-1" means no choice, so no clause is added. Province, city and
                            // village all test areaName, so when all three are set, areaName must
                            // contain all three strings.
                            if (item.Value!="-1")
                            {
                                where += string.Format(" AND areaName like '%' + @{0} + '%'", index);
                                index++;
                                objs.Add(item.Value);
                            }                            
                            break;
                        case "city"://市
                            if (item.Value != "-1")
                            {
                                where += string.Format(" AND areaName like '%' + @{0} + '%'", index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                        case "village"://区
                            if (item.Value != "-1")
                            {
                                where += string.Format(" AND areaName like '%' + @{0} + '%'", index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                        case "star":
                            string valueStar = item.Value;
                            where += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            objs.Add(valueStar);
                            break;
                        case "status":
                            string status = item.Value;
                            where += string.Format(" AND status=@{0}", index);
                            index++;
                            objs.Add(status);
                            break;
                        case "end":
                            string valueEnd = item.Value;
                            where += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            objs.Add(valueEnd);
                            break;
                       
                        // Keeps rows whose id appears in UserLeavelCorrelation.useId for the given
                        // userLeavelId.
                        case "userleavelid":
                            string userleavelid = item.Value;
                                where += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})",  index);
                                index++;
                                objs.Add(userleavelid);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {

                                where += string.Format(" AND {0}=@{1} ", item.Key, index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            var models = DbHelper.CurrentDb.Page<UserPartner>(pageIndex, pageSize, where, objs.ToArray());
            return models;
        }
        public List<UserPartner> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format(@"select top {0} * from [UserPartner] where {1} order by {2}", count, where, orderBy);
            return this.Query(sql).ToList();
        }

        public List<UserPartner> GetAllList(Dictionary<string, string> conditions, string orderby)
        {
            // Only top-level rows (parentId is null) are returned. The whole list is loaded
            // through ServiceBase.Query, without paging.
            string where = " WHERE 1=1 and parentId is Null ";
            List<object> objs = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            where += string.Format(" AND ((name like '%' + @{0} + '%' or tel like '%' + @{0} + '%') OR (carNo like '%' + @{0} + '%'))", index);
                            index++;
                            objs.Add(item.Value.Trim());
                            break;
                        // This city filter reads UserPartner.city directly, unlike Page, which
                        // goes through UserPoint.
                        case "city":
                            where += string.Format(" AND city like '%' + @{0} + '%'", index);
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "star":
                            string valueStar = item.Value;
                            where += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            objs.Add(valueStar);
                            break;
                        case "end":
                            string valueEnd = item.Value;
                            where += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            objs.Add(valueEnd);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {

                                where += string.Format(" AND {0}=@{1} ", item.Key, index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return this.Query(where, objs.ToArray()).ToList();
        }
        public List<UserPartner> GetAllDriverList(Dictionary<string, string> conditions, string orderby)
        {
            // Same as GetAllList, with the extra fixed filter type=2.
            string where = " WHERE 1=1 and type=2 and parentId is Null ";
            List<object> objs = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            where += string.Format(" AND ((name like '%' + @{0} + '%' or tel like '%' + @{0} + '%') OR (carNo like '%' + @{0} + '%'))", index);
                            index++;
                            objs.Add(item.Value.Trim());
                            break;
                        case "city":
                            where += string.Format(" AND city like '%' + @{0} + '%'", index);
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "star":
                            string valueStar = item.Value;
                            where += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            objs.Add(valueStar);
                            break;
                        case "end":
                            string valueEnd = item.Value;
                            where += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            objs.Add(valueEnd);
                            break;
                        case "validateStatus":
                            string validateStatus = item.Value;
                            where += string.Format(" AND validateStatus=@{0}", index);
                            index++;
                            objs.Add(validateStatus);
                            break;
                        case "isValidate":
                            string isValidate = item.Value;
                            where += string.Format(" AND isValidate=@{0}", index);
                            index++;
                            objs.Add(isValidate);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", item.Key, index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return this.Query(where, objs.ToArray()).ToList();
        }
        //获取当日总注册和大B司机用户数
        public int GetCurrentUserCount(Dictionary<string, string> conditions)
        {

            // The SQL has no WHERE clause, so each condition is appended with AND onto the ON
            // clause of the Device join; for inner joins, that filters just as a WHERE would. The
            // count covers joined rows, so a user with two matching Device rows adds two.
            string sql = "SELECT COUNT(1) FROM [UserPartner] A INNER JOIN UserPoint B ON A.id=B.userId INNER JOIN Device D on A.id=D.userid";
            List<object> objs = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "city":
                            sql += string.Format(" AND B.city like '%' + @{0} + '%'", index);
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "star":
                            string valueStar = item.Value;
                            sql += string.Format(" AND A.createTime>=@{0}", index);
                            index++;
                            objs.Add(valueStar);
                            break;
                        case "end":
                            string valueEnd = item.Value;
                            sql += string.Format(" AND A.createTime<=@{0}", index);
                            index++;
                            objs.Add(valueEnd);
                            break;
                        // The terminaltype key maps to Device.appType.
                        case "terminaltype":
                            string terminaltype = item.Value;
                            sql += string.Format(" AND D.appType=@{0}", index);
                            index++;
                            objs.Add(terminaltype);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", item.Key, index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // The result is read as the scalar COUNT, with placeholders bound in the order they
            // were appended.
            return this.ExecuteScalar<int>(sql, objs.ToArray());
        }
        //企业列表
        public Page<UserPartner> GetEnterpriseUserList(int pageIndex, int pageSize, Guid userId)
        {
            // Only id, name, tel and status are selected, so the other properties of the returned
            // rows keep their defaults. userId is matched against
            // EnterpriseCorrelation.enterpriseId.
            string sql = "SELECT U.id,U.name,U.tel,U.status FROM [UserPartner] U INNER JOIN  EnterpriseCorrelation E ON U.id=E.userId WHERE E.enterpriseId=@0 ";
            Page<UserPartner> Page = DbHelper.CurrentDb.Page<UserPartner>(pageIndex, pageSize, sql, userId);
            return Page;
        }
        //获取平台vip司机数量
        public int GetPlatformUserVipCount()
        {
            // Counts rows with type 2 and isVIPUser=1, with no date or region filter.
            string sql = "SELECT COUNT(1) FROM [UserPartner] WHERE type=2 AND isVIPUser=1 ";
            return this.ExecuteScalar<int>(sql);
        }
        /// <summary>
        /// 批量删除用户
        /// </summary>
        public bool Delete(string ids)
        {
            // Empty pieces from doubled or trailing commas are dropped. Remove catches its own
            // errors, so a failed id does not stop the loop or change the result. Only a null ids
            // string reaches the catch and returns false.
            try
            {
                var arr = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in arr)
                {
                    this.Remove(id);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
       
        public string GetImgId(string content)
        {
            // The path is cut from "/upload" up to the last "?", or to the end when there is none.
            // "x/upload/a.jpg?v=1" becomes "/upload/a.jpg". Content without "/upload", or null
            // content, makes FormatContent return null, and this method then returns "".
            string imgPath = FormatContent(content);
            // When no picture matches the path, the ?. yields null, which the next line turns into
            // "".
            var res = imgPath != null ? new PictureService().GetPictureByPath(imgPath)?.id.ToString() : "";
            return res == null ? "" : res;
        }

        private string FormatContent(string content)
        {
            int index, lastIndex;
            string res;
            try
            {
                // IndexOf returns -1 when "/upload" is absent. Substring then throws
                // ArgumentOutOfRangeException, which the catch turns into null. A "?" placed
                // before "/upload" gives a negative length and ends the same way.
                index = content.IndexOf("/upload");
                lastIndex = content.LastIndexOf("?");
                if (lastIndex < 0) lastIndex = content.Length;
                res = content.Substring(index, lastIndex - index);
            }
            catch
            {
                res = null;
            }
            return res;
        }
        public UserPartner GetById(string id)
        {
            // Returns null when no row has this id; ChangeTel and ThirdPartyIsBingTel depend on
            // that.
            var model = this.FirstOrDefault("SELECT * FROM [UserPartner] WHERE id=@0", id);                     
            return model;
        }


        /// <summary>
        /// 修稿支付密码
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="pwd"></param>
        public void ChangePayPwd(string tel, string pwd)
        {
            // The pay password is encrypted with the same per-user salt as the login password. A
            // tel with no row leaves u null, and the next line throws NullReferenceException.
            var u = GetByTel(tel);
            u.payPwd = CreatePwd(pwd, u.salt);
            this.Save(u);
        }

        /// <summary>
        /// 根据城市标识符获取该用户信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<UserPartner> GetByCity(string id)
        {
            // There is no ORDER BY, so which 10 matching rows come back is up to the database.
            string sql = "SELECT top 10 * FROM [UserPartner] WHERE city=@0";
            return this.Query(sql, id).ToList();
        }

        /// <summary>
        /// 查询合伙人累计下单数量
        /// </summary>
        /// <returns></returns>
        public int GetTotalChildOrderCount(string userid)
        {
            try
            {
                // Sums ordercount over direct children only (rows whose firstParent is this user).
                // Any exception comes back as 0, so a failure looks the same as no orders.
                var sql = "select  sum(ordercount) from userpartner where firstParent=@0";
                int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
                return count;
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 今日，邀请的客户量
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public int GetMyTotalUserCountByDay(string userid,DateTime daytime,int type)
        {
            try
            {
                // The time of day is dropped, so the window runs from midnight of daytime's date
                // to midnight of the next day. Because the end test is <=, a row exactly at that
                // next midnight is counted. Example: daytime at 15:30 on day D covers D 00:00
                // through D+1 00:00.
                var startdatetime=daytime.ToString("yyyy-MM-dd");
                var enddatetime=daytime.AddDays(1).ToString("yyyy-MM-dd");
                //以服务协议签署时间为准
                string sql = "select  count(1) from userpartner where firstParent=@0 and serviceInviteTime>=@2 and serviceInviteTime<=@3 and isOldUser=@1  and serviceInviteTime>'2025-9-9 16:00:00'";
                // Placeholders follow argument order: @0 is userid, @1 is type (compared with
                // isOldUser), and @2/@3 are the window bounds. RegPartner and Register set
                // isOldUser to 1 when the given orderCount is above 0, and to 0 otherwise. The SQL
                // also has a fixed lower bound on serviceInviteTime.
                int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid, type, startdatetime, enddatetime);
                return count;
            }
            catch (Exception)
            {
                return 0;
            }

        }
        /// <summary>
        /// 本月推广客户量
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public int GetMyTotalUserCountByMonth(string userid, DateTime daytime, int type)
        {
            try
            {
                // The window starts on daytime's date and ends the same day of the next month. It
                // is a calendar month only when the caller passes the first day; a daytime on the
                // 15th covers the 15th to the next month's 15th.
                var startdatetime = daytime.ToString("yyyy-MM-dd");
                var enddatetime = daytime.AddMonths(1).ToString("yyyy-MM-dd");
                string sql = "select  count(1) from userpartner where firstParent=@0 and serviceInviteTime>=@2 and serviceInviteTime<=@3 and  isOldUser=@1  and serviceInviteTime>'2025-9-9 16:00:00'";
                int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid, type, startdatetime, enddatetime);
                return count;
            }
            catch (Exception)
            {
                return 0;
            }

        }
        /// <summary>
        /// 年度推广客户量
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public int GetMyTotalUserCountByYear(string userid, DateTime daytime, int type)
        {
            try
            {
                var startdatetime = daytime.ToString("yyyy-MM-dd");
                // A 365-day span, not AddYears, so a window that crosses a leap day ends one date
                // earlier than the same date next year.
                var enddatetime = daytime.AddDays(365).ToString("yyyy-MM-dd");
                string sql = "select  count(1) from userpartner where firstParent=@0 and serviceInviteTime>=@2 and serviceInviteTime<=@3 and isOldUser=@1  and serviceInviteTime>'2025-9-9 16:00:00'";
                int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid, type, startdatetime, enddatetime);
                return count;
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 历史推广客户量
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public int GetMyTotalUserCount(string userid)
        {
            try
            {
                // All direct children, with no date, isOldUser or fixed-time filter, so this can
                // exceed the sum of the periodic counts.
                var sql = "select  count(1) from userpartner where firstParent=@0 ";
                int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
                return count;

            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 我的合伙人列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<UserPartner> GetMyPartnerList(string userId,int page,int pageSize)
        {
            // Direct children of userId, newest first, paged by DbHelper.
            var sql = " where firstParent=@0  order by createTime desc";
            var page1 = DbHelper.CurrentDb.Page<UserPartner>(page, pageSize,sql,userId);
            return page1;
        }

        /// <summary>
        /// 获取合伙人排行榜
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<UserPartner> GetPartnerRankingList(string userId, int page, int pageSize)
        {
            // Ranks every row in the table by the stored childUserCount, highest first; the userId
            // argument plays no part in the SQL.
            var sql = " where 1=1  order by childUserCount desc";
            var page1 = DbHelper.CurrentDb.Page<UserPartner>(page, pageSize, sql);
            return page1;
        }

        /// <summary>
        /// 获取全平台推广用户列表
        /// </summary>
        /// <returns></returns>
        public Page<UserPartner> GetAllInviteUserList(string userId, int page, int pageSize)
        {
            // A row counts as invited when firstParent is neither null nor Guid.Empty, which is
            // the value RegPartner uses to detect a user without a parent.
            var sql = " where firstParent is not null and firstParent!='00000000-0000-0000-0000-000000000000' order by createtime desc";
            var query = DbHelper.CurrentDb.Page<UserPartner>(page, pageSize, sql);
            return query;
        }

        /// <summary>
        /// 获取下面合伙人列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<UserPartner> GetChildPartnerList(string userId)
        {
            // Same rows and order as GetMyPartnerList, but loaded all at once through
            // ServiceBase.Query.
            var sql = " where firstParent=@0  order by createTime desc";
            var list = this.Query(sql, userId).ToList();           
            return list;
        }

        public UserPartner GetByUser(string name)
        {
            // TOP 100 has no ORDER BY, so when several rows share a name, FirstOrDefault returns
            // whichever one the database yields first.
            UserPartner model = this.FirstOrDefault("SELECT top 100 * FROM [UserPartner] WHERE name=@0", name);

            return model;
        }

        public UserPartner GetByUserAndType(string name, int type)
        {
            UserPartner model = this.FirstOrDefault("SELECT top 100 * FROM [UserPartner] WHERE name=@0 and type=@1", name, type);

            return model;
        }
        /// <summary>
        /// 获取当前账户
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public UserPartner GetByTel(string tel)
        {
            // Returns the first row with this tel, or null. Register, Login and RegPartner use it
            // for the duplicate check and to re-read a row they just inserted.
            return this.FirstOrDefault("SELECT * FROM [UserPartner] WHERE tel=@0 ", tel);
            
        }

        /// <summary>
        /// 验证该手机号是否已注册
        /// </summary>
        /// <param name="field"></param>
        /// <param name="content"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool GetByWhere(string field, string content, Guid id)
        {
            // Returns true when no other row (id different from the given one) holds this value in
            // the named column, meaning the value is free for that user. field is placed as a
            // column name, so it must be a real column of UserPartner.
            string sql = $"SELECT * FROM [UserPartner] WHERE {field} =@0  and id !=@1";
            UserPartner model = this.FirstOrDefault(sql, content, id);
            if (model != null)
                return false;
            return true;
        }

        /// <summary>
        /// 验证该手机号是否已和微信支付宝绑定
        /// </summary>
        /// <param name="field"></param>
        /// <param name="content"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            // Unlike GetByWhere, this tests the given row itself. It returns false when that row
            // already holds the value in the named column, and true otherwise.
            string sql = $"SELECT * FROM [UserPartner] WHERE {field} =@0  and id =@1";
            UserPartner model = this.FirstOrDefault(sql, content, id);
            if (model != null)
                return false;
            return true;
        }
        /// <summary>
        /// 根据城市和车辆类型获取用户
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carCode"></param>
        /// <returns></returns>
        public List<UserPartner> GetUserListByCity(string city, string carCode)
        {
            // Results of every query are appended without removing duplicates. An empty city
            // returns an empty list.
            List<UserPartner> list = new List<UserPartner>();

            if (!string.IsNullOrEmpty(city))
            {
                var count = city.Split(',').Count();
                // carCode counts as a list only when it contains a comma. A single code without a
                // comma takes the else branch, where car type is not filtered at all.
                if (!string.IsNullOrEmpty(carCode) && carCode.Contains(","))
                {
                    var count2 = carCode.Split(',').Count();
                    // Each city entry is paired with each car code. For example, "A,B" with "1,2"
                    // runs the lookup for (A,1), (A,2), (B,1) and (B,2).
                    for (int idxCount1 = 0; idxCount1 < count; idxCount1++)
                    {
                        for (int idxCount2 = 0; idxCount2 < count2; idxCount2++)
                        {
                            // A city entry containing 全国 removes the city filter. With a non-empty
                            // car code, every partner joined to UserPoint is added, plus those
                            // whose DriverPoint has that carType.
                            if (city.Split(',')[idxCount1].Contains("全国"))
                            {
                                var sql1 = string.Empty;
                                List<UserPartner> list1 = new List<UserPartner>();
                                if (!string.IsNullOrEmpty(carCode.Split(',')[idxCount2]))
                                {
                                    sql1 = "SELECT M.*,U.city FROM [UserPoint] AS U RIGHT JOIN [UserPartner] AS M ON U.userId =M.id  union all ( SELECT M.*,D.city FROM [DriverPoint] AS D RIGHT JOIN [UserPartner] AS M ON D.userId =M.id WHERE  D.carType=@0 ) ";
                                    list1 = this.Query(sql1, carCode.Split(',')[idxCount2]).ToList();
                                    list.AddRange(list1);
                                }
                                else
                                {
                                    sql1 = "SELECT M.* FROM  [UserPartner] AS M ";
                                    list1 = this.Query(sql1).ToList();
                                    // With an empty car code, every UserPartner row is returned at
                                    // once, and anything gathered so far is discarded.
                                    return list1;
                                }
                            }
                            // This also runs for an entry that contains 全国, so such a pair can be
                            // queried twice in one pass.
                            if (!string.IsNullOrEmpty(city.Split(',')[idxCount1]) && !string.IsNullOrEmpty(carCode.Split(',')[idxCount2]))
                            {
                               //获取发布方||承运方 包天包月指定车辆 的用户，这样点击指定司机业务就不会被限制进入带了
                                string sql1 = "SELECT M.*,U.city FROM [UserPoint] AS U RIGHT JOIN [UserPartner] AS M ON U.userId =M.id WHERE U.city LIKE '%' +@0 + '%' AND M.type = 1 UNION ALL (SELECT M.*, D.city FROM[DriverPoint] AS D RIGHT JOIN[UserPartner] AS M ON D.userId = M.id WHERE D.city LIKE '%' +@0 + '%' AND M.type = 2 AND D.carType =@1 ) ";
                                var list1 = this.Query(sql1, city.Split(',')[idxCount1], carCode.Split(',')[idxCount2]).ToList();                               
                                list.AddRange(list1);
                            }
                        }

                    }
                }
                else
                {
                    for (int idxCount1 = 0; idxCount1 < count; idxCount1++)
                    {
                        // In the city-only branch, a 全国 entry returns all rows as soon as it is
                        // reached.
                        if (city.Split(',')[idxCount1].Contains("全国"))
                        {
                            var sql1 = "SELECT M.* FROM  [UserPartner] AS M ";
                            var list1 = this.Query(sql1).ToList();
                            return list1;                           
                        } 
                        if (!string.IsNullOrEmpty(city.Split(',')[idxCount1]))
                        {
                            // The left join keeps partners that have a DriverPoint or a UserPoint
                            // whose city contains the entry.
                            var sql1 = "SELECT M.*,U.city,D.city FROM [UserPoint] AS U RIGHT JOIN [UserPartner] AS M ON U.userId =M.id  LEFT JOIN[DriverPoint] AS D ON D.userId = M.id WHERE D.city LIKE '%'+@0+'%' OR U.city LIKE '%'+@0+'%' ";
                            var list1 = this.Query(sql1, city.Split(',')[idxCount1]).ToList();
                            list.AddRange(list1);
                        }
                    }
                }
            }
            return list;
        }
        public void SetMobileId(string userId, string mobileId)
        {
            try
            {
                // Other rows holding the same mobileId are cleared first, so after both updates
                // the id belongs to this user alone. A null or empty mobileId skips the clearing,
                // so blank values on other rows are left as they are.
                if(mobileId != null && mobileId != "")
                {
                    DbHelper.CurrentDb.Execute("update [UserPartner] set mobileId='' where mobileId=@0 and id!=@1", mobileId, userId);
                }
                DbHelper.CurrentDb.Execute("update [UserPartner] set mobileId=@0 where id=@1", mobileId, userId);
            }
            catch
            {
                // Any database error is rethrown as ObreliaExecptionExt with a fixed message, and
                // the original exception is not kept.
                throw new ObreliaExecptionExt("更新失败");
            }
        }

        
        /// <summary>
        /// 手机号注册分享码
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="code"></param>
        /// <param name="orderCount"></param>
        public LoginToken RegPartner(string tel, string code, int orderCount)
        {
            // The tel and code are written to the debug log only when ConfigService.IsDev is set.
            if (ConfigService.IsDev)
            {
                Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0},code:{1}", tel, code));
            }
            if (string.IsNullOrEmpty(code))
            {
                throw new ObreliaExecptionExt("请输入验证码");
            }
            // An empty code has already thrown by this point, so the SMS check always runs before
            // any lookup or insert.
            AppService.SmsService.CheckCode(tel, code, SendType.Login);
            UserPartner user = this.GetByTel(tel);
            if (user == null)
            {
                //用户不存在
                this.Register(tel, null,null, orderCount);
                user = this.GetByTel(tel);
            }
            else {
                // Only users without a parent (firstParent equal to Guid.Empty) have their invite
                // time and isOldUser reset. Users who already have a parent are saved unchanged.
                if(user.firstParent== Guid.Empty)
                {
                    user.serviceInviteTime = DateTime.Now;
                    user.isOldUser = orderCount > 0 ? 1 : 0;
                    this.Save(user);
                }
            }
            // The lock check runs after any registration, so a new row is still created before a
            // locked state could stop the login.
            if (user.isLock)
            {
                throw new ObreliaExecptionExt("您的账号已被禁用！");
            }
            LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)MAppType.ShippingUser);
            return token;
        }
        public void Lock(string id,int islock)
        {
            try
            {
                // The isLock!=@0 guard skips rows already in the requested state, so updateTime
                // moves only on a real change. Errors are swallowed, and the caller gets no
                // signal.
                DbHelper.CurrentDb.Execute("update [UserPartner] set isLock=@0,updateTime=GETDATE() where id=@1 and  isLock!=@0", islock, id);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 手机号验证码登录
        /// </summary>
        /// <returns></returns>
        public LoginToken Login(string tel, string code)
        {
            if (ConfigService.IsDev)
            {
                Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0},code:{1}", tel, code));
            }
            if (string.IsNullOrEmpty(code))
            {
                throw new ObreliaExecptionExt("请输入验证码");
            }
            else
            {
                if (!string.IsNullOrEmpty(code))
                {
                    AppService.SmsService.CheckCode(tel, code, SendType.Login);
                }
            }
            //必须使用手机号和验证码登录
            UserPartner user = this.GetByTel(tel);
            if (user == null)
            {
                //用户不存在
                if (!string.IsNullOrEmpty(code))
                {
                    // A first login also creates a UserShipper account for the same tel, but only
                    // when none exists.
                    this.Register(tel, null, null, 0);
                    user = this.GetByTel(tel);
                    UserShipper user1 = new UserShipperService().GetByTel(tel);
                    if (user1 == null)
                    {
                        new UserShipperService().Register(tel, null, null, "");
                    }
                }
                // Re-reading after Register should find the row; if it does not, the login stops
                // here with an error.
                if (user == null)
                {
                    throw new ObreliaExecptionExt("用户不存在");
                }
            }
            if (user.isLock)
            {
                throw new ObreliaExecptionExt("您的账号已被禁用！");
            }
            // Phone logins issue tokens of type MAppType.ShippingUser, while the third-party paths
            // below use SeekingUser.
            LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)MAppType.ShippingUser);
            return token;
        }

        /// <summary>
        /// App个人身份跳转Html5PC端验证
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="usertype"></param>
        /// <returns></returns>
        public LoginToken LoginFromApp(string tel, int usertype)
        {
            // No verification code is checked in this method; it works from the tel alone.
            UserPartner user = this.GetByTel(tel);
            if (user == null)
            {
                //用户不存在
                this.Register(tel, null, null, 0);
                user = this.GetByTel(tel);
                // bonusMoney is zero, so the two balance additions below leave the balances as
                // they are. In practice, the block only sets userLevel to usertype.
                decimal bonusMoney = 0.0m;
                //原有逻辑变更，查询是否有另外的身份
                UserPartner user1 = new UserPartnerService().GetByTel(user.tel);
                if (user1 != null)
                {
                    user1.userLevel = usertype;
                    user1.totalBalance += bonusMoney;
                    user1.onBalance += bonusMoney;
                    new UserPartnerService().Save(user1);
                }
            }
            if (user.isLock)
            {
                throw new ObreliaExecptionExt("您的账号已被禁用！");
            }
            LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)MAppType.ShippingUser);
            return token;
        }

        //个人用户完单发起问卷
        public List<UserPartner> GetUserQuestionnaireList()
        {
            //过去48小时内完单的用户
            return this.Query("SELECT * FROM [UserPartner] AS U WHERE EXISTS(SELECT * FROM [Order] WHERE GETDATE()>=(DATEADD(HOUR,24,finishTime)) AND finishTime>=(DATEADD(HOUR,-48,GETDATE())) AND shipperId=U.id) AND U.type = 1 AND U.tel != ' '").ToList();
        }
        //个人用户抵扣券
        public List<UserPartner> GetUserDiscountList()
        {
            // Users with a non-empty tel who appear at least once as shipperId on an Order.
            return this.Query("SELECT * FROM [UserPartner] WHERE  tel !='' AND id IN (SELECT  shipperId FROM  [Order] GROUP BY shipperId )").ToList();
        }
        // 发送618优惠券  8 28 48 98
        public bool SendDiscount818(string userId, string disId8, string disId28, string disId48, string disId98, string date)
        {
            //8元 11张
            string discountId = disId8;
            // Sends 11 + 7 + 5 + 3 = 26 coupons, each through its own SendRegDiscount call with
            // region 全国. An exception partway stops the run and leaves the earlier coupons in
            // place. Otherwise the method returns true.
            for (int i = 0; i < 11; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, discountId, "全国", false);
            }
            //28元 7张
            string discountId28 = disId28;
            for (int i = 0; i < 7; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, discountId28, "全国", false);
            }
            // 48 5张
            string discountId48 = disId48;
            for (int i = 0; i < 5; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, discountId48, "全国", false);
            }
            // 98 3张
            string discountId98 = disId98;
            for (int i = 0; i < 3; i++)
            {
                new UserDiscountService().SendRegDiscount(userId, discountId98, "全国", false);
            }
            return true;
        }

        private static object lockBuyDiscountObject = new object();
       
        public LoginToken Register(string tel, string pwd, string userName = null, int orderCount=0)
        {
            // A tel that is already registered throws before anything is written.
            UserPartner model = this.GetByTel(tel);
            if (model != null)
            {
                throw new ObreliaExecptionExt("用户已注册");
            }
          
            model = new UserPartner();
            // Each user gets a six-character salt from Utils.GetCheckCode. It keys both pwd and
            // payPwd through CreatePwd.
            string salt = Utils.GetCheckCode(6);
            model.tel = tel;
            model.salt = salt;
            // Phone-code registrations pass a null pwd, and CreatePwd turns that into "", so these
            // accounts have no login password.
            model.pwd = CreatePwd(pwd, salt);
            model.userLevel = (int)UserLevel.UserPartner;
            
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    model.name = tel;
                    // A tel of 11 or more characters is masked as its first 3 characters, "***",
                    // and its last 3. For example, abcdefghijk becomes abc***ijk. A shorter tel is
                    // used as the name unchanged.
                    if (model.name.Length >= 11)
                    {
                        model.name = model.name.Substring(0, 3) + "***" + model.name.Substring(model.name.Length - 3);
                    }
                }
                else
                {
                    model.name = userName;
                }
            }
            catch (Exception)
            { }
            model.createTime = DateTime.Now;
            model.serviceInviteTime = DateTime.Now;
            model.isOldUser = orderCount > 0 ? 1 : 0;
            // Insert returns the new id, and the token is issued for it without reading the row
            // back.
            var userId = this.Insert(model);

            LoginToken token = AppService.LoginTokenService.AddToken(userId.ToString(), (int)MAppType.ShippingUser);

            return token;
        }

        private void SetDriverInvite(string inviteCode, object id)
        {
            if (!string.IsNullOrEmpty(inviteCode))
            {
                // The code is upper-cased before the lookup, and the correlation is recorded only
                // when the stored uniqCode equals that upper-cased text exactly.
                inviteCode = inviteCode.ToString().ToUpper();
                UserBusiness ub = AppService.UserBusinessService.GetByUniqCode(inviteCode);
                if (ub != null)
                {
                    // GetAreaByName(...).cityId is read without a null check, so an unknown city
                    // name throws out of this method.
                    var cityCodeThis = new AreaService().GetAreaByName(ub.city).cityId;
                    var carTypeIdThis = new CarTypeDictionaryService().GetModelByCarCode(ub != null ? ub.carType.ToString() : null)?.id.ToString();
                    // The invite setting is found by the business's city id and car type id. With
                    // no match, inviteSetId is null and no correlation is added.
                    var inviteSetId = new DriverInviteSettingService().GetModelByAreaIdAndCarTypeId(cityCodeThis, carTypeIdThis)?.id;
                    if ((inviteCode.Equals(ub?.uniqCode)) && inviteSetId != null)
                    {
                        new DriverInviteCorrelationService().Add(new DriverInviteCorrelation()
                        { userId = ub.id, inviteUserId = Guid.Parse(id.ToString()), driverInviteSettingId = inviteSetId.Value, remorks = "司机注册关联" });
                    }
                }
            }
        }

        public string CreatePwd(string pwd, string salt)
        {
            // Null or empty input gives "". Otherwise DESEncrypt keys the password with the salt,
            // so the same password under different salts gives different stored text.
            if (!string.IsNullOrEmpty(pwd) && pwd.Length > 0)
            {
                return DESEncrypt.Encrypt(pwd, salt);
            }
            return "";
        }

        public void ChangeAlipay(string tel, string bankno, int type, string bankname)
        {
            // Only bankNo and bankName change. An unknown tel leaves user null, and the next line
            // throws NullReferenceException.
            var user = GetByTel(tel);
            user.bankNo = bankno;
            user.bankName = bankname;
            this.Save(user);
        }
        
        /// <summary>
        /// 更换绑定手机号
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tel"></param>
        public void ChangeTel(string userId, string tel)
        {
            var user = GetById(userId);
            // The new tel must not belong to any row, including this user's own. Re-submitting the
            // current tel therefore throws "already registered".
            var u = GetByTel(tel);
            if (u != null)
            {
                throw new ObreliaExecptionExt("手机号已注册");
            }
            user.tel = tel;
            this.Save(user);
        }

        public void changeChannelUser(string id, int channel)
        {
            // An unknown id is ignored, with no error.
            var user = GetById(id);
            if (user != null)
            {
                user.channelUser = channel;
                this.Save(user);
            }
        }


        /// <summary>
        /// 货主第三方登录
        /// </summary>
        /// <returns></returns>
        public UserPartner GetByThirdPartyId(string thirdPartyId, int loginType)
        {
            // Only the AliPay login type searches openid_zfb. Every other loginType value searches
            // openid_wx.
            string sql = "SELECT * FROM [UserPartner] WHERE openid_wx=@0";
            if (loginType == (int)LoginThirdPartyType.AliPay)
            {
                sql = "SELECT * FROM [UserPartner] WHERE openid_zfb=@0";
            }
            UserPartner model = this.FirstOrDefault(sql, thirdPartyId);

            return model;
        }

        /// <summary>
        /// 货主第三方登录
        /// </summary>
        /// <returns></returns>
        public LoginToken LoginThirdParty(string thirdPartyId, string userid, int thirdPartyType)
        {
            // Rejects an empty id, or one whose ToGuid result equals Guid.Empty, before any
            // lookup.
            if (string.IsNullOrEmpty(thirdPartyId) || Guid.Empty.Equals(thirdPartyId.ToGuid()))
            {
                throw new ObreliaExecptionExt("第三方登录失败");
            }

            UserPartner user = this.GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (user != null)
            {
                // The lookup above returns the first row holding this third-party id. Passing
                // userid switches to that user only when its own matching openid field equals the
                // same Guid, which lets a caller choose among rows that share the id.
                if (!string.IsNullOrEmpty(userid))
                {
                    UserPartner userById = this.GetById(userid);
                    Guid thirdPartyGuid = thirdPartyId.ToGuid();
                    bool boundToThirdParty = userById != null &&
                        (thirdPartyType == (int)LoginThirdPartyType.AliPay
                            ? userById.openid_zfb == thirdPartyGuid
                            : userById.openid_wx == thirdPartyGuid);
                    if (boundToThirdParty)
                    {
                        user = userById;
                    }
                }
            }
            else
            {
                // ThirdPartyRegister issues a token whose text is discarded here; a second token
                // is issued at the end of this method.
                ThirdPartyRegister(thirdPartyId, thirdPartyType);
                user = this.GetByThirdPartyId(thirdPartyId, thirdPartyType);
            }

            if (user == null)
            {
                throw new ObreliaExecptionExt("第三方登录用户不存在");
            }
            // The cases use GarletixLoginMethod values, while the lookup used LoginThirdPartyType.
            // A thirdPartyType matching neither case leaves name, avatar and sex unchanged.
            switch (thirdPartyType)
            {
                case (int)GarletixLoginMethod.Wx:
                    // The profile record is fetched by the same Guid. If none exists, the next
                    // line throws NullReferenceException.
                    LoginByThridPartyWx LoginByThridPartyWx = new LoginByThridPartyWxService().GetModel(thirdPartyId.ToGuid());
                    user.name = LoginByThridPartyWx.nickname;
                    user.avatar = LoginByThridPartyWx.headimgurl;
                    user.sex = LoginByThridPartyWx.sex;
                    break;
                case (int)GarletixLoginMethod.AliPay:
                    LoginByThridPartyAliPay LoginByThridPartyAliPay = new LoginByThridPartyAliPayService().GetModel(thirdPartyId.ToGuid());
                    user.name = LoginByThridPartyAliPay.nick_name;
                    user.avatar = LoginByThridPartyAliPay.avatar;
                    // Only "f" maps to Female; any other gender value, including null, is stored
                    // as Male.
                    user.sex = LoginByThridPartyAliPay.gender == "f" ? (int)Sex.Female : (int)Sex.Male;
                    break;
            }
            this.Save(user);
            LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)MAppType.SeekingUser);
            return token;
        }
        /// <summary>
        /// 第三方账号注册
        /// </summary>
        /// <returns></returns>
        private string ThirdPartyRegister(string thirdPartyId, int thirdPartyType)
        {
            // Creates a row carrying only a salt, one third-party id and timestamps: no tel, no
            // password and no name. Any thirdPartyType other than GarletixLoginMethod.Wx goes to
            // openid_zfb.
            UserPartner model = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (model != null)
            {
                throw new ObreliaExecptionExt("用户已注册");
            }
            model = new UserPartner();
            string salt = Utils.GetCheckCode(6);
            model.salt = salt;
            if (thirdPartyType == (int)GarletixLoginMethod.Wx)
            {
                model.openid_wx = thirdPartyId.ToGuid();
            }
            else
            {
                model.openid_zfb = thirdPartyId.ToGuid();
            }
            model.createTime = DateTime.Now;
            model.serviceInviteTime = DateTime.Now;
            var userId = this.Insert(model);

            LoginToken token = AppService.LoginTokenService.AddToken(userId.ToString(), (int)MAppType.SeekingUser);
            return token.token;
        }

        public bool ThirdPartyIsBingTel(string userid, string tel)
        {
            var user = GetById(userid);
            // When the tel belongs to no row, it is simply attached to this user and saved.
            if (user != null && GetByTel(tel) == null)
            {
                user.tel = tel;
                this.Save(user);
                return true;
            }
            else if (user != null)
            {
                // The tel already belongs to user2, so this user's third-party ids are merged into
                // user2 where user2 has none. If user2 already holds that kind of id and this user
                // does too, the merge fails with an error.
                var user2 = GetByTel(tel);
                if (user2 != null)
                {
                    // An id counts as unset when its text is empty or it is null. It is copied
                    // only when user2 lacks it and the current user has it, along with name,
                    // avatar and mobileId. The current user's row is then deleted.
                    if (user2.openid_wx.ToString() == "" || user2.openid_wx == null)
                    {
                        if (user.openid_wx.ToString() != "" && user.openid_wx != null)
                        {
                            user2.openid_wx = user.openid_wx;
                            user2.name = user.name;
                            user2.avatar = user.avatar;
                            user2.mobileId = user.mobileId;
                            Remove(userid);
                        }
                    }
                    else
                    {
                        if (user.openid_wx.ToString() != "" && user.openid_wx != null)
                        {
                            throw new ObreliaExecptionExt("该手机号已和微信绑定");
                        }
                    }
                    if (user2.openid_zfb.ToString() == "" || user2.openid_zfb == null)
                    {
                        if (user.openid_zfb.ToString() != "" && user.openid_zfb != null)
                        {
                            user2.openid_zfb = user.openid_zfb;
                            user2.name = user.name;
                            user2.avatar = user.avatar;
                            user2.mobileId = user.mobileId;
                            // When both kinds of id are merged, Remove runs twice; the second call
                            // deletes nothing and still succeeds.
                            Remove(userid);
                        }
                    }
                    else
                    {
                        if (user.openid_zfb.ToString() != "" && user.openid_zfb != null)
                        {
                            throw new ObreliaExecptionExt("该手机号已和支付宝绑定");
                        }
                    }
                    this.Save(user2);
                    // The old user's existing token is moved to user2 with UpdateUUID, keeping the
                    // same token text, so the caller's session now points at the merged row.
                    LoginToken token = AppService.LoginTokenService.GetToken(userid, (int)MAppType.SeekingUser);
                    if (token != null)
                    {
                        LoginToken token1 = AppService.LoginTokenService.UpdateUUID(user2.id.ToString(), (int)MAppType.SeekingUser, token.token, token.id.ToString());
                    }
                }
                // Returns true whenever the user exists and nothing threw, even if no id was
                // copied. It returns false only for an unknown userid.
                return true;
            }
            else
                return false;
        }
    }
}
