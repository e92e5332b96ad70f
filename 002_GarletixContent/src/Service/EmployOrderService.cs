/*
 * Reads and updates EmployOrder rows with paging, lookup, existence-count and status-update
 * queries. Each query is built as a SQL fragment plus positional @n arguments and passed to the
 * inherited ServiceBase helpers or to DbHelper.CurrentDb. Search and Page walk their dictionary
 * pairs, append one AND clause for each accepted pair and push its value into an argument list, so
 * each placeholder number equals that value's index. GetTaskOrderList picks one of four
 * placeholder layouts, depending on the area and the worker filter. SetStatus calls GetByNo first
 * to confirm the order exists before it runs its update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class EmployOrderService : ServiceBase<EmployOrder>
    {
        /// <summary>
        /// Builds a full select over EmployOrder (aliased a) from raw where and order text, returns
        /// the page and copies its total row count into totalCount. Empty inputs fall back to " 1=1
        /// " and " id desc ", so GetList(20, 1, null, null, out n) runs "select * from EmployOrder
        /// a where 1=1 order by id desc".
        /// </summary>
        public Page<EmployOrder> GetList(int pageSize, int page,string _strWhere, string _orderby, out int totalCount)
        {
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            var result = this.Page(page,pageSize,string.Format("select  * from EmployOrder a where {0} order by {1}",_strWhere,_orderby));
            totalCount =result.TotalItems;
            return result;
        }

        /// <summary>
        /// 订单查询
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public Page<EmployOrder> GetShipperOrderList(string userId, int page, int pageSize, int status)
        {
            // Returns one page of this shipper's orders in one status, newest first; userId binds
            // to @0 and status to @1.
            string sqlwhere = " where shipperId=@0 and status=@1 order by createTime desc";
            return DbHelper.CurrentDb.Page<EmployOrder>(page, pageSize, sqlwhere, userId, status);
        }
        /// <summary>
        /// Lists status=1 orders, filtered to a city unless areaname is the fixed whole-country
        /// literal, and optionally by workertype. Results are newest first unless sortType is 2,
        /// which orders by dbo.GetDistance from the given lng/lat ascending; any other sortType
        /// keeps createTime order.
        /// </summary>
        public Page<EmployOrder> GetTaskOrderList(int page, int pageSize, int tasktype, string areaname, int workercode = 0, int sortType = 0, decimal lng = 0, decimal lat = 0)
        {

            string area = areaname;
            if (area == "全国")
            {
                string sqlwhere = " where  status=1 ";
                string sorttype = " order by createTime desc";
                if (sortType == 1)
                {
                    sorttype = " order by createTime desc";
                }
                else if (sortType == 2)
                {
                    sorttype = " order by dbo.GetDistance(@1,@2,lng,lat) asc";
                }
                sqlwhere = sqlwhere + sorttype;
                if (workercode != 0)
                {
                    // The arguments are workercode, lng, lat, so the distance ordering chosen
                    // above reads the coordinates from @1 and @2.
                    sqlwhere = " where  status=1 and workertype=@0  "+sorttype ;
                    return DbHelper.CurrentDb.Page<EmployOrder>(page, pageSize, sqlwhere, workercode, lng, lat);
                }
                else
                {
                    // Without the worker filter the coordinates become the first two arguments, so
                    // the distance clause is rebuilt with @0 and @1.
                    if (sortType == 2)
                    {
                        sorttype = " order by dbo.GetDistance(@0,@1,lng,lat) asc";
                    }
                    sqlwhere = " where  status=1   " + sorttype;
                    return DbHelper.CurrentDb.Page<EmployOrder>(page, pageSize, sqlwhere, lng, lat);
                }
            }
            else
            {

                string sqlwhere = " where city=@0  and status=1 ";
                string sorttype = " order by createTime desc";
                if (sortType == 1)
                {
                    sorttype = " order by createTime desc";
                }
                else if (sortType == 2)
                {
                    // In the city branch @0 is the city name and @1 the worker type, which puts
                    // lng and lat at @2 and @3.
                    sorttype = " order by dbo.GetDistance(@2,@3,lng,lat) asc";
                }
                sqlwhere = sqlwhere + sorttype;
                if (workercode != 0)
                {
                    sqlwhere = " where city=@0 and status=1 and workertype=@1  "+sorttype;
                    return DbHelper.CurrentDb.Page<EmployOrder>(page, pageSize, sqlwhere, areaname, workercode, lng, lat);
                }
                else
                {
                    // With no worker type the arguments are areaname, lng, lat, so the coordinates
                    // move to @1 and @2; e.g. sortType 2 with workercode 0 yields " where city=@0
                    // and status=1 order by dbo.GetDistance(@1,@2,lng,lat) asc".
                    if (sortType == 2)
                    {
                        sorttype = " order by dbo.GetDistance(@1,@2,lng,lat) asc";
                    }
                    sqlwhere = " where city=@0 and status=1   " +sorttype;
                    return DbHelper.CurrentDb.Page<EmployOrder>(page, pageSize, sqlwhere, areaname, lng, lat);
                }
            }
        }

        /// <summary>
        /// Pages EmployOrder rows filtered by the query pairs, with the orderby text appended after
        /// the where clause exactly as given.
        /// </summary>
        public Page<EmployOrder> Search(int page, int pageSize, Dictionary<string, string> query, string orderby = null)
        {
            string where = " WHERE 1=1 ";
            List<object> obj = new List<object>();
            Page<EmployOrder> list;
            if (query.Count > 0)
            {
                // i advances only when a clause is appended, so placeholders stay in step with
                // obj; e.g. {tel:"138", status:"1"} gives " AND shippertel LIKE ''+ @0 +'%'  AND
                // status=@1 " with obj ["138","1"].
                int i = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        // The key text itself is used as the column name, compared with strictly
                        // less than.
                        case "timeoutdate":
                            where += string.Format(" AND {0}<@{1} ", item.Key, i);
                            i++;
                            obj.Add(item.Value);
                            break;
                        // Prefix match on the shipper phone: the value must begin the stored
                        // number.
                        case "tel":
                            where += string.Format(" AND shippertel  LIKE ''+ @{0} +'%' ", i);
                            i++;
                            obj.Add(item.Value);
                            break;
                        // The start and end bounds are both inclusive on createTime and are bound
                        // as the raw strings received.
                        case "star":
                            string starTime = item.Value;
                            where += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            obj.Add(starTime);
                            break;
                        case "end":
                            string endTime = item.Value;
                            where += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            obj.Add(endTime);
                            break;
                        // Any other key becomes an equality test on the column of that name and is
                        // skipped when its value is empty, whereas the four named cases always add
                        // a clause.
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                obj.Add(item.Value);
                            }
                            break;
                    }

                }
            }
            where += orderby;
            // Appending a null orderby leaves the where text unchanged.
            list = DbHelper.CurrentDb.Page<EmployOrder>(page, pageSize, where, obj.ToArray());
            return list;
        }

        /// <summary>
        /// Pages EmployOrder rows where each non-empty condition becomes a substring match, except
        /// location; orderby is appended as given.
        /// </summary>
        public Page<EmployOrder> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";
            List<object> obj = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // Matches rows whose location equals the supplied value or is 3.
                        case "location":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0} in(3,@{1})", item.Key, i);
                                i++;
                                obj.Add(item.Value);
                            }
                            break;

                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                obj.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<EmployOrder>(pageIndex, pageSize, where, obj.ToArray());
        
         }
        public EmployOrder GetModel(Guid id)
        {
            // Returns null when no row has this id.
            EmployOrder model = this.FirstOrDefault("where id=@0",id);
            return model;
        }

        /// <summary>
        /// Unlike GetModel and GetByNo, this throws on a missing order number instead of returning
        /// null.
        /// </summary>
        public EmployOrder GetOrderInfo(string no)
        {
            EmployOrder model = this.FirstOrDefault("where orderNo=@0", no);
            if (model == null)
            {
                throw new Exception("订单不存在");
            }
            
            return model;
        }
        /// <summary>
        /// True when at least one EmployOrder row has exactly this title.
        /// </summary>
        public bool IsRepeatTitle(string title)
        {
            string sql = "select count(*) from EmployOrder where title=@0";
            int i = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return i > 0;
        }
        /// <summary>
        /// Returns all status 2 rows of the given adType whose location is either the requested one
        /// or 3.
        /// </summary>
        public List<EmployOrder> GetAdSettingListBylocation(int location,int adType)
        {
            string sql = " where (location=@0 or location=3) and status=2 and adType=@1 ";
            return Query<EmployOrder>(sql, location,adType).ToList();
        }
        public EmployOrder GetById(string id)
        {
            return this.FirstOrDefault("SELECT * FROM [EmployOrder] WHERE id=@0", id);
        }

        public EmployOrder GetByNo(string id)
        {
            return this.FirstOrDefault("SELECT * FROM [EmployOrder] WHERE orderno=@0", id);
        }

        /// <summary>
        /// Throws when no order carries this number; otherwise sets Status on every row with that
        /// orderno.
        /// </summary>
        public void SetStatus(string OrderNo, int workStatus)
        {
            EmployOrder order = GetByNo(OrderNo);
            if (order == null)
            {
                throw new Exception("订单不存在");
            }
            DbHelper.CurrentDb.Execute("update [EmployOrder] set Status=@0 where orderno=@1",workStatus,OrderNo);
        }
    }
}
