using System;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class V_DriverBonusDetailService : ServiceBase<V_DriverBonusDetail>
    {
        /// <summary>
        /// for my friend record list index 
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<V_DriverBonusDetail> GetListById(int pageSize, int page, string userId)
        {
            // Lists only status 1 and 2 rows, newest first.
            string sql = " WHERE (status=1 or status=2) AND userId=@0 order by createTime DESC";
            return DbHelper.CurrentDb.Page<V_DriverBonusDetail>(pageSize, page, sql, userId);
        }
        /// <summary>
        /// for my friends total money
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Decimal GetSumBonus(string userId)
        {
            // Sums every row for the user regardless of status, unlike the list above.
            string sql = "SELECT SUM(amount) FROM V_DriverBonusDetail WHERE userId=@0";
            return ExecuteScalar<Decimal>(sql, userId);
        }
    }
}
