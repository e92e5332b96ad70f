using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Driver account row with login data, verification steps, balances and ranking figures; it is
    /// the widest row in this model.
    /// </summary>
    [TableName("UserBusiness")]
    [Serializable]
    [PrimaryKey("Id")]
    public  class UserBusiness
    {
        /// <summary>
        /// Primary key of the driver account.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// Sign-in identifier for the Apple third-party login.
        /// </summary>
        public string openid_apple { get; set; }
        /// <summary>
        /// Driver display name.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Phone number used for contact and login.
        /// </summary>
        public string tel { get; set; }
        /// <summary>
        /// Login password, stored together with the salt below.
        /// </summary>
        public string pwd { get; set; }
        /// <summary>
        /// Separate password asked for before a withdrawal.
        /// </summary>
        public string withdrawPwd { get; set; }
        /// <summary>
        /// Salt kept with the password fields.
        /// </summary>
        public string salt { get; set; }
        /// <summary>
        /// Avatar image reference.
        /// </summary>
        public string avatar { get; set; }
        /// <summary>
        /// Registered area name.
        /// </summary>
        public string areaName { get; set; }
        /// <summary>
        /// City of registration.
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 工作状态  0 下班  1 上班
        /// </summary>
       public int workStatus { get; set; }

        /// <summary>
        /// Kind of orders this driver accepts.
        /// </summary>
        public int acceptOrderType { get; set; }
        /// <summary>
        /// These virtual string fields hold vehicle and licence details as text, dates included, so
        /// parse them before comparing.
        /// </summary>
        public virtual string DrivingRegTime { get; set; } 
        /// <summary>
        /// Driving car name kept as plain text.
        /// </summary>
        public virtual string DrivingCarName { get; set; } 

        /// <summary>
        /// Car brand name kept as plain text.
        /// </summary>
        public virtual string BrandName { get; set; } 
        /// <summary>
        /// Licence expiry held as a string, not a DateTime.
        /// </summary>
        public virtual string DriverCardEndTime { get; set; } 
         /// <summary>
         /// Car grade held as a string.
         /// </summary>
         public virtual string DriverCarLevel { get; set; } 
        /// <summary>
        /// Face photo reference.
        /// </summary>
        public virtual string FaceImg { get; set; }

        /// <summary>
        /// Sex code stored as an int.
        /// </summary>
        public int sex { get; set; }
        /// <summary>
        /// Overall review status, kept apart from the single step flags below.
        /// </summary>
        public int status { get; set; }

         /// <summary>
        /// 基础信息认证状态  0 未通过  1 已通过
        /// </summary>
        public int baseInfoStatus { get; set; }
        
        /// <summary>
        /// 保证金缴纳  0 未缴纳   1   已缴纳
        /// </summary>
        public int bondStatus { get; set; }
        
        /// <summary>
        /// 培训状态   0 未通过  1 已通过
        /// </summary>
        public int trainStatus { get; set; }
        
        /// <summary>
        /// 基础信息认证消息提示
        /// </summary>
        public string baseInfoStatusMsg { get; set; }
        
        /// <summary>
        /// 保证金缴纳状态消息提示
        /// </summary>
        public string bondStatusMsg { get; set; }
        
        /// <summary>
        /// 培训状态消息提示
        /// </summary>
        public string trainStatusMsg { get; set; } 
        
        /// <summary>
        /// 认证不通过消息提示
        /// </summary>
        public string statusMsg { get; set; }

        /// <summary>
        /// 保证金支付交易号
        /// </summary>
        public string bondTradeNo { get; set; }
        
        /// <summary>
        /// 保证金支付方式 1 微信  2支付宝  3 线下支付
        /// </summary>
        public int bondPayType { get; set; }

        /// <summary>
        /// Unit price held as float while the balances use decimal, so mixing the two needs an
        /// explicit conversion.
        /// </summary>
        public float perPrice { get; set; }

        /// <summary>
        /// Unit shown with perPrice.
        /// </summary>
        public string unitname { get; set; }

        /// <summary>
        /// Car type code.
        /// </summary>
        public int carType { get; set; }
        /// <summary>
        /// Plate number.
        /// </summary>
        public string carNo { get; set; }
        /// <summary>
        /// Driving licence number.
        /// </summary>
        public string driveNo { get; set; }
        /// <summary>
        /// Account creation time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// Identity card number.
        /// </summary>
        public string idCard { get; set; }
        /// <summary>
        /// First identity card image.
        /// </summary>
        public string imgIdCard1 { get; set; }
        /// <summary>
        /// Second identity card image.
        /// </summary>
        public string imgIdCard2 { get; set; }
        /// <summary>
        /// Driving licence image.
        /// </summary>
        public string imgJiashi { get; set; }
        /// <summary>
        /// Vehicle licence image.
        /// </summary>
        public string imgXingshi { get; set; }
        /// <summary>
        /// Plate image.
        /// </summary>
        public string imgCarNo { get; set; }
        /// <summary>
        /// Insurance image.
        /// </summary>
        public string imgBaoxian { get; set; }
        /// <summary>
        /// Uniform status.
        /// </summary>
        public int clothesStatus { get; set; }
        /// <summary>
        /// Back of identity card image.
        /// </summary>
        public string imgIdCardBack { get; set; }
        /// <summary>
        /// Hand-held back of identity card image.
        /// </summary>
        public string imgIdCardBackInHand { get; set; }
        /// <summary>
        /// Device identifier.
        /// </summary>
        public string mobileId { get; set; }
        /// <summary>
        /// Balance and total fields come in total, online and offline sets.
        /// </summary>
        public decimal totalBalance { get; set; }
        /// <summary>
        /// Online balance.
        /// </summary>
        public decimal onBalance { get; set; }
        /// <summary>
        /// Offline balance.
        /// </summary>
        public decimal offBalance { get; set; }
        /// <summary>
        /// Lifetime account total.
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// Online lifetime total.
        /// </summary>
        public decimal onAmount { get; set; }
        /// <summary>
        /// Offline lifetime total.
        /// </summary>
        public decimal offAmount { get; set; }
        /// <summary>
        /// 账户父频道获得的总额
        /// </summary>
        public decimal awardParentAmount { get; set; }

        /// <summary>
        /// 账户获得推荐金额总额
        /// </summary>
        public decimal getAwardAmount { get; set; }

        /// <summary>
        /// 邀请代驾师人数
        /// </summary>
        public int inviteDriverCount { get; set; }

        /// <summary>
        /// 账户获得推荐余额
        /// </summary>
        public decimal getAwardBalance { get; set; }
        
        /// <summary>
        /// 父ID
        /// </summary>
        public Guid? parentId { get; set; }

        /// <summary>
        /// Driving licence check status.
        /// </summary>
        public int DriverCardStatus { get; set; }

        /// <summary>
        /// Vehicle licence check status.
        /// </summary>
        public int DrivingCardStatus { get; set; }
        /// <summary>
        /// Not mapped to a column; child accounts under parentId are filled in by code, and the
        /// list stays null unless loaded.
        /// </summary>
        [Ignore]
        public System.Collections.Generic.List<Model.UserBusiness> sunList { get; set; }
        /// <summary>
        /// Manual handling flag stored as an int.
        /// </summary>
        public int isCanManaul { get; set; }
        /// <summary>
        /// Time the plate was recorded; null until then.
        /// </summary>
        public DateTime? carNoCreateTime { get; set; }
        /// <summary>
        /// Last change time; null until the first update.
        /// </summary>
        public DateTime? updateTime { get; set; }
        /// <summary>
        /// Block flag, kept apart from the review status.
        /// </summary>
        public bool isBlock { get; set; }
        /// <summary>
        /// Validation status code.
        /// </summary>
        public int validateStatus { get; set; }
        /// <summary>
        /// Whether validation is required.
        /// </summary>
        public bool isValidate { get; set; }
        /// <summary>
        /// Car attribute code.
        /// </summary>
        public int carAttribute { get; set; }
        /// <summary>
        /// Car features held in one string.
        /// </summary>
        public string carFeatureDic { get; set; }
        /// <summary>
        /// Capacity held as a string.
        /// </summary>
        public string capatity { get; set; }
        /// <summary>
        /// Unique code of the driver.
        /// </summary>
        public string uniqCode { get; set; }
        /// <summary>
        /// Linked WeChat third-party id.
        /// </summary>
        public Guid? thirdPartyIdWx { get; set; }
        /// <summary>
        /// Linked Alipay third-party id.
        /// </summary>
        public Guid? thirdPartyIdZfb { get; set; }
        /// <summary>
        /// Angle photo reference.
        /// </summary>
        public string imgDegreeAngle { get; set; }
        /// <summary>
        /// Road transport permit image.
        /// </summary>
        public string imgRoadTransport { get; set; }
        
        /// <summary>
        /// 审核代驾师失败原因  0 未知 1 证件 2 等级不足 3 证件有造假嫌疑
        /// </summary>
        public int auditFaildType { get; set; }

        /// <summary>
        /// 身份证图
        /// </summary>
        public string ImgIdCardInHand { get; set; }

        /// <summary>
        /// 健康证图
        /// </summary>
        public string ImgHealthCard { get; set; }

        /// <summary>
        /// 服务人员培训状态   0 未通过  1 已通过
        /// </summary>
        public int trainStatusWorker { get; set; }

        /// <summary>
        /// 服务人员培训状态消息提示
        /// </summary>
        public string trainStatusWorkerMsg { get; set; }
        /// <summary>
        /// 1 铜牌  2银牌 3金牌 4钻石
        /// </summary>
        public int userLevel { get; set; }
        /// <summary>
        /// VIP flag; the membership terms live in the VIP tables.
        /// </summary>
        public bool isVIPUser { get; set; }
        /// <summary>
        /// 是否是公司员工  0：个人  1：公司
        /// </summary>
        public int isCompany { get; set; }
        /// <summary>
        /// Company the driver belongs to when isCompany is 1.
        /// </summary>
        public Guid? CompanyId { get; set; }
        /// <summary>
        /// 最近一次上班时间
        /// </summary>
        public DateTime? HeartWorkTime { get; set; }
        /// <summary>
        /// 代驾师质量等级
        /// </summary>
        public int DriverQuality { get; set; }

        /// <summary>
        /// 大额服务保障金缴纳  0 未缴纳   1   已缴纳
        /// </summary>
        public int serviceStatus { get; set; }

        /// <summary>
        /// 大额服务保障金缴纳消息提示
        /// </summary>
        public string serviceStatusMsg { get; set; }

        /// <summary>
        /// 大额服务保障金缴纳交易号
        /// </summary>
        public string serviceTradeNo { get; set; }

        /// <summary>
        /// 大额服务保障金缴纳方式 1 微信  2支付宝  3 线下支付
        /// </summary>
        public int servicePayType { get; set; }

        /// <summary>
        /// 上上签电子签章认证状态  0 未通过  1 已通过
        /// </summary>
        public int SettledStatus { get; set; }

        /// <summary>
        /// 上上签电子签章认证消息提示
        /// </summary>
        public string SettledStatusMsg { get; set; }

        /// <summary>
        /// 上上签电子签章交易号
        /// </summary>
        public string SettledTradeNo { get; set; }

        /// <summary>
        /// 上上签电子签章缴纳方式 1 微信  2支付宝  3 线下支付 10  接口支付
        /// </summary>
        public int SettledPayType { get; set; }

        /// <summary>
        /// 缴费时间
        /// </summary>
        public DateTime? SchoolTime { get; set; }

        /// <summary>
        /// 服务分
        /// </summary>
        public decimal serviceScore { get; set; }

        /// <summary>
        /// 月份收入
        /// </summary>
        public decimal monthSalary { get; set; }

        /// <summary>
        /// 月度5星评星
        /// </summary>
        public decimal monthFiveStarRate { get; set; }

        /// <summary>
        /// 月度接单量
        /// </summary>
        public int monthOrderCount { get; set; }

        /// <summary>
        /// 总接单量
        /// </summary>
        public int totalOrderCount { get; set; }

        /// <summary>
        /// 年度服务分
        /// </summary>
        public decimal yearServiceScore { get; set; }

        /// <summary>
        /// 年度收入
        /// </summary>
        public decimal yearSalary { get; set; }

        /// <summary>
        /// 年度5星评星
        /// </summary>
        public decimal yearFiveStarRate { get; set; }

        /// <summary>
        /// 抢单概率
        /// </summary>
        public decimal snapRate { get; set; }

        /// <summary>
        /// 是否先抢其他代驾师订单  0：否  1：是
        /// </summary>
        public int alowOtherCar { get; set; }

        /// <summary>
        /// 微信第三方登录
        /// </summary>
        public string openid_wx { get; set; }
        /// <summary>
        /// 1.收益  2 抽成 
        /// </summary>
        public int OrderTypes { get; set; }

        /// <summary>
        /// 免费抢单数
        /// </summary>
        public int FreeSnapCount { get; set; }
        /// <summary>
        /// 新用户首周奖励免费抢单数
        /// </summary>
        public int FreeSnapCount2 { get; set; }

        /// <summary>
        /// 总可抢单量
        /// </summary>
        public int totalSnapCount { get; set; }
        /// <summary>
        /// 代驾师近30天完单率
        /// </summary>
        public decimal completeRate { get; set; }
        /// <summary>
        /// 代驾师ip
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 月度完单率
        /// </summary>
        public decimal monthcompleteRate { get; set; }
    }
}
