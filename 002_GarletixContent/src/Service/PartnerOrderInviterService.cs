/*
 * Reads PartnerOrderInviter rows through DbHelper.CurrentDb. It offers paged listings filtered by
 * parentId, grandpaId, partnerId or ordertypes, plus scalar totals and counts over parentBonus and
 * ordercount. Each method builds its own SQL text with positional @0/@1 parameters and runs it on
 * its own, so calls share no state and need no order. GetPartnerTotalAmount, GetAllTotalAmount,
 * GetTotalChildOrderCount and GetTotalPartOrderCount catch every exception and return zero.
 * PartnerFinishedAmount and ParentFinishedAmount let the exception reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class PartnerOrderInviterService : ServiceBase<PartnerOrderInviter>
    {
        /// <summary>
        /// Starts from WHERE 1=1 and appends orderby only when IsSafeOrderBy accepts it. If it is
        /// rejected, only WHERE 1=1 is sent and parmsList stays empty.
        /// </summary>
        public Page<PartnerOrderInviter> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var wheresql = @" WHERE 1=1 ";
            var parmsList = new List<object>();
            if (IsSafeOrderBy(orderby))
                wheresql += orderby;
            return DbHelper.CurrentDb.Page<PartnerOrderInviter>(pageIndex, pageSize, wheresql, parmsList.ToArray());
        }

        /// <summary>
        /// Accepts null or blank text, or a comma-separated list of names made of word characters,
        /// dots and square brackets, each optionally followed by asc or desc, with an optional
        /// leading "order by", compared case-insensitively. For example "order by createTime desc,
        /// [Id]" passes, while "createTime desc limit 5" fails because "limit" cannot follow desc
        /// in the pattern.
        /// </summary>
        private static bool IsSafeOrderBy(string orderby)
        {
            return string.IsNullOrWhiteSpace(orderby) || Regex.IsMatch(orderby,
                @"^\s*(order\s+by\s+)?[\w\.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w\.\[\]]+(\s+(asc|desc))?)*\s*$",
                RegexOptions.IgnoreCase);
        }

        public Page<PartnerOrderInviter> GetPartnerOrderInviterList(string userId,int page, int pageSize)
        {
            // The single @0 is bound to userId for both placeholders, so rows where the user is
            // the direct parent or the grandparent are both returned.
            var wheresql = @" where parentId=@0 or grandpaId=@0 order by createTime desc";
            return DbHelper.CurrentDb.Page<PartnerOrderInviter>(page, pageSize, wheresql, userId);
        }
        public Page<PartnerOrderInviter> GetPartnerRegInviterList(int page, int pageSize)
        {
            // Keeps only rows whose ordertypes is below 5, with no user filter.
            var wheresql = @" where ordertypes<5 order by createTime desc";
            return DbHelper.CurrentDb.Page<PartnerOrderInviter>(page, pageSize, wheresql);
        }

        public Page<PartnerOrderInviter> GetAllPartnerOrderInviterList(int page, int pageSize)
        {
            var wheresql = @" where 1=1 order by createTime desc";
            return DbHelper.CurrentDb.Page<PartnerOrderInviter>(page, pageSize, wheresql);
        }

        public Page<PartnerOrderInviter> GetMyPartnerOrderInviterList(string userId, int page, int pageSize)
        {
            var wheresql = @" where partnerId=@0  order by createTime desc";
            return DbHelper.CurrentDb.Page<PartnerOrderInviter>(page, pageSize, wheresql, userId);
        }

        /// <summary>
        /// 财务对账结算总额
        /// </summary>
        /// <returns></returns>
        public decimal PartnerFinishedAmount(string workerId)
        {
            // Sums parentBonus by partnerId, whereas ParentFinishedAmount sums the same column by
            // parentId.
            const string sqlText = @"SELECT sum(parentBonus) FROM dbo.[PartnerOrderInviter] WHERE partnerId=@0 ";
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sqlText, workerId);
        }
        /// <summary>
        /// 代理商推荐的会员，返点收益。
        /// </summary>
        /// <param name="workerId"></param>
        /// <returns></returns>
        public decimal ParentFinishedAmount(string workerId)
        {
            const string sqlText = @"SELECT sum(parentBonus) FROM dbo.[PartnerOrderInviter] WHERE parentId=@0 ";
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sqlText, workerId);
        }
        /// <summary>
        /// 获取推广收益
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetPartnerTotalAmount(string userid)
        {
            // Any exception from the query yields 0m instead of propagating.
            try
            {
                string sql = @"select  sum(parentBonus) from PartnerOrderInviter where parentId=@0";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception e)
            {

                return 0m;
            }
        }

        /// <summary>
        /// 获取推广收益
        /// </summary>
        /// <returns></returns>
        public decimal GetAllTotalAmount()
        {
            try
            {
                string sql = @"select  sum(parentBonus) from PartnerOrderInviter ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
            }
            catch (Exception e)
            {

                return 0m;
            }
        }
        /// <summary>
        /// 获取推广订单数量
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public int GetTotalChildOrderCount(string userid)
        {
            try
            {
                // Adds up the stored ordercount column rather than counting rows as
                // GetTotalPartOrderCount does.
                string sql = @"select  sum(ordercount) from PartnerOrderInviter where parentId=@0";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
            }
            catch (Exception e)
            {

                return 0;
            }
        }

        public PartnerOrderInviter GetModel(Guid id)
        {
            var wheresql = @" where Id=@0";
            return FirstOrDefault(wheresql, id);
        }

        public PartnerOrderInviter GetModelByUserAndType(string id,int type)
        {
            var wheresql = @" where partnerId=@0 and ordertypes=@1";
            // Arguments bind in order: id to @0 (partnerId) and type to @1 (ordertypes). When
            // several rows match, only the first is returned.
            return FirstOrDefault(wheresql, id, type);
        }
        /// <summary>
        /// 获取推广订单数量
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetTotalPartOrderCount(string userid,int type)
        {
            try
            {
                // Counts rows, so each matching partner/type row adds exactly one regardless of
                // its other columns.
                string sql = @"select  count(1) from PartnerOrderInviter where partnerId=@0 and ordertypes=@1";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid,type);
            }
            catch (Exception e)
            {

                return 0;
            }
        }
    }
}
