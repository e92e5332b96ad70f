/*
 * Reads and updates UserWorker rows. It covers lookups by id or phone, city counts, geographic
 * searches, list filtering, level assignment and heartbeat stamping. Geographic searches go
 * through WorkerPoint positions and the dbo.GetDistance SQL function; GetNearWorkerList first
 * collects ids with GetGeoWorkerList and then loads those workers. The paged and unpaged list
 * methods share WorkerWhere, which builds a WHERE tail and fills a value list whose order must
 * match its @n placeholders. HeartWorkTime, stamped by SetWorkerHearttime, is the recency filter
 * or sort key that the near-worker and push-list queries read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 工人(师傅)服务类
    /// </summary>
    public class UserWorkerService : ServiceBase<UserWorker>
    {
        /// <summary>
        /// 根据Id获取实体
        /// </summary>
        /// <param name="id">工人Id</param>
        /// <returns>工人实体</returns>
        public UserWorker GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [UserWorker] WHERE id=@0", id);
        }

        /// <summary>
        /// 根据Id集合获取实体
        /// </summary>
        /// <param name="id">工人Id集合</param>
        /// <returns>工人实体集合</returns>
        public List<UserWorker> GetById(params string[] id)
        {
            // Returning early for an empty array avoids sending an IN list with no values.
            if (id.Length == 0)
            {
                return new List<UserWorker>();
            }
            // @Ids is bound by name from the anonymous object's Ids property, and the array
            // supplies the values of the IN list.
            return Query<UserWorker>("SELECT * FROM [UserWorker] WHERE id in (@Ids)", new { Ids = id }).ToList();
        }

        /// <summary>
        /// 根据手机号获取实体
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public UserWorker GetByTel(string tel)
        {
            return FirstOrDefault("SELECT * FROM [UserWorker] WHERE tel=@0 ", tel);
        }

        /// <summary>
        /// 获取附近的工人(会员)
        /// </summary>
        /// <param name="city"></param>
        /// <param name="carType"></param>
        /// <param name="acceptOrderType"></param>
        /// <param name="gpsLng"></param>
        /// <param name="gpsLat"></param>
        /// <param name="distance">距离，单位公里</param>
        /// <param name="orderBooktime"></param>
        /// <param name="IsCanManaul"></param>
        /// <param name="rang"></param>
        /// <param name="orderNo"></param>
        /// <param name="isOpenGreenChanel"></param>
        /// <param name="isVIP">只取会员工人</param>
        /// <returns></returns>
        public List<UserWorker> GetNearVip(string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance, DateTime orderBooktime, int IsCanManaul, int rang = 0, string orderNo = null, bool isOpenGreenChanel = false, bool isVIP = false)
        {
            // This returns at most 5 workers that are unblocked, have baseinfostatus 1, have a
            // heartbeat within the last 20 days (GETDATE()-20 subtracts days), and have a
            // WorkerPoint inside the radius. The isVIP flag only appends one more condition. The
            // distance is compared to GetDistance unchanged, while GetGeoWorkerList divides its
            // metre radius by 1000 first, so the two methods take their radius in different units.
            var sql = @"select top 5 * from [UserWorker] where isblock=0 and baseinfostatus=1 and heartworktime>GETDATE()-20"
                + (isVIP ? " and isVIPUser=1" : "")
                + " and [id] in (select [userId] from [WorkerPoint] where dbo.GetDistance(@0,@1,lng,lat)<@2) order by heartworktime desc";
            // The values bind in position: @0 longitude, @1 latitude, @2 distance, matching the
            // GetDistance(@0,@1,lng,lat) argument order.
            return Query<UserWorker>(sql, gpsLng, gpsLat, distance).ToList();
        }

        /// <summary>
        /// 获取附近的工人(按心跳时间倒序，最多100人)
        /// </summary>
        /// <param name="distance">距离，单位米</param>
        public List<UserWorker> GetNearWorkerList(string city, int carType, int acceptOrderType, decimal gpsLng, decimal gpsLat, decimal distance, DateTime orderBooktime, int IsCanManaul, int rang = 0, string orderNo = null, bool isOpenGreenChanel = false)
        {
            // Takes two steps: it gathers ids of positions updated in the last day within the
            // radius, then loads up to 100 of those workers, newest heartbeat first.
            var ids = GetGeoWorkerList(gpsLng, gpsLat, distance);
            // With no ids in range, the second query is skipped and an empty list is returned.
            if (ids.Count > 0)
            {
                return Query<UserWorker>("select top 100 * from UserWorker where id in (@ids) order by HeartWorkTime desc", new { ids }).ToList();
            }
            return new List<UserWorker>();
        }

        /// <summary>
        /// 根据城市获得认证工人数，baseinfostatus=1
        /// </summary>
        /// <param name="cityname"></param>
        /// <returns></returns>
        public int GetCityWorkerCount2(string cityname)
        {
            // The LIKE match is a substring match, so the name also counts any longer city value
            // that contains it; only baseinfostatus=1 rows are counted.
            string sql = " select count(1) from [UserWorker] where city like '%'+@0+'%' and baseinfostatus=1 ";
            return ExecuteScalar<int>(sql, cityname);
        }

        /// <summary>
        /// 根据城市获得VIP工人数
        /// </summary>
        /// <param name="cityname"></param>
        /// <returns></returns>
        public int GetCityWorkerCount3(string cityname)
        {
            // Same substring city match as GetCityWorkerCount2, but this counts VIP workers
            // whatever their baseinfostatus.
            string sql = " select count(1) from [UserWorker] where city like '%'+@0+'%' and isvipuser=1 ";
            return ExecuteScalar<int>(sql, cityname);
        }

        /// <summary>
        /// 获取范围内最近一天有定位的工人Id
        /// </summary>
        /// <param name="lng">经度</param>
        /// <param name="lat">纬度</param>
        /// <param name="radius">半径，单位米</param>
        /// <returns></returns>
        public List<string> GetGeoWorkerList(decimal lng, decimal lat, decimal radius)
        {
            // radius is taken in metres and divided by 1000 before the comparison, so 5000 becomes
            // 5. Only positions updated within the last 24 hours count, measured from this
            // application's clock. Only userId is selected, so it is the only WorkerPoint value
            // read.
            return Query<WorkerPoint>("select userId from [WorkerPoint] where updateTime > @0 and dbo.GetDistance(@1,@2,lng,lat)<@3",
                DateTime.Now.AddDays(-1), lng, lat, radius / 1000).Select(t => t.userId.ToString()).ToList();
        }

        /// <summary>
        /// 根据城市获得工人列表(推送用，城市以逗号分隔，工人不区分车型)
        /// </summary>
        /// <param name="city">城市名，逗号分隔</param>
        /// <param name="carCode">车型</param>
        /// <returns></returns>
        public List<UserWorker> GetUserListByCity(string city, string carCode)
        {
            List<UserWorker> userList = new List<UserWorker>();
            // A null or empty city string yields an empty list.
            if (!string.IsNullOrEmpty(city))
            {
                foreach (var name in city.Split(','))
                {
                    // An entry containing 全国 returns at once. The result is every worker with a
                    // heartbeat in the last 3 days, and workers gathered for earlier entries are
                    // dropped.
                    if (name.Contains("全国"))//城市是全国
                    {
                        // Only mobileId is selected, so the other properties of these workers keep
                        // their defaults.
                        return Query<UserWorker>("SELECT M.mobileId FROM [UserWorker] AS M where M.HeartWorkTime>GETDATE()-3 ").ToList();
                    }
                    // Empty segments, such as from "a,,b" or a trailing comma, are skipped.
                    if (!string.IsNullOrEmpty(name))
                    {
                        // Results of each name are appended without removing repeats, so a worker
                        // matched by several names or several WorkerPoint rows appears more than
                        // once.
                        userList.AddRange(Query<UserWorker>("SELECT M.mobileId,U.city FROM [WorkerPoint] AS U RIGHT JOIN [UserWorker] AS M ON U.userId =M.id WHERE U.city LIKE '%'+@0+'%' and M.HeartWorkTime>GETDATE()-3 ", name));
                    }
                }
            }
            return userList;
        }

        /// <summary>
        /// 设置工人等级
        /// </summary>
        /// <param name="worker">工人</param>
        public void SetWorkerLeavelInfo(UserWorker worker)
        {
            try
            {
                //根据城市获取对应的等级
                var leavelId = new WorkerLeavelService().GetCurrentWorkerLeavelInfo(worker)?.id;
                //当验证状态不等于认证通过 并且返回的等级为空时，直接返回
                if (!worker.baseInfoStatus.Equals((int)VerifyType.Verify) && leavelId == null)
                {
                    return;
                }
                if (leavelId != null)
                {
                    // The correlation links the worker id to the level id found for it, with an
                    // empty remorks value.
                    WorkerLeavelCorrelation entity = new WorkerLeavelCorrelation();
                    entity.userLeavelId = leavelId.Value;
                    entity.useId = worker.id;
                    entity.remorks = string.Empty;
                    new WorkerLeavelCorrelationService().AddWorkerLeavelCorrelation(entity);
                }
                else
                {
                    new WorkerLeavelCorrelationService().DeleteHistoryData(worker.id.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 更新心跳时间
        /// </summary>
        /// <param name="userId"></param>
        public void SetWorkerHearttime(string userId)
        {
            // GETDATE() stamps the database server's time. The 20-day, 3-day and ordering checks
            // in the queries above compare against this value.
            DbHelper.CurrentDb.Execute("update [UserWorker] set HeartWorkTime=getdate() where id=@0", userId);
        }

        /// <summary>
        /// 分页工人列表(工人列表页的搜索条件)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserWorker> GetWorkerList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // list receives the positional values in the same order WorkerWhere writes @0, @1, ….
            // strSql is only a WHERE tail plus orderby, so the select list and table come from the
            // paging call.
            var list = new List<object>();
            var strSql = WorkerWhere(conditions, list) + orderby;
            return DbHelper.CurrentDb.Page<UserWorker>(pageIndex, pageSize, strSql, list.ToArray());
        }

        /// <summary>
        /// 工人列表不分页
        /// </summary>
        /// <returns></returns>
        public List<UserWorker> GetAllWorkerList(Dictionary<string, string> conditions, string orderby)
        {
            var list = new List<object>();
            var strSql = WorkerWhere(conditions, list) + orderby;
            return Query<UserWorker>(strSql, list.ToArray()).ToList();
        }

        /// <summary>
        /// 工人搜索条件
        /// </summary>
        private string WorkerWhere(Dictionary<string, string> conditions, List<object> list)
        {
            // "1=1" lets every condition below start with AND.
            var strSql = " WHERE 1=1 ";
            // num is the next placeholder index and must equal list.Count after each condition;
            // every case either adds exactly the values it references or adds none.
            var num = 0;
            foreach (var condition in conditions)
            {
                string column = null;
                switch (condition.Key.ToLower())
                {
                    case "name":
                        // One @num appears twice, so a single value is searched in both name and
                        // tel.
                        strSql += $" AND (name like '%'+@{num}+'%' or tel like '%'+@{num}+'%')";
                        break;
                    case "province":
                    case "city":
                    case "village":
                        // "-1" means nothing chosen. continue skips num++ and list.Add, keeping
                        // later placeholders aligned. Province, city and village all filter the
                        // same areaName column.
                        if (condition.Value == "-1") continue;
                        strSql += $" AND areaName like '%'+@{num}+'%'";
                        break;
                    case "star":
                        strSql += $" AND createTime>=@{num}";
                        break;
                    case "end":
                        strSql += $" AND createTime<=@{num}";
                        break;
                    // These mapped keys only set column; the shared block after the switch appends
                    // the equality test.
                    case "islock":
                        column = "isBlock";
                        break;
                    case "skillstatus":
                        column = "trainStatusWorker";
                        break;
                    case "cartype":
                        column = "workerType";
                        break;
                    case "userleavelid":
                        strSql += $" AND id IN (SELECT useId FROM UserLeavelCorrelation WHERE userLeavelId=@{num})";
                        break;
                    case "worktype":
                        strSql += $" AND id IN (SELECT userId FROM UserWorkerJobCheck WHERE workerTypeId=@{num})";
                        break;
                    case "recentday":
                        //最近几天的订单数少于指定数量，值为"天数|数量"
                        var days = condition.Value.Split('|');
                        strSql += $" AND (select count(1) from [order] where businessid=[UserWorker].id and DATEDIFF(DAY,createtime,getdate())<@{num} )<@{num + 1}";
                        list.Add(days[0]);
                        list.Add(days[1]);
                        num += 2;
                        continue;
                    // Takes no value, so continue bypasses num++ and list.Add; exactly one
                    // WorkerVIPSettingCorrelation row per user is what counts as a first purchase.
                    case "cbvip":
                        //首次购买会员的工人
                        strSql += " AND id IN (SELECT userid FROM WorkerVIPSettingCorrelation group by userid HAVING COUNT(*)=1) ";
                        continue;
                    default:
                        // Unknown keys with an empty value are ignored; otherwise the key itself
                        // is used as the column name.
                        if (string.IsNullOrEmpty(condition.Value)) continue;
                        column = condition.Key;
                        break;
                }
                // Cases that already wrote their own clause leave column null, so only the mapped
                // and default keys add an equality here.
                if (column != null)
                {
                    strSql += $" AND {column}=@{num} ";
                }
                // Trace: {name:"li", islock:"0"} gives "(name like …@0… or tel like …@0…) AND
                // isBlock=@1", with list ["li","0"]. Values are trimmed before binding.
                num++;
                list.Add(condition.Value.Trim());
            }
            return strSql;
        }

        /// <summary>
        /// 已买保险的会员工人数
        /// </summary>
        public int GetSafeWorkerCount()
        {
            // This count and the two below only consider rows with isVIPUser=1.
            return ExecuteScalar<int>("select count(1) from [UserWorker] where isVIPUser=1 and isSafe=1");
        }

        /// <summary>
        /// 已领工服的会员工人数
        /// </summary>
        public int GetClothesWorkerCount()
        {
            return ExecuteScalar<int>("select count(1) from [UserWorker] where isVIPUser=1 and clothesStatus=1");
        }

        /// <summary>
        /// 会员工人总数
        /// </summary>
        public int GetTotalWorkerVipCount()
        {
            return ExecuteScalar<int>("select count(1) from [UserWorker] where isVIPUser=1");
        }

        /// <summary>
        /// 保证金交易号
        /// </summary>
        public string GetDepositNo()
        {
            // The result is "BZJ", a 17-digit timestamp down to milliseconds, and a 4-digit number
            // from 1000 to 9999 (the upper bound 10000 is exclusive), 24 characters in all.
            return "BZJ" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(1000, 10000);
        }
    }
}
