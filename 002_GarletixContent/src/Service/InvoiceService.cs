/*
 * Reads and writes invoice rows through a base service typed on Invoice and the shared
 * DbHelper.CurrentDb connection. The list and total queries turn a condition dictionary into a
 * WHERE clause whose positional parameters @0, @1… are numbered in the order values are appended,
 * so the parameter array must stay in step with the text. The two application methods check the
 * chosen orders and sum their amounts into one Invoice. They then insert it and flag those orders
 * as invoiced inside one transaction on CurrentDb. Member and worker applications differ in source
 * table and in usertype (1 or 3), which the per-user list methods filter on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Content.Model;
using System.Data;
using Garletix.Content.Dto;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 发票表的操作
    /// </summary>
    public class InvoiceService : ServiceBase<Invoice>
    {

        /// <summary>
        /// 添加模型
        /// </summary>
        /// <param name="model">模型</param>
        public void Add(Invoice model)
        {
            this.Insert(model);
        }
        /// <summary>
        /// 修改模型
        /// </summary>
        /// <param name="model">模型</param>
        public void Modify(Invoice model)
        {
            this.Update(model);
        }
        /// <summary>
        /// 更新部分字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        public bool UpdateFiled(string strWhere)
        {
            // An empty argument becomes " 1=1 " so the formatted statement is still complete text.
            // The argument goes straight after "set", so it must carry the column assignments and
            // any where part itself. The method returns true when at least one row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [Invoice] set {0}", strWhere);
            int result = this.Execute(sql);
            return result > 0;
        }
        /// <summary>
        /// 删除
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Any exception from Delete is swallowed and reported as false. True means the
                // statement ran, not that a row with that id existed.
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 分页获取数据
        /// </summary>
        public Page<Invoice> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The filter starts with an always-true predicate so that every added condition can
            // begin with AND.
            string sqlWhere = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                // i is the next positional parameter number. It advances only when a value is
                // added to parms, which keeps @i aligned with parms[i]. Example: keywords="abc",
                // city="" and status="2" give "(title like '%'+@0+'%' OR …) AND status like
                // '%'+@1+'%'" with parms ["abc","2"]; the empty city adds nothing.
                int i = 0;
                foreach (var c in conditions)
                {
                    // Keys are matched case-insensitively because they are lower-cased before the
                    // switch.
                    switch (c.Key.ToLower())
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(c.Value))
                            {
                                // One parameter is referenced three times, so a single keyword is
                                // searched in title, userTel and operatorUser at once.
                                sqlWhere += string.Format(" AND (title like '%'+@{0}+'%' OR userTel like '%'+@{0}+'%' OR operatorUser like '%'+@{0}+'%')", i);
                                i++;
                                parms.Add(c.Value);
                            }
                            break;
                        // Unlike the other keys, "star" and "end" add a bound even when the value
                        // is empty. The raw string is passed for the database to compare with
                        // createTime.
                        case "star":
                            var startTime = c.Value;
                            sqlWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            parms.Add(startTime);
                            break;
                        case "end":
                            var endTime = c.Value;
                            sqlWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            parms.Add(endTime);
                            break;

                        case "city":
                            if (!string.IsNullOrEmpty(c.Value))
                            {
                                sqlWhere += string.Format(" AND title like '%'+@{0}+'%'", i);
                                i++;
                                // The character 市 is stripped before matching, so a value such as
                                // "X市" finds titles that contain "X".
                                parms.Add(c.Value.Replace("市", ""));
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(c.Value))
                            {
                                // Any other key is inserted verbatim as a column name with a
                                // contains match on its value.
                                sqlWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", c.Key, i);
                                i++;
                                parms.Add(c.Value);
                            }
                            break;
                    }
                }

            }
            // orderby is appended directly after the filters, so it must bring its own leading
            // space and ORDER BY keyword.
            sqlWhere += orderby;

            // The WHERE text and the parameter array built above go together to CurrentDb.Page for
            // the requested page.
            return DbHelper.CurrentDb.Page<Invoice>(pageIndex, pageSize, sqlWhere, parms.ToArray());
        }
        /// <summary>
        /// 获取一个实体模型
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        public Invoice GetModel(string id)
        {
            return FirstOrDefault("where id=@0", id);
        }
        /// <summary>
        /// 获取一个实体模型
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        public Invoice GetModelByUser(string id)
        {
            // A user can have several invoices; only the first row the query yields is returned.
            return FirstOrDefault("where userid=@0", id);
        }
        /// <summary>
        /// 获取一个实体模型
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        public Invoice GetModelByGroupTile(string id)
        {
            // The title must match exactly here, unlike the contains match used by the filters.
            return FirstOrDefault("where title=@0", id);
        }
        /// <summary>
        /// 统计发票总金额
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public decimal GetTotalAmount(Dictionary<string, string> conditions)
        {
            // The same condition rules as Page are applied, but no ordering is added because the
            // query yields a single summed amount.
            string sql = @"SELECT SUM(amount) FROM [Invoice] where 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var c in conditions)
                {
                    switch (c.Key.ToLower())
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(c.Value))
                            {
                                sql += string.Format(" AND (title like '%'+@{0}+'%' OR userTel like '%'+@{0}+'%' OR operatorUser like '%'+@{0}+'%')", i);
                                i++;
                                parms.Add(c.Value);
                            }
                            break;
                        case "star":
                            var startTime = c.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            parms.Add(startTime);
                            break;
                        case "end":
                            var endTime = c.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            parms.Add(endTime);
                            break;

                        case "city":
                            if (!string.IsNullOrEmpty(c.Value))
                            {
                                sql += string.Format(" AND title like '%'+@{0}+'%'", i);
                                i++;
                                parms.Add(c.Value.Replace("市", ""));
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(c.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", c.Key, i);
                                i++;
                                parms.Add(c.Value);
                            }
                            break;
                    }
                }

            }


            // The parameters are passed in the same order the placeholders were numbered above.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
        }

        /// <summary>
        /// 获取top排名的数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Invoice> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With no arguments this returns the highest ids first. count, where and orderBy are
            // formatted into the statement text.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sql = string.Format("select top {0} * from [Invoice] where {1} order by {2}", count, where, orderBy);
            return this.Query<Invoice>(sql).ToList();
        }

        /// <summary>
        /// 获取发票列表
        /// </summary>
        public Page<Invoice> GetInvoiceList(string userId, int page,int pageSize)
        {
            // Member invoices are stored with usertype 1 by AddInvoice. This shows one user's
            // member invoices, newest first.
            var result = Page(page, pageSize, $"where userId=@0 and usertype=1 ORDER BY createtime DESC", userId);
            return result;
        }
        /// <summary>
        /// 获取发票列表
        /// </summary>
        public Page<Invoice> GetWorkerInvoiceList(string userId, int page, int pageSize)
        {
            // Worker invoices are stored with usertype 3 by AddWorkerInvoice, so this list never
            // includes member invoices.
            var result = Page(page, pageSize, $"where userId=@0 and usertype=3 ORDER BY createtime DESC", userId);
            return result;
        }
        /// <summary>
        /// 获取发票列表
        /// </summary>
        public List<string> GetInvoiceGroupList(string driverId)
        {

            StringBuilder sqlStr = new StringBuilder();
            // Grouping by title returns each invoice title the user has used once. The argument is
            // compared with userid.
            sqlStr.Append(" select title from invoice where userid = @0   group by title");

            var invoiceList = DbHelper.CurrentDb.Query<string>(sqlStr.ToString(), driverId);
            return invoiceList.ToList();
        }
        /// <summary>
        /// 普通会员开票申请
        /// </summary>
        public void AddInvoice(string userId, InvoiceAddInput input)
        {
            // The orders are fetched by the numbers in input.orderNo. If none are found, the
            // request is rejected before anything is checked or written.
            var orderList = new OrderService().GetListByNo(input.orderNo);
            if (orderList.Count <= 0)//只少选一张订单
            {
                throw new ObreliaExecptionExt("至少选择一个有效订单");
            }
            // The email is required only for category "2".
            if (input.category.Equals("2") && string.IsNullOrEmpty(input.email.Trim()))
            {
                throw new ObreliaExecptionExt("电子邮箱不能为空");
            }
            decimal totalAmount = 0;
            foreach (var item in orderList)
            {
                // Every order must be not yet invoiced, not paid with payType 4, and in one of the
                // six listed statuses. The first order that fails throws, so nothing is written.
                if (item.isInvoice)
                {
                    throw new ObreliaExecptionExt("有单号已开过发票");
                }
                if (item.payType.Equals(4))
                {
                    throw new ObreliaExecptionExt("有企业订单支付，不能开发票！");
                }
                if (item.status != Convert.ToInt32(OrderStatus.NoReceived) &&
                    item.status != Convert.ToInt32(OrderStatus.Success) &&
                    item.status != Convert.ToInt32(OrderStatus.Timeout) &&
                     item.status != Convert.ToInt32(OrderStatus.NoReceivedConfirm) &&
                    item.status != Convert.ToInt32(OrderStatus.SuccessConfirm) &&
                    item.status != Convert.ToInt32(OrderStatus.TimeoutConfirm))
                {
                    throw new ObreliaExecptionExt("有非法订单号,没有支付完成的订单！");
                }
                // The invoice amount is the sum of payAmount; for example, orders of 12.50 and
                // 30.00 give 42.50.
                totalAmount += item.payAmount;
            }
            var invoice = new Invoice();
            invoice.amount = totalAmount;
            invoice.userId = userId.ToGuid();
            // The type starts at 1 and becomes 2 when no tax code is supplied. usertype 1 marks
            // this as a member invoice.
            invoice.type = 1;
            invoice.usertype = 1;
            if (string.IsNullOrEmpty(input.taxCode))
            {
                invoice.type = 2;
            }
            invoice.category = input.category.ToInt();
            invoice.taxCode = input.taxCode;
            if (string.IsNullOrWhiteSpace(input.content))
            {
                // Blank content is replaced by a default text, which is also written back into the
                // input object.
                input.content = "客运服务费";
            }
            invoice.content = input.content;
            invoice.remark = input.remorks;
            invoice.title = input.title;
            invoice.userName = input.userName;
            invoice.userTel = input.userTel;
            invoice.userAddress = input.userAddress;
            invoice.status = 1;
            invoice.createTime = DateTime.Now;
            // The order numbers are kept comma-joined on the invoice; for example, ["A1","B2"]
            // becomes "A1,B2".
            invoice.orderNo = string.Join(",", input.orderNo);
            invoice.email = input.email;
            invoice.companyAddress = input.companyAddress;
            invoice.companyBank = input.companyBank;
            invoice.companyTel = input.companyTel;
            invoice.companyUser = input.companyUser;

            var orderNoList = new List<string>();
            foreach (var item in input.orderNo)
            {
                // The list's current Count is the next index, so three order numbers give the
                // placeholders "@0,@1,@2", matching the array passed on execution.
                orderNoList.Add("@" + orderNoList.Count);
            }
            var sql = string.Format("update [order] set isInvoice=1 where orderNo in({0})", string.Join(",", orderNoList));
            try
            {
                // The insert, the isInvoice flagging and the SMS notice run inside one
                // transaction. Because the notice is sent before commit, an exception from it also
                // rolls back the database work.
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Insert(invoice);
                DbHelper.CurrentDb.Execute(sql, input.orderNo.Cast<object>().ToArray());
                var tels = new[] { input.userTel };
                var InvoiceNotice = new ZhuTongSms().SendInvoiceSms("", tels);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch
            {
                // Any failure aborts the transaction and is rethrown as a generic "开票失败"
                // exception; the original exception is discarded.
                DbHelper.CurrentDb.AbortTransaction();
                throw new ObreliaExecptionExt("开票失败");
            }

        }
        /// <summary>
        /// This is the worker counterpart of AddInvoice. It reads WorkerVIPAccountLog entries
        /// instead of orders, requires status 1 on each, always sets type 2 and usertype 3, flags
        /// entries by orderTradeNo and sends no SMS.
        /// </summary>
        public void AddWorkerInvoice(string userId, InvoiceAddInput input)
        {
            var orderList = new WorkerVIPAccountLogService().GetListByNo(input.orderNo);
            if (orderList.Count <= 0)//只少选一张订单
            {
                throw new ObreliaExecptionExt("至少选择一个有效订单");
            }
            if (input.category.Equals("2") && string.IsNullOrEmpty(input.email.Trim()))
            {
                throw new ObreliaExecptionExt("电子邮箱不能为空");
            }
            decimal totalAmount = 0;
            foreach (var item in orderList)
            {
                if (item.isInvoice)
                {
                    throw new ObreliaExecptionExt("有单号已开过发票");
                }
                // Only entries with status 1 are accepted; any other status rejects the whole
                // request.
                if (item.status != 1)
                {
                    throw new ObreliaExecptionExt("有非法订单号,有未完成购买订单！");
                }
                // The total sums the entries' amount field, not a payAmount.
                totalAmount += item.amount;
            }
            var invoice = new Invoice();
            invoice.amount = totalAmount;
            invoice.userId = userId.ToGuid();
            // The type is fixed at 2 here whether or not a tax code is given.
            invoice.type = 2;
            invoice.usertype = 3;
            invoice.category = input.category.ToInt();
            invoice.taxCode = input.taxCode;
            if (string.IsNullOrWhiteSpace(input.content))
            {
                input.content = "客运服务费";
            }
            invoice.content = input.content;
            invoice.remark = input.remorks;
            invoice.title = input.title;
            invoice.userName = input.userName;
            invoice.userTel = input.userTel;
            invoice.userAddress = input.userAddress;
            invoice.status = 1;
            invoice.createTime = DateTime.Now;
            invoice.orderNo = string.Join(",", input.orderNo);
            invoice.email = input.email;
            invoice.companyAddress = input.companyAddress;
            invoice.companyBank = input.companyBank;
            invoice.companyTel = input.companyTel;
            invoice.companyUser = input.companyUser;

            var orderNoList = new List<string>();
            foreach (var item in input.orderNo)
            {
                orderNoList.Add("@" + orderNoList.Count);
            }
            var sql = string.Format("update [WorkerVIPAccountLog] set isInvoice=1 where orderTradeNo in({0})", string.Join(",", orderNoList));
            try
            {
                // The insert and the flag update commit or roll back together.
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Insert(invoice);
                DbHelper.CurrentDb.Execute(sql, input.orderNo.Cast<object>().ToArray());
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new ObreliaExecptionExt("开票失败");
            }

        }
    }
}
