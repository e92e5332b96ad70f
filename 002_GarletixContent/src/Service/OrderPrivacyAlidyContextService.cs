/*
 * Stores and looks up AXB binding records for order numbers, by row id or by the subsId carried in
 * Aliyun receipts. GetModelBySubId is how OrderPrivacyReceiveMessageService links each incoming
 * receipt to the binding it belongs to before saving it.
 */
using System;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common.AliyunDyplsapi.AXB;

namespace Garletix.Content.Service
{
    /// <summary> 
    /// 订单虚拟专属号AXB绑定服务 封装类。
    /// 手动编写业务逻辑代码。
    /// </summary>
    public class OrderPrivacyAlidyContextService : ServiceBase<OrderPrivacyAlidyContext>
    {
        /// <summary>
        /// 根据主键Id获取记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrderPrivacyAlidyContext GetModelById(System.Guid id)
        {
            string sql = string.Format(@" WHERE id=@0");
            OrderPrivacyAlidyContext model = this.FirstOrDefault(sql, id);
            return model;
        }

        /// <summary>
        /// 根据阿里回执中的SubId获取回执信息
        /// </summary>
        /// <param name="subid"></param>
        /// <returns></returns>
        public OrderPrivacyAlidyContext GetModelBySubId(string subid)
        {
            // Matches the subsId column against the receipt's sub id.
            string sql = string.Format(@" WHERE subsId=@0");
            OrderPrivacyAlidyContext model = this.FirstOrDefault(sql, subid);
            return model;
        }

        /// <summary>
        /// 新增记录。
        /// </summary>
        /// <param name="model">数据实体对象。</param>
        public void Add(OrderPrivacyAlidyContext model)
        {
            this.Insert(model);
        }
    }
}
