using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarInfo")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarInfo
    {
        /// <summary>
        /// 车辆主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 司机姓名
        /// </summary>
        public string driverName { get; set; }
        /// <summary>
        /// 车编号
        /// </summary>
        public string carCode { get; set; }
        /// <summary>
        /// 车主电话
        /// </summary>
        public string tel { get; set; }
        /// <summary>
        /// 车主身份证
        /// </summary>
        public string idCardNum { get; set; }
        /// <summary>
        /// 车辆所在城市
        /// </summary>
        public string originCity { get; set; }
        /// <summary>
        /// 车辆办理地点
        /// </summary>
        public string city { get; set; }
        /// <summary>
        /// 车种类
        /// </summary>
        public Guid carType { get; set; }
        /// <summary>
        /// 车辆品牌
        /// </summary>
        public Guid carBrand { get; set; }
        /// <summary>
        /// 车辆投保信息
        /// </summary>
        public Guid carInsurance { get; set; }
        /// <summary>
        /// 车辆机器信息编号
        /// </summary>
        public string carEngineNo { get; set; }
        /// <summary>
        /// 车辆识别代码
        /// </summary>
        public string carUniqCode { get; set; }
        /// <summary>
        /// 牌照号
        /// </summary>
        public string plateNo { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
        /// <summary>
        /// 状态 1正常 5删除
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? updateTime { get; set; }
    }
}
