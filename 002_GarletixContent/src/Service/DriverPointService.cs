/*
 * Stores and queries driver location rows in the DriverPoint table, using the insert, update,
 * delete and query helpers of ServiceBase. The paging and map queries build a WHERE clause with
 * numbered placeholders @0, @1 and so on, and collect the matching values in the same order in a
 * list passed with the SQL. UpdatePoint inserts or updates a single row per userId, copies the car
 * type from the user's business record, then refreshes that user's heartbeat time.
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
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
	public class DriverPointService : ServiceBase<Model.DriverPoint>
	{
		public void Add(Model.DriverPoint model)
		{
			Insert(model);
		}

		public void Modify(Model.DriverPoint model)
		{
			Update(model);
		}

		/// <summary>
		/// The argument is placed after SET as the assignment list, with no WHERE, so it applies to
		/// every row; returns true if any row changed.
		/// </summary>
		public bool UpdateFiled(string strWhere)
		{
			strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
			string sql = "update [DriverPoint] set {0}";
			int i = Execute(string.Format(sql, strWhere));
			return i > 0;
		}
		/// <summary>
		/// Any exception thrown by Delete is swallowed and reported as false.
		/// </summary>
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
		public Repository.Page<Model.DriverPoint> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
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
							// Only keys made of letters, digits or underscores are used as column
							// names, and empty values are skipped. Example:
							// {"name":"Li","city":""} adds " AND name like '%'+@0+'%' " with
							// values ["Li"].
							if(!string.IsNullOrEmpty(c.Value) && c.Key.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
                            {
								strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", c.Key,dbParaIndex);
								dbParaIndex++;
								values.Add(c.Value);
							}
							break;
					}
				}
			}
			// The text is appended as is, so it must bring its own ORDER BY keyword; only word
			// characters, spaces, commas, dots and brackets pass.
			if (!string.IsNullOrEmpty(orderby) && Regex.IsMatch(orderby, @"^[\w\s,\.\[\]]+$"))
			{
				strSql += orderby;
			}
			var result = DbHelper.CurrentDb.Page<Model.DriverPoint>(pageIndex, pageSize, strSql, values.ToArray());
			return result;
		}
		public List<Model.DriverPoint> GetTopList(int count, string where, string orderBy)
		{
			where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
			orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
			string sql = string.Format("select top {0} * from [DriverPoint] where {1} order by {2}", count, where, orderBy);
			var result = Query<Model.DriverPoint>(sql).ToList();
			return result;
		}
		public List<VisualMapDriverPoint> GetTotalDriverPointList(Dictionary<string, string> conditions)
		{
			// Returns one "lng,lat" string per point whose user has baseInfoStatus 1 and the same
			// car type as the point.
			var strSql = " SELECT (Convert(NVARCHAR(50),D.lng)+','+Convert(NVARCHAR(50),D.lat)) lnglat FROM DriverPoint D INNER JOIN [userbusiness] U ON D.userId=U.id AND D.carType=U.carType WHERE U.baseInfoStatus = 1 ";

			List<object> values = new List<object>();
			if (conditions.Count > 0)
			{
				int dbParaIndex = 0;
				foreach (var c in conditions)
				{
					string key = c.Key.ToLower();
					switch (key)
					{
						// Only the city and cartype keys filter. The index grows only when a value
						// is added, so placeholders stay aligned with the values list.
						case "city":
							strSql += string.Format(" AND D.city=@{0}", dbParaIndex);
							dbParaIndex++;
							values.Add(c.Value);
							break;
						case "cartype":
							strSql += string.Format(" AND D.cartype=@{0}", dbParaIndex);
							dbParaIndex++;
							values.Add(c.Value);
							break;
						default:
							break;
					}
				}
			}
			var result = Query<VisualMapDriverPoint>(strSql, values.ToArray()).ToList();
			return result;
		}
		public List<DriverPoint> GetNearByDriverPoint(int type, decimal lng, decimal lat, int count)
		{
			// Ranks by squared difference in raw degrees; for example, a point at (1,1) scores 2
			// against (0,0).
			string sql = "SELECT top {2} * FROM dbo.DriverPoint where carType={3} ORDER BY (lng-{0})*(lng-{0})+(lat-{1})*(lat-{1}) asc";
			sql = string.Format(sql, lng, lat, count, type);
			var result = DbHelper.CurrentDb.Query<DriverPoint>(sql).ToList();
			return result;
		}

		public List<DriverPoint> GetDriverPointList()
        {
			// Keeps rows updated since midnight today, with the date written in the current
			// culture's short date format.
			string sql = "SELECT * FROM dbo.DriverPoint where updateTime>='"+DateTime.Now.ToShortDateString()+"'";
			var result = DbHelper.CurrentDb.Query<DriverPoint>(sql).ToList();
			return result;

		}
		public DriverPoint GetDriverPoint(string driverId)
		{
			var no = FirstOrDefault(" where userId=@0 ", driverId);
			return no;
		}
		public void UpdatePoint(string userId,decimal lng,decimal lat, string city = null)
		{
			if (string.IsNullOrEmpty(city))
			{
				// A missing city is stored as the literal text "null".
				city = "null";
			}
			var point = FirstOrDefault(" where userId=@0 ", userId);
			var business = new UserBusinessService().GetById(userId);
			if (point == null)
			{
				point = new DriverPoint();
				point.lng = lng;
				point.lat = lat;
				point.userId = userId.ToGuid();
				point.updateTime = DateTime.Now;
				// The business record must exist, because its carType is read on both paths.
				point.carType = business.carType;
				point.city = city;
				point.status = 1;
				// Remarks are replaced rather than appended, for example "116.4,39.9;".
				point.remarks = lng.ToString()+","+lat.ToString()+";";
				Insert(point);
			}
			else
			{
				point.lng = lng;
				point.lat = lat;
				point.updateTime = DateTime.Now;
				point.carType = business.carType;
				point.city = city;
				point.remarks = lng.ToString() + "," + lat.ToString() + ";";
				Update(point);
			}
			// The heartbeat is refreshed after either an insert or an update.
			new UserBusinessService().SetHearttime(userId);

		}
	}
}
