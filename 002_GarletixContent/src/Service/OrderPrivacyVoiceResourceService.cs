/*
 * Gets and caches recording download addresses for order privacy calls.
 * GetOrderPrivacyVoiceResource reuses the newest stored row for a receipt message while it is
 * unexpired with result code "OK", or when it is marked downloaded. Otherwise it asks
 * AliyunDyplsapiAXB for a fresh URL, stores the reply with a 119-minute timeout and reads the
 * saved row back. GetVoicePathListByOrderNo walks an order's receipt messages in call order,
 * fetches each recording and fills in display fields before returning the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common.AliyunDyplsapi;
using Aliyun.Acs.Dyplsapi.Model.V20170525;
using Garletix.Common.AliyunDyplsapi.AXB;

namespace Garletix.Content.Service
{
    /// <summary> 
    /// 订单专属号电话录音资源 封装类。
    /// 手动编写业务逻辑代码。
    /// </summary>
    public class OrderPrivacyVoiceResourceService : ServiceBase<OrderPrivacyVoiceResource>
    {
        /// <summary>
        /// 根据主键Id获取记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrderPrivacyVoiceResource GetModelById(System.Guid id)
        {

            string sql = string.Format(@" WHERE id=@0");
            OrderPrivacyVoiceResource model = this.FirstOrDefault(sql, id);
            return model;
        }

        /// <summary>
        /// 根据回执消息主键Id获取记录
        /// </summary>
        /// <param name="privacyReceiveMessageId"></param>
        /// <returns></returns>
        public OrderPrivacyVoiceResource GetModelByPrivacyReceiveMessageId(System.Guid privacyReceiveMessageId)
        {

            // Newest first, so FirstOrDefault yields the most recently stored address for the
            // message.
            string sql = string.Format(@" WHERE privacyReceiveMessage_id=@0 ORDER BY createTime DESC");
            OrderPrivacyVoiceResource model = this.FirstOrDefault(sql, privacyReceiveMessageId);
            return model;
        }

        /// <summary>
        /// 根据回执信息Id获取下载地址（加缓存）
        /// </summary>
        /// <param name="privacyReceiveMessage_id"></param>
        /// <param name="callId"></param>
        /// <param name="callTime">yyyy-MM-dd HH:mm:ss</param>
        public OrderPrivacyVoiceResource GetOrderPrivacyVoiceResource(Guid privacyReceiveMessage_id, string callId,string callTime)
        {
            OrderPrivacyVoiceResource voiceResource = GetModelByPrivacyReceiveMessageId(privacyReceiveMessage_id);
            // && binds tighter than ||: reuse when (unexpired and OK) or already downloaded. A
            // null voiceResource makes both sides false and falls through to a fresh query.
            if (voiceResource?.timeout > DateTime.Now && voiceResource.resultCode.Equals("OK") || voiceResource?.isDownload == true)
            {
                return voiceResource;
            }
            else
            {
                AliyunDyplsapiAXB aliyunDyplsapiAXB = new AliyunDyplsapiAXB();
                QueryRecordFileDownloadUrlResponse queryRecordFileDownloadUrlResponse = aliyunDyplsapiAXB.queryRecordFileDownloadUrl(callId, callTime);
                // A null response stores nothing, and the method then returns null.
                if (queryRecordFileDownloadUrlResponse != null)
                {
                    OrderPrivacyVoiceResource orderPrivacyVoiceResource = new OrderPrivacyVoiceResource()
                    {
                        requestId = queryRecordFileDownloadUrlResponse.RequestId,
                        resultCode = queryRecordFileDownloadUrlResponse.Code,
                        downloadUrl = queryRecordFileDownloadUrlResponse.DownloadUrl,
                        createTime = DateTime.Now,
                        timeout = DateTime.Now.AddMinutes(119),
                        isDownload = false,
                        privacyReceiveMessage_id = privacyReceiveMessage_id
                    };
                    object result = this.Insert(orderPrivacyVoiceResource);
                    // Insert's returned key is parsed as a Guid and re-read. A stored row whose
                    // code is not "OK" will not be reused next time.
                    return GetModelById(Guid.Parse(result.ToString()));
                }
            }
            return null;
        }

        /// <summary>
        /// 根据orderNo查找录音下载地址(要缓存)
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<OrderPrivacyVoiceResource> GetVoicePathListByOrderNo(string orderNo)
        {
            List<OrderPrivacyVoiceResource> resourceList = new List<OrderPrivacyVoiceResource>();
            List<OrderPrivacyReceiveMessage> messageList = new OrderPrivacyReceiveMessageService().GetModelListByOrderNo(orderNo);
            foreach (var message in messageList)
            {
                if (message!=null)
                {
                    // callTime is formatted as "yyyy-MM-dd HH:mm:ss" for the download query.
                    OrderPrivacyVoiceResource orderPrivacyVoiceResource = GetOrderPrivacyVoiceResource(message.id, message.callId, message.callTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    if (orderPrivacyVoiceResource != null)
                    {
                        // A call type of "0" is shown as "用户->司机" and anything else as "司机->用户".
                        // These display fields are set on the returned object only and are not
                        // saved.
                        orderPrivacyVoiceResource.callType = message?.callType.Equals("0")==true ? "用户->司机" : "司机->用户";
                        orderPrivacyVoiceResource.callCallTime = message?.callTime.ToString("yyyy-MM-dd HH:mm:ss");
                        resourceList.Add(orderPrivacyVoiceResource);
                    }
                }
            }
            // Messages with no download address are left out, so the list can be shorter than the
            // message list or empty.
            return resourceList;
        }
    }
}
