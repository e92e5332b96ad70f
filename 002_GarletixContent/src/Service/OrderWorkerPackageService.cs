/*
 * Reads and writes rows of the OrderWorkerPackage table through ServiceBase. It offers insert,
 * update, a raw SET update, delete by id, a paged list filtered by LIKE conditions, and a top-N
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Content.Dto;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 残损服务
	/// </summary>
	public class OrderWorkerPackageService : ServiceBase<OrderWorkerPackage>
	{

		/// <summary>
		/// 新增残损
		/// </summary>
		/// <param name="model"></param>
		public void Add(OrderWorkerPackage model)
		{
			this.Insert(model);
		}

		/// <summary>
		/// 修改残损
		/// </summary>
		/// <param name="model"></param>
		public void Modify(OrderWorkerPackage model)
		{
			this.Update(model);
		}

		/// <summary>
		/// 修改字段
		/// </summary>
		/// <param name="strWhere"></param>
		/// <returns></returns>
		public Boolean UpdateFiled(string strWhere)
		{
			// The text goes straight after "set", so it must include the assignments and any where
			// clause; the result is true when at least one row changed.
			strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
			var strSql = string.Format("update [OrderWorkerPackage] set {0}", strWhere);
			int result = this.Execute(strSql);
			return result > 0;
		}

		public Boolean Remove(string id)
		{
			// Any exception from Delete returns false; true only means no exception was raised.
			try
			{
				this.Delete("where id=@0", id);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 获取残损数据列表
		/// </summary>
		/// <param name="strWhere"></param>
		/// <returns></returns>
		public Page<OrderWorkerPackage> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";
            List<object> args = new List<object>();
            if (conditions.Count > 0)
            {
                int appendIndex = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    string condition = item.Key.ToLower();
                    switch (condition)
                    {
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Only entries with a non-empty value add a filter, and
                                // appendIndex grows with args, so each @n matches its argument;
                                // the key is used as the column name.
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, appendIndex);
                                appendIndex++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // The order text is appended raw, so it must carry its own ORDER BY or be empty.
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<OrderWorkerPackage>(pageIndex, pageSize, strWhere, args.ToArray());
        }
       

        /// <summary>
        /// 获取前几条数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<OrderWorkerPackage> GetTopList(int count, string where, string orderBy)
		{
			where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
			// With no ordering given, the newest ids come first.
			orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
			string strSql = string.Format("select top {0} * from [OrderWorkerPackage] where {1} order by {2}", count, where, orderBy);
			var list = this.Query<OrderWorkerPackage>(strSql);
			return list.ToList();
		}
	}
}
