using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///图片表
    ///</summary>
    [Serializable]
    [TableName("Picture")]
    [PrimaryKey("Id")]
    public class Picture
    {
        #region Public Properties
        ///<summary>
        ///图片编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///路径
        ///</summary>
        public string path { get; set; }

        ///<summary>
        ///创建时间
        ///</summary>
        public DateTime createTime { get; set; }

        ///<summary>
        ///图片MD5
        ///</summary>
        public string fileMd5 { get; set; }

        ///<summary>
        ///上传图片的userId
        ///</summary>
        public string userid { get; set; }

        ///<summary>
        ///小视频状态【0 待转码 1 转码中 2 上传成功 3 转码失败】
        ///</summary>
        public int videostatus { get; set; }


        #endregion
    }
}
