using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext
{
    /// <summary>
    /// 职人锁定记录（列同司机锁定记录）
    /// </summary>
    [TableName("WorkerBlockRecord")]
    [Serializable]
    [PrimaryKey("Id")]
    public class WorkerBlockRecord : UserBlockRecord
    {
    }
}
