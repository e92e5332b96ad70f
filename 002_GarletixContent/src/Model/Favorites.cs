using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    ///<summary>
    ///常用联系人
    ///</summary>
    [Serializable]
    [TableName("Favorites")]
    [PrimaryKey("Id")]
    public class Favorites
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机Id
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 联系人Id
        /// </summary>
        public Guid companyId { get; set; }

        /// <summary>
        /// 称呼
        /// </summary>

        public string name { get; set; }

        /// <summary>
        /// D分
        /// </summary>

        public decimal star { get; set; }

        /// <summary>
        /// 总单数
        /// </summary>

        public int finishCount { get; set; }

        /// <summary>
        /// 5分订单占比
        /// </summary>

        public decimal fiveStarRate { get; set; }

        /// <summary>
        /// 常驻地
        /// </summary>
	
        public string startAddr { get; set; }

        /// <summary>
        /// 常去地
        /// </summary>
		
        public string endAddr { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
		
        public DateTime createTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
		
        public string remark { get; set; }
        #endregion
    }
}
