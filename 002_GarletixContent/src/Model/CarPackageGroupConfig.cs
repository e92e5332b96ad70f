/*
 * Database row model for the package group configuration table, keyed by Id. It pairs a package
 * group name with a car type id that is stored as a string.
 */
namespace Garletix.Content.Model
{
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region CarPackageGroupConfig Model
    /// <summary>
    /// 套餐组配置表
    /// </summary>
    [PrimaryKey("Id")]
    public class CarPackageGroupConfig
    {
        public int Id { get; set; }

        /// <summary>
        /// 车型id
        /// </summary>
        public string CarTypeId { get; set; }

        /// <summary>
        /// 套餐组名
        /// </summary>
        public string PackageGroupName { get; set; }
    }
    #endregion
}
