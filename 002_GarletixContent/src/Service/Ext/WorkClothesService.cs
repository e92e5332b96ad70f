/*
 * Serves work clothes to the app and to a management screen. It lists items for sale, turns a
 * purchase request into a WorkClothesOrder awaiting payment, and on payment marks the order as
 * awaiting shipment and writes a matching gongfuRecord row. The record list and detail methods
 * read gongfuRecord rather than WorkClothesOrder, so a purchase shows there only once PayOrder has
 * written its record, while rows with an empty OrderNo are shown as gifts. The management region
 * edits the WorkClothes catalog with soft deletion and pages through orders whose clothes photos
 * await checking, joining each order to its Picture path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Content.Model.Ext;
using Garletix.Content.ResponseModel;
using Garletix.Content.RequestModel;
using Garletix.Repository;
using Garletix.Common;

namespace Garletix.Content.Service.Ext
{
    public class WorkClothesService : ServiceBase<WorkClothes>
    {
        /// <summary>
        /// 获取工服列表
        /// </summary>
        /// <returns></returns>
        public List<WorkClothesModel> List()
        {
            // Returns only items that are neither deleted nor disabled, in ascending Sort order.
            var data = Database.Fetch<WorkClothes>("select * from WorkClothes where IsDelete=0 and IsEnable=1 order by Sort asc");

            // Both comma-separated columns are split with empty pieces dropped, so "S,M,,L" gives
            // three SKUs.
            var response = data.Select(t => new WorkClothesModel
            {
                id = t.Id,
                CoverImage = t.CoverImage,
                DiscountPrice = t.DiscountPrice,
                Name = t.Name,
                OneUserMaxBuyCount = t.OneUserMaxBuyCount,
                OriginalPrice = t.OriginalPrice,
                SkuList = t.SkuList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries),
                InfoImageList = t.InfoImageList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries),
            }).ToList();

            return response;
        }

        /// <summary>
        /// 创建订单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public WorkClothesCreateOrderModel CreateOrder(RequestModel.CreateWorkClothesOrderModel model, string userId)
        {
            //非法ID
            var work = Database.FirstOrDefault<WorkClothes>("select * from WorkClothes where Id=@Id and IsDelete=0 and IsEnable=1", new { Id = model.WorkClothesId });
            // Checks run in this order and stop at the first failure; unknown, deleted and
            // disabled items all take this branch.
            if (work == null)
            {
                return new WorkClothesCreateOrderModel()
                {
                    IsSuccess = false,
                    Msg = "购买的工服异常，请刷新后重试！",
                    OrderNo = String.Empty
                };
            }

            //购买数量
            if (model.BuyCount <= 0)
            {
                return new WorkClothesCreateOrderModel()
                {
                    IsSuccess = false,
                    Msg = "购买的数量异常，请刷新后重试！",
                    OrderNo = String.Empty
                };
            }

            //最大购买次数
            var history = ExecuteScalar<int>("select count(*) from WorkClothesOrder where UserId=@UserId and Status != @Status", new { UserId = userId, Status = WorkClothesOrderStatusEnum.待支付 });
            // history counts the user's orders rather than pieces, in any status except 待支付
            // (awaiting payment), so unpaid orders do not use up the limit. With
            // OneUserMaxBuyCount 3 and two such orders, BuyCount 1 passes (2+1=3) and BuyCount 2
            // fails (4>3).
            if (history + model.BuyCount > work.OneUserMaxBuyCount)
            {
                return new WorkClothesCreateOrderModel()
                {
                    IsSuccess = false,
                    Msg = "购买的数量超出最大购买次数限制！",
                    OrderNo = String.Empty
                };
            }

            //收货地址
            var receiveService = new ReceiveAddressService();
            // Matching on businessId as well as id means an address that belongs to another user
            // is not found.
            var receiveAddr = receiveService.FirstOrDefault("select * from ReceiveAddress where businessId=@BusinessId and id=@Id", new { BusinessId = userId, Id = model.AddressId });
            // The price is fixed at creation: Amount is DiscountPrice times BuyCount, e.g. 59.00 ×
            // 2 = 118.00. The order starts as 待支付 with an empty logistics number.
            var order = new WorkClothesOrder
            {
                OrderNo = Common.Utils.GetOrderNumber(),
                UserId = userId,
                BuyCount = model.BuyCount,
                Status = WorkClothesOrderStatusEnum.待支付,
                LogisticsOrderNo = string.Empty,
                Amount = work.DiscountPrice * model.BuyCount,
                Sku = model.Sku,
                WorkClothesId = model.WorkClothesId,
                Mobile = receiveAddr.ReceiveTel,
                Area = receiveAddr.Areaname,
                Receiver = receiveAddr.ReceiveName,
                Address = receiveAddr.DetailAddr,
                CreateDate = DateTime.Today,
                CreateTime = DateTime.Now
            };

            // Insert returns the new key; a value of 0 or less is treated as a failed insert and
            // leaves OrderNo empty.
            object obj = Database.Insert("WorkClothesOrder", "Id", order);
            if (Convert.ToInt32(obj) <= 0)
            {
                return new WorkClothesCreateOrderModel()
                {
                    IsSuccess = true,
                    Msg = "下单失败！",
                    OrderNo = string.Empty
                };
            }

            // This OrderNo is the key PayOrder later uses to find the order.
            return new WorkClothesCreateOrderModel()
            {
                IsSuccess = true,
                Msg = "下单成功！",
                OrderNo = order.OrderNo
            };
        }
        /// <summary>
        /// 工服订单列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<WorkClothesOrderModel> OrderList(string userId)
        {
            // Returns records of every user type for this business id, newest first.
            var gongfuRecord = Database.Fetch<GongfuRecord>("select * from gongfuRecord where businessId=@UserId order by createTime desc", new { UserId = userId });
            // Reson is 赠送 (gift) when the record has no OrderNo and 购买 (purchase) otherwise;
            // CreateDate is formatted as a Chinese year-month-day string.
            var data = gongfuRecord.Select(t => new WorkClothesOrderModel
            {
                Name = t.name,
                Count = t.count,
                Sku = t.sku,
                Reson = string.IsNullOrWhiteSpace(t.OrderNo) ? "赠送" : "购买",
                CreateDate = t.CreateTime.ToString("yyyy年MM月dd日")
            }).ToList();
            return data;
        }
        /// <summary>
        /// 司机工服记录
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<WorkClothesOrderModel> DriverOrderList(string userId)
        {
            // Uses the same mapping as OrderList, limited to usertype 2.
            var gongfuRecord = Database.Fetch<GongfuRecord>("select * from gongfuRecord where businessId=@UserId and usertype=2 order by createTime desc", new { UserId = userId });
            var data = gongfuRecord.Select(t => new WorkClothesOrderModel
            {
                Name = t.name,
                Count = t.count,
                Sku = t.sku,
                Reson = string.IsNullOrWhiteSpace(t.OrderNo) ? "赠送" : "购买",
                CreateDate = t.CreateTime.ToString("yyyy年MM月dd日")
            }).ToList();
            return data;
        }
        /// <summary>
        /// 工服订单信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public WorkClothesOrder GetClothesOrder(string orderNo)
        {
            // Returns null when no order has this number.
            var data = Database.FirstOrDefault<WorkClothesOrder>("select * from WorkClothesOrder where OrderNo=@OrderNo", new { OrderNo = orderNo });
            return data;
        }
        /// <summary>
        /// 工服领取记录信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public WorkClothesOrderModel OrderInfo(string orderNo, string userId)
        {
            // top 1 without ORDER BY returns any one of several matching rows; the result is null
            // when none match.
            var gongfuRecord = Database.Fetch<GongfuRecord>("select top 1 * from gongfuRecord where OrderNo=@OrderNo and businessId=@UserId", new { OrderNo = orderNo, UserId = userId });
            // Unlike the list methods, this also fills Address from DetailAddr, which PayOrder
            // builds as area plus address.
            var data = gongfuRecord.Select(t => new WorkClothesOrderModel
            {
                Name = t.name,
                Count = t.count,
                Sku = t.sku,
                Address = t.DetailAddr,
                Reson = string.IsNullOrWhiteSpace(t.OrderNo) ? "赠送" : "购买",
                CreateDate = t.CreateTime.ToString("yyyy年MM月dd日")
            }).FirstOrDefault();
            return data;
        }
        /// <summary>
        /// 驾驶员工服领取记录信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public WorkClothesOrderModel OrderInfoDriver(string orderNo, string userId)
        {
            // Same as OrderInfo, but only for records with usertype 2.
            var gongfuRecord = Database.Fetch<GongfuRecord>("select top 1 * from gongfuRecord where OrderNo=@OrderNo and businessId=@UserId and usertype=2", new { OrderNo = orderNo, UserId = userId });
            var data = gongfuRecord.Select(t => new WorkClothesOrderModel
            {
                Name = t.name,
                Count = t.count,
                Sku = t.sku,
                Address = t.DetailAddr,
                Reson = string.IsNullOrWhiteSpace(t.OrderNo) ? "赠送" : "购买",
                CreateDate = t.CreateTime.ToString("yyyy年MM月dd日")
            }).FirstOrDefault();
            return data;
        }
        /// <summary>
        /// 支付成功订单处理
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="usertype">用户类型：1：配送员；2：司机；3：商家；</param>
        /// <returns></returns>
        public bool PayOrder(string orderNo, int usertype = 3)
        {
            // An unknown order number returns false before anything is written.
            var order = Database.FirstOrDefault<WorkClothesOrder>("select * from WorkClothesOrder where OrderNo=@OrderNo", new { OrderNo = orderNo });
            if (order == null)
            {
                return false;
            }
            // Has no IsDelete or IsEnable filter, so an item that was deleted or disabled after
            // ordering still supplies its name.
            var currentWork = Database.FirstOrDefault<WorkClothes>("select * from WorkClothes where Id=@Id ", new { Id = order.WorkClothesId });
            // The current status is never checked, so a second call for the same order repeats the
            // update and inserts a second record.
            order.Status = WorkClothesOrderStatusEnum.待发货;

            // Wraps the status update and the record insert; any exception inside rolls back and
            // returns false.
            Database.BeginTransaction();
            try
            {
                var result = Database.Update<WorkClothesOrder>(" set Status=@Status where OrderNo=@OrderNo", new { order.Status, order.OrderNo });
                // A UserId that is not a GUID makes Guid.Parse throw, and a missing WorkClothes
                // row makes currentWork.Name throw; both end in the catch. The record keeps the
                // order's CreateTime rather than the payment time, with getType 1 and the caller's
                // usertype (3 by default).
                var goungfuRecord = new GongfuRecord()
                {
                    BusinessId = Guid.Parse(order.UserId),
                    DetailAddr = order.Area + " " + order.Address,
                    DressSize = string.Empty,
                    count = order.BuyCount,
                    CreateTime = order.CreateTime,
                    name = currentWork.Name,
                    OrderNo = order.OrderNo,
                    ReceiveName = order.Receiver,
                    ReceiveTel = order.Mobile,
                    sku = order.Sku,
                    UserType = usertype,
                    getType = 1,
                    Id = Guid.NewGuid(),
                    Remark = $"工服名称：{currentWork.Name}，工服规格：{order.Sku}"
                };
                var recordService = new GongfuRecordService();
                recordService.Insert(goungfuRecord);

                Database.CompleteTransaction();
                // The result reflects the number of WorkClothesOrder rows updated, not the record
                // insert.
                return result > 0;
            }
            catch (Exception ex)
            {
                Database.AbortTransaction();
                return false;
            }
        }
        #region 小程序管理
        /// <summary>
        /// 工服列表
        /// </summary>
        /// <returns></returns>
        public List<WorkClothes> ManageList()
        {
            // Unlike List, this includes disabled items, but still excludes soft-deleted ones.
            var data = Database.Fetch<WorkClothes>("select * from WorkClothes where IsDelete=0 order by Sort asc");
            return data;
        }
        /// <summary>
        /// 工服新增
        /// </summary>
        /// <returns></returns>
        public bool ManageAdd(WorkClothes model)
        {
            // A positive returned key means the insert succeeded.
            object obj = Database.Insert("WorkClothes", "Id", model);
            return Convert.ToInt32(obj) > 0;
        }
        /// <summary>
        /// 工服编辑
        /// </summary>
        /// <returns></returns>
        public bool ManageEdit(WorkClothes model)
        {
            // Only the fields copied below change; CoverImage, InfoImageList, IsDelete and every
            // other column keep their stored values.
            var data = Info(model.Id);
            data.Name = model.Name;
            data.SkuList = model.SkuList;
            data.OriginalPrice = model.OriginalPrice;
            data.DiscountPrice = model.DiscountPrice;
            data.OneUserMaxBuyCount = model.OneUserMaxBuyCount;
            data.Sort = model.Sort;
            data.IsEnable = model.IsEnable;
            object obj = Database.Update("WorkClothes", "Id", data);
            return Convert.ToInt32(obj) > 0;
        }
        /// <summary>
        /// 工服删除
        /// </summary>
        /// <returns></returns>
        public bool ManageDel(int id)
        {
            // This is a soft delete: the row stays with IsDelete=1, so Info and PayOrder can still
            // read it.
            var rowNum = Database.Update<WorkClothes>(" set IsDelete=1 where Id=@Id", new { Id = id });
            return Convert.ToInt32(rowNum) > 0;
        }
        /// <summary>
        /// 工服详情
        /// </summary>
        /// <returns></returns>
        public WorkClothes Info(int id)
        {
            // Has no IsDelete filter, so deleted items are returned as well.
            var data = Database.FirstOrDefault<WorkClothes>("select * from WorkClothes where Id=@Id", new { Id = id });
            return data;
        }

        /// <summary>
        /// 获取订单开包检查列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="orderNo"></param>
        /// <param name="dataCount"></param>
        /// <param name="clothesCheckStatus"></param>
        /// <param name="sort">1：状态升序排序；2：状态降序排序</param>
        /// <param name="date"></param>
        /// <returns></returns>
        public object OrderCheckList(int page, int limit, string orderNo, int clothesCheckStatus, int sort, string date, out int dataCount)
        {
            // Orders without a clothes photo are never listed; orderNo and clothesCheckStatus are
            // added as bound parameters.
            var where = $" clothesPic is not null";
            if (!string.IsNullOrWhiteSpace(orderNo))
            {
                where += $" and orderNo=@orderNo";
            }
            // A status of 0 or less applies no status filter.
            if (clothesCheckStatus > 0)
            {
                where += $" and clothesCheckStatus=@clothesCheckStatus";
            }
            // Covers the given date from midnight up to, but not including, the next midnight; a
            // string that DateTime.Parse cannot read throws.
            if(!string.IsNullOrWhiteSpace(date))
            {
                where = $"{where} and createTime >='{DateTime.Parse(date).Date.ToString("yyyy-MM-dd")}' and createTime < '{DateTime.Parse(date).Date.AddDays(1).ToString("yyyy-MM-dd")}'";
            }
            // sort 1 or 2 orders by check status first, and any other value orders by upload time
            // only; newest upload time breaks ties in every case.
            var order = " order by clothesUploadTime desc";
            if(sort==1)
            {
                order = " order by clothesCheckStatus asc,clothesUploadTime desc";
            }
            else if(sort ==2)
            {
                order = " order by clothesCheckStatus desc,clothesUploadTime desc";
            }
            // page is 1-based: page 3 with limit 20 skips 40 rows and fetches 20.
            var data = Database.Fetch<Order>($"select clothesPic,orderNo,clothesCheckStatus from [Order] where {where} {order} Offset @Start Rows Fetch First @Limit Rows Only", new { Start = (page - 1) * limit, Limit = limit, orderNo, clothesCheckStatus }).Select(t => new { orderNo = t.orderNo, clothesPic = t.ClothesPic ,status=t.clothesCheckStatus}).ToList();
            if (data.Count > 0)
            {
                // Loads the Picture rows for this page's clothesPic values in one query;
                // clothesPic holds a Picture id as text.
                var picList = Database.Fetch<Picture>("select id,path from Picture where id in (@Ids)", new { Ids = data.Where(t => !String.IsNullOrEmpty(t.clothesPic)).Select(t => t.clothesPic) });

                // The total uses the same filter without paging, so it counts all matching orders.
                dataCount = Database.ExecuteScalar<int>($"select count(*) from [Order] where {where}", new { Start = (page - 1) * limit, Limit = limit, orderNo, clothesCheckStatus });
                // Image is a fixed prefix plus the picture path, found by comparing the id's
                // string form to clothesPic; when no picture matches, only the prefix remains.
                return data.Select(t => new
                {
                    OrderNo = t.orderNo,
                    Status = t.status,
                    Image = "https://assets.example" + picList.Where(p => p.id.ToString() == t.clothesPic).Select(p => p.path).FirstOrDefault()
                }).ToList();
            }
            else
            {
                // An empty page gives a count of 0 and a null result even when earlier pages have
                // rows, for example with a page number past the end.
                dataCount = 0;
                return null;
            }
        }
        /// <summary>
        /// 变更订单工服检查状态
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="reviewStatus"></param>
        public void ChangeCheckStatus(string orderNo, int reviewStatus)
        {
            var order = Database.FirstOrDefault<Order>("select top 1 orderNo,clothesCheckStatus,clothesPic from [Order] where orderNo=@orderNo", new { orderNo });
            // The status is read before the update below overwrites it. A nonzero previous status
            // means the order was checked before, and only then are its OrderClothesCheckLog rows
            // given the new status and the current manager's user_name, or an empty string when
            // there is no current user.
            if (order.clothesCheckStatus != 0)
            {
                Database.Execute("update [OrderClothesCheckLog] set ReviewCheckStatus=@reviewStatus,ReviewUser=@ReviewUser where orderNo=@orderNo", new { orderNo, reviewStatus, ReviewUser = ManagerUtils.GetCurrentUser()?.user_name ?? string.Empty });
            }
            // Always runs, so the order's status changes whether or not a log row was updated.
            Database.Execute("update [Order] set clothesCheckStatus=@clothesCheckStatus where orderNo=@orderNo", new { orderNo, clothesCheckStatus = reviewStatus });
        }
        #endregion
    }
}
