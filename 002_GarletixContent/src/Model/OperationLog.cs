/*
 * Logs an operation with Int32 values for userId, roleid, navigationid and managerLogid, unlike
 * the Guid ids elsewhere in these models, plus free-text remorks, a flag string and addTime.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("OperationLog")]
    [PrimaryKeyAttribute("Id")]
    public class OperationLog
    {

        public Guid id { get; set; }

        public Int32 userId { get; set; }

        public Int32 roleid { get; set; }

        public string remorks { get; set; }

        public Int32 navigationid { get; set; }

        public Int32 managerLogid { get; set; }

        public string flag { get; set; }

        public DateTime addTime { get; set; }


    }
}
