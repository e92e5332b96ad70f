using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///登录token
    ///</summary>
    [Serializable]
    [TableName("LoginToken")]
    [PrimaryKey("Id")]
    public class LoginToken
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///token值
        ///</summary>
        public string token { get; set; }

        ///<summary>
        ///用户编号
        ///</summary>
        public string uuid { get; set; }

        ///<summary>
        ///创建时间
        ///</summary>
        public DateTime createTime { get; set; }

        ///<summary>
        ///有效时间
        ///</summary>
        public DateTime timeOut { get; set; }

        /// <summary>
        /// 用户类型 2货主 3司机
        /// </summary>
		
        public int? userType { get; set; }


        #endregion
    }
}
