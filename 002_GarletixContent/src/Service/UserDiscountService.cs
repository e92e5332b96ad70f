/*
 * Keeps the per-user coupon rows (UserDiscount) that are issued from coupon definitions
 * (Discount). It lists these rows for users, admin screens and payment, issues new ones, moves
 * existing ones between users through redemption codes, and picks the best one for an order.
 * Issuing follows one sequence: load a Discount, check that it is enabled, its remaining stock and
 * the per-user maxGet cap, then save a UserDiscount with the amount copied and timeOutDate set to
 * now plus timeOutDay days. After that it decrements levelCount, increments getCount and saves the
 * Discount. Each issuing step runs inside one of the static locks, and most failures are rethrown
 * as BybExecptionExt carrying only the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Row access goes through the inherited ServiceBase members (Insert, Update, Save,
    /// FirstOrDefault, Fetch, Query, Execute, ExecuteScalar) or straight through
    /// DbHelper.CurrentDb. Coupon definitions are read and saved through a new DiscountService on
    /// each call, and user records through UserShipperService or AppService.UserShipperService.
    /// </summary>
    public class UserDiscountService : ServiceBase<UserDiscount>
    {
        /// <summary>
        /// 发放优惠券时防止出现多发
        /// </summary>
        private static object setdataLock = new object();
        /// <summary>
        /// Static, so one lock object is shared by every instance in the process; this one
        /// serializes ChangeUserDiscountPackage.
        /// </summary>
        private static object ShareDiscountPackageLock2 = new object();
        /// <summary>
        /// Serializes the issuing loop of ChangeDiscount818.
        /// </summary>
        private static object ShareDiscountPackageLock3 = new object();
        /// <summary>
        /// Shared by SendRegDiscount and GainDiscount, so these two never interleave their stock
        /// updates. GetShareDiscount and GetActivityShareDiscount also reach this lock through
        /// GainDiscount.
        /// </summary>
        private static object dataLock = new object();
        /// <summary>
        /// Serializes SetActivityShareDiscount, including the SetUserDiscount call it makes.
        /// </summary>
        private static object ShareDiscountLock = new object();
        /// <summary>
        /// Serializes GainEndoserDiscount.
        /// </summary>
        private static object endoserdataLock = new object();
        /// <summary>
        /// Shared by SetUserDiscount18 and SetUserDiscountPackage, so the two package issuers run
        /// one at a time.
        /// </summary>
        private static object ShareDiscountPackageLock = new object();
        /// <summary>
        /// Add and Modify pass straight through to Insert and Update. The issuing methods below use
        /// Save instead, and SetUserDiscount uses Insert.
        /// </summary>
        public void Add(UserDiscount model)
        {
            this.Insert(model);
        }
        public void Modify(UserDiscount model)
        {
            this.Update(model);
        }

        /// <summary>
        /// The argument is formatted directly after "set", so it must carry the column assignments
        /// and any WHERE clause itself. The result is true when at least one row was affected.
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = string.Format("update [UserDiscount] set {0}", strWhere);
            var result = this.Execute(sql);
            return result > 0;
        }

        /// <summary>
        /// Returns true whenever Delete does not throw, even when no row has that id. Any exception
        /// is swallowed and reported as false.
        /// </summary>
        public bool Remove(string id)
        {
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

        /// <summary>
        /// Every condition with a non-empty value adds a LIKE filter on the column named by its
        /// key. Empty values are skipped. The switch currently holds only the default case.
        /// </summary>
        public Page<UserDiscount> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var strwhere = @" WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                var keyIndex = 0;
                foreach (var kv in conditions)
                {
                    var key = kv.Key.ToLower();
                    switch (key)
                    {
                        default:
                            if (!string.IsNullOrEmpty(kv.Value))
                            {
                                // The placeholder index advances only when a value is added, so @n
                                // always matches position n in args. For example, {name:"a",
                                // tel:"", area:"b"} yields @0 for name and @1 for area, with args
                                // ["a","b"].
                                strwhere += string.Format(@" AND {0} like '%'+@{1}+'%' ", kv.Key, keyIndex);
                                keyIndex++;
                                args.Add(kv.Value);
                            }
                            break;
                    }
                }
            }
            // The orderby text is appended as it stands, so callers pass a complete clause such as
            // " ORDER BY createTime DESC", or null or empty for no ordering.
            strwhere += orderby;
            return DbHelper.CurrentDb.Page<UserDiscount>(pageIndex, pageSize, strwhere, args.ToArray());
        }

        /// <summary>
        /// An empty where becomes " 1=1 " and an empty orderBy becomes " id desc ". count is
        /// formatted into TOP, so GetTopList(5, null, null) returns the five rows with the highest
        /// id.
        /// </summary>
        public List<UserDiscount> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sql = string.Format(@"select top {0} * from [UserDiscount] where {1} order by {2}", count, where, orderBy);
            return Query<UserDiscount>(sql).ToList();
        }

        /// <summary>
        /// 用户领取新人优惠券
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="discountId"></param>
        /// <param name="city"></param>
        /// <param name="isNotiflyMessage"></param>
        /// <exception cref="BybExecptionExt"></exception>
        public void SendRegDiscount(string userId, string discountId, string city, bool isNotiflyMessage = false)
        {
            // Holds dataLock so the insert and the Discount counter update are not interleaved
            // with GainDiscount.
            lock (dataLock)
            {

                try
                {
                    var discount = new DiscountService().GetModel(discountId);
                    // A missing definition makes the call do nothing without an error. Unlike
                    // GainDiscount, no enabled, stock or maxGet check is made here.
                    if (discount != null)
                    {
                        var model = new UserDiscount();
                        model.userId = Guid.Parse(userId);
                        model.discountId = discount.id;
                        model.createTime = DateTime.Now;
                        model.amount = discount.amount;
                        model.status = 0;
                        model.area = city;
                        model.getType = discount.getType;
                        // With timeOutDay 30, a coupon issued now expires 30 days later. GetList
                        // and GetPayList compare timeOutDate with the current time.
                        model.timeOutDate = DateTime.Now.AddDays(discount.timeOutDay);
                        this.Save(model);

                        // levelCount is the remaining stock and getCount the number issued. The
                        // Discount is saved after the UserDiscount, so a failure in between leaves
                        // the row without the counter change.
                        discount.levelCount--;
                        discount.getCount++;
                        new DiscountService().Save(discount);

                        if (isNotiflyMessage)
                        {
                            // GetById(userId).tel is read without a null check. A missing user
                            // raises an exception, which is rewrapped below after both rows are
                            // already saved.
                            SendMessae(new UserShipperService().GetById(userId).tel);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Only the message survives; the original exception type and stack are
                    // dropped.
                    throw new BybExecptionExt(exc.Message);
                }

            }

        }

        /// <summary>
        /// 获取优惠券信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserDiscount GetUserDiscount(string id)
        {
            // Returns null when the id does not exist. Discount may still end up null when the
            // definition row is gone.
            var model = FirstOrDefault("where id=@0", id);
            if (model == null) return null;
            var item = new DiscountService().GetModel(model.discountId.ToString());
            model.Discount = item;
            return model;
        }

        public UserDiscount GetByDiscountId(string disid, string userid)
        {
            // Returns the first row for this user and definition regardless of status or expiry.
            var model = FirstOrDefault("where userId=@0 AND discountid=@1", userid, disid);
            return model;
        }

        /// <summary>
        /// 获取默认优惠券
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserDiscount GetUserDiscountByUserId(string id)
        {
            // Picks the newest unused (status 0) row of the user and attaches its definition.
            var model = FirstOrDefault("where userId=@0 AND status=0 ORDER BY createTime DESC", id);
            if (model == null) return null;
            var item = new DiscountService().GetModel(model.discountId.ToString());
            model.Discount = item;
            return model;
        }

        /// <summary>
        /// 客户计算后的支付返回
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public UserDiscount GetUserDiscountByOrderNo(string userId,string orderNo)
        {
            // Matches only unused rows bound to this order that also carry remarks.
            // SetUserDiscount writes orderNo and, when the special draw succeeds, the remarks
            // text.
            var model = FirstOrDefault("where userid=@0 and orderNo=@1 and remarks IS NOT NULL and status =0",userId, orderNo);
            if (model == null) return null;
            var item = new DiscountService().GetModel(model.discountId.ToString());
            model.Discount = item;
            return model;
        }

        /// <summary>
        /// 查看用户可用优惠券统计金额
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetUserDiscountTotalAmount(string userId)
        {
            // Sums the face amounts of all unused rows, including expired ones, since timeOutDate
            // is not filtered.
            var sql = "select sum(amount) from UserDiscount where userid =@0  and status = 0";
            var result = this.ExecuteScalar<string>(sql, userId);
            // When no row matches, SUM yields no value, and an empty or null result maps to 0.
            return string.IsNullOrEmpty(result) ? 0 : Convert.ToDecimal(result);
        }

        /// <summary>
        /// 跑腿历史使用优惠券绑定
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="userid"></param>
        public void SetDiscountToUser(string tel,Guid userid)
        {
            // Rows saved earlier with only a phone number, as SetShareDiscount does for
            // unregistered numbers, are attached to the user here. Each row is saved one by one.
            var lists = Fetch("where tel=@0",tel);
            if (lists == null) return;
            foreach (var item in lists)
            {
                item.userId = userid;
                Save(item);
            }
        }

        public Page<UserDiscount> DiscoutnList(int page, int pageSize, Guid discountId)
        {
            // The discountId filter makes every row on the page share one definition. The per-row
            // lookups still run, and placeholders stand in for a deleted definition or user so
            // views can read Discount.describe and User.name without null checks.
            var lists = DbHelper.CurrentDb.Page<UserDiscount>(page, pageSize, "where discountId=@0 ", discountId);
            foreach (var item in lists.Items)
            {

                var discount = new DiscountService().GetModel(item.discountId.ToString());
                if (discount == null)
                {
                    discount = new Discount();
                    discount.describe = "优惠券已删除";
                }
                item.Discount = discount;


                var user = new UserShipperService().GetById(item.userId.ToString());
                if (user == null)
                {
                    user = new UserShipper();
                    user.name = "";
                }
                item.User = user;
            }
            return lists;
        }

        /// <summary>
        /// 我的陪跑礼包
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<welfareDiscount> GetMyWelfareList(string userid)
        {
            // Within the user's unused getType 8 rows, ROW_NUMBER partitioned by discountId keeps
            // only the newest row per definition, while COUNT over the same partition gives the
            // group size. Three rows of one definition therefore come back as one row with
            // thisDisCount 3.
            var sql = "select * from (select ROW_NUMBER() over(partition by discountid order by createtime desc) RowNum ,UserDiscount.id,UserDiscount.amount,UserDiscount.discountId,COUNT(1) over(partition by discountid) as thisDisCount from UserDiscount  where getType=8 and userId=@0 and status=0) as discountGroupTbl  where RowNum = 1 ";
            var lists = Query<welfareDiscount>(sql, userid).ToList();
            return lists;
        }

        /// <summary>
        /// 最近领取的活动优惠券
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<UserDiscount> GetMyZsDiscountList(string userid)
        {
            // Ten newest unused, unexpired rows of any getType, with no Discount attached.
            var sql = "select top 10 * from UserDiscount where userId=@0 and status=0  and timeOutDate>@1  order by createTime DESC";
            var lists = Query<UserDiscount>(sql, userid,DateTime.Now).ToList();
            return lists;
        }

        /// <summary>
        /// 获取分享更多福利券
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="disId"></param>
        /// <param name="sharecount"></param>
        /// <returns></returns>
        public List<UserDiscount> GetShareWelfareListByUserAndDis(string userid,string disId,int sharecount)
        {
            // sharecount is concatenated into TOP, and no status filter or ordering is applied.
            // With sharecount 3, at most three getType 8 rows of that user and definition come
            // back.
            var sql ="select top "+sharecount+" * from UserDiscount where userid=@0 and discountId=@1 and gettype=8";
            var lists = Query<UserDiscount>(sql, userid, disId).ToList();
            return lists;
        }

        /// <summary>
        /// 获取用户优惠券列表(已领取)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<UserDiscount> GetList(string userId,int page,int pageSize,int status=0)
        {
            // The default query, used when status is 0 or any unlisted value, returns unused
            // unexpired rows. It always runs first and is replaced below for status 1, 2 or 3.
            var lists = DbHelper.CurrentDb.Page<UserDiscount>(page, pageSize, "where userId=@0 and status=0 and timeOutDate>@1 and getType!=8 order by createTime DESC", userId,DateTime.Now);
            // Status 2 returns unused rows past timeOutDate, status 1 returns rows with status 1,
            // and status 3 returns every row. All four queries exclude getType 8, which
            // GetMyWelfareList lists separately.
            if (status.Equals(2))
            {
                lists = DbHelper.CurrentDb.Page<UserDiscount>(page, pageSize, "where userId=@0 and status=0 and timeOutDate<@1 and getType!=8 order by createTime DESC", userId, DateTime.Now);
            } else if (status.Equals(1)) {
                lists = DbHelper.CurrentDb.Page<UserDiscount>(page, pageSize, "where userId=@0 and status=1 and getType!=8 order by createTime DESC", userId);
            } else if (status.Equals(3)) {
                lists = DbHelper.CurrentDb.Page<UserDiscount>(page, pageSize, "where userId=@0 and getType!=8 order by createTime DESC", userId);
            }
            foreach (var item in lists.Items) {
                // Each row gets its definition by a separate lookup, so a page of 20 costs 20
                // extra queries. The result stays null if the definition was deleted.
                item.Discount = new DiscountService().GetModel(item.discountId.ToString());
            }
            return lists;
        }

        /// <summary>
        /// 获取支付页面可用列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        /// <exception cref="BybExecptionExt"></exception>
        public Page<UserDiscount> GetPayList(string userId, int page, int pageSize, string orderNo)
        {
           
            // These checks match the ones in SetBestDiscount. An order is treated as paid when
            // isPay is 1 or it sits in one of the three listed status codes with cancelStatus 0.
            var order = new OrderService().GetOrderInfo(orderNo);
            if (order == null) throw new BybExecptionExt("订单不存在");
            if (order.OrderTypes == 2) throw new BybExecptionExt("货运订单预付时已使用优惠券");
            if (order.isPay == 1 || (order.status == 11000 && order.cancelStatus == 0)
                || (order.status == 20700 && order.cancelStatus == 0) || (order.status == 30700 && order. cancelStatus == 0)) throw new BybExecptionExt("订单已支付");

            var sql = "where userId=@0 and status=0  and timeOutDate>@1 and discountId in (select id from discount where ordertypes=@2 or ordertypes=0 )  order by createTime DESC";
            // Because OrderTypes 2 already threw above, only orders with OrderTypes below 2 reach
            // this wider query. It also admits definitions with ordertypes 4, beside the order's
            // own type and 0.
            if (order.OrderTypes <= 2)  sql = "where userId=@0 and status=0  and timeOutDate>@1 and discountId in (select id from discount where ordertypes=@2 or ordertypes=0  or ordertypes=4)  order by createTime DESC";
           var lists = DbHelper.CurrentDb.Page<UserDiscount>(page, pageSize, sql, userId, DateTime.Now, order.OrderTypes);
          
            foreach (var item in lists.Items) {
                item.Discount = new DiscountService().GetModel(item.discountId.ToString());
            }
            return lists;
        }

        /// <summary>
        /// 优惠券管理查询模块
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="query"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserDiscount> Search(int page, int pageSize, Dictionary<string, string> query, string orderby = null)
        {
            // Unlike Page, each recognised key has its own comparison. The timeoutdate, tel, star
            // and end filters are added even when the value is empty; only the default case skips
            // empty values.
            var strWhere = @" WHERE 1=1 ";
            var args = new List<object>();
            if (query.Count > 0)
            {
                var keyIndex = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "timeoutdate":
                            // Keeps rows that expire before the given value.
                            strWhere += string.Format(" AND {0}<@{1} ", item.Key, keyIndex);
                            keyIndex++;
                            args.Add(item.Value);
                            break;
                        case "tel":
                            // Matches users whose tel starts with the value, through a subquery on
                            // userShipper; the empty string before the parameter leaves the
                            // pattern as value%.
                            strWhere += string.Format(@" AND userid IN(SELECT id FROM [userShipper] WHERE tel LIKE ''+ @{0} +'%' )", keyIndex);
                            keyIndex++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            var star = item.Value;
                            // star and end bound createTime inclusively, so both together give a
                            // closed date range.
                            strWhere += string.Format(" AND createTime>=@{0}", keyIndex);
                            keyIndex++;
                            args.Add(star);
                            break;
                        case "end":
                            var end = item.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", keyIndex);
                            keyIndex++;
                            args.Add(end);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Any other key becomes an equality filter on the column of that
                                // name.
                                strWhere += string.Format(" AND {0}=@{1} ", item.Key, keyIndex);
                                keyIndex++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby defaults to null, which appends nothing.
            strWhere += orderby;
            var lists = DbHelper.CurrentDb.Page<UserDiscount>(page, pageSize, strWhere, args.ToArray());
            foreach (var item in lists.Items)
            {
                var discount = new DiscountService().GetModel(item.discountId.ToString());
                if (discount == null)
                {
                    discount = new Discount();
                    discount.describe = "优惠券已删除";
                }
                item.Discount = discount;

                var user = new UserShipperService().GetById(item.userId.ToString());
                if (user == null)
                {
                    user = new UserShipper();
                    user.name = "";
                }
                item.User = user;
                // Rows issued by phone number show their own tel even when the user record has
                // another tel, or when it is only the empty placeholder.
                if (!string.IsNullOrEmpty(item.tel)) {
                    item.User.tel = item.tel;
                }
            }
            return lists;
        }

        /// <summary>
        /// 领取0.5KM内分享优惠券 新用户
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="city"></param>
        /// <exception cref="BybExecptionExt"></exception>
        public void GetShareDiscount(string userId, string city)
        {
            // Takes the first enabled non-group getType 2 definition and issues it through
            // GainDiscount, which repeats the enabled, stock and maxGet checks under dataLock.
            var discount = new DiscountService().FirstOrDefault("where getType=2 and enabled=1 and isGroup=0");
            if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
            GainDiscount(userId, discount.id.ToString(),city);
        }
        /// <summary>
        /// 新人组合绑定串发放优惠券
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="userdiscountId"></param>
        public decimal BindDiscount(string userid,string userdiscountId)
        {
            try
            {
                // The code has the form "logId*no". arr[0] and arr[1] find the share log, and
                // arr[0] is later written to remarks. A code without '*' fails on arr[1] and ends
                // in the generic failure below.
                string[] arr = userdiscountId.Split('*');
                UserShareDiscountLog log = new UserShareDiscountLogService().GetShareDiscountLogByLogidAndNo(arr[0], arr[1]);
                if (log == null) throw new BybExecptionExt("兑换码错误");
                // A log older than 7 days is rejected. For example, a log created on day 1 is
                // still accepted on day 8 before its creation time of day, and rejected after it.
                if (log.createTime.AddDays(7) < DateTime.Now) throw new BybExecptionExt("该兑换码已过期");
                if (log.levelCount<=0) throw new BybExecptionExt("该兑换码已被兑完");
                // A row of this user whose remarks equal the log id means the code was already
                // redeemed by this user, so each user can redeem a given code once.
                UserDiscount edit = DbHelper.CurrentDb.FirstOrDefault<UserDiscount>("select * from [UserDiscount] where userid=@0 and remarks=@1",userid ,arr[0]);
                if (edit!=null) throw new BybExecptionExt("您已经兑换过，不要贪心哦！");
                // The coupon is not created. An unused getType 8 row held by the sharing user for
                // the shared definition is taken over, so one redemption uses up one of the
                // sharer's rows.
                UserDiscount model = DbHelper.CurrentDb.FirstOrDefault<UserDiscount>("select * from [UserDiscount] where userid=@0 and discountId=@1 and gettype=8  and status=0", log.ShareUserId, log.ShareDiscountId);
                if (model == null) throw new BybExecptionExt("该兑换码已被兑光");
                if (model.getType==9) throw new BybExecptionExt("该优惠券码已兑换");
                // The taken row gets the new owner, getType 9 and the log id in remarks. The last
                // of these is what the repeat check above looks for.
                model.userId = userid.ToGuid();
                model.getType = 9;
                model.remarks = arr[0];
                // The log's remaining count is saved before the coupon row, so a failure on the
                // second save leaves the count already reduced.
                log.levelCount -= 1;
                new UserShareDiscountLogService().Save(log);
                this.Save(model);
                return model.amount;
            } catch (Exception)
            {
                // Every failure, including the specific messages thrown above, reaches the caller
                // as the same generic redemption-failure message.
                throw new BybExecptionExt("兑换失败");
            }
        }

        /// <summary>
        /// 兑换优惠券
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="userdiscountId"></param>
        public decimal BindSingleDiscount(string userid, string userdiscountId)
        {
            try
            {
                // The code has the form "id#remarks" and must match an unused row with both that
                // id and that remarks value. A code without '#' throws on the index and ends in
                // the generic failure.
                UserDiscount model = DbHelper.CurrentDb.FirstOrDefault<UserDiscount>("select * from [UserDiscount] where id=@0  and status=0 and remarks=@1", userdiscountId.Split('#')[0], userdiscountId.Split('#')[1]);
                if (model == null) throw new BybExecptionExt("该优惠券码不存在");
                if (model.getType == 9) throw new BybExecptionExt("该优惠券码已兑换");
                // The 90-day window counts from the row's createTime, not from its timeOutDate.
                if (model.createTime.AddDays(90) < DateTime.Now) throw new BybExecptionExt("该优惠券码已过期");
                model.userId = userid.ToGuid();
                // Only userId and getType change, and remarks stays as it was. The status 0 filter
                // and the getType 9 check together keep a row from being redeemed twice through
                // this method.
                model.getType = 9;
                this.Save(model);
                return model.amount;
            }
            catch (Exception)
            {
                // As in BindDiscount, every inner message is replaced by the generic one.
                throw new BybExecptionExt("兑换失败");
            }
        }

        /// <summary>
        /// 后台发放分享优惠券-领取优惠券
        /// </summary>
        /// <param name="city"></param>
        /// <param name="phoneNum"></param>
        public decimal SetShareDiscount(string city,string phoneNum)
        {
            // setdataLock is used only here, so concurrent calls for the same phone number cannot
            // both pass the duplicate check below.
            lock (setdataLock)
            {
                try
                {
                    //获取优惠券
                    var discount = new DiscountService().FirstOrDefault("where getType=2 and enabled=1 and areas LIKE '%'+@0+'%' and isGroup =0", city ?? string.Empty);
                    // The lookup above matches definitions whose areas contain the city text. A
                    // null city becomes an empty string, so the pattern '%%' matches any area.
                    if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
                    if (!discount.enabled) throw new BybExecptionExt("无可领取的优惠券");
                    ///避免重复领取
                    UserDiscount checkUDisocunt = DbHelper.CurrentDb.FirstOrDefault<UserDiscount>(@"select * from [UserDiscount] where discountId=@0 and tel=@1 and status =0",discount.id,phoneNum);
                    // When this phone number already holds an unused row of the definition, its
                    // amount is returned and no stock is used, so repeated calls are idempotent.
                    if (checkUDisocunt!=null)
                        return checkUDisocunt.amount; 
                    // Stock is enforced only when totalCount is positive, so a definition with
                    // totalCount 0 is never reported as used up.
                    if (discount.totalCount > 0 && discount.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                    ///检查该会员是否已经注册了陪跑物流，如果已经注册过了就线上绑定优惠券，没有注册就领取纸质优惠券，输入手机号绑定
                    UserShipper user = AppService.UserShipperService.GetByTel(phoneNum);
                    // userId stays at its default when the number has no registered user. The tel
                    // column lets SetDiscountToUser attach the row once a user exists.
                    UserDiscount model = new UserDiscount() { discountId = discount.id, createTime = DateTime.Now, amount = discount.amount, status = 0,area=  city, getType =discount.getType, timeOutDate = DateTime.Now.AddDays(discount.timeOutDay), tel= phoneNum };
                    if (user != null)
                    {
                        model.userId = user.id;
                    }
                    this.Save(model);
                    // The counters are saved after the row. If the Discount save fails, the row
                    // stays issued and the error surfaces as a BybExecptionExt.
                    discount.levelCount -= 1;
                    discount.getCount += 1;
                    new DiscountService().Save(discount);
                    return model.amount;
                }
                catch (Exception exc)
                {
                    throw new BybExecptionExt(exc.Message);
                }
            }
        }

        /// <summary>
        /// 招商888组合优惠券兑换
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="disid"></param>
        public List< UserDiscount> ChangeDiscount818(string tel, string disid)
        {
            try
            {
                // An unknown phone number is registered through RegisterFor188 and then read
                // again. If the second read still finds no user, the code that follows fails and
                // the error is rewrapped.
                UserShipper user = AppService.UserShipperService.GetByTel(tel);
                if (user == null)
                {
                    new UserShipperService().RegisterFor188(tel, null, null);
                    user = AppService.UserShipperService.GetByTel(tel);
                }
                // Registration happens outside the lock; only the definition query and the issuing
                // loop are serialized.
                lock (ShareDiscountPackageLock3)
                {

                    // Loads the enabled group definitions linked to this group id through
                    // DisountGroupCorrelation whose areas contain the fixed nationwide text.
                    var discounts = Query<Discount>("select a.* from discount a join DisountGroupCorrelation b on a.id=b.discountId where b.groupId=@0 and a.enabled=1  and a.areas like '%全国%' and a.isGroup=1", disid).ToList();

                    foreach (var item in discounts)
                    {
                        if (item == null) throw new BybExecptionExt("无可领取的优惠券");
                        if (!item.enabled) throw new BybExecptionExt("无可领取的优惠券");
                        if (item.totalCount > 0 && item.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                        //判断是否超过领取次数
                        int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and tel=@1 and status=0", item.id, user.tel);
                        // The cap counts unused rows of the same phone number. A negative maxGet
                        // disables the cap, and maxGet 0 blocks every claim. The message always
                        // shows 1 whatever maxGet is.
                        if (item.maxGet >= 0 && disCount >= item.maxGet) { int criDiscount = 1; throw new BybExecptionExt($"该组合优惠券您最多可以领取{criDiscount}次"); }
                        UserDiscount model = new UserDiscount() { discountId = item.id, createTime = DateTime.Now, amount = item.amount, status = 0, area = user.city, getType = item.getType, timeOutDate = DateTime.Now.AddDays(item.timeOutDay), tel = user.tel,userId=user.id };
                        this.Save(model);
                        // Every definition in the group is charged one unit of stock, and no is
                        // increased as well. An exception part way through keeps the rows already
                        // saved for earlier definitions.
                        item.levelCount -= 1; item.getCount += 1;
                        item.no++;
                        new DiscountService().Save(item);
                    }
                }
                // Returns every unused, unexpired row of this phone number, largest amount first,
                // not only the rows just issued.
                var list = Query<UserDiscount>("select * from [UserDiscount] where tel=@0 and status =0 and timeoutdate>getdate() order by amount desc",user.tel).ToList();
                foreach (var item in list) item.Discount = new DiscountService().GetModel(item.discountId.ToString());
                return list;
            } catch (Exception exc)
            {
                throw new BybExecptionExt(exc.Message);
            }
        }

        /// <summary>
        /// 陪跑物流生成优惠券组合
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="disid"></param>
        public List<UserDiscount> ChangeUserDiscountPackage(string userid,string disid)
        {
            try
            {
                // Requires a logged-in user created on or after a fixed cutoff date and with a
                // phone number. The cap and the result list are both keyed on that phone number.
                UserShipper user = AppService.UserShipperService.GetById(userid);
                if (user == null) throw new BybExecptionExt("请登录后领取");
                if (user.createTime < DateTime.Parse("2025-10-21")) throw new BybExecptionExt("您不是新用户 ，无法领取该优惠券");
                if(string.IsNullOrEmpty(user.tel)) throw new BybExecptionExt("请绑定手机号后后领取");
                lock (ShareDiscountPackageLock2)
                {
                    ///获取优惠券
                    var discounts = Query<Discount>("select a.* from discount a join DisountGroupCorrelation b on a.id=b.discountId where b.groupId=@0 and a.enabled=1  and a.areas like '%全国%' and a.isGroup=1",disid).ToList();
                  
                    foreach (var item in discounts)
                    {
                        if (item == null) throw new BybExecptionExt("无可领取的优惠券");
                        if (!item.enabled) throw new BybExecptionExt("无可领取的优惠券");
                        if (item.totalCount > 0 && item.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                        //判断是否超过领取次数
                        int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and tel=@1 and status=0", item.id, user.tel);
                        if (item.maxGet >= 0 && disCount >= item.maxGet) { int criDiscount = 1; throw new BybExecptionExt($"该组合优惠券您最多可以领取{criDiscount}次"); }
                        // createTime is pushed ahead by the amount in seconds. A 5-amount coupon
                        // gets now plus 5 s and a 20-amount one now plus 20 s, so
                        // createTime-descending lists such as GetList show the larger coupons of a
                        // package first.
                        UserDiscount model = new UserDiscount() { discountId = item.id, createTime = DateTime.Now.AddSeconds(Convert.ToDouble(item.amount)), amount = item.amount, status = 0, area = user.city, getType = item.getType, timeOutDate = DateTime.Now.AddDays(item.timeOutDay), tel = user.tel, userId = user.id };
                        this.Save(model);
                        item.levelCount -= 1; item.getCount += 1;
                        new DiscountService().Save(item);
                    }
                }
                // As in ChangeDiscount818, the result covers all unused, unexpired rows of the
                // phone number.
                var list = Query<UserDiscount>("select * from [UserDiscount] where tel=@0 and status =0 and timeoutdate>getdate() order by amount desc",user.tel).ToList();
                foreach (var item in list) item.Discount = new DiscountService().GetModel(item.discountId.ToString());
                return list;
            }
            catch (Exception exc)
            {
                throw new BybExecptionExt(exc.Message);
            }
        }

        /// <summary>
        /// 领取优惠券
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="discountId"></param>
        /// <exception cref="BybExecptionExt"></exception>
        public void GainDiscount(string userId, string discountId, string city, bool isNotiflyMessage = false)
        {
            lock (dataLock)
            {

                try
                {
                    // An id that converts to Guid.Empty makes the definition come from
                    // GetModelRandom instead of the id lookup.
                    var discount = new DiscountService().GetModel(discountId);
                    if (discountId.ToGuid() == Guid.Empty)
                    {
                        discount = new DiscountService().GetModelRandom();
                    }
                    if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
                    if (!discount.enabled) throw new BybExecptionExt("无可领取的优惠券");
                    // A positive totalCount with levelCount 0 or below means the stock is used up;
                    // a totalCount of 0 or less leaves stock unlimited here.
                    if (discount.totalCount > 0 && discount.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                    // The count covers every row of this user and definition, whatever its status,
                    // so used and expired coupons also count towards maxGet. With maxGet 2 and two
                    // earlier rows, the third claim is refused.
                    int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and userId=@1 ", discount.id, userId);
                    if (discount.maxGet >= 0 && disCount >= discount.maxGet) throw new BybExecptionExt($"该优惠券您最多可以领取{disCount}张");
                    var model = new UserDiscount();
                    // Guid.Parse throws on a malformed userId; that exception is rewrapped below.
                    model.userId = Guid.Parse(userId);
                    model.discountId = discount.id;
                    model.createTime = DateTime.Now;
                    model.amount = discount.amount;
                    model.status = 0;
                    model.area = city;
                    model.getType = discount.getType;
                    model.timeOutDate = DateTime.Now.AddDays(discount.timeOutDay);
                    this.Save(model);

                    discount.levelCount--;
                    discount.getCount++;
                    new DiscountService().Save(discount);

                    if (isNotiflyMessage)
                    {
                        // The SMS goes out only after both saves have succeeded. A user that
                        // cannot be found raises an exception after the coupon is already issued.
                        SendMessae(AppService.UserShipperService.GetById(userId).tel);
                    }
                }
                catch (Exception exc)
                {
                    // BybExecptionExt messages pass through unchanged, because the rewrap keeps
                    // only the message text.
                    throw new BybExecptionExt(exc.Message);
                }

            }

        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="tel"></param>
        public void SendMessae(string tel)
        {
            // Sends through the shared SMS helper with just the phone number; no content is passed
            // from here.
            Common.Sms.Aliyu.SendMsg(tel);
        }

        /// <summary>
        /// 检查优惠券是否真实有效
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="discountId"></param>
        /// <param name="orderNo"></param>
        public void GainDiscountStatusByUserId(string userId,string discountId,string orderNo)
        {
            // Runs the same checks as GainDiscount without writing anything, and throws on the
            // first failing check.
            var discount = new DiscountService().GetModel(discountId);
            if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
            if (!discount.enabled) throw new BybExecptionExt("无可领取的优惠券");
            if (discount.totalCount > 0 && discount.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
            // Unlike GainDiscount, the count is limited to unused rows tied to the given order.
            // maxGet therefore applies per order here.
            int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and userId=@1 and orderNo=@2 and status=0", discount.id, userId, orderNo);
            if (discount.maxGet >= 0 && disCount >= discount.maxGet) throw new BybExecptionExt($"该优惠券您最多可以领取{disCount}张");
        }

        /// <summary>
        /// 设置活动分享优惠券
        /// </summary>
        /// <param name="city"></param>
        /// <param name="userid"></param>
        /// <param name="orderNo"></param>
        /// <exception cref="BybExecptionExt"></exception>
        public UserDiscount SetActivityShareDiscount(string city, string userid,string orderNo)
        {
           
            // The order lookup, the definition choice, the checks and the insert all run under
            // ShareDiscountLock, so two shares cannot both take the last unit of stock.
            lock (ShareDiscountLock)
            {
                try
                {
                    // A missing order is not rejected here. The checks still run, but
                    // SetUserDiscount then returns null without inserting, so the call returns
                    // null.
                    var order = new OrderService().GetOrderInfo(orderNo);
                    //获取优惠券
                    var discount = new DiscountService().GetShareDiscount(city).FirstOrDefault();
                    // Only the first definition GetShareDiscount returns for the city is
                    // considered.
                    if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
                    if (!discount.enabled) throw new BybExecptionExt("无可领取的优惠券");
                  
                    if (discount.totalCount > 0 && discount.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                    // The cap counts every row of this user and definition across all orders and
                    // statuses.
                    int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and userId=@1 ", discount.id, userid);
                    if (discount.maxGet >= 0 && disCount >= discount.maxGet) throw new BybExecptionExt($"该优惠券您最多可以领取{disCount}张");
                   return  SetUserDiscount(discount, order, city, userid);
                }
                catch (Exception exc)
                {
                    throw new BybExecptionExt(exc.Message);
                }
            }
        }

        /// <summary>
        /// 计算下单后该用户可用的最佳优惠券，订单不可用或无可用优惠券时返回null
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="orderNo">当前下单的订单编号</param>
        /// <returns>用户下单匹配后优惠券</returns>
        public UserDiscount SetBestDiscount(string userid, string orderNo)
        {
            // Any failure returns null, including the order and availability checks that throw
            // below, so callers only see null and get no reason.
            try
            {
                var order = new OrderService().GetOrderInfo(orderNo);
                if (order == null) throw new BybExecptionExt("订单不存在");
                if (order.OrderTypes == 2) throw new BybExecptionExt("货运订单预付时已使用优惠券");
                if (order.isPay == 1 || (order.status == 11000 && order.cancelStatus == 0)
                    || (order.status == 20700 && order.cancelStatus == 0) || (order.status == 30700 && order.cancelStatus == 0)) throw new BybExecptionExt("订单已支付");

                // GetListByUserId already keeps only unused, unexpired rows whose definition fits
                // the order type, ordered by earliest expiry.
                List<UserDiscount> discounts = GetListByUserId(userid, order.OrderTypes);
                if (discounts == null) throw new BybExecptionExt("无可使用的优惠券");
                if (!discounts.Any()) throw new BybExecptionExt("无可使用的优惠券");

                foreach (var discount in discounts)
                {
                    // Looks the definition up twice per row, and the result is null when the
                    // definition is gone. SortUserDiscountList skips such rows, because comparing
                    // with a null minAmount is false.
                    discount.Discount = (new DiscountService().GetModel(discount.discountId.ToString()) == null) ? null : new DiscountService().GetModel(discount.discountId.ToString());
                }
                //给用户挑选最佳组合
                return SortUserDiscountList(discounts, order);
            }
            catch(Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// 进行优惠券排序
        /// </summary>
        /// <param name="userDiscountList"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        private UserDiscount SortUserDiscountList(List<UserDiscount> userDiscountList, Order order)
        {
            //业务模式限制，最多可用一个，用户可能未选取优惠组合或已选取优惠券指定金额不合规，均默认取匹配后的绝对值最大一个优惠券
            var specialUserDiocunt = userDiscountList.Find(s => s.remarks == "一元神券" && s.orderNo.Equals(order.orderNo));
            // A row that carries the special remarks text and belongs to this order wins outright,
            // whatever its amount or minimum.
            if (specialUserDiocunt != null)
            {
                return specialUserDiocunt;
            }
            // ListSort compares amounts as strings, so "9.00" sorts before "18.00" in descending
            // order. The numeric OrderByDescending below fixes the order; being stable, it keeps
            // the string order only among equal amounts. Example: amounts 9 and 18 end as 18, 9.
            var pickUserDiscountList = ListSort("amount", "desc", userDiscountList);
            pickUserDiscountList = pickUserDiscountList.OrderByDescending(s => s.amount).ToList();

            // The largest amount whose minimum is strictly below the order total wins. With a
            // total of 50, a 20 coupon with minimum 100 and a 10 coupon with minimum 30, the 10
            // coupon is returned; if none qualifies, the result is null.
            foreach (var pickUserDiscount in pickUserDiscountList)
            {
                //订单金额大于最低使用金额才能使用
                if (order.totalAmount > pickUserDiscount.Discount?.minAmount)
                {
                    return pickUserDiscount;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据金额排序
        /// </summary>
        /// <param name="field"></param>
        /// <param name="rule"></param>
        /// <param name="infoList"></param>
        /// <returns></returns>
        private List<UserDiscount> ListSort(string field, string rule, List<UserDiscount> infoList)
        {
            // Returns null for a null or empty list or an unknown rule. A null here makes the
            // caller's OrderByDescending throw, which SetBestDiscount turns into a null result.
            if (infoList == null || !infoList.Any() || string.IsNullOrEmpty(rule) || !(rule.ToLower().Equals("desc") || rule.ToLower().Equals("asc")))
                return null;
            try
            {
                // Sorts the given list in place, reading the property by reflection on each
                // comparison and comparing its ToString values ordinally by culture rules, not
                // numerically. A missing property or null value throws and leads to the null
                // return.
                infoList.Sort(delegate (UserDiscount info1, UserDiscount info2)
                {
                    //泛型版
                    Type type = typeof(UserDiscount);
                    PropertyInfo propertyInfo = type.GetProperty(field);
                    return rule.ToLower().Equals("asc") ? propertyInfo.GetValue(info1, null).ToString().CompareTo(propertyInfo.GetValue(info2, null).ToString()) : propertyInfo.GetValue(info2, null).ToString().CompareTo(propertyInfo.GetValue(info1, null).ToString());
                });
                return infoList;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// 获取用户的未使用未过期优惠券
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private List<UserDiscount> GetListByUserId(string userId, int ordertype)
        {
            // Three or more order types accept definitions of the order's own type or type 0.
            // Types below 3 also accept type 4. Rows come back ordered by timeOutDate, soonest
            // expiry first.
            var sql = @" where userId=@0 and status =0 and discountId in(select id from discount where ordertypes=@1 or orderTypes=0) and timeOutDate > GETDATE() ORDER BY timeOutDate ";
            if (ordertype < 3) sql = @" where userId=@0 and status =0 and discountId in(select id from discount where ordertypes=@1 or orderTypes=0 or orderTypes=4) and timeOutDate > GETDATE() ORDER BY timeOutDate ";
            IEnumerable<UserDiscount> models = Query<UserDiscount>(sql, userId, ordertype);
            return models.ToList<UserDiscount>();
        }

       /// <summary>
       /// Returns the single highest-amount unused, unexpired row whose definition fits the order
       /// type, excludes getType 8 and has a minimum strictly below minamount. For ints, ordertype
       /// &lt;= 2 is the same cut as the &lt; 3 used in GetListByUserId.
       /// </summary>
       public UserDiscount GetFirstDiscountByAmount(string userId, int ordertype, decimal minamount)
        {
            var sql = @"select top 1 * from userdiscount where userId=@0 and status =0 and discountId in (select id from discount where (ordertypes=@1 or orderTypes=0) and getType!=8 and minamount<@2) and timeOutDate > GETDATE() ORDER BY amount desc ";
            if (ordertype <= 2) sql = @"select top 1 * from userdiscount where userId=@0 and status =0 and discountId in (select id from discount where (ordertypes=@1 or orderTypes=0 or orderTypes=4) and getType!=8 and minamount<@2) and timeOutDate > GETDATE() ORDER BY amount desc ";
            var model = FirstOrDefault(sql, userId, ordertype, minamount);
            return model;
        }

        private UserDiscount SetUserDiscount(Discount discount, Order order, string city, string userid)
        {
            // A missing order or blank userid returns null before any insert or stock change.
            if (order == null  || string.IsNullOrWhiteSpace(userid) ) return null;
            var model = new UserDiscount() { discountId = discount.id, createTime = DateTime.Now, amount = discount.amount, status = 0, area = city, getType = discount.getType,orderNo=order.orderNo, timeOutDate = DateTime.Now.AddDays(discount.timeOutDay), userId = Guid.Parse(userid), Discount = discount };
            // The special draw is tried only for orders paying 300 or less whose definition is
            // enabled and whose describe contains the fixed text. A null describe throws here, and
            // the caller rewraps the exception.
            if (order.payAmount <= 300 && discount.enabled && discount.describe.Contains("一元"))
            {
                if (isGetSpecial())
                {
                    model.remarks = "一元神券";
                }
            }
            // The row is written with Insert, and the returned model carries its Discount for the
            // caller.
            this.Insert(model);

            // The stock is charged even when the special draw fails.
            discount.levelCount--;
            discount.getCount++;
            new DiscountService().Save(discount);
            return model;
        }

        #region 虚幻数

        /// <summary>
        /// 虚幻数
        /// </summary>
        /// <returns></returns>
        public bool isGetSpecial()
        {
            // Two weighted outcomes go to AliasMethod, and next() returns an index into the same
            // key order. Development configuration uses far closer weights than the other
            // configuration.
            var dicOdds = new Dictionary<string, double>();
            if (ConfigService.IsDev)
            {
                dicOdds.Add("1元优惠券", 40.01);
                dicOdds.Add("普通优惠券", 60.09);

            }
            else
            {
                dicOdds.Add("1元优惠券", 0.0001);
                dicOdds.Add("普通优惠券", 10.09);
            }
            var oddSet = new List<double>(dicOdds.Values);
            List<string> oddKeySet = new List<string>(dicOdds.Keys);
            AliasMethod am = new AliasMethod(oddSet);
            Dictionary<string, int> results = new Dictionary<string, int>();

            // results only records which keys appeared over the five draws; the counts stay 0.
            for (int i = 0; i < 5; i++) // 执行5次随机选择
            {
                int index = am.next(); // 调用next方法获取一个随机索引
                string selectedKey = oddKeySet[index];

                if (!results.ContainsKey(selectedKey))
                {
                    results.Add(selectedKey, 0);
                }
            }
            // With two keys, a Count above 1 means both outcomes appeared at least once. Draws
            // 1,0,1,1,1 give true, while five draws of index 1, or five of index 0, give false.
            if (results.Keys.Count>1 && results.ContainsKey("1元优惠券"))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 内長优惠券
       /// <summary>
       /// 获取内长优惠券
       /// </summary>
       /// <param name="userId"></param>
       /// <param name="userdiscountId"></param>
       /// <param name="city">暂为拆入地，给赠送优惠券使用</param>
       /// <returns></returns>
       /// <exception cref="BybExecptionExt"></exception>
        public UserDiscount GetEndoserShareDiscount(string userId, string userdiscountId, string city)
        {
            // No userId gives mode 1 (unowned coupon), a userId alone gives mode 2, and a userId
            // with a coupon id gives mode 3, which reuses that coupon id.
            if (string.IsNullOrEmpty(userId))
            {
               return GainEndoserDiscount(city,1);
            } else if (!string.IsNullOrEmpty(userId) && string.IsNullOrEmpty(userdiscountId))
            {
                //新用户领销
               return GainEndoserDiscount(city,2,userId);
            } else if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(userdiscountId))
            {
                //老用户领取
                return GainEndoserDiscount(city,3,userId, userdiscountId);
            }
               return null;
        }
        /// <summary>
        /// 领取不同的优惠券
        /// </summary>
        /// <param name="city"></param>
        /// <param name="type">1是新用户第一次下单</param>
        /// <param name="userId"></param>
        /// <param name="userDiscountId"></param>
        /// <returns></returns>
        /// <exception cref="BybExecptionExt"></exception>
        public UserDiscount GainEndoserDiscount(string city, int type,string userId=null, string userDiscountId = null)
        {
            lock (endoserdataLock)
            {
                try
                {
                    //获取优惠券
                    var discount = new DiscountService().FirstOrDefault("where getType=2 and enabled=1 and areas like '%'+@0+'%'", city ?? string.Empty);
                    // The definition is matched by city in areas with no isGroup filter, and a
                    // null city matches any area.
                    if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
                    if (!discount.enabled) throw new BybExecptionExt("无可领取的优惠券");
                    if (discount.totalCount > 0 && discount.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                    Guid uId = Guid.Empty;
                    Guid uDiscountId = Guid.Empty;
                    // Mode 1 leaves userId as Guid.Empty, so the coupon is saved without an owner.
                    // Mode 3 also converts the supplied coupon id.
                    switch (type)
                    {
                        case 1://第一次领取
                            uId = Guid.Empty;
                            break;
                        case 2://制定领取
                            uId = userId.ToGuid();
                            break;
                        case 3://重复领取
                            uId = userId.ToGuid();
                            uDiscountId = userDiscountId.ToGuid();
                            break;
                        default:
                            break;
                    }
                    // The maxGet cap applies only when a userId is supplied and counts all that
                    // user's rows of the definition. Unowned mode-1 coupons are never capped.
                    if (!string.IsNullOrEmpty(userId))
                    {
                        int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and userId=@1 ", discount.id, userId);
                        if (discount.maxGet >= 0 && disCount >= discount.maxGet) throw new BybExecptionExt($"该优惠券您最多可以领取{disCount}张");
                        if ((disCount <= 0 && string.IsNullOrEmpty(userDiscountId))&& type.Equals(3)) throw new BybExecptionExt($"优惠券不存在");
                    }
                    var model = new UserDiscount();
                    //老用户领的时候参数可以把原来的优惠券替换了
                    if (!uDiscountId.Equals(Guid.Empty))
                    {
                        // Giving the model the existing coupon id makes Save write to that id
                        // instead of a new one, as the comment above describes for returning
                        // users.
                        model.id = uDiscountId;
                    }
                    model.userId = uId;
                    model.discountId = discount.id;
                    model.createTime = DateTime.Now;
                    model.amount = discount.amount;
                    model.status = 0;
                    // An empty city falls back to the fixed default city text for the stored area.
                    model.area = string.IsNullOrEmpty(city) ? "北京市" : city;
                    model.getType = discount.getType;
                    model.timeOutDate = DateTime.Now.AddDays(discount.timeOutDay);
                    model.Discount = discount;
                    this.Save(model);

                    discount.levelCount--;
                    discount.getCount++;
                    new DiscountService().Save(discount);
                    return model;
                }
                catch (Exception exc)
                {
                    throw new BybExecptionExt(exc.Message);
                }
            }

        }
        /// <summary>
        /// 设置陪跑分享优惠券
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="city"></param>
        /// <param name="finishedOrderCount"></param>
        /// <exception cref="BybExecptionExt"></exception>
        public void GetActivityShareDiscount(string userId, string city , int finishedOrderCount )
        {

            // 3单后获得5元优惠券
            // 5单后获得10元优惠券
            // 15单后获得25元优惠券
            // 30单后获得50元优惠券
            int amount = 0;
            // Tiers by finished orders: 3 to 4 give 5, 5 to 14 give 10, 15 to 29 give 25, and 30
            // or more give 50. For example, 12 orders select the 10 tier. Below 3, amount stays 0
            // and the lookup searches for a zero-amount definition.
            if (finishedOrderCount >= 3 && finishedOrderCount < 5)
            {
                amount = 5;
            }
            else if (finishedOrderCount >= 5 && finishedOrderCount < 15)
            {
                amount = 10;
            }
            else if (finishedOrderCount >= 15 && finishedOrderCount < 30)
            {
                amount = 25;
            }else if(finishedOrderCount >= 30)
            {
                amount = 50;
            }
            //获取优惠券
            var discount = new DiscountService().FirstOrDefault("where getType=2 and enabled=1 and isGroup=1 and amount =@0", amount);
            // Only an enabled group getType 2 definition of exactly that amount qualifies.
            // GainDiscount then enforces stock and maxGet under dataLock.
            if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
            GainDiscount(userId, discount.id.ToString(), city);
            
        }
        /// <summary>
        /// 后台发放分享优惠券-领取优惠券 新客户18元专享活动
        /// </summary>
        /// <param name="city" ></param>
        /// <param name="tel"></param>
        public List<UserDiscount> SetUserDiscount18(string city, string tel)
        {
            try
            {
                // Registration of an unknown number, issuing and stock updates all happen under
                // ShareDiscountPackageLock, shared with SetUserDiscountPackage.
                lock (ShareDiscountPackageLock)
                {
                    ///检查该会员是否已经注册了陪跑物流，如果已经注册过了就线上绑定优惠券，没有注册就领取纸质优惠券，输入手机号绑定
                    UserShipper user = AppService.UserShipperService.GetByTel(tel);
                    if (user == null) { new UserShipperService().RegisterFor188(tel, null, null);
                        user = AppService.UserShipperService.GetByTel(tel);
                    }
                    try
                    {
                        ///获取优惠券
                        var discounts = Query<Discount>("select * from discount where getType=3 and amount=18 and areas LIKE '%'+@0+'%'", "全国").ToList();
                        // Issues one row per nationwide getType 3 definition with amount 18.
                        // Enabled is checked per item because the query does not filter it.
                        foreach (var discount in discounts)
                        {
                            if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
                            if (!discount.enabled) throw new BybExecptionExt("无可领取的优惠券");
                            if (discount.totalCount > 0 && discount.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                            ///避免重复领取
                            int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and tel=@1 and status =0", discount.id, tel);
                            // The cap counts unused rows of this phone number. Any thrown check
                            // ends the loop, and the empty catch below swallows it, so earlier
                            // definitions stay issued and the method still returns the list.
                            if (discount.maxGet >= 0 && disCount >= discount.maxGet) throw new BybExecptionExt($"该优惠券您最多可以领取{disCount}张"); UserDiscount model = new UserDiscount() { discountId = discount.id, createTime = DateTime.Now, amount = discount.amount, status = 0, area = city, getType = discount.getType, timeOutDate = DateTime.Now.AddDays(discount.timeOutDay), tel = tel };
                            if (user != null)
                            {
                                model.userId = user.id;
                            }
                            this.Save(model);
                            discount.levelCount -= 1;
                            discount.getCount += 1;
                            new DiscountService().Save(discount);
                        }
                    }
                    catch { }
                }
                // Returns the number's unused, unexpired rows of amount 18, whether issued now or
                // before, so a capped repeat call still returns the earlier coupons.
                var result = Query<UserDiscount>(@"select * from [UserDiscount] where amount=18 and tel=@0 and status =0 and timeoutdate>getdate() order by amount desc",tel).ToList();
                foreach (var dt in result) dt.Discount = new DiscountService().GetModel(dt.discountId.ToString());
                   return result;

            }
            catch (Exception exc)
            {
                throw new BybExecptionExt(exc.Message);
            }
        }

        /// <summary>
        /// 后台发放分享优惠券-领取优惠券
        /// </summary>
        /// <param name="city" ></param>
        /// <param name="tel"></param>
        public List<UserDiscount> SetUserDiscountPackage(string city, string tel)
        {
            try
            {
                // Same flow as SetUserDiscount18 under the same lock, but over enabled nationwide
                // group getType 2 definitions.
                lock (ShareDiscountPackageLock)
                {
                   
                    ///检查该会员是否已经注册了陪跑物流，如果已经注册过了就线上绑定优惠券，没有注册就领取纸质优惠券，输入手机号绑定
                    UserShipper user = AppService.UserShipperService.GetByTel(tel);
                    if (user == null) { new UserShipperService().RegisterFor188(tel, null, null);
                        user = AppService.UserShipperService.GetByTel(tel);
                    }
                    try
                    {
                        ///获取优惠券
                        var discounts = Query<Discount>("select * from discount where getType=2 and enabled=1 and areas LIKE '%'+@0+'%' and isGroup=1", "全国").ToList();
                        // A failing check stops issuing for the rest of the list without an error
                        // reaching the caller.
                        foreach (var discount in discounts)
                        {
                            if (discount == null) throw new BybExecptionExt("无可领取的优惠券");
                            if (!discount.enabled) throw new BybExecptionExt("无可领取的优惠券");
                            if (discount.totalCount > 0 && discount.levelCount <= 0) throw new BybExecptionExt("优惠券已领完");
                            ///避免重复领取
                            int disCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDiscount] where discountId=@0 and tel=@1 and status =0", discount.id, tel);
                            if (discount.maxGet >= 0 && disCount >= discount.maxGet) throw new BybExecptionExt($"该优惠券您最多可以领取{disCount}张"); UserDiscount model = new UserDiscount() { discountId = discount.id, createTime = DateTime.Now, amount = discount.amount, status = 0, area = city, getType = discount.getType, timeOutDate = DateTime.Now.AddDays(discount.timeOutDay), tel = tel };
                            if (user != null)
                            {
                                model.userId = user.id;
                            }
                            this.Save(model);
                            discount.levelCount -= 1;
                            discount.getCount += 1;
                            new DiscountService().Save(discount);
                        }
                    }
                    catch { }
                }
                // Returns every unused, unexpired row of the phone number, largest amount first.
                var result = Query<UserDiscount>(@"select * from [UserDiscount] where tel=@0 and status =0 and timeoutdate>getdate() order by amount desc",tel).ToList();
                foreach (var dt in result) dt.Discount = new DiscountService().GetModel(dt.discountId.ToString());
                   return result;
            }
            catch (Exception exc)
            {
                throw new BybExecptionExt(exc.Message);
            }
        }

        /// <summary>
        /// 获取用户活动分享优惠券
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<UserDiscount> GetUserActivityShareDiscountList(string userId)
        {
            // Returns all of the user's rows tied to group definitions, in any status and
            // including expired ones, newest first and without Discount attached.
            var sql = @" WHERE userId=@0 AND discountId IN (SELECT id FROM discount WHERE isGroup=1) ORDER BY createTime DESC";
            IEnumerable<UserDiscount> models = Query<UserDiscount>(sql, userId);
            return models.ToList<UserDiscount>();

        }

        #endregion

    }
}
