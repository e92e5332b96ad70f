/*
 * Reads and writes rows of the SnapOrderTbl table through ServiceBase<SnapOrderTbl>: basic add,
 * update and delete, a filtered paged list, lookups of the entries for one order number, and
 * per-business counts. Entries sharing an order number are told apart by createtime, score and
 * businessId. The count methods restrict by businessId, with a date window built from the current
 * local date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 橱窗订单表
    /// </summary>
    public class SnapOrderTblService : ServiceBase<Model.SnapOrderTbl>
    {
        public void Add(Model.SnapOrderTbl model)
        {
            Insert(model);

        }

        public void Modify(Model.SnapOrderTbl model)
        {

            Update(model);
        }

        /// <summary>
        /// 修改列队
        /// </summary>
        /// <param name="strWhere">where条件-不带where</param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // The caller's text follows SET directly, so it must hold the assignments and any
            // WHERE. True means at least one row was affected.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = string.Format("update [SnapOrderTbl] set {0}", strWhere);
            var count = Execute(sql);
            return count > 0;
        }

        public bool Remove(string id)
        {
            // Any exception becomes false, and true only means Delete did not throw.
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

        public List<Model.SnapOrderTbl> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;

            var sql = string.Format("select top {0} * from [SnapOrderTbl] where {1} order by {2}", count, where, orderBy);
            return Query<Model.SnapOrderTbl>(sql).ToList();
        }

        public Page<Model.SnapOrderTbl> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Keys name columns, location also matches location 3, and other keys match by
            // substring. Empty values are skipped, and orderby is appended verbatim.
            var where = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                // i advances with every added value, so @i always names the matching entry of
                // args.
                var i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {

                        case "location":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} in(3,@{1})", condition.Key, i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;



                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                    }
                }
            }


            where += orderby;
            return DbHelper.CurrentDb.Page<Model.SnapOrderTbl>(pageIndex, pageSize, where, args.ToArray());
        }

        public Model.SnapOrderTbl GetModel(Guid id)
        {
            var project = this.FirstOrDefault("where id=@0", id);
            return project;
        }

        public Model.SnapOrderTbl GetModelByOrderNo(string orderNo)
        {
            // When several rows share an order number, the earliest by createtime is returned.
            var project = this.FirstOrDefault("where orderNo=@0 order by createtime asc", orderNo);
            return project;
        }

        /// <summary>
        /// 加入创建数量
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetWorkerAddCount(string userId)
        {
            // start is today's date and end is tomorrow's, both as yyyy-MM-dd text placed in the
            // SQL. The window runs from midnight today to midnight tomorrow, with both ends
            // included.
            var start = DateTime.Today.ToString("yyyy-MM-dd");
            var end = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            var sql = "SELECT COUNT(*) FROM dbo.[SnapOrderTbl] WHERE  businessId = @0 and createtime >='" + start + "' AND createtime <='" + end + "'";
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userId);
        }

        /// <summary>
        /// 接单高分的数量
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetWorkerHighScoreCount(string userId)
        {
            var start = DateTime.Today.ToString("yyyy-MM-dd");
            var end = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            // Uses the same window as GetWorkerAddCount, further limited to rows with distance
            // below 2.
            var sql = "SELECT COUNT(*) FROM dbo.[SnapOrderTbl] WHERE  businessId = @0 and createtime >='" + start + "' AND createtime <='" + end + "' and distance<2";
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userId);
        }

        /// <summary>
        /// 加入创建的总数
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetWorkerAddTotalCount(string userId)
        {
            // No date limit applies, so every row for this businessId is counted.
            var sql = "SELECT COUNT(*) FROM dbo.[SnapOrderTbl] WHERE  businessId = @0 ";
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userId);
        }

        public List<Model.SnapOrderTbl> GetListByOrderNo(string orderNo)
        {
            // Returns all rows for the order number, oldest first.
            var where = " where orderNo=@0 order by createtime asc ";
            return Query<Model.SnapOrderTbl>(where, orderNo).ToList();
        }

        public Model.SnapOrderTbl GetScoreByOrderNo(string orderNo)
        {
            // Picks the row with the highest score for the order number.
            var project = this.FirstOrDefault("where orderNo=@0 order by score desc", orderNo);
            return project;
        }

        /// <summary>
        /// 接单结果
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public Model.SnapOrderTbl GetModelByOrderNoAndUser(string orderNo, string userid)
        {
            // Returns the earliest row that this businessId created for the order.
            var project = this.FirstOrDefault("where orderNo=@0 and businessId=@1 order by createtime asc", orderNo, userid);
            return project;
        }

        //查询是否存在重名的
        public bool IsRepeatTitle(string title)
        {
            // Counts exact title matches, and any count above zero reports a repeat.
            var sql = "select count(*) from SnapOrderTbl where title=@0";
            var items = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return items > 0;
        }

        /// <summary>
        /// 根据城市ID查询贴片数据
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public List<SnapOrderTbl> GetListBylocation(int location)
        {
            // Returns rows for the given location or location 3, with status 2 and adType from 3
            // to 7 inclusive.
            var sql = " where (location=@0 or location=3) and status=2 and adType in(3,4,5,6,7)  ";
            return Query<Model.SnapOrderTbl>(sql, location).ToList();
        }
    }
}
