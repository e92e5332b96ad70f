/*
 * Stores call recordings and looks them up. GetVoicePathListByOrderNo ties recordings to an order
 * by taking the order's newest binding from OrderDyplsapiSettingService. It then fetches answered
 * calls between that binding's driver and shipper numbers and labels each with a direction and a
 * formatted call time.
 */
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 录音
    /// </summary>
    public class OrderDyplsapiVoiceResourceService : ServiceBase<OrderDyplsapiVoiceResource>
    {
        /// <summary>
        /// 通过Id查询录音文件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrderDyplsapiVoiceResource GetModelById(Guid id)
        {
            string where = " WHERE id=@0";
            return FirstOrDefault(where, id);
        }
        /// <summary>
        /// 通过产生录音的ID查询录音文件
        /// </summary>
        /// <param name="recorder_id"></param>
        /// <returns></returns>
        public OrderDyplsapiVoiceResource GetModelByPrivacyReceiveMessageId(string recorder_id)
        {
            // Several recordings can share a recorder_id; the newest by createTime is returned.
            string where = " WHERE recorder_id=@0 ORDER BY createTime DESC";
            return FirstOrDefault(where, recorder_id);
        }
        /// <summary>
        /// 新增通话录音
        /// </summary>
        /// <param name="orderVoiceSouceModel"></param>
        public void GetOrderPrivacyVoiceResource(OrderDyplsapiVoiceResource orderVoiceSouceModel)
        {
            // This overload stores a new recording row.
            Insert(orderVoiceSouceModel);
        }
        /// <summary>
        /// 获取两个号码之间已接通的通话录音
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="called"></param>
        /// <returns></returns>
        public List<OrderDyplsapiVoiceResource> GetOrderPrivacyVoiceResource(string caller, string called)
        {
            // Either number may be the caller or the called side, so calls in both directions are
            // found. Only answered calls are kept, newest first.
            var sql = $" SELECT * FROM OrderDyplsapiVoiceResource WHERE (caller=@0 or called=@0) AND (called=@1 or caller=@1) AND call_result='ANSWERED' order by createTime desc";
            var orderDyplsapiList = Query<OrderDyplsapiVoiceResource>(sql, caller, called).ToList();
            return orderDyplsapiList;
        }
        /// <summary>
        /// 通过订单编号获取录音地址集合
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<OrderDyplsapiVoiceResource> GetVoicePathListByOrderNo(string orderNo)
        {
            var result = new List<OrderDyplsapiVoiceResource>();
            // Uses only the order's newest binding and matches recordings by phone numbers.
            // Answered calls between the same two numbers under other orders are therefore
            // included too.
            var orderDyplsapiSettingList = new OrderDyplsapiSettingService().GetOrderDyplsapiListByOrderNo(orderNo);
            foreach (var orderDyplsapiSetting in orderDyplsapiSettingList)
            {
                if (orderDyplsapiSetting!=null)
                {
                    var orderPrivacyVoiceList = GetOrderPrivacyVoiceResource(orderDyplsapiSetting.driverTel, orderDyplsapiSetting.shipperTel);

                    foreach (var orderPrivacyVoice in orderPrivacyVoiceList)
                    {
                        if (orderPrivacyVoice != null)
                        {
                            // Direction comes from whether the binding's driver number contains
                            // the called number. A match is labelled user-to-driver; anything else
                            // is labelled driver-to-user.
                            orderPrivacyVoice.callType = orderDyplsapiSetting?.driverTel.Contains(orderPrivacyVoice.called) == true ? "用户->司机" : "司机->用户";
                            orderPrivacyVoice.callCallTime = orderPrivacyVoice != null ? orderPrivacyVoice.createTime.ToString("yyyy-MM-dd HH:mm:ss") : null;
                            result.Add(orderPrivacyVoice);
                        }
                    }
                }
                
            }
            return result;
        }
    }
}
