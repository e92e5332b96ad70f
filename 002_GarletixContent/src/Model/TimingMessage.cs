using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Scheduled message for drivers; getType says whether it targets drivers or plate numbers, and
    /// status marks sent or deleted.
    /// </summary>
    [TableName("TimingMessage")]
    [Serializable]
    [PrimaryKey("Id")]
    public class TimingMessage
    {
        /// <summary>
        /// 代驾师ID或车牌号
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 1.代驾师;2.车牌号
        /// </summary>
        public int getType { get; set; }
        /// <summary>
        /// 1.全部代驾师;2.城市代驾师
        /// </summary>
        public int sendType { get; set; }
        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }
        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime sendTime { get; set; }

        /// <summary>
        /// 城市区域
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string carCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
        /// <summary>
        /// 1.已发送;2.已删除
        /// </summary>
        public int status { get; set; }
    }
}
