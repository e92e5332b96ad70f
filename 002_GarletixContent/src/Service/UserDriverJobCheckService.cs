/*
 * Reads and writes UserDriverJobCheck rows, each tying a user (userid) to a vehicle or worker type
 * (code, workerTypeId) with a review status, vehicle details, location, price and free-snap
 * counters. Most list methods turn a key/value condition dictionary into a WHERE fragment with
 * numbered placeholders and pass it to the paging helper or to Query. WorkerAddCheckInfo,
 * WorkerCancelCheckInfo and WorkerAddNoPicCheckInfo move a user's review records between states,
 * each save wrapped in its own transaction. WorkerAddCheckInfo first turns image URLs into picture
 * ids through GetImgId and FormatContent. The remaining methods are single-row lookups, counts and
 * one-column update setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using System.Data.SqlClient;
using Garletix.Content.Dto;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 司机
    /// </summary>
    public class UserDriverJobCheckService : ServiceBase<UserDriverJobCheck>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(UserDriverJobCheck model)
        {
            // Inserts the model as a new row through the base class; the model must carry any key
            // the table needs.
            Insert(model);
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        public void Modify(UserDriverJobCheck model)
        {
            // Writes the model back through the base class, matching the existing row by its key.
            Update(model);
        }

        /// <summary>
        /// Returns true when at least one row was changed by the built statement.
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            // strWhere goes straight after SET, so it has to hold the assignments and any WHERE
            // clause, e.g. "status=1 where id='A'" gives "update [UserDriverJobCheck] set status=1
            // where id='A'".
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [UserDriverJobCheck] set {0}", strWhere);
            var res = Execute(sql);
            return res > 0;
        }

        /// <summary>
        /// Returns false instead of throwing when the delete fails, so callers looping over ids
        /// (see Delete) carry on past a bad id.
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Deletes by primary key through the base class; deleting an id with no matching
                // row still reaches return true.
                base.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="conditions">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public Page<UserDriverJobCheck> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The fragment starts with WHERE and has no select list; the paging call at the end is
            // handed only this filter plus the order text.
            string sql = " WHERE 1=1 ";
            var args = new List<object>();
            // conditions must not be null, since Count is read before anything else; an empty
            // dictionary leaves just the always-true " WHERE 1=1 ".
            if (conditions.Count > 0)
            {
                // i is the next placeholder number and only grows when a value is added to args,
                // so @0, @1… and args stay aligned; e.g. {name:"Li", star:"S"} gives "… like @0 or
                // tel like @0 ) AND createTime>=@1" with args ["Li","S"].
                int i = 0;
                foreach (var item in conditions)
                {
                    // Keys are matched lowercased, so "Name", "NAME" and "name" all take the same
                    // case.
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // One placeholder serves both name and tel, so one value fills both;
                            // no % is added here, so the value matches exactly unless the caller
                            // puts wildcards in it.
                            sql += string.Format(" AND ( name like @{0} or tel like  @{0} ) ", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        // The named cases add their clause even when the value is empty, unlike
                        // the default branch below.
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "areaname":
                            string areaname = item.Value;
                            sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(areaname);
                            break;
                        case "city":
                            string city = item.Value;
                            // city is not a column of this table here; rows are kept when their id
                            // appears as a userId in UserPoint with a matching city substring.
                            sql += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like '%'+@{0}+'%' ) ", i);
                            i++;
                            args.Add(city);
                            break;

                        // Any other key becomes a column name compared by equality; empty or null
                        // values are skipped entirely and use up no placeholder number.
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            // orderby is appended as is, so it has to begin with a space and its own "order by"
            // text; null or empty adds nothing and the row order is left to the database.
            sql += orderby;
            // The current database's paging call returns the requested page with its total count,
            // using args positionally for @0, @1….
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(pageIndex, pageSize, sql, args.ToArray());
        }
        /// <summary>
        /// 根据条件查询司机信息
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="conditions">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public Page<UserDriverJobCheck> GetWorkerList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Same fragment building as Page, with a wider name search and area, status and level
            // filters.
            string sql = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        //查找姓名
                        case "name":
                            // The single value is matched as a substring of name, tel or carNo;
                            // e.g. "12" matches a carNo containing "12" even when name and tel do
                            // not.
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "province":
                            // "-1" means no filter for this level; province, city and village all
                            // test the same areaName column, so giving several requires areaName
                            // to contain each value.
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                        case "city":
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                        case "village":
                            if (item.Value != "-1")
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        // status is matched by equality with the string value, which the database
                        // converts to the column's type.
                        case "status":
                            string status = item.Value;
                            sql += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        // Level filter goes through UserLeavelCorrelation, where the linking
                        // column is useId and the level column userLeavelId.
                        case "userleavelid":
                            string userlevelId = item.Value;
                            sql += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userlevelId);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(pageIndex, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// 获取指定数目的记录
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<UserDriverJobCheck> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count is formatted into TOP, so 0 returns an empty list and a negative value makes
            // the statement fail.
            string sql = string.Format("select top {0} * from [UserDriverJobCheck] where {1} order by {2}", count, where, orderBy);
            return Query<UserDriverJobCheck>(sql).ToList();
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="conditions">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public List<UserDriverJobCheck> GetAllList(Dictionary<string, string> conditions, string orderby)
        {
            // Unpaged twin of the filtered queries: the same kind of fragment goes to Query, which
            // returns every matching row at once.
            string sql = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        // Here city is compared directly against a city column of this table, not
                        // through UserPoint as in Page.
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            // Query receives a fragment beginning with WHERE, leaving the select list to the data
            // layer as with the paging call.
            return Query<UserDriverJobCheck>(sql, args.ToArray()).ToList();
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="conditions">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public List<UserDriverJobCheck> GetAllWorkerList(Dictionary<string, string> conditions, string orderby)
        {
            // Unpaged list that adds exact validateStatus and isValidate filters to the name, city
            // and time filters of GetAllList.
            string sql = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        // validatestatus and isvalidate are compared by equality; an empty value
                        // still adds a clause and so matches only rows equal to the empty value
                        // after conversion.
                        case "validatestatus":
                            string validateStatus = item.Value;
                            sql += string.Format(" AND validateStatus=@{0}", i);
                            i++;
                            args.Add(validateStatus);
                            break;
                        case "isvalidate":
                            string isValidate = item.Value;
                            sql += string.Format(" AND isValidate=@{0}", i);
                            i++;
                            args.Add(isValidate);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            return Query<UserDriverJobCheck>(sql, args.ToArray()).ToList();
        }

        /// <summary>
        /// Paged list whose name filter goes through UserWorker and which can also filter by worker
        /// type id and status.
        /// </summary>
        public Page<UserDriverJobCheck> GetPageWorkerList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // Rows are kept when userid belongs to a UserWorker row whose name or
                            // tel contains the value; the @i placeholder is used twice with one
                            // argument.
                            sql += string.Format(" AND userid in  (select id from UserWorker where   name like '%'+@{0}+'%' or tel like '%'+@{0}+'%')", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        // The key worktype maps to the workertypeid column by equality.
                        case "worktype":
                            sql += string.Format(" AND workertypeid = @{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "status":
                            sql += string.Format(" AND status = @{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "end":
                            // The upper createTime bound is exclusive here (<), while the other
                            // methods use <=; passing the start of the next day therefore covers
                            // the whole previous day.
                            sql += string.Format(" AND createTime<@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(pageIndex, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// Counts rows matching the conditions; the inner joins drop users with no UserPoint or no
        /// Device row and count a user once per matching Device and UserPoint pair.
        /// </summary>
        public int GetCurrentUserCount(Dictionary<string, string> conditions)
        {
            // No WHERE follows the joins, so each appended " AND …" clause becomes part of the ON
            // condition of the Device join.
            string sql = @"SELECT COUNT(1) FROM [UserDriverJobCheck] A INNER JOIN UserPoint B ON A.id=B.userId INNER JOIN Device D on A.id=D.userid ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "city":
                            sql += string.Format(" AND B.city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND A.createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND A.createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        // terminaltype filters on the Device appType column, so only users with a
                        // device of that app type are counted.
                        case "terminaltype":
                            string terminaltype = item.Value;
                            sql += string.Format(" AND D.appType=@{0}", i);
                            i++;
                            args.Add(terminaltype);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }


            // ExecuteScalar reads the single COUNT value as an int.
            return ExecuteScalar<int>(sql, args.ToArray());
        }

        /// <summary>
        /// Returns a page of approved rows (status=1) with a positive price in one area, newest
        /// first, narrowed by code and capatity when given.
        /// </summary>
        public Page<UserDriverJobCheck> GetCarList(int pageIndex, int pageSize, int code, string unit, string city)
        {
            // Base query uses only @0; the extra arguments passed below are then not referenced.
            string sql = @"SELECT * FROM [UserDriverJobCheck] WHERE  areaname=@0 and status=1 and price>0   order by createtime desc";

            // A positive code adds an exact code match as @1; zero or negative leaves code
            // unfiltered.
            if (code > 0)
            {
                sql = @"SELECT * FROM [UserDriverJobCheck] WHERE  areaname=@0  and status=1  and price>0  and code=@1   order by createtime desc";
            }
            // A non-empty unit switches to the statement that also matches code, whatever its
            // value; e.g. code 0 with unit "5" requires code=0 and capatity="5".
            if (!string.IsNullOrEmpty(unit))
            {
                sql = @"SELECT * FROM [UserDriverJobCheck] WHERE  areaname=@0  and status=1 and price>0   and code=@1 and capatity=@2  order by createtime desc";

            }

            // The arguments are always passed in the order city, code, unit so that @0, @1 and @2
            // line up with whichever statement was chosen.
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(pageIndex, pageSize, sql, city, code, unit);
        }

        /// <summary>
        /// Counts every row flagged isVIPUser=1, with no other filter.
        /// </summary>
        public int GetPlatformUserVipCount()
        {
            string sql = @"SELECT COUNT(1) FROM [UserDriverJobCheck] WHERE  isVIPUser=1 ";

            return ExecuteScalar<int>(sql);
        }

        /// <summary>
        /// 获取未被认领的工人
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserDriverJobCheck> GetWorkerListByInvite(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starts from rows whose baseInfoStatus is not 1 and whose id has no
            // WorkerCollerUserRecord row with status 1.
            string sql = $" WHERE 1=1  and baseInfoStatus!=1  and id not in (select userId from WorkerCollerUserRecord where status=1) ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        //查找姓名
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        // upstar and upend bound updateTime in the same inclusive way that star
                        // and end bound createTime.
                        case "upstar":
                            string upstar = item.Value;
                            sql += string.Format(" AND updateTime>=@{0}", i);
                            i++;
                            args.Add(upstar);
                            break;
                        case "status":
                            string status = item.Value;
                            sql += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "upend":
                            string upend = item.Value;
                            sql += string.Format(" AND updateTime<=@{0}", i);
                            i++;
                            args.Add(upend);
                            break;
                        case "userleavelid":
                            string userlevelId = item.Value;
                            sql += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userlevelId);
                            break;
                        // Each invite filter is its own subquery on WorkerInviteRecord, so
                        // invitestar and inviteend may be met by different invite records of the
                        // same user.
                        case "invitestatus":
                            string invitestatus = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(invitestatus);
                            break;
                        // errortype is compared against the same WorkerInviteRecord status column
                        // as invitestatus.
                        case "errortype":
                            string errortype = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(errortype);
                            break;
                        case "invitestar":
                            string invitestar = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where createTime>=@{0})", i);
                            i++;
                            args.Add(invitestar);
                            break;
                        case "inviteend":
                            string inviteend = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where createTime<=@{0})", i);
                            i++;
                            args.Add(inviteend);
                            break;
                        // inviteuser keeps users with any invite record whose invateUser equals
                        // the value, regardless of that record's status.
                        case "inviteuser":
                            string inviteuser = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where invateUser=@{0})", i);
                            i++;
                            args.Add(inviteuser);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(pageIndex, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// 获取已经认领的工人
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserDriverJobCheck> GetWorkerListByCollar(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Inverse of GetWorkerListByInvite's base filter: only rows whose id has a
            // WorkerCollerUserRecord row with status 1, still excluding baseInfoStatus 1.
            string sql = $" WHERE 1=1  and baseInfoStatus!=1  and id in (select userId from WorkerCollerUserRecord where status=1) ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        //查找姓名
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "upstar":
                            string upstar = item.Value;
                            sql += string.Format(" AND updateTime>=@{0}", i);
                            i++;
                            args.Add(upstar);
                            break;
                        case "status":
                            string status = item.Value;
                            sql += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "upend":
                            string upend = item.Value;
                            sql += string.Format(" AND updateTime<=@{0}", i);
                            i++;
                            args.Add(upend);
                            break;
                        case "userleavelid":
                            string userlevelId = item.Value;
                            sql += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userlevelId);
                            break;
                        case "invitestatus":
                            string invitestatus = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(invitestatus);
                            break;
                        case "errortype":
                            string errortype = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(errortype);
                            break;
                        case "invitestar":
                            string invitestar = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where createTime>=@{0})", i);
                            i++;
                            args.Add(invitestar);
                            break;
                        case "inviteend":
                            string inviteend = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where createTime<=@{0})", i);
                            i++;
                            args.Add(inviteend);
                            break;
                        // Here inviteuser is looked up in WorkerCollerUserRecord rows with status
                        // 0 and the given collerUser, so together with the base filter a user
                        // needs both a status 1 and a status 0 record.
                        case "inviteuser":
                            string inviteuser = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerCollerUserRecord where status=0 and collerUser=@{0})", i);
                            i++;
                            args.Add(inviteuser);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(pageIndex, pageSize, sql, args.ToArray());
        }
        /// <summary>
        /// 获取已经签约的工人
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserDriverJobCheck> GetWorkerListBySignIn(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Uses the same base filter as GetWorkerListByCollar; the two methods differ only in
            // how inviteuser is matched.
            string sql = $" WHERE 1=1 and baseInfoStatus!=1  and id in (select userId from WorkerCollerUserRecord where status=1) ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        //查找姓名
                        case "name":
                            sql += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i++;
                            args.Add(item.Value.Trim());
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            string star = item.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(star);
                            break;
                        case "upstar":
                            string upstar = item.Value;
                            sql += string.Format(" AND updateTime>=@{0}", i);
                            i++;
                            args.Add(upstar);
                            break;
                        case "status":
                            string status = item.Value;
                            sql += string.Format(" AND status=@{0}", i);
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            string end = item.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(end);
                            break;
                        case "upend":
                            string upend = item.Value;
                            sql += string.Format(" AND updateTime<=@{0}", i);
                            i++;
                            args.Add(upend);
                            break;
                        case "userleavelid":
                            string userlevelId = item.Value;
                            sql += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i++;
                            args.Add(userlevelId);
                            break;
                        case "invitestatus":
                            string invitestatus = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(invitestatus);
                            break;
                        case "errortype":
                            string errortype = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i++;
                            args.Add(errortype);
                            break;
                        case "invitestar":
                            string invitestar = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where createTime>=@{0})", i);
                            i++;
                            args.Add(invitestar);
                            break;
                        case "inviteend":
                            string inviteend = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where createTime<=@{0})", i);
                            i++;
                            args.Add(inviteend);
                            break;
                        // inviteuser here requires a WorkerInviteRecord with status 1 whose
                        // invateUser equals the value.
                        case "inviteuser":
                            string inviteuser = item.Value;
                            sql += string.Format(" and id in (select userId from WorkerInviteRecord where status=1 and invateUser=@{0})", i);
                            i++;
                            args.Add(inviteuser);
                            break;
                        default:
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                    i++;
                                    args.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(pageIndex, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// ids is a comma-separated list; empty segments such as in "a,,b" are dropped before
        /// deleting.
        /// </summary>
        public bool Delete(string ids)
        {
            try
            {
                // A null ids makes Split throw, which the catch turns into false; this is the way
                // the method can return false.
                var values = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in values)
                {
                    // Remove absorbs its own failures, so a failed id does not stop the loop and
                    // the method still returns true.
                    this.Remove(item);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// 查询司机
        /// </summary>
        /// <param name="workerId"></param>
        /// <returns></returns>
        public List<UserDriverJobCheck> GetWorkerList(string workerId)
        {
            // Looks up by primary key and returns a list, normally holding zero or one row.
            string sql = " where id=@0";
            var list = Query<UserDriverJobCheck>(sql, workerId).ToList();
            return list;
        }

        public Page<UserDriverJobCheck> GetWorkerJobCheckList(string userId, int page, int pageSize)
        {
            // All review rows of one user, newest first, one page at a time.
            string sql = " where userId=@0  order by createTime desc";
            return DbHelper.CurrentDb.Page<UserDriverJobCheck>(page, pageSize, sql, userId);
        }

        /// <summary>
        /// Returns an approved row (status=1) whose areaname contains cityname and whose code
        /// equals carType; with several matches the statement has no ORDER BY, so which one comes
        /// back is not fixed.
        /// </summary>
        public UserDriverJobCheck GetByCheckedDriver(string cityname, int carType)
        {
            //SQL语句
            var sql = "SELECT * FROM [UserDriverJobCheck] WHERE  areaname like '%'+@0+'%' and code=@1 and status=1 ";
            return FirstOrDefault(sql, cityname, carType);
        }

        /// <summary>
        /// Counts approved rows in the area and code that have isVIPUser2=1 or a positive
        /// freesnapcount2.
        /// </summary>
        public int GetCheckedVipDriverCount(string cityname, int carType)
        {
            //SQL语句
            var sql = "SELECT count(1) FROM [UserDriverJobCheck] WHERE  areaname like '%'+@0+'%' and code=@1 and status=1 and (isVIPUser2=1 or freesnapcount2>0)";
            return ExecuteScalar<int>(sql, cityname, carType);
        }

        /// <summary>
        /// Returns null when no row has this id.
        /// </summary>
        public UserDriverJobCheck GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [UserDriverJobCheck] WHERE id=@0", id);
        }

        /// <summary>
        /// Among the user's rows, returns the one with the smallest freeSnapCount first.
        /// </summary>
        public UserDriverJobCheck GetByIdSortFreeCount(string uid)
        {
            return FirstOrDefault("SELECT * FROM [UserDriverJobCheck] WHERE userid=@0  order by freeSnapCount asc", uid);
        }

        /// <summary>
        /// Same as GetByIdSortFreeCount but ordered by freeSnapCount2.
        /// </summary>
        public UserDriverJobCheck GetByIdSortFreeCount2(string uid)
        {
            return FirstOrDefault("SELECT * FROM [UserDriverJobCheck] WHERE userid=@0  order by freeSnapCount2 asc", uid);
        }

        /// <summary>
        /// Returns one of the user's rows with either free-snap counter above zero, or null when
        /// all are used up.
        /// </summary>
        public UserDriverJobCheck GetByFreeCount(string uid)
        {
            return FirstOrDefault("SELECT * FROM [UserDriverJobCheck] WHERE userid=@0  and (freeSnapCount2>0 or freeSnapCount>0) ", uid);
        }

        /// <summary>
        /// Maps an image URL to the id of its picture record, returning "" whenever the path cannot
        /// be extracted or no picture matches.
        /// </summary>
        public string GetImgId(string content)
        {
            var fileUrl = FormatContent(content);

            // FormatContent gives null on unparsable input, which yields "" here; a found picture
            // gives its id as text, and a missing one gives null, turned into "" below.
            var Img = fileUrl != null ? new PictureService().GetPictureByPath(fileUrl)?.id.ToString() : "";
            return Img == null ? "" : Img;
        }

        /// <summary>
        /// 获取图片路径
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns> 
        private string FormatContent(string content)
        {
            // Cuts the stored path out of a URL: from the first "/upload" up to the last "?" or to
            // the end; e.g. "x/upload/a.jpg?v=1" gives "/upload/a.jpg".
            try
            {
                // With no "/upload", frontIndex is -1 and Substring throws; a "?" before "/upload"
                // gives a negative length and also throws, both ending in null.
                int frontIndex = content.IndexOf("/upload");
                int last = content.LastIndexOf("?");
                if (last < 0) last = content.Length;
                return content.Substring(frontIndex, last - frontIndex);


            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 工种认证
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void WorkerAddCheckInfo(DriverAddCheckInfoInput input, string userID)
        {

            // Only values that look like URLs are replaced by picture ids; other values are kept,
            // as they are taken to be ids already.
            if (UrlHelper.IsURL(input.ImgCard2))
            {
                input.ImgCard2 = GetImgId(input.ImgCard2);
            }
            if (UrlHelper.IsURL(input.ImgCard3))
            {
                input.ImgCard3 = GetImgId(input.ImgCard3);
            }
            if (UrlHelper.IsURL(input.ImgCard4))
            {
                input.ImgCard4 = GetImgId(input.ImgCard4);
            }

            // Looks up the user's existing record by car code (GetByWorkerTypeId matches the code
            // column), so each user keeps one record per car code and a resubmission updates it.
            var jobCheckinfo = GetByWorkerTypeId(userID, input.CarCode.ToString());
            if (jobCheckinfo == null)
            {
                // A new record gets createTime now; an existing one keeps its original createTime.
                jobCheckinfo = new UserDriverJobCheck { createTime = DateTime.Now };
            }
            // A record already approved (status 1) cannot be submitted again.
            if (null != jobCheckinfo && jobCheckinfo.status == 1)
            {
                throw new BybExecptionExt("已经通过");
            }
            // The car type must exist; this check throws before anything is written.
            var workTypeEntity = new CarTypeDictionaryService().GetModelByCarCode(input.CarCode.ToString());
            if (workTypeEntity == null)
            {
                throw new BybExecptionExt("车型不存在");
            }
            // The business profile supplies workerName and areaName; a missing profile makes the
            // later reads of name and city throw.
            var userBussiness = new UserBusinessService().GetById(userID);
            jobCheckinfo.userid = userID.ToGuid();
            jobCheckinfo.updateTime = DateTime.Now;
            // imgCard1 comes from the car type's picture, not from the input; cards 2 to 4 come
            // from the converted input.
            jobCheckinfo.imgCard1 = workTypeEntity.picture;
            jobCheckinfo.imgCard2 = input.ImgCard2;
            jobCheckinfo.imgCard3 = input.ImgCard3;
            jobCheckinfo.imgCard4 = input.ImgCard4;
            jobCheckinfo.workerTypeId = workTypeEntity.id;
            jobCheckinfo.carNo = input.CarNo;
            jobCheckinfo.capatity = input.Capatity;
            // Every submission goes back to pending review and resets price and snapcount to 0 and
            // both end times to now.
            jobCheckinfo.status = (int)JobCheckStatus.BaseToCheck;
            jobCheckinfo.statusMsg = "审核中,请耐心等待...";
            jobCheckinfo.carName = workTypeEntity.name;
            jobCheckinfo.code = workTypeEntity.code;
            jobCheckinfo.workerName = userBussiness.name;
            // The star rating is recomputed from comments at each submission and stored as text.
            jobCheckinfo.star = new CommentService().GetDriverStar(userID.ToGuid()).ToString();
            var driverPoint = new DriverPointService().GetDriverPoint(userID);
            // Location is copied only when the driver has a DriverPoint; otherwise an existing
            // record keeps its previous lng and lat.
            if (driverPoint != null)
            {
                jobCheckinfo.lng = driverPoint.lng;
                jobCheckinfo.lat = driverPoint.lat;
            }
            jobCheckinfo.areaName = userBussiness.city;
            jobCheckinfo.price = 0;
            jobCheckinfo.snapcount = 0;
            jobCheckinfo.unitName = "元/天";
            jobCheckinfo.endtime = DateTime.Now;
            jobCheckinfo.endtime2 = DateTime.Now;
            try
            {
                // Save inserts or updates the row as the data layer decides; any failure rolls
                // back and is rethrown with the original message appended.
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(jobCheckinfo);
                DbHelper.CurrentDb.CompleteTransaction();

            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存认证信息失败:" + ex.Message);
            }

        }

        /// <summary>
        /// 用户取消认证
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void WorkerCancelCheckInfo(WorkerAddCheckInfoInput input, string userID)
        {
            // The workerType from the input is matched against the code column, as in
            // WorkerAddCheckInfo.
            var jobCheckinfo = GetByWorkerTypeId(userID, input.workerType.ToString());
            if (jobCheckinfo == null)
            {
                throw new BybExecptionExt("该认证不存在");
            }

            // Only an already cancelled record is rejected; every other status, approved included,
            // can be cancelled.
            if (jobCheckinfo.status == (int)JobCheckStatus.CancelOneSelf)
            {
                throw new BybExecptionExt("该认证已取消，无需重复取消");
            }

            // The row is kept and only its status, message and updateTime change.
            jobCheckinfo.updateTime = DateTime.Now;
            jobCheckinfo.status = (int)JobCheckStatus.CancelOneSelf;
            jobCheckinfo.statusMsg = "待认证";
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(jobCheckinfo);
                DbHelper.CurrentDb.CompleteTransaction();

            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("取消认证信息失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 工种认证-无需图片
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void WorkerAddNoPicCheckInfo(WorkerAddNoJobPicInfoInput input, string userID)
        {
            try
            {
                // Each item carries a worker type id and a target status; items are handled in
                // list order, each write in its own transaction, so items saved before a failure
                // stay saved.
                var list = input.workerType;
                int i = 0;
                foreach (var workerTypeIitem in list)
                {
                    // i stays 0 until the first item with status 1, so only that item updates the
                    // user's own workerType; e.g. statuses [0,1,1] handle item 0 normally, use
                    // item 1 for the profile and give item 2 a record.
                    if (i == 0 && workerTypeIitem.jobCheckStatus == 1)
                    {
                        i = i + 1;
                        var workerTypeEntity = new WorkerTypeDictionaryService().GetModel(workerTypeIitem.workerTypeId);
                        var userWorker = new UserWorkerService().GetById(userID);
                        // If the worker type is not found, the item is not skipped and falls
                        // through to the record handling below.
                        if (workerTypeEntity != null)
                        {
                            // The profile stores the worker type's code, not its id, and is saved
                            // outside any transaction.
                            userWorker.workerType = workerTypeEntity.code;
                            new UserWorkerService().Save(userWorker);
                            continue;
                        }
                    }

                    var jobCheckinfo = GetByUserAndType(userID, workerTypeIitem.workerTypeId.ToString());
                    // An existing record for this user and worker type is deleted when the target
                    // status is 0, otherwise saved with that status.
                    if (jobCheckinfo != null)
                    {
                        jobCheckinfo.status = workerTypeIitem.jobCheckStatus;
                        jobCheckinfo.statusMsg = "待认证";
                        DbHelper.CurrentDb.BeginTransaction();

                        if (workerTypeIitem.jobCheckStatus == 0)
                        {
                            DbHelper.CurrentDb.Delete(jobCheckinfo);
                        }
                        else
                        {
                            DbHelper.CurrentDb.Save(jobCheckinfo);
                        }

                        DbHelper.CurrentDb.CompleteTransaction();
                        continue;
                    }
                    else
                    {
                        // Without an existing record, only a positive status creates one, and it
                        // is always stored as approved whatever positive value was given; status 0
                        // or below is ignored.
                        if (workerTypeIitem.jobCheckStatus > 0)
                        {
                            jobCheckinfo = new UserDriverJobCheck();
                            jobCheckinfo.userid = userID.ToGuid();
                            jobCheckinfo.createTime = DateTime.Now;
                            jobCheckinfo.updateTime = DateTime.Now;
                            jobCheckinfo.imgCard1 = "";
                            jobCheckinfo.imgCard2 = "";
                            jobCheckinfo.imgCard3 = "";
                            jobCheckinfo.imgCard4 = "";
                            jobCheckinfo.workerTypeId = workerTypeIitem.workerTypeId;
                            jobCheckinfo.status = (int)JobCheckStatus.CheckSuccess;
                            jobCheckinfo.statusMsg = "认证通过";
                            DbHelper.CurrentDb.BeginTransaction();
                            DbHelper.CurrentDb.Save(jobCheckinfo);
                            DbHelper.CurrentDb.CompleteTransaction();
                            continue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rolls back the open transaction and rethrows with the original message appended.
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存认证信息失败:" + ex.Message);
            }

        }


        /// <summary>
        /// Despite the name, the id argument is matched against the code column, not workerTypeId.
        /// </summary>
        public UserDriverJobCheck GetByWorkerTypeId(string userid, string id)
        {
            string sql = "SELECT * FROM [UserDriverJobCheck] WHERE userid=@0 and code=@1";
            return FirstOrDefault(sql, userid, id);
        }

        /// <summary>
        /// Returns the first row with this car number, or null.
        /// </summary>
        public UserDriverJobCheck GetByCarNo(string carno)
        {
            string sql = "SELECT * FROM [UserDriverJobCheck] WHERE carno=@0 ";
            return FirstOrDefault(sql, carno);
        }

        /// <summary>
        /// 查询司机
        /// </summary>
        /// <param name="workerId"></param>
        /// <returns></returns>
        public List<UserDriverJobCheck> GetByUser(string workerId)
        {
            // Returns all of the user's rows, one per type in normal use.
            string sql = " where userid=@0 ";
            var list = Query<UserDriverJobCheck>(sql, workerId).ToList();
            return list;
        }

        /// <summary>
        /// Like GetByWorkerTypeId but takes the code as an int.
        /// </summary>
        public UserDriverJobCheck GetByUserAndCode(string userid, int cartype)
        {
            var sql = "SELECT * FROM [UserDriverJobCheck] WHERE userid=@0 and code=@1";
            return FirstOrDefault(sql, userid, cartype);
        }

        /// <summary>
        /// Matches on the workertypeid column, unlike the code-based lookups above.
        /// </summary>
        public UserDriverJobCheck GetByUserAndType(string userid, string cartypeid)
        {
            var sql = "SELECT * FROM [UserDriverJobCheck] WHERE userid=@0 and workertypeid=@1";
            return FirstOrDefault(sql, userid, cartypeid);
        }

        /// <summary>
        /// Narrows the worker-type lookup further by the capatity value.
        /// </summary>
        public UserDriverJobCheck GetByUserAndTypeSku(string userid, string cartypeid, string sku)
        {
            var sql = "SELECT * FROM [UserDriverJobCheck] WHERE userid=@0 and workertypeid=@1 and capatity=@2";
            return FirstOrDefault(sql, userid, cartypeid, sku);
        }

        /// <summary>
        /// Returns the first row with this tel, or null.
        /// </summary>
        public UserDriverJobCheck GetByTel(string tel)
        {
            return FirstOrDefault("SELECT * FROM [UserDriverJobCheck] WHERE tel=@0 ", tel);
        }

        /// <summary>
        /// Returns the row with this uniqCode, or null.
        /// </summary>
        public UserDriverJobCheck GetByUniqCode(string uniqCode)
        {
            return FirstOrDefault("SELECT * FROM [UserDriverJobCheck] WHERE uniqCode=@0", uniqCode);
        }

        /// <summary>
        /// Returns true when no other row (id differs) has field equal to content, usable as a
        /// uniqueness check before saving.
        /// </summary>
        public bool GetByWhere(string field, string content, Guid id)
        {
            // field is placed in the SQL text and also passed as @0, which the statement never
            // uses; that keeps content at @1 and id at @2.
            var sql = string.Format("SELECT * FROM [UserDriverJobCheck] WHERE {0} =@1 and id !=@2", field);
            return FirstOrDefault(sql, field, content, id) == null ? true : false;
        }

        /// <summary>
        /// Returns true when the row with this id does not have field equal to content.
        /// </summary>
        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            var sql = string.Format("SELECT * FROM [UserDriverJobCheck] WHERE {0} =@1  and id =@2", field);
            return FirstOrDefault(sql, field, content, id) == null ? true : false;
        }
        /// <summary>
        /// city is a comma list and is required; carCode is treated as a list only when it contains
        /// a comma, otherwise it is ignored. Results from every query are concatenated with no
        /// duplicate removal.
        /// </summary>
        public List<UserDriverJobCheck> GetUserListByCity(string city, string carCode)
        {
            var userList = new List<UserDriverJobCheck>();
            if (!string.IsNullOrEmpty(city))
            {
                var cityCount = city.Split(',').Count();
                if (!string.IsNullOrEmpty(carCode) && carCode.Contains(','))
                {
                    var carCount = carCode.Split(',').Count();
                    // One query per city and code pair; e.g. city "A,B" and carCode "1,2" run four
                    // queries.
                    for (int i = 0; i < cityCount; i++)
                    {
                        for (int j = 0; j < carCount; j++)
                        {
                            // A city segment containing the marker text matches all cities: with a
                            // code it adds every type 1 row plus type 2 rows of that worker type.
                            if (city.Split(',')[i].Contains("全国"))
                            {
                                var sql = string.Empty;
                                var itemList = new List<UserDriverJobCheck>();
                                if (!string.IsNullOrEmpty(carCode.Split(',')[j]))
                                {
                                    sql = @"SELECT M.*,U.city FROM [workerPoint] AS U RIGHT JOIN [UserDriverJobCheck] AS M ON U.userId =M.id WHERE M.type=1 union all ( SELECT M.*,D.city FROM [workerPoint] AS D RIGHT JOIN [UserDriverJobCheck] AS M ON D.userId =M.id WHERE M.type=2 AND D.workerType=@0 ) ";
                                    itemList = Query<UserDriverJobCheck>(sql, carCode.Split(',')[j]).ToList();
                                    userList.AddRange(itemList);
                                }
                                else
                                {
                                    // The marker with an empty code segment returns every row at
                                    // once, dropping whatever was collected so far.
                                    sql = @"SELECT M.* FROM  [UserDriverJobCheck] AS M ";
                                    itemList = Query<UserDriverJobCheck>(sql).ToList();
                                    return itemList;
                                }
                            }

                            // Also runs for a marker segment, which is not empty, so that pair
                            // adds its city-filtered rows on top of the unfiltered ones above.
                            if (!string.IsNullOrEmpty(city.Split(',')[i]) && !string.IsNullOrEmpty(carCode.Split(',')[j]))
                            {
                                // Type 1 rows match on city alone; type 2 rows must also match the
                                // worker type through the same workerPoint join.
                                var sql = $@"SELECT M.*,U.city FROM [workerPoint] AS U RIGHT JOIN [UserDriverJobCheck] AS M ON U.userId =M.id WHERE U.city LIKE '%' +@0 + '%' AND M.type = 1 UNION ALL (SELECT M.*, D.city FROM[workerPoint] AS D RIGHT JOIN[UserDriverJobCheck] AS M ON D.userId = M.id WHERE D.city LIKE '%' +@0 + '%' AND M.type = 2 AND D.workerType =@1 ) ";
                                var itemList = Query<UserDriverJobCheck>(sql, city.Split(',')[i], carCode.Split(',')[j]).ToList();
                                userList.AddRange(itemList);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < cityCount; i++)
                    {
                        // Without a code list, the marker returns every row at once, discarding
                        // earlier results.
                        if (city.Split(',')[i].Contains("全国"))
                        {
                            var sql = @"SELECT M.* FROM  [UserDriverJobCheck] AS M ";
                            var itemList = Query<UserDriverJobCheck>(sql).ToList();
                            return itemList;
                        }

                        if (!string.IsNullOrEmpty(city.Split(',')[i]))
                        {
                            // A row is kept when either its UserPoint or its DriverPoint city
                            // contains the segment; rows with several points can appear more than
                            // once.
                            var sql = @"SELECT M.*,U.city,D.city FROM [UserPoint] AS U RIGHT JOIN [UserDriverJobCheck] AS M ON U.userId =M.id  LEFT JOIN[DriverPoint] AS D ON D.userId = M.id WHERE D.city LIKE '%'+@0+'%' OR U.city LIKE '%'+@0+'%' ";
                            var itemList = Query<UserDriverJobCheck>(sql, city.Split(',')[i]).ToList();
                            userList.AddRange(itemList);
                        }
                    }
                }
            }
            return userList;
        }
        /// <summary>
        /// 设置工人上下班状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="workStatus"></param>
        public void SetWorkStatus(string userId, int workStatus)
        {
            // Checks the row exists first so a wrong id throws instead of silently updating
            // nothing.
            var worker = GetById(userId);
            if (worker == null)
            {
                throw new BybExecptionExt("工人不存在");
            }
            DbHelper.CurrentDb.Execute("update [UserDriverJobCheck] set workStatus=@0 where id=@1", workStatus, userId);
        }
        /// <summary>
        /// 接单方式(0或者null:抢单，1自动接单，2：关闭接单)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="acceptOrderType"></param>
        public void SetAcceptOrderType(string userId, int acceptOrderType)
        {
            // Any failure is replaced by a generic error, so the original exception is not passed
            // on.
            try
            {
                DbHelper.CurrentDb.Execute("update [UserDriverJobCheck] set acceptOrderType=@0 where id=@1", acceptOrderType, userId);
            }
            catch
            {
                throw new BybExecptionExt("更新失败");
            }
        }

        /// <summary>
        /// 更新司机接单配置
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="mobileId"></param>
        public void SetMobileId(string userId, string mobileId)
        {
            try
            {
                // For a non-empty mobileId, every other row holding it is first cleared and set to
                // workStatus 0, so afterwards only this user's row holds that mobileId.
                if (mobileId != null && mobileId != "")
                {
                    DbHelper.CurrentDb.Execute("update [UserDriverJobCheck] set mobileId='',workStatus=0 where mobileId=@0 and id!=@1", mobileId, userId);
                }
                // Always assigns the value, so null or "" stores that value on the user's row
                // without clearing any other row.
                DbHelper.CurrentDb.Execute("update [UserDriverJobCheck] set mobileId=@0 where id=@1", mobileId, userId);
            }
            catch
            {
                throw new BybExecptionExt("更新失败");
            }
        }

        /// <summary>
        /// 设置培训状态
        /// </summary>
        /// <param name="userId"></param>
        public void SetWorkerTrainStatus(string  userId)
        {
            // Sets trainStatus to 1 only; calling it again changes nothing further.
            try
            { 
                DbHelper.CurrentDb.Execute("update [UserDriverJobCheck] set trainStatus=1 where id=@0", userId);
            }
            catch
            {
                throw new BybExecptionExt("更新失败");
            }
        }

        /// <summary>
        /// VIP支付成功后更新VIP状态
        /// </summary>
        /// <param name="userAwardStatus"></param>
        /// <param name="orderTradeNo"></param>
        /// <param name="orderPayType"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool SetUserAwardStatus(int userAwardStatus, string orderTradeNo, int orderPayType, string userId)
        {
            // Only userId is used: the row is flagged VIP and updateTime set to the database's
            // current time; true means a row was changed.
            var result = DbHelper.CurrentDb.Execute("update [UserDriverJobCheck] set isVIPUser=1,updateTime= GETDATE() where id=@0", userId);
            return result > 0 ? true : false;
        }

        public bool ValidaePostUserAwardInfo(string userId, string orderTradeNo)
        {
            // True only when exactly one log row matches this user and trade number; none or
            // duplicates give false.
            var result = DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(1) FROM [UserVIPAccountLog] WHERE userid =@0 AND orderTradeNo =@1", userId, orderTradeNo);
            return result == 1 ? true : false;
        }

        public bool GetUesrAwardStatus(string field, string content, Guid id)
        {
            // Same check as GetByWhereBondStatus: true when the row with this id does not have
            // field equal to content.
            var sql = string.Format("SELECT * FROM [UserDriverJobCheck] WHERE {0} =@1 and id =@2", field);
            return FirstOrDefault(sql, field, content, id) == null ? true : false;
        }
    }
}
