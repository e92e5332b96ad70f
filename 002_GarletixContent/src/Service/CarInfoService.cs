/*
 * Provides data access for C_CarInfo rows, with the same insert, update, delete, paged and top-N
 * queries as the other car services. AddCarInfo also saves a car together with its related
 * connection-user, cost, insurance, image and date records. It opens a transaction on
 * DbHelper.CurrentDb and saves the car first so its id exists. It then stamps that id as carId on
 * each child and saves each through a new service instance of its type. Finally it completes the
 * transaction, or aborts it when the id is missing or a save throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Content.Model.Ext;
using Garletix.Content.Model.Ext.CarManageMent;
using Garletix.Content.Service.Base.CarManageMnet;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class CarInfoService : ServiceBase<C_CarInfo>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(C_CarInfo model)
        {
            this.Insert(model);
        }
        public void Modify(C_CarInfo model)
        {
            this.Update(model);
        }
        /// <summary>
        /// 批量修改字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // The argument follows SET directly, so it carries the assignments and any WHERE;
            // without one, all C_CarInfo rows are updated.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [C_CarInfo] set {0}", strWhere);
            var count = this.Execute(sql);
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
                // Failures surface as false; a nonexistent id still yields true since the affected
                // count is ignored.
                this.Delete("where id=@0", id);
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
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<C_CarInfo> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Seeded with 1=1 so every dictionary filter can be appended with AND.
            string where = " WHERE 1=1 ";
            List<object> sqlPara = new List<object>();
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
                                // Skipping empty values without incrementing index keeps the @n
                                // placeholders aligned with sqlPara positions.
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    where += $" AND {item.Key} like '%'+@{index}+'%' ";
                                    index++;
                                    sqlPara.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<C_CarInfo>(pageIndex, pageSize, where, sqlPara.ToArray());
        }

        /// <summary>
        /// 获取顶部列表
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<C_CarInfo> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Both fragments are optional; empty ones default to all rows ordered by id
            // descending, limited to count.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql =
                $"select top {count} * from [C_CarInfo] where {where} order by {orderBy}";
            return this.Query(sql).ToList();
        }

        public bool AddCarInfo(C_CarInfo carInfo
            ,C_CarConnUser carConnUser
            , C_CarCostsDetails carCostsDetails
            , C_CarInsuranceRecord carInsuranceRecord
            , C_CarImageDetail carImageDetail
            , C_CarDateDetail carDateDetail
            )
        {
            // Every path below ends in CompleteTransaction or AbortTransaction on the same
            // DbHelper.CurrentDb.
            DbHelper.CurrentDb.BeginTransaction();
            try
            {
                this.Save(carInfo);
                // If carInfo or its id is null after Save, the transaction is aborted and false is
                // returned before any child record is saved.
                if (carInfo?.id != null)
                {
                    // Guid.Parse(carId.ToString()) on the following lines produces an equal Guid,
                    // so each child receives exactly the car's id.
                    Guid carId = (System.Guid)carInfo.id;
                    carConnUser.carId = Guid.Parse(carId.ToString());
                    new CarConnUserService().Save(carConnUser);

                    carCostsDetails.carId=Guid.Parse(carId.ToString());
                    new CarCostsDetailsService().Save(carCostsDetails);

                    // The insurance record is optional and is saved only when it and its content
                    // are non-null. Every other child is required; a null one throws inside the
                    // try and takes the abort path.
                    if (carInsuranceRecord?.content != null)
                    {
                        carInsuranceRecord.carId = Guid.Parse(carId.ToString());
                        new CarInsuranceRecordService().Save(carInsuranceRecord);
                    }

                    carImageDetail.carId = Guid.Parse(carId.ToString());
                    new CarImageDetailService().Save(carImageDetail);

                    carDateDetail.carId= Guid.Parse(carId.ToString());
                    new CarDateDetailService().Save(carDateDetail);

                    // The transaction is completed only after all required children have been
                    // saved.
                    DbHelper.CurrentDb.CompleteTransaction();
                    return true;
                }
                else
                {
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }

            }
            catch (Exception ex)
            {
                // On any exception the transaction is aborted, the car is also passed to Delete,
                // and the exception is rethrown, so the caller sees the failure rather than a
                // false result.
                DbHelper.CurrentDb.AbortTransaction();
                this.Delete(carInfo);
                throw ex;
            }
        }
        /// <summary>
        /// Despite its name, this returns the first C_CarInfo row whose id equals the argument.
        /// </summary>
        public C_CarInfo GetUserByUserId(string userId)
        {
            string strSql = @"SELECT * FROM [C_CarInfo] WHERE id =@0 ";
            return this.FirstOrDefault(strSql, userId);
        }
    }
}
