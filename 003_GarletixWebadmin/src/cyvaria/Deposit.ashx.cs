/*
 * Serves JSON for the admin screens that handle a worker's deposit. ProcessRequest rejects callers
 * with no logged-in manager and stores the context in _context. It then dispatches on the action
 * parameter to Info, List, SetBalance or ChangeNeedPay, and each of these writes one TableResult
 * serialized with ToJson. SetBalance deducts from UserWorker.DepositBalance and inserts a
 * UserDepositTransaction with UserType 3 inside one database transaction. List later reads those
 * rows back as the worker's history.
 */
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Model.Common;
using Garletix.Content.Model.UserDepositModel;
using Garletix.Content.Service;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;

namespace Garletix.Web.admin.cyvaria
{
    /// <summary>
    /// Deposit 的摘要说明
    /// </summary>
    public class Deposit : IHttpHandler
    {
        /// <summary>
        /// ProcessRequest sets this before dispatching, and every action method writes its response
        /// through it, so the actions cannot run before ProcessRequest.
        /// </summary>
        HttpContext _context;

        /// <summary>
        /// JSON envelope for every response. Code 0 means success and 500 marks a failure in
        /// SetBalance; dataCount carries the row count only in List.
        /// </summary>
        class TableResult
        {
            public int code { get; set; }

            public string msg { get; set; }

            public int dataCount { get; set; }

            public object data { get; set; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // With no logged-in manager, the handler writes a script that sends the parent frame
            // to the login page and ends the response before any action runs.
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }

            context.Response.ContentType = "text/plain";
            _context = context;
            // ToLower makes the action match case-insensitive. An action that matches no case
            // falls through the switch and the response stays empty.
            var action = DTRequest.GetString("action").ToLower();

            switch (action)
            {
                case "info":
                    Info();
                    break;
                case "list":
                    List();
                    break;
                case "setbalance":
                    SetBalance();
                    break;
                case "changeneedpay":
                    ChangeNeedPay();
                    break;
            }

        }

        public void Info()
        {
            // Info returns the worker record for the query id as data, with dataCount left at 0.
            var id = DTRequest.GetQueryString("id");
            var model = new UserWorkerService().GetById(id);
            var r = new TableResult { data = model, code = 0, dataCount = 0, msg = "ok" };
            _context.Response.Write(r.ToJson());
        }

        public void List()
        {
            // Loads this worker's deposit transactions (UserType 3, the same type SetBalance
            // inserts), newest first, through a parameterized query.
            var id = DTRequest.GetQueryString("id");
            var data = DbHelper.CurrentDb.Query<UserDepositTransaction>(
                 @"select * from UserDepositTransaction where UserId=@UserId and UserType=3 order by CreateTime desc",
               new { UserId = id }).ToList();

            // Each row becomes a flat object whose CreateTime is formatted as yyyy-MM-dd HH:mm:ss.
            // No paging is applied, so dataCount equals the full number of rows.
            var r = new TableResult
            {
                data = data.Select(t => new
                {
                    t.TransactionNo,
                    t.TransactionType,
                    t.Amount,
                    t.BeforeBalance,
                    t.AfterBalance,
                    t.PayMethod,
                    t.PayStatus,
                    t.PayNo,
                    t.Operator,
                    t.Remark,
                    CreateTime = t.CreateTime.ToString("yyyy-MM-dd HH:mm:ss")
                }).ToList(),
                code = 0,
                dataCount = data.Count,
                msg = "ok"
            };
            _context.Response.Write(r.ToJson());
        }

        public void ChangeNeedPay()
        {

            var id = DTRequest.GetFormString("id");
            // Only a posted needPay of 1 takes the "must pay" branch. Any other value leads to
            // NotNeedPay.
            var needpay = DTRequest.GetFormIntValue("needPay") == 1;
            var reson = DTRequest.GetFormString("reson");

            var model = new UserWorkerService().GetById(id);

            if (needpay)
            {
                // Status 4 is stored together with the reason. The else branch changes only the
                // status, so DepositStatusMsg keeps whatever GetById loaded.
                model.DepositStatus = 4;
                model.DepositStatusMsg = reson;
            }
            else
            {
                model.DepositStatus = (int)Garletix.Content.DTEnums.EnumDepositStatus.NotNeedPay;
            }

            // The whole loaded model is written back: every column gets the values read by GetById
            // plus the status change above.
            DbHelper.CurrentDb.Update(model);

            var r = new TableResult { data = null, code = 0, msg = "设置成功" };
            _context.Response.Write(r.ToJson());
        }

        public void SetBalance()
        {
            var id = DTRequest.GetFormString("id");
            // consumeBalance falls back to 0 when the form field is absent.
            var consumeBalance = DTRequest.GetFormDecimal("consumeBalance", 0);
            var reson = DTRequest.GetFormString("reson");



            // The balance check, the deduction, the status change and the ledger insert share one
            // transaction, so they commit or roll back together.
            DbHelper.CurrentDb.BeginTransaction();
            try
            {
                var model = new UserWorkerService().GetById(id);
                // This early check uses the balance just read. For example, a balance of 100 and a
                // request of 150 return code 500 without touching the row. A null DepositBalance
                // makes this comparison false, which leaves the rejection to the conditional
                // update below.
                if (model.DepositBalance < consumeBalance)
                {
                    var rr = new TableResult { data = null, code = 500, msg = "保证金余额不足" };
                    _context.Response.Write(rr.ToJson());
                    DbHelper.CurrentDb.AbortTransaction();
                    return;
                }

                // The WHERE clause repeats the balance test in SQL, so the deduction applies only
                // while the stored balance still covers it at the moment of the update. Zero
                // affected rows means that test failed and everything is rolled back.
                var affected = DbHelper.CurrentDb.Execute("update UserWorker set DepositBalance-=@ConsumeBalance where Id=@Id and DepositBalance>=@ConsumeBalance",
                    new { ConsumeBalance = consumeBalance, Id = id });
                if (affected == 0)
                {
                    DbHelper.CurrentDb.AbortTransaction();
                    var rr = new TableResult { data = null, code = 500, msg = "保证金余额不足" };
                    _context.Response.Write(rr.ToJson());
                    return;
                }

                // Runs only after a successful deduction. It sets DepositStatus to 2 and stores
                // the reason as the status message.
                DbHelper.CurrentDb.Execute("update UserWorker set DepositStatus=2,DepositStatusMsg=@DepositStatusMsg where Id=@Id ",
                    new { Id = id, DepositStatusMsg = reson });

                // The ledger row is built from the balance read before the update. With a balance
                // of 100 and a deduction of 30, BeforeBalance is 100 and AfterBalance is 70.
                // UserType 3 places the row in the history that List reads.
                var transaction = new UserDepositTransaction
                {
                    AfterBalance = model.DepositBalance.Value - consumeBalance,
                    BeforeBalance = model.DepositBalance.Value,
                    Amount = consumeBalance,
                    CreateTime = DateTime.Now,
                    Operator = string.Empty,
                    PayMethod = (int)Garletix.Content.DTEnums.EnumDepositType.UserDeposit,
                    PayNo = string.Empty,
                    PayStatus = 1,
                    Remark = reson,
                    TransactionType = 2,
                    TransactionNo = new UserWorkerService().GetDepositNo(),
                    UserId = model.id.ToString(),
                    UserType = 3
                };
                DbHelper.CurrentDb.Insert(transaction);

                DbHelper.CurrentDb.CompleteTransaction();

            }
            catch (Exception)
            {
                // Any exception raised in the try block, whether from GetById, the updates, the
                // number generation or the insert, rolls back every step and returns a failure
                // with code 500.
                DbHelper.CurrentDb.AbortTransaction();
                var rr = new TableResult { data = null, code = 500, msg = "扣款失败" };
                _context.Response.Write(rr.ToJson());
                return;
            }


            // The success response is reached only after CompleteTransaction has returned without
            // throwing.
            var r = new TableResult { data = null, code = 0, msg = "扣款成功" };
            _context.Response.Write(r.ToJson());
        }







        /// <summary>
        /// Returning false gives each request a new handler instance, so requests never share
        /// _context.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }


    }
}
