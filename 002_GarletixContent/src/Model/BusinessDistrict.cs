namespace Garletix.Content.Model
{
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region BusinessDistrict Model
    /// <summary>
    /// 商圈表
    /// </summary>
    [PrimaryKey("Id")]
    public class BusinessDistrict
    {
        /// <summary>
        /// 明细ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 城市名称
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// 区县名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 商圈名称
        /// </summary>
        public string BizName { get; set; }

        /// <summary>
        /// 商圈所处的经度
        /// </summary>
        public decimal Lng { get; set; }

        /// <summary>
        /// 商圈所处的纬度
        /// </summary>
        public decimal Lat { get; set; }
    }
    #endregion
}
