using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarCostsDetails")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarCostsDetails
    {
        /// <summary>
        /// 费用主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 关联车辆
        /// </summary>
        public Guid carId { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal servicesAmount { get; set; }
        /// <summary>
        /// 商业保险费
        /// </summary>
        public decimal businessInsuranceAmount { get; set; }
        /// <summary>
        /// 交强险
        /// </summary>
        public decimal compulsoryInsuranceAmount { get; set; }
        /// <summary>
        /// 第一季交通税
        /// </summary>
        public decimal trafficOneSeasonAmount { get; set; }
        /// <summary>
        /// 第二季交通税
        /// </summary>
        public decimal trafficTwoSeasonAmount { get; set; }
        /// <summary>
        /// 第三季交通税
        /// </summary>
        public decimal trafficThreeSeasonAmount { get; set; }
        /// <summary>
        /// 第四季交通税
        /// </summary>
        public decimal trafficFourSeasonAmount { get; set; }
        /// <summary>
        /// 优惠费
        /// </summary>
        public decimal discountAmunt { get; set; }
        /// <summary>
        /// 欠费
        /// </summary>
        public decimal arrearageAmount { get; set; }
        /// <summary>
        /// 费用合计
        /// </summary>
        public decimal totalAmount { get; set; }
    }
}
