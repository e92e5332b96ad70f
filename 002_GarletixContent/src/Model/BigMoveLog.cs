/*
 * Database row model, keyed by Id, recording a big-move request. It holds the submitting UserId,
 * City and Company, a contact Name and Mobile, the request Content and a Remark. IsHandle and
 * HandlerResult record whether and how the request was handled.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region BigMoveLog Model
    /// <summary>
    /// 大搬家需求
    /// </summary>
    [PrimaryKey("Id")]
    public class BigMoveLog
    {
        public int Id { get; set; }

        public string UserId { get; set; }

        public string City { get; set; }

        public string Company { get; set; }

        public string Name { get; set; }

        public string Mobile { get; set; }

        public string Content { get; set; }

        public string Remark { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 是否处理
        /// </summary>
        public bool IsHandle { get; set; }

        public string HandlerResult { get; set; }
    }
    #endregion
}
