/*
 * Reads and writes rows of the UserWorkerJobCheck table through a repository base class, and
 * sometimes joins or sub-queries related tables such as UserPoint, Device, WorkerInviteRecord and
 * WorkerCollerUserRecord. Most list, page and count methods follow one pattern. They start from "
 * WHERE 1=1 " and walk a dictionary of filters whose keys are lower-cased. Each recognised key
 * adds one AND clause with a positional @n placeholder, and its value is pushed onto a list in the
 * same order, so placeholder n always names list item n. The caller's order-by text is then
 * appended, and the clause and the value array go to the query or paging call. The check-record
 * methods find a record by user and worker type through GetByWorkerTypeId, set a status code with
 * a matching message (0 pending, 1 passed, 3 under review), and save it inside a transaction on
 * the shared Repository.DbHelper.CurrentDb. Along the way they may also change the worker's main
 * workerType through UserWorkerService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
  /// <summary>
  /// The class takes Insert, Update, Execute, Delete, Query, FirstOrDefault and ExecuteScalar from
  /// ServiceBase for this record type. The paging, transaction and update-by-statement calls
  /// instead go straight to the shared Repository.DbHelper.CurrentDb, so a transaction opened there
  /// spans every Save made on that same object until it is completed or aborted.
  /// </summary>
  public   class UserWorkerJobCheckService:Repository.ServiceBase<UserWorkerJobCheck>
    {
      /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(UserWorkerJobCheck model)
        {
            Insert(model);
        }


        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="model"></param>
        public void Modify(UserWorkerJobCheck model)
        {
            Update(model);
        }

        /// <summary>
        /// 根据条件更新记录（需要传入更新的字段信息和条件，字段集合信息放入key-value键值对关系表中）
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled( string strWhere)
        {
            // A null or empty argument is replaced by " 1=1 ". Whatever the string holds is
            // written directly after "set", so it must carry the whole assignment list and any
            // where text, for example "status=0 where id='x'".
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;

            const string sqlClause = "update [UserWorkerJobCheck] set {0}";
            // The count from Execute is turned into a yes/no: zero matching rows gives false and
            // one or more rows gives true.
            var reuslt = Execute(string.Format(sqlClause, strWhere));
            return reuslt > 0;

        }
        /// <summary>
        /// Deletes by the id column through the base Delete. Any exception is swallowed and
        /// reported as false. An id that matches nothing raises no exception, so it still returns
        /// true.
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                Delete("where id=@0", id);
                return true;
            }

            catch
            {
                return false;
            }

        }

        public Repository.Page<UserWorkerJobCheck> Page(int pageIndex, int pageSize,
           Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1 ";
            var param = new List<object>();
            // conditions is dereferenced without a null check, so callers must pass an empty
            // dictionary when they have no filters. With zero entries the clause stays " WHERE 1=1
            // " plus the order text.
            if (conditions.Count > 0)
            {
                // i is the next placeholder number. Each branch that appends a clause raises it
                // exactly once and adds exactly one value, which keeps @i matched to param[i]. A
                // branch that skipped either step would shift every later parameter onto the wrong
                // placeholder.
                var i = 0;
                foreach (var item in conditions)
                {
                    // Keys are matched case-insensitively through ToLower, but the default branch
                    // writes item.Key into the SQL with its original spelling as the column name.
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // The same placeholder appears twice, so one value serves both the
                            // name and the tel test. Because no '%' is added, an exact match
                            // happens unless the caller puts wildcards into the value.
                            sqlClause += string.Format(" AND ( name like @{0} or tel like  @{0} ) ", i);
                            i += 1;
                            // Only the name value is trimmed. A null value here would throw on
                            // Trim.
                            param.Add(item.Value.Trim());
                            break;
                        case "star":
                            var startTime = item.Value;
                            // "star" and "end" are inclusive lower and upper bounds on createTime.
                            // The value stays a string, and the database converts it when
                            // comparing.
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;
                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;

                        case "areaname":
                            var areaname = item.Value;
                            // The '%' wildcards are joined to the parameter inside SQL, so the
                            // value matches anywhere in areaName without being edited in C#.
                            sqlClause += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                            i += 1;
                            param.Add(areaname);
                            break;
                      
                        case "city":
                            var city = item.Value;
                            // city is not a column checked here. The filter keeps rows whose id
                            // appears as a userId in UserPoint with a matching city.
                            sqlClause += string.Format(" AND id in (SELECT userId FROM UserPoint WHERE city like '%'+@{0}+'%' ) ", i);
                            i += 1;
                            param.Add(city);
                            break;
                        default:
                            // An empty or null value in an unrecognised key adds nothing and uses
                            // no placeholder number. Any other unknown key becomes a plain
                            // equality test on the column with that name.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}= @{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            // orderby is appended right after the last filter, so it needs its own leading space
            // and keywords, as in " order by createTime desc". A null orderby adds nothing. The
            // paging call receives the finished clause and the values in placeholder order.
            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(pageIndex, pageSize, sqlClause, param.ToArray());

        }
        /// <summary>
        /// 查询工人列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Repository.Page<UserWorkerJobCheck> GetWorkerList(int pageIndex, int pageSize,
           Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1 ";
            // Paged worker search. Compared with Page, "name" adds wildcards and also searches
            // carNo. The province, city and village keys each narrow areaName. "status" and
            // "userleavelid" are exact filters.
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // One parameter is used in three LIKE tests, so a single search term
                            // such as "12" finds rows whose name, tel or carNo contains "12".
                            sqlClause += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i += 1;
                            param.Add(item.Value.Trim());
                            break;

                        case "province":
                            // The value "-1" means no selection. In that case nothing is appended
                            // and no placeholder is used, so the next filter still takes the
                            // current i.
                            if (item.Value != "-1")
                            {
                                // province, city and village all write the same areaName test, so
                                // giving more than one ANDs them. For example, province "A" with
                                // city "B" needs areaName to contain both "A" and "B".
                                sqlClause += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                        case "city":
                            if (item.Value != "-1")
                            {
                                sqlClause += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                        case "village":
                            if (item.Value != "-1")
                            {
                                sqlClause += string.Format(" AND areaName like '%'+@{0}+'%'", i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;

                        case "star":
                            var startTime = item.Value;
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;

                        // status is compared by equality with the string value, which the database
                        // converts to the column type.
                        case "status":
                            var status = item.Value;
                            sqlClause += string.Format(" AND status=@{0}", i);
                            i += 1;
                            param.Add(status);
                            break;

                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            // Keeps rows whose id appears in UserLeavelCorrelation for the given
                            // userLeavelId, linking each record to a level without a join.
                            sqlClause += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i += 1;
                            param.Add(userLeavelId);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            // The clause and its ordered parameter array go to the shared paging call, just as in
            // Page.
            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(pageIndex, pageSize, sqlClause, param.ToArray());

        }

        /// <summary>
        /// 取得前几条评论
        /// </summary>
        /// <returns></returns>
        public List<UserWorkerJobCheck> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // A null or empty where becomes " 1=1 " and a null or empty orderBy becomes " id desc
            // ". count, where and orderBy are placed into the text unchanged. With count 5 and
            // both strings empty, the statement reads "select top 5 * from [UserWorkerJobCheck]
            // where  1=1  order by  id desc ".
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sqlClause = string.Format("select top {0} * from [UserWorkerJobCheck] where {1} order by {2}", count, where, orderBy);
            // This is a complete select statement rather than a where clause, and the results are
            // copied into a List.
            var _result = Query<UserWorkerJobCheck>(sqlClause).ToList();
            return _result;
        }
        /// <summary>
        /// 查询工人列表（不用分页）
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public List<UserWorkerJobCheck> GetAllList(
           Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1 ";
            // Unpaged list with the shared filter pattern. It returns every matching row, so the
            // conditions alone limit its size. Here "city" tests a city column on this table
            // directly with a contains match.
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sqlClause += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i += 1;
                            param.Add(item.Value.Trim());
                            break;
                        case "city":
                            // Unlike Page, the city filter here is a direct LIKE on the city
                            // column and not a UserPoint subquery.
                            sqlClause += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i += 1;
                            param.Add(item.Value);
                            break;
                        case "star":
                            var startTime = item.Value;
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;
                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            // Only the where and order text plus the values are passed to Query, and the results
            // are fully loaded into a List.
            return Query<UserWorkerJobCheck>(sqlClause, param.ToArray()).ToList();

        }
        /// <summary>
        /// 查询工人列表（不用分页）
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public List<UserWorkerJobCheck> GetAllWorkerList(
           Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1 ";
            // The same unpaged search as GetAllList, with the same name, city, star and end
            // handling and the same default equality branch for other keys.
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sqlClause += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i += 1;
                            param.Add(item.Value.Trim());
                            break;
                        case "city":
                            sqlClause += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i += 1;
                            param.Add(item.Value);
                            break;
                        case "star":
                            var startTime = item.Value;
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;
                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;
                        case "validateStatus":
                            var validateStatus = item.Value;
                            sqlClause += string.Format(" AND validateStatus=@{0}", i);
                            i += 1;
                            param.Add(validateStatus);
                            break;
                        case "isValidate":
                            var isValidate = item.Value;
                            sqlClause += string.Format(" AND isValidate=@{0}", i);
                            i += 1;
                            param.Add(isValidate);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            return Query<UserWorkerJobCheck>(sqlClause, param.ToArray()).ToList();

        }
        /// <summary>
        /// 查询工人资质
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Repository.Page<UserWorkerJobCheck> GetPageWorkerList(int pageIndex, int pageSize,
           Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1 ";
            // Paged search over check records. "name" finds records through their owner in
            // UserWorker, "worktype" matches workertypeid, "status" is exact, and the date range
            // is half-open.
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // The OR stays inside the subquery, so it only chooses which
                            // UserWorker ids match. The outer result is still narrowed by the
                            // other AND clauses.
                            sqlClause += string.Format(" AND userid in  (select id from UserWorker where   name like '%'+@{0}+'%' or tel like '%'+@{0}+'%')", i);
                            i += 1;
                            param.Add(item.Value.Trim());
                            break;
                        case "worktype":
                            sqlClause += string.Format(" AND workertypeid = @{0}", i);
                            i += 1;
                            param.Add(item.Value);
                            break;
                        case "status":
                            sqlClause += string.Format(" AND status = @{0}", i);
                            i += 1;
                            param.Add(item.Value);
                            break;

                        case "star":
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(item.Value);
                            break;
                        case "end":
                            // The upper bound on createTime is strict (<) here, while the other
                            // methods use <=. A value given as a bare date therefore leaves out
                            // rows stamped exactly at that moment.
                            sqlClause += string.Format(" AND createTime<@{0}", i);
                            i += 1;
                            param.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            // The finished clause goes to the shared paging call, in the same way as the other
            // paged methods.
            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(pageIndex, pageSize, sqlClause, param.ToArray());

        }
        /// <summary>
        /// Counts join rows of this table with UserPoint and Device. A record with several matching
        /// UserPoint or Device rows adds one to the count for each combination.
        /// </summary>
        public int GetCurrentUserCount(Dictionary<string, string> conditions)
        {
            ////设置查询条件
            #region 组装查询是否在线
            var _querysql = @"SELECT COUNT(1) FROM [UserWorkerJobCheck] A INNER JOIN UserPoint B ON A.id=B.userId INNER JOIN Device D on A.id=D.userid ";
            #endregion

            // No WHERE is written. Every filter is attached with AND to the ON condition of the
            // final Device join, and for inner joins this narrows the rows just as a WHERE would.
            var sqlClause = _querysql;
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {

                        // Filters are qualified with their table alias (B, A or D), because the
                        // same column names can exist in more than one joined table.
                        case "city":
                            sqlClause += string.Format(" AND B.city like '%'+@{0}+'%'", i);
                            i += 1;
                            param.Add(item.Value);
                            break;

                        case "star":
                            var startTime = item.Value;
                            sqlClause += string.Format(" AND A.createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;

                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND A.createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;

                        case "terminaltype":
                            var appType = item.Value;
                            // The "terminaltype" key filters on the Device row's appType column.
                            sqlClause += string.Format(" AND D.appType=@{0}", i);
                            i += 1;
                            param.Add(appType);
                            break;


                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // The default key is written without an alias, so it has to name a
                                // column that only one of the three joined tables has.
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            // The scalar COUNT(1) result is read back as an int.
            return ExecuteScalar<int>(sqlClause, param.ToArray());

        }

        /// <summary>
        /// 查询企业人员列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Repository.Page<UserWorkerJobCheck> GetEnterpriseUserList(int pageIndex, int pageSize, Guid userId)
        {
            #region 组装查询
            // Only id, name, tel and status are selected, so other properties of the returned
            // objects keep their default values. The Guid argument is the value bound to
            // E.enterpriseId through @0.
            var _querysql =
                @"SELECT U.id,U.name,U.tel,U.status FROM [UserWorkerJobCheck] U INNER JOIN  EnterpriseCorrelation E ON U.id=E.userId WHERE E.enterpriseId=@0 ";
            #endregion
            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(pageIndex, pageSize, _querysql, userId);
        }

        public int GetPlatformUserVipCount()
        {
            #region 组装查询
            // Counts records with isVIPUser=1, which is the flag SetUserAwardStatus sets.
            var _querysql =
                @"SELECT COUNT(1) FROM [UserWorkerJobCheck] WHERE  isVIPUser=1 ";
            #endregion
            return ExecuteScalar<int>(_querysql);
        }


        /// <summary>
        /// The fixed part of the clause leaves out rows with baseInfoStatus 1 and any id that has a
        /// WorkerCollerUserRecord with status 1. GetWorkerListByCollar and GetWorkerListBySignIn
        /// use the opposite test and require such a record.
        /// </summary>
        public Repository.Page<UserWorkerJobCheck> GetWorkerListByInvite(int pageIndex, int pageSize,
    Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1  and baseInfoStatus!=1  and id not in (select userId from WorkerCollerUserRecord where status=1) ";
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // Name, tel and carNo are searched as substrings through one trimmed
                            // parameter.
                            sqlClause += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i += 1;
                            param.Add(item.Value.Trim());
                            break;
                        case "city":
                            sqlClause += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i += 1;
                            param.Add(item.Value);
                            break;

                        case "star":
                            var startTime = item.Value;
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;

                        // "upstar" and "upend" set an inclusive range on updateTime. "star" and
                        // "end" do the same for createTime.
                        case "upstar":
                            var upStartTime = item.Value;
                            sqlClause += string.Format(" AND updateTime>=@{0}", i);
                            i += 1;
                            param.Add(upStartTime);
                            break;
                        case "status":
                            var status = item.Value;
                            sqlClause += string.Format(" AND status=@{0}", i);
                            i += 1;
                            param.Add(status);
                            break;

                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;

                        case "upend":
                            var endUpTime = item.Value;
                            sqlClause += string.Format(" AND updateTime<=@{0}", i);
                            i += 1;
                            param.Add(endUpTime);
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            sqlClause += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i += 1;
                            param.Add(userLeavelId);
                            break;

                        // Every invite filter below is its own IN subquery. invitestar and
                        // inviteend can therefore be met by two different WorkerInviteRecord rows
                        // of the same user, and are not required to fall on one row.
                        case "invitestatus":
                            var inviteStatus = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i += 1;
                            param.Add(inviteStatus);
                            break;

                        case "errortype":
                            var errorType = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i += 1;
                            param.Add(errorType);
                            break;
                        case "invitestar":
                            var invitestartTime = item.Value;
                            // Keeps users who have at least one invite record created on or after
                            // the given time.
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where createTime>=@{0})", i);
                            i += 1;
                            param.Add(invitestartTime);
                            break;

                        case "inviteend":
                            var inviteendTime = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where createTime<=@{0})", i);
                            i += 1;
                            param.Add(inviteendTime);
                            break;

                        case "inviteuser":
                            var inviteuser = item.Value;
                            // "inviteuser" matches the user in the WorkerInviteRecord invateUser
                            // column.
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where invateUser=@{0})", i);
                            i += 1;
                            param.Add(inviteuser);
                            break;

                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            // The clause goes to the shared paging call, with the fixed exclusions first and the
            // caller's filters and order after them.
            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(pageIndex, pageSize, sqlClause, param.ToArray());

        }


        /// <summary>
        /// The same search as GetWorkerListByInvite, except that the fixed clause requires a
        /// WorkerCollerUserRecord with status 1, and "inviteuser" uses a different table.
        /// </summary>
        public Repository.Page<UserWorkerJobCheck> GetWorkerListByCollar(int pageIndex, int pageSize,
    Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1  and baseInfoStatus!=1  and id in (select userId from WorkerCollerUserRecord where status=1) ";
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            // Name, tel and carNo are searched as substrings through one trimmed
                            // parameter, as in the invite list.
                            sqlClause += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i += 1;
                            param.Add(item.Value.Trim());
                            break;
                        case "city":
                            sqlClause += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i += 1;
                            param.Add(item.Value);
                            break;

                        case "star":
                            var startTime = item.Value;
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;

                        case "upstar":
                            var upStartTime = item.Value;
                            sqlClause += string.Format(" AND updateTime>=@{0}", i);
                            i += 1;
                            param.Add(upStartTime);
                            break;
                        case "status":
                            var status = item.Value;
                            sqlClause += string.Format(" AND status=@{0}", i);
                            i += 1;
                            param.Add(status);
                            break;

                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;

                        case "upend":
                            var endUpTime = item.Value;
                            sqlClause += string.Format(" AND updateTime<=@{0}", i);
                            i += 1;
                            param.Add(endUpTime);
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            sqlClause += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i += 1;
                            param.Add(userLeavelId);
                            break;

                        case "invitestatus":
                            var inviteStatus = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i += 1;
                            param.Add(inviteStatus);
                            break;

                        case "errortype":
                            var errorType = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i += 1;
                            param.Add(errorType);
                            break;
                        case "invitestar":
                            var invitestartTime = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where createTime>=@{0})", i);
                            i += 1;
                            param.Add(invitestartTime);
                            break;

                        case "inviteend":
                            var inviteendTime = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where createTime<=@{0})", i);
                            i += 1;
                            param.Add(inviteendTime);
                            break;

                        case "inviteuser":
                            var inviteuser = item.Value;
                            // Here "inviteuser" matches WorkerCollerUserRecord rows with status 0
                            // and the given collerUser. It does not use WorkerInviteRecord.
                            sqlClause += string.Format(" and id in (select userId from WorkerCollerUserRecord where status=0 and collerUser=@{0})", i);
                            i += 1;
                            param.Add(inviteuser);
                            break;

                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            // Paged through the shared helper, just like the other two invite and collar lists.
            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(pageIndex, pageSize, sqlClause, param.ToArray());

        }


        /// <summary>
        /// It has the same fixed clause and filters as GetWorkerListByCollar. The only difference
        /// is "inviteuser", which here needs a WorkerInviteRecord with status 1 from that inviter.
        /// </summary>
        public Repository.Page<UserWorkerJobCheck> GetWorkerListBySignIn(int pageIndex, int pageSize,
          Dictionary<string, string> conditions, string orderby)
        {
            ////设置查询条件
            var sqlClause = " WHERE 1=1 and baseInfoStatus!=1  and id in (select userId from WorkerCollerUserRecord where status=1) ";
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "name":
                            sqlClause += string.Format(" AND ((name like '%'+@{0}+'%' or tel like '%'+@{0}+'%') OR (carNo like '%'+@{0}+'%'))", i);
                            i += 1;
                            param.Add(item.Value.Trim());
                            break;
                        case "city":
                            sqlClause += string.Format(" AND city like '%'+@{0}+'%'", i);
                            i += 1;
                            param.Add(item.Value);
                            break;

                        case "star":
                            var startTime = item.Value;
                            sqlClause += string.Format(" AND createTime>=@{0}", i);
                            i += 1;
                            param.Add(startTime);
                            break;

                        case "upstar":
                            var upStartTime = item.Value;
                            sqlClause += string.Format(" AND updateTime>=@{0}", i);
                            i += 1;
                            param.Add(upStartTime);
                            break;
                        case "status":
                            var status = item.Value;
                            sqlClause += string.Format(" AND status=@{0}", i);
                            i += 1;
                            param.Add(status);
                            break;

                        case "end":
                            var endTime = item.Value;
                            sqlClause += string.Format(" AND createTime<=@{0}", i);
                            i += 1;
                            param.Add(endTime);
                            break;

                        case "upend":
                            var endUpTime = item.Value;
                            sqlClause += string.Format(" AND updateTime<=@{0}", i);
                            i += 1;
                            param.Add(endUpTime);
                            break;
                        case "userleavelid":
                            var userLeavelId = item.Value;
                            sqlClause += string.Format(" AND id IN (SELECT useId FROM  UserLeavelCorrelation WHERE userLeavelId=@{0})", i);
                            i += 1;
                            param.Add(userLeavelId);
                            break;

                        case "invitestatus":
                            var inviteStatus = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i += 1;
                            param.Add(inviteStatus);
                            break;

                        case "errortype":
                            var errorType = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where status=@{0})", i);
                            i += 1;
                            param.Add(errorType);
                            break;
                        case "invitestar":
                            var invitestartTime = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where createTime>=@{0})", i);
                            i += 1;
                            param.Add(invitestartTime);
                            break;

                        case "inviteend":
                            var inviteendTime = item.Value;
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where createTime<=@{0})", i);
                            i += 1;
                            param.Add(inviteendTime);
                            break;

                        case "inviteuser":
                            var inviteuser = item.Value;
                            // Only invite records with status 1 count toward the inviter filter in
                            // this variant.
                            sqlClause += string.Format(" and id in (select userId from WorkerInviteRecord where status=1 and invateUser=@{0})", i);
                            i += 1;
                            param.Add(inviteuser);
                            break;

                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlClause += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            ////设置排序
            sqlClause = sqlClause + orderby;
            // Paged through the shared helper with the caller's order text appended.
            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(pageIndex, pageSize, sqlClause, param.ToArray());

        }

        /// <summary>
        /// Splits ids on commas and removes empty entries, so "a,,b" deletes "a" and "b". Each id
        /// goes through Remove, which swallows its own errors. The result is therefore true even if
        /// single deletes fail. A null ids throws inside the try and gives false. The deletes are
        /// not grouped in one transaction.
        /// </summary>
        public bool Delete(string ids)
        {
            try
            {
                var idarr = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in idarr)
                {
                    Remove(id);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// This overload ignores filters and returns the rows whose id equals workerId, normally
        /// zero or one.
        /// </summary>
        public List<UserWorkerJobCheck> GetWorkerList(string workerId)
        {
            var sqlClause = " where id=@0";
            var _result = Query<UserWorkerJobCheck>(sqlClause, workerId).ToList();
            return _result;
        }
        /// <summary>
        /// The check records of one user, newest first. The order is fixed inside the clause.
        /// </summary>
        public Repository.Page<UserWorkerJobCheck> GetWorkerJobCheckList(string userId, int page, int pageSize)
        {
            var sqlClause = " where userId=@0  order by createTime desc";

            return Repository.DbHelper.CurrentDb.Page<UserWorkerJobCheck>(page, pageSize, sqlClause, userId);
        }
        /// <summary>
        /// Loads one record by id. SetWorkStatus treats a null result as a missing record.
        /// </summary>
        public UserWorkerJobCheck GetById(string id)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE id=@0";
            return FirstOrDefault(sql, id);
        }

        //把图片的网址更换为本地路径存储
        public string GetImgId(string content)
        {
            // Turns an image address into the id of a stored picture. The path is cut out of the
            // address and looked up by path. An empty string is returned when no path can be cut
            // or no picture has that path.
            var url = FormatContent(content);
            // The ?. and ?? together turn a missing picture into "" and not an exception.
            return url == null ? "" : new PictureService().GetPictureByPath(url)?.id.ToString() ?? "";
        }

        // 得到本地路径
        private string FormatContent(string content)
        {
            try
            {
                // The path starts at the first "/upload". If it is missing, start is -1, Substring
                // throws, and the catch returns null. A null content ends the same way.
                var start = content.IndexOf("/upload"); //开始的位置
                var end = content.LastIndexOf("?"); //结束的位置
                // The path ends at the last "?", but only when that "?" comes after the start.
                // Otherwise it runs to the end of the string. Example: "x/upload/a.jpg?v=2" gives
                // "/upload/a.jpg", and "x/upload/a.jpg" gives the same result.
                if (end < start) end = content.Length;
                return content.Substring(start, end - start);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 认证工种
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void WorkerAddCheckInfo(Dto.WorkerAddCheckInfoInput input, string userID)
        {
            // Each of the four image fields is replaced by a picture id when it holds an address,
            // and is kept as given otherwise. An address that matches no stored picture becomes
            // "".
            if (Common.UrlHelper.IsURL(input.ImgCard1))
            {
                input.ImgCard1 = GetImgId(input.ImgCard1);
            }
            if (Common.UrlHelper.IsURL(input.ImgCard2))
            {
                input.ImgCard2 = GetImgId(input.ImgCard2);
            }
            if (Common.UrlHelper.IsURL(input.ImgCard3))
            {
                input.ImgCard3 = GetImgId(input.ImgCard3);
            }
            if (Common.UrlHelper.IsURL(input.ImgCard4))
            {
                input.ImgCard4 = GetImgId(input.ImgCard4);
            }

            // An existing record for this user and worker type is reused, so a resubmission
            // updates that one row. Only a new record gets createTime.
            var model = GetByWorkerTypeId(userID, input.workerType.ToString());
            if (model == null)
            {
                model = new UserWorkerJobCheck();
                model.createTime = DateTime.Now;
            }

            // A type that has already passed (status 1) cannot be resubmitted, and the call ends
            // with an exception before anything is written.
            if (model?.status == 1)
            {
                throw new Common.BybExecptionExt("已经通过");
            }
            // Every accepted submission moves the record to status 3 (under review) with the
            // waiting message, whatever its earlier status (0, 3 or other) was.
            model.userid = Common.StringExt.ToGuid(userID);
            model.updateTime = DateTime.Now;
            model.imgCard1 = input.ImgCard1;
            model.imgCard2 = input.ImgCard2;
            model.imgCard3 = input.ImgCard3;
            model.imgCard4 = input.ImgCard4;
            model.workerTypeId = input.workerType;
            model.status = 3;
            model.statusMsg = "审核中,请耐心等待...";


            // The worker's main workerType is set to this type's code only while it is still 0, so
            // only the first certified type becomes the main one. This save runs before and
            // outside the transaction below, so it stays in place even if the check-record save
            // fails.
            var workerType = new WorkerTypeDictionaryService().GetModel(input.workerType);
            var worker = new UserWorkerService().GetById(userID);
            if (workerType != null && worker.workerType == 0)
            {
                worker.workerType = workerType.code;
                new UserWorkerService().Save(worker);
            }
            try
            {
                // The record save is wrapped in a transaction. On any error it is aborted and
                // rethrown as BybExecptionExt, with the original message appended to the
                // save-failed text.
                Repository.DbHelper.CurrentDb.BeginTransaction();
                Repository.DbHelper.CurrentDb.Save(model);
                Repository.DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                Repository.DbHelper.CurrentDb.AbortTransaction();
                throw new Common.BybExecptionExt("保存认证信息失败:" + ex.Message);
            }
        }
        /// <summary>
        /// 取消认证工种
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void WorkerCancelCheckInfo(Dto.WorkerAddCheckInfoInput input, string userID)
        {
            // Cancelling needs an existing record for this user and worker type. A missing record
            // or one already at status 0 ends with an exception before any write.
            var model = GetByWorkerTypeId(userID, input.workerType.ToString());
            if (model == null)
            {
                throw new Common.BybExecptionExt("该认证不存在");
            }
            if (model.status == 0)
            {
                throw new Common.BybExecptionExt("该认证已取消，无需重复取消");
            }
    
            // Any status other than 0, including passed (1) and under review (3), is set back to 0
            // with the pending message. The image fields stay as they are.
            model.updateTime = DateTime.Now;
            model.status = 0;
            model.statusMsg = "待认证";

            try
            {
                // Transactional save. On failure the transaction is aborted and the error is
                // rethrown with the cancel-failed prefix.
                Repository.DbHelper.CurrentDb.BeginTransaction();
                Repository.DbHelper.CurrentDb.Save(model);
                Repository.DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                Repository.DbHelper.CurrentDb.AbortTransaction();
                throw new Common.BybExecptionExt("取消认证信息失败:" + ex.Message);
            }
        }


        /// <summary>
        /// 批量认证工种
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void WorkerAddAllJobCheckInfo(Dto.WorkerAddNoJobPicInfoInput input, string userID)
        {
            // Applies a whole list of worker-type choices. Each item is added, updated, reset or
            // deleted according to jobCheckStatus (0 means not chosen, above 0 means chosen) and
            // whether it has a job picture.
            try
            {
                var InputWorkCheck = input.workerType;
                // At least one chosen item must come without a picture, or an exception is thrown.
                // Because it is thrown inside the try, the caller gets it wrapped with the
                // save-failed prefix. A null list would throw on Find.
                if (InputWorkCheck.Find(a => (string.IsNullOrEmpty(a.jobPic)) && a.jobCheckStatus == 1) == null)
                {
                    throw new Common.BybExecptionExt("至少选择一个无需上传职业证件的基础工种");
                }

                int i = 0;
                foreach (var item in InputWorkCheck)
                {
                    // The first chosen item without a picture becomes the worker's main type and
                    // is skipped by continue, so no check record is written for it. For example,
                    // with [A chosen with pic, B chosen no pic, C chosen no pic], A goes through
                    // the record path, B sets the main type, and C gets a passed record.
                    if (i == 0 && item.jobCheckStatus == 1 && string.IsNullOrEmpty(item.jobPic))
                    {
                        i++;
                        var workerType = new WorkerTypeDictionaryService().GetModel(item.workerTypeId);
                        var worker = new UserWorkerService().GetById(userID);
                        // If the type lookup finds nothing, the continue is not reached, so that
                        // item falls through to the record handling below. i has already moved to
                        // 1, so no later item becomes the main type.
                        if (workerType != null)
                        {
                            worker.workerType = workerType.code;
                            new UserWorkerService().Save(worker);
                            continue;
                        }
                    }
                    var model = GetByWorkerTypeId(userID, item.workerTypeId.ToString());
                    if (model != null)
                    {
                        // Each item is saved in its own transaction. Items finished before a
                        // failure stay committed, and only the open transaction is aborted in the
                        // catch.
                        Repository.DbHelper.CurrentDb.BeginTransaction();
                        // For a deselected item, a record with no picture is deleted. A record
                        // with a picture is kept but reset to pending with imgCard1 cleared.
                        if (item.jobCheckStatus == 0)
                        {
                            if (string.IsNullOrEmpty(item.jobPic))
                            {
                                Repository.DbHelper.CurrentDb.Delete(model);
                            }
                            else
                            {
                                model.status = 0;
                                model.imgCard1 = "";
                                model.statusMsg = "待认证";
                                Repository.DbHelper.CurrentDb.Save(model);
                            }

                        }
                        else
                        {
                            // A chosen item with a picture goes to review (3) unless the record
                            // has already passed with that very picture. Example: status 1 with
                            // imgCard1 "p1" and jobPic "p1" keeps status 1, while jobPic "p2" goes
                            // to 3.
                            if (!string.IsNullOrEmpty(item.jobPic) && (model.status != 1 || model.imgCard1 != item.jobPic))
                            {
                                model.status = 3;
                                model.imgCard1 = item.jobPic;
                                model.statusMsg = "审核中";
                            }
                            else if (string.IsNullOrEmpty(item.jobPic))
                            {
                                // A chosen item without a picture takes its jobCheckStatus as the
                                // status and gets the pending message.
                                model.status = item.jobCheckStatus;
                                model.statusMsg = "待认证";
                            }
                            Repository.DbHelper.CurrentDb.Save(model);
                        }
                        Repository.DbHelper.CurrentDb.CompleteTransaction();
                    }
                    else
                    {
                        // With no existing record, a chosen item without a picture is created as
                        // passed (1) and one with a picture is created under review (3). Unchosen
                        // items without a record are skipped.
                        if (item.jobCheckStatus > 0 && string.IsNullOrEmpty(item.jobPic))
                        {
                            model = new UserWorkerJobCheck();
                            model.userid = Common.StringExt.ToGuid(userID);
                            model.createTime = DateTime.Now;
                            model.updateTime = DateTime.Now;
                            model.imgCard1 = "";
                            model.imgCard2 = "";
                            model.imgCard3 = "";
                            model.imgCard4 = "";
                            model.workerTypeId = item.workerTypeId;
                            model.status = 1;
                            model.statusMsg = "认证通过";
                            Repository.DbHelper.CurrentDb.BeginTransaction();
                            Repository.DbHelper.CurrentDb.Save(model);
                            Repository.DbHelper.CurrentDb.CompleteTransaction();
                        }
                        else if (item.jobCheckStatus > 0 && !string.IsNullOrEmpty(item.jobPic))
                        {
                            model = new UserWorkerJobCheck();
                            model.userid = Common.StringExt.ToGuid(userID);
                            model.createTime = DateTime.Now;
                            model.updateTime = DateTime.Now;
                            model.imgCard1 = item.jobPic;
                            model.imgCard2 = "";
                            model.imgCard3 = "";
                            model.imgCard4 = "";
                            model.workerTypeId = item.workerTypeId;
                            model.status = 3;
                            model.statusMsg = "审核中";
                            Repository.DbHelper.CurrentDb.BeginTransaction();
                            Repository.DbHelper.CurrentDb.Save(model);
                            Repository.DbHelper.CurrentDb.CompleteTransaction();
                        }


                    }


                }

            }
            catch (Exception ex)
            {
                // Any failure, including the check above, aborts the open transaction and is
                // rethrown as BybExecptionExt with the original message appended.
                Repository.DbHelper.CurrentDb.AbortTransaction();
                throw new Common.BybExecptionExt("保存认证信息失败:" + ex.Message);
            }
        }
        //保存不需要上传工种照片的认证信息

        public void WorkerAddNoPicCheckInfo(Dto.WorkerAddNoJobPicInfoInput input, string userID)
        {
            // The same list processing as WorkerAddAllJobCheckInfo, without pictures and without
            // requiring a chosen item. Items are only created as passed, updated to their
            // jobCheckStatus, or deleted.
            try
            {
                var InputWorkCheck = input.workerType;
                int i = 0;
                foreach (var item in InputWorkCheck)
                {
                    // The first item with jobCheckStatus 1 sets the worker's main workerType and
                    // is skipped. If its type is not found, it falls through to the record
                    // handling and no later item becomes the main type.
                    if (i == 0 && item.jobCheckStatus == 1)
                    {
                        i++;
                        var workerType = new WorkerTypeDictionaryService().GetModel(item.workerTypeId);
                        var worker = new UserWorkerService().GetById(userID);
                        if (workerType != null)
                        {
                            worker.workerType = workerType.code;
                            new UserWorkerService().Save(worker);
                            continue;
                        }
                    }
                    var model = GetByWorkerTypeId(userID, item.workerTypeId.ToString());
                    if (model != null)
                    {
                        // The status is copied before the branch, but a jobCheckStatus of 0
                        // deletes the record, so the copied value is only stored for nonzero
                        // statuses.
                        model.status = item.jobCheckStatus;
                        model.statusMsg = "待认证";
                        // One transaction per item, so earlier items stay committed if a later one
                        // fails.
                        Repository.DbHelper.CurrentDb.BeginTransaction();
                        if (item.jobCheckStatus == 0)
                        {
                            Repository.DbHelper.CurrentDb.Delete(model);
                        }
                        else
                        {
                            Repository.DbHelper.CurrentDb.Save(model);
                        }
                        Repository.DbHelper.CurrentDb.CompleteTransaction();
                    }
                    else
                    {
                        // A new record is created only for a nonzero jobCheckStatus, and it is
                        // stored as passed (1) with empty image fields.
                        if (item.jobCheckStatus > 0)
                        {
                            model = new UserWorkerJobCheck();
                            model.userid = Common.StringExt.ToGuid(userID);
                            model.createTime = DateTime.Now;
                            model.updateTime = DateTime.Now;
                            model.imgCard1 = "";
                            model.imgCard2 = "";
                            model.imgCard3 = "";
                            model.imgCard4 = "";
                            model.workerTypeId = item.workerTypeId;
                            model.status = 1;
                            model.statusMsg = "认证通过";
                            Repository.DbHelper.CurrentDb.BeginTransaction();
                            Repository.DbHelper.CurrentDb.Save(model);
                            Repository.DbHelper.CurrentDb.CompleteTransaction();
                        }


                    }


                }

            }
            catch (Exception ex)
            {
                // The open transaction is aborted and the error is rethrown with the save-failed
                // prefix.
                Repository.DbHelper.CurrentDb.AbortTransaction();
                throw new Common.BybExecptionExt("保存认证信息失败:" + ex.Message);
            }
        }





        /// <summary>
        /// Returns the first record for a user and worker type, both passed as strings, or nothing
        /// when none exists. The check-record methods depend on this to keep one row for each user
        /// and type.
        /// </summary>
        public UserWorkerJobCheck GetByWorkerTypeId(string userid, string id)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE userid=@0 and workerTypeId=@1";
            return FirstOrDefault(sql, userid, id);
        }

        /// <summary>
        /// The same as GetByWorkerTypeId, except that only a record that has passed (status 1) is
        /// returned. Both keys are Guids here.
        /// </summary>
        public UserWorkerJobCheck GetCheckedByWorkerTypeId(Guid userid, Guid id)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE userid=@0 and workerTypeId=@1 and status=1";
            return FirstOrDefault(sql, userid, id);
        }

        /// <summary>
        /// All passed (status 1) check records of one user.
        /// </summary>
        public List<UserWorkerJobCheck> GetByUser(string workerId)
        {
            var sqlClause = " where userid=@0 and status=1";
            var _result = Query<UserWorkerJobCheck>(sqlClause, workerId).ToList();
            return _result;
        }

        /// <summary>
        /// Filters only on the name column, with no user or type condition, and returns the first
        /// match.
        /// </summary>
        public UserWorkerJobCheck GetByUserAndType(string name)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE name=@0 ";
            return FirstOrDefault(sql, name);
        }

        /// <summary>
        /// The first record whose tel equals the argument.
        /// </summary>
        public UserWorkerJobCheck GetByTel(string tel)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE tel=@0 ";
            return FirstOrDefault(sql, tel);
        }
        /// <summary>
        /// The first record whose uniqCode equals the argument.
        /// </summary>
        public UserWorkerJobCheck GetByUniqCode(string uniqCode)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE uniqCode=@0";
            return FirstOrDefault(sql, uniqCode);
        }

        /// <summary>
        /// Returns true when no record other than id has the given column equal to content, which
        /// makes it a duplicate check. Example: ("tel","123",idA) is true when only idA, or no row
        /// at all, has tel "123". field is written into the SQL as a column name.
        /// </summary>
        public bool GetByWhere(string field, string content, Guid id)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE " + field + " =@0 and id !=@1";
            return FirstOrDefault(sql, content, id) == null;
        }
        /// <summary>
        /// Returns true when the record with this id does not have the given column equal to
        /// content. It also returns true when that id does not exist.
        /// </summary>
        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE " + field + " =@0  and id =@1";
            return FirstOrDefault(sql, content, id) == null;
        }


        /// <summary>
        /// Collects records for a comma-separated city list and an optional comma-separated code
        /// list. An empty city gives an empty list. Results are appended per city and code, so one
        /// record can appear more than once.
        /// </summary>
        public List<UserWorkerJobCheck> GetUserListByCity(string city, string carCode)
        {
            List<UserWorkerJobCheck> listUser = new List<UserWorkerJobCheck>();
            if (!string.IsNullOrEmpty(city))
            {
                // The counts come from splitting on ',' with empty entries kept, so "a,,b" counts
                // 3 and the empty middle entry is skipped by the checks below.
                var cityCount = city.Split(',').Count();
                // The nested city-by-code loop runs only when carCode holds a comma. A single code
                // or an empty carCode goes to the city-only branch below, which does not read
                // carCode.
                if (!string.IsNullOrEmpty(carCode) && carCode.Contains(","))
                {
                    var typeCount = carCode.Split(',').Count();
                    for (var i = 0; i < cityCount; i++)
                    {
                        for (var y = 0; y < typeCount; y++)
                        {
                            // A city entry containing "全国" does not filter by city. This query and
                            // the city-matching query below can both run for the same entry.
                            if (city.Split(',')[i].Contains("全国"))
                            {
                                var sqlClause = string.Empty;
                                List<UserWorkerJobCheck> findlist = new List<UserWorkerJobCheck>();
                                if (!string.IsNullOrEmpty(carCode.Split(',')[y]))
                                {
                                    sqlClause = @"SELECT M.*,U.city FROM [workerPoint] AS U RIGHT JOIN [UserWorkerJobCheck] AS M ON U.userId =M.id WHERE M.type=1 AND @1=0 union all ( SELECT M.*,D.city FROM [workerPoint] AS D RIGHT JOIN [UserWorkerJobCheck] AS M ON D.userId =M.id WHERE M.type=2 AND D.workerType=@0 ) ";
                                    // The last argument is 1 when an earlier position in the code
                                    // list is non-empty, and it binds to "@1=0" to turn the type-1
                                    // half off. For ",a,b", code "a" gets 0 and includes type-1
                                    // rows, while "b" gets 1 and leaves them out, so type-1 rows
                                    // are added only once.
                                    findlist = Query<UserWorkerJobCheck>(sqlClause, carCode.Split(',')[y], carCode.Split(',').Take(y).Any(c => !string.IsNullOrEmpty(c)) ? 1 : 0).ToList();
                                    listUser.AddRange(findlist);
                                }
                                else
                                {
                                    sqlClause = @"SELECT M.* FROM  [UserWorkerJobCheck] AS M ";
                                    findlist = Query<UserWorkerJobCheck>(sqlClause).ToList();
                                    // A "全国" city with an empty code entry returns every record at
                                    // once and drops anything collected so far.
                                    return findlist;
                                }
                            }
                            // Runs for every pair where both the city entry and the code entry are
                            // non-empty, whether or not the city contains "全国".
                            if (!string.IsNullOrEmpty(city.Split(',')[i]) && !string.IsNullOrEmpty(carCode.Split(',')[y]))
                            {

                                var sqlClause = @"SELECT M.*,U.city FROM [workerPoint] AS U RIGHT JOIN [UserWorkerJobCheck] AS M ON U.userId =M.id WHERE U.city LIKE '%' +@0 + '%' AND M.type = 1 AND @2 = 0 UNION ALL (SELECT M.*, D.city FROM[workerPoint] AS D RIGHT JOIN[UserWorkerJobCheck] AS M ON D.userId = M.id WHERE D.city LIKE '%' +@0 + '%' AND M.type = 2 AND D.workerType =@1 ) ";
                                // The city is bound to @0 for both halves, the code to @1, and the
                                // same once-only type-1 flag as above to @2.
                                var findlist = Query<UserWorkerJobCheck>(sqlClause, city.Split(',')[i], carCode.Split(',')[y], carCode.Split(',').Take(y).Any(c => !string.IsNullOrEmpty(c)) ? 1 : 0).ToList();
                                listUser.AddRange(findlist);
                            }
                        }
                    }

                }
                else
                {
                    // The city-only branch. Each non-empty city entry adds records whose UserPoint
                    // or DriverPoint city contains it.
                    for (var i = 0; i < cityCount; i++)
                    {
                        // Any city entry containing "全国" returns every record immediately, in
                        // place of the results gathered so far.
                        if (city.Split(',')[i].Contains("全国"))
                        {
                            var sqlClause = @"SELECT M.* FROM  [UserWorkerJobCheck] AS M ";
                            var findlist = Query<UserWorkerJobCheck>(sqlClause).ToList();
                            return findlist;
                        }
                        if (!string.IsNullOrEmpty(city.Split(',')[i]))
                        {
                            // Both point tables are matched with one parameter, so a record is
                            // kept if either point has a city containing the entry.
                            var sqlClause = @"SELECT M.*,U.city,D.city FROM [UserPoint] AS U RIGHT JOIN [UserWorkerJobCheck] AS M ON U.userId =M.id  LEFT JOIN[DriverPoint] AS D ON D.userId = M.id WHERE D.city LIKE '%'+@0+'%' OR U.city LIKE '%'+@0+'%' ";

                            var findlist = Query<UserWorkerJobCheck>(sqlClause, city.Split(',')[i]).ToList();
                            listUser.AddRange(findlist);
                        }
                    }
                }
            }
            // Empty when city was empty, or when no entry matched anything.
            return listUser;
        }
        /// <summary>
        /// Checks first that the record exists, and throws a not-found exception if not. Then it
        /// writes workStatus by id.
        /// </summary>
        public void SetWorkStatus(string userId, int workStatus)
        {
            var model = GetById(userId);
            if (model == null)
            {
                throw new Common.BybExecptionExt("工人不存在");
            }
            Repository.DbHelper.CurrentDb.Execute(
             "update [UserWorkerJobCheck] set workStatus=@0 where id=@1",
             workStatus, userId);
        }

        /// <summary>
        /// Writes acceptOrderType by id. Any error is replaced by a generic update-failed
        /// exception, and the original message is not kept.
        /// </summary>
        public void SetAcceptOrderType(string userId, int acceptOrderType)
        {
            try
            {
                Repository.DbHelper.CurrentDb.Execute(
                "update [UserWorkerJobCheck] set acceptOrderType=@0 where id=@1",
                acceptOrderType, userId);
            }
            catch
            {
                throw new Common.BybExecptionExt("更新失败");
            }
        }

        /// <summary>
        /// Binds a mobileId to one record. A non-empty mobileId is first removed from every other
        /// record, whose workStatus is also reset to 0, so the id ends up on this record only. The
        /// clearing must run before the assignment. A null or empty mobileId skips the clearing and
        /// is written as given. The two statements run without a transaction.
        /// </summary>
        public void SetMobileId(string userId, string mobileId)
        {
            try
            {
                //不允许移机
                if (mobileId != null && mobileId != "")
                {
                    Repository.DbHelper.CurrentDb.Execute("update [UserWorkerJobCheck] set mobileId='',workStatus=0 where mobileId=@0 and id!=@1", mobileId, userId);
                }
                Repository.DbHelper.CurrentDb.Execute(
                "update [UserWorkerJobCheck] set mobileId=@0 where id=@1",
                mobileId, userId);
            }
            catch
            {
                throw new Common.BybExecptionExt("更新失败");
            }
        }


        /// <summary>
        /// 完成培训成为专业司机
        /// </summary>
        /// <param name="userId"></param>
        public void SetWorkerTrainStatus(string userId)
        {
            // Sets trainStatus to 1 for the record with this id. Errors are replaced by a generic
            // update-failed exception.
            try
            {
                Repository.DbHelper.CurrentDb.Execute(
                 "update [UserWorkerJobCheck] set trainStatus=1 where id=@0",
                 userId);
            }
            catch
            {
                throw new Common.BybExecptionExt("更新失败");
            }
        }
        /// <summary>
        /// 修改用户会员状态
        /// </summary>
        /// <param name="userAwardStatus"></param>
        /// <param name="orderTradeNo"></param>
        /// <param name="orderPayType"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool SetUserAwardStatus(int userAwardStatus, string orderTradeNo, int orderPayType, string userId)
        {
            // Sets isVIPUser to 1 and updateTime to the database's current time for this id. It
            // returns true only when a row was changed, so an unknown id gives false.
            return Repository.DbHelper.CurrentDb.Execute("update [UserWorkerJobCheck] set isVIPUser=1,updateTime= GETDATE() where id=@0", userId) > 0; //修改用户会员表
        }



        /// <summary>
        /// 验证库中是否存在会员报名支付日志
        /// </summary>
        /// <returns></returns>
        public bool ValidaePostUserAwardInfo(string userId, string orderTradeNo)
        {
            // Counts UserVIPAccountLog rows for this user and trade number. Any count above zero
            // means a log already exists and gives true.
            var userAwardPayCount = Repository.DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(1) FROM [UserVIPAccountLog] WHERE userid =@0 AND orderTradeNo =@1", userId, orderTradeNo);
            return userAwardPayCount > 0 ? true : false;
        }



        /// <summary>
        /// The same test as GetByWhereBondStatus. It returns true when the record with this id does
        /// not have the given column equal to content, and field is written into the SQL as a
        /// column name.
        /// </summary>
        public bool GetUesrAwardStatus(string field, string content, Guid id)
        {
            var sql = "SELECT * FROM [UserWorkerJobCheck] WHERE " + field + " =@0 and id =@1";
            return FirstOrDefault(sql, content, id) == null;
        }

    }
}
