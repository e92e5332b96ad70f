/*
 * Manages GongfuRecord rows: listing by area, filtered full lists and pages, single lookups, and
 * creation of one record per user. AddGongfu checks the address and then looks the user up through
 * UserBusinessService or UserWorkerService. It also requires at least one VIP setting from the
 * matching correlation service and refuses a second record for the same businessId and type.
 * GetTotalAmountAsSo sums amounts from the WorkClothesOrder table, optionally within a time
 * window. Queries go through ServiceBase or DbHelper.CurrentDb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class GongfuRecordService : ServiceBase<GongfuRecord>
    {
        /// <summary>
        /// 根据城市获取照片类型，如果该类型包含了该区域则返回
        /// </summary>
        public List<GongfuRecord> GetCityPhotoTypeList(string city)
        {
            // Open rows match when areas contain the city text or the fixed text '全国'; results are
            // ordered by sortid ascending.
            string query = " where isopen=1 and (areas like '%'+@0+'%' or areas like '%全国%') order by sortid asc ";
            var list = Query(query, city);
            return list.ToList();
        }
        /// <summary>
        /// Builds the same kind of WHERE clause as Page but returns every matching row as a list.
        /// star sets an inclusive lower bound on createTime, and end sets an upper bound one day
        /// after the parsed date. Every other non-empty key becomes an exact equality test. An end
        /// value that DateTime.Parse cannot read throws FormatException before any query runs.
        /// </summary>
        public List<GongfuRecord> GetAllRecordList(Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            string starttime = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", count);
                            count++;
                            parms.Add(starttime);
                            break;
                        case "end":
                            string endtime = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", count);
                            count++;
                            // Adding one day turns an end date D at 00:00 into D+1 at 00:00, so
                            // rows created at any time on D pass createTime<=@n.
                            parms.Add(DateTime.Parse(endtime).AddDays(1));
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Equality rather than LIKE: the value must match the column
                                // exactly.
                                sql += string.Format(" AND {0}=@{1} ", item.Key, count);
                                count++;
                                parms.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            sql += orderby;
            // Parameters are passed in list order, so parms[n] fills placeholder @n.
            List<GongfuRecord> list = Query(sql, parms.ToArray()).ToList();
            return list;
        }
        public void AddGongfu(string userId, DTEnum.UserType userType, string receiveName, string detailAddr, string receiveTel,string orderNo,string dressSize,string remark)
        {
            // A null, empty or whitespace-only address is rejected before any lookup runs.
            if (string.IsNullOrWhiteSpace(detailAddr))
            {
                throw new BybExecptionExt("地址不能为空");
            }
            var tel = receiveTel;
            // type records the kind of user: 2 for customers and 3 for workers. Any other userType
            // skips both checks below and keeps 2.
            int type = 2;
            var name = receiveName;
            int vipCount = 0;
            if (userType == DTEnum.UserType.customer)
            {
                UserBusiness user = new UserBusinessService().GetById(userId);
                if (user == null)
                {
                    throw new BybExecptionExt("用户不存在");
                }
                type = 2;
                // The customer needs at least one VIP setting; an empty result throws before
                // anything is written.
                var query = new UserVIPSettingCorrelationService().GetVIPSettingByUserId(userId);
                vipCount = query.Count;
                if (!query.Any())
                {
                    throw new BybExecptionExt("请购买会员后提交");
                }
            }
            else if (userType == DTEnum.UserType.worker)
            {
                UserWorker worker = new UserWorkerService().GetById(userId);
                if (worker == null)
                {
                    throw new BybExecptionExt("工人不存在");
                }
                type = 3;
                // The same VIP requirement applies to workers, using the worker correlation
                // service.
                var query = new WorkerVIPSettingCorrelationService().GetVIPSettingByUserId(userId);
                vipCount = query.Count;
                if (!query.Any())
                {
                    throw new BybExecptionExt("请购买会员后提交");
                }
            }
            // One record is allowed per businessId and user type, so an existing row makes the
            // request fail with an exception and nothing is inserted.
            GongfuRecord gong = new GongfuRecordService().GetModelByUserId(userId,type);
            if (gong != null)
            {
                throw new BybExecptionExt("您已经申请过工服");
            }
            GongfuRecord address = new GongfuRecord();
            address.ReceiveTel = tel;
            address.UserType = type;
            address.ReceiveName = name;
            address.DetailAddr = detailAddr;
            address.OrderNo = orderNo;
            // BusinessId stores userId converted by ToGuid, while the lookups above pass userId as
            // a string.
            address.BusinessId = userId.ToGuid();
            address.DressSize = dressSize;
            address.CreateTime = DateTime.Now;
            address.Remark = remark;
            Insert(address);
        }
        public GongfuRecord GetModel(Guid id)
        {
            GongfuRecord model = FirstOrDefault("where id=@0", id);
            return model;
        }
        public GongfuRecord GetModelByOrderno(string orderno)
        {
            GongfuRecord model = FirstOrDefault("where orderno=@0", orderno);
            return model;
        }
        public GongfuRecord GetModelByUserId(string userid,int usertype)
        {
            GongfuRecord model = FirstOrDefault("where businessId=@0 and usertype=@1", userid, usertype);
            return model;
        }
        /// <summary>
        /// Number of rows for this user and type; 0 when there are none.
        /// </summary>
        public int GetCountByUserId(string userid, int usertype)
        {
            string sql = "select count(*) from [GongfuRecord] where businessId=@0 and usertype=@1 ";
            int num = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid, usertype);
            return num;
        }
        // 求和 so
        public decimal GetTotalAmountAsSo(Dictionary<string, string> query)
        {
            // The sum is limited to a time window only when both star and end are present, and
            // then the bounds are strict: createtime>star and createtime<end. If either key is
            // missing, or the dictionary is empty, every WorkClothesOrder row with Status=1 is
            // summed. Both bounds are passed as raw strings.
            if (query.Count > 0)
            {
                string starttime = query.ContainsKey("star") ? query["star"] : null;
                string endtime = query.ContainsKey("end") ? query["end"] : null;
                if (starttime != null && endtime != null)
                {
                    string sql = "select sum(amount) from WorkClothesOrder where Status=1 and createtime>@0 and createtime<@1";
                    return base.ExecuteScalar<decimal>(sql, starttime.ToString(), endtime.ToString());
                }
                else
                {
                    string sql = "select sum(amount) from WorkClothesOrder where Status=1";
                    return base.ExecuteScalar<decimal>(sql);
                }
            }
            else
            {
                string sql = "select sum(amount) from WorkClothesOrder where Status=1";
                return base.ExecuteScalar<decimal>(sql);
            }
        }

        /// <summary>
        /// True when at least one GongfuRecord row has this orderno.
        /// </summary>
        public bool IsRepeat(string orderno)
        {
            string sql = "select count(*) from [GongfuRecord] where orderno=@0";
            int num = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return num > 0;
        }
        /// <summary>
        /// keywords searches receivename, detailaddr and receivetel with one shared parameter. star
        /// and end give inclusive createTime bounds and gettype gives an exact test; these three
        /// are added even for empty values. Other non-empty keys become LIKE tests on the column of
        /// that name. Unlike GetAllRecordList, end is passed as the raw string, with no day added.
        /// </summary>
        public Page<GongfuRecord> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND (receivename like '%'+@{0}+'%' OR detailaddr like '%'+@{0}+'%' OR receivetel like '%'+@{0}+'%')", count);
                                count++;
                                parms.Add(item.Value);
                            }
                            break;
                        case "star":
                            string starttime = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", count);
                            count++;
                            parms.Add(starttime);
                            break;
                        case "gettype":
                            sql += string.Format(" AND gettype=@{0}", count);
                            count++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            string endtime = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", count);
                            count++;
                            parms.Add(endtime);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, count);
                                count++;
                                parms.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            // The caller's ordering text is appended unchanged before paging.
            sql += orderby;
            return DbHelper.CurrentDb.Page<GongfuRecord>(pageIndex, pageSize, sql, parms.ToArray());
        }
    }
}
