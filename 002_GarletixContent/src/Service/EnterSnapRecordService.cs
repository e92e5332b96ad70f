/*
 * Records, looks up, counts and pages EnterSnapRecord rows, and sums WorkClothesOrder amounts. The
 * filtered queries turn a dictionary of conditions into AND clauses with positional @n arguments.
 * Free-form keys are checked against an identifier pattern before they are used as column names.
 * AddSnapRecord looks up the business user and any record for the same phone, maintenance user
 * type and order, then inserts a new record only when the user exists and no such record does.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Garletix.Content.Model;
using Garletix.Repository;
using Model = Garletix.Content.Model;
namespace Garletix.Content.Service
{
    public class EnterSnapRecordService : ServiceBase<EnterSnapRecord>
    {
        public List<EnterSnapRecord> GetListByno(string no)
        {
            // Returns every record for the order number, newest first.
            string where = " where orderno=@0 order by createtime desc ";
            IEnumerable<EnterSnapRecord> list = Query<EnterSnapRecord>(where, no);

            return list.ToList();
        }
        /// <summary>
        /// Works like Page but without paging: every matching row is returned, ordered by the
        /// appended orderby text.
        /// </summary>
        public List<EnterSnapRecord> GetAllRecordList(Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";
            List<object> obj = new List<object>();
            if (conditions.Count > 0)
            {
                // i counts the appended clauses, so each @n refers to the value at index n in obj.
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            string starTime = item.Value;
                            where += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            obj.Add(starTime);
                            break;
                        // The end value is parsed and moved one day later, so a date-only end
                        // admits every record created on that day; a value DateTime.Parse cannot
                        // read throws a FormatException here.
                        case "end":
                            string endTime = item.Value;
                            where += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            obj.Add(DateTime.Parse(endTime).AddDays(1));
                            break;
                        default:

                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // A key that is not a plain identifier, e.g. "name;x", raises
                                // ArgumentException before it reaches the SQL text; the check only
                                // runs when the value is non-empty.
                                if (!Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_]*\z"))
                                    throw new ArgumentException("Invalid condition key: " + item.Key, "conditions");
                                where += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                obj.Add(item.Value);
                            }
                            break;
                    }

                }
            }
            where += orderby;
            return Query<EnterSnapRecord>(where, obj.ToArray()).ToList();
        }
        /// <summary>
        /// Inserts a record for the receiver phone, maintenance user type and order number, copying
        /// the base-info status and VIP flag from the business user found by userId. Nothing is
        /// written when that user is missing or when a record with the same phone, type and order
        /// already exists.
        /// </summary>
        public void AddSnapRecord(string userId, string receiveName, string receiveTel, string orderNo, string city, string remark, decimal lng = 0, decimal lat = 0)
        {
            var usertel = receiveTel;
            var usertype = (int)EnumHelper.enumUserType.maintenance;
            var usertelname = receiveName;
            UserBusiness usermodel = new UserBusinessService().GetById(userId);
            // GetModelByUserId is given the receiver phone, not userId, and matches it against
            // receiveTel.
            EnterSnapRecord snapmodel = new EnterSnapRecordService().GetModelByUserId(usertel, usertype, orderNo);
            if (snapmodel == null && usermodel != null)
            {
                //注册抓拍
                Model.EnterSnapRecord ESr = new EnterSnapRecord();
                ESr.ReceiveTel = usertel;
                ESr.UserType = usertype;
                ESr.ReceiveName = usertelname;
                ESr.OrderNo = orderNo;
                ESr.BaseInfoStatus = usermodel.baseInfoStatus;
                ESr.IsVipUser = usermodel.isVIPUser;
                ESr.slng = lng;
                ESr.slat = lat;
                // The created time comes from the server's local clock.
                ESr.CreateTime = DateTime.Now;
                ESr.Remark = remark;
                ESr.City = city;
                base.Insert(ESr);
            }
        }
        /// <summary>
        /// ID获取实体对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EnterSnapRecord GetModel(Guid id)
        {
            EnterSnapRecord model = this.FirstOrDefault("where id=@0",id);
            return model;
        }

        /// <summary>
        /// 订单号获取实体对象
        /// </summary>
        /// <param name="orderno"></param>
        /// <returns></returns>
        public EnterSnapRecord GetModelByOrderno(string orderno)
        {
            EnterSnapRecord model = this.FirstOrDefault("where orderno=@0", orderno);
            return model;
        }


        /// <summary>
        /// 根据手机号、用户类型和订单号获取实体对象
        /// </summary>
        /// <returns></returns>
        public EnterSnapRecord GetModelByUserId(string userid, int usertype,string no)
        {
            // The first argument is compared with receiveTel, so callers pass a phone number
            // despite the parameter name; the first matching row is returned, or null.
            string sqlwhere = " where receiveTel=@0 and usertype=@1 and orderno=@2";

            EnterSnapRecord model = this.FirstOrDefault(sqlwhere, userid, usertype, no);
            return model;
        }
				
		
		 /// <summary>
        /// 根据用户id用户类型，获取改用户已抓拍个数是否超限
        /// </summary>
        /// <param name="userid">用户id</param>
        /// <param name="usertype">用户类型类型</param>
        public int GetCountByUserId(string userid, int usertype)
        {
            // Counts records by businessId and user type, not by phone.
            string sql = "select count(*) from [EnterSnapRecord] where businessId=@0 and usertype=@1 ";
            int i = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid, usertype);
            return i;
        }

        /// <summary>
        /// Sums amount over WorkClothesOrder rows with Status=1, not over EnterSnapRecord. The
        /// createtime range is applied only when both the "star" and "end" keys are present, and
        /// both bounds are exclusive. An empty query, or one with a single bound, sums every
        /// Status=1 row.
        /// </summary>
        public decimal GetTotalAmountAsSo(Dictionary<string, string> query)
        {
            if (query.Count > 0)
            {

                var sstartTime = query.ContainsKey("star") ? query["star"] : null;
                var sendTime = query.ContainsKey("end") ? query["end"] : null;
                if (sstartTime != null && sendTime != null)
                {
                    var sql = "select sum(amount) from WorkClothesOrder where Status=1 and createtime>@0 and createtime<@1";
                    return ExecuteScalar<decimal>(sql, sstartTime, sendTime);
                }
                else
                {
                    var sql = "select sum(amount) from WorkClothesOrder where Status=1";
                    return ExecuteScalar<decimal>(sql);
                }
            }
            else
            {
                var sql = "select sum(amount) from WorkClothesOrder where Status=1";
                return ExecuteScalar<decimal>(sql);
            }
        }
        /// <summary>
        /// 查询订单是否重复 
        /// </summary>
        /// <param name="orderno">订单号</param> 
        /// <returns>是否重复</returns>
        public bool IsRepeat(string orderno)
        {
            // True when any record already exists for this order number.
            string sql = "select count(*) from [EnterSnapRecord] where orderno=@0";
            int i = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return i > 0;
        }
        
        /// <summary> 
        /// 列表分页查找符合条件的数据列表 
        /// </summary> 
        /// <returns>ReasultListInfo 列表信息</returns> 
        public Page<EnterSnapRecord> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Pages records filtered by the conditions; unlike GetAllRecordList, the end bound is
            // compared as given, without adding a day.
            string where = " WHERE 1=1 ";
            List<object> obj = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // One value feeds three substring tests through the same @n, so only one
                        // argument is added; e.g. keywords "li" at i=0 matches any receivename,
                        // detailaddr or receivetel containing "li".
                        case "keywords":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND (receivename like '%'+@{0}+'%' OR detailaddr like '%'+@{0}+'%' OR receivetel like '%'+@{0}+'%')", i);
                                i++;
                                obj.Add(item.Value);
                            }
                            break;
                        case "star":
                            string starTime = item.Value;
                            where += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            obj.Add(starTime);
                            break;
                        // gettype is an exact match and, like star and end, is added even when its
                        // value is empty.
                        case "gettype":
                            where += string.Format(" AND gettype=@{0}", i);
                            i++;
                            obj.Add(item.Value);
                            break;
                        case "end":
                            string endTime = item.Value;
                            where += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            obj.Add(endTime);
                            break;
                        default:
                            // Other keys with a value become substring matches on the column of
                            // that name, after the same identifier check as in GetAllRecordList.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (!Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_]*\z"))
                                    throw new ArgumentException("Invalid condition key: " + item.Key, "conditions");
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                obj.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<EnterSnapRecord>(pageIndex, pageSize, where, obj.ToArray());
        }
    }
}
