/*
 * Serializable record for the ManagerSetttings table holding, per int managerId, an isAllowOpen
 * flag stored as an int and an open window from openStartTime to openEndTime.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 平台管理员设置
    /// </summary>
    [Serializable]
    [TableName("ManagerSetttings")]
    [PrimaryKey("Id")]
    public class ManagerSetttings
    {
        public Guid id { get; set; }
        public int managerId { get; set; }
        public int isAllowOpen { get; set; }
        public TimeSpan openStartTime { get; set; }
        public TimeSpan openEndTime { get; set; }
        public string remorks { get; set; }
    }
}
