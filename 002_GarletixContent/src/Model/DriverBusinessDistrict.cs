/*
 * Database row model, keyed by Id, that stores one pair of a string UserId and an int BdId,
 * together with the time the pair was created.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region DriverBusinessDistrict Model
    [PrimaryKey("Id")]
    public class DriverBusinessDistrict
    {
        public int Id { get; set; }

        public string UserId { get; set; }

        public int BdId { get; set; }

        public DateTime CreateTime { get; set; }
    }
    #endregion
}
