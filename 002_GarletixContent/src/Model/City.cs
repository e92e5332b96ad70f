/*
 * Serializable database row model for the City table. It holds a long id, name, level and byname,
 * qr1 and qr2 with their shorturl1 and shorturl2, and the isOpenDriverQr and isOpenWorkerQr int
 * flags.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region City Model
    [Serializable()]
    [TableName("City")]
    [PrimaryKey("Id")]
    public class City
    {
        public long id { get; set; }
        public string name { get; set; }
        public int level { get; set; }
        public string qr1 { get; set; }
        public string qr2 { get; set; }
        public string shorturl1 { get; set; }
        public string shorturl2 { get; set; }
        public int isOpenDriverQr { get; set; }
        public int isOpenWorkerQr { get; set; }
        public string byname { get; set; }
    }
    #endregion
}
