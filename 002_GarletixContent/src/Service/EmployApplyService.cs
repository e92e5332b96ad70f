/*
 * Reads and updates EmployApply rows, each linking a shipper, a worker and an order number,
 * through ServiceBase helpers and DbHelper.CurrentDb. Most members are single SQL counts or
 * lookups keyed by order number, worker id or shipper id; PayPreOrder and updateChooseInfo change
 * a row's status inside a transaction and send messages through OrderService. Status values are
 * compared both through EmployApplyStatus and as raw numbers such as 0, 1, 4, 5, -2 and -3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Repository;
using WxPayAPI;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 报名表业务逻辑实现类
    /// 可以重写ServiceBase中的虚方法
    /// </summary>
    public class EmployApplyService : ServiceBase<EmployApply>
    {

        /// <summary>
        /// Empty filter and order become " 1=1 " and " id desc "; both strings are inserted
        /// verbatim into the SQL, so they must be valid fragments that may refer to the table alias
        /// a. totalCount is copied from the page's TotalItems.
        /// </summary>
        public Page<EmployApply> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;

            //sql内置查询
            Page<EmployApply> p1 = base.Page<EmployApply>(page, pageSize, string.Format("select  * from EmployApply a where {0} order by {1}", _strWhere, _orderby));
            totalCount = p1.TotalItems;
            return p1;
        }

        /// <summary>
        /// 雇主常用工人及雇佣次数
        /// </summary>
        /// <returns></returns>
        public List<businessIdCount> GetUsedWorkerCount(string uid)
        {
            // Returns at most 8 workers with their hire counts for this shipper; with no ORDER BY,
            // which 8 come back is not decided by count.
            string sql = "select top 8 workerId,count(1) cnt from [EmployApply] where workerId is not null and shipperid=@0 group by workerId  ";
            return base.Query<businessIdCount>(sql, uid).ToList();
        }

        /// <summary>
        /// 保证金完成订单处理
        /// </summary>
        /// <returns></returns>
        static object lockPayPreOrderObject = new object();
        /// <summary>
        /// The static lock serializes calls within this process, and orderNo is matched against the
        /// id column. An already-paid row returns true untouched, so a second call for the same row
        /// changes nothing. stage records progress: 0 before the transaction, 1 inside it, 2 after
        /// commit; a failure at 0, such as no matching row, returns false, at 1 aborts and returns
        /// false, and at 2 returns true because the payment is already stored.
        /// </summary>
        public bool PayPreOrder(string orderNo, int type, string transNo)
        {
            lock (lockPayPreOrderObject)
            {
                int stage = 0;
                try
                {
                    var applyModel = base.FirstOrDefault("where id=@0 ", orderNo);
                    if (applyModel.status == (int)EmployApplyStatus.已支付报名保证金)
                    {
                        return true;
                    }
                    applyModel.status = (int)EmployApplyStatus.已支付报名保证金; //已支付预约费，处于待雇员服务状态
                    applyModel.transNo = transNo;
                    applyModel.payTime = System.DateTime.Now;
                    applyModel.payType = type;
                    // Only the Save is inside the transaction; the field changes above are in
                    // memory until then.
                    DbHelper.CurrentDb.BeginTransaction();
                    stage = 1;
                    DbHelper.CurrentDb.Save(applyModel);
                    DbHelper.CurrentDb.CompleteTransaction();
                    stage = 2;
                    // Messages go out after commit, so a failure here is logged and still reported
                    // as success.
                    new OrderService().SendMsg(applyModel.shipperId, applyModel.orderNo, $"【支付成功】尊贵的雇主：感谢使用搬运帮，期待下次继续为您服务！搬运帮送您一张15元优惠券！", MsgGetType.发送给雇主, applyModel.status, (int)MsgCode.支付成功提醒, 0, "");
                    new OrderService().SendMsg(applyModel.workerId, applyModel.orderNo, $"【支付成功】客户已成功支付订单；继续新的征程吧！", MsgGetType.发送给工人, applyModel.status, (int)MsgCode.订单状态通知, 0, "");
                    return true;
                }
                catch (Exception e)
                {
                    Log.Info(this.GetType().ToString(), "订单处理结果: " + e.Message + e.StackTrace, "");
                    if (stage == 1)
                    {
                        DbHelper.CurrentDb.AbortTransaction();
                    }
                    return stage == 2;
                }
            }

        }

        public Page<EmployApply> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string whereString = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int paramsIndex = 0;
                foreach (var cond in conditions)
                {
                    switch (cond.Key.ToLower())
                    {
                        case "location":
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                whereString += string.Format(" AND {0} in(3,@{1})", cond.Key, (paramsIndex));
                                paramsIndex++;
                                parms.Add(cond.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                whereString += string.Format(" AND {0} like '%'+@{1}+'%' ", cond.Key, (paramsIndex));
                                paramsIndex++;
                                parms.Add(cond.Value);
                            }
                            break;
                    }

                }
            }
            whereString += orderby;
            return DbHelper.CurrentDb.Page<EmployApply>(pageIndex, pageSize, whereString, parms.ToArray());
        }

        /// <summary>
        /// 根据ID获取对象
        /// </summary>
        public EmployApply GetModel(Guid id)
        {
            // Returns null when no row has this id.
            var model = base.FirstOrDefault("where id=@0", id);
            return model;
        }
        /// <summary>
        /// 根据no和工人id获取对象
        /// </summary>
        public EmployApply GetModelByNoAndUser(string no, string workerid)
        {
            var model = base.FirstOrDefault("where orderNo=@0 and workerid=@1", no, workerid);
            return model;
        }

        /// <summary>
        /// 是否已经重复名称
        /// </summary>
        public bool IsRepeatTitle(string title)
        {
            // True when any row already uses this title, compared by the database's equality
            // rules.
            string strsql = "select count(*) from EmployApply where title=@0";
            var count = DbHelper.CurrentDb.ExecuteScalar<int>(strsql, title);
            return count > 0;
        }
        /// <summary>
        /// 取订单用户列表
        /// </summary>
        /// <returns></returns>
        public List<EmployApply> GetEmployApplyList(string no, int status)
        {
            // Status 1 is widened to every status at or above 1 plus -3, so rows with 1, 4, 5 or
            // -3 all come back; any other status matches exactly.
            string sql = " where orderno=@0 and (status=@1 ) order by createtime desc";
            if (status == 1)
            {
                sql = " where orderno=@0 and (status>=@1  or status=-3)  order by createtime desc";
            }
            var list = base.Query<EmployApply>(sql, no, status).ToList();
            return list;
        }

        public List<EmployApply> GetEmployApplyListByNo(string no)
        {
            // Newest first, capped at 100 rows.
            string sql = "select top 100 * from  EmployApply where  orderno=@0  order by createtime desc";
            var list = base.Query<EmployApply>(sql, no).ToList();
            return list;
        }



        /// <summary>
        /// 取订单号申请列表
        /// </summary>
        /// <returns></returns>
        public int GetApplyCount(string no)
        {
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE orderno = @0 ";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, no);
        }
        /// <summary>
        /// 取订单号待工人完成申请列表
        /// </summary>
        /// <returns></returns>
        public int GetApplyCount2(string no)
        {
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE orderno = @0 and status=0";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, no);
        }

        public int GetFinishCount(string no)
        {
            // Status 5 and above counts as finished here.
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE orderno = @0 and status>=5";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, no);
        }
        /// <summary>
        /// 用户是否重复佣工人报名
        /// </summary>
        /// <returns></returns>
        public int GetApplyCountByUser(string userid, string workerid)
        {
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE shipperid = @0 and workerid=@1 ";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, userid, workerid);
        }
        /// <summary>
        /// 根据工人id获取未完成订单数量
        /// </summary>
        /// <returns></returns>
        public int GetNoFinishCountByUser(string workerid)
        {
            // An application counts as unfinished while payTime is null, whatever its status.
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE workerid = @0 and paytime is null";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, workerid);
        }

        /// <summary>
        /// 根据工人id获取未完成订单数量
        /// </summary>
        /// <returns></returns>
        public int GetSomeStatusCountByWorker(string workerid)
        {
            // isPushPay below 2 excludes rows whose value is 2 or more; a NULL isPushPay also
            // fails the comparison and is not counted.
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE workerid = @0 and (status=1 or status=4) and isPushPay<2";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, workerid);
        }

        /// <summary>
        /// 根据发布者id获取未完成订单数量
        /// </summary>
        /// <returns></returns>
        public int GetSomeStatusCountByWorker3(string shipperid)
        {
            // @0 is used twice, for the shipper and inside the subquery, so one argument fills
            // both; applications on orders this shipper placed with channel '1' are left out.
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE shipperid = @0 and (status=1 or status=4 or status=-3) and orderno not in(select orderno from [order] where channel='1' and shipperid=@0)";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, shipperid);
        }
        /// <summary>
        /// 根据工人id获取未完成订单数量
        /// </summary>
        /// <returns></returns>
        public int GetSomeStatusCountByWorker2(string workerid)
        {
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE workerid = @0 and status=-2";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, workerid);
        }

        /// <summary>
        /// Throws when the id is unknown. Only 双方取消报名 messages the shipper and only 选择该报名工人
        /// messages the worker; other statuses are saved without a message. Messages are sent
        /// before the save, so a failed save still leaves the message sent.
        /// </summary>
        public void updateChooseInfo(Guid id, int status)
        {
            var applyModel = this.GetModel(id);
            if (applyModel == null)
            {
                throw new Exception("非法请求");
            }
            var userWorker = new UsertblService().GetById(applyModel.workerId.ToString());
            applyModel.status = status;
            if (status == (int)EmployApplyStatus.双方取消报名)
            {
                new OrderService().SendMsg(applyModel.shipperId, applyModel.orderNo, $"取消报名", MsgGetType.发送给雇主, applyModel.status, (int)MsgCode.订单状态通知, 0, "");
            }
            else if (status == (int)EmployApplyStatus.选择该报名工人)
            {
                new OrderService().SendMsg(applyModel.workerId, applyModel.orderNo, $"选择该报名工人", MsgGetType.发送给工人, applyModel.status, (int)MsgCode.订单状态通知, 0, "");
            }
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(applyModel);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                // The transaction is aborted and the error rethrown as a plain Exception carrying
                // only the original message text.
                DbHelper.CurrentDb.AbortTransaction();
                throw new Exception("失败:" + ex.Message);
            }
        }
        /// <summary>
        /// 被选择报名数量
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public int GetChooseCount(string no)
        {
            // Every status at or above 1 counts as chosen; 0 and negative statuses such as -3 do
            // not.
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE orderno = @0 and status>=1 ";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, no);
        }
        /// <summary>
        /// 无服务订单数量
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public int GetNoServiceCount(string no)
        {
            // Counts only status -3 rows, the value GetEmployApplyList also includes when asked
            // for status 1.
            string strSql = "SELECT COUNT(*) FROM dbo.[EmployApply] WHERE orderno = @0 and status=-3 ";
            return DbHelper.CurrentDb.ExecuteScalar<int>(strSql, no);
        }
    }
}
