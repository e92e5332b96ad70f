/*
 * Maps the UserLeavel table. Each level row has a code, a display name and its own area id string,
 * so the same code can appear once per area.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [TableName("UserLeavel")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserLeavel
    {
        public Guid id { get; set; }

        /// <summary>
        /// 代驾师等级
        /// </summary>
        public string leavelCode { get; set; }

        /// <summary>
        /// 等级名称
        /// </summary>
        public string leavelName { get; set; }

        /// <summary>
        /// 区域Id
        /// </summary>
        public string areaId { get; set; }
        
        public string remorks { get; set; }
    }
}
