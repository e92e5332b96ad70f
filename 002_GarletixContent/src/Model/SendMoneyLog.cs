using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
	/// <summary>
	/// 红包领取记录 表
	/// </summary>
	[Serializable]
    [TableName("SendMoneyLog")]
	[PrimaryKey("Id")]
	public class SendMoneyLog
	{
		/// <summary>
		/// 主键
		/// </summary>
		public Guid id { get; set; }

		/// <summary>
		/// 订单编号
		/// </summary>
		public string orderNo { get; set; }

		/// <summary>
		/// 领取用户
		/// </summary>
		public Guid userId { get; set; }

		/// <summary>
		/// 红包类型（0、完成订单红包;1.完成调价红包）
		/// </summary>
		public int type { get; set; }

		/// <summary>
		/// giveby is a plain int with no values defined here. It is stored apart from type.
		/// </summary>
		public int giveby { get; set; }

		/// <summary>
		/// 金额
		/// </summary>
		public decimal amount { get; set; }

		/// <summary>
		/// 添加时间
		/// </summary>
		public DateTime createTime { get; set; }

		/// <summary>
		/// 来自用户名称
		/// </summary>
		public string fromUser { get; set; }

		/// <summary>
		/// 备注
		/// </summary>
		public string remark { get; set; }

		/// <summary>
		/// 是否分佣 0或空是没有 1为已经给提成，2为已经分给推荐人，3为已经分给推荐人的推荐人
		/// </summary>
		public decimal brokerage { get; set; }

		/// <summary>
		/// 昵称
		/// </summary>
		public string nickName { get; set; }

		/// <summary>
		/// 头像
		/// </summary>
		public string headPic { get; set; }

		/// <summary>
		/// 在线金额
		/// </summary>
		public decimal onAmount { get; set; }

		/// <summary>
		/// 当前总余额
		/// </summary>
		public decimal totalBalance { get; set; }

		/// <summary>
		/// 支付返回信息
		/// </summary>
		public string outTransNo { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        public int  userType { get; set; }
	}
}
