/*
 * Keeps per-driver monthly bonus records in the DriverBonus table and works out tiered order-count
 * rewards. Besides basic create, update, delete, paging and top-N queries, it has two reward
 * flows. GetbondsInfo(Order) picks the configured tier that the driver's finished-order count has
 * reached and inserts a status 0 record for it. It then calls setAwardInfo, which moves the
 * month's status 0 records to status 1 and adds their total to the driver's running bonus.
 * GetbondsInfo(string) works from fixed 10/20/30 order tiers, writes a status 0 record for the
 * current tier through SaveBonusInfo, and summarises the month. Both flows see only the current
 * calendar month, because each reads records through GetListByUserid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Content.Dto;
using System.Data.SqlClient;
using Garletix.Common;
using System.Data;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 司机提成服务
    /// </summary>
    public class DriverBonusService : ServiceBase<DriverBonus>
    {
        /// <summary>
        /// 新增提成记录
        /// </summary>
        /// <param name="model"></param>
        public void Add(DriverBonus model)
        {
            this.Insert(model);
        }

        /// <summary>
        /// 修改提成记录
        /// </summary>
        /// <param name="model"></param>
        public void Modify(DriverBonus model)
        {
            this.Update(model);
        }

        /// <summary>
        /// 修改字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Boolean UpdateFiled(string strWhere)
        {
            // The argument is placed straight after "set", so it must hold the column assignments
            // and any where clause; text with no where clause updates every row, and the method
            // returns true when at least one row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = string.Format("update [DriverBonus] set {0}", strWhere);
            int result = this.Execute(strSql);
            return result > 0;
        }

        public Boolean Remove(string id)
        {
            // Any exception from Delete is turned into false; true only means Delete did not
            // throw, not that a row with this id existed.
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
        /// 获取单个司机奖励明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DriverBonus GetModel(long id)
        {
            // Returns the first row whose id matches the given id.
            return this.FirstOrDefault("where id=@0", id);
        }

        /// <summary>
        /// 获取司机本月奖励金额明细
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<DriverBonus> GetListByUserid(string userid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT * FROM DriverBonus");
            strSql.Append(" WHERE  userid =@0");
            // This bound is midnight on the 1st of the current month. The code takes the previous
            // month, keeps its "yyyy-mm-" prefix from style 120, appends "01", and adds one month
            // back.
            strSql.Append(" AND createTime >= dateadd(MONTH,1,convert(datetime,convert(varchar(8),dateadd(month,-1,getdate()),120)+'01',120))");
            // This bound is the first moment of next month minus 3 ms, the last datetime tick of
            // the current month, so rows from later months are left out.
            strSql.Append(" AND createTime <= dateadd(ms, -3, DATEADD(mm, DATEDIFF(m, 0, getdate()) + 1, 0))");
            strSql.Append(" ORDER BY createTime");

            var list = this.Query<DriverBonus>(strSql.ToString(),userid);

            return list.ToList();
        }

        /// <summary>
        /// 获取司机一个级别的本月提成信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public DriverBonus GetModelByUserid(string userid,string level)
        {
            // DATEDIFF in months equals 0 only when createTime falls in the same calendar month
            // and year as now; level is compared as the string the caller passes.
            string strWhere = " SELECT * FROM DriverBonus WHERE userId=@0 AND level=@1 AND DATEDIFF(MONTH,createTime,GETDATE())=0 "; 
            return this.FirstOrDefault(strWhere, userid, level);
        }

        /// <summary>
        /// 根据指定的条件获取数据库记录数
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns></returns>
        public int GetListCount(string name, string city, string searchTime)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT COUNT(DISTINCT(D.USERID)) FROM [DriverBonus] AS D,[UserBusiness]  AS E");
            // The comma join with this condition counts only bonus rows whose userId matches a
            // UserBusiness id, and DISTINCT counts each driver once, however many bonus rows they
            // have.
            strSql.Append(" WHERE  E.id=D.userId");
            //修改为当前月的统计数据
             strSql.Append(" AND D.finishedTime <= dateadd(ms, -3, DATEADD(mm, DATEDIFF(m, 0, getdate()) + 1, 0)) AND(E.name LIKE '%' + @0 + '%' OR E.tel LIKE '%' + @0 + '%') AND E.city LIKE'%' + @1 + '%' AND CONVERT(varchar(7),D.finishedTime, 120 ) like '%'+@2+'%'");

            // Null filters become empty strings, so '%'+''+'%' matches any non-null value.
            // searchTime is matched against finishedTime formatted as yyyy-mm, so a year-month
            // string narrows the count to that month. Rows with a null finishedTime fail the date
            // comparison and are never counted.
            return this.ExecuteScalar<int>(strSql.ToString(), name ?? string.Empty, city ?? string.Empty, searchTime ?? string.Empty);
        }

        /// <summary>
        /// 获取市场人员微信详情页的明细数据列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Page<DriverBonus> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";
            List<object> args = new List<object>();
            if (conditions.Count > 0)
            {
                // appendIndex grows only when a condition is added, so each @n placeholder matches
                // its position in args; for example {"a":"x","b":"","c":"y"} gives a like @0 and c
                // like @1, with args ["x","y"].
                int appendIndex = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // The lowercased key only feeds the switch, which has just a default branch;
                    // the SQL uses the key as given, so keys must be real column names.
                    string condition = item.Key.ToLower();
                    switch (condition)
                    {
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, appendIndex);
                                appendIndex++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended as raw text after the filters, so it must begin with its own
            // ORDER BY or be empty.
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<DriverBonus>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        /// <summary>
        /// 获取前几条数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<DriverBonus> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count becomes the TOP value directly; the where and orderBy defaults give the newest
            // ids first when the caller passes nothing.
            string strSql = string.Format("select top {0} * from [DriverBonus] where {1} order by {2}", count, where, orderBy);
            var list = this.Query<DriverBonus>(strSql);
            return list.ToList();
        }

        /// <summary>
        /// 通过存储过程查询   UserDriverBondsDetail
        /// </summary>
        /// <param name="keywords"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<UserDriverBondsDetailInfo> getUserListByDriverBondsInProc(string keywords, int pageSize, int pageIndex, out int totalCount, string city, string searchTime )
        {
            SqlParameter inparam = new SqlParameter("@inparam", SqlDbType.NVarChar);
            inparam.Direction = ParameterDirection.Input;
            inparam.Value = keywords;
            SqlParameter prmCityName = new SqlParameter("@cityName", SqlDbType.NVarChar);
            prmCityName.Direction = ParameterDirection.Input;
            prmCityName.Value = city;
            SqlParameter prmPageSize = new SqlParameter("@pageSize", SqlDbType.Int);
            prmPageSize.Direction = ParameterDirection.Input;
            prmPageSize.Value = pageSize;
            SqlParameter prmPageIndex = new SqlParameter("@pageIndex", SqlDbType.Int);
            prmPageIndex.Direction = ParameterDirection.Input;
            prmPageIndex.Value = pageIndex;
            SqlParameter searchTimePrm = new SqlParameter("@searchTime", SqlDbType.NVarChar);
            searchTimePrm.Direction = ParameterDirection.Input;
            searchTimePrm.Value = searchTime;
            SqlParameter prmTotalCount = new SqlParameter("@totalCount", SqlDbType.Int);
            prmTotalCount.Direction = ParameterDirection.Output;
            // The @0..@5 placeholders bind by position to the arguments passed on the next line.
            // That order is keywords, pageSize, pageIndex, the totalCount output, city, then
            // searchTime, and it must match the procedure's parameter order.
            string sql = "EXEC [dbo].[GetDriverBondsDetailInfo] @0,@1,@2,@3 OUTPUT,@4,@5";
            var result = DbHelper.CurrentDb.Query(sql, inparam, prmPageSize, prmPageIndex, prmTotalCount, prmCityName, searchTimePrm);
            int count = 0;

            // The output parameter is only filled after the query runs, so it is read afterwards;
            // a value that does not parse leaves totalCount at 0.
            int.TryParse(prmTotalCount.Value.ToString(), out count);
            totalCount = count;
            return FillModel(result.Tables[0]);
        }
        private List<UserDriverBondsDetailInfo> FillModel(DataTable dt)
        {
            var list = new List<UserDriverBondsDetailInfo>();
            // A null or empty table yields an empty list rather than null.
            if (dt == null || dt.Rows.Count == 0)
            {
                return list;
            }
            foreach (DataRow dr in dt.Rows)
            {
                    UserDriverBondsDetailInfo modelItem = new UserDriverBondsDetailInfo();
                    for (int i = 0; i < dr.Table.Columns.Count; i++)
                    {
                        // Each column is matched to a property with the exact same name; columns
                        // with no such property are skipped.
                        var property = modelItem.GetType().GetProperty(dr.Table.Columns[i].ColumnName);

                        // DBNull cells are skipped and leave the property at its default. A cell
                        // whose type cannot be assigned to the property makes SetValue throw.
                        if (property != null && dr[i] != DBNull.Value)
                            property.SetValue(modelItem, dr[i], null);
                    }
                list.Add(modelItem);
            }
            return list;
        }

        /// <summary>
        /// 完成订单后获取司机奖励信息
        /// </summary>
        /// <param name="orderNo"></param>
        public void GetbondsInfo(Order order)
        {
            //// 判断城市是否存在配置
            long? cityId = new AreaService().GetAreaByName(order.areaName)?.cityId;
            // cityId stays null when no area matches areaName, and the award settings are then
            // looked up with a null city id.
            CarTypeDictionary carType = new CarTypeDictionaryService().GetModelByCarCode(order.carType.ToString());
            // 判断城市奖励设置
            List<DriverOrderAwardSetting> sampleAwardList = new DriverOrderAwardSettingService().GetListByAreaIdAndCarTypeId(cityId.HasValue ? cityId.Value.ToString() : null, carType.id);
            // 获得当前订单数
            int finishedOrderCount = new OrderService().GetDriverFinishedOrderListInTime(order.businessId.Value.ToString());
            // The reward flow needs at least one finished order this month and at least one award
            // setting for this city and car type; otherwise nothing is written.
            if (finishedOrderCount > 0 && (sampleAwardList?.Any() ?? false))
            {
                // 获取line实体
                DriverOrderAwardSetting sampleLeaveInfo = sampleAwardList.Where(s => s.finishedOrderCount <= finishedOrderCount).OrderByDescending(s => s.finishedOrderCount).FirstOrDefault();
                // The chosen tier is the highest one whose finishedOrderCount is at or below the
                // driver's count; with tiers of 10, 20 and 30 and a count of 25, the tier of 20 is
                // picked. With 5 orders no tier matches, nothing is inserted, and setAwardInfo
                // still runs.
                if (sampleLeaveInfo != null)
                {
                    // 是否有获奖记录
                    List<DriverBonus> userBonusList = GetListByUserid(order.businessId.ToString());
                    // The list is limited to this month's records, so a tier won in an earlier
                    // month does not block a new record.
                    if (userBonusList?.Any() ?? false)
                    {
                        //查询当月该订单数下是否已经获奖,存在获奖记录则不再记录
                        if (userBonusList.Exists(s => s.level == sampleLeaveInfo.leavelCode.ToInt() || s.orderCount == sampleLeaveInfo.finishedOrderCount))
                        {
                            // Leaving here skips setAwardInfo too, so a repeated completion at an
                            // already-recorded tier changes no statuses.
                            return;
                        }
                    }
                    // 未获奖则加入获奖记录
                    var result = DbHelper.CurrentDb.Insert(new DriverBonus
                    {
                        userId = order.businessId.Value,
                        status = 0,
                        orderCount = sampleLeaveInfo.finishedOrderCount,
                        amount = sampleLeaveInfo.awardAmount,
                        level = sampleLeaveInfo.leavelCode.ToInt(),
                        createTime = DateTime.Now,
                    });
                }
                //修改获取奖励后的记录状态
                setAwardInfo(order.businessId.Value.ToString(), sampleAwardList.Sum(s => s.awardAmount));
            }
            // setAwardInfo receives the sum of every configured tier's awardAmount, not only the
            // chosen tier's amount.
            return;
        }

        /// <summary>
        /// 修改获取奖励后的记录状态
        /// </summary>
        /// <param name="driverId"></param>
        /// <param name="sampleAwardAmount"></param>
        private void setAwardInfo(string driverId, decimal sampleAwardTotalAmount)
        {
            // 获取本月获奖记录
            List<DriverBonus> userBonusList = new DriverBonusService().GetListByUserid(driverId);
            // With no records this month, no status changes and no accumulated bonus update
            // happen.
            if (userBonusList?.Any() ?? false)
            {
                // 判断本月是否已领取
                if (userBonusList.Sum(s => s.amount) > sampleAwardTotalAmount && userBonusList.Exists(s => s.status == 1))
                {
                    // Processing stops only when both are true: the month's amounts already exceed
                    // the total of all tiers, and some record is already status 1.
                    return;
                }
                // Only the amounts moved to status 1 in this call are added here, so earlier
                // status 1 records are not counted twice in SetDriverBonus.
                decimal awardAmount = 0.0m;
                // 修改获奖记录状态为已经获奖
                foreach (var item in userBonusList)
                {
                    // Records with status 0 and a positive amount are changed. For example, with
                    // one status 1 record of 200 and one status 0 record of 200, only the second
                    // changes and 200 is passed on.
                    if (item.status.Equals(0) && item.amount > 0m)
                    {
                        awardAmount += item.amount;
                        // 改获奖状态
                        item.status = 1;
                        // finishedTime records when the change to status 1 happened; GetListCount
                        // filters and groups on it.
                        item.finishedTime = DateTime.Now;
                        // Each changed record is saved on its own before the running total is sent
                        // to the user service, which is called even when the total is 0.
                        DbHelper.CurrentDb.Save(item);
                    }
                }

                // 司机累计获奖
                AppService.UserBusinessService.SetDriverBonus(driverId, awardAmount);
            }
        }

        /// <summary>
        /// 获取司机本月奖励金额记录
        /// </summary>
        /// <returns></returns>
        public DriverBonusInfoOutput GetbondsInfo(string userid)
        {
            // 获取本月奖励记录
            List<DriverBonus> userBonusList = GetListByUserid(userid);

            // 获取司机本月完成订单数
            int? finishedOrderCount = new OrderService().GetDriverFinishedOrderListInTime(userid);

            // 获取司机奖励级别
            int driverOrderLevel = GetOrderLevel(finishedOrderCount.Value);

            // 获取司机当前等级奖励信息
            DriverBonusLeaveInfo driverLeaveCurrentInfo = GetBonusLeave((DriverBonusLeave)driverOrderLevel);

            // 获取司机下一级别奖励信息
            DriverBonusLeaveInfo driverLeaveNextLeaveInfo = GetBonusLeave((DriverBonusLeave)(driverOrderLevel == 3 ? 3 : driverOrderLevel + 1));

            // The level comes from GetOrderLevel, 0 to 3, cast to DriverBonusLeave. The next level
            // is capped at 3. GetBonusLeave returns null for any value outside its three cases, so
            // no record is written below the first tier.
            if (driverLeaveCurrentInfo != null)
            {
                // 初始化提成记录
                SaveBonusInfo(userid, driverLeaveCurrentInfo, userBonusList);
            }

            // 更新本月奖励
            userBonusList = GetListByUserid(userid);
            // The list is read again after SaveBonusInfo, so the sums below include the record it
            // just wrote. leftOrderCount is the next tier's order target: 15 finished orders
            // against a next tier of 20 gives 5 left.
            int leftOrderCount = driverLeaveNextLeaveInfo.finishedOrderCount;
            // leftAmount is the next tier's base 200; it does not include the catch-up amounts
            // that SaveBonusInfo adds.
            decimal leftAmount = driverLeaveNextLeaveInfo.bonusAmount;
            // 发布时间间隔内产生的奖励
            decimal currentTotalAmount = userBonusList.Where(s => s.status == 0).Sum(s => s.amount);
            // 最终领取
            decimal TotalAmountByMonth = userBonusList.Where(s => s.status == 1).Sum(s => s.amount);
            // The output's currentTotalAmount holds the status 1 sum. TotalAmountByMonth is 600
            // once status 0 plus status 1 reaches 600, and 0 otherwise. status is 2 at 600 or
            // more, 1 at 100 or more, and 0 below that. For example, 200 + 200 = 400 gives status
            // 1 and TotalAmountByMonth 0. From 30 orders on, the remaining orders and amount are
            // reported as 0.
            DriverBonusInfoOutput result = new DriverBonusInfoOutput
            {
                finishedOrderCount = finishedOrderCount.Value,
                leftOrderCount = finishedOrderCount >= 30 ? 0 : leftOrderCount - finishedOrderCount.Value,
                currentTotalAmount = TotalAmountByMonth,
                leftAmount = finishedOrderCount >= 30 ? 0 : leftAmount,
                TotalAmountByMonth = currentTotalAmount + TotalAmountByMonth >= 600 ? 600 : 0,   // 领取的完成订单数奖励
                status = currentTotalAmount + TotalAmountByMonth >= 600 ? 2 : currentTotalAmount + TotalAmountByMonth >= 100 ? 1 : 0 // 0:为获取到提成 1:已获取到提成   2:已经领取到完成订单数奖励
        };

            return result;
        }

        private DriverBonusLeaveInfo GetBonusLeave(DriverBonusLeave leave)
        {
            // A new object is built on each call, so SaveBonusInfo can raise bonusAmount without
            // changing the values other calls get.
            DriverBonusLeaveInfo driverBonusLeaveInfo = new DriverBonusLeaveInfo();
            switch (leave)
            {
                // Each case adds 200; the only difference between tiers is the order target, 10,
                // 20 or 30.
                case DriverBonusLeave.LeaveOne:
                    driverBonusLeaveInfo.bonusLeave = 1;
                    driverBonusLeaveInfo.bonusAmount = 200m;
                    driverBonusLeaveInfo.finishedOrderCount = 10;
                    break;
                case DriverBonusLeave.LeaveTwo:
                    driverBonusLeaveInfo.bonusLeave = 2;
                    driverBonusLeaveInfo.bonusAmount = 200m;
                    driverBonusLeaveInfo.finishedOrderCount = 20;
                    break;
                case DriverBonusLeave.LeaveThree:
                    driverBonusLeaveInfo.bonusLeave = 3;
                    driverBonusLeaveInfo.bonusAmount = 200m;
                    driverBonusLeaveInfo.finishedOrderCount = 30;
                    break;
                default:
                    driverBonusLeaveInfo = null;
                    break;
            }
            return driverBonusLeaveInfo;
        }

        /// <summary>
        /// 初始化提成记录
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="leaveInfo"></param>
        private void SaveBonusInfo(string userid, DriverBonusLeaveInfo leaveInfo, List<DriverBonus> userBonusList)
        {
            // When status 0 records exist, the id of the newest one is reused, so the save below
            // carries that record's id; otherwise Guid.Empty is used.
            var bonusId = (userBonusList == null || userBonusList.Any(s => s.status == 0))
                ? userBonusList.Where(s => s.id != null && s.status == 0).OrderByDescending(s => s.createTime).FirstOrDefault().id : Guid.Empty;
            // Nothing is written if a status 1 record already exists at this level.
            if (!userBonusList.Exists(s => s.level.Equals(leaveInfo.bonusLeave) && s.status == 1))
            {
                // Level 3 adds 200 for each lower level with no status 1 record, so reaching 30
                // orders with nothing yet at status 1 gives 200 + 200 + 200 = 600.
                if (leaveInfo.bonusLeave == 3)
                {
                    if (!userBonusList.Exists(s => s.level.Equals(1) && s.status == 1))
                    {
                        leaveInfo.bonusAmount += 200;
                    }
                    if (!userBonusList.Exists(s => s.level.Equals(2) && s.status == 1))
                    {
                        leaveInfo.bonusAmount += 200;
                    }
                }
                // Level 2 adds 200 when level 1 has no status 1 record, giving 400; if level 1 is
                // already status 1, the amount stays 200.
                if (leaveInfo.bonusLeave == 2)
                {
                    if (!userBonusList.Exists(s => s.level.Equals(1) && s.status == 1))
                    {
                        leaveInfo.bonusAmount += 200;
                    }
                }
                // The record is written as status 0 with createTime now, which keeps it inside
                // this month's GetListByUserid window.
                new DriverBonusService().Save(new DriverBonus
                {
                    id=bonusId,
                    userId = userid.ToGuid(),
                    status = 0,
                    orderCount = leaveInfo.finishedOrderCount,
                    amount = leaveInfo.bonusAmount,
                    level = leaveInfo.bonusLeave,
                    createTime = DateTime.Now
                });
            }
        }

        private int GetOrderLevel(int finishedOrderCount)
        {
            // The count maps to a level: 0 to 9 gives 0, 10 to 19 gives 1, 20 to 29 gives 2, and
            // 30 or more gives 3; negative counts also give 0.
            int orderLevel = 0;
            if (finishedOrderCount >= 10 && finishedOrderCount < 20)
            {
                orderLevel = 1;
            }
            else if (finishedOrderCount >= 20 && finishedOrderCount < 30)
            {
                orderLevel = 2;
            }
            else if (finishedOrderCount >= 30)
            {
                orderLevel = 3;
            }
            return orderLevel;
        }
    }
}
