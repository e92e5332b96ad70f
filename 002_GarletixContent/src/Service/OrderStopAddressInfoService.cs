/*
 * Stores waypoint records for an order and warns drivers who leave a stop away from the last
 * recorded point. On each insert, the newest earlier record for the same order is the reference
 * point. For a leave event, the distance from it to the new point is computed. At 500 or more, the
 * order's remark is set and a warning message is sent to the driver before the new record is
 * inserted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Garletix.Repository;
using Garletix.Common;
using static Garletix.Common.DTEnum;
namespace Garletix.Content.Service
{
    /// <summary>
    /// 订单途径位置服务
    /// </summary>
    public class OrderStopAddressInfoService : ServiceBase<Model.OrderStopAddressInfo>
    {
        #region 自定义方法
        /// <summary>
        /// 根据订单编号查找位置列表
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<Model.OrderStopAddressInfo> GetOrderLocationList(string orderNo)
        {
            // Records come back oldest first, in insertion order.
            return DbHelper.CurrentDb.Query<Model.OrderStopAddressInfo>("where  orderNo=@0  order by insertTime asc ", orderNo).ToList();
        }

        /// <summary>
        /// 添加途径位置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddOrderStopAddressInfoLocation(Model.OrderStopAddressInfo model)
        {
            int flag = 0;
            // Earlier records for the same order, newest first.
            var ordersLocationlist = DbHelper.CurrentDb.Query<Model.OrderStopAddressInfo>("where  orderNo=@0 order by insertTime desc", model.orderNo).ToList<Model.OrderStopAddressInfo>();
            if (ordersLocationlist.Any())
            {
                flag = 1;
            }
            decimal distance = 0.0M;
            var orderLocation = ordersLocationlist.FirstOrDefault();
            // The distance check runs only for a leave event that has an earlier record for the
            // same order.
            if (model.type == (int)pathwayType.离开 && orderLocation != null)
            {
                PointHelper pointHelper = new PointHelper();
                try {
                    // The distance comes from the map service first. Any exception there falls
                    // back to the local calculation on the same two points.
                    distance = decimal.Parse(pointHelper.GetDistanceByGaoDe(orderLocation.lng, orderLocation.lat, model.lng, model.lat, DTEnum.orderDistanceStrategy.Map));
                } catch{
                    distance =decimal.Parse(pointHelper.GetDistance(orderLocation.lng, orderLocation.lat, model.lng, model.lat).ToString()??"");
                }
                // 500 is compared in whatever unit the PointHelper methods return.
                if (distance >= 500)
                {
                    var order = new OrderService().GetOrderInfo(model.orderNo);
                    order.remark = "司机未在指定经停地范围内离开";
                    Save(order);
                    // The warning is a system message to the order's businessId on the driver
                    // side, so businessId must have a value here.
                    new OrderService().SendMsg(order.businessId.Value, model.orderNo, "【警告】您未在指定指定经停地范围内离开", DTEnum.MsgGetType.司机, order.status,order.OrderTypes, (int)DTEnum.MsgType.系统消息);
                }
            }
            if (flag == 0)
            {
                base.Insert(model);
                return true;
            }
            else
            {
                base.Insert(model);
                return true;
            }
        }
        #endregion
    }
}
