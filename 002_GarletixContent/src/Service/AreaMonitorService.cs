/*
 * Runs the area-monitor program end to end: admin configuration and reports, the application and
 * deposit payment, assignment of new orders to the nearest approved monitor, team invitations,
 * dispatch of orders to team members, and the split and withdrawal of order earnings. The admin
 * lists build a WHERE clause from whichever optional filters are non-blank and page with
 * OFFSET/FETCH. They then run grouped queries for the monitors on that page and join the results
 * in memory by UserId. An applicant moves from status 0 (Apply) to status 1 (CompletePay, after
 * the deposit callback) to status 2 (ChangeUserStatus), and IsPassAreaMonitorUser, which guards
 * most API calls, counts only status 2 when it falls back to the database. Orders reach a monitor
 * through SetIsAreaUser, are locked by AreaUserSnapOrder, handed to members by SetOrderServiceUser
 * and, once paid and accepted, split by DistributeOrderAmount, whose credits build the Balance
 * that MoveToBanlance moves into the worker wallet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Garletix.Common;
using Garletix.Common.Aliyun.OSS;
using Garletix.Common.AliPay.app;
using static Garletix.Common.DTEnum;
using Garletix.Common.Cyvaria;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Content.Model.AreaMonitor;
using Garletix.Content.Model.Ext;
using Garletix.Content.ResponseModel;
using Garletix.Content.Service.Ext.AreaMonitor;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Every query goes through the Database accessor, and the results of separate batch queries
    /// are combined in memory by the string UserId. Where that id is compared with a Guid column of
    /// UserWorker, it is parsed with Guid.Parse first.
    /// </summary>
    public class AreaMonitorService : ServiceBase<AreaMonitor_Config>
    {
        /// <summary>
        /// Minutes added to an order's createTime to give the LastHandleTime shown by OrderList and
        /// OrderInfo. For orders locked by AreaUserSnapOrder, those methods use 8 minutes after the
        /// AreaMonitor_Orders CreateTime instead.
        /// </summary>
        const int waitReceiveOrderMinute = 1;

        #region 后台

        public List<AreaMonitor_Config> ConfigList()
        {
            // Returns every configuration row, enabled or not, newest Id first and unpaged.
            // GetConfig is the reader that applies IsEnable.
            return Database.Fetch<AreaMonitor_Config>("select * from AreaMonitor_Config order by Id desc");
        }

        public bool AddConfig(AreaMonitor_Config model)
        {
            // Insert returns the new key, which is converted to int, and a positive key counts as
            // success.
            var id = Database.Insert("AreaMonitor_Config", "Id", model);

            return Convert.ToInt32(id) > 0;
        }

        public bool EditConfig(AreaMonitor_Config model)
        {
            // Loads the stored row and copies only City, Deposit, OperationQrUrl, OperationMobile,
            // DefaultRange and IsEnable onto it. Every other column, such as Pool, which GetConfig
            // returns, keeps its stored value.
            var entity = Database.FirstOrDefault<AreaMonitor_Config>("select * from AreaMonitor_Config where Id=@Id", new { Id = model.Id });
            entity.City = model.City;
            entity.Deposit = model.Deposit;
            entity.OperationQrUrl = model.OperationQrUrl;
            entity.OperationMobile = model.OperationMobile;
            entity.DefaultRange = model.DefaultRange;
            entity.IsEnable = model.IsEnable;
            // Success means the update reported at least one affected row.
            var result = Convert.ToInt32(Database.Update("AreaMonitor_Config", "Id", entity));

            return result > 0;
        }

        public AreaMonitor_Config Info(int id)
        {
            return Database.FirstOrDefault<AreaMonitor_Config>("select * from AreaMonitor_Config where Id=@Id", new { Id = id });
        }

        /// <summary>
        /// Admin applicant list. Each non-blank filter adds one clause, and the clauses are joined
        /// with AND. With no filters every row is paged. The same WHERE text feeds both the count
        /// and the page query, so dataCount is the filtered total, not the page size.
        /// </summary>
        public List<AreaMonitor_User> AreaMonitorUserList(string city, string sereaKwd, string status, string createDate, string payStatus, int page, int limit, out int dataCount)
        {
            var whereList = new List<string>();
            if (!string.IsNullOrWhiteSpace(city))
            {
                whereList.Add("[City]=@City");
            }
            if (!string.IsNullOrWhiteSpace(sereaKwd))
            {
                // The keyword must equal a worker's phone or name exactly, and every matching
                // worker id goes into an IN list. When nothing matches, the list becomes ('') and
                // the clause matches no row that holds an ordinary UserId.
                var workIds = Database.Query<Guid>("select id from UserWorker where tel=@kwd or name=@kwd",new { kwd=sereaKwd}).ToList();
                whereList.Add($"[UserId] in ('{string.Join("','",workIds)}')");

            }
            if (!string.IsNullOrWhiteSpace(status))
            {
                whereList.Add("[Status]=@Status");
            }
            if (!string.IsNullOrWhiteSpace(createDate))
            {
                whereList.Add("[CreateDate]=@CreateDate");
            }
            if (!string.IsNullOrWhiteSpace(payStatus))
            {
                // payStatus must be the text of a boolean. "true" adds IsPayCost=1 and "false"
                // adds IsPayCost=0, in either letter case. Any other text makes bool.Parse throw
                // FormatException.
                whereList.Add($"[IsPayCost]={(bool.Parse(payStatus) ? 1 : 0)}");
            }
            var where = "";
            // With an empty clause list, both queries run over the whole table.
            if(whereList.Count > 0)
            {
                where = " where " + string.Join(" and ", whereList);
            }

            // The parameter object always carries Status, City and CreateDate, whether or not the
            // matching clause was added. A parameter that the SQL does not name goes unused.
            dataCount = Database.ExecuteScalar<int>("select count(*) from [AreaMonitor_User] " + where, new { Status = status, City = city, CreateDate = createDate });

            // Pages are 1-based: page 3 with limit 20 skips 40 rows and fetches the next 20.
            // OFFSET/FETCH needs the ORDER BY, which also puts the newest applications first.
            var dataList = Database.Fetch<AreaMonitor_User>("select * from [AreaMonitor_User] " + where + " order by CreateTime desc Offset @Start Rows Fetch First @Limit Rows Only",
                new { Status = status, City = city, CreateDate = createDate, Start = (page-1)*limit, Limit = limit});

           return dataList;
        }

        /// <summary>
        /// Approved-monitor overview for the admin. It pages status-2 monitors with the same city
        /// and keyword filters as AreaMonitorUserList. It then runs six grouped queries keyed by
        /// the page's UserIds and merges them into one AreaMonitorAreaItem per monitor.
        /// </summary>
        public List<AreaMonitorAreaItem> AreaMonitorAreaList(string city, string sereaKwd, int page, int limit, out int dataCount)
        {
            var whereList = new List<string>();
            if (!string.IsNullOrWhiteSpace(city))
            {
                whereList.Add("[City]=@City");
            }
            if (!string.IsNullOrWhiteSpace(sereaKwd))
            {
                var workIds = Database.Query<Guid>("select id from UserWorker where tel=@kwd or name=@kwd", new { kwd = sereaKwd }).ToList();
                whereList.Add($"[UserId] in ('{string.Join("','", workIds)}')");

            }
            // This clause is added unconditionally, so the WHERE clause is never empty here. Only
            // monitors at status 2, the status ChangeUserStatus stamps with a PassTime, are
            // listed.
            whereList.Add("[Status]=2");

            var where = "";
            if (whereList.Count > 0)
            {
                where = " where " + string.Join(" and ", whereList);
            }

            // Only City is passed, because neither query names another parameter.
            dataCount = Database.ExecuteScalar<int>("select count(*) from [AreaMonitor_User] " + where,new { City = city });

            var dataList = Database.Fetch<AreaMonitor_User>("select * from [AreaMonitor_User] " + where + " order by CreateTime desc Offset @Start Rows Fetch First @Limit Rows Only",
               new { City = city, Start = (page - 1) * limit, Limit = limit });

            // An empty page returns before the grouped queries, which would otherwise run with an
            // empty id list.
            if(dataList.Count <= 0)
            {
                return new List<AreaMonitorAreaItem>();
            }
            // Counts every order ever recorded for each monitor in AreaMonitor_Orders, whatever
            // its status. Because of the GROUP BY, each of these grouped lists holds at most one
            // row per monitor.
            var orderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count] from [AreaMonitor_Orders] where AreauserId in (@AreauserIds) group by AreauserId",
                new { AreauserIds = dataList.Select(t=>t.UserId).ToArray() });

            // Status 2 in AreaMonitor_Orders is what SetOrderServiceUser writes after handing an
            // order to team members, so this query counts dispatched orders.
            var distributeOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count] from [AreaMonitor_Orders] where AreauserId in (@AreauserIds) and Status=2 group by AreauserId", 
                new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });

            // Completion is read from the order table itself. Any order assigned to the monitor
            // with status 30700 or higher counts, whether or not it has a row in
            // AreaMonitor_Orders.
            var completeOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count] from [order] where status >=30700 and AreauserId in (@AreauserIds) group by AreauserId",
                new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });

            // Team size counts only accepted memberships (status 2, set by PassInvite), so pending
            // and refused invitations are left out.
            var memberCountList = Database.Fetch<UserOrderCountItem>("select MonitorUserId as UserId,count(*) as [Count] from [AreaMonitor_User_Member] where MonitorUserId in (@AreauserIds) and [Status]=2 group by MonitorUserId",
               new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });

            // Wallet totals come from the monitor's own worker row, and only the three needed
            // columns are selected.
            var workerList = Database.Fetch<UserWorker>("select id,totalAmount,totalBalance from UserWorker where id in (@ids)", new { ids = dataList.Select(t=>t.UserId).ToArray()});

            // The dividend is the completed order total multiplied by profitOrderRate, which is
            // written into the SQL text. With the rate 0.015, completed orders totalling 2000 give
            // 30. DistributeOrderAmount credits the same rate per order as a Type 2 account log.
            var dividendAmountList = Database.Fetch<UserOrderAmountItem>($"select AreaUserId as UserId,sum(totalAmount) *{ profitOrderRate } as Amount from [order] where status >=30700 and AreaUserId in (@AreaUserIds) group by AreaUserId",
       new { AreaUserIds = dataList.Select(t => t.UserId).ToArray() });

            // FirstOrDefault on the projected counts gives 0 for a monitor missing from a grouped
            // list. A monitor without orders, members or completions therefore shows zeros rather
            // than failing.
            var result = dataList.Select(t => new AreaMonitorAreaItem
            {
                DistributionRange = t.DistributionRange,
                AreaName = t.City + "_" + t.Area,
                UserId = t.UserId,
                UserMobile = t.Mobile,
                UserName = t.Name,
                AreaOrderCount = orderCountList.Where(o => o.UserId == t.UserId).Select(o => o.Count).FirstOrDefault(),
                DistributeOrderCount = distributeOrderCountList.Where(o => o.UserId == t.UserId).Select(o => o.Count).FirstOrDefault(),
                AreaOrderCompleteCount = completeOrderCountList.Where(o => o.UserId == t.UserId).Select(o => o.Count).FirstOrDefault(),
                MemberCount = memberCountList.Where(o => o.UserId == t.UserId).Select(o => o.Count).FirstOrDefault(),
                TotalAmount = workerList.Where(w=> w.id == Guid.Parse(t.UserId)).Select(w=> w.totalAmount).FirstOrDefault(),
                TotalBalance = workerList.Where(w => w.id == Guid.Parse(t.UserId)).Select(w => w.totalBalance).FirstOrDefault(),
                DividendAmount = dividendAmountList.Where(w=>w.UserId == t.UserId ).Select(w=>w.Amount).FirstOrDefault(),
                DisableWithdraw = t.DisableWithdraw
            }).ToList();

            result.ForEach(delegate (AreaMonitorAreaItem item) {
                if(item.AreaOrderCompleteCount > 0 && item.DistributeOrderCount > 0)
                {
                    // Both counts are int, so the division truncates before formatting. For
                    // example, 2 completed out of 3 dispatched gives 200 / 3 = 66, which is shown
                    // as "66.00%".
                    item.AreaOrderCompleteRate = (item.AreaOrderCompleteCount * 100 / item.DistributeOrderCount).ToString("0.00") + "%";
                }
                else
                {
                    // When either count is zero, including a monitor with completions but no
                    // dispatches, the rate is shown as "0%" without decimals, and the division is
                    // never reached.
                    item.AreaOrderCompleteRate = "0%";
                }
            });


            return result;
        }

        /// <summary>
        /// Per-monitor statistics report for the admin. Monitor selection and paging match
        /// AreaMonitorAreaList. The aggregates are then computed either over all time or, when both
        /// dates are given, over a date range, and turned into counts, amounts and percentage
        /// rates.
        /// </summary>
        public List<AreaMonitorStaticItem> StaticList(string city, string sereaKwd,  int page, int limit, string startDate, string endDate, out int dataCount)
        {
            var whereList = new List<string>();
            if (!string.IsNullOrWhiteSpace(city))
            {
                whereList.Add("[City]=@City");
            }
            if (!string.IsNullOrWhiteSpace(sereaKwd))
            {
                var workIds = Database.Query<Guid>("select id from UserWorker where tel=@kwd or name=@kwd", new { kwd = sereaKwd }).ToList();
                whereList.Add($"[UserId] in ('{string.Join("','", workIds)}')");

            }
            whereList.Add("[Status]=2");

            var where = "";
            if (whereList.Count > 0)
            {
                where = " where " + string.Join(" and ", whereList);
            }

            dataCount = Database.ExecuteScalar<int>("select count(*) from [AreaMonitor_User] " + where, new { City = city });

            var dataList = Database.Fetch<AreaMonitor_User>("select * from [AreaMonitor_User] " + where + " order by CreateTime desc Offset @Start Rows Fetch First @Limit Rows Only",
               new { City = city, Start = (page - 1) * limit, Limit = limit });

            if (dataList.Count <= 0)
            {
                return new List<AreaMonitorStaticItem>();
            }

            List<UserOrderCountItem> qrOrderList;
            List<UserOrderCountItem> usedOrderList;
            List<UserOrderCountItem> areaOrderCountList;
            List<UserOrderCountItem> distributeOrderCountList;
            List<UserOrderCountItem> completeOrderCountList;
            List<UserOrderCountItem> memberCountList;

            // If either date is missing, no range is applied at all, and a single given date is
            // ignored.
            if(string.IsNullOrWhiteSpace(startDate) || string.IsNullOrWhiteSpace(endDate))
            {
                // QR orders are those logged in QrOrderLog under the monitor and joined to their
                // order row. A completed QR order must have status exactly 30700, whereas
                // completeOrderCountList below counts 30700 or higher.
                qrOrderList = Database.Fetch<UserOrderCountItem>("SELECT qol.UserId,COUNT(*) as [Count],sum(totalAmount) as [Amount],SUM(CASE WHEN o.status = 30700 THEN 1 ELSE 0 END) as [CompletedCount],SUM(CASE WHEN o.status = 30700 THEN o.totalAmount ELSE 0 END) as [CompletedAmount] FROM [QrOrderLog] qol INNER JOIN [order] o ON o.orderNo = qol.OrderNo WHERE qol.UserId IN (@AreauserIds) GROUP BY qol.UserId",
                     new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                // Reused orders are those with IsUsedWorkerOrder=1 whose SpecialBusinessId is the
                // monitor. The id is cast to text so that it can be matched against the string
                // UserId further down.
                usedOrderList = Database.Fetch<UserOrderCountItem>("select CAST(SpecialBusinessId AS VARCHAR(50)) as UserId,count(*) as [Count],sum(totalAmount) as [Amount] from [order] where SpecialBusinessId in (@AreauserIds) and IsUsedWorkerOrder=1 group by SpecialBusinessId",
                     new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                // The count comes from AreaMonitor_Orders. The amount is a correlated subquery
                // that sums the order totals of the same monitor's rows, and ISNULL turns an empty
                // sum into 0.
                areaOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count],(SELECT ISNULL(SUM(o.totalAmount), 0) FROM [order] o WHERE o.orderNo IN (SELECT OrderNo FROM [AreaMonitor_Orders] WHERE AreauserId = ao.AreauserId)) AS Amount from [AreaMonitor_Orders] ao where AreauserId in (@AreauserIds) group by AreauserId",
                      new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                // Same shape as the previous query, limited to dispatched rows (status 2) in both
                // the outer count and the amount subquery.
                distributeOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count],(SELECT ISNULL(SUM(o.totalAmount), 0) FROM [order] o WHERE o.orderNo IN (SELECT OrderNo FROM [AreaMonitor_Orders] WHERE AreauserId = ao.AreauserId and Status=2)) AS Amount from [AreaMonitor_Orders] ao where AreauserId in (@AreauserIds) and Status=2 group by AreauserId",
                    new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                completeOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count],sum(totalAmount) as [Amount] from [order] where status >=30700 and AreauserId in (@AreauserIds) group by AreauserId",
                     new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                memberCountList = Database.Fetch<UserOrderCountItem>("select MonitorUserId as UserId,count(*) as [Count] from [AreaMonitor_User_Member] where MonitorUserId in (@AreauserIds) and [Status]=2 group by MonitorUserId",
                     new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });
            }
            else
            {
                // The end date is moved to midnight at the start of the following day. BETWEEN
                // then covers the whole end day, plus any row stamped at exactly that midnight.
                // DateTime.Parse throws if the text is not a date.
                var endTime = DateTime.Parse(endDate);
                endTime = endTime.AddDays(1);
                endDate = endTime.ToString("yyyy-MM-dd");
                // In this branch each source is filtered by its own timestamp. QR orders use the
                // QrOrderLog time, reused and completed orders use the order's CreateTime, and
                // assigned and dispatched orders use the AreaMonitor_Orders CreateTime, including
                // inside the amount subqueries.
                qrOrderList = Database.Fetch<UserOrderCountItem>("SELECT qol.UserId,COUNT(*) as [Count],SUM(o.totalAmount) as [Amount],SUM(CASE WHEN o.status = 30700 THEN 1 ELSE 0 END) as [CompletedCount],SUM(CASE WHEN o.status = 30700 THEN o.totalAmount ELSE 0 END) as [CompletedAmount] FROM [QrOrderLog] qol INNER JOIN [order] o ON o.orderNo = qol.OrderNo WHERE qol.CreateTime BETWEEN @StartTime AND @EndTime AND qol.UserId IN (@AreauserIds) GROUP BY qol.UserId",
                     new { StartTime = startDate, EndTime = endDate, AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                usedOrderList = Database.Fetch<UserOrderCountItem>("select CAST(SpecialBusinessId AS VARCHAR(50)) as UserId,count(*) as [Count],sum(totalAmount) as [Amount] from [order] where CreateTime between @StartTime and @EndTime and SpecialBusinessId in (@AreauserIds) and IsUsedWorkerOrder=1 group by SpecialBusinessId",
                     new { StartTime = startDate, EndTime = endDate, AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                areaOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count],(SELECT ISNULL(SUM(o.totalAmount), 0) FROM [order] o WHERE o.orderNo IN (SELECT OrderNo FROM [AreaMonitor_Orders] WHERE CreateTime between @StartTime and @EndTime and AreauserId = ao.AreauserId)) AS Amount from [AreaMonitor_Orders] ao where CreateTime between @StartTime and @EndTime and AreauserId in (@AreauserIds) group by AreauserId",
                      new { StartTime = startDate, EndTime = endDate, AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                distributeOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count],(SELECT ISNULL(SUM(o.totalAmount), 0) FROM [order] o WHERE o.orderNo IN (SELECT OrderNo FROM [AreaMonitor_Orders] WHERE CreateTime between @StartTime and @EndTime and AreauserId = ao.AreauserId and Status=2)) AS Amount from [AreaMonitor_Orders] ao where CreateTime between @StartTime and @EndTime and AreauserId in (@AreauserIds) and Status=2 group by AreauserId",
                    new { StartTime = startDate, EndTime = endDate, AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                completeOrderCountList = Database.Fetch<UserOrderCountItem>("select AreauserId as UserId,count(*) as [Count],sum(totalAmount) as [Amount] from [order] where CreateTime between @StartTime and @EndTime and status >=30700 and AreauserId in (@AreauserIds) group by AreauserId",
                    new { StartTime = startDate, EndTime = endDate, AreauserIds = dataList.Select(t => t.UserId).ToArray() });
                // Team size is not date-filtered in either branch.
                memberCountList = Database.Fetch<UserOrderCountItem>("select MonitorUserId as UserId,count(*) as [Count] from [AreaMonitor_User_Member] where MonitorUserId in (@AreauserIds) and [Status]=2 group by MonitorUserId",
                     new { AreauserIds = dataList.Select(t => t.UserId).ToArray() });
            }

            var result = new List<AreaMonitorStaticItem>();

            dataList.ForEach(delegate (AreaMonitor_User item) {

                var areaOrderCountEntity = areaOrderCountList.Where(t => t.UserId == item.UserId).FirstOrDefault();
                var qrOrderEntity = qrOrderList.Where(t => t.UserId == item.UserId).FirstOrDefault();
                // Lowercasing both sides lets the text produced by the CAST of SpecialBusinessId
                // match the stored UserId even when their letter case differs.
                var usedOrderEntity = usedOrderList.Where(t => t.UserId.ToLower() == item.UserId.ToLower()).FirstOrDefault();
                var distributeOrderCountEntity = distributeOrderCountList.Where(t => t.UserId == item.UserId).FirstOrDefault();
                var completeOrderCountEntity = completeOrderCountList.Where(t => t.UserId == item.UserId).FirstOrDefault();

                // item.PassTime.Value relies on every listed monitor having status 2, which
                // ChangeUserStatus stamps with a PassTime. The dispatch rate is dispatched rows
                // over assigned rows, so 3 of 8 gives 37.50. A dispatch row always has a matching
                // assigned row, because both lists use the same filters. The completion rate is
                // completed orders over dispatched orders, so 4 of 5 gives 80.00, and it is 0 when
                // either list has no row for the monitor.
                var model = new AreaMonitorStaticItem
                {
                    PassTime = item.PassTime.Value.ToString("yyyy-MM-dd"),
                    UserId = item.UserId,
                    UserMobile = item.Mobile,
                    UserName = item.Name,
                    AreaName = item.City + "_" + item.Area,
                    //分配订单数
                    OrderCount = areaOrderCountEntity?.Count ?? 0,
                    OrderAmount = areaOrderCountEntity?.Amount ?? 0,
                    //扫码下单数
                    QrOrderCount = qrOrderEntity?.Count ?? 0,
                    QrOrderAmount = qrOrderEntity?.Amount ?? 0,
                    //qr完成订单
                    QrCompleteOrderCount = qrOrderEntity?.CompletedCount ?? 0,
                    QrCompleteOrderAmount = qrOrderEntity?.CompletedAmount ?? 0,
                    //复用数
                    UsedOrderCount = usedOrderEntity?.Count ?? 0,
                    UsedOrderAmount = usedOrderEntity?.Amount ?? 0,
                    //派单率
                    DistributeOrderRate = distributeOrderCountEntity == null ? 0 : Math.Round((decimal)distributeOrderCountEntity.Count * 100 / (decimal)areaOrderCountEntity.Count,2),
                    //派单金额
                    DistributeOrderAmount = distributeOrderCountEntity?.Amount ?? 0,
                    //派单办结率
                    DistributeOrderCompleteRate = completeOrderCountEntity == null || distributeOrderCountEntity == null ? 0 : Math.Round((decimal)completeOrderCountEntity.Count * 100 / (decimal)distributeOrderCountEntity.Count,2),
                    //派单办结额
                    DistributeOrderCompleteAmount = completeOrderCountEntity?.Amount ?? 0,
                    //团队成员数
                    MemberCount = memberCountList.Where(t => t.UserId == item.UserId).Select(t => t.Count).FirstOrDefault()
                };
                result.Add(model);
            });

            return result;

        }

        /// <summary>
        /// Admin map list. The filters match AreaMonitorUserList with two differences: the keyword
        /// resolves through ExecuteScalar to a single worker id, the first matching row, and rows
        /// below status 1 are always excluded.
        /// </summary>
        public List<AreaMonitor_User> MapUserList(string city, string sereaKwd, string status, string createDate, string payStatus, int page, int limit, out int dataCount)
        {
            var whereList = new List<string>();
            if (!string.IsNullOrWhiteSpace(city))
            {
                whereList.Add("[City]=@City");
            }
            if (!string.IsNullOrWhiteSpace(sereaKwd))
            {
                var workIds = Database.ExecuteScalar<Guid>("select id from UserWorker where tel=@kwd or name=@kwd", new { kwd = sereaKwd });
                whereList.Add($"[UserId]='{workIds}'");

            }
            if (!string.IsNullOrWhiteSpace(status))
            {
                whereList.Add("[Status]=@Status");
            }
            if (!string.IsNullOrWhiteSpace(createDate))
            {
                whereList.Add("[CreateDate]=@CreateDate");
            }
            if (!string.IsNullOrWhiteSpace(payStatus))
            {
                whereList.Add($"[IsPayCost]={(bool.Parse(payStatus) ? 1 : 0)}");
            }
            // This clause is combined with an explicit status filter by AND, so asking for status
            // 0 or -1 here returns nothing.
            whereList.Add("[Status] >= 1");

            var where = "";
            if (whereList.Count > 0)
            {
                where = " where " + string.Join(" and ", whereList);
            }

            dataCount = Database.ExecuteScalar<int>("select count(*) from [AreaMonitor_User] " + where, new { Status = status, City = city, CreateDate = createDate });

            var dataList = Database.Fetch<AreaMonitor_User>("select * from [AreaMonitor_User] " + where + " order by CreateTime desc Offset @Start Rows Fetch First @Limit Rows Only",
                new { Status = status, City = city, CreateDate = createDate, Start = (page - 1) * limit, Limit = limit });

            return dataList;
        }
        #endregion
        #region api

        /// <summary>
        /// Finds the nearest other approved monitor whose DistributionRange covers this user's
        /// registered area point. It returns only that monitor's Area, Name and Mobile, or null
        /// when no range covers the point. The caller's row is read first only for its AreaLat and
        /// AreaLng.
        /// </summary>
        public AreaMonitor_User GetExistsAreaUser(string userId)
        {
            var model = Database.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new { UserId = userId });

            // The result of the database function dbo.GetDistance is compared with each
            // candidate's own DistributionRange, so the range is a radius around the candidate,
            // not around the caller. TOP 1 with ORDER BY dis picks the closest candidate.
            // Excluding the caller's UserId keeps a user from matching their own area.
            // WITH(NOLOCK) reads without waiting on row locks.
            var entity = Database.FirstOrDefault<AreaMonitor_User>(@"select Area,Name,Mobile from (SELECT top 1 dbo.GetDistance(@lng,@lat,[AreaLng],[AreaLat]) as dis,* FROM [AreaMonitor_User] u WITH(NOLOCK)  WHERE u.Status=2 and UserId <> @UserId and dbo.GetDistance(@lng,@lat,[AreaLng],[AreaLat]) < u.DistributionRange order by dis asc) tb", new
            {
                UserId = userId,
                lng = model.AreaLng,
                lat = model.AreaLat
            });

            return entity;
        }

        /// <summary>
        /// Runs the same lookup with the point supplied directly, so the caller needs no
        /// AreaMonitor_User row.
        /// </summary>
        public AreaMonitor_User GetExistsAreaUser(string userId,decimal lng,decimal lat)
        {
            var entity = Database.FirstOrDefault<AreaMonitor_User>(@"select Area,Name,Mobile from (SELECT top 1 dbo.GetDistance(@lng,@lat,[AreaLng],[AreaLat]) as dis,* FROM [AreaMonitor_User] u WITH(NOLOCK)  WHERE u.Status=2 and UserId <> @UserId and dbo.GetDistance(@lng,@lat,[AreaLng],[AreaLat]) < u.DistributionRange order by dis asc) tb", new
            {
                UserId = userId,
                lng = lng,
                lat = lat
            });

            return entity;
        }

        /// <summary>
        /// Setting status 2 stamps PassTime with the current time. Any other status writes PassTime
        /// as NULL, so revoking approval also clears it. The cached approval key is removed
        /// afterwards so that IsPassAreaMonitorUser reads the new status from the database. The
        /// method returns whether a row was updated.
        /// </summary>
        public bool ChangeUserStatus(string userId, int status)
        {
            DateTime? passTime = null;
            if(status ==2 )
            {
                passTime = DateTime.Now;
            }
            var result = Database.Execute("update AreaMonitor_User set [Status]=@Status,PassTime=@PassTime where UserId=@UserId", new
            {
                UserId = userId,
                Status = status,
                PassTime = passTime
            }) > 0;

            //刷新审核状态缓存
            RedisHelper.Remove("AreaMonitor_User:IsApply:" + userId);
            return result;
        }

        /// <summary>
        /// Stores a free-text admin remark, and returns false when no monitor row has this UserId.
        /// </summary>
        public bool ChangeUserRemark(string userId, string remark)
        {
            var result = Database.Execute("update AreaMonitor_User set [Remark]=@Remark where UserId=@UserId", new
            {
                UserId = userId,
                Remark = remark
            }) > 0;
            return result;
        }

        /// <summary>
        /// This range is the radius compared with dbo.GetDistance in GetExistsAreaUser and
        /// SetIsAreaUser, so changing it changes which new orders this monitor receives.
        /// </summary>
        public bool ChangeAreaRange(string userId, decimal range)
        {
            var result = Database.Execute("update AreaMonitor_User set [DistributionRange]=@DistributionRange where UserId=@UserId", new
            {
                UserId = userId,
                DistributionRange = range
            }) > 0;
            return result;
        }

        public List<string> CityList()
        {
            // Cities are taken from applicants and monitors of any status, not from the
            // configuration table.
            return Database.Fetch<string>("select distinct(City) from AreaMonitor_User");
        }

        /// <summary>
        /// Looks up the enabled configuration for the city. When there is none, it falls back to
        /// the row whose City is empty, and IsEnable is not checked on that row. When neither row
        /// exists, the result only says that applications are closed, and its other fields keep
        /// their defaults.
        /// </summary>
        public ConfigResponseModel GetConfig(string city)
        {
            var config = Database.FirstOrDefault<AreaMonitor_Config>("select * from AreaMonitor_Config where City=@City and IsEnable=1", new { City = city});

            if (config == null)
            {
                config = Database.FirstOrDefault<AreaMonitor_Config>("select * from AreaMonitor_Config where City=''", new { City = city });
            }
            if(config == null)
            {
                return new ConfigResponseModel
                {
                    IsOpenApply = false
                };
            }

            // Entitlements are shared by all cities and are returned in Sort order as plain
            // objects.
            var entitlement = Database.Fetch<AreaMonitor_Entitlement>("select * from AreaMonitor_Entitlement order by Sort asc");

            var requireList = new List<string>();

            requireList.Add("负责组建班组团队，做好团队管理");
            requireList.Add("负责接单与客户沟通，保障接单成功率");
            requireList.Add("负责安排团队服务，保障每笔订单的好评率");
            requireList.Add("负责本地宣传推广，提升品牌力和影响力");
            // The deposit requirement line appears only for a positive deposit, and the configured
            // amount is written into the text as is, so a deposit of 500 reads 500.
            if(config.Deposit > 0)
            {
                requireList.Add($"缴纳区域班长服务保障金{config.Deposit}元，不做可退");
            }

            // Apply and the two payment requests read DefaultRange and Deposit from this response
            // object.
            return new ConfigResponseModel { IsOpenApply = true, Deposit = config.Deposit,
                OperationMobile = config.OperationMobile, OperationQrUrl = config.OperationQrUrl,
                Entitlement = entitlement.Cast<object>().ToList(), 
                DefaultRange = config.DefaultRange,
                RequireList = requireList,
                Pool = config.Pool
            };
        }

        /// <summary>
        /// Applies or reapplies for the calling user. A new user gets a status-0 row, and an
        /// existing status-0 row is overwritten with the new form. Status 1, -1 and 2 get a message
        /// and no change. Any other status gets the generic failure message.
        /// </summary>
        public OtherResponseModel<bool> Apply(ApplyRequestModel model, string userId)
        {
            string cacheKey = "AreaMonitor:Apply:" + userId;
            // A Redis key per user with a three-second lifetime throttles submissions. A second
            // call within that window gets the "too fast" message and nothing is written.
            if (RedisHelper.Get<int>(cacheKey) > 0)
            {
                return new OtherResponseModel<bool> { Data = false, Msg = "您提交太快了，请稍后再试" };
            }
            else
            {
                RedisHelper.Set<int>(cacheKey, 1, TimeSpan.FromSeconds(3));
            }

            var config = GetConfig(model.City);

            var entity = Database.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new { UserId = userId });
            if (entity == null)
            {
                // A new application starts at status 0 with IsPayCost false, the city's default
                // distribution range and DisableWithdraw true. Its earnings cannot be moved to the
                // wallet until clearDisableWithdraw is called.
                entity = new AreaMonitor_User
                {
                    CreateDate = DateTime.Today,
                    CreateTime = DateTime.Now,
                    Area = model.Area,
                    AreaLat = model.AreaLat,
                    AreaLng = model.AreaLng,
                    AreaOrderCount = model.AreaOrderCount,
                    City = model.City,
                    FriendCount = model.FriendCount,
                    HomeAddress = model.HomeAddress,
                    HomeLat = model.HomeLat,
                    HomeLng = model.HomeLng,
                    IsPayCost = false,
                    Mobile = model.Mobile,
                    Name = model.Name,
                    Notice = model.Notice,
                    UserId = userId,
                    Status = 0,
                    IsEnable = true,
                    DistributionRange = config.DefaultRange,
                    DisableWithdraw = true
                };
                var id = Convert.ToInt32(Database.Insert("AreaMonitor_User", "Id", entity)) > 0;
                // The application waits at status 0, so the cached approval is dropped and
                // IsPassAreaMonitorUser reads the status from the database.
                RedisHelper.Remove("AreaMonitor_User:IsApply:" + userId);
                return new OtherResponseModel<bool> { Data = id, Msg = id ? "提交成功" : "提交失败" };
            }
            else if (entity.Status == 0)
            {
                // Reapplying while still at status 0 restamps CreateDate and CreateTime, so the
                // application sorts as new in the admin lists. IsPayCost is left as stored.
                entity.CreateDate = DateTime.Today;
                entity.CreateTime = DateTime.Now;
                entity.Area = model.Area;
                entity.AreaLat = model.AreaLat;
                entity.AreaLng = model.AreaLng;
                entity.AreaOrderCount = model.AreaOrderCount;
                entity.City = model.City;
                entity.FriendCount = model.FriendCount;
                entity.HomeAddress = model.HomeAddress;
                entity.HomeLat = model.HomeLat;
                entity.HomeLng = model.HomeLng;
                entity.Mobile = model.Mobile;
                entity.Name = model.Name;
                entity.Notice = model.Notice;
                entity.DistributionRange = config.DefaultRange;
                entity.DisableWithdraw = true;
                var id = Database.Update("AreaMonitor_User", "Id", entity) > 0;
                RedisHelper.Remove("AreaMonitor_User:IsApply:" + userId);
                return new OtherResponseModel<bool> { Data = id, Msg = id ? "提交成功" : "提交失败" };
            }
            else if (entity.Status == 1)
            {
                // Status 1 is what CompletePay writes once the deposit is paid, so this
                // application is already waiting for review.
                return new OtherResponseModel<bool> { Data = false, Msg = "已经提交过了，请勿重复提交！" };
            }
            else if (entity.Status == -1)
            {
                return new OtherResponseModel<bool> { Data = false, Msg = "已提交申请，请等待审核！" };
            }
            else if (entity.Status == 2)
            {
                return new OtherResponseModel<bool> { Data = false, Msg = "您已成为区域班长，请勿重复申请！" };
            }
            return new OtherResponseModel<bool> { Data = false, Msg = "提交申请失败！" };
        }

        /// <summary>
        /// Starts a deposit payment through the worker app's WeChat Pay account. A new unpaid
        /// AreaMonitor_DepositOrder (PayType 1, PayAmount 0) is stored first so that the payment
        /// callback can find it by OrderNo. The amount charged is the city's configured Deposit.
        /// The user must already have an AreaMonitor_User row, because its City selects the
        /// configuration.
        /// </summary>
        public SortedDictionary<string, object> RequestWxPay(string userId)
        {
            var model = Database.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new { UserId = userId });

            var config = GetConfig(model.City);
            
            var now = DateTime.Now;

            // The order number is GetOrderGuid followed by a five-character check code, and the
            // same value is passed twice to GetApiParameters.
            var depositOrder = new AreaMonitor_DepositOrder
            {
                UserId = userId,
                OrderNo = Utils.GetOrderGuid() + Utils.GetCheckCode(5),
                CreateDate = now.Date,
                CreateTime = now,
                IsPay = false,
                OutTransNo = string.Empty,
                PayAmount = 0,
                PayType = 1
            };

            Database.Insert("AreaMonitor_DepositOrder", "Id", depositOrder);

            // The notify URL is built from the scheme and host of the current HTTP request. This
            // method therefore needs HttpContext.Current, and the callback returns to the host
            // that served the request.
            string hostUrl = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host;

            return WxPayAPI.WxAppApiPay.GetApiParameters(depositOrder.OrderNo, config.Deposit, hostUrl + "/api_v6/AreaMonitor/PayCompleteFroWx", "示例平台--区域班长保障金", depositOrder.OrderNo, ConfigService.SPBILL_CREATE_IP, ConfigService.WorkerWxPay_APPID, ConfigService.WorkerWxPay_MchId, ConfigService.WorkerWxPay_AppSecret);
        }

        /// <summary>
        /// Alipay counterpart of RequestWxPay. It stores the same kind of deposit order with
        /// PayType 2, uses a different callback path, and returns the parameter string produced by
        /// the Alipay helper.
        /// </summary>
        public string RequestALiPay(string userId)
        {
            var model = Database.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new { UserId = userId });

            var config = GetConfig(model.City);

            var now = DateTime.Now;

            var depositOrder = new AreaMonitor_DepositOrder
            {
                UserId = userId,
                OrderNo = Utils.GetOrderGuid() + Utils.GetCheckCode(5),
                CreateDate = now.Date,
                CreateTime = now,
                IsPay = false,
                OutTransNo = string.Empty,
                PayAmount = 0,
                PayType = 2
            };

            Database.Insert("AreaMonitor_DepositOrder", "Id", depositOrder);

            string hostUrl = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host;

            return AliAppApiPlay.GetApiParameters(depositOrder.OrderNo, config.Deposit, hostUrl + "/api_v6/AreaMonitor/PayCompleteFroALi", "示例平台--区域班长保障金");
        }

        /// <summary>
        /// Handles the payment callback. The IsPay check makes a repeated callback for the same
        /// order return true without writing again. On the first payment, the deposit order records
        /// the reported amount, time and external transaction number, and the applicant moves to
        /// status 1 with IsPayCost true. Both updates are committed in one transaction before the
        /// review notification is sent.
        /// </summary>
        public bool CompletePay(string orderNo, decimal payAmount, string outTransNo)
        {
            var depositOrder = Database.FirstOrDefault<AreaMonitor_DepositOrder>("select * from AreaMonitor_DepositOrder where OrderNo=@OrderNo", new { OrderNo = orderNo });
            if (!depositOrder.IsPay)
            {
                depositOrder.IsPay = true;
                depositOrder.PayAmount = payAmount;
                depositOrder.PayTime = DateTime.Now;
                depositOrder.OutTransNo = outTransNo;

                var areaUser = Database.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new { UserId = depositOrder.UserId });
                // Status 1 makes Apply reject a resubmission. Approval to status 2 is a separate
                // admin step through ChangeUserStatus.
                areaUser.Status = 1;
                areaUser.IsPayCost = true;

                Database.BeginTransaction();
                try
                {
                    Database.Update("AreaMonitor_DepositOrder", "Id", depositOrder);
                    Database.Update("AreaMonitor_User", "Id", areaUser);
                    Database.CompleteTransaction();

                    WeWorkHelper.SendAreaMonitorUserCheckMsg(areaUser.City + "-" + areaUser.Area, areaUser.Name, areaUser.Mobile, areaUser.CreateTime);
                }
                catch(Exception ex)
                {
                    // The failure is logged, the transaction is aborted and the callback is
                    // answered with false.
                    WxPayAPI.Log.Error("保障金支付异常", ex.Message + "\r\n" + ex.StackTrace);
                    Database.AbortTransaction();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the cached flag when the Redis key holds a value. Otherwise it queries for a
        /// status-2 row: a matching row yields 2 and the text "True", and anything else yields
        /// "False". The text is then parsed with bool.Parse. The computed value is not written back
        /// to the cache here.
        /// </summary>
        public bool IsPassAreaMonitorUser(string userId)
        {
            var exists = RedisHelper.Get<string>("AreaMonitor_User:IsApply:" + userId);
            if (string.IsNullOrWhiteSpace(exists))
            {
                exists = (Database.ExecuteScalar<int>("select [status] from [AreaMonitor_User] where UserId=@UserId and [Status]=2", new { UserId = userId }) > 0).ToString();
            }
            return bool.Parse(exists);
        }

        /// <summary>
        /// Dashboard for an approved monitor. Each figure comes from its own scalar query: the
        /// completed order value for the current month, the five-star share of the monitor's
        /// orders, the 30-day completion rate and the amount that can be moved to the wallet.
        /// </summary>
        public AreaPanelResponseModel MyAreaPanel(string userId)
        {
            if (!IsPassAreaMonitorUser(userId))
            {
                throw new ObreliaExecptionExt("您还未成为区域班长");
            }

            var model = Database.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new { UserId = userId });

            var now = DateTime.Now;

            // StartTime is now minus now.Day days, which is the last day of the previous month at
            // the current time of day. EndTime is that moment plus one month, and both bounds are
            // exclusive. On the 15th at 10:00, for example, the window starts on the previous
            // month's last day at 10:00. IIF turns an empty sum into 0.
            var currentMonthCompleteOrderAmount = Database.ExecuteScalar<decimal>("select iif(sum(totalAmount) is null,0,sum(totalAmount)) from [order] where AreaUserId=@AreaUserId and createTime > @StartTime and createTime < @EndTime and [status] >= 30700",
                       new { AreaUserId = userId, StartTime = now.AddDays(-now.Day), EndTime = now.AddDays(-now.Day).AddMonths(1) });

            // Counts the monitor's AreaMonitor_Orders rows that were not recycled (status -1). An
            // order with no comment counts as five stars, and the result is the five-star share as
            // a percentage. For 10 orders where two have three-star comments, it is 8 * 100.00 /
            // 10 = 80.00. No time filter is applied, and zero orders give 0.
            var goodCommentScale = Database.ExecuteScalar<decimal>(@"
select iif(ct=0,0,(goodCount * 100.00 / ct)) from (
select count(*) ct,count(iif(star=5,1,null)) goodCount from (
select au.OrderNo,iif(cm.star is null,5,cm.star) as star from AreaMonitor_Orders au
left join Comment cm on cm.orderNo=au.OrderNo
where au.AreaUserId=@AreaUserId and au.Status <> -1
) tb
) res", new { AreaUserId = userId });

            // Covers orders assigned to the monitor with a createTime after midnight 30 days ago.
            // The rate is the percentage with status 30700 or higher, and 0 when there are no such
            // orders.
            var last30CompleteRate = Database.ExecuteScalar<decimal>(@"
select iif(allCount=0,0,(completeCount * 100.00 / allCount)) from (
select count(*) as allCount,count(iif(status>=30700,1,null)) as completeCount from [order] where AreaUserId=@AreaUserId and createTime > @StartTime
) tb", new { AreaUserId = userId, StartTime = DateTime.Today.AddDays(-30) });

            // The same withdrawable formula as in MoveToBanlance. The earned total ends at 00:00
            // on the 1st of the current month, and the moved total covers every move.
            var userTotalAreaAmoyut =  Database.ExecuteScalar<decimal>("select sum(Amount) from AreaMonitor_AccountLog where UserId=@UserId and [Type] in (1,2) and  CreateTime < @EndTime", new
            {
                UserId = userId,
                StartTime = DateTime.Today.AddDays(-DateTime.Today.Day + 1).AddMonths(-1),
                EndTime = DateTime.Today.AddDays(-DateTime.Today.Day + 1)
            });

            // For example, 300 earned before this month with 120 already moved, logged as -120,
            // leaves 180 withdrawable.
            var userTotalMoveAmoyut = Database.ExecuteScalar<decimal>("select sum(Amount) from AreaMonitor_AccountLog where UserId=@UserId and [Type]  = 3", new
            {
                UserId = userId
            });

            // The complaint rate is 100 minus the five-star share, so a share of 80.00 gives
            // "20.00". A share of 0 shows "0", so a monitor with no orders does not show 100.
            return new AreaPanelResponseModel
            {
                Area = model.Area,
                CurrentMonthCompleteOrderAmount = currentMonthCompleteOrderAmount,
                Last30GoodCommentRate = goodCommentScale.ToString("0.00"),
                Last30ComplaintRate = goodCommentScale <= 0 ? "0" : (new decimal(100) - goodCommentScale).ToString("0.00"),
                Last30CompleteRate = last30CompleteRate.ToString("0.00"),
                DisableWithdraw = model.DisableWithdraw,
                Balance = model.Balance,
                CanWithdranAmount = userTotalAreaAmoyut + userTotalMoveAmoyut
            };
        }

        /// <summary>
        /// Pages the caller's AreaMonitor_AccountLog rows newest first, with 1-based pages. An
        /// empty page returns an empty list.
        /// </summary>
        public List<AreaUserAccountLogResponseModel> MyAccountLog(string userId, int page = 1, int limit = 10)
        {
            var data = Database.Page<AreaMonitor_AccountLog>(page, limit, @" where UserId=@UserId ORDER BY Id DESC ", new
            {
                UserId = userId
            });

            if(data.Items.Count <= 0)
            {
                return new List<AreaUserAccountLogResponseModel>();
            }

            var result = new List<AreaUserAccountLogResponseModel>();

            foreach(var item in data.Items)
            {
                var entity = new AreaUserAccountLogResponseModel
                {
                    Amount = item.Amount,
                    CreateTime = item.CreateTime.ToString("yyyy-MM-dd HH:mm")
                };

                // Types 1 and 2 are the two credits written by DistributeOrderAmount, and type 3
                // is a move written by MoveToBanlance. A row of any other type is returned with
                // Type unset.
                if(item.Type == 1)
                {
                    entity.Type = "派单分润";
                }
                else if (item.Type == 2)
                {
                    entity.Type = "订单分润";
                }
                else if (item.Type == 3)
                {
                    entity.Type = "转入钱包";
                }
                result.Add(entity);

            }
            return result;
        }

        /// <summary>
        /// Moves part of a monitor's earnings into the worker wallet. The request must pass three
        /// limits: withdrawal must not be disabled, the stored Balance must cover it, and so must
        /// the withdrawable amount computed from the account log. The four writes then succeed or
        /// fail together.
        /// </summary>
        public bool MoveToBanlance(string userId,decimal amount)
        {
            // Zero and negative amounts are rejected before any transaction is opened.
            if(amount <= 0)
            {
                throw new ObreliaExecptionExt("转入金额不能小于0");
            }

            // The transaction opens before the risk and balance checks. A check that fails
            // aborts it and throws before the try block is reached.
            Database.BeginTransaction();

            var areaUser = Database.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new
            {
                UserId = userId
            });

            // DisableWithdraw is set by Apply for each new or resubmitted application, and it is
            // changed afterwards by setDisableWithdraw and clearDisableWithdraw.
            if (areaUser.DisableWithdraw)
            {
                Database.AbortTransaction();
                throw new ObreliaExecptionExt("您的分润账户已被风控");
            }

            if(areaUser.Balance < amount)
            {
                Database.AbortTransaction();
                throw new ObreliaExecptionExt("可提现余额不足");
            }

            // The withdrawable amount is the sum of Type 1 and 2 logs created before 00:00 on the
            // first day of this month. The Type 3 logs hold each move as a negative amount, so
            // adding all of them takes every earlier move off. Earnings from the current
            // month cannot be moved until the month has ended. StartTime is passed but not
            // referenced by the SQL.
            var currentAmount = Database.ExecuteScalar<decimal>("select sum(Amount) from AreaMonitor_AccountLog where UserId=@UserId and [Type] in (1,2) and  CreateTime < @EndTime",new
            {
                UserId = userId,
                StartTime = DateTime.Today.AddDays(-DateTime.Today.Day + 1).AddMonths(-1),
                EndTime = DateTime.Today.AddDays(-DateTime.Today.Day + 1)
            });

            var totalMove = Database.ExecuteScalar<decimal>("select sum(Amount) from AreaMonitor_AccountLog where UserId=@UserId and [Type]  = 3", new
            {
                UserId = userId
            });

            // Both limits apply. With 300 earned before this month and 100 already moved (logged
            // as -100), up to 200 can move. A request of 250 is refused here even when Balance is
            // larger.
            if (currentAmount + totalMove < amount)
            {
                Database.AbortTransaction();
                throw new ObreliaExecptionExt("可提现余额不足");
            }

            // The wallet counters are raised in memory so that the wallet ledger entry below can
            // record the balances after the move.
            var userWorker = Database.FirstOrDefault<UserWorker>("select * from UserWorker where Id=@Id", new
            {
                Id = userId
            });
            userWorker.totalAmount += amount;
            userWorker.totalBalance += amount;
            userWorker.onBalance += amount;
            userWorker.onAmount += amount;

            // The move is recorded as a negative Type 3 amount, so the next withdrawable
            // calculation subtracts it.
            var areaAccountLog = new AreaMonitor_AccountLog
            {
                Amount = -amount,
                UserId = userId,
                CreateTime = DateTime.Now,
                Status = 1,
                Type = 3
            };

            // The wallet ledger entry stores the worker's onAmount, offAmount and totalBalance as
            // they stand after the move.
            var accountLog = new AccountLog
            {
                id = Guid.NewGuid(),
                createTime = DateTime.Now,
                fromUser = "分红转入",
                giveby = 1,
                orderNo = "",
                remark = "付款",
                type = 1,
                userId = Guid.Parse(userId),
                brokerage = 0,
                fromName = "自己",
                amount = amount,
                parentId = userWorker.id,
                parentName = userWorker.name,
                onAmount = userWorker.onAmount,
                offAmount = userWorker.offAmount,
                totalBalance = userWorker.totalBalance,
                outTransNo = "",
                userType = 3
            };

            try
            {
                // Writes the four counters from the worker object and leaves the other UserWorker
                // columns untouched.
                Database.Execute("update UserWorker set totalAmount=@totalAmount,totalBalance=@totalBalance,onBalance=@onBalance,onAmount=@onAmount where id=@id", userWorker);

                Database.Insert("AccountLog", "id", accountLog);

                Database.Insert("AreaMonitor_AccountLog", "id", areaAccountLog);

                // The Balance decrement applies only while Balance still covers the amount. If it
                // matches no row, the exception below is caught and the transaction is aborted,
                // which undoes the wallet update and both log inserts made above.
                var otherLog = Database.Execute("update AreaMonitor_User set Balance-=@Amount where UserId=@UserId and Balance>=@Amount", new
                {
                    UserId = userId,
                    Amount = amount
                });

                if(otherLog < 1)
                {
                    throw new ObreliaExecptionExt("可提现余额不足！");
                }

                Database.CompleteTransaction();
            }
            catch(Exception ex)
            {
                WxPayAPI.Log.Error("区域班长转入钱包异常", ex.Message + "\r\n" + ex.StackTrace);
                Database.AbortTransaction();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the orders assigned to the monitor for one tab, newest first, with 1-based pages.
        /// Status 0 lists everything, and 1 to 5 filter on the order's cancelStatus and status.
        /// Status 6 lists orders whose AreaMonitor_Orders row was marked -1, found through that
        /// table rather than through the order's AreaUserId.
        /// </summary>
        public List<OrderItemResponseModel> OrderList(string userId, int status, int page = 1, int limit = 10)
        {
            if (!IsPassAreaMonitorUser(userId))
            {
                throw new ObreliaExecptionExt("您还未成为区域班长");
            }

            var entityList = new List<OrderItemResponseModel>();

            //status 全部
            string where = "";
            if (status == 0)
            {
                where = "AreaUserId=@AreaUserId";
            }
            //待接单
            else if (status == 1)
            {
                where = "cancelStatus=0 and status=0 and AreaUserId=@AreaUserId";
            }
            //待服务
            else if (status == 2)
            {
                where = "cancelStatus=0 and status > 0 and status < 30600 and AreaUserId=@AreaUserId";
            }
            //服务中
            else if (status == 3)
            {
                where = "cancelStatus=0 and status=30601 and AreaUserId=@AreaUserId";
            }
            //已完成
            else if (status == 4)
            {
                where = "cancelStatus=0 and status=30700 AND evaluateID ='00000000-0000-0000-0000-000000000000' and AreaUserId=@AreaUserId";
            }
            //已评价
            else if (status == 5)
            {
                where = "cancelStatus=0 and status=30800 and AreaUserId=@AreaUserId";
            }
            //已回收
            else if (status == 6)
            {
                where = "orderno in (select orderno from AreaMonitor_Orders where AreaUserId=@AreaUserId and [Status] = -1)";
            }

            // Paging uses the same offset formula as the admin lists. Related rows for the whole
            // page are then fetched in batch queries keyed by order number and matched to each
            // order in memory.
            var orderList = DbHelper.CurrentDb.Fetch<Order>(@"select * from [order] where " + where + " order by createTime desc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = (page - 1) * limit, Limit = limit, AreaUserId = userId });

            if (orderList.Count <= 0)
            {
                return entityList;
            }

            var typedicList = Database.Fetch<WorkerTypeDictionary>("select name,code from WorkerTypeDictionary where code in (@Codes)", new { Codes = orderList.Select(t => t.carType).ToList() });
            var packgeList = Database.Fetch<OrderWorkerPackage>("select * from OrderWorkerPackage where orderno in (@OrderNos)", new { OrderNos = orderList.Select(t => t.orderNo).ToList() });
            var serviceUserList = Database.Fetch<AreaMonitor_OrderUsers>("select * from AreaMonitor_OrderUsers where OrderNo in (@OrderNos)", new { OrderNos = orderList.Select(t => t.orderNo).ToList() });
            var userWorkerList = new List<UserWorker>();

            // Worker names are looked up only when at least one order on the page has been
            // dispatched.
            if(serviceUserList.Count > 0)
            {
                userWorkerList = Database.Fetch<UserWorker>("select id,name from UserWorker where id in (@Ids)", new {
                    Ids = serviceUserList.Select(t => t.UserIds).ToList()});
            }

            

            var aoList = Database.Fetch<AreaMonitor_Orders>("select OrderNo,CreateTime from AreaMonitor_Orders where OrderNo in (@OrderNos)", new
            {
                OrderNos = orderList.Select(t => t.orderNo).ToArray()
            }).ToList();

            orderList.ForEach(delegate (Order item) {
                var picList = item.OrderFeatureDic?.Split(new string[] { "," },StringSplitOptions.RemoveEmptyEntries);

                // ProfitAmount is the order total multiplied by profitOrderRate and is not rounded
                // here, so 400 gives 6.000. The commission remark is set only for TerminalType 8,
                // the same case to which OrderInfo and DistributeOrderAmount add 0.05 to the
                // platform rate.
                var entity = new OrderItemResponseModel
                {
                    Address = item.startAddress,
                    Notice = item.remark,
                    OrderAmount = item.totalAmount,
                    OrderNo = item.orderNo,
                    PeopleCount = item.CanServicesPeopleCount,
                    ServiceTime = item.bookTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    Imgs = null,
                    LastHandleTime = item.createTime.AddMinutes(waitReceiveOrderMinute).ToString("yyyy-MM-dd HH:mm:ss"),
                    ProfitAmount = item.totalAmount * profitOrderRate,
                    WorkerTypeName = typedicList.Where(t => t.code == item.carType).Select(t => t.name).FirstOrDefault(),
                    IsAreaUserLock = item.IsAreaUserLock,
                    CommissionRemark = item.TerminalType == 8 ? "此订单扣15%服务费" : "",
                };

                // While an order is locked, the deadline becomes 8 minutes after the
                // AreaMonitor_Orders CreateTime, which AreaUserSnapOrder resets at each lock.
                if(item.IsAreaUserLock)
                {
                    entity.LastHandleTime = aoList
                        .Where(t=>t.OrderNo == item.orderNo).FirstOrDefault().CreateTime.AddMinutes(8).ToString("yyyy-MM-dd HH:mm:ss");
                }

                // ServiceMemberList holds the names of the members dispatched by
                // SetOrderServiceUser.
                var team = serviceUserList.Where(t => t.OrderNo == item.orderNo).ToList();
                if(team.Count > 0)
                {
                    team.ForEach(delegate (AreaMonitor_OrderUsers member) {
                        var userEntity = userWorkerList.Where(t => t.id == Guid.Parse(member.UserIds)).FirstOrDefault();
                        var serviceMemberEntity = new OrderItemResponseModel.CanServiceMember { Name = userEntity.name };

                        entity.ServiceMemberList.Add(serviceMemberEntity);
                    });
                }

                var packgeEntityList = packgeList.Where(t => t.orderNo == item.orderNo).ToList();

                // Packages 802 and 803 set their own labels and override anything set before. Any
                // other package sets the third label only when no label is set yet. An order with
                // another package followed by 802 therefore ends with the 802 label.
                foreach(var packge in packgeEntityList)
                {
                    if(packge.packageId == 802)
                    {
                        entity.TypeName = "按时收费";
                    }
                    else if(packge.packageId == 803)
                    {
                        entity.TypeName = "自己出价";
                    }
                    else if (string.IsNullOrWhiteSpace(entity.TypeName))
                    {
                        entity.TypeName = "按量收费";
                    }
                }

                // The first matching branch wins. Cancelled orders and orders with a negative
                // status map to -1, and the remaining branches mirror tabs 1 to 5. An order that
                // matches none, such as status 0 with a businessId already set or status 30700
                // with an evaluation, keeps the default Status.
                if (item.cancelStatus > 0 || item.status < 0)
                {
                    entity.Status = -1;
                }
                else if (item.status == 0 && (!item.businessId.HasValue || item.businessId.Value == Guid.Empty))
                {
                    entity.Status = 1;
                }
                else if (item.status > 0 && item.status < 30601)
                {
                    entity.Status = 2;
                }
                else if (item.status == 30601)
                {
                    entity.Status = 3;
                }
                else if (item.status == 30700 && item.evaluateID == Guid.Empty)
                {
                    entity.Status = 4;
                }
                else if (item.status == 30800)
                {
                    entity.Status = 5;
                }

                entityList.Add(entity);
            });

            return entityList;
        }
        
        /// <summary>
        /// Detail view of one order for its monitor. Besides the fields shown in OrderList, it adds
        /// the resolved pictures and the team members who may take the order. It also adds the
        /// members already dispatched and, once the order is finished, the amount the monitor may
        /// split among them.
        /// </summary>
        public OrderItemResponseModel OrderInfo(string orderNo,string userId)
        {
            if (!IsPassAreaMonitorUser(userId))
            {
                throw new ObreliaExecptionExt("您还未成为区域班长");
            }

            var order = Database.FirstOrDefault<Order>("select * from [order] where orderno=@orderno and AreaUserId=@AreaUserId", new 
            {
                orderno = orderNo,
                AreaUserId = userId
            });

            if(order == null)
            {
                throw new ObreliaExecptionExt("订单不存在或已回流至平台");
            }

            var typedicList = Database.Fetch<WorkerTypeDictionary>("select name,code from WorkerTypeDictionary where code=@Code", new { Code = order.carType });

            var packge = Database.FirstOrDefault<OrderWorkerPackage>("select * from OrderWorkerPackage where orderno=@orderno", new { orderno = order.orderNo });
            // OrderFeatureDic is a comma-separated list. Entries starting with "http" are full
            // URLs. Every other entry is a Picture id, whose stored path is looked up with one
            // query per entry and prefixed with the storage host.
            var picList = order.OrderFeatureDic?.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            var imgs = new List<string>();
            if(picList?.Length > 0)
            {
                for(var i = 0; i < picList.Length; ++i)
                {
                    string picId = picList[i];
                    if (picId.StartsWith("http"))
                    {
                        imgs.Add(picId);
                    }
                    else
                    {
                        var url = Database.FirstOrDefault<string>("select path from Picture where id=@id", new { id  = picId});
                        imgs.Add("https://oss.example"+ url);
                    }
                }
            }

            // ProfitAmount is rounded to two decimals here, so an order of 333.33 gives 4.99995,
            // shown as 5.00.
            var entity = new OrderItemResponseModel
            {
                Address = order.startAddress,
                Notice = order.remark,
                OrderAmount = order.totalAmount,
                OrderNo = order.orderNo,
                PeopleCount = order.CanServicesPeopleCount,
                ServiceTime = order.bookTime.ToString("yyyy-MM-dd HH:mm:ss"),
                Imgs = imgs.ToArray(),
                LastHandleTime = order.createTime.AddMinutes(waitReceiveOrderMinute).ToString("yyyy-MM-dd HH:mm:ss"),
                ProfitAmount = Math.Round(order.totalAmount * profitOrderRate,2),
                WorkerTypeName = typedicList.Where(t=>t.code == order.carType).Select(t=>t.name).FirstOrDefault(),
                IsAreaUserLock = order.IsAreaUserLock,
                CommissionRemark = order.TerminalType == 8 ? "此订单扣15%服务费" : "",
            };

            if(order.IsAreaUserLock)
            {
                var ao = Database.FirstOrDefault<AreaMonitor_Orders>("select OrderNo,CreateTime from AreaMonitor_Orders where OrderNo=@OrderNo", new
                {
                    OrderNo = orderNo
                });
                entity.LastHandleTime = ao.CreateTime.AddMinutes(8).ToString("yyyy-MM-dd HH:mm:ss");
            }

            // TypeName is still unset at this point, so any package other than 802 and 803 gets
            // the third label.
            if (packge.packageId == 802)
            {
                entity.TypeName = "按时收费";
            }
            else if (packge.packageId == 803)
            {
                entity.TypeName = "自己出价";
            }
            else if (string.IsNullOrWhiteSpace(entity.TypeName))
            {
                entity.TypeName = "按量收费";
            }

            // Unlike OrderList, only cancelStatus maps to -1 here. A negative status with
            // cancelStatus 0 falls through to the later branches or keeps the default.
            if (order.cancelStatus > 0)
            {
                entity.Status = -1;
            }
            else if (order.status == 0 && (!order.businessId.HasValue || order.businessId.Value == Guid.Empty))
            {
                entity.Status = 1;
            }
            else if (order.status > 0 && order.status < 30601)
            {
                entity.Status = 2;
            }
            else if (order.status == 30601)
            {
                entity.Status = 3;
            }
            else if (order.status == 30700 && order.evaluateID == Guid.Empty)
            {
                entity.Status = 4;
            }
            else if (order.status == 30800)
            {
                entity.Status = 5;
            }

            // MemberList returns the monitor's accepted members with their working and VIP flags.
            // The monitor is then put first with its own VIP flag, so the list is never empty and
            // the block below always runs.
            var memberList = MemberList(order.AreaUserId);

            var userWorker = Database.FirstOrDefault<UserWorker>("select id,isVipUser from UserWorker where id=@id", new { id = userId });
            //把自己插入到第一个
            memberList.Insert(0, new AreaMonitorUserMemberResponseModel { UserId = userId, IsMember = userWorker.isVIPUser });

            if(memberList.Count > 0)
            {
                // Details are reloaded for every entry, the monitor included, and unlike
                // MemberList this query also selects isBlock.
                var userWorkerList = Database.Fetch<UserWorker>("select id,name,tel,sex,idcard,workerType,isVIPUser,isBlock from UserWorker where Id in (@Ids)", new 
                {
                    Ids = memberList.Select(t => t.UserId).ToArray()
                });

                var userLocationList = Database.Fetch<Model.WorkerPoint>("select userid,lat,lng from WorkerPoint where userId in (@userIds)", new
                {
                    userIds = memberList.Select(t => t.UserId).ToArray()
                });

                var userOrderList = Database.Fetch<UserCountGroupModel>("select convert(varchar(50),businessId) as Id,count(*) as [count] from [order] where status > 30600 and businessId in (@businessIds) group by businessId ",
                    new
                    {
                        businessIds = memberList.Select(t => t.UserId).ToArray()
                    });

                var userWorkerJobList = Database.Fetch<UserCountGroupModel>("select CONVERT(varchar (50),userid) as Id,(select code from WorkerTypeDictionary wt where wt.id=uj.workerTypeId) as [count] from UserWorkerJobCheck uj where userId in (@userIds)", new
                {
                    userIds = memberList.Select(t => t.UserId).ToArray()
                });

                userWorkerList.ForEach(delegate (UserWorker item) {
                    userWorkerJobList.Add(new UserCountGroupModel
                    {
                        Id = item.id.ToString(),
                        Count = item.workerType
                    });
                });

                var typeDic = Database.Fetch<WorkerTypeDictionary>("select code,name from WorkerTypeDictionary where code in (@codes)", new
                {
                    codes = userWorkerJobList.Select(t=>t.Count).ToArray()
                });

                var workerWorkIngStatusList = Database.Fetch<UserCountGroupModel>("select businessId from [order] o where BusinessId in (@BusinessIds) AND o.cancelStatus = 0 AND o.status < 30700",
                    new { BusinessIds = memberList.Select(t => t.UserId).ToArray() });

                // A member is offered as a candidate only when they are VIP, have no open order
                // and are not blocked. The monitor's own entry never has IsWorking set, so it is
                // skipped only when the monitor is not VIP or is blocked.
                memberList.ForEach(delegate (AreaMonitorUserMemberResponseModel member) {
                    if (member.IsWorking || !member.IsMember)
                    {
                        return;
                    }

                    var userEntity = userWorkerList.Where(t => t.id == Guid.Parse(member.UserId)).FirstOrDefault();
                    if (userEntity.isBlock)
                    {
                        return;
                    }

                    var labels = typeDic.Where(t => userWorkerJobList.Where(u => u.Id == member.UserId).Select(u => u.Count).Contains(t.code)).Select(t => t.name).ToArray();
                    var locationEntity = userLocationList.Where(t => t.userId == Guid.Parse(member.UserId)).FirstOrDefault();
                    // Each candidate is built in its own try block. Distance is bucketed by
                    // RenderDistance from the member's WorkerPoint to the order's location, and is
                    // empty when the member has no location. A failure in the distance or rating
                    // lookup is logged and leaves that member out, while the rest are still added.
                    try
                    {
                        
                        var memberEntity = new OrderItemResponseModel.CanServiceMember
                        {
                            UserId = member.UserId,
                            Name = userEntity.name,
                            Mobile = userEntity.tel,
                            Distance = locationEntity == null ? "" : RenderDistance(new Garletix.Common.PointHelper().GetDistance(locationEntity.lat, locationEntity.lng, order.lat, order.lng)),
                            Rate = new CommentService().GetWorkerStar(Guid.Parse(member.UserId))
                        };
                        entity.CanServiceMemberList.Add(memberEntity);
                    }
                    catch(Exception ex)
                    {
                        WxPayAPI.Log.Error("区域班长队员列表异常", ex.Message + "\r\n" + ex.StackTrace);
                    }
                });
                //否则要被接单的人过滤掉
                var orderAreaMemberList = Database.Fetch<AreaMonitor_OrderUsers>("select * from AreaMonitor_OrderUsers where OrderNo=@OrderNo", new { OrderNo = order.orderNo });

                if(orderAreaMemberList.Count > 0)
                {
                    orderAreaMemberList.ForEach(delegate (AreaMonitor_OrderUsers member) {
                        // A dispatched worker who is not in the fetched team list, such as one
                        // removed from the team after dispatch, is loaded through
                        // UserWorkerService.GetById.
                        var memberWorker = userWorkerList.Where(t => t.id == Guid.Parse(member.UserIds)).FirstOrDefault() ?? new UserWorkerService().GetById(member.UserIds);
                        var memberEntity = new OrderItemResponseModel.CanServiceMember { UserId = member.UserIds, Name = memberWorker.name, Mobile = memberWorker.tel, DistributeAmount = member.DistributeAmount };
                        entity.ServiceMemberList.Add(memberEntity);
                    });
                }

                // Only finished orders (Status 4 or 5) show a distributable amount, computed the
                // same way as the cap in DistributeOrderAmount. The platform rate defaults to 0.1.
                // A price rule for the order's city and worker type replaces it with
                // SysCommissionPrice1 or SysCommissionPrice2 as a percentage, depending on the
                // monitor's VIP flag, and TerminalType 8 adds 0.05. For example, a 500 order with
                // a VIP rule of 8 and TerminalType 8 has a rate of 0.13, a platform share of 65.00
                // and 435.00 to distribute.
                if(entity.Status > 3)
                {
                    decimal profitRate = new decimal(0.1);
                    var cityId = Database.ExecuteScalar<int>("select cityId from Area where status=1 and name = @City", new { City = order.areaName });
                    var rule = Database.FirstOrDefault<WorkerAreaPriceRule>("select * from WorkerAreaPriceRule where cityId=@cityId and workerTypeId=@workerTypeId", new { cityId = cityId, workerTypeId = order.carType });
                    var member = Database.FirstOrDefault<UserWorker>("select isVIPUser from UserWorker where Id=@Id", new { Id = userId });

                    if (rule != null)
                    {
                        profitRate = member.isVIPUser ? rule.SysCommissionPrice1 / 100 : rule.SysCommissionPrice2 / 100;
                    }

                    if (order.TerminalType == 8)
                    {
                        profitRate += 0.05m;
                    }

                    var totalProfitAmount = Math.Round(order.totalAmount * profitRate, 2);
                    var orderUserAmount = order.totalAmount - totalProfitAmount;
                    entity.CanDistributeOrderAmount = orderUserAmount;
                }

                // Any dispatch row with a positive DistributeAmount marks the order as already
                // split. DistributeOrderAmount refuses a second split under the same condition.
                var oneAmount = Database.ExecuteScalar<decimal>("select DistributeAmount from AreaMonitor_OrderUsers where OrderNo=@OrderNo and DistributeAmount > 0", new { OrderNo = orderNo });

                entity.IsDistributeOrderAmount = oneAmount > 0;
            }

            return entity;
        }

        /// <summary>
        /// Locks an order assigned to the monitor. The caller must be VIP. The lock is set only on
        /// an order whose AreaUserId is this monitor, and the method returns false otherwise.
        /// </summary>
        public bool AreaUserSnapOrder(string userId,string orderNo)
        {
            var member = Database.FirstOrDefault<UserWorker>("select * from UserWorker where id=@id", new { id = userId });

            if (!member.isVIPUser)
            {
                throw new ObreliaExecptionExt("您的会员已到期，暂无法抢单");
            }

            var result = Database.Execute("update [order] set IsAreaUserLock=1 where orderNo=@orderNo and AreaUserId=@AreaUserId", new
            {
                orderNo = orderNo,
                AreaUserId = userId
            }) > 0;

            if (result)
            {
                // An existing AreaMonitor_Orders row keeps its status and only has CreateTime
                // reset to now, which restarts the 8-minute window shown by OrderList and
                // OrderInfo. Locking again later restarts it again. The update also filters by
                // AreaUserId, so a row held by another monitor is left unchanged.
                if(Database.FirstOrDefault<AreaMonitor_Orders>("select OrderNo from AreaMonitor_Orders where OrderNo=@OrderNo", new
                {
                    OrderNo = orderNo
                }) == null)
                {
                    var aMorder = new AreaMonitor_Orders
                    {
                        AreaUserId = userId,
                        OrderNo = orderNo,
                        CreateTime = DateTime.Now,
                        Status = 0
                    };
                    Database.Insert("AreaMonitor_Orders", "Id", aMorder);
                }
                else
                {
                    Database.Execute("update AreaMonitor_Orders set CreateTime=@CreateTime where orderNo=@OrderNo and AreaUserId=@AreaUserId", new
                    {
                        AreaUserId = userId,
                        orderNo = orderNo,
                        CreateTime = DateTime.Now
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Binds a virtual phone number between the monitor and the customer for an uncancelled
        /// order of this monitor. IsCallSceneMobile makes the order's SceneMobile the other party
        /// instead of shipperTel. In both branches, the binding key is the MD5 of the order number,
        /// the monitor's phone and SceneMobile.
        /// </summary>
        public string ContactUser(string orderNo, string userId, bool IsCallSceneMobile = false)
        {
            if (!IsPassAreaMonitorUser(userId))
            {
                throw new ObreliaExecptionExt("您还未成为区域班长");
            }

            var order = Database.FirstOrDefault<Order>("select * from [order] where orderno=@orderno and AreaUserId=@AreaUserId", new
            {
                orderno = orderNo,
                AreaUserId = userId
            });

            if (order == null)
            {
                throw new ObreliaExecptionExt("订单不存在或已回流至平台");
            }

            if (order.cancelStatus != 0)
            {
                throw new ObreliaExecptionExt("订单已取消");
            }

            // The phone is read for order.AreaUserId, which the query above ties to the caller.
            var userWorker = Database.FirstOrDefault<UserWorker>("select tel from UserWorker where Id=@Id", new { Id = order.AreaUserId });

            if (IsCallSceneMobile)
            {
                return new VirtualMobileALiService().Bind(userWorker.tel, order.SceneMobile, MD5Encrypt.MD5(order.orderNo + "_" + userWorker.tel + "_" + order.SceneMobile), order.areaName);
            }
            return new VirtualMobileALiService().Bind(userWorker.tel, order.shipperTel, MD5Encrypt.MD5(order.orderNo + "_" + userWorker.tel + "_" + order.SceneMobile), order.areaName);
        }

        /// <summary>
        /// Dispatches an order to the given members. The caller must be approved and VIP and must
        /// own the order, and the number of ids must equal CanServicesPeopleCount. Each id must be
        /// the caller or an accepted team member. The first id becomes the order's business worker.
        /// </summary>
        public bool SetOrderServiceUser(string userId,string orderNo,string memberIds)
        {
            // A per-order key with a three-second lifetime makes a repeated call within that
            // window return true without doing anything.
            string cacheKey = "AreaMonitor:SetOrderServiceUser:" + orderNo;
            if (RedisHelper.Get<int>(cacheKey) > 0)
            {
                return true;
            }
            else
            {
                RedisHelper.Set<int>(cacheKey, 1, TimeSpan.FromSeconds(3));
            }

            if (!IsPassAreaMonitorUser(userId))
            {
                throw new ObreliaExecptionExt("您还未成为区域班长");
            }

            var userWorker = Database.FirstOrDefault<UserWorker>("select * from UserWorker where id=@id", new { id = userId });
            //会员校验
            if (!userWorker.isVIPUser)
            {
                throw new ObreliaExecptionExt("您的会员已到期，暂无法派单");
            }

            var memberIdList = memberIds.Split(new string[] { "," },StringSplitOptions.RemoveEmptyEntries);
            if (memberIdList.Length == 0)
            {
                throw new ObreliaExecptionExt("至少有一个成员服务");
            }

            var order = Database.FirstOrDefault<Order>("select * from [order] where orderno=@orderno and AreaUserId=@AreaUserId ", new
            {
                orderno = orderNo,
                AreaUserId = userId
            });

            if(order == null)
            {
                throw new ObreliaExecptionExt("订单不存在或已回流至平台");
            }

            if (string.IsNullOrWhiteSpace(order.AreaUserId) || order.AreaUserId != userId)
            {
                throw new ObreliaExecptionExt("派单超时，订单已回流至平台");
            }

            // The count must match exactly. With CanServicesPeopleCount 2, one id gets the "at
            // least 2" message and three ids get the "at most 2" message. Duplicate ids count here
            // but are inserted only once below.
            if(order.CanServicesPeopleCount > memberIdList.Length)
            {
                throw new ObreliaExecptionExt($"至少需要{order.CanServicesPeopleCount}个人");
            }
            if (order.CanServicesPeopleCount < memberIdList.Length)
            {
                throw new ObreliaExecptionExt($"最多只需{order.CanServicesPeopleCount}个人");
            }

            var teamUserIds = Database.Fetch<string>("select convert(varchar(50),UserId) from AreaMonitor_User_Member where MonitorUserId=@MonitorUserId and [Status]=2", new
            {
                MonitorUserId = userId
            });
            // Ids are compared case-insensitively, and the caller may list themselves without
            // being a team member.
            foreach (var memberId in memberIdList)
            {
                if (!string.Equals(memberId, userId, StringComparison.OrdinalIgnoreCase)
                    && !teamUserIds.Any(t => string.Equals(t, memberId, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ObreliaExecptionExt("服务成员不在您的团队中");
                }
            }

            // The lock is held on this service instance. Inside it, any existing
            // AreaMonitor_OrderUsers row for the order means the order has already been
            // dispatched.
            lock (this)
            {
                //防止并发

                if (DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from AreaMonitor_OrderUsers where OrderNo=@OrderNo", new { OrderNo = order.orderNo }) > 0)
                {
                    throw new ObreliaExecptionExt("已经派发过订单了");
                }

                Database.BeginTransaction();
                var committed = false;

                try
                {
                    var memberList = Database.Fetch<AreaMonitor_OrderUsers>("select * from AreaMonitor_OrderUsers where OrderNo=@OrderNo", new
                    {
                        OrderNo = orderNo
                    });

                    // Clears any dispatch rows for the order within the transaction before the new
                    // set is inserted.
                    if (memberList.Count > 0)
                    {
                        Database.Execute("delete from AreaMonitor_OrderUsers where OrderNo=@OrderNo", new
                        {
                            OrderNo = orderNo
                        });
                    }

                    List<string> addUserIdList = new List<string>();
                    // addUserIdList drops repeated ids, so each member gets a single row with
                    // DistributeAmount 0, which DistributeOrderAmount fills in later.
                    memberIdList.ToList().ForEach(delegate (string item) {

                        if (!addUserIdList.Contains(item))
                        {
                            addUserIdList.Add(item);

                            var member = new AreaMonitor_OrderUsers
                            {
                                CreateDate = DateTime.Today,
                                CreateTime = DateTime.Now,
                                OrderNo = orderNo,
                                UserIds = item,
                                DistributeAmount = 0
                            };

                            Database.Insert("AreaMonitor_OrderUsers", "Id", member);
                        }

                    });

                    // The first listed id supplies businessId, businessName and businessTel, and
                    // that worker's first WorkerPoint row gives the snap coordinates. The order
                    // then moves to status 30100.
                    var model = Database.FirstOrDefault<UserWorker>("select id,tel,name from UserWorker where Id=@Id", new { Id = memberIdList[0] });
                    order.businessId = model.id;
                    order.businessName = model.name;
                    order.businessTel = model.tel;

                    var worker = new WorkerPointService().FirstOrDefault("select top 10 * from WorkerPoint where userId=@userId", new
                    {
                        userId = model.id
                    });

                    order.SnapLat = worker.lat;
                    order.SnapLng = worker.lng;
                    order.status = 30100;
                    order.SnapOrderTime = DateTime.Now;

                    Database.Execute("update [order] set businessId=@businessId,businessTel=@businessTel,businessName=@businessName,status=30100,SnapLat=@SnapLat,SnapLng=@SnapLng,SnapOrderTime=@SnapOrderTime where orderNo=@orderNo", new
                    {
                        businessId = model.id,
                        businessName = model.name,
                        businessTel = model.tel,
                        SnapLat = worker.lat,
                        SnapLng = worker.lng,
                        SnapOrderTime = order.SnapOrderTime,
                        orderNo = orderNo
                    });

                    // Status 2 on AreaMonitor_Orders is the dispatched state counted by the admin
                    // reports.
                    Database.Execute("update AreaMonitor_Orders set [Status]=2 where OrderNo=@OrderNo", new
                    {
                        OrderNo = orderNo
                    });

                    Database.CompleteTransaction();
                    // Everything after this flag runs after the commit: the chat conversation, the
                    // push to the first member, the customer message and the refresh
                    // notifications. If any of these throws, the catch logs it and calls
                    // AbortTransaction. The method still returns true, because the dispatch is
                    // already committed.
                    committed = true;

                    new ImService().CreateCov(order);

                    var worker1 = Database.FirstOrDefault<UserWorker>("select * from UserWorker where id=@id", new
                    {
                        id = memberIdList[0]
                    });

                    new OrderService().PushAreaWorkerOrderMsg(2, worker1, order, 5, 1, true);

                    new OrderService().SendMsg(order.shipperId, order.orderNo, "老板：师傅已接单，请保持电话畅通，以便与您联系！为了保障您的权益，平台禁止线下交易！", MsgGetType.OrderState, order.status, order.OrderTypes, 0, "");
                    ObreliaBusinessHelper.OrderRefreshNotify(ConfigService.IsDev, orderNo);
                    // For one specific companyId value, an additional refresh notification is sent
                    // through a second helper.
                    if(order.companyId == "yunmanman")
                    {
                        ObreliaYmmHelper.OrderRefreshNotify(ConfigService.YmmOpenApiServerHost,ConfigService.IsDev, order.orderNo);
                    }
                }
                catch(Exception ex)
                {
                    WxPayAPI.Log.Error("区域班长派发订单异常", ex.Message + "\r\n" + ex.StackTrace);
                    Database.AbortTransaction();
                    if (!committed)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Buckets a distance in meters into coarse labels: below 100, 500, 1000 and 3000 meters.
        /// Anything larger is given in kilometers to two decimals, so 4567 becomes "4.57km".
        /// </summary>
        private string RenderDistance(double distance)
        {
			if (distance < 100)
			{
				return "<100m";
			}
			if (distance < 500)
			{
				return "<500m";
			}
			if (distance < 1000)
			{
				return "<1000m";
			}
			if (distance < 3000)
			{
				return "<3000m";
			}
			return (Math.Round(distance / 1000, 2).ToString() + "km");
		}

        /// <summary>
        /// Computes an age from an identity number. A blank number gives 0. A 15-character number
        /// has a six-digit yyMMdd birth date at index 6, which is prefixed with "19". An
        /// 18-character number has an eight-digit yyyyMMdd date at index 6. Any other length, or a
        /// date that does not parse, throws ArgumentException.
        /// </summary>
        private int GetAge(string idNumber)
        {
            if (string.IsNullOrWhiteSpace(idNumber))
            {
                return 0;
            }
            if (idNumber.Length != 15 && idNumber.Length != 18)
            {
                throw new ArgumentException("无效的身份证号码长度");
            }

            string birthDateStr;

            if (idNumber.Length == 15)
            {
                birthDateStr = "19" + idNumber.Substring(6, 6);
            }
            else
            {
                birthDateStr = idNumber.Substring(6, 8);
            }

            if (!DateTime.TryParseExact(birthDateStr, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime birthDate))
            {
                throw new ArgumentException("身份证号码中包含无效的出生日期");
            }

            DateTime today = DateTime.Today;
            // The year difference is reduced by one when this year's birthday has not come yet, so
            // someone whose birthday falls later in the year than today is counted one year
            // younger.
            int age = today.Year - birthDate.Year;

            if (birthDate.Date > today.AddYears(-age))
            {
                age--;
            }

            return age;
        }

        /// <summary>
        /// Builds the monitor's accepted team (status 2) with each member's details. Related data
        /// is loaded in batch queries for all members and matched by id in memory: worker rows,
        /// last locations, counts of orders past status 30600, job-check worker types and open
        /// orders.
        /// </summary>
        public List<AreaMonitorUserMemberResponseModel> MemberList(string userId)
        {
            var result = new List<AreaMonitorUserMemberResponseModel>();

            var list = Database.Fetch<AreaMonitor_User_Member>("select * from AreaMonitor_User_Member where MonitorUserId=@MonitorUserId and [Status]=2", new
            {
                MonitorUserId = userId
            });

            if(list.Count <= 0)
            {
                return result;
            }

            // The monitor's own WorkerPoint is the origin for each member's distance.
            var workerPoint = Database.FirstOrDefault<Model.WorkerPoint>("select lat,lng from WorkerPoint where userId =@userId", new { userId = userId });

            var userWorkerList = Database.Fetch<UserWorker>("select id,name,tel,sex,idcard,workerType,isVIPUser from UserWorker where Id in (@Ids)", new
            {
                Ids = list.Select(t => t.UserId).ToArray()
            });

            var userLocationList = Database.Fetch<Model.WorkerPoint>("select userid,lat,lng from WorkerPoint where userId in (@userIds)", new
            {
                userIds = list.Select(t => t.UserId).ToArray()
            });

            var userOrderList = Database.Fetch<UserCountGroupModel>("select convert(varchar(50),businessId) as Id,count(*) as [count] from [order] where status > 30600 and businessId in (@businessIds) group by businessId ",
                new
                {
                    businessIds = list.Select(t => t.UserId).ToArray()
                });

            // The Count field of UserCountGroupModel holds a worker type code here. Each worker's
            // primary workerType is appended below, so the labels cover both checked jobs and the
            // primary type.
            var userWorkerJobList = Database.Fetch<UserCountGroupModel>("select CONVERT(varchar (50),userid) as Id,(select code from WorkerTypeDictionary wt where wt.id=uj.workerTypeId) as [count] from UserWorkerJobCheck uj where userId in (@userIds)", new
            {
                userIds = list.Select(t => t.UserId).ToArray()
            });

            userWorkerList.ForEach(delegate (UserWorker item) {
                userWorkerJobList.Add(new UserCountGroupModel
                {
                    Id = item.id.ToString(),
                    Count = item.workerType
                });
            });

            var typeDic = Database.Fetch<WorkerTypeDictionary>("select code,name from WorkerTypeDictionary where code in (@codes)", new
            {
                codes = userWorkerJobList.Select(t => t.Count).ToArray()
            });

            // A member counts as working while they hold any non-cancelled order with status below
            // 30700.
            var workerWorkIngStatusList = Database.Fetch<UserCountGroupModel>("select convert(varchar(50),businessId) as Id,count(*) as [count] from [order] o where BusinessId in (@BusinessIds) AND o.cancelStatus = 0 AND o.status < 30700 group by businessId",
                new { BusinessIds = list.Select(t => t.UserId).ToArray() });

            list.ForEach(delegate (AreaMonitor_User_Member member) {
                var userEntity = userWorkerList.Where(t => t.id == Guid.Parse(member.UserId)).FirstOrDefault();
                var labels = typeDic.Where(t => userWorkerJobList.Where(u => u.Id == member.UserId).Select(u => u.Count).Contains(t.code)).Select(t => t.name).ToArray();
                var locationEntity = userLocationList.Where(t => t.userId == Guid.Parse(member.UserId)).FirstOrDefault();

                // GetAge throws for an identity number of unexpected length, and that exception
                // leaves this method.
                var entity = new AreaMonitorUserMemberResponseModel
                {
                    UserId = member.UserId,
                    Mobile = userEntity.tel,
                    Name = userEntity.name,
                    Sex = userEntity.sex,
                    CompleteOrderCount = userOrderList.Where(t=>t.Id == member.UserId).Select(t=>t.Count).FirstOrDefault(),
                    Age = GetAge(userEntity.idCard),
                    Labels = labels,
                    IsMember = userEntity.isVIPUser,
                    IsWorking = workerWorkIngStatusList.Where(t=>t.Id==member.UserId).Select(t=>t.Count).FirstOrDefault() > 0,
                    Distance = locationEntity == null ? "" : RenderDistance(new Garletix.Common.PointHelper().GetDistance(locationEntity.lat, locationEntity.lng, workerPoint.lat, workerPoint.lng)),
                    Rate = new CommentService().GetWorkerStar(Guid.Parse(member.UserId))
                };

                result.Add(entity);
            });

            return result;
        }

        /// <summary>
        /// Invites a registered worker into the monitor's team by phone number. The phone must
        /// belong to a worker other than the caller. The static locker serializes the duplicate
        /// check and the insert across instances in this process.
        /// </summary>
        public bool AddMember(string userId, string mobile)
        {
            if (!IsPassAreaMonitorUser(userId))
            {
                throw new ObreliaExecptionExt("您还未成为区域班长");
            }

            DateTime now = DateTime.Now;

            var memberId = Database.ExecuteScalar<string>("select convert(varchar(50),id) from userworker where tel=@tel", new
            {
                tel = mobile
            });
            if (string.IsNullOrWhiteSpace(memberId))
            {
                throw new ObreliaExecptionExt("手机号未注册");
            }
            if (memberId.ToLower() == userId.ToLower())
            {
                throw new ObreliaExecptionExt("无需添加自己为成员");
            }

            lock (locker)
            {
                var oldModel = Database.FirstOrDefault<AreaMonitor_User_Member>("select Status from AreaMonitor_User_Member where MonitorUserId=@MonitorUserId and UserId=@UserId", new
                {
                    MonitorUserId = userId,
                    UserId = memberId
                });

                // An accepted (2) or pending (1) membership blocks a new invitation. A refused one
                // (-1) does not, and a new status-1 row is inserted alongside it.
                if (oldModel != null)
                {
                    if (oldModel.Status == 2)
                    {
                        throw new ObreliaExecptionExt("您已经添加过了");
                    }
                    else if (oldModel.Status == 1)
                    {
                        throw new ObreliaExecptionExt("成员还未同意邀请");
                    }
                }

                var entity = new AreaMonitor_User_Member
                {
                    CreateDate = now.Date,
                    CreateTime = now,
                    MonitorUserId = userId,
                    Status = 1,
                    UserId = memberId
                };

                Database.Insert("AreaMonitor_User_Member", "Id", entity);
            }

            return true;
        }

        /// <summary>
        /// Removes the membership row whatever its status, and returns true even when nothing was
        /// deleted.
        /// </summary>
        public bool DelMember(string userId, string businessId)
        {
            if (!IsPassAreaMonitorUser(userId))
            {
                throw new ObreliaExecptionExt("您还未成为区域班长");
            }

            Database.ExecuteScalar<int>("delete from AreaMonitor_User_Member where MonitorUserId=@MonitorUserId and UserId=@UserId", new
            {
                MonitorUserId = userId,
                UserId = businessId
            });

            return true;
        }

        /// <summary>
        /// Returns the pending invitations (status 1) addressed to this worker, each with the
        /// inviting monitor's City-Area.
        /// </summary>
        public List<AreaMonitorMemberInfoModel> MemberInfo(string userId)
        {
            var memberList = Database.Fetch<AreaMonitor_User_Member>("select * from AreaMonitor_User_Member where UserId=@UserId and [Status]=1", new
            {
                UserId = userId
            });

            if(memberList.Count <= 0)
            {
                return new List<AreaMonitorMemberInfoModel>();
            }

            var parentList = Database.Fetch<AreaMonitor_User>("select * from AreaMonitor_User where UserId in (@UserIds)", new
            {
                UserIds = memberList.Select(t=>t.MonitorUserId).ToArray()
            });

            var list = new List<AreaMonitorMemberInfoModel>();

            memberList.ForEach(delegate (AreaMonitor_User_Member item) {
                var parentEntity = parentList.Where(t => t.UserId == item.MonitorUserId).FirstOrDefault();
                list.Add(new AreaMonitorMemberInfoModel
                {
                    Id = item.Id,
                    Status = item.Status,
                    AreaName = parentEntity.City + "-" + parentEntity.Area
                });
            });

            return list;
        }

        /// <summary>
        /// Accepts an invitation addressed to this user. A worker may belong to at most three
        /// areas, counting accepted memberships plus one for owning an AreaMonitor_User row of any
        /// status. For example, two memberships and an own row make 3, so the invitation is
        /// refused.
        /// </summary>
        public bool PassInvite(int id,string userId)
        {
            var member = Database.FirstOrDefault<AreaMonitor_User_Member>("select * from AreaMonitor_User_Member where UserId=@UserId and Id=@Id", new { UserId = userId, Id = id });
            if(member == null)
            {
                return false;
            }
            var oldCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from AreaMonitor_User_Member where UserId=@UserId and Status=2", new { UserId = userId });
            var userAreaUser = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from AreaMonitor_User where UserId=@UserId", new { UserId = userId }) > 0;
            if(userAreaUser)
            {
                oldCount++;
            }
            if (oldCount >= 3)
            {
                throw new ObreliaExecptionExt("加入区域失败，最多只能加入3个区域！");
            }
            member.Status = 2;
            return Convert.ToInt32(Database.Update("AreaMonitor_User_Member", "Id", member)) > 0;
        }

        /// <summary>
        /// Status -1 marks the refusal, after which AddMember lets the monitor invite again.
        /// </summary>
        public bool RefuseInvite(int id, string userId)
        {
            var member = Database.FirstOrDefault<AreaMonitor_User_Member>("select * from AreaMonitor_User_Member where UserId=@UserId and Id=@Id", new { UserId = userId, Id = id });
            if(member== null)
            {
                return false;
            }
            member.Status = -1;
            return Convert.ToInt32(Database.Update("AreaMonitor_User_Member", "Id", member)) > 0;
        }

        /// <summary>
        /// Splits a finished order's payout between the dispatched members and the monitor. The
        /// checks run in order. A three-second per-order key returns true for repeats. The order
        /// must have status 30700 or higher and paidCheck 1. The request must list amounts that are
        /// all positive, and their sum must not exceed the distributable amount.
        /// </summary>
        public bool DistributeOrderAmount(string userId,DistributeOrderAmountRequestModel request)
        {
            string cacheKey = "AreaMonitor:DistributeOrderAmount:" + request.OrderNo;
            if (RedisHelper.Get<int>(cacheKey) > 0)
            {
                return true;
            }
            else
            {
                RedisHelper.Set<int>(cacheKey, 1, TimeSpan.FromSeconds(3));
            }

            var order = Database.FirstOrDefault<Order>("select orderNo,totalAmount,areaName,carType,shipperName,status,paidCheck,TerminalType from [Order] where orderNo=@orderNo and AreaUserId=@AreaUserId", new
            {
                orderNo = request.OrderNo,
                AreaUserId = userId
            });

            if(order.status < 30700)
            {
                throw new ObreliaExecptionExt("订单还未支付，无法进行分账");
            }

            if(order.paidCheck != 1)
            {
                throw new ObreliaExecptionExt("订单还未验收，无法进行分账");
            }

            if (request.List == null || request.List.Count == 0)
            {
                throw new ObreliaExecptionExt("数据有误");
            }

            request.List.ForEach(delegate (DistributeOrderAmountRequestModel.ItemModel item) {

                if(item.Amount <= 0)
                {
                    throw new ObreliaExecptionExt("请填写分账金额");
                }

            });

            // The platform rate defaults to 0.1. The city rule for the order's worker type
            // replaces it as a percentage, read from SysCommissionPrice1 when the monitor is VIP
            // and from SysCommissionPrice2 otherwise. TerminalType 8 adds 0.05.
            decimal profitRate = new decimal(0.1);
           
            var cityId = Database.ExecuteScalar<int>("select cityId from Area where status=1 and name = @City", new { City = order.areaName });
            var rule = Database.FirstOrDefault<WorkerAreaPriceRule>("select * from WorkerAreaPriceRule where cityId=@cityId and workerTypeId=@workerTypeId", new { cityId = cityId, workerTypeId = order.carType });
            var member = Database.FirstOrDefault<UserWorker>("select * from UserWorker where Id=@Id", new { Id = userId });

            if(rule != null)
            {
                profitRate = member.isVIPUser ? rule.SysCommissionPrice1 / 100 : rule.SysCommissionPrice2 / 100;
            }

            if (order.TerminalType == 8)
            {
                profitRate += 0.05m;
            }
            
            // For a 500 order at the default rate, the platform keeps 50.00 and up to 450.00 can
            // be assigned.
            var totalProfitAmount = Math.Round(order.totalAmount * profitRate,2);
            var orderUserAmount = order.totalAmount - totalProfitAmount;

            if (request.List.Sum(t=>t.Amount) > orderUserAmount)
            {
                throw new ObreliaExecptionExt($"您最多可分配{orderUserAmount}元");
            }

            // The dispatch rows are read inside the transaction. No rows means the order was never
            // dispatched, and any positive DistributeAmount means it has already been split.
            Database.BeginTransaction();

            var orderUserList = Database.Fetch<AreaMonitor_OrderUsers>("select * from AreaMonitor_OrderUsers where OrderNo=@OrderNo", new
            {
                OrderNo = request.OrderNo
            });

            if (!orderUserList.Any())
            {
                Database.AbortTransaction();
                throw new ObreliaExecptionExt("还未派单服务，无法分账！");
            }

            

            if (orderUserList.Any(t=>t.DistributeAmount > 0))
            {
                Database.AbortTransaction();
                throw new ObreliaExecptionExt("您已为成员分配收益，请勿重复分配！");
            }

            try
            {
                orderUserList.ForEach(delegate (AreaMonitor_OrderUsers item) {
                    var userWork = Database.FirstOrDefault<UserWorker>("select * from UserWorker where Id=@Id", new { Id = item.UserIds });
                    // Each dispatched member gets the request amount whose UserId matches
                    // case-insensitively. A member without an entry gets nothing and keeps
                    // DistributeAmount 0.
                    decimal userAmount = request.List.Where(t => t.UserId.ToLower() == item.UserIds.ToLower()).Select(t => t.Amount).FirstOrDefault();

                    if(userAmount > 0)
                    {
                        userWork.totalAmount += userAmount;
                        userWork.totalBalance += userAmount;
                        userWork.onBalance += userAmount;
                        userWork.onAmount += userAmount;

                        var accountLog = new AccountLog
                        {
                            id = Guid.NewGuid(),
                            createTime = DateTime.Now,
                            fromUser = order.shipperName,
                            giveby = 1,
                            orderNo = order.orderNo,
                            remark = "付款",
                            type = 1,
                            userId = Guid.Parse(item.UserIds),
                            brokerage = 0,
                            fromName = "自己",
                            amount = userAmount,
                            parentId = userWork.id,
                            parentName = userWork.name,
                            onAmount = userWork.onAmount,
                            offAmount = userWork.offAmount,
                            totalBalance = userWork.totalBalance,
                            outTransNo = "",
                            userType = 3
                        };

                        Database.Execute("update UserWorker set totalAmount=@totalAmount,totalBalance=@totalBalance,onBalance=@onBalance,onAmount=@onAmount where id=@id", userWork);

                        Database.Insert("AccountLog", "id", accountLog);

                        item.DistributeAmount = userAmount;
                        Database.Execute("update AreaMonitor_OrderUsers set DistributeAmount=@DistributeAmount where Id=@Id", item);
                    }

                });

                decimal selfAmount = 0;

                // The remainder is computed from the whole request sum, including entries for ids
                // that have no dispatch row. In the 500 example, with 200 and 150 assigned, 100 is
                // logged for the monitor as Type 1.
                decimal lastAmount = orderUserAmount - request.List.Sum(t => t.Amount);
                if (lastAmount > 0)
                {
                    selfAmount += lastAmount;

                    var areaLog = new AreaMonitor_AccountLog
                    {
                        Amount = lastAmount,
                        CreateTime = DateTime.Now,
                        Status = 0,
                        UserId = userId,
                        Type = 1
                    };
                    Database.Insert("AreaMonitor_AccountLog", "id", areaLog);
                }
                // The monitor also earns profitOrderRate of the order total as a Type 2 log: 500 ×
                // 0.015 = 7.5, so Balance grows by 107.5 in the example. These logs have Status 0
                // and count toward the withdrawable amount once their month has ended.
                selfAmount += order.totalAmount * profitOrderRate;

                var areaLog1 = new AreaMonitor_AccountLog
                {
                    Amount = order.totalAmount * profitOrderRate,
                    CreateTime = DateTime.Now,
                    Status = 0,
                    UserId = userId,
                    Type = 2
                };
                Database.Insert("AreaMonitor_AccountLog", "id", areaLog1);

                Database.Execute("update AreaMonitor_User set Balance+=@selfAmount where UserId=@UserId", new
                {
                    selfAmount = selfAmount,
                    UserId = userId
                });

                Database.CompleteTransaction();
            }
            catch(Exception ex)
            {
                Database.AbortTransaction();
                WxPayAPI.Log.Error("区域分配金额异常",ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the four promotional materials for a worker. Three are background images with the
        /// worker's mini-program code drawn in, uploaded under a path that contains the worker id.
        /// The fourth is a fixed image.
        /// </summary>
        public List<MaterialResponseModel> DownLoadMaterial(string workerId)
        {
            var entityList = new List<MaterialResponseModel>();
            var userWorker = new UserWorkerService().GetById(workerId);
            entityList.Add(new MaterialResponseModel
            {
                Type = "专属推广码",
                Scene = "扫码下单",
                Explain = "专属推广码可以追踪订单来源，进行分佣",
                ImgUrl = GetImgUrl(DrawImage(AppDomain.CurrentDomain.BaseDirectory + "/imgs/zstgm.png", GetImg(userWorker.tel, 1280), 1408, 1300), "/imgs/zstgm/" + workerId + ".png")
            });
            entityList.Add(new MaterialResponseModel
            {
                Type = "名片正面",
                Scene = "扫码下单",
                Explain = "专属推广码可以追踪订单来源，进行分佣",
                ImgUrl = "https://oss.example/imgs/78216e40e3fdcaedcbf8b0327582cb73.png"
            });
            entityList.Add(new MaterialResponseModel
            {
                Type = "名片反面",
                Scene = "扫码下单",
                Explain = "专属推广码可以追踪订单来源，进行分佣",
                ImgUrl = GetImgUrl(DrawImage(AppDomain.CurrentDomain.BaseDirectory + "/imgs/tz.png", GetImg(userWorker.tel , 380), 650, 80), "/imgs/tz/" + workerId + ".png")
            });
            entityList.Add(new MaterialResponseModel
            {
                Type = "传单",
                Scene = "区域推广",
                Explain = "专属推广码可以追踪订单来源，进行分佣",
                ImgUrl = GetImgUrl(DrawImage(AppDomain.CurrentDomain.BaseDirectory + "/imgs/cd.png", GetImg(userWorker.tel , 600), 200, 1500), "/imgs/cd/" + workerId + ".png")
            });
            return entityList;
        }

        /// <summary>
        /// Generates the mini-program code image for the worker's phone number at the requested
        /// size.
        /// </summary>
        System.Drawing.Image GetImg(string workerTel,int size = 800)
        {
            return new WxPayAPI.MiniProgramPay(null).showHbQrImage(ConfigService.ShipperMiniProgramWxPay_APPID, ConfigService.ShipperMiniProgramWxPay_AppSecret, workerTel, size, ConfigService.IsDev);
        }


        /// <summary>
        /// 上传图片并返回图片地址
        /// </summary>
        private string GetImgUrl(System.Drawing.Image img,string savePath)
        {
            string picUrl;
            using(System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                img.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                picUrl = "data:image/png;base64," + Convert.ToBase64String(memoryStream.ToArray());
            }
            
            using (var stream = Base64StringToStream(picUrl))
            {
                var result = new AliyunOSSHelper(ConfigService.IsDev).PutObject(stream, savePath);
                if (result == false)
                {
                    return string.Empty;
                }
            }

            return "https://oss.example" + savePath;
        }

        /// <summary>
        /// Everything up to and including the first comma is dropped, so both a data URI and a bare
        /// Base64 string decode.
        /// </summary>
        private System.IO.Stream Base64StringToStream(string inputStr)
        {
            if (inputStr.IndexOf(",") > -1)
            {
                inputStr = inputStr.Substring(inputStr.IndexOf(",") + 1);
            }
            var bytes = Convert.FromBase64String(inputStr);
            System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes);
            return stream;

        }


        /// <summary>
        /// 绘制二维码
        /// </summary>
        private System.Drawing.Image DrawImage(string bgPath, System.Drawing.Image qrImg, int startX, int startY)
        {
            byte[] bg = null;
            if (System.IO.File.Exists(bgPath))
            {
                bg = System.IO.File.ReadAllBytes(bgPath);
            }
            else if (bgPath.StartsWith("http"))
            {
                using(var httpClient = new System.Net.WebClient())
                {
                    bg = httpClient.DownloadData(bgPath);
                }
                
            }

            if(bg == null || bg.Length == 0)
            {
                return null;
            }

            System.Drawing.Image ibm = System.Drawing.Image.FromStream(new System.IO.MemoryStream(bg));

            using (System.Drawing.Graphics gg = System.Drawing.Graphics.FromImage(ibm))
            {
                gg.DrawImage(qrImg, new System.Drawing.Rectangle(startX, startY, qrImg.Width, qrImg.Height), 0, 0, qrImg.Width, qrImg.Height, System.Drawing.GraphicsUnit.Pixel);
            }
            
            return ibm;
        }

        /// <summary>
        /// Assigns a new order to the nearest approved monitor whose DistributionRange covers the
        /// given point, by inserting an AreaMonitor_Orders row with status 0. It returns that
        /// monitor's UserId, or the query's empty result when no range covers the point. Any
        /// exception is logged and yields an empty string. Only AreaMonitor_Orders is written here.
        /// </summary>
        public string SetIsAreaUser(string orderNo,decimal lat,decimal lng)
        {
            try
            {
                var userId = Database.ExecuteScalar<string>(@"select UserId from (SELECT top 1 dbo.GetDistance(@lng,@lat,[AreaLng],[AreaLat]) as dis,* FROM [AreaMonitor_User] u WITH(NOLOCK)  WHERE u.Status=2 and dbo.GetDistance(@lng,@lat,[AreaLng],[AreaLat]) < u.DistributionRange order by dis asc) tb", new
                {
                    lat = lat,
                    lng = lng
                });

                if (!string.IsNullOrWhiteSpace(userId))
                {
                    var now = DateTime.Now;

                    var amsModel = new AreaMonitor_Orders
                    {
                        AreaUserId = userId,
                        OrderNo = orderNo,
                        CreateTime = now,
                        Status = 0
                    };

                    Database.Insert("AreaMonitor_Orders", "Id", amsModel);
                }
                return userId;
            }
            catch(Exception ex)
            {
                WxPayAPI.Log.Error("区域班长划分异常",ex.Message + "\r\n" + ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends the new-order push to the worker named in the order's AreaUserId, passing 1 as the
        /// first argument where SetOrderServiceUser passes 2.
        /// </summary>
        public void CompleteAddOrder(string orderNo)
        {
            var model = Database.FirstOrDefault<Order>("select * from [Order] where orderno=@orderno", new { orderno = orderNo });

            var areaWork = Database.FirstOrDefault<UserWorker>("select * from UserWorker where id=@id", new { id = model.AreaUserId });

            new OrderService().PushAreaWorkerOrderMsg(1, areaWork, model, 5, 1, true);
        }

        /// <summary>
        /// Moves the monitor's center point, which later distance lookups use. It returns true
        /// whether or not a row was updated.
        /// </summary>
        public bool UpdateArea(string userId,decimal lat,decimal lng, string city, string areaName)
        {
            Database.Execute("update AreaMonitor_User set City=@City,Area=@Area,AreaLat=@AreaLat,AreaLng=@AreaLng where UserId=@UserId", new
            {
                AreaLat = lat,
                AreaLng = lng,
                UserId = userId,
                City = city,
                Area = areaName
            });
            return true;
        }

        /// <summary>
        /// While DisableWithdraw is set, MoveToBanlance refuses every move.
        /// </summary>
        public bool setDisableWithdraw(string userId)
        {
            var result = Database.Execute("update AreaMonitor_User set DisableWithdraw=1 where UserId=@UserId", new { UserId = userId }) > 0;
            return result;
        }

        /// <summary>
        /// Clearing the flag is the only way in this class to let MoveToBanlance get past the
        /// withdrawal check.
        /// </summary>
        public bool clearDisableWithdraw(string userId)
        {
            var result = Database.Execute("update AreaMonitor_User set DisableWithdraw=0 where UserId=@UserId", new { UserId = userId }) > 0;
            return result;
        }

        #endregion
        /// <summary>
        /// The field is static, so AddMember serializes across all instances of the service in this
        /// process, whereas SetOrderServiceUser locks on the instance.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// 区域班长分润订单比例
        /// </summary>
        private static readonly decimal profitOrderRate = new decimal(0.015);

        /// <summary>
        /// 用来统计数量的分组类型
        /// </summary>
        class UserCountGroupModel
        {
            /// <summary>
            /// 用户id
            /// </summary>
            public string Id { get; set; }

            /// <summary>
            /// 数量统计
            /// </summary>
            public int Count { get; set; }
        }
    }
}
