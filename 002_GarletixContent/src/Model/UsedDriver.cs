using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 用户的常用司机（其余列同常用职人）
    /// </summary>
    [TableName("UsedDriver")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UsedDriver : UsedWorker
    {
        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 完成订单数
        /// </summary>
        public int finishCount { get; set; }

        /// <summary>
        /// 五星好评率
        /// </summary>
        public decimal fiveStarRate { get; set; }
    }
}
