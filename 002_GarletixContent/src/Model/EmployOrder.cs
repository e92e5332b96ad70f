/*
 * Serializable database row model for the EmployOrder table: a hiring order placed by a shipper.
 * It holds recruit type, labels, title and time, city, worker type, unit name, salary and employ
 * type. It also tracks needed headcount, browse and apply counters, status, address and
 * coordinates, the worker's id, name and phone, timestamps, picture, terminal type and three kinds
 * of note.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region EmployOrder Model
    [Serializable()]
    [TableName("EmployOrder")]
    [PrimaryKey("Id")]
    public class EmployOrder
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public string recruitType { get; set; }
        public string labels { get; set; }
        public string title { get; set; }
        public string recruitTime { get; set; }
        public string city { get; set; }
        public int workerType { get; set; }
        /// <summary>
        /// workerType is an int, workerTypeId a Guid and workerTypeName a string, and the model
        /// keeps all three side by side.
        /// </summary>
        public Guid workerTypeId { get; set; }
        public string workerTypeName { get; set; }
        public Guid shipperId { get; set; }
        public string shipperName { get; set; }
        public string shipperTel { get; set; }
        public string unitName { get; set; }
        public decimal salary { get; set; }
        public int employType { get; set; }
        public int needPeopleCount { get; set; }
        public int browseCount { get; set; }
        public int applyCount { get; set; }
        public int status { get; set; }
        public string addressTitle { get; set; }
        public string detailAddress { get; set; }
        public decimal lng { get; set; }
        public decimal lat { get; set; }
        public Guid workerId { get; set; }
        public string workerName { get; set; }
        public string workerTel { get; set; }
        public DateTime createTime { get; set; }
        /// <summary>
        /// Unlike in EmployApply, endTime and finishTime here are not nullable, so they always hold
        /// a DateTime.
        /// </summary>
        public DateTime endTime { get; set; }
        public DateTime finishTime { get; set; }
        public string picture { get; set; }
        public int terminalType { get; set; }
        public string changeStatusNote { get; set; }
        public string cancelRemarks { get; set; }
        public string remark { get; set; }
    }
    #endregion
}
