/*
 * Repository service for C_CarInsuranceRecord rows, built on ServiceBase. Add and Modify pass a
 * whole model to the base Insert and Update, and Remove deletes by id. GetModelByCarId, Page and
 * GetTopList read rows. UpdateFiled and GetTopList splice caller-supplied SQL text into their
 * statements, while Page, Remove and GetModelByCarId pass values as numbered parameters.
 */
namespace Garletix.Content.Service.Base.CarManageMnet
{
    using System.Collections.Generic;
    using System.Linq;
    using Garletix.Content.Model;
    using Garletix.Repository;

    using Garletix.Content.Model.Ext.CarManageMent;
    using Model;
    using Garletix.Common;


    /// <summary>
    /// 车辆投保记录 服务
    /// </summary>
    public class CarInsuranceRecordService : Garletix.Repository.ServiceBase<C_CarInsuranceRecord>
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
		public void Add(C_CarInsuranceRecord model)
        {
            this.Insert(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
		public void Modify(C_CarInsuranceRecord model)
        {
            this.Update(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The argument lands right after SET, so it must hold the column assignments and any
            // WHERE clause itself; without a WHERE, the statement covers every row.
            string sql = string.Format("update [C_CarInsuranceRecord] set {0}", strWhere);
            var res = this.Execute(sql);
            // Returns true only when the value Execute returns is above zero.
            return res > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            // Any exception from Delete is caught and reported as false; returning without an
            // exception yields true.
            try
            {
                this.Delete("where id=@0",id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 根据车辆ID查询
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public C_CarInsuranceRecord GetModelByCarId(string carId)
        {
            // No ORDER BY is given, so when several records share a carId, the database decides
            // which one comes first.
            return this.FirstOrDefault("SELECT * FROM [C_CarInsuranceRecord] WHERE carId=@0", carId);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<C_CarInsuranceRecord> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var sql = " WHERE 1=1 ";
            var conlist = new List<object>();
            // conditions must not be null, because Count is read before any check.
            if (conditions.Count > 0)
            {
                // i counts only the values actually added, so each @i matches its value's position
                // in conlist. Enumerated as name "ab", plate "", code "7", this gives name like
                // ...@0 and code like ...@1, with the arguments ["ab", "7"].
                int i = 0;
                foreach (var de in conditions)
                {
                    if (!string.IsNullOrEmpty(de.Value))
                    {
                        sql += string.Format(" AND {0} like '%'+@{1}+'%' ", de.Key, i);
                        i++;
                        conlist.Add(de.Value);
                    }
                }

            }
            //排序
            sql += orderby;

            // orderby is appended as is, so it must start with ORDER BY if sorting is wanted.
            return DbHelper.CurrentDb.Page<C_CarInsuranceRecord>(pageIndex, pageSize, sql, conlist.ToArray());
        }
        /// <summary>
        /// 获取top列表
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<C_CarInsuranceRecord> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With where and orderBy empty and a count of 5, the statement becomes select top 5 *
            // from [C_CarInsuranceRecord] where 1=1 order by id desc.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [C_CarInsuranceRecord] where {1} order by {2}", count, where, orderBy);
            var datas = this.Query<C_CarInsuranceRecord>(sql);
            return datas.ToList();
        }
    }
}
