using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 合作商表
    /// </summary>
    [Serializable]
    [TableName("ActivityCollaborateSetting")]
    [PrimaryKey("Id")]
    public class ActivityCollaborateSetting
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 合作商名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 合作商编码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }


        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}
