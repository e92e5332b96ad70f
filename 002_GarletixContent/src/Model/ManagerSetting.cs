/*
 * Serializable database row model for the ManagerSetting table: a key and value pair grouped by
 * category, with a description and remarks, identified by a Guid.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region ManagerSetting Model
    [Serializable()]
    [TableName("ManagerSetting")]
    [PrimaryKey("Id")]
    public class ManagerSetting
    {
        public Guid id { get; set; }
        public string remarks { get; set; }
        public string desc { get; set; }
        public string category { get; set; }
        public string key { get; set; }
        public string value { get; set; }
    }
    #endregion
}
