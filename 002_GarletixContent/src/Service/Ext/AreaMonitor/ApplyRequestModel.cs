using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Service.Ext.AreaMonitor
{
    /// <summary>
    /// Request body for applying for an area. The Required attributes supply the error messages
    /// shown.
    /// </summary>
    public class ApplyRequestModel
    {
        /// <summary>
        /// 城市
        /// </summary>
        [Required(ErrorMessage = "请选择要申请的城市")]
        public string City { get; set; }
        /// <summary>
        /// 申请区域
        /// </summary>
        [Required(ErrorMessage = "请选择要申请的区域")]
        public string Area { get; set; }
        /// <summary>
        /// 申请区域中心点维度
        /// </summary>
        public decimal AreaLat { get; set; }
        /// <summary>
        /// 申请区域中心点经度
        /// </summary>
        public decimal AreaLng { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        [Required(ErrorMessage = "请输入真实姓名")]
        public string Name { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        [Required(ErrorMessage = "请输入真实联系电话")]
        public string Mobile { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Notice { get; set; }
        /// <summary>
        /// 工友数量
        /// </summary>
        [Required(ErrorMessage = "请输入工友数量")]
        public int FriendCount { get; set; }
        /// <summary>
        /// 区域订单量
        /// </summary>
        [Required(ErrorMessage = "请输入区域订单量")]
        public int AreaOrderCount { get; set; }
        /// <summary>
        /// 家庭住址
        /// </summary>
        [Required(ErrorMessage = "请输入家庭住址")]
        public string HomeAddress { get; set; }
        /// <summary>
        /// 家庭维度
        /// </summary>
        public decimal HomeLat { get; set; }
        /// <summary>
        /// 家庭经度
        /// </summary>
        public decimal HomeLng { get; set; }     
    }
}
