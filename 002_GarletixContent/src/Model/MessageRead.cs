/*
 * Each row pairs a MessageId with a userId and stamps the pair with a createTime.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("MessageRead")]
    [PrimaryKeyAttribute("Id")]
    public class MessageRead
    {

        public Guid id { get; set; }

        public Guid MessageId { get; set; }

        public Guid userId { get; set; }

        public DateTime createTime { get; set; }


    }
}
