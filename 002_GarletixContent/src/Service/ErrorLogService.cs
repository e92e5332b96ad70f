/*
 * Reads and writes rows of the ErrorLog table through the inherited ServiceBase helpers and
 * DbHelper.CurrentDb. Plain writes go through Insert, Update and Execute. Reads either splice
 * caller text into SQL with string.Format or build a parameterised WHERE clause for paging.
 * AddError turns an exception plus request data into a record, clips some text columns to 500
 * characters, and catches every failure inside it, so a failed write is only printed to the
 * console and never reaches the caller.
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
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
	public class ErrorLogService : ServiceBase<Model.ErrorLog>
	{
		public void Add(Model.ErrorLog model)
		{
			Insert(model);
		}

		public void Modify(Model.ErrorLog model)
		{
			Update(model);
		}

		/// <summary>
		/// The argument is placed verbatim after SET, so it must carry the column assignments and
		/// any WHERE clause as SQL text; returns true when at least one row changed.
		/// </summary>
		public bool UpdateFiled(string strWhere)
		{
			strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
			string sql = string.Format("update [ErrorLog] set {0}", strWhere);
			int i = Execute(sql);
			return i > 0;
		}
		/// <summary>
		/// Delete's result is not checked, so this returns true even when no row matched; false
		/// only when Delete throws.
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
		public Repository.Page<Model.ErrorLog> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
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
			var result = DbHelper.CurrentDb.Page<Model.ErrorLog>(pageIndex, pageSize, strSql, values.ToArray());
			return result;
		}
		public List<Model.ErrorLog> GetTopList(int count, string where, string orderBy)
		{
			where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
			orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
			string sql = string.Format("select top {0} * from [ErrorLog] where {1} order by {2}", count, where, orderBy);
			var result = Query<Model.ErrorLog>(sql).ToList();
			return result;
		}
		public void AddError( string paramster, string headers,string source,Exception ex=null, string requestBody = null)
		{
			try
			{
				ErrorLog errorLog = new ErrorLog()
				{
					paramster = paramster,
					source = source,
					content = "StackTrace:\r\n" + (ex?.StackTrace ?? "").Trim() + "\r\n\r\nHeaders:\r\n" + headers,
					msg = ex?.Message??"",
					createTime = DateTime.Now,
				};

				// A null paramster or source throws here and is caught below, so no row is stored;
				// content is never clipped.
				if (errorLog.paramster.Length > 500)
				{
					errorLog.paramster = errorLog.paramster.Substring(0, 500);
				}
				if (errorLog.source.Length > 500)
				{
					errorLog.source = errorLog.source.Substring(0, 500);
				}
				if (errorLog.msg.Length > 500)
				{
					errorLog.msg = errorLog.msg.Substring(0, 500);
				}
				
				base.Insert(errorLog);

			}
			catch (Exception ex2)
			{
				Console.WriteLine(ex2.Message);
			}
		}

		/// <summary>
		/// Only rows whose msg equals this exact fixed text are returned, newest first.
		/// </summary>
		public Repository.Page<Model.ErrorLog> GetErrorList(int page,int pageSize)
        {
            string sql = "  SELECT * FROM ErrorLog where  msg='IOS闪退日志' order by createTime desc";

            return DbHelper.CurrentDb.Page<Model.ErrorLog>(page, pageSize, sql);
        }
	}
}
