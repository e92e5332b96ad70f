/*
 * Manages price bids on orders held in OrderBargainPrice and the order changes a bid causes.
 * Lookups fetch by id, shipper, order number or order plus driver, mostly taking the latest row by
 * pricetime or createtime. AddOrderBargainPrice checks the shipper and order, raises the order's
 * amounts, rebuilds its priceDetails JSON from the order's worker packages, saves the order, then
 * inserts the bid and starts a background push. BackPrice records a driver's quote after
 * order-state checks without touching the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Web;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
using System.Threading.Tasks;
using System.Data.SqlTypes;


namespace Garletix.Content.Service
{
    public class OrderBargainPriceService : ServiceBase<OrderBargainPrice>
    {
       public OrderBargainPrice GetById(string id)
       {
           return FirstOrDefault("SELECT * FROM [OrderBargainPrice] WHERE id=@0", id);
       }
        public OrderBargainPrice GetByshipperId(string shipperId)
       {
           // Latest row for this shipper by pricetime.
           return FirstOrDefault("SELECT TOP 1 * FROM [OrderBargainPrice] WHERE shipperId=@0 order by pricetime DESC", shipperId);
       }

        public OrderBargainPrice GetByOrderNo(string no)
        {
            // Only rows with status 1 count; the latest by pricetime wins.
            return FirstOrDefault("SELECT TOP 1 * FROM [OrderBargainPrice] WHERE orderNO=@0 and status=1 order by pricetime DESC", no);
        }

        public OrderBargainPrice GetByOrderNoAndDriverId(string no, string shipperId)
        {
            // The shipperId argument is matched against the driverId column; newest createtime
            // first.
            return FirstOrDefault("SELECT TOP 1 * FROM [OrderBargainPrice] WHERE orderNO=@0 and driverId=@1 order by createtime desc", no, shipperId);
        }

        public int GetShipperAddCount(string no, string shipperId)
        {
            var sql = " select count(1) from [OrderBargainPrice] WHERE orderNO=@0 and shipperId=@1";
            // Number of bid rows this shipper has on the order.
            return ExecuteScalar<int>(sql, no,shipperId);
        }

        /// <summary>
        /// 获取出价列表
        /// </summary>
        /// <param name="no">订单号</param>
        /// <returns></returns>
        public List<OrderBargainPrice> GetListByOrderNo(string no)
        {
            // At most 50 bids, oldest pricetime first.
            return Query<OrderBargainPrice>("SELECT TOP 50 * FROM [OrderBargainPrice] WHERE orderNO=@0  order by pricetime asc", no).ToList();
        }

        public List<OrderBargainPrice> GetOrderBargainPriceList(string shipperId)
        {
            var model = Query<OrderBargainPrice>("where shipperId=@0 ", shipperId);

            return model.ToList();
        }

        public List<OrderBargainPrice> GetOrderBargainPriceByNo(string orderNo)
        {
            var model = Query<OrderBargainPrice>("where orderNo=@0 ", orderNo);

            return model.ToList();
        }

        public void UpdateOrderBargainPrice(Guid Id, decimal workAmount)
        {
            // Any exception inside, including the not-found one below and save failures, is
            // replaced by a BybExecptionExt carrying 删除失败, so callers see only that message.
            try
            {
                var model = FirstOrDefault(" where Id=@0", Id);
                if (model == null)
                {
                    throw new BybExecptionExt("该报价记录不存在");
                }
                model.WorkAmount = workAmount;
                model.PriceTime = DateTime.Now;
                // Save writes back the new WorkAmount and a refreshed PriceTime.
                this.Save(model);
            }
            catch (Exception)
            {

                throw new BybExecptionExt("删除失败");
            }
            
        }
        public void AddOrderBargainPrice(string no, string shipperId, decimal workAmount)
        {
            var usershippermodel = new UserShipperService().GetById(shipperId);

            // A locked shipper account is rejected before the order is even loaded.
            if(usershippermodel.isLock)
            {
                throw new BybExecptionExt("您的帐号已经被禁用！");
            }

            var ordermodel = new OrderService().FirstOrDefault("where orderNo=@0", no);

       

            if (ordermodel == null)
            {
                throw new BybExecptionExt("订单不存在!");
            }

            // Only orders still at status 0 accept a new bid.
            if (ordermodel.status != 0)
            {
                throw new BybExecptionExt("订单已被抢!");
            }

            if (ordermodel.cancelStatus == (int)CancelStatus.CancelByClient)
            {
                throw new BybExecptionExt("该订单已经被货主取消");
            }

            if (ordermodel.cancelStatus == (int)CancelStatus.CancelByTimeOut || ordermodel.cancelStatus == (int)CancelStatus.WorkerAutoCancel)
            {
                throw new BybExecptionExt("该订单已经被系统取消");
            }

            // The bid is added to three totals at once; totals 100/100/0 with a bid of 20 become
            // 120/120/20, and further bids keep accumulating.
            ordermodel.totalAmount = ordermodel.totalAmount + workAmount;
            ordermodel.payAmount = ordermodel.payAmount + workAmount;
            ordermodel.workAmount=ordermodel.workAmount+ workAmount;

            // Keys are descriptive lines and values are formatted amounts; Dictionary.Add throws
            // if two packages produce the same line text.
            var priceDetailsDic = new Dictionary<string, string>();

            var packagelist = DbHelper.CurrentDb.Query<OrderWorkerPackage>("where orderNo=@0 ", no);
            string lqfdPackageId = "";

            if (packagelist != null)
            {
                foreach (var orderWorkerPackage in packagelist)
                {
                    // Only the id of the last package with packageId 803 is kept.
                    if (orderWorkerPackage.packageId == 803)
                    {
                        lqfdPackageId = orderWorkerPackage.id.ToString();
                    }

                    // For this package type the label also shows the order's people count, but the
                    // amount stays count × price; 2 × 35 gives "￥70", and "#" formatting drops
                    // decimals.
                    if (orderWorkerPackage.packageId == (int)WorkerPackageType.Eleven)
                    {
                        priceDetailsDic.Add(orderWorkerPackage.name + "(" + orderWorkerPackage.price.ToString() + "元) ×" + orderWorkerPackage.count.ToString() + orderWorkerPackage.unitName
                        + " ×" + ordermodel.CanServicesPeopleCount.ToString() + "人",
                            "￥" + (orderWorkerPackage.count * orderWorkerPackage.price).ToString("#"));
                    }
                    else
                    {
                        priceDetailsDic.Add(orderWorkerPackage.name + "(" + orderWorkerPackage.price.ToString() + "元) ×" + orderWorkerPackage.count.ToString() + orderWorkerPackage.unitName,
                            "￥" + (orderWorkerPackage.count * orderWorkerPackage.price).ToString("#"));
                    }
                   
                }
            }
            
            if (!string.IsNullOrEmpty(lqfdPackageId))
            {
                // That package is reloaded and its price set to the updated order workAmount plus
                // initOnePrice, e.g. 20 + 50 = 70.
                var orderWorkerPackageparame = DbHelper.CurrentDb.FirstOrDefault<OrderWorkerPackage>("where id=@0 ", lqfdPackageId);
                orderWorkerPackageparame.price = ordermodel.workAmount + ordermodel.initOnePrice;
                DbHelper.CurrentDb.Save(orderWorkerPackageparame);
            }

            // The cumulative extra amount is listed as its own line only when positive.
            if (ordermodel.workAmount > 0)
            {
                priceDetailsDic.Add("客户加价", "￥" + ordermodel.workAmount.ToString("#"));
            }
            // The rebuilt breakdown replaces the order's previous priceDetails.
            ordermodel.priceDetails = priceDetailsDic.ToJson();

            // The order is saved before the bid row is inserted.
            new OrderService().Save(ordermodel);

            var model=new OrderBargainPrice();
            model.Id=Guid.NewGuid();
            model.OrderNo = no;
            // Guid.Parse throws FormatException if shipperId is not a GUID string.
            model.DriverId =Guid.Parse(shipperId);
            model.WorkAmount = workAmount;
            model.PriceTime = DateTime.Now;
            model.InitPrice = ordermodel.initOnePrice;

            Insert(model);
            //给师傅推送订单
            var fraction = Task.Factory.StartNew(() =>
            {
                // The push runs on a separate task that is not awaited; the method returns without
                // waiting, and errors inside do not reach the caller.
                new OrderService().PushWorkerOrderMsgByDistance(ordermodel.shipperId, ordermodel.orderNo,0);
            });
        }

        public void BackPrice(string no,string driverid,decimal workAmount,int servicetype,DateTime servicetime)
        {
            var orderModel = new OrderService().FirstOrDefault("where orderNo=@0", no);

            if (orderModel == null)
            {
                throw new BybExecptionExt("订单不存在!");
            }

          

            // Unlike AddOrderBargainPrice, any status up to ConfirmArrived is accepted.
            if (orderModel.status > (int)DriverJobOrderStatus.ConfirmArrived)
            {
                throw new BybExecptionExt("订单已被抢!");
            }

            if (orderModel.cancelStatus == (int)CancelStatus.CancelByClient)
            {
                throw new BybExecptionExt("该订单已经被货主取消");
            }

            if (orderModel.cancelStatus == (int)CancelStatus.CancelByTimeOut || orderModel.cancelStatus == (int)CancelStatus.WorkerAutoCancel)
            {
                throw new BybExecptionExt("该订单已经被系统取消");
            }

            var model = new OrderBargainPrice();
            model.Id = Guid.NewGuid();
            model.OrderNo = no;
            model.DriverId = Guid.Parse(driverid);
            model.WorkAmount = workAmount;
            // PriceTime takes the driver's proposed service time while CreateTime records when the
            // quote was made; order amounts are left unchanged.
            model.PriceTime = servicetime;
            model.CreateTime = DateTime.Now;
            model.ServiceType = servicetype;
            model.InitPrice = orderModel.initOnePrice;
            Insert(model);
        }

        public void RemoveOrderBargainPrice(string shipperId,Guid Id)
        {
            try
            {
                // The id must belong to this shipper, so one shipper cannot delete another's row.
                var model = FirstOrDefault("where id=@0 and shipperId=@1", Id,shipperId);
                if (model == null)
                {
                    throw new BybExecptionExt("该工人报价不存在");
                }
                // As in the update method, any failure here, including the not-found case,
                // surfaces as 删除失败.
                this.Delete<OrderBargainPrice>(Id);
            }
            catch (Exception)
            {

                throw new BybExecptionExt("删除失败");
            }
        }
		
    }
}
