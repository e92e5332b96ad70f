/*
 * Reads and filters FriendApply rows through ServiceBase and DbHelper.CurrentDb. The list methods
 * return the rows for a workerid or an orderNo, newest createtime first. The single lookups return
 * the first match or null, and IsRepeat counts rows by orderno. Page assembles a WHERE clause from
 * a dictionary: most branches bind named properties of anonymous objects, while the default branch
 * binds positional @n values numbered by count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class FriendApplyService : ServiceBase<FriendApply>
    {
        public List<FriendApply> GetFriendList(string userid)
        {
            // userid is compared with workerid, and the newest createtime comes first.
            string query = " where workerid=@0  order by createtime desc ";
            var list = Query(query, userid);
            return list.ToList();
        }
        public FriendApply GetModelByWorkerId(Guid uid)
        {
            FriendApply model = FirstOrDefault("where workerid=@0", uid);
            return model;
        }

        public List<FriendApply> GetFriendListByNo(string userid)
        {
            // Despite the parameter name, the value is compared with orderNo.
            string query = " where orderNo=@0  order by createtime desc ";
            var list = Query(query, userid);
            return list.ToList();
        }
        public FriendApply GetModel(Guid id)
        {
            FriendApply model = FirstOrDefault("where id=@0", id);
            return model;
        }
        public FriendApply GetModelByFloorNum(int FloorNum)
        {
            FriendApply model = FirstOrDefault("where FloorNum=@0 ", FloorNum);
            return model;
        }
        public FriendApply GetModelByAppIdfa2(string appid, string idfa)
        {
            FriendApply model = FirstOrDefault("where appid=@0 and idfa=@1 and usertype=1", appid, idfa);
            return model;
        }
        public FriendApply GetModelByUserIdAndTel(string userid, string tel)
        {
            // tel is compared with friendIdCard; the result is the first match for this worker, or
            // null.
            FriendApply model = FirstOrDefault("where workerId=@0 and friendIdCard=@1", userid, tel);
            return model;
        }
       

        /// <summary>
        /// True when at least one FriendApply row has this orderno.
        /// </summary>
        public bool IsRepeat(string orderno)
        {
            string sql = "select count(*) from [FriendApply] where orderno=@0";
            int num = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return num > 0;
        }
        /// <summary>
        /// Keys are lower-cased before matching. keywords searches friendname, friendIdCard and
        /// friendtel through the single value Kwd. star and end bound createTime from below and
        /// above and are added even when empty. province, city and village add a clause unless the
        /// value is "-1". Any other non-empty key becomes a LIKE test on that column. Named
        /// branches pass the value unchanged, so wildcards must already be in it: for example,
        /// "%ab%" finds ab anywhere.
        /// </summary>
        public Page<FriendApply> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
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
                                sql += string.Format(" AND (friendname like @Kwd OR friendIdCard like @Kwd OR friendtel like @Kwd)", count);
                                count++;
                                // The anonymous object makes the placeholder resolve by the
                                // property name Kwd instead of by position.
                                parms.Add(new { Kwd = item.Value });
                            }
                            break;
                        case "star":
                            string starttime = item.Value;
                            sql += string.Format(" AND createTime>=@Time", starttime);
                            count++;
                            parms.Add(new { Time = starttime });
                            break;
                        case "province":
                            // "-1" means no selection; any other value, even an empty one, adds a
                            // LIKE test on orderno.
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND orderno like @orderno", item.Value);
                                count++;
                                parms.Add(new { orderno = item.Value });
                            }
                            break;
                        case "city":
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND orderno like @orderno", item.Value);
                                count++;
                                parms.Add(new { orderno = item.Value });
                            }
                            break;
                        case "village":
                            if (item.Value != "-1")
                            {
                                // village filters areaName rather than orderno.
                                sql += string.Format(" AND areaName like @areaName", item.Value);
                                count++;
                                parms.Add(new { areaName = item.Value });
                            }
                            break;
                        case "end":
                            string endtime = item.Value;
                            // The end bound is inclusive, and the value is bound as the raw
                            // string.
                            sql += string.Format(" AND createTime<=@createTime", endtime);
                            count++;
                            parms.Add(new { createTime = endtime });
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
            // orderby is appended verbatim after the filters.
            sql += orderby;
            return DbHelper.CurrentDb.Page<FriendApply>(pageIndex, pageSize, sql, parms.ToArray());
        }
    }
}
