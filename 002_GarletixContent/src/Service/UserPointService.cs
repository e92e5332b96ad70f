/*
 * Keeps one location row per user in the UserPoint table and answers nearest-user queries over it.
 * UpdatePoint looks the row up by userId and either inserts a new row or updates the existing
 * coordinates and city. In both cases it then refreshes the user's heartbeat through
 * UserShipperService. GetNearByUserPoint ranks one carType's rows by planar distance from a given
 * point. The remaining methods are the same generic insert, update, delete, page and top-N helpers
 * as the other services, run against this table.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content.Model;
using Newtonsoft.Json;

namespace Garletix.Content.Service
{
	public class UserPointService : ServiceBase<Model.UserPoint>
	{
		public void Add(Model.UserPoint model)
		{
			Insert(model);
		}

		public void Modify(Model.UserPoint model)
		{
			Update(model);
		}

		public bool UpdateFiled(string strWhere)
		{
			strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
			string sql = string.Format("update [UserPoint] set {0}", strWhere);
			int i = Execute(sql);
			return i > 0;
		}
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
		/// <summary>
		/// Every non-empty condition becomes a LIKE filter with its own numbered parameter; there
		/// are no special keys, and orderby is appended raw.
		/// </summary>
		public Repository.Page<Model.UserPoint> 	Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
		{
			var strSql = " WHERE 1=1 ";
			List<object> values = new List<object>();
			if (conditions.Count > 0)
			{
				int dbParaIndex = 0;
				foreach (var c in conditions)
				{
					string key = c.Key.ToLower();
					switch (key)
					{
						default:
							if (!string.IsNullOrEmpty(c.Value))
							{
								strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", c.Key, dbParaIndex);
								dbParaIndex++;
								values.Add(c.Value);
							}
							break;
					}
				}
			}
			strSql += orderby;
			var result = DbHelper.CurrentDb.Page<Model.UserPoint>(pageIndex, pageSize, strSql, values.ToArray());
			return result;
		}
		public List<Model.UserPoint> GetTopList(int count, string where, string orderBy)
		{
			where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
			orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
			string sql = string.Format("select top {0} * from [UserPoint] where {1} order by {2}", count, where, orderBy);
			var result = Query<Model.UserPoint>(sql).ToList();
			return result;
		}
		/// <summary>
		/// Rows are sorted by the squared difference in degrees, which gives the same order as true
		/// planar distance without a square root. From query (120,30), points (121,30) and (120,31)
		/// both score 1, because a degree of longitude is weighted the same as a degree of
		/// latitude. count limits the result and type filters carType.
		/// </summary>
		public List<UserPoint> GetNearByUserPoint(int type,decimal lng,decimal lat,int count)
        {
			string sql = "SELECT top {2} * FROM dbo.UserPoint where carType={3} ORDER BY (lng-{0})*(lng-{0})+(lat-{1})*(lat-{1}) asc";
			sql = string.Format(sql, lng, lat, count,type);
			var result = DbHelper.CurrentDb.Query<UserPoint>(sql).ToList();
			return result;
		}
		public UserPoint GetUserPoint(string userId)
        {
			// Returns null when the user has no location row yet.
			var no = FirstOrDefault(" where userId=@0 ", userId);
			return no;
		}
		public void UpdatePoint(string userId,decimal lng,decimal lat, string city)
		{
			// An empty city is stored as the four-letter text "null", not as a database NULL.
			if (string.IsNullOrEmpty(city))
            {
				city = "null";
            }
			var point = FirstOrDefault(" where userId=@0 ", userId);
			var shipper = new UserShipperService().GetById(userId);
			// A new row starts with status 1; an existing row keeps its status and only its
			// coordinates, city and updateTime change.
			if (point == null)
			{
				point = new UserPoint();
				point.lng = lng;
				point.lat = lat;
				point.userId = userId.ToGuid();
				point.updateTime = DateTime.Now;
				point.city = city;
				point.status = 1;
				Insert(point);
			}
			else
			{
				point.lng = lng;
				point.lat = lat;
				point.updateTime = DateTime.Now;
				point.city = city;
				Update(point);
			}
			// The heartbeat is refreshed whether the row was inserted or updated.
			new UserShipperService().SetHearttime(userId);
		  
		}
	}
}
