/*
 * Queries a user's VIP membership rows in UserVIPSettingCorrelation. It offers a paged list
 * filtered by a dictionary of named conditions and lookups that pick one row for a user under
 * extra constraints, mostly the newest by createTime. It also has a batch query for rows whose VIP
 * status needs resetting.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class UserVIPSettingCorrelationService : ServiceBase<UserVIPSettingCorrelation>
    {
        public Page<UserVIPSettingCorrelation> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Starting with WHERE 1=1 lets every filter append its own AND clause. p is the next
            // placeholder number and must advance in step with list, since @n binds the n-th
            // argument.
            string sql = " WHERE 1=1 ";
            var list = new List<object>();
            if (query.Count > 0)
            {
                int p = 0;
                foreach (KeyValuePair<string, string> item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        // Known keys add their clause even when the value is empty; only the
                        // default branch skips empty values.
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", p);
                            p++;
                            list.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", p);
                            p++;
                            list.Add(item.Value);
                            break;
                        case "viptype":
                            sql += string.Format(" AND orderTypes=@{0}", p);
                            p++;
                            list.Add(item.Value);
                            break;
                        case "userids":
                            // Keeps users who have a DriverPoint row whose city contains the
                            // value.
                            sql += string.Format(" AND userid in ( select userid from DriverPoint where city like '%'+@{0}+'%')", p);
                            p++;
                            list.Add(item.Value);
                            break;
                        case "mycity":
                            // A value of 1 appends 1=2, so the page comes back empty.
                            if (item.Value == "1")
                            {
                                sql += string.Format(" AND 1=2 ");
                            }else  {
                                // Each comma-separated city gets its own placeholder. Example: the
                                // value A,B with p at 0 builds @0,@1, adds A and B to list and
                                // leaves p at 2.
                                string[] citys = item.Value.Split(',');
                                string cityString = "";
                                foreach (var lineItem in citys)
                                {
                                    cityString = cityString + "@" + p + ",";
                                    p++;
                                    list.Add(lineItem);
                                }
                                sql += string.Format(" AND userId in (SELECT  userid from DriverPoint where city  in ({0})) ", cityString.TrimEnd((','))); 
                            }
                            break;
                        case "cartype":
                            sql += string.Format(" AND userid in ( select id from [UserBusiness] where carType=@{0})", p);
                            p++;
                            list.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Any other key is used as the column name, and that column must
                                // contain the value.
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, p);
                                p++;
                                list.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended as-is, so it needs its own leading space and ORDER BY keyword
            // when the last clause ends without a space.
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserVIPSettingCorrelation>(pageIndex, pageSize, sql, list.ToArray());
        }
        public List<UserVIPSettingCorrelation> GetVIPSettingRandList()
        {
            string sql = "select top 5 * from userVIPSettingCorrelation order by  createtime desc ";
            return Query<UserVIPSettingCorrelation>(sql).ToList();
        }
        public List<UserVIPSettingCorrelation> GetVIPSettingByUserId(string userId)
        {
            string sql = "SELECT * FROM UserVIPSettingCorrelation WHERE userId =@0 ORDER BY createTime DESC";
            return Query<UserVIPSettingCorrelation>(sql, userId).ToList();
        }

        public UserVIPSettingCorrelation GetTopOneVIPSettingByUserId(string userId)
        {
            string sql = "SELECT TOP 1 * FROM UserVIPSettingCorrelation WHERE userId =@0 ORDER BY createTime DESC ";
            return FirstOrDefault(sql, userId);
        }

        public UserVIPSettingCorrelation GetTopOneVIPSettingByUserAndCar(string userId,string carid)
        {
            // Limits the lookup to rows whose userVIPGroupSettingId is linked to the car type in
            // UserVIPGroupSettingCorrelation, newest first.
            string sql = "select top 1 * from UserVIPSettingCorrelation where  userid =@0 and userVIPGroupSettingId in(select userVIPGroupSettingId from UserVIPGroupSettingCorrelation where carTypeId =@1)  ORDER BY createTime DESC ";
            return FirstOrDefault(sql, userId,carid);
        }

        public UserVIPSettingCorrelation GetTopOneVIPSettingByOrdertypesAndCar(string userId, string carid,int ordertype)
        {
            // carid is bound to userVIPSettingId here, not to a car type column.
            string sql = "select top 1 * from UserVIPSettingCorrelation where  userid =@0 and userVIPSettingId=@1 and ordertypes=@2  ORDER BY createTime DESC ";
            return FirstOrDefault(sql, userId, carid, ordertype);
        }


        public UserVIPSettingCorrelation GetRecentVip(string userId)
        {
            // Among records that are still running, sorting endTime ascending picks the one that
            // ends soonest.
            string sql = "select top 1 * from UserVIPSettingCorrelation where userid=@0 and endTime>getdate() order by  endTime asc ";
            return FirstOrDefault(sql, userId);
        }


        public UserVIPSettingCorrelation GetTopOneVIPSettingByOrdertypesAndCarSku(string userId, string carid, int ordertype,string sku)
        {
            // Same as the previous lookup, with capatity also required to equal sku.
            string sql = "select top 1 * from UserVIPSettingCorrelation where  userid =@0 and userVIPSettingId=@1 and ordertypes=@2 and capatity=@3  ORDER BY createTime DESC ";
            return FirstOrDefault(sql, userId, carid, ordertype, sku);
        }

        

        /// <summary>
        /// 根据用户id获取最新一条100的会员记录
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public UserVIPSettingCorrelation GetHundredVIPSettingByUserId(Guid userId)
        {
            string sql = "SELECT TOP 1 * FROM UserVIPSettingCorrelation WHERE userId=@0 and serviceDays=100  ORDER BY createTime DESC ";
            return FirstOrDefault(sql, userId);
        }

        /// <summary>
        /// 跑批重置司机会员状态为普通司机
        /// </summary>
        /// <returns></returns>
        public List<UserVIPSettingCorrelation>  GetDriverVIPSettingStatusReset()
        {
            // UNION ALL joins two sets: expired records of users still flagged isVIPUser = 1, and
            // every record of users who own more than one record. Duplicates are kept, so a record
            // in both sets is returned twice.
            string sql = "SELECT UC.* FROM [UserVIPSettingCorrelation] AS UC INNER JOIN [UserBusiness] AS U ON UC.userId =U.id AND U.isVIPUser =1 AND UC.endTime <=GETDATE() UNION ALL(SELECT * FROM [UserVIPSettingCorrelation] WHERE userId IN (SELECT userId FROM [UserVIPSettingCorrelation] GROUP BY userId HAVING COUNT(*)>1))";
            return Query<UserVIPSettingCorrelation>(sql).ToList();
        }
    }
}
