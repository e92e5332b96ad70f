using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 区域设置
    /// </summary>
    [Serializable, TableName("WorkerAreaSetting"), PrimaryKey("Id")]
    public class WorkerAreaSetting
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
        /// 地区ID
        /// </summary>
        public string areaId { get; set; }

        /// <summary>
        /// 区域排序
        /// </summary>
        public int sortId { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 显示位置
        /// </summary>
        public int location { get; set; }
        
        /// <summary>
        /// 自动开启区域次数
        /// </summary>
        public int autoOpenCount { get; set; }

        /// <summary>
        /// 区域昵称
        /// </summary>
        public string nickname { get; set; }

        /// <summary>
        /// 区域套餐内容
        /// </summary>
        public string workerPackage { get; set; }

    }
}
