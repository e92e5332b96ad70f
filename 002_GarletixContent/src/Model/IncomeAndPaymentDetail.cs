using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 每天收支统计数据
    /// </summary>
    [Serializable, TableName("IncomeAndPaymentDetail"), PrimaryKey("Id")]
    public class IncomeAndPaymentDetail
    {
        /// <summary>
        /// Id
        /// </summary>	
        public Guid id { get; set; }

        /// <summary>
        /// 总营业收入
        /// </summary>	
        public decimal totalRevenueIncome { get; set; }

        /// <summary>
        /// 总单量
        /// </summary>	
        public int totalOrderNumber { get; set; }

        /// <summary>
        /// 总发单员支出
        /// </summary>	
        public decimal totalEndorserPayment { get; set; }

        /// <summary>
        /// 总车架奖励支出
        /// </summary>	
        public decimal totalCarAwardPayment { get; set; }

        /// <summary>
        /// 总订单奖励费用支出
        /// </summary>	
        public decimal totalOrderAwardPayment { get; set; }

        /// <summary>
        /// 总录单奖励支出
        /// </summary>	
        public decimal totalRecodedAwardPayment { get; set; }

        /// <summary>
        /// 总线上经济人收入
        /// </summary>	
        public decimal totalVipSheepIncome { get; set; }

        /// <summary>
        /// 总补贴金额
        /// </summary>	
        public decimal totalConponPayment { get; set; }

        /// <summary>
        /// 总税费支出
        /// </summary>	
        public decimal totalTaxPayment { get; set; }

        /// <summary>
        /// 年份
        /// </summary>
        public int yearDate { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        public int monthDate { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public int dayDate { get; set; }

        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }

    /// <summary>
    /// 统计详情
    /// </summary>
    public class TotalIncomeAndPaymentDataDetail
    {
        /// <summary>
        /// 总营业收入
        /// </summary>	
        public decimal totalRevenueIncome { get; set; }

        /// <summary>
        /// 总单量
        /// </summary>	
        public int totalOrderNumber { get; set; }

        /// <summary>
        /// 总发单员支出
        /// </summary>	
        public decimal totalEndorserPayment { get; set; }

        /// <summary>
        /// 总车架奖励支出
        /// </summary>	
        public decimal totalCarAwardPayment { get; set; }

        /// <summary>
        /// 总订单奖励费用支出
        /// </summary>	
        public decimal totalOrderAwardPayment { get; set; }

        /// <summary>
        /// 总汇录单奖励支出
        /// </summary>	
        public decimal totalRecodedAwardPayment { get; set; }

        /// <summary>
        /// 总线上经济人收入
        /// </summary>	
        public decimal totalVipSheepIncome { get; set; }

        /// <summary>
        /// 总补贴金额
        /// </summary>	
        public decimal totalConponPayment { get; set; }

        /// <summary>
        /// 总税费支出
        /// </summary>	
        public decimal totalTaxPayment { get; set; }

        /// <summary>
        /// 司机总收入
        /// </summary>	
        public decimal totalDriverIncome { get; set; }

        /// <summary>
        /// 司机总收入已经提现
        /// </summary>	
        public decimal totalDriverIncomeWathdraw { get; set; }

        /// <summary>
        /// 司机总收入未提现
        /// </summary>	
        public decimal totalDriverIncomeDisWathdraw { get; set; }

        /// <summary>
        /// 司机总保证金
        /// </summary>	
        public decimal totalDriverBondMoney { get; set; }

        /// <summary>
        /// 司机总保证金已经提现
        /// </summary>	
        public decimal totalDriverBondMoneyWathdraw { get; set; }

        /// <summary>
        /// 司机总保证金未提现
        /// </summary>	
        public decimal totalDriverBondMoneyDisWathdraw { get; set; }

        /// <summary>
        /// 年份
        /// </summary>
        public int yearDate { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        public int monthDate { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public int dayDate { get; set; }
    }
}
