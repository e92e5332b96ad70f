using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Special test account for a user or a driver; type tells which table userId points to.
    /// </summary>
    [TableName("SpecialUser")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SpecialUser
    {
        /// <summary>
        /// 王牌测试账户ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 代驾师ID/用户ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 代驾师姓名/用户姓名
        /// </summary>
        public string username { get; set; }

        /// <summary>
        ///  1.正常;2.封号
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 1.特殊用户;2.特殊代驾师
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 是否锁定:0.不锁定;1.锁定
        /// </summary>
        public bool isLock { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}
