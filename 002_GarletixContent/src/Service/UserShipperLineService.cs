/*
 * Reads and writes rows of the UserShipperLine table through ServiceBase: insert, update, a raw
 * SET update, delete by id, paging and a top-N list. It also has lookups by order number and by
 * user id. GetStarOrEndAddressList joins lines to their orders to return "lng,lat" point strings,
 * filtered by a fixed set of condition keys.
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
	/// 用户线路服务
	/// </summary>
	public class UserShipperLineService : ServiceBase<UserShipperLine>
    {

		/// <summary>
		/// 新增用户线路
		/// </summary>
		/// <param name="model"></param>
		public void Add(UserShipperLine model)
		{
			this.Insert(model);
		}

		/// <summary>
		/// 修改用户线路
		/// </summary>
		/// <param name="model"></param>
		public void Modify(UserShipperLine model)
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
			// The argument follows "set" directly, so it must include both the assignments and any
			// where clause; the method returns true when at least one row changed.
			strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
			var strSql = string.Format("update [UserShipperLine] set {0}", strWhere);
			int result = this.Execute(strSql);
			return result > 0;
		}

		public Boolean Remove(string id)
		{
			// Any exception from Delete becomes false; true does not prove a matching row existed.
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
		/// 获取用户线路数据列表
		/// </summary>
		/// <param name="strWhere"></param>
		/// <returns></returns>
		public Page<UserShipperLine> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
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
                                // Entries with empty values are skipped, and appendIndex grows
                                // only alongside args, so @n always points at the right argument;
                                // the key is written as the column name.
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, appendIndex);
                                appendIndex++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is raw text and must start with its own ORDER BY or be empty.
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<UserShipperLine>(pageIndex, pageSize, strWhere, args.ToArray());
        }
       

        /// <summary>
        /// 获取前几条数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<UserShipperLine> GetTopList(int count, string where, string orderBy)
		{
			where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
			// Without an explicit order, the newest ids are returned first.
			orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
			string strSql = string.Format("select top {0} * from [UserShipperLine] where {1} order by {2}", count, where, orderBy);
			var list = this.Query<UserShipperLine>(strSql);
			return list.ToList();
		}

        /// <summary>
        /// 获取询价单的线路信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<UserShipperLine> GetListByOrderNo(string orderNo)
        {
            // All line rows of one order come back sorted by type ascending.
            string strWhere = " WHERE orderNo=@0 ORDER BY TYPE ASC";
            return this.Query<UserShipperLine>(strWhere, orderNo).ToList();
        }

        /// <summary>
        /// 获取报价线路信息，并去重
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<UserShipperLine> GetListByUserId(string userId)
        {
            // Rows with a null or empty lineName are excluded. Results are sorted by lineName,
            // then by orderCode descending, so rows with the same name sit together with the
            // highest orderCode first.
            string strWhere = " WHERE userid=@0 and linename is not null and linename!='' ORDER BY lineName ASC,orderCode desc";
            return this.Query<UserShipperLine>(strWhere, userId).ToList();
        }

        /// <summary>
        /// 根据老司机匹配算法;网站配置的司机匹配服务,统计对应的司机出发点地址、货源地址在选定的区域占的数量
        /// </summary>
        /// <param name="conditions">查询字段的条件</param>
        /// <returns></returns>
        public List<VisualMapDriverPoint> GetStarOrEndAddressList(Dictionary<string, string> conditions)
        {
            // Each result row is a single string with the longitude, a comma, then the latitude,
            // aliased lnglat for VisualMapDriverPoint. The inner join drops lines whose orderNo
            // has no Order row.
            var strWhere = "SELECT (Convert(NVARCHAR(50),OI.lng)+','+Convert(NVARCHAR(50),OI.lat)) lnglat FROM UserShipperLine OI INNER JOIN [Order] O ON OI.orderNo=O.orderNo WHERE 1=1 ";
            List<object> args = new List<object>();
            if (conditions.Count > 0)
            {
                int appendIndex = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Only the keys city, cartype and type, in any letter case, add filters; any
                    // other key is ignored.
                    string condition = item.Key.ToLower();
                    switch (condition)
                    {
                        case "city":
                            // These filters test equality, not LIKE, and a null value becomes an
                            // empty string, which only matches empty columns.
                            strWhere += string.Format(" AND O.areaName=@{0}", appendIndex);
                            appendIndex++;
                            args.Add(item.Value ?? string.Empty);
                            break;
                        case "cartype":
                            strWhere += string.Format(" AND O.cartype=@{0}", appendIndex);
                            appendIndex++;
                            args.Add(item.Value ?? string.Empty);
                            break;
                        case "type":
                            strWhere += string.Format(" AND OI.type=@{0}", appendIndex);
                            appendIndex++;
                            args.Add(item.Value ?? string.Empty);
                            break;
                    }
                }
            }
            // The placeholders were numbered in step with args, so each @n binds to the value
            // added at the same index.
            return this.Query<VisualMapDriverPoint>(strWhere, args.ToArray()).ToList();
        }
    }
}
