/*
 * Reads and records receipt messages for order privacy calls. ReceiveMsg attaches
 * ReceiveMsg_notifly to the Aliyun receipt listener and then starts Handle. Each delivered message
 * is inserted as a row, linked to its binding through the sub id, after which the order's number
 * binding is released through OrderPrivacySettingService.UnBind. GetModelListByOrderNo supplies
 * these rows to OrderPrivacyVoiceResourceService in call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common.AliyunDyplsapi.AXB;

namespace Garletix.Content.Service
{
    /// <summary> 
    /// 订单专属号回执服务。
    /// 手动编写业务逻辑代码。
    /// </summary>
    public class OrderPrivacyReceiveMessageService : ServiceBase<OrderPrivacyReceiveMessage>
    {
        /// <summary>
        /// 根据主键Id获取记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrderPrivacyReceiveMessage GetModelById(System.Guid id)
        {

            string sql = string.Format(@" WHERE id=@0");
            OrderPrivacyReceiveMessage model = this.FirstOrDefault(sql, id);
            return model;
        }

        /// <summary>
        /// 根据orderNo获取回执记录
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<OrderPrivacyReceiveMessage> GetModelListByOrderNo(string orderNo)
        {
            // Ordered oldest first, so the recordings built from this list follow the order in
            // which calls happened.
            return this.Query(@"SELECT * FROM OrderPrivacyReceiveMessage WHERE orderNo=@0 ORDER BY createTime ASC", orderNo).ToList();
        }

        /// <summary>
        /// 监听回执消息
        /// </summary>
        public void ReceiveMsg()
        {
            AliyunDyplsapiReceiveMsg aliyunDyplsapiReceiveMsg = new AliyunDyplsapiReceiveMsg();
            // The handler is attached before Handle runs so that messages it delivers reach
            // ReceiveMsg_notifly.
            aliyunDyplsapiReceiveMsg.notifly += new AliyunDyplsapiReceiveMsg.notiflyData(ReceiveMsg_notifly);
            aliyunDyplsapiReceiveMsg.Handle();
        }

        /// <summary>
        /// 处理回执消息
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        bool ReceiveMsg_notifly(Object result)
        {
            // A result of another type makes model null; reading model.call_id then throws inside
            // the try, and the handler returns false.
            var model = result as AliyunDyplsapiReceiveMsgModel;
            object rslJson = null;

            try
            {
                // A bad call_time makes DateTime.Parse throw, so no row is saved and no unbind
                // happens. When no binding has this sub_id, privacyAlidyContext_id is stored as
                // null.
                rslJson = DbHelper.CurrentDb.Insert(new OrderPrivacyReceiveMessage()
                {
                    callId = model.call_id,
                    callTime = DateTime.Parse(model.call_time),
                    callType = model.call_type,
                    poolKey = model.pool_key,
                    privacyAlidyContext_id = new OrderPrivacyAlidyContextService().GetModelBySubId(model.sub_id)?.id,
                    orderNo = model.out_id,
                    createTime = DateTime.Now,
                    remorks = "回执消息"
                });

                //解绑订单专属号
                new OrderPrivacySettingService().UnBind(model.out_id);

            }
            catch (Exception)
            {
            }

            // True means the insert returned a key; if UnBind threw after that, the result is
            // still true.
            return rslJson == null ? false : true;
        }
    }
}
