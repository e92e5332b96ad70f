using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 企业 托管信息
    /// </summary>
    [Serializable, TableName("EnterpriseSetting"), PrimaryKey("Id")]
    public class EnterpriseSetting
    {
        /// <summary>
        /// id
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary> 
        public string name { get; set; }

        /// <summary>
        /// 企业营业执照
        /// </summary>
        public string businessLicense { get; set; }

        /// <summary>
        /// 跟进人
        /// </summary>
        public string followUser { get; set; }

        /// <summary>
        /// City is plain text, not an areaId as in the worker settings.
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 统一社会信用代码     
        /// </summary>
        public string creditCode { get; set; }

        /// <summary>
        /// 管理员姓名
        /// </summary>
        public string sysName { get; set; }
        /// <summary>
        /// 管理员手机 
        /// </summary>
        public string sysTel { get; set; }

        /// <summary>
        /// 邀请码
        /// </summary> 
        public string invatCode { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 账户余额
        /// </summary> 
        public decimal balance { get; set; }

        /// <summary>
        /// 账户预警（-1关闭预警，1开启预警）
        /// </summary>

        public int warnStatus { get; set; }

        //创建时间
        public DateTime createTime { get; set; }

        public string remorks { get; set; }

        public string chargeName { get; set; }

        public string chargeTel { get; set; }

        public string email { get; set; }

        /// <summary>
        /// The balance level used for the warning. It has no effect when warnStatus is -1.
        /// </summary>
        public decimal warnAmount { get; set; }

        /// <summary>
        /// Counter columns stored on the row, so they only change when the code that writes them
        /// updates them.
        /// </summary>
        public int chargeCount { get; set; }

        public decimal chargeAmount { get; set; }

        public int addOrderCount { get; set; }

        public int finishOrderCount { get; set; }
        /// <summary>
        /// A count of child records stored on the row. What counts as a child is not defined here.
        /// </summary>
        public int childCount { get; set; }
    }
}
