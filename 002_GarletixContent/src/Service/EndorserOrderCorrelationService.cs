/*
 * Reads and writes EndorserOrderCorrelation rows, which pair an endorserId with an orderNo,
 * through the inherited ServiceBase helpers, and joins them to the Order table and the
 * V_EndorserOrder view for listings. The two filtered list methods turn a dictionary of
 * column-name keys and string values into a WHERE clause. They number positional parameters @0,
 * @1… in step with a list of values that is passed to DbHelper.CurrentDb.Page. Dictionary keys
 * used as column names pass through QuoteIdentifier, while order-by text and the where or set
 * fragments are placed into the SQL text as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// EndorserOrderCorrelation
    /// </summary>
    public class EndorserOrderCorrelationService : ServiceBase<EndorserOrderCorrelation>
    {
        /// <summary>
        /// 添加一条记录
        /// </summary>
        public void Add(EndorserOrderCorrelation model)
        {
            // Delegates straight to the inherited Insert with no checks of its own.
            Insert(model);
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public void Modify(EndorserOrderCorrelation model)
        {
            Update(model);
        }

        /// <summary>
        /// 更新表的单个字段
        /// </summary>
        /// <param name="strWhere">条件,如 id=xxx </param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // Despite its name, strWhere is placed right after SET, so it must hold the
            // assignments and any WHERE itself, e.g. "status=1 where id='…'"; the statement adds
            // no WHERE of its own.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format(@"update [EndorserOrderCorrelation] set {0}", strWhere);
            int count = Execute(sql);
            // True when at least one row was affected; zero rows gives false.
            return count > 0;
        }

        /// <summary>
        /// 根据ID删除一条记录
        /// </summary>
        public bool Remove(string id)
        {
            // Any exception from Delete is caught and reported as false, so true only means the
            // call did not throw, not that a row with that id existed.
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
        /// 分页
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="conditions">条件 key 列名,与实体的属性名一致 value 条件值,都是string类型,需要转换,多条件用 , 分割</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public Page<EndorserOrderCorrelation> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // 1=1 lets every condition be appended the same way with a leading AND, and is the
            // whole filter when no condition applies; only this fragment, not a full SELECT, is
            // handed to Page.
            string sql = " WHERE 1=1 ";
            List<object> paras = new List<object>();
            if (conditions.Count > 0)
            {
                // i advances only when a value is added, so each @i matches its value's index in
                // paras; e.g. {a:"", b:"x"} yields " AND [b] like '%'+@0+'%' " with paras ["x"].
                int i = 0;
                foreach (var dic in conditions)
                {
                    // Keys are matched case-insensitively, but the key's original text is what
                    // gets quoted as the column name.
                    var t = dic.Key.ToLower();
                    switch (t)
                    {
                        case "location":
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                // The location column matches either the literal 3 or the supplied
                                // value.
                                sql += string.Format(" AND {0} in(3,@{1})", QuoteIdentifier(dic.Key), i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                // Any other key is a substring match: value "ab" matches column
                                // text containing ab anywhere.
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteIdentifier(dic.Key), i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended with no separator, so it must bring its own leading space and
            // ORDER BY keyword, or be empty.
            sql += orderby;
            return DbHelper.CurrentDb.Page<EndorserOrderCorrelation>(pageIndex, pageSize, sql, paras.ToArray());
        }

        /// <summary>
        /// 获取前几行数据
        /// </summary>
        /// <param name="count">几行</param>
        /// <param name="where">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>List</returns>
        public List<EndorserOrderCorrelation> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Defaults to descending id; count is formatted into TOP, and where and orderBy go
            // into the text as given.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format(@"select top {0} * from [EndorserOrderCorrelation] where {1} order by {2}", count, where, orderBy);
            return Query<EndorserOrderCorrelation>(sql).ToList();
        }

        public List<EndorserOrderCorrelation> GetOrderListByEndorserId(string endorserId)
        {

            // Only a WHERE fragment is passed; an endorserId with no rows gives an empty list.
            string where = " where endorserId =@0";
            var list = Query<EndorserOrderCorrelation>(where, endorserId);
            return list.ToList();
        }

        public int GetUserFinishedCountByEndorserId(string endorserId)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts orders whose orderNo appears in any of this endorser's correlation rows and
            // that also have status 8, cancelStatus 0 and isPay 1.
            strSql.Append(" SELECT COUNT(*) FROM [Order] WHERE orderNo IN(");
            strSql.Append("SELECT orderNo FROM [EndorserOrderCorrelation] WHERE endorserId=@0");
            strSql.Append(")");
            // No space precedes AND; the closing parenthesis already separates the tokens.
            strSql.Append("AND status=8 AND cancelStatus =0 AND isPay=1");
            int count = ExecuteScalar<int>(strSql.ToString(), endorserId);
            // Clamps a negative scalar to 0.
            return count < 0 ? 0 : count;
        }

        public Page<Order> GetUserFinishedOrderListByEndorserId(string endorserId, int page, int pagesize)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT * FROM [Order] WHERE orderNo IN(");
            strSql.Append("SELECT orderNo FROM [EndorserOrderCorrelation] WHERE endorserId=@0");
            strSql.Append(")");
            strSql.Append("AND status=8 AND cancelStatus =0 AND isPay=1");
            // Uses the same filter as GetUserFinishedCountByEndorserId, so the pages hold the
            // orders that method counts.
            return DbHelper.CurrentDb.Page<Order>(page, pagesize, strSql.ToString(), endorserId);
        }

        /// <summary>
        /// 代言人订单列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_EndorserOrder> GetUserFinishedOrderList(int page, int pagesize, Dictionary<string, string> conditions, string orderby)
        {
            StringBuilder strSql = new StringBuilder();
            // Unlike Page, this builds a full SELECT on the view before the conditions are
            // appended.
            strSql.Append(" SELECT * FROM [V_EndorserOrder] WHERE 1=1");
            List<object> paras = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var dic in conditions)
                {


                    switch (dic.Key.ToLower())
                    {
                        case "name":
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                // The name key always filters the view's name column.
                                strSql.AppendFormat(" AND (name like '%'+@{0}+'%') ", i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                        case "orderno":
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                strSql.AppendFormat(" AND {0} like '%'+@{1}+'%' ", QuoteIdentifier(dic.Key), i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                // The city key is matched against the areaName column.
                                strSql.AppendFormat(" AND areaName like '%'+@{0}+'%' ", i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                        case "star":
                            // star and end carry "column,value": "price,100" gives " AND
                            // [price]>=@0" with "100"; a value with no comma adds nothing, and
                            // text after a second comma is ignored.
                            var d0 = (dic.Value ?? string.Empty).Split(',');
                            if (d0.Length > 1)
                            {
                                strSql.AppendFormat(" AND {0}>=@{1}", QuoteIdentifier(d0[0]), i);
                                i++;
                                paras.Add(d0[1]);
                            }
                            break;
                        case "end":
                            var d = (dic.Value ?? string.Empty).Split(',');
                            if (d.Length > 1)
                            {
                                strSql.AppendFormat(" AND {0}<=@{1}", QuoteIdentifier(d[0]), i);
                                i++;
                                paras.Add(d[1]);
                            }
                            break;
                        case "status":
                            // status adds no parameter and leaves i unchanged. ForSure selects
                            // status 8 whatever the cancelStatus. Refunded selects cancelStatus 1
                            // for any status. DirectConnection selects statuses 1–7 with
                            // cancelStatus 0. Any other number must match status exactly with
                            // cancelStatus 0.
                            int statu = dic.Value.ToInt();
                            if (statu == (int)OrderStatus.ForSure)
                            {
                                strSql.Append("  AND status =8 ");
                            }
                            else if (statu == (int)OrderStatus.Refunded)
                            {
                                strSql.Append(" AND cancelStatus =1");
                            }
                            else if (statu == (int)OrderStatus.DirectConnection)
                            {
                                strSql.Append(" AND status in(1,2,3,4,5,6,7) AND cancelStatus =0");
                            }
                            else
                            {
                                // statu is an int, so only its digits enter the text.
                                strSql.Append(" AND status=" + statu + " AND cancelStatus =0");
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                // Unlisted keys are exact-equality matches here, whereas Page uses
                                // LIKE.
                                strSql.AppendFormat(" AND {0}=@{1} ", QuoteIdentifier(dic.Key), i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                    }

                }
            }
            // A space is inserted before orderby here, unlike in Page.
            strSql.Append(" " + orderby);
            return DbHelper.CurrentDb.Page<V_EndorserOrder>(page, pagesize, strSql.ToString(), paras.ToArray());
        }
        /// <summary>
        /// 取对象
        /// </summary>
        public EndorserOrderCorrelation GetModel(Guid id)
        {
            // Null when no row has this id.
            EndorserOrderCorrelation data = FirstOrDefault("where id=@0", id);
            return data;
        }

        /// <summary>
        /// 根据代言人ID和订单号查询记录
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="endorserId"></param>
        /// <returns></returns>
        public EndorserOrderCorrelation GetByEndorserIdAndOrderNo(string orderNo, string endorserId)
        {
            // Takes a complete SELECT rather than a WHERE fragment; note orderNo is the first
            // argument despite the method name.
            return FirstOrDefault("SELECT * FROM [EndorserOrderCorrelation] WHERE orderNo=@0 AND endorserId=@1", orderNo, endorserId);
        }
        public EndorserOrderCorrelation GetByEndorserByOrderNo(string orderNo)
        {
            // If several endorsers share an order number, only the first row returned is given.
            return FirstOrDefault("SELECT * FROM [EndorserOrderCorrelation] WHERE orderNo=@0", orderNo);
        }

        private static string QuoteIdentifier(string name)
        {
            // Wraps a name in square brackets and doubles any ], so "a]b" becomes "[a]]b]",
            // keeping a key from closing the identifier early.
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
