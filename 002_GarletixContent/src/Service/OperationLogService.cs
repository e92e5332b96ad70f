/*
 * Reads OperationLog rows as per-user lists, date-range lists, a parent's logs joined to
 * UserBusiness, and three totals over the whole table. Date bounds are inclusive strings passed as
 * parameters, and each total falls back to 0 on any error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Dto;
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Common;

namespace Garletix.Content.Service
{
	public class OperationLogService : ServiceBase<OperationLog>
	{
		/// <summary>
		/// 获取个人统计明细
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<OperationLog> GetUserLog(string userId)
		{
			string sql = "WHERE userId=@0 ";
			List<OperationLog> datapage = Query<OperationLog>(sql, userId).ToList();
			return datapage;
		}
		/// <summary>
		/// 获取个人统计明细
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<OperationLog> GetOperationLog(string userId, string star, string end)
		{
			string sql = "WHERE userId = @0 and createTime>=@1 and createTime<=@2  order by createTime desc";
			// This overload converts userId to a Guid, while GetUserLog and GetParentLog pass the
			// string unchanged.
			List<OperationLog> datapage = Query<OperationLog>(sql, userId.ToGuid(), star, end).ToList();
			return datapage;
		}
		/// <summary>
		/// 获取统计明细
		/// </summary>
		/// <returns></returns>
		public List<OperationLog> GetOperationLog(string star, string end)
		{
			string sql = "WHERE createTime>=@0 and createTime<=@1  order by createTime desc";
			List<OperationLog> datapage = Query<OperationLog>(sql, star, end).ToList();
			return datapage;
		}
		/// <summary>
		/// 获取个人统计明细
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<OperationLog> GetParentLog(string userId, string star, string end)
		{
			// The inner join keeps only logs whose userId is a UserBusiness id, and the filter is
			// on parentId rather than userId.
			string sql = "SELECT t1.* FROM dbo.OperationLog t1 INNER JOIN dbo.[UserBusiness] t2 ON  t1.userId = t2.id ";
			sql += " WHERE t1.parentId = @0 and t1.createTime>=@1 and t1.createTime<=@2 order by t1.createTime desc";
			List<OperationLog> datapage = Query<OperationLog>(sql, userId, star, end).ToList();
			return datapage;
		}

		/// <summary>
		/// 获取佣金总额
		/// </summary>
		/// <returns></returns>
		public decimal GetTotalBrokeage()
		{
			try
			{
				string sql = "SELECT SUM(brokerage) FROM [OperationLog]";
				// SUM over an empty table gives NULL. Whether that converts or throws, the catch
				// returns 0.
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
			}
			catch (Exception)
			{
				return default(decimal);
			}

		}
		/// <summary>
		/// 获取提现总额
		/// </summary>
		/// <returns></returns>
		public decimal GetTotalWithdraw()
		{
			try
			{
				// Rows of type 3 count as withdrawals here, while GetTotalAmount sums every other
				// type.
				string sql = "SELECT SUM(amount) FROM [OperationLog] where type=3";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
			}
			catch (Exception)
			{
				return default(decimal);
			}

		}
		/// <summary>
		/// 获取充值总额
		/// </summary>
		/// <returns></returns>
		public decimal GetTotalAmount()
		{
			try
			{
				string sql = "SELECT SUM(amount) FROM [OperationLog] where type!=3";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
			}
			catch (Exception)
			{
				return default(decimal);
			}
			
		}
	}
}
