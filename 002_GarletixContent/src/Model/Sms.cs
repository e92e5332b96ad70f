using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///短信
    ///</summary>
    [Serializable]
    [TableName("Sms")]
    [PrimaryKey("Id")]
    public class Sms
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///接收手机号
        ///</summary>
        public string tel { get; set; }

        ///<summary>
        ///短信内容
        ///</summary>
        public string content { get; set; }

        ///<summary>
        ///已发送成功
        ///</summary>
        public bool success { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }


        /// <summary>
        /// 类型
        /// 0:普通短信
        /// 1:验证码短信
        /// 2:微信通知短信
        /// </summary>
        public int type { get; set; }

        #region Controller行为留痕记录

        /// <summary>
        /// The fields in this region record the HTTP request that triggered the SMS: client
        /// address, user agent, referer and raw headers. They let each send be traced back to its
        /// caller.
        /// </summary>
        public string ip { get; set; }
        public  string useragent { get; set; }
        public  string referer { get; set; }
        /// <summary>
        /// headers is one string, so the header collection must be serialised before it is stored.
        /// </summary>
        public  string headers { get; set; }

        /// <summary>
        /// remark is free text kept with the trace fields.
        /// </summary>
        public string remark { get; set; }

        #endregion

        #endregion
    }
}
