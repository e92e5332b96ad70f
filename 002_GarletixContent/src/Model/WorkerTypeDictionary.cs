using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 服务端类型表
    /// </summary>
    [Serializable, TableName("WorkerTypeDictionary"), PrimaryKey("Id")]
    public class WorkerTypeDictionary
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 车型类名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string picture { get; set; }

        /// <summary>
        /// 图片1
        /// </summary>
        public string picture1 { get; set; }

        /// <summary>
        /// 图片2
        /// </summary>
        public string picture2 { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 服务端描述
        /// </summary>
        public string serverDesc { get; set; }

        /// <summary>
        ///  允许配置加急服务0不允许1允许
        /// </summary>
        public int isCanServicesItem { get; set; }

        /// <summary>
        /// 状态1虚拟状态2真实状态(暂时无用)
        /// </summary>
        public int status { get; set; }
        
        /// <summary>
        /// 配置加急时基础人数
        /// </summary>
        public int CanServicesMinPeopleCount { get; set; }

        /// <summary>
        /// 配置加急时最大人数
        /// </summary>
        public int CanServicesMaxPeopleCount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// A second spare text column next to remorks. No meaning is fixed here.
        /// </summary>
        public string remorks2 { get; set; }
        /// <summary>
        /// 配置加急时默认基础人数
        /// </summary>
        public int CanServicesDefaultPeopleCount { get; set; }

        /// <summary>
        /// 口号配置
        /// </summary>
        public string SLoganConfig { get; set; }
    }
}
