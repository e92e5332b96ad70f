/*
 * Reads, totals and writes payout log rows in the SendMoneyLog table, using the inherited
 * ServiceBase helpers and DbHelper.CurrentDb, and pays a one-off random red packet to a shipper
 * for an order. Most query and total methods share one pattern: a base filter that already has a
 * WHERE, then a walk over a conditions dictionary that adds one AND clause per recognised
 * lower-cased key and pushes the value into a list whose position is the @n placeholder number.
 * The clause text and the index counter must therefore move together. Total methods turn any
 * exception into 0, and list methods return rows. GetSendAmount combines the order, shipper and
 * account-log services, works out an amount, calls the transfer API, inserts a log row and on most
 * paths clears the order's comment red-packet flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Content.Model;
using System.Web;
using WxPayAPI;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 发钱日志操作
    /// </summary>
    public class SendMoneyLogService : ServiceBase<SendMoneyLog>
    {
        /// <summary>
        /// 新增
        /// </summary>
        public void Add(SendMoneyLog model)
        {
            // Calls the inherited Insert directly, so no field is checked or defaulted here; the
            // caller must fill in the model, including createTime and type.
            this.Insert(model);
        }

        /// <summary>
        /// 编辑
        /// </summary>
        public void Modify(SendMoneyLog model)
        {
            // Calls the inherited Update with the model as given, so every mapped column takes the
            // model's current value.
            this.Update(model);
        }

        /// <summary>
        /// 更新指定字段
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            // The argument is put in verbatim after "set", so it must hold the column assignments
            // and, if one is wanted, its own where clause; a statement built without a where
            // clause affects every row of the table.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string strSql = @"update [SendMoneyLog] set {0}";

            // Execute returns the affected row count, so true means at least one row changed and
            // false covers both no match and a statement that changed nothing.
            int result = Execute(string.Format(strSql, strWhere));
            return result > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Remove(string id)
        {
            // Every exception is swallowed and reported as false. A true result only means that
            // Delete returned without throwing, not that a row with this id existed.
            try
            {
                // The id is bound as parameter @0 rather than placed in the text, so any string
                // value is compared as data.
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Page<SendMoneyLog> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The always-true 1=1 lets every later clause start with AND, whichever keys are
            // present and in whatever order.
            string condiStr = " WHERE 1=1 ";

            List<object> objs = new List<object>();
            // The conditions argument must not be null, because Count is read without a check. An
            // empty dictionary skips the loop, so the page covers all rows.
            if (conditions.Count > 0)
            {
                // Holds the next placeholder number. Each branch that adds a clause increments it
                // once per value added to objs, so it always equals objs.Count and @n lines up
                // with objs[n].
                int index = 0;
                foreach (var item in conditions)
                {
                    // Keys are matched without regard to case. Values stay strings, so the
                    // database converts them when comparing with dates or numbers.
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            // Lower bound on createTime, inclusive.
                            condiStr += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "end":
                            // Upper bound on createTime, inclusive, compared with the value
                            // exactly as passed.
                            condiStr += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "key":
                            // Substring match on the order number. The % wildcards are joined in
                            // SQL around the parameter, so the user's text is never put into the
                            // statement itself.
                            condiStr += string.Format(" AND (orderNo like '%'+@{0}+'%')", index);
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "city":
                            // Keeps log rows whose order number belongs to an order whose areaName
                            // contains the value.
                            condiStr += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index);
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "mycity":
                            // The value "1" adds a clause that is never true, so no rows are
                            // returned. Any other value is treated as a comma-separated list of
                            // exact area names.
                            if (item.Value != "1")
                            {
                                // Each piece gets its own placeholder. For example, "A,B" with
                                // index 3 builds "@3,@4," and adds A and B to objs. An empty value
                                // splits into one empty piece, which matches only an empty
                                // areaName.
                                string[] citys = item.Value.Split(',');
                                string cityStr = "";
                                foreach (string city in citys)
                                {
                                    cityStr = cityStr + "@" + index + ",";
                                    index++;
                                    objs.Add(city);
                                }

                                // TrimEnd drops the last comma of the placeholder list. The
                                // subquery reads at most 10000 order numbers.
                                condiStr += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(','));
                            }
                            else
                            {
                                // 1=2 is false for every row, so this key empties the result
                                // rather than lifting the filter.
                                condiStr += string.Format(" AND 1=2 ");
                            }
                            break;
                        default:
                            // Unknown keys with empty values are skipped. Non-empty ones become a
                            // substring match on a column named by the key, which QuoteColumn
                            // wraps in brackets.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                condiStr += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(item.Key), index);
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // Appended after all filters, so the ordering text closes the built statement.
            condiStr += orderby;
            // The parameter array is passed in the order it was built, which is what keeps each @n
            // bound to the right value.
            return DbHelper.CurrentDb.Page<SendMoneyLog>(pageIndex, pageSize, condiStr, objs.ToArray());
        }

        /// <summary>
        /// 获取订单数据列表
        /// </summary>
        public List<SendMoneyLog> GetOrderlist(int page, int pageSize, Dictionary<string, string> conditions)
        {
            // Starts at 2 because @0 and @1 are taken by page and pageSize, which are seeded into
            // objs first.
            int index = 2;

            StringBuilder strSql = new StringBuilder();
            // The inner query keeps only orderNO and a descending row number, so the objects
            // returned carry the order number and no other log values.
            strSql.Append(@" SELECT TOP (@1) * FROM (  SELECT orderNO,ROW_NUMBER() OVER(ORDER BY orderNO desc ) numberIndex  from SendMoneyLog  WHERE 1=1 ");
            // Position 0 is page and position 1 is pageSize, matching @0 and @1 in the paging
            // expressions.
            List<object> objs = new List<object> { page, pageSize };
            if (conditions.Count > 0)
            {
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // Same inclusive createTime bounds as Page, numbered from 2 onward.
                        case "star":
                            strSql.Append(string.Format(" AND createTime>=@{0}", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "end":
                            strSql.Append(string.Format(" AND createTime<=@{0}", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        // Same order-number substring match as Page.
                        case "key":
                            strSql.Append(string.Format(" AND (orderNo like '%'+@{0}+'%')", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        // Same areaName substring filter as Page, through the [order] table.
                        case "city":
                            strSql.Append(string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "mycity":
                            // Same mycity rule as Page: "1" returns nothing, and otherwise the
                            // value is a comma list of exact area names, each with its own
                            // placeholder.
                            if (item.Value != "1")
                            {
                                string[] citys = item.Value.Split(',');
                                string cityStr = "";
                                foreach (string city in citys)
                                {
                                    cityStr = cityStr + "@" + index + ",";
                                    index++;
                                    objs.Add(city);
                                }
                                // The subquery reads at most 10000 order numbers, as in the other
                                // methods.
                                strSql.Append(string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(',')));
                            }
                            else
                            {
                                // The always-false clause makes the list empty.
                                strSql.Append(string.Format(" AND 1=2 "));
                            }
                            break;

                        default:
                            // Unknown non-empty keys become a bracket-quoted column substring
                            // match, as in Page.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strSql.Append(string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(item.Key), index));
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // Grouping makes one row per order number before ROW_NUMBER is worked out, so
            // numbering counts distinct orders rather than log rows. It has to come after every
            // appended filter.
            strSql.Append(" GROUP  BY orderNO ");
            // Skips (page-1)*pageSize numbered orders and TOP(@1) keeps one page. For example,
            // page 3 with size 10 skips numbers 1 to 20 and takes up to 10 rows from number 21.
            strSql.Append(" ) AS TAB WHERE numberIndex>((@0-1)*@1)");
            // Runs the full select text with the parameters in build order.
            return base.Query<SendMoneyLog>(strSql.ToString(), objs.ToArray()).ToList();
        }
        public int GetOrderlistCount(int page, int pageSize, Dictionary<string, string> conditions)
        {
            int index = 0;

            StringBuilder strSql = new StringBuilder();
            // Same inner grouped query as GetOrderlist, with no TOP and no row-number cutoff.
            strSql.Append(@" SELECT count(*) FROM (  SELECT orderNO,ROW_NUMBER() OVER(ORDER BY orderNO desc ) numberIndex  from SendMoneyLog  WHERE 1=1 ");
            List<object> objs = new List<object>();
            if (conditions.Count > 0)
            {
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // Inclusive createTime bounds, numbered from 0.
                        case "star":
                            strSql.Append(string.Format(" AND createTime>=@{0}", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "end":
                            strSql.Append(string.Format(" AND createTime<=@{0}", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "key":
                            strSql.Append(string.Format(" AND (orderNo like '%'+@{0}+'%')", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "city":
                            strSql.Append(string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index));
                            index++;
                            objs.Add(item.Value);
                            break;
                        case "mycity":
                            // Same mycity comma-list handling as the other builders.
                            if (item.Value != "1")
                            {
                                string[] citys = item.Value.Split(',');
                                string cityStr = "";
                                foreach (string city in citys)
                                {
                                    cityStr = cityStr + "@" + index + ",";
                                    index++;
                                    objs.Add(city);
                                }
                                strSql.Append(string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(',')));
                            }
                            else
                            {
                                strSql.Append(string.Format(" AND 1=2 "));
                            }
                            break;

                        default:
                            // Unknown non-empty keys become a bracket-quoted column match here
                            // too.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                strSql.Append(string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(item.Key), index));
                                index++;
                                objs.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // One row per order number, so count(*) over the derived table counts orders.
            strSql.Append(" GROUP  BY orderNO ");
            // SQL Server requires an alias on the derived table, even though nothing refers to it.
            strSql.Append(" ) as tab");
            // Returns the single count value.
            return this.ExecuteScalar<int>(strSql.ToString(), objs.ToArray());
        }

        /// <summary>
        /// 查询top（count）数据
        /// </summary>
        /// <param name="count">返回总数</param>
        /// <param name="where">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public List<SendMoneyLog> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // The count, where and orderBy arguments are formatted in as SQL text, not parameters.
            // Empty where or orderBy fall back to all rows and newest id first.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // For example, count 5 with no where or orderBy gives "select top 5 * from
            // [SendMoneyLog] where  1=1  order by  id desc ".
            var sql = string.Format("select top {0} * from [SendMoneyLog] where {1} order by {2}"
                                     , count, where, orderBy);

            return this.Query<SendMoneyLog>(sql).ToList();
        }
        //根据订单号获取日志信息
        public List<SendMoneyLog> GetByOrderno(string orderno, string orderName)
        {
            // Any exception returns null rather than an empty list, so callers must check for
            // null.
            try
            {
                // The order number is bound as @0.
                string strSql = "SELECT *  FROM [SendMoneyLog] WHERE orderno=@0   ";
                if (!string.IsNullOrEmpty(orderName))
                {
                    // orderName is appended after the WHERE clause as raw text, so it must be a
                    // complete clause such as an order by.
                    strSql = strSql + " " + orderName;
                }
                // Runs through DbHelper.CurrentDb directly, with the order number as the only
                // parameter.
                return DbHelper.CurrentDb.Query<SendMoneyLog>(strSql, orderno).ToList();

            }
            catch (Exception)
            {
                return null;
            }
        }
        public List<SendMoneyLog> GetUserLog(string userId)
        {
            // A fragment starting at WHERE, the same form as the other fragment queries here. Rows
            // come back in whatever order the database returns them.
            string sql = "WHERE userId=@0 ";
            List<SendMoneyLog> list = this.Query<SendMoneyLog>(sql, userId).ToList();
            return list;
        }

        public List<SendMoneyLog> GetSendMoneyLog(string no)
        {
            // All log rows for one order, largest amount first.
            string sql = "WHERE orderNo=@0   order by amount desc";
            List<SendMoneyLog> list = this.Query<SendMoneyLog>(sql, no).ToList();
            return list;
        }

        public List<SendMoneyLog> GetIndexSendMoneyLog()
        {
            // The three largest amounts among rows with usertype 1, across all orders and dates.
            string sql = "select top 3 * from sendMoneyLog WHERE usertype=1   order by amount desc";
            List<SendMoneyLog> list = this.Query<SendMoneyLog>(sql).ToList();
            return list;
        }
        /// <summary>
        /// 查询发钱信息
        /// </summary>
        /// <param name="userId">队长id</param>
        /// <param name="no">订单号</param>
        /// <returns></returns>
        public SendMoneyLog GetSendMoneyLogByUidAndNo(string userId, string no)
        {
            // The order number is @0 and the user id is @1, so the arguments to FirstOrDefault are
            // in the reverse order of the method's parameters. It returns null when there is no
            // match.
            string sql = " WHERE orderno=@0 and  userId=@1";
            SendMoneyLog sendMoneyLog = this.FirstOrDefault(sql, no, userId);
            return sendMoneyLog;
        }

        public SendMoneyLog GetSendMoneyLogByUid(string userId)
        {
            // Finds any row for the user, whatever the order. GetSendAmount uses a non-null result
            // to refuse a second red packet to the same user.
            string sql = " WHERE  userId=@0";
            SendMoneyLog sendMoneyLog = this.FirstOrDefault(sql, userId);
            return sendMoneyLog;
        }

        /// <summary>
        /// 查询发钱信息
        /// </summary>       
        /// <param name="star">开始时间</param>        
        /// <param name="end">结束时间</param>        
        /// <returns></returns>
        public List<SendMoneyLog> GetSendMoneyLog(string star, string end)
        {
            // Both bounds are inclusive. Rows come back newest first.
            string sql = "WHERE createTime>=@0 and createTime<=@1  order by createTime desc";
            List<SendMoneyLog> list = this.Query<SendMoneyLog>(sql, star, end).ToList();
            return list;
        }

        /// <summary>
        /// 获取推介费提成
        /// </summary>
        /// <returns></returns>
        public List<SendMoneyLog> GetParentLog(string userId, string star, string end)
        {
            // The inner join keeps only log rows whose userId matches a UserBusiness id. The
            // passed userId is compared with parentId, not with userId.
            string sql = "SELECT t1.* FROM dbo.SendMoneyLog t1 INNER JOIN dbo.[UserBusiness] t2 ON  t1.userId = t2.id ";
            sql += " WHERE t1.parentId = @0 and t1.usertype=2 and t1.createTime>=@1 and t1.createTime<=@2 order by t1.createTime desc";
            List<SendMoneyLog> list = this.Query<SendMoneyLog>(sql, userId, star, end).ToList();
            return list;
        }

        /// <summary>
        /// 获取推介费提成
        /// </summary>
        /// <returns></returns>
        public List<SendMoneyLog> GetWorkerParentLog(string userId, string star, string end)
        {
            // Same shape as GetParentLog, but joined to UserWorker with usertype 3.
            string sql = "SELECT t1.* FROM dbo.SendMoneyLog t1 INNER JOIN dbo.[UserWorker] t2 ON  t1.userId = t2.id ";
            sql += " WHERE t1.parentId = @0 and t1.usertype=3 and t1.createTime>=@1 and t1.createTime<=@2 order by t1.createTime desc";
            List<SendMoneyLog> list = this.Query<SendMoneyLog>(sql, userId, star, end).ToList();
            return list;
        }

        /// <summary>
        /// 查询服务费用统计 主监控台用
        /// </summary>
        /// <returns></returns>
        public decimal GetTotalBrokeage(Dictionary<string, string> conditions, int userType = -1)
        {
            // Any exception returns 0, so a failed query looks the same as a zero total.
            try
            {
                List<object> objs = new List<object>();
                // Sums brokerage over every type of row unless filters narrow it.
                string strSql = @"SELECT SUM(brokerage) FROM [SendMoneyLog] WHERE 1=1";
                // -1 means no usertype filter. Any other value is formatted into the SQL as an
                // integer literal.
                if (userType != -1)
                {
                    strSql += string.Format(" AND usertype={0}", userType);
                }

                // The conditions argument must not be null. An empty dictionary sums the whole
                // table, or the chosen usertype.
                if (conditions.Count > 0)
                {
                    int index = 0;
                    foreach (var item in conditions)
                    {
                        switch (item.Key.ToLower())
                        {
                            case "star":
                                // Inclusive bounds, the same as the list queries.
                                strSql += string.Format(" AND createTime>=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;

                            case "end":
                                strSql += string.Format(" AND createTime<=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "key":
                                // key and name are accepted but add a clause that is always true
                                // and no parameter, so index does not move and later placeholders
                                // keep their numbers.
                                strSql += string.Format(" AND 1=1 ", index);
                                break;
                            case "name":
                                strSql += string.Format(" AND 1=1 ", index);
                                break;
                            case "cartype":
                                // Keeps rows whose user is a UserBusiness record with the given
                                // cartype.
                                strSql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype=@{0}) ", index);
                                index++;
                                objs.Add(item.Value);
                                break;

                            case "city":
                                // areaName substring filter through [order].
                                strSql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "mycity":
                                // Same mycity rule: "1" forces a zero-row sum and other values
                                // list exact area names.
                                if (item.Value != "1")
                                {
                                    string[] citys = item.Value.Split(',');
                                    string cityStr = "";
                                    foreach (string city in citys)
                                    {
                                        cityStr = cityStr + "@" + index + ",";
                                        index++;
                                        objs.Add(city);
                                    }

                                    strSql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(','));
                                }
                                else
                                {
                                    strSql += string.Format(" AND 1=2 ");
                                }
                                break;
                            default:
                                // Unknown non-empty keys become a bracket-quoted column substring
                                // match.
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(item.Key), index);
                                    index++;
                                    objs.Add(item.Value);
                                }
                                break;
                        }
                    }
                }

                // Returns the summed brokerage with the built parameters.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, objs.ToArray());
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 查询提现费用统计 主监控台用
        /// </summary>
        /// <returns></returns>
        public decimal GetTotalWithdraw(Dictionary<string, string> conditions, int userType = -1)
        {
            try
            {
                List<object> objs = new List<object>();
                // Sums amount over rows with type 3 only. The base text already has its WHERE, so
                // each condition clause starts with AND.
                string strSql = @"SELECT SUM(amount) FROM [SendMoneyLog] where type=3 ";

                // -1 means no usertype filter, the same as GetTotalBrokeage.
                if (userType != -1)
                {
                    strSql += string.Format(" AND usertype={0}", userType);
                }


                // Same condition keys and meanings as GetTotalBrokeage, including the no-op key
                // and name entries.
                if (conditions.Count > 0)
                {
                    int index = 0;
                    foreach (var item in conditions)
                    {
                        switch (item.Key.ToLower())
                        {
                            case "star":
                                strSql += string.Format(" AND createTime>=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;

                            case "end":
                                strSql += string.Format(" AND createTime<=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            // Adds no parameter, so index stays in step with objs.
                            case "key":
                                strSql += string.Format(" AND 1=1 ", index);
                                break;
                            case "name":
                                strSql += string.Format(" AND 1=1 ", index);
                                break;
                            case "cartype":
                                // Limits to users in UserBusiness with the given cartype.
                                strSql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype=@{0}) ", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "city":
                                strSql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "mycity":
                                // Same mycity rule as the other total methods.
                                if (item.Value != "1")
                                {
                                    string[] citys = item.Value.Split(',');
                                    string cityStr = "";
                                    foreach (string city in citys)
                                    {
                                        cityStr = cityStr + "@" + index + ",";
                                        index++;
                                        objs.Add(city);
                                    }

                                    strSql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(','));
                                }
                                else
                                {
                                    strSql += string.Format(" AND 1=2 ");
                                }
                                break;
                            default:
                                // Unknown non-empty keys become a bracket-quoted column match.
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(item.Key), index);
                                    index++;
                                    objs.Add(item.Value);
                                }
                                break;
                        }
                    }
                }
                // Any failure during execution is mapped to 0 by the catch below.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, objs.ToArray());
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 查询优惠总金额统计 主监控台用
        /// </summary>
        /// <returns></returns>
        public decimal GetTotalDiscountAmount(Dictionary<string, string> conditions)
        {
            try
            {
                List<object> objs = new List<object>();
                // Builds a subquery of order numbers from type 1 log rows. The outer sum is
                // wrapped around it afterwards.
                string strSqlDiscountAmount = "SELECT orderno FROM [SendMoneyLog] where type=1 ";
                // Same condition keys as the other total methods, each narrowing which order
                // numbers the subquery returns.
                if (conditions.Count > 0)
                {
                    int index = 0;
                    foreach (var item in conditions)
                    {
                        switch (item.Key.ToLower())
                        {
                            case "star":
                                // Placeholders are numbered from 0 inside the subquery. Wrapping
                                // it adds none, so the numbering still holds.
                                strSqlDiscountAmount += string.Format(" AND createTime>=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;

                            case "end":
                                strSqlDiscountAmount += string.Format(" AND createTime<=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "key":
                                // Adds no parameter, so the counter is unchanged.
                                strSqlDiscountAmount += string.Format(" AND 1=1 ", index);
                                break;
                            case "name":
                                strSqlDiscountAmount += string.Format(" AND 1=1 ", index);
                                break;
                            case "cartype":
                                // cartype filter through UserBusiness, as in the other totals.
                                strSqlDiscountAmount += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE cartype=@{0}) ", index);
                                index++;
                                objs.Add(item.Value);
                                break;

                            case "city":
                                strSqlDiscountAmount += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "mycity":
                                // Same mycity rule as elsewhere.
                                if (item.Value != "1")
                                {
                                    string[] citys = item.Value.Split(',');
                                    string cityStr = "";
                                    foreach (string city in citys)
                                    {
                                        cityStr = cityStr + "@" + index + ",";
                                        index++;
                                        objs.Add(city);
                                    }

                                    strSqlDiscountAmount += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(','));
                                }
                                else
                                {
                                    strSqlDiscountAmount += string.Format(" AND 1=2 ");
                                }
                                break;
                            default:
                                // Unknown non-empty keys become a bracket-quoted column match.
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    strSqlDiscountAmount += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(item.Key), index);
                                    index++;
                                    objs.Add(item.Value);
                                }
                                break;
                        }
                    }
                }
                // Sums discountAmount on [order]. IN counts each order once, even when several
                // type 1 log rows share its number. For example, {"star": s} gives "select
                // sum(discountAmount) from [order] where orderNo in (SELECT orderno FROM
                // [SendMoneyLog] where type=1  AND createTime>=@0)".
                strSqlDiscountAmount = "select sum(discountAmount) from [order] where orderNo in (" + strSqlDiscountAmount + ")";
                // Runs the wrapped statement with the subquery's parameters.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSqlDiscountAmount, objs.ToArray());
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 查询司机总金额
        /// </summary>
        /// <returns></returns>
        public decimal GetDriverAmount(Dictionary<string, string> conditions)
        {
            try
            {
                List<object> objs = new List<object>();
                // Sums amount over rows with giveby 1. This builder has no default branch, so keys
                // other than those below are ignored and add nothing.
                string strSqlAmount = @"SELECT sum(amount) FROM [SendMoneyLog] where giveby=1 ";
                if (conditions.Count > 0)
                {
                    int index = 0;
                    foreach (var item in conditions)
                    {
                        switch (item.Key.ToLower())
                        {
                            case "key":
                                // Unlike the other builders, key is an exact match on parentname,
                                // with the value trimmed first.
                                strSqlAmount += string.Format(" AND parentname =@{0}", index);
                                index++;
                                objs.Add(item.Value.Trim());
                                break;
                            case "star":
                                strSqlAmount += string.Format(" AND createTime>=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "end":
                                // The end bound is exclusive here, while the other methods use an
                                // inclusive end.
                                strSqlAmount += string.Format(" AND createTime<@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "city":
                                // areaName substring filter through [order].
                                strSqlAmount += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "mycity":
                                // Same mycity rule: "1" gives a zero-row sum.
                                if (item.Value != "1")
                                {
                                    string[] citys = item.Value.Split(',');
                                    string cityStr = "";
                                    foreach (string city in citys)
                                    {
                                        cityStr = cityStr + "@" + index + ",";
                                        index++;
                                        objs.Add(city);
                                    }

                                    strSqlAmount += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(','));
                                }
                                else
                                {
                                    strSqlAmount += string.Format(" AND 1=2 ");
                                }
                                break;
                        }

                    }
                }
                // Any exception maps to 0.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSqlAmount, objs.ToArray());
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 查询总金额统计 主监控台用
        /// </summary>
        /// <returns></returns>
        public decimal GetTotalAmount(Dictionary<string, string> conditions, int userType = -3)
        {
            try
            {
                List<object> objs = new List<object>();
                // Sums amount over every row whose type is not 3, the complement of
                // GetTotalWithdraw's rows.
                string strSql = @"SELECT SUM(amount) FROM [SendMoneyLog] where type!=3 ";
                // Only 2 and 3 add a usertype filter. The default -3, as well as -1 and any other
                // value such as 1, leave all user types in the sum.
                if (userType != -1)
                {
                    if (userType == 2)
                    {
                        strSql += " AND usertype=2 ";
                    }
                    else if (userType == 3)
                    {
                        strSql += " AND usertype=3 ";
                    }
                }

                // Same condition keys as the other total methods.
                if (conditions.Count > 0)
                {
                    int index = 0;
                    foreach (var item in conditions)
                    {
                        switch (item.Key.ToLower())
                        {
                            case "star":
                                strSql += string.Format(" AND createTime>=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;

                            case "end":
                                strSql += string.Format(" AND createTime<=@{0}", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "key":
                                // Adds no parameter, so later placeholder numbers are unchanged.
                                strSql += string.Format(" AND 1=1 ", index);
                                break;
                            case "name":
                                strSql += string.Format(" AND 1=1 ", index);
                                break;
                            case "city":
                                strSql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", index);
                                index++;
                                objs.Add(item.Value);
                                break;
                            case "mycity":
                                // Same mycity rule as elsewhere.
                                if (item.Value != "1")
                                {
                                    string[] citys = item.Value.Split(',');
                                    string cityStr = "";
                                    foreach (string city in citys)
                                    {
                                        cityStr = cityStr + "@" + index + ",";
                                        index++;
                                        objs.Add(city);
                                    }

                                    strSql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", cityStr.TrimEnd(','));
                                }
                                else
                                {
                                    strSql += string.Format(" AND 1=2 ");
                                }
                                break;
                            default:
                                // Unknown non-empty keys become a bracket-quoted column match.
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteColumn(item.Key), index);
                                    index++;
                                    objs.Add(item.Value);
                                }
                                break;
                        }
                    }
                }
                // Any exception maps to 0.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, objs.ToArray());
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 根据订单号和用户获取发钱记录数
        /// </summary>
        /// <param name="orderno">订单号</param>
        /// <param name="shipperid">用户ID</param>
        /// <returns>记录数</returns>
        public int GetCountByOrdernoAndShipperId(string orderno, string shipperid)
        {
            try
            {
                // Counts rows for the order and user pair. A failed query also returns 0, which
                // looks the same as no rows.
                string strSql = "SELECT count(1)  FROM [SendMoneyLog] WHERE orderno=@0 and  userId=@1 ";
                return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, orderno, shipperid);

            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 根据订单号获取获取总金额
        /// </summary>
        /// <param name="orderno">订单号</param>
        /// <returns>总金额</returns>
        public decimal GetTotalAmountByOrderno(string orderno)
        {
            try
            {
                // Sums amount over every row of the order. GetSendAmount uses this as the amount
                // already paid out for that order.
                string strSql = "SELECT SUM(amount) totalamount FROM [SendMoneyLog] WHERE orderno=@0   ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, orderno);

            }
            catch (Exception)
            {
                return 0;
            }


        }

        /// <summary>
        /// 用户可以提现金额
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetWorkerCanGetWithdrawAmount(string userid)
        {
            try
            {
                // Sums rows with usertype 3 and types 1, 4, 5, 6, 7 and 8, from the most recent
                // Sunday on or before today. The DATEADD/DATEDIFF chain counts weeks from
                // 1900-01-01 and adds six days, so on a Wednesday the cutoff is the midnight that
                // starts the Sunday three days earlier, and on a Sunday it is that day's midnight.
                string strSql = @"SELECT SUM(amount) totalBalance FROM [SendMoneyLog] WHERE userId=@0 AND usertype=3   AND type IN(1, 4, 5, 6, 7, 8) AND createTime >= CONVERT(nvarchar(10), DATEADD(wk, DATEDIFF(wk, 0, DATEADD(dd, -7, getdate())), 6), 121) ";
                // Any exception returns 0.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, userid);

            }
            catch (Exception)
            {
                return 0;
            }


        }

        /// <summary>
        /// 获取商户今日信用分
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetUserByDayTotalAmount(string userid)
        {
            try
            {
                // DateTime.Today is the application server's local date, which may differ from the
                // database server's clock.
                DateTime today = DateTime.Today;

                // The "yyyy-MM-dd" text is joined into the SQL as a literal. The database reads it
                // as midnight, so the range runs from the start of today with no upper bound.
                string strTodayCreateTime = today.ToString("yyyy-MM-dd");

                // Limited to usertype 2 and type 1 rows of the user, bound as @0.
                string strSql = @"SELECT SUM(amount) FROM [SendMoneyLog] WHERE userId=@0 AND usertype=2  AND type =1 AND createTime >= '" + strTodayCreateTime + "'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, userid);

            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取商户信用30天信用分
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetUserByMonthTotalAmount(string userid)
        {
            try
            {
                // The window runs from midnight 30 days ago through midnight tomorrow, inclusive,
                // which covers 31 calendar days including today. For example, on March 31 it spans
                // March 1 00:00 to April 1 00:00.
                DateTime monthAheadDay = DateTime.Today.AddDays(-30);
                DateTime tomorrow = DateTime.Today.AddDays(1);

                string strCreateTime = monthAheadDay.ToString("yyyy-MM-dd");
                string strTomorrowCreateTime = tomorrow.ToString("yyyy-MM-dd");

                // Both dates are joined in as literals, and only the user id is a parameter.
                string strSql = @"SELECT SUM(amount) FROM [SendMoneyLog] WHERE userId=@0 AND usertype=2  AND type =1 AND createTime >= '" + strCreateTime + "' AND createTime <= '" + strTomorrowCreateTime + "'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, userid);

            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 获得今日队长信用
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetWorkerByDayTotalAmount(string userid)
        {
            try
            {
                // Same day window as GetUserByDayTotalAmount, applied to usertype 3.
                DateTime today = DateTime.Today;

                string strTodayCreateTime = today.ToString("yyyy-MM-dd");

                // Only usertype 3 and type 1 rows of the user since today's midnight.
                string strSql = @"SELECT SUM(amount) FROM [SendMoneyLog] WHERE userId=@0 AND usertype=3  AND type =1 AND createTime >= '" + strTodayCreateTime + "'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, userid);

            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取队长30天信用
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetWorkerByMonthTotalAmount(string userid)
        {
            try
            {
                // Same 31-day window as GetUserByMonthTotalAmount.
                DateTime monthAheadDay = DateTime.Today.AddDays(-30);
                DateTime tomorrow = DateTime.Today.AddDays(1);

                string strCreateTime = monthAheadDay.ToString("yyyy-MM-dd");
                string strTomorrowCreateTime = tomorrow.ToString("yyyy-MM-dd");

                // usertype 3 and type 1 rows within the window.
                string strSql = @"SELECT SUM(amount) FROM [SendMoneyLog] WHERE userId=@0 AND  usertype=3 AND type=1 AND createTime >= '" + strCreateTime + "' AND createTime <= '" + strTomorrowCreateTime + "'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, userid);

            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 根据用户获取发钱的总金额
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="usertype">用户类型</param>
        /// <returns>总金额</returns>
        public decimal GetUserTotalAmount(string userid, int usertype)
        {
            try
            {
                // Using tomorrow's midnight as the upper bound takes in all of today.
                DateTime tomorrow = DateTime.Today.AddDays(1);
                string strCreateTime = tomorrow.ToString("yyyy-MM-dd");

                // orderNo != '' drops rows with a blank order number, and a NULL order number also
                // fails that comparison. The usertype comes from the caller as @1.
                string strSql = @"SELECT SUM(amount) FROM [SendMoneyLog] WHERE userId=@0 AND orderNo !='' AND type =1 and usertype=@1 AND createTime <= '" + strCreateTime + "'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, userid, usertype);

            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance in the process. It serialises GetSendAmount
        /// within one process only.
        /// </summary>
        private static object lockPayRedObject = new object();

        /// <summary>
        /// 搬运帮小程序红包
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="orderno">订单号</param>
        public decimal GetSendAmount(string userid, string orderno)
        {
            // Held across the lookups, the transfer and the insert, so the check-then-pay sequence
            // runs for one caller at a time in this process.
            lock (lockPayRedObject)
            {
                // Neither result is checked for null. A missing order or shipper throws when the
                // phone numbers are compared below.
                Order order = new OrderService().GetOrderInfo(orderno);
                UserShipper ushipper = new UserShipperService().GetById(userid);

                // A shipper who has any log row, for any order, gets nothing more. The flag is
                // still cleared.
                var shipperSendMoneyModel = GetSendMoneyLogByUid(userid);
                if (shipperSendMoneyModel != null)
                {
                    SetCommentReceiveRedPacket(orderno);
                    return 0;
                }

                // The shipper's tel must match the order's shipperTel or businessTel, or nothing
                // is paid.
                if (ushipper.tel != order.shipperTel && ushipper.tel != order.businessTel)
                {
                    SetCommentReceiveRedPacket(orderno);
                    return 0;
                }

                // Starting amount used when the branches below leave it unchanged.
                decimal giveMoney = 0.30M;

                // A log row for this user and order leads to the else branch, which returns the
                // recorded amount instead of paying again.
                var model = GetSendMoneyLogByUidAndNo(userid, orderno);
                if (model == null)
                {
                    // The result is used without a null check, so an order with no account log
                    // throws here.
                    var PocketSetMoeny = new AccountLogService().GetAccountLogByOrderno(orderno);
                    // The pool is a fifth of the order's brokerage. For example, brokerage 20
                    // gives a pool of 4. A pool of 0 or less ends with nothing paid.
                    decimal totalBrokerage = PocketSetMoeny.brokerage / 5;
                    if (totalBrokerage <= 0m)
                    {
                        SetCommentReceiveRedPacket(orderno);
                        return 0;
                    }
                    // The per-packet ceiling is a fifth of the pool. For example, a pool of 4
                    // gives 0.8.
                    decimal minMoeny = totalBrokerage / 5;

                    var getmoney = new SendMoneyLogService().GetTotalAmountByOrderno(orderno); //已经发出去的钱
                    // What is left of the pool after earlier payouts. For example, a pool of 4
                    // with 3.5 paid leaves 0.5.
                    decimal residueMoeny = totalBrokerage - getmoney; //剩余的钱

                    // With nothing paid yet and less than 0.30 left, 0.30 is still given. For
                    // example, a pool of 0.2 pays 0.30.
                    if (residueMoeny < 0.30M && getmoney == 0m)
                    {
                        giveMoney = 0.30M;
                    }
                    else if (residueMoeny < 0.3m && getmoney > 0)
                    {
                        // Something already paid and less than 0.30 left: the pool counts as spent
                        // and 0 is returned.
                        giveMoney = 0m;
                        SetCommentReceiveRedPacket(orderno);
                        return giveMoney;
                    }
                    else if (residueMoeny < minMoeny)
                    {
                        // Less than the ceiling left: the whole remainder is given. For example,
                        // 0.5 left with a ceiling of 0.8 gives 0.5.
                        giveMoney = residueMoeny;
                    }
                    else
                    {
                        // Otherwise a random amount between 0.30 and the ceiling. A new Random is
                        // made on each call.
                        Random ro = new Random();
                        // Converts the decimal ceiling to double by formatting and parsing it in
                        // the current culture.
                        var maxm = double.Parse(minMoeny.ToString());
                        var minm = double.Parse("0.3");
                        // Rounded to two places. For example, ceiling 0.8 and NextDouble 0.5 give
                        // 0.5*0.5+0.3 = 0.55.
                        giveMoney = (decimal)Math.Round(ro.NextDouble() * (maxm - minm) + minm, 2);
                        // When the ceiling is below 0.30, for example 0.2 from a pool of 1, the
                        // formula lands between 0.2 and 0.3 and is raised to 0.30 here.
                        if (giveMoney < 0.3M)
                        {
                            giveMoney = 0.3M;
                        }
                    }

                    // The row is filled in before the transfer but written only after the transfer
                    // succeeds.
                    SendMoneyLog log = new SendMoneyLog();
                    log.amount = giveMoney;
                    log.brokerage = 0m;
                    log.createTime = DateTime.Now;
                    log.remark = "";
                    log.fromUser = ushipper.tel;
                    log.giveby = 2;
                    log.orderNo = orderno;
                    // Balance values are copied from the shipper record as read at the start of
                    // this call.
                    log.onAmount = ushipper.onBalance;
                    log.totalBalance = ushipper.totalBalance;
                    log.type = 3;
                    log.userId = ushipper.id;
                    log.nickName = ushipper.name;
                    if (string.IsNullOrEmpty(log.nickName))
                    {
                        // Masks the phone number to its first and last three characters, so
                        // 12345678901 becomes 123***901. A tel shorter than three characters makes
                        // Substring throw.
                        log.nickName = ushipper.tel.Substring(0, 3) + "***" + ushipper.tel.Substring(ushipper.tel.Length - 3);
                    }
                    log.headPic = ushipper.avatar;
                    log.userType = 1;
                    // The cap comes after log.amount was set, so an amount above 5 is recorded
                    // uncapped while 5 is transferred and returned.
                    if (giveMoney > 5)
                        giveMoney = 5;

                    // A shipper with no miniOpenid gets 0, with no log row written and the comment
                    // flag left unchanged.
                    if (string.IsNullOrEmpty(ushipper.miniOpenid))
                        return 0;

                    if (!string.IsNullOrEmpty(ushipper.miniOpenid)
                        && giveMoney <= 5)
                    {
                        // Checks again just before paying, so a row written since the first lookup
                        // stops a second transfer.
                        model = GetSendMoneyLogByUidAndNo(userid, orderno);
                        //避免重复发钱，检查是否发过
                        if (model == null)
                        {
                            //发钱操作

                            var ret = WxPayAPI.WxAppApiPay.Transfer("redpacket" + Utils.GetOrderNumber()
                                                    , giveMoney, ushipper.miniOpenid, ushipper.name, "搬运帮小程序红包"
                                                    , ConfigService.SPBILL_CREATE_IP
                                                    , ConfigService.ShipperMiniProgramWxPay_APPID
                                                    , ConfigService.ShipperMiniProgramWxPay_MchId
                                                    , ConfigService.ShipperMiniProgramWxPay_AppSecret, ConfigService.WxMiniCertPath);

                            // A result_code other than SUCCESS throws with the service's
                            // err_code_des text. The exception leaves this method with no log row
                            // written and the comment flag left unchanged.
                            if (ret["result_code"].ToString() != "SUCCESS")
                            {
                                throw new BybExecptionExt(ret["err_code_des"].ToString());
                            }
                            // The payment number from the transfer result is kept as the outside
                            // reference on the log row.
                            log.outTransNo = ret["payment_no"].ToString();

                            // Written only after a successful transfer. If this insert throws, the
                            // money has been sent but no row records it.
                            DbHelper.CurrentDb.Insert(log);
                        }
                    }
                }
                else
                {
                    // Returns the amount already recorded for this user and order, without paying
                    // again.
                    giveMoney = model.amount;
                }
                // Clears the comment red-packet flag once a payment was made or found.
                SetCommentReceiveRedPacket(orderno);
                return giveMoney;
            }
        }


        private void SetCommentReceiveRedPacket(string orderno)
        {
            // Sets the flag to 0 on every Comment row of the order. It uses a named @orderNo
            // parameter from an anonymous object, unlike the positional @n style used elsewhere.
            DbHelper.CurrentDb.Execute("update [Comment] set CanReceiveGoodsCommentRedPacket=0 where orderNo=@orderNo", new { orderNo = orderno });
        }

        private static string QuoteColumn(string name)
        {
            // Wraps the key in brackets and doubles any closing bracket, so the whole key is read
            // as one identifier. For example, "a]b" becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 获取队长发钱的总金额
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <returns>总金额</returns>
        public decimal GetWorkerTotalAmount(string userid)
        {
            try
            {
                // All-time sum for a worker over types 1, 4, 6, 7 and 8. Unlike
                // GetWorkerCanGetWithdrawAmount, it leaves out type 5 and has no Sunday cutoff.
                string strSql = @"SELECT SUM(amount) totalBalance FROM [SendMoneyLog] WHERE userId=@0 AND usertype=3   AND type IN(1, 4, 6, 7, 8) ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, userid);

            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// 获取商户余额明细列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="pageIndex">页签</param>
        /// <param name="pageSize">每页数量</param>
        /// <returns></returns>
        public Page<SendMoneyLog> GetBalanceDetailList(string userId, int pageIndex, int pageSize)
        {
            // Rows for the user with usertype 1, newest first.
            string sql = " where (userId=@0) and usertype=1 order by createTime desc";
            // Calls the inherited Page overload that takes a SQL fragment and arguments, not this
            // class's dictionary-based Page.
            Page<SendMoneyLog> list = this.Page(pageIndex, pageSize, sql, userId);
            return list;
        }
    }
}
