using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 服务端推单设置
    /// </summary>
    [Serializable, TableName("WorkerPushAreaSetting"), PrimaryKey("Id")]
    public class WorkerPushAreaSetting
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 类型ID
        /// </summary>
        public Guid WorkerTypeId { get; set; }

        /// <summary>
        ///  类型信息
        /// </summary>
        [Ignore]
        public WorkerTypeDictionary WorkerTypeData { get; set; }

        /// <summary>
        /// 起始公里数(当前位置到发单地址)
        /// </summary>
        public decimal startKilometres { get; set; }

        /// <summary>
        /// 推单时间间隔(秒)
        /// </summary>
        public float pushInterval { get; set; }

        /// <summary>
        /// 是否开启保证金状态
        /// </summary>
        public bool checkBondStatus { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 地区ID，如果不设置,则默认为全国模式
        /// </summary>
        public string areaId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 第一阶段最大公里数(包含)
        /// </summary>
        public decimal firstKilometers { get; set; }

        /// <summary>
        /// 第二阶段最大公里数(包含)
        /// </summary>
        public decimal secondKilometers { get; set; }

        /// <summary>
        /// 第三阶段最大公里数(包含)
        /// </summary>
        public decimal thridKilometers { get; set; }

        /// <summary>
        /// 第一阶段推单时间间隔(秒)
        /// </summary>
        public decimal firstInterval { get; set; }

        /// <summary>
        /// 第二阶段推单时间间隔(秒)
        /// </summary>
        public decimal secondInterval { get; set; }

        /// <summary>
        /// 第三阶段推单时间间隔(秒)
        /// </summary>
        public decimal thridInterval { get; set; }

        /// <summary>
        /// 是否开启绿色通道
        /// </summary>
        public bool isOpenGreenChanel { get; set; }

        /// <summary>
        /// 是否开启隐私号
        /// </summary>
        public bool isPrivacyOrderTel { get; set; }

        /// <summary>
        /// 推单策略(0 无策略 1 先进先出 2 车架全推)
        /// </summary>
        public int orderDistanceStrategy { get; set; }

        /// <summary>
        /// 保证金阈值(保证金小于等于该值不允许推单)
        /// </summary>
        public decimal checkBondValue { get; set; }

        /// <summary>
        /// 开启隐私号码
        /// </summary>
        public string orderPrivacyTelNums { get; set; }

        /// <summary>
        /// 是否移动端订单开启隐私号
        /// </summary>
        public bool isMovePrivacyOrderTel { get; set; }
        /// <summary>
        /// 是否启用服务端服务项
        /// </summary>
        public bool serviceStatus { get; set; }
        /// <summary>
        /// 紧急服务额外费用
        /// </summary>
        public decimal serviceValue { get; set; }
    }
}
