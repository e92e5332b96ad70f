using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///消息清除表
    ///</summary>
    [Serializable]
    [TableName("MessageRemove")]
    [PrimaryKey("Id")]
    public class MessageRemove
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///消息编号
        ///</summary>
        public Guid MessageId { get; set; }

        ///<summary>
        ///用户编号
        ///</summary>
        public Guid userId { get; set; }

        ///<summary>
        ///创建时间
        ///</summary>
        public DateTime createTime { get; set; }
        #endregion
    }
}
