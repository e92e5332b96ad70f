/*
 * Selects groups of workers with SQL and Redis checks and sends each group a reminder through the
 * private Push method; one method instead texts phone numbers about a large order. Push writes one
 * in-app Message row per worker inside a single transaction. It then looks up the workers' device
 * ids in batches of 500, removes duplicates, and sends a JPush notification to each batch. Each
 * public method builds its own target list, and several remove ids that an earlier step already
 * reached, so a worker gets only one message per run. Redis keys that end in ConfigService.IsDev
 * keep development and production state apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WxPayAPI;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;
using Garletix.Common.Redis;

namespace Garletix.Content.Service
{
    public class PushService : ServiceBase<PushOrderRecordLog>
    {
        /// <summary>
        /// 推送任务
        /// </summary>
        /// <param name="content"></param>
        /// <param name="workerIdList"></param>
        private void Push(string content, List<string> workerIdList)
        {
            // With no targets, nothing is logged, written or sent.
            if (workerIdList == null || workerIdList.Count == 0)
            {

                return;
            }
            Log.Debug("推送任务", string.Format("内容：{0}。目标用户{1}个", content, workerIdList.Count), "");
            List<Message> msgList = new List<Message>();
            //发送消息 
            DbHelper.CurrentDb.BeginTransaction();
            // Guid.Parse throws on an id that is not a GUID, and so does a failed insert. Either
            // aborts the whole batch and rethrows, so no notification is sent unless every message
            // row was committed.
            try
            {
            workerIdList.ForEach(workerId =>
            {
                Message msg = new Message()
                {
                    carcodes = string.Empty,
                    citys = "全国",
                    content = content,
                    createTime = DateTime.Now,
                    getType = 4,
                    id = Guid.NewGuid(),
                    link = string.Empty,
                    messageType = 4,
                    sendType = 1,
                    title = content,
                    topMsg = 1,
                    userId = Guid.Parse(workerId)
                };
                DbHelper.CurrentDb.Insert(msg);
            });
            DbHelper.CurrentDb.CompleteTransaction();
            }
            catch
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw;
            }

            //推送通知
            List<string> mobileIdList = new List<string>();
            // Batches keep the IN (@ids) list at 500 values at most. For 1200 workers, times =
            // 1200 / 500 + 1 = 3, giving batches of 500, 500 and 200.
            int skip = 500;
            int times = workerIdList.Count / skip + 1;
            // Errors from here on are logged and swallowed, so the message rows stay committed
            // even if the device lookup or JPush fails.
            try
            {
                for (int i = 0; i < times; i++)
                {
                    mobileIdList.AddRange(DbHelper.CurrentDb.Query<UserWorker>(string.Format("select mobileId from UserWorker where id in (@ids) and mobileId <> ''"), new
                    {
                        ids = workerIdList.Skip(i * skip).Take(skip)
                    }).Select(t => t.mobileId));
                }
                //去重
                mobileIdList = mobileIdList.Distinct().ToList();
                Log.Debug("推送任务", string.Format("内容：{0}。目标设备{1}个", content, mobileIdList.Count), "");
                // Production pushes are the default; only a development configuration turns the
                // flag off for the JPush call.
                bool _product = true;
                long time = 1200;
                if (ConfigService.IsDev)
                {
                    _product = false;
                }
                var extraInfo = new Dictionary<string, object>();
                extraInfo.Add("type", "1");
                extraInfo.Add("soundType", "5");
                extraInfo.Add("rang", "0");
                extraInfo.Add("msg", "搬运帮");
                extraInfo.Add("pushTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                int pusnCount = 0;
                // Reuses the batch count from the worker list. That count is never smaller than
                // needed, because each worker id returns at most one mobileId and the list was
                // de-duplicated.
                for (int i = 0; i < times; i++)
                {

                    var ids = mobileIdList.Skip(i * skip).Take(skip).ToArray();
                    Jpush.PusnMessageToMore(ids, content, "3", extraInfo, time, _product);
                    // Counts device ids handed to JPush, not confirmed deliveries.
                    pusnCount = pusnCount + ids.Length;

                }
                Log.Debug("推送任务", string.Format("内容：{0}。成功推送{1}个，ids：{2}", content, pusnCount, string.Join(",", mobileIdList)), "");
            }
            catch (Exception ex)
            {
                Log.Error(GetType().Name, ex.Message + Environment.NewLine + ex.StackTrace);
            }
          
        }

        /// <summary>
        /// Runs the combination push once by hand.
        /// </summary>
        public void test()
        {
            NotBuyOrNotReCommend();
        }

        /// <summary>
        /// 当前城市中上一天没有提交过订单的师傅（每天一次）
        /// </summary>
        public void PushCurrentDayNotSnapMenber(Order order)
        {
            //上午9点后再开始提醒
            if (DateTime.Now.Hour < 9)
            {
              
                return;
            }
            // The key is per city and environment and expires at the next midnight, so this method
            // runs its selection at most once per city per day, whatever the number of orders.
            var key = string.Format("PushService:PushCurrentDayNotSnapMenber:{0}:{1}", order.areaName, ConfigService.IsDev);
            //如果前面刚刚发送过推单成功，则该方法不必执行了
            var cacheCt = RedisHelper.Get<int>(key);
            if (cacheCt > 0)
            {
                return;
            }

            // The flag is set before any work is done, so a failure later in the method still
            // suppresses retries for that city until midnight.
            RedisHelper.Set(key, 1, DateTime.Today.AddDays(1));
            //该城市下最近一天没在平台提交过推单的师傅有哪些
            List<string> ids = DbHelper.CurrentDb.Query<UserWorker>(@"select uw.id from [UserWorker] uw where uw.city=@city and uw.mobileId <> '' and uw.isVipUser=1 and HeartWorkTime < @time", new
            {
                city = order.areaName,
                time = DateTime.Today
            }).Select(t => t.id.ToString()).ToList();

            //50公里范围内的活跃师傅
            var activeIds=new UserWorkerService().GetGeoWorkerList(order.lng, order.lat, 50000);

            // Adds workers returned by the geo lookup within 50000 of the order's coordinates,
            // even if their city differs. They are checked again by the batch query below.
            if (activeIds != null && activeIds.Count > 0) {
                ids.AddRange(activeIds);
            }
            //去重
            ids = ids.Distinct().ToList();
            int skip = 500;
            // Same batching as in Push: ids.Count / 500 + 1 batches of at most 500 ids each.
            int times = ids.Count / skip + 1;
            List<string> activeList = new List<string>();
            // Keeps only VIP workers with a device id, a HeartWorkTime before today, and no
            // snapOrderTbl row created today under their id.
            for (int i = 0; i < times; i++)
            {
                //选中的工人里，当天没有过推单的是哪些
                activeList.AddRange(DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT uw.id 
FROM UserWorker uw
WHERE uw.id IN (@ids) 
  AND uw.mobileId <> '' 
  AND uw.isVipUser = 1
  AND uw.HeartWorkTime < @time
  AND NOT EXISTS (
    SELECT 1 
    FROM snapOrderTbl st 
    WHERE st.businessId = uw.id 
      AND CAST(st.createTime AS DATE) = CAST(GETDATE() AS DATE)
  )", new
                {
                    ids = ids.Skip(i * skip).Take(skip),
                    time = DateTime.Today
                }).Select(t => t.id.ToString()));
            }

            List<string> targetList = new List<string>();
            //过滤掉已经推送过的，保持用户不被重复推送
            var hashKey = string.Format("PushService:PushCurrentDayNotSnapMenber:hash:{0}", ConfigService.IsDev);
            // The per-environment hash records every worker pushed today. A worker already in it
            // is skipped, even if another city's order selects them again.
            activeList.ForEach(item => {
                if(!RedisHelper.Hash_Exist<int>(hashKey, item))
                {
                    targetList.Add(item);
                    RedisHelper.Hash_Set(hashKey, item, 0);
                }
            });

            // The expiry is reset on every run but always points to the next midnight, so the hash
            // lives for one day.
            RedisHelper.SetExpire(hashKey, DateTime.Today.AddDays(1));
            Push("请多关注平台订单，来单后多参与接单赚钱；", targetList);
        }

        /// <summary>
        /// 完成订单率过低，并且低于该城市订单完成平均百分比
        /// </summary>
        /// <param name="workerId"></param>
        public void CompleteRateLow(Guid workerId)
        {
            // This key is set without an expiry argument, so each worker is checked at most once
            // for as long as the key lives.
            var key = "PushService:CompleteRateLow:" + workerId.ToString();
            if (RedisHelper.Get<int>(key) > 0)
            {
                return;
            }
            RedisHelper.Set(key, 1);

            // A cached value of 0 counts as a miss. A platform average that really is 0 is
            // therefore recomputed on every call.
            var avgCompleteRate=RedisHelper.Get<int>(string.Format("PushService:CompleteRateLow:avgCompleteRate:{0}", ConfigService.IsDev));
            //平均完成率每天计算一次并缓存
            if (avgCompleteRate == 0)
            {
                // Integer percentage of orders with a business id whose status is 30700 or 30800.
                // For example, 7 of 9 orders gives 7 * 100 / 9 = 77. The iif returns 0 when there
                // are no orders.
                avgCompleteRate = DbHelper.CurrentDb.ExecuteScalar<int>(@"
select iif(ct=0,0,completeCt*100/ct) from(
select count(*) as ct,count(iif(status in (30700,30800),1,null)) as completeCt from [order] where BusinessId is not null
)tb");
                RedisHelper.Set(string.Format("PushService:CompleteRateLow:avgCompleteRate:{0}", ConfigService.IsDev), avgCompleteRate, DateTime.Today.AddDays(1));
            }
            //该师傅订单完成的百分比是多少
            int myCompleteRate = DbHelper.CurrentDb.ExecuteScalar<int>(@"
select iif(ct=0,0,completeCt*100/ct) from(
select count(*) as ct,count(iif(status in (30700,30800),1,null)) as completeCt from [order] where BusinessId = @BusinessId
)tb", new
            {
                BusinessId = workerId
            });
            // A worker with no orders gets a rate of 0, so they are pushed whenever the average is
            // above 0.
            if (myCompleteRate < avgCompleteRate)
            {
                Push("您的订单完成率过低，每单均要线上完成，同时要提升客户沟通成功率；", new List<string>() { workerId.ToString() });
            }
        }

        public void NotBuyOrNotReCommend()
        {

            // Each condition list holds VIP workers who lack one item: a WorkClothesOrder with
            // status 1, any UserInsureLog row, any FriendApply row, or a UserPartner row with
            // their tel whose id appears as someone's firstParent or secondParent.
            var condition1= DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT 
    uw.id
FROM UserWorker uw
LEFT JOIN WorkClothesOrder wo ON wo.UserId = uw.id AND wo.status = 1
WHERE uw.isVIPUser=1 and wo.UserId IS NULL").Select(t => t.id.ToString()).ToList();

            var condition2 = DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT 
    uw.id
FROM UserWorker uw
LEFT JOIN UserInsureLog ui ON ui.UserId = uw.id
WHERE uw.isVIPUser=1 and ui.UserId IS NULL").Select(t => t.id.ToString()).ToList();

            var condition3 = DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT 
    uw.id
FROM UserWorker uw
LEFT JOIN FriendApply fa ON fa.WorkerId = uw.id
WHERE uw.isVIPUser=1 and fa.WorkerId IS NULL").Select(t => t.id.ToString()).ToList();

            var condition4 = DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT uw.id
FROM UserWorker uw
WHERE uw.isVIPUser = 1 
  AND NOT EXISTS (
    SELECT 1 
    FROM UserPartner up 
    WHERE uw.tel = up.tel
      AND up.id IN (
        SELECT firstParent FROM UserPartner
        UNION
        SELECT secondParent FROM UserPartner
      )
  )").Select(t => t.id.ToString()).ToList();

            // 推单的加分
            int pushOrderScore = 5;
            // 工服的加分
            int buyClothScore = 5;
            // 工友的加分
            int friendAddScore = 3;
            // 保险的加分
            int buyInsureScore = 5;

            //此处有15种情况：
            List<string> list1 = condition1.Intersect(condition2).Intersect(condition3).Intersect(condition4).Intersect(condition4).ToList();
            // The lists run from four missing items down to one. Together with func below, each
            // worker lands in the first, largest combination they belong to.
            List<string> list2 = condition1.Intersect(condition2).Intersect(condition3).ToList();
            List<string> list3 = condition1.Intersect(condition2).Intersect(condition4).ToList();
            List<string> list4 = condition1.Intersect(condition3).Intersect(condition4).ToList();
            List<string> list5 = condition2.Intersect(condition3).Intersect(condition4).ToList();
            List<string> list6 = condition1.Intersect(condition2).ToList();
            List<string> list7 = condition1.Intersect(condition3).ToList();
            List<string> list8 = condition1.Intersect(condition4).ToList();
            List<string> list9 = condition2.Intersect(condition3).ToList();
            List<string> list10 = condition2.Intersect(condition4).ToList();
            List<string> list11 = condition3.Intersect(condition4).ToList();
            List<string> list12 = condition1.ToList();
            List<string> list13 = condition2.ToList();
            List<string> list14 = condition3.ToList();
            List<string> list15 = condition4.ToList();
            List<string> isPushList = new List<string>();
            // Returns only the ids not yet pushed and records them. For example, a worker missing
            // only clothes and friends first appears in list7 and gets the 5 + 3 = 8 point
            // message; later single-item lists skip them.
            Func<List<string>,List<string>> func= (combo) => {
                List<string> newList = combo.Where(t => isPushList.Contains(t)==false).ToList();
                isPushList.AddRange(newList);
                return newList;
            };
            List<string> tempList = func.Invoke(list1);
            // All four items give 5 + 5 + 3 + 5 = 18 points.
            Push(string.Format("买工服、买保险、加工友、推单可增加中单分{0}分，提升中单率；", buyClothScore + buyInsureScore + friendAddScore + pushOrderScore), tempList);

            List<string> tempList2 = func.Invoke(list2);
            Push(string.Format("买工服、买保险、加工友可增加中单分{0}分，提升中单率；", buyClothScore + buyInsureScore + friendAddScore), tempList2);
           
            List<string> tempList3 = func.Invoke(list3);
            Push(string.Format("买工服、买保险、推单可增加中单分{0}分，提升中单率；", buyClothScore + buyInsureScore + pushOrderScore), tempList3);

            List<string> tempList4 = func.Invoke(list4);
            Push(string.Format("买工服、加工友、推单可增加中单分{0}分，提升中单率；", buyClothScore + friendAddScore + pushOrderScore), tempList4);

            List<string> tempList5 = func.Invoke(list5);
            Push(string.Format("买保险、加工友、推单可增加中单分{0}分，提升中单率；", buyInsureScore + friendAddScore + pushOrderScore), tempList5);



            List<string> tempList6 = func.Invoke(list6);
            Push(string.Format("买工服、买保险可增加中单分{0}分，提升中单率；", buyClothScore + buyInsureScore), tempList6);

            List<string> tempList7 = func.Invoke(list7);
            Push(string.Format("买工服、加工友可增加中单分{0}分，提升中单率；", buyClothScore + friendAddScore), tempList7);

            List<string> tempList8 = func.Invoke(list8);
            Push(string.Format("买工服、推单可增加中单分{0}分，提升中单率；", buyClothScore + pushOrderScore), tempList8);

            List<string> tempList9 = func.Invoke(list9);
            Push(string.Format("买保险、加工友可增加中单分{0}分，提升中单率；", buyInsureScore + friendAddScore), tempList9);

            List<string> tempList10 = func.Invoke(list10);
            Push(string.Format("买保险、推单可增加中单分{0}分，提升中单率；", buyInsureScore + pushOrderScore), tempList10);

            List<string> tempList11 = func.Invoke(list11);
            Push(string.Format("加工友、推单可增加中单分{0}分，提升中单率；", friendAddScore + pushOrderScore), tempList11);


            List<string> tempList12 = func.Invoke(list12);
            Push(string.Format("买工服可增加中单分{0}分，提升中单率；", buyClothScore), tempList12);

            List<string> tempList13 = func.Invoke(list13);
            Push(string.Format("买保险可增加中单分{0}分，提升中单率；", buyInsureScore), tempList13);

            List<string> tempList14 = func.Invoke(list14);
            Push(string.Format("加工友可增加中单分{0}分，提升中单率；", friendAddScore ), tempList14);

            List<string> tempList15 = func.Invoke(list15);
            Push(string.Format("推单可增加中单分{0}分，提升中单率；", pushOrderScore), tempList15);

        }

        /// <summary>
        /// 会员的保护期为2单，又0分5单
        /// </summary>
        public void NewMember(string workerId)
        {
            // Counts the worker's VIP account log rows and snap purchase rows.
            int accountCt = DbHelper.CurrentDb.ExecuteScalar<int>(@"select count(*) from WorkerVIPAccountLog where userId=@userId", new
            {
                userId = workerId
            });
            // The three checks together mean a push happens only when the two counts add up to 0
            // or 1. With 1 account row and 0 purchase rows the worker is pushed; with 1 of each,
            // the sum is 2 and nothing is sent.
            if (accountCt > 1)
            {
                return;
            }

            int buyCt = DbHelper.CurrentDb.ExecuteScalar<int>(@"select count(*) from WorkerVIPSnapBuyLog where userId=@userId", new
            {
                userId = workerId
            });
            if (buyCt > 1)
            {
                return;
            }
            if(accountCt + buyCt > 1)
            {
                return;
            }
            Push("新会员有2单中单保护期，请尽快学习完善各中单加分项（买工服、保险、加工友、多推单等）提升账号权重；", new List<string>() { workerId });

        }

        /// <summary>
        /// 活跃未实名
        /// </summary>
        public void NotCheckOrNotJobListOfCurrentWeek()
        {
            // Holds ids already messaged in this run, so the job-check step does not message them
            // a second time.
            List<string> isPushList = new List<string>();
            //活跃但未实名的，每日
            var ids = DbHelper.CurrentDb.Query<UserWorker>(@"select id from UserWorker where createTime > @StartTime and HeartWorkTime < @HeartWorkTime and baseInfoStatus =0 and mobileId <> ''", new
            {
                StartTime = DateTime.Now.AddDays(-7),
                HeartWorkTime = DateTime.Now.AddHours(-1)
            }).Select(t => t.id.ToString()).ToList();

            // Targets accounts created in the last 7 days, with a HeartWorkTime more than an hour
            // ago, baseInfoStatus 0 and a device id.
            Push("您还未完成，只需1分钟即可快速认证；", ids);
            isPushList.AddRange(ids);
            //活跃未完成职位验证的,每日
            var list2 = DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT 
uw.id
FROM UserWorker uw
LEFT JOIN UserWorkerJobCheck uj ON uj.userid = uw.id
WHERE uw.createTime > @StartTime and uw.HeartWorkTime < @HeartWorkTime and uw.workerType=0 and uj.UserId IS NULL", new
            {
                StartTime = DateTime.Now.AddDays(-7),
                HeartWorkTime = DateTime.Now.AddHours(-1)
            }).Select(t => t.id.ToString()).ToList();

            // The second group has the same time window but no device id filter. It covers
            // workerType 0 accounts with no UserWorkerJobCheck row, minus those already pushed
            // above.
            Push("您还未完成，只需1分钟即可快速认证；", list2.Where(n => !isPushList.Contains(n)).ToList());
        }

        /// <summary>
        /// 一个月以前创建的账号，且7天内活跃的
        /// </summary>
        public void NotCheckOrNotJobListOfCurrentMonth()
        {
            // Keeps the first group's ids so the second push skips them.
            List<string> isPushList = new List<string>();
            //实名信息认证未完成
            var ids = DbHelper.CurrentDb.Query<UserWorker>(@"select id from UserWorker where createTime < @StartTime and HeartWorkTime > @EndTime and baseInfoStatus =0", new
            {
                StartTime = DateTime.Now.AddDays(-7),
                EndTime = DateTime.Now.AddMonths(-1)
            }).Select(t => t.id.ToString()).ToList();

            // Targets accounts created more than 7 days ago whose HeartWorkTime falls within the
            // last month, with baseInfoStatus 0.
            Push("您还未完成，只需1分钟即可快速认证；", ids);
            isPushList.AddRange(ids);
            //职位认证未完成
            var list2 = DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT 
uw.id
FROM UserWorker uw
LEFT JOIN UserWorkerJobCheck uj ON uj.userid = uw.id
WHERE uw.createTime < @StartTime and uw.createTime > @EndTime and uw.workerType=0 and uj.UserId IS NULL", new
            {
                StartTime = DateTime.Now.AddDays(-7),
                EndTime = DateTime.Now.AddMonths(-1)
            }).Select(t => t.id.ToString());

            // The second group is workerType 0 accounts created between one month and 7 days ago
            // with no UserWorkerJobCheck row, minus ids already pushed above.
            Push("您还未完成，只需1分钟即可快速认证；", list2.Where(n => !isPushList.Contains(n)).ToList());
        }

        /// <summary>
        /// 认证过未完成认证信息
        /// </summary>
        public void NotCheckPushOne()
        {
            //职位认证未完成
            var list2 = DbHelper.CurrentDb.Query<UserWorker>(@"
SELECT 
uw.id
FROM UserWorker uw
LEFT JOIN UserWorkerJobCheck uj ON uj.userid = uw.id
WHERE uw.HeartWorkTime < @EndTime and uw.workerType=0 and uj.UserId IS NULL", new
            {
                EndTime = DateTime.Now.AddMonths(-1)
            }).Select(t => t.id.ToString());

            // Same de-duplication as the methods above: the real-name group is pushed first, then
            // the job-check group without those ids.
            List<string> isPushList = new List<string>();
            //实名信息认证未完成
            var ids = DbHelper.CurrentDb.Query<UserWorker>(@"select id from UserWorker where HeartWorkTime < @StartTime and baseInfoStatus =0", new
            {
                StartTime = DateTime.Now.AddMonths(-1)
            }).Select(t => t.id.ToString()).ToList();

            // Targets every account whose HeartWorkTime is more than a month old and whose
            // baseInfoStatus is 0, with no creation-date or device-id filter.
            Push("您还未完成，只需1分钟即可快速认证；", ids);
            isPushList.AddRange(ids);
         
            // The job-check group uses the same one-month cut-off on HeartWorkTime for workerType
            // 0 accounts that have no UserWorkerJobCheck row.
            Push("您还未完成，只需1分钟即可快速认证；", list2.Where(n => !isPushList.Contains(n)).ToList());
        }

        /// <summary>
        /// 消息推送：下大单了但还没有在搬运帮接单的用户通知：25年8月4日开始
        /// </summary>
        public void NotActiveFromBigOrder(string orderNo,int workCode,string orderCity,decimal orderAmount)
        {
            //随机选择100位订单所在城市中，2年内活跃过但最近3天没有活跃的师傅手机号
            string[] tels = DbHelper.CurrentDb.Query<string>(@"
select top 100 * from (
select top 30000 tel from UserWorker where city=@city and HeartWorkTime > @startTime and HeartWorkTime < @endTime
) tb where LEN(tel) = 11 order by NEWID()", new
            {
                city = orderCity,
                startTime = DateTime.Now.AddYears(-2),
                endTime = DateTime.Now.AddDays(-3)
            }).ToArray();
           
            // The chosen numbers go into the debug log together with the order number and amount.
            Log.Debug("大单数据：",$"订单号：{orderNo}，金额：{orderAmount}，手机号：{string.Join(",", tels)}","");

            //发送短信（要计费）
            int orderAmountInt = Convert.ToInt32(orderAmount);
            // Convert.ToInt32 rounds a decimal to the nearest whole number, with ties going to the
            // even one, so 2.5 becomes 2 and 3.5 becomes 4. The work code is turned into a type
            // name before both values go into the ZhuTongSms message.
            var result=new ZhuTongSms().SendBigOrderSms(GlobalService.GetWorkerTypeName(workCode), orderAmountInt, tels);
        }
    }
}
