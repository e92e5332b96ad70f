using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model.Ext;
using Garletix.Common;
using Garletix.Repository;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    public class WorkerAreaPriceRuleService : ServiceBase<WorkerAreaPriceRule>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(WorkerAreaPriceRule model)
        {
            // Inserts the whole model through the base service; no duplicate check on cityId and
            // workerTypeId happens here, unlike the batch save below.
            this.Insert(model);
        }
        public void Modify(WorkerAreaPriceRule model)
        {
            this.Update(model);
        }

        public WorkerAreaPriceRule GetModel(System.Guid id)
        {
            return this.FirstOrDefault("where id=@0",id);
        }
        /// <summary>
        /// 批量修改字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = "update [WorkerAreaPriceRule] set {0}";
            // The argument is placed straight after "set", so it must hold the column assignments
            // (for example "price=0"); the method returns true only when at least one row was
            // changed.
            var count = this.Execute(string.Format(sql, strWhere));
            return count > 0;
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            try
            {
                // The delete's row count is not checked, so an id that matches no row still
                // returns true; only an exception from the database gives false.
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 是否为重复的名称
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            string sql = "select count(*) from [WorkerAreaPriceRule] where name=@0";
            // Runs on the shared current database rather than through the base service, and counts
            // rows whose name equals the title exactly.
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return count > 0;
        }
        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<WorkerAreaPriceRule> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";
            List<object> sqlPara = new List<object>();
            // A null dictionary throws here; an empty one leaves the filter as " WHERE 1=1 ".
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    string key = item.Key.ToLower();
                    switch (key)
                    {
                        default:
                            {
                                // Only keys that look like plain or dotted column names and have a
                                // non-empty value become filters, so {"name":"abc","x y":"1"}
                                // yields " AND name like '%'+@0+'%' " and drops the second entry.
                                if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                                {
                                    where += $" AND {item.Key} like '%'+@{index}+'%' ";
                                    // The placeholder number and the parameter list grow in step,
                                    // so @0 binds to the first kept value, @1 to the second, and
                                    // so on.
                                    index++;
                                    sqlPara.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            where += orderby;
            // The order text is appended as given, so the caller must supply it with its leading
            // space and ORDER BY keyword, or pass an empty string.
            return DbHelper.CurrentDb.Page<WorkerAreaPriceRule>(pageIndex, pageSize, where, sqlPara.ToArray());
        }

        /// <summary>
        /// 获取顶部列表
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<WorkerAreaPriceRule> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With no filter and no order, count 5 gives "select top 5 * from
            // [WorkerAreaPriceRule] where 1=1 order by id desc".
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql =
                $"select top {count} * from [WorkerAreaPriceRule] where {where} order by {orderBy}";
            return this.Query(sql).ToList();
        }
        /// <summary>
        /// 根据城市获取车队价格
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        public List<WorkerAreaPriceRule> GetListByCity(long cityId)
        {
            string sql = "select  * from [WorkerAreaPriceRule] where cityId=@0 order by workerTypeId ";
            // Returns every rule for the city, one per vehicle type in the usual case, sorted by
            // workerTypeId.
            return this.Query(sql,cityId).ToList();
        }
        /// <summary>
        /// 根据城市和车型获取车队价格
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        public WorkerAreaPriceRule GetModelByCityAndCar(long cityId, int carTypeId)
        {
            string sql = "select  * from [WorkerAreaPriceRule] where cityId=@0 and workerTypeId=@1 ";
            return this.FirstOrDefault(sql, cityId, carTypeId);
        }
        /// <summary>
        /// 根据城市id
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        public WorkerAreaPriceRule GetModelByCity(string cityId)
        {
            string sql = "select  * from [WorkerAreaPriceRule] where cityId=@0 ";
            // The query has no order, so when a city has several rules the one returned is
            // whichever the database yields first.
            return this.FirstOrDefault(sql, cityId);
        }
        /// <summary>
        /// 根据城市和车型获取车队价格
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        public WorkerAreaPriceRule GetModelByCityAndCarByCache(long cityId, int carTypeId)
        {
            string sql = "select  * from [WorkerAreaPriceRule] ";
            // Reads the whole table through the cache entry "cache_WorkerAreaPriceRule" and
            // filters in memory, so changes show up only once that entry is refreshed.
            var list = this.QueryByCache("cache_WorkerAreaPriceRule", sql).ToList();
            if (list == null) return null;
            // Find returns the first rule matching both city and vehicle type, or null when none
            // does.
            return list.Find(item=>item.cityId==cityId&&item.workerTypeId==carTypeId);
        }
        /// <summary>
        /// 批量保存
        /// </summary>
        /// <param name="list"></param>
        public void SaveWorkerAreaPriceRuleList(List<WorkerAreaPriceRule> list)
        {
            try
            {

                // All inserts and updates for the list share one transaction, so a failure on any
                // item rolls back the earlier ones too.
                DbHelper.CurrentDb.BeginTransaction();
                foreach (WorkerAreaPriceRule item in list)
                {
                    // City and vehicle type act as the natural key: an existing pair is updated in
                    // place, a new pair is inserted.
                    WorkerAreaPriceRule existingModel = this.FirstOrDefault("select * from [WorkerAreaPriceRule] where cityId=@0 and workerTypeId=@1", item.cityId,item.workerTypeId);
                    if (existingModel==null)
                    {
                        Add(item);
                    }
                    else
                    {
                        // Copying the stored id makes the update overwrite the existing row
                        // instead of the id sent by the caller.
                        item.id = existingModel.id;
                        item.workerTypeId = existingModel.workerTypeId;
                        item.cityId = existingModel.cityId;
                        this.Update(item);
                    }
                }
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (System.Exception ex)
            {
                // The rollback comes before the rethrow, and the error is wrapped with the message
                // "保存失败" plus the original message, so the caller still sees the failure.
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存失败："+ex.Message);
            }
        }
    }
}
