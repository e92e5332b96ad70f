/*
 * Holds a worker's profile as one flat object. It covers identity, region, images, account flags,
 * earnings and order counts, certification states with their message strings, level and bond
 * values, and the last heartbeat time. Only RealName, IdCard and Sex carry Required, and Sex
 * always passes it because it is a value type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    public class WorkerBaseInfoInput
    {
        /// <summary>
        /// Id is a Guid without Required, so an omitted value is Guid.Empty rather than null.
        /// </summary>
        public Guid Id { get; set; }
        [Required(ErrorMessage = "姓名为必填项")]
        public virtual string RealName { get; set; }

        [Required(ErrorMessage = "身份证号为必填项")]
        public virtual string IdCard { get; set; }

        [Required(ErrorMessage = "性别为必填项")]
        public virtual SexType Sex { get; set; }

        public string AvatarUrl { get; set; }

        /// <summary>
        /// Star is a decimal, so fractional ratings are kept as sent.
        /// </summary>
        public decimal Star { get; set; }

        public string AreaName { get; set; }
        public string City { get; set; }

        public bool IsCompany { get; set; }

        public string Tel { get; set; }

        public string ImgIdCard1 { get; set; }

        public virtual string ImgIdCard2 { get; set; }

        public string ImgIdCardInHand { get; set; }

        public string ImgHealthCard { get; set; }

        public string Remorks { get; set; }

        public bool IsBindWithdrawAccount { get; set; }

        public decimal TotalAmount { get; set; }

        public int workStatus { get; set; }

        /// <summary>
        /// OrderCount and OrderByDayCount are long, while the level, wait and bond counters further
        /// down are int.
        /// </summary>
        public long OrderCount { get; set; }

        public string workingOrderNo { get; set; }

        /// <summary>
        /// 工匠认证状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 基本信息认证状态
        /// </summary>
        public int baseInfoStatus { get; set; }
        /// <summary>
        /// 保证金认证状态
        /// </summary>
        public int bondStatus { get; set; }
        /// <summary>
        /// 培训认证状态
        /// </summary>
        public int trainStatus { get; set; }

        /// <summary>
        /// Each message string pairs with the status int of the same prefix: baseInfoStatusMsg with
        /// baseInfoStatus, bondStatusMsg with bondStatus, and trainStatusMsg with trainStatus.
        /// </summary>
        public string baseInfoStatusMsg { get; set; }
        public string bondStatusMsg { get; set; }
        public string trainStatusMsg { get; set; }

        /// <summary>
        /// 审核状态 0:完全通过, 1:身份证未通过, 2:驾驶证或行驶证未通过
        /// </summary>
        public int auditFaildType { get; set; }

        public bool IsSetWithdrawPwd { get; set; }

        public string InviteCode { get; set; }
        
        /// <summary>
        /// 账号是否封禁
        /// </summary>
        public bool isBlock { get; set; }

        /// <summary>
        /// 今日已完成订单数
        /// </summary>
        public long OrderByDayCount { get; set; }

        /// <summary>
        /// 今日已完成订单收入
        /// </summary>
        public decimal TotalByDayAmount { get; set; }

        /// <summary>
        /// 是否是高级会员
        /// </summary>
        public bool isVIPUser { get; set; }
        /// <summary>
        /// 当前师傅等级类型
        /// </summary>
        public int WorkerLeavelName { get; set; }
        /// <summary>
        /// 距离升级差距接单数
        /// </summary>
        public int WorkerWaitTime { get; set; }
        /// <summary>
        /// 保证金余额
        /// </summary>
        public int WorkerBondValue { get; set; }

        /// <summary>
        /// 接单方式
        /// </summary>
        public int acceptOrderType { get; set; }

        /// <summary>
        /// 工人类型 1-师傅 2-装卸工
        /// </summary>
        public int workerType { get; set; }

        /// <summary>
        /// 最后一次ws心跳时间
        /// </summary>
        public DateTime HeartWorkTime { get; set; }
        
        /// <summary>
        /// birthday and HeartWorkTime are non-nullable DateTime, so an unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime birthday { get; set; }


        /// <summary>
        /// userAi and userAiPic have no attributes and default to zero and null.
        /// </summary>
        public int userAi { get; set; }
        
        public string userAiPic { get; set; }
    }
}
