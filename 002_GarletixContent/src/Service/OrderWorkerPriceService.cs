/*
 * Manages OrderWorkerPrice records, each an amount a shipper adds to an order, and keeps the
 * order's totals and price breakdown in step. AddOrderWorkerPrice and AddMoveHomePrice follow the
 * same path. They check the shipper, the amount and the order's owner and cancel state, then add
 * the amount to the order totals and update the priceDetails JSON. Finally they save the order,
 * insert the price record and start an unawaited push through OrderService. The remaining readers
 * query by id, shipper or order number, and IsOrderShipper compares owner ids as Guids.
 */
using Garletix.Content.Model;
using Garletix.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garletix.Repository;
using Newtonsoft.Json;

namespace Garletix.Content.Service
{
    /// <summary>
    /// OrderWorkerPriceService apply 自动注释
    /// </summary>
    public class OrderWorkerPriceService : ServiceBase<OrderWorkerPrice>
    {

        public OrderWorkerPrice GetById(string id)
        {
            return this.FirstOrDefault("SELECT * FROM [OrderWorkerPrice] WHERE id=@0", id);
        }

        public OrderWorkerPrice GetByshipperId(string shipperId)
        {
            // Returns the shipper's newest record by pricetime, across all orders.
            return this.FirstOrDefault("SELECT TOP 1 * FROM [OrderWorkerPrice] WHERE shipperId=@0 order by pricetime DESC", shipperId);
        }

        public OrderWorkerPrice GetByOrderNo(string no)
        {
            // Only records with isCheck=1 count; the newest of them is returned.
            return this.FirstOrDefault("SELECT TOP 1 * FROM [OrderWorkerPrice] WHERE orderNO=@0 and isCheck=1 order by pricetime DESC", no);
        }
        public OrderWorkerPrice GetByOrderNoAndShipperId(string no, string shipperId)
        {
            return this.FirstOrDefault("SELECT TOP 1 * FROM [OrderWorkerPrice] WHERE orderNO=@0 and shipperId=@1 order by pricetime DESC", no, shipperId);
        }
        public int GetShipperAddCount(string no, string shipperId)
        {
            var strSql = " select count(1) from [OrderWorkerPrice] WHERE orderNO=@0 and shipperId=@1";
            return this.ExecuteScalar<int>(strSql, no, shipperId);
        }
        public decimal GetShipperAddAmount(string no, string shipperId)
        {
            var strSql = " select sum(workAmount) from [OrderWorkerPrice] WHERE orderNO=@0 and shipperId=@1";
            return this.ExecuteScalar<decimal>(strSql, no, shipperId);
        }

        /// <summary>
        /// TOP 1 limits this list to at most one row, the newest checked record.
        /// </summary>
        public List<OrderWorkerPrice> GetListByOrderNo(string no)
        {
            return this.Query("SELECT TOP 1 * FROM [OrderWorkerPrice] WHERE orderNO=@0 and isCheck=1 order by pricetime DESC", no).ToList();
        }

        public List<OrderWorkerPrice> GetOrderWorkerPriceList(string shipperId)
        {
            var list = Query<OrderWorkerPrice>("where shipperId=@0 ", shipperId);
            return list.ToList();
        }

        public List<OrderWorkerPrice> GetOrderWorkerPriceByNo(string orderNo)
        {
            var list = Query<OrderWorkerPrice>("where orderNo=@0 ", orderNo);
            return list.ToList();
        }

        /// <summary>
        /// Changes only the price record's amount and time; the order's totals and priceDetails are
        /// not recalculated. Every exception inside, including the not-found one, is replaced by
        /// the catch's ObreliaExecptionExt.
        /// </summary>
        public  void UpdateOrderWorkerPrice(Guid Id, decimal workAmount)
        {
            try
            {
                var model = this.FirstOrDefault(" where Id=@0", Id);
                if (model == null)
                {
                    throw new  ObreliaExecptionExt("该报价记录不存在");
                }
                model.WorkAmount = workAmount;
                model.PriceTime = DateTime.Now;
                this.Save(model);
            }
            catch (Exception ex)
            {
                throw new  ObreliaExecptionExt("删除失败");
            }
        }

        //添加工人报价
        public  void AddOrderWorkerPrice(string no, string shipperId, decimal workAmount)
        {
            // The GetById result is used without a null check, so shipperId must name an existing
            // shipper.
            var shipper = new UserShipperService().GetById(shipperId);
            if (shipper.isLock)
            {
                throw new ObreliaExecptionExt("您的帐号已经被禁用！");
            }
            // Zero is accepted; only negative amounts are rejected.
            if (workAmount < 0)
            {
                throw new ObreliaExecptionExt("加价金额不能为负数!");
            }
            var order = new OrderService().FirstOrDefault("where orderNo=@0", no);
            // A missing order and one owned by a different shipper raise the same error.
            if(order == null || !IsOrderShipper(order.shipperId, shipperId))
            {
                throw new ObreliaExecptionExt("订单不存在!");
            }
            // Only status 0 may receive an addition; any other status is rejected as already
            // taken.
            if (order.status != 0)
            {
                throw new ObreliaExecptionExt("订单已被抢!");
            }
            // cancelStatus 1 means canceled by the shipper; 2 and 3 mean canceled by the system,
            // per the messages below.
            if (order.cancelStatus == 1)
            {
                throw new ObreliaExecptionExt("该订单已经被货主取消");
            }
            if (order.cancelStatus == 2 || order.cancelStatus == 3)
            {
                throw new ObreliaExecptionExt("该订单已经被系统取消");
            }



            #region 订单金额计算
            // totalAmount, payAmount and the running workAmount all rise by the same value;
            // additions of 10 then 5 raise each by 15.
            order.totalAmount += workAmount;
            order.payAmount += workAmount;
            order.workAmount += workAmount;
            Dictionary<string, string> priceDetailList = new Dictionary<string, string>();
            // priceDetails is rebuilt from scratch from the order's packages, so entries written
            // earlier, such as AddMoveHomePrice's, are not carried over. Each label is valued at
            // count × price formatted with "#", e.g. 2 × 30 gives ￥60; Dictionary.Add throws if
            // two packages produce the same label.
            var packList = DbHelper.CurrentDb.Query<OrderWorkerPackage>("where orderNo=@0 ", no);
            string carsPackageId = "";
            if (packList != null)
            {
                foreach (var item in packList)
                {
                    // The id of a packageId 803 row is kept for the price reset below; that row
                    // still gets its own breakdown entry.
                    if (item.packageId == 803)
                    {
                        carsPackageId = item.id.ToString();
                    }
                    // packageId 802 rows also show CanServicesPeopleCount in the label, while the
                    // amount stays count × price.
                    if (item.packageId == 802)
                    {
                        
                        priceDetailList.Add(
                          item.name + "(" + item.price.ToString()+"元) ×" + item.count.ToString() + item.unitName+" ×"+order.CanServicesPeopleCount.ToString()+"人",
                          "￥" + (item.count * item.price).ToString("#")
                      );
                    }
                    else
                    {
                        // When IsUsedWorkerOrder is 1 the count is forced to 1 on the in-memory
                        // item only, so the entry shows 1 × price.
                        if (order.IsUsedWorkerOrder == 1)
                        {
                            item.count = 1;
                        }
                        priceDetailList.Add(
                          item.name + "(" + item.price.ToString() + "元) ×" + item.count.ToString() + item.unitName,
                          "￥" + (item.count * item.price).ToString("#")
                      );

                    }
                }
            }
            // The 803 package is reloaded and its price set to the whole accumulated workAmount
            // plus initOnePrice, not incremented; e.g. initOnePrice 100, earlier workAmount 20 and
            // a new 30 give 150.
            if (!string.IsNullOrEmpty(carsPackageId)){
                var cackage = DbHelper.CurrentDb.FirstOrDefault<OrderWorkerPackage>("where id=@0 ", carsPackageId);
                cackage.price = order.workAmount + order.initOnePrice;
                DbHelper.CurrentDb.Save(cackage);
            }
            // The entry shows the cumulative workAmount, so one line covers all shipper additions
            // so far.
            if (order.workAmount > 0)
            {
                //货主加价
                priceDetailList.Add(
                    "客户加价",
                    "￥" + order.workAmount.ToString("#")
                );
            }
            order.priceDetails = priceDetailList.ToJson();
            new OrderService().Save(order);
            #endregion

            OrderWorkerPrice model = new OrderWorkerPrice();
            model.Id = Guid.NewGuid();
            model.OrderNo = no;
            model.ShipperId = Guid.Parse(shipperId);
            model.WorkAmount = workAmount;
            model.PriceTime = DateTime.Now;
            this.Insert(model);
           // The push runs in a started task that is never awaited, so the method returns before
           // notification and push exceptions do not reach the caller.
           var  task = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                new OrderService().PushWorkerOrderMsgByDistance(order.shipperId, order.orderNo,0);


            });
        }
        //添加搬家费支付
        public void AddMoveHomePrice(string no, string shipperId, decimal workAmount)
        {

            var shipper = new UserShipperService().GetById(shipperId);
            if (shipper.isLock)
            {
                throw new ObreliaExecptionExt("您的帐号已经被禁用！");
            }
            if (workAmount < 0)
            {
                throw new ObreliaExecptionExt("加价金额不能为负数!");
            }
            // Unlike AddOrderWorkerPrice there is no status check, so orders already taken can
            // still receive this payment.
            var order = new OrderService().FirstOrDefault("where orderNo=@0", no);
            if (order == null || !IsOrderShipper(order.shipperId, shipperId))
            {
                throw new ObreliaExecptionExt("订单不存在!");
            }
            if (order.cancelStatus == 1)
            {
                throw new ObreliaExecptionExt("该订单已经被货主取消");
            }
            if (order.cancelStatus == 2 || order.cancelStatus == 3)
            {
                throw new ObreliaExecptionExt("该订单已经被系统取消");
            }

            #region 订单金额计算
            // The amount goes to addMoveHomePrice instead of workAmount; totalAmount and payAmount
            // rise as before.
            order.totalAmount += workAmount;
            order.payAmount += workAmount;
            order.addMoveHomePrice += workAmount;
            // The existing breakdown is patched, not rebuilt, so priceDetails must already hold a
            // JSON object.
            var priceDetailList = JsonConvert.DeserializeObject<Dictionary<string, string>>(order.priceDetails);
            // The entry is removed before Add because Dictionary.Add throws on an existing key;
            // additions of 20 then 30 leave one entry of ￥50.
            if (order.addMoveHomePrice > 0)
            {
                //加价费用
                if (priceDetailList.ContainsKey("客户加价(出价已含)"))
                {
                    priceDetailList.Remove("客户加价(出价已含)");
                }
               
                priceDetailList.Add(
                    "客户加价(出价已含)",
                    "￥" + order.addMoveHomePrice.ToString("#")
                );
            }
            order.priceDetails = priceDetailList.ToJson();
            new OrderService().Save(order);
            #endregion
            //添加搬家费记录

            OrderWorkerPrice model = new OrderWorkerPrice();
            model.Id = Guid.NewGuid();
            model.OrderNo = no;
            model.ShipperId = Guid.Parse(shipperId);
            model.WorkAmount = workAmount;
            model.PriceTime = DateTime.Now;
            this.Insert(model);
            var task = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // This path notifies through PushOrderMsgByDistance, not the worker variant, again
                // without awaiting.
                new OrderService().PushOrderMsgByDistance(order.shipperId, order.orderNo, 0);


            });
            
            
        }   

        /// <summary>
        /// Compares owners by parsed Guid value, so different formatting of the same Guid still
        /// matches; a null owner or a string that is not a Guid gives false.
        /// </summary>
        private static bool IsOrderShipper(object orderShipperId, string shipperId)
        {
            Guid orderShipper, shipper;
            return orderShipperId != null
                && Guid.TryParse(orderShipperId.ToString(), out orderShipper)
                && Guid.TryParse(shipperId, out shipper)
                && orderShipper == shipper;
        }

        //删除报价
        public  void RemoveOrderWorkerPrice(string shipperId, Guid Id)
        {
            try
            {
                // Both id and shipperId must match, so a shipper can remove only its own records;
                // the not-found error and any delete failure both surface as the catch's
                // exception.
                var model = this.FirstOrDefault("where id=@0 and shipperId=@1", Id, shipperId);
                if (model == null)
                {
                    throw new  ObreliaExecptionExt("该工人报价不存在");
                }
                Delete<OrderWorkerPrice>(Id);
            }
            catch (Exception ex)
            {
                throw new  ObreliaExecptionExt("删除失败");
            }
        }

    }

}
