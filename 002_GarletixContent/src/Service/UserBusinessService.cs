/*
 * Reads and writes driver accounts in the UserBusiness table and the tables linked to it. It
 * covers paged and counted admin searches built from condition dictionaries, login and
 * registration by password, SMS code, one-key token or a third-party id in openid_apple, profile
 * and certification updates, VIP purchase bookkeeping with inviter bonuses, and the queries that
 * pick which drivers an order is pushed to. Most methods build SQL text plus a positional or named
 * argument list and pass it to the inherited Query, FirstOrDefault, ExecuteScalar or Page helpers,
 * or to DbHelper.CurrentDb. Multi-step writes run between BeginTransaction and CompleteTransaction
 * on DbHelper.CurrentDb and call AbortTransaction on failure. Driver positions live in a per-day
 * Redis geo set that SetDriverGeo and InitDriverGeo fill and GetGeoDriverList reads, and
 * password-login failures are counted in a static in-memory dictionary keyed by phone and client
 * IP.
 */
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Garletix.Content.Model;
using static Garletix.Common.DTEnum;
using Garletix.Common;
using System.Data.SqlTypes;
using Garletix.Common.Sms;
using Garletix.Common.Cyvaria;
using Garletix.Common.Redis;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 司机服务类
    /// </summary>
    public class UserBusinessService : ServiceBase<UserBusiness>
    {
        /// <summary>
        /// 司机定位缓存key
        /// </summary>
        private const string DriverGeoKey = "drivergeo";
        /// <summary>
        /// 初始化司机定位缓存 天数
        /// </summary>
        private const int InitDriverGeoDays = 3;

		/// <summary>
		/// 新增
		/// </summary>
		/// <param name="model"></param>
		public void Add(UserBusiness model)
		{
            // Delegates to the inherited Insert and does not return the generated key, so callers
            // that need the new id call Insert directly, as Register does.
            Insert(model);
        }

		/// <summary>
		/// 修改
		/// </summary>
		/// <param name="model"></param>
		public void Modify(UserBusiness model)
		{
             // Delegates to the inherited Update with the whole entity, so every mapped column is
             // written from the model as passed.
             Update(model);			
		}

        /// <summary>
        /// 更新service公开部分
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The argument goes right after SET and no WHERE is added, so the caller's string must
            // hold both the column assignments and any row filter, for example "isBlock=0 where
            // city='X'"; without a filter every row is updated.
            var sql = string.Format("update [UserBusiness] set {0}", strWhere);
        
            int result = this.Execute(sql);
            // Execute returns the affected-row count, so true means at least one row changed and a
            // filter matching nothing gives false.
            return result>0;
        }

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool Remove(string id)
		{
            // Deletes by primary key; any exception from the delete is swallowed and reported as
            // false, so callers learn success or failure but not the cause. Delete(string) relies
            // on this to keep looping over a list of ids.
            try
            {

                Delete("where id=@0", id);
               
                return true;
             }
			catch  {
	            return false;
            }		
		}
        /// <summary>
        /// Separate database object used only by GetNearVipDriverList; initDataBaseJustForSelfPush
        /// creates it on first use and that method's using block disposes it.
        /// </summary>
        private Database selfPushDataBase;
		/// <summary>
		/// 分页获取数据
		/// </summary>
		/// <param name="pageIndex"></param>
		/// <param name="pageSize"></param>
		/// <param name="conditions"></param>
		/// <param name="orderby"></param>
		/// <returns></returns>
		public Page<UserBusiness> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The filter starts with WHERE 1=1 so every condition can be appended the same way as
            // " AND ..." whichever keys are present.
            string strWhere = " WHERE 1=1 ";
            var args = new List<object>();
            // conditions must not be null; an empty dictionary gives an unfiltered page in the
            // requested order.
            if (conditions.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                // i is both the placeholder number written into the SQL and the position of its
                // value in args, because each case adds exactly one value right after i++. Keep
                // that pairing in any new case or later placeholders bind the wrong values.
                // Example: {name:"Li", star:t} gives " AND ( name like @0 or tel like @0 ) AND
                // createTime>=@1" with args ["Li", t].
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Keys are matched here after lower-casing, but the default case writes the
                    // original key text into the SQL as a column name.
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // The same @i appears twice, so one argument serves both name and tel.
                            // No wildcards are added, so the caller's value decides whether the
                            // match is exact or partial.
                            strWhere += string.Format(" AND ( name like @{0} or tel like  @{0} ) ", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "star":
                            var star = item.Value;
                            // star and end are passed as strings and compared with createTime by
                            // the database; used together they form an inclusive range.
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "areaname":
                            var areaName = item.Value;
                            // The wildcards are joined around the parameter inside SQL, so the
                            // value is matched as a substring of areaName while still being bound
                            // as a parameter.
                            strWhere += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(areaName);
                            break;
                        case "city":
                            var cityName = item.Value;
                            // Matches drivers who have any UserPoint row whose city contains the
                            // value, not the driver's own city column.
                            strWhere += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like '%'+@{0}+'%' ) ", i);
                            i++;
                            args.Add(cityName);
                            break;
                        default:
                            // Empty values are skipped only in the default case. The named cases
                            // add their filter even for an empty string, and with the wildcard
                            // cases that matches every row.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // The key becomes a raw column name compared for equality; for
                                // example key "status" with value "1" gives " AND status=@n ".
                                strWhere += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended unchanged after the filters, so it must carry its own ORDER BY
            // keyword or be empty.
            strWhere += orderby;
            // The paging call receives only the WHERE/ORDER BY fragment, the page index and size,
            // and the positional args built above.
            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere, args.ToArray());        
        }

        /// <summary>
        /// 分页获取司机列表信息
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserBusiness> GetDriverList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Unlike Page, this builds a full SELECT and binds values by name. Each case adds an
            // anonymous object whose property name matches the @name in its fragment, so the
            // counter i plays no part in binding.
            string strWhere = "select * from userBusiness WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "baseinfostatus":
                            // The format string has no {0}, so the value never enters the SQL
                            // text; it is bound from the baseInfoStatus property of the object
                            // added below.
                            strWhere += string.Format(" AND baseInfoStatus=@baseInfoStatus", item.Value.Trim());
                            i++;
                            args.Add(new { baseInfoStatus = item.Value });
                            break;

                        case "name":
                            // One @Kwd value is matched against name, tel and carNo together; no
                            // wildcards are added around it.
                            strWhere += string.Format(" AND ((name like @Kwd or tel like @Kwd) OR (carNo like @Kwd))", item.Value.Trim());
                            i++;
                            args.Add(new { Kwd = item.Value });
                            break;
                        case "province":
                            // A value of -1 means no filter. The province, city and village cases
                            // all match inside the same areaName column, so several of them narrow
                            // the same text.
                            if (item.Value != "-1")
                            {
                                strWhere += " AND areaName like '%'+@province+'%'";
                                i++;
                                args.Add(new { province = item.Value });                                
                            }
                            break;
                        case "city":
                            if (item.Value != "-1")
                            {
                                strWhere += " AND areaName like '%'+@city+'%'";
                                i++;
                                args.Add(new { city = item.Value });
                                
                            }
                            break;
                        case "village":
                            if (item.Value != "-1")
                            {
                            	strWhere += " AND areaName like '%'+@village+'%'";
                                i++;
                                args.Add(new { village = item.Value });
                            }
                            break;
                        case "invitedrivercount": //被邀请司机0是无下级 
                            // "0" keeps drivers with no invited drivers and any other value keeps
                            // those with at least one. The comparison is written into the SQL, so
                            // no placeholder uses the value added to args.
                            if (item.Value == "0")
                            {
                            	strWhere += string.Format(" AND invitedrivercount=0", item.Value);
                                i++;
                                args.Add(item.Value);
                            }
                            else
                            {
                            	strWhere += string.Format(" AND invitedrivercount>0", item.Value);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                        case "star":
                            var star = item.Value;
                            // Inclusive lower bound on createTime, bound by name from the star
                            // property.
                            strWhere += " AND createTime>=@star";
                            i++;
                            args.Add(new { star });
                            break;
                        case "status":
                            var satus = item.Value;
                            strWhere += string.Format(" AND status=@status", satus);
                            i++;
                            args.Add(new { status = satus });
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += " AND createTime<=@end";
                            i++;
                            args.Add(new { end });
                            break;
                        case "complete":
                            var complete = item.Value;
                            // complete keeps completeRate below the value and complete2 keeps it
                            // above; both fragments use the placeholder name @completeRate.
                            strWhere += string.Format(" AND completeRate<@completeRate", complete);
                            i++;
                            args.Add(new { completeRate = complete });
                            break;
                        case "complete2":
                            var complete2 = item.Value;
                            strWhere += string.Format(" AND completeRate>@completeRate", complete2);
                            i++;
                            args.Add(new { completeRate = complete2 });
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            // Restricts to drivers linked to the given level through
                            // UserLeavelCorrelation, whose driver column is useId.
                            strWhere += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@userLeavelId)", userLeavelId);
                            i++;
                            args.Add(new { userLeavelId });
                            break;
                        default:

                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Default keys become raw column names compared with @Val, bound
                                // from the Val property of the object added below.
                                strWhere += string.Format(" AND {0}=@Val ", item.Key, i);
                                i++;
                                args.Add(new { Val = item.Value });
                            }
                            break;
                    }
                }
            }
            // Appended unchanged, as in Page, so it must start with ORDER BY when present.
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere, args.ToArray());        
        }

        /// <summary>
        /// 得到前几位客户
        /// </summary>
        /// <param name="count">选择返回的记录数</param>
        /// <param name="where">查询条件</param>
        /// <param name="orderBy">排序依据</param>
        /// <returns>客户列表</returns>
        public List<UserBusiness> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // An empty where becomes 1=1 and an empty orderBy becomes newest id first. All three
            // values are formatted straight into the SQL text, so they must already be valid SQL.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;

            // count goes into TOP, so 0 returns an empty list.
            string sql = string.Format("select top {0} * from [UserBusiness] where {1} order by {2}", count, where, orderBy);
            return Query<UserBusiness>(sql).ToList();
        }

        public List<UserBusiness> GetNearList(int cartype,decimal lng,decimal lat)
        {
            string sql = "select top 20 * from userbusiness where "+
" id in (select top 20 userid from [DriverPoint] where cartype=@0  )";
return Query<UserBusiness>(sql,cartype,lng,lat).ToList();

        }

        /// <summary>
        /// 获取最近注册司机列表
        /// </summary>
        /// <returns>客户列表</returns>
        public List<UserBusiness> GetRecentCheckedList()
        {
            // Up to 6 drivers with status 1 created in the last 20 days, newest first;
            // getdate()-20 subtracts days in SQL Server.
            string sql = "select top 6 * from userbusiness where  createtime>getdate()-20 and status=1 order by createTime desc";
            return Query<UserBusiness>(sql).ToList();
        }

        /// <summary>
        /// 获取最近红包司机列表
        /// </summary>
        /// <returns>客户列表</returns>
        public List<UserBusiness> GetRecentRegBagList()
        {
            // Same shape over 60 days, capped at 10, and limited to drivers whose
            // awardParentAmount is positive.
            string sql = "select top 10 * from userbusiness where  createtime>getdate()-60 and status=1 and awardParentAmount>0 order by createTime desc";
            return Query<UserBusiness>(sql).ToList();
        }

        /// <summary>
        /// 获取最近购买会员列表
        /// </summary>
        /// <returns></returns>
        public List<UserBusiness> GetRecentBuyVipList()
        {
            // Up to 6 VIP drivers created in the last 20 days, newest first.
            string sql = "select top 6 * from userbusiness where  createtime>getdate()-20 and isvipuser=1 order by createTime desc";
            return Query<UserBusiness>(sql).ToList();
        }

		/// <summary>
		/// 获取所有数据
		/// </summary>
		/// <param name="conditions"></param>
		/// <param name="orderby"></param>
		/// <returns></returns>
		public List<UserBusiness> GetAllList(Dictionary<string, string> conditions, string orderby)
		{
			// Same condition handling as Page, but every matching row is loaded with no paging.
			// The name case here wraps the value in wildcards and also searches carNo.
			string strWhere = " WHERE 1=1 ";
            var args = new List<object>();
			if (conditions.Count > 0)
			{
				//拼装sql语句
				int i = 0;
				foreach (KeyValuePair<string, string> item in conditions)
				{
					switch (item.Key.ToLower())
					{
						case "name":
                            strWhere += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
							i++;
                            args.Add(item.Value.Trim());
							break;
                        case "city":
                            // city here filters the driver's own city column by substring, unlike
                            // Page, which goes through UserPoint.
                            strWhere += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
						case "star":
							var star = item.Value;
							strWhere += string.Format(" AND createTime>=@{0}", i);
							i++;
                            args.Add(star);
							break;
						case "end":
							var end = item.Value;
							strWhere += string.Format(" AND createTime<=@{0}", i);
							i++;
                            args.Add(end);
							break;
						default:
							if (!string.IsNullOrEmpty(item.Value))
							{
								strWhere += String.Format(" AND {0}=@{1} ", item.Key, i);
								i++;
                                args.Add(item.Value);
							}
							break;
					}
				}
			}
			strWhere += orderby;
            // Query receives only the WHERE/ORDER BY fragment plus the positional args.
            return Query<UserBusiness>(strWhere, args.ToArray()).ToList();
		}

        /// <summary>
        /// 根据车型获得主营车单
        /// </summary>
        /// <param name="cartype"></param>
        /// <param name="lng"></param>
        /// <param name="lat"></param>
        /// <returns></returns>
        public UserBusiness GetZiyingDriver(int cartype , decimal lng , decimal lat)
        {
            // Returns the first driver with DriverQuality 2, workStatus 1, the requested car type,
            // a non-empty mobileId and a DriverPoint row whose dbo.GetDistance from (@1,@2) is
            // under 30. There is no ORDER BY, so the database decides which match comes first;
            // null when nothing matches.
            var driver = FirstOrDefault("where DriverQuality=2 and " +
                " workStatus=1 and " +
                " carType=@0 and "+
                " (mobileId is not null and mobileId !='') and "+
                " [id] in (select [userId] from [DriverPoint] where dbo.GetDistance(@1,@2,lng,lat)<30)"
                , cartype, lng, lat
               
                );
			
            return driver;              
        }

        /// <summary>
        /// Loads all matching drivers with no paging, using the same conditions as GetAllList plus
        /// validateStatus and isValidate equality filters.
        /// </summary>
        public List<UserBusiness> GetAllDriverList(Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Cases are matched against the lower-cased key.
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            strWhere += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            strWhere += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = item.Value;
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "validateStatus":
                            var validateStatus = item.Value;
                            strWhere += string.Format(" AND validateStatus=@{0}", i);
                            i++;
                            args.Add(validateStatus);
                            break;
                        case "isValidate":
                            var isValidate = item.Value;
                            strWhere += string.Format(" AND isValidate=@{0}", i);
                            i++;
                            args.Add(isValidate);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strWhere += String.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            strWhere += orderby;
            return Query<UserBusiness>(strWhere, args.ToArray()).ToList();
        }



        /// <summary>
        /// 获取在线司机数量
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public int GetCurrentUserCount(Dictionary<string, string> conditions)
        {
            // Counts drivers joined to their UserPoint (B) and Device (D) rows. The base text has
            // no WHERE, so each " AND ..." extends the last INNER JOIN's ON condition, which for
            // inner joins filters the same rows. A driver with several point or device rows is
            // counted once per combination.
            var strWhere = "SELECT COUNT(1) FROM [UserBusiness] A INNER JOIN UserPoint B ON A.id=B.userId INNER JOIN Device D on A.id=D.userid ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "city":
                            strWhere += string.Format(" AND B.city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = item.Value;
                            strWhere += string.Format(" AND A.createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += string.Format(" AND A.createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "terminaltype":
                            var terminaltype = item.Value;
                            // terminaltype filters on the device's appType.
                            strWhere += string.Format(" AND D.appType=@{0}", i);
                            i++;
                            args.Add(terminaltype);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strWhere += String.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // Returns the single COUNT value, so an empty dictionary counts every joined row.
            return this.ExecuteScalar<int>(strWhere, args.ToArray());
        }


        /// <summary>
        /// 获取被邀请司机列表信息
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public Page<UserBusiness> GetInviteDriverList(int pageIndex, int pageSize, string parentId)
        {

            // Pages the drivers whose parentId equals the given id, which Register sets when a
            // driver signs up with a parent; no ORDER BY is given.
            var strWhere = "SELECT * FROM [Userbusiness] WHERE parentId=@0 ";

            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere,new object[]{parentId});
        }

        /// <summary>
        ///获取司机邀请返点排名列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public Page<UserBusiness> GetDriverRankingList(int pageIndex, int pageSize, string parentId)
        {
            // Ranks verified drivers (baseinfostatus 1) by getAwardAmount, then inviteDriverCount,
            // both descending. The SQL has no placeholder, so parentId is passed but not used.
            var strWhere = "SELECT * FROM [Userbusiness] WHERE baseinfostatus=1 order by getAwardAmount desc,inviteDriverCount desc ";
            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere, new object[] { parentId });
        }

        /// <summary>
        /// 获取平台车主列表信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public int GetPlatformUserVipCount(Dictionary<string, string> query)
        {
            // Builds a subquery of user ids from VIP purchase links (a) joined to group settings
            // (b); the outer query below counts VIP drivers whose id is in it.
            var addSqlWhere = "SELECT userid FROM UserVIPSettingCorrelation a LEFT join UserVIPGroupSetting b ON a.uservipgroupsettingid = b.id WHERE  1 = 1  ";
            var args=new List<object>();
            if (query.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            var star = item.Value;
                            // Placeholders use args.Count rather than i, so each number always
                            // equals the slot its value is about to take, including in the mycity
                            // branch where i and args go out of step.
                            addSqlWhere += string.Format(" AND a.createTime>=@{0}", args.Count);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = item.Value;
                            addSqlWhere += string.Format(" AND a.createTime<=@{0}", args.Count);
                            i++;
                            args.Add(end);
                            break;
                        case "viptype":
                            var provinceid = item.Value;
                            addSqlWhere += string.Format(" AND a.orderTypes=@{0}", args.Count);
                            i++;
                            args.Add(provinceid);
                            break;
                        case "userids":
                            var userids = item.Value;
                            // The userids value is matched as a substring of DriverPoint.city.
                            addSqlWhere += string.Format(" AND userid in ( select userid from DriverPoint where city like '%'+@{0}+'%')", args.Count);
                            i++;
                            args.Add(userids);
                            break;
                        case "mycity":
                            // mycity "1" adds 1=2, which makes the whole count 0. Any other value
                            // is split on commas and passed as one array argument for the in (@n)
                            // list; for example "A,B" selects users whose DriverPoint.city is A or
                            // B.
                            if (item.Value=="1")
                            {
                                addSqlWhere += string.Format(" AND 1=2 ");
                                i++;
                            }
                            else
                            {
                                var cityArr=item.Value.Split(',');
                                addSqlWhere += string.Format(" AND userId in (SELECT  userid from DriverPoint where city  in (@{0})) ", args.Count);
                                args.Add(cityArr);
                            }
                            break;
                        case "cartype":
                            var cartype = item.Value;
                            // cartype keeps users whose main carType in UserBusiness matches.
                            addSqlWhere += string.Format(" AND userid in ( select id from [UserBusiness] where carType=@{0})", args.Count);
                            i++;
                            args.Add(cartype);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Default keys become raw column names matched by substring.
                                addSqlWhere += String.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, args.Count);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // The condition text is nested inside id in (...). The outer text adds no
            // placeholders, so the numbering built above still lines up with args.
            var strWhere = "SELECT COUNT(1) FROM [userbusiness] WHERE  isVIPUser=1 and id in("+addSqlWhere+") ";
            return this.ExecuteScalar<int>(strWhere, args.ToArray());
        }

        /// <summary>
        /// 获取平台车主会员金额合计
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public int totalSumAmount(Dictionary<string, string> query)
        {
            // Same filters as GetPlatformUserVipCount, applied directly to
            // UserVIPSettingCorrelation rows and summing a.amount instead of counting drivers.
            // There is no isVIPUser condition here.
            var selectSql =
                "SELECT SUM(a.amount) FROM UserVIPSettingCorrelation a LEFT join UserVIPGroupSetting b ON a.uservipgroupsettingid = b.id WHERE  1 = 1  ";

            var args=new List<object>();
            if (query.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            var star = item.Value;
                            selectSql += string.Format(" AND a.createTime>=@{0}", args.Count);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = item.Value;
                            selectSql += string.Format(" AND a.createTime<=@{0}", args.Count);
                            i++;
                            args.Add(end);
                            break;
                        case "viptype":
                            var provinceid = item.Value;
                            selectSql += string.Format(" AND a.orderTypes=@{0}", args.Count);
                            i++;
                            args.Add(provinceid);
                            break;
                        case "userids":
                            var userids = item.Value;
                            selectSql += string.Format(" AND userid in ( select userid from DriverPoint where city like '%'+@{0}+'%')", args.Count);
                            i++;
                            args.Add(userids);
                            break;
                        case "mycity":
                            if (item.Value=="1")
                            {
                                selectSql += string.Format(" AND 1=2 ");
                                i++;
                            }
                            else
                            {
                                var cityArr=item.Value.Split(',');
                                selectSql += string.Format(" AND userId in (SELECT  userid from DriverPoint where city  in (@{0})) ", args.Count);
                                args.Add(cityArr);
                            }
                            break;
                        case "cartype":
                            var cartype = item.Value;
                            selectSql += string.Format(" AND userid in ( select id from [UserBusiness] where carType=@{0})", args.Count);
                            i++;
                            args.Add(cartype);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                selectSql += String.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, args.Count);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            return this.ExecuteScalar<int>(selectSql, args.ToArray());
        }


        /// <summary>
        /// Returns dbo.GetDistance between the given point and the driver's DriverPoint row.
        /// ExecuteScalar reads the first column of the first row, so with several rows the first
        /// one returned wins.
        /// </summary>
        public decimal GetSpecialDistance(decimal lng, decimal lat,string userid)
        {
            var strWhere = "select dbo.GetDistance(@0,@1,lng,lat) from driverpoint where userid=@2";
            return this.ExecuteScalar<decimal>(strWhere, lng, lat, userid);
        }
        /// <summary>
        /// Same distance calculation against the order's stored lng and lat, looked up by order
        /// number.
        /// </summary>
        public decimal GetOrderDistance(decimal lng, decimal lat,string orderNo)
        {
            var strWhere = "select dbo.GetDistance(@0,@1,lng,lat) from [order] where orderno=@2";
            return this.ExecuteScalar<decimal>(strWhere, lng, lat, orderNo);
        }

        /// <summary>
        /// 分页获取司机列表信息(点击邀请,关联 DriverInviteRecord)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserBusiness> GetDriverListByInvite(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The base filter keeps drivers not yet verified (baseInfoStatus != 1) who are not
            // held by an active (status 1) DriverCollerUserRecord. The Collar and SignIn lists use
            // the opposite membership test.
            string strWhere = " WHERE 1=1  and baseInfoStatus!=1  and id not in (select userId from DriverCollerUserRecord where status=1) ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            strWhere += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            strWhere += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = item.Value;
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        // upstar and upend bound updateTime the way star and end bound createTime.
                        case "upstar":
                            var upstar = item.Value;
                            strWhere += string.Format(" AND updateTime>=@{0}", i);
                            i++;
                            args.Add(upstar);
                            break;
                        case "status":
                            var status = item.Value;
                            strWhere += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "upend":
                            var upend = item.Value;
                            strWhere += string.Format(" AND updateTime<=@{0}", i);
                            i++;
                            args.Add(upend);
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            strWhere += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userLeavelId);
                            break;
                        case "invitestatus":
                            var invitestatus = item.Value;
                            // invitestatus and errortype both filter on DriverInviteRecord.status.
                            // invitestar, inviteend and inviteuser each use their own subquery, so
                            // different invite records of the same driver can satisfy them.
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(invitestatus);
                            break;
                        case "errortype":
                            var errortype = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(errortype);
                            break;
                        case "invitestar":
                            var invitestar = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where createTime>=@{0})", i);
                            i++;
                            args.Add(invitestar);
                            break;
                        case "inviteend":
                            var inviteend = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where createTime<=@{0})", i);
                            i++;
                            args.Add(inviteend);
                            break;
                        case "inviteuser":
                            var inviteuser = item.Value;
                            // Invite records store the inviter in the invateUser column.
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where invateUser=@{0})", i);
                            i++;
                            args.Add(inviteuser);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strWhere += String.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        /// <summary>
        /// 距离查询附近的司机
        /// </summary>
        /// <param name="cartype"></param>
        /// <param name="lng"></param>
        /// <param name="lat"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<UserBusiness> GetNearSpecialDriverList(int cartype, decimal lng, decimal lat, int pageIndex, int pageSize)
        {
            // Only the car type is filtered (@0). lng and lat are extra arguments that no
            // placeholder uses, so the page is not limited by distance.
            string strWhere = " where 1=1  and cartype=@0   ";
            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere, cartype, lng, lat);
        }

        /// <summary>
        /// 分页获取司机列表信息(点击签收,关联 DriverCollerUserRecord)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserBusiness> GetDriverListByCollar(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Lists unverified drivers who do have an active (status 1) DriverCollerUserRecord,
            // the complement of GetDriverListByInvite among unverified drivers.
            string strWhere = " WHERE 1=1  and baseInfoStatus!=1  and id in (select userId from DriverCollerUserRecord where status=1) ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            strWhere += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            strWhere += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = item.Value;
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "upstar":
                            var upstar = item.Value;
                            strWhere += string.Format(" AND updateTime>=@{0}", i);
                            i++;
                            args.Add(upstar);
                            break;
                        case "status":
                            var status = item.Value;
                            strWhere += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "upend":
                            var upend = item.Value;
                            strWhere += string.Format(" AND updateTime<=@{0}", i);
                            i++;
                            args.Add(upend);
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            strWhere += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userLeavelId);
                            break;
                        case "invitestatus":
                            var invitestatus = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(invitestatus);
                            break;
                        case "errortype":
                            var errortype = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(errortype);
                            break;
                        case "invitestar":
                            var invitestar = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where createTime>=@{0})", i);
                            i++;
                            args.Add(invitestar);
                            break;
                        case "inviteend":
                            var inviteend = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where createTime<=@{0})", i);
                            i++;
                            args.Add(inviteend);
                            break;
                        case "inviteuser":
                            var inviteuser = item.Value;
                            // Here inviteuser looks for a DriverCollerUserRecord with status 0 for
                            // the given collerUser, not an invite record.
                            strWhere += string.Format(" and id in (select userId from DriverCollerUserRecord where status=0 and collerUser=@{0})", i);
                            i++;
                            args.Add(inviteuser);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strWhere += String.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        /// <summary>
        /// 分页获取司机列表信息(点击 签约,关联 DriverInviteRecord)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserBusiness> GetDriverListBySignIn(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Uses the same base filter as GetDriverListByCollar; it differs only in inviteuser,
            // which needs a status 1 DriverInviteRecord from the given inviter.
            string strWhere = " WHERE 1=1 and baseInfoStatus!=1  and id in (select userId from DriverCollerUserRecord where status=1) ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                //拼装sql语句
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            strWhere += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            strWhere += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = item.Value;
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "upstar":
                            var upstar = item.Value;
                            strWhere += string.Format(" AND updateTime>=@{0}", i);
                            i++;
                            args.Add(upstar);
                            break;
                        case "status":
                            var status = item.Value;
                            strWhere += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "upend":
                            var upend = item.Value;
                            strWhere += string.Format(" AND updateTime<=@{0}", i);
                            i++;
                            args.Add(upend);
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            strWhere += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userLeavelId);
                            break;
                        case "invitestatus":
                            var invitestatus = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(invitestatus);
                            break;
                        case "errortype":
                            var errortype = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(errortype);
                            break;
                        case "invitestar":
                            var invitestar = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where createTime>=@{0})", i);
                            i++;
                            args.Add(invitestar);
                            break;
                        case "inviteend":
                            var inviteend = item.Value;
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where createTime<=@{0})", i);
                            i++;
                            args.Add(inviteend);
                            break;
                        case "inviteuser":
                            var inviteuser = item.Value;
                            // An invite record counts only if it has status 1 and names this
                            // inviter.
                            strWhere += string.Format(" and id in (select userId from DriverInviteRecord where status=1 and invateUser=@{0})", i);
                            i++;
                            args.Add(inviteuser);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strWhere += String.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<UserBusiness>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        /// <summary>
        /// 根据Id获取实体
        /// </summary>
        /// <param name="id">司机Id</param>
        /// <returns>司机实体</returns>
        public List<UserBusiness> GetById(params string[] id)
        {
            // With no ids the database is not queried and an empty list is returned.
            if (id.Length == 0)
            {
                return new List<UserBusiness>();
            }
            // The whole array is bound to @Ids through the anonymous object for the in list. A
            // call with one plain string binds to the GetById(string) overload instead, which
            // returns a single entity.
            return Query<UserBusiness>("SELECT * FROM [UserBusiness] WHERE id in (@Ids)", new { Ids =id }).ToList();
        }

        /// <summary>
        /// 根据Id获取实体
        /// </summary>
        /// <param name="id">货主Id</param>
        /// <returns>常用司机实体</returns>
        public List<UserBusiness> GetUsedDriver(string id)
        {
            // Resolves a shipper's saved drivers by phone: verified UserBusiness rows whose tel
            // appears in that shipper's useddriver rows.
            string sql = "select * from UserBusiness where baseinfostatus=1 and tel in(select tel from [useddriver] where shipperid=@0)";
            return Query<UserBusiness>(sql, id).ToList();
        }

        /// <summary>
        /// 一键登录
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public string showTel(string token)
        {
            // Starts as the failure text and is replaced by the number only when the service
            // answers with Code OK.
            string tel = "一键登录失败";
            string result = "";
            try
            {
                // Calls the GetMobile action of the Aliyun phone-number service over HTTPS POST,
                // exchanging the client's one-key AccessToken for the phone number that token
                // verified.
                Aliyun.Acs.Core.Profile.IClientProfile profile = Aliyun.Acs.Core.Profile.DefaultProfile.GetProfile("cn-hangzhou", "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET");
                Aliyun.Acs.Core.DefaultAcsClient client = new Aliyun.Acs.Core.DefaultAcsClient(profile);
                Aliyun.Acs.Core.CommonRequest request = new Aliyun.Acs.Core.CommonRequest();
                request.Method = Aliyun.Acs.Core.Http.MethodType.POST;
                request.Domain = "dypnsapi.aliyuncs.com";
                request.Version = "2017-05-25";
                request.Action = "GetMobile";
                request.Protocol = Aliyun.Acs.Core.Http.ProtocolType.HTTPS;
                request.AddQueryParameters("AccessToken", token);
                Aliyun.Acs.Core.CommonResponse response = client.GetCommonResponse(request);
                // The raw response body is decoded with the platform default encoding and parsed
                // into the nested Onekey type, whose property names follow the JSON fields.
                result = System.Text.Encoding.Default.GetString(response.HttpResponse.Content);
                Onekey model = Garletix.Common.JsonHelper.JSONToObject<Onekey>(result);
                if (model.Code == "OK")
                {
                    GetMobileResultDTO data = model.GetMobileResultDTO;
                    tel = data.Mobile;
                }
                else
                {
                    // Any code other than OK becomes an exception; the service's Message field is
                    // not passed on.
                    throw new BybExecptionExt("一键登录失败");
                }
                return tel;
            }
            catch (Aliyun.Acs.Core.Exceptions.ServerException se)
            {
                // SDK server and client exceptions are rethrown as BybExecptionExt carrying the
                // SDK message. Other exception types pass through unchanged, including the one
                // thrown above.
                throw new BybExecptionExt(se.Message);
            }
            catch (Aliyun.Acs.Core.Exceptions.ClientException ce)
            {
                throw new BybExecptionExt(ce.Message);
            }
        }

        /// <summary>
        /// 登录绑定常用司机
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="code"></param>
        /// <param name="shipperid"></param>
        /// <returns></returns>
		public LoginToken LoginBindUsedDriver(string tel, string code,string shipperid)
		{
            // In development the phone number is written to the debug log before any check runs.
            if (ConfigService.IsDev)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0}", tel), "");
            }
            if (string.IsNullOrEmpty(code))
            {
                throw new BybExecptionExt("请输入验证码");
            }

			if (!string.IsNullOrEmpty(code))
			{
                
				// The SMS service checks the code for SendType.Login against this phone number
				// before any account is looked up or created.
				AppService.SmsService.CheckCode(tel, code, SendType.Login);
			}

			// A valid code for an unknown phone creates the account on the spot through Register
			// with no password, then reloads it by tel.
			UserBusiness user = GetByTel(tel);
			if (user == null)
			{
                if (!string.IsNullOrEmpty(code))
                {
                    //第一次登录，新建账号
                    Register(tel, null);
                    user = GetByTel(tel);
                }
                if (user == null)
                {
                    throw new BybExecptionExt("用户不存在");
                }
			}
            // Makes sure the shipper has a UsedDriver row for this phone. An existing row is left
            // as it is; a new one copies a snapshot of the driver's name, order count, monthly
            // five-star rate, city, creation time and avatar.
            var model = new UsedDriverService().GetByTelAndShipper(tel,shipperid);

            if (model == null)
            {
                model=new UsedDriver();
                model.tel = tel;
                model.shipperId = shipperid.ToGuid();
                model.name = user.name;
                model.finishCount = user.totalOrderCount;
                model.fiveStarRate = user.monthFiveStarRate;
                model.city = user.city;
                model.createTime = user.createTime;
                model.avatar = user.avatar;	
	
                new UsedDriverService().Insert(model);

            }
			// Issues a driver token whichever branch produced the user.
			LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)LoginUserType.Driver);
			return token;
		}
		/// <summary>
		/// islock 1 blocks the driver and any other value unblocks; an unknown id changes nothing.
		/// </summary>
		public void Lock(string id,int islock)
		{
			// This call binds to the single-entity GetById(string) overload.
			UserBusiness user = GetById(id);
			if(user != null)
			{
			    user.isBlock = islock == 1;
			    Save(user);
			}
		}
        /// <summary>
        /// Looks up by openid_apple only; loginType does not reach the query.
        /// </summary>
        public UserBusiness GetByThirdPartyId(string thirdPartyId, int loginType)
        {
            string sql = "SELECT * FROM [UserBusiness] WHERE openid_apple=@0";
            return FirstOrDefault(sql, thirdPartyId);
        }
        /// <summary>
        /// Finds the driver by third-party id, creating one on first use. It then overwrites name
        /// and avatar with the values sent and sets sex to 0 on every login before issuing a driver
        /// token; userid is not used.
        /// </summary>
        public LoginToken LoginApple(string thirdPartyId, string userid,int thirdPartyType, string name, string headurl)
        {
            if (string.IsNullOrEmpty(thirdPartyId))
            {
                throw new BybExecptionExt("第三方登录失败");
            }
            UserBusiness user = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (user == null)
            {
                //第一次登录，新建账号
                ThirdPartyRegister(thirdPartyId, thirdPartyType);
                user = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            }
            if (user == null)
            {
                throw new BybExecptionExt("第三方登录用户不存在");
            }
            // These fields are overwritten on each login through this path, so earlier edits to
            // name or avatar do not survive it.
            user.name = name;
            user.avatar = headurl;
            user.sex = 0;
            Save(user);
            LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)LoginUserType.Driver);
            return token;
        }
        /// <summary>
        /// Creates a minimal driver with only salt, openid_apple and createTime, failing if the id
        /// is already linked, and issues a token for the new id. tel stays empty until BindAppleTel
        /// sets it.
        /// </summary>
        private string ThirdPartyRegister(string thirdPartyId, int thirdPartyType)
        {
            UserBusiness user = GetByThirdPartyId(thirdPartyId, thirdPartyType);
            if (user != null)
            {
                throw new BybExecptionExt("用户已注册");
            }
            user = new UserBusiness();
            string salt = Utils.GetCheckCode(6);
            user.salt = salt;
            user.openid_apple = thirdPartyId;
            user.createTime = DateTime.Now;
            // Insert returns the generated key, which becomes the token's user id.
            object userId = this.Insert(user);
            LoginToken token = AppService.LoginTokenService.AddToken(userId.ToString(), (int)LoginUserType.Driver);
            return token.token;
        }
        /// <summary>
        /// 一键登录
        /// </summary>
        /// <param name="onekeytoken"></param>
        /// <returns></returns>
		public LoginToken LoginByOneKey(string onekeytoken)
		{
            // An empty token is rejected before the external service is called.
            if (string.IsNullOrEmpty(onekeytoken))
            {
                throw new BybExecptionExt("AK非法请求");
            }
      	
                  string tel = showTel(onekeytoken);
                  // Only an 11-character number is accepted; anything else is thrown back as the
                  // error message.
                  if (tel.Length != 11 || tel == "")
                  {
                      throw new BybExecptionExt(tel);
                  }  
            // Unknown numbers are registered without a password, as in LoginBindUsedDriver.
            UserBusiness user = GetByTel(tel);
			if (user == null)
			{
                //第一次登录，新建账号
                Register(tel, null);
                user = GetByTel(tel);
                if (user == null)
                {
                    throw new BybExecptionExt("用户不存在");
                }
			}
            // Blocked accounts are refused after lookup or creation; a freshly created account is
            // not blocked.
            if(user.isBlock){
                throw new BybExecptionExt("您的账号已被冻结！");
            }
			LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)LoginUserType.Driver);
			return token;
        }

        /// <summary>
        /// 获取所有手机号
        /// </summary>
        /// <param name="userType">用户类型</param>
        /// <param name="baseinfotype">0：未提交资料 1:审核通过 2:未通过 3：审核中</param>
        /// <param name="city">城市</param>
        /// <param name="carcode">车牌号 空是全部</param>
        /// <returns></returns>
        public List<string> GetAllTels(int userType, string baseinfotype, string city, string carcode)
        {
            // Any exception, and any userType other than 1, 2 or 4, ends in a null return rather
            // than an empty list.
            try
            {
                // Type 1 reads unlocked shippers in the given city. Type 2 reads unblocked drivers
                // in one fixed city with the given baseInfoStatus and ignores the city argument.
                // Type 4 reads unblocked workers with that status.
                if (userType == 1)
                {
                    //货主
                    string sql = "select tel from [usershipper] where  isLock=0 and city=@0 ";
                    // Duplicates are removed in memory after loading, so two rows with the same
                    // tel give one entry.
                    return DbHelper.CurrentDb.Query<string>(sql, city).ToList().Distinct().ToList();
                }
                else if (userType == 2)
                {
                    //司机
                    string sql = "select tel from [userbusiness] where  isblock=0 and city='北京市'  and baseInfoStatus=@0 ";
                    return DbHelper.CurrentDb.Query<string>(sql, baseinfotype).ToList().Distinct().ToList();
                }
                else if (userType == 4)
                {
                    string sql = "select tel from [userworker] where  isblock=0 and baseInfoStatus=@0 ";
                    return DbHelper.CurrentDb.Query<string>(sql, baseinfotype).ToList().Distinct().ToList();
                }
            }
            catch
            {
            }
            return null;
        }


        /// <summary>
        /// Splits a comma list and skips empty parts, so "a,,b," removes a and b. Each id goes
        /// through Remove, which catches its own failures, so one bad id does not stop the rest.
        /// </summary>
        public bool Delete(string ids)
        {
            try
            {
                string[] idss = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in idss)
                {
                    this.Remove(item);
                }
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the rows matching the driver id as a list.
        /// </summary>
        public List<UserBusiness> GetCarList(string driverId)
        {
            string strWhere = " where id=@0";
            List<UserBusiness> list = Query<UserBusiness>(strWhere, driverId).ToList();
            return list;
        }

        /// <summary>
        /// 根据Id获取实体
        /// </summary>
        /// <param name="id">司机Id</param>
        /// <returns>司机实体</returns>
        public UserBusiness GetById(string id)
        {
			return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE id=@0", id);          
        }
        /// <summary>
        /// 根据ParentId获取实体
        /// </summary>
        /// <param name="id">司机Id</param>
        /// <returns>司机实体</returns>
        public UserBusiness GetByParentId(string id)
        {
			// Returns the first verified invitee of this parent whose awardParentAmount is still
			// 0.
			return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE parentid=@0 and baseinfostatus=1 and awardParentAmount=0", id);          
        }
        /// <summary>
        /// 根据身份证获取实体
        /// </summary>
        /// <param name="id">司机Id</param>
        /// <returns>司机实体</returns>
        public UserBusiness GetByCertNo(string id)
        {
			// Matches on certNo, not idCard.
			return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE certNo=@0", id);          
        }
        /// <summary>
        /// 获取邀请总数
        /// </summary>
        /// <param name="parentid"></param>
        /// <returns></returns>
        public int GetInviteUserCount(string parentid)
        {
            // Counts verified drivers invited by this parent.
            string sql = "SELECT COUNT(1) FROM [UserBusiness] WHERE  baseinfostatus=1  and parentId=@0 ";
            return ExecuteScalar<int>(sql, parentid);
        }
        /// <summary>
        /// 获取临时司机数
        /// </summary>
        /// <returns></returns>
        public int GetTempDriverCount()
        {
            // Counts drivers created in the last 30 days whose tel also appears in temptel1101
            // within the last 30 days; new object[0] passes no arguments.
            string sql = "select count(1)    from userbusiness a where createTime>getdate()-30 and tel in(select tel from temptel1101 where createtime>getdate()-30)  ";
            return ExecuteScalar<int>(sql, new object[0]);
        }
        /// <summary>
        /// Counterpart of GetInviteUserCount for invitees not yet verified.
        /// </summary>
        public int GetInviteFailUserCount(string parentid)
        {
            string sql = "SELECT COUNT(1) FROM [UserBusiness] WHERE  baseinfostatus!=1  and parentId=@0 ";
            return ExecuteScalar<int>(sql, parentid);
        }
        /// <summary>
        /// Verified invitees whose awardParentAmount is positive.
        /// </summary>
        public int GetInviteSuccessUserCount(string parentid)
        {
            string sql = "SELECT COUNT(1) FROM [UserBusiness] WHERE  baseinfostatus=1  and parentId=@0 and awardParentAmount>0 ";
            return ExecuteScalar<int>(sql, parentid);
        }

        /// <summary>
        /// 获取北京VIP司机个数
        /// </summary>
        /// <returns></returns>
        public int GetMainFreeUserCount()
        {
            // Counts VIP rows with a positive freesnapcount in UserWorker, not in UserBusiness.
            string sql = "SELECT COUNT(1) FROM [UserWorker] WHERE  freesnapcount>0  and isvipuser=1 ";
            return ExecuteScalar<int>(sql);
        }


        /// <summary>
        /// 根据OpenId获取实体
        /// </summary>
        /// <param name="openid">OpenId</param>
        /// <returns>司机实体</returns>
        public UserBusiness GetByOpenId(string openid)
        {
			return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE openid_wx=@0", openid);          
        }

        /// <summary>
        /// Takes the top 99 verified drivers with bondStatus 1 and a recorded heartbeat, numbered
        /// by service score with ROW_NUMBER, so tied scores still get distinct consecutive ranks.
        /// </summary>
        public List<ServiceScoreRanking> GetServiceScoreRanking()
        {
            return Query<ServiceScoreRanking>("SELECT top 99 id,name, servicescore, ROW_NUMBER() OVER (ORDER BY (servicescore) DESC) AS Ranking FROM UserBusiness where HeartWorkTime is not null and baseInfoStatus=1 and bondStatus=1").ToList();
        }
        /// <summary>
        /// Same ranking, ordered by monthordercount.
        /// </summary>
        public List<MonthOrderRanking> GetMonthOrderRanking()
        {
            return Query<MonthOrderRanking>("SELECT top 99 id,name, monthordercount, ROW_NUMBER() OVER (ORDER BY (monthordercount) DESC) AS Ranking FROM UserBusiness where HeartWorkTime is not null and baseInfoStatus=1 and bondStatus=1 ").ToList();
        }
        /// <summary>
        /// 根据城市和车型获得数量
        /// </summary>
        /// <param name="cityname">城市</param>
        /// <param name="carType"></param>
        /// <returns></returns>
		public int GetCityBusinessCount(string cityname,int carType)
		{
            // The city is a substring match, so a short name can match several cities.
            string sql = " select count(1) from [UserBusiness] where city like '%'+@0+'%' and carType=@1 ";
            return ExecuteScalar<int>(sql,cityname,carType);         
        }
        public int GetCityDriverCount(string cityname)
		{
            string sql = " select count(1) from [UserBusiness] where city like '%'+@0+'%' and baseinfostatus=1 ";
            return ExecuteScalar<int>(sql,cityname);         
        }
        /// <summary>
        /// 获得VIP司机数
        /// </summary>
        /// <param name="cityname"></param>
        /// <returns></returns>
        public int GetCityDriverVipCount(string cityname)
		{
            // Counts VIP drivers in cities whose name contains the value, with no verification
            // filter.
            string sql = " select count(1) from [UserBusiness] where city like '%'+@0+'%' and isvipuser=1 ";
            return ExecuteScalar<int>(sql,cityname);         
        }
        /// <summary>
        /// 根据城市和车型获得数量，baseinfostatus=1车主
        /// </summary>
        /// <param name="cityname"></param>
        /// <param name="carType"></param>
        /// <returns></returns>
        public int GetCityBusinessCount2(string cityname, int carType)
        {
            string sql = " select count(1) from [UserBusiness] where city like '%'+@0+'%' and carType=@1 and baseinfostatus=1";
            return ExecuteScalar<int>(sql, cityname, carType);
        }
        /// <summary>
        /// 根据城市和车型获得VIP数量，baseinfostatus=1车主
        /// </summary>
        /// <param name="cityname"></param>
        /// <param name="carType"></param>
        /// <returns></returns>
        public int GetCityBusinessVipCount2(string cityname, int carType)
        {
            string sql = " select count(1) from [UserBusiness] where city like '%'+@0+'%' and carType=@1 and baseinfostatus=1 and isVIPUser=1";
            return ExecuteScalar<int>(sql, cityname, carType);
        }
        /// <summary>
        /// Counts every driver row with no status filter.
        /// </summary>
        public int GetTotalBusinessCount()
		{
            string sql = " select count(1) from [UserBusiness]  ";
            return ExecuteScalar<int>(sql);         
        }
        /// <summary>
        /// Counts verified drivers only.
        /// </summary>
        public int GetTotalCarCount()
		{
            string sql = " select count(1) from [UserBusiness] where baseinfostatus=1 ";
            return ExecuteScalar<int>(sql);         
        }

        /// <summary>
        /// 根据城市和车型获得数量
        /// </summary>
        /// <param name="cityname"></param>
        /// <param name="carType"></param>
        /// <returns></returns>
		public int GetCityBusinessCountByCache(string cityname,int carType)
		{

            // Counts of verified VIP drivers grouped by car type and city are cached under one key
            // with lifetime 360 as CacheHelper measures it. The table is read at most once per
            // cache period, and new drivers do not show until the entry expires.
            var cityList = CacheHelper.Get<List<CityBusinessCount>>("cache_AllCityBusinessCount");
            if (cityList == null)
            {
                string sql = " select count(1) as value,cartype,city from [UserBusiness] where city is not null and baseinfostatus=1 and  isvipuser=1  group by cartype,city ";
                cityList = Query<CityBusinessCount>(sql).ToList();
                CacheHelper.Insert("cache_AllCityBusinessCount", cityList, 360);
            }
            // A null or empty city becomes "". Every string contains "", so the lookup then
            // returns the first group with that car type in whatever order the query produced.
            if(string.IsNullOrEmpty(cityname)){
                cityname="";
            }
            // Takes the first group whose city contains the name and whose car type matches.
            // Example: name "X" with groups ("X City",3,12) and ("X City",5,4) and carType 5
            // returns 4; no match returns 0.
            var item=cityList.Find(c=> c.city.Contains(cityname) && c.cartype==carType);
            if(item==null){
                return 0;
            }
            return item.value;
           
        }
        /// <summary>
        /// Runs the same query as the count lookup but under a separate cache key, so the two
        /// caches expire independently and can hold different snapshots.
        /// </summary>
        public List<CityBusinessCount> GetCityBusinessCountListByCache()
		{
            var cityList = CacheHelper.Get<List<CityBusinessCount>>("cache_AllCityBusinessCount2");
            if (cityList == null)
            {
                string sql = " select count(1) as value,cartype,city from [UserBusiness] where city is not null and baseinfostatus=1 and  isvipuser=1  group by cartype,city ";
                cityList = Query<CityBusinessCount>(sql).ToList();
                CacheHelper.Insert("cache_AllCityBusinessCount2", cityList, 360);
            }           
            return cityList;
        }
        /// <summary>
        /// 更新心跳时间
        /// </summary>
        /// <param name="userId"></param>
        public void SetHearttime(string userId)
        {
            // Stamps HeartWorkTime with the database clock. Dispatch queries below consider only
            // drivers whose HeartWorkTime is within the last 3 days, or 20 in
            // GetNearVipDriverList.
            DbHelper.CurrentDb.Execute("update [UserBusiness] set HeartWorkTime=getdate() where id=@0", userId);          
        }
        /// <summary>
        /// 读取通知时间
        /// </summary>
        /// <param name="userId"></param>
        public void ReadSchoolMsg(string userId)
        {
            // Stamps schoolTime with the database clock.
            DbHelper.CurrentDb.Execute("update [UserBusiness] set schoolTime=getdate() where id=@0", userId);          
        }

        /// <summary>
        /// 根据姓名，车牌号，身份证查询用户信息
        /// </summary>
        /// <param name="name">姓名</param>
        /// <param name="carNo">车牌号</param>
        /// <param name="idcard">身份证</param>
        /// <returns></returns>
        public UserBusiness GetCardinfo(string name, string carNo, string idcard)
        {

            // All three values must match exactly.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE name=@0 and carNo=@1 and idCard=@2 ", name, carNo, idcard);
        }

        /// <summary>
        /// 根据司机城市获取实体
        /// </summary>
        /// <param name="id">城市</param>
        /// <returns>司机实体</returns>
        public List<UserBusiness> GetByCity(string id)
        {
            // Exact city match, unlike the substring counts above.
            string strWhere = "SELECT * FROM [UserBusiness] WHERE city=@0";
            return Query<UserBusiness>(strWhere, id).ToList();
        }

        /// <summary>
        /// 根据司机城市取所有司机
        /// </summary>
        /// <param name="city">城市</param>
        /// <param name="ordertypes">活动类型</param>
        /// <param name="cartype">车型</param>
        /// <returns></returns>
        public List<UserBusiness> GetByCityAndOrdertypes(string city, int ordertypes, int cartype)
        {
            // ordertypes is not referenced; only city, the VIP flag and carType filter.
            string strWhere = "SELECT * FROM [UserBusiness] WHERE city=@0  and isVIPUser=1 and carType=@1 ";
            return Query<UserBusiness>(strWhere, city, cartype).ToList();
        }

        public List<UserBusiness> GetMobileIdUserByCity(string id)
        {
            // Drivers in the city with a non-empty mobileId.
            string strWhere = "SELECT * FROM [UserBusiness] WHERE city=@0 and mobileid is not null and mobileid!=''";
            return Query<UserBusiness>(strWhere, id).ToList();
        }
        /// <summary>
        /// 通过车型找主营和副营司机
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carname"></param>
        /// <param name="cartype"></param>
        /// <returns></returns>
        public UserBusiness GetModelsByCarName(string city, string carname, int cartype)
        {
            // Returns the first VIP driver in the city whose main carType is the given code, or
            // whose carType is any CarTypeDictionary code whose remorks2 contains carname.
            string fsql = "select * from userbusiness where city=@0  and isVIPUser=1 and (carType=@1 or cartype in(select code from CarTypeDictionary where remorks2 like '%' +@2 + '%'))";
            return FirstOrDefault(fsql, city, cartype, carname);
        }
      
            /// <summary>
        /// 车型取司机列表
        /// </summary>
        /// <param name="city"></param>
        /// <param name="cartype"></param>
        /// <returns></returns>
        public List<UserBusiness> GetVipByCityAndCartype(string city, int cartype)
        {
            // At most 50 VIP drivers, with no ordering.
            string strWhere = "SELECT top 50 * FROM [UserBusiness] WHERE city=@0 and  isVIPUser=1 and carType=@1";
            return Query<UserBusiness>(strWhere, city, cartype).ToList();
        }
        /// <summary>
        /// 车型取司机列表
        /// </summary>
        /// <param name="city"></param>
        /// <param name="cartype"></param>
        /// <returns></returns>
        public List<UserBusiness> GetUserByCityAndCartype(string city, int cartype)
        {
            // At most 50 verified drivers, with no ordering.
            string strWhere = "SELECT top 50 * FROM [UserBusiness] WHERE city=@0  and carType=@1 and baseinfostatus=1";
            return Query<UserBusiness>(strWhere, city, cartype).ToList();
        }
        /// <summary>
        /// Returns the first driver in the city with SettledStatus 1.
        /// </summary>
        public UserBusiness GetSettledByCity(string city)
        {
            return FirstOrDefault("select * from userbusiness where SettledStatus=1 and city=@0", city);
        }

        /// <summary>
        /// 根据司机姓名取 实体
        /// </summary>
        /// <param name="name">司机姓名</param>
        /// <returns>司机实体</returns>
        public UserBusiness GetByUser(string name)
        {
			return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE name=@0", name);
        }

        /// <summary>
        ///  根据司机姓名取 实体
        /// </summary>
        /// <param name="name">司机姓名</param>
        /// <returns>司机实体</returns>
        public UserBusiness GetByUserAndType(string name)
        {
            // Runs the same query as GetByUser.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE name=@0 ", name);
        }

        /// <summary>
        /// 根据手机号取 实体
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public UserBusiness GetByTel(string tel)
        {
            // Exact tel match. Register, ChangeTel, BindAppleTel and the login paths rely on it to
            // treat tel as unique.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE tel=@0 ", tel);
        }
        public UserBusiness GetByTel2(string tel)
        {
            // Substring match, so a partial number returns whichever matching row comes first.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE tel like '%'+@0+'%' ", tel);
        }


        /// <summary>
        /// 根据uniqCode取实体
        /// </summary>
        /// <param name="uniqCode">唯一编码</param>
        /// <returns>司机实体</returns>
        public UserBusiness GetByUniqCode(string uniqCode)
        {

            // MakeDriverUniqCode uses this to test for collisions, and SetDriverInvite uses it to
            // resolve an invite code.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE uniqCode=@0", uniqCode);
        }

        /// <summary>
        /// 根据身份证取司机
        /// </summary>
        /// <param name="id">身份证</param>
        /// <returns></returns>
        public UserBusiness GetBlockIdCard(string id)
        {
            // Matches only blocked drivers with that idCard.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE idCard=@0 and isblock=1", id);
        }
        /// <summary>
        /// 根据车牌号取实体
        /// </summary>
        /// <param name="carno"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public UserBusiness GetByCarNo(string carno,Guid userid)
        {
            // Finds another driver (different id) with this carNo, ignoring rows whose tel
            // contains "z". The upload and validation methods use it to reject duplicate plates.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE carNo=@0 and id!=@1 and tel not LIKE '%z%'", carno,userid);
        }
        public UserBusiness GetByCarNo2(string carno, Guid userid)
        {
            // Like GetByCarNo, but the current driver is not excluded; userid is accepted but not
            // bound.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE carNo=@0  and tel not LIKE '%z%'", carno);
        }

        /// <summary>
        /// 根据条件判断是否存在其他司机
        /// </summary>
        /// <param name="field"></param>
        /// <param name="content"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool GetByWhere(string field, string content, Guid id)
        {
			// Returns true when no other driver holds the value in the column; for example
			// GetByWhere("carNo", plate, myId) is true if the plate is free. field goes into the
			// SQL as a column name.
			return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE "+ field +" =@0 and id !=@1", content, id) != null ? false : true;
        }

        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            // Returns true when this driver's own row does not already hold the value. The fee
            // setters use it to refuse a trade number already recorded on the driver.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE " + field + " =@0  and id =@1", content, id) != null ? false : true;
        }
       /// <summary>
        /// 根据城市车型获得用户列表
       /// </summary>
       /// <param name="city">城市ID ,  </param>
       /// <param name="carCode">车型ID ,  </param>
       /// <param name="baseinfoStatus"></param>
       /// <returns></returns>
        public List<UserBusiness> GetUserListByCity(string city, string carCode, string baseinfoStatus)
        {
            List<UserBusiness> userList = new List<UserBusiness>();
            // qume is an extra SQL fragment. "-1" means no status filter; otherwise the status is
            // parsed as an int (non-numeric text becomes 0) and rows must also have a non-empty
            // mobileId.
            string qume = "";
            if (baseinfoStatus != "-1")
            {
                int statusValue;
                int.TryParse(baseinfoStatus, out statusValue);
                qume = " and M.mobileId!='' and M.baseInfoStatus=" + statusValue.ToString();
            }
            // An empty city argument returns an empty list without any query.
            if (!string.IsNullOrEmpty(city))
            {
                int cityCount = city.Split(',').Count();
                // With several car codes, every city segment is paired with each code. The inner
                // loop stops before the last segment, so "3,5," visits 3 and 5 while "3,5" visits
                // only 3.
                if (!string.IsNullOrEmpty(carCode) && carCode.Contains(','))
                {
                    int carCount = carCode.Split(',').Count();
                    for (int i = 0; i < cityCount; i++)
                    {
                        for (int j = 0; j < carCount - 1; j++)
                        {
                            // A city segment carrying the nationwide marker ignores the city. With
                            // a car code it adds all recent drivers of that type; with an empty
                            // code it returns at once with all recent drivers and drops what was
                            // collected so far.
                            if (city.Split(',')[i].Contains("全国"))
                            {
                                string sql = string.Empty;
                                List<UserBusiness> ub = new List<UserBusiness>();
                                if (!string.IsNullOrEmpty(carCode.Split(',')[j]))
                                {
                                    // HeartWorkTime>GETDATE()-3 limits the results to drivers
                                    // heard from in the last 3 days.
                                    sql = " SELECT M.mobileId,D.city FROM [DriverPoint] AS D RIGHT JOIN [UserBusiness] AS M ON D.userId =M.id WHERE  D.carType=@0  and M.HeartWorkTime>GETDATE()-3 " + qume;
                                    ub = Query<UserBusiness>(sql, carCode.Split(',')[j]).ToList();
                                    userList.AddRange(ub);
                                }
                                else//城市车型都是全国 只能查询全部车型
                                {
                                    sql = "SELECT M.mobileId FROM  [UserBusiness] AS M where M.HeartWorkTime>GETDATE()-3 " + qume;
                                    ub = Query<UserBusiness>(sql).ToList();
                                    return ub;
                                }
                            }
                            if (!string.IsNullOrEmpty(city.Split(',')[i]) && !string.IsNullOrEmpty(carCode.Split(',')[j]))
                            {
                                // The city is a substring match on DriverPoint.city. Because the
                                // WHERE filters on D columns, the RIGHT JOIN keeps only drivers
                                // that have a matching point row.
                                var banner_sql
                                   = "SELECT M.mobileId, D.city FROM [DriverPoint] AS D RIGHT JOIN [UserBusiness] AS M ON D.userId = M.id WHERE M.HeartWorkTime>GETDATE()-3 and D.city LIKE '%' +@0 + '%'  AND D.carType =@1 " + qume;
                                List<UserBusiness> user = Query<UserBusiness>(banner_sql, city.Split(',')[i], carCode.Split(',')[j]).ToList();
                                // Results from different city and code pairs are appended without
                                // removing duplicates.
                                userList.AddRange(user);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < cityCount; i++)
                    {
                        // With one or no car code the car type is not filtered at all, and a
                        // nationwide segment returns every recent driver at once.
                        if (city.Split(',')[i].Contains("全国"))//城市是全国 不管车型
                        {
                            string sql = "SELECT M.mobileId FROM  [UserBusiness] AS M where M.HeartWorkTime>GETDATE()-3  " + qume;

                            List<UserBusiness> ub = Query<UserBusiness>(sql).ToList();
                            return ub;
                        }
                        if (!string.IsNullOrEmpty(city.Split(',')[i]))
                        {
                            var banner_sql
                                = "SELECT M.mobileId,U.city FROM [DriverPoint] AS U RIGHT JOIN [UserBusiness] AS M ON U.userId =M.id  WHERE  U.city LIKE '%'+@0+'%'  and  M.HeartWorkTime>GETDATE()-3  " + qume;
                            List<UserBusiness> user = Query<UserBusiness>(banner_sql, city.Split(',')[i]).ToList();
                            userList.AddRange(user);
                        }
                    }
                }
            }
            return userList;
        }
        /// <summary>
        /// 更改司机接单状态
        /// </summary>
        /// <param name="userId">司机编号</param>
        /// <param name="workStatus">状态</param>
        public void AlowOtherCar(String userId, int workStatus)
        {
            // Checks that the driver exists, then writes alowOtherCar and refreshes HeartWorkTime.
            // The push queries take drivers of a related car type only when alowOtherCar is 1.
            UserBusiness user = GetById(userId);
            if (user == null)
            {
                throw new BybExecptionExt("司机不存在");
            }
            DbHelper.CurrentDb.Execute("update [UserBusiness] set alowOtherCar=@0,HeartWorkTime=getdate() where id=@1", workStatus, userId);
        }

        /// <summary>
        /// 更改司机接单状态
        /// </summary>
        /// <param name="userId">司机编号</param>
        /// <param name="workStatus">状态</param>
        /// <param name="isCanManaul"></param>
        public void SetWorkStatus(String userId, int workStatus, int isCanManaul)
        {
            UserBusiness user = GetById(userId);
            if (user == null)
            {
                throw new BybExecptionExt("司机不存在");
            }
            // isCanManaul must be 0 or 1; the car-type-3 push query can require isCanManaul=1.
            if (!(isCanManaul.Equals(0) || isCanManaul.Equals(1)))
            {
                throw new BybExecptionExt("非法参数");
            }
            if (isCanManaul==1)
			{
			     isCanManaul=1;
			}
            // Setting workStatus also refreshes the heartbeat; the push queries require workStatus
            // 1.
            DbHelper.CurrentDb.Execute("update [UserBusiness] set workStatus=@0,isCanManaul=@1,HeartWorkTime=getdate() where id=@2", workStatus, isCanManaul, userId);
        }

        /// <summary>
        /// 司机接单
        /// </summary>
        /// <param name="userId">司机编号</param>
        /// <param name="workStatus">状态</param>
        public void SetServiceStatus(String userId, int workStatus)
        {
            UserBusiness user = GetById(userId);
            if (user == null)
            {
                throw new BybExecptionExt("司机不存在");
            }
            // serviceStatus is written without touching the heartbeat.
            DbHelper.CurrentDb.Execute("update [UserBusiness] set serviceStatus=@0 where id=@1", workStatus, userId);
        }
        /// <summary>
        /// 司机接单类型
        /// </summary>
        /// <param name="userId">司机编号</param>
        /// <param name="acceptOrderType">状态</param>
        public void SetAcceptOrderType(String userId, int acceptOrderType)
        {
            // Any database error is replaced by a generic failure message, and the original is not
            // kept.
            try
			{
				DbHelper.CurrentDb.Execute("update [UserBusiness] set acceptOrderType=@0 where id=@1", acceptOrderType, userId);
			}
			catch
			{
				throw new BybExecptionExt("更新失败");
			}
            
        }

        /// <summary>
        /// Binds a device id to one driver. Other drivers using the same device lose their driver
        /// login tokens, have mobileId cleared and are set to workStatus 0; then this driver's
        /// mobileId and client IP are saved, plus openid_wx when opid is given.
        /// </summary>
        public void SetMobileId(String userId, string mobileId,string opid="")
        {
            try
            {
                if(mobileId!=null && mobileId!="")
                {
                  	
                  // Collects the ids of other drivers already holding this device.
                  var ulist= Query<Guid>("select id from UserBusiness where mobileId=@0 and id!=@1",mobileId,userId).ToList();
                    if (ulist.Any())
                    {	
                        // The Guids are quoted and joined into the in list; two ids give 'a','b'.
                        string ids = "'" + string.Join("','", ulist) + "'";
                        // Deletes only tokens with userType 2 for those drivers.
                        string sql = "delete from LoginToken where  uuid in (" + ids + ") and userType=2";
                        DbHelper.CurrentDb.Execute(sql, mobileId, userId);
                    }

                    // The cleared drivers go offline (workStatus 0) and lose their device id, so
                    // the push queries, which need workStatus 1 and a non-empty mobileId, skip
                    // them.
                    DbHelper.CurrentDb.Execute("update [UserBusiness] set mobileId='',workStatus=0 where mobileId=@0 and id!=@1", mobileId, userId);
                }
                // An empty mobileId skips the cleanup above but is still written, which unbinds
                // the device from this driver.
                if (string.IsNullOrEmpty(opid))
                {
                    DbHelper.CurrentDb.Execute("update [UserBusiness] set mobileId=@0,ip=@1 where id=@2", mobileId, DTRequest.GetIP(), userId);
                }
                else
                {
                    DbHelper.CurrentDb.Execute("update [UserBusiness] set mobileId=@0,openid_wx=@1,ip=@2 where id=@3", mobileId, opid, DTRequest.GetIP(), userId);
                }

            }
            catch
            {
                throw new BybExecptionExt("更新失败");
            }

        }

        /// <summary>
        /// Marks training done by setting trainStatus to 1; any error becomes a generic failure.
        /// </summary>
        public void SetDriverTrainStatus(String userId)
        {
            try
            {
                DbHelper.CurrentDb.Execute("update [UserBusiness] set trainStatus=1 where id=@0", userId);
            }
            catch
            {
                throw new BybExecptionExt("更新失败");
            }

        }

        /// <summary>
        /// 密码登录
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="pwd">密码</param>
        /// <returns>token</returns>
        public LoginToken Login(string tel, string pwd)
        {
            if (ConfigService.IsDev)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0}", tel), "");
            }
            // An empty password is rejected before any lookup or failure counting.
            if (string.IsNullOrEmpty(pwd))
            {
                throw new BybExecptionExt("请输入密码或者验证码");
            }
            //加上IP 限制 ,如果5次失败 10分钟不能登录
            string key = tel + "_b" + DTRequest.GetIP();
            // Failures are counted per phone and client IP in the static loginRole map. An entry
            // whose last failure is more than 10 minutes old is dropped; otherwise more than 5
            // recorded failures block the attempt. Trace: six wrong passwords bring errorCount to
            // 6, so a seventh try within 10 minutes of the sixth is refused without checking the
            // password.
            if (loginRole.ContainsKey(key))
            {
                if (loginRole[key].lastErrorTime < DateTime.Now.AddMinutes(-10))
                {
                    loginRole.Remove(key);
                }
                else if (loginRole[key].errorCount > 5)
                {
                    throw new BybExecptionExt("错误超过5次，请10分钟后再试！");
                }
            }
            // An unknown phone is counted as a failure just like a wrong password.
            UserBusiness user = GetByTel(tel);
            if (user == null)
            {
                if (loginRole.ContainsKey(key))
                {
                    loginRole[key].errorCount++;
                    loginRole[key].lastErrorTime = DateTime.Now;
                }
                else
                {
                    loginRole.Add(key, new LoginRole { errorCount = 1, lastErrorTime = DateTime.Now });
                }
                throw new BybExecptionExt("用户或密码错误");
            }

            // The entered password goes through DES with the user's salt and is compared with the
            // stored value, the same transform CreatePwd applies when storing.
            if (user.pwd != DESEncrypt.Encrypt(pwd, user.salt))
            {
                if (loginRole.ContainsKey(key))
                {
                    loginRole[key].errorCount++;
                    loginRole[key].lastErrorTime = DateTime.Now;
                }
                else
                {
                    loginRole.Add(key, new LoginRole { errorCount = 1, lastErrorTime = DateTime.Now });
                }
                throw new BybExecptionExt("密码错误");
            }
            // A driver who has never submitted details and has no status message gets the prompt
            // message saved before the token is issued.
            if (string.IsNullOrWhiteSpace(user.baseInfoStatusMsg) && user.baseInfoStatus == 0)
            {
                user.baseInfoStatusMsg = "请填写基本资料信息";
                new UserBusinessService().Save(user);
            }
            // A successful login does not clear the failure entry; it ages out 10 minutes after
            // the last failure. Blocked accounts are not checked on this path.
            LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)LoginUserType.Driver);
            return token;
        }

        /// <summary>
        /// 无需密码登录
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <returns>token</returns>
        public LoginToken LoginNoPwd(string tel)
        {
            if (ConfigService.IsDev)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0}",   tel), "");
            }

            string key = tel + "_d" + DTRequest.GetIP();

            // Issues a token for any existing, unblocked phone with no password and no failure
            // counting.
            UserBusiness user = GetByTel(tel);
            if (user == null)
            {

                throw new BybExecptionExt("用户或密码错误");
            }
            if (user.isBlock)
            {
                throw new BybExecptionExt("您的账号已被冻结！");
            }

            if (string.IsNullOrWhiteSpace(user.baseInfoStatusMsg) && user.baseInfoStatus == 0)
            {
                user.baseInfoStatusMsg = "请填写基本资料信息";
                new UserBusinessService().Save(user);
            }
            LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), (int)LoginUserType.Driver);
            return token;
        }

        /// <summary>
        /// 司机注册
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <param name="pwd">密码</param>
        /// <param name="userName">姓名</param>
        /// <param name="inviteCode">邀请码</param>
        /// <param name="parentId">关联内部人员</param>
        /// <returns>Token实体</returns>
        public LoginToken Register(string tel, string pwd, string userName = null, string inviteCode = null,string parentId="")
        {
            // Phone numbers are unique, so an existing tel stops the registration.
            UserBusiness user = GetByTel(tel);
            if (user != null)
            {
                throw new BybExecptionExt("用户已注册");
            }
            user = new UserBusiness();
            // A 6-character salt from Utils.GetCheckCode is stored on the row and reused by
            // CreatePwd, Login, ChangePwd and ChangeWithdrawPwd.
            string salt = Utils.GetCheckCode(6);

            user.tel = tel;
            user.serviceStatus = (int)DriverServiceStatus.NoNotice;
            user.salt = salt;
            user.Ip = DTRequest.GetIP();
            // With a parentId, the new driver records it and the parent's inviteDriverCount goes
            // up by one. An unknown parent still leaves parentId set.
            if (!string.IsNullOrEmpty(parentId))
            {
                user.parentId = parentId.ToGuid();
                //增加司机邀请数
                UserBusiness par = GetById(parentId);		
					
                if(par != null)
                {
				    par.inviteDriverCount = par.inviteDriverCount+1;
				    Save(par);
                }
            }
            // A unique 6-character code that other drivers later enter as inviteCode.
            user.uniqCode = MakeDriverUniqCode();
            // A null or empty pwd stores an empty string, as for the SMS and one-key paths that
            // register with null.
            user.pwd = CreatePwd(pwd, salt);
			try
			{
				// Without a userName the name becomes a masked phone. A tel of 11 or more
				// characters keeps its first 3 and last 3 characters, so 12345678901 becomes
				// 123***901; shorter tels stay in full.
				if (String.IsNullOrEmpty(userName))
				{

					//司机 数据库 暂存的是手机号
					user.name = tel;
                    if (user.name.Length >= 11)
					{
						

						user.name = user.name.Substring(0, 3) + "***" + user.name.Substring(user.name.Length - 3);
					}
				}
				else
				{
					//注册的时候加入基本信息字段用户名为注册时输入的用户名，身份证等两个字段为空等待用户完善
					user.name = WebUtility.HtmlEncode(userName);
				}
                user.baseInfoStatusMsg = "请填写基本资料信息";
			}
			catch(Exception)
			{
				
			}
            user.createTime = DateTime.Now;
            // New drivers start with DriverQuality 0, and GetZiyingDriver only picks DriverQuality
            // 2.
            user.DriverQuality = 0;
			
            // The row is inserted before the follow-up steps, so failures below cannot undo the
            // registration.
            object userId = this.Insert(user);
            try
            {
                // Invite linking, the welcome SMS and discount coupons are best effort. Any
                // exception is swallowed and registration still succeeds, but an exception in one
                // step skips the steps after it.
                this.SetDriverInvite(inviteCode, userId);
                //注册成功短信下发
                bool result = Garletix.Common.Sms.Aliyu.SendMsgRegOk(user.tel);
                //判断当前是否在打折日期，如果在折扣日期内则发送优惠劵
                new UserDiscountService().SetDiscountToUser(tel, StringExt.ToGuid(userId.ToString()));
            }
            catch (Exception)
            {
                
            }
            
            // Registration signs the driver in at once with a driver token.
            LoginToken token = AppService.LoginTokenService.AddToken(userId.ToString(), (int)LoginUserType.Driver);
            return token;
        }

        /// <summary>
        /// 生成邀请码
        /// </summary>
        /// <returns>生成结果字符串</returns>
        public string MakeDriverUniqCode()
        {
            // Draws random codes until one is held by no driver. Each retry costs a query, and the
            // recursion lasts as long as collisions do.
            string uniqcode = Utils.GetCheckCode(6);
            return GetByUniqCode(uniqcode) == null ? uniqcode : MakeDriverUniqCode();
		}

        /// <summary>
        /// 设置邀请信息
        /// </summary>
        /// <param name="inviteCode">邀请码</param>
        /// <param name="id">账户Id</param>
        private void SetDriverInvite(string inviteCode, object id)
		{
			// Empty codes are ignored. The input is upper-cased before it is compared with stored
			// uniq codes.
			if (!string.IsNullOrEmpty(inviteCode))
			{
                inviteCode = inviteCode.ToString().ToUpper();
				UserBusiness invateDriver = AppService.UserBusinessService.GetByUniqCode(inviteCode);	
				if (invateDriver != null)
				{
                    // The inviter's city is resolved to a city id and the inviter's car type to a
                    // CarTypeDictionary id; together they select the DriverInviteSetting that
                    // applies.
                    long cityId = new AreaService().GetAreaByName(invateDriver.city).cityId;
                    CarTypeDictionary carTypeDictionary = new CarTypeDictionaryService().GetModelByCarCode(invateDriver?.carType.ToString());
                    string carTypeId = carTypeDictionary==null ? null : carTypeDictionary.id.ToString();
                    DriverInviteSetting driverInviteSetting = new DriverInviteSettingService().GetModelByAreaIdAndCarTypeId(cityId, carTypeId);
					// A correlation linking the inviter and the new driver is added only when a
					// setting exists for that city and car type; otherwise the code has no effect.
					if (inviteCode.Equals(invateDriver?.uniqCode) && driverInviteSetting != null)
					{						
					    new DriverInviteCorrelationService().Add(new DriverInviteCorrelation()
					    {
					        userId = invateDriver.id,
					        inviteUserId = Guid.Parse(id.ToString()),
					        driverInviteSettingId = driverInviteSetting.id,
					        remorks = "司机注册关联"
					    });						
                    }
				}
			}
		}



        /// <summary>
        /// 设置身份证附属信息
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void UpdateIdCardBackInfo(Dto.BackInfoInput input,string userID)
        {            
            var driver = GetById(userID);
            if (driver==null)
            {
                throw new BybExecptionExt("非法请求");
            }
            // Stores the ids of the back-side images on the entity; nothing is written until the
            // Save below.
            driver.imgIdCardBack = input.BackIdCard;
            driver.imgIdCardBackInHand = input.BackIdCardInHand;
            try
            {
                // Looks up the stored path of the in-hand back image, then reports the driver's
                // tel, name, idCard and that image's location through VirtualMobileAli.ReportAuth
                // before saving.
                var path = DbHelper.CurrentDb.ExecuteScalar<string>("select [path] from Picture where id=@id",new {id= driver.imgIdCardBackInHand });
                Garletix.Common.Cyvaria.VirtualMobileAli.ReportAuth(driver.tel, driver.name, driver.idCard, "https://oss.example" + path);

                // Only the save runs inside the transaction. A failure in the report call or in
                // the save aborts, and the resulting BybExecptionExt carries the original message
                // and stack trace.
                DbHelper.CurrentDb.BeginTransaction();
                    DbHelper.CurrentDb.Save(driver); 

                DbHelper.CurrentDb.CompleteTransaction();

            }
            catch (Exception e)
            {

                DbHelper.CurrentDb.AbortTransaction();                
                throw new BybExecptionExt("保存认证信息失败:" + e.Message+e.StackTrace);
            }
        }

        /// <summary>
        /// 旧的更新司机资料接口
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void DriverUpdateBaseInfo(Dto.DriverBaseInfoInput input, string userID)
        {
            // Any image fields given as URLs are first turned into picture ids.
            ValidaeDriverInfoInput(input);

            var driver = GetById(userID);
            if (driver == null)
            {
                throw new BybExecptionExt("非法请求");
            }
            //已经通过审核的不能修改
            if (driver.baseInfoStatus == (int)VerifyType.Verify)  
            {
                // A verified driver cannot resubmit details.
                throw new BybExecptionExt("已经通过");
            }

            driver.areaName = input.AreaName;
            // With no City, the second dash-separated part of AreaName is used, so "P-C-D" gives
            // "C"; a name without a dash leaves City empty.
            if (string.IsNullOrEmpty(input.City) && !string.IsNullOrEmpty(driver.areaName))
            {
                string[] array = driver.areaName.Split('-');
                if (array.Length > 1)
                {
                    input.City = array[1];
                }
            }
            // The name is HTML-encoded before storage.
            driver.name = WebUtility.HtmlEncode(input.RealName);
            driver.city = input.City;
            driver.carType =(int)input.CarType;
            driver.idCard = input.IdCard;
            driver.carNo = input.CarNo;
            driver.driveNo = input.DriveNo;
            driver.sex = (int)input.Sex;
            driver.updateTime = DateTime.Now;
            driver.imgIdCard1 = input.ImgIdCard1;
            // The ID card and driving-licence images are required. The check follows the field
            // assignments, but a failure here saves nothing.
            if (string.IsNullOrEmpty(input.ImgIdCard1))
            {
                throw new BybExecptionExt("请上传身份证");
            }
            if (string.IsNullOrEmpty(input.ImgDrive))
            {
                throw new BybExecptionExt("请上传驾驶证");
            }
            driver.imgJiashi = input.ImgDrive;
            driver.imgXingshi = input.ImgTravel;
            driver.imgBaoxian = input.ImgCarSafe;
            driver.imgDegreeAngle = input.ImgDegreeAngle;
            driver.imgRoadTransport = input.ImgRoadTransport;
            // Special arguments are stored as JSON in serviceStatusMsg and cleared when none are
            // sent.
            if (input.SpecialArgList?.Any() == true)
            {

                driver.serviceStatusMsg = input.SpecialArgList.ToJson();
            }
            else
            {
                driver.serviceStatusMsg = null;
            }
            // The car image is replaced only when a new one is sent.
            if (!string.IsNullOrWhiteSpace(input.ImgCar))
            {
               driver.imgCarNo = input.ImgCar;
            }
            // Only the last feature survives the loop: each pass overwrites carFeatureDic with the
            // feature's name, or its featureId when the name is blank.
            if (input.CarTypeFeature?.Any() == true)
            {
                foreach (var feature in input.CarTypeFeature)
                {
                    driver.carFeatureDic = string.IsNullOrWhiteSpace(feature.name) ? feature.featureId : feature.name;
                }
            }
            // A submission always moves the driver to Verifying with a waiting message.
            driver.baseInfoStatus = (int)VerifyType.Verifying;
            driver.baseInfoStatusMsg = "审核中,请耐心等待...";

            // Validation can still throw here (missing city, duplicate plate, age outside 18 to
            // 65) before anything is saved.
            VaildatDriverInfo(driver);
			#region 更改等级
            // The level link is recalculated from the new data; errors there are swallowed inside
            // SetDriverLeavelInfo.
            SetDriverLeavelInfo(driver);
            #endregion
            try
            {

                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(driver);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                // Aborts the transaction and reports the database error message.
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存认证信息失败:" + e.Message);
            }			
		}

        /// <summary>
        /// 新的司机上传照片接口
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        /// <param name="score"></param>
        /// <param name="faceimg"></param>
        public void DriverUploadInfo(Dto.DriverUploadInfoInput input, string userID,decimal score,string faceimg)
        {
            // Image URLs become picture ids; only the ID card, licence and travel images are
            // handled here.
            if (UrlHelper.IsURL(input.ImgIdCard1))
            {
                input.ImgIdCard1 = GetImgId(input.ImgIdCard1);
            }
            if (UrlHelper.IsURL(input.ImgDrive))
            {
                input.ImgDrive = GetImgId(input.ImgDrive);
            }
            if (UrlHelper.IsURL(input.ImgTravel))
            {
                input.ImgTravel = GetImgId(input.ImgTravel);
            }

            var driver = GetById(userID);
            if (driver == null)
            {
                throw new BybExecptionExt("非法请求");
            }
            //已经通过审核的不能修改
            if (driver.baseInfoStatus == (int)VerifyType.Verify)  
            {
                throw new BybExecptionExt("已经通过");
            }
            // score is not used, and faceimg is stored as given.
            driver.FaceImg = faceimg;
            driver.name = WebUtility.HtmlEncode(input.RealName);
            driver.DriverCardEndTime = input.DriverCardEndTime;
            driver.idCard = input.IdCard;
            driver.carNo = input.CarNo;
            driver.driveNo = input.DriveNo;
            driver.sex = (int)input.Sex;
            driver.updateTime = DateTime.Now;

            driver.imgIdCard1 = input.ImgIdCard1;
            if (string.IsNullOrEmpty(input.ImgIdCard1))
            {
                throw new BybExecptionExt("请上传身份证");
            }
            if (string.IsNullOrEmpty(input.ImgDrive))
            {
                throw new BybExecptionExt("请上传驾驶证");
            }
            // The licence number must equal the ID card number exactly.
            if (input.DriveNo != driver.idCard)
            {
                throw new BybExecptionExt("身份证和驾驶证号码不匹配");
            }

            driver.imgJiashi = input.ImgDrive;
            driver.imgXingshi = input.ImgTravel;
            driver.DriverCarLevel = input.DriveCarLevel;
            driver.BrandName = input.BrandName;
            driver.DrivingRegTime = input.DrivingRegTime;
            driver.DriverCardEndTime = input.DriverCardEndTime;
            driver.DrivingCarName = input.DrivingCarName;
            driver.DriverCardStatus = input.DriverCardStatus;
            driver.DrivingCardStatus = input.DrivingCardStatus;
            #region 验证车牌号格式
            // Plates shorter than 4 characters are rejected, and so is a plate another driver
            // already uses (see GetByCarNo).
            if(!string.IsNullOrEmpty(driver.carNo))
            {
                if (driver.carNo.Length < 4)
                {
                 throw new BybExecptionExt("车牌号格式错误，请重新上传");  
                }
                var ubinfo = GetByCarNo(driver.carNo,driver.id);
                if (ubinfo != null)
                {
                    throw new BybExecptionExt(string.Format("已经存在车牌号为:{0} 的车主", driver.carNo));
                }
            }
            #endregion
            #region 年龄检测
            //驾驶员年龄18-65岁
            int EmployeeAgeLow = 18;//年龄的上下限
			int EmployeeAgeUp = 65;
			// Age comes from the year, month and day digits at positions 6, 10 and 12 of the ID
			// number, minus one if this year's birthday has not yet passed. For example, 40 years
			// after the birth year but before the birthday gives 39. Only ages 18 to 65 pass.
			if(driver.idCard.Length>10){
			//计算司机年龄
			int birthYear = Convert.ToInt32(driver.idCard.Substring(6, 4));
		    int birthMonth = Convert.ToInt32(driver.idCard.Substring(10, 2));
		    int birthDay = Convert.ToInt32(driver.idCard.Substring(12, 2));
		    int age = DateTime.Now.Year - birthYear;
		    if (DateTime.Now.Month < birthMonth || (DateTime.Now.Month == birthMonth && DateTime.Now.Day < birthDay))
			    {
			        age--;
			    }
		    if (age < EmployeeAgeLow || age > EmployeeAgeUp)
		    {
			        throw new BybExecptionExt("身份证年龄不符！");
			    }
			}
            #endregion
            // 有新的认证规则，证件认证机构认证通过变为认证通过，认证失败变为认证中
            if (input.DriverCardStatus == 1 && input.DrivingCardStatus == 1&&driver.yearServiceScore>=70)
            {
                // When both certificate checks passed and the yearly service score is at least 70,
                // the driver is approved at once, notified by SMS, and a one-time inviter reward
                // may follow.
                driver.baseInfoStatus = (int)VerifyType.Verify;
                driver.auditFaildType = (int)VerifyErrorType.Of4;
                driver.baseInfoStatusMsg = "审核通过";

                string[] tels = new string[] { driver.tel };
                var result= new ZhuTongSms().SendDriverCheckedSms("", tels);
                // If the driver is also a UserInviter entry with no type-2 PartnerOrderInviter
                // record yet, a 0.5 record is written and the first parent's totalBalance and
                // onBalance each rise by 0.5. The record check keeps this to once per inviter
                // entry.
                UserInviter inter = new UserInviterService().GetByTel(driver.tel);
                //检查权限
                if (inter != null)
                {
                    PartnerOrderInviter IsHasCash = new PartnerOrderInviterService().GetModelByUserAndType(inter.id.ToString(), 2);
                    if (IsHasCash == null)
                    {
                        inter.userLevel = 2;
                        PartnerOrderInviter model = new PartnerOrderInviter();
                        model.partnerName = string.IsNullOrEmpty(inter.bankName) ? inter.name : inter.bankName;
                        model.areaName = "";
                        model.orderNo = "";
                        model.payAmount = 0.5m;
                        model.OrderTypes = 2;
                        model.createTime = DateTime.Now;
                        model.SumBonus = 0.5m;
                        model.ParentId = inter.firstParent;
                        model.partnerId = inter.id;
                        model.parentBonus = 0.5m;

                        UserInviter parentUser = new UserInviterService().GetById(inter.firstParent.ToString());
                        if (parentUser != null)
                        {
                            parentUser.totalBalance += 0.5m;
                            parentUser.onBalance += 0.5m;
                            new UserInviterService().Save(parentUser);
                        }

                        new PartnerOrderInviterService().Insert(model);
                    }
                }
            }
            else if (( input.DriverCardStatus == 0 || input.DrivingCardStatus == 0) && driver.yearServiceScore >= 70)
            {
                // If either check returned 0 with a score of at least 70, the driver waits in
                // Verifying; in every other case baseInfoStatus keeps its current value.
                driver.baseInfoStatus = (int)VerifyType.Verifying;
                driver.baseInfoStatusMsg = "审核中,请耐心等待...";
            }
            try
            {
                // Only the driver save is inside this transaction; the SMS, inviter and partner
                // writes above have already been made.
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(driver);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存认证信息失败:" + e.Message);
            }
        }


        /// <summary>
        /// 司机认证资料
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        /// <param name="score"></param>
        /// <param name="faceimg"></param>
        public void DriverUploadCheckInfo(Dto.DriverUploadInfoInput input, string userID, decimal score, string faceimg)
        {
            // Follows the same flow as DriverUploadInfo: URL images become picture ids, then the
            // entity is filled, checked and saved.
            if (UrlHelper.IsURL(input.ImgIdCard1))
            {
                input.ImgIdCard1 = GetImgId(input.ImgIdCard1);
            }
            if (UrlHelper.IsURL(input.ImgDrive))
            {
                input.ImgDrive = GetImgId(input.ImgDrive);
            }
            if (UrlHelper.IsURL(input.ImgTravel))
            {
                input.ImgTravel = GetImgId(input.ImgTravel);
            }

            var driver = GetById(userID);
            if (driver == null)
            {
                throw new BybExecptionExt("非法请求");
            }
            //已经通过审核的不能修改
            if (driver.baseInfoStatus == (int)VerifyType.Verify)  
            {
                throw new BybExecptionExt("已经通过");
            }
            driver.FaceImg = faceimg;
            driver.name = WebUtility.HtmlEncode(input.RealName);
            driver.DriverCardEndTime = input.DriverCardEndTime;
            driver.idCard = input.IdCard;
            driver.carNo = input.CarNo;
            driver.driveNo = input.DriveNo;
            driver.sex = (int)input.Sex;
            driver.updateTime = DateTime.Now;

            driver.imgIdCard1 = input.ImgIdCard1;
            if (string.IsNullOrEmpty(input.ImgIdCard1))
            {
                throw new BybExecptionExt("请上传身份证");
            }
            if (string.IsNullOrEmpty(input.ImgDrive))
            {
                throw new BybExecptionExt("请上传驾驶证");
            }
            // The licence and ID numbers must be identical.
            if (input.DriveNo != driver.idCard)
            {
                throw new BybExecptionExt("身份证和驾驶证号码不匹配");
            }
            
            driver.imgJiashi = input.ImgDrive;
            driver.imgXingshi = input.ImgTravel;
            driver.DriverCarLevel = input.DriveCarLevel;
            driver.BrandName = input.BrandName;
            driver.DrivingRegTime = input.DrivingRegTime;
            driver.DriverCardEndTime = input.DriverCardEndTime;
            driver.DrivingCarName = input.DrivingCarName;
            driver.DriverCardStatus = input.DriverCardStatus;
            driver.DrivingCardStatus = input.DrivingCardStatus;
            #region 验证车牌号格式
            if(!string.IsNullOrEmpty(driver.carNo))
            {
                // Minimum plate length is 4, and plates used by other drivers are rejected.
                if (driver.carNo.Length < 4)
                {
                 throw new BybExecptionExt("车牌号格式错误，请重新上传");  
                }
                var ubinfo = GetByCarNo(driver.carNo,driver.id);
                if (ubinfo != null)
                {
                    throw new BybExecptionExt(string.Format("已经存在车牌号为:{0} 的车主", driver.carNo));
                }
            }
            #endregion
            #region 年龄检测
            //驾驶员年龄18-65岁
            int EmployeeAgeLow = 18;//年龄的上下限
			int EmployeeAgeUp = 65;
			// Age window 18 to 65, computed from the birth digits inside ID numbers longer than 10
			// characters.
			if(driver.idCard.Length>10){
			//计算司机年龄
			int birthYear = Convert.ToInt32(driver.idCard.Substring(6, 4));
		    int birthMonth = Convert.ToInt32(driver.idCard.Substring(10, 2));
		    int birthDay = Convert.ToInt32(driver.idCard.Substring(12, 2));
		    int age = DateTime.Now.Year - birthYear;
		    if (DateTime.Now.Month < birthMonth || (DateTime.Now.Month == birthMonth && DateTime.Now.Day < birthDay))
			    {
			        age--;
			    }
		    if (age < EmployeeAgeLow || age > EmployeeAgeUp)
		    {
			        throw new BybExecptionExt("身份证年龄不符！");
			    }
			}
            #endregion
            // 有新的认证规则，证件认证机构认证通过变为认证通过，认证失败变为认证中
            if (input.DriverCardStatus == 1 && input.DrivingCardStatus == 1 && driver.yearServiceScore >= 70)
            {
                // Same auto-approval rule as DriverUploadInfo: both checks passed and a yearly
                // score of at least 70.
                driver.baseInfoStatus = (int)VerifyType.Verify;
                driver.auditFaildType = (int)VerifyErrorType.Of4;
                driver.baseInfoStatusMsg = "审核通过";

                string[] tels = new string[] { driver.tel };
                var result = new ZhuTongSms().SendDriverCheckedSms("", tels);
                UserInviter inter = new UserInviterService().GetByTel(driver.tel);
                //检查权限
                if (inter != null)
                {
                    // An existing type-2 partner record marks this inviter entry as already
                    // rewarded, so no second 0.5 is paid.
                    PartnerOrderInviter IsHasCash = new PartnerOrderInviterService().GetModelByUserAndType(inter.id.ToString(), 2);
                    if (IsHasCash == null)
                    {
                        inter.userLevel = 2;
                        PartnerOrderInviter model = new PartnerOrderInviter();
                        model.partnerName = string.IsNullOrEmpty(inter.bankName) ? inter.name : inter.bankName;
                        model.areaName = "";
                        model.orderNo = "";
                        model.payAmount = 0.5m;
                        model.OrderTypes = 2;
                        model.createTime = DateTime.Now;
                        model.SumBonus = 0.5m;
                        model.ParentId = inter.firstParent;
                        model.partnerId = inter.id;
                        model.parentBonus = 0.5m;

                        UserInviter parentUser = new UserInviterService().GetById(inter.firstParent.ToString());
                        if (parentUser != null)
                        {
                            parentUser.totalBalance += 0.5m;
                            parentUser.onBalance += 0.5m;
                            new UserInviterService().Save(parentUser);
                        }

                        new PartnerOrderInviterService().Insert(model);
                    }
                }
            }
            else if ((input.DriverCardStatus == 0 || input.DrivingCardStatus == 0) && driver.yearServiceScore >= 70)
            {
                // Either check at 0 with a score of at least 70 keeps the driver in Verifying.
                driver.baseInfoStatus = (int)VerifyType.Verifying;
                driver.baseInfoStatusMsg = "审核中,请耐心等待...";
            }
            try
            {
                // Only the driver row is saved inside the transaction.
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(driver);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存认证信息失败:" + e.Message);
            }
        }

        /// <summary>
        /// 司机车辆信息变更
        /// </summary>
        /// <param name="userId"></param>
        public void DriverVehicleChangeInfo(string userId)
        {
            var driver = GetById(userId);
            if (driver == null)
            {
                throw new BybExecptionExt("非法请求");
            }

            // Only verified drivers may change vehicle data. The status stays verified while the
            // change message and auditFaildType Of2 are set.
            if (driver.baseInfoStatus != (int)VerifyType.Verify)
            {
                throw new BybExecptionExt("当前状态不允许变更车辆信息");
            }

            driver.baseInfoStatusMsg = "司机变更资料...";
            driver.auditFaildType = (int)VerifyErrorType.Of2;

            VaildatDriverInfo(driver);
			SetDriverLeavelInfo(driver);
            // Adds a change record when needed, before the driver is saved.
            SaveDriverVehicleChangeRecord(driver);
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(driver);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存认证信息失败:" + e.Message);
            }
        }


        /// <summary>
        /// A new vehicle change record is added when the lookup returns nothing or returns a record
        /// whose status is Passed; a record in any other status blocks a new one.
        /// </summary>
        private void SaveDriverVehicleChangeRecord(UserBusiness model)
        {
            DriverVehicleChangeRecord driverVehicleChangeRecord = new DriverVehicleChangeRecordService().GetIsAddVehicleChangeRecord(model.id);
            if (driverVehicleChangeRecord == null)
            {
                new DriverVehicleChangeRecordService().AddVehicleChangeRecord(model.id, model.carType, model.carNo , model.imgXingshi,model.imgDegreeAngle);
            }
            else
            {
                if (driverVehicleChangeRecord.vechileChangeStatus == (int)VechileChangeStatus.Passed)
                {
                    new DriverVehicleChangeRecordService().AddVehicleChangeRecord(model.id, model.carType, model.carNo , model.imgXingshi,model.imgDegreeAngle);
                }
            }
        }

        /// <summary>
        /// 图片地址转换为图片Id
        /// </summary>
        /// <param name="input"></param>
        private void ValidaeDriverInfoInput(Dto.DriverBaseInfoInput input)
        {
            // Each image field holding a URL is replaced by the matching Picture id, or by an
            // empty string when no picture matches.
            if (UrlHelper.IsURL(input.ImgIdCard1))
            {
                input.ImgIdCard1 = GetImgId(input.ImgIdCard1);
            }
            if (UrlHelper.IsURL(input.ImgCarSafe))
            {
                input.ImgCarSafe = GetImgId(input.ImgCarSafe);
            }
            if (UrlHelper.IsURL(input.ImgDrive))
            {
                input.ImgDrive = GetImgId(input.ImgDrive);
            }
            if (UrlHelper.IsURL(input.ImgTravel))
            {
                input.ImgTravel = GetImgId(input.ImgTravel);
            }
            if (UrlHelper.IsURL(input.ImgCar))
            {
                input.ImgCar = GetImgId(input.ImgCar);
            }

            if (UrlHelper.IsURL(input.ImgDegreeAngle))
            {
                input.ImgDegreeAngle = GetImgId(input.ImgDegreeAngle);
            }
            if (UrlHelper.IsURL(input.ImgRoadTransport))
            {
                input.ImgRoadTransport = GetImgId(input.ImgRoadTransport);
            }
        }

        /// <summary>
        /// Reduces a URL to its stored path and looks up the Picture with that path. Returns the id
        /// as text, or an empty string when the path cannot be extracted or no picture matches.
        /// </summary>
        public string GetImgId(string content)
        {            
            var tmp = FormatContent(content);
            var id = tmp != null ? new PictureService().GetPictureByPath(tmp)?.id.ToString() : "";
            return id == null ? "" : id;
        }

        /// <summary>
        /// Takes the text from the first "/upload" up to the last "?", or to the end when there is
        /// none, so ".../upload/a/b.jpg?v=2" gives "/upload/a/b.jpg". Text without "/upload" makes
        /// Substring throw, which is caught and turned into null.
        /// </summary>
        private string FormatContent(string content) {
            string path;
            try
            {
                var last = content.IndexOf("/upload");
                var first = content.LastIndexOf("?");
                if (first < 0) first = content.Length;
                path = content.Substring(last, first - last);
                
            }
            catch
            {
                path =null;               
            }
            return path;
        }
        /// <summary>
        /// 相关验证
        /// </summary>
        /// <param name="user">数据实体</param>
        public void VaildatDriverInfo(UserBusiness user) 
        {
            // An empty city is filled from areaName only when areaName contains one fixed city
            // name; any other empty city is rejected.
            if (string.IsNullOrEmpty(user.city) && !string.IsNullOrEmpty(user.areaName) && user.areaName.Contains("北京市")) {
                user.city = "北京市";                
            }
            else if (string.IsNullOrEmpty(user.city)) {
                throw new BybExecptionExt("请上传城市");                        
            }
                
           #region 验证车牌号格式
            if(!string.IsNullOrEmpty(user.carNo))
            {
                // Rejects a plate that a different driver already uses.
                var ubinfo = GetByCarNo(user.carNo,user.id);
                if (ubinfo != null)
                {
                    throw new BybExecptionExt(string.Format("已经存在车牌号为:{0} 的车主", user.carNo));
                }
            }
            #endregion
            #region 年龄检测
            //驾驶员年龄18-65岁
            int EmployeeAgeLow = 18;//年龄的上下限
            // Unlike the upload methods, the age check here runs for every ID number, reading
            // birth year, month and day from positions 6, 10 and 12.
            int EmployeeAgeUp = 65;
            //计算司机年龄
            int birthYear = Convert.ToInt32(user.idCard.Substring(6, 4));
            int birthMonth = Convert.ToInt32(user.idCard.Substring(10, 2));
            int birthDay = Convert.ToInt32(user.idCard.Substring(12, 2));
            int age = DateTime.Now.Year - birthYear;
            if (DateTime.Now.Month < birthMonth || (DateTime.Now.Month == birthMonth && DateTime.Now.Day < birthDay))
            {
                age--;
            }
            if (age < EmployeeAgeLow || age > EmployeeAgeUp)
            {
                throw new BybExecptionExt("身份证年龄不符！");
            }
            #endregion 
        }
        /// <summary>
        /// 创建密码
        /// </summary>
        /// <param name="pwd">密码</param>
        /// <param name="salt">成盐</param>
        /// <returns></returns>
		public string CreatePwd(string pwd,string salt)
		{
			// Empty or null passwords are stored as an empty string; any other password is stored
			// as its DES output with the per-user salt.
			if(!string.IsNullOrEmpty(pwd)&&pwd.Length>0)
			{
				return DESEncrypt.Encrypt(pwd, salt);
			}
			return "";
		}

        /// <summary>
        /// Re-encrypts the new password with the existing salt and saves. The tel must belong to a
        /// driver, and type is not used.
        /// </summary>
        public void ChangePwd(string tel, string pwd, int type)
        {
 
            UserBusiness user = GetByTel(tel);

            user.pwd = CreatePwd(pwd, user.salt);
                 
            Save(user);
        }

        /// <summary>
        /// Does the same for the separate withdrawal password, reusing the login salt.
        /// </summary>
        public void ChangeWithdrawPwd(string tel, string pwd, int type)
        {

            UserBusiness user = GetByTel(tel);

            user.withdrawPwd = CreatePwd(pwd, user.salt);

            Save(user);
        }

        /// <summary>
        /// 切换账号
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tel"></param>
        public void ChangeTel(string userId, string tel)
        {
             
            // The new number must not belong to any driver, including this one.
            UserBusiness user = GetById(userId);
            UserBusiness user2 = GetByTel(tel);
            if (user2 != null)
            {
                throw new BybExecptionExt("手机号已注册");
            }
            user.tel = tel;

            Save(user);
        }

        /// <summary>
        /// 绑定手机号
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tel"></param>
        public void BindAppleTel(string userId, string tel)
        {
             
            UserBusiness user = GetById(userId);
            UserBusiness user2 = GetByTel(tel);
            if (user2 != null)
            {
                throw new BybExecptionExt("手机号已注册");
            }
            user.tel = tel;
            // An account created through third-party login has no name until now, so it gets the
            // masked phone, as in Register.
            if (string.IsNullOrEmpty(user.name))
            {
                user.name = user.tel.Substring(0, 3) + "***" + user.tel.Substring(user.tel.Length - 3);
            }
            Save(user);
        }

        /// <summary>
        /// 获取司机派单信息
        /// </summary>
        /// <param name="city">司机城市</param>
        /// <param name="carType">司机车类型</param>
        /// <param name="acceptOrderType">司机接单类型</param>
        /// <param name="gpsLng">经度</param>
        /// <param name="gpsLat">维度</param>
        /// <param name="distance">距离</param>
        /// <returns></returns>
        public List<UserBusiness> GetAllowPushOrderDriverList(string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance,DateTime orderBooktime ,int IsCanManaul,bool isOpenVIPDriver=false, int rang = 0)
        {
            List<SpecialUser> specialArray = new List<SpecialUser>();
            // The special-user list is loaded only on round 1 with VIP mode on; otherwise it stays
            // empty and every matched driver is returned.
            if (isOpenVIPDriver && rang.Equals(1))
            {
                specialArray = new SpecialUserService().GetSpecialUserList();
            }

            var strWhere = new StringBuilder();

            List<UserBusiness> allowDriver = new List<UserBusiness>();
            // A positive distance selects drivers by distance from the order point through
            // dbo.GetDistance; zero or negative falls back to a city substring match on
            // DriverPoint.
            if(distance>0)
            {
                strWhere.Append(@"select * from [UserBusiness] where");
                strWhere.Append(" workStatus=1 and");
                strWhere.Append(" carType=@0");
                strWhere.Append(@" and [id] in (SELECT [userId] FROM [DriverPoint] WHERE dbo.GetDistance(@1,@2,lng,lat)<@3)"); 

                // Car type 3 adds two rules: isCanManaul=1 when requested, and exclusion of
                // drivers who already hold an uncancelled type-3 order of bookType 1 or 2, in the
                // listed status ranges, booked within 3 hours either side of this order's time.
                if(carType==3)
                {        
                    if(IsCanManaul == 1)
                    {        
                        strWhere.Append(" and isCanManaul=@4");    
                    }
                    strWhere.Append(" and [id] not in(SELECT [businessId] FROM [Order] where (([status]>0 and [status]<10901) or ([status]>20099 and [status]<20601)) and cancelStatus =0 and carType =3 and ");
                    // Window example: with this order at 10:00, an existing order at 8:00 gives
                    // 11:00>=10:00 and 5:00<=10:00, so that driver is excluded; one at 6:30 gives
                    // 9:30, below 10:00, so there is no conflict.
                    strWhere.Append("([bookType] = 1 or [bookType]=2) and(DATEADD(HOUR,3,bookTime) >= @5 and DATEADD(HOUR,-3,bookTime) <= @5))");
                }   

                var dirverSql = strWhere.ToString();
                // Arguments are positional: @0 carType, @1 lng, @2 lat, @3 distance, @4
                // IsCanManaul, @5 booking time.
                allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(dirverSql,carType,gpsLng,gpsLat,distance,IsCanManaul,orderBooktime).ToList(); 
            }
            else
            {
                strWhere.Append(@"select * from [UserBusiness] where");
                strWhere.Append(" workStatus=1 and");
                strWhere.Append(" carType=@0");
                strWhere.Append(@" and [id] in (SELECT [userId] FROM [DriverPoint] WHERE city LIKE '%'+@1+'%')");
                if(carType==3)
                {
                    if(IsCanManaul == 1)
                    {   
                        // In this branch the positions shift: @1 city, @2 IsCanManaul, @3 booking
                        // time.
                        strWhere.Append(string.Format(" and isCanManaul=@2", IsCanManaul));   
                    }
                    strWhere.Append(" and [id] not in(SELECT [businessId] FROM [Order] where (([status]>0 and [status]<10901) or ([status]>20099 and [status]<20601)) and cancelStatus =0 and carType =3 and ");
                    strWhere.Append("([bookType] = 1 or [bookType]=2) and(DATEADD(HOUR,3,bookTime) >= @3 and DATEADD(HOUR,-3,bookTime) <= @3))");
                }

                var dirverSql = strWhere.ToString();
                // A city containing one fixed name is replaced by another fixed city before
                // binding.
                if(!string.IsNullOrEmpty(city) && city.Contains("廊坊")){
                        city = "北京市";
                }
                allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(dirverSql,carType,city,IsCanManaul,orderBooktime).ToList(); 
            }

            List<UserBusiness> resultVIP = new List<UserBusiness>();
            // Keeps only drivers whose id is in the special list. The special list is walked
            // first, so the results follow its order.
            if (specialArray.Any() && isOpenVIPDriver)
            {
                foreach (var vipItem in specialArray)
                {
                    foreach (var sitem in allowDriver)
                    {
                        if (vipItem.userId.Equals(sitem.id))
                        {
                            resultVIP.Add(sitem);
                        }
                    }
                }
            }
            else
            {
                resultVIP = allowDriver;
            }
            return resultVIP;
        }

        /// <summary>
        /// 更改派单算法根据定位 获取订单起点根据小时定位 新司机
        /// </summary>
        /// <param name="orderType"></param>
        /// <param name="city"></param>
        /// <param name="carType"></param>
        /// <param name="acceptOrderType"></param>
        /// <param name="gpsLng"></param>
        /// <param name="gpsLat"></param>
        /// <param name="distance"></param>
        /// <param name="orderBooktime"></param>
        /// <param name="IsCanManaul"></param>
        /// <param name="rang"></param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<UserBusiness> GetAllowPushOrderDriverListByLeavelNew(int orderType,string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance, DateTime orderBooktime, int IsCanManaul, int rang = 0, string orderNo = null ,bool isOpenGreenChanel=false)
        {
            var strWhere = new StringBuilder();

            List<UserBusiness> allowDriver = new List<UserBusiness>();

            // Codes of related car types are joined with commas, so codes 5, 6 and 7 give "5,6,7",
            // which is written into an in list. No related types leaves the string empty.
            string cartypeChildCode = "";
            var carTypeItem = new CarTypeDictionaryService().GetModelByCarCode(carType.ToString());
            var carTypeList = new CarTypeDictionaryService().GetOtherCarList(carTypeItem?.name);
            //副营司机的单的才继续使用该方法
            int i = 0;
            foreach (var item in carTypeList)
            {
                i++;
                if (i == carTypeList.Count)
                {
                    cartypeChildCode += item.code.ToString();
                }
                else
                {
                    cartypeChildCode = cartypeChildCode + item.code.ToString() + ",";
                }
            } 
            strWhere.Append(@"select id from [UserBusiness] where");
            // Candidates must be working and must have sent a heartbeat within 3 days.
            strWhere.Append(" workStatus=1 and   heartworktime>getdate()-3 and");

            // Eligible car types are the order's own type, drivers with an approved
            // UserDriverJobCheck for it, and, when related types exist, drivers of those types who
            // allow other cars.
            if (cartypeChildCode == "")
            {
                strWhere.Append(@" (carType=@0 or id in (select userid from UserDriverJobCheck where code=@0 and status=1)) and ");
            }
            else
            {
                strWhere.Append(@" (carType=@0  or id in (select userid from UserDriverJobCheck where code=@0 and status=1) or (carType in(" + cartypeChildCode + @") and alowOtherCar=1)) and ");
            }

            strWhere.Append(" (mobileId is not null and mobileId !='')");

            // Gets driver ids near the order point from today's Redis geo set, with the radius
            // scaled by 1000 and at most 500 members.
            var ulist = GetGeoDriverList(gpsLng, gpsLat, distance * 1000, 500);
            // orderType 1 restricts to the city; other types also accept nearby drivers from the
            // geo set when any were found.
            if (orderType == 1)
            {
                strWhere.Append(" and city=@3 ");
            }
            else
            {
                if (ulist.Count > 0)
                {
                    strWhere.Append(" and (city=@3 or id in (@4))");
                }
                else
                {
                    strWhere.Append(" and city=@3 ");
                }
            }
            if (carType == 3)
            {
                // For car type 3, drivers with a conflicting order inside the 3-hour window are
                // excluded, using @1 as the booking time.
                strWhere.Append(" and [id] not in(select [businessId] from [Order] where (([status]>0 and [status]<10901) or ([status]>20099 and [status]<20601)) and cancelStatus=0 and [businessId] is not null and carType =@0 and ");
                strWhere.Append(" (DATEADD(HOUR,3,bookTime) >= @1 and DATEADD(HOUR,-3,bookTime) <= @1))");
            }

            // Drivers who refused this order (OrderRefuseLog) are excluded. Their ids bind to @4
            // for orderType 1 and to @5 otherwise, because @4 is then the geo list.
            if (orderType == 1)
            {
                var lists = DbHelper.CurrentDb.Fetch<string>("select userId from  [OrderRefuseLog] where orderno=@orderno",new{orderno=orderNo});
                if (lists.Count > 0)
                {
                    strWhere.Append("  and id not in (@4)");
                }
                // The argument order fixes the placeholders: @0 carType, @1 booking time, @2
                // orderNo, @3 city, @4 refusers.
                allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(strWhere.ToString(), carType, orderBooktime, orderNo, city, lists).ToList();
            }
            else
            {
                var lists = DbHelper.CurrentDb.Fetch<string>("select userId from  [OrderRefuseLog] where orderno=@orderno",new{orderno=orderNo});
                if (lists.Count > 0)
                {
                    strWhere.Append("  and id not in (@5)");
                }
                 allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(strWhere.ToString(), carType, orderBooktime, orderNo, city, ulist, lists).ToList();
            }

            // Level-based filtering for the current push round; see GetUserLeavel.
            var specialArray = GetUserLeavel(city,rang,orderNo,carType);

            // The first query returns ids only. Full rows are fetched by id and then narrowed to
            // the level's drivers, or returned whole when no level list applies.
            var result = allowDriver.Count == 0 ? new List<UserBusiness>() : GetResultDriverList(DbHelper.CurrentDb.Fetch<UserBusiness>("select * from UserBusiness where id in (@ids)",new{ids=allowDriver.Select(t=>t.id).ToArray()}),specialArray, orderNo);


            return result;
        }


        /// <summary>
        /// 更改派单算法根据定位 获取订单起点根据小时定位
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carType"></param>
        /// <param name="acceptOrderType"></param>
        /// <param name="gpsLng"></param>
        /// <param name="gpsLat"></param>
        /// <param name="distance"></param>
        /// <param name="orderBooktime"></param>
        /// <param name="IsCanManaul"></param>
        /// <param name="rang"></param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<UserBusiness> GetAllowPushOrderDriverListByLeavel(string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance, DateTime orderBooktime, int IsCanManaul,int rang = 0, string orderNo=null, bool isOpenGreenChanel = false)
        {
           
            var strWhere = new StringBuilder();            
            List<UserBusiness> allowDriver = new List<UserBusiness>();

            string cartypeChildCode = "";
            var carTypeItem = new CarTypeDictionaryService().GetModelByCarCode(carType.ToString());
            var carTypeList = new CarTypeDictionaryService().GetOtherCarList(carTypeItem?.name);

            int i = 0;
            foreach (var item in carTypeList)
            {
                i++;
                if (i == carTypeList.Count)
                {
                    cartypeChildCode += item.code.ToString();
                }
                else
                {
                    cartypeChildCode = cartypeChildCode+item.code.ToString()+",";
                }                                                 
            }
           

            // A distance of 0 or more selects by geographic distance; a negative distance uses the
            // city path below.
            if(distance>=0)
            {
                strWhere.Append(@"select * from [UserBusiness] where");
                strWhere.Append(" workStatus=1 and   heartworktime>getdate()-3 and");

                if(cartypeChildCode=="")
                {
                    strWhere.Append(@" (carType=@0 or id in (select userid from UserDriverJobCheck where code=@0 and status=1)) and ");
                }
                else
                {
                    strWhere.Append(@" (carType=@0  or id in (select userid from UserDriverJobCheck where code=@0 and status=1) or (carType in(" + cartypeChildCode + @") and alowOtherCar=1)) and ");
                }

                strWhere.Append(" (mobileId is not null and mobileId !='') and");                       
                // geography::Point takes latitude then longitude, so @2 is the latitude and @1 the
                // longitude. STDistance on SRID 4326 is in metres, divided by 1000 before
                // comparing with distance: 4200 m becomes 4.2 and passes for distance 5. Only
                // points updated in the last 3 days count.
                strWhere.Append(@" [id] in (select [userId] from [DriverPoint] where updateTime > getdate()-3 and GeoLocation.STDistance(geography::Point(@2, @1, 4326)) / 1000<@3)");
                if(carType==3)
                {
                    strWhere.Append(" and [id] not in(select [businessId] from [Order] where (([status]>0 and [status]<10901) or ([status]>20099 and [status]<20601)) and cancelStatus=0 and [businessId] is not null and carType =@0 and ");
                    strWhere.Append(" (DATEADD(HOUR,3,bookTime) >= @4 and DATEADD(HOUR,-3,bookTime) <= @4)");
                    // For car type 3, the time-window conflicts, the never-push records and the
                    // refusals for this order share one not-in list.
                    strWhere.Append("  union all select userId from  [OrderNeverPushRecord] where orderno=@5");
                    strWhere.Append("  union all select userId from  [OrderRefuseLog] where orderno=@5)");

                }
                else
                {
                    // Other car types exclude drivers with a never-push record or a refusal for
                    // this order.
                    strWhere.Append("  and [id] not in (select userId from  [OrderNeverPushRecord] where orderno=@5");
                    strWhere.Append("  union all select userId from  [OrderRefuseLog] where orderno=@5)");                    
                }
                // The green channel appends, by union all, every unverified driver with a recent
                // heartbeat, a device id and a recent point, whatever the distance or car type.
                if(isOpenGreenChanel)
                {
                    strWhere.Append(" union all (select * from [UserBusiness] where  baseInfoStatus != 1 and heartworktime>getdate()-3 and (mobileId is not null and mobileId !='') and [id] in (select [userId] from [DriverPoint] where updateTime > getdate()-3 ))");
                }

                var dirverSql = strWhere.ToString();
                // Positions: @0 carType, @1 lng, @2 lat, @3 distance, @4 booking time, @5 orderNo.
                // IsCanManaul is passed last and no placeholder in this branch uses it.
                allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(dirverSql,carType,gpsLng,gpsLat,distance,orderBooktime,orderNo,IsCanManaul).ToList();                
            }
            else
            {
                strWhere.Append(@"select * from [UserBusiness] where");
                strWhere.Append(" workStatus=1 and");                         
                
                if(rang<1)  //rang ==0 时返回的是车型有的所有司机，rang!=0时返回车型是主营，副营可以跑的司机
                {
                    strWhere.Append(@" carType=@0 and");
                }
                else
                {
                    strWhere.Append(@" (carType=@0 or (carType in(" + cartypeChildCode + @") and alowOtherCar=1)) and ");
                }
                strWhere.Append(@" and [id] in (SELECT [userId] FROM [DriverPoint] WHERE city LIKE '%'+@1+'%')");
                if(carType==3)
                {            
                    strWhere.Append(" and [id] not in(SELECT [businessId] FROM [Order] where (([status]>0 and [status]<10901) or ([status]>20099 and [status]<20601)) and cancelStatus =0 and [businessId] is not null and carType =3 and ");
                    strWhere.Append("([bookType] = 1 or [bookType]=2) and(DATEADD(HOUR,3,bookTime) >= @2 and DATEADD(HOUR,-3,bookTime) <= @2))");
                    if(IsCanManaul == 1)
                    {        
                        strWhere.Append(string.Format(" and isCanManaul=@3", IsCanManaul));     
                    }
                }
                var dirverSql = strWhere.ToString();
                // A city containing one fixed name is replaced by another fixed city before
                // binding.
                if(!string.IsNullOrEmpty(city) && city.Contains("廊坊")){
                    city = "北京市";
                }
                // Positions here: @0 carType, @1 city, @2 booking time, @3 IsCanManaul.
                allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(dirverSql,carType,city,orderBooktime,IsCanManaul).ToList(); 
            }

            // Level filtering uses the city as it stands after the replacement above.
            var specialArray = GetUserLeavel(city,rang,orderNo,carType);
            //特殊用户等级匹配
            return GetResultDriverList(allowDriver,specialArray, orderNo);
        }


         /// <summary>
        /// 更改附近单查询方式
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carType"></param>
        /// <param name="acceptOrderType"></param>
        /// <param name="gpsLng"></param>
        /// <param name="gpsLat"></param>
        /// <param name="distance"></param>
        /// <param name="orderBooktime"></param>
        /// <param name="IsCanManaul"></param>
        /// <param name="rang"></param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<UserBusiness> GetNearDriverList(string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance, DateTime orderBooktime, int IsCanManaul,int rang = 0, string orderNo=null, bool isOpenGreenChanel = false)
        {    

            List<string> listloacl = new List<string>();

            // Candidates come from two sources: today's Redis geo set around the point (radius
            // scaled by 1000, at most 500) and drivers assigned to business districts whose point
            // is within distance by dbo.GetDistance.
            List<string> xyloacl = GetGeoDriverList(gpsLng, gpsLat, distance * 1000, 500);

            listloacl.AddRange(xyloacl);

            var zloacl = DbHelper.CurrentDb.Query<DriverBusinessDistrict>("select * from DriverBusinessDistrict where BdId in(select id from BusinessDistrict where dbo.GetDistance(@lng,@lat,lng,lat)<@distance)", new { lng = gpsLng, lat = gpsLat, distance = distance});
            
            listloacl.AddRange(zloacl.Select(t => t.UserId));

            if (listloacl.Count > 0)
            {
                // The merged ids may repeat, but the in list still returns each driver once,
                // limited to the 100 with the most recent heartbeat.
                return DbHelper.CurrentDb.Query<UserBusiness>("select top 100 * from UserBusiness where id in (@ids) order by HeartWorkTime desc",new{ids=listloacl}).ToList();
            }
            // With no candidates, an empty list is returned without querying UserBusiness.
            return new List<UserBusiness>();
        }

        /// <summary>
        /// 获取需要推送短信提示的司机列表
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carType"></param>
        /// <param name="acceptOrderType"></param>
        /// <param name="gpsLng"></param>
        /// <param name="gpsLat"></param>
        /// <param name="distance"></param>
        /// <param name="orderBooktime"></param>
        /// <param name="IsCanManaul"></param>
        /// <param name="rang"></param>
        /// <param name="orderNo"></param>
        /// <param name="isOpenGreenChanel"></param>
        /// <returns></returns>
        public List<UserBusiness> GetSendSmsrDriverList(string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance, DateTime orderBooktime, int IsCanManaul, int rang = 0, string orderNo = null, bool isOpenGreenChanel = false)
        {
            var strWhere = new StringBuilder();
            List<UserBusiness> allowDriver = new List<UserBusiness>();
            // Up to 100 drivers of the car type within distance, most recent heartbeat first, with
            // no work-status, verification or refusal filters; only @0 to @3 are referenced.
            strWhere.Append(@"select top 100 * from [UserBusiness] where");
            strWhere.Append(" carType=@0   and");
            strWhere.Append(@" [id] in (select [userId] from [DriverPoint] where dbo.GetDistance(@1,@2,lng,lat)<@3)  order by heartworktime desc");

            var dirverSql = strWhere.ToString();
            allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(dirverSql, carType, gpsLng, gpsLat, distance, orderBooktime, orderNo, IsCanManaul).ToList();
            return allowDriver;
        }

        /// <summary>
        /// 获取附近的司机
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carType"></param>
        /// <param name="acceptOrderType"></param>
        /// <param name="gpsLng"></param>
        /// <param name="gpsLat"></param>
        /// <param name="distance"></param>
        /// <param name="orderBooktime"></param>
        /// <param name="IsCanManaul"></param>
        /// <param name="rang"></param>
        /// <param name="orderNo"></param>
        /// <param name="isOpenGreenChanel"></param>
        /// <param name="isVIP"></param>
        /// <returns></returns>
        public List<UserBusiness> GetNearVipDriverList(string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance, DateTime orderBooktime, int IsCanManaul, int rang = 0, string orderNo = null, bool isOpenGreenChanel = false,bool isVIP = false)
        {
            try
            {
                
            
            var strWhere = new StringBuilder();

            List<UserBusiness> allowDriver = new List<UserBusiness>();

            string cartypeChildCode = "";
            var carTypeItem = new CarTypeDictionaryService().GetModelByCarCode(carType.ToString());
            var carTypeList = new CarTypeDictionaryService().GetOtherCarList(carTypeItem?.name);
            int i = 0;
            // Up to 5 verified, unblocked drivers of the car type whose heartbeat is within 20
            // days and whose point lies within distance, most recent heartbeat first.
            var sql =
@"select top 5 * from [UserBusiness] where  carType=@0  and isblock=0 and baseinfostatus=1 and   heartworktime>GETDATE()-20 and [id] in (select [userId] from [DriverPoint] where dbo.GetDistance(@1,@2,lng,lat)<@3) order by heartworktime desc";

          // Runs on the dedicated selfPushDataBase object rather than DbHelper.CurrentDb.
          initDataBaseJustForSelfPush();
          using (selfPushDataBase)
          {
              return selfPushDataBase.Fetch<UserBusiness>(sql, carType, gpsLng, gpsLat, distance, orderBooktime, orderNo, IsCanManaul);
          }
            
          }
          catch (Exception e)
          {
                System.GC.Collect();

              // Errors go to the data layer's OnException handler and the method returns null, so
              // callers see either a list or null.
              DbHelper.CurrentDb.OnException(e);
          }
          finally
          {
         System.GC.Collect();          }
         return null;
        }

        /// <summary>
        /// Creates the dedicated database object from the "sqlserver" connection name on first use.
        /// </summary>
        public  void initDataBaseJustForSelfPush() {
            if (selfPushDataBase == null)
            {
                selfPushDataBase = new Database("sqlserver");
            }
        }

        /// <summary>
        /// 获取交集,匹配对应的司机等级名称
        /// </summary>
        /// <param name="sourcesList">所有司机</param>
        /// <param name="targetDriverList">特殊司机集合</param>
        /// <param name="orderNo"></param>
        /// <returns></returns>        
        private List<UserBusiness> GetResultDriverList(List<UserBusiness> sourcesList, List<UserBusiness> targetDriverList, string orderNo)
        {
            
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            // In development the filter is timed and the elapsed time is logged.
            if (ConfigService.IsDev)
            {
                stopwatch.Start(); //  开始监视代码运行时间
            }
            // With a non-empty target list, keeps the source drivers whose id appears in it; a
            // null or empty target list returns the sources unchanged. Example: sources A, B, C
            // and targets B, D give B.
            var result = targetDriverList?.Any() == true ? sourcesList.Where(a=> targetDriverList.Exists(t=>a.id.Equals(t.id))).ToList() : sourcesList;
            
            if (ConfigService.IsDev)
            {
                stopwatch.Stop(); //  停止监视
                TimeSpan timespan = stopwatch.Elapsed; //  获取当前实例测量得出的总时间
                string timerunner = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", timespan.Hours, timespan.Minutes, timespan.Seconds, timespan.Milliseconds / 10);
                WxPayAPI.Log.Debug("userServices_getPushDriverInfo", "RunTime " + timerunner, "");
            }
            return result;
        }

        /// <summary>
        /// 获取对应的特权用户级别
        /// </summary>
        /// <param name="city"></param>
        /// <param name="rang"></param>
        /// <param name="orderNo"></param>
        /// <param name="carType"></param>
        /// <returns></returns>        
        private List<UserBusiness> GetUserLeavel(string city, int rang, string orderNo,int carType)
        {
            //根据城市获取对应的级别推单现有的开启级别提供给当前的订单
            var areaId = new AreaService().GetAreaByName(city)?.cityId.ToString();
            // Push levels are configured per city id. When none are open for the city the method
            // returns null, which GetResultDriverList treats as no filter.
            var pushLeavel = new PushAreaLeavelSettingService().GetOpenLeavelPushByAreadId(areaId);
            List<UserBusiness> specialArray = null;
            if (pushLeavel != null && pushLeavel.Any())
            {
                //设定值用于区分根据时间分批段推单
                rang = GetCurrentPushLevel(orderNo, rang);
                
                var leavelList = new List<PushAreaLeavelSetting>();
                // The push round decides which configured levels are eligible: 1 gives level 1, 2
                // gives levels 1 and 2, 3 gives 1 to 3, 4 and 5 give 2 and 3, 6 and 7 give 3. Any
                // other value leaves the level list empty.
                switch (rang)
                {
                    case 1:
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("1")));
                        break;
                    case 2:
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("1")));
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("2")));
                        break;
                    case 3:
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("1")));
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("2")));
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("3")));
                        break;
                    case 4:
                    case 5:
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("2")));
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("3")));
                        break;
                    case 6:
                    case 7:
                        leavelList.AddRange(pushLeavel.FindAll(s => s.pushLeavel.Equals("3")));
                        break;
                }
                // Drivers belonging to the chosen levels for this car type.
                specialArray = new UserLeavelCorrelationService().GetsUserByUserLeavelId(leavelList, carType);
            }

            return specialArray;
        }


        /// <summary>
        /// 获取获取当前推送级别
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="rang"></param>
        private int GetCurrentPushLevel(string orderNo,int rang)
        {
            // Round 0 is the first push: a log at level 1 is created and 1 is returned.
            if (rang.Equals(0))
            {
                rang = 1;
                new PushRecordLogService().Insert(new PushRecordLog() {orderNo = orderNo, pushLeavel = 1, pushTotalCount = 1, updateTime = DateTime.Now});
                return rang;
            }
            // Later rounds raise the stored level by one and use it, so stored 2 becomes 3. Above
            // 7 the round is pinned to 3, which GetUserLeavel maps back to levels 1 to 3. Without
            // a log, the incoming rang is returned unchanged.
            var pushlog = new PushRecordLogService().GetByOrderNo(orderNo);
            if (pushlog!=null)
            {
                pushlog.pushLeavel += 1;
                pushlog.pushTotalCount += 1;
                new PushRecordLogService().Save(pushlog);
                rang = pushlog.pushLeavel;
                if (pushlog.pushLeavel > 7)
                {
                    rang = 3;
                }
            };            
            return rang;
        }


        /// <summary>
        /// 获取派单司机
        /// </summary>
        /// <param name="ids">ids 中的第一个作为司机的Iid data ids </param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<UserBusiness> GetAllowPushOrderDriverListById(List<string> ids,string orderNo)
        {
            List<UserBusiness> allowDriver = new List<UserBusiness>();

            var strWhere = new StringBuilder();
            strWhere.Append(@"select * from [UserBusiness] where");
            strWhere.Append(" workStatus=1 and");
            strWhere.Append(" [id] =@0");
            // Only the first id is queried, and a driver comes back only if working.
            allowDriver = DbHelper.CurrentDb.Query<UserBusiness>(strWhere.ToString(), ids.FirstOrDefault()).ToList();
            //排除之前推过的司机 
            var result = allowDriver.Where(a => new OrderNeverPushRecordService().GetByOrderNoAndUserId(orderNo, a.id.ToString()) ==  null).ToList();
            return result;
        }

        /// <summary>
        /// 更改提取保证金状态
        /// </summary>
        /// <param name="bondStatus">保证金状态0未交1缴纳2处理中</param>
        /// <param name="bondStatusMsg">保证金状态信息</param>
        /// <param name="bondTradeNo">保证金订单号</param>
        /// <param name="bondPayType">保证金支付方式1微信2支付宝3余额4对公</param>
        /// <param name="userId">服务人员Guid</param>
        public bool SetBondStatus(int bondStatus, string bondStatusMsg, string bondTradeNo, int bondPayType, string userId)
        {
            // Updates only when both trade number and user id are given and this driver's row does
            // not already carry the same bondTradeNo. A first call with T1 updates and returns
            // true; a repeat with T1 finds it recorded and returns false.
            if (!string.IsNullOrEmpty(bondTradeNo) && !string.IsNullOrEmpty(userId) && GetByWhereBondStatus("bondTradeNo", bondTradeNo, userId.ToGuid()))
            {	
                    return DbHelper.CurrentDb.Execute("update [UserBusiness] set bondStatus=@0,bondStatusMsg=@1,bondTradeNo=@2,bondPayType=@3,updateTime= GETDATE() where id=@4", bondStatus, bondStatusMsg, bondTradeNo, bondPayType, userId) > 0 ;
            }
            return false;
        }

        /// <summary>
        /// 更改提取服务费状态
        /// </summary>
        /// <param name="serviceStatus">服务费状态0未交1缴纳2处理中</param>
        /// <param name="serviceStatusMsg">服务费状态信息</param>
        /// <param name="serviceTradeNo">服务费订单号</param>
        /// <param name="servicePayType">服务费支付方式1微信2支付宝3余额4对公</param>
        /// <param name="userId">服务人员Guid</param>
        public bool SetServiceFeeStatus(int serviceStatus, string serviceStatusMsg, string serviceTradeNo, int servicePayType, string userId)
        {
            // Same guard, applied to serviceTradeNo.
            if (!string.IsNullOrEmpty(serviceTradeNo) && !string.IsNullOrEmpty(userId) && GetByWhereBondStatus("serviceTradeNo", serviceTradeNo, userId.ToGuid()))
            {
                    return DbHelper.CurrentDb.Execute("update [UserBusiness] set serviceStatus=@0,serviceStatusMsg=@1,serviceTradeNo=@2,servicePayType=@3,updateTime= GETDATE() where id=@4", serviceStatus, serviceStatusMsg, serviceTradeNo, servicePayType, userId) > 0 ? true : false;
            }
            return false;
        }

        /// <summary>
        /// 更改提取结算费状态
        /// </summary>
        /// <param name="SettledStatus">初始费状态0未交1缴纳2处理中</param>
        /// <param name="SettledStatusMsg">初始费状态信息</param>
        /// <param name="SettledTradeNo">初始费订单号</param>
        /// <param name="SettledPayType">初始费支付方式1微信2支付宝3余额4对公</param>
        /// <param name="userId">服务人员Guid</param>
        public bool SetSettledFeeStatus(int SettledStatus, string SettledStatusMsg, string SettledTradeNo, int SettledPayType, string userId)
        {
            // Same guard, applied to SettledTradeNo.
            if (!string.IsNullOrEmpty(SettledTradeNo) && !string.IsNullOrEmpty(userId) && GetByWhereBondStatus("SettledTradeNo", SettledTradeNo, userId.ToGuid()))
            {
                    return DbHelper.CurrentDb.Execute("update [UserBusiness] set SettledStatus=@0,SettledStatusMsg=@1,SettledTradeNo=@2,SettledPayType=@3,updateTime= GETDATE() where id=@4", SettledStatus, SettledStatusMsg, SettledTradeNo, SettledPayType, userId) > 0 ? true : false;
            }
            return false;
        }

        /// <summary>
        /// 验证保证金缴纳流水号是否存在
        /// </summary>
        /// <param name="userId">当前登录用户userId</param>
        /// <param name="bondTradeNo">保证金订单号</param>
        /// <returns></returns>
        public bool ValidaePostAccountInfo(string userId, string bondTradeNo)
        {
            //判断当前流水号是否存在
            var whereStatus = GetByWhereBondStatus("bondTradeNo", bondTradeNo, userId.ToGuid());

            // True when BargainLog has no row for this user and number, or when the driver's row
            // does not carry the number yet; false only when both already exist.
            return (DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(1) FROM [BargainLog] WHERE userid =@0 AND bargainNo =@1", userId, bondTradeNo) == 0 || whereStatus) ?true:false;
        }

        /// <summary>
        /// 验证服务费缴纳流水号是否存在
        /// </summary>
        /// <param name="userId">当前登录用户userId</param>
        /// <param name="serviceTradeNo">服务费订单号</param>
        /// <returns></returns>
        public bool ValidaePostServiceFeeInfo(string userId, string serviceTradeNo)
        {
            //判断当前流水号是否存在
            var whereStatus = GetByWhereBondStatus("serviceTradeNo", serviceTradeNo, userId.ToGuid());

            // Same rule for the service-fee trade number.
            return (DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(1) FROM [BargainLog] WHERE userid =@0 AND bargainNo =@1", userId, serviceTradeNo) == 0 || whereStatus)?true:false;
        }

        /// <summary>
        /// 验证结算费缴纳流水号是否存在
        /// </summary>
        /// <param name="userId">当前登录用户userId</param>
        /// <param name="settledTradeNo">结算费订单号</param>
        /// <returns></returns>
        public bool ValidaePostSettledFeeInfo(string userId, string settledTradeNo)
        {
            //判断当前流水号是否存在
            var whereStatus = GetByWhereBondStatus("settledTradeNo", settledTradeNo, userId.ToGuid());

            // Same rule for the settlement trade number.
            return (DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(1) FROM [BargainLog] WHERE userid =@0 AND bargainNo =@1", userId, settledTradeNo) == 0 || whereStatus)?true:false;
        }


        /// <summary>
        /// 更改提取保证金状态
        /// </summary>
        /// <param name="bondStatus">保证金状态</param>
        /// <param name="userId">司机Guid</param>
        public void SetBondStatus(int bondStatus, string userId)
        {
            // Sets the bond status with a fixed withdrawal-request message, without checking that
            // the driver exists.
            DbHelper.CurrentDb.Execute("update [UserBusiness] set bondStatus=@0,bondStatusMsg='申请提取保证金' where id=@1", bondStatus, userId);
        }

        /// <summary>
        /// 更新平台奖励金额
        /// </summary>
        /// <param name="userId">司机Id</param>
        /// <param name="bonusAmunt">奖励金额</param>
        public bool SetDriverBonus(string userId,decimal bonusAmunt)
        {
            // Zero or negative bonuses are refused without touching the database.
            if (bonusAmunt <= 0)
            {
                return false;
            }
            UserBusiness user = GetById(userId);			
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                // The same amount is added to totalAmount, totalBalance, onBalance and onAmount; a
                // balance of 100 with a bonus of 20 becomes 120, and the log records 120 as
                // totalBalance.
                user.totalAmount +=bonusAmunt;

                user.totalBalance += bonusAmunt;
                user.onBalance += bonusAmunt;
                user.onAmount += bonusAmunt;
                Save(user);

                AccountLog log = new AccountLog();
                log.createTime = DateTime.Now;
                log.fromUser = "平台";
                log.giveby = 1;
                log.orderNo = "";
                log.remark = "平台奖励";
                log.type = 6;
                log.userId = user.id;
                log.brokerage = 0;
                log.amount = bonusAmunt;
                log.parentId =user.id;
                log.fromName = "自己";
                log.parentName =user.name;
                log.onAmount = bonusAmunt;
                log.totalBalance =user.totalBalance;
                log.userType = 2;
                DbHelper.CurrentDb.Insert(log);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception)
            {
                // Any failure, including a missing driver, rolls back both the balance change and
                // the log and returns false.
                DbHelper.CurrentDb.AbortTransaction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 更新平台车贴
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int UpdateUserAmountByVerify(decimal amount, Guid userId)
        {
            // Zero or negative amounts return 0 with no writes.
            if (amount <= 0)
            {
                return 0;
            }
            UserBusiness user = GetById(userId.ToString());
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                user.totalAmount += amount;
                user.totalBalance += amount;
                user.onBalance += amount;
                user.onAmount += amount;
                Save(user);

                AccountLog log = new AccountLog();
                log.createTime = DateTime.Now;
                log.fromUser = "平台车贴补助";
                log.giveby = 1;
                log.orderNo = "";
                log.remark = "车贴奖励";
                // Log type 7 marks this car-sticker reward, where SetDriverBonus uses 6.
                log.type = 7;
                log.userId = user.id;
                log.brokerage = 0;
                log.amount = amount;
                log.parentId = user.id;
                log.fromName = "自己";
                log.parentName = user.name;
                log.onAmount = amount;
                log.totalBalance = user.totalBalance;
                log.userType = 2;
                DbHelper.CurrentDb.Insert(log);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                return 0;
            }
            return 1;
        }


        /// <summary>
        /// 设置用户等级
        /// </summary>
        /// <param name="userid">用户ID</param> 
        public void SetDriverLeavelInfo(string userid)
        {
            // Loads the driver and delegates; an unknown id ends in the catch of the overload
            // below.
            SetDriverLeavelInfo(GetById(userid));
        }


        /// <summary>
        /// 设置用户等级
        /// </summary>
        /// <param name="driver">用户</param> 
        public void SetDriverLeavelInfo(UserBusiness driver)
        {
            // Any exception is swallowed, so a failed level update never blocks the caller's save.
            try
            {
                //根据城市id获取对应的等级
                var leavelId = new UserLeavelService().GetCurrentDriverLeavelInfo(driver)?.id;
                //当验证状态不等于认证通过 并且返回的用户等级为空时，直接返回不在进行下面的步骤
                if (!driver.baseInfoStatus.Equals((int) VerifyType.Verify) && !leavelId.HasValue)
                {
                    return;
                }

                //当经过验证返回的等级Id不为空时，删除掉可能存在的脏数据后添加新的关联
                if (leavelId.HasValue)
                {
                    UserLeavelCorrelation entity = new UserLeavelCorrelation();
                    entity.userLeavelId = leavelId.Value;
                    entity.useId = driver.id;
                    entity.remorks = string.Empty;
                    new UserLeavelCorrelationService().AddUserLeavelCorrelation(entity);
                }
                else
                {
                    // A verified driver who no longer qualifies for any level has the old links
                    // deleted.
                    new UserLeavelCorrelationService().DeleteHistoryData(driver.id.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 更改补助
        /// </summary>
        /// <param name="userAwardStatus">补助状态0未交1缴纳2处理中</param>
        /// <param name="orderTradeNo">补助订单号</param>
        /// <param name="orderPayType">补助支付方式1微信2支付宝3余额4对公</param>
        /// <param name="userId">续保人Guid</param>
        /// <param name="ordertypes">会员类型</param>
        /// <returns></returns>
        public bool SetUserAwardStatus(int userAwardStatus, string orderTradeNo, int orderPayType, string userId,int ordertypes)
        {
            // Only isVIPUser, updateTime and orderTypes are written; the status, trade number and
            // pay type arguments do not reach the statement.
            return DbHelper.CurrentDb.Execute("update [UserBusiness] set isVIPUser=1,updateTime= GETDATE(),orderTypes=@0 where id=@1",ordertypes, userId) > 0 ? true : false;
        }

        /// <summary>
        /// 验证当前交易流水号是否存在
        /// </summary>
        /// <param name="userId">当前登录用户userId</param>
        /// <param name="orderTradeNo">补助订单号</param>
        /// <returns></returns>
        public bool ValidaePostUserAwardInfo(string userId, string orderTradeNo)
        {
            // True when a VIP account log already exists for this user and trade number, the
            // opposite sense of the BargainLog checks above.
            return (DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(1) FROM [UserVIPAccountLog] WHERE userid =@0 AND orderTradeNo =@1", userId, orderTradeNo) > 0) ? true : false;
        }

        /// <summary>
        /// 获取用户信息等级
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="content">内容</param>
        /// <param name="id">续保人Guid</param>
        /// <returns></returns>
        public bool GetUesrAwardStatus(string field, string content, Guid id)
        {
            // True when this driver's row does not hold the value in the named column.
            return FirstOrDefault("SELECT * FROM [UserBusiness] WHERE " + field + " =@0 and id =@1", content, id) != null ? false : true;
        }

        /// <summary>
        /// 更新用户信息为次会员
        /// </summary>
        /// <param name="userAwardStatus">'补助状态0未交1缴纳2处理中</param>
        /// <param name="orderTradeNo">补助订单号</param>
        /// <param name="orderPayType">'补助支付方式1微信2支付宝3余额4对公</param>
        /// <param name="userId">续保人Guid</param>
        /// <param name="productId">产品ID</param>
        /// <param name="canUseDays">可用天数</param>
        /// <param name="amount">购买金额</param>
        /// <returns></returns>
        public bool UpdateUserAwardSnapCount(int userAwardStatus, string orderTradeNo, int orderPayType, string userId,  string productId, int canUseDays, decimal amount,string cartypeid="",int ordertypes=1,string sku="")
        {
            try
            {
                // Everything up to CompleteTransaction runs in one transaction. Any exception is
                // logged, rolled back and rethrown, and the red-packet step after the commit is
                // skipped.
                DbHelper.CurrentDb.BeginTransaction();
                UserBusiness user = GetById(userId);
                UserVIPSnapBuyLog model = new UserVIPSnapBuyLog();
                model.orderTradeNo = orderTradeNo;
                model.userId = userId.ToGuid();
                model.serviceDays = canUseDays;
                model.city = user.city;
                model.status =(int)ControType.Valid;
                model.amount = amount;
                model.payType = orderPayType;
                model.remorks = "司机次会员费";
                // An empty cartypeid links the purchase to Guid.Empty.
                model.userVIPSettingCorrelationId = string.IsNullOrEmpty(cartypeid)? Guid.Empty: cartypeid.ToGuid();
                model.createTime = DateTime.Now;
                model.orderTypes = ordertypes;

                DbHelper.CurrentDb.Insert(model);

                // If the purchased car type is not the driver's main type, the days go to that
                // type's UserDriverJobCheck (ordertypes 1 to the first counter, 2 to the second).
                // For the main type they go to the driver's FreeSnapCount or FreeSnapCount2 and
                // the VIP flag is set.
                var myct = new CarTypeDictionaryService().GetModel(cartypeid.ToGuid());
                if (user.carType != myct.code)
                {
                    var ujob = new UserDriverJobCheckService().GetByUserAndType(user.id.ToString(), cartypeid);
                    if (ujob != null)
                    {
                        if (ordertypes == 1)
                        {
                            ujob.isVipUser = true;
                            ujob.endtime = DateTime.Now;
                            ujob.endtime2 = DateTime.Now;
                            ujob.freeSnapCount = ujob.freeSnapCount + canUseDays;
                        }
                        if (ordertypes == 2)
                        {
                           ujob.endtime = DateTime.Now;
                            ujob.endtime2 = DateTime.Now;
                            ujob.isVipUser2 = true;
                            ujob.freeSnapCount2 = ujob.freeSnapCount2 + canUseDays;
                        }
                        new UserDriverJobCheckService().Save(ujob);
                    }
                }
                else
                {
                    if (ordertypes == 1)
                    {
                        user.FreeSnapCount = user.FreeSnapCount + canUseDays;
                        user.isVIPUser = true;//加入替代认证等级，使会员到期之后依然是vip副营;
                    }
                    if (ordertypes == 2)
                    {
                        user.FreeSnapCount2 = user.FreeSnapCount2 + canUseDays;
                        user.isVIPUser = true;//加入替代认证等级，使会员到期之后依然是vip副营;
                    }
                }
                // Balance payments deduct from totalBalance and onBalance only.
                if (orderPayType.Equals((int)PayType.Balance))
                {
                    user.totalBalance -= amount;
                    user.onBalance -= amount;
                }
                Save(user);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                WxPayAPI.Log.Info("uservipchargesnapcount","error: "+e.Message+e.StackTrace, "");
                DbHelper.CurrentDb.AbortTransaction();
                throw e;
            }
            // Red-packet counting runs only after a successful commit.
            RedPacketHelper.AddPacketCountFromOpenDriverMember(orderTradeNo);
            return true;
        }
        /// <summary>
        /// 更改补助信息
        /// </summary>
        /// <param name="userAwardStatus">补助状态0未交1缴纳2处理中</param>
        /// <param name="orderTradeNo">补助订单号</param>
        /// <param name="orderPayType">补助支付方式1微信2支付宝3余额4对公</param>
        /// <param name="userId">续保人Guid</param>
        /// <param name="productId">产品ID</param>
        /// <param name="canUseDays">会员天数</param>
        /// <param name="amount">购买金额</param>
        /// <returns></returns>
        public bool UpdateUserAwardInfo(int userAwardStatus, string orderTradeNo, int orderPayType, string userId,  string productId, string canUseDays, decimal amount,string cartypeid="",int ordertypes=1)
        {
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                // The product's group setting supplies the member type and price used for renewal
                // and conversion; canUseDays must parse as a decimal.
                var groupSetting=new UserVIPGroupSettingService().GetModelById(productId.ToGuid());
                decimal serviceDays = decimal.Parse(canUseDays);
                UserBusiness user = GetById(userId);
                UserVIPSettingCorrelation vipuser = new UserVIPSettingCorrelationService().GetTopOneVIPSettingByUserId(userId);
                //续费时间顺延     
                DateTime beginTime = DateTime.Now;
                // An active VIP whose latest correlation ends in the future renews from that end,
                // so the new period follows the old one with no gap.
                if (user.isVIPUser && vipuser?.endTime > DateTime.Now)
                {
                    beginTime = vipuser == null ? DateTime.Now : vipuser.endTime;
                    //会员类型变更时，剩余天数按价格折算到新会员
                    if (vipuser.orderTypes != groupSetting.orderTypes)
                    {
                        // Switching member type ends all current periods now and converts their
                        // unused value into extra days of the new type.
                        beginTime = DateTime.Now;
                        vipuser.endTime = DateTime.Now;
                        var vipList = new UserVIPSettingCorrelationService().GetVIPSettingByUserId(user.id.ToString());
                        DbHelper.CurrentDb.Execute("update [UserVIPSettingCorrelation] set endTime=getdate() where userid=@0 and endtime>getdate()", userId);
                        int unusedDays = 0;
                        int totalDays = 0;
                        DateTime startTime = default(DateTime);
                        int index = 0;
                        decimal dayPrice = 0.0m;
                        // dayPrice comes from the first listed record, if that record is active.
                        // totalDays sums serviceDays over every active record, and startTime is
                        // the start of the last active one.
                        foreach (var item in vipList)
                        {
                            index++;
                            if (item.endTime > DateTime.Now && item.createTime < DateTime.Now)
                            {
                                if (index == 1)
                                {
                                    var itemSetting = new UserVIPGroupSettingService().GetModelById(item.userVIPGroupSettingId);
                                    dayPrice = itemSetting.discountAmount / itemSetting.serviceDay;
                                }
                                totalDays += Convert.ToInt32(item.serviceDays);
                                startTime = item.startTime;
                            }
                        }
                        DateTime endTime = startTime.AddDays(totalDays);
                        // Counts whole unused days from now to startTime plus totalDays, or 0 if
                        // that point has passed.
                        unusedDays = endTime < DateTime.Now ? 0 : endTime.Subtract(DateTime.Now).Days;
                        decimal remainsAmount = dayPrice * unusedDays;
                        // Turns leftover value into days at the new price. Example: old 300 for 30
                        // days is 10 per day, so 12 unused days are worth 120; new product 600 for
                        // 30 days is 20 per day, so 6 days are added and a 30-day purchase becomes
                        // 36.
                        serviceDays += remainsAmount / (groupSetting.discountAmount / groupSetting.serviceDay);
                    }
                }
                // The new period ends at begin plus serviceDays, which can be fractional after
                // conversion.
                var userVipSettingId = new UserVIPSettingCorrelationService().Insert( new UserVIPSettingCorrelation()
                {                  
                    userVIPGroupSettingId =  productId.ToGuid(),
                    userVIPSettingId= Guid.Empty,
                    userId = userId.ToGuid(),
                    serviceDays = serviceDays,
                    createTime=DateTime.Now,
                    startTime=beginTime,
                    endTime=beginTime.AddDays(double.Parse(serviceDays.ToString())),
                    amount = amount,
                    orderTypes=groupSetting.orderTypes,
                    
                });
                new UserVIPAccountLogService().Insert(new UserVIPAccountLog()
                {                  
                    orderTradeNo = orderTradeNo,
                    userId = userId.ToGuid(),
                    type = 0,
                    city = user.city,
                    status = (int)ControType.Valid,
                    amount = amount,
                    payType = orderPayType,
                    remorks = "会员费缴纳",
                    userVIPSettingCorrelationId = Guid.Parse(userVipSettingId.ToString()),
                    createTime = DateTime.Now
                });
                new NoticetblService().AddDriverNotice(user.name, "购买会员成功，开启接单赚钱", (int)NoticeType.OpenVIP);
                // Balance payments deduct the amount from all four balance fields.
                if (orderPayType.Equals((int)PayType.Balance))
                {
                    user.totalAmount -= amount;
                    user.totalBalance -= amount;
                    user.onBalance -= amount;
                    user.onAmount -= amount;
                    Save(user);
                }

                #region 记账                
                // payAmount equals amount rounded to 2 places.
                decimal payAmount = amount * 100 / 100;
                payAmount = Math.Round(payAmount, 2);
                var userInter = new UserInviterService().GetByTel(user.tel);
                // Inviter bookkeeping applies only to drivers who are also UserInviter entries and
                // were created after a fixed cutoff: the entry moves to level 3 and its order
                // count and amount grow.
                if (userInter != null&&user.createTime>DateTime.Parse("2025-03-28")) {
                    userInter.userLevel = 3;
                    userInter.orderCount+=1;
                    userInter.orderAmount += amount;
                    // With a first parent set, 10% of payAmount rounded to 2 places is added to
                    // that parent's totalBalance and onBalance and recorded as a type-4 partner
                    // record; 199.99 gives 20.00.
                    if (Guid.Empty != userInter.firstParent && Guid.Empty != userInter.firstParent)
                    {
                        decimal bonusAmount = new decimal(0, 0, 0, false, 2);
                        decimal parentBonus = new decimal(0, 0, 0, false, 2);
                        decimal ownBonus = new decimal(0, 0, 0, false, 2);
                        //计算平台奖励
                        bonusAmount = Math.Round(payAmount * 10 / 100, 2);
                        parentBonus = bonusAmount;
                        ownBonus = bonusAmount;
                        UserInviter firstInter = new UserInviterService().GetById(userInter.firstParent.ToString());
                        firstInter.totalBalance += parentBonus;
                        firstInter.onBalance += parentBonus;
                        new UserInviterService().Save(firstInter);

                        PartnerOrderInviter quote = new PartnerOrderInviter();
                        quote.partnerName = string.IsNullOrEmpty(userInter.bankName) ? userInter.name : userInter.bankName;
                        quote.areaName = user.city;
                        quote.orderNo = orderTradeNo;
                        quote.payAmount = amount;
                        quote.OrderTypes = 4;
                        quote.createTime = DateTime.Now;
                        quote.SumBonus = bonusAmount;
                        quote.ParentId = userInter.firstParent;
                        quote.partnerId = userInter.id;
                        quote.parentBonus = parentBonus;
                        new PartnerOrderInviterService().Insert(quote);
                    }
                    new UserInviterService().Save(userInter);
                }
                #endregion
                // Finally marks the driver VIP with the product's member type.
                SetUserAwardStatus(userAwardStatus, orderTradeNo, orderPayType, userId,groupSetting.orderTypes);               
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw e;
            }
            RedPacketHelper.AddPacketCountFromOpenDriverMember(orderTradeNo);

            return true;
        }
		
		/// <summary>
        /// 司机次会员更改补助信息
        /// </summary>
        /// <param name="userAwardStatus">补助状态0未交1缴纳2处理中</param>
        /// <param name="orderTradeNo">补助订单号</param>
        /// <param name="orderPayType">补助支付方式1微信2支付宝3余额4对公</param>
        /// <param name="userId">续保人Guid</param>
        /// <param name="productId">产品ID</param>
        /// <param name="canUseDays">会员天数</param>
        /// <param name="amount">购买金额</param>
        /// <returns></returns>
        public bool UpdateUserAwardInfoMoreVip(int userAwardStatus, string orderTradeNo, int orderPayType, string userId,  string productId, string canUseDays, decimal amount,string cartypeid,int ordertype=1,string sku="")
        {
            try
            {
                DbHelper.CurrentDb.BeginTransaction();

                //内部创建续保信息
                decimal serviceDays = decimal.Parse(canUseDays);
                UserBusiness user = GetById(userId);
                // The caller's ordertype decides which job-check flag is set, while the product's
                // own orderTypes decides which existing period is extended and what type the new
                // period gets.
                int groupOrderTypes = ordertype;
                UserVIPGroupSetting groupSetting=new UserVIPGroupSettingService().GetModelById(productId.ToGuid());
                groupOrderTypes = groupSetting.orderTypes;
                //检查有效的子会员,含次会员
                UserVIPSettingCorrelation vipuser = new UserVIPSettingCorrelationService().GetTopOneVIPSettingByOrdertypesAndCar(userId, cartypeid,groupOrderTypes);
                //检查司机类型
                var ct_job = new UserDriverJobCheckService().GetByUserAndType(userId, cartypeid);

                //检查司机业务
                if (ordertype == 2)
                {
                    if (ct_job != null)
                    {
                        ct_job.isVipUser2 = true;
                        ct_job.endtime = DateTime.Now;
                        ct_job.endtime2 = DateTime.Now;
                        new UserDriverJobCheckService().Save(ct_job);
                    }
                }
                if (ordertype == 1)
                {
                    if (ct_job != null)
                    {
                        ct_job.isVipUser = true;
                        ct_job.endtime = DateTime.Now;
                        ct_job.endtime2 = DateTime.Now;

                        new UserDriverJobCheckService().Save(ct_job);
                    }
                }

                //续费时间顺延     
                DateTime beginTime = DateTime.Now;
                // Renewal starts at the end of the latest unexpired period of this type and car
                // type, or now if there is none.
                if (user.isVIPUser)
                {
                    if (vipuser != null)
                    {
                        if (vipuser.endTime > DateTime.Now)
                        {
                            beginTime = vipuser.endTime;
                           }
                }
                }
                // Stores the car type in userVIPSettingId and the sku in capatity.
                var userVipSettingId = new UserVIPSettingCorrelationService().Insert( new UserVIPSettingCorrelation()
                {                  
                    userVIPGroupSettingId =  productId.ToGuid(),
                    userVIPSettingId= cartypeid.ToGuid(),
                    userId = userId.ToGuid(),
                    serviceDays = serviceDays,
                    createTime=DateTime.Now,
                    startTime=beginTime,
                    endTime=beginTime.AddDays(double.Parse(serviceDays.ToString())),
                    amount = amount,
                    orderTypes=groupSetting.orderTypes,
                    capatity= sku
                });

                new UserVIPAccountLogService().Insert(new UserVIPAccountLog()
                {                  
                    orderTradeNo = orderTradeNo,
                    userId = userId.ToGuid(),
                    type = 0,
                    city = user.city,
                    status = (int)ControType.Valid,
                    amount = amount,
                    payType = orderPayType,
                    remorks = "会员费缴纳",
                    userVIPSettingCorrelationId = Guid.Parse(userVipSettingId.ToString()),
                    createTime = DateTime.Now
                });
                new NoticetblService().AddDriverNotice(user.name, "购买会员成功，开启接单赚钱", (int)NoticeType.OpenVIP);
                if (orderPayType.Equals((int)PayType.Balance))
                {
                    user.totalAmount -= amount;
                    user.totalBalance -= amount;
                    user.onBalance -= amount;
                    user.onAmount -= amount;
                    Save(user);
                }

                #region 记账
                // Inviter bookkeeping here needs at least one snapped order by the driver, and the
                // parent bonus is paid only while the inviter has fewer than 3 pick-up partner
                // records.
                var snapCount = new OrderService().GetDriverSnapOrderCount(user.id.ToString());
                decimal payAmount = amount * 100 / 100;
                payAmount = Math.Round(payAmount, 2);
                var userInter = new UserInviterService().GetByTel(user.tel);
                if (userInter != null && snapCount>=1)
                {
                    int quoteCount =  new PartnerOrderInviterService().GetTotalPartOrderCount(userInter.id.ToString(), (int)QuoteType.pickUp);
                    userInter.userLevel = 3;
                    userInter.orderCount += 1;
                    userInter.orderAmount += amount;

                    if (Guid.Empty != userInter.firstParent && Guid.Empty != userInter.firstParent && quoteCount<3)
                    {
                        decimal bonusAmount = new decimal(0, 0, 0, false, 2);
                        decimal parentBonus = new decimal(0, 0, 0, false, 2);
                        decimal ownBonus = new decimal(0, 0, 0, false, 2);
                        //计算平台奖励
                        bonusAmount = Math.Round(payAmount * 10 / 100, 2);
                        parentBonus = bonusAmount;
                        ownBonus = bonusAmount;
                        UserInviter firstInter = new UserInviterService().GetById(userInter.firstParent.ToString());
                        firstInter.totalBalance += parentBonus;
                        firstInter.onBalance += parentBonus;
                        new UserInviterService().Save(firstInter);

                        PartnerOrderInviter quote = new PartnerOrderInviter();
                        quote.partnerName = string.IsNullOrEmpty(userInter.bankName) ? userInter.name : userInter.bankName;
                        quote.areaName = user.city;
                        quote.orderNo = orderTradeNo;
                        quote.payAmount = amount;
                        quote.OrderTypes = 4;
                        quote.createTime = DateTime.Now;
                        quote.SumBonus = bonusAmount;
                        quote.ParentId = userInter.firstParent;
                        quote.partnerId = userInter.id;
                        quote.parentBonus = parentBonus;
                        new PartnerOrderInviterService().Insert(quote);
                    }
                    new UserInviterService().Save(userInter);
                }
                #endregion
                // Marks the driver VIP with member type 1, whatever the product.
                SetUserAwardStatus(userAwardStatus, orderTradeNo, orderPayType, userId,1);               
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception e)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw e;
            }
            RedPacketHelper.AddPacketCountFromOpenDriverMember(orderTradeNo);

            return true;
        }
        /// <summary>
        /// 更新司机邀请信息 并 插入记录
        /// </summary>
        /// <param name="user"></param>
        public void UpdateDriverInviteInfo(UserBusiness user)
        {
            //被邀请人认证通过(修改查询条件为司机的ID) 
            var model = new DriverInviteCorrelationService().GetModelByInviteUserId(user.id.ToString());
            // Once the invited driver's status is 1, an invite account log is added with the
            // setting's amount and a totalBalance equal to the inviter's current balance plus that
            // amount. This method itself does not change the inviter's row.
            if (model != null && user.status == 1)
            {
                //获取对应城市的推广人取对应推广人的邀请金额
                var settingInvite = new DriverInviteSettingService().GetModelById(model.driverInviteSettingId.ToString());
                new DriverInviteAccountLogService().Add(new DriverInviteAccountLog
                {
                    userId = model.userId,
                    totalBalance = AppService.UserBusinessService.GetById(model.userId.ToString()).totalBalance + settingInvite.amount,
                    amount = settingInvite.amount,
                    createTime = DateTime.Now,
                    applyStatus = (int)ApplyStatus.Passed,
                    remark = "被邀请司机完成认证,给予奖励",
                    type = (int)InviteType.invadeDriverBonus,
                    inviteUserId = model.inviteUserId
                });
            }
        }

        /// <summary>
        /// 更改对应用户现金账户
        /// </summary>
        /// <param name="amount">奖励金额</param>
        /// <param name="userId">司机Guid</param>
        /// <param name="type">奖励类型</param>
        /// <returns></returns>
        public int UpdateUserAmountByDriver(decimal amount, Guid userId,int type)
        {
            // Zero or negative amounts return 0 without any write.
            if (amount <= 0)
            {
                return 0;
            }
            UserBusiness user = GetById(userId.ToString());
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                user.totalAmount += amount;
                user.totalBalance += amount;
                user.onBalance += amount;
                user.onAmount += amount;
                Save(user);

                AccountLog log = new AccountLog();
                log.createTime = DateTime.Now;
                log.fromUser = "司机推荐奖励";
                log.giveby = 1;
                log.orderNo = "";
                // type 1 records a referral reward; any other value records a first-order reward.
                log.remark = type==1 ? "司机推荐奖励": "推荐司机完成首单奖励";
                log.type = (int)AccountLogType.DriverRefer;
                log.userId = user.id;
                log.brokerage = 0;
                log.amount = amount;
                log.parentId = user.id;
                log.fromName = "自己";
                log.parentName = user.name;
                log.onAmount = amount;
                log.totalBalance = user.totalBalance;
                log.userType = 2;
                DbHelper.CurrentDb.Insert(log);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                return 0;
            }
			return 1;
        }

        /// <summary>
        /// 获取司机车辆等级审核未通过、等级无变化得用户信息
        /// </summary>
        /// <returns></returns>
        public List<UserBusiness> GetUserListByValidate()
        {
            var strWhere = "SELECT * FROM [UserBusiness] WHERE baseInfoStatus=1 AND isValidate =1 AND validateStatus =2";
            return Query<UserBusiness>(strWhere).ToList(); 
        }

        /// <summary>
        /// 重置司机验证状态信息
        /// </summary>
        public void ResetDriverValidateSatus()
        {
            try
            {
                //开启事务
                DbHelper.CurrentDb.BeginTransaction();
                // The affected drivers are read before the reset so that their levels can be
                // recomputed afterwards.
                var list = GetUserListByValidate();
                // Clears isValidate and validateStatus on every row in the isValidate 1,
                // validateStatus 2 state.
                Execute("UPDATE [UserBusiness] SET isValidate =0 , validateStatus =0  WHERE  isValidate =1 AND validateStatus =2 ");
                if (list != null && list.Any())
                {
                   
                    foreach (var item in list)
                    {

                        // Errors inside SetDriverLeavelInfo are swallowed, so one driver cannot
                        // abort the reset.
                        SetDriverLeavelInfo(item.id.ToString());
                    }
                }

            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }
            //提交事务
            DbHelper.CurrentDb.CompleteTransaction();
        }

        /// <summary>
        /// 重置司机vip状态
        /// </summary>
        public void ResetDriverVIPSatus()
        {
            try
            {
                //开启事务
                DbHelper.CurrentDb.BeginTransaction();
                // Removes the VIP flag from drivers who have no period ending in the future, no
                // remaining snap counts of either kind, and no job check with remaining counts.
                Execute("update userbusiness set isvipuser=0  where id not in(select userid from uservipsettingcorrelation where endtime > getdate() ) and freesnapcount<=0 and  freesnapcount2<=0 and id not in(select userid from UserDriverJobCheck where freesnapcount>0 or  freesnapcount2>0) and isvipuser=1");
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }
            //提交事务
            DbHelper.CurrentDb.CompleteTransaction();
        }

        /// <summary>
        /// 司机解冻
        /// </summary>
        public void FreeDriverBlockStatus()
        {
            try
            {
                //开启事务
                DbHelper.CurrentDb.BeginTransaction();
                // Each returned block record is closed with the current time and an
                // automatic-unfreeze remark, and the driver is unblocked. An unfreeze message goes
                // to the driver's phone only when the update changed a row.
                var list = new Garletix.Content.Service.Ext.UserBlockRecordService().GetUserBlockRecordList();
                foreach (var item in list)
                {
                    item.finishedTime = DateTime.Now;
                    item.remarks = "系统自动解冻";
                    new Garletix.Content.Service.Ext.UserBlockRecordService().Save(item);
                    if (UpdateDriverBlockStatus(item.userid.ToString()))
                    {                        
                        new Garletix.Content.Service.Ext.UserBlockRecordService().SendUnfreezeMsg(GetById(item.userid.ToString()).tel);
                    }
                }
                
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }
            //提交事务
            DbHelper.CurrentDb.CompleteTransaction();
        }

        /// <summary>
        /// 更新司机解冻状态
        /// </summary>
        /// <param name="userId">司机ID</param>
        /// <returns></returns>
        private bool UpdateDriverBlockStatus(string userId)
        {
            // True when the driver row existed and was updated.
            return Execute("UPDATE [UserBusiness] SET isBlock =0 WHERE id =@0", userId) > 0;
        }


        /// <summary>
        /// 司机注册后(完善资料前) 与完成资料之初 的完完善资料消息通知
        /// </summary>
        /// <returns></returns>
        public List<UserBusiness> GetDriverBaseInfoNotifyList()
        {
            // Unverified drivers with a non-empty tel.
            return Query<UserBusiness>("SELECT * FROM [UserBusiness] WHERE  baseInfoStatus !=1 AND tel !=''").ToList();
        }

        /// <summary>
        /// 获取下过订单的用户列表
        /// </summary>
        /// <returns></returns>
        public List<UserBusiness> GetUserDiscountList()
        {
            // Drivers whose id appears as shipperId on any order.
            return Query<UserBusiness>("SELECT * FROM [UserBusiness] WHERE   tel !='' AND id IN (SELECT  shipperId FROM  [Order] GROUP BY shipperId )").ToList();
        }

        /// <summary>
        /// 初始化司机位置
        /// </summary>
        public void InitDriverGeo()
        {
            // Loads positions updated since midnight InitDriverGeoDays days ago for verified
            // drivers with a device id, and adds each one to today's geo set.
            List<DriverPoint> pointList = DbHelper.CurrentDb.Query<DriverPoint>("select ub.mobileId, dp.userId,dp.lng,dp.lat from DriverPoint dp left join [UserBusiness] ub on dp.userId=ub.id where dp.updateTime > @startTime  and ub.baseInfoStatus=1 and ub.mobileId is not null and ub.mobileId <> ''"
                , new { startTime = DateTime.Today.AddDays(-1 * InitDriverGeoDays)}).ToList();
            pointList.ForEach(item =>
            {
                SetDriverGeo(item.userId.ToString(), item.lng, item.lat);
            });


        }
        /// <summary>
        /// 设置司机的位置
        /// </summary>
        public void SetDriverGeo(string driverId,decimal lng,decimal lat)
        {
            // The key is drivergeo plus the dev flag plus today's date as yyyyMMdd, so each day
            // and each environment has its own set.
            var key = string.Format("{0}:{1}:{2}", DriverGeoKey,
                ConfigService.IsDev, DateTime.Today.ToString("yyyyMMdd"));
            // Adds the driver id as a member of the set at the given lng and lat.
            FreeRedisHelper._Instance.GeoAdd(key, lng, lat, driverId);
            // The expiry is the start of tomorrow, so each day's set lapses and a new day starts
            // empty until SetDriverGeo or InitDriverGeo fills it.
            RedisHelper.SetExpire(string.Format("{0}:{1}:{2}", DriverGeoKey,
                ConfigService.IsDev, DateTime.Today.ToString("yyyyMMdd")), DateTime.Today.AddDays(1));
        }

        /// <summary>
        /// 获取司机位置列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetGeoDriverList(decimal lng, decimal lat, decimal radius,int limit)
        {
            // Reads the same day key that SetDriverGeo writes, so drivers recorded only on earlier
            // days are not found.
            var key = string.Format("{0}:{1}:{2}", DriverGeoKey,
                ConfigService.IsDev, DateTime.Today.ToString("yyyyMMdd"));
            var geoList = FreeRedisHelper._Instance.GeoDist(key, lng, lat, radius,limit);
            // Returns member names only, that is driver ids, without distances.
            return geoList.Select(t => t.member).ToList();
        }




     
        /// <summary>
        /// 司机登录错误次数记录
        /// </summary>
        private static Dictionary<string, LoginRole> loginRole = new Dictionary<string, LoginRole>();


        /// <summary>
        /// Shape of the GetMobile JSON reply read by showTel: Code "OK" signals success and
        /// GetMobileResultDTO carries the number.
        /// </summary>
        public class Onekey
        {
            public string Message { get; set; }
            public string RequestId { get; set; }
            public string Code { get; set; }
            public GetMobileResultDTO GetMobileResultDTO { get; set; }
        }
        /// <summary>
        /// Holds the mobile number returned by the one-key service.
        /// </summary>
        public class GetMobileResultDTO
        {
            public string Mobile { get; set; }
        }
        /// <summary>
        /// One row of the grouped cache query, pairing a car type and a city with the driver count
        /// for that pair.
        /// </summary>
        public class CityBusinessCount
        {
            /// <summary>
            /// 意思是数量
            /// </summary>
            public int value { get; set; }


            public int cartype { get; set; }

            public string city { get; set; }
        }

        /// <summary>
        /// Failure entry for one phone-and-IP key in loginRole; Login drops it once lastErrorTime
        /// is more than 10 minutes old.
        /// </summary>
        public class LoginRole
        {
            /// <summary>
            /// 错误次数
            /// </summary>
            public int errorCount { get; set; }

            /// <summary>
            /// 上次错误发生时间，超过这个时间就可以重置了。10分钟
            /// </summary>
            public DateTime lastErrorTime { get; set; }
        }
    }
}
