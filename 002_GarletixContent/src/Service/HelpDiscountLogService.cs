/*
 * Reads, totals and changes rows of the HelpDiscountLog table through the repository base class
 * and the shared DbHelper.CurrentDb connection. Most list and total methods take a dictionary of
 * filter conditions and run the same switch over its keys, adding AND clauses to a SQL string.
 * Some values become numbered placeholders and others are inlined after quote escaping. Several
 * totals also filter through subqueries on the [order], [UserBusiness] and [UserWorker] tables.
 * Most aggregate methods catch every exception and return 0, so a failed query cannot be told
 * apart from an empty sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;

namespace Garletix.Content.Service
{
	/// <summary>
	/// Repository service for HelpDiscountLog rows; generic insert, update, delete, query and
	/// paging come from ServiceBase.
	/// </summary>
	public class HelpDiscountLogService : ServiceBase<HelpDiscountLog>
	{
		public void Add(HelpDiscountLog model)
		{
			this.Insert(model);
		}
		private static Object lockPayRedObject = new Object();



		public void Modify(HelpDiscountLog model)
		{
			this.Update(model);
		}


		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="strWhere">过滤条件</param>
		/// <returns></returns>
		public bool UpdateFiled(string strWhere)
		{
			strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
			string sql = @"update [HelpDiscountLog] set {0}";
			int i = this.Execute(string.Format(sql, strWhere));
			return i > 0;
		}
		/// <summary>
		/// Deletes by id with a bound parameter. Returns true whenever Delete does not throw, even
		/// if no row matched, and false on any exception.
		/// </summary>
		public bool Remove(string id)
		{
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
		/// Doubles single quotes so a value can sit inside a '...' SQL literal, e.g. O'Neil becomes
		/// O''Neil; null passes through as null.
		/// </summary>
		private static string EscapeQuote(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Wraps a dictionary key in brackets as a column name and doubles any closing bracket,
		/// e.g. a]b becomes [a]]b].
		/// </summary>
		private static string QuoteColumn(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Builds a WHERE clause from the conditions and hands it to DbHelper.CurrentDb.Page. The
		/// orderby text is appended as-is after the filters, so the caller must include the ORDER
		/// BY keywords or pass an empty string.
		/// </summary>
		public Page<HelpDiscountLog> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
		{
			string strsql = @" WHERE 1=1 ";
			var parms = new List<object>();
			if (conditions.Count > 0)
			{
				int i = 0;
				foreach (var condition in conditions)
				{
					switch (condition.Key.ToLower())
					{
						case "star":
							// Each placeholder number is taken from parms.Count before the value
							// is added, so it always matches the value's position. For example,
							// star, end, then an unknown key phone give @0, @1 and @2.
							strsql += string.Format(" AND createTime>=@{0}", parms.Count);
							i += 1;
							parms.Add(condition.Value);
							break;
						case "end":
							strsql += string.Format(" AND createTime<=@{0}", parms.Count);
							i += 1;
							parms.Add(condition.Value);
							break;
						case "key":
							strsql += string.Format(" AND (orderNo like '%'+@{0}+'%')", parms.Count);
							i += 1;
							parms.Add(condition.Value);
							break;
						case "city":
							// The city value is inlined into a LIKE pattern after quote escaping,
							// not bound as a parameter.
							strsql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
							i += 1;
							break;
						case "mycity":
							// "1" adds 1=2, which makes the whole query match nothing. Any other
							// value is read as a comma-separated list of area names.
							if (condition.Value == "1")
							{
								strsql += string.Format(" AND 1=2 ");
								i += 1;
							}
							else
							{
								string[] arr = condition.Value.Split(',');
								string areaName = "";
								foreach (var item in arr)
								{
									// Each name is escaped and quoted, so "A,B" yields 'A','B'
									// once the trailing comma is trimmed. An empty value yields ''
									// and matches only empty area names.
									areaName = areaName + "'" + EscapeQuote(item) + "',";
								}
								strsql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
							}

							break;
						default:
							// Any other key with a non-empty value becomes a substring LIKE on the
							// column of that name; empty values are ignored.
							if (!string.IsNullOrEmpty(condition.Value))
							{
								strsql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(condition.Key), parms.Count);
								i += 1;
								parms.Add(condition.Value);
							}
							break;
					}
				}
			}
			strsql += orderby;
			return DbHelper.CurrentDb.Page<HelpDiscountLog>(pageIndex, pageSize, strsql, parms.ToArray());
		}

		/// <summary>
		/// 获取订单列表
		/// </summary>
		/// <param name="page"></param>
		/// <param name="pageSize"></param>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public List<HelpDiscountLog> GetOrderlist(int page, int pageSize, Dictionary<string, string> conditions)
		{
			// Pages grouped order numbers with ROW_NUMBER. @0 and @1 are page and pageSize, which
			// sit at the front of parms, so condition placeholders start at @2. With page 3 and
			// pageSize 10, rows with numberIndex above 20 are kept and TOP 10 returns numbers 21
			// to 30.
			var sql = @" SELECT TOP (@1) * FROM (  SELECT orderNO,ROW_NUMBER() OVER(ORDER BY orderNO desc ) numberIndex  from HelpDiscountLog  WHERE 1=1 ";
			var parms = new List<object> { page, pageSize };
			if (conditions.Count > 0)
			{
				int i = 0;
				foreach (var condition in conditions)
				{
					switch (condition.Key.ToLower())
					{
						case "star":
							sql += string.Format(" AND createTime>=@{0}", parms.Count);
							i += 1;
							parms.Add(condition.Value);
							break;
						case "end":
							sql += string.Format(" AND createTime<=@{0}", parms.Count);
							i += 1;
							parms.Add(condition.Value);
							break;
						case "key":
							// Unlike Page, this key is inlined after escaping rather than bound.
							sql += string.Format(" AND (orderNo like '%{0}%')", EscapeQuote(condition.Value));
							i += 1;
							break;
						case "city":
							sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
							i += 1;
							break;
						case "mycity":
							if (condition.Value == "1")
							{
								sql += string.Format(" AND 1=2 ");
								i += 1;
							}
							else
							{
								string[] arr = condition.Value.Split(',');
								string areaName = "";
								foreach (var item in arr)
								{
									areaName = areaName + "'" + EscapeQuote(item) + "',";
								}
								sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
							}

							break;
						default:
							if (!string.IsNullOrEmpty(condition.Value))
							{
								sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(condition.Key), parms.Count);
								i += 1;
								parms.Add(condition.Value);
							}
							break;
					}
				}
			}
			// GROUP BY collapses log rows sharing an orderNO, so each order appears once. Only
			// orderNO and numberIndex are selected, so other HelpDiscountLog properties are not
			// filled from this query.
			sql += " GROUP  BY orderNO ";
			sql += " ) AS TAB WHERE numberIndex>((@0-1)*@1)";
			return this.Query<HelpDiscountLog>(sql, parms.ToArray()).ToList();
		}

		/// <summary>
		/// 获取总的订单数量
		/// </summary>
		/// <param name="page"></param>
		/// <param name="pageSize"></param>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public int GetOrderlistCount(int page, int pageSize, Dictionary<string, string> conditions)
		{
			// Counts the distinct orderNO groups that pass the same filters as GetOrderlist. parms
			// starts empty here, so condition placeholders begin at @0.
			var sql = @" SELECT count(*) FROM (  SELECT orderNO,ROW_NUMBER() OVER(ORDER BY orderNO desc ) numberIndex  from HelpDiscountLog  WHERE 1=1 ";
			var parms = new List<object>();
			if (conditions.Count > 0)
			{
				int i = 0;
				foreach (var condition in conditions)
				{
					switch (condition.Key.ToLower())
					{
						case "star":
							sql += string.Format(" AND createTime>=@{0}", parms.Count);
							i += 1;
							parms.Add(condition.Value);
							break;
						case "end":
							sql += string.Format(" AND createTime<=@{0}", parms.Count);
							i += 1;
							parms.Add(condition.Value);
							break;
						case "key":
							sql += string.Format(" AND (orderNo like '%{0}%')", EscapeQuote(condition.Value));
							i += 1;
							break;
						case "city":
							sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
							i += 1;
							break;
						case "mycity":
							if (condition.Value == "1")
							{
								sql += string.Format(" AND 1=2 ");
								i += 1;
							}
							else
							{
								string[] arr = condition.Value.Split(',');
								string areaName = "";
								foreach (var item in arr)
								{
									areaName = areaName + "'" + EscapeQuote(item) + "',";
								}
								sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
							}

							break;
						default:
							if (!string.IsNullOrEmpty(condition.Value))
							{
								sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(condition.Key), parms.Count);
								i += 1;
								parms.Add(condition.Value);
							}
							break;
					}
				}
			}
			sql += " GROUP  BY orderNO ";
			sql += " ) as tab";
			return DbHelper.CurrentDb.ExecuteScalar<int>(sql, parms.ToArray());
		}


		/// <summary>
		/// count, where and orderBy are all formatted straight into the SQL. An empty where becomes
		/// 1=1 and an empty orderBy becomes id desc.
		/// </summary>
		public List<HelpDiscountLog> GetTopList(int count, string where, string orderBy)
		{
			where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
			orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
			string sql = string.Format(@"select top {0} * from [HelpDiscountLog] where {1} order by {2}", count, where, orderBy);
			return this.Query<HelpDiscountLog>(sql).ToList();
		}


		/// <summary>
		/// Text in orderName is appended after the orderno filter, so it can carry an ORDER BY or
		/// further conditions. Returns null on any exception and an empty list when nothing
		/// matches.
		/// </summary>
		public List<HelpDiscountLog> GetByOrderno(string orderno, string orderName)
		{
			try
			{
				string sql = @"SELECT *  FROM [HelpDiscountLog] WHERE orderno=@0   ";
				if (!string.IsNullOrEmpty(orderName))
				{
					sql = sql + " " + orderName;
				}
				return DbHelper.CurrentDb.Query<HelpDiscountLog>(sql, orderno).ToList<HelpDiscountLog>();

			}
			catch
			{
				return null;
			}
		}

		#region 新增

		/// <summary>
		/// Filters on helpUserId, not userId, and returns the first match from the base
		/// FirstOrDefault.
		/// </summary>
		public HelpDiscountLog GetHelpLogByUid(string userId)
		{

			string where = " WHERE  helpUserId=@0";
			HelpDiscountLog model = this.FirstOrDefault(where, userId);
			return model;
		}

		/// <summary>
		/// 获取用户下的全部入账记录
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<HelpDiscountLog> GetUserLog(string userId)
		{


			// Passes only a WHERE clause with a bound userId to the base Query; no ORDER BY is
			// given.
			string where = "WHERE userId=@0 ";
			List<HelpDiscountLog> model = this.Query<HelpDiscountLog>(where, userId).ToList<HelpDiscountLog>();
			return model;
		}

		/// <summary>
		/// 获取用户入账记录(排序)
		/// </summary>
		/// <param name="uid"></param>
		/// <returns></returns>
		public List<HelpDiscountLog> GetHelpDiscountLog(string uid)
		{

			// Same filter as GetUserLog, with the ORDER BY inside the clause giving oldest first.
			string where = "WHERE userId=@0   order by createtime asc";
			List<HelpDiscountLog> model = this.Query<HelpDiscountLog>(where, uid).ToList<HelpDiscountLog>();
			return model;
		}
		/// <summary>
		/// 获取用户 入账记录
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="no"></param>
		/// <returns></returns>
		public HelpDiscountLog GetHelpDiscountLogByUidAndNo(string userId, string no)
		{
			// The parameter order differs from the signature: no is bound to @0 (orderno) and
			// userId to @1.
			string where = " WHERE orderno=@0 and  userId=@1";
			HelpDiscountLog model = this.FirstOrDefault(where, no, userId);
			return model;
		}

		/// <summary>
		/// 获取用户 入账记录
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="no"></param>
		/// <returns></returns>
		public HelpDiscountLog GetHelpDiscountLogByUid(string userId)
		{
			string where = " WHERE  userId=@0";
			HelpDiscountLog model = this.FirstOrDefault(where, userId);
			return model;
		}

		/// <summary>
		/// 获取被帮抢用户 入账记录
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="no"></param>
		/// <returns></returns>
		public HelpDiscountLog GetHelpDiscountLogByHelpUid(string userId)
		{
			// Uses the same helpuserId filter as GetHelpLogByUid.
			string where = " WHERE  helpuserId=@0";
			HelpDiscountLog model = this.FirstOrDefault(where, userId);
			return model;
		}



		public List<HelpDiscountLog> GetHelpDiscountLog(string star, string end)
		{

			// Both bounds are inclusive strings compared with createTime, newest first.
			string where = "WHERE createTime>=@0 and createTime<=@1  order by createTime desc";
			List<HelpDiscountLog> model = this.Query<HelpDiscountLog>(where, star, end).ToList<HelpDiscountLog>();
			return model;
		}

		/// <summary>
		/// 服务商获取下级消费者佣金的记录
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<HelpDiscountLog> GetParentLog(string userId, string star, string end)
		{
			// The inner join keeps only log rows whose userId exists in UserBusiness. Rows are
			// restricted to usertype 2 under the given parentId within the inclusive date range.
			var sql = @"SELECT t1.* FROM dbo.HelpDiscountLog t1 INNER JOIN dbo.[UserBusiness] t2 ON  t1.userId = t2.id ";
			sql += " WHERE t1.parentId = @0 and t1.usertype=2 and t1.createTime>=@1 and t1.createTime<=@2 order by t1.createTime desc";
			List<HelpDiscountLog> model = this.Query<HelpDiscountLog>(sql,userId,star,end).ToList<HelpDiscountLog>();
			return model;
		}


		/// <summary>
		/// 服务商获取下级司机佣金的记录
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<HelpDiscountLog> GetWorkerParentLog(string userId, string star, string end)
		{
			// Same shape as GetParentLog, but joins UserWorker and keeps usertype 3.
			var sql = @"SELECT t1.* FROM dbo.HelpDiscountLog t1 INNER JOIN dbo.[UserWorker] t2 ON  t1.userId = t2.id ";
			sql += " WHERE t1.parentId = @0 and t1.usertype=3 and t1.createTime>=@1 and t1.createTime<=@2 order by t1.createTime desc";
			List<HelpDiscountLog> model = this.Query<HelpDiscountLog>(sql,userId,star,end).ToList<HelpDiscountLog>();
			return model;
		}


		/// <summary>
		/// 获取佣金总额
		/// </summary>
		/// <returns></returns>
		public decimal GetTotalBrokeage(Dictionary<string, string> conditions, int userType = -1)
		{
			try
			{
				string sql = @"SELECT SUM(brokerage) FROM [HelpDiscountLog] WHERE 1=1";
				if (userType != -1)
				{
					sql = sql + $" AND usertype={userType}";
				}
				var parms = new List<object>();
				if (conditions.Count > 0)
				{
					int i = 0;
					foreach (var condition in conditions)
					{
						switch (condition.Key.ToLower())
						{
							case "star":
								sql += string.Format(" AND createTime>=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "end":
								sql += string.Format(" AND createTime<=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "key":
								// key and name only add the no-op 1=1 here; they do not filter.
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "name":
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "cartype":
								// cartype limits rows to users whose UserBusiness record has that
								// car type, with the value inlined after escaping.
								sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype='{0}') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "city":
								sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "mycity":
								if (condition.Value == "1")
								{
									sql += string.Format(" AND 1=2 ");
									i += 1;
								}
								else
								{
									string[] arr = condition.Value.Split(',');
									string areaName = "";
									foreach (var item in arr)
									{
										areaName = areaName + "'" + EscapeQuote(item) + "',";
									}
									sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
								}

								break;
							default:
								if (!string.IsNullOrEmpty(condition.Value))
								{
									sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(condition.Key), parms.Count);
									i += 1;
									parms.Add(condition.Value);
								}
								break;
						}
					}
				}
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
			}
			catch
			{
				return 0;
			}
		}

		public decimal GetTotalWithdraw(Dictionary<string, string> conditions, int userType = -1)
		{
			try
			{
				// Sums amount only for type 3 rows; user type and conditions are handled as in
				// GetTotalBrokeage.
				string sql = @"SELECT SUM(amount) FROM [HelpDiscountLog] where type=3 ";
				var parms = new List<object>();
				if (userType != -1)
				{
					sql = sql + $" AND usertype={userType}";
				}
				if (conditions.Count > 0)
				{
					int i = 0;
					foreach (var condition in conditions)
					{

						switch (condition.Key.ToLower())
						{
							case "star":
								sql += string.Format(" AND createTime>=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "end":
								sql += string.Format(" AND createTime<=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "key":
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "name":
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "cartype":
								sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype='{0}') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "city":
								sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "mycity":
								if (condition.Value == "1")
								{
									sql += string.Format(" AND 1=2 ");
									i += 1;
								}
								else
								{
									string[] arr = condition.Value.Split(',');
									string areaName = "";
									foreach (var item in arr)
									{
										areaName = areaName + "'" + EscapeQuote(item) + "',";
									}
									sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
								}

								break;
							default:
								if (!string.IsNullOrEmpty(condition.Value))
								{
									sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(condition.Key), parms.Count);
									i += 1;
									parms.Add(condition.Value);
								}
								break;
						}
					}
				}
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
			}
			catch
			{
				return 0;
			}
		}


		/// <summary>
		/// 获取用户优惠总额
		/// </summary>
		/// <returns></returns>
		public decimal GetTotalDiscountAmount(Dictionary<string, string> conditions)
		{
			try
			{
				// Builds an inner SELECT of order numbers from type 1 log rows with the usual
				// filters, not a sum.
				string sql = @"SELECT orderno FROM [HelpDiscountLog] where type=1 ";
				var parms = new List<object>();
				if (conditions.Count > 0)
				{
					int i = 0;
					foreach (var condition in conditions)
					{
						switch (condition.Key.ToLower())
						{
							case "star":
								sql += string.Format(" AND createTime>=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "end":
								sql += string.Format(" AND createTime<=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "key":
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "name":
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "cartype":
								sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE cartype='{0}') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "city":
								sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "mycity":
								if (condition.Value == "1")
								{
									sql += string.Format(" AND 1=2 ");
									i += 1;
								}
								else
								{
									string[] arr = condition.Value.Split(',');
									string areaName = "";
									foreach (var item in arr)
									{
										areaName = areaName + "'" + EscapeQuote(item) + "',";
									}
									sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
								}

								break;
							default:
								if (!string.IsNullOrEmpty(condition.Value))
								{
									sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(condition.Key), parms.Count);
									i += 1;
									parms.Add(condition.Value);
								}
								break;
						}
					}
				}

				// Wraps the filtered order numbers in an IN subquery over [order] and sums
				// discountAmount there. The inner placeholders are unchanged, so parms still lines
				// up. Because IN tests membership, an order with several matching log rows is
				// counted once.
				sql = "select sum(discountAmount) from [order] where orderNo in (" + sql + ")";//查询总优惠额要减去没入账成功的优惠总额
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 获取司机佣金
		/// </summary>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public decimal GetDriverAmount(Dictionary<string, string> conditions)
		{
			try
			{
				// Sums amount for rows with giveby=1. Every value here is inlined after escaping,
				// so parms stays empty.
				string sql = @"SELECT sum(amount) FROM [HelpDiscountLog] where giveby=1 ";
				var parms = new List<object>();
				if (conditions.Count > 0)
				{
					int i = 0;
					foreach (var condition in conditions)
					{

						switch (condition.Key.ToLower())
						{
							case "key":
								// key matches parentname exactly on the trimmed value instead of
								// the LIKE used elsewhere.
								sql += string.Format(" AND parentname ='{0}'", EscapeQuote(condition.Value.Trim()));
								i += 1;
								break;
							case "star":
								sql += string.Format(" AND createTime>='{0}'", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "end":
								// The end bound is exclusive here, while the other totals use <=.
								sql += string.Format(" AND createTime<'{0}'", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "city":
								sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "mycity":
								if (condition.Value == "1")
								{
									sql += string.Format(" AND 1=2 ");
									i += 1;
								}
								else
								{
									string[] arr = condition.Value.Split(',');
									string areaName = "";
									foreach (var item in arr)
									{
										areaName = areaName + "'" + EscapeQuote(item) + "',";
									}
									sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
								}

								break;
							// Keys not listed are ignored rather than turned into column filters.
							default:
								break;
						}
					}
				}
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 获取入账总额
		/// </summary>
		/// <returns></returns>
		public decimal GetTotalAmount(Dictionary<string, string> conditions, int userType = -3)
		{
			try
			{
				string sql = @"SELECT SUM(amount) FROM [HelpDiscountLog] where type!=3 ";
				if (userType != -1)
				{
					if (userType == 2)
					{
						sql = sql + " AND usertype=2 ";
					}
					else if (userType == 3)
					{
						sql = sql + " AND usertype=3 ";
					}
				}
				var parms = new List<object>();
				if (conditions.Count > 0)
				{
					int i = 0;
					foreach (var condition in conditions)
					{
						switch (condition.Key.ToLower())
						{
							case "star":
								sql += string.Format(" AND createTime>=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "end":
								sql += string.Format(" AND createTime<=@{0}", parms.Count);
								i += 1;
								parms.Add(condition.Value);
								break;
							case "key":
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "name":
								sql += string.Format(" AND 1=1 ", i);
								i += 1;
								break;
							case "city":
								sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%{0}%') ", EscapeQuote(condition.Value));
								i += 1;
								break;
							case "mycity":
								if (condition.Value == "1")
								{
									sql += string.Format(" AND 1=2 ");
									i += 1;
								}
								else
								{
									string[] arr = condition.Value.Split(',');
									string areaName = "";
									foreach (var item in arr)
									{
										areaName = areaName + "'" + EscapeQuote(item) + "',";
									}
									sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", areaName.TrimEnd(','));
								}

								break;
							default:
								if (!string.IsNullOrEmpty(condition.Value))
								{
									sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(condition.Key), parms.Count);
									i += 1;
									parms.Add(condition.Value);
								}
								break;
						}
					}
				}
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
			}
			catch
			{
				return 0;
			}
		}

		#endregion

		/// <summary>
		/// 检查一个订单里某司机佣金记录
		/// </summary>
		/// <param name="orderno"></param>
		/// <param name="shipperid"></param>
		/// <returns></returns>
		public int GetCountByOrdernoAndShipperId(string orderno, string shipperid)
		{
			try
			{
				// Counts rows for one order and userId; returns 0 on any exception, which reads
				// the same as no rows.
				string sql = @"SELECT count(1)  FROM [HelpDiscountLog] WHERE orderno=@0 and  userId=@1 ";
				return DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno, shipperid);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 获取总额
		/// </summary>
		/// <param name="orderno"></param>
		/// <returns></returns>
		public decimal GetTotalAmountByOrderno(string orderno)
		{
			try
			{
				// Sums amount over every row of the order regardless of user or type.
				string sql = @"SELECT SUM(amount) totalamount FROM [HelpDiscountLog] WHERE orderno=@0   ";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, orderno);
			}
			catch (Exception)
			{
				return 0;
			}
		}






		/// <summary>
		/// 获取司机可提现余额
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public decimal GetWorkerCanGetWithdrawAmount(string userid)
		{
			try
			{
				// Sums usertype 3 rows of types 1, 4, 5, 6, 7 and 8 for the user. The cutoff comes
				// from the week containing the date seven days ago, shifted by six days, and
				// CONVERT style 121 cut to 10 characters keeps only the yyyy-mm-dd part.
				string sql = @"SELECT SUM(amount) totalBalance FROM [HelpDiscountLog] WHERE userId=@0 AND usertype=3   AND type IN(1, 4, 5, 6, 7, 8) AND createTime >= CONVERT(nvarchar(10), DATEADD(wk, DATEDIFF(wk, 0, DATEADD(dd, -7, getdate())), 6), 121) ";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
			}
			catch
			{
				return 0;
			}
		}


		/// <summary>
		/// 获取司机 某天的总余额
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public decimal GetUserByDayTotalAmount(string userid)
		{
			try
			{
				// Uses the server's local date at midnight. The string is inlined, so rows from
				// the start of today onward count.
				var currentday = System.DateTime.Today.ToString("yyyy-MM-dd");
				string sql = $"SELECT SUM(amount) FROM [HelpDiscountLog] WHERE userId=@0 AND usertype=2  AND type =1 AND createTime >= '{currentday}'";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 获取司机 近30天的总余额
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public decimal GetUserByMonthTotalAmount(string userid)
		{
			try
			{
				// The window runs from 30 days before today up to and including midnight of
				// tomorrow. If today is day D, rows from D-30 00:00 through D+1 00:00 are summed.
				var currentday = System.DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
				var prevday = System.DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
				string sql = $"SELECT SUM(amount) FROM [HelpDiscountLog] WHERE userId=@0 AND usertype=2  AND type =1 AND createTime >= '{currentday}' AND createTime <= '{prevday}'";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 获取司机 当天的总余额
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public decimal GetWorkerByDayTotalAmount(string userid)
		{
			try
			{
				// Same as GetUserByDayTotalAmount but for usertype 3.
				var currentday = System.DateTime.Today.ToString("yyyy-MM-dd");
				string sql = $"SELECT SUM(amount) FROM [HelpDiscountLog] WHERE userId=@0 AND usertype=3  AND type =1 AND createTime >= '{currentday}'";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 获取司机 近30天的总余额
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public decimal GetWorkerByMonthTotalAmount(string userid)
		{
			try
			{
				// Same 30-day window as GetUserByMonthTotalAmount, for usertype 3.
				var currentday = System.DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
				var prevday = System.DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
				string sql = $"SELECT SUM(amount) FROM [HelpDiscountLog] WHERE userId=@0 AND  usertype=3 AND type=1 AND createTime >= '{currentday}' AND createTime <= '{prevday}'";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
			}
			catch
			{
				return 0;
			}
		}


		/// <summary>
		/// 获取司机入账总额
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public decimal GetUserTotalAmount(string userid, int usertype)
		{
			try
			{
				// Counts type 1 rows of the given user type up to tomorrow's midnight. orderNo !=
				// '' drops rows with an empty order number, and NULL order numbers fail the
				// comparison too.
				var prevday = System.DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
				string sql = $"SELECT SUM(amount) FROM [HelpDiscountLog] WHERE userId=@0 AND orderNo !='' AND type =1 and usertype=@1 AND createTime <= '{prevday}'";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid, usertype);
			}
			catch
			{
				return 0;
			}
		}


		/// <summary>
		/// 获取用户记录数
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public decimal GetHelpCount(string userid)
		{
			try
			{
				string sql = @"SELECT count(1)  FROM [HelpDiscountLog] WHERE userId=@0  ";
				// The int count is widened to decimal for the return type.
				return (decimal)DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
			}
			catch
			{
				return 0;
			}
		}


		/// <summary>
		/// 获取记录总数
		/// </summary>
		/// <returns></returns>
		public int GetTotalHelpCount()
		{
			try
			{
				// Counts every row with no filter; 0 on any exception.
				string sql = @"SELECT count(1)  FROM [HelpDiscountLog]  ";
				return DbHelper.CurrentDb.ExecuteScalar<int>(sql);
			}
			catch
			{
				return 0;
			}
		}




		/// <summary>
		/// 获取余额明细列表
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public Page<HelpDiscountLog> GetBalanceDetailList(string userId, int pageIndex, int pageSize)
		{
			// Pages one user's usertype 1 rows, newest first, through the base Page method with a
			// bound userId.
			string where = " where (userId=@0) and usertype=1 order by createTime desc";
			Page<HelpDiscountLog> pages = this.Page(pageIndex, pageSize, where, userId);
			return pages;
		}

	}
}
