using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
	///<summary>
	///提现申请表
	///</summary>
	[Serializable]
	[TableName("SFWithdraw")]
	[PrimaryKey("Id")]
	public class SFWithdraw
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
		///金额
		///</summary>
		public decimal amount { get; set; }

		///<summary>
		///银行名称
		///</summary>
		public string bankName { get; set; }

		///<summary>
		///银行账号
		///</summary>
		public string bankNo { get; set; }

		///<summary>
		///开户人姓名
		///</summary>
		public string bankUser { get; set; }

		///<summary>
		///创建时间
		///</summary>
		public DateTime createTime { get; set; }

		///<summary>
		///处理时间
		///</summary>
		public DateTime? dealTime { get; set; }

		///<summary>
		///原因
		///</summary>
		public string Reason { get; set; }

		///<summary>
		///申请状态
		///</summary>
		public int applyStatus { get; set; }

		///<summary>
		///处理结果
		///</summary>
		public int dealStatus { get; set; }

		///<summary>
		///备注
		///</summary>
		public string remark { get; set; }

		///<summary>
		///余额
		///</summary>
		public decimal totalBalance { get; set; }

		///<summary>
		///线上金额
		///</summary>
		public decimal onAmount { get; set; }

		///<summary>
		///线下金额
		///</summary>
		public decimal offAmount { get; set; }

		///<summary>
		///交易号
		///</summary>
		public string transNo { get; set; }
		#endregion
	}
}
