using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///用户等级关联表
    ///</summary>
    [Serializable]
    [TableName("UserLeavelCorrelation")]
    [PrimaryKey("Id")]
    public class UserLeavelCorrelation
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///用户编号
        ///</summary>
        public Guid useId { get; set; }

        ///<summary>
        ///用户等级编号
        ///</summary>
        public Guid userLeavelId { get; set; }

        ///<summary>
        ///备注
        ///</summary>
        public string remorks { get; set; }


        #endregion
    }
}
