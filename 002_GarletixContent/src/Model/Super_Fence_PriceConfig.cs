using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 电子围栏价格配置
    /// </summary>
    [TableName("Super_Fence_PriceConfig")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Super_Fence_PriceConfig
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 围栏标识
        /// </summary>
        public string FGuid { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDelete { get; set; }
    }
}
