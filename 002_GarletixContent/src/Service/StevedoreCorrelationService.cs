/*
 * Stores and queries StevedoreCorrelation rows by id or userId through the inherited ServiceBase
 * helpers. The one extra path runs the getUserListByEndorser stored procedure for an endorser Guid
 * and takes the first result table from DbHelper.CurrentDb.Query. FillModel then turns each row
 * into a UserCorrelationByEndrserId, copying column values into properties of the same name via
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Service具体化类
    /// </summary>
    public class StevedoreCorrelationService : ServiceBase<Garletix.Content.Model.StevedoreCorrelation>
    {
        #region 基本操作 

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model">实体类</param>
        public void Add(Garletix.Content.Model.StevedoreCorrelation model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">实体类</param>
        public void Modify(Garletix.Content.Model.StevedoreCorrelation model)
        {
            Update(model);
        }

        /// <summary>
        /// 修改某一个字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        public bool UpdateFiled(string strWhere)
        {
            // The text is spliced verbatim after SET; the caller supplies the assignments and any
            // WHERE, and null or empty becomes " 1=1 ". True when at least one row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = string.Format("update [StevedoreCorrelation] set {0}", strWhere);
            var result = Execute(strSql);
            return result > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="model">实体类</param>
        public bool Remove(string id)
        {
            try
            {
                // Exceptions are swallowed and reported as false.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 查询大于num的几条记录
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<StevedoreCorrelation> GetTopList(int count, string @where, string orderBy)
        {
            @where = string.IsNullOrEmpty(@where) ? " 1=1 " : @where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count, where and orderBy are placed into the SQL unchanged; an empty where defaults
            // to " 1=1 " and an empty orderBy to " id desc ".
            var sql = string.Format("select top {0} * from [StevedoreCorrelation] where {1} order by {2}", count, @where, orderBy);
            return Query<StevedoreCorrelation>(sql).ToList();
        }

        public List<StevedoreCorrelation> GetStevedoreByUserId(string userId)
        {
            var sql = string.Format(" where userId =@0 ");
            // Returns all rows for the user in no stated order; GetByUserId returns only the
            // first.
            var result = Query<StevedoreCorrelation>(sql, userId);
            return result.ToList();
        }
        #endregion

        #region 附加方法
        public StevedoreCorrelation GetModel(System.Guid id)
        {
            var model = FirstOrDefault("where id=@0", id);
            return model;
        }

        public StevedoreCorrelation GetByUserId(string userid)
        {
            return FirstOrDefault("SELECT * FROM [StevedoreCorrelation] WHERE userid=@0", userid);
        }

        public List<UserCorrelationByEndrserId> getUserListByEndorserInProc(Guid endorserId)
        {
            // The endorser id travels as a typed uniqueidentifier SqlParameter bound to the @0
            // placeholder.
            var inparam = new SqlParameter("@inparam", SqlDbType.UniqueIdentifier);
            inparam.Direction = ParameterDirection.Input;
            inparam.Value = endorserId;

            var sql = "EXEC [dbo].[getUserListByEndorser] @0";
            var ds = DbHelper.CurrentDb.Query(sql, inparam);

            // Only the first result set is read.
            return FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 将数据行填充进app对象
        /// </summary>
        /// <param name="dt">数据行</param>
        /// <returns></returns>
        private List<UserCorrelationByEndrserId> FillModel(DataTable dt)
        {
            // Callers must check for null, since a missing table or zero rows gives null rather
            // than an empty list.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            var modelList = new List<UserCorrelationByEndrserId>();
            //遍历行数据，填充进对象，写入集合内
            foreach (DataRow row in dt.Rows)
            {
                var model = new UserCorrelationByEndrserId();
                for (var i = 0; i < row.Table.Columns.Count; i++)
                {
                    // Column names must match property names exactly, because GetProperty is
                    // case-sensitive by default; columns without a property are skipped.
                    PropertyInfo proInfo = model.GetType().GetProperty(row.Table.Columns[i].ColumnName);
                    // DBNull values are skipped and leave the property at its default. Other
                    // values are assigned without conversion, so their type must fit the property
                    // or SetValue throws.
                    if (proInfo != null && row[i] != DBNull.Value)
                        proInfo.SetValue(model, row[i], null);
                }

                modelList.Add(model);
            }
            return modelList;
        }
        #endregion
    }
}
