/*
 * Maps one row of the EnterpriseCooperation table, holding a company name, a contact person and
 * phone, a status code and its province and city.
 */
using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 企业 托管信息
    /// </summary>
    [Serializable, TableName("EnterpriseCooperation"), PrimaryKey("Id")]
    public class EnterpriseCooperation
    {
        /// <summary>
        /// id
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 企业名称 
        /// </summary> 
        public string name { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string contactsUser { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string contactsTel { get; set; }

        /// <summary>
        /// Plain int code; no status values are defined in this class.
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// Non-nullable, so an unset record carries DateTime.MinValue.
        /// </summary>
        public DateTime createTime { get; set; }

        public string remorks { get; set; }

        /// <summary>
        /// Province and city are free text; nothing here checks them against an area list.
        /// </summary>
        public  string province { get; set; }

        public string city { get; set; }
    }
}
