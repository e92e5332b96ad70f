using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext
{
    /// <summary>
    /// 供应商字典
    /// </summary>
    [TableName("EndorserDictionary")]
    [Serializable]
    [PrimaryKey("Id")]
    public class EndorserDictionary
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int type { get; set; }
    }
}
