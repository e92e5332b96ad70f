using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 收货地址
    /// </summary>
    [Serializable]
    [TableName("ReceiveAddress")]
    [PrimaryKey("Id")]
    public class ReceiveAddress
    {
        /// <summary>
        /// The key is Id. Several addresses can share one BusinessId, and UserType tells apart
        /// which kind of user owns them.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// 用户类型
        /// </summary>
        public int UserType { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid BusinessId { get; set; }

        /// <summary>
        /// 收货人
        /// </summary>
        public string ReceiveName { get; set; }


        /// <summary>
        /// 详细地址
        /// </summary>
        public string DetailAddr { get; set; }

        /// <summary>
        /// 地区名称
        /// </summary>
        public string Areaname { get; set; }

        /// <summary>
        /// 收货人手机
        /// </summary>
        public string ReceiveTel { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// Non-nullable, so it defaults to DateTime.MinValue when not assigned.
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// IsChoose is an int, not a bool, so it can hold more than two states. No values are
        /// listed here.
        /// </summary>
        public int IsChoose { get; set; }

        /// <summary>
        /// AddrCode is stored beside Areaname as plain text. Nothing here checks that the two
        /// agree.
        /// </summary>
        public string AddrCode { get; set; }
    }
}
