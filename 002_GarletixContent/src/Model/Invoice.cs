using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///发票表
    ///</summary>
    [Serializable]
    [TableName("Invoice")]
    [PrimaryKey("Id")]
    public class Invoice
    {
        #region Public Properties
        ///<summary>
        ///发票编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///标题
        ///</summary>
        public string title { get; set; }

        ///<summary>
        ///申请发票类型 1个人 2企业
        ///</summary>
        public int type { get; set; }

        /// <summary>
        /// 用户类型 1个人 2企业
        /// </summary>
        public int usertype { get; set; }

        ///<summary>
        ///备注
        ///</summary>
        public string remark { get; set; }

        ///<summary>
        ///金额
        ///</summary>
        public decimal amount { get; set; }

        ///<summary>
        ///创建时间
        ///</summary>
        public DateTime createTime { get; set; }

        ///<summary>
        ///用户
        ///</summary>
        public Guid userId { get; set; }

        ///<summary>
        ///姓名
        ///</summary>
        public string userName { get; set; }

        ///<summary>
        ///电话
        ///</summary>
        public string userTel { get; set; }

        ///<summary>
        ///地址
        ///</summary>
        public string userAddress { get; set; }

        ///<summary>
        ///状态 1申请中 2已经处理 3已取消
        ///</summary>
        public int status { get; set; }

        ///<summary>
        ///处理时间
        ///</summary>
        public DateTime? dealTime { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
		
        public string orderNo { get; set; }

        /// <summary>
        /// 企业税号
        /// </summary>
		
        public string taxCode { get; set; }
        /// <summary>
        /// These invoice fields have no descriptions of their own. category is a plain int, and no
        /// value set for it is defined in this class.
        /// </summary>
        public int category { get; set; }
        public string content { get; set; }
        public string email { get; set; }
        public string operatorUser { get; set; }
        /// <summary>
        /// The company* fields sit next to taxCode and seem to go with enterprise invoices. Nothing
        /// in this class requires them when type is 1.
        /// </summary>
        public string companyUser { get; set; }
        public string companyBank { get; set; }
        public string companyTel { get; set; }
        public string companyAddress { get; set; }
        /// <summary>
        /// invoicePic is a string, so it holds whatever reference the upload side stores, not image
        /// data.
        /// </summary>
        public string invoicePic { get; set; }


        #endregion
    }
}
