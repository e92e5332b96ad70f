using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///设置
    ///</summary>
    [Serializable]
    [TableName("Setting")]
    [PrimaryKey("Id")]
    public class Setting
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///key
        ///</summary>
        public string key { get; set; }

        ///<summary>
        ///value
        ///</summary>
        public string value { get; set; }

        ///<summary>
        ///备注
        ///</summary>
        public string remark { get; set; }


        #endregion
    }
}
