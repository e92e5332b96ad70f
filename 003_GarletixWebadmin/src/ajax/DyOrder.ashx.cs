/*
 * Admin handler for orders whose TerminalType is 8 and for their payment records flagged 'dy'.
 * After the manager-session check, the action parameter picks one of three actions. "list" returns
 * a page of such orders formatted for display. "alist" returns every 'dy' transaction record of
 * one order. "refund" asks DyHelper to refund one transaction and marks it refunded only on
 * success. List sets CanRefund by checking the same record state that ReFund requires (status 1
 * and not yet refunded), so rows it flags are ones the refund call will accept. All three actions
 * write a TableResult JSON envelope through _context, which ProcessRequest sets first.
 */
using System;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Content.Filter;
using Garletix.Content;
using Garletix.Content.ResponseModel;
using Garletix.Common.Cyvaria;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// DyOrder 的摘要说明
    /// </summary>
    public class DyOrder : IHttpHandler
    {
        /// <summary>
        /// Set by ProcessRequest before any action runs. Because IsReusable is false, an instance
        /// handles one request only.
        /// </summary>
        HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            // Without a manager session, a script sends the parent frame to the login page and no
            // action runs.
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }
            context.Response.ContentType = "text/plain";
            _context = context;

            // Matched after lowercasing. Note the transaction list action is 'alist', and any
            // other value leaves the body empty.
            string action = DTRequest.GetString("action").ToLower();

            switch (action)
            {
                case "list":
                    this.List();
                    break;
                case "alist":
                    this.TransactionList();
                    break;
                case "refund":
                    this.ReFund();
                    break;
            }
        }


        public void List()
        {
            int total;

            // page is 1-based. For example, page 3 with limit 15 gives Start 30, returning rows 31
            // to 45 by newest createTime.
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            string searchKwd = DTRequest.GetQueryString("searchKwd");

            List<String> sqlWhereList = new List<string>();
            // TerminalType=8 is always in the clause, so only those orders are counted and listed.
            // A search term is matched against either the order number or the shipper's phone
            // through the single @search parameter.
            sqlWhereList.Add("TerminalType=8");
            if (!String.IsNullOrWhiteSpace(searchKwd)) { sqlWhereList.Add("(orderNo=@search or shipperTel=@search)"); }
            var sqlWhere = String.Join(" and ", sqlWhereList);



            // The count uses the same clause as the page query, so dataCount is the total across
            // all pages.
            total = DbHelper.CurrentDb.ExecuteScalar<int>($"select count(*) from [Order] where {sqlWhere}", new { search = searchKwd });
            var list = DbHelper.CurrentDb.Fetch<Content.Model.Order>($"select * from [Order] where {sqlWhere} order by createTime desc Offset @Start Rows Fetch First @Limit Rows Only",
                new
                {
                    Start = (page - 1) * limit,
                    Limit = limit,
                    search = searchKwd
                });

            // The whole dictionary is read once per request and searched in memory for each order.
            // A carType with no dictionary entry gives a null JobName.
            var jobTypeDicList = DbHelper.CurrentDb.Fetch<Content.Model.WorkerTypeDictionary>("select * from WorkerTypeDictionary");

            var resultlist = new List<Console_Order_List>();
            var transactionlog = new List<Content.Model.OrderTransactionLog>();
            // Skipping this query on an empty page keeps the IN list non-empty. transactionlog
            // then stays empty, and no row gets CanRefund.
            if (list.Count>0)
            {
                transactionlog = DbHelper.CurrentDb.Fetch<Content.Model.OrderTransactionLog>("select * from OrderTransactionLog where orderNo in (@ordernos) and flag='dy'",new
                {
                    ordernos=list.Select(t=>t.orderNo).ToList()
                });
            }

            list.ForEach(item =>
            {
                var model = new Console_Order_List
                {
                    shipperTel = item.shipperTel,
                    areaName = item.areaName,
                    bookTime = item.bookTime.ToString("yyyy-MM-dd HH:mm"),
                    createTime = item.createTime.ToString("yyyy-MM-dd HH:mm"),
                    businessName = item.businessName,
                    endAddress = item.endAddress,
                    FollowUser = item.FollowUser,
                    initOnePrice = item.initOnePrice,
                    orderNo = item.orderNo,
                    IsMatchOrder = item.IsMatchOrder == 0 ? "否" : "是",
                    startAddress = item.startAddress,
                    totalAmount = item.totalAmount,
                    JobName = jobTypeDicList.Where(j => j.code == item.carType).Select(j => j.name).FirstOrDefault()
                };

                // amountType depends on both order type and MoveHomeType. A LocalCommon order with
                // MoveHomeType 2 falls to the customer-bid text. A CityTwoCommon or Convey order
                // with MoveHomeType 2 matches no branch and keeps amountType unset, as do all
                // other order types.
                if (item.OrderTypes == (int)DTEnums.OrderTypeEnum.LocalCommon)
                {
                    if (item.MoveHomeType == 0)
                    {
                        model.amountType = "计时模式";
                    }
                    else if (item.MoveHomeType == 1)
                    {
                        model.amountType = "计量模式";
                    }
                    else
                    {
                        model.amountType = "客户出价";
                    }
                }
                else if (item.OrderTypes == (int)DTEnums.OrderTypeEnum.CityTwoCommon)
                {
                    if (item.MoveHomeType == 0)
                    {
                        model.amountType = "里程计费";
                    }
                    else if (item.MoveHomeType == 1)
                    {
                        model.amountType = "客户出价";
                    }
                }
                else if (item.OrderTypes == (int)DTEnums.OrderTypeEnum.Convey)
                {
                    if (item.MoveHomeType == 0)
                    {
                        model.amountType = "计时";
                    }
                    else if (item.MoveHomeType == 1)
                    {
                        model.amountType = "客户出价";
                    }
                }

                // A refund is offered only if the order is marked paid (isPay 1 or 2) and at least
                // one of its 'dy' records has status 1 and is not refunded, which is the record
                // state ReFund accepts.
                if ((item.isPay == 1 || item.isPay==2) && transactionlog.Any(t => t.orderNo == item.orderNo && t.status == 1 && !t.isRefund))
                {
                    model.CanRefund = true;
                }
                model.status = GetOrderStatusName(item.status, item.cancelStatus);
                resultlist.Add(model);
            });


            var tableResult = new TableResult
            {
                data = resultlist,
                code = 0,
                dataCount = total,
                msg = "ok"

            };
            _context.Response.Write(tableResult.ToJson());

        }

        /// <summary>
        /// Cancellation takes priority over progress. Status 11000 with cancelStatus 2 yields the
        /// driver-cancelled text, while the same status with cancelStatus 0 yields the
        /// payment-complete text.
        /// </summary>
        private string GetOrderStatusName(int type, int cancelStatus)
        {
            if (cancelStatus.Equals(1))
            {
                return "货主取消";
            }
            else if (cancelStatus.Equals(2))
            {
                return "司机取消";
            }
            else if (cancelStatus.Equals(3))
            {
                return "系统取消";
            }
            // Codes form three series, 1xxxx, 2xxxx and the worker-labelled 3xxxx, plus 0 and -1.
            // Several codes in different series share a label, such as 10100 and 20100. Any code
            // not listed returns '--'.
            switch (type)
            {
                case 0://0:待抢单
                    return "待抢单";
                case 10100:
                    return "已抢单";
                case 10200://10200:司机沟通完成
                    return "司机沟通完成";
                case 10300://10300：司机开始出发
                    return "司机开始出发";
                case 10400://司机到达现场
                    return "司机到达现场";
                case 10500:/*确认搬运需求*/
                    return "确认搬运需求";
                case 10501:/*司机核对服务项*/
                    return "司机核对服务项";
                case 10502:/*用户确认服务项*/
                    return "用户确认服务项";
                case 10503:/*用户拒绝服务项*/
                    return "用户拒绝服务项";
                case 10600://10600:开始装车并计时
                    return "开始装车并计时";
                case 10700://10700:装车完成
                    return "装车完成";
                case 10702://10702:送达经停地
                    return "司机到达经停地";
                case 10703://10703:司机核对大件
                    return "司机核对大件";
                case 10800://10800:开始卸车
                    return "开始卸车";
                case 10900://10900:卸车完成
                    return "卸车完成";
                case 10901://10901:待支付
                    return "待支付";
                case 11000://11000:支付完成
                    return "支付完成";
                case 11200://11200:完成订单
                    return "订单完成";
                case 20099://已支付预付款
                    return "已支付预付款";
                case -1://待支付定金
                    return "待支付定金";

                case 20100:
                    return "已抢单";
                case 20200://司机沟通完成
                    return "司机沟通完成";
                case 20300://司机开始出发
                    return "司机开始出发";
                case 20400://司机到达现场
                    return "司机到达现场";
                case 20500://开始服务
                    return "开始服务";
                case 20599://司机点击无附加费用
                    return "司机点击无附加费用等待客户确认";
                case 20600:
                    return "结束服务";
                case 20601://待支付
                    return "待支付";
                case 20700:
                    return "支付完成";
                case 20800://完成订单
                    return "订单完成";
                /*工人*/
                case 30100://已抢单
                    return "工人已抢单";
                case 30200://沟通完成
                    return "沟通完成";
                case 30400://赶往现场
                    return "工人赶往现场";
                case 30401://到达现场
                    return "工人到达现场";
                case 30402://核对货物
                    return "工人核对货物";
                case 30403://用户确认
                    return "用户确认";
                case 30404://用户拒绝
                    return "用户拒绝";
                case 30500://开始服务
                    return "工人开始服务";
                case 30600://结束服务 
                    return "工人结束服务";
                case 30601://待支付
                    return "待支付";
                case 30700://支付成功
                    return "支付完成";
                case 30800://订单完成 
                    return "订单完成";
                default:
                    return "--";
            }
        }

        public void TransactionList()
        {
            string orderno = DTRequest.GetQueryString("orderno");

            // All 'dy' records of the order come back newest first with no paging, so dataCount is
            // simply the number of records returned.
            var list = DbHelper.CurrentDb.Fetch<Content.Model.OrderTransactionLog>("select * from [OrderTransactionLog] where orderno=@orderno and flag='dy' order by insertTime desc",
                new
                {
                    orderno = orderno
                });

            // A null payAmount is sent as 0 and a null refundTime as an empty string. The id is
            // converted to a string for the client.
            var returnData = list.Select(t => new Console_TransLog { id = t.id.ToString(), insertTime = t.insertTime.ToString("yyyy-MM-dd HH:mm:ss"), isRefund = t.isRefund, orderNo = t.orderNo, payAmount = t.payAmount ?? 0, refundTime = t.refundTime != null ? t.refundTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : "", status = t.status, transactionNo = t.transactionNo })
                .ToList();

            var tableResult = new TableResult
            {
                data = returnData,
                code = 0,
                dataCount = returnData.Count,
                msg = "ok"

            };
            _context.Response.Write(tableResult.ToJson());

        }

        public void ReFund()
        {
            string transactionId = DTRequest.GetFormString("transactionId");

            var log = DbHelper.CurrentDb.FirstOrDefault<Content.Model.OrderTransactionLog>("select * from OrderTransactionLog where id=@transactionId",
                new
                {
                    transactionId = transactionId
                });

            // Only a record with status 1 that is not already refunded may be refunded. Any other
            // record gets code 1 and DyHelper is never called.
            if (log.isRefund || log.status != 1)
            {
                _context.Response.Write(new TableResult { data = null, code = 1, dataCount = 0, msg = "该记录不可退款" }.ToJson());
                return;
            }

            // payAmount is multiplied by 100 and converted to an integer for the refund call. For
            // example, 12.34 becomes 1234.
            int amount = Convert.ToInt32(log.payAmount.Value * 100);

            // The whole recorded amount is requested back in one call. The returned state alone
            // decides whether the record changes and which code is sent.
            var refundResult = new DyHelper().ReFund(log.transactionNo, log.outno, amount, "取消订单", log.orderNo, "http://moving-service.example");
            // On failure nothing is saved and the response carries a non-zero code.
            if (refundResult.state)
            {
                // Setting isRefund makes later ReFund calls on this record fail the check above,
                // and stops List from offering CanRefund for it.
                log.isRefund = true;
                log.refundTime = DateTime.Now;
                DbHelper.CurrentDb.Save(log);
            }

            var tableResult = new TableResult
            {

                data = null,
                code = refundResult.state ? 0 : 1,
                dataCount = 0,
                msg = refundResult.state ? "ok" : "退款失败"

            };
            _context.Response.Write(tableResult.ToJson());

        }
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Envelope for every action here. code 0 means success and 1 means the refund was rejected
        /// or failed. dataCount is the total rows for list, the record count for alist, and 0 for
        /// refund.
        /// </summary>
        private class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }
            public int dataCount { get; set; }
            public object data { get; set; }
        }
    }
}
