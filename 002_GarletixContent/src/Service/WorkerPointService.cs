/*
 * Keeps each worker's last reported coordinates in WorkerPoint rows and offers the same CRUD,
 * filtered paging and top-N helpers as EndorserOrderCorrelationService. UpdatePoint is the write
 * path for location reports. It upserts the row keyed by userId, copies workerType from the
 * UserWorker record, then refreshes the worker's heartbeat through UserWorkerService. Readers
 * fetch points by user, by city, by nearness to a coordinate, or as "lng,lat" strings for workers
 * whose baseInfoStatus is 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// WorkerPoint
    /// </summary>
    public class WorkerPointService : ServiceBase<WorkerPoint>
    {
        /// <summary>
        /// 根据id集合查询数据
        /// </summary>
        /// <param name="id">id集合</param>
        /// <returns></returns>
        public List<WorkerPoint> GetById(params string[] id)
        {
            // Returns early for no ids, since an IN list with no values is not valid SQL.
            if (id.Length == 0)
                return new List<WorkerPoint>();

            // The ids are compared with userId, not with id.
            return Query<WorkerPoint>("SELECT * FROM [WorkerPoint] WHERE userId in (@Ids)",
                new { Ids = id }).ToList();
        }

        /// <summary>
        /// 添加一条记录
        /// </summary>
        public void Add(WorkerPoint model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public void Modify(WorkerPoint model)
        {
            Update(model);
        }

        /// <summary>
        /// 更新表的单个字段
        /// </summary>
        /// <param name="strWhere">条件,如 id=xxx </param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // strWhere follows SET directly and must hold the assignments and any WHERE; the
            // result is true only if a row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format(@"update [WorkerPoint] set {0}", strWhere);
            int count = Execute(sql);
            return count > 0;
        }

        /// <summary>
        /// 根据ID删除一条记录
        /// </summary>
        public bool Remove(string id)
        {
            // Any exception is caught and returned as false.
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

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="conditions">条件 key 列名,与实体的属性名一致 value 条件值,都是string类型,需要转换,多条件用 , 分割</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public Page<WorkerPoint> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Every key is treated alike: a non-empty value becomes a LIKE substring match on its
            // quoted column, and i advances only when a value is added.
            string sql = " WHERE 1=1 ";
            List<object> paras = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var dic in conditions)
                {
                    var t = dic.Key.ToLower();
                    switch (t)
                    {
                        default:
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteIdentifier(dic.Key), i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended with no separator and needs its own leading space and ORDER BY.
            sql += orderby;
            return DbHelper.CurrentDb.Page<WorkerPoint>(pageIndex, pageSize, sql, paras.ToArray());
        }

        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }


        /// <summary>
        /// 获取前几行数据
        /// </summary>
        /// <param name="count">几行</param>
        /// <param name="where">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>List</returns>
        public List<WorkerPoint> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Defaults to descending id; count, where and orderBy are formatted straight into the
            // text.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format(@"select top {0} * from [WorkerPoint] where {1} order by {2}", count, where, orderBy);
            return Query<WorkerPoint>(sql).ToList();
        }

        /// <summary>
        /// 获取工人分布图列表
        /// </summary>
        /// <returns></returns>
        public List<VisualMapWorkerPoint> GetTotalWorkerPointList(Dictionary<string, string> conditions)
        {
            // Each row is a single string "lng,lat" made by converting both coordinates to
            // NVARCHAR. The join keeps only points whose carType equals the worker's carType and
            // whose worker has baseInfoStatus 1.
            string sql = @" SELECT (Convert(NVARCHAR(50),D.lng)+','+Convert(NVARCHAR(50),D.lat)) lnglat FROM WorkerPoint D INNER JOIN [userWorker] U ON D.userId=U.id AND D.carType=U.carType WHERE U.baseInfoStatus = 1 ";
            List<object> paras = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var dic in conditions)
                {
                    var t = dic.Key.ToLower();
                    switch (t)
                    {
                        // Unlike Page, city and workertype add their parameter even for an empty
                        // value, and any other key is ignored.
                        case "city":
                            sql += string.Format(" AND D.city=@{0}", i);
                            i++;
                            paras.Add(dic.Value);
                            break;

                        case "workertype":
                            sql += string.Format(" AND D.workerType=@{0}", i);
                            i++;
                            paras.Add(dic.Value);
                            break;

                    }
                }
            }

            return Query<VisualMapWorkerPoint>(sql, paras.ToArray()).ToList();
        }


        /// <summary>
        /// 获取附近的工人(暂时只能根据司机的坐标显示)
        /// </summary>
        /// <returns></returns>
        public List<WorkerPoint> GetNearByWorkerPoint(int type, decimal lng, decimal lat, int count)
        {
            // Orders by squared planar distance in degrees: a point 0.01 east and 0.02 north
            // scores 0.0001+0.0004=0.0005. The placeholders are {0} lng, {1} lat, {2} count and
            // {3} type, all formatted into the text.
            string sql = @"SELECT top {2} * FROM dbo.WorkerPoint where workerType={3} ORDER BY (lng-{0})*(lng-{0})+(lat-{1})*(lat-{1}) asc";
            sql = string.Format(sql, lng, lat, count, type);
            List<WorkerPoint> modelList =
                DbHelper.CurrentDb.Query<WorkerPoint>(sql).ToList();
            return modelList;
        }


        /// <summary>
        /// 获取工人的坐标
        /// </summary>
        /// <param name="WorkerId"></param>
        /// <returns></returns>
        public WorkerPoint GetWorkerPoint(string WorkerId)
        {
            // Null when the worker has no point row.
            WorkerPoint model = FirstOrDefault(" where userId=@0 ", WorkerId);
            return model;
        }


        /// <summary>
        /// 获取工人的坐标
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public WorkerPoint GetWorkerPointByCity(string city)
        {
            // Returns whichever matching row comes first; with several workers in one city, the
            // query sets no order.
            WorkerPoint model = FirstOrDefault(" where city=@0 ", city);
            return model;
        }

        /// <summary>
        /// 更新工人坐标
        /// </summary>
        /// <param name="userId">工人Id</param>
        /// <param name="lng">经度</param>
        /// <param name="lat">纬度</param>
        public void UpdatePoint(string userId, decimal lng, decimal lat, string city = null)
        {
            if (string.IsNullOrEmpty(city))
            {
                // An empty city is stored as the four-letter text "null", not as a database NULL.
                city = "null";
            }
            WorkerPoint model = FirstOrDefault(" where userId=@0 ", userId);
            // user is dereferenced for workerType in both branches, so a userId with no UserWorker
            // record throws before anything is written.
            UserWorker user = new UserWorkerService().GetById(userId);
            if (model == null)
            {
                model = new WorkerPoint();
                model.lng = lng;
                model.lat = lat;
                // userId is stored as a Guid through ToGuid.
                model.userId = userId.ToGuid();
                model.updateTime = DateTime.Now;
                model.workerType = user.workerType;
                model.city = city;
                // status is set to 1 only on insert; an update keeps the existing status.
                model.status = 1;
                Insert(model);
            }
            else
            {
                model.lng = lng;
                model.lat = lat;
                model.updateTime = DateTime.Now;
                model.workerType = user.workerType;
                model.city = city;
                Update(model);
            }
            // The heartbeat is refreshed after every write, whether the row was inserted or
            // updated.
            new UserWorkerService().SetWorkerHearttime(userId);
        }
    }
}
