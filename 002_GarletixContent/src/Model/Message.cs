using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///消息
    ///</summary>
    [Serializable]
    [TableName("Message")]
    [PrimaryKey("Id")]
    public class Message
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///标题
        ///</summary>
        public string title { get; set; }

        ///<summary>
        ///内容
        ///</summary>
        public string content { get; set; }

        ///<summary>
        ///0 系统消息 1 货物需求 2用户消息 3 公告消息 4.司机消息
        ///</summary>
        public int messageType { get; set; }

        ///<summary>
        ///获取方式 0 自动 1 手动 2公告 3 司机操作
        ///</summary>
        public int getType { get; set; }

        ///<summary>
        ///获取方式 0 全部 1 推送 2 消息
        ///</summary>
        public int sendType { get; set; }

        ///<summary>
        ///发送时间
        ///</summary>
        public DateTime createTime { get; set; }

        ///<summary>
        ///发送给个体用户
        ///</summary>
        public Guid? userId { get; set; }

        /// <summary>
        /// 定向城市
        /// </summary>
		
        public string citys { get; set; }

        /// <summary>
        /// 定向车辆
        /// </summary>
		
        public string carcodes { get; set; }

        /// <summary>
        /// 页面链接
        /// </summary>
		
        public string link { get; set; }

        /// <summary>
        /// 是否重点消息
        /// </summary>
		
        public int topMsg { get; set; }
        #endregion
    }
}
