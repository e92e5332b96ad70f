using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// An endorser account row; the Id column is the primary key and isLock stops use of the
    /// account without deleting it.
    /// </summary>
    [TableName("Endorser")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Endorser
    {
        /// <summary>
        /// 陪驾师ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 陪驾师姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 陪驾师电话
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string pwd { get; set; }

        /// <summary>
        /// 提现密码
        /// </summary>
        public string withdrawPwd { get; set; }

        /// <summary>
        /// 盐
        /// </summary>
        public string salt { get; set; }

        /// <summary>
        /// 头像(废弃)
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 代驾师注册地区编码
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 代驾师注册地区编码
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 性别:1.女;2.男
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 是否锁定:0.不锁定;1.锁定
        /// </summary>
        public bool isLock { get; set; }

        /// <summary>
        /// 账户总余额
        /// </summary>
        public decimal totalBalance { get; set; }

        /// <summary>
        /// 账户总额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 是否代驾师:0.非代驾师;1.是代驾师
        /// </summary>
        public bool isUser { get; set; }

        /// <summary>
        /// 如果代驾师在线时是接收代驾师ID
        /// </summary>
        public Guid? userId { get; set; }

        /// <summary>
        /// 陪驾师唯一标识码
        /// </summary>
        public string uniqcode { get; set; }

        /// <summary>
        /// Free-form marker with no documented values; keep whatever the readers of this row expect
        /// when writing it.
        /// </summary>
        public string flag { get; set; }

        /// <summary>
        /// 陪驾师工种
        /// </summary>
        public Guid? professionId { get; set; }
    }
}
