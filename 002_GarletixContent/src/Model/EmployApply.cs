/*
 * Serializable database row model for the EmployApply table: one worker's application on a
 * shipper's order. It records both parties' ids, names and phones, the coordinates, a head
 * picture, a remark and a status. It also holds the amount, pay type, transaction number and
 * service picture.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region EmployApply Model
    [Serializable()]
    [TableName("EmployApply")]
    [PrimaryKey("Id")]
    public class EmployApply
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public Guid shipperId { get; set; }
        public string shipperName { get; set; }
        public string shipperTel { get; set; }
        public Guid workerId { get; set; }
        public string workerName { get; set; }
        public string workerTel { get; set; }
        public decimal lng { get; set; }
        public decimal lat { get; set; }
        public string headPic { get; set; }
        public DateTime createTime { get; set; }
        public string remark { get; set; }
        public int status { get; set; }
        public decimal amount { get; set; }
        public int payType { get; set; }
        public string transNo { get; set; }
        /// <summary>
        /// payTime, finishTime and serviceEndTime are nullable, so a row can leave them empty;
        /// createTime is not nullable.
        /// </summary>
        public DateTime? payTime { get; set; }
        public DateTime? finishTime { get; set; }
        public string servicePic { get; set; }
        public int isPushPay { get; set; }
        public DateTime? serviceEndTime { get; set; }
    }
    #endregion
}
