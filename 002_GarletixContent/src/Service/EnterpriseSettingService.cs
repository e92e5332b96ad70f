/*
 * Reads and updates enterprise rows. It builds a filtered, sortable page and looks rows up by id,
 * by name or credit code, by linked user or by contact number; it also tops up a balance. Filter
 * keys and sort columns are accepted only when they match an EnterpriseSetting property name, held
 * in one static set that Page and IsOrderByClause share. PayCharge runs UpdateBalance and then
 * GetModel inside one transaction under a static lock, so the logged total is the balance read
 * after the increment.
 */
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 企业设置
    /// </summary>
    public class EnterpriseSettingService : ServiceBase<EnterpriseSetting>
    {
        /// <summary>
        /// Static, so every instance in the process shares this one lock. It serializes PayCharge
        /// calls, but a direct call to UpdateBalance does not take it.
        /// </summary>
        private static object lockPayOrderObject = new object();

        /// <summary>
        /// Built once from EnterpriseSetting's public property names and compared ignoring case. A
        /// filter key or sort column is accepted only if the model has a property of that name.
        /// </summary>
        private static readonly HashSet<string> columnNames = new HashSet<string>(typeof(EnterpriseSetting).GetProperties().Select(p => p.Name), StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Accepts an empty or whitespace clause, or 'order by col [asc|desc], ...' where each col
        /// is a known column. For example, 'ORDER BY name desc, createTime' splits into 'name desc'
        /// and 'createTime', and both pass. 'order by len(name)' fails because 'len(name)' is not a
        /// column.
        /// </summary>
        private static bool IsOrderByClause(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
            {
                return true;
            }
            var match = Regex.Match(orderby, @"^\s*order\s+by\s+(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
            {
                return false;
            }
            foreach (var item in match.Groups[1].Value.Split(','))
            {
                var tokens = item.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // An empty item from 'a,,b' or a trailing comma has zero tokens and rejects the
                // whole clause. So does an item with three or more words.
                if (tokens.Length == 0 || tokens.Length > 2 || !columnNames.Contains(tokens[0]))
                {
                    return false;
                }
                if (tokens.Length == 2 && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<EnterpriseSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var where = " WHERE 1=1 ";
            var values = new List<object>();
            if (conditions.Count > 0)
            {
                // i is the next placeholder number and must equal values.Count at each append, so
                // that @i names the value added with it.
                var i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "chargestatus"://收费状态
                            var value = condition.Value.Trim();
                            if (value == "1")
                            {
                                where += string.Format(" and chargeAmount>{0}", 0);
                            }
                            else
                            {
                                where += string.Format(" and (chargeAmount=@{0} or chargeAmount is null)", i);
                            }
                            // Both branches advance i and add the value. This keeps placeholder
                            // numbers aligned with the values list even though the '1' branch
                            // references no placeholder.
                            i++;
                            values.Add(value);
                            break;

                        default:
                            // Empty values and keys that are not model properties are skipped
                            // without using a placeholder. The key itself is written into the SQL
                            // as the column name, so it has to pass the columnNames check first.
                            if (!string.IsNullOrEmpty(condition.Value) && columnNames.Contains(condition.Key))
                            {
                                where += string.Format(" AND {0}=@{1}", condition.Key, i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;

                    }
                }
            }
            // An invalid clause is dropped silently, so no sort is applied by this method. An
            // empty one is appended as it is.
            if (IsOrderByClause(orderby))
            {
                where += orderby;
            }
            return DbHelper.CurrentDb.Page<EnterpriseSetting>(pageIndex, pageSize, where, values.ToArray());
        }

        #region Select
        /// <summary>
        /// 获取单个企业信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EnterpriseSetting GetModel(Guid id)
        {
            string where = " where Id=@0";
            return FirstOrDefault(where, id);
        }
        /// <summary>
        /// 企业充值
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="type"></param>
        /// <param name="amount"></param>
        /// <param name="companyId"></param>
        /// <param name="paytype"></param>
        /// <param name="payAmount"></param>
        /// <returns></returns>
        public bool PayCharge(string orderNo, int type, decimal amount, string companyId, int paytype, decimal payAmount)
        {
            // The balance is increased in SQL and then read back for the log row, so concurrent
            // balance changes are not overwritten.
            lock (lockPayOrderObject)
            {
                try
                {
                    DbHelper.CurrentDb.BeginTransaction();

                    var balance = amount;
                    UpdateBalance(companyId.ToGuid(), balance);
                    // Read after the update, so the totalBalance logged below already includes
                    // this top-up.
                    var companyModel = new EnterpriseSettingService().GetModel(companyId.ToGuid());
                    // Type 5 and status 1 are fixed for every top-up log row. amount and remorks
                    // carry the requested amount, while payAmount is stored separately.
                    new UserShipperChargeLogService().Insert(
                        new UserShipperChargeLog
                        {
                            orderTradeNo = orderNo,
                            userId = companyId.ToGuid(),
                            type = 5,
                            city = "全国",
                            status = 1,
                            amount = balance,
                            payType = paytype,
                            remorks = "企业充值到账" + amount.ToString(),
                            createTime = DateTime.Now,
                            totalBalance = companyModel.balance,
                            payAmount = payAmount
                        });

                    DbHelper.CurrentDb.CompleteTransaction();
                    return true;
                }
                catch (Exception)
                {
                    // Undoes the balance increment and any log row from this transaction. The
                    // caller sees only false, never the exception.
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }

        }
        /// <summary>
        /// 获取单个企业信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EnterpriseSetting GetModelByName(string id,string creditcode)
        {
            // Matches on name or on credit code, so a row can be returned when only one of the two
            // matches.
            string where = " where name=@0 or creditcode=@1";
            return FirstOrDefault(where, id,creditcode);
        }
        #endregion

        #region 余额
        /// <summary>
        /// 更新企业余额
        /// </summary>
        /// <param name="id"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public int UpdateBalance(Guid id, decimal amount)
        {
            string sql = " update EnterpriseSetting set balance=balance+@1 where id=@0 ";
            return Execute(sql, id, amount);
        }
        #endregion

        /// <summary>
        /// 通过用户ID获取归属企业
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public EnterpriseSetting GetModelByUserId(Guid userId)
        {
            // TOP 1 with no ORDER BY takes an unspecified link when the user belongs to several
            // enterprises, and status is not checked.
            string sqlWhere = " WHERE id =(SELECT top 1 enterpriseId FROM EnterpriseCorrelation where userid=@0) ";
            return FirstOrDefault(sqlWhere, userId);
        }
        public EnterpriseSetting GetModelByUserId2(Guid userId)
        {
            // The status filter applies only to the one enterprise the subquery picks, not to the
            // user's other links.
            string sqlWhere = " WHERE id =(SELECT top 1 enterpriseId FROM EnterpriseCorrelation where userid=@0)  and status=1";
            return FirstOrDefault(sqlWhere, userId);
        }
        public EnterpriseSetting GetModelByUserIdNewCompany(string userId)
        {
            // The argument is compared with systel, and the newest row by createtime is taken.
            string sqlWhere = " WHERE systel=@0  order by createtime desc";
            return FirstOrDefault(sqlWhere, userId);
        }
        /// <summary>
        /// 通过用户ID获取归属企业
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<EnterpriseSetting> GetListByUserId(Guid userId)
        {
            string sqlWhere = " WHERE id  in (SELECT enterpriseId FROM EnterpriseCorrelation where userid=@0)   and status=1";
            return Query<EnterpriseSetting>(sqlWhere, userId).ToList();
        }

        public int GetCompanyCount(string tel)
        {
            string sql = "SELECT COUNT(*) FROM EnterpriseSetting WHERE systel = @0 ";
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, tel);
        }
    }
}
