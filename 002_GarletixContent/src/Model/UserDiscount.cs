using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
	///<summary>
	///用户折扣券
	///</summary>
	[Serializable]
	[TableName("UserDiscount")]
	[PrimaryKey("Id")]
	public class UserDiscount
	{
		#region Public Properties
		///<summary>
		///编号
		///</summary>
		public Guid id { get; set; }

		///<summary>
		///用户编号
		///</summary>
		public Guid userId { get; set; }

		///<summary>
		///折扣券编号
		///</summary>
		public Guid discountId { get; set; }

		///<summary>
		///金额（好像用不到）
		///</summary>
		public decimal amount { get; set; }

		///<summary>
		///0 自动获取 1 手动获取
		///</summary>
		public int getType { get; set; }

		///<summary>
		///状态 0 未使用 1 已使用 2 已过期
		///</summary>
		public int status { get; set; }

		///<summary>
		///过期日期
		///</summary>
		public DateTime timeOutDate { get; set; }

		///<summary>
		///创建时间
		///</summary>
		public DateTime createTime { get; set; }

		///<summary>
		///货物单号
		///</summary>
		public string orderNo { get; set; }

		///<summary>
		///使用日期
		///</summary>
		public DateTime? useDate { get; set; }

        /// <summary>
        /// 优惠券信息
        /// </summary>
        [Ignore]
        public Discount Discount { get; set; }

        /// <summary>
        /// 领取人
        /// </summary>
        [Ignore]
        public UserShipper User { get; set; }


        /// <summary>
        /// 领取地区
        /// </summary>

        public string area { get; set; }

        /// <summary>
        /// 领取手机
        /// </summary>

        public string tel { get; set; }

        /// <summary>
        /// 备注
        /// </summary>

        public string remarks { get; set; }
        #endregion
    }
}
