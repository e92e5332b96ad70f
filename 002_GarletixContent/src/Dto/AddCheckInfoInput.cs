using System;
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Carries only the Id of the check record.
    /// </summary>
    public class AddCheckInfoInput
    {
        public string Id { get; set; }
    }

    /// <summary>
    /// Float holds prices only approximately, unlike the decimal used for amounts elsewhere. For
    /// example, 0.1f is not exactly 0.1.
    /// </summary>
    public class UpCheckInfoInput
    {
        public string Id { get; set; }

        public float Price { get; set; }
        public string UnitName { get; set; }

        /// <summary>
        /// Whether this entry is the main one. An omitted value binds as false.
        /// </summary>
        public bool IsMain { get; set; }
    }

    /// <summary>
    /// Vehicle licence images and plate data for a driver check. No field is validated here.
    /// </summary>
    public class DriverAddCheckInfoInput
    {
        //行驶证图片(正面)
        public string ImgCard2 { get; set; }

        //行驶证图片(反面)
        public string ImgCard3 { get; set; }

        //行驶证图片(副页)
        public string ImgCard4 { get; set; }

        //车牌颜色 1-蓝色 2-黄色 3-白色 4-黑色 5-其它
        public int CarCode { get; set; }
        //车牌号
        public string CarNo { get; set; }
        //可载物品量（根据服务类型添加区分，例平板车传厢长，其他传载重）
        public string Capatity { get; set; }
    }

    /// <summary>
    /// Up to four qualification images for one job type, given by the Guid in workerType.
    /// </summary>
    public class WorkerAddCheckInfoInput
    {
        //工种资质图片
        public string ImgCard1 { get; set; }

        //工种资质图片
        public string ImgCard2 { get; set; }

        //工种资质图片
        public string ImgCard3 { get; set; }

        //工种资质图片
        public string ImgCard4 { get; set; }

        //工种类型
        public Guid workerType { get; set; }
    }

    /// <summary>
    /// Despite its name, workerType holds a list of per-job-type picture entries.
    /// </summary>
    public class WorkerAddNoJobPicInfoInput
    {
        public System.Collections.Generic.List<WorkerNoJobPicInfo> workerType { get; set; }
    }
    /// <summary>
    /// One job type, with its check status and picture.
    /// </summary>
    public class WorkerNoJobPicInfo
    {
        //工种类型
        public Guid workerTypeId { get; set; }
        public int jobCheckStatus { get; set; }
        public string jobPic { get; set; }
    }

    /// <summary>
    /// Progress of a driver toward a bonus target for the month.
    /// </summary>
    public class DriverBonusInfoOutput
    {
        /// <summary>
        /// 奖金明细链接
        /// </summary>
        public string describeLink { get; set; }

        /// <summary>
        /// 0:返回确认信息,1:直接确认
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 确认已完成收款的订单数
        /// </summary>
        public int finishedOrderCount { get; set; }
        /// <summary>
        /// 确认已完成收款的金额
        /// </summary>
        public decimal currentTotalAmount { get; set; }
        /// <summary>
        /// 还差金额
        /// </summary>
        public decimal leftAmount { get; set; }
        /// <summary>
        /// 再完成几单
        /// </summary>
        public int leftOrderCount { get; set; }

        /// <summary>
        /// 本月已完成订单金额
        /// </summary>
        public int TotalAmountByMonth { get; set; }

        /// <summary>
        /// 0-未达标，1-已达标，2-超标
        /// </summary>
        public string flag { get; set; }
    }
    public class EndorserConentInfo
    {
        public string Id { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// Outcome of an order-grab attempt. It compares the caller's score with the best score.
    /// </summary>
    public class SnapResultOutput
    {
        public bool IsSnapSuccess { get; set; }

        /// <summary>
        /// -1-超时，0-进行中, 1-已成交
        /// </summary>
        public int timeStatus { get; set; }

        /// <summary>
        /// 师傅Id
        /// </summary>
        public string DriverId { get; set; }
        /// <summary>
        /// 评分
        /// </summary>
        public decimal Score { get; set; }
        /// <summary>
        /// 用户取消标记 0-代表没取消，1代表取消
        /// </summary>
        public int CancelStatus { get; set; }

        /// <summary>
        /// 多少秒后取消
        /// </summary>
        public int Countdown { get; set; }

        /// <summary>
        /// 最佳评分
        /// </summary>
        public decimal bestScore { get; set; }
        /// <summary>
        /// 我的评分
        /// </summary>
        public decimal myScore { get; set; }
        /// <summary>
        /// 最佳匹配
        /// </summary>
        public System.Collections.Generic.List<decimal> bestSnapArg { get; set; }
        /// <summary>
        /// 我的匹配
        /// </summary>
        public System.Collections.Generic.List<decimal> mySnapArg { get; set; }

        /// <summary>
        /// 中文描述内容
        /// </summary>
        public System.Collections.Generic.List<string> argList { get; set; }

        /// <summary>
        /// 中文描述内容
        /// </summary>
        public System.Collections.Generic.List<string> needUpList { get; set; }
        /// <summary>
        /// 跳转页面类型
        /// </summary>
        public int redictUrlType { get; set; }
    }

    /// <summary>
    /// Notice about a grabbed order, with timing for the countdown.
    /// </summary>
    public class SnapOrderResultInfoOutput
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// 抢单师傅Id
        /// </summary>
        public Guid DriverId { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 通知内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 发布用户类型(0：全部; 1：司机; 2：货主;3:工匠;8:供应商)
        /// </summary>
        public int StatusType { get; set; }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remorks { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public int OrderTypes { get; set; }

        /// <summary>
        /// Read together with Totaltime, which is the full duration.
        /// </summary>
        public int Timeleft { get; set; }

        /// <summary>
        ///总时长
        /// </summary>
        public int Totaltime { get; set; }
    }
}
